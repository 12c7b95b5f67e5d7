/*
 * Dialog that names and stores a job query container, either an existing one or a new
 * sub-container created under a parent. Callers set QueryContainer, which records the current name
 * as a backup, or call InitializeQueryContainer with a parent, then show the form. Apply and OK go
 * through ApplyChanges, which creates the container if needed, renames it and stores it. Cancel
 * and closing both call Restore, which undoes an unstored rename or deletes a new container that
 * never stored.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI
{
    public class promptQueryContainer : Form
    {
        private IJTXJobQueryContainer m_pQueryContainer = null;
        private IJTXJobQueryContainer m_pParentContainer = null;
        /// <summary>
        /// Name captured by Backup; it stays null when no container existed yet, and Restore takes
        /// that as the mark of a new container.
        /// </summary>
        private string m_strBackupName;

        /// <summary>
        /// Set false at the start of each ApplyChanges and true only after Store succeeds; while it
        /// is true, Restore leaves the container alone.
        /// </summary>
        private bool m_bStoredSuccessfully;

        private System.Windows.Forms.Button cmdApply;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tbpProfile;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private System.ComponentModel.Container components;

        public promptQueryContainer()
        {
            InitializeComponent();
        }

        public void InitializeQueryContainer(IJTXJobQueryContainer pParentContainer)
        {
            m_pParentContainer = pParentContainer;
        }

        public IJTXJobQueryContainer QueryContainer
        {
            get
            {
                return m_pQueryContainer;
            }
            set
            {
                // Setting this before the form shows lets Backup record the starting name that
                // Restore falls back to.
                m_pQueryContainer = value;

                // backup the current state
                Backup();
            }
        }

        /// <summary>
        /// Opens modally with the name box and Apply disabled; OK still runs ApplyChanges with the
        /// loaded name.
        /// </summary>
        public void ViewContainer()
        {
            txtName.Enabled = false;
            cmdApply.Enabled = false;
            ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(promptQueryContainer));
            this.cmdApply = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbpProfile = new System.Windows.Forms.TabPage();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tbpProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdApply
            // 
            resources.ApplyResources(this.cmdApply, "cmdApply");
            this.cmdApply.Name = "cmdApply";
            this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tbpProfile);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tbpProfile
            // 
            this.tbpProfile.Controls.Add(this.txtName);
            this.tbpProfile.Controls.Add(this.lblName);
            resources.ApplyResources(this.tbpProfile, "tbpProfile");
            this.tbpProfile.Name = "tbpProfile";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // lblName
            // 
            this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // promptQueryContainer
            // 
            this.AcceptButton = this.cmdApply;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdApply);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "promptQueryContainer";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmQueryContainer_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmQueryContainer_Closing);
            this.tabControl1.ResumeLayout(false);
            this.tbpProfile.ResumeLayout(false);
            this.tbpProfile.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Event handlers

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // restore any changes
            Restore();

            // close the form
            this.DialogResult = DialogResult.Cancel;
        }

        private void cmdApply_Click(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private bool ApplyChanges()
        {
            // Need a name!
            if (txtName.Text == "" || (m_pQueryContainer == null && m_pParentContainer == null))
                return false;

            m_bStoredSuccessfully = false;
            try
            {
                if (m_pQueryContainer == null)
                    m_pQueryContainer = m_pParentContainer.CreateSubContainer();

                m_pQueryContainer.Name = txtName.Text;

                // Store it in the workspace
                m_pQueryContainer.Store();

                // backup the current state
                Backup();
            }
            catch (System.Runtime.InteropServices.COMException comExcept)
            {
                // Report an invalid column with a dedicated message, any other error with its own message
                if (comExcept.ErrorCode == unchecked ((int)0x8004152D))
                {
                    MessageBox.Show(ESRI.ArcGIS.JTXUI.Properties.Resources.InvalidColumn, ESRI.ArcGIS.JTXUI.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {    
                    MessageBox.Show(comExcept.Message);
                }
                
                // The flag stays false here, so a later Cancel or close undoes the in-memory
                // rename, e.g. renaming A to B with a failing Store reverts the name to A.
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            
            m_bStoredSuccessfully = true;

            return true;
        }

        /// <summary>
        /// The form closes only after a successful store; on failure the error has been shown and
        /// the dialog stays open.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Apply the changes and close the form
            if (ApplyChanges())
                this.DialogResult = DialogResult.OK;
        }

        #region Back up and restore
        private void Restore()
        {
            //restore from the backup store.
            if (!m_bStoredSuccessfully && m_pQueryContainer != null)
            {
                m_pQueryContainer.Name = m_strBackupName;
                // A new container from a failed ApplyChanges never got a backup name, so it is
                // removed from the parent.
                if (m_strBackupName == "" || m_strBackupName == null)
                {
                    //new container
                    m_pParentContainer.DeleteSubContainer(m_pQueryContainer);
                    // Clearing the reference makes the repeat call from the Closing handler, which
                    // follows Cancel, do nothing.
                    m_pQueryContainer = null;
                }
            }
            
        }

        private void Backup()
        {
            // backup the current state
            if (m_pQueryContainer != null)
            {
                m_strBackupName = m_pQueryContainer.Name;
            }       
        }

        #endregion

        #endregion

        private void frmQueryContainer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, including after OK, so Restore's own checks decide whether
            // anything is undone.
            Restore();
        }

        private void frmQueryContainer_Load(object sender, EventArgs e)
        {
            if (m_pQueryContainer != null)
            {
                txtName.Text = m_pQueryContainer.Name;
            }
        }
    }
}
