namespace ESRI.ArcGIS.JTXUI
{
	partial class subpanelHistory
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelHistory));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date/Time", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("User");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Message");
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
			Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Date/Time");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("User");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Type");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Message");
			this.label1 = new System.Windows.Forms.Label();
			this.textBox_newComment = new System.Windows.Forms.TextBox();
			this.button_addComment = new System.Windows.Forms.Button();
			this.m_historyGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.m_historyDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItem_groupColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem_ungroupColumns = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.m_historyGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyDataSource)).BeginInit();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBox_newComment
			// 
			resources.ApplyResources(this.textBox_newComment, "textBox_newComment");
			this.textBox_newComment.Name = "textBox_newComment";
			this.textBox_newComment.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_newComment_KeyPress);
			// 
			// button_addComment
			// 
			resources.ApplyResources(this.button_addComment, "button_addComment");
			this.button_addComment.Name = "button_addComment";
			this.button_addComment.UseVisualStyleBackColor = true;
			this.button_addComment.Click += new System.EventHandler(this.button_addComment_Click);
			// 
			// m_historyGrid
			// 
			resources.ApplyResources(this.m_historyGrid, "m_historyGrid");
			this.m_historyGrid.DataSource = this.m_historyDataSource;
			appearance1.BackColor = System.Drawing.Color.White;
			appearance1.BackColor2 = System.Drawing.Color.FromArgb(221, 221, 221);
			appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance1.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			this.m_historyGrid.DisplayLayout.AddNewBox.Appearance = appearance1;
			this.m_historyGrid.DisplayLayout.AddNewBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			appearance2.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			appearance2.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance2.ImageBackground")));
			appearance2.ImageBackgroundAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			appearance2.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			appearance2.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_historyGrid.DisplayLayout.AddNewBox.ButtonAppearance = appearance2;
			this.m_historyGrid.DisplayLayout.AddNewBox.ButtonConnectorColor = System.Drawing.Color.FromArgb(21, 27, 85);
			this.m_historyGrid.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
			appearance3.BackColor = System.Drawing.Color.White;
			this.m_historyGrid.DisplayLayout.Appearance = appearance3;
			this.m_historyGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
			resources.ApplyResources(ultraGridColumn1, "ultraGridColumn1");
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn1.Width = 167;
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridColumn2.Width = 183;
			ultraGridColumn3.Header.VisiblePosition = 2;
			ultraGridColumn3.Width = 195;
			ultraGridColumn4.Header.VisiblePosition = 3;
			ultraGridColumn4.Width = 192;
			ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4});
			this.m_historyGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this.m_historyGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance4.BackColor = System.Drawing.Color.FromArgb(21, 27, 85);
			appearance4.FontData.Name = resources.GetString("resource.Name");
			appearance4.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints")));
			appearance4.ForeColor = System.Drawing.Color.White;
			appearance4.TextHAlign = Infragistics.Win.HAlign.Right;
			this.m_historyGrid.DisplayLayout.CaptionAppearance = appearance4;
			this.m_historyGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.m_historyGrid.DisplayLayout.FixedHeaderOffImage = ((System.Drawing.Image)(resources.GetObject("m_historyGrid.DisplayLayout.FixedHeaderOffImage")));
			this.m_historyGrid.DisplayLayout.FixedHeaderOnImage = ((System.Drawing.Image)(resources.GetObject("m_historyGrid.DisplayLayout.FixedHeaderOnImage")));
			this.m_historyGrid.DisplayLayout.FixedRowOffImage = ((System.Drawing.Image)(resources.GetObject("m_historyGrid.DisplayLayout.FixedRowOffImage")));
			this.m_historyGrid.DisplayLayout.FixedRowOnImage = ((System.Drawing.Image)(resources.GetObject("m_historyGrid.DisplayLayout.FixedRowOnImage")));
			appearance5.FontData.BoldAsString = resources.GetString("resource.BoldAsString");
			appearance5.FontData.Name = resources.GetString("resource.Name1");
			appearance5.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints1")));
			appearance5.ForeColor = System.Drawing.Color.FromArgb(60, 127, 177);
			appearance5.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
			appearance5.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 3);
			appearance5.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_historyGrid.DisplayLayout.GroupByBox.Appearance = appearance5;
			appearance6.ForeColor = System.Drawing.SystemColors.GrayText;
			this.m_historyGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance6;
			this.m_historyGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.m_historyGrid.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.m_historyGrid.DisplayLayout.GroupByBox.Hidden = true;
			appearance7.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance7.BackColor2 = System.Drawing.SystemColors.Control;
			appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance7.ForeColor = System.Drawing.SystemColors.GrayText;
			this.m_historyGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance7;
			this.m_historyGrid.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
			this.m_historyGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.m_historyGrid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance8.BackColor = System.Drawing.SystemColors.Window;
			appearance8.ForeColor = System.Drawing.SystemColors.ControlText;
			this.m_historyGrid.DisplayLayout.Override.ActiveCellAppearance = appearance8;
			appearance9.BackColor = System.Drawing.SystemColors.Highlight;
			appearance9.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.m_historyGrid.DisplayLayout.Override.ActiveRowAppearance = appearance9;
			this.m_historyGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.m_historyGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinBand;
			this.m_historyGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
			this.m_historyGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.m_historyGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.m_historyGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
			this.m_historyGrid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.RaisedSoft;
			this.m_historyGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
			this.m_historyGrid.DisplayLayout.Override.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
			appearance10.BackColor = System.Drawing.Color.Transparent;
			this.m_historyGrid.DisplayLayout.Override.CardAreaAppearance = appearance10;
			appearance11.BorderColor = System.Drawing.Color.Transparent;
			appearance11.FontData.Name = resources.GetString("resource.Name2");
			this.m_historyGrid.DisplayLayout.Override.CellAppearance = appearance11;
			appearance12.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			appearance12.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance12.ImageBackground")));
			appearance12.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			appearance12.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_historyGrid.DisplayLayout.Override.CellButtonAppearance = appearance12;
			this.m_historyGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.m_historyGrid.DisplayLayout.Override.CellPadding = 0;
			this.m_historyGrid.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
			appearance13.BackColor = System.Drawing.Color.FromArgb(240, 248, 251);
			this.m_historyGrid.DisplayLayout.Override.FilterCellAppearance = appearance13;
			appearance14.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			appearance14.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance14.ImageBackground")));
			appearance14.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			this.m_historyGrid.DisplayLayout.Override.FilterClearButtonAppearance = appearance14;
			appearance15.BackColor = System.Drawing.Color.FromArgb(251, 251, 251);
			appearance15.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
			this.m_historyGrid.DisplayLayout.Override.FilterRowPromptAppearance = appearance15;
			appearance16.BackColor = System.Drawing.SystemColors.Control;
			appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance16.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance16.BorderColor = System.Drawing.SystemColors.Window;
			this.m_historyGrid.DisplayLayout.Override.GroupByRowAppearance = appearance16;
			appearance17.BackGradientStyle = Infragistics.Win.GradientStyle.None;
			appearance17.FontData.BoldAsString = resources.GetString("resource.BoldAsString1");
			appearance17.FontData.Name = resources.GetString("resource.Name3");
			appearance17.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints2")));
			appearance17.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
			appearance17.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance17.ImageBackground")));
			appearance17.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Tiled;
			appearance17.TextHAlign = Infragistics.Win.HAlign.Left;
			appearance17.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
			this.m_historyGrid.DisplayLayout.Override.HeaderAppearance = appearance17;
			this.m_historyGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.m_historyGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance18.BackColor = System.Drawing.Color.FromArgb(224, 241, 249);
			this.m_historyGrid.DisplayLayout.Override.RowAlternateAppearance = appearance18;
			appearance19.BorderColor = System.Drawing.Color.Transparent;
			this.m_historyGrid.DisplayLayout.Override.RowAppearance = appearance19;
			appearance20.BackColor = System.Drawing.Color.White;
			this.m_historyGrid.DisplayLayout.Override.RowSelectorAppearance = appearance20;
			this.m_historyGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance21.BorderColor = System.Drawing.Color.Transparent;
			appearance21.ForeColor = System.Drawing.Color.Black;
			this.m_historyGrid.DisplayLayout.Override.SelectedCellAppearance = appearance21;
			appearance22.BackColor = System.Drawing.SystemColors.Highlight;
			appearance22.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.m_historyGrid.DisplayLayout.Override.SelectedRowAppearance = appearance22;
			this.m_historyGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.m_historyGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.m_historyGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			appearance23.BackColor = System.Drawing.SystemColors.ControlLight;
			this.m_historyGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance23;
			appearance24.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 4, 2, 4);
			appearance24.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook1.Appearance = appearance24;
			appearance25.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance25.ImageBackground")));
			appearance25.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(3, 2, 3, 2);
			scrollBarLook1.AppearanceHorizontal = appearance25;
			appearance26.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance26.ImageBackground")));
			appearance26.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 3, 2, 3);
			appearance26.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook1.AppearanceVertical = appearance26;
			appearance27.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance27.ImageBackground")));
			appearance27.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 1);
			scrollBarLook1.TrackAppearanceHorizontal = appearance27;
			appearance28.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance28.ImageBackground")));
			appearance28.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 0, 1, 0);
			appearance28.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook1.TrackAppearanceVertical = appearance28;
			this.m_historyGrid.DisplayLayout.ScrollBarLook = scrollBarLook1;
			this.m_historyGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.m_historyGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.m_historyGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			this.m_historyGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this.m_historyGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.m_historyGrid.Name = "m_historyGrid";
			this.m_historyGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_historyGrid_MouseUp);
			// 
			// m_historyDataSource
			// 
			ultraDataColumn1.DataType = typeof(System.DateTime);
			this.m_historyDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4});
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_groupColumns,
            this.menuItem_ungroupColumns});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			// 
			// menuItem_groupColumns
			// 
			this.menuItem_groupColumns.Name = "menuItem_groupColumns";
			resources.ApplyResources(this.menuItem_groupColumns, "menuItem_groupColumns");
			this.menuItem_groupColumns.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuItem_groupColumns_DropDownItemClicked);
			// 
			// menuItem_ungroupColumns
			// 
			this.menuItem_ungroupColumns.Name = "menuItem_ungroupColumns";
			resources.ApplyResources(this.menuItem_ungroupColumns, "menuItem_ungroupColumns");
			this.menuItem_ungroupColumns.Click += new System.EventHandler(this.menuItem_ungroupColumns_Click);
			// 
			// subpanelHistory
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.m_historyGrid);
			this.Controls.Add(this.button_addComment);
			this.Controls.Add(this.textBox_newComment);
			this.Controls.Add(this.label1);
			this.DoubleBuffered = true;
			this.Name = "subpanelHistory";
			this.VisibleChanged += new System.EventHandler(this.subpanelHistory_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.m_historyGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyDataSource)).EndInit();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox_newComment;
		private System.Windows.Forms.Button button_addComment;
		private Infragistics.Win.UltraWinGrid.UltraGrid m_historyGrid;
		private Infragistics.Win.UltraWinDataSource.UltraDataSource m_historyDataSource;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem menuItem_groupColumns;
		private System.Windows.Forms.ToolStripMenuItem menuItem_ungroupColumns;
	}
}
