/*
 * A job panel that lists a job's attachments and lets the user open, save, add and delete them.
 * Attachments can be file links, URLs or files stored in the database. Attach stores the
 * application and loads the configured activity types and privileges. SetJob caches the job and,
 * if the panel is visible, loads it through LoadJob, which fills the list and decides whether
 * adding is allowed. VisibleChanged reloads the cached job when the panel is shown again. Each
 * list item keeps the attachment ID in Tag, the path or URL in sub-item 0 and the storage type in
 * sub-item 1. Adding and deleting change the job immediately, log an activity and raise
 * OnJobUpdated.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI.Forms;

using Infragistics.Shared;
using Infragistics.Win.UltraWinListView;

namespace ESRI.ArcGIS.JTXUI
{
	public class subpanelAttachments : JobAttachmentsControl, IJTXJobPanel
	{
		// Private member variables
		private System.ComponentModel.IContainer components;
		private FolderBrowserDialog folderBrowser;

		/// <summary>
		/// Filled by the custom OnJobUpdated accessors and raised after each add or delete.
		/// </summary>
		private OnJobUpdatedEventHandler m_onJobUpdatedEvent;
		private OnJobInvalidatedEventHandler m_onJobInvalidatedEvent;

		/// <summary>
		/// Both stay null when the activity type is not configured; adding and deleting then skip
		/// the logging and the notification.
		/// </summary>
		private IJTXActivityType m_ipActivityAddAttachment = null;
		private IJTXActivityType m_ipActivityDelAttachment = null;

		private JobCache m_jobCache = null;
		/// <summary>
		/// Set by LoadJob for the current job. A held job cannot have attachments deleted, and
		/// adding needs an extra privilege.
		/// </summary>
		private bool m_bHasHolds = false;

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);			
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelAttachments));
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			((System.ComponentModel.ISupportInitialize)(this.listView_attachments)).BeginInit();
			this.SuspendLayout();
			// 
			// listView_attachments
			// 
			this.listView_attachments.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
			this.listView_attachments.MainColumn.Key = "Name";
			this.listView_attachments.MainColumn.Width = 100;
			this.listView_attachments.ViewSettingsDetails.AllowColumnMoving = false;
			this.listView_attachments.ViewSettingsDetails.FullRowSelect = true;
			// 
			// subpanelAttachments
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "subpanelAttachments";
			this.VisibleChanged += new System.EventHandler(this.subpanelAttachments_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.listView_attachments)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region IAGLJobPanel Events
		public event OnJobUpdatedEventHandler OnJobUpdated
		{
			add
			{
				m_onJobUpdatedEvent +=value;
			}

			remove
			{
				m_onJobUpdatedEvent -= value;
			}
		}

		public event OnJobInvalidatedEventHandler OnJobInvalidated
		{
			add
			{
				m_onJobInvalidatedEvent +=value;
			}

			remove
			{
				m_onJobInvalidatedEvent -= value;
			}
		}
		#endregion

		#region Constructor
		public subpanelAttachments()
		{
			// Required designer variable.
			InitializeComponent();

			// Set up localization
			listView_attachments.MainColumn.Text = Properties.Resources.AttachmentsPanelNameCol;			
			this.AttachMode = AttachmentFormMode.Normal;
			// The panel stays disabled until RefreshJob enables it for a visible panel with a job.
			this.Enabled = false;

			// Create a job caching object
			m_jobCache = new JobCache(new JobLoader(LoadJob));

			// Deleting from the list is routed through this handler, which removes the attachment
			// from the job.
			this.OnDeletingJobAttachment +=new OnDeletingJobAttachmentHandler(subpanelAttachments_OnDeletingJobAttachment);
		}
		#endregion

		#region IJTXJobPanel

		public IJTXDatabase Database
		{
			get
			{
				return m_ipApplication.CurrentDatabase;
			}
		}

		public string Caption
		{
			get
			{
				return Properties.Resources.DefaultAttachmentsCaption;
			}
		}

		public string Title
		{
			get
			{
				return Properties.Resources.DefaultAttachmentsTitle;
			}
		}

		public string Tooltip
		{
			get
			{
				return Properties.Resources.DefaultAttachmentsCaption;
			}
		}

		public Image Icon
		{
			get
			{
				Bitmap icon = Properties.Resources.tab_attachments;
				if( icon != null )
				{
					// Turns white pixels in the bitmap transparent. Null is returned when the
					// resource is missing.
					icon.MakeTransparent(Color.White);
					return icon;
				}

				return null;
			}
		}

		/// <summary>
		/// Changes are written to the job as they happen, so the panel never has pending edits, and
		/// Save, Undo and Redo do nothing.
		/// </summary>
		public bool IsDirty
		{
			get { return false; }
		}

		public bool CanUndo
		{
			get { return false; }
		}

		public bool CanRedo
		{
			get { return false; }
		}

		public bool CanSave
		{
			get { return false; }
		}

		/// <summary>
		/// A null job clears and disables the panel instead of loading.
		/// </summary>
		public void SetJob(IJTXJob ipJob)
		{
			// Reset
			if (null != ipJob)
			{
				m_jobCache.CachedJob = ipJob;
				RefreshJob();
			}
			else
			{
				ResetPanel();
			}
		}

		/// <summary>
		/// Selecting several jobs is not supported; the panel just clears.
		/// </summary>
		public void SetJobs(System.Collections.Generic.List<IJTXJob> jobs)
		{
			// Reset
			ResetPanel();
		}

		public void RefreshJob()
		{
			try
			{
				// A hidden panel only keeps the job cached; VisibleChanged loads it when the panel
				// is shown.
				if (this.Visible)
				{
					this.Enabled = true;
					m_jobCache.LoadCachedJob();
				}
			}
			catch(Exception)
			{
				// On a load failure the panel is left disabled and the exception goes on to the
				// caller.
				this.Enabled = false;
				throw;
			}
		}

		public void Save()
		{
		}

		public void Undo()
		{
		}

		public void Redo()
		{
		}

		public void Attach(IJTXApplication ipApplication)
		{
			// Must run before a job is set, since Database and the notifications read
			// m_ipApplication.
			m_ipApplication = ipApplication;
			LoadDatabase();
		}

		public bool IsVisible
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Private Methods
		private void ResetPanel()
		{
			listView_attachments.Items.Clear();
			this.Enabled = false;
			m_jobCache.CachedJob = null;
		}       

		/// <summary>
		/// Loads activity types/privileges needed for dealing with attachments.
		/// </summary>
		private void LoadDatabase()
		{
			m_ipActivityAddAttachment = null;
			m_ipActivityDelAttachment = null;
			// Each name is checked with ContainsKey first, so a missing activity type leaves its
			// field null instead of throwing.
			if (ConfigurationCache.GetActivityTypeNames().ContainsKey(Constants.ACTTYPE_ADD_ATTACHMENT))
			{
				m_ipActivityAddAttachment = ConfigurationCache.GetActivityTypeNames()[Constants.ACTTYPE_ADD_ATTACHMENT];
			}
			if (ConfigurationCache.GetActivityTypeNames().ContainsKey(Constants.ACTTYPE_DEL_ATTACHMENT))
			{
				m_ipActivityDelAttachment = ConfigurationCache.GetActivityTypeNames()[Constants.ACTTYPE_DEL_ATTACHMENT];
			}
			
			// This privilege is required for both adding and deleting.
			m_bCanManageAttachments = ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_CAN_MANAGE_ATTACHMENTS);			
		}

		/// <summary>
		/// Loads the specified job.
		/// </summary>
		/// <param name="ipJob">Job to load.</param>
		private void LoadJob(IJTXJob ipJob)
		{
			if (null != ipJob)
			{				
				LoadAttachments(ipJob);
				
				// Enable the "Add Attachment" button if the job is not in a finished stage, 
				// your current user is a valid editor (implites being assigned to the job), 
				// and you have the CanManageAttachments privilege. 
				button_addAttachment.Enabled = m_bCanManageAttachments && ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob) && 
					m_jobCache.CachedJob.Stage != jtxJobStage.jtxJobStageClosed;

				// Check for held job	
				IJTXJobHolds ipHolds = ipJob as IJTXJobHolds;
				if (ipHolds.Holds.Count > 0)
				{
					m_bHasHolds = true;
					// A job with any hold needs the extra held-jobs privilege to add, on top of
					// the checks above.
					button_addAttachment.Enabled = button_addAttachment.Enabled && ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_CAN_ADD_ATTACHES_FOR_HELD_JOBS);
				}						
				else
				{
					m_bHasHolds = false;
				}
			}
		}

		private void LoadAttachments(IJTXJob ipJob)
		{		
			listView_attachments.Items.Clear();

			// load the attachments below
			IJTXAttachmentSet ipAttachmentList = ipJob.Attachments;
			// The count is read once before the loop.
			for(int i = 0, iCount = ipAttachmentList.Count; i < iCount ; i++)
			{
				IJTXAttachment ipAttachment = ipAttachmentList[i];
				if (null != ipAttachment)
				{
					string strFullPath = "";
					string strFile = ipAttachment.FileName;

					object name = strFile;

					object[] subItems = new object[] {null ,null};
                    string strFolder;
					if (ipAttachment.StoreType == jtxFileStorageType.jtxFSTFile)
					{
                        strFolder = ipAttachment.Folder;

                        // A folder such as "C:" is a drive root. Path.Combine("C:", "a.txt") gives
                        // the drive-relative "C:a.txt", so a backslash is added to get "C:\a.txt".
                        if (strFolder.EndsWith(":"))
                        {
                            strFolder = strFolder +"\\";
                        }

						strFullPath = Path.Combine(strFolder, strFile);
						subItems[0] = strFullPath;
					}
					else if (ipAttachment.StoreType == jtxFileStorageType.jtxFSTURL)
					{
						// Name column for the list shows file name, url is in the full path column but
						// the browse header button will open the URL for the URL types.
						name = Path.GetFileName(ipAttachment.Folder);
						// The Name column shows the last segment of the URL (".../docs/report.pdf"
						// shows "report.pdf"), and the full URL goes in the path column.
						subItems[0] = ipAttachment.Folder;
					}
					else if (ipAttachment.StoreType == jtxFileStorageType.jtxFSTDatabase)
					{
						// A database attachment has no folder, so its path is just the file name.
						// ExportSelectedAttachment then sees an empty directory and extracts from
						// the database instead of copying.
						strFullPath = strFile;
						subItems[0] = strFullPath;
					}

					// OpenSelectedAttachments reads this sub-item to choose how to open the item.
					subItems[1] = new FileStorageTypeDisplay(ipAttachment.StoreType);

					UltraListViewItem item = new UltraListViewItem(name, subItems);
					// Open, export and delete cast this Tag back to int to find the attachment.
					item.Tag = ipAttachment.ID;

					if (ipAttachment.StoreType == jtxFileStorageType.jtxFSTURL)
					{
						// URL items get the icon of an ".htm" file.
						item.Appearance.Image = ESRI.ArcGIS.JTX.Utilities.SystemUtilities.LoadFileIcon(".htm");
					}
					else
					{
						// Now cache the item's icon
						item.Appearance.Image =  ESRI.ArcGIS.JTX.Utilities.SystemUtilities.LoadFileIcon(strFullPath);
					}

					listView_attachments.Items.Add(item);
				}
			}
		}

		#endregion

		#region JobAttachmentsControl Overrides
		protected override void AddAttachmentToJob(string strFile, jtxFileStorageType eStorageType, UltraListViewItem listViewItem)
		{
			// Add the attachment as a link.
			listViewItem.Tag = m_jobCache.CachedJob.AddAttachment(strFile, eStorageType, "");

		 
			if (m_ipActivityAddAttachment != null)
			{
				IPropertySet ipActProps = new PropertySetClass();
                // The logged [ATTACHMENT] value records whether the file was added as a link, as a
                // URL or into the database.
                if(eStorageType == jtxFileStorageType.jtxFSTFile)
                {
				    ipActProps.SetProperty("[ATTACHMENT]", Properties.Resources.AsLink);
                }
                else if (eStorageType == jtxFileStorageType.jtxFSTURL)
                {
                    ipActProps.SetProperty("[ATTACHMENT]", Properties.Resources.AsURL);
                }
                else
                {
                    ipActProps.SetProperty("[ATTACHMENT]", Properties.Resources.InDB);
                }
				m_jobCache.CachedJob.LogJobAction(m_ipActivityAddAttachment, ipActProps, "");

				JobUtilities.SendNotification(Constants.NOTIF_ATTACHMENT_ADDED,
					m_ipApplication.CurrentDatabase, m_jobCache.CachedJob, ipActProps);
			} 

			// Listeners are told about the change whether or not an activity was logged.
			if (m_onJobUpdatedEvent != null)
			{
				m_onJobUpdatedEvent(this, new JobUpdatedEventArgs());
			}
		}

		private void ExportSelectedAttachment()
		{
			IJTXAttachmentSet ipAttachmentList = m_jobCache.CachedJob.Attachments;
			int iJobAttCount = ipAttachmentList.Count;
			int iSelItemCount = listView_attachments.SelectedItems.Count;
			
			bool bAskedForFolderAlready = false;
			bool userCancelled = false;

			string dirName = "";
			string fileNewName = "";

			// After any dialog is cancelled, the rest of the selection is skipped.
			for (int i =0; !userCancelled && i < iSelItemCount; i++)
			{
				UltraListViewItem item = listView_attachments.SelectedItems[i];
				try 
				{
					// Get the Job Attachment ID
					string strFileName= item.Text;
					string strFilepath = item.SubItems["Path"].Text;
					string strDir = Path.GetDirectoryName(strFilepath);

					int iAttachID = (int)item.Tag;
				
					// Make sure files exist
					if(strDir.Length > 0 && !File.Exists(strFilepath))
					{
						// Ask user to locate an attachment
						RenewLinkedAttachment(strFileName, iAttachID, out strFileName, out iAttachID);
						// The ID changes only if the user chose a replacement file. Otherwise the
						// old path is kept, File.Copy throws on the missing file, and the catch
						// shows the message.
						if (iAttachID != (int)item.Tag)
						{
							// The relinked file is copied, and the item, as in Open, takes the
							// replacement attachment's ID and path for later actions.
							strFilepath = strFileName;
							strFileName = Path.GetFileName(strFilepath);
							item.Tag = iAttachID;
							item.Value = strFileName;
							item.SubItems["Path"].Value = strFilepath;
						}
					}

					// With several items, one folder is asked for once and each file keeps its
					// name. With one item, a save dialog lets the user choose name and place.
					if (iSelItemCount > 1)
					{
						if (!bAskedForFolderAlready)
						{
							if (folderBrowser.ShowDialog(this) == DialogResult.OK)
							{
								// Use this path for all of the all files, 
								// don't ask again
								dirName = folderBrowser.SelectedPath;
								bAskedForFolderAlready = true;
							}
							else
							{
								userCancelled= true;
							}
						}
						fileNewName = Path.Combine(dirName, strFileName);
					}
					else
					{
						// Create the default file name for FileDialog
						string strExt = Path.GetExtension(strFileName);
						if (!String.IsNullOrEmpty(strExt))
						{
							// Drops the dot, so ".pdf" becomes "pdf" and the filter starts
							// "*.pdf|*.pdf|" before the all-files entry.
							strExt = strExt.Substring(1);
						}
						saveFileDialog.DefaultExt = strExt;
						if (!String.IsNullOrEmpty(strExt))
						{
							saveFileDialog.Filter = "*." + strExt + "|*." + strExt + "|" + Properties.Resources.AllFileFilter;
						}
						else
						{
							saveFileDialog.Filter = Properties.Resources.AllFileFilter;
						}
						saveFileDialog.RestoreDirectory = true;
						saveFileDialog.FileName = strFileName;

						// Get folder path to save attachment
						if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
						{
							fileNewName = saveFileDialog.FileName;
						}
						else
						{
							userCancelled = true; 
						}
					}
					
					// Copy the files
					if (!userCancelled)
					{
						// File attachments are copied and any existing target is overwritten.
						// Others are found by ID in the job's attachment set and extracted.
						if (!String.IsNullOrEmpty(strDir))
						{
							// File attachment
							File.Copy(strFilepath, fileNewName, true);
						}
						else
						{
							// We could possibly speed this up by keeping an AttachmentSet 
							// of only those attachments we want to copy.
							bool done = false;
							for (int j = 0; !done && j < iJobAttCount; j++)
							{
								IJTXAttachment ipAttachment = ipAttachmentList[j];
								if (ipAttachment.ID == iAttachID)
								{
									ipAttachment.Extract(fileNewName);
									done = true;
								}
							}
						}
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show(this, ex.Message, Properties.Resources.AttachmentError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// On Yes plus a chosen file, deletes the old attachment and adds the chosen file as a file
		/// link, returning the new path and ID. In every other case the inputs come back unchanged,
		/// which callers detect by comparing IDs.
		/// </summary>
		private void RenewLinkedAttachment(string strFileName, int attachmentID,
										 out string strNewFileName, out int newID)
		{
			string msg = string.Format(Properties.Resources.AttachmentNotExist, strFileName);
			string caption = Properties.Resources.BrowseToAttachment;

			if (DialogResult.Yes == MessageBox.Show(this, msg, caption, 
				MessageBoxButtons.YesNo, 	MessageBoxIcon.Question, 	MessageBoxDefaultButton.Button1))
			{
				// Select a file that contains content of interest
				if (DialogResult.OK == openFileDialog.ShowDialog(this))				
				{
					strNewFileName = openFileDialog.FileName;

					// now delete/add new files
					m_jobCache.CachedJob.DeleteAttachment(attachmentID);
					newID = m_jobCache.CachedJob.AddAttachment(strNewFileName, jtxFileStorageType.jtxFSTFile, "");

				}
				else // keep original file name and attachment ID.
				{
					strNewFileName = strFileName;
					newID = attachmentID;
				}
			}
			else // keep original file name and attachment ID.
			{
				strNewFileName = strFileName;
				newID = attachmentID;
			}
		}

		protected override void OpenSelectedAttachments()
		{
			UltraListViewStateSpecificItemsCollectionBase.UltraListViewItemEnumerator enumerator = listView_attachments.SelectedItems.GetEnumerator();
			while (enumerator.MoveNext())
			{
				string strFileName = enumerator.Current.SubItems[0].Text;
                int attachmentID = (int) enumerator.Current.Tag;
				FileStorageTypeDisplay eStorageType = enumerator.Current.SubItems[1].Value as FileStorageTypeDisplay;
				if (null != eStorageType)
				{
					// Attachments with a file path

					if (eStorageType.FileStorageType == jtxFileStorageType.jtxFSTFile)
					{
						// Make sure files exist
                        if (!File.Exists(strFileName))
                        {
                            // The item is updated from the results. If the user declined, the
                            // values stay the same and the existence check below skips opening.
                            RenewLinkedAttachment(strFileName, attachmentID, out strFileName, out attachmentID);
                            enumerator.Current.Tag = attachmentID;
                            enumerator.Current.Value = Path.GetFileName(strFileName);
                            enumerator.Current.SubItems[0].Value = strFileName;
                        }

						if (!string.IsNullOrEmpty(strFileName) && File.Exists(strFileName))
						{
							// Open the attachment
							try
							{
								// Opens the file with its associated program; if that throws, the
								// Open With dialog is shown instead.
								System.Diagnostics.Process.Start(strFileName);
							}
							catch(Exception)
							{
								SystemUtilities.OpenFileUsingOpenWithDialog(strFileName);
							}
						}
					}
					else if (eStorageType.FileStorageType == jtxFileStorageType.jtxFSTURL)
					{
						if (!String.IsNullOrEmpty(strFileName))
						{
							// Open the attachment
							try
							{
								System.Diagnostics.Process.Start(strFileName);
							}
							catch (Exception)
							{
								// We don't want the user to see anything if a URL attachment
								// doesn't open in the default browser.  It's an edge case scenario
								// so we'll just ignore it
							}
						}
					}
					else // Attachment is a BLOB
					{
						// A database attachment is extracted under its file name into the per-user
						// local application data folder, then opened from there.
						string tempPath = Path.Combine(Application.LocalUserAppDataPath, strFileName);
						IJTXAttachmentSet attachmentSet = m_jobCache.CachedJob.Attachments;
						int attachmentCount = attachmentSet.Count;

						bool done = false;
						for (int i = 0; !done && i < attachmentCount; i++)
						{
							IJTXAttachment ipAttachment = attachmentSet[i];
							// If extraction fails, the error is shown, done stays false and
							// nothing is opened.
							if (ipAttachment.ID == attachmentID)
							{
								try
								{
                                    ipAttachment.Extract(tempPath);
									done = true;
								}
								catch(Exception e)
								{
									MessageBox.Show(e.Message, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
							}
						}

						if (done)
						{
							// Open the attachment
							try
							{
								System.Diagnostics.Process.Start(tempPath);
							}
							catch(Exception)
							{
								SystemUtilities.OpenFileUsingOpenWithDialog(tempPath);
							}
						}
					}
				}
			}
		}

		private void subpanelAttachments_OnDeletingJobAttachment(object sender, DeletingJobAttachmentArgs e)
		{		
			// The attachment is removed from the job before logging, and the log uses the item's
			// displayed name.
			m_jobCache.CachedJob.DeleteAttachment((int) e.ListViewItem.Tag);	

			if (m_ipActivityDelAttachment != null)
			{
				IPropertySet ipActProps = new PropertySetClass();
				ipActProps.SetProperty("[ATTACHMENT]", e.ListViewItem.Text);
				m_jobCache.CachedJob.LogJobAction(m_ipActivityDelAttachment, ipActProps, "");

				JobUtilities.SendNotification(Constants.NOTIF_ATTACHMENT_DELETED, 
					m_ipApplication.CurrentDatabase,  m_jobCache.CachedJob, ipActProps);
			}

			if (m_onJobUpdatedEvent != null)
			{
				m_onJobUpdatedEvent(this, new JobUpdatedEventArgs());
			}
		}

		protected override void listView_attachments_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
			if (listView_attachments.SelectedItems.Count > 0)
			{
				// Deleting requires being the job's owner or assignee, which is a narrower rule
				// than the valid-editor check used for adding, and a job that is not closed. Keep
				// this in step with CanDeleteAttachments.
				bool bCanEdit = m_jobCache.CachedJob.OwnedBy == ConfigurationCache.GetCurrentSystemUser() 
					|| m_jobCache.CachedJob.AssignedTo == ConfigurationCache.GetCurrentSystemUser();

				// Delete also needs the manage privilege, no holds and an open job, the same rules
				// as CanDeleteAttachments.
				button_deleteAttachment.Enabled = m_bCanManageAttachments && bCanEdit && !m_bHasHolds && m_jobCache.CachedJob.Stage != jtxJobStage.jtxJobStageClosed;
				button_open.Enabled = true;
				// Save As is enabled only when the base check allows saving every selected item.
				button_saveAs.Enabled = CanSaveAllAttachments(listView_attachments.SelectedItems);
			}
			else
			{
				button_deleteAttachment.Enabled = false;
				button_open.Enabled = false;
				button_saveAs.Enabled = false;
			}
		}

		protected override bool CanAddAttachmentToJob()
		{
			// Adding is allowed exactly when LoadJob left the add button enabled, so both follow
			// the same rules.
			return button_addAttachment.Enabled;
		}

		protected override bool CanDeleteAttachments()
		{
			if (m_bCanManageAttachments)
			{
				bool bCanEdit = m_jobCache.CachedJob.OwnedBy == ConfigurationCache.GetCurrentSystemUser() 
					|| m_jobCache.CachedJob.AssignedTo == ConfigurationCache.GetCurrentSystemUser();

				return bCanEdit && !m_bHasHolds && m_jobCache.CachedJob.Stage != jtxJobStage.jtxJobStageClosed;
			}
			else
			{
				return false;
			}
		}

		protected override void button_saveAs_Click(object sender, EventArgs e)
		{
			ExportSelectedAttachment();
		}

		protected override void menuItem_saveAs_Click(object sender, EventArgs e)
		{
			ExportSelectedAttachment();
		}
		#endregion

		private void subpanelAttachments_VisibleChanged(object sender, EventArgs e)
		{
			// Reloads only when the panel is shown, not disposing and has a cached job, which
			// completes a load that RefreshJob skipped while the panel was hidden.
			if (this.Visible && this.Disposing == false && m_jobCache != null &&
				m_jobCache.IsJobCached)
			{
				RefreshJob();
			}
		}

		#region IJTXJobPanel Members

		/// <summary>
		/// The interface's Name returns the control's own Name.
		/// </summary>
		string IJTXJobPanel.Name
		{
			get { return this.Name; }
		}

		#endregion
	}
}
