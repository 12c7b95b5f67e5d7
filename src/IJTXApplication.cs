using System;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Raised by the host application when it shuts down.
    /// </summary>
    public delegate void OnApplicationShutdownEventHandler(EventArgs e);

    /// <summary>
    /// The host application that loads the contents panel and the view; it is the way in to the
    /// job-tracking database.
    /// </summary>
    public interface IJTXApplication
    {
        IJTXDatabase CurrentDatabase { get; }
        IJTXView CurrentView { get; }
        string ApplicationWorkingDir { get; }
        void RestoreWorkingDir();
        event OnApplicationShutdownEventHandler OnApplicationShutdown;
    }

    /// <summary>
    /// Administration side of the host application; implemented by the same object as
    /// IJTXApplication.
    /// </summary>
    public interface IJTXApplicationAdmin
    {
        void RestoreWorkingDir();
    }

    /// <summary>
    /// A view of the host application, holding the view panel.
    /// </summary>
    public interface IJTXView
    {
        IJTXViewPanel ViewPanel { get; }
    }
}
