/*
 * Drives the job dependencies panel through xUnit tests covering listing, filtering and grouping,
 * creating a dependency through a prompt, disabling buttons, and deleting with and without
 * failure. Each test shows job 1 in a HostSession and reaches the panel's private controls by
 * field name through Ui.Field. Shown renders the grid rows as '|'-joined strings, and
 * DependencyIDs reads the job's dependency IDs straight from the database so expected rows can be
 * built from them. Modal dialogs are handled by OnDialog, which polls for a new window on a timer
 * while the blocking click runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace JTXUI.Tests
{
    public class DependenciesTests
    {
        /// <summary>The grid's rows as shown, cells joined by '|' (group-by rows have no cells).</summary>
        private static string[] Shown(subpanelDependencies deps)
        {
            // The grid's first child control is cast to a DataGridView, and its rows and cell
            // values are read in display order.
            DataGridView view = (DataGridView)Ui.Field<UltraGrid>(deps, "m_dataGrid").Controls[0];
            return view.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
        }

        private static void SelectDependency(subpanelDependencies deps, int depID)
        {
            UltraGrid grid = Ui.Field<UltraGrid>(deps, "m_dataGrid");
            UltraDataSource source = Ui.Field<UltraDataSource>(deps, "m_dataSource");
            // Each displayed row is mapped back to its data-source row through ListIndex, because
            // sorting or grouping can change the display order. That source row's Tag holds the
            // dependency ID, and Single throws unless exactly one row matches depID.
            grid.Rows[Enumerable.Range(0, grid.Rows.Count).Single(i => (int)source.Rows[grid.Rows[i].ListIndex].Tag == depID)].Selected = true;
        }

        private static void Click(subpanelDependencies deps, string button)
        {
            // The button is clicked in code, then Ui.Pump runs before the caller inspects the
            // panel.
            Ui.Field<Button>(deps, button).PerformClick();
            Ui.Pump();
        }

        /// <summary>Runs the action and hands the first window it opens to handle, which closes it.</summary>
        private static void OnDialog(Action action, Action<Form> handle)
        {
            // Forms that are already open are recorded so that only a window opened by the action
            // counts as the dialog.
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            bool seen = false;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            // A WinForms timer ticks on the UI thread, and a modal dialog's message loop still
            // dispatches those ticks, so this handler runs while action is blocked inside
            // ShowDialog.
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (dialog != null)
                {
                    // The timer is stopped before handle runs so the handler cannot fire a second
                    // time for the same dialog.
                    timer.Stop();
                    seen = true;
                    handle(dialog);
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            // The assertion fails if no new visible window appeared during the action.
            Assert.True(seen);
        }

        /// <summary>Deletes the dependency from the panel, which fails; returns the message box caption.</summary>
        private static string FailingDelete(subpanelDependencies deps)
        {
            string caption = null;
            // Setting DialogResult on a modal form closes it, which lets the blocked delete click
            // return. The form's Text is captured first as the message box caption.
            OnDialog(() => Click(deps, "button_deleteDep"), f => { caption = f.Text; f.DialogResult = DialogResult.OK; });
            return caption;
        }

        private static int[] DependencyIDs(HostSession s, int jobID)
        {
            // The IDs come back in the set's index order. The tests assume ids[0] to ids[2] match
            // the panel's first three rows in the order shown.
            IJTXJobDependencySet set = ((IJTXJobDependencies)s.Database.JobManager).GetAllDependencies(jobID);
            return Enumerable.Range(0, set.Count).Select(i => set[i].ID).ToArray();
        }

        [Fact]
        public void SelectingAJobListsItsDependenciesThatTheFiltersNarrowAndGroupByGroups()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelDependencies deps = s.ShowJob<subpanelDependencies>(1);
                    int[] ids = DependencyIDs(s, 1);
                    Assert.Equal(new[]
                    {
                        ids[0] + "|1|Step: QC Review|5|Status: Done",
                        ids[1] + "|3|Stage: Working|1|Step: Post Edits",
                        ids[2] + "|8|Status: Ready to Work|1|Stage: Closed"
                    }, Shown(deps));

                    Ui.Field<RadioButton>(deps, "radioButton_filterDependent").Checked = true;
                    // Substring(IndexOf('|'), 3) takes the second field with its bars. For
                    // example, a row whose second field is 3 yields "|3|", which works only while
                    // those values are single digits.
                    Assert.Equal(new[] { "|3|", "|8|" }, Shown(deps).Select(r => r.Substring(r.IndexOf('|'), 3)));
                    Ui.Field<RadioButton>(deps, "radioButton_filterDependingOn").Checked = true;
                    Assert.Equal(new[] { ids[0] + "|1|Step: QC Review|5|Status: Done" }, Shown(deps));

                    Ui.Field<RadioButton>(deps, "radioButton_filterAll").Checked = true;
                    UltraGrid grid = Ui.Field<UltraGrid>(deps, "m_dataGrid");
                    ToolStripMenuItem ungroup = Ui.Field<ToolStripMenuItem>(deps, "menuItem_ungroupColumns");
                    // The fourth group-by entry groups the rows so that one group header, rendered
                    // as "||||", precedes ids[0] and another precedes ids[1] and ids[2].
                    Ui.Field<ToolStripMenuItem>(deps, "menuItem_groupColumns").DropDownItems[3].PerformClick();
                    Assert.Equal(new[] { "||||", ids[0] + "|1|Step: QC Review|5|Status: Done", "||||",
                        ids[1] + "|3|Stage: Working|1|Step: Post Edits", ids[2] + "|8|Status: Ready to Work|1|Stage: Closed" }, Shown(deps));

                    // A right-button mouse-up is raised on the inner grid control, which must
                    // enable the ungroup item while grouping is active. The context menu is then
                    // closed before that item is clicked.
                    Ui.Raise(grid.Controls[0], "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 20, 20, 0));
                    Assert.True(ungroup.Enabled);
                    Ui.Field<ContextMenuStrip>(deps, "contextMenuStrip").Close();
                    ungroup.PerformClick();
                    // Ungrouping must leave no sorted columns and remove both group header rows,
                    // leaving the three dependency rows.
                    Assert.Equal(0, grid.DisplayLayout.Bands[0].SortedColumns.Count);
                    Assert.Equal(3, Shown(deps).Length);
                }
            });
        }

        [Fact]
        public void CreateAddsTheDependencyChosenInThePromptLogsItAndNotifies()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelDependencies deps = s.ShowJob<subpanelDependencies>(1);
                    OnDialog(() => Click(deps, "button_createDep"), f =>
                    {
                        Button ok = Ui.Field<Button>(f, "button_okay");
                        ComboBox values = Ui.Field<ComboBox>(f, "comboBox_value");
                        // Entering job 1, the job whose panel is shown, must leave OK disabled.
                        Ui.Field<TextBox>(f, "textBox_jobID").Text = "1";
                        Assert.False(ok.Enabled);
                        Ui.Field<TextBox>(f, "textBox_jobID").Text = "4";
                        // Entering job 4 fills the value list with that job's steps. Switching to
                        // status or stage refills the list, and the stage list's item at index 3
                        // becomes the stored condition "Stage: Closed".
                        Assert.Equal(new[] { "Gather Data", "Compose Map", "Print" }, values.Items.Cast<object>().Select(v => v.ToString()));
                        Ui.Field<RadioButton>(f, "radioButton_status").Checked = true;
                        Assert.Equal("Done", values.Items.Cast<object>().Last().ToString());
                        Ui.Field<RadioButton>(f, "radioButton_stage").Checked = true;
                        values.SelectedIndex = 3;
                        ok.PerformClick();
                    });

                    int[] ids = DependencyIDs(s, 1);
                    Assert.Equal(4, ids.Length);
                    // The new dependency is the fourth in the database and appears as the panel's
                    // last row. Adding it must also write one add-dependency activity for job 1
                    // and send the dependency-added notification.
                    Assert.Equal(ids[3] + "|1|Step: Edit Data|4|Stage: Closed", Shown(deps).Last());
                    Assert.Contains((1, Constants.ACTTYPE_ADD_DEPENDENCY, "Dependency added"), s.Database.ActivityLog);
                    Assert.Contains((Constants.NOTIF_DEP_ADD, 1), s.Database.SentNotifications);
                }
            });
        }

        [Fact]
        public void ButtonsAreDisabledForAClosedJobAndWithoutThePrivilege()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelDependencies deps = s.ShowJob<subpanelDependencies>(1);
                    Assert.True(Ui.Field<Button>(deps, "button_createDep").Enabled);
                    // Showing job 6 in the same panel must disable both buttons, so the state is
                    // recomputed on each job change.
                    s.ShowJob<subpanelDependencies>(6);
                    Assert.False(Ui.Field<Button>(deps, "button_createDep").Enabled);
                    Assert.False(Ui.Field<Button>(deps, "button_deleteDep").Enabled);
                }

                // The first session is disposed before a fresh database is opened. The Editors
                // group then loses PRIV_MANAGE_DEPENDENCIES before the second session starts.
                JTXDatabase database = HostSession.OpenDatabase();
                database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_MANAGE_DEPENDENCIES);
                using (HostSession s = new HostSession(database))
                {
                    subpanelDependencies deps = s.ShowJob<subpanelDependencies>(1);
                    // The rows are still listed without the privilege; only the create and delete
                    // buttons are disabled.
                    Assert.Equal(3, Shown(deps).Length);
                    Assert.False(Ui.Field<Button>(deps, "button_createDep").Enabled);
                    Assert.False(Ui.Field<Button>(deps, "button_deleteDep").Enabled);
                }
            });
        }

        [Fact]
        public void DeleteRemovesTheSelectedDependencyAndLogsIt()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelDependencies deps = s.ShowJob<subpanelDependencies>(1);
                    int[] ids = DependencyIDs(s, 1);
                    SelectDependency(deps, ids[1]);
                    Click(deps, "button_deleteDep");

                    // The remaining IDs keep their relative order, and the deletion also logs an
                    // activity and sends the dependency-deleted notification for job 1.
                    Assert.Equal(new[] { ids[0], ids[2] }, DependencyIDs(s, 1));
                    Assert.Equal(2, Shown(deps).Length);
                    Assert.DoesNotContain(Shown(deps), r => r.StartsWith(ids[1] + "|"));
                    Assert.Contains((1, Constants.ACTTYPE_DEL_DEPENDENCY, "Dependency deleted"), s.Database.ActivityLog);
                    Assert.Contains((Constants.NOTIF_DEP_DELETED, 1), s.Database.SentNotifications);
                }
            });
        }

        [Fact]
        public void AFailingDeleteKeepsTheRowAndShowsTheError()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelDependencies deps = s.ShowJob<subpanelDependencies>(1);
                    int[] ids = DependencyIDs(s, 1);

                    // Job 8 is not the user's to edit, so its dependency on job 1 may not be deleted.
                    SelectDependency(deps, ids[2]);
                    Assert.Equal("Dependency Error", FailingDelete(deps));
                    Assert.Equal(ids, DependencyIDs(s, 1));
                    Assert.Equal(3, Shown(deps).Length);

                    // A dependency deleted meanwhile no longer exists.
                    ((IJTXJobDependencies)s.Database.JobManager).DeleteDependency(ids[0]);
                    SelectDependency(deps, ids[0]);
                    Assert.Equal("Dependency Error", FailingDelete(deps));
                    Assert.Equal(3, Shown(deps).Length);
                    // Neither failed delete may log a delete-dependency activity, and the direct
                    // manager call above must not have logged one either.
                    Assert.DoesNotContain(s.Database.ActivityLog, a => a.Type == Constants.ACTTYPE_DEL_DEPENDENCY);
                }
            });
        }
    }
}
