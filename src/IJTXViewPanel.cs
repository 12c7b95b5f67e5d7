using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// The panel that a view shows; the host attaches it and hands it its configuration XML.
    /// </summary>
    public interface IJTXViewPanel
    {
        void Attach(IJTXApplication ipApplication, IJTXView ipView);
        void AttachProperties(string strPropertiesXML, bool allowOverride);
    }

    /// <summary>
    /// A view panel that shows job results and job panels.
    /// </summary>
    public interface IJTXJobViewPanel : IJTXViewPanel
    {
        bool IsDirty { get; }
        bool CanUndo { get; }
        bool CanRedo { get; }
        bool CanSave { get; }
        void Save();
        void SaveAll();
        void Undo();
        void Redo();
        List<IJTXJob> SelectedJobs { get; }
        List<IJTXJobPanel> JobPanels { get; }
        List<IJTXJobResultsPanel> JobResultsPanels { get; }
        IJTXQueryResults CurrentResults { get; }
        IJTXJobPanel CurrentJobPanel { get; }
        IJTXJobResultsPanel CurrentJobResultsPanel { get; }
        void SetJobResults(IJTXQueryResults ipJobResults);
    }

    /// <summary>
    /// A view whose panels are shown as tabs.
    /// </summary>
    public interface IJTXTabbedView
    {
        void RotateTabLeft();
        void RotateTabRight();
    }

    /// <summary>
    /// A view whose panels sit in dock areas.
    /// </summary>
    public interface IJTXDockableWindowView
    {
        IJTXSubViewArea[] Areas { get; }
    }

    /// <summary>
    /// A view whose panels can be hidden per user.
    /// </summary>
    public interface IJTXViewVisibility
    {
        void ReloadViewVisiblility();
    }

    /// <summary>
    /// The contents panel that the host shows beside the view.
    /// </summary>
    public interface IJTXContentsPanel
    {
        Control Panel { get; }
    }

    /// <summary>
    /// A contents panel that offers job queries and raises OnJobQueryChanged when one is run.
    /// </summary>
    public interface IJTXJobContentsPanel
    {
        void Attach(IJTXApplication ipApplication, IJTXView ipView);
        event OnJobQueryChangedEventHandler OnJobQueryChanged;
        void AddSearchQuery(IJTXTempJobQuery ipTempJobQuery, string strName);
        void RunLastJobQuery();
    }
}
