/*
 * Shows the holds placed on one job in a grid and lets the user add, view and release them. Attach
 * stores the application and reads the user's privileges and the two hold activity types; SetJob
 * caches a job and RefreshJob loads it, and the cache is given PopulateHolds as its loader.
 * PopulateHolds rebuilds the grid rows from the job's active and released hold sets according to
 * the filter radio buttons. It keeps those sets in fields so that View and Release can map a row's
 * tag back to a hold. Adding or releasing a hold edits the rows in place, logs an activity, sends
 * a notification and raises OnJobUpdated. Attach must run before SetJob, because RefreshJob and
 * the button handlers read the privilege flag and the application it sets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;

using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

#pragma warning disable 1591

namespace ESRI.ArcGIS.JTXUI {
	public partial class subpanelHolds : UserControl, IJTXJobPanel
	{
		/// <summary>
		/// Raised after a hold is added or released, so the host can refresh other views of the
		/// job.
		/// </summary>
		public event OnJobUpdatedEventHandler OnJobUpdated;
		public event OnJobInvalidatedEventHandler OnJobInvalidated;
        /// <summary>
        /// Null until Attach runs; Database, LoadDatabase and the add and release handlers all
        /// dereference it.
        /// </summary>
        private IJTXApplication m_ipApplication;
        /// <summary>
        /// Both stay null when the configuration has no activity type under the matching constant;
        /// logging is then skipped, but the notification is still sent.
        /// </summary>
        private IJTXActivityType m_ipActivityAddHold;
        private IJTXActivityType m_ipActivityReleaseHold;
        /// <summary>
        /// Each keeps the set from its most recent load. A filter that skips one of them leaves the
        /// earlier value in place, and GetHoldByID searches both.
        /// </summary>
        private IJTXJobHoldSet m_ipActiveHolds;
        private IJTXJobHoldSet m_ipInactiveHolds;
        /// <summary>
        /// Set by LoadDatabase from the user's privileges. It gates the Add button and both the add
        /// and release actions.
        /// </summary>
        private bool m_bCanManageHolds;
        /// <summary>
        /// Holds the current job. It is created in the constructor, so it is null while
        /// InitializeComponent runs.
        /// </summary>
        private JobCache m_jobCache;

		#region UserControl overrides

        /// <summary>
        /// Translates the grid headers, fills the group-by submenu and leaves the panel disabled
        /// until a job is refreshed.
        /// </summary>
        public subpanelHolds()
        {
            InitializeComponent();

            // Set grid column captions to translated strings.
            this.m_holdGrid.DisplayLayout.Bands[0].Columns["ID"].Header.Caption = ESRI.ArcGIS.JTXUI.Properties.Resources.HoldsIDCol;
            this.m_holdGrid.DisplayLayout.Bands[0].Columns["Type"].Header.Caption = ESRI.ArcGIS.JTXUI.Properties.Resources.HoldsTypeCol;
            this.m_holdGrid.DisplayLayout.Bands[0].Columns["Comment"].Header.Caption = ESRI.ArcGIS.JTXUI.Properties.Resources.HoldsCommentCol;
            this.m_holdGrid.DisplayLayout.Bands[0].Columns["Active"].Header.Caption = ESRI.ArcGIS.JTXUI.Properties.Resources.HoldsActiveCol;
            this.m_holdGrid.DisplayLayout.Bands[0].Columns["HoldDate"].Header.Caption = ESRI.ArcGIS.JTXUI.Properties.Resources.HoldsHoldDateCol;
            this.m_holdGrid.DisplayLayout.Bands[0].Columns["ReleasedBy"].Header.Caption = ESRI.ArcGIS.JTXUI.Properties.Resources.HoldsReleasedByCol;

            // Initialize the menu items to the column names.
            UltraDataColumnsCollection ultraDataColumnsCollection = this.m_holdDataSource.Band.Columns;
            int i;
            // The menu item texts are the data column keys, and
            // menuItem_groupColumns_DropDownItemClicked passes the clicked text straight to
            // SortedColumns.Add. These texts must therefore stay equal to the grid column keys.
            for (i = 0; i < ultraDataColumnsCollection.Count; i++)
            {
                this.menuItem_groupColumns.DropDownItems.Add(ultraDataColumnsCollection[i].Key);
            }

            // RefreshJob re-enables the panel only when it is visible and the load succeeds.
            this.Enabled = false;

            // PopulateHolds is the loader delegate the cache is built with.
            m_jobCache = new JobCache(new JobLoader(PopulateHolds));

            // Double-clicking a row behaves exactly like pressing View.
            this.m_holdGrid.MouseDoubleClick += new MouseEventHandler(this.m_holdGrid_MouseDoubleClick);
        }
		#endregion

		#region IJTXJobView Members

		/// <summary>
		/// Caption and Tooltip return the same resource string.
		/// </summary>
		public string Caption
		{
            get { return ESRI.ArcGIS.JTXUI.Properties.Resources.DefaultHoldsCaption; }
		}

		public string Title
		{
            get { return ESRI.ArcGIS.JTXUI.Properties.Resources.DefaultHoldsTitle; }
		}
        /// <summary>
        /// Requires Attach first; before it, m_ipApplication is null and this throws.
        /// </summary>
        public IJTXDatabase Database
        {
            get { return m_ipApplication.CurrentDatabase; }
        }

		public string Tooltip
		{
            get { return ESRI.ArcGIS.JTXUI.Properties.Resources.DefaultHoldsCaption; }
		}

		/// <summary>
		/// White pixels of the tab bitmap are made transparent before it is returned.
		/// </summary>
		public Image Icon
		{
			get 
			{
                Bitmap bmp = ESRI.ArcGIS.JTXUI.Properties.Resources.tab_holds1;
                if (bmp != null)
                {
                    bmp.MakeTransparent(Color.White);
                    return bmp;
                }

				return null;
			}
		}

		/// <summary>
		/// The four flags below all report false, so hosts have nothing to save, undo or redo;
		/// Save, Undo and Redo throw if called anyway.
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
		/// A null job clears and disables the panel; any other job replaces the cached one and is
		/// reloaded at once.
		/// </summary>
		public void SetJob(IJTXJob ipJob)
		{
            if (ipJob != null)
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
        /// A multi-job selection is not shown; the list is ignored and the panel is cleared.
        /// </summary>
        public void SetJobs(List<IJTXJob> jobs)
        {
            ResetPanel();
        }

		/// <summary>
		/// When the panel is hidden, nothing loads here. subpanelHolds_VisibleChanged calls this
		/// again once it is shown with a job cached.
		/// </summary>
		public void RefreshJob()
        {
            try
            {
                if (this.Visible)
                {
                    m_jobCache.LoadCachedJob();

                    this.Enabled = true;

                    // Add is enabled only if all three hold: the user has the hold privilege, can
                    // edit this job, and the job is not closed.
                    this.button_addHold.Enabled = (m_bCanManageHolds) && (ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob)) && ((m_jobCache.CachedJob.Stage != jtxJobStage.jtxJobStageClosed));
                }
            }
            catch (Exception)
            {
                // The panel is disabled on any failure, and the bare throw passes the exception on
                // with its stack intact.
                this.Enabled = false;
                throw;
            }
		}

		public void Save()
		{
            throw new Exception(ESRI.ArcGIS.JTXUI.Properties.Resources.MethodNotImplemented);
		}
   
		public void Undo()
		{
            throw new Exception(ESRI.ArcGIS.JTXUI.Properties.Resources.MethodNotImplemented);
		}

		public void Redo()
		{
            throw new Exception(ESRI.ArcGIS.JTXUI.Properties.Resources.MethodNotImplemented);
		}

		/// <summary>
		/// Stores the application and reads privileges and activity types; it must precede SetJob.
		/// </summary>
		public void Attach(IJTXApplication ipApplication)
		{
			m_ipApplication = ipApplication;
			LoadDatabase();
		}
		#endregion

        public bool IsVisible
        {
            get
            {
                return true;
            }
        }
        #region Private Functions
        /// <summary>
        /// Drops the cached job, so later filter changes and right-clicks do nothing until a new
        /// job is set.
        /// </summary>
        private void ResetPanel()
        {
            this.Enabled = false;
            m_jobCache.CachedJob = null;
            this.m_holdDataSource.Rows.Clear();
        }
        private void LoadDatabase()
        {
            // With no current database, the privilege flag and activity types keep whatever values
            // they had before.
            if (m_ipApplication.CurrentDatabase != null)
            {
                m_bCanManageHolds = ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_HOLDS);

                m_ipActivityAddHold = null;
                m_ipActivityReleaseHold = null;
                if (ConfigurationCache.GetActivityTypeNames().ContainsKey(ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_ADD_HOLD))
                {
                    m_ipActivityAddHold = ConfigurationCache.GetActivityTypeNames()[ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_ADD_HOLD];
                }
                if (ConfigurationCache.GetActivityTypeNames().ContainsKey(ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_RELEASE_HOLD))
                {
                    m_ipActivityReleaseHold = ConfigurationCache.GetActivityTypeNames()[ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_RELEASE_HOLD];
                }
            }
        }
        /// <summary>
        /// A null job is ignored, which is what filter clicks hit before any job is set.
        /// </summary>
        private void PopulateHolds(IJTXJob ipJob)
        {
            if (ipJob != null)
            {
                this.m_holdDataSource.Rows.Clear();
                // Clearing the rows drops the selection, so both selection-based buttons are
                // disabled until AfterSelectChange runs again.
                this.button_releaseHold.Enabled = false;
                this.button_viewHold.Enabled = false;

                // "All" satisfies both tests, so active rows are added first, then released ones.
                if (this.radioButton_filterAll.Checked || this.radioButton_filterActive.Checked)
                {
                    this.LoadActiveHolds();
                }

                if (this.radioButton_filterAll.Checked || this.radioButton_filterInactive.Checked)
                {
                    this.LoadInactiveHolds();
                }

                foreach (UltraGridColumn col in this.m_holdGrid.DisplayLayout.Bands[0].Columns)
				{
					// Each column is fitted to its visible rows and then widened by 25 pixels; for
					// example, a fitted width of 100 becomes 125.
					col.PerformAutoResize(PerformAutoSizeType.VisibleRows);
					col.Width = col.Width + 25;
				}
            }
        }

        private void LoadActiveHolds()
        {
            // The cached job must implement IJTXJobHolds; otherwise the as-cast yields null and
            // the next line throws.
            IJTXJobHolds ipJobHolds = m_jobCache.CachedJob as IJTXJobHolds;
            m_ipActiveHolds = ipJobHolds.Holds;

            int i;
            int iHoldsCount;
            iHoldsCount = m_ipActiveHolds.Count;
            for (i = 0; i < iHoldsCount; i++)
            {
                IJTXJobHold ipHold = m_ipActiveHolds[i];
                // A hold with no type shows an empty Type cell instead of throwing.
                string sType = (ipHold.Type != null) ? ipHold.Type.Name : "";
                // HoldDate is marked as UTC before conversion. For example, 23:30 UTC shows as the
                // next day's date for a user at UTC+2.
                DateTime holdDate = DateTime.SpecifyKind(ipHold.HoldDate, DateTimeKind.Utc);
                // The ID column holds text, while the row Tag keeps the numeric ID that View and
                // Release use for lookup. Active rows have an empty released-by cell.
                object[] objRow = { ipHold.ID.ToString(), sType, ipHold.HoldComments, ESRI.ArcGIS.JTX.Utilities.Constants.HOLD_STATUS_ACTIVE_YES, holdDate.ToLocalTime().ToLongDateString(), "" };
                UltraDataRow ultraRow = m_holdDataSource.Rows.Add(objRow);
                ultraRow.Tag = ipHold.ID;
            }
        }

        private void LoadInactiveHolds()
        {
            IJTXJobHolds ipJobHolds = m_jobCache.CachedJob as IJTXJobHolds;
            m_ipInactiveHolds = ipJobHolds.InactiveHolds;

            int i;
            int iHoldsCount;
            iHoldsCount = m_ipInactiveHolds.Count;
            for (i = 0; i < iHoldsCount; i++)
            {
                IJTXJobHold ipHold = m_ipInactiveHolds[i];
                string sType = (ipHold.Type != null) ? ipHold.Type.Name : "";
                // Falls back to the raw user name when no full name is known for it.
                string sReleasedBy = ConfigurationCache.GetFullnameFromUsername(ipHold.ReleasedBy);
                if (string.IsNullOrEmpty(sReleasedBy)) { sReleasedBy = ipHold.ReleasedBy; }

                // Database is storing datetime as utc. Utc needs to be specified
                // so ToLocalTime function will perform an accurate conversion.
                // Database is set to return datetime as utc to make conversion
                // easier to be handled on the client tier.
                DateTime holdDate = DateTime.SpecifyKind(ipHold.HoldDate, DateTimeKind.Utc);
                object[] objRow = { ipHold.ID.ToString(), sType, ipHold.HoldComments, ESRI.ArcGIS.JTX.Utilities.Constants.HOLD_STATUS_ACTIVE_NO, holdDate.ToLocalTime().ToLongDateString(), sReleasedBy };
                UltraDataRow ultraRow = m_holdDataSource.Rows.Add(objRow);
                ultraRow.Tag = ipHold.ID;
            }
        }
        /// <summary>
        /// Searches active holds first, then released ones, by linear scan. It returns null when
        /// neither set has the ID.
        /// </summary>
        private IJTXJobHold GetHoldByID(int id)
        {
            int i;
            for (i = 0; i < m_ipActiveHolds.Count; i++)
            {
                IJTXJobHold hold = m_ipActiveHolds[i];
                if (hold.ID == id) { return hold; }
            }

            for (i = 0; i < m_ipInactiveHolds.Count; i++)
            {
                IJTXJobHold hold = m_ipInactiveHolds[i];
                if (hold.ID == id) { return hold; }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// CheckedChanged fires for both the button being cleared and the one being set, so each
        /// filter switch reloads the grid twice.
        /// </summary>
        private void radioButton_filterAll_CheckedChanged(object sender, EventArgs e)
        {
            PopulateHolds(m_jobCache.CachedJob);
        }

        private void radioButton_filterActive_CheckedChanged(object sender, EventArgs e)
        {
            PopulateHolds(m_jobCache.CachedJob);
        }

        private void radioButton_filterInactive_CheckedChanged(object sender, EventArgs e)
        {
            PopulateHolds(m_jobCache.CachedJob);
        }

        /// <summary>
        /// Grouping is turned on through the context menu.
        /// </summary>
        private void button_viewHold_Click(object sender, EventArgs e)
        {
            // A group-by row has no data row behind it (negative ListIndex), so it shows nothing.
            if (this.m_holdGrid.Selected.Rows.Count == 1 && this.m_holdGrid.Selected.Rows[0].ListIndex >= 0)
            {
                // The grid is bound to m_holdDataSource, so a data row's ListIndex is its index in
                // that source's Rows.
                object oID = this.m_holdDataSource.Rows[this.m_holdGrid.Selected.Rows[0].ListIndex].Tag;
                if (oID != null)
                {
                    IJTXJobHold ipJobHold = GetHoldByID(Convert.ToInt32(oID));
                    if (ipJobHold != null)
                    {
                        promptViewJobHold prompt = new promptViewJobHold(ipJobHold);
                        prompt.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Users without the privilege get a warning instead of the dialog.
        /// </summary>
        private void button_addHold_Click(object sender, EventArgs e)
        {
            if (m_bCanManageHolds)
            {
                IJTXJob ipJob = m_jobCache.CachedJob;

                promptCreateHold prompt = new promptCreateHold(this.m_ipApplication.CurrentDatabase, ipJob);
                prompt.ShowDialog();
                if (prompt.DialogResult == DialogResult.OK)
                {
                    IJTXJobHold jobHold = prompt.JobHold;
                    if (jobHold != null)
                    {
                        // Database is storing datetime as utc. Utc needs to be specified
                        // so ToLocalTime function will perform an accurate conversion.
                        // Database is set to return datetime as utc to make conversion
                        // easier to be handled on the client tier.
                        DateTime holdDate = DateTime.SpecifyKind(jobHold.HoldDate, DateTimeKind.Utc);
                        // The new row is appended directly instead of reloading, so the current
                        // filter and sort are left as they are. The released-only filter gets no
                        // row for the new, active hold.
                        object[] objRow = { jobHold.ID.ToString(), jobHold.Type.Name, jobHold.HoldComments, ESRI.ArcGIS.JTX.Utilities.Constants.HOLD_STATUS_ACTIVE_YES, holdDate.ToLocalTime().ToLongDateString(), "" };
                        // The released-only filter gets no row for the new, active hold.
                        if (!radioButton_filterInactive.Checked)
                        {
                            UltraDataRow ultraRow = m_holdDataSource.Rows.Add(objRow);
                            ultraRow.Tag = jobHold.ID;
                        }
                        // Reloads the active set so that View and Release can find the new hold by
                        // ID.
                        m_ipActiveHolds = ((IJTXJobHolds)ipJob).Holds; // so that View and Release find the new hold

                        // Log hold added activity.
                        IPropertySet pPropSet = new PropertySetClass();
                        // The same property set, keyed "[HOLD]" with the hold ID, is used for both
                        // the activity log and the notification.
                        pPropSet.SetProperty("[HOLD]", jobHold.ID.ToString());
                        if (m_ipActivityAddHold != null) { ipJob.LogJobAction(this.m_ipActivityAddHold, pPropSet, ""); }

                        // notify workflow of hold change.
                        JobUtilities.SendNotification(ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_HOLD_ADDED, this.m_ipApplication.CurrentDatabase, ipJob, pPropSet);

                        if (OnJobUpdated != null)
                        {
                            OnJobUpdated(this, new JobUpdatedEventArgs());
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(this, ESRI.ArcGIS.JTXUI.Properties.Resources.MsgInsufficientPrivileges, "Privileges Notice", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
            }
        }

        /// <summary>
        /// The Release button is enabled only for a single data row whose Active value is the
        /// active constant (see m_holdGrid_AfterSelectChange).
        /// </summary>
        private void button_releaseHold_Click(object sender, EventArgs e)
        {
            if (this.m_holdGrid.Selected.Rows.Count == 1)
            {
                if (m_bCanManageHolds)
                {
                    IJTXJob ipJob = m_jobCache.CachedJob;
                    // Captured before the dialog; the row is edited at this index afterwards.
                    int iIndex = this.m_holdGrid.Selected.Rows[0].ListIndex;
                    object oID = this.m_holdDataSource.Rows[iIndex].Tag;
                    if (oID != null)
                    {
                        IJTXJobHold ipJobHold = GetHoldByID(Convert.ToInt32(oID));
                        if (ipJobHold != null)
                        {
                            promptReleaseHold prompt = new promptReleaseHold(ipJob as IJTXJobHolds, ipJobHold);
                            if (prompt.ShowDialog() == DialogResult.OK)
                            {
                                // Under the active-only filter, the released hold no longer
                                // belongs in the grid, so its row is removed. Other filters keep
                                // the row and mark it released.
                                if (radioButton_filterActive.Checked)
                                {
                                    this.m_holdDataSource.Rows.RemoveAt(iIndex);
                                }
                                else
                                {
                                    this.m_holdDataSource.Rows[iIndex]["Active"] = ESRI.ArcGIS.JTX.Utilities.Constants.HOLD_STATUS_ACTIVE_NO;
                                    // ReleasedBy is read after the dialog closes, so it reflects
                                    // the release just made.
                                    string sReleasedBy = ConfigurationCache.GetFullnameFromUsername(ipJobHold.ReleasedBy);
                                    if (string.IsNullOrEmpty(sReleasedBy)) { sReleasedBy = ipJobHold.ReleasedBy; }
                                    this.m_holdDataSource.Rows[iIndex]["ReleasedBy"] = sReleasedBy;
                                }

                                // Log hold released activity.
                                IPropertySet pPropSet = new PropertySetClass();
                                pPropSet.SetProperty("[HOLD]", ipJobHold.ID.ToString());
                                if (m_ipActivityReleaseHold != null) { ipJob.LogJobAction(this.m_ipActivityReleaseHold, pPropSet, ""); }

                                // notify workflow of hold change.
                                JobUtilities.SendNotification(ESRI.ArcGIS.JTX.Utilities.Constants.NOTIF_HOLD_RELEASED, this.m_ipApplication.CurrentDatabase, ipJob, pPropSet);

                                if (OnJobUpdated != null)
                                {
                                    OnJobUpdated(this, new JobUpdatedEventArgs());
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show(this, ESRI.ArcGIS.JTXUI.Properties.Resources.MsgInsufficientPrivileges, "Privileges Notice", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                }
            }
        }

        /// <summary>
        /// View is enabled for any selected data row, and Release only when that row is still
        /// active. A group-by row has a negative ListIndex, so it disables both buttons.
        /// </summary>
        private void m_holdGrid_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            if (this.m_holdGrid.Selected.Rows.Count > 0)
            {
                int iIndex = this.m_holdGrid.Selected.Rows[0].ListIndex;
                if (iIndex >= 0)
                {
                    this.button_viewHold.Enabled = true;
                    this.button_releaseHold.Enabled = ((string)this.m_holdDataSource.Rows[iIndex]["Active"] == ESRI.ArcGIS.JTX.Utilities.Constants.HOLD_STATUS_ACTIVE_YES);
                }
                else
                {
                    this.button_viewHold.Enabled = false;
                    this.button_releaseHold.Enabled = false;
                }
            }
            else
            {
                this.button_viewHold.Enabled = false;
                this.button_releaseHold.Enabled = false;
            }
        }

        /// <summary>
        /// The context menu appears on right-click only while a job is cached.
        /// </summary>
        private void m_holdGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_jobCache.IsJobCached && e.Button == MouseButtons.Right)
            {
                // Ungroup is enabled whenever SortedColumns has any entry, including a plain
                // header sort.
                this.menuItem_ungroupColumns.Enabled = (!(this.m_holdGrid.DisplayLayout.Bands[0].SortedColumns.Count == 0));

                this.contextMenuStrip.Show(this, e.X, e.Y);
            }
        }

        private void m_holdGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.button_viewHold_Click(sender, e);
        }
        /// <summary>
        /// Clears all sorting, then groups ascending by the chosen column, so only one column is
        /// grouped at a time.
        /// </summary>
        private void menuItem_groupColumns_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string sColumnkey = e.ClickedItem.Text;
            this.m_holdGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
            this.m_holdGrid.DisplayLayout.Bands[0].SortedColumns.Add(sColumnkey, true, true);
        }
        private void menuItem_ungroupColumns_Click(object sender, EventArgs e)
        {
            // Removes every grouping and every sort, including sorts set by clicking headers.
            this.m_holdGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
        }  

        /// <summary>
        /// Runs the load that RefreshJob skipped while the panel was hidden. The null check covers
        /// VisibleChanged firing before the constructor creates the cache.
        /// </summary>
        private void subpanelHolds_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && !this.Disposing && (m_jobCache != null) && m_jobCache.IsJobCached)
            {
                this.RefreshJob();
            }
        }

        #region IJTXJobPanel Members

        /// <summary>
        /// Implemented explicitly, so callers that go through IJTXJobPanel get the control's Name.
        /// </summary>
        string IJTXJobPanel.Name
        {
            get { return this.Name; }
        }

        #endregion
    }
}
#pragma warning restore 1591
