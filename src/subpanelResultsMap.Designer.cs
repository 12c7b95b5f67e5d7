namespace ESRI.ArcGIS.JTXUI
{
	partial class subpanelResultsMap
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelResultsMap));
			this.m_mapControl = new ESRI.ArcGIS.Controls.AxMapControl();
			this.m_toolbarControl = new ESRI.ArcGIS.Controls.AxToolbarControl();
			((System.ComponentModel.ISupportInitialize)(this.m_mapControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_toolbarControl)).BeginInit();
			this.SuspendLayout();
			// 
			// m_mapControl
			// 
			this.m_mapControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_mapControl.Location = new System.Drawing.Point(0, 26);
			this.m_mapControl.Name = "m_mapControl";
			this.m_mapControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_mapControl.OcxState")));
			this.m_mapControl.Size = new System.Drawing.Size(280, 220);
			this.m_mapControl.TabIndex = 0;
			// 
			// m_toolbarControl
			// 
			this.m_toolbarControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_toolbarControl.Location = new System.Drawing.Point(0, 0);
			this.m_toolbarControl.Name = "m_toolbarControl";
			this.m_toolbarControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_toolbarControl.OcxState")));
			this.m_toolbarControl.Size = new System.Drawing.Size(280, 28);
			this.m_toolbarControl.TabIndex = 1;
			// 
			// subpanelResultsMap
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_toolbarControl);
			this.Controls.Add(this.m_mapControl);
			this.Name = "subpanelResultsMap";
			this.Size = new System.Drawing.Size(280, 246);
			((System.ComponentModel.ISupportInitialize)(this.m_mapControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_toolbarControl)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private ESRI.ArcGIS.Controls.AxMapControl m_mapControl;
		private ESRI.ArcGIS.Controls.AxToolbarControl m_toolbarControl;
	}
}
