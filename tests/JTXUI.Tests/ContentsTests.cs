/*
 * Exercises the query contents panel of the host window through xUnit tests that each run on the
 * UI thread via Ui.Run and open a HostSession that is disposed at the end. The tests check that
 * the query tree sits left of the view and the results list sits above the notes, that the tree
 * roots and folder children are ordered and folders swap icons, that clicking a query fills the
 * grid, and that a failing query reports its message and empties the list.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace JTXUI.Tests
{
    public class ContentsTests
    {
        [Fact]
        public void Start_ShowsQueryTreeLeftAndResultsListAboveNotes()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    Assert.True(s.Window.Contents.Visible && s.ResultsList.Visible && s.Notes.Visible);
                    // The contents panel must lie wholly to the left of the view, so its right
                    // edge may touch the view's left edge but not pass it.
                    Assert.True(s.Window.Contents.Right <= s.View.Left);
                    // Screen coordinates are compared because the list and the notes can sit in
                    // different parent containers, where client coordinates would not line up.
                    Point list = s.ResultsList.PointToScreen(Point.Empty);
                    Point notes = s.Notes.PointToScreen(Point.Empty);
                    Assert.True(list.Y + s.ResultsList.Height <= notes.Y);
                }
            });
        }

        [Fact]
        public void BrowseQueries_ShowsFoldersSortedWithSearchesLastAndSwapsFolderIcons()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    IJTXConfiguration config = s.Database.ConfigurationManager;
                    TreeNodesCollection roots = s.Tree.Nodes;
                    // Roots must come in this exact order: the public container, then the
                    // container of the user named by Environment.UserName, then "Searches" last.
                    Assert.Equal(new[] { config.GetPublicQueryContainer().Name, config.GetUserQueryContainer(Environment.UserName).Name, "Searches" },
                        Enumerable.Range(0, roots.Count).Select(i => roots[i].Text));

                    UltraTreeNode publicNode = roots[0];
                    string[] children = Enumerable.Range(0, publicNode.Nodes.Count).Select(i => publicNode.Nodes[i].Text).ToArray();
                    // The children must already be in case-insensitive current-culture order, so
                    // "all Jobs" and "All Jobs" would sort together ahead of "By Job Type".
                    Assert.Equal(children.OrderBy(t => t, StringComparer.CurrentCultureIgnoreCase), children);
                    Assert.Contains("All Jobs", children);

                    UltraTreeNode folder = s.Node(roots[0].Text, "By Job Type");
                    // The icons are read from private fields by name, so renaming those fields
                    // breaks these lookups.
                    Bitmap open = Ui.Field<Bitmap>(s.Window.Contents, "m_iconOpenFolder");
                    Bitmap closed = Ui.Field<Bitmap>(s.Window.Contents, "m_iconClosedFolder");
                    // Assert.Same checks identity, so the node must show exactly one left image
                    // and it must be the same Bitmap instance. Collapsing must swap it to the
                    // closed icon and re-expanding must swap it back.
                    Assert.Same(open, folder.LeftImages.Single());
                    folder.Expanded = false;
                    Assert.Same(closed, folder.LeftImages.Single());
                    folder.Expanded = true;
                    Assert.Same(open, folder.LeftImages.Single());
                }
            });
        }

        [Fact]
        public void RunQuery_ListsOneRowPerMatchingJobWithTheQueryColumns()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    UltraTreeNode node = s.Node(s.Tree.Nodes[0].Text, "By Job Type", "Data Edits");
                    s.Click(node, MouseButtons.Left);

                    // The expected IDs come from probing job IDs 1 to 20 in the database and
                    // skipping any ID that GetJob returns null for. Jobs above 20 would not be
                    // expected, and both sides are sorted so that row order does not matter.
                    int[] expected = Enumerable.Range(1, 20).Where(id => s.Database.JobManager.GetJob(id) != null
                        && s.Database.JobManager.GetJob(id).JobType.Name == "Data Edits").ToArray();
                    // This guards against a pass where both the expected list and the grid are
                    // empty.
                    Assert.NotEmpty(expected);
                    Assert.Equal(expected.OrderBy(i => i), s.RowJobIDs().OrderBy(i => i));
                    // The query's columns, the job ID (kept in the row) aside.
                    System.Xml.XmlDocument results = new System.Xml.XmlDocument();
                    // The node's Tag holds the query, whose EvaluateXML output lists the result
                    // columns under /RS/COLUMNS/COLUMN.
                    results.LoadXml(((IJTXJobQuery)node.Tag).EvaluateXML());
                    var columns = s.Grid.DisplayLayout.Bands[0].Columns;
                    // After the first COLUMN is dropped, the grid's column keys must match the
                    // remaining column texts one for one and in order.
                    Assert.Equal(results.SelectNodes("/RS/COLUMNS/COLUMN").Cast<System.Xml.XmlNode>().Skip(1).Select(c => c.InnerText),
                        Enumerable.Range(0, columns.Count).Select(i => columns[i].Key));
                    // The results list's private m_ipQueryResults must be the very object the view
                    // exposes as CurrentResults.
                    Assert.Same(s.View.CurrentResults, Ui.Field<IJTXQueryResults>(s.ResultsList, "m_ipQueryResults"));
                }
            });
        }

        [Fact]
        public void RunQuery_ThatFailsShowsItsMessageAndClearsTheList()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Loading All Jobs first gives the list rows, so the clearing checked below is
                    // observable rather than trivially true.
                    s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
                    Assert.NotEmpty(s.RowJobIDs());

                    // The message box raised by clicking the broken query is answered with OK, and
                    // the text that Ui.Answer returns is taken as the failure message.
                    string message = Ui.Answer(() => s.Click(s.Node(s.Tree.Nodes[0].Text, "By Job Type", "Broken Query (unknown column)"), MouseButtons.Left), DialogResult.OK);
                    Assert.False(string.IsNullOrEmpty(message));
                    Assert.Empty(s.RowJobIDs());
                    // A failed query must also leave the view with no current results, not just an
                    // empty grid.
                    Assert.Null(s.View.CurrentResults);
                }
            });
        }
    }
}
