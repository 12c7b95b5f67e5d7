/*
 * Exercises the job query tree through a hosted session: right-clicking nodes, choosing
 * context-menu items, answering the dialogs those items open, and then checking the user's stored
 * query containers and the job IDs shown in the results grid. `Dialogs` runs an action that blocks
 * inside a modal loop. Meanwhile a timer finds each newly visible form and passes it to the next
 * handler in line. Handlers close their form by setting `DialogResult` or by a posted button
 * click, so the blocked call can return. `Field` reads private controls by name for both the
 * handlers and the menu helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI.JTXShared;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace JTXUI.Tests
{
    public class QueryTreeTests
    {
        /// <summary>
        /// Runs the action and hands the windows it opens, in turn, to the handlers; returns their messages.
        /// </summary>
        private static List<string> Dialogs(Action action, params Action<Form>[] handlers)
        {
            // Forms already open before the action are snapshotted so that only windows the action
            // opens are handed to handlers.
            List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
            List<string> messages = new List<string>();
            // Timer ticks are dispatched by the modal message loop that the action enters, so
            // handlers can act while `ShowDialog` is still blocking; the 50 ms interval is the
            // polling period.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !seen.Contains(f));
                // No new window yet means waiting for the next tick; once every handler has run,
                // any further windows are left alone.
                if (dialog == null || messages.Count == handlers.Length)
                    return;
                seen.Add(dialog);
                // Message boxes keep their text in `msgbox_text`; when a form has no such field or
                // it is null, the window caption is recorded instead.
                string text = Field<string>(dialog, "msgbox_text");
                messages.Add(text ?? dialog.Text);
                // The handler index follows the recorded count, so the first new window goes to
                // `handlers[0]`, the second to `handlers[1]`, and so on.
                handlers[messages.Count - 1](dialog);
            };
            timer.Start();
            // The timer is disposed even when the action throws, so it cannot keep firing into
            // later tests.
            try { action(); }
            finally { timer.Dispose(); }
            // Fails when fewer windows appeared than handlers were given.
            Assert.Equal(handlers.Length, messages.Count);
            return messages;
        }

        /// <summary>
        /// Walks up the base types because `GetField` with `NonPublic | Instance` does not return
        /// private fields declared on a base class; returns null when no level declares the name or
        /// the value is not a `T`.
        /// </summary>
        private static T Field<T>(object owner, string name) where T : class
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(owner) as T;
            }
            return null;
        }

        private static string Text(string name)
        {
            // Reads the message from the UI assembly's resources, so assertions compare against
            // the same text the dialogs show.
            return new System.Resources.ResourceManager("ESRI.ArcGIS.JTXUI.Properties.Resources", typeof(ESRI.ArcGIS.JTXUI.panelContents).Assembly).GetString(name);
        }

        private static Action<Form> Answer(DialogResult result)
        {
            // Setting `DialogResult` on a modal form closes it, and `ShowDialog` returns that
            // value.
            return f => f.DialogResult = result;
        }

        /// <summary>Fills text boxes of the dialog by field name, then presses its OK button (after the handler returns).</summary>
        private static Action<Form> Fill(string ok, params string[] nameValues)
        {
            return f =>
            {
                // `nameValues` alternates field name and text, e.g. `("txtName", "Mine")` puts
                // "Mine" into `txtName`.
                for (int i = 0; i < nameValues.Length; i += 2)
                    Field<TextBox>(f, nameValues[i]).Text = nameValues[i + 1];
                // The click is posted with `BeginInvoke`, so it runs after the tick handler
                // returns instead of re-entering from inside the timer callback.
                f.BeginInvoke((Action)Field<Button>(f, ok).PerformClick);
            };
        }

        /// <summary>Types the file name into a save dialog and presses Save.</summary>
        private static Action<Form> SaveAs(string file)
        {
            return f =>
            {
                // The file dialog object is taken from the form's private `owner` field; the file
                // name box and save button are looked up on it.
                FileDialog d = Field<FileDialog>(f, "owner");
                Field<ComboBox>(d, "fileNameComboBox").Text = file;
                f.BeginInvoke((Action)Field<Button>(d, "openSaveButton").PerformClick);
            };
        }

        /// <summary>Right-clicks the node and picks the menu item.</summary>
        private static void Menu(HostSession s, UltraTreeNode node, string item)
        {
            s.Click(node, MouseButtons.Right);
            // The context menu opened by the right-click is closed before the item is clicked, so
            // no menu stays open while the item's handler runs.
            Field<ContextMenuStrip>(s.Window.Contents, "contextMenu_jobQuery").Close();
            Field<ToolStripMenuItem>(s.Window.Contents, item).PerformClick();
            Ui.Pump();
        }

        /// <summary>The menu items offered on a right-click of the node.</summary>
        private static string Offered(HostSession s, UltraTreeNode node)
        {
            s.Click(node, MouseButtons.Right);
            ContextMenuStrip menu = Field<ContextMenuStrip>(s.Window.Contents, "contextMenu_jobQuery");
            menu.Close();
            // `Available` is true only for items the right-click left showing; `Substring(9)`
            // drops the nine-character `menuItem_` prefix, so "menuItem_delete" becomes "delete";
            // no offered items gives "".
            return string.Join(",", menu.Items.OfType<ToolStripMenuItem>().Where(i => i.Available).Select(i => i.Name.Substring(9)));
        }

        private static int[] JobsOfType(HostSession s, string type)
        {
            // Probes job IDs 1 to 30 and skips missing ones; the result is ascending, which is why
            // callers sort `RowJobIDs` before comparing.
            return Enumerable.Range(1, 30).Where(id => s.Database.JobManager.GetJob(id) != null
                && s.Database.JobManager.GetJob(id).JobType.Name == type).ToArray();
        }

        private static IJTXJobQueryContainer UserRoot(HostSession s)
        {
            // The current user's query container is found by login name; the tests treat
            // `Tree.Nodes[1]` as its tree node.
            return s.Database.ConfigurationManager.GetUserQueryContainer(Environment.UserName);
        }

        private static string[] Names(IJTXJobQuerySet set)
        {
            return Enumerable.Range(0, set.Count).Select(i => set[i].Name).ToArray();
        }

        /// <summary>The CSV lines expected for a results XML.</summary>
        private static string[] Csv(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // Every value is quoted and embedded quotes are doubled, e.g. `Said "hi"` becomes
            // `"Said ""hi"""`.
            Func<XmlNodeList, string> line = nodes => string.Join(",", nodes.Cast<XmlNode>().Select(n => "\"" + n.InnerText.Replace("\"", "\"\"") + "\""));
            // The header line comes from `/RS/COLUMNS/COLUMN`, followed by one line per `/RS/ROW`
            // built from its child elements in document order.
            return new[] { line(doc.SelectNodes("/RS/COLUMNS/COLUMN")) }
                .Concat(doc.SelectNodes("/RS/ROW").Cast<XmlNode>().Select(r => line(r.SelectNodes("*")))).ToArray();
        }

        [Fact]
        public void Folders_NewEditViewAndDeleteUnderTheUserFolder()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    string root = s.Tree.Nodes[1].Text;
                    // The first root offers nothing, its "By Job Type" folder only view, and the
                    // user root only new.
                    Assert.Equal("", Offered(s, s.Tree.Nodes[0]));
                    Assert.Equal("view", Offered(s, s.Node(s.Tree.Nodes[0].Text, "By Job Type")));
                    Assert.Equal("new", Offered(s, s.Tree.Nodes[1]));

                    Dialogs(() => Menu(s, s.Tree.Nodes[1], "menuItem_newContainer"), Fill("cmdOK", "txtName", "Mine"));
                    // The main window must be enabled again once the dialog has closed.
                    Assert.True(s.Window.Enabled);
                    UltraTreeNode node = s.Node(root, "Mine");
                    Assert.Equal("view,new,edit,delete", Offered(s, node));
                    Dialogs(() => Menu(s, node, "menuItem_edit"), Fill("cmdOK", "txtName", "Renamed"));
                    Assert.True(s.Window.Enabled);
                    Assert.Equal("Renamed", node.Text);
                    // The newly created folder is expected to be the last subcontainer.
                    IJTXJobQueryContainer folder = UserRoot(s).SubContainers[UserRoot(s).SubContainers.Count - 1];
                    Assert.Equal("Renamed", folder.Name);
                    // A stored query makes the folder non-empty before it is deleted.
                    folder.CreateQuery().Store();

                    Dialogs(() => Menu(s, node, "menuItem_view"), f => { Assert.False(Field<TextBox>(f, "txtName").Enabled); f.DialogResult = DialogResult.Cancel; });
                    int count = UserRoot(s).SubContainers.Count;
                    // Answering No or Cancel to the delete prompt must leave the folder count
                    // unchanged.
                    Dialogs(() => Menu(s, node, "menuItem_delete"), Answer(DialogResult.No));
                    Dialogs(() => Menu(s, node, "menuItem_delete"), Answer(DialogResult.Cancel));
                    Assert.Equal(count, UserRoot(s).SubContainers.Count);
                    Dialogs(() => Menu(s, node, "menuItem_delete"), Answer(DialogResult.Yes));
                    Assert.Equal(count - 1, UserRoot(s).SubContainers.Count);
                    Assert.DoesNotContain("Renamed", Enumerable.Range(0, s.Tree.Nodes[1].Nodes.Count).Select(i => s.Tree.Nodes[1].Nodes[i].Text));
                }
            });
        }

        [Fact]
        public void Queries_NewEditViewAndDeleteRunTheQueryInItsFolder()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    string root = s.Tree.Nodes[1].Text;
                    // The query dialog's name, field list and where clause are filled in; the new
                    // query is selected and run at once.
                    Dialogs(() => Menu(s, s.Tree.Nodes[1], "menuItem_newQuery"),
                        Fill("m_ok", "m_name", "Edits", "m_fields", "JOB_ID,JOB_NAME", "m_where", "JOB_TYPE = 'Data Edits'"));
                    UltraTreeNode node = s.Node(root, "Edits");
                    Assert.True(node.Selected);
                    Assert.Equal(JobsOfType(s, "Data Edits"), s.RowJobIDs().OrderBy(i => i));
                    Assert.Contains("Edits", Names(UserRoot(s).Queries));

                    // The edit dialog must open pre-filled with the stored where clause before it
                    // is changed.
                    Dialogs(() => Menu(s, node, "menuItem_edit"), f =>
                    {
                        Assert.Equal("JOB_TYPE = 'Data Edits'", Field<TextBox>(f, "m_where").Text);
                        Fill("m_ok", "m_where", "JOB_TYPE = 'Map Production'")(f);
                    });
                    Assert.Equal(JobsOfType(s, "Map Production"), s.RowJobIDs().OrderBy(i => i));
                    IJTXJobQuery stored = Enumerable.Range(0, UserRoot(s).Queries.Count).Select(i => UserRoot(s).Queries[i]).Single(q => q.Name == "Edits");
                    Assert.Equal("JOB_TYPE = 'Map Production'", stored.WhereClause);

                    // View opens the same dialog with the where box read-only.
                    Dialogs(() => Menu(s, node, "menuItem_view"), f => { Assert.True(Field<TextBox>(f, "m_where").ReadOnly); f.DialogResult = DialogResult.Cancel; });
                    Dialogs(() => Menu(s, node, "menuItem_delete"), Answer(DialogResult.Yes));
                    Assert.DoesNotContain("Edits", Names(UserRoot(s).Queries));
                    // Deleting the query that is being shown also empties the grid.
                    Assert.Empty(s.RowJobIDs());
                }
            });
        }

        [Fact]
        public void Searches_RunStoreAndDelete()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    IJTXJobQuery query = s.Database.ConfigurationManager.CreateJobQuery();
                    query.Name = "Edits found";
                    query.WhereClause = "JOB_TYPE = 'Data Edits'";
                    IJTXJobQuery bad = s.Database.ConfigurationManager.CreateJobQuery();
                    bad.WhereClause = "NO_SUCH_FIELD = 1";
                    // The search added with a null name appears under "Searches" as "Search 2".
                    s.Window.Contents.AddSearchQuery(new TempJobQuery(query), "Edits found");
                    s.Window.Contents.AddSearchQuery(new TempJobQuery(bad), null);
                    Assert.Equal("delete,store,exportToCSV", Offered(s, s.Node("Searches", "Search 2")));

                    s.Click(s.Node("Searches", "Edits found"), MouseButtons.Left);
                    Assert.Equal(JobsOfType(s, "Data Edits"), s.RowJobIDs().OrderBy(i => i));
                    // Running the invalid search shows the `InvalidQuery` message and leaves the
                    // previous results in the grid.
                    List<string> message = Dialogs(() => s.Click(s.Node("Searches", "Search 2"), MouseButtons.Left), Answer(DialogResult.OK));
                    Assert.Equal(Text("InvalidQuery"), message[0]);
                    Assert.Equal(JobsOfType(s, "Data Edits"), s.RowJobIDs().OrderBy(i => i));

                    Menu(s, s.Node("Searches", "Edits found"), "menuItem_store");
                    Assert.Contains("Edits found", Names(UserRoot(s).Queries));
                    s.Click(s.Node(s.Tree.Nodes[1].Text, "Edits found"), MouseButtons.Left);
                    Assert.Equal(JobsOfType(s, "Data Edits"), s.RowJobIDs().OrderBy(i => i));

                    // A search can be stored even though it fails to run; deleting it leaves one
                    // search node and an empty grid.
                    Menu(s, s.Node("Searches", "Search 2"), "menuItem_store");
                    Assert.Contains("Search 2", Names(UserRoot(s).Queries));
                    Menu(s, s.Node("Searches", "Search 2"), "menuItem_delete");
                    Assert.Equal(1, s.Node("Searches").Nodes.Count);
                    Assert.Empty(s.RowJobIDs());
                }
            });
        }

        [Fact]
        public void ExportToCsv_WritesTheShownResultsOfTheLastQueryRunOrEvaluatesAfresh()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
                    UltraTreeNode node = s.Node(s.Tree.Nodes[1].Text, "Assigned to Editors");
                    IJTXJobQuery query = (IJTXJobQuery)node.Tag;
                    s.Click(node, MouseButtons.Left);
                    // The shown results are snapshotted before a job's notes change, so the first
                    // export can be checked against the old data.
                    string shown = s.View.CurrentResults.XML;
                    IJTXJob job = s.Database.JobManager.GetJob(s.RowJobIDs()[0]);
                    // Notes containing quotes and a comma check CSV quoting.
                    job.Notes = "Said \"hi\", then left";
                    job.Store();

                    // Two windows follow in order: the save dialog, then a message box answered
                    // with OK.
                    Dialogs(() => Menu(s, node, "menuItem_exportToCSV"), SaveAs(file), Answer(DialogResult.OK));
                    Assert.Equal(Csv(shown), File.ReadAllLines(file));
                    // Exporting the query whose results are still shown writes those shown
                    // results, so the new notes are absent.
                    Assert.DoesNotContain("Said", File.ReadAllText(file));
                    File.Delete(file);

                    // After another query runs, exporting the first one evaluates it afresh and
                    // picks up the quoted notes.
                    s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
                    Dialogs(() => Menu(s, node, "menuItem_exportToCSV"), SaveAs(file), Answer(DialogResult.OK));
                    Assert.Equal(Csv(query.EvaluateXML()), File.ReadAllLines(file));
                    Assert.Contains("\"Said \"\"hi\"\", then left\"", File.ReadAllText(file));
                    File.Delete(file);

                    // For the broken query, the second window carries the `ExportToCSVFailed` text
                    // and no file is written.
                    List<string> failed = Dialogs(() => Menu(s, s.Node(s.Tree.Nodes[0].Text, "By Job Type", "Broken Query (unknown column)"), "menuItem_exportToCSV"),
                        SaveAs(file), Answer(DialogResult.OK));
                    Assert.Equal(Text("ExportToCSVFailed"), failed[1]);
                    Assert.False(File.Exists(file));
                }
            });
        }

        [Fact]
        public void RunLastJobQuery_RerunsTheQueryLastRunByALeftClick()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    s.Click(s.Node(s.Tree.Nodes[0].Text, "By Job Type", "Data Edits"), MouseButtons.Left);
                    IJTXJobQuery search = s.Database.ConfigurationManager.CreateJobQuery();
                    search.WhereClause = "JOB_TYPE = 'Map Production'";
                    s.Window.Contents.AddSearchQuery(new TempJobQuery(search), "Maps");
                    s.Click(s.Node("Searches", "Maps"), MouseButtons.Left);
                    Assert.Equal(JobsOfType(s, "Map Production"), s.RowJobIDs().OrderBy(i => i));

                    // The search was clicked last, yet `RunLastJobQuery` brings back the Data
                    // Edits results from the tree.
                    s.Window.Contents.RunLastJobQuery();
                    Assert.Equal(JobsOfType(s, "Data Edits"), s.RowJobIDs().OrderBy(i => i));
                }
            });
        }

        [Fact]
        public void ManagingQueriesWithoutThePrivilegeShowsInsufficientPrivilege()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Relies on the session user belonging to the Editors group.
                    s.Database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_MANAGE_QUERY);
                    int count = UserRoot(s).SubContainers.Count;
                    foreach (string item in new[] { "menuItem_newContainer", "menuItem_newQuery" })
                    {
                        List<string> message = Dialogs(() => Menu(s, s.Tree.Nodes[1], item), Answer(DialogResult.OK));
                        Assert.Equal(Text("InsufficientPrivilege"), message[0]);
                    }
                    // Neither denied attempt may add a folder.
                    Assert.Equal(count, UserRoot(s).SubContainers.Count);
                }
            });
        }

        [Fact]
        public void NewQueryWithAnUnknownFieldShowsTheErrorAndLeavesNoQuery()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    int count = UserRoot(s).Queries.Count;
                    // The first handler fills the query form and clicks OK; the error box that
                    // follows is closed with OK and the still-open query form is cancelled.
                    List<string> messages = Dialogs(() => Menu(s, s.Tree.Nodes[1], "menuItem_newQuery"),
                        Fill("m_ok", "m_name", "Odd", "m_fields", "JOB_ID,NO_SUCH_FIELD"),
                        m => { m.DialogResult = DialogResult.OK; Application.OpenForms.OfType<ESRI.ArcGIS.JTXUI.QueryBuilder.JobQueryForm>().Single().DialogResult = DialogResult.Cancel; });
                    Assert.Contains("NO_SUCH_FIELD", messages[1]);
                    Assert.Equal(count, UserRoot(s).Queries.Count);
                }
            });
        }
    }
}
