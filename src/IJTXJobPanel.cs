using System;
using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// A panel that shows the selected job.
    /// </summary>
    public interface IJTXJobPanel
    {
        string Name { get; }
        string Title { get; }
        string Caption { get; }
        string Tooltip { get; }
        Image Icon { get; }
        bool IsVisible { get; }
        bool IsDirty { get; }
        bool CanUndo { get; }
        bool CanRedo { get; }
        bool CanSave { get; }
        void Attach(IJTXApplication ipApplication);
        void SetJob(IJTXJob ipJob);
        void SetJobs(List<IJTXJob> jobs);
        void RefreshJob();
        void Save();
        void Undo();
        void Redo();
        event OnJobUpdatedEventHandler OnJobUpdated;
        event OnJobInvalidatedEventHandler OnJobInvalidated;
    }

    /// <summary>
    /// A panel that shows the results of a job query and the selection in them.
    /// </summary>
    public interface IJTXJobResultsPanel
    {
        string Name { get; }
        bool IsVisible { get; }
        void Attach(IJTXApplication ipApplication);
        void SetSelectedJobs(List<IJTXJob> jobs);
        void SetJobResults(IJTXQueryResults ipJobResults);
        event OnSelectedJobChangedEventHandler OnSelectedJobChanged;
    }

    /// <summary>
    /// A results panel with its own title and tab caption.
    /// </summary>
    public interface IJTXJobResultsPanel2 : IJTXJobResultsPanel
    {
        string Title { get; }
        string Caption { get; }
    }

    /// <summary>
    /// An object configured by the inner XML of its configuration element; set before Attach.
    /// </summary>
    public interface IJTXXMLConfiguration
    {
        string ConfigurationXML { set; }
    }
}
