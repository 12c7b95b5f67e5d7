/*
 * Shows the versions of a versioned workspace in a list and lets the user pick one or create a new
 * one for a job. The constructor reads every version from the workspace and fills the list, with
 * each item's Tag holding the full qualified name. The Job property must be set before Create is
 * clicked, because creating a version goes through that job, and the setter also seeds the parent
 * version. OK turns the single selected item and its parent into Version and ParentVersion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI
{
	public class promptManageVersions : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinListView.UltraListView m_versionListView;
		private System.Windows.Forms.Button button_create;
		private System.Windows.Forms.Button button_okay;
		private System.Windows.Forms.Button button_cancel;
		private IJTXDatabase m_ipDatabase;
		/// <summary>
		/// Qualified name of the chosen or newly created version; empty until one is picked.
		/// </summary>
		private System.String m_strSelectedVersion = "";
		/// <summary>
		/// Parent of the chosen version; empty for a version that has no parent.
		/// </summary>
		private System.String m_strParentVersion = "";
		IJTXJob m_ipJob;
		private IWorkspace m_ipJTXDataWorkspace;
		private List<String> m_versionList;

		/// <summary>
		/// The workspace must implement IVersionedWorkspace. bCanCreateVersion only decides whether
		/// the Create button is enabled.
		/// </summary>
		public promptManageVersions(IJTXDatabase ipDatabase, IWorkspace ipJTXDataWorkspace, bool bCanCreateVersion)
		{
			InitializeComponent();

			// Replaces the designer's fixed column captions with localized ones; the keys must
			// match those given in InitializeComponent.
			m_versionListView.MainColumn.Text = Resources.ManageVersionsNameCol;
			m_versionListView.SubItemColumns["SubItemColumn 0"].Text = Resources.ManageVersionsOwnerCol;
			m_versionListView.SubItemColumns["SubItemColumn 1"].Text = Resources.ManageVersionsAccessCol;

			m_ipDatabase = ipDatabase;
			m_ipJTXDataWorkspace = ipJTXDataWorkspace;

			IVersionedWorkspace pVersionedWS = ipJTXDataWorkspace as IVersionedWorkspace;
			IEnumVersionInfo pEnumVersionInfo = pVersionedWS.Versions;

			this.PopulateVersionList(pEnumVersionInfo, bCanCreateVersion);
		}

		private void PopulateVersionList(IEnumVersionInfo ipEnumVersionInfo, bool bCanCreateVersion)
		{
			IVersionInfo ipVersionInfo = null;
			
			m_versionList = new List<string>();
			// Reset rewinds the enumerator so that Next starts from the first version.
			ipEnumVersionInfo.Reset();
			while ((ipVersionInfo = ipEnumVersionInfo.Next()) != null)
			{
                // Names are split at the first dot into owner and version, e.g. GIS.Edit1 gives
                // owner GIS and displayed name Edit1.
                string strVersionName = ipVersionInfo.VersionName;

                // Retrieve Owner. Client does not know about versioned names:
                string strOwner = strVersionName.Substring(0, strVersionName.IndexOf('.'));
                
                // Retrieve actual version name properly formatted:
                string strVersion = strVersionName.Substring(strVersionName.IndexOf('.') + 1);

                m_versionList.Add(strVersionName);
				
				// An access value outside the three cases below leaves the Access column empty.
				System.String strAccess = "";
				switch (ipVersionInfo.Access)
				{
					case esriVersionAccess.esriVersionAccessPrivate:
						strAccess = Resources.VersionAccessPrivate;
						break;
					case esriVersionAccess.esriVersionAccessProtected:
						strAccess = Resources.VersionAccessProtected;
						break;
					case esriVersionAccess.esriVersionAccessPublic:
						strAccess = Resources.VersionAccessPublic;
						break;
				}

				Infragistics.Win.UltraWinListView.UltraListViewItem item = new Infragistics.Win.UltraWinListView.UltraListViewItem(strVersion, new string[] { strOwner, strAccess });
                // The Tag keeps the qualified name because the displayed text drops the owner;
                // SelectVersion reads it back from here.
                item.Tag = strVersionName;

				m_versionListView.Items.Add(item);		
			}

			if (!bCanCreateVersion)
			{
				this.button_create.Enabled = false;
			}
		}

		/// <summary>
		/// Returns false unless exactly one item is selected. Otherwise it stores the qualified
		/// name and looks up that version's parent, using an empty string when there is none.
		/// </summary>
		private bool SelectVersion()
		{
			if (m_versionListView.SelectedItems.Count == 1)
			{
				m_strSelectedVersion = (System.String)(m_versionListView.SelectedItems[0]).Tag;

				IVersionedWorkspace pVersionedWS = m_ipJTXDataWorkspace as IVersionedWorkspace;
                IVersion pChildVersion = pVersionedWS.FindVersion(m_strSelectedVersion);
                m_strParentVersion = pChildVersion.HasParent() ? pChildVersion.VersionInfo.Parent.VersionName : "";
                return true;
            }
            return false;
        }

		private void button_create_Click(object sender, System.EventArgs e)
		{
			promptCreateVersion promptCreate = new promptCreateVersion();

			// When the job already has a version, the prompt is prefilled with the text after its
			// last dot, e.g. GIS.Job12 gives Job12; otherwise the job's own version name is
			// offered.
			if (m_ipJob.VersionExists())
			{
				System.String strJobVersion = m_ipJob.VersionName;
				System.String[] strNameParts = strJobVersion.Split('.');
				System.String strVersion = null;
				if (strNameParts != null && strNameParts.GetLength(0) > 0)
				{
					strVersion = strNameParts[strNameParts.GetLength(0) - 1];
				}
				else
				{
					strVersion = strJobVersion;
				}
				promptCreate.VersionName = strVersion;
            }
            else

			{
				promptCreate.VersionName = m_ipJob.VersionName;
			}


			if (promptCreate.ShowDialog(this) == DialogResult.OK)
			{
				// The job takes the entered name before CreateVersion runs and gets its
				// previous name back if creation throws.
				System.String strPreviousName = m_ipJob.VersionName;
				m_ipJob.VersionName = promptCreate.VersionName;
				IVersion pVersion = null;
				try
				{
					// default to public
					pVersion = m_ipJob.CreateVersion(esriVersionAccess.esriVersionAccessPublic);
					// Selection and parent are taken from the created version and the job, so the
					// caller can read them after the form closes.
					m_strSelectedVersion = pVersion.VersionName;
					m_strParentVersion = m_ipJob.ParentVersion;

					ESRI.ArcGIS.esriSystem.IPropertySet pPropSet = new ESRI.ArcGIS.esriSystem.PropertySetClass();
					pPropSet.SetProperty("[VERSION]", pVersion.VersionName);
					// The action is logged only if this activity type is configured; the
					// notification is sent either way.
					IJTXActivityType pActivityType = ConfigurationCache.GetActivityType(Constants.ACTTYPE_CREATE_VERSION);

					if (pActivityType != null)
					{
                        m_ipJob.LogJobAction(pActivityType, pPropSet, pVersion.VersionName);
					}

					JobUtilities.SendNotification(Constants.NOTIF_VERSION_CREATED, m_ipDatabase, this.m_ipJob, pPropSet);

					this.Close();
				}

				catch (Exception ex)
				{
					// The name is restored only when CreateVersion itself failed. A failure after
					// creation leaves the new name on the job and the form open.
					if (pVersion == null)
						m_ipJob.VersionName = strPreviousName;
					MessageBox.Show(this, ex.Message, Resources.VersionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			promptCreate.Dispose();
		}

		public System.String Version
		{
			get {return m_strSelectedVersion;}
			set {m_strSelectedVersion = value;}
		}

		public System.String ParentVersion
		{
		    get {return m_strParentVersion;}
		}

		public IJTXJob Job
		{
			// Setting the job overwrites ParentVersion with the job's parent.
			set { m_ipJob = value; m_strParentVersion = m_ipJob.ParentVersion;}
		}

		private void button_cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// The form closes with OK only after a valid selection; otherwise a warning is shown and
		/// the dialog stays open.
		/// </summary>
		private void button_okay_Click(object sender, System.EventArgs e)
		{
			if (this.SelectVersion())
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				MessageBox.Show(this, ESRI.ArcGIS.JTXUI.Properties.Resources.SelectOneVersion, ESRI.ArcGIS.JTXUI.Properties.Resources.InputNotice, 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}


		protected override void Dispose( bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}			
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// OK is the AcceptButton, so Enter runs the same selection check. Cancel is the
		/// CancelButton and carries DialogResult Cancel, so Escape closes the form the same way as
		/// the button.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(promptManageVersions));
			Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn3 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("SubItemColumn 0");
			Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn4 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("SubItemColumn 1");
			this.m_versionListView = new Infragistics.Win.UltraWinListView.UltraListView();
			this.button_create = new System.Windows.Forms.Button();
			this.button_okay = new System.Windows.Forms.Button();
			this.button_cancel = new System.Windows.Forms.Button();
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
			ultraListViewSubItemColumn3.Key = "SubItemColumn 0";
			ultraListViewSubItemColumn3.Text = "Owner";
			ultraListViewSubItemColumn3.Width = 90;
			ultraListViewSubItemColumn4.Key = "SubItemColumn 1";
			ultraListViewSubItemColumn4.Text = "Access";
			ultraListViewSubItemColumn4.Width = 90;
			this.m_versionListView.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            ultraListViewSubItemColumn3,
            ultraListViewSubItemColumn4});
			this.m_versionListView.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
			this.m_versionListView.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);
			// 
			// button_create
			// 
			resources.ApplyResources(this.button_create, "button_create");
			this.button_create.Name = "button_create";
			this.button_create.UseVisualStyleBackColor = true;
			this.button_create.Click += new System.EventHandler(this.button_create_Click);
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
			// promptManageVersions
			// 
			this.AcceptButton = this.button_okay;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_cancel;
			this.ControlBox = false;
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_okay);
			this.Controls.Add(this.button_create);
			this.Controls.Add(this.m_versionListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "promptManageVersions";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_versionListView)).EndInit();
			this.ResumeLayout(false);

		}
		// End Win Form Designer generated code


	}

}
