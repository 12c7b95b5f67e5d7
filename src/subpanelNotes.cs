/*
 * Job panel that shows and edits one job's notes in a rich text box. SetJob caches the job, and
 * RefreshJob loads it only while the panel is visible; a panel that becomes visible later catches
 * up through VisibleChanged unless it holds unsaved edits. Typing marks the panel dirty, and Save
 * writes the text to the job, stores it, clears the flag, raises OnJobUpdated and sends a
 * notes-updated notification. A null job or a list of jobs empties and disables the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTXUI
{
	public class subpanelNotes : UserControl, IJTXJobPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private IJTXApplication m_ipApplication = null;
		public event OnJobUpdatedEventHandler OnJobUpdated;
		public event OnJobInvalidatedEventHandler OnJobInvalidated;
		private bool m_bIsDirty = false;
		private JobCache m_jobCache;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelNotes));
			this.textBox_notes = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// textBox_notes
			// 
			this.textBox_notes.AcceptsTab = true;
			resources.ApplyResources(this.textBox_notes, "textBox_notes");
			this.textBox_notes.AutoWordSelection = true;
			this.textBox_notes.Name = "textBox_notes";
			this.textBox_notes.TextChanged += new System.EventHandler(this.richTextBox_notes_TextChanged);
			// 
			// subpanelNotes
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.textBox_notes);
			this.DoubleBuffered = true;
			this.Name = "subpanelNotes";
			this.VisibleChanged += new System.EventHandler(this.subpanelNotes_VisibleChanged);
			this.ResumeLayout(false);
		}

		private RichTextBox textBox_notes;

		#endregion

		public subpanelNotes()
		{
			InitializeComponent();
			// The panel stays disabled until a job loads. LoadNotes is handed to the cache as the
			// routine that fills the box from a job.
			this.Enabled = false;
			m_jobCache = new JobCache(LoadNotes);
		}

		#region IJTXPanel Members
		public string Caption
		{
			get { return Properties.Resources.DefaultNotesCaption; }
		}

		public string Title
		{
			get { return Properties.Resources.DefaultNotesTitle; }
		}

		public IJTXDatabase Database
		{
			get { return m_ipApplication.CurrentDatabase; }
		}

		public string Tooltip
		{
			get { return Properties.Resources.DefaultNotesCaption; }
		}

		public Image Icon
		{
			get
			{
				// White pixels of the tab bitmap are made transparent before it is returned; a
				// missing resource gives null.
				Bitmap bmp = Properties.Resources.tab_notes;
				if (bmp != null)
				{
					bmp.MakeTransparent(Color.White);
					return bmp;
				}
				return null;
			}
		}

		public bool IsDirty
		{
			get { return m_bIsDirty; }
		}

		public bool CanUndo
		{
			get { return textBox_notes.CanUndo; }
		}

		public bool CanRedo
		{
			get { return textBox_notes.CanRedo; }
		}

		public bool CanSave
		{
			get { return m_bIsDirty; }
		}
		#endregion

		#region IJTXJobPanel Members
		public void SetJob(IJTXJob ipJob)
		{
			if (ipJob != null)
			{
				m_jobCache.CachedJob = ipJob;
				this.RefreshJob();
			}
			else
				ResetPanel();
		}

		public void SetJobs(List<IJTXJob> jobs)
		{
			// The list is ignored: any set of jobs empties and disables the panel.
			ResetPanel();
		}

		public void RefreshJob()
		{
			try
			{
				if(this.Visible)
				{
					m_jobCache.LoadCachedJob();
					IJTXJobHolds ipHolds = m_jobCache.CachedJob as IJTXJobHolds;

					bool bCanEdit = true;
					// Any hold on the job limits editing to users with the held-job comments
					// privilege. The box is read-only if that check fails or if the user is not a
					// valid editor of the job; for example, one hold and no privilege gives
					// bCanEdit false and ReadOnly true.
					if (ipHolds.Holds.Count > 0)
						bCanEdit = ConfigurationCache.HasPrivilege(Constants.PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS);

					textBox_notes.ReadOnly = !ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob) || !bCanEdit;
					this.Enabled = true;

				}
			}
			catch (Exception)
			{
				// A failed load leaves the panel disabled before the error is passed on.
				this.Enabled = false;
				throw;
			}
		}

		public void Save()
		{
			IJTXJob ipJob = m_jobCache.CachedJob;
			ipJob.Notes = textBox_notes.Text;
			ipJob.Store();
			// The dirty flag clears only after Store returns, so a failed store leaves the edits
			// marked unsaved.
			m_bIsDirty = false;

			//report the change
			if (OnJobUpdated != null)
				OnJobUpdated(this, new JobUpdatedEventArgs());

			//raise the event so the squish can be refreshed
			JobUtilities.SendNotification(Constants.NOTIF_NOTES_UPDATED, m_ipApplication.CurrentDatabase, ipJob, null);
		}

		public void Undo()
		{
			textBox_notes.Undo();
		}

		public void Redo()
		{
			textBox_notes.Redo();
		}

		#endregion

		#region IJTXPanel Members

		public void Attach(IJTXApplication ipApplication)
		{
			m_ipApplication = ipApplication;
		}

		public bool IsVisible
		{
			get { return true; }
		}

		#endregion

		#region Helper Functions
		private void ResetPanel()
		{
			this.Enabled = false;
			m_jobCache.CachedJob = null;
			textBox_notes.Text = "";
			m_bIsDirty = false;
		}

		private void LoadNotes(IJTXJob ipJob)
		{
			try
			{
				if (ipJob != null)
				{
					this.textBox_notes.Clear();
					this.textBox_notes.Text = ipJob.Notes;
					// Setting Text fires TextChanged, which marks the panel dirty, so the flag
					// must be reset afterwards; ResetPanel follows the same order.
					m_bIsDirty = false;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Properties.Resources.ErrorReadingNotes, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// RefreshJob then disables the panel, so the emptied box cannot be saved over the notes.
				throw;
			}
		}
		#endregion

		#region Events

		private void richTextBox_notes_TextChanged(object sender, EventArgs e)
		{
			m_bIsDirty = true;
		}

        private void subpanelNotes_VisibleChanged(object sender, EventArgs e)
        {
            // Refreshing on show is skipped while edits are unsaved, so the stored notes do not
            // replace them.
            if (this.Visible && m_bIsDirty == false && this.Disposing == false && m_jobCache != null &&  m_jobCache.IsJobCached)
            {
                this.RefreshJob();
            }
        }	

		#endregion

		#region IJTXJobPanel Members

		string IJTXJobPanel.Name
		{
			get { return Name; }
		}

		#endregion
	}
}
