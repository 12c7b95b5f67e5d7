/*
 * Modal picker that lists the versions from a version enumeration and returns the full name of the
 * one the user chooses. The constructor relabels the designer's columns from resources, disables
 * OK and fills the list. ItemSelectionChanged keeps OK enabled only while exactly one row is
 * selected. OK or a double-click copies the chosen row's Tag, the full version name, into Version
 * and closes with DialogResult.OK; Cancel closes with Cancel and leaves Version empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;
using ESRI.ArcGIS.JTXUI.Properties;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTXUI
{
    public class promptSelectVersion : Form
    {
        public promptSelectVersion(IEnumVersionInfo ipEnumVersionInfo)
        {
            InitializeComponent();

            m_versionListView.MainColumn.Text = ESRI.ArcGIS.JTXUI.Properties.Resources.ManageVersionsNameCol;
            // Sub-item columns are looked up by the keys assigned in InitializeComponent, so these
            // keys must match the ones there.
            m_versionListView.SubItemColumns["SubItemColumn 0"].Text = ESRI.ArcGIS.JTXUI.Properties.Resources.ManageVersionsOwnerCol;
            m_versionListView.SubItemColumns["SubItemColumn 1"].Text = ESRI.ArcGIS.JTXUI.Properties.Resources.ManageVersionsAccessCol;
            button_okay.Enabled = false;
            button_cancel.Enabled = true;

            PopulateVersionList(ipEnumVersionInfo);
        }

        /// <summary>
        /// Stays empty unless OK or a double-click picked a row, so callers should check
        /// DialogResult before using it.
        /// </summary>
        private string m_strSelectedVersion = "";
        public string Version
        {
            get { return m_strSelectedVersion; }
        }

        private void PopulateVersionList(IEnumVersionInfo ipEnumVersionInfo)
        {

            IVersionInfo currentVersionInfo = null;

            m_versionList = new List<String>();

            // Enumerate versions and add them to the list view.
            ipEnumVersionInfo.Reset();
            while ((currentVersionInfo = ipEnumVersionInfo.Next()) != null)
            {       
                String versionName = currentVersionInfo.VersionName;

                // Splits the version name into owner and short version names
                String versionOwnerName = versionName.Substring(0, versionName.IndexOf('.'));
                String versionShortName = versionName.Substring(versionName.IndexOf('.') + 1);
                String accessString = "";

                m_versionList.Add(versionName);

                // An access level outside these three cases leaves the access column blank.
                switch (currentVersionInfo.Access)
                {
                    case ESRI.ArcGIS.Geodatabase.esriVersionAccess.esriVersionAccessPrivate:
                        accessString = ESRI.ArcGIS.JTXUI.Properties.Resources.VersionAccessPrivate;
                        break;
                    case ESRI.ArcGIS.Geodatabase.esriVersionAccess.esriVersionAccessProtected:
                        accessString = ESRI.ArcGIS.JTXUI.Properties.Resources.VersionAccessProtected;
                        break;
                    case ESRI.ArcGIS.Geodatabase.esriVersionAccess.esriVersionAccessPublic:
                        accessString = ESRI.ArcGIS.JTXUI.Properties.Resources.VersionAccessPublic;
                        break;
                }

                UltraListViewItem item = new UltraListViewItem(versionShortName,
                                                               new string[] { versionOwnerName,
                                                               accessString });

                // The full owner-qualified name goes in Tag because the visible column shows only
                // the short name, and Tag is what both selection paths return.
                item.Tag = versionName;
                m_versionListView.Items.Add(item);                
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinListView.UltraListView m_versionListView;
        private Button button_cancel;
        private Button button_okay;
        private List<string> m_versionList;

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(promptSelectVersion));
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn SubItemColumn0 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("SubItemColumn 0");
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn SubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("SubItemColumn 1");
            this.m_versionListView = new Infragistics.Win.UltraWinListView.UltraListView();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_okay = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_versionListView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_versionListView
            // 
            resources.ApplyResources(this.m_versionListView, "m_versionListView");
            this.m_versionListView.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.m_versionListView.MainColumn.AllowMoving = Infragistics.Win.DefaultableBoolean.True;
            this.m_versionListView.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.True;
            this.m_versionListView.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.m_versionListView.MainColumn.Text = "Name";
            this.m_versionListView.MainColumn.Width = 110;
            this.m_versionListView.Name = "m_versionListView";
            SubItemColumn0.Key = "SubItemColumn 0";
            SubItemColumn0.Text = "Owner";
            SubItemColumn0.Width = 90;
            SubItemColumn1.Key = "SubItemColumn 1";
            SubItemColumn1.Text = "Access";
            SubItemColumn1.Width = 90;
            this.m_versionListView.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            SubItemColumn0,
            SubItemColumn1});
            this.m_versionListView.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.m_versionListView.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);
            this.m_versionListView.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler(this.m_versionListView_ItemSelectionChanged);
            this.m_versionListView.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.m_versionListView_ItemDoubleClick);
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_okay
            // 
            resources.ApplyResources(this.button_okay, "button_okay");
            this.button_okay.Name = "button_okay";
            this.button_okay.UseVisualStyleBackColor = true;
            this.button_okay.Click += new System.EventHandler(this.button_okay_Click);
            // 
            // promptSelectVersion
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_okay);
            this.Controls.Add(this.m_versionListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "promptSelectVersion";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_versionListView)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void button_okay_Click(object sender, EventArgs e)
        {
            // Exactly one row must be selected; otherwise a warning is shown and the dialog stays
            // open.
            if (m_versionListView.SelectedItems.Count == 1)
            {
                m_strSelectedVersion = (string)m_versionListView.SelectedItems[0].Tag;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();                
            }
            else
            {
                MessageBox.Show(this,
                         ESRI.ArcGIS.JTXUI.Properties.Resources.SelectOneVersion,
                         ESRI.ArcGIS.JTXUI.Properties.Resources.InputNotice,
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Warning);
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // ControlBox is turned off in InitializeComponent, so the title bar has no close
            // button and this button is the in-form way out.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void m_versionListView_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Zero or several selected rows disable OK.
            button_okay.Enabled = (m_versionListView.SelectedItems.Count == 1);
        }

        /// <summary>
        /// If the user double-clicks on a version, then automatically select this version
        /// and close the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_versionListView_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
        {
            // Takes the double-clicked item directly, without the selection count check in
            // button_okay_Click.
            if (e.Item != null)
            {
                m_strSelectedVersion = (string)e.Item.Tag;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();   
            }
        }        
    }
}
