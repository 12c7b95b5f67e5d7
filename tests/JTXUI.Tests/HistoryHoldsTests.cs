/*
 * Drives the history and holds panels of a shown job through the host window, the way a user
 * would, and checks what each action stores in the job database, lists in the grids and notifies.
 * Each test runs inside Ui.Run on the shared UI thread and opens a HostSession, whose ShowJob
 * selects a job and brings the panel's tab forward. Grid values are read in display order through
 * Column. Modal prompts are driven by OnDialog, whose timer fires inside the prompt's own message
 * loop while the click that opened it is still blocked.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace JTXUI.Tests
{
    public class HistoryHoldsTests
    {
        /// <summary>The values of a column for the grid's rows, in the order shown.</summary>
        private static object[] Column(Control panel, string grid, string dataSource, string key)
        {
            UltraGrid g = Ui.Field<UltraGrid>(panel, grid);
            UltraDataSource ds = Ui.Field<UltraDataSource>(panel, dataSource);
            // Each displayed row carries a ListIndex into the data source, so reading ds.Rows at
            // that index gives values in the order the grid shows them after any sorting or
            // grouping, not the order the rows were added.
            return Enumerable.Range(0, g.Rows.Count).Select(i => ds.Rows[g.Rows[i].ListIndex][key]).ToArray();
        }

        private static object[] History(Control panel, string key)
        {
            return Column(panel, "m_historyGrid", "m_historyDataSource", key);
        }

        private static object[] Holds(Control panel, string key)
        {
            return Column(panel, "m_holdGrid", "m_holdDataSource", key);
        }

        private static void Click(Control panel, string button)
        {
            Ui.Field<Button>(panel, button).PerformClick();
            // The pump lets the click's handlers and any posted messages run before the caller
            // reads the panel.
            Ui.Pump();
        }

        /// <summary>Runs the action; the first form of type T it opens goes to the handler, which must close it.</summary>
        private static void OnDialog<T>(Action action, Action<T> handle) where T : Form
        {
            // The error starts as 'did not open' and is cleared only when the handler finishes, so
            // a form that never shows fails the test instead of passing unnoticed.
            Exception error = new InvalidOperationException(typeof(T).Name + " did not open.");
            // A Windows Forms timer ticks on the UI thread, and it keeps ticking inside the modal
            // loop of a dialog that action opens, so it can find and drive that dialog while
            // action is still blocked in its click.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // The timer stops before the handler runs, so a handler that itself waits on
                // another modal window is not re-entered by later ticks.
                timer.Stop();
                // If the handler throws, the form is closed so that the blocked action can return;
                // the exception is kept and rethrown afterwards.
                try { handle(form); error = null; }
                catch (Exception e) { error = e; form.Close(); }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            // ExceptionDispatchInfo rethrows with the handler's original stack trace, so an
            // assertion that fails inside a dialog reports where it failed.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static void Release(Control holds, string comment)
        {
            // Releases the hold selected in the grid: the prompt gets the comment and its OK
            // button is clicked. The handler does not close the prompt itself, so OK must close
            // it, or the click never returns.
            OnDialog<promptReleaseHold>(() => Click(holds, "button_releaseHold"), prompt =>
            {
                Ui.Field<TextBox>(prompt, "textBox_releaseComment").Text = comment;
                Ui.Field<Button>(prompt, "button_okay").PerformClick();
            });
            // The extra pump lets the grid refresh after the prompt closes.
            Ui.Pump();
        }

        [Fact]
        public void HistoryListsRecordsAddsCommentsAndGroups()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelHistory history = s.ShowJob<subpanelHistory>(1);
                    // The sample data gives job 1 three records, listed in this order.
                    Assert.Equal(new object[] { "Anna Hill", "Anna Hill", "Bilal Khan" }, History(history, "User"));
                    Assert.Equal(new object[] { "CreateJob", "AssignJob", "Comment" }, History(history, "Type"));
                    Assert.Equal("Job created", History(history, "Message")[0]);
                    // The grid shows the stored UTC time in local time, so the expected value goes
                    // through ToLocalTime and the check holds in any time zone.
                    Assert.Equal(new DateTime(2024, 1, 8, 9, 15, 0, DateTimeKind.Utc).ToLocalTime(), History(history, "Date/Time")[0]);

                    TextBox box = Ui.Field<TextBox>(history, "textBox_newComment");
                    box.Text = "Checked the plats.";
                    // Comments are added in two ways, through the button and through an Enter key
                    // press raised on the box; a comment of only spaces is then tried with the
                    // button.
                    Click(history, "button_addComment");
                    box.Text = "South side started.";
                    Ui.Raise(box, "OnKeyPress", new KeyPressEventArgs('\r'));
                    box.Text = "   ";
                    Click(history, "button_addComment");
                    // The messages are read back from a freshly fetched job, so the check covers
                    // what was stored and not only what the grid shows; entries 3 and 4 are the
                    // two new comments.
                    string[] stored = Enumerable.Range(0, 5).Select(i => s.Database.JobManager.GetJob(1).Activities[i].Message).ToArray();
                    Assert.Equal(new[] { "Checked the plats.", "South side started." }, stored.Skip(3));
                    Assert.Equal(new object[] { "Comment", "Comment" }, History(history, "Type").Skip(3));
                    Assert.Equal(stored, History(history, "Message"));
                    // Five records means the blank comment stored nothing.
                    Assert.Equal(5, s.Database.JobManager.GetJob(1).Activities.Count);

                    UltraGrid grid = Ui.Field<UltraGrid>(history, "m_historyGrid");
                    // The same SortedColumns collection is read after each menu click.
                    SortedColumnsCollection sorted = grid.DisplayLayout.Bands[0].SortedColumns;
                    // Picking the Type item of the group menu groups the band by that column,
                    // which shows as Type being the one sorted column.
                    Ui.Field<ToolStripMenuItem>(history, "menuItem_groupColumns").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Type").PerformClick();
                    Assert.Equal("Type", sorted.Count == 1 ? sorted[0].Key : null);
                    // Grouped, the three Comment rows sit together between CreateJob and
                    // AssignJob; Column's ListIndex mapping is what keeps these reads in display
                    // order.
                    Assert.Equal(new object[] { "CreateJob", "Comment", "Comment", "Comment", "AssignJob" }, History(history, "Type"));
                    Ui.Field<ToolStripMenuItem>(history, "menuItem_ungroupColumns").PerformClick();
                    Assert.Equal(0, sorted.Count);
                }
            });
        }

        [Fact]
        public void HeldJobTakesCommentsOnlyWithTheHeldJobCommentPrivilege()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Job 3 has an active hold, and its comment box starts enabled; the held-job
                    // comment privilege is then taken from the Editors group.
                    subpanelHistory history = s.ShowJob<subpanelHistory>(3);
                    Assert.True(Ui.Field<TextBox>(history, "textBox_newComment").Enabled);
                    s.Database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS);
                    // Without the privilege, job 1 keeps its add button enabled, while job 3,
                    // shown again, has both the box and the button disabled.
                    s.ShowJob<subpanelHistory>(1);
                    Assert.True(Ui.Field<Button>(history, "button_addComment").Enabled);
                    s.ShowJob<subpanelHistory>(3);
                    Assert.False(Ui.Field<TextBox>(history, "textBox_newComment").Enabled);
                    Assert.False(Ui.Field<Button>(history, "button_addComment").Enabled);
                }
            });
        }

        [Fact]
        public void HoldsListFilterAddViewAndRelease()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelHolds holds = s.ShowJob<subpanelHolds>(3);
                    // The flag records whether the panel raised OnJobUpdated; it is reset before
                    // the release so each check covers one action.
                    bool updated = false;
                    holds.OnJobUpdated += delegate { updated = true; };
                    Assert.Equal(new object[] { "Waiting for Data" }, Holds(holds, "Type"));
                    Assert.Equal(new object[] { "Revised flood study not delivered yet" }, Holds(holds, "Comment"));
                    Assert.Equal(new object[] { Constants.HOLD_STATUS_ACTIVE_YES }, Holds(holds, "Active"));

                    // The create prompt's single combo box picks the hold type at index 1, which
                    // lists as Budget Review, and its accept button stores the hold.
                    OnDialog<promptCreateHold>(() => Click(holds, "button_addHold"), prompt =>
                    {
                        prompt.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
                        prompt.Controls.OfType<TextBox>().Single().Text = "Overtime needs approval";
                        prompt.AcceptButton.PerformClick();
                    });
                    IJTXJob job = s.Database.JobManager.GetJob(3);
                    // The new hold is second in the job's Holds, matching its place as the grid's
                    // second row; the grid's ID column holds the ID as a string.
                    IJTXJobHold added = ((IJTXJobHolds)job).Holds[1];
                    Assert.Equal(new object[] { "Waiting for Data", "Budget Review" }, Holds(holds, "Type"));
                    Assert.Equal(added.ID.ToString(), Holds(holds, "ID")[1]);
                    Assert.Equal("Overtime needs approval", added.HoldComments);
                    Assert.Equal("Hold " + added.ID + " added", job.Activities[job.Activities.Count - 1].Message);
                    // SentNotifications records each notification as a pair of its type and the
                    // job ID.
                    Assert.Contains((Constants.NOTIF_HOLD_ADDED, 3), s.Database.SentNotifications);
                    Assert.True(updated);

                    UltraGrid grid = Ui.Field<UltraGrid>(holds, "m_holdGrid");
                    // The selection needs a pump before the view button reads it; Answer answers
                    // the view window with Cancel and returns its text, expected to be "Hold" and
                    // the first hold's ID.
                    grid.Rows[0].Selected = true;
                    Ui.Pump();
                    string title = Ui.Answer(() => Click(holds, "button_viewHold"), DialogResult.Cancel);
                    Assert.Equal(string.Format("Hold {0}", ((IJTXJobHolds)job).Holds[0].ID), title);
                    grid.Rows[1].Selected = true;
                    Ui.Pump();
                    // A left double click raised on the grid opens the view prompt for the
                    // selected second hold; of its seven text boxes, the first two show type and
                    // comments and the last three are empty.
                    OnDialog<promptViewJobHold>(() => Ui.Raise(grid, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 30, 0)), view =>
                    {
                        string[] texts = view.Controls.OfType<TextBox>().Select(t => t.Text).ToArray();
                        Assert.Equal(new[] { "Budget Review", "Overtime needs approval" }, texts.Take(2));
                        Assert.Equal(new[] { "", "", "" }, texts.Skip(4));
                        view.Close();
                    });
                    // Row 0 is selected again so that the release acts on the first hold.
                    grid.Rows[0].Selected = true;
                    Ui.Pump();

                    updated = false;
                    Release(holds, "Study delivered");
                    // Under the All filter the released hold stays listed but shows as inactive,
                    // with the current login as the releaser, while the new hold stays active.
                    Assert.Equal(new object[] { Constants.HOLD_STATUS_ACTIVE_NO, Constants.HOLD_STATUS_ACTIVE_YES }, Holds(holds, "Active"));
                    Assert.Equal(Environment.UserName, Holds(holds, "ReleasedBy")[0]);
                    // The released hold is found in the job's InactiveHolds, with its release
                    // comment and a matching history record.
                    IJTXJobHold released = ((IJTXJobHolds)job).InactiveHolds[0];
                    Assert.Equal("Study delivered", released.ReleaseComments);
                    Assert.Equal("Hold " + released.ID + " released", job.Activities[job.Activities.Count - 1].Message);
                    Assert.Contains((Constants.NOTIF_HOLD_RELEASED, 3), s.Database.SentNotifications);
                    Assert.True(updated);

                    // Each filter radio button refills the grid without a pump: Active lists only
                    // the new hold, Inactive only the released one, and All lists both.
                    Ui.Field<RadioButton>(holds, "radioButton_filterActive").Checked = true;
                    Assert.Equal(new object[] { "Budget Review" }, Holds(holds, "Type"));
                    Ui.Field<RadioButton>(holds, "radioButton_filterInactive").Checked = true;
                    Assert.Equal(new object[] { "Waiting for Data" }, Holds(holds, "Type"));
                    Ui.Field<RadioButton>(holds, "radioButton_filterAll").Checked = true;
                    Assert.Equal(2, Holds(holds, "Type").Length);

                    // A hold added under the released-only filter is stored but not listed there.
                    Ui.Field<RadioButton>(holds, "radioButton_filterInactive").Checked = true;
                    // This second create prompt is accepted with no comment typed.
                    OnDialog<promptCreateHold>(() => Click(holds, "button_addHold"), prompt =>
                    {
                        prompt.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
                        prompt.AcceptButton.PerformClick();
                    });
                    // The job fetched again counts two holds, while the grid still shows only the
                    // released row under the Inactive filter.
                    Assert.Equal(2, ((IJTXJobHolds)s.Database.JobManager.GetJob(3)).Holds.Count);
                    Assert.Equal(new object[] { Constants.HOLD_STATUS_ACTIVE_NO }, Holds(holds, "Active"));
                }
            });
        }

        [Fact]
        public void FailedReleaseKeepsTheHoldActiveAndThePromptOpen()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelHolds holds = s.ShowJob<subpanelHolds>(3);
                    Ui.Field<UltraGrid>(holds, "m_holdGrid").Rows[0].Selected = true;
                    Ui.Pump();
                    string message = null;
                    OnDialog<promptReleaseHold>(() => Click(holds, "button_releaseHold"), prompt =>
                    {
                        // A 300-character release comment is refused. Clicking OK shows a message
                        // box, which Answer answers with OK from inside the prompt's handler, and
                        // the prompt stays open.
                        Ui.Field<TextBox>(prompt, "textBox_releaseComment").Text = new string('x', 300);
                        message = Ui.Answer(() => Ui.Field<Button>(prompt, "button_okay").PerformClick(), DialogResult.OK);
                        Assert.True(prompt.Visible);
                        // Setting DialogResult on the still-modal prompt closes it, which lets the
                        // blocked release click return.
                        prompt.DialogResult = DialogResult.Cancel;
                    });
                    Ui.Pump();
                    Assert.Contains("too long", message);
                    // Nothing changed: the hold is still active in the grid and in the job, and no
                    // release notification was sent.
                    Assert.Equal(new object[] { Constants.HOLD_STATUS_ACTIVE_YES }, Holds(holds, "Active"));
                    Assert.Equal(1, ((IJTXJobHolds)s.Database.JobManager.GetJob(3)).Holds.Count);
                    Assert.DoesNotContain((Constants.NOTIF_HOLD_RELEASED, 3), s.Database.SentNotifications);
                }
            });
        }

        [Fact]
        public void HoldButtonsFollowTheJobStageAndTheSelectedHold()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // The add button is enabled for job 1 and disabled for job 6.
                    subpanelHolds holds = s.ShowJob<subpanelHolds>(1);
                    Assert.True(Ui.Field<Button>(holds, "button_addHold").Enabled);
                    s.ShowJob<subpanelHolds>(6);
                    Assert.False(Ui.Field<Button>(holds, "button_addHold").Enabled);
                    s.ShowJob<subpanelHolds>(5);
                    // Job 5's only hold is already released; with it selected, View is enabled and
                    // Release is not.
                    Assert.Equal(new object[] { "Anna Hill" }, Holds(holds, "ReleasedBy"));
                    Ui.Field<UltraGrid>(holds, "m_holdGrid").Rows[0].Selected = true;
                    Ui.Pump();
                    Assert.True(Ui.Field<Button>(holds, "button_viewHold").Enabled);
                    Assert.False(Ui.Field<Button>(holds, "button_releaseHold").Enabled);
                }
            });
        }
    }
}
