/*
 * Tests for the job properties panel. Session builds a fresh database, grants and revokes
 * privileges of the Editors group, and lets a callback change data before the host opens. Show
 * lists all jobs, selects one and brings the Properties tab forward. Tests then read and set the
 * panel's private controls by field name, save through the view, and compare the results with what
 * the job manager returns, including activity log entries and notifications. Privileges,
 * assignment, holds and a closed job decide which controls are enabled and which users and groups
 * the assignment list offers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using ESRI.ArcGIS.JTXUI.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinSchedule;
using Xunit;

namespace JTXUI.Tests
{
    public class PropertiesTests
    {
        /// <summary>
        /// The test login's user name. It is among the Editors group's members listed below, and it
        /// is the value assign-to-self stores.
        /// </summary>
        private static readonly string Me = Environment.UserName;

        /// <summary>A fresh database whose Editors group (the test login's) got and lost the privileges.</summary>
        private static HostSession Session(string[] grant = null, string[] revoke = null, Action<JTXDatabase> prepare = null)
        {
            // Each session gets its own database, so privilege and data changes made for one
            // session do not carry into the next.
            JTXDatabase database = HostSession.OpenDatabase();
            IJTXUserGroup editors = database.ConfigurationManager.GetUserGroup("Editors");
            foreach (string privilege in grant ?? new string[0])
                editors.AddPrivilege(privilege);
            // Revokes run after grants, so a privilege named in both lists ends up removed.
            foreach (string privilege in revoke ?? new string[0])
                editors.RemovePrivilege(privilege);
            // Runs last, still before the host opens, so the panels load with this data.
            prepare?.Invoke(database);
            return new HostSession(database);
        }

        /// <summary>Assigns the job to the test login, as stored before the window opens.</summary>
        private static void AssignToMe(JTXDatabase database, int jobID)
        {
            IJTXJob job = database.JobManager.GetJob(jobID);
            job.AssignedType = jtxAssignmentType.jtxATIndividual;
            job.AssignedTo = Me;
            // Stored at once, so the host reads the assignment when it first loads the job.
            job.Store();
        }

        /// <summary>All jobs listed, the job's row selected and the Properties tab shown and active.</summary>
        private static subpanelProperties Show(HostSession s, int jobID)
        {
            // Every call re-runs All Jobs before selecting, so calling Show for another job and
            // then the first one reloads the panel from stored data.
            s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
            s.SelectRows(Array.IndexOf(s.RowJobIDs(), jobID));
            // Exactly one properties panel is expected among the job panels.
            subpanelProperties panel = s.View.JobPanels.OfType<subpanelProperties>().Single();
            // The panel sits inside a host control within the TabPage, hence two Parent steps.
            TabPage page = (TabPage)panel.Parent.Parent;
            TabControl tabs = (TabControl)page.Parent;
            // Index 0 is selected first and then the page, so the Properties page is the one shown
            // when Show returns.
            tabs.SelectedIndex = 0;
            tabs.SelectedTab = page;
            Ui.Pump();
            return panel;
        }

        /// <summary>
        /// Short form of Ui.Field for the panel's private control fields.
        /// </summary>
        private static T C<T>(subpanelProperties panel, string name)
        {
            return Ui.Field<T>(panel, name);
        }

        private static string Text(subpanelProperties panel, string name)
        {
            return C<Control>(panel, name).Text;
        }

        private static ComboBox AssignmentList(subpanelProperties panel)
        {
            // The assignment drop-down keeps its entries in a ComboBox held in its m_comboBox
            // field.
            return Ui.Field<ComboBox>(C<JobAssignmentTreeDropDown>(panel, "assignmentTree"), "m_comboBox");
        }

        private static string[] Entries(subpanelProperties panel)
        {
            // Sorted by text, so comparisons ignore the order in which the list is filled.
            return AssignmentList(panel).Items.Cast<object>().Select(e => e.ToString()).OrderBy(e => e).ToArray();
        }

        private static void Click(subpanelProperties panel, string button)
        {
            // Calls the button's click handler directly, then pumps so any follow-up work runs.
            Ui.Raise(C<Button>(panel, button), "OnClick", EventArgs.Empty);
            Ui.Pump();
        }

        private static void Pick(ComboBox combo, string text)
        {
            // FindStringExact gives -1 when no item matches, and setting SelectedIndex to -1
            // clears the selection.
            combo.SelectedIndex = combo.FindStringExact(text);
        }

        [Fact]
        public void SelectingAJobShowsItsProperties()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 1);
                    // Creation is stored in UTC and shown in local time, so the expected label is
                    // built the same way.
                    DateTime created = new DateTime(2024, 1, 8, 9, 15, 0, DateTimeKind.Utc).ToLocalTime();
                    Assert.Equal("Job ID: 1    Job Type: Data Edits", Text(p, "label_jobIDAndType"));
                    Assert.Equal("Created by Anna Hill on " + created.ToShortDateString() + " at " + created.ToShortTimeString(), Text(p, "label_createdByOn"));
                    Assert.Equal("Update parcel boundaries - Block 12", Text(p, "textBox_jobName"));
                    Assert.Equal("High", Text(p, "comboBox_priority"));
                    Assert.Equal("Editors (group)", AssignmentList(p).Text);
                    Assert.Equal("Anna Hill", Text(p, "comboBox_jobOwner"));
                    Assert.Equal("Working", Text(p, "comboBox_status"));
                    // The current step's own percentage appears next to its name, while the job's
                    // overall percentage has its own label.
                    Assert.Equal("Edit Data (40% complete)", Text(p, "label_currentStepValue"));
                    Assert.Equal("35% complete", Text(p, "label_percComplete"));
                    Assert.Equal("AOI defined", Text(p, "label_aoiDefined"));
                    // Pending is whole days since creation, cut down by the int cast.
                    Assert.Equal(((int)(DateTime.UtcNow - created.ToUniversalTime()).TotalDays).ToString(), Text(p, "label_Pending"));
                    Assert.True(C<UltraCheckEditor>(p, "checkBox_hasStartDate").Checked);
                    // Start and due calendars are compared by date only.
                    Assert.Equal(new DateTime(2024, 1, 9), C<UltraCalendarCombo>(p, "calendarCombo_startDate").Value.Date);
                    Assert.Equal(new DateTime(2024, 2, 15), C<UltraCalendarCombo>(p, "calendarCombo_dueDate").Value.Date);
                    // The started label shows the UTC start time converted to a local short date.
                    Assert.Equal(new DateTime(2024, 1, 10, 8, 30, 0, DateTimeKind.Utc).ToLocalTime().ToShortDateString(), Text(p, "label_startedDate"));
                    // An unfinished job leaves the ended label empty.
                    Assert.Equal("", Text(p, "label_endedDate"));
                    Assert.Equal("Redraw the parcel lines from the new survey plats.", Text(p, "richTextBox_description"));
                    Assert.Equal("", Text(p, "textBox_parentJob"));
                    Assert.Equal("DATA_EDITS_1", Text(p, "textBox_version"));
                    Assert.Equal("SDE.DEFAULT", Text(p, "textBox_parentVersion"));
                    Assert.Equal("City Data", Text(p, "textBox_dataWorkspace"));

                    p = Show(s, 7);
                    // Job 7's parent is shown by name, not by ID.
                    Assert.Equal("Update parcel boundaries - Block 12", Text(p, "textBox_parentJob"));
                    Assert.Equal("No AOI defined", Text(p, "label_aoiDefined"));
                    Assert.False(C<UltraCheckEditor>(p, "checkBox_hasDueDate").Checked);
                    // With no version or data workspace, job 7 shows placeholder texts in those
                    // boxes.
                    Assert.Equal("<Version does not exist>", Text(p, "textBox_version"));
                    Assert.Equal("<No data workspace selected>", Text(p, "textBox_dataWorkspace"));
                    // Loading a job does not mark the panel dirty.
                    Assert.False(p.IsDirty);
                }
            });
        }

        [Fact]
        public void EditsMarkThePanelDirtyAndSaveStoresThem()
        {
            Ui.Run(() =>
            {
                // The change-owner privilege unlocks the owner combo. Job 7 is assigned to the
                // test login before the host opens.
                using (HostSession s = Session(new[] { Constants.PRIV_CAN_CHANGE_JOB_OWNER }, null, db => AssignToMe(db, 7)))
                {
                    subpanelProperties p = Show(s, 7);
                    C<TextBox>(p, "textBox_jobName").Text = "Park boundaries survey, phase 2";
                    // A single edit is enough to mark the panel dirty.
                    Assert.True(p.IsDirty);
                    C<RichTextBox>(p, "richTextBox_description").Text = "North parks first.";
                    Pick(C<ComboBox>(p, "comboBox_priority"), "Urgent");
                    Pick(C<ComboBox>(p, "comboBox_status"), "Working");
                    // The owner is picked by full name in the combo.
                    Pick(C<ComboBox>(p, "comboBox_jobOwner"), "Dana Lee");
                    C<UltraCheckEditor>(p, "checkBox_hasStartDate").Checked = true;
                    // A date picked without a time; the job stores it at midday local time.
                    C<UltraCalendarCombo>(p, "calendarCombo_startDate").Value = new DateTime(2024, 3, 5);
                    // One save stores every field changed above and clears the dirty flag.
                    s.View.Save();
                    Assert.False(p.IsDirty);

                    IJTXJob job = s.Database.JobManager.GetJob(7);
                    Assert.Equal("Park boundaries survey, phase 2", job.Name);
                    Assert.Equal("North parks first.", job.Description);
                    Assert.Equal("Urgent", job.Priority.Name);
                    Assert.Equal("Working", job.Status.Name);
                    // The owner picked by full name is stored as a user name.
                    Assert.Equal("dlee", job.OwnedBy);
                    Assert.Equal(new DateTime(2024, 3, 5, 12, 0, 0), job.StartDate.ToLocalTime());
                    // The due-date box stayed off, so the null date is stored.
                    Assert.Equal(Constants.NullDate, job.DueDate);
                    // The assignment did not change, so only a property update is logged, with no
                    // assignment entry.
                    Assert.DoesNotContain(s.Database.ActivityLog, a => a.JobID == 7 && a.Type == Constants.ACTTYPE_ASSIGN_JOB);
                    Assert.Contains(s.Database.ActivityLog, a => a.JobID == 7 && a.Type == Constants.ACTTYPE_UPDATE_PROPS);

                    // The job handed to a colleague with the keyboard (no SelectionChangeCommitted), and the start date off.
                    Pick(AssignmentList(p), "Bilal Khan");
                    // The assignment pick alone marks the panel dirty.
                    Assert.True(p.IsDirty);
                    C<UltraCheckEditor>(p, "checkBox_hasStartDate").Checked = false;
                    s.View.Save();
                    job = s.Database.JobManager.GetJob(7);
                    // Turning the start-date box off stores the null date.
                    Assert.Equal(Constants.NullDate, job.StartDate);
                    Assert.Equal("bkhan", job.AssignedTo);
                    // Assigning to a single user stores an individual assignment, logs it and
                    // sends the job-assigned notification.
                    Assert.Equal(jtxAssignmentType.jtxATIndividual, job.AssignedType);
                    Assert.Contains(s.Database.ActivityLog, a => a.JobID == 7 && a.Type == Constants.ACTTYPE_ASSIGN_JOB);
                    Assert.Contains(s.Database.SentNotifications, n => n.Type == Constants.NOTIF_JOB_ASSIGNED && n.JobID == 7);

                    Show(s, 1);
                    // Showing job 1 and then job 7 reloads job 7 from the saved values, which must
                    // all read back as edited.
                    p = Show(s, 7);
                    Assert.Equal("Park boundaries survey, phase 2", Text(p, "textBox_jobName"));
                    Assert.Equal("North parks first.", Text(p, "richTextBox_description"));
                    Assert.Equal("Urgent", Text(p, "comboBox_priority"));
                    Assert.Equal("Working", Text(p, "comboBox_status"));
                    Assert.Equal("Dana Lee", Text(p, "comboBox_jobOwner"));
                    Assert.Equal("Bilal Khan", AssignmentList(p).Text);
                    Assert.False(C<UltraCheckEditor>(p, "checkBox_hasStartDate").Checked);

                    // An owner without a full name is not listed; a save keeps that owner.
                    job = s.Database.JobManager.GetJob(1);
                    job.OwnedBy = "former";
                    job.Store();
                    p = Show(s, 1);
                    // The owner combo has no selection, because that owner has no listed full
                    // name.
                    Assert.Null(C<ComboBox>(p, "comboBox_jobOwner").SelectedItem);
                    // Only the description changes, so the save shows that an owner combo with no
                    // selection writes nothing over the stored owner.
                    C<RichTextBox>(p, "richTextBox_description").Text = "Checked.";
                    s.View.Save();
                    Assert.Equal("former", s.Database.JobManager.GetJob(1).OwnedBy);
                }
            });
        }

        [Fact]
        public void TheAssignmentListFollowsThePrivileges()
        {
            Ui.Run(() =>
            {
                // allUsers are all named users. editors are the Editors group's members, the test
                // login among them.
                string[] allUsers = new[] { "Anna Hill", "Bilal Khan", "Carmen Diaz", "Dana Lee" };
                string[] editors = new[] { "Anna Hill", "Bilal Khan", "Carmen Diaz", Me };
                using (HostSession s = Session(new[] { Constants.PRIV_ASSIGN_ANY_JOB }))
                {
                    subpanelProperties p = Show(s, 2);
                    // With assign-any-job, every user and every group is offered on job 2.
                    Assert.Equal(allUsers.Concat(new[] { "Administrators (group)", "Editors (group)", "QA (group)", "Viewers (group)" }).OrderBy(e => e), Entries(p));
                    Assert.True(C<JobAssignmentTreeDropDown>(p, "assignmentTree").Enabled);
                }
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 1);
                    // With the default privileges, job 1 offers the group's members and the
                    // Editors group itself.
                    Assert.Equal(editors.Concat(new[] { "Editors (group)" }).OrderBy(e => e), Entries(p));
                    Assert.True(C<JobAssignmentTreeDropDown>(p, "assignmentTree").Enabled);
                    p = Show(s, 8);
                    Assert.False(C<JobAssignmentTreeDropDown>(p, "assignmentTree").Enabled);
                    // Job 8's list is disabled but still shows its current assignee, who is
                    // outside the Editors group.
                    Assert.Equal("Dana Lee", AssignmentList(p).Text);
                }
                using (HostSession s = Session(null, new[] { Constants.PRIV_GROUP_JOB_ASSIGN }))
                {
                    subpanelProperties p = Show(s, 1);
                    // With group assignment revoked, job 1 offers only the Editors group and the
                    // test login.
                    Assert.Equal(new[] { "Editors (group)", Me }.OrderBy(e => e), Entries(p));
                    Assert.True(C<JobAssignmentTreeDropDown>(p, "assignmentTree").Enabled);
                }
                using (HostSession s = Session(null, new[] { Constants.PRIV_GROUP_JOB_ASSIGN, Constants.PRIV_INDIVIDUAL_JOB_ASSIGN }))
                {
                    subpanelProperties p = Show(s, 4);
                    // With both assignment privileges revoked, job 4's list holds just two users
                    // and is disabled.
                    Assert.Equal(new[] { "Anna Hill", "Carmen Diaz" }, Entries(p));
                    Assert.False(C<JobAssignmentTreeDropDown>(p, "assignmentTree").Enabled);
                    // The assign-to-self button is disabled too.
                    Assert.False(C<Button>(p, "cmdAssignToSelf").Enabled);
                }
            });
        }

        [Fact]
        public void AssignToSelfStoresTheAssignmentAtOnce()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 1);
                    // Job 1 is assigned to the Editors group, and its name box starts disabled for
                    // the test login.
                    Assert.False(C<TextBox>(p, "textBox_jobName").Enabled);
                    // The click stores the assignment at once, without a save.
                    Click(p, "cmdAssignToSelf");

                    IJTXJob job = s.Database.JobManager.GetJob(1);
                    Assert.Equal(Me, job.AssignedTo);
                    Assert.Equal(jtxAssignmentType.jtxATIndividual, job.AssignedType);
                    Assert.Contains(s.Database.ActivityLog, a => a.JobID == 1 && a.Type == Constants.ACTTYPE_ASSIGN_JOB);
                    Assert.Contains(s.Database.SentNotifications, n => n.Type == Constants.NOTIF_JOB_ASSIGNED && n.JobID == 1);
                    Assert.Equal(Me, AssignmentList(p).Text);
                    // After the click the list shows the test login, the panel is not dirty, and
                    // the name box becomes editable.
                    Assert.False(p.IsDirty);
                    Assert.True(C<TextBox>(p, "textBox_jobName").Enabled);
                }
            });
        }

        [Fact]
        public void TheParentJobIsChosenFromTheOtherJobs()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 7);
                    string[] listed = null;
                    // The parent prompt is modal, so Click blocks until it closes. A timer polling
                    // every 50 ms finds the open prompt, reads its list, selects job 4 and accepts
                    // it from within the prompt's message loop.
                    Timer timer = new Timer { Interval = 50 };
                    timer.Tick += delegate
                    {
                        promptSelectParentJob prompt = Application.OpenForms.OfType<promptSelectParentJob>().FirstOrDefault();
                        if (prompt == null)
                            return;
                        // Stopping first keeps later ticks from acting on the prompt again.
                        timer.Stop();
                        ListView jobs = Ui.Field<ListView>(prompt, "m_jobList");
                        listed = jobs.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                        // The current parent, job 1, is preselected in the prompt.
                        Assert.Equal("1", jobs.SelectedItems[0].Text);
                        jobs.Items.Cast<ListViewItem>().Single(i => i.Text == "4").Selected = true;
                        ((Button)prompt.AcceptButton).PerformClick();
                    };
                    timer.Start();
                    Click(p, "button_selectParentJob");
                    timer.Dispose();
                    // Every job but job 7 itself is offered as a parent.
                    Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "8" }, listed);
                    Assert.Equal("Zoning atlas reprint", Text(p, "textBox_parentJob"));
                    Assert.True(p.IsDirty);

                    // Cancelling the prompt keeps the parent chosen before.
                    Ui.Answer(() => Click(p, "button_selectParentJob"), DialogResult.Cancel);
                    Assert.Equal("Zoning atlas reprint", Text(p, "textBox_parentJob"));
                    s.View.Save();
                    // The parent is stored as the chosen job's ID.
                    Assert.Equal(4, s.Database.JobManager.GetJob(7).ParentJob);
                }
            });
        }

        [Fact]
        public void OthersJobsClosedJobsAndHeldJobsOpenReadOnly()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 7);
                    Assert.True(C<TextBox>(p, "textBox_jobName").Enabled);
                    // Job 7's fields are editable, but the owner combo stays disabled without the
                    // change-owner privilege.
                    Assert.False(C<ComboBox>(p, "comboBox_jobOwner").Enabled);
                    foreach (int jobID in new[] { 2, 6 })
                    {
                        p = Show(s, jobID);
                        // Job 2 belongs to another user and job 6 is closed; their name, status
                        // and due-date controls are disabled.
                        Assert.False(C<TextBox>(p, "textBox_jobName").Enabled);
                        Assert.False(C<ComboBox>(p, "comboBox_status").Enabled);
                        Assert.False(C<UltraCheckEditor>(p, "checkBox_hasDueDate").Enabled);
                    }

                    // Changing the owner follows its own privilege, but never on a closed job.
                    s.Database.ConfigurationManager.GetUserGroup("Editors").AddPrivilege(Constants.PRIV_CAN_CHANGE_JOB_OWNER);
                    p = Show(s, 2);
                    // With the change-owner privilege, job 2's owner can be changed while its
                    // other fields stay disabled.
                    Assert.True(C<ComboBox>(p, "comboBox_jobOwner").Enabled);
                    Assert.False(C<TextBox>(p, "textBox_jobName").Enabled);
                    p = Show(s, 6);
                    // Closed job 6 keeps the owner locked even with that privilege.
                    Assert.False(C<ComboBox>(p, "comboBox_jobOwner").Enabled);

                    ((IJTXJobHolds)s.Database.JobManager.GetJob(7)).AddHold(s.Database.ConfigurationManager.HoldTypes[0], "");
                    p = Show(s, 7);
                    // Adding a hold to job 7 makes its fields read-only, the owner included.
                    Assert.False(C<TextBox>(p, "textBox_jobName").Enabled);
                    Assert.False(C<ComboBox>(p, "comboBox_jobOwner").Enabled);
                }
                using (HostSession s = Session(new[] { Constants.PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS }, null,
                    db => ((IJTXJobHolds)db.JobManager.GetJob(7)).AddHold(db.ConfigurationManager.HoldTypes[0], "")))
                {
                    // With the held-job update privilege, a hold set before the host opens leaves
                    // the name box editable.
                    Assert.True(C<TextBox>(Show(s, 7), "textBox_jobName").Enabled);
                }
            });
        }

        [Fact]
        public void ATooLongNameIsReportedAndNotStored()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 7);
                    // 101 characters is too long for the stored name.
                    C<TextBox>(p, "textBox_jobName").Text = new string('x', 101);
                    // The save reports the failure in a dialog, answered with OK, instead of
                    // storing the name.
                    string message = Ui.Answer(() => s.View.Save(), DialogResult.OK);
                    Assert.StartsWith("A value could not be stored", message);
                    // The stored name is unchanged.
                    Assert.Equal("Park boundaries survey", s.Database.JobManager.GetJob(7).Name);
                }
            });
        }

        [Fact]
        public void ADueDateBeforeTheStartDateMovesTheStartDateBack()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = Show(s, 7);
                    UltraCalendarCombo start = C<UltraCalendarCombo>(p, "calendarCombo_startDate");
                    C<UltraCheckEditor>(p, "checkBox_hasStartDate").Checked = true;
                    start.Value = new DateTime(2024, 3, 10);
                    C<UltraCheckEditor>(p, "checkBox_hasDueDate").Checked = true;
                    // Turning the due date on starts it at the start date.
                    Assert.Equal(new DateTime(2024, 3, 10), C<UltraCalendarCombo>(p, "calendarCombo_dueDate").Value.Date);
                    C<UltraCalendarCombo>(p, "calendarCombo_dueDate").Value = new DateTime(2024, 3, 1);
                    // A due date earlier than the start moves the start back to that due date.
                    Assert.Equal(new DateTime(2024, 3, 1), start.Value.Date);
                    s.View.Save();
                    // The moved start date is what the save stores.
                    Assert.Equal(new DateTime(2024, 3, 1), s.Database.JobManager.GetJob(7).StartDate.ToLocalTime().Date);
                }
            });
        }
    }
}
