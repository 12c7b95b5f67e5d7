/*
 * Tests for the notes panel. Each test lists all jobs and picks a row through EditableRow, whose
 * job the current user may edit and which has or lacks holds. It then selects that row, focuses
 * the notes box and edits the text. The checks cover the tab caption's dirty marker, the stored
 * notes and the notification sent, the save prompt when the row changes, undo and redo through the
 * view, and read-only notes on held jobs. Row indexes stay valid because both helpers re-run the
 * same All Jobs query before using them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using Xunit;

namespace JTXUI.Tests
{
    public class NotesTests
    {
        /// <summary>All jobs listed, the given row selected and the notes box focused.</summary>
        private static int[] SelectAndFocusNotes(HostSession s, int row)
        {
            // Re-running All Jobs makes row the same index EditableRow computed against the same
            // listing.
            s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
            int[] ids = s.RowJobIDs();
            s.SelectRows(row);
            // Focusing the notes box makes the notes panel the view's current panel, as the first
            // test asserts.
            s.NotesBox.Focus();
            Ui.Pump();
            return ids;
        }

        /// <summary>
        /// Returns the first listed row whose job the current user may edit and whose hold state
        /// matches held. FindIndex gives -1 when no row matches.
        /// </summary>
        private static int EditableRow(HostSession s, bool held)
        {
            s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
            return Array.FindIndex(s.RowJobIDs(), id =>
            {
                IJTXJob job = s.Database.JobManager.GetJob(id);
                return ConfigurationCache.IsValidEditorOfJob(job) && (((IJTXJobHolds)job).Holds.Count > 0) == held;
            });
        }

        [Fact]
        public void TypingMarksTheCaptionAndSaveStoresTheNotes()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    int row = EditableRow(s, false);
                    int[] ids = SelectAndFocusNotes(s, row);
                    s.NotesBox.AppendText(" Checked on site.");
                    // The wait lets the text-change handler add a trailing asterisk to the tab
                    // caption.
                    Ui.Pump(400);
                    // The notes panel sits inside a host control within the TabPage, hence two
                    // Parent steps.
                    TabPage page = (TabPage)s.Notes.Parent.Parent;
                    Assert.Equal(s.Notes.Caption + "*", page.Text);
                    Assert.Same(s.Notes, s.View.CurrentJobPanel);

                    s.View.Save();
                    Ui.Pump(400);
                    // Saving removes the asterisk again.
                    Assert.Equal(s.Notes.Caption, page.Text);
                    string stored = s.Database.JobManager.GetJob(ids[row]).Notes;
                    Assert.EndsWith(" Checked on site.", stored);
                    // The stored notes end with the appended text, and a notes-updated
                    // notification names the job.
                    Assert.Contains(s.Database.SentNotifications, n => n.Type == Constants.NOTIF_NOTES_UPDATED && n.JobID == ids[row]);

                    // Selecting another row and then this one again reloads the box from the
                    // stored notes.
                    s.SelectRows(row == 0 ? 1 : 0);
                    s.SelectRows(row);
                    Assert.Equal(stored, s.NotesBox.Text);

                    // Notes that can no longer be read (the job was deleted elsewhere) leave the panel disabled.
                    int[] deleted = { ids[row] };
                    s.Database.JobManager.DeleteJobs(ref deleted, false);
                    // After the job is deleted, RefreshJob shows a dialog, answered with OK, and
                    // throws. The panel is left disabled.
                    Ui.Answer(() => Assert.ThrowsAny<Exception>(() => s.Notes.RefreshJob()), DialogResult.OK);
                    Assert.False(s.Notes.Enabled);
                }
            });
        }

        [Fact]
        public void SelectingAnotherJobWithUnsavedNotesAsksToSave()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    int row = EditableRow(s, false);
                    // Row 0 or row 1, whichever differs from row, serves as the other job.
                    int other = row == 0 ? 1 : 0;
                    int[] ids = SelectAndFocusNotes(s, row);
                    string original = s.Database.JobManager.GetJob(ids[row]).Notes;

                    s.NotesBox.AppendText(" kept");
                    // Changing rows with unsaved notes asks whether to save. Yes stores the
                    // appended text before the selection moves.
                    Ui.Answer(() => s.SelectRows(other), DialogResult.Yes);
                    Assert.Equal(original + " kept", s.Database.JobManager.GetJob(ids[row]).Notes);

                    s.SelectRows(row);
                    s.NotesBox.AppendText(" dropped");
                    // No drops the second edit, so the stored notes end with " kept" only.
                    Ui.Answer(() => s.SelectRows(other), DialogResult.No);
                    Assert.Equal(original + " kept", s.Database.JobManager.GetJob(ids[row]).Notes);
                }
            });
        }

        [Fact]
        public void UndoRedoActOnTheNotesAndSaveAllSavesDirtyPanels()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    int row = EditableRow(s, false);
                    int[] ids = SelectAndFocusNotes(s, row);
                    string original = s.NotesBox.Text;
                    s.NotesBox.SelectionStart = s.NotesBox.TextLength;
                    // Inserts through SelectedText at the caret, an edit the text box records for
                    // undo, so View.Undo has a step to reverse.
                    s.NotesBox.SelectedText = " more";
                    Assert.True(s.View.CanUndo);
                    // Undo and Redo on the view act on the focused notes box.
                    s.View.Undo();
                    Assert.Equal(original, s.NotesBox.Text);
                    Assert.True(s.View.CanRedo);
                    s.View.Redo();
                    Assert.Equal(original + " more", s.NotesBox.Text);

                    // SaveAll stores the dirty notes and leaves the view clean.
                    s.View.SaveAll();
                    Assert.False(s.View.IsDirty);
                    Assert.Equal(original + " more", s.Database.JobManager.GetJob(ids[row]).Notes);
                }
            });
        }

        [Fact]
        public void HeldJobOpensReadOnlyWithoutTheHeldJobCommentPrivilege()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    int row = EditableRow(s, true);
                    SelectAndFocusNotes(s, row);
                    // A held job with the held-job comment privilege still granted gets editable
                    // notes.
                    Assert.False(s.NotesBox.ReadOnly);

                    // The read-only state is decided when a job is loaded, so another row is
                    // selected before coming back.
                    s.Database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS);
                    s.SelectRows(row == 0 ? 1 : 0);
                    s.SelectRows(row);
                    Assert.True(s.NotesBox.ReadOnly);
                }
            });
        }
    }
}
