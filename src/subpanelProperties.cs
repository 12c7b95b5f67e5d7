/*
 * Shows one job's properties in a tabbed panel, lets the user edit them within the current user's
 * privileges, and writes them back to the job. Attach stores the application and, through
 * LoadDatabase, fills the priority and status lists, the privilege flags and the pending-days
 * settings, so it must run before any job is set. SetJob puts the job in a JobCache whose loader
 * is LoadJobInformation. That loader decides who may assign the job, fills every tab and then sets
 * each control's Enabled state. Edits only raise m_bIsDirty. Save copies the controls back into
 * the cached job, stores it, logs actions, sends notifications, raises OnJobUpdated and reloads
 * the job.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.Geodatabase;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using System.ComponentModel;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.JTXUI.JTXUIFoundation;

namespace ESRI.ArcGIS.JTXUI
{
	/// <summary>
	/// Implements IJTXJobPanel, so a host can hand it a job, ask whether it is dirty and call Save.
	/// CanUndo and CanRedo are always false.
	/// </summary>
	public class subpanelProperties : System.Windows.Forms.UserControl, IJTXJobPanel
	{
		#region IJTXJobPanel Support
		/// <summary>
		/// Backing delegate for OnJobUpdated. Save and cmdAssignToSelf_Click check it for null
		/// before invoking it, because it stays null while nobody subscribes.
		/// </summary>
		private OnJobUpdatedEventHandler m_ipOnJobUpdatedHandlers;	// OnJobUpdated Event Handler members
		/// <summary>
		/// Event fired when a job is updated.  When this event fires, all other JTXUI.IJTXJobPanels will updated 
		/// the cached job to the one provided in the event argument...
		/// </summary>
		public event OnJobUpdatedEventHandler OnJobUpdated
		{
			// Synchronized locks the instance around add and remove, so two threads subscribing at
			// once cannot lose a handler while the delegate is combined.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { m_ipOnJobUpdatedHandlers += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { m_ipOnJobUpdatedHandlers -= value; }
		}		
		private OnJobInvalidatedEventHandler m_ipOnJobInvalidatedHandlers;	// OnJobInvalidated Event Handler members
		/// <summary>
		/// Event fired when a job has changed and is no longer valid.  This event will fire when a new job has
		/// been selected by a user or if the job has been deleted
		/// </summary>
		public event OnJobInvalidatedEventHandler OnJobInvalidated
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { m_ipOnJobInvalidatedHandlers += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { m_ipOnJobInvalidatedHandlers -= value; }
		}
		#endregion

		/// <summary>
		/// Set by Attach. Every database access goes through its CurrentDatabase, so every member
		/// that reads it needs Attach to have run.
		/// </summary>
		private IJTXApplication m_ipApplication;
		/// <summary>
		/// Holds the job being shown. LoadCachedJob calls back into LoadJobInformation with that
		/// job.
		/// </summary>
		private JobCache m_jobCache;
		/// <summary>
		/// Priorities keyed by priority value. PopulatePriorityList adds their names to the combo
		/// in this list's order, so IndexOfKey of a job's priority value is also its combo index.
		/// </summary>
		private SortedList<int, IJTXPriority> m_prioritiesSortedByPriority;
		/// <summary>
		/// Statuses keyed by status ID. They are added to comboBox_status in the same order, so
		/// IndexOfKey of a status ID gives the combo index.
		/// </summary>
		private SortedList<int, IJTXStatus> m_statusList;
		/// <summary>
		/// Names offered to the assignment tree. LoadDatabase creates the list and CanAssignJob
		/// rebuilds it from scratch for every job.
		/// </summary>
		private List<string> m_shownUserList;
		/// <summary>
		/// Group names offered to the assignment tree, rebuilt by CanAssignJob in the same way as
		/// the user list.
		/// </summary>
		private List<string> m_shownGroupList;
		/// <summary>
		/// True when the job's OwnedBy equals the current system user, compared case-sensitively.
		/// LoadGeneralProperties sets it and GetCanUpdate reads it, so the general properties must
		/// load first.
		/// </summary>
		private bool m_bIsJobOwner = false;
		/// <summary>
		/// This flag and the next three are read once per Attach in LoadDatabase; loading a later
		/// job does not refresh them.
		/// </summary>
		private bool m_bCanUpdateProperties = false;
		private bool m_bCanAssignAnyJob = false;
		private bool m_bHasGroupJobAssign = false;
		private bool m_bHasIndividualJobAssign = false;
		/// <summary>
		/// Set by every edit handler and cleared only after a load or a save. IsDirty and CanSave
		/// both return it.
		/// </summary>
		private bool m_bIsDirty = false;
		/// <summary>
		/// Re-read from the privileges on every job load, before RefreshEnabledState uses it.
		/// </summary>
		private bool m_bHasManageDataWS = false;
		private bool m_bHasManageVersion = false;
		/// <summary>
		/// Lets a user edit and assign a job that has holds. Without it, any hold makes the panel
		/// read-only.
		/// </summary>
		private bool m_bCanUpdateHeldJob = false;

		/// <summary>
		/// True only when the show-pending-days configuration property equals TRUE, ignoring case.
		/// </summary>
		private bool m_bShowPending = false;

		/// <summary>
		/// Passed as the flag to GetPendingDays when pending days are shown.
		/// </summary>
		private bool m_bPendingUseHolds = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button button_selectParentJob;
		private System.Windows.Forms.TextBox textBox_parentJob;
		private System.Windows.Forms.TextBox textBox_jobName;
		private System.Windows.Forms.Button button_browseParentVersion;
		private System.Windows.Forms.Button button_browseVersion;
		private System.Windows.Forms.TextBox textBox_parentVersion;
		private System.Windows.Forms.TextBox textBox_version;
		private ComboBox comboBox_status;
		private ComboBox comboBox_priority;
		private RichTextBox richTextBox_description;
		private UltraLabel ultraLabel4;
		private UltraLabel ultraLabel3;
		private UltraLabel ultraLabel8;
		private UltraLabel ultraLabel7;
		private UltraLabel ultraLabel6;
		private UltraLabel ultraLabel5;
		private UltraLabel ultraLabel11;
		private UltraLabel ultraLabel10;
		private UltraLabel ultraLabel12;
		private UltraLabel ultraLabel13;
		private UltraCheckEditor checkBox_hasStartDate;
		private UltraCheckEditor checkBox_hasDueDate;
		private UltraLabel ultraLabel14;
		private Button button_browseDataWorkspace;
		private UltraLabel ultraLabel15;
		private TextBox textBox_dataWorkspace;
		private UltraLabel ultraLabel16;
		private UltraLabel label_jobIDAndType;
		private UltraLabel label_createdByOn;
		private UltraLabel label_endedDate;
		private UltraLabel label_startedDate;
		private ComboBox comboBox_jobOwner;
		private UltraLabel label_aoiDefined;
		private UltraLabel label_percComplete;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabControl tabControl_jobProperties;
		private System.Windows.Forms.TabPage tabPage_info;
		private System.Windows.Forms.TabPage tabPage_dataWorkspace;
		private System.Windows.Forms.GroupBox groupBox3;
		private TabPage tabPage_dates;
		private TabPage tabPage_description;
		private UltraLabel label_jobStatus;
		private UltraLabel ultraLabel1;
		private ESRI.ArcGIS.JTXUI.Forms.JobAssignmentTreeDropDown assignmentTree;
		private Button cmdAssignToSelf;
		private ToolTip toolTip;
		private Label label_currentStepValue;



		/// <summary>
		/// Last date the start calendar was known to hold. The ValueChanged handler compares the
		/// new value with it to ignore changes that stay on the same day.
		/// </summary>
		private DateTime m_dtCurrentStartDate = DateTime.Now;
		/// <summary>
		/// The same role for the due-date calendar.
		/// </summary>
		private DateTime m_dtCurrentDueDate = DateTime.Now;
		private UltraLabel label_Pending;
		private UltraLabel label_PendingCaption;
		private Infragistics.Win.UltraWinSchedule.UltraCalendarCombo calendarCombo_startDate;
		private Infragistics.Win.UltraWinSchedule.UltraCalendarCombo calendarCombo_dueDate; 


		/// <summary>
		/// Creates a job properties control...
		/// </summary>
		public subpanelProperties()
		{
			// InitializeComponent must come first, because it creates the controls the loader
			// fills. The cache's loader is LoadJobInformation, so LoadCachedJob ends up filling
			// this panel.
			InitializeComponent();
			m_jobCache = new JobCache(new JobLoader(LoadJobInformation));
		}

		private void subpanelProperties_Load(object sender, System.EventArgs e)
		{
			// The panel starts disabled until RefreshJob loads a job. Both calendars are given a
			// DateTime because the ValueChanged handlers cast Value directly.
			this.Enabled = false;
			this.calendarCombo_startDate.Value = DateTime.Now;
			this.calendarCombo_dueDate.Value = DateTime.Now;
		}


		#region IJTXJobPanel Members

		/// <summary>
		/// Gets the caption of the control...
		/// </summary>
		public string Caption
		{
			get { return JTXUI.Properties.Resources.DefaultPropertiesCaption; }
		}
		/// <summary>
		/// Gets the title of the control...
		/// </summary>
		public string Title
		{
			get { return JTXUI.Properties.Resources.DefaultPropertiesTitle; }
		}


		/// <summary>
		/// Gets the JTXDatabase this panel is connected to...
		/// </summary>
		public ESRI.ArcGIS.JTX.IJTXDatabase Database
		{
			// Reads through m_ipApplication, so it needs Attach to have run.
			get { return m_ipApplication.CurrentDatabase; }
		}


		/// <summary>
		/// Gets the tooltip for the control...
		/// </summary>
		public string Tooltip
		{
			// Returns the same resource as Caption.
			get { return JTXUI.Properties.Resources.DefaultPropertiesCaption; }
		}

		/// <summary>
		/// Gets the Icon for the control...
		/// </summary>
		public System.Drawing.Image Icon
		{
			get
			{
				System.Drawing.Bitmap img = JTXUI.Properties.Resources.tab_main_job_properties;
				// Makes white pixels transparent before returning the bitmap. Returns null if the
				// resource is absent.
				if( img != null )
				{
					img.MakeTransparent( System.Drawing.Color.White );
					return img;
				}
				return null;
			}
		}

		/// <summary>
		/// Determines if the control is "dirty" and changes need to be saved...
		/// </summary>
		public bool IsDirty
		{
			get { return m_bIsDirty; }
		}
		/// <summary>
		/// Determines if the control can undo changes...
		/// </summary>
		public bool CanUndo
		{
			get { return false; }
		}
		/// <summary>
		/// Determines if the control can redo changes...
		/// </summary>
		public bool CanRedo
		{
			get { return false; }
		}
		/// <summary>
		/// Determines if the control can save changes...
		/// </summary>
		public bool CanSave
		{
			// Mirrors IsDirty: anything edited can be saved.
			get { return m_bIsDirty;	}
		}

		/// <summary>
		/// Sets the JTX.Job to show in the UI...
		/// </summary>
		/// <param name="ipJob"></param>
		public void SetJob(IJTXJob ipJob)
		{
			// A null job clears and disables the panel instead of loading anything.
			if( ipJob != null )
			{
				m_jobCache.CachedJob = ipJob;
				RefreshJob();
			}
			else
				ResetPanel();
		}
		/// <summary>
		/// Sets the list of JTX.Jobs to show in the UI ( multiple job selection )
		/// </summary>
		/// <param name="jobs"></param>
		public void SetJobs(List<IJTXJob> jobs)
		{
			// Any multi-job selection leaves the panel cleared and disabled.
			ResetPanel();		// Do nothing, we don't support multiple job updates
		}

		/// <summary>
		/// Refreshes the job from the database (restores current state, removes changes)...
		/// </summary>
		public void RefreshJob()
		{
			try
			{
				// A hidden panel loads nothing. subpanelProperties_VisibleChanged reloads the
				// cached job once the panel is shown, unless the panel is dirty.
				if( this.Visible )
				{
					// Enabled first: the load reads the version buttons' Enabled, false in a disabled panel.
					this.Enabled = true;
					m_jobCache.LoadCachedJob();
					// Cleared after the load, because filling the controls fires their change
					// handlers, and those handlers set the flag.
					m_bIsDirty = false;
				}
			}
			catch(Exception )
			{
				// A failed load leaves the panel disabled so half-loaded values cannot be edited.
				// The exception still reaches the caller.
				this.Enabled = false;
				throw;
			}
		}
		/// <summary>
		/// Saves changes made to the JTXJob()...
		/// </summary>
		public void Save()
		{
			try
			{
				// Save the properties from the UI into the Job
				IJTXJob ipJob = m_jobCache.CachedJob;
				// Every field is copied from the controls whether or not it changed. The job
				// object changes in memory here and is written only by Store below.
				ipJob.Name = textBox_jobName.Text;
				ipJob.Description = richTextBox_description.Text;
				// An owner without a full name is not listed, so the combo has no selection and
				// the stored owner is kept.
				if (comboBox_jobOwner.SelectedItem != null)
					ipJob.OwnedBy = ConfigurationCache.GetUsernameFromFullName((string)comboBox_jobOwner.SelectedItem);
				// The Tag holds the parent job ID, with 0 meaning no parent. LoadGeneralProperties
				// or button_selectParentJob_Click sets it.
				ipJob.ParentJob = (int)textBox_parentJob.Tag;

				bool versionChanged = false;
				// When the text is the VersionNotExist resource, the job's version name is left as
				// it is. versionChanged records a real rename so that an extra action and
				// notification follow the store.
				if( textBox_version.Text != JTXUI.Properties.Resources.VersionNotExist )
				{
					if( ipJob.VersionName != textBox_version.Text )
						versionChanged = true;
					ipJob.VersionName = textBox_version.Text;
				}
				ipJob.ParentVersion = textBox_parentVersion.Text;
				// An unchecked box stores NullDate. A checked date is passed through
				// ConvertTimeToMidday before it is stored.
				ipJob.StartDate = (checkBox_hasStartDate.Checked ? JobUtilities.ConvertTimeToMidday( ( DateTime )this.calendarCombo_startDate.Value ) : ESRI.ArcGIS.JTX.Utilities.Constants.NullDate);
				ipJob.DueDate = (checkBox_hasDueDate.Checked ? JobUtilities.ConvertTimeToMidday( ( DateTime )this.calendarCombo_dueDate.Value ) : ESRI.ArcGIS.JTX.Utilities.Constants.NullDate);

				bool found = false;
				string strPriorityName;
					
				// Store the priority in the job
				if( comboBox_priority.SelectedIndex >= 0 )
				{
					IEnumerator<IJTXPriority> enumPrio = m_prioritiesSortedByPriority.Values.GetEnumerator();
					found = false;
					strPriorityName = comboBox_priority.SelectedItem.ToString();
					while( !found && enumPrio.MoveNext() )
					{
						if( enumPrio.Current.Name == strPriorityName )
						{
							ipJob.Priority = enumPrio.Current;
							found = true;
						}
					}
				}
				// Store the status in the job
				if( comboBox_status.SelectedIndex >= 0 )
				{
					// StatusEntry wraps the IJTXStatus, so the status object is taken straight
					// from the selected item.
					StatusEntry se = (StatusEntry)comboBox_status.SelectedItem;
					if( se != null )
						ipJob.Status = se.Status;
				}
				// The old assignee is kept to detect a change. On a change, an assignment action
				// in manual override mode is logged and a job-assigned notification is sent before
				// the store.
				string oldAssignedTo = ipJob.AssignedTo;
				ipJob.AssignedTo = assignmentTree.AssignedTo;
				ipJob.AssignedType = assignmentTree.AssignmentType;

				// If changed, send notification
				if( oldAssignedTo != ipJob.AssignedTo )
				{
					IJTXActivityType ipType = ConfigurationCache.GetActivityType( ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_ASSIGN_JOB );
					if( ipType != null )
					{
						// log job action...
						IPropertySet ipProps = new PropertySetClass();
						ipProps.SetProperty(ESRI.ArcGIS.JTX.Utilities.Constants.OVERRIDE_ASSIGNED_MODE, ESRI.ArcGIS.JTX.Utilities.Constants.OVERRIDE_ASSIGNED_MODE_MANU);
						ipJob.LogJobAction(ipType,ipProps,"");
					}
					JobUtilities.SendNotification(ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_JOB_ASSIGNED,m_ipApplication.CurrentDatabase,ipJob,null);
				}

				// The store, the update-properties action, the notifications and OnJobUpdated run
				// in this order. A COM error with the single code tested below shows the
				// InvalidColumn warning and skips the remaining steps; any other error goes to the
				// outer handler.
				try
				{
					// Update the job...
					ipJob.Store();

					// log job action...
					IJTXActivityType ipType = ConfigurationCache.GetActivityType( ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_UPDATE_PROPS );
					if( ipType != null )
						ipJob.LogJobAction(ipType,null,"");

					// Now Send the Notification...
					JobUtilities.SendNotification( ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_PROPS_UPDATED, m_ipApplication.CurrentDatabase, ipJob, null );

					if (versionChanged)
					{
						JobUtilities.LogJobAction( m_ipApplication.CurrentDatabase, ipJob, ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_UPDATE_VERSION, "",null );
						JobUtilities.SendNotification(ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_VERSION_UPDATED,m_ipApplication.CurrentDatabase, ipJob,null);
					}

					// Also send notification that the job has been updated...
					if( m_ipOnJobUpdatedHandlers != null )
						m_ipOnJobUpdatedHandlers( this, new JobUpdatedEventArgs() );
				}
				catch( System.Runtime.InteropServices.COMException ce )
				{
					if( ce.ErrorCode == -2147216083 )
						MessageBox.Show( this, JTXUI.Properties.Resources.InvalidColumn, JTXUI.Properties.Resources.Error,
							MessageBoxButtons.OK, MessageBoxIcon.Warning );
					else
						throw;
				}

				// Reload the Job Information (so that things like last modified by gets updated...)
				LoadJobInformation( ipJob );
				m_bIsDirty = false;
			}
			catch(Exception ex)
			{
				// A failure before the flag is cleared leaves m_bIsDirty set, so the host still
				// sees unsaved changes after the message.
				MessageBox.Show( this, ex.Message, JTXUI.Properties.Resources.Error,
					MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		/// <summary>
		/// Undo changes made to the job...
		/// </summary>
		public void Undo()
		{}

		/// <summary>
		/// Redoes changes made to the job...
		/// </summary>
		public void Redo()
		{}

		/// <summary>
		/// Called to attach the job panel to the JTXApplication Property...
		/// </summary>
		/// <param name="ipApplication"></param>
		public void Attach(IJTXApplication ipApplication)
		{
			// LoadDatabase reads m_ipApplication, so the assignment must come first.
			this.m_ipApplication = ipApplication;
			LoadDatabase( );
		}

		/// <summary>
		/// Determines if the control is visible in the UI...
		/// </summary>
		public bool IsVisible
		{
			get { return true; }
		}

		/// <summary>
		/// Name of the Panel...
		/// </summary>
		string IJTXJobPanel.Name
		{
			get { return this.Name; }
		}
		#endregion

		private void ResetPanel( )
		{
			// Clearing the cache makes IsJobCached false, so subpanelProperties_VisibleChanged
			// will not reload. Clearing the controls fires their handlers, so the flag is reset
			// last.
			this.Enabled = false;
			m_jobCache.CachedJob = null;
			label_aoiDefined.Text = "";
			label_createdByOn.Text = "";
			label_currentStepValue.Text = "";
			label_endedDate.Text = "";
			label_jobIDAndType.Text = "";
			label_jobStatus.Text = "";
			label_percComplete.Text = "";
			label_startedDate.Text = "";

			comboBox_jobOwner.SelectedIndex = -1;
			comboBox_status.SelectedIndex = -1;
			comboBox_priority.SelectedIndex = -1;

			textBox_dataWorkspace.Text = "";
			textBox_jobName.Text = "";
			textBox_parentJob.Text = "";
			textBox_parentVersion.Text = "";
			textBox_version.Text = "";
			richTextBox_description.Text = "";
			assignmentTree.Text = "";
			m_bIsDirty = false;
		}

		/// <summary>
		/// Called by JobCache when the cached job loads and directly by Save. CanAssignJob runs
		/// first because it builds m_shownUserList and m_shownGroupList, which LoadUserProperties
		/// then hands to the tree.
		/// </summary>
		private void LoadJobInformation( IJTXJob ipJob )
		{
			// First determine if you can change the assignment
			bool bCanAssign = CanAssignJob( ipJob );
			// A hold blocks changes unless the held-job privilege is set. For example, one hold
			// with no such privilege gives true and disables both assignment controls.
			bool bHoldNoOverride = ( ( (IJTXJobHolds)ipJob ).Holds.Count > 0 && !m_bCanUpdateHeldJob);
			assignmentTree.Enabled = bCanAssign && !bHoldNoOverride;
			cmdAssignToSelf.Enabled = bCanAssign && !bHoldNoOverride;

			LoadGeneralProperties( ipJob );
			LoadDateProperties( ipJob );
			LoadUserProperties( ipJob );
			LoadStatusProperties( ipJob );
			LoadDescriptionProperties( ipJob );
			// Computed after LoadGeneralProperties, which sets the m_bIsJobOwner flag this test
			// reads.
			bool bCanUpdate =  GetCanUpdate( ipJob, bHoldNoOverride );
			// to minimize the expense associated with Privilege.CanDo, we have this flag and get
			// the calls out of a loop for updating each Version text control.
			List<string> privileges = ConfigurationCache.GetPrivileges();
			m_bHasManageVersion = privileges.Contains( ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_MANAGE_VERSION );
			m_bHasManageDataWS = privileges.Contains( ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_MANAGE_DATA_WORKSPACE );
			// RefreshEnabledState sets the version buttons from privileges and VersionExists.
			// LoadVersionProperties must follow it, because it further disables those buttons when
			// the job has no active data workspace.
			RefreshEnabledState( ipJob, bHoldNoOverride );
			LoadVersionProperties( ipJob, bCanUpdate );

			// With automatic status assignment the status appears only as a label, and
			// comboBox_status_SelectedIndexChanged stops marking the panel dirty.
			if ( ConfigurationCache.AutoStatusAssign )
			{
				comboBox_status.Visible = false;
				label_jobStatus.Visible = true;
			}
			else
			{
				comboBox_status.Visible = true;
				label_jobStatus.Visible = false;
			}
		}

		/// <summary>
		/// Returns true only when three conditions hold. First, the user owns the job, the job has
		/// default assignment, or it is assigned to the current system user (compared
		/// case-insensitively). Second, the job is not closed and no blocking hold applies. Third,
		/// the update-properties privilege is set. For example, an open job assigned to the current
		/// user, with a hold and no held-job privilege, returns false.
		/// </summary>
		private bool GetCanUpdate( IJTXJob ipJob, bool bHoldNoOverride )
		{
			if( m_bIsJobOwner || ( ipJob.AssignedType == jtxAssignmentType.jtxATDefault ) ||
				( ConfigurationCache.GetCurrentSystemUser().ToUpper() == ipJob.AssignedTo.ToUpper() )		)
			{
				if( ipJob.Stage != jtxJobStage.jtxJobStageClosed )
				{
					if (bHoldNoOverride)
					{
						return false;
					}
					else if (m_bCanUpdateProperties)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Recomputes the update rule and applies it to each editor. The calendars also need their
		/// check box ticked.
		/// </summary>
		private void RefreshEnabledState(IJTXJob ipJob, bool bHoldNoOverride)
		{
			bool bCanUpdate =  GetCanUpdate( ipJob, bHoldNoOverride );
			textBox_jobName.Enabled = bCanUpdate;
			richTextBox_description.Enabled = bCanUpdate;
			button_selectParentJob.Enabled = bCanUpdate;
			this.checkBox_hasStartDate.Enabled = bCanUpdate;
			this.checkBox_hasDueDate.Enabled = bCanUpdate;
			this.calendarCombo_startDate.Enabled = bCanUpdate && checkBox_hasStartDate.Checked;
			this.calendarCombo_dueDate.Enabled = bCanUpdate && checkBox_hasDueDate.Checked;

			comboBox_priority.Enabled = bCanUpdate;
			comboBox_status.Enabled = bCanUpdate;
			// The owner combo ignores bCanUpdate. Its own privilege, an open job and no blocking
			// hold are enough.
			comboBox_jobOwner.Enabled = (ConfigurationCache.HasPrivilege( ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_CAN_CHANGE_JOB_OWNER ) &&
										ipJob.Stage != jtxJobStage.jtxJobStageClosed)
										&& !bHoldNoOverride;

			// And we have to do some checking on changes that are only protected
			// by certain privileges...
			button_browseVersion.Enabled = bCanUpdate && m_bHasManageVersion;
			// A parent version can be chosen only while the job's version does not exist yet. Each
			// text box follows its button's state.
			button_browseParentVersion.Enabled = bCanUpdate && m_bHasManageVersion && !ipJob.VersionExists();
			textBox_version.Enabled = button_browseVersion.Enabled;
			textBox_parentVersion.Enabled = button_browseParentVersion.Enabled;

			IJTXJobType2 ipJobType = ipJob.JobType as IJTXJobType2;
			// The data workspace button also needs the job type to allow the workspace to change.
			button_browseDataWorkspace.Enabled = bCanUpdate && m_bHasManageDataWS && ipJobType.CanDataWorkspaceChange;
			textBox_dataWorkspace.Enabled = button_browseDataWorkspace.Enabled;
		}

		/// <summary>
		/// Returns whether the current user may change the job's assignment, and as a side effect
		/// fills the shown user and group lists. A null or closed job gives false with empty lists,
		/// and assign-any gives true with every user and group. Otherwise the code first works out
		/// how the job relates to the user, then tries the group-assign privilege, then the
		/// individual-assign privilege, then a display-only fallback.
		/// </summary>
		private bool CanAssignJob( IJTXJob ipJob )
		{
			bool bCanAssign = false;
			// LoadDatabase creates these lists, so Attach must have run before any job is loaded.
			// They are cleared first, so a closed job shows none of the previous job's names.
			m_shownUserList.Clear();
			m_shownGroupList.Clear();
			if( ipJob == null || ipJob.Stage == jtxJobStage.jtxJobStageClosed )
				return bCanAssign;

			// Can assign any job
			if( m_bCanAssignAnyJob )
			{
				bCanAssign = true;
				// Adds each entry's value, the same value LoadGeneralProperties shows in place of
				// a username.
				IEnumerator<KeyValuePair<string,string>> enumUsers = ConfigurationCache.GetUserList().GetEnumerator();
				while( enumUsers.MoveNext() )
					m_shownUserList.Add( enumUsers.Current.Value );

				List<string>.Enumerator enumUserGroups = ConfigurationCache.GetUserGroupList().GetEnumerator();
				while( enumUserGroups.MoveNext() )
				{
					m_shownGroupList.Add( enumUserGroups.Current );
				}

				return bCanAssign;
			}
			else // Can only assign if it is my job or one of my groups, or if assigned to one of my users...
			{
				// Build the assignment info...
				bool bIsMyJob = false;		// Assigned to me
				bool bIsMyUserJob = false;	// Assigned to one of my Users...
				bool bIsMyGroupJob = false; // Assigned to one of my Groups
				// The individual-assignment test compares usernames case-insensitively. The
				// group-member loop below compares names case-sensitively.
				if( ipJob.AssignedType == jtxAssignmentType.jtxATIndividual &&
					ipJob.AssignedTo.ToUpper() == ConfigurationCache.GetCurrentJTXUser().UserName.ToUpper() )
				{
					bIsMyJob = true;	// Assigned to me...
				}
				else if( ipJob.AssignedType == jtxAssignmentType.jtxATIndividual  )
				{
					// A job assigned to a username that appears as a key in the users-in-my-groups
					// map counts as one of the user's users' jobs.
					if(ConfigurationCache.GetUsersInUsersGroups().ContainsKey(ipJob.AssignedTo))
					{
						bIsMyUserJob = true; // assigned to one of my users...
					}
				}
				else if( ipJob.AssignedType == jtxAssignmentType.jtxATEntireGroup )
				{
					// Check the group of the user
					IJTXUserGroup ipUserGroup = m_ipApplication.CurrentDatabase.ConfigurationManager.GetUserGroup( ipJob.AssignedTo );
					if( ipUserGroup != null )
					{
						// Compare group to my groups - and determine if it's one of my groups
						IJTXUserSet ipUserSet = ipUserGroup.Users;
						int iUserCount = ipUserSet.Count;
						string strCurSystemUser = ConfigurationCache.GetCurrentSystemUser( );
						// The loop stops at the first member whose name equals the current system
						// user.
						for(int iIndex=0; !bIsMyGroupJob && iIndex < iUserCount; iIndex++ )
						{
							IJTXUser ipUser = ipUserSet[ iIndex ];
							if( ipUser.UserName == strCurSystemUser )
								bIsMyGroupJob = true;
						}
					}
				}
				// Checked if it's my job, my user's or my group's
				// CAN assign jobs to group
				if( m_bHasGroupJobAssign ) 
				{
					// Filter the user and group lists (can only show my user list/my groups list)
					if( bIsMyJob || bIsMyGroupJob || bIsMyUserJob )
					{
						// Add the group list...
						List<string>.Enumerator enumMyGroups = ConfigurationCache.GetMyGroups().GetEnumerator();
						while( enumMyGroups.MoveNext() )
							m_shownGroupList.Add( enumMyGroups.Current );

						// Add the User List (filtered)...
						IEnumerator<KeyValuePair<string,string>> enumMyUsers = ConfigurationCache.GetUsersInMyGroups().GetEnumerator();
						while( enumMyUsers.MoveNext() )
							m_shownUserList.Add( enumMyUsers.Current.Value );

						bCanAssign = true;
						return bCanAssign;
					}
					// If not my job or not my group job, then return false
					else 
						return bCanAssign; 
				}
				else if( m_bHasIndividualJobAssign )
				{
					if( ipJob.AssignedType == jtxAssignmentType.jtxATIndividual )
					{
						// If assigned to me, then filter the lists to me and my groups...
						if( bIsMyJob )
						{
							// Add the group list...
							List<string>.Enumerator enumMyGroups = ConfigurationCache.GetMyGroups().GetEnumerator();
							while( enumMyGroups.MoveNext() )
								m_shownGroupList.Add( enumMyGroups.Current );

							// Return me...
							m_shownUserList.Add( ConfigurationCache.GetCurrentJTXUser().FullName );
							bCanAssign = true;
							return bCanAssign;
						}
					}
					else if( ipJob.AssignedType == jtxAssignmentType.jtxATEntireGroup )
					{
						// If assigned to my group, then filter the lists to my user and that group...
						if( bIsMyGroupJob )
						{
							// Add the group list...
							m_shownGroupList.Add( ipJob.AssignedTo );

							// Return me...
							m_shownUserList.Add( ConfigurationCache.GetCurrentJTXUser().FullName );
							bCanAssign = true;
							return bCanAssign;
						}
					}
				}
			}

			// Lastly, if the user has neither privilege, and the other cases have gone untested
			// then the assigned user will always be included, and the job owner, as well as
			// the assigned group will always be included...
			if( !m_bHasGroupJobAssign && !m_bHasIndividualJobAssign )
			{
				// This path always returns false; the lists exist only so the tree can show the
				// current assignment. For example, a job assigned to group G and owned by u gives
				// groups [G] and users [u's full name].
				switch( ipJob.AssignedType )
				{
					case jtxAssignmentType.jtxATIndividual:
						m_shownUserList.Add( ConfigurationCache.GetFullnameFromUsername( ipJob.AssignedTo ) );
						break;
					case jtxAssignmentType.jtxATEntireGroup:
						m_shownGroupList.Add( ipJob.AssignedTo );
						break;
					case jtxAssignmentType.jtxATDefault:
					default:
						// Do Nothing..
						break;
				}
				// The owner is added only when absent, so a user who is both owner and assignee
				// appears once.
				if( !m_shownUserList.Contains( ConfigurationCache.GetFullnameFromUsername( ipJob.OwnedBy ) ) )
					m_shownUserList.Add( ConfigurationCache.GetFullnameFromUsername( ipJob.OwnedBy ) );
			}
			return bCanAssign;
		}

		private void LoadDatabase( )
		{
			// Without a current database nothing is created or read. The privilege flags are read
			// once here, so later job loads see only the version and data-workspace privileges
			// re-read by LoadJobInformation.
			if( m_ipApplication.CurrentDatabase != null )
			{
				// Populate the priority list...
				m_shownGroupList = new List<string>();
				m_shownUserList = new List<string>();
				PopulatePriorityList( m_ipApplication.CurrentDatabase );
				PopulateStatusList( m_ipApplication.CurrentDatabase );
				List<string> privs = ConfigurationCache.GetPrivileges();
				m_bHasIndividualJobAssign = privs.Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_INDIVIDUAL_JOB_ASSIGN);
				m_bHasGroupJobAssign = privs.Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_GROUP_JOB_ASSIGN);
				m_bCanAssignAnyJob = privs.Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_ASSIGN_ANY_JOB);
				m_bCanUpdateProperties = privs.Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_UPDATE_PROPS );
				m_bCanUpdateHeldJob = privs.Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS);

				// Get Configuration properties
				IJTXConfigurationManager cm = m_ipApplication.CurrentDatabase.ConfigurationManager;
				IJTXConfigurationProperties cf = cm as IJTXConfigurationProperties;

				// The pending labels keep their designer visibility unless the property exists.
				if (cf.PropertyExists(ESRI.ArcGIS.JTX.Utilities.Constants.JTX_PROPERTY_SHOW_PENDING_DAYS))
				{
					m_bShowPending = cf.GetProperty(ESRI.ArcGIS.JTX.Utilities.Constants.JTX_PROPERTY_SHOW_PENDING_DAYS).ToUpper() == "TRUE";
					label_PendingCaption.Visible = m_bShowPending;
					label_Pending.Visible = m_bShowPending;
				}

				if (cf.PropertyExists(ESRI.ArcGIS.JTX.Utilities.Constants.JTX_PROPERTY_PENDING_DAYS_USE_HOLDS))
					m_bPendingUseHolds = cf.GetProperty(ESRI.ArcGIS.JTX.Utilities.Constants.JTX_PROPERTY_PENDING_DAYS_USE_HOLDS).ToUpper() == "TRUE";

			}
		}

		/// <summary>
		/// Fills the header labels, the name, the parent job and the owner combo, and sets
		/// m_bIsJobOwner.
		/// </summary>
		private void LoadGeneralProperties( IJTXJob ipJob )
		{
			// Connect to an IJTXJob2 interface to grab CreatedDate...
			IJTXJob2 ipJob2 = ipJob as IJTXJob2;
			SortedList< string, string > users = ConfigurationCache.GetUserList();
			// Shows the mapped name when the creator's username is in the user list, and the raw
			// username otherwise.
			string strCreatedByUser = ( users.ContainsKey( ipJob.CreatedBy ) ) ? users[ ipJob.CreatedBy ] : ipJob.CreatedBy ;
			label_jobIDAndType.Text = string.Format( JTXUI.Properties.Resources.JobIDsPlaceholder, ipJob.ID.ToString(), ipJob.JobType.Name );
			string strCreatedByFormat;
			// In the case that the createddate is not stamped...
			if( ipJob2.CreatedDate == ESRI.ArcGIS.JTX.Utilities.Constants.NullDate )
				strCreatedByFormat = JTXUI.Properties.Resources.CreatedByPlaceholder;
			else
				strCreatedByFormat = JTXUI.Properties.Resources.CreatedByPlaceholder2;
			
			DateTime dtCreated = ipJob2.CreatedDate.ToLocalTime();
			label_createdByOn.Text = string.Format( strCreatedByFormat, strCreatedByUser, dtCreated.ToShortDateString(), dtCreated.ToShortTimeString() );
			textBox_jobName.Text = ipJob.Name;
			// ParentJob 0 means no parent. A parent ID that no longer loads is also shown as none,
			// so Save then writes 0.
			if( ipJob.ParentJob == 0 )
			{
				textBox_parentJob.Text = "";
				textBox_parentJob.Tag = 0;
			}
			else
			{
				IJTXJob ipParentJob = JobUtilities.LoadJob( m_ipApplication.CurrentDatabase, ipJob.ParentJob );
				if( ipParentJob != null )
				{
					textBox_parentJob.Text = ipParentJob.Name;
					textBox_parentJob.Tag = ipParentJob.ID;
				}
				else
				{
					textBox_parentJob.Text = "";
					textBox_parentJob.Tag = 0;
				}
			}
			
			// Lists every user that has a full name; the designer's Sorted flag orders them. The
			// owner is selected by exact full-name match.
			comboBox_jobOwner.Items.Clear();
			string strOwnerFullName = ConfigurationCache.GetFullnameFromUsername(ipJob.OwnedBy);
			int iOwnerIndex = -1;

			IJTXUserSet ipUserSet = m_ipApplication.CurrentDatabase.ConfigurationManager.Users;
			if(ipUserSet != null)
			{
				IJTXUser ipUser;

				// Walks the user set with Next until it returns null.
				while((ipUser = ipUserSet.Next()) != null)
				{
					if(ipUser.FullName != null)
						comboBox_jobOwner.Items.Add(ipUser.FullName);
				}
			}

			iOwnerIndex = comboBox_jobOwner.FindStringExact(strOwnerFullName);
			if(iOwnerIndex >=0)
				comboBox_jobOwner.SelectedIndex = iOwnerIndex;

			// Compared case-sensitively, unlike the assignee test in GetCanUpdate.
			m_bIsJobOwner = (ipJob.OwnedBy == ConfigurationCache.GetCurrentSystemUser());
		}

		private void LoadDateProperties(IJTXJob ipJob)
		{
			DateTime pNullDate = Constants.NullDate;
			// A date counts as set when its Date part differs from NullDate. Checked is set before
			// Value because the check-box handlers overwrite the calendar with today.
			this.checkBox_hasStartDate.Checked = ( ipJob.StartDate.Date != pNullDate );
			this.calendarCombo_startDate.Enabled = this.checkBox_hasStartDate.Checked;
			// An unset date shows the current time in a disabled calendar, and Save stores it as
			// NullDate.
			this.calendarCombo_startDate.Value = ( ipJob.StartDate.Date != pNullDate ? ipJob.StartDate.ToLocalTime() : System.DateTime.Now );
			// Recorded after Value is set. The ValueChanged that this assignment fires compares
			// against the previous job's date, so it may set the dirty flag, which RefreshJob and
			// Save clear afterwards.
			m_dtCurrentStartDate = ( DateTime )this.calendarCombo_startDate.Value;
			this.checkBox_hasDueDate.Checked = ( ipJob.DueDate.Date != pNullDate );
			this.calendarCombo_dueDate.Enabled = this.checkBox_hasDueDate.Checked;
			this.calendarCombo_dueDate.Value = ( ipJob.DueDate.Date != pNullDate ? ipJob.DueDate.ToLocalTime() : System.DateTime.Now );
			m_dtCurrentDueDate = ( DateTime )this.calendarCombo_dueDate.Value;

			// Started and ended dates are display-only and stay blank while they are NullDate.
			label_startedDate.Text = ( ipJob.StartedDate.Date == pNullDate ? "" : ipJob.StartedDate.ToLocalTime().ToShortDateString() );
			label_endedDate.Text = ( ipJob.EndDate.Date == pNullDate ? "" : ipJob.EndDate.ToLocalTime().ToShortDateString() );

			if (m_bShowPending)
			{
				// The job is read through IJTXJob4 only when pending days are shown.
				label_Pending.Text = ((IJTXJob4)ipJob).GetPendingDays(m_bPendingUseHolds).ToString() ;
			}

		}

		private void LoadUserProperties(IJTXJob ipJob)
		{
			// Uses the lists CanAssignJob has just rebuilt, so it must run after that call.
			assignmentTree.LoadItems( m_shownUserList, m_shownGroupList );
			assignmentTree.SetAssignment( ipJob.AssignedType, ipJob.AssignedTo );
		}

		private void LoadVersionProperties( IJTXJob ipJob, bool bCanUpdate )
		{
			// With multiple databases, the job's active data workspace is shown, and both version
			// buttons are further disabled when the job has none. With a single database the text
			// is a fixed Default and the workspace button is disabled.
			IJTXDatabase2 ipDb2 = (IJTXDatabase2)m_ipApplication.CurrentDatabase;
			if( ipDb2.SupportsMultipleDatabases )
			{
				IJTXJob2 ipJob2 = (IJTXJob2)m_jobCache.CachedJob;
				IJTXDataWorkspaceName ipDwsName = ipJob2.ActiveDatabase;
				if( ipDwsName == null )
					textBox_dataWorkspace.Text = JTXUI.Properties.Resources.NoDataWSSelected;
				else
					textBox_dataWorkspace.Text = ipDwsName.Name;
				button_browseVersion.Enabled = button_browseVersion.Enabled && ( ( (IJTXJob2)m_jobCache.CachedJob).ActiveDatabase != null );
				button_browseParentVersion.Enabled = button_browseParentVersion.Enabled && ( ((IJTXJob2)m_jobCache.CachedJob).ActiveDatabase != null );
			}
			else
			{
				textBox_dataWorkspace.Text = "Default";
				button_browseDataWorkspace.Enabled = false;
			}
			// The VersionNotExist text is what Save recognises as a reason to leave the version
			// name alone.
			if( ipJob.VersionExists() )
				textBox_version.Text = ipJob.VersionName;
			else
				textBox_version.Text = JTXUI.Properties.Resources.VersionNotExist;
			textBox_parentVersion.Text = ipJob.ParentVersion;
		}

		private void LoadStatusProperties( IJTXJob ipJob )
		{
			try
			{
				// IndexOfKey returns -1 for a missing key, which clears the selection. Any
				// exception clears it as well.
				if( ipJob.Priority != null && m_prioritiesSortedByPriority != null )
				{
					comboBox_priority.SelectedIndex = m_prioritiesSortedByPriority.IndexOfKey( ipJob.Priority.Value );
				}
				else
					comboBox_priority.SelectedIndex = -1;
			}
			catch(Exception )
			{
				comboBox_priority.SelectedIndex = -1;
			}

			try
			{
				if( ipJob.Status != null && m_statusList != null )
				{
					comboBox_status.SelectedIndex = m_statusList.IndexOfKey( ipJob.Status.ID );
				}
				else
					comboBox_status.SelectedIndex = -1;
			}
			catch(Exception )
			{
				comboBox_status.SelectedIndex = -1;
			}

			// The label mirrors the combo so the status still shows when the combo is hidden in
			// automatic status mode.
			if ( comboBox_status.SelectedItem != null )
				label_jobStatus.Text = comboBox_status.SelectedItem.ToString();
			else
				label_jobStatus.Text = "";

			IJTXWorkflowConfiguration pWfc = ipJob as IJTXWorkflowConfiguration;
			IJTXWorkflowExecution pWfe = ipJob as IJTXWorkflowExecution;
			IJTXDatabase jtxdatabase = m_ipApplication.CurrentDatabase;
			IJTXConfigurationManager configmanager = jtxdatabase.ConfigurationManager;
			IJTXConfigurationProperties ijtxConfigProp = (IJTXConfigurationProperties)configmanager;
			bool showStepPercentDone = false;
			string propValue;
			// retrieve value if exist
			if (ijtxConfigProp.PropertyExists(Constants.JTX_PROPERTY_SHOW_STEP_PERCENT))
			{
				propValue = ijtxConfigProp.GetProperty(Constants.JTX_PROPERTY_SHOW_STEP_PERCENT);
				if (propValue == "TRUE")
					showStepPercentDone = true;
			}
			// Joins every current step's name with commas. For example, steps A at 50 and B at 0
			// with percentages on give "A (50% complete),B (0% complete)".
			int[] currentSteps = pWfe.GetCurrentSteps();
			label_currentStepValue.Text = "";
			foreach( int stepID in currentSteps )
			{
				IJTXStep pStep = pWfc.GetStep( stepID );
				IJTXStepType pType = pStep as IJTXStepType;
				IJTXStep2 pStep2 = (IJTXStep2)pStep;
				if( label_currentStepValue.Text.Length > 0 )
					label_currentStepValue.Text += ",";
				string reportString = pType.Name ;
				if (showStepPercentDone)
				{
					reportString +=  " (";
					reportString += pStep2.StepPercComplete;
					reportString += "% complete)";
				}
				label_currentStepValue.Text += reportString;
			}

			// Get Boundary and percent completion...
			IPolygon ipBoundaryPolygon = ipJob.AOIExtent;
			// A missing or empty AOI polygon is shown as not defined, in red.
			if( ipBoundaryPolygon != null && !ipBoundaryPolygon.IsEmpty )
			{
				label_aoiDefined.Text = JTXUI.Properties.Resources.AOIDefined;
				label_aoiDefined.Appearance.ForeColor = System.Drawing.Color.Green;
			}
			else
			{
				label_aoiDefined.Text = JTXUI.Properties.Resources.AOINotDefined;
				label_aoiDefined.Appearance.ForeColor = System.Drawing.Color.Red;
			}
			// Math.Round with 0 digits uses banker's rounding, so 66.5 shows as 66 and 67.5 as 68.
			label_percComplete.Text = String.Format( JTXUI.Properties.Resources.PercComplete, Math.Round( ((IJTXJob2)m_jobCache.CachedJob).PercentageComplete,0 ).ToString() );
		}

		private void LoadDescriptionProperties( IJTXJob ipJob )
		{
			richTextBox_description.Text = ipJob.Description;
		}

		/// <summary>
		/// Combo items are priority names in the sorted list's order, which keeps the combo index
		/// equal to the list index.
		/// </summary>
		private void PopulatePriorityList( IJTXDatabase ipDb )
		{
			if( ipDb != null )
			{
				m_prioritiesSortedByPriority = ConfigurationCache.GetPrioritiesSortedByPriority();
				comboBox_priority.Items.Clear();
				IEnumerator<IJTXPriority> enumPriorities = m_prioritiesSortedByPriority.Values.GetEnumerator();
				while( enumPriorities.MoveNext() )
				{
					comboBox_priority.Items.Add( enumPriorities.Current.Name );
				}
			}
		}

		private void PopulateStatusList( IJTXDatabase ipDb )
		{
			if( ipDb != null )
			{
				comboBox_status.Items.Clear();
				// A null status list leaves the combo empty, and LoadStatusProperties then clears
				// the selection.
				m_statusList = ConfigurationCache.GetDatabaseStatuses();
				if( m_statusList != null)
				{
					IEnumerator<IJTXStatus> enumStatuses = m_statusList.Values.GetEnumerator();
					while( enumStatuses.MoveNext() )
					{
						comboBox_status.Items.Add( new StatusEntry( enumStatuses.Current ) );
					}
				}
			}
		}

		#region User Interface Events

		/// <summary>
		/// Opens the version manager on the job's active data workspace and passes in the
		/// create-version privilege. A returned version fills both version boxes and disables the
		/// parent-version button, matching RefreshEnabledState's rule. Nothing reaches the job
		/// until Save.
		/// </summary>
		private void button_browseVersion_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Prompt for a valid version...
				IWorkspace ipWorkspace = (m_ipApplication.CurrentDatabase as IJTXDatabase2).GetDataWorkspace( ( m_jobCache.CachedJob as IJTXJob2 ).ActiveDatabase.DatabaseID, "" );
				bool bCanCreateVersion = ConfigurationCache.GetPrivileges().Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_CREATE_VERSION );
				promptManageVersions prompt = new promptManageVersions( m_ipApplication.CurrentDatabase, ipWorkspace, bCanCreateVersion );
				prompt.Job = m_jobCache.CachedJob;
				prompt.ShowDialog();
				if ( !String.IsNullOrEmpty( prompt.Version ) )
				{
					textBox_version.Text = prompt.Version;
					textBox_parentVersion.Text = prompt.ParentVersion;
					button_browseParentVersion.Enabled = false;
					m_bIsDirty = true;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show( this, ex.Message, JTXUI.Properties.Resources.VersionError, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}


		/// <summary>
		/// Lists the versions of the job's active data workspace. The choice goes only into the
		/// text box until Save.
		/// </summary>
		private void button_browseParentVersion_Click(object sender, System.EventArgs e)
		{
			// Prompt for a valid version...
			IWorkspace wks = ((IJTXDatabase2)m_ipApplication.CurrentDatabase).GetDataWorkspace( ( (IJTXJob2)m_jobCache.CachedJob ).ActiveDatabase.DatabaseID, "" );
			IVersionedWorkspace ipVersionedWks = wks as IVersionedWorkspace;
			IEnumVersionInfo ipEnumVersions = ipVersionedWks.Versions;
			promptSelectVersion ipPrompt = new promptSelectVersion( ipEnumVersions );
			if( ipPrompt.ShowDialog() == DialogResult.OK )
			{
				textBox_parentVersion.Text = ipPrompt.Version;
				m_bIsDirty = true;
			}
		}

		/// <summary>
		/// The prompt returns the ID as text, and a parse failure clears the parent to Tag 0. An ID
		/// that parses but does not load is kept in Tag and shown as its raw text. Either way OK
		/// marks the panel dirty.
		/// </summary>
		private void button_selectParentJob_Click(object sender, System.EventArgs e)
		{
			promptSelectParentJob prompt = new promptSelectParentJob( m_ipApplication.CurrentDatabase, m_jobCache.CachedJob );
			if( prompt.ShowDialog() == DialogResult.OK )
			{
				// Look for the job...
				// First we have to convert to integer...
				try
				{
					int iParentJobID = int.Parse( prompt.ParentJobID );
					IJTXJob ipParentJob = JobUtilities.LoadJob( m_ipApplication.CurrentDatabase, iParentJobID );
					textBox_parentJob.Tag = iParentJobID;
					if ( ipParentJob != null )
						textBox_parentJob.Text = ipParentJob.Name;
					else
						textBox_parentJob.Text = prompt.ParentJobID;
				}
				catch(Exception )
				{
					textBox_parentJob.Text = "";
					textBox_parentJob.Tag = 0;
				}
				m_bIsDirty = true;
			}
		}

		#endregion

		private void checkBox_hasStartDate_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking resets the start date to today. Unchecking only disables the calendar, and
			// Save then stores NullDate.
			this.calendarCombo_startDate.Enabled = this.checkBox_hasStartDate.Checked;
			if (this.checkBox_hasStartDate.Checked)
				this.calendarCombo_startDate.Value = DateTime.Today;

			m_bIsDirty = true;
		}

		private void checkBox_hasDueDate_CheckedChanged(object sender, System.EventArgs e)
		{
			this.calendarCombo_dueDate.Enabled = this.checkBox_hasDueDate.Checked;
			// A newly checked due date takes the start date when one is set and today otherwise,
			// so it is not earlier than the start at that moment.
			if (this.checkBox_hasDueDate.Checked)
			{
				if (this.checkBox_hasStartDate.Checked)
					this.calendarCombo_dueDate.Value = this.calendarCombo_startDate.Value;
				else
			        this.calendarCombo_dueDate.Value = DateTime.Today;
			}
			m_bIsDirty = true;
		}

		private void calendarCombo_startDate_ValueChanged(object sender, System.EventArgs e)
		{
			// Ignores time-only changes, such as 09:00 to 15:00 on the same day. A later start
			// pushes the due date to match. That fires the due handler, which sees due equal to
			// start and leaves start alone.
			if (m_dtCurrentStartDate.Date == ((DateTime)this.calendarCombo_startDate.Value).Date)
				return;

			if ((DateTime)this.calendarCombo_startDate.Value > (DateTime)this.calendarCombo_dueDate.Value && this.checkBox_hasStartDate.Checked)
				this.calendarCombo_dueDate.Value = this.calendarCombo_startDate.Value;
			m_bIsDirty = true;
			m_dtCurrentStartDate = (DateTime)this.calendarCombo_startDate.Value;
			this.Focus();
		}

		private void calendarCombo_dueDate_ValueChanged(object sender, System.EventArgs e)
		{
			// Mirror of the start handler: an earlier due date pulls a checked start date back to
			// the same day.
			if (m_dtCurrentDueDate.Date == ((DateTime)this.calendarCombo_dueDate.Value).Date)
				return;

			if ((DateTime)this.calendarCombo_dueDate.Value < (DateTime)this.calendarCombo_startDate.Value && this.checkBox_hasDueDate.Checked)
				this.calendarCombo_startDate.Value = this.calendarCombo_dueDate.Value;
			m_bIsDirty = true;
			m_dtCurrentDueDate = (DateTime)this.calendarCombo_dueDate.Value;
			this.Focus();
		}


		/// <summary>
		/// Unlike the other edits, this changes the cached job's active database straight away,
		/// before Save. It then reloads the version fields from the job for the new workspace.
		/// Choosing nothing clears the workspace with an empty ID.
		/// </summary>
		private void button_browseDataWorkspace_Click(object sender, System.EventArgs e)
		{
			IJTXDataWorkspaceSelector ipSelector = ConfigurationCache.GetDataWorkspaceSelector();
			IJTXDataWorkspaceName ipDataWorkspaceName;
			if( ipSelector.DoModal( m_ipApplication.CurrentDatabase, ( m_jobCache.CachedJob as IJTXJob2 ).ActiveDatabase, out ipDataWorkspaceName) )
			{
				// Need to now refresh the data workspace dependent fields...
				if( ipDataWorkspaceName != null )
				{
					( m_jobCache.CachedJob as IJTXJob2 ).SetActiveDatabase( ipDataWorkspaceName.DatabaseID );
					textBox_dataWorkspace.Text = ipDataWorkspaceName.Name;
					if( ( m_jobCache.CachedJob as IJTXJob2 ).VersionExists() )
						textBox_version.Text = ( m_jobCache.CachedJob as IJTXJob2 ).VersionName;
					else
						textBox_version.Text = JTXUI.Properties.Resources.VersionNotExist;
					textBox_parentVersion.Text = ( m_jobCache.CachedJob as IJTXJob2 ).ParentVersion;
					m_bIsDirty = true;
				}
				else
				{
					( m_jobCache.CachedJob as IJTXJob2 ).SetActiveDatabase( "" );
					textBox_dataWorkspace.Text = JTXUI.Properties.Resources.NoDataWSSelected;
					textBox_parentVersion.Text = "";
					textBox_version.Text = JTXUI.Properties.Resources.VersionNotExist;
					m_bIsDirty = true;
				}

				// Recalculate the CanUpdate state, and the privilege information for the version controls...
				IJTXJob ipJob = m_jobCache.CachedJob;
				// Uses GetCanUpdate's owner, default-assignment, assignee, open-stage and
				// update-privilege conditions. Both version buttons then also need an active
				// workspace.
				bool canUpdate = ( m_bIsJobOwner || ( ipJob.AssignedType == jtxAssignmentType.jtxATDefault ) ||
						( ConfigurationCache.GetCurrentSystemUser().ToUpper() == ipJob.AssignedTo.ToUpper() ) );
				canUpdate = canUpdate && ipJob.Stage != jtxJobStage.jtxJobStageClosed;
				canUpdate = canUpdate && m_bCanUpdateProperties;
				button_browseVersion.Enabled = canUpdate && m_bHasManageVersion && ( ipJob as IJTXJob2 ).ActiveDatabase != null;
				button_browseParentVersion.Enabled = canUpdate && m_bHasManageVersion && !ipJob.VersionExists() && ( ipJob as IJTXJob2 ).ActiveDatabase != null;
			}
		}

		private void textBox_jobName_TextChanged(object sender, System.EventArgs e)
		{
			m_bIsDirty = true;
		}

		private void comboBox_priority_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_bIsDirty = true;
		}

		private void comboBox_assignment_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_bIsDirty = true;
		}

		private void comboBox_status_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// In automatic status mode the combo is hidden and its changes do not mark the panel
			// dirty.
			if ( ConfigurationCache.AutoStatusAssign == false )
				m_bIsDirty = true;
		}

		private void richTextBox_description_TextChanged(object sender, System.EventArgs e)
		{
			m_bIsDirty = true;
		}

		private void comboBox_jobOwner_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_bIsDirty = true;
		}

		private void subpanelProperties_VisibleChanged(object sender, System.EventArgs e)
		{
			// When made visible, we could be in a condition where the job was made dirty
			// while other panels where loading, so we then have to reload the job to
			// get the caches updated (before we make the panel visible)
			if( this.Visible && !m_bIsDirty )
			{
				// if I'm not in a disposing state and my cached object is valid
				if( !this.Disposing && m_jobCache != null && m_jobCache.IsJobCached )
					RefreshJob();
			}
		}

		private void comboBox_jobOwner_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			this.comboBox_jobOwner.Parent.Focus();
		}


		private void assignmentTree_AssignmentChanged()
		{
			this.m_bIsDirty = true;
		}

		/// <summary>
		/// Unlike the other edits, this writes at once. It assigns the job to the current system
		/// user, logs and notifies the assignment, stores, logs and notifies the property update,
		/// and raises OnJobUpdated. The control edits are not copied into the job here, and
		/// m_bIsDirty is not cleared.
		/// </summary>
		private void cmdAssignToSelf_Click(object sender, EventArgs e)
		{
			// Skipped when the tree already shows an individual assignment to the current system
			// user, compared as an exact string match.
			if(assignmentTree.AssignmentType != jtxAssignmentType.jtxATIndividual || assignmentTree.AssignedTo != ConfigurationCache.GetCurrentSystemUser())
			{
				assignmentTree.SetAssignment(jtxAssignmentType.jtxATIndividual, ConfigurationCache.GetCurrentSystemUser());
				IJTXJob ipJob = m_jobCache.CachedJob;
				ipJob.AssignedType = jtxAssignmentType.jtxATIndividual;
				ipJob.AssignedTo = ConfigurationCache.GetCurrentSystemUser();
				IJTXActivityType ipType = ConfigurationCache.GetActivityType(ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_ASSIGN_JOB);
				if(ipType != null)
				{
					IPropertySet ipProps = new PropertySetClass();
					ipProps.SetProperty(ESRI.ArcGIS.JTX.Utilities.Constants.OVERRIDE_ASSIGNED_MODE,ESRI.ArcGIS.JTX.Utilities.Constants.OVERRIDE_ASSIGNED_MODE_MANU);
					ipJob.LogJobAction(ipType, ipProps, "");
				}
				JobUtilities.SendNotification(ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_JOB_ASSIGNED, m_ipApplication.CurrentDatabase, ipJob, null);
				ipJob.Store();

				ipType = ConfigurationCache.GetActivityType(ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_UPDATE_PROPS);
				if(ipType != null)
					ipJob.LogJobAction(ipType, null, "");

				JobUtilities.SendNotification(ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_PROPS_UPDATED, m_ipApplication.CurrentDatabase, ipJob, null);
				// Also send notification that the job has been updated...
				if(m_ipOnJobUpdatedHandlers != null)
					m_ipOnJobUpdatedHandlers(this, new JobUpdatedEventArgs());

				// Recomputes assignability and enabled state for the new assignment. The job now
				// satisfies GetCanUpdate's assignee test, which can enable editors that were
				// disabled before.
				bool bCanAssign = CanAssignJob( ipJob );
				bool bHoldNoOverride = ( ( (IJTXJobHolds)ipJob ).Holds.Count > 0 && !m_bCanUpdateHeldJob);
				assignmentTree.Enabled = bCanAssign && !bHoldNoOverride;
				cmdAssignToSelf.Enabled = bCanAssign && !bHoldNoOverride;
				RefreshEnabledState(ipJob, bHoldNoOverride);
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes designer components such as the tooltip. The base call disposes the child
			// controls.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout: it creates the controls, applies localized resources and wires each
		/// change event to the handlers above. Both date check boxes start checked, so a load that
		/// unchecks them fires their handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelProperties));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton1 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
			Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton2 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
			Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			this.comboBox_jobOwner = new System.Windows.Forms.ComboBox();
			this.comboBox_priority = new System.Windows.Forms.ComboBox();
			this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel12 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel14 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
			this.button_selectParentJob = new System.Windows.Forms.Button();
			this.textBox_parentJob = new System.Windows.Forms.TextBox();
			this.textBox_jobName = new System.Windows.Forms.TextBox();
			this.label_endedDate = new Infragistics.Win.Misc.UltraLabel();
			this.label_startedDate = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
			this.checkBox_hasDueDate = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.checkBox_hasStartDate = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.button_browseParentVersion = new System.Windows.Forms.Button();
			this.button_browseDataWorkspace = new System.Windows.Forms.Button();
			this.button_browseVersion = new System.Windows.Forms.Button();
			this.textBox_parentVersion = new System.Windows.Forms.TextBox();
			this.ultraLabel11 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel15 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel10 = new Infragistics.Win.Misc.UltraLabel();
			this.textBox_dataWorkspace = new System.Windows.Forms.TextBox();
			this.textBox_version = new System.Windows.Forms.TextBox();
			this.label_percComplete = new Infragistics.Win.Misc.UltraLabel();
			this.comboBox_status = new System.Windows.Forms.ComboBox();
			this.label_aoiDefined = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel16 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel13 = new Infragistics.Win.Misc.UltraLabel();
			this.richTextBox_description = new System.Windows.Forms.RichTextBox();
			this.label_createdByOn = new Infragistics.Win.Misc.UltraLabel();
			this.label_jobIDAndType = new Infragistics.Win.Misc.UltraLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tabControl_jobProperties = new System.Windows.Forms.TabControl();
			this.tabPage_info = new System.Windows.Forms.TabPage();
			this.cmdAssignToSelf = new System.Windows.Forms.Button();
			this.assignmentTree = new ESRI.ArcGIS.JTXUI.Forms.JobAssignmentTreeDropDown();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.tabPage_dates = new System.Windows.Forms.TabPage();
			this.calendarCombo_dueDate = new Infragistics.Win.UltraWinSchedule.UltraCalendarCombo();
			this.calendarCombo_startDate = new Infragistics.Win.UltraWinSchedule.UltraCalendarCombo();
			this.label_Pending = new Infragistics.Win.Misc.UltraLabel();
			this.label_PendingCaption = new Infragistics.Win.Misc.UltraLabel();
			this.tabPage_dataWorkspace = new System.Windows.Forms.TabPage();
			this.tabPage_description = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label_currentStepValue = new System.Windows.Forms.Label();
			this.label_jobStatus = new Infragistics.Win.Misc.UltraLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.checkBox_hasDueDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkBox_hasStartDate)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.tabControl_jobProperties.SuspendLayout();
			this.tabPage_info.SuspendLayout();
			this.tabPage_dates.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.calendarCombo_dueDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.calendarCombo_startDate)).BeginInit();
			this.tabPage_dataWorkspace.SuspendLayout();
			this.tabPage_description.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBox_jobOwner
			// 
			this.comboBox_jobOwner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBox_jobOwner, "comboBox_jobOwner");
			this.comboBox_jobOwner.FormattingEnabled = true;
			this.comboBox_jobOwner.Name = "comboBox_jobOwner";
			this.comboBox_jobOwner.Sorted = true;
			this.comboBox_jobOwner.SelectionChangeCommitted += new System.EventHandler(this.comboBox_jobOwner_SelectionChangeCommitted);
			this.comboBox_jobOwner.SelectedIndexChanged += new System.EventHandler(this.comboBox_jobOwner_SelectedIndexChanged);
			// 
			// comboBox_priority
			// 
			this.comboBox_priority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBox_priority, "comboBox_priority");
			this.comboBox_priority.FormattingEnabled = true;
			this.comboBox_priority.Name = "comboBox_priority";
			this.comboBox_priority.SelectedIndexChanged += new System.EventHandler(this.comboBox_priority_SelectedIndexChanged);
			// 
			// ultraLabel4
			// 
			resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
			appearance1.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance1, "appearance1");
			this.ultraLabel4.Appearance = appearance1;
			this.ultraLabel4.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel4, "ultraLabel4");
			this.ultraLabel4.Name = "ultraLabel4";
			// 
			// ultraLabel12
			// 
			resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
			appearance2.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance2, "appearance2");
			this.ultraLabel12.Appearance = appearance2;
			this.ultraLabel12.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel12, "ultraLabel12");
			this.ultraLabel12.Name = "ultraLabel12";
			// 
			// ultraLabel14
			// 
			resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
			appearance3.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance3, "appearance3");
			this.ultraLabel14.Appearance = appearance3;
			this.ultraLabel14.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel14, "ultraLabel14");
			this.ultraLabel14.Name = "ultraLabel14";
			// 
			// ultraLabel3
			// 
			resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
			appearance4.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance4, "appearance4");
			this.ultraLabel3.Appearance = appearance4;
			this.ultraLabel3.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
			this.ultraLabel3.Name = "ultraLabel3";
			// 
			// button_selectParentJob
			// 
			resources.ApplyResources(this.button_selectParentJob, "button_selectParentJob");
			this.button_selectParentJob.Name = "button_selectParentJob";
			this.button_selectParentJob.UseMnemonic = false;
			this.button_selectParentJob.UseVisualStyleBackColor = true;
			this.button_selectParentJob.Click += new System.EventHandler(this.button_selectParentJob_Click);
			// 
			// textBox_parentJob
			// 
			this.textBox_parentJob.BackColor = System.Drawing.Color.WhiteSmoke;
			resources.ApplyResources(this.textBox_parentJob, "textBox_parentJob");
			this.textBox_parentJob.Name = "textBox_parentJob";
			this.textBox_parentJob.ReadOnly = true;
			this.textBox_parentJob.TabStop = false;
			// 
			// textBox_jobName
			// 
			resources.ApplyResources(this.textBox_jobName, "textBox_jobName");
			this.textBox_jobName.Name = "textBox_jobName";
			this.textBox_jobName.TextChanged += new System.EventHandler(this.textBox_jobName_TextChanged);
			// 
			// label_endedDate
			// 
			resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
			appearance5.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance5, "appearance5");
			this.label_endedDate.Appearance = appearance5;
			this.label_endedDate.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_endedDate, "label_endedDate");
			this.label_endedDate.Name = "label_endedDate";
			// 
			// label_startedDate
			// 
			resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
			appearance6.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance6, "appearance6");
			this.label_startedDate.Appearance = appearance6;
			this.label_startedDate.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_startedDate, "label_startedDate");
			this.label_startedDate.Name = "label_startedDate";
			// 
			// ultraLabel8
			// 
			resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
			appearance7.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance7, "appearance7");
			this.ultraLabel8.Appearance = appearance7;
			this.ultraLabel8.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel8, "ultraLabel8");
			this.ultraLabel8.Name = "ultraLabel8";
			// 
			// ultraLabel7
			// 
			resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
			appearance8.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance8, "appearance8");
			this.ultraLabel7.Appearance = appearance8;
			this.ultraLabel7.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel7, "ultraLabel7");
			this.ultraLabel7.Name = "ultraLabel7";
			// 
			// ultraLabel6
			// 
			resources.ApplyResources(appearance9.FontData, "appearance9.FontData");
			appearance9.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance9, "appearance9");
			this.ultraLabel6.Appearance = appearance9;
			this.ultraLabel6.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel6, "ultraLabel6");
			this.ultraLabel6.Name = "ultraLabel6";
			// 
			// ultraLabel5
			// 
			resources.ApplyResources(appearance10.FontData, "appearance10.FontData");
			appearance10.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance10, "appearance10");
			this.ultraLabel5.Appearance = appearance10;
			this.ultraLabel5.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel5, "ultraLabel5");
			this.ultraLabel5.Name = "ultraLabel5";
			// 
			// checkBox_hasDueDate
			// 
			this.checkBox_hasDueDate.BackColor = System.Drawing.Color.Transparent;
			this.checkBox_hasDueDate.BackColorInternal = System.Drawing.Color.Transparent;
			this.checkBox_hasDueDate.Checked = true;
			this.checkBox_hasDueDate.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBox_hasDueDate, "checkBox_hasDueDate");
			this.checkBox_hasDueDate.Name = "checkBox_hasDueDate";
			this.checkBox_hasDueDate.CheckedChanged += new System.EventHandler(this.checkBox_hasDueDate_CheckedChanged);
			// 
			// checkBox_hasStartDate
			// 
			this.checkBox_hasStartDate.BackColor = System.Drawing.Color.Transparent;
			this.checkBox_hasStartDate.BackColorInternal = System.Drawing.Color.Transparent;
			this.checkBox_hasStartDate.Checked = true;
			this.checkBox_hasStartDate.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBox_hasStartDate, "checkBox_hasStartDate");
			this.checkBox_hasStartDate.Name = "checkBox_hasStartDate";
			this.checkBox_hasStartDate.CheckedChanged += new System.EventHandler(this.checkBox_hasStartDate_CheckedChanged);
			// 
			// button_browseParentVersion
			// 
			resources.ApplyResources(this.button_browseParentVersion, "button_browseParentVersion");
			this.button_browseParentVersion.Name = "button_browseParentVersion";
			this.button_browseParentVersion.UseMnemonic = false;
			this.button_browseParentVersion.UseVisualStyleBackColor = true;
			this.button_browseParentVersion.Click += new System.EventHandler(this.button_browseParentVersion_Click);
			// 
			// button_browseDataWorkspace
			// 
			resources.ApplyResources(this.button_browseDataWorkspace, "button_browseDataWorkspace");
			this.button_browseDataWorkspace.Name = "button_browseDataWorkspace";
			this.button_browseDataWorkspace.UseMnemonic = false;
			this.button_browseDataWorkspace.UseVisualStyleBackColor = true;
			this.button_browseDataWorkspace.Click += new System.EventHandler(this.button_browseDataWorkspace_Click);
			// 
			// button_browseVersion
			// 
			resources.ApplyResources(this.button_browseVersion, "button_browseVersion");
			this.button_browseVersion.Name = "button_browseVersion";
			this.button_browseVersion.UseMnemonic = false;
			this.button_browseVersion.UseVisualStyleBackColor = true;
			this.button_browseVersion.Click += new System.EventHandler(this.button_browseVersion_Click);
			// 
			// textBox_parentVersion
			// 
			this.textBox_parentVersion.BackColor = System.Drawing.Color.WhiteSmoke;
			resources.ApplyResources(this.textBox_parentVersion, "textBox_parentVersion");
			this.textBox_parentVersion.Name = "textBox_parentVersion";
			this.textBox_parentVersion.ReadOnly = true;
			this.textBox_parentVersion.TabStop = false;
			// 
			// ultraLabel11
			// 
			resources.ApplyResources(appearance11.FontData, "appearance11.FontData");
			appearance11.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance11, "appearance11");
			this.ultraLabel11.Appearance = appearance11;
			this.ultraLabel11.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel11, "ultraLabel11");
			this.ultraLabel11.Name = "ultraLabel11";
			// 
			// ultraLabel15
			// 
			resources.ApplyResources(appearance12.FontData, "appearance12.FontData");
			appearance12.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance12, "appearance12");
			this.ultraLabel15.Appearance = appearance12;
			this.ultraLabel15.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel15, "ultraLabel15");
			this.ultraLabel15.Name = "ultraLabel15";
			// 
			// ultraLabel10
			// 
			resources.ApplyResources(appearance13.FontData, "appearance13.FontData");
			appearance13.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance13, "appearance13");
			this.ultraLabel10.Appearance = appearance13;
			this.ultraLabel10.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel10, "ultraLabel10");
			this.ultraLabel10.Name = "ultraLabel10";
			// 
			// textBox_dataWorkspace
			// 
			this.textBox_dataWorkspace.BackColor = System.Drawing.Color.WhiteSmoke;
			resources.ApplyResources(this.textBox_dataWorkspace, "textBox_dataWorkspace");
			this.textBox_dataWorkspace.Name = "textBox_dataWorkspace";
			this.textBox_dataWorkspace.ReadOnly = true;
			this.textBox_dataWorkspace.TabStop = false;
			// 
			// textBox_version
			// 
			this.textBox_version.BackColor = System.Drawing.Color.WhiteSmoke;
			resources.ApplyResources(this.textBox_version, "textBox_version");
			this.textBox_version.Name = "textBox_version";
			this.textBox_version.ReadOnly = true;
			this.textBox_version.TabStop = false;
			// 
			// label_percComplete
			// 
			resources.ApplyResources(appearance14.FontData, "appearance14.FontData");
			appearance14.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance14, "appearance14");
			this.label_percComplete.Appearance = appearance14;
			this.label_percComplete.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_percComplete, "label_percComplete");
			this.label_percComplete.Name = "label_percComplete";
			// 
			// comboBox_status
			// 
			this.comboBox_status.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBox_status, "comboBox_status");
			this.comboBox_status.FormattingEnabled = true;
			this.comboBox_status.Name = "comboBox_status";
			this.comboBox_status.SelectedIndexChanged += new System.EventHandler(this.comboBox_status_SelectedIndexChanged);
			// 
			// label_aoiDefined
			// 
			resources.ApplyResources(appearance15.FontData, "appearance15.FontData");
			appearance15.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance15, "appearance15");
			this.label_aoiDefined.Appearance = appearance15;
			this.label_aoiDefined.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_aoiDefined, "label_aoiDefined");
			this.label_aoiDefined.Name = "label_aoiDefined";
			// 
			// ultraLabel16
			// 
			resources.ApplyResources(appearance16.FontData, "appearance16.FontData");
			appearance16.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance16, "appearance16");
			this.ultraLabel16.Appearance = appearance16;
			this.ultraLabel16.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel16, "ultraLabel16");
			this.ultraLabel16.Name = "ultraLabel16";
			// 
			// ultraLabel13
			// 
			resources.ApplyResources(appearance17.FontData, "appearance17.FontData");
			appearance17.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance17, "appearance17");
			this.ultraLabel13.Appearance = appearance17;
			this.ultraLabel13.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel13, "ultraLabel13");
			this.ultraLabel13.Name = "ultraLabel13";
			// 
			// richTextBox_description
			// 
			resources.ApplyResources(this.richTextBox_description, "richTextBox_description");
			this.richTextBox_description.Name = "richTextBox_description";
			this.richTextBox_description.TextChanged += new System.EventHandler(this.richTextBox_description_TextChanged);
			// 
			// label_createdByOn
			// 
			resources.ApplyResources(this.label_createdByOn, "label_createdByOn");
			resources.ApplyResources(appearance18.FontData, "appearance18.FontData");
			appearance18.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance18, "appearance18");
			this.label_createdByOn.Appearance = appearance18;
			this.label_createdByOn.BackColorInternal = System.Drawing.Color.Transparent;
			this.label_createdByOn.Name = "label_createdByOn";
			// 
			// label_jobIDAndType
			// 
			resources.ApplyResources(this.label_jobIDAndType, "label_jobIDAndType");
			resources.ApplyResources(appearance19.FontData, "appearance19.FontData");
			appearance19.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance19, "appearance19");
			this.label_jobIDAndType.Appearance = appearance19;
			this.label_jobIDAndType.BackColorInternal = System.Drawing.Color.Transparent;
			this.label_jobIDAndType.Name = "label_jobIDAndType";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label_createdByOn);
			this.groupBox1.Controls.Add(this.label_jobIDAndType);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// tabControl_jobProperties
			// 
			this.tabControl_jobProperties.Controls.Add(this.tabPage_info);
			this.tabControl_jobProperties.Controls.Add(this.tabPage_dates);
			this.tabControl_jobProperties.Controls.Add(this.tabPage_dataWorkspace);
			this.tabControl_jobProperties.Controls.Add(this.tabPage_description);
			resources.ApplyResources(this.tabControl_jobProperties, "tabControl_jobProperties");
			this.tabControl_jobProperties.MinimumSize = new System.Drawing.Size(526, 183);
			this.tabControl_jobProperties.Name = "tabControl_jobProperties";
			this.tabControl_jobProperties.SelectedIndex = 0;
			// 
			// tabPage_info
			// 
			this.tabPage_info.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage_info.Controls.Add(this.cmdAssignToSelf);
			this.tabPage_info.Controls.Add(this.assignmentTree);
			this.tabPage_info.Controls.Add(this.ultraLabel1);
			this.tabPage_info.Controls.Add(this.button_selectParentJob);
			this.tabPage_info.Controls.Add(this.comboBox_jobOwner);
			this.tabPage_info.Controls.Add(this.ultraLabel12);
			this.tabPage_info.Controls.Add(this.textBox_parentJob);
			this.tabPage_info.Controls.Add(this.ultraLabel3);
			this.tabPage_info.Controls.Add(this.ultraLabel14);
			this.tabPage_info.Controls.Add(this.comboBox_priority);
			this.tabPage_info.Controls.Add(this.textBox_jobName);
			this.tabPage_info.Controls.Add(this.ultraLabel4);
			resources.ApplyResources(this.tabPage_info, "tabPage_info");
			this.tabPage_info.Name = "tabPage_info";
			// 
			// cmdAssignToSelf
			// 
			this.cmdAssignToSelf.Image = global::ESRI.ArcGIS.JTXUI.Properties.Resources.SelfAssignedJob16;
			resources.ApplyResources(this.cmdAssignToSelf, "cmdAssignToSelf");
			this.cmdAssignToSelf.Name = "cmdAssignToSelf";
			this.toolTip.SetToolTip(this.cmdAssignToSelf, resources.GetString("cmdAssignToSelf.ToolTip"));
			this.cmdAssignToSelf.UseVisualStyleBackColor = true;
			this.cmdAssignToSelf.Click += new System.EventHandler(this.cmdAssignToSelf_Click);
			// 
			// assignmentTree
			// 
			resources.ApplyResources(this.assignmentTree, "assignmentTree");
			this.assignmentTree.Name = "assignmentTree";
			this.assignmentTree.AssignmentChanged += new ESRI.ArcGIS.JTXUI.Forms.JobAssignmentTreeDropDown.AssignmentChangedEventHandler(this.assignmentTree_AssignmentChanged);
			// 
			// ultraLabel1
			// 
			resources.ApplyResources(appearance20.FontData, "appearance20.FontData");
			appearance20.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance20, "appearance20");
			this.ultraLabel1.Appearance = appearance20;
			this.ultraLabel1.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
			this.ultraLabel1.Name = "ultraLabel1";
			// 
			// tabPage_dates
			// 
			this.tabPage_dates.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage_dates.Controls.Add(this.calendarCombo_dueDate);
			this.tabPage_dates.Controls.Add(this.calendarCombo_startDate);
			this.tabPage_dates.Controls.Add(this.label_Pending);
			this.tabPage_dates.Controls.Add(this.label_PendingCaption);
			this.tabPage_dates.Controls.Add(this.label_endedDate);
			this.tabPage_dates.Controls.Add(this.label_startedDate);
			this.tabPage_dates.Controls.Add(this.checkBox_hasStartDate);
			this.tabPage_dates.Controls.Add(this.checkBox_hasDueDate);
			this.tabPage_dates.Controls.Add(this.ultraLabel5);
			this.tabPage_dates.Controls.Add(this.ultraLabel8);
			this.tabPage_dates.Controls.Add(this.ultraLabel6);
			this.tabPage_dates.Controls.Add(this.ultraLabel7);
			resources.ApplyResources(this.tabPage_dates, "tabPage_dates");
			this.tabPage_dates.Name = "tabPage_dates";
			// 
			// calendarCombo_dueDate
			// 
			this.calendarCombo_dueDate.DateButtons.Add(dateButton1);
			resources.ApplyResources(this.calendarCombo_dueDate, "calendarCombo_dueDate");
			this.calendarCombo_dueDate.Name = "calendarCombo_dueDate";
			this.calendarCombo_dueDate.NonAutoSizeHeight = 21;
			this.calendarCombo_dueDate.SpinButtonsVisible = true;
			this.calendarCombo_dueDate.ValueChanged += new System.EventHandler(this.calendarCombo_dueDate_ValueChanged);
			// 
			// calendarCombo_startDate
			// 
			this.calendarCombo_startDate.DateButtons.Add(dateButton2);
			resources.ApplyResources(this.calendarCombo_startDate, "calendarCombo_startDate");
			this.calendarCombo_startDate.Name = "calendarCombo_startDate";
			this.calendarCombo_startDate.NonAutoSizeHeight = 21;
			this.calendarCombo_startDate.SpinButtonsVisible = true;
			this.calendarCombo_startDate.ValueChanged += new System.EventHandler(this.calendarCombo_startDate_ValueChanged);
			// 
			// label_Pending
			// 
			resources.ApplyResources(appearance21.FontData, "appearance21.FontData");
			appearance21.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance21, "appearance21");
			this.label_Pending.Appearance = appearance21;
			this.label_Pending.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_Pending, "label_Pending");
			this.label_Pending.Name = "label_Pending";
			// 
			// label_PendingCaption
			// 
			resources.ApplyResources(appearance22.FontData, "appearance22.FontData");
			appearance22.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance22, "appearance22");
			this.label_PendingCaption.Appearance = appearance22;
			this.label_PendingCaption.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_PendingCaption, "label_PendingCaption");
			this.label_PendingCaption.Name = "label_PendingCaption";
			// 
			// tabPage_dataWorkspace
			// 
			this.tabPage_dataWorkspace.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage_dataWorkspace.Controls.Add(this.button_browseParentVersion);
			this.tabPage_dataWorkspace.Controls.Add(this.button_browseVersion);
			this.tabPage_dataWorkspace.Controls.Add(this.textBox_version);
			this.tabPage_dataWorkspace.Controls.Add(this.button_browseDataWorkspace);
			this.tabPage_dataWorkspace.Controls.Add(this.ultraLabel15);
			this.tabPage_dataWorkspace.Controls.Add(this.ultraLabel11);
			this.tabPage_dataWorkspace.Controls.Add(this.textBox_dataWorkspace);
			this.tabPage_dataWorkspace.Controls.Add(this.ultraLabel10);
			this.tabPage_dataWorkspace.Controls.Add(this.textBox_parentVersion);
			resources.ApplyResources(this.tabPage_dataWorkspace, "tabPage_dataWorkspace");
			this.tabPage_dataWorkspace.Name = "tabPage_dataWorkspace";
			// 
			// tabPage_description
			// 
			this.tabPage_description.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage_description.Controls.Add(this.richTextBox_description);
			resources.ApplyResources(this.tabPage_description, "tabPage_description");
			this.tabPage_description.Name = "tabPage_description";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label_currentStepValue);
			this.groupBox3.Controls.Add(this.label_percComplete);
			this.groupBox3.Controls.Add(this.ultraLabel13);
			this.groupBox3.Controls.Add(this.comboBox_status);
			this.groupBox3.Controls.Add(this.ultraLabel16);
			this.groupBox3.Controls.Add(this.label_jobStatus);
			this.groupBox3.Controls.Add(this.label_aoiDefined);
			this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// label_currentStepValue
			// 
			resources.ApplyResources(this.label_currentStepValue, "label_currentStepValue");
			this.label_currentStepValue.AutoEllipsis = true;
			this.label_currentStepValue.BackColor = System.Drawing.Color.Transparent;
			this.label_currentStepValue.Name = "label_currentStepValue";
			// 
			// label_jobStatus
			// 
			resources.ApplyResources(appearance23.FontData, "appearance23.FontData");
			appearance23.ForceApplyResources = "|FontData";
			resources.ApplyResources(appearance23, "appearance23");
			this.label_jobStatus.Appearance = appearance23;
			this.label_jobStatus.BackColorInternal = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label_jobStatus, "label_jobStatus");
			this.label_jobStatus.Name = "label_jobStatus";
			// 
			// subpanelProperties
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.tabControl_jobProperties);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox1);
			this.DoubleBuffered = true;
			this.Name = "subpanelProperties";
			this.Load += new System.EventHandler(this.subpanelProperties_Load);
			this.VisibleChanged += new System.EventHandler(this.subpanelProperties_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.checkBox_hasDueDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkBox_hasStartDate)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.tabControl_jobProperties.ResumeLayout(false);
			this.tabPage_info.ResumeLayout(false);
			this.tabPage_info.PerformLayout();
			this.tabPage_dates.ResumeLayout(false);
			this.tabPage_dates.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.calendarCombo_dueDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.calendarCombo_startDate)).EndInit();
			this.tabPage_dataWorkspace.ResumeLayout(false);
			this.tabPage_dataWorkspace.PerformLayout();
			this.tabPage_description.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
