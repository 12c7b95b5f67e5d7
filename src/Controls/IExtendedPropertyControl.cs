using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Raised when an extended property's value is edited.
    /// </summary>
    public delegate void ExtPropUpdatedEventHandler(object sender, ExtPropChangedArgs e);
}

namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// An editor of one property of an extended-property record.
    /// </summary>
    public interface IExtendedPropertyControl
    {
        /// <summary>
        /// Raised when the user changes the value; the editor has already written it to the record.
        /// </summary>
        event ExtPropUpdatedEventHandler PropertyUpdated;

        /// <summary>
        /// Shows the value of the record's property at index; the workspace holds any lookup tables.
        /// </summary>
        void SetPropertyValue(IWorkspace pWorkspace, IJTXAuxRecord pAuxRecord, int index);

        bool PropertyValueIsDefined { get; }

        bool IsRequired { get; }
    }
}
