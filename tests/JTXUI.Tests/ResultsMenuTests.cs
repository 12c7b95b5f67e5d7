/*
 * Drives the job results list of a hosted session through its right-click menu and checks what
 * each delete item and each configured context command does to jobs, versions, maps and the grid.
 * Helpers select rows by job ID, reading the IDs from the tags of the grid's data source rows.
 * They raise the grid's mouse-up so the list builds its menu. They answer the windows a click
 * opens from a timer that polls the open forms while the click blocks in a modal dialog. Each test
 * runs inside Ui.Run with its own HostSession, and Sample gives a session an edited copy of the
 * sample data file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI;
using ESRI.ArcGIS.JTXUI.Forms;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace JTXUI.Tests
{
    /// <summary>A configured context command: enabled once attached; counts its clicks.</summary>
    public class CountingCommand : IJTXToolbarButton
    {
        /// <summary>
        /// Set only by Attach; Enabled reads it, so the command turns enabled once the host has
        /// attached it.
        /// </summary>
        public IJTXApplication Application;
        public int Clicks;
        public virtual string Caption { get { return "Count"; } }
        public Image Icon { get { return null; } }
        public string ToolTip { get { return Caption; } }
        public bool Visible { get { return true; } }
        public virtual bool Enabled { get { return Application != null; } }
        public void Attach(IJTXApplication ipApplication) { Application = ipApplication; }
        /// <summary>
        /// The configuration test reaches this counter through the menu item's Tag and compares it
        /// after PerformClick.
        /// </summary>
        public void OnClick() { Clicks++; }
    }

    /// <summary>A command that says it is disabled.</summary>
    public class DisabledCommand : CountingCommand
    {
        public override string Caption { get { return "Never"; } }
        /// <summary>
        /// A disabled menu item ignores PerformClick, so this command's Clicks stays 0 even when
        /// its item is clicked.
        /// </summary>
        public override bool Enabled { get { return false; } }
    }

    /// <summary>A configured submenu of both commands.</summary>
    public class CommandGroup : IJTXToolbarGroup
    {
        /// <summary>
        /// Each group instance makes its own pair of commands; GetItem hands them out by position,
        /// 0 for the counting one and 1 for the disabled one.
        /// </summary>
        private readonly IJTXToolbarButton[] m_items = { new CountingCommand(), new DisabledCommand() };
        public string Caption { get { return "Tools"; } }
        public int ItemCount { get { return m_items.Length; } }
        public void Attach(IJTXApplication ipApplication) { }
        /// <summary>
        /// The item definition comes in by ref and only its Item is set; an index outside 0..1
        /// throws from the array.
        /// </summary>
        public void GetItem(int index, ref IJTXToolbarItemDef item) { item.Item = m_items[index]; }
    }

    public class ResultsMenuTests
    {
        /// <summary>The sample database with its file text edited.</summary>
        private static JTXDatabase Sample(Func<string, string> edit)
        {
            // A GUID file name keeps repeated or parallel runs from sharing a copy; edit gets the
            // whole sample text and returns the text to write.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, edit(File.ReadAllText(Path.Combine(HostSession.WorkingDir, "JTXSampleData.xml"))));
            // The copy is deleted as soon as OpenDatabase returns or throws, and the tests then
            // use only the returned database object.
            try { return (JTXDatabase)new JTXDatabaseManager().OpenDatabase(path); }
            finally { File.Delete(path); }
        }

        /// <summary>All jobs listed and the rows of these jobs selected.</summary>
        private static void Select(HostSession s, params int[] jobIDs)
        {
            // Clicking "All Jobs" under the tree's first root lists every job, so row positions
            // below are looked up in the full list.
            s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
            // Each job ID becomes its row position; an ID that is not listed gives -1 from
            // Array.IndexOf, which is passed on to SelectRows unchanged.
            s.SelectRows(jobIDs.Select(id => Array.IndexOf(Ids(s), id)).ToArray());
        }

        /// <summary>The job IDs of the grid's rows, read from the rows' tags.</summary>
        private static int[] Ids(HostSession s, IEnumerable<UltraGridRow> rows = null)
        {
            // A grid row carries only a ListIndex; the job ID is the Tag of the data source row at
            // that index, e.g. ListIndex 3 reads data.Rows[3].Tag.
            UltraDataSource data = Ui.Field<UltraDataSource>(s.ResultsList, "m_dataSource");
            // With no rows given, every grid row is read in display order, so the result is the
            // listed IDs top to bottom.
            rows = rows ?? Enumerable.Range(0, s.Grid.Rows.Count).Select(i => s.Grid.Rows[i]);
            return rows.Select(r => (int)data.Rows[r.ListIndex].Tag).ToArray();
        }

        /// <summary>Right-clicks the list's grid; returns the item of the menu it shows.</summary>
        private static ToolStripMenuItem RightClick(subpanelResultsList list, string item)
        {
            // A right-button mouse-up makes the list build its context menu and set each item's
            // Enabled state. The menu is closed again so no popup stays open, and the item field
            // is returned for checks or PerformClick.
            Ui.Raise(Ui.Field<UltraGrid>(list, "m_jobQueryGrid"), "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Ui.Field<ContextMenuStrip>(list, "contextMenuStrip").Close();
            return Ui.Field<ToolStripMenuItem>(list, item);
        }

        /// <summary>
        /// Runs the action; the windows it opens go in turn to the handlers, any further one is
        /// cancelled. Returns each window's message or title.
        /// </summary>
        private static List<string> Dialogs(Action action, params Action<Form>[] handlers)
        {
            // Forms already open count as seen, so only windows opened by the action are answered.
            List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
            List<string> texts = new List<string>();
            // A WinForms timer ticks on the UI thread even while a modal dialog runs its own
            // message loop, which is how a blocking ShowDialog gets answered.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // At most one new visible form is taken per tick.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && !seen.Contains(x));
                if (f == null)
                    return;
                seen.Add(f);
                // Message boxes keep their message in a private msgbox_text field; any other
                // window reports its title instead.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                texts.Add(text != null ? (string)text.GetValue(f) : f.Text);
                // The nth window goes to the nth handler, and windows past the list are cancelled;
                // with two handlers, a third window gets DialogResult.Cancel.
                Action<Form> handle = texts.Count <= handlers.Length ? handlers[texts.Count - 1] : x => x.DialogResult = DialogResult.Cancel;
                // The handler is posted rather than called, so it runs after the tick returns,
                // inside the dialog's own loop.
                f.BeginInvoke((Action)(() => handle(f)));
            };
            timer.Start();
            // Pumping after the action lets posted handlers and late windows finish; the finally
            // disposes the timer, so it cannot answer a later test's windows.
            try { action(); Ui.Pump(); }
            finally { timer.Dispose(); }
            return texts;
        }

        /// <summary>
        /// Builds a handler that first runs the optional setup on the form and then clicks its
        /// private button of that name.
        /// </summary>
        private static Action<Form> Press(string button, Action<Form> first = null)
        {
            return f => { first?.Invoke(f); Ui.Field<Button>(f, button).PerformClick(); };
        }

        /// <summary>Unticks the listed jobs of the deletion prompt at these positions.</summary>
        private static Action<Form> Untick(params int[] items)
        {
            // Positions count in the prompt's list, not job IDs; the ListView is the first child
            // control of listView_jobs.
            return f => { foreach (int i in items) ((ListView)Ui.Field<Control>(f, "listView_jobs").Controls[0]).Items[i].Checked = false; };
        }

        private static string[] Listed(Form f)
        {
            // Each listed job's text, followed by "+" if ticked or "-" if not, e.g. "3+".
            return ((ListView)Ui.Field<Control>(f, "listView_jobs").Controls[0]).Items.Cast<ListViewItem>().Select(i => i.Text + (i.Checked ? "+" : "-")).ToArray();
        }

        /// <summary>Whether a data workspace has this version (asked through a job left in the list).</summary>
        private static bool HasVersion(HostSession s, string name)
        {
            // Job 2 survives every test that calls this, so it can carry any name into
            // VersionExists.
            IJTXJob probe = s.Database.JobManager.GetJob(2);
            probe.VersionName = name;
            return probe.VersionExists();
        }

        private static int Maps(HostSession s, int jobID)
        {
            // JobBlobs is non-public and read by reflection; the count is the job's rows whose
            // KIND is 'MXD'.
            DataTable blobs = (DataTable)typeof(JTXDatabase).GetProperty("JobBlobs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.Database);
            return blobs.Select("JOB_ID = " + jobID + " AND KIND = 'MXD'").Length;
        }

        [Fact]
        public void DeleteJobsDeletesTheCheckedJobsWithVersionsAndShowsTheLastRow()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Jobs 1, 3 and 4 are selected before the right button is pressed on job 3's
                    // row.
                    Select(s, 1, 3, 4);
                    // A right-button press on a selected row keeps the selection.
                    DataGridView view = Ui.Field<DataGridView>(s.Grid, "m_view");
                    Rectangle row = view.GetRowDisplayRectangle(Array.IndexOf(Ids(s), 3), false);
                    Ui.Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, row.X + 5, row.Y + 5, 0));
                    Ui.Pump();
                    ToolStripMenuItem delete = RightClick(s.ResultsList, "menuItem_deleteJob");
                    Assert.True(delete.Enabled);
                    string[] listed = null;
                    // The first pass cancels the prompt after capturing its list: all three jobs
                    // are ticked, and all 8 rows stay.
                    Dialogs(delete.PerformClick, Press("button_cancel", f => listed = Listed(f)));
                    Assert.Equal(new[] { "1+", "3+", "4+" }, listed);
                    Assert.Equal(8, Ids(s).Length);

                    // Unticking position 2 keeps job 4, so only jobs 1 and 3 go and 6 of 8 rows
                    // remain; the prompt's title is the only window recorded.
                    Assert.Equal(new[] { "Delete Jobs" }, Dialogs(delete.PerformClick, Press("button_okay", Untick(2))));
                    Assert.Null(s.Database.JobManager.GetJob(1));
                    Assert.Null(s.Database.JobManager.GetJob(3));
                    Assert.Equal(new[] { 2, 4, 5, 6, 7, 8 }, Ids(s).OrderBy(i => i));
                    Assert.False(HasVersion(s, "EDITOR.DATA_EDITS_1") || HasVersion(s, "EDITOR.MAP_3"));
                    Assert.Equal(0, Maps(s, 1));
                    // The view hands a selection back by job: the row of job 5, whose index moved.
                    s.ResultsList.SetSelectedJobs(new List<IJTXJob> { s.Database.JobManager.GetJob(5) });
                    Assert.Equal(new[] { 5 }, Ids(s, s.Grid.Selected.Rows.Cast<UltraGridRow>()));

                    // Unsaved notes of a deleted job are dropped without a save prompt.
                    Select(s, 6);
                    // Editing the notes of the now selected job 6 leaves unsaved notes; the longer
                    // pump lets that edit register before the delete.
                    s.NotesBox.AppendText(" gone");
                    Ui.Pump(400);
                    // A single recorded window shows that no save prompt appeared for the unsaved
                    // notes.
                    Assert.Equal(new[] { "Delete Jobs" }, Dialogs(RightClick(s.ResultsList, "menuItem_deleteJob").PerformClick, Press("button_okay")));
                    Assert.Equal(new[] { 2, 4, 5, 7, 8 }, Ids(s).OrderBy(i => i));
                    // After the delete, the last row is selected, and the notes box and the view's
                    // selected jobs both follow that job.
                    int last = Ids(s).Last();
                    Assert.Equal(new[] { last }, Ids(s, s.Grid.Selected.Rows.Cast<UltraGridRow>()));
                    Assert.Equal(s.Database.JobManager.GetJob(last).Notes, s.NotesBox.Text);
                    Assert.Equal(new[] { last }, s.View.SelectedJobs.Select(j => j.ID));
                }
            });
        }

        [Fact]
        public void DeleteJobMapRemovesTheMapsAndKeepsTheJobs()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    Select(s, 1, 3);
                    // The maps of jobs 1 and 3 go, while the job, its version and all 8 rows stay.
                    Assert.Equal(new[] { "Delete Job Maps" }, Dialogs(RightClick(s.ResultsList, "menuItem_deleteJobMap").PerformClick, Press("button_okay")));
                    Assert.Equal(0, Maps(s, 1) + Maps(s, 3));
                    Assert.NotNull(s.Database.JobManager.GetJob(1));
                    Assert.True(HasVersion(s, "EDITOR.DATA_EDITS_1"));
                    Assert.Equal(8, Ids(s).Length);
                }
            });
        }

        [Fact]
        public void DeleteJobVersionRestoresTheNamingSchemeAndKeepsTheJobs()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    Select(s, 1, 3, 4);
                    // Deleting the versions sets each job's name back to its naming scheme with
                    // [JOB_ID] in place of the number; job 1's map stays.
                    Assert.Equal(new[] { "Delete Job Versions" }, Dialogs(RightClick(s.ResultsList, "menuItem_deleteJobVersion").PerformClick, Press("button_okay")));
                    Assert.False(HasVersion(s, "EDITOR.DATA_EDITS_1") || HasVersion(s, "EDITOR.MAP_3"));
                    Assert.Equal("DATA_EDITS_[JOB_ID]", s.Database.JobManager.GetJob(1).VersionName);
                    Assert.Equal("MAP_[JOB_ID]", s.Database.JobManager.GetJob(3).VersionName);
                    Assert.Equal("MAP_[JOB_ID]", s.Database.JobManager.GetJob(4).VersionName);
                    Assert.Equal(1, Maps(s, 1));
                    Assert.Equal(8, Ids(s).Length);
                }
            });
        }

        [Fact]
        public void DeleteJobVersionWithPasswordPromptAsksForCredentials()
        {
            Ui.Run(() =>
            {
                // The edited sample sets PROMPT_SDE_PASSWORD to TRUE, so a delete asks for a
                // login.
                using (HostSession s = new HostSession(Sample(x => x.Replace("\"PROMPT_SDE_PASSWORD\" value=\"FALSE\"", "\"PROMPT_SDE_PASSWORD\" value=\"TRUE\""))))
                {
                    Select(s, 1);
                    ToolStripMenuItem delete = RightClick(s.ResultsList, "menuItem_deleteJobVersion");
                    string shown = null;
                    // Builds a login handler for a given password: it records the connection
                    // shown, fills user "editor" and that password, then presses okay.
                    Func<string, Action<Form>> login = password => Press("button_okay", f =>
                    {
                        ConnectionProperties c = Ui.Field<ConnectionProperties>(f, "connectionProperties1");
                        shown = c.Service + " " + c.Database + " " + c.Version;
                        Ui.Field<TextBox>(f, "textBox_username").Text = "editor";
                        Ui.Field<TextBox>(f, "textBox_password").Text = password;
                    });

                    // Confirm, then cancel the login: two windows, and the version stays.
                    Assert.Equal(2, Dialogs(delete.PerformClick, Press("button_okay"), Press("button_cancel")).Count);
                    Assert.True(HasVersion(s, "EDITOR.DATA_EDITS_1"));

                    // With a wrong password, the last window reports that the version could not be
                    // deleted, and the version stays.
                    string[] wrong = Dialogs(delete.PerformClick, Press("button_okay"), login("wrong")).ToArray();
                    Assert.Equal("sde:5151 city EDITOR.DATA_EDITS_1", shown);
                    Assert.Equal("The version could not be deleted.", wrong.Last());
                    Assert.True(HasVersion(s, "EDITOR.DATA_EDITS_1"));

                    // The version goes; the release of the workspace then fails on a stand-in.
                    Assert.Equal(3, Dialogs(delete.PerformClick, Press("button_okay"), login("editor")).Count);
                    Assert.False(HasVersion(s, "EDITOR.DATA_EDITS_1"));
                    // On this path the job keeps the expanded name DATA_EDITS_1, not the [JOB_ID]
                    // scheme the test above ends with.
                    Assert.Equal("DATA_EDITS_1", s.Database.JobManager.GetJob(1).VersionName);
                }
            });
        }

        [Fact]
        public void WithoutDeletePrivilegesTheItemsAreDisabledAndVersionsKept()
        {
            Ui.Run(() =>
            {
                // Removing the DELETE_VERSION and DELETE_MXD privilege elements from the sample
                // leaves the group without those rights.
                using (HostSession s = new HostSession(Sample(x => x.Replace("<PRIVILEGE>DELETE_VERSION</PRIVILEGE>", "").Replace("<PRIVILEGE>DELETE_MXD</PRIVILEGE>", ""))))
                {
                    Select(s, 1);
                    Assert.False(RightClick(s.ResultsList, "menuItem_deleteJobMap").Enabled);
                    Assert.False(RightClick(s.ResultsList, "menuItem_deleteJobVersion").Enabled);
                    CheckBox box = null;
                    // The delete prompt's version box is captured before okay; it is both disabled
                    // and unticked, so the job goes but its version stays.
                    Dialogs(RightClick(s.ResultsList, "menuItem_deleteJob").PerformClick, Press("button_okay", f => box = Ui.Field<CheckBox>(f, "checkBox_deleteVersion")));
                    Assert.False(box.Enabled || box.Checked);
                    Assert.Null(s.Database.JobManager.GetJob(1));
                    Assert.True(HasVersion(s, "EDITOR.DATA_EDITS_1"));
                }
            });
        }

        [Fact]
        public void ConfiguredContextCommandsJoinTheMenuAndRunOnClick()
        {
            Ui.Run(() =>
            {
                // The host reads the configuration from its working folder.
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
                // Entry template: {0} is the class name under JTXUI.Tests, {1} the group flag; the
                // source is this test assembly's file.
                string entry = "<COMMAND config='DLL' assembly_source_type='file' assembly_source='" + typeof(CountingCommand).Assembly.Location + "' view_class_name='JTXUI.Tests.{0}' group='{1}'/>";
                // The empty CONTEXT_COMMANDS element becomes four entries, one of them naming a
                // class that does not exist.
                File.WriteAllText(Path.Combine(dir, "JTXUIConfig.xml"), File.ReadAllText(Path.Combine(HostSession.WorkingDir, "JTXUIConfig.xml")).Replace("<CONTEXT_COMMANDS/>", "<CONTEXT_COMMANDS>"
                    + string.Format(entry, "CountingCommand", "false") + string.Format(entry, "Missing", "false") + string.Format(entry, "CommandGroup", "true")
                    + string.Format(entry, "DisabledCommand", "false") + "</CONTEXT_COMMANDS>"));
                try
                {
                    using (HostSession s = new HostSession(HostSession.OpenDatabase(), false, dir))
                    {
                        s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
                        // The first six menu items are the built-in ones; what follows is "Count",
                        // an item with empty text, "Tools" and "Never". Missing is absent and
                        // logged instead.
                        ToolStripItem[] added = RightClick(s.ResultsList, "menuItem_deleteJob").Owner.Items.Cast<ToolStripItem>().Skip(6).ToArray();
                        Assert.Equal(new[] { "Count", "", "Tools", "Never" }, added.Select(i => i.Text));
                        // The empty-text item is left out, so this checks Count, Tools and Never
                        // in turn.
                        Assert.Equal(new[] { true, true, false }, added.Where(i => i.Text != "").Select(i => i.Enabled));
                        ToolStripItem[] sub = ((ToolStripMenuItem)added[2]).DropDownItems.Cast<ToolStripItem>().ToArray();
                        Assert.Equal(new[] { "Count:True", "Never:False" }, sub.Select(i => i.Text + ":" + i.Enabled));
                        Assert.Contains(s.Database.LogMessages, m => m.Message.StartsWith("Could not add tool") && m.Message.Contains("JTXUI.Tests.Missing"));

                        added[0].PerformClick();
                        sub[0].PerformClick();
                        added[3].PerformClick();
                        // Count and the group's Count each run once; the disabled Never ignores
                        // PerformClick and stays at 0.
                        Assert.Equal(new[] { 1, 1, 0 }, new[] { added[0], sub[0], added[3] }.Select(i => ((CountingCommand)i.Tag).Clicks));
                    }
                }
                finally
                {
                    // The current directory is set back first, since Windows will not delete a
                    // folder in use as the current directory.
                    Directory.SetCurrentDirectory(HostSession.WorkingDir);
                    Directory.Delete(dir, true);
                }
            });
        }
    }
}
