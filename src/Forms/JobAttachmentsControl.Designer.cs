namespace ESRI.ArcGIS.JTXUI.Forms
{
	partial class JobAttachmentsControl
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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobAttachmentsControl));
			Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("Path");
			Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn2 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("StorageType");
			this.listView_attachments = new Infragistics.Win.UltraWinListView.UltraListView();
			this.contextMenu_attachments = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItem_saveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.panel_buttons = new System.Windows.Forms.FlowLayoutPanel();
			this.button_addAttachment = new System.Windows.Forms.Button();
			this.button_deleteAttachment = new System.Windows.Forms.Button();
			this.button_open = new System.Windows.Forms.Button();
			this.button_saveAs = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.listView_attachments)).BeginInit();
			this.contextMenu_attachments.SuspendLayout();
			this.panel_buttons.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView_attachments
			// 
			this.listView_attachments.ContextMenuStrip = this.contextMenu_attachments;
			resources.ApplyResources(this.listView_attachments, "listView_attachments");
			this.listView_attachments.Name = "listView_attachments";
			resources.ApplyResources(ultraListViewSubItemColumn1, "ultraListViewSubItemColumn1");
			resources.ApplyResources(ultraListViewSubItemColumn2, "ultraListViewSubItemColumn2");
			this.listView_attachments.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
			ultraListViewSubItemColumn1,
			ultraListViewSubItemColumn2});
			this.listView_attachments.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
			this.listView_attachments.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler(this.listView_attachments_ItemSelectionChanged);
			this.listView_attachments.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.listView_attachments_ItemDoubleClick);
			// 
			// contextMenu_attachments
			// 
			this.contextMenu_attachments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuItem_saveAs});
			this.contextMenu_attachments.Name = "contextMenu_attachments";
			this.contextMenu_attachments.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_attachments_Opening);
			// 
			// menuItem_saveAs
			// 
			this.menuItem_saveAs.Name = "menuItem_saveAs";
			resources.ApplyResources(this.menuItem_saveAs, "menuItem_saveAs");
			this.menuItem_saveAs.Click += new System.EventHandler(this.menuItem_saveAs_Click);
			// 
			// panel_buttons
			// 
			resources.ApplyResources(this.panel_buttons, "panel_buttons");
			this.panel_buttons.AutoSize = true;
			this.panel_buttons.Controls.Add(this.button_addAttachment);
			this.panel_buttons.Controls.Add(this.button_deleteAttachment);
			this.panel_buttons.Controls.Add(this.button_open);
			this.panel_buttons.Controls.Add(this.button_saveAs);
			this.panel_buttons.Name = "panel_buttons";
			// 
			// button_addAttachment
			// 
			resources.ApplyResources(this.button_addAttachment, "button_addAttachment");
			this.button_addAttachment.Enabled = false;
			this.button_addAttachment.Name = "button_addAttachment";
			this.button_addAttachment.Click += new System.EventHandler(this.button_addAttachment_Click);
			// 
			// button_deleteAttachment
			// 
			resources.ApplyResources(this.button_deleteAttachment, "button_deleteAttachment");
			this.button_deleteAttachment.Enabled = false;
			this.button_deleteAttachment.Name = "button_deleteAttachment";
			this.button_deleteAttachment.Click += new System.EventHandler(this.button_deleteAttachment_Click);
			// 
			// button_open
			// 
			resources.ApplyResources(this.button_open, "button_open");
			this.button_open.Enabled = false;
			this.button_open.Name = "button_open";
			this.button_open.Click += new System.EventHandler(this.button_open_Click);
			// 
			// button_saveAs
			// 
			resources.ApplyResources(this.button_saveAs, "button_saveAs");
			this.button_saveAs.Enabled = false;
			this.button_saveAs.Name = "button_saveAs";
			this.button_saveAs.Click += new System.EventHandler(this.button_saveAs_Click);
			// 
			// JobAttachmentsControl
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.listView_attachments);
			this.Controls.Add(this.panel_buttons);
			this.Name = "JobAttachmentsControl";
			((System.ComponentModel.ISupportInitialize)(this.listView_attachments)).EndInit();
			this.contextMenu_attachments.ResumeLayout(false);
			this.panel_buttons.ResumeLayout(false);
			this.panel_buttons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		protected Infragistics.Win.UltraWinListView.UltraListView listView_attachments;
		protected System.Windows.Forms.ToolStripMenuItem menuItem_saveAs;
		protected System.Windows.Forms.Button button_addAttachment;
		protected System.Windows.Forms.Button button_deleteAttachment;
		protected System.Windows.Forms.Button button_open;
		protected System.Windows.Forms.Button button_saveAs;
		protected System.Windows.Forms.OpenFileDialog openFileDialog;
		protected System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.ContextMenuStrip contextMenu_attachments;
		private System.Windows.Forms.FlowLayoutPanel panel_buttons;
	}
}
