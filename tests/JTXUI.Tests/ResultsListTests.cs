/*
 * Tests of the results list: header clicks sort the rows, the group-by menu groups them until
 * ungrouped, and selecting rows updates the notes panel. A results panel loaded from this test
 * assembly through a configuration string receives the same selection as the view.
 * `RecordingResultsPanel` keeps what the view passes to `SetSelectedJobs`, so the test can compare
 * it with the view's own `SelectedJobs`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace JTXUI.Tests
{
    /// <summary>
    /// A results panel from another assembly, docked through the configuration; it records the
    /// selection the view hands it.
    /// </summary>
    public class RecordingResultsPanel : UserControl, IJTXJobResultsPanel
    {
        /// <summary>
        /// Holds the last list the view passed in; null until `SetSelectedJobs` is called.
        /// </summary>
        public List<IJTXJob> Selected;
        public event OnSelectedJobChangedEventHandler OnSelectedJobChanged;
        /// <summary>
        /// The explicit interface member returns the control's own `Name`.
        /// </summary>
        string IJTXJobResultsPanel.Name { get { return Name; } }
        public bool IsVisible { get { return true; } }
        public void Attach(IJTXApplication ipApplication) { }
        public void SetSelectedJobs(List<IJTXJob> jobs) { Selected = jobs; }
        public void SetJobResults(IJTXQueryResults ipJobResults) { }
    }

    public class ResultsListTests
    {
        private static string[] RowNames(HostSession s)
        {
            // Maps the rows, in displayed order, to their job names.
            return s.RowJobIDs().Select(id => s.Database.JobManager.GetJob(id).Name).ToArray();
        }

        [Fact]
        public void HeaderClickSortsAndGroupByGroupsUntilUngrouped()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
                    // Header clicks are raised on the `DataGridView` that is the grid's first
                    // child control.
                    DataGridView view = (DataGridView)s.Grid.Controls[0];
                    int nameColumn = Enumerable.Range(0, view.ColumnCount).Single(i => view.Columns[i].HeaderText == "Job Name");

                    // Column index `nameColumn` with row index -1 addresses the header cell of the
                    // Job Name column.
                    Ui.Raise(view, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(nameColumn, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                    Ui.Pump();
                    // The first column starts marked ascending, so the first click sorts it descending.
                    string[] names = RowNames(s);
                    Assert.Equal(names.OrderByDescending(n => n, StringComparer.CurrentCultureIgnoreCase), names);
                    Ui.Raise(view, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(nameColumn, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                    Ui.Pump();
                    // A second click on the same header reverses the order.
                    Assert.Equal(Enumerable.Reverse(names), RowNames(s));

                    ToolStripMenuItem groupBy = Ui.Field<ToolStripMenuItem>(s.ResultsList, "menuItem_groupColumns");
                    groupBy.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Assigned To").PerformClick();
                    Ui.Pump();
                    SortedColumnsCollection sorted = s.Grid.DisplayLayout.Bands[0].SortedColumns;
                    // Grouping by "Assigned To" adds one sorted column to band 0 and leaves fewer
                    // top-level grid rows than the view has rows.
                    Assert.Equal(1, sorted.Count);
                    Assert.True(view.RowCount > s.Grid.Rows.Count);

                    Ui.Field<ToolStripMenuItem>(s.ResultsList, "menuItem_ungroupColumns").PerformClick();
                    Ui.Pump();
                    // `sorted` still refers to the same collection, which is empty once the
                    // columns are ungrouped.
                    Assert.Equal(0, sorted.Count);
                    Assert.Equal(s.Grid.Rows.Count, view.RowCount);
                }
            });
        }

        [Fact]
        public void SelectingRowsShowsTheJobsNotesResetsOnSeveralAndReachesOtherResultsPanels()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // The configuration docks `RecordingResultsPanel` on the right, loaded by file
                    // path and full type name from the test assembly.
                    string config = "<CONFIGURATION><PANELS><JOBRESULT_PANELS><JOBRESULT_PANEL text='Recorder' tab_text='Recorder' assembly_source_type='file' assembly_source='"
                        + typeof(RecordingResultsPanel).Assembly.Location + "' view_class_name='" + typeof(RecordingResultsPanel).FullName
                        + "' dock_location='right' dock_level='1'/></JOBRESULT_PANELS></PANELS></CONFIGURATION>";
                    s.View.AttachProperties(config, false);
                    RecordingResultsPanel recorder = s.View.JobResultsPanels.OfType<RecordingResultsPanel>().Single();

                    s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
                    int[] ids = s.RowJobIDs();
                    // Selecting row index 1 picks the job `ids[1]`.
                    s.SelectRows(1);
                    IJTXJob job = s.Database.JobManager.GetJob(ids[1]);
                    // The job must have notes, so that comparing them with the notes box is
                    // meaningful.
                    Assert.False(string.IsNullOrEmpty(job.Notes));
                    Assert.Equal(job.Notes, s.NotesBox.Text);
                    Assert.True(s.Notes.Enabled);
                    Assert.Equal(new[] { ids[1] }, recorder.Selected.Select(j => j.ID));
                    Assert.Equal(new[] { ids[1] }, s.View.SelectedJobs.Select(j => j.ID));

                    // With two rows selected, the notes box is cleared and disabled; the selected
                    // IDs are compared in row order.
                    s.SelectRows(1, 2);
                    Assert.Equal("", s.NotesBox.Text);
                    Assert.False(s.Notes.Enabled);
                    Assert.Equal(new[] { ids[1], ids[2] }, s.View.SelectedJobs.Select(j => j.ID).OrderBy(i => Array.IndexOf(ids, i)));
                }
            });
        }
    }
}
