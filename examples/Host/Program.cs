/*
 * Starts a Windows Forms host. Main opens the job-tracking database described by an XML file
 * beside the executable and runs one window on it. The window acts as application, administrator
 * and view for the panels it hosts, and passes itself to both panels. Query changes in the
 * contents panel are forwarded to the view, and closing the window raises the shutdown event.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI;

namespace Host
{
    /// <summary>
    /// The start: opens the sample database and shows the query tree beside the view, as a host
    /// application does. Nothing more.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs its main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // Data files are looked up beside the executable rather than in the process's current
            // directory, which may differ.
            string workingDir = AppDomain.CurrentDomain.BaseDirectory;
            IJTXDatabase database = new JTXDatabaseManager().OpenDatabase(Path.Combine(workingDir, "JTXSampleData.xml"));
            Application.Run(new HostWindow(database, workingDir));
        }
    }

    /// <summary>
    /// The main window: the contents panel on the left, the view filling the rest.
    /// </summary>
    public class HostWindow : Form, IJTXApplication, IJTXApplicationAdmin, IJTXView
    {
        private readonly IJTXDatabase m_database;
        private readonly string m_workingDir;
        public readonly panelContents Contents = new panelContents();
        public readonly panelView View = new panelView();

        public HostWindow(IJTXDatabase database, string workingDir)
        {
            m_database = database;
            m_workingDir = workingDir;
            Text = "Job tracking";
            Size = new System.Drawing.Size(1100, 750);

            // The filling view is added first and the left panel last, so the left-docked panel
            // and splitter take their space first and the view fills the rest; in the reverse
            // order the view would cover them.
            View.Dock = DockStyle.Fill;
            Contents.Dock = DockStyle.Left;
            Contents.Width = 260;
            Controls.Add(View);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(Contents);

            Contents.OnJobQueryChanged += delegate (object sender, JobQueryChangedArgs e)
            {
                // Null event data is passed on to the view as null results instead of failing on
                // e.QueryResults.
                View.SetJobResults(e == null ? null : e.QueryResults);
            };
            View.Attach(this, this);
            // File.ReadAllText throws when the configuration file is missing, which stops the
            // window from being constructed.
            View.AttachProperties(File.ReadAllText(Path.Combine(workingDir, "JTXUIConfig.xml")), true);
            Contents.Attach(this, this);
            FormClosed += delegate { if (OnApplicationShutdown != null) OnApplicationShutdown(EventArgs.Empty); };
        }

        public IJTXDatabase CurrentDatabase
        {
            get { return m_database; }
        }

        public IJTXView CurrentView
        {
            get { return this; }
        }

        public string ApplicationWorkingDir
        {
            get { return m_workingDir; }
        }

        public void RestoreWorkingDir()
        {
            Directory.SetCurrentDirectory(m_workingDir);
        }

        public event OnApplicationShutdownEventHandler OnApplicationShutdown;

        public IJTXViewPanel ViewPanel
        {
            get { return View; }
        }
    }
}
