/*
 * A caption label and a drop-down list restricted to its own items (DropDownList style). The
 * list's selection changes are forwarded as this control's own event, with the control itself as
 * sender, so a handler can read Index to tell which level changed.
 */
using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// One level of a table list: a caption label and a drop-down list of values.
    /// </summary>
    internal class CtrlDropdownBase : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.Label lblPropertyName;
        internal System.Windows.Forms.ComboBox cboItems;
        private int m_iIndex;

        /// <summary>
        /// Raised, with this control as sender, when the list's selected index changes.
        /// </summary>
        public event EventHandler ItemsSelectedIndexChanged;

        public CtrlDropdownBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The level of this list in its table list, from 0.
        /// </summary>
        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        /// <summary>
        /// The sender is this control rather than the combo box, so one handler shared by several
        /// levels can tell them apart by Index.
        /// </summary>
        private void cboItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ItemsSelectedIndexChanged != null) ItemsSelectedIndexChanged(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlDropdownBase));
            this.lblPropertyName = new System.Windows.Forms.Label();
            this.cboItems = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblPropertyName
            // 
            resources.ApplyResources(this.lblPropertyName, "lblPropertyName");
            this.lblPropertyName.Name = "lblPropertyName";
            // 
            // cboItems
            // 
            resources.ApplyResources(this.cboItems, "cboItems");
            this.cboItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboItems.Name = "cboItems";
            this.cboItems.SelectedIndexChanged += new System.EventHandler(this.cboItems_SelectedIndexChanged);
            // 
            // CtrlDropdownBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboItems);
            this.Controls.Add(this.lblPropertyName);
            this.Name = "CtrlDropdownBase";
            this.ResumeLayout(false);
        }
    }
}
