/*
 * Confirms deletion of a set of jobs, or of their maps or versions, and then carries out the
 * confirmed work. The caller sets JobIDs and DeleteType before the form loads. On load, the title,
 * label and version checkbox follow the deletion type, and each job is listed already checked. On
 * OK, each checked job may have its versions deleted (All, Version) or its map document deleted
 * (Map), and its ID goes into ProcessedJobIDs; for All, those jobs are then deleted from the
 * database. Cancel closes with DialogResult.Cancel and does nothing else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTXUI
{
    public class promptConfirmJobDeletion : Form
    {
        /// <summary>
        /// Chooses what the dialog deletes: All and Version go through version deletion, and Map
        /// only removes map documents.
        /// </summary>
        public enum DeletionType
        {
            All = 0,
            Map = 1,
            Version = 2
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_deletionAction;
        private Infragistics.Win.UltraWinListView.UltraListView listView_jobs;
        private System.Windows.Forms.Button button_okay;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.CheckBox checkBox_deleteVersion;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        private int[] m_jobIDs;
        /// <summary>
        /// IDs handled on OK, sized to the number of checked items; slots stay 0 for items whose
        /// Tag is not a job.
        /// </summary>
        private int[] m_processedJobs;
        private IJTXApplication m_ipApplication;
        private DeletionType m_eDelType;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a flow panel stacks the label, the checkable job list, the version
        /// checkbox and the button panel, with texts taken from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(promptConfirmJobDeletion));
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("Job Name");
            this.label_deletionAction = new System.Windows.Forms.Label();
            this.listView_jobs = new Infragistics.Win.UltraWinListView.UltraListView();
            this.button_okay = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.checkBox_deleteVersion = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.listView_jobs)).BeginInit();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_deletionAction
            // 
            resources.ApplyResources(this.label_deletionAction, "label_deletionAction");
            this.label_deletionAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label_deletionAction.Name = "label_deletionAction";
            // 
            // listView_jobs
            // 
            this.listView_jobs.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            resources.ApplyResources(this.listView_jobs, "listView_jobs");
            this.listView_jobs.MainColumn.Key = "Job ID";
            this.listView_jobs.MainColumn.Text = resources.GetString("listView_jobs.MainColumn.Text");
            this.listView_jobs.MainColumn.Width = 80;
            this.listView_jobs.Name = "listView_jobs";
            ultraListViewSubItemColumn1.Key = "Job Name";
            resources.ApplyResources(ultraListViewSubItemColumn1, "ultraListViewSubItemColumn1");
            ultraListViewSubItemColumn1.Width = 200;
            this.listView_jobs.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            ultraListViewSubItemColumn1});
            this.listView_jobs.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.listView_jobs.ViewSettingsDetails.AllowColumnMoving = false;
            this.listView_jobs.ViewSettingsDetails.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
            this.listView_jobs.ViewSettingsDetails.ColumnHeaderImageSize = new System.Drawing.Size(0, 0);
            this.listView_jobs.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);
            // 
            // button_okay
            // 
            resources.ApplyResources(this.button_okay, "button_okay");
            this.button_okay.Name = "button_okay";
            this.button_okay.UseVisualStyleBackColor = true;
            this.button_okay.Click += new System.EventHandler(this.button_okay_Click);
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // checkBox_deleteVersion
            // 
            resources.ApplyResources(this.checkBox_deleteVersion, "checkBox_deleteVersion");
            this.checkBox_deleteVersion.Checked = true;
            this.checkBox_deleteVersion.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_deleteVersion.Name = "checkBox_deleteVersion";
            this.checkBox_deleteVersion.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button_cancel);
            this.panel1.Controls.Add(this.button_okay);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label_deletionAction);
            this.flowLayoutPanel1.Controls.Add(this.listView_jobs);
            this.flowLayoutPanel1.Controls.Add(this.checkBox_deleteVersion);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // promptConfirmJobDeletion
            // 
            this.AcceptButton = this.button_okay;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ControlBox = false;
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "promptConfirmJobDeletion";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.promptConfirmJobDeletion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.listView_jobs)).EndInit();
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Column captions set from the resources are replaced with localized strings; "Job Name"
        /// must match the key given to the sub-item column in InitializeComponent.
        /// </summary>
        public promptConfirmJobDeletion(IJTXApplication ipApplication)
        {
            InitializeComponent();
            listView_jobs.MainColumn.Text = Properties.Resources.DelConfJobIDColumnName;
            listView_jobs.SubItemColumns["Job Name"].Text = Properties.Resources.DelConfJobNameColumnName;
            m_ipApplication = ipApplication;
        }

        /// <summary>
        /// Read on load; null leaves the list empty.
        /// </summary>
        public int[] JobIDs
        {
            set
            {
                this.m_jobIDs = value;
            }
        }

        public int[] ProcessedJobIDs
        {
            get
            {
                return m_processedJobs;
            }
        }

        /// <summary>
        /// Read on load and on OK; if never set, the field keeps 0, which is All.
        /// </summary>
        public DeletionType DeleteType
        {
            set { m_eDelType = value; }
        }

        private void promptConfirmJobDeletion_Load(object sender, EventArgs e)
        {
            // Space between the flow panel and the form's bottom, measured before content changes
            // so the final height keeps it. For example, a form of 300 with a panel of 260 keeps
            // 40, so panel1.Bottom 220 with margin 3 gives 263.
            int bottomMargins = this.Height - flowLayoutPanel1.Height;
            switch (this.m_eDelType) {
                case DeletionType.All:
                    this.Text = Properties.Resources.DelJobsTitle;
                    label_deletionAction.Text = Properties.Resources.DelJobsLabel;
                    checkBox_deleteVersion.Visible = true;
                    // The box is enabled and checked only for users holding the delete-version
                    // privilege.
                    checkBox_deleteVersion.Enabled = ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_DELETE_VERSION);
                    checkBox_deleteVersion.Checked = ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_DELETE_VERSION);
                    break;
                case DeletionType.Map:
                    this.Text = Properties.Resources.DelMapsTitle;
                    label_deletionAction.Text = Properties.Resources.DelMapsLabel;
                    checkBox_deleteVersion.Visible = false;
                    // Hidden and unchecked, so OK never deletes versions for Map.
                    checkBox_deleteVersion.Checked = false;
                    break;
                case DeletionType.Version:
                    this.Text = Properties.Resources.DelVerTitle;
                    label_deletionAction.Text = Properties.Resources.DelVerLabel;
                    checkBox_deleteVersion.Visible = false;
                    // Hidden but checked, so for Version any existing versions are deleted.
                    checkBox_deleteVersion.Checked = true;
                    break;
            }

            if (m_jobIDs != null) {
                // Each item shows the job ID with the job name as a sub-item, keeps the job in Tag
                // for the OK handler, and starts checked.
                IJTXJobSet jobs = m_ipApplication.CurrentDatabase.JobManager.GetJobs(ref m_jobIDs);
                IJTXJob job = null;
                jobs.Reset();
                while ((job = jobs.Next()) != null) {
                    object[] subItemRow = new object[] { job.Name };
                    UltraListViewItem item = new UltraListViewItem(job.ID.ToString(), subItemRow);
                    item.Tag = job;
                    item.CheckState = CheckState.Checked;
                    listView_jobs.Items.Add(item);
                }
            }
            // Resizes the form to end just below the button panel, keeping the margin measured
            // above.
            this.Height = panel1.Bottom + panel1.Margin.Bottom + bottomMargins;
        }

        /// <summary>
        /// Walks the checked items. For All and Version, versions are deleted when the box is
        /// checked and the job has one, so the else branch runs only for Map and deletes the map
        /// document. Errors are shown in message boxes, and the dialog still closes with OK.
        /// </summary>
        private void button_okay_Click(object sender, EventArgs e)
        {
            UltraListViewCheckedItemsCollection items = listView_jobs.CheckedItems;
            UltraListViewStateSpecificItemsCollectionBase.UltraListViewItemEnumerator enumerator = items.GetEnumerator();
            m_processedJobs = new int[items.Count];
            int i = 0;
            // Set again for each checked job. Once a credential prompt is cancelled or a version
            // delete fails, that job does not have its version name reset and is not stored.
            bool bContinue = true;
            while (enumerator.MoveNext()) {
                IJTXJob job = enumerator.Current.Tag as IJTXJob;
                if (job != null) {
                    bContinue = true;
                    if (this.m_eDelType == DeletionType.All || m_eDelType == DeletionType.Version) {
                        if (checkBox_deleteVersion.Checked && job.VersionExists()) {
                            try {
                                IJTXJob2 jtx = job as IJTXJob2;
                                // With password prompting, each data workspace version is deleted
                                // over a connection opened with credentials the user enters;
                                // otherwise, DeleteAllVersions removes them in one call.
                                if (ConfigurationCache.PromptSDEPassword) {
                                    IWorkspaceFactory sdeWorkspaceFactory = new SdeWorkspaceFactoryClass();
                                    IWorkspace workspace = null;
                                    IJTXDataWorkspaceNameSet nameSet = jtx.GetAllDataWorkspaceVersions();
                                    IJTXDataWorkspaceName name = null;
                                    nameSet.Reset();

                                    while ((name = nameSet.Next()) != null) {
                                        try {
                                            Forms.promptSDECredentials promptCredentials = new Forms.promptSDECredentials(name);
                                            if (promptCredentials.ShowDialog(this) == DialogResult.OK) {
                                                workspace = sdeWorkspaceFactory.Open(promptCredentials.PropertySet, 0);
                                                // The version to delete is named by the VERSION
                                                // property of the entered connection.
                                                jtx.DeleteVersionEx(workspace, name.DatabaseID, (string)promptCredentials.PropertySet.GetProperty("VERSION"));
                                                if (workspace != null) {
                                                    // Drops every COM reference to the workspace and
                                                    // forces a collection, so it is released now rather
                                                    // than at some later collection.
                                                    int objNum = System.Runtime.InteropServices.Marshal.ReleaseComObject(workspace);
                                                    while (objNum > 0) {
                                                        objNum = System.Runtime.InteropServices.Marshal.ReleaseComObject(workspace);
                                                    }
                                                    objNum = System.Runtime.InteropServices.Marshal.FinalReleaseComObject(workspace);
                                                    workspace = null;
                                                    GC.Collect();
                                                    GC.WaitForPendingFinalizers();
                                                }
                                            }
                                            else {
                                                // A cancelled prompt skips this workspace, but the
                                                // loop still prompts for the remaining ones.
                                                bContinue = false;
                                            }
                                            promptCredentials.Dispose();
                                        }
                                        catch (Exception) {
                                            MessageBox.Show(this, Properties.Resources.UnableToDeleteVersion, Properties.Resources.VersionError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            bContinue = false;
                                        }
                                    }

                                    if (bContinue) {
                                        // The version name is reset to the job type's naming
                                        // scheme only when every workspace was handled.
                                        job.VersionName = job.JobType.JobVersionNamingScheme;
                                    }
                                }
                                else {
                                    jtx.DeleteAllVersions();
                                }
                                if (bContinue) {
                                    // Stored only when version deletion was neither cancelled nor
                                    // failed; in the non-prompt path, bContinue is still true.
                                    job.Store();
                                }
                            }
                            catch (Exception ex) {
                                MessageBox.Show(this, ex.Message, Properties.Resources.ErrorVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }

                        // The ID is recorded even when version deletion failed or was skipped.
                        m_processedJobs[i++] = job.ID;
                    }
                    else if (this.m_eDelType == DeletionType.All || m_eDelType == DeletionType.Map) {
                        job.DeleteMXD();
                        m_processedJobs[i++] = job.ID;
                    }
                }
            }

            // For All, blob data is cleaned up before the jobs themselves are deleted. The length
            // equals the number of checked items, so it is zero only when none were checked.
            if (this.m_eDelType == DeletionType.All && m_processedJobs.Length > 0) {
                try {
                    JobUtilities.CleanUpJobBlob(this.m_ipApplication.CurrentDatabase, this.m_processedJobs);
                    this.m_ipApplication.CurrentDatabase.JobManager.DeleteJobs(ref this.m_processedJobs, true);
                }
                catch (Exception ex) {
                    MessageBox.Show(this, ex.Message, Properties.Resources.ErrorDeleting, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The form has no control box, so this button, which is also the CancelButton, is how the
        /// dialog closes without acting.
        /// </summary>
        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }

}
