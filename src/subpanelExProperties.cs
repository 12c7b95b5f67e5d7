/*
 * Shows and edits a job's one-to-one auxiliary records through an embedded
 * CtrlExtendedPropertyPanel, acting as a job panel of the host application. Attach must come
 * first, because it stores the application and reads the configuration and privilege that later
 * calls use. SetJob puts a new job into the JobCache, and while the panel is visible RefreshJob
 * asks the cache to load it. The cache is built with InitializeExtProperties as its loader, which
 * works out edit rights and rebuilds the records. Save stores the embedded panel's edits, logs and
 * announces the update, and clears the dirty flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI.Controls;
using ESRI.ArcGIS.JTXUI.Properties;

using AuxRecordObject=ESRI.ArcGIS.JTXUI.Controls.AuxRecordObject;

namespace ESRI.ArcGIS.JTXUI
{ 
	internal class subpanelExProperties : UserControl, IJTXJobPanel
	{
		private const int LOG_MSG_PERFORMANCE = 5;

		public event ExtPropUpdatedEventHandler ExtPropUpdated;

		IJTXConfiguration m_pConfig = null;
		/// <summary>
		/// Set from PRIV_MANAGE_EXT_PROPS in SetDatabase and combined with the job's edit rights
		/// into m_bCanUpdate.
		/// </summary>
		bool m_bHasExtPrivilege = false;
		private bool m_bCanUpdate = false;
		IJTXApplication m_ipApplication;
		/// <summary>
		/// Latched copy of the embedded panel's dirty state. Save, ResetPanel and a rebuild for a
		/// different job clear it, and while it is set the panel does not refresh when it becomes
		/// visible.
		/// </summary>
		private bool m_bIsDirty = false;

		private CtrlExtendedPropertyPanel exPropertyPanel;

		JobCache m_jobCache = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelExProperties));
			this.exPropertyPanel = new CtrlExtendedPropertyPanel();
			this.SuspendLayout();
			// 
			// exPropertyPanel
			// 
			resources.ApplyResources(this.exPropertyPanel, "exPropertyPanel");
			this.exPropertyPanel.Name = "exPropertyPanel";
			this.exPropertyPanel.VisibleChanged += new System.EventHandler(this.exPropertyPanel_VisibleChanged);
			// 
			// subpanelExProperties
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.exPropertyPanel);
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "subpanelExProperties";
			this.Load += new System.EventHandler(this.CtrlExtProperties_Load);
			this.Leave += new System.EventHandler(this.CtrlExtProperties_Leave);
			this.SizeChanged += new System.EventHandler(this.CtrlExtProperties_SizeChanged);
			this.ResumeLayout(false);
		}

        public subpanelExProperties()
		{
			this.InitializeComponent();
			// The cache is given InitializeExtProperties as its loader delegate.
			m_jobCache = new JobCache(new JobLoader(this.InitializeExtProperties));
			
		}

		/// <summary>
		/// Editing is allowed when the job is not assigned to someone the current user cannot edit
		/// for, is not closed, and either has no holds or the user may update held jobs. For
		/// example, an open job with default assignment and one hold is read-only without that
		/// privilege.
		/// </summary>
		public void InitializeExtProperties(IJTXJob pJob)
		{
			try
			{
				bool bIsAssignedToOthers = ((pJob.AssignedType != jtxAssignmentType.jtxATDefault) && !(ConfigurationCache.IsValidEditorOfJob(pJob)));
				bool bIsCompleted = (pJob.Stage == jtxJobStage.jtxJobStageClosed);
				IJTXJobHolds pJobHold = (IJTXJobHolds)pJob;

				bool bCanBypassHold = ConfigurationCache.CurrentUserHasPrivilege(Constants.PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS);
				bool bJobIsHeld = (pJobHold.Holds.Count > 0);
				bool bCanEdit = (!bIsAssignedToOthers && !bIsCompleted && (bCanBypassHold || !bJobIsHeld));

				m_bCanUpdate = (bCanEdit && m_bHasExtPrivilege);

				m_ipApplication.CurrentDatabase.LogMessage(LOG_MSG_PERFORMANCE, 1000, "CtrlExtProperties_InitializeExtProperties");
				
				if (pJob == null)
				{
					m_jobCache.CachedJob = null;
					this.exPropertyPanel.Clear();
					return;
				}

				// Unsaved edits are kept only while the job stays editable; the flag is cleared
				// when the records below are rebuilt.
				m_bIsDirty = (m_bIsDirty && bCanEdit && !(pJob.Stage == jtxJobStage.jtxJobStageClosed));
				// The embedded panel's editability follows the same rule, so a read-only job
				// cannot be edited in place.
				this.exPropertyPanel.CanUpdate = (bCanEdit && !(pJob.Stage == jtxJobStage.jtxJobStageClosed));
				// Records are rebuilt only when pJob is a different object from the cached job.
				// The comparison is by reference, unlike the ID check in SetJob.
				if (m_jobCache.CachedJob != pJob)
				{
					this.exPropertyPanel.Clear();
					m_bIsDirty = false;
					
					IJTXAuxProperties pAuxProps = (IJTXAuxProperties)pJob;

					Array containerNames = pAuxProps.ContainerNames;
					IEnumerator enumerator = containerNames.GetEnumerator();
					enumerator.Reset();

					this.exPropertyPanel.ClearAuxRecords();

					while (enumerator.MoveNext())
					{
						string containerName = (string)enumerator.Current;
						IJTXAuxRecordContainer pContainer = pAuxProps.GetRecordContainer(containerName);

						// Only show one-to-one relationships
						if ((pContainer != null) && (pContainer.RelationshipType == esriRelCardinality.esriRelCardinalityOneToOne))
						{
							IJTXAuxRecordSet pRecords = pContainer.GetRecords();
							// A one-to-one container with more than one record triggers a warning,
							// and only its first record is shown. An empty container adds nothing.
							if (pRecords.Count > 1)
							{
								MessageBox.Show(Properties.Resources.OneToOneOnly);
							}
							if (pRecords.Count > 0)
							{

								IJTXAuxRecord pRecord = pRecords[0];
                                m_ipApplication.CurrentDatabase.LogMessage(LOG_MSG_PERFORMANCE, 1000, "SetAuxRecord");
								exPropertyPanel.AddAuxRecord(new AuxRecordObject((IJTXAuxRecord2)pRecord, pContainer.TableAlias));
								exPropertyPanel.SetDatabase(m_ipApplication.CurrentDatabase);
                                m_ipApplication.CurrentDatabase.LogMessage(LOG_MSG_PERFORMANCE, 1000, "~SetAuxRecord");
								for (int i = 0; i < pRecord.Count; i++)
								{
									m_ipApplication.CurrentDatabase.LogMessage(LOG_MSG_PERFORMANCE, 1000, "AddProperty");
									m_ipApplication.CurrentDatabase.LogMessage(LOG_MSG_PERFORMANCE, 1000, "~AddProperty");

									if (pRecord.get_Required(i))
									{
										object varValue = pRecord.get_Data(i);
									}
								}
							}
						}
					}
					// The controls are built once, after all records have been added.
					this.exPropertyPanel.PopulateControls();
				}
				m_ipApplication.CurrentDatabase.LogMessage(LOG_MSG_PERFORMANCE, 1000, "~CtrlExtProperties_InitializeExtProperties");
			}
			catch (Exception e)
			{
				// Load errors are shown to the user and rethrown, so RefreshJob disables the panel.
				MessageBox.Show(e.Message);
				throw;
			}

		}
		private void cmdApply_Click(object sender, EventArgs e)
		{
		}

		private void CtrlExtProperties_Leave(object sender, EventArgs e) {
		}
		
		private void CtrlExtProperties_Load(object sender, EventArgs e){ }

		public void SetDatabase()
		{
			m_pConfig = m_ipApplication.CurrentDatabase.ConfigurationManager;
			m_bHasExtPrivilege = ConfigurationCache.CurrentUserHasPrivilege(Constants.PRIV_MANAGE_EXT_PROPS);
		}
		
		private void CtrlExtProperties_SizeChanged(object sender, EventArgs e) { }


		protected override void Dispose(bool disposing)
		{
			// clear the jobcache of the currently loaded job
			m_jobCache.CachedJob = null;
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates a record for each one-to-one container that has none. It then clears the cache
		/// so the following InitializeExtProperties call sees a different job and rebuilds the
		/// records, including the new one.
		/// </summary>
		private void cmdUpdateExtProps_Click(object sender, EventArgs e)
		{
			IJTXJob pJob = m_jobCache.CachedJob;
			IJTXAuxProperties pAuxProps = (IJTXAuxProperties) pJob;

			System.Array containerNames = pAuxProps.ContainerNames;
			IEnumerator enumerator = containerNames.GetEnumerator();
			enumerator.Reset();

			while (enumerator.MoveNext())
			{
				String containerName = (String)enumerator.Current;
				IJTXAuxRecordContainer pContainer = pAuxProps.GetRecordContainer(containerName);

				if (pContainer.RelationshipType == esriRelCardinality.esriRelCardinalityOneToOne)
				{
					IJTXAuxRecordSet pRecords = pContainer.GetRecords();
					if (pRecords.Count < 1)
					{
						pContainer.CreateRecord();

						m_jobCache.CachedJob = null;
						this.InitializeExtProperties(pJob);
					}
				}
			}

		}

		#region IJTXJobPanel Members

		/// <summary>
		/// A non-empty EXTPROPTAB property on the cached job's type replaces the default caption;
		/// with no cached job the default is used.
		/// </summary>
		public string Caption
		{
			get
			{
				string caption = Properties.Resources.DefaultExtPropCaption;
				if (m_jobCache.CachedJob != null)
				{
					IJTXJobTypeAuxProperties auxtype = m_jobCache.CachedJob.JobType as IJTXJobTypeAuxProperties;
					if (auxtype != null)
					{
						string propCaption = auxtype.GetProperty("EXTPROPTAB");
						if (!String.IsNullOrEmpty(propCaption))
						{
							caption = propCaption;
						}
					}
				}
				return caption;
			}
		}

		public string Title		// Window description text (if displayed in document window).
		{
			get { return Properties.Resources.DefaultExtPropCaption; }
		}

		public IJTXDatabase Database
		{
			get { return m_ipApplication.CurrentDatabase; }
		}

		public string Tooltip
		{
			get { return Properties.Resources.DefaultExtPropCaption; }
		}

		public System.Drawing.Image Icon
		{
			get
			{
				Bitmap icon = Properties.Resources.tab_extended_properties1;
				if (icon != null)
				{   // for panels to change image transparency on-the-fly
					// change "White" to the color you would like to make transparent
					icon.MakeTransparent(Color.White);
				}
				return icon;
			}
		}

		/// <summary>
		/// Reading this property copies the embedded panel's dirty state into m_bIsDirty. The
		/// change therefore stays reported after the embedded panel stops reporting it, until Save,
		/// a reset or a rebuild clears the flag.
		/// </summary>
		public bool IsDirty
		{
			get {
				m_bIsDirty = exPropertyPanel.IsDirty || m_bIsDirty;

				return exPropertyPanel.IsDirty || m_bIsDirty; }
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
            get
            {
                return this.exPropertyPanel.CanSave;
            }
		}

		/// <summary>
		/// A job with the same ID as the cached one is ignored, so reselecting it does not reload
		/// or discard edits. Null disables and clears the panel.
		/// </summary>
		public void SetJob(IJTXJob ipJob)
		{
			if (ipJob != null)
			{
				if ((null == m_jobCache.CachedJob) || (m_jobCache.CachedJob.ID != ipJob.ID))
				{
					m_jobCache.CachedJob = ipJob;
					RefreshJob();
				}
			}
			else
			{
				ResetPanel();
			}
		}
		
		private void ResetPanel()
		{
			this.Enabled = false;
			m_jobCache.CachedJob = null;
			this.exPropertyPanel.ClearAuxRecords();
			this.exPropertyPanel.Clear();
			this.m_bIsDirty = false;
		}

		
		/// <summary>
		/// Several jobs at once are never shown; the panel is always reset and disabled, whatever
		/// the list holds.
		/// </summary>
		public void SetJobs(List<IJTXJob> jobs)
		{
			ResetPanel();
			
		}

		/// <summary>
		/// While the panel is hidden nothing is loaded and the job simply stays cached, to be
		/// loaded later by the VisibleChanged handler. A load failure disables the panel and is
		/// rethrown.
		/// </summary>
		public void RefreshJob()
		{
			try
			{
				//if we are visible
				if (this.Visible)
				{
						m_jobCache.LoadCachedJob();

						this.Enabled = true;
				}

			}
			catch (Exception)
			{
				this.Enabled = false;
				throw;
			}
		}

		/// <summary>
		/// Without PRIV_UPDATE_PROPS nothing is stored. When Store returns false, nothing is logged
		/// or sent and the dirty flag stays set. Errors are shown to the user and not rethrown.
		/// </summary>
		public void Save()
		{
			try
			{
				if (!ConfigurationCache.CurrentUserHasPrivilege(Constants.PRIV_UPDATE_PROPS))
				{
					MessageBox.Show(Properties.Resources.InsufficientPrivilege);
					return;
				}

				if (exPropertyPanel.Store())
				{
					IJTXActivityType pActivityType = ConfigurationCache.GetActivityType(Constants.ACTTYPE_UPDATE_EXT_PROPS);
					if (pActivityType != null)
					{
						// The action is logged only if its activity type is configured; the
						// notification and the event follow either way.
						m_jobCache.CachedJob.LogJobAction(pActivityType, null, "");
					}
					
					JobUtilities.SendNotification(Constants.NOTIF_EX_PROPS_UPDATED, m_ipApplication.CurrentDatabase, m_jobCache.CachedJob, null);

					if (ExtPropUpdated != null)
					{
						ExtPropUpdated(this, new ExtPropChangedArgs(false));
					}

					m_bIsDirty = false;
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		public void Undo() { }
		public void Redo() { }

		public event OnJobUpdatedEventHandler OnJobUpdated;

		public event OnJobInvalidatedEventHandler OnJobInvalidated;

		/// <summary>
		/// The application must be stored before SetDatabase, because SetDatabase reads the
		/// configuration from its current database.
		/// </summary>
		public void Attach(IJTXApplication ipApplication)
		{
			m_ipApplication = ipApplication;
			SetDatabase();
		}

		public bool IsVisible
		{
			get { return true; }
		}

		#endregion

		private void exPropertyPanel_VisibleChanged(object sender, EventArgs e)
		{
			// A refresh on becoming visible is skipped while there are unsaved edits, so they are
			// not overwritten, and also while the control is being disposed.
			if (this.Visible && !m_bIsDirty && !this.Disposing)
			{
				if (m_jobCache != null)
				{
					if (m_jobCache.IsJobCached)
					{
						RefreshJob();
					}
				}
			}
		}
        #region IJTXJobPanel Members


        /// <summary>
        /// Explicit interface member that returns the control's Name.
        /// </summary>
        string IJTXJobPanel.Name
        {
            get { return (Name); }
        }

        #endregion
    }
}
