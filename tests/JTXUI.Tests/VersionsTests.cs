/*
 * Tests the job properties panel's pickers for version, parent version and data workspace against
 * the sample database. Session opens a fresh database, changes the Editors group's privileges and
 * assigns job 2 to the current login before the host starts, so the panel's buttons reflect those
 * privileges. OnDialog answers the windows a blocking click opens from a polling timer. Calls
 * nest: a handler may call OnDialog again for windows its own clicks open. Checks read the panel's
 * private controls, the versioned CITY workspace, and the database's activity log and sent
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using Infragistics.Win.UltraWinListView;
using Xunit;

namespace JTXUI.Tests
{
    public class VersionsTests
    {
        /// <summary>A fresh database, the Editors group (the test login's) with these privileges, job 2 assigned to the test login.</summary>
        private static HostSession Session(string[] grant = null, string[] revoke = null)
        {
            JTXDatabase database = HostSession.OpenDatabase();
            IJTXUserGroup editors = database.ConfigurationManager.GetUserGroup("Editors");
            foreach (string privilege in grant ?? new string[0])
                editors.AddPrivilege(privilege);
            foreach (string privilege in revoke ?? new string[0])
                editors.RemovePrivilege(privilege);
            IJTXJob job = database.JobManager.GetJob(2);
            // Job 2 is assigned individually to the Windows user name and stored, which the tests
            // rely on when they open job 2's panel.
            job.AssignedType = jtxAssignmentType.jtxATIndividual;
            job.AssignedTo = Environment.UserName;
            job.Store();
            return new HostSession(database);
        }

        /// <summary>
        /// Short alias for reading a private field by name through Ui.Field.
        /// </summary>
        private static T C<T>(object owner, string name)
        {
            return Ui.Field<T>(owner, name);
        }

        private static string Text(object owner, string name)
        {
            return C<Control>(owner, name).Text;
        }

        private static void Click(object owner, string button)
        {
            // Raising OnClick fires even on a disabled button, where PerformClick would do
            // nothing; one test clicks the disabled okay button this way to get its message.
            Ui.Raise(C<Button>(owner, button), "OnClick", EventArgs.Empty);
            Ui.Pump();
        }

        /// <summary>
        /// Runs the action; each window it opens goes to the next handler, which must close it. A handler that
        /// throws cancels its window and the error comes back here.
        /// </summary>
        private static void OnDialog(Action action, params Action<Form>[] handlers)
        {
            // Forms open before the action and forms already handled are skipped, so each handler
            // gets a window only once.
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            List<Form> seen = new List<Form>();
            int next = 0;
            Exception error = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f) && !seen.Contains(f));
                // Once every handler has been used, further windows are left alone, not cancelled;
                // a handler that leaves its window open keeps the action blocked.
                if (dialog == null || next == handlers.Length)
                    return;
                seen.Add(dialog);
                // The handler runs inside the tick. If it throws, its window is cancelled so the
                // action can return, and the error is rethrown afterwards with "In the dialog:" in
                // front.
                try { handlers[next++](dialog); }
                catch (Exception e) { error = e; dialog.DialogResult = DialogResult.Cancel; }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            if (error != null)
                throw new Exception("In the dialog: " + error.Message, error);
        }

        /// <summary>The list of a version prompt.</summary>
        private static ListView List(Form prompt)
        {
            // The UltraListView's first child control is the ListView whose items the tests read
            // and select.
            return (ListView)C<UltraListView>(prompt, "m_versionListView").Controls[0];
        }

        private static string[] Rows(Form prompt)
        {
            // Each row's subitems joined by '|', e.g. "MAP_3|EDITOR|Protected".
            return List(prompt).Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text))).ToArray();
        }

        private static void Select(Form prompt, string name)
        {
            // Single throws unless exactly one row has that name.
            List(prompt).Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
            Ui.Pump();
        }

        /// <summary>The message and caption of a message box, which is closed.</summary>
        private static string Message(Form box)
        {
            // Setting DialogResult closes the box; the result is message and caption joined by " /
            // ".
            box.DialogResult = DialogResult.OK;
            return Ui.Field<string>(box, "msgbox_text") + " / " + box.Text;
        }

        private static IVersion Version(HostSession s, string name)
        {
            // Looks the version up in the CITY data workspace; a missing name throws COMException,
            // which the refused-creation test relies on.
            return ((IVersionedWorkspace)s.Database.GetDataWorkspace("CITY", "")).FindVersion(name);
        }

        [Fact]
        public void TheVersionIsChosenOrCreatedAndSaved()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = s.ShowJob<subpanelProperties>(2);
                    // Job 2 starts with no version, and its browse button is enabled.
                    Assert.Equal("<Version does not exist>", Text(p, "textBox_version"));
                    Assert.True(C<Button>(p, "button_browseVersion").Enabled);
                    string[] rows = null;
                    OnDialog(() => Click(p, "button_browseVersion"), prompt =>
                    {
                        rows = Rows((promptManageVersions)prompt);
                        Select(prompt, "MAP_3");
                        ((Button)prompt.AcceptButton).PerformClick();
                    });
                    Assert.Equal(new[] { "DEFAULT|SDE|Public", "DATA_EDITS_1|EDITOR|Public", "MAP_3|EDITOR|Protected" }, rows);
                    Assert.Equal("EDITOR.MAP_3", Text(p, "textBox_version"));
                    Assert.Equal("SDE.DEFAULT", Text(p, "textBox_parentVersion"));
                    // With a version chosen, the parent browse button turns disabled and the panel
                    // is marked dirty.
                    Assert.False(C<Button>(p, "button_browseParentVersion").Enabled);
                    Assert.True(p.IsDirty);

                    string offered = null;
                    // Nested: the version prompt opens the create prompt, which offers the naming
                    // scheme and is accepted as offered.
                    OnDialog(() => Click(p, "button_browseVersion"), prompt => OnDialog(() => Click(prompt, "button_create"), create =>
                    {
                        offered = ((promptCreateVersion)create).VersionName;
                        ((Button)create.AcceptButton).PerformClick();
                    }));
                    Assert.Equal("DATA_EDITS_[JOB_ID]", offered);
                    // The scheme expands to the job's ID and gets the owner prefix, so
                    // "DATA_EDITS_[JOB_ID]" becomes "EDITOR.DATA_EDITS_2".
                    Assert.Equal("EDITOR.DATA_EDITS_2", Text(p, "textBox_version"));
                    // The version exists under DEFAULT, and its creation is logged and notified
                    // before Save.
                    Assert.Equal("SDE.DEFAULT", Version(s, "EDITOR.DATA_EDITS_2").VersionInfo.Parent.VersionName);
                    Assert.Contains((2, Constants.ACTTYPE_CREATE_VERSION, "EDITOR.DATA_EDITS_2"), s.Database.ActivityLog);
                    Assert.Contains((Constants.NOTIF_VERSION_CREATED, 2), s.Database.SentNotifications);

                    // Saving stores the name on the job, clears the dirty flag, and logs and
                    // notifies a version update.
                    s.View.Save();
                    Assert.False(p.IsDirty);
                    Assert.Equal("EDITOR.DATA_EDITS_2", s.Database.JobManager.GetJob(2).VersionName);
                    Assert.Contains(s.Database.ActivityLog, a => a.JobID == 2 && a.Type == Constants.ACTTYPE_UPDATE_VERSION);
                    Assert.Contains((Constants.NOTIF_VERSION_UPDATED, 2), s.Database.SentNotifications);
                    p = s.ShowJob<subpanelProperties>(2);
                    Assert.Equal("EDITOR.DATA_EDITS_2", Text(p, "textBox_version"));
                    Assert.False(C<Button>(p, "button_browseParentVersion").Enabled);
                }
            });
        }

        [Fact]
        public void TheParentVersionIsPickedWhileTheJobHasNoVersion()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = s.ShowJob<subpanelProperties>(2);
                    Assert.True(C<Button>(p, "button_browseParentVersion").Enabled);
                    string message = null;
                    OnDialog(() => Click(p, "button_browseParentVersion"), prompt =>
                    {
                        // Okay starts disabled; clicking it anyway via OnClick brings up the
                        // "Select one version." box.
                        Assert.False(C<Button>(prompt, "button_okay").Enabled);
                        OnDialog(() => Click(prompt, "button_okay"), box => message = Message(box));
                        Select(prompt, "MAP_3");
                        Assert.True(C<Button>(prompt, "button_okay").Enabled);
                        Click(prompt, "button_okay");
                    });
                    Assert.Equal("Select one version. / Input Required", message);
                    Assert.Equal("EDITOR.MAP_3", Text(p, "textBox_parentVersion"));
                    Assert.True(p.IsDirty);

                    OnDialog(() => Click(p, "button_browseParentVersion"), prompt =>
                    {
                        ListViewItem item = List(prompt).Items.Cast<ListViewItem>().Single(i => i.Text == "DATA_EDITS_1");
                        // A double click inside the row's bounds picks DATA_EDITS_1 and closes the
                        // prompt without okay.
                        Ui.Raise(List(prompt), "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, item.Bounds.Left + 5, item.Bounds.Top + item.Bounds.Height / 2, 0));
                    });
                    Assert.Equal("EDITOR.DATA_EDITS_1", Text(p, "textBox_parentVersion"));

                    // Cancel leaves the parent version as it was.
                    OnDialog(() => Click(p, "button_browseParentVersion"), prompt => Click(prompt, "button_cancel"));
                    Assert.Equal("EDITOR.DATA_EDITS_1", Text(p, "textBox_parentVersion"));
                    s.View.Save();
                    Assert.Equal("EDITOR.DATA_EDITS_1", s.Database.JobManager.GetJob(2).ParentVersion);
                }
            });
        }

        [Fact]
        public void TheDataWorkspaceIsPickedFromTheDatabasesWorkspaces()
        {
            Ui.Run(() =>
            {
                // Job 7 is shown with PRIV_MANAGE_DATA_WORKSPACE granted; its version browse
                // button stays disabled until a workspace is picked.
                using (HostSession s = Session(new[] { Constants.PRIV_MANAGE_DATA_WORKSPACE }))
                {
                    subpanelProperties p = s.ShowJob<subpanelProperties>(7);
                    Assert.False(C<Button>(p, "button_browseVersion").Enabled);
                    string[] listed = null;
                    OnDialog(() => Click(p, "button_browseDataWorkspace"), selector =>
                    {
                        // The selector has exactly one ListBox, listing the workspaces by name.
                        ListBox list = selector.Controls.OfType<ListBox>().Single();
                        listed = list.Items.Cast<string>().ToArray();
                        list.SelectedItem = "County Data";
                        ((Button)selector.AcceptButton).PerformClick();
                    });
                    Assert.Equal(new[] { "City Data", "County Data" }, listed);
                    Assert.Equal("County Data", Text(p, "textBox_dataWorkspace"));
                    Assert.True(C<Button>(p, "button_browseVersion").Enabled);
                    Assert.True(p.IsDirty);
                    s.View.Save();
                    // Saving stores the picked workspace, read back as DatabaseID "COUNTY".
                    Assert.Equal("COUNTY", ((IJTXJob2)s.Database.JobManager.GetJob(7)).ActiveDatabase.DatabaseID);
                    Assert.Equal("County Data", Text(s.ShowJob<subpanelProperties>(7), "textBox_dataWorkspace"));

                    // With multiple databases off, the panel shows "Default" and disables the
                    // workspace browse button.
                    s.Database.SupportsMultipleDatabases = false;
                    p = s.ShowJob<subpanelProperties>(7);
                    Assert.Equal("Default", Text(p, "textBox_dataWorkspace"));
                    Assert.False(C<Button>(p, "button_browseDataWorkspace").Enabled);
                }
            });
        }

        [Fact]
        public void CreatingAVersionThatExistsOrHasNoNameIsReportedAndThePromptStaysOpen()
        {
            Ui.Run(() =>
            {
                using (HostSession s = Session())
                {
                    subpanelProperties p = s.ShowJob<subpanelProperties>(2);
                    string none = null;
                    string[] refused = null;
                    bool open = false;
                    OnDialog(() => Click(p, "button_browseVersion"), prompt =>
                    {
                        // Okay with nothing selected gives the "Select one version." box.
                        OnDialog(() => Click(prompt, "button_okay"), box => none = Message(box));
                        // Each refusal: its message, then the job's version name.
                        Func<string, string> create = name =>
                        {
                            string message = null;
                            OnDialog(() => Click(prompt, "button_create"), c =>
                            {
                                ((promptCreateVersion)c).VersionName = name;
                                ((Button)c.AcceptButton).PerformClick();
                            }, box => message = Message(box));
                            // Each result is the error box's message and caption, then the job's
                            // version name, which must still be the scheme.
                            return message + " / " + C<IJTXJob>(prompt, "m_ipJob").VersionName;
                        };
                        // One name already exists and one is blank; both are refused and the
                        // prompt stays open.
                        refused = new[] { create("DATA_EDITS_1"), create(" ") };
                        open = prompt.Visible;
                        Click(prompt, "button_cancel");
                    });
                    Assert.Equal("Select one version. / Input Required", none);
                    Assert.Equal(new[] { "Version DATA_EDITS_1 already exists. / Version Error / DATA_EDITS_[JOB_ID]",
                        "A version needs a name. / Version Error / DATA_EDITS_[JOB_ID]" }, refused);
                    Assert.True(open);
                    Assert.Equal("<Version does not exist>", Text(p, "textBox_version"));
                    // No version named "EDITOR. " was made, and no creation was logged.
                    Assert.Throws<System.Runtime.InteropServices.COMException>(() => Version(s, "EDITOR. "));
                    Assert.DoesNotContain(s.Database.ActivityLog, a => a.Type == Constants.ACTTYPE_CREATE_VERSION);
                }
            });
        }

        [Fact]
        public void TheVersionButtonsFollowThePrivileges()
        {
            Ui.Run(() =>
            {
                // Without PRIV_CREATE_VERSION the create button in the version prompt is disabled;
                // the workspace browse button is disabled as well, as that privilege is not
                // granted here.
                using (HostSession s = Session(null, new[] { Constants.PRIV_CREATE_VERSION }))
                {
                    subpanelProperties p = s.ShowJob<subpanelProperties>(2);
                    Assert.False(C<Button>(p, "button_browseDataWorkspace").Enabled);
                    bool create = true;
                    OnDialog(() => Click(p, "button_browseVersion"), prompt =>
                    {
                        create = C<Button>(prompt, "button_create").Enabled;
                        Click(prompt, "button_cancel");
                    });
                    Assert.False(create);
                    Assert.Equal("<Version does not exist>", Text(p, "textBox_version"));
                }
                // Without PRIV_MANAGE_VERSION both version browse buttons on the panel are
                // disabled.
                using (HostSession s = Session(null, new[] { Constants.PRIV_MANAGE_VERSION }))
                {
                    subpanelProperties p = s.ShowJob<subpanelProperties>(2);
                    Assert.False(C<Button>(p, "button_browseVersion").Enabled);
                    Assert.False(C<Button>(p, "button_browseParentVersion").Enabled);
                }
            });
        }
    }
}
