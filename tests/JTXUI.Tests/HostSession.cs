using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI;
using Host;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace JTXUI.Tests
{
    /// <summary>
    /// Runs every test body on one UI thread, one after another.
    /// </summary>
    static class Ui
    {
        private static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();

        static Ui()
        {
            // Saved layouts go to a folder of their own, not the user's.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "jtxui-tests-" + Guid.NewGuid().ToString("N")));
            // The file dialogs fall back to the desktop folder, and say so in a box when it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            Thread thread = new Thread(() => { foreach (Action action in s_queue.GetConsumingEnumerable()) action(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                s_queue.Add(() =>
                {
                    try { body(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Lets the window handle its messages for a while.</summary>
        public static void Pump(int milliseconds = 50)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
        }

        /// <summary>
        /// Runs the action and answers the first window it opens; returns that window's message.
        /// </summary>
        public static string Answer(Action action, DialogResult answer)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            string message = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (dialog != null)
                {
                    timer.Stop();
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    message = text != null ? (string)text.GetValue(dialog) : dialog.Text;
                    dialog.DialogResult = answer;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            Assert.NotNull(message);
            return message;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Raises a protected On... method, as the control does when the user acts.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            MethodInfo on = null;
            for (Type t = control.GetType(); on == null && t != null; t = t.BaseType)
                on = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, new[] { e.GetType() }, null);
            on.Invoke(control, new object[] { e });
        }
    }

    /// <summary>
    /// The host window over a fresh sample database, shown, as a user starts it.
    /// </summary>
    sealed class HostSession : IDisposable
    {
        public static readonly string WorkingDir = AppDomain.CurrentDomain.BaseDirectory;
        public readonly JTXDatabase Database;
        public readonly HostWindow Window;

        public HostSession() : this(OpenDatabase())
        {
        }

        public HostSession(JTXDatabase database, bool keepLayout = false, string workingDir = null)
        {
            if (!keepLayout && File.Exists(LayoutFile))
                File.Delete(LayoutFile);
            Database = database;
            Window = new HostWindow(database, workingDir ?? WorkingDir);
            Window.Show();
            Ui.Pump(200);
        }

        public static JTXDatabase OpenDatabase()
        {
            return (JTXDatabase)new JTXDatabaseManager().OpenDatabase(Path.Combine(WorkingDir, "JTXSampleData.xml"));
        }

        /// <summary>The layout the view saves when the window closes.</summary>
        public static string LayoutFile { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ESRI.ArcGIS.JTX.Utilities.Constants.APPDATA_FOLDER, "jtxuiconfig.xml"); } }

        public panelView View { get { return Window.View; } }
        public subpanelResultsList ResultsList { get { return View.JobResultsPanels.OfType<subpanelResultsList>().Single(); } }
        public subpanelNotes Notes { get { return View.JobPanels.OfType<subpanelNotes>().Single(); } }
        public UltraTree Tree { get { return Ui.Field<UltraTree>(Window.Contents, "m_tree"); } }
        public UltraGrid Grid { get { return Ui.Field<UltraGrid>(ResultsList, "m_jobQueryGrid"); } }
        public RichTextBox NotesBox { get { return Ui.Field<RichTextBox>(Notes, "textBox_notes"); } }

        /// <summary>The tree node reached by the texts of the nodes on its path.</summary>
        public UltraTreeNode Node(params string[] path)
        {
            TreeNodesCollection nodes = Tree.Nodes;
            UltraTreeNode node = null;
            foreach (string text in path)
            {
                node = Enumerable.Range(0, nodes.Count).Select(i => nodes[i]).Single(n => n.Text == text);
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>Clicks a tree node with the mouse button.</summary>
        public void Click(UltraTreeNode node, MouseButtons button)
        {
            TreeView view = (TreeView)Tree.Controls[0];
            TreeNode treeNode = (TreeNode)typeof(UltraTreeNode).GetProperty("TreeNode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(node);
            Rectangle bounds = treeNode.Bounds;
            Ui.Raise(view, "OnMouseClick", new MouseEventArgs(button, 1, bounds.Left + 2, bounds.Top + bounds.Height / 2, 0));
            Ui.Pump();
        }

        /// <summary>All jobs listed, the job's row selected and the job panel's tab shown.</summary>
        public T ShowJob<T>(int jobID) where T : Control
        {
            Click(Node(Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
            SelectRows(Array.IndexOf(RowJobIDs(), jobID));
            T panel = View.JobPanels.OfType<T>().Single();
            TabPage page = (TabPage)panel.Parent.Parent;
            ((TabControl)page.Parent).SelectedTab = page;
            Ui.Pump();
            return panel;
        }

        /// <summary>The job IDs of the grid's rows, in the order shown.</summary>
        public int[] RowJobIDs()
        {
            var lookup = Ui.Field<System.Collections.Generic.Dictionary<int, int>>(ResultsList, "m_rowLookup");
            return Enumerable.Range(0, Grid.Rows.Count).Select(i => lookup[Grid.Rows[i].ListIndex]).ToArray();
        }

        /// <summary>Selects grid rows as the user does; more than one row extends the selection.</summary>
        public void SelectRows(params int[] rows)
        {
            Grid.Selected.Rows.Clear();
            foreach (int row in rows)
                Grid.Rows[row].Selected = true;
            Ui.Pump();
        }

        /// <summary>
        /// Closes the window; a prompt it raises (unsaved changes after a failed test) is answered No.
        /// </summary>
        public void Dispose()
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !before.Contains(f)).ToArray())
                        dialog.DialogResult = DialogResult.No;
                };
                timer.Start();
                Window.Close();
            }
            Window.Dispose();
        }
    }
}
