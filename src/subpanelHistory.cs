/*
 * A job panel that shows one job's activity records in a grid and lets the user append comments to
 * that job. SetJob hands the job to a JobCache, which is constructed with LoadJobHistory as its
 * loader delegate; RefreshJob calls LoadCachedJob only while the control is visible, and the
 * VisibleChanged handler refreshes again once the panel is shown with a job cached. LoadJobHistory
 * clears and refills the data source, while InsertComment logs a comment on the cached job and
 * adds one row without reloading. Attach must be called before a job is set, since loading and
 * commenting read the application's current database.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;

using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI
{
	public partial class subpanelHistory : UserControl, IJTXJobPanel
	{
		#region Member Variables

        /// <summary>
        /// Assigned only by Attach. Database, LoadJobHistory and InsertComment dereference it, so
        /// using them before Attach throws a NullReferenceException.
        /// </summary>
        private IJTXApplication m_ipApplication = null;

		/// <summary>
		/// Holds the job being shown; ResetPanel clears it, and VisibleChanged uses IsJobCached to
		/// decide whether a refresh is needed.
		/// </summary>
		private JobCache m_jobCache;

		#endregion

		#region Event Handling

		/// <summary>
		/// Raised only by the Add Comment button handler; adding a comment with the Enter key does
		/// not raise it.
		/// </summary>
		public event OnJobUpdatedEventHandler OnJobUpdated;
		public event OnJobInvalidatedEventHandler OnJobInvalidated;

		#endregion

		#region Constructor

		public subpanelHistory()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // localize column headers
            m_historyGrid.DisplayLayout.Bands[0].Columns["Date/Time"].Header.Caption = Resources.HistoryDateTimeCol;
            m_historyGrid.DisplayLayout.Bands[0].Columns["User"].Header.Caption = Resources.HistoryUserCol;
            m_historyGrid.DisplayLayout.Bands[0].Columns["Type"].Header.Caption = Resources.HistoryTypeCol;
            m_historyGrid.DisplayLayout.Bands[0].Columns["Message"].Header.Caption = Resources.HistoryMessageCol;

            // Menu item texts are the data source column keys, which the group handler passes
            // straight to SortedColumns.Add, so they must stay equal to the grid column keys.
            foreach (UltraDataColumn ultraDataColumn in m_historyDataSource.Band.Columns)
                menuItem_groupColumns.DropDownItems.Add(ultraDataColumn.Key);

            // The panel stays disabled until a job has been loaded while visible.
            this.Enabled = false;

            m_jobCache = new JobCache(new JobLoader(LoadJobHistory));
		}

		#endregion

		#region IJTXJobPanel Members

		public string Caption
		{
			get { return Resources.DefaultHistoryCaption; }
		}

		public string Title
		{
			get { return Resources.DefaultHistoryTitle; }
		}

        public IJTXDatabase Database
        {
            // Throws if Attach has not been called yet.
            get { return m_ipApplication.CurrentDatabase; }
        }

		public string Tooltip
		{
			get { return "History Tab"; }
		}

		public Image Icon
		{
			get
			{
				Bitmap bitmap = Resources.tab_job_history;
				if (bitmap != null)
					bitmap.MakeTransparent(Color.White);

				return bitmap;
			}
		}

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
		/// A non-null job replaces the cached one and is refreshed; null clears the grid and
		/// disables the panel.
		/// </summary>
		public void SetJob(IJTXJob ipJob)
		{
			if (ipJob != null)
			{
                m_jobCache.CachedJob = ipJob;
				RefreshJob();
			}
			else
				ResetPanel();
		}

        /// <summary>
        /// Several selected jobs always just clear the panel; history is shown for a single job
        /// only.
        /// </summary>
        public void SetJobs(List<IJTXJob> jobs)
        {
            ResetPanel();
        }

		public void RefreshJob()
		{
            try
            {
                // While hidden, only the cache is updated and loading waits for the panel to
                // become visible.
                if (this.Visible)
                {
                    m_jobCache.LoadCachedJob();
                    this.Enabled = true;
                }
            }
            catch (Exception)
            {
                // Leaves the panel disabled and passes the error on to the caller.
                this.Enabled = false;
                throw;
            }
		}

		/// <summary>
		/// Save, Undo and Redo always throw; the matching Can properties return false, so callers
		/// are expected to check those first.
		/// </summary>
		public void Save()
		{
			throw new Exception(Resources.MethodNotImplemented);
		}
		public void Undo()
		{
			throw new Exception(Resources.MethodNotImplemented);
		}

		public void Redo()
		{
			throw new Exception(Resources.MethodNotImplemented);
		}

		public void Attach(IJTXApplication ipApplication)
		{
            m_ipApplication = ipApplication;
		}

		public bool IsVisible
		{
			get { return true; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Clears the cache as well as the rows, so a later VisibleChanged does not reload the old
		/// job.
		/// </summary>
		private void ResetPanel()
		{
			this.Enabled = false;
            m_jobCache.CachedJob = null;		
			m_historyDataSource.Rows.Clear();
		}

		private void LoadJobHistory(IJTXJob ipJob)
		{
			// With no job or no current database the method returns without touching the grid.
			if ((ipJob != null) && (m_ipApplication.CurrentDatabase != null))
			{
				try
				{
					// set up regional time format
					DateTimeFormatInfo ipDateTimeFormatInfo = DateTimeFormatInfo.CurrentInfo;
					// For example, under en-US this gives "M/d/yyyy h:mm:ss tt"; it is applied
					// only to columns whose DataType is DateTime, which is the Date/Time column.
					string strRegionalTimeFormat = ipDateTimeFormatInfo.ShortDatePattern + " " + ipDateTimeFormatInfo.LongTimePattern;
					foreach (UltraGridColumn column in m_historyGrid.DisplayLayout.Bands[0].Columns)
					{
						if (column.DataType == typeof(DateTime))
							column.Format = strRegionalTimeFormat;
					}

					m_historyDataSource.Rows.Clear();

                    IJTXJobHolds ipHolds = ipJob as IJTXJobHolds;
                    bool canAddCommentsOnHeldJob = true;
                    // Any hold on the job means commenting requires the held-job comment
                    // privilege.
                    if (ipHolds.Holds.Count > 0)
                    {
                        canAddCommentsOnHeldJob = ConfigurationCache.GetPrivileges().Contains(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS);
                    }
                    // Both controls are off for archived jobs or when the current user is not a
                    // valid editor; otherwise they follow the hold check, e.g. a held job and a
                    // user without the privilege gives false.
                    textBox_newComment.Enabled = (ipJob.Stage == jtxJobStage.jtxJobStageArchived || !ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob)) ? false : canAddCommentsOnHeldJob;
                    button_addComment.Enabled = (ipJob.Stage == jtxJobStage.jtxJobStageArchived || !ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob)) ? false : canAddCommentsOnHeldJob;

					IJTXActivityRecordSet ipRecordSet = ipJob.Activities;
					int iRecordCount = ipRecordSet.Count;
					// Maps login names to full names; unknown logins are shown as the raw login.
					SortedList<string, string> userList = ConfigurationCache.GetUserList();
					m_ipApplication.CurrentDatabase.LogMessage(esriLogMessageLevel.esriLogMessageLevelProduction, (int)LogModuleId.JTXUI, "subpanelHistory_LoadJobHistory::Before Populating History"); 					
					for (int index = 0; index < iRecordCount; index++)
					{
						IJTXActivityRecord ipRecord = ipRecordSet[index];
						Dictionary<int, IJTXActivityType> ipTypeIDs = ConfigurationCache.GetActivityTypeIDs();
						// Records whose activity type ID is not in the configuration are skipped,
						// so the grid can hold fewer rows than iRecordCount.
						if (ipTypeIDs.ContainsKey(ipRecord.ActivityTypeID))
						{
							IJTXActivityType activityType = ipTypeIDs[ipRecord.ActivityTypeID];

							string strFullName = userList.ContainsKey(ipRecord.User) ?
								userList[ipRecord.User] : ipRecord.User;

							// Dates are converted to local time so they match the DateTime.Now
							// values used for newly inserted comments.
							object[] oValues = { ipRecord.Date.ToLocalTime(), strFullName,
												 activityType.Name, ipRecord.Message };

							m_ipApplication.CurrentDatabase.LogMessage(esriLogMessageLevel.esriLogMessageLevelProduction, (int)LogModuleId.JTXUI, "subpanelHistory_LoadJobHistory::Before Adding Row"); 						
							m_historyDataSource.Rows.Add(oValues);
							m_ipApplication.CurrentDatabase.LogMessage(esriLogMessageLevel.esriLogMessageLevelProduction, (int)LogModuleId.JTXUI, "subpanelHistory_LoadJobHistory::After Adding Row"); 													
						}
					}

					m_ipApplication.CurrentDatabase.LogMessage(esriLogMessageLevel.esriLogMessageLevelProduction, (int)LogModuleId.JTXUI, "subpanelHistory_LoadJobHistory::Before Resize"); 					
					foreach (UltraGridColumn column in m_historyGrid.DisplayLayout.Bands[0].Columns)
					{
						// Fits each column to its visible rows, then adds 25 pixels of padding.
						column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
						column.Width += 25;
					}
					m_ipApplication.CurrentDatabase.LogMessage(esriLogMessageLevel.esriLogMessageLevelProduction, (int)LogModuleId.JTXUI, "subpanelHistory_LoadJobHistory::After Resize"); 					
				}
				catch (Exception ex)
				{
					// Errors are shown to the user and not rethrown, so RefreshJob still enables
					// the panel.
					MessageBox.Show(this, ex.Message, Resources.JobHistoryError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void InsertComment(string strComment)
		{
			try
			{
                object ipConfigurationManager = m_ipApplication.CurrentDatabase.ConfigurationManager;

                // If the comment activity type is not configured, an error is shown and nothing is
                // logged.
                IJTXActivityType ipActivityType = ConfigurationCache.GetActivityType(Constants.ACTTYPE_COMMENT);
				if (ipActivityType != null)
				{
                    // The job is written first; the grid row is added only if this call does not
                    // throw.
                    m_jobCache.CachedJob.LogJobAction(ipActivityType, null, strComment);

					object[] oValues = { DateTime.Now, ConfigurationCache.GetCurrentJTXUser().FullName,
										 ipActivityType.Name, strComment };

					// Show new comment in job history
					m_historyDataSource.Rows.Add(oValues);
				}
				else
					MessageBox.Show(this, string.Format(Resources.MissingActivityType, Constants.ACTTYPE_COMMENT), Resources.JobHistoryError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resources.JobHistoryError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Events

		private void button_addComment_Click(object sender, EventArgs e)
		{
			// Whitespace-only text is ignored, but the untrimmed text is what gets stored.
			if (textBox_newComment.Text.Trim() != "")
			{
				InsertComment(textBox_newComment.Text);
				textBox_newComment.Clear();

				// Raised even when InsertComment failed, because InsertComment reports errors
				// itself and does not throw.
				if (OnJobUpdated != null)
					OnJobUpdated(this, new JobUpdatedEventArgs());
			}
		}

		private void textBox_newComment_KeyPress(object sender, KeyPressEventArgs e)
		{
			// '\r' is the character for the Enter key.
			if ((e.KeyChar == '\r') && (textBox_newComment.Text.Trim() != ""))
			{
				InsertComment(textBox_newComment.Text);
				textBox_newComment.Clear();
			}
		}

		private void m_historyGrid_MouseUp(object sender, MouseEventArgs e)
		{
			if (Enabled && e.Button == MouseButtons.Right)
			{
				// Ungroup is offered only when at least one column is sorted or grouped.
				menuItem_ungroupColumns.Enabled = (m_historyGrid.DisplayLayout.Bands[0].SortedColumns.Count != 0);
				contextMenuStrip.Show(this, e.X, e.Y);
			}
		}

		private void menuItem_groupColumns_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			string strColumn = e.ClickedItem.Text;
			// Clearing first keeps a single group-by column; the two true arguments ask for
			// descending order and group-by.
			m_historyGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
			m_historyGrid.DisplayLayout.Bands[0].SortedColumns.Add(strColumn, true, true);
		}

		private void menuItem_ungroupColumns_Click(object sender, EventArgs e)
		{
			m_historyGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
		}

		private void subpanelHistory_VisibleChanged(object sender, EventArgs e)
		{
			// The null and Disposing checks guard against visibility changes during construction
			// or teardown.
			if (Visible && !Disposing && m_jobCache != null && m_jobCache.IsJobCached)
				RefreshJob();
		}
        #endregion

        #region IJTXJobPanel Members


        /// <summary>
        /// Explicit interface implementation that returns the control's Name, which the designer
        /// sets to "subpanelHistory".
        /// </summary>
        string IJTXJobPanel.Name
        {
            get
            {
                return this.Name;
            }
        }

        #endregion
    }
}
