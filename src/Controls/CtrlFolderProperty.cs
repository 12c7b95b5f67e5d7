/*
 * Shows one folder-path property of an auxiliary record as a label, a text box and a browse
 * button. SetPropertyValue loads the value, the read-only state and the required styling, then
 * keeps the record and index. After that, each text change, typed or picked in the folder dialog,
 * is written back to the record and announced through PropertyUpdated. The browse icon is one
 * bitmap shared by all instances.
 */
using System; 
using System.Drawing;
using System.Windows.Forms; 
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI.Properties;
using ESRI.ArcGIS.Geodatabase; 
 
namespace ESRI.ArcGIS.JTXUI.Controls
{
    internal class CtrlFolderProperty : UserControl, IExtendedPropertyControl
    {
        #region Static fields

        /// <summary>
        /// Shared by every instance, so the resource bitmap is made transparent only once, by the
        /// first control created.
        /// </summary>
        private static Bitmap m_pBrowseIcon;

        #endregion

        #region Member variables

        private IWorkspace m_pWorkspace;
        private IJTXAuxRecord2 m_pAuxRecord;
        private int m_iIndex; 

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cmdBrowse;
        private System.Windows.Forms.Label lblPropertyName;
        private System.Windows.Forms.TextBox txtBoxValue;

        #endregion

        #region Constructor and Destructor

        public CtrlFolderProperty()
        {
            InitializeComponent();

            if (m_pBrowseIcon == null)
            {
                m_pBrowseIcon = Resources.OpenFolderBitmap;
                // The top-left pixel's color is taken as the background and made transparent.
                m_pBrowseIcon.MakeTransparent(m_pBrowseIcon.GetPixel(0, 0));
            }
            cmdBrowse.Image = m_pBrowseIcon;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlFolderProperty));
            this.cmdBrowse = new System.Windows.Forms.Button();
            this.lblPropertyName = new System.Windows.Forms.Label();
            this.txtBoxValue = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // cmdBrowse
            // 
            resources.ApplyResources(this.cmdBrowse, "cmdBrowse");
            this.cmdBrowse.Name = "cmdBrowse";
            this.cmdBrowse.UseVisualStyleBackColor = true;
            this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
            // 
            // lblPropertyName
            // 
            resources.ApplyResources(this.lblPropertyName, "lblPropertyName");
            this.lblPropertyName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPropertyName.Name = "lblPropertyName";
            // 
            // txtBoxValue
            // 
            resources.ApplyResources(this.txtBoxValue, "txtBoxValue");
            this.txtBoxValue.HideSelection = false;
            this.txtBoxValue.Name = "txtBoxValue";
            this.txtBoxValue.TextChanged += new System.EventHandler(this.txtBoxValue_TextChanged);
            // 
            // CtrlFolderProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmdBrowse);
            this.Controls.Add(this.lblPropertyName);
            this.Controls.Add(this.txtBoxValue);
            this.Name = "CtrlFolderProperty";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Event handler preparation

        /// <summary>
        /// Backing delegate for PropertyUpdated; it is null while nobody has subscribed, which is
        /// why the raise below checks it.
        /// </summary>
        private ExtPropUpdatedEventHandler m_propertyUpdated;

        public event ExtPropUpdatedEventHandler PropertyUpdated
        {
            add
            {
                m_propertyUpdated += value;
            }
            remove
            {
                m_propertyUpdated -= value;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Writes are skipped until SetPropertyValue has stored a record, and whenever the record
        /// reports the index as not updatable.
        /// </summary>
        private void txtBoxValue_TextChanged(object sender, EventArgs e)
        {
            // Do nothing if no auxrecord has been set yet, or if the value cannot be updated
            if (m_pAuxRecord == null || !m_pAuxRecord.get_CanUpdate(m_iIndex))
                return;

            // Update the record's value 
            m_pAuxRecord.set_Data(m_iIndex, txtBoxValue.Text);

            //Raise an event that the property has been updated
            if (m_propertyUpdated != null)
            {
                // The argument flags whether the box is now empty, e.g. clearing the path raises
                // the event with true.
                m_propertyUpdated(this, new ExtPropChangedArgs(string.IsNullOrEmpty(txtBoxValue.Text)));
            }
        }

        private void cmdBrowse_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            folderBrowser.ShowNewFolderButton = true;
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                // Assigning Text fires txtBoxValue_TextChanged, so a picked folder reaches the
                // record and raises PropertyUpdated the same way typing does; cancelling the
                // dialog leaves the value unchanged.
                txtBoxValue.Text = folderBrowser.SelectedPath;
            }
        }

        #endregion

        #region IExtendedPropertyControl Members

        public void SetPropertyValue(IWorkspace pWorkspace, IJTXAuxRecord pAuxRecord, int index)
        {
            // A DBNull or empty value shows as an empty box; any other value is cast to string.
            object valObject = pAuxRecord.get_Data(index);
            if (valObject != System.DBNull.Value && (string)valObject != "")
                txtBoxValue.Text = (string)valObject;
            else
                txtBoxValue.Text = "";

            bool bCanUpdate = pAuxRecord.get_CanUpdate(index);

            // Disable user input if auxrecord is set to read-only.
            txtBoxValue.Enabled = bCanUpdate;
            cmdBrowse.Enabled = bCanUpdate;

            string prefix = "";
            // Required properties get a "*" prefix and a blue bold label, e.g. alias Folder
            // becomes *Folder.
            if (pAuxRecord.get_Required(index))
            {
                prefix = "*";
                lblPropertyName.ForeColor = Color.Blue;
                lblPropertyName.Font = new Font(lblPropertyName.Font,
                    lblPropertyName.Font.Style | FontStyle.Bold);
            }
            lblPropertyName.Text = prefix + pAuxRecord.get_PropAlias(index);

            // Store workspace, auxrecord, and index
            m_pWorkspace = pWorkspace;
            // The text box is filled above before the record is stored here, so on the first call
            // the TextChanged it fires finds no record and does not write the loaded value back.
            m_pAuxRecord = (IJTXAuxRecord2)pAuxRecord;
            m_iIndex = index;
        }

        public bool PropertyValueIsDefined
        {
            get
            {
                // if the text box is not empty (contains a value), then the value is defined
                return (!string.IsNullOrEmpty(txtBoxValue.Text));
            }
        }

        public bool IsRequired
        {
            // Reads from the record stored by SetPropertyValue, so that call must come first.
            get { return m_pAuxRecord.get_Required(m_iIndex); }
        }

        #endregion
    }
}
