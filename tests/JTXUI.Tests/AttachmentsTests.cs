/*
 * Tests drive a job's attachments panel through its buttons and list, and check the rows shown,
 * the stored attachments, the activity log and the notifications sent. Clicks go through Dialogs,
 * which runs a UI-thread timer that finds each window the click opens and answers it with the next
 * handler in order. Tests that need a prepared job first open a database, change it, for example
 * with Own or AddAttachment, and then pass it to a HostSession. Folders made by Folder are deleted
 * in a finally block, so a failing assertion still removes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using Infragistics.Win.UltraWinListView;
using Xunit;

namespace JTXUI.Tests
{
    public class AttachmentsTests
    {
        /// <summary>
        /// Expected text of the sample checklist.txt attachment of job 1, compared with what
        /// save-as and open write out.
        /// </summary>
        private const string Checklist = "Check each parcel corner against the plat.";

        /// <summary>All jobs listed, the job selected and the Attachments tab shown.</summary>
        private static ListView View(subpanelAttachments panel)
        {
            // The cast requires the first child control of the UltraListView to be a WinForms
            // ListView; any other control throws InvalidCastException.
            return (ListView)Ui.Field<UltraListView>(panel, "listView_attachments").Controls[0];
        }

        /// <summary>The list's rows as shown: name|path|storage type.</summary>
        private static string[] Shown(subpanelAttachments panel)
        {
            // Each row is its subitem texts joined by "|", so the first sample row reads
            // "survey_plat.pdf|/srv/jobs/block12/survey_plat.pdf|as a linked file".
            return View(panel).Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text))).ToArray();
        }

        private static void Select(subpanelAttachments panel, params string[] names)
        {
            // Every item is set, so items not named are deselected; names are matched exactly
            // against the item text.
            foreach (ListViewItem item in View(panel).Items)
                item.Selected = names.Contains(item.Text);
            Ui.Pump();
        }

        private static Button Button(subpanelAttachments panel, string name)
        {
            return Ui.Field<Button>(panel, name);
        }

        /// <summary>
        /// Runs the action and answers the windows it opens, in order, one handler each; a window
        /// beyond them is cancelled and fails the test.
        /// </summary>
        private static void Dialogs(Action action, params Action<Form>[] answers)
        {
            // Forms already open, such as the host window, are put in seen first so that they are
            // never taken as dialogs.
            List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
            int next = 0;
            // A WinForms Timer ticks on the UI thread, so it still fires while a modal dialog runs
            // its own message loop inside action; it polls every 50 ms.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Only a visible form not yet seen counts, so a dialog that is created but not yet
                // shown is picked up on a later tick.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !seen.Contains(f));
                if (dialog != null)
                {
                    // The dialog is marked as seen before it is answered, so a form still closing
                    // on the next tick is not answered twice.
                    seen.Add(dialog);
                    // next counts every new window, extras included. With two answers and three
                    // windows, the third is cancelled and next ends at 3, so the assertion below
                    // fails; with fewer windows than answers it fails too.
                    if (next++ < answers.Length)
                        answers[next - 1](dialog);
                    else
                        dialog.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            // The timer is stopped and disposed even when action throws, so it cannot answer
            // windows of a later test.
            try { action(); Ui.Pump(); }
            finally { timer.Stop(); timer.Dispose(); }
            // The count is checked after the timer is stopped, so no window can arrive between the
            // check and the cleanup.
            Assert.Equal(answers.Length, next);
        }

        /// <summary>Clicks the panel's button; the windows it opens get the answers.</summary>
        private static void Click(subpanelAttachments panel, string button, params Action<Form>[] answers)
        {
            // PerformClick raises Click synchronously, so any dialog the handler opens runs while
            // Dialogs is watching.
            Dialogs(() => Button(panel, button).PerformClick(), answers);
        }

        /// <summary>Answers a file dialog of the panel: types the file name and presses Open or Save.</summary>
        private static Action<Form> File(subpanelAttachments panel, string dialog, string file)
        {
            return f =>
            {
                // The panel's own dialog field is filled, not the form f that was found. The
                // private FileDialog fields are read by reflection, and if GetField returns null
                // the answer throws NullReferenceException.
                FileDialog d = Ui.Field<FileDialog>(panel, dialog);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)).Text = file;
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)).PerformClick();
            };
        }

        /// <summary>Chooses the kind (and URL) in the add prompt and presses OK.</summary>
        private static Action<Form> Kind(string radioButton, string url = null)
        {
            return f =>
            {
                // Fills the add prompt f: it checks the kind, sets the URL box, with null becoming
                // empty so a link or embed clears it, and presses OK.
                Ui.Field<RadioButton>(f, radioButton).Checked = true;
                Ui.Field<TextBox>(f, "textBox_url").Text = url ?? "";
                Ui.Field<Button>(f, "button_okay").PerformClick();
            };
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result.
        /// </summary>
        private static readonly Action<Form> Yes = f => f.DialogResult = DialogResult.Yes;

        private static string[] Paths(HostSession s, int jobID)
        {
            IJTXAttachmentSet set = s.Database.JobManager.GetJob(jobID).Attachments;
            // A linked file gives Folder combined with FileName; a URL or an embedded file gives
            // FileName alone, so "checklist.txt" or the whole URL.
            return Enumerable.Range(0, set.Count).Select(i => set[i].StoreType == jtxFileStorageType.jtxFSTFile ? Path.Combine(set[i].Folder, set[i].FileName) : set[i].FileName).ToArray();
        }

        /// <summary>Makes the current login the job's owner (the sample jobs belong to listed users).</summary>
        private static void Own(JTXDatabase database, int jobID)
        {
            IJTXJob job = database.JobManager.GetJob(jobID);
            // Owner is the login's user name; Store writes the change to the database before a
            // session opens it.
            job.OwnedBy = Environment.UserName;
            job.Store();
        }

        /// <summary>A new folder with the files given as name/content pairs.</summary>
        private static string Folder(params string[] files)
        {
            // The "N" format gives 32 hex digits with no hyphens, so every call makes a new
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "jtxui-attach-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Arguments are read in pairs, name at even index and content at odd index; an odd
            // count throws at files[i + 1].
            for (int i = 0; i < files.Length; i += 2)
                System.IO.File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
            return dir;
        }

        [Fact]
        public void SelectingAJobListsItsAttachmentsWithPathAndStorageType()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Job 1 has three sample attachments, one of each storage type.
                    subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                    Assert.Equal(new[]
                    {
                        "survey_plat.pdf|/srv/jobs/block12/survey_plat.pdf|as a linked file",
                        "block12.html|https://example.com/plats/block12.html|as a URL",
                        "checklist.txt|checklist.txt|embedded in the database"
                    }, Shown(panel));
                    // The returned panel is not kept; the empty check reads the first panel, so
                    // showing another job reloads the same panel.
                    s.ShowJob<subpanelAttachments>(2);
                    Assert.Empty(Shown(panel));
                }
            });
        }

        [Fact]
        public void AddedLinkUrlAndEmbeddedFileAreListedLoggedNotifiedAndKept()
        {
            string dir = Folder("a.txt", "linked", "b.txt", "embedded");
            try
            {
                Ui.Run(() =>
                {
                    using (HostSession s = new HostSession())
                    {
                        subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                        // The windows come in order: the add prompt first, then the open-file
                        // dialog for the linked file.
                        Click(panel, "button_addAttachment", Kind("radioButton_link"), File(panel, "openFileDialog", Path.Combine(dir, "a.txt")));
                        // The URL has surrounding spaces; the expected row shows it trimmed, with
                        // the last path segment as the name.
                        Click(panel, "button_addAttachment", Kind("radioButton_url", " https://example.com/roads "));
                        Click(panel, "button_addAttachment", Kind("radioButton_embed"), File(panel, "openFileDialog", Path.Combine(dir, "b.txt")));
                        string[] added =
                        {
                            "a.txt|" + Path.Combine(dir, "a.txt") + "|as a linked file",
                            "roads|https://example.com/roads|as a URL",
                            "b.txt|b.txt|embedded in the database"
                        };
                        // Skip(3) passes over the three sample rows, so added items are expected
                        // after them, in the order added.
                        Assert.Equal(added, Shown(panel).Skip(3));
                        foreach (string kind in new[] { "as a linked file", "as a URL", "embedded in the database" })
                            Assert.Contains((1, Constants.ACTTYPE_ADD_ATTACHMENT, "Attachment added " + kind), s.Database.ActivityLog);
                        // One added notification is expected for job 1 per added item, three in
                        // all.
                        Assert.Equal(3, s.Database.SentNotifications.Count(n => n == (Constants.NOTIF_ATTACHMENT_ADDED, 1)));

                        // The embedded file is a copy: it stays when the file changes.
                        System.IO.File.WriteAllText(Path.Combine(dir, "b.txt"), "changed");
                        // Switching to job 2 and back reloads the list from the database, so the
                        // rows below are the stored ones.
                        s.ShowJob<subpanelAttachments>(2);
                        s.ShowJob<subpanelAttachments>(1);
                        Assert.Equal(added, Shown(panel).Skip(3));
                        string copy = Path.Combine(dir, "copy.txt");
                        // Index 5 is the sixth attachment: three samples, then link, URL and
                        // embedded, so it is the embedded b.txt, which still extracts its first
                        // content.
                        s.Database.JobManager.GetJob(1).Attachments[5].Extract(copy);
                        Assert.Equal("embedded", System.IO.File.ReadAllText(copy));
                    }
                });
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void AddAndDeleteAreDisabledOnAClosedJobAndWithoutThePrivilege()
        {
            Ui.Run(() =>
            {
                // Job 6 is owned by the login and given a URL attachment before the session opens,
                // so the buttons are off for a reason other than ownership or an empty list.
                JTXDatabase closed = HostSession.OpenDatabase();
                Own(closed, 6);
                closed.JobManager.GetJob(6).AddAttachment("https://example.com/points.html", jtxFileStorageType.jtxFSTURL, "");
                using (HostSession s = new HostSession(closed))
                {
                    subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                    Assert.True(Button(panel, "button_addAttachment").Enabled);
                    s.ShowJob<subpanelAttachments>(6);
                    Select(panel, "points.html");
                    Assert.False(Button(panel, "button_addAttachment").Enabled);
                    Assert.False(Button(panel, "button_deleteAttachment").Enabled);
                    // A held job needs the held-jobs privilege, which the login's group lacks.
                    s.ShowJob<subpanelAttachments>(3);
                    Assert.False(Button(panel, "button_addAttachment").Enabled);
                }

                JTXDatabase database = HostSession.OpenDatabase();
                Own(database, 1);
                // Job 1 is owned here, so only the missing privilege can turn add and delete off,
                // while Open stays on.
                database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_CAN_MANAGE_ATTACHMENTS);
                using (HostSession s = new HostSession(database))
                {
                    subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                    Select(panel, "checklist.txt");
                    Assert.False(Button(panel, "button_addAttachment").Enabled);
                    Assert.False(Button(panel, "button_deleteAttachment").Enabled);
                    Assert.True(Button(panel, "button_open").Enabled);
                }
            });
        }

        [Fact]
        public void SaveAsWritesOneEmbeddedFileOrSeveralIntoAFolder()
        {
            string dir = Folder("linked.txt", "linked content");
            try
            {
                Ui.Run(() =>
                {
                    JTXDatabase database = HostSession.OpenDatabase();
                    database.JobManager.GetJob(1).AddAttachment(Path.Combine(dir, "linked.txt"), jtxFileStorageType.jtxFSTFile, "");
                    Own(database, 1);
                    using (HostSession s = new HostSession(database))
                    {
                        subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                        Select(panel, "block12.html");
                        // A URL cannot be saved as a file, so save-as is off for it.
                        Assert.False(Button(panel, "button_saveAs").Enabled);

                        Select(panel, "checklist.txt");
                        // One selected embedded item opens the save-file dialog, and its content
                        // is written to the chosen path.
                        Click(panel, "button_saveAs", File(panel, "saveFileDialog", Path.Combine(dir, "saved.txt")));
                        Assert.Equal(Checklist, System.IO.File.ReadAllText(Path.Combine(dir, "saved.txt")));

                        string folder = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
                        Select(panel, "checklist.txt", "linked.txt");
                        // Several selected items open the folder browser instead; each file is
                        // written into the folder under its own name.
                        Click(panel, "button_saveAs", f => { Ui.Field<FolderBrowserDialog>(panel, "folderBrowser").SelectedPath = folder; f.DialogResult = DialogResult.OK; });
                        Assert.Equal(Checklist, System.IO.File.ReadAllText(Path.Combine(folder, "checklist.txt")));
                        Assert.Equal("linked content", System.IO.File.ReadAllText(Path.Combine(folder, "linked.txt")));

                        // A missing linked file relinked on the way is the one saved, and the item then stands for it.
                        System.IO.File.WriteAllText(Path.Combine(dir, "moved.pdf"), "plat");
                        Select(panel, "survey_plat.pdf");
                        // Three windows in order: Yes to the relink prompt, the open dialog to
                        // choose moved.pdf, then the save dialog.
                        Click(panel, "button_saveAs", Yes, File(panel, "openFileDialog", Path.Combine(dir, "moved.pdf")), File(panel, "saveFileDialog", Path.Combine(dir, "plat.pdf")));
                        Assert.Equal("plat", System.IO.File.ReadAllText(Path.Combine(dir, "plat.pdf")));
                        Assert.Contains("moved.pdf|" + Path.Combine(dir, "moved.pdf") + "|as a linked file", Shown(panel));
                        // Deleting the relinked item removes the new path from the job, showing
                        // the item stood for moved.pdf.
                        Click(panel, "button_deleteAttachment", Yes);
                        Assert.DoesNotContain(Path.Combine(dir, "moved.pdf"), Paths(s, 1));
                    }
                });
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void OpenHandsLinksAndUrlsToTheOpenerExtractsEmbeddedFilesAndRelinksMissingFiles()
        {
            string dir = Folder("linked.txt", "linked", "moved.pdf", "plat");
            // XDG_DATA_HOME is saved and pointed at the temp folder so LocalUserAppDataPath
            // resolves under it, as the StartsWith check below shows; it is restored in finally.
            string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            try
            {
                Ui.Run(() =>
                {
                    JTXDatabase database = HostSession.OpenDatabase();
                    database.JobManager.GetJob(1).AddAttachment(Path.Combine(dir, "linked.txt"), jtxFileStorageType.jtxFSTFile, "");
                    using (HostSession s = new HostSession(database))
                    {
                        subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                        // Paths handed to the Open With dialog are collected here; the list is
                        // cleared so the indexes below count from zero.
                        List<string> opened = SystemUtilities.OpenWithRequests;
                        opened.Clear();

                        // No program opens files here, so Process.Start fails and the Open With dialog is asked.
                        Select(panel, "linked.txt");
                        ListViewItem item = View(panel).SelectedItems[0];
                        // The double-click is raised on the ListView itself, 2 px inside the
                        // selected item's bounds.
                        Ui.Raise(View(panel), "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, item.Bounds.Left + 2, item.Bounds.Top + 2, 0));
                        Assert.Equal(new[] { Path.Combine(dir, "linked.txt") }, opened);

                        // A URL that fails to open is passed over: no Open With dialog, no message.
                        Select(panel, "block12.html");
                        Click(panel, "button_open");
                        // Still one entry: the failed URL added nothing.
                        Assert.Single(opened);

                        Select(panel, "checklist.txt");
                        Click(panel, "button_open");
                        // The embedded file is extracted under its own name into the local
                        // app-data folder before it is opened.
                        Assert.Equal(Path.Combine(Application.LocalUserAppDataPath, "checklist.txt"), opened[1]);
                        Assert.StartsWith(dir, opened[1]);
                        Assert.Equal(Checklist, System.IO.File.ReadAllText(opened[1]));

                        Select(panel, "survey_plat.pdf");
                        Click(panel, "button_open", Yes, File(panel, "openFileDialog", Path.Combine(dir, "moved.pdf")));
                        Assert.Equal(Path.Combine(dir, "moved.pdf"), opened[2]);
                        Assert.Equal(new[] { "moved.pdf|" + Path.Combine(dir, "moved.pdf") + "|as a linked file" }, Shown(panel).Where(r => r.Contains(".pdf")));
                        // The relinked attachment now comes last, after linked.txt added at setup,
                        // and the old plat path is gone.
                        Assert.Equal(new[] { "https://example.com/plats/block12.html", "checklist.txt", Path.Combine(dir, "linked.txt"), Path.Combine(dir, "moved.pdf") }, Paths(s, 1));
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedAttachmentsAfterTheConfirmationAndLogsIt()
        {
            Ui.Run(() =>
            {
                JTXDatabase database = HostSession.OpenDatabase();
                Own(database, 1);
                using (HostSession s = new HostSession(database))
                {
                    subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                    Select(panel, "survey_plat.pdf", "checklist.txt");
                    // Answering No keeps all three rows.
                    Click(panel, "button_deleteAttachment", f => f.DialogResult = DialogResult.No);
                    Assert.Equal(3, Shown(panel).Length);

                    Click(panel, "button_deleteAttachment", Yes);
                    Assert.Equal(new[] { "block12.html|https://example.com/plats/block12.html|as a URL" }, Shown(panel));
                    Assert.Equal(new[] { "https://example.com/plats/block12.html" }, Paths(s, 1));
                    Assert.Contains((1, Constants.ACTTYPE_DEL_ATTACHMENT, "Attachment deleted: survey_plat.pdf"), s.Database.ActivityLog);
                    Assert.Contains((1, Constants.ACTTYPE_DEL_ATTACHMENT, "Attachment deleted: checklist.txt"), s.Database.ActivityLog);
                    // One deleted notification per removed item, two here.
                    Assert.Equal(2, s.Database.SentNotifications.Count(n => n == (Constants.NOTIF_ATTACHMENT_DELETED, 1)));
                    Assert.False(Button(panel, "button_deleteAttachment").Enabled);
                }
            });
        }

        [Fact]
        public void DeleteIsDisabledForAJobTheUserNeitherOwnsNorIsAssignedAndForAHeldJob()
        {
            Ui.Run(() =>
            {
                JTXDatabase database = HostSession.OpenDatabase();
                // Job 3 is owned by the login and given a URL, while job 1 is left unowned, so on
                // job 3 only the held state can turn delete off.
                Own(database, 3);
                database.JobManager.GetJob(3).AddAttachment("https://example.com/flood", jtxFileStorageType.jtxFSTURL, "");
                using (HostSession s = new HostSession(database))
                {
                    subpanelAttachments panel = s.ShowJob<subpanelAttachments>(1);
                    Select(panel, "checklist.txt");
                    Assert.False(Button(panel, "button_deleteAttachment").Enabled);
                    // ShowJob is called again; the panel variable is just reassigned to the
                    // returned panel.
                    panel = s.ShowJob<subpanelAttachments>(3);
                    Select(panel, "flood");
                    Assert.False(Button(panel, "button_deleteAttachment").Enabled);
                    Assert.True(Button(panel, "button_open").Enabled);
                }
            });
        }
    }
}
