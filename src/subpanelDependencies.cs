/*
 * Shows the dependencies of one job in a grid and lets users with the right privilege create or
 * delete them. Attach stores the application and loads database-wide state: the dependency
 * manager, the privilege flag and the optional activity types. SetJob passes the job to a
 * JobCache, whose LoadJob callback fills the grid and sets the buttons, but RefreshJob loads only
 * while the panel is visible. The three radio buttons choose which dependency query fills the
 * grid, and changing them or showing the panel reloads it. Create and delete may log a job
 * activity, send a notification and raise OnJobUpdated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinScrollBar;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Shared;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTXUI
{
	/// <summary>
	/// Implements IJTXJobPanel as a read-only panel: it never reports dirty state, and Save, Undo
	/// and Redo throw.
	/// </summary>
	public class subpanelDependencies : System.Windows.Forms.UserControl, IJTXJobPanel
	{
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinGrid.UltraGrid m_dataGrid;
		private System.Windows.Forms.Button button_deleteDep;
		private System.Windows.Forms.Button button_createDep;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
		private System.Windows.Forms.RadioButton radioButton_filterDependent;
		private System.Windows.Forms.RadioButton radioButton_filterDependingOn;
		private System.Windows.Forms.RadioButton radioButton_filterAll;
		private Infragistics.Win.UltraWinDataSource.UltraDataSource m_dataSource;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem menuItem_groupColumns;
		private System.Windows.Forms.ToolStripMenuItem menuItem_ungroupColumns;

		/// <summary>
		/// Backing delegates for the public events; the button handlers invoke them after a
		/// dependency is created or deleted.
		/// </summary>
		private OnJobUpdatedEventHandler m_onJobUpdated;
		private OnJobInvalidatedEventHandler m_onJobInvalidated;

		/// <summary>
		/// Set by Attach; most members dereference it without a null check, so Attach must run
		/// before a job is loaded or a button is clicked.
		/// </summary>
		private IJTXApplication					m_ipApplication = null;

		/// <summary>
		/// Obtained with an as-cast from the job manager, so it is null if the manager does not
		/// implement the dependency interface.
		/// </summary>
		private IJTXJobDependencies				m_ipDependencies = null;

		/// <summary>
		/// Null when the configuration has no such activity type; creation then skips both logging
		/// and notification.
		/// </summary>
		private IJTXActivityType			m_ipActivityAddDependency = null;
		/// <summary>
		/// Null when the configuration has no such activity type; deletion then skips logging but
		/// still sends its notification.
		/// </summary>
		private IJTXActivityType			m_ipActivityDelDependency = null;

		/// <summary>
		/// Checked by both button handlers and folded into the buttons' Enabled state in LoadJob.
		/// </summary>
		private bool							m_bCanManageDependencies = false;

		/// <summary>
		/// Holds the current job; its callback is LoadJob, which runs when RefreshJob calls
		/// LoadCachedJob.
		/// </summary>
		private JobCache m_jobCache;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelDependencies));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Job ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Job Status");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Depend on Job");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Dependent Job Status");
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
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Job ID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Job Status");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Depend on Job");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Dependent Job Status");

            this.m_dataGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.m_dataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.button_deleteDep = new System.Windows.Forms.Button();
            this.button_createDep = new System.Windows.Forms.Button();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.radioButton_filterDependent = new System.Windows.Forms.RadioButton();
            this.radioButton_filterDependingOn = new System.Windows.Forms.RadioButton();
            this.radioButton_filterAll = new System.Windows.Forms.RadioButton();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItem_groupColumns = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_ungroupColumns = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_dataGrid
            // 
            resources.ApplyResources(this.m_dataGrid, "m_dataGrid");
            this.m_dataGrid.DataSource = this.m_dataSource;
            appearance1.BackColor = System.Drawing.Color.White;
            appearance1.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.AddNewBox.Appearance = appearance1;
            this.m_dataGrid.DisplayLayout.AddNewBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance2.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance2.ImageBackground")));
            appearance2.ImageBackgroundAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance2.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            appearance2.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.AddNewBox.ButtonAppearance = appearance2;
            this.m_dataGrid.DisplayLayout.AddNewBox.ButtonConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            this.m_dataGrid.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            appearance3.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Appearance = appearance3;
            this.m_dataGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 62;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 76;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 82;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Width = 113;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn5.Width = 158;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5});
            this.m_dataGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.m_dataGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance4.FontData.Name = resources.GetString("resource.Name");
            appearance4.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints")));
            appearance4.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "";
            this.m_dataGrid.DisplayLayout.CaptionAppearance = appearance4;
            this.m_dataGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.m_dataGrid.DisplayLayout.FixedHeaderOffImage = ((System.Drawing.Image)(resources.GetObject("m_dataGrid.DisplayLayout.FixedHeaderOffImage")));
            this.m_dataGrid.DisplayLayout.FixedHeaderOnImage = ((System.Drawing.Image)(resources.GetObject("m_dataGrid.DisplayLayout.FixedHeaderOnImage")));
            this.m_dataGrid.DisplayLayout.FixedRowOffImage = ((System.Drawing.Image)(resources.GetObject("m_dataGrid.DisplayLayout.FixedRowOffImage")));
            this.m_dataGrid.DisplayLayout.FixedRowOnImage = ((System.Drawing.Image)(resources.GetObject("m_dataGrid.DisplayLayout.FixedRowOnImage")));
            appearance5.FontData.BoldAsString = resources.GetString("resource.BoldAsString");
            appearance5.FontData.Name = resources.GetString("resource.Name1");
            appearance5.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints1")));
            appearance5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(127)))), ((int)(((byte)(177)))));
            appearance5.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
            appearance5.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 3);
            appearance5.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "";
            this.m_dataGrid.DisplayLayout.GroupByBox.Appearance = appearance5;
            appearance6.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance6;
            this.m_dataGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.m_dataGrid.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.m_dataGrid.DisplayLayout.GroupByBox.Hidden = true;
            appearance7.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance7.BackColor2 = System.Drawing.SystemColors.Control;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance7;
            this.m_dataGrid.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.m_dataGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.m_dataGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            appearance8.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
            resources.ApplyResources(appearance8, "appearance8");
            appearance8.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.ActiveCellAppearance = appearance8;
            appearance9.BackColor = System.Drawing.SystemColors.Highlight;
            appearance9.ForeColor = System.Drawing.SystemColors.HighlightText;
            resources.ApplyResources(appearance9.FontData, "appearance9.FontData");
            resources.ApplyResources(appearance9, "appearance9");
            appearance9.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.ActiveRowAppearance = appearance9;
            this.m_dataGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.m_dataGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinGroup;
            this.m_dataGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this.m_dataGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.m_dataGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.m_dataGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.m_dataGrid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.RaisedSoft;
            this.m_dataGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.m_dataGrid.DisplayLayout.Override.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            appearance10.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(appearance10.FontData, "appearance10.FontData");
            resources.ApplyResources(appearance10, "appearance10");
            appearance10.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.CardAreaAppearance = appearance10;
            appearance11.BorderColor = System.Drawing.Color.Transparent;
            appearance11.FontData.Name = resources.GetString("resource.Name2");
            resources.ApplyResources(appearance11, "appearance11");
            appearance11.ForceApplyResources = "";
            this.m_dataGrid.DisplayLayout.Override.CellAppearance = appearance11;
            appearance12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance12.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance12.ImageBackground")));
            appearance12.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            appearance12.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            resources.ApplyResources(appearance12.FontData, "appearance12.FontData");
            resources.ApplyResources(appearance12, "appearance12");
            appearance12.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.CellButtonAppearance = appearance12;
            this.m_dataGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.m_dataGrid.DisplayLayout.Override.CellPadding = 0;
            this.m_dataGrid.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
            appearance13.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(251)))));
            resources.ApplyResources(appearance13.FontData, "appearance13.FontData");
            resources.ApplyResources(appearance13, "appearance13");
            appearance13.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.FilterCellAppearance = appearance13;
            appearance14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance14.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance14.ImageBackground")));
            appearance14.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            resources.ApplyResources(appearance14.FontData, "appearance14.FontData");
            resources.ApplyResources(appearance14, "appearance14");
            appearance14.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.FilterClearButtonAppearance = appearance14;
            appearance15.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
            appearance15.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            resources.ApplyResources(appearance15.FontData, "appearance15.FontData");
            resources.ApplyResources(appearance15, "appearance15");
            appearance15.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.FilterRowPromptAppearance = appearance15;
            appearance16.BackColor = System.Drawing.SystemColors.Control;
            appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance16.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance16.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance16.FontData, "appearance16.FontData");
            resources.ApplyResources(appearance16, "appearance16");
            appearance16.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.GroupByRowAppearance = appearance16;
            appearance17.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance17.FontData.BoldAsString = resources.GetString("resource.BoldAsString1");
            appearance17.FontData.Name = resources.GetString("resource.Name3");
            appearance17.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints2")));
            appearance17.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            appearance17.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance17.ImageBackground")));
            appearance17.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Centered;
            resources.ApplyResources(appearance17, "appearance17");
            appearance17.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            appearance17.ForceApplyResources = "";
            this.m_dataGrid.DisplayLayout.Override.HeaderAppearance = appearance17;
            this.m_dataGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.m_dataGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance18.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(241)))), ((int)(((byte)(249)))));
            resources.ApplyResources(appearance18.FontData, "appearance18.FontData");
            resources.ApplyResources(appearance18, "appearance18");
            appearance18.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.RowAlternateAppearance = appearance18;
            appearance19.BorderColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(appearance19.FontData, "appearance19.FontData");
            resources.ApplyResources(appearance19, "appearance19");
            appearance19.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.RowAppearance = appearance19;
            appearance20.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance20.FontData, "appearance20.FontData");
            resources.ApplyResources(appearance20, "appearance20");
            appearance20.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.RowSelectorAppearance = appearance20;
            this.m_dataGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance21.BorderColor = System.Drawing.Color.Transparent;
            appearance21.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(appearance21.FontData, "appearance21.FontData");
            resources.ApplyResources(appearance21, "appearance21");
            appearance21.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.SelectedCellAppearance = appearance21;
            appearance22.BackColor = System.Drawing.SystemColors.Highlight;
            appearance22.ForeColor = System.Drawing.SystemColors.HighlightText;
            resources.ApplyResources(appearance22.FontData, "appearance22.FontData");
            resources.ApplyResources(appearance22, "appearance22");
            appearance22.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.SelectedRowAppearance = appearance22;
            this.m_dataGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.m_dataGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.m_dataGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance23.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(appearance23.FontData, "appearance23.FontData");
            resources.ApplyResources(appearance23, "appearance23");
            appearance23.ForceApplyResources = "FontData|";
            this.m_dataGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance23;
            appearance24.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 4, 2, 4);
            appearance24.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            resources.ApplyResources(appearance24.FontData, "appearance24.FontData");
            resources.ApplyResources(appearance24, "appearance24");
            appearance24.ForceApplyResources = "FontData|";
            scrollBarLook1.Appearance = appearance24;
            appearance25.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance25.ImageBackground")));
            appearance25.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(3, 2, 3, 2);
            resources.ApplyResources(appearance25.FontData, "appearance25.FontData");
            resources.ApplyResources(appearance25, "appearance25");
            appearance25.ForceApplyResources = "FontData|";
            scrollBarLook1.AppearanceHorizontal = appearance25;
            appearance26.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance26.ImageBackground")));
            appearance26.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 3, 2, 3);
            appearance26.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            resources.ApplyResources(appearance26.FontData, "appearance26.FontData");
            resources.ApplyResources(appearance26, "appearance26");
            appearance26.ForceApplyResources = "FontData|";
            scrollBarLook1.AppearanceVertical = appearance26;
            appearance27.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance27.ImageBackground")));
            appearance27.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 1);
            resources.ApplyResources(appearance27.FontData, "appearance27.FontData");
            resources.ApplyResources(appearance27, "appearance27");
            appearance27.ForceApplyResources = "FontData|";
            scrollBarLook1.TrackAppearanceHorizontal = appearance27;
            appearance28.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance28.ImageBackground")));
            appearance28.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 0, 1, 0);
            appearance28.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            resources.ApplyResources(appearance28.FontData, "appearance28.FontData");
            resources.ApplyResources(appearance28, "appearance28");
            appearance28.ForceApplyResources = "FontData|";
            scrollBarLook1.TrackAppearanceVertical = appearance28;
            this.m_dataGrid.DisplayLayout.ScrollBarLook = scrollBarLook1;
            this.m_dataGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.m_dataGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.m_dataGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.m_dataGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.m_dataGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.m_dataGrid.Name = "m_dataGrid";
            this.m_dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_dataGrid_MouseUp);
            // 
            // m_dataSource
            // 
            this.m_dataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5});
            // 
            // button_deleteDep
            // 
            resources.ApplyResources(this.button_deleteDep, "button_deleteDep");
            this.button_deleteDep.Name = "button_deleteDep";
            this.button_deleteDep.UseVisualStyleBackColor = true;
            this.button_deleteDep.Click += new System.EventHandler(this.button_deleteDep_Click);
            // 
            // button_createDep
            // 
            resources.ApplyResources(this.button_createDep, "button_createDep");
            this.button_createDep.Name = "button_createDep";
            this.button_createDep.UseVisualStyleBackColor = true;
            this.button_createDep.Click += new System.EventHandler(this.button_createDep_Click);
            // 
            // ultraGroupBox1
            // 
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Controls.Add(this.radioButton_filterDependent);
            this.ultraGroupBox1.Controls.Add(this.radioButton_filterDependingOn);
            this.ultraGroupBox1.Controls.Add(this.radioButton_filterAll);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // radioButton_filterDependent
            // 
            resources.ApplyResources(this.radioButton_filterDependent, "radioButton_filterDependent");
            this.radioButton_filterDependent.Name = "radioButton_filterDependent";
            this.radioButton_filterDependent.UseVisualStyleBackColor = true;
            this.radioButton_filterDependent.CheckedChanged += new System.EventHandler(this.subpanelDependencies_VisibleChanged);
            // 
            // radioButton_filterDependingOn
            // 
            resources.ApplyResources(this.radioButton_filterDependingOn, "radioButton_filterDependingOn");
            this.radioButton_filterDependingOn.Name = "radioButton_filterDependingOn";
            this.radioButton_filterDependingOn.UseVisualStyleBackColor = true;
            this.radioButton_filterDependingOn.CheckedChanged += new System.EventHandler(this.subpanelDependencies_VisibleChanged);
            // 
            // radioButton_filterAll
            // 
            resources.ApplyResources(this.radioButton_filterAll, "radioButton_filterAll");
            this.radioButton_filterAll.Checked = true;
            this.radioButton_filterAll.Name = "radioButton_filterAll";
            this.radioButton_filterAll.TabStop = true;
            this.radioButton_filterAll.UseVisualStyleBackColor = true;
            this.radioButton_filterAll.CheckedChanged += new System.EventHandler(this.subpanelDependencies_VisibleChanged);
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
            // subpanelDependencies
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_dataGrid);
            this.Controls.Add(this.button_deleteDep);
            this.Controls.Add(this.button_createDep);
            this.Controls.Add(this.ultraGroupBox1);
            this.DoubleBuffered = true;
            this.Name = "subpanelDependencies";
            this.VisibleChanged += new System.EventHandler(this.subpanelDependencies_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		/// <summary>
		/// The Synchronized accessors lock while adding or removing handlers, so concurrent
		/// subscribers do not lose each other's delegates.
		/// </summary>
		public event OnJobUpdatedEventHandler OnJobUpdated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onJobUpdated += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onJobUpdated -= value; }
		}

		public event OnJobInvalidatedEventHandler OnJobInvalidated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onJobInvalidated += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onJobInvalidated -= value; }
		}

		#region Class Constructors

		/// <summary>
		/// Runs the designer setup first, because the captions and menu items below need the grid
		/// and data source it creates.
		/// </summary>
		public subpanelDependencies()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Replaces the designer column keys with localized header captions; the keys
			// themselves stay unchanged and are still used for lookup.
			m_dataGrid.DisplayLayout.Bands[0].Columns["ID"].Header.Caption = Properties.Resources.DependenciesIDCol;
			m_dataGrid.DisplayLayout.Bands[0].Columns["Job ID"].Header.Caption = Properties.Resources.DependenciesJobIDCol;
			m_dataGrid.DisplayLayout.Bands[0].Columns["Job Status"].Header.Caption = Properties.Resources.DependenciesJobStatusCol;
			m_dataGrid.DisplayLayout.Bands[0].Columns["Depend on Job"].Header.Caption = Properties.Resources.DependenciesDependJobCol;
			m_dataGrid.DisplayLayout.Bands[0].Columns["Dependent Job Status"].Header.Caption = Properties.Resources.DependenciesDepStatusCol;

			// Each menu item's text is a column key, and menuItem_groupColumns_DropDownItemClicked
			// passes that text straight to SortedColumns.Add, so the two must match.
			for (int i = 0, cnt = m_dataSource.Band.Columns.Count; i < cnt; i++) {
				menuItem_groupColumns.DropDownItems.Add(m_dataSource.Band.Columns[i].Key);
			}

			// The panel stays disabled until RefreshJob loads a job successfully.
			this.Enabled = false;
			m_jobCache = new JobCache(LoadJob);
		}
		#endregion


		#region IJTXJobPanel Members

		public string Caption
		{
			get { return Properties.Resources.DefaultDependenciesCaption; }
		}

        string IJTXJobPanel.Name
        {
            get { return this.Name; }
        }

        public string Title
		{
			get { return Properties.Resources.DefaultDependenciesTitle; }
		}

		public IJTXDatabase Database
		{
			get { return m_ipApplication.CurrentDatabase; }
		}

		public string Tooltip
		{
            get { return Properties.Resources.DefaultDependenciesCaption; }
		}

		public System.Drawing.Image Icon
		{
			get 
			{
                // MakeTransparent changes the bitmap in place, turning white pixels transparent
                // before it is returned.
                Bitmap symbol = Properties.Resources.tab_dependencies;
				if (symbol != null)
				{
					symbol.MakeTransparent(Color.White);
					return symbol;
				}

				return null;
			}
		}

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
		/// A null job clears the grid and disables the panel rather than keeping the previous job.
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
        /// Selecting several jobs is not supported, so the panel is just reset.
        /// </summary>
        public void SetJobs(System.Collections.Generic.List<IJTXJob> jobs)
        {
            ResetPanel();
        }

		/// <summary>
		/// While hidden, the job stays cached and nothing loads;
		/// subpanelDependencies_VisibleChanged loads it once the panel is shown. On failure the
		/// panel is disabled and the exception is rethrown to the caller.
		/// </summary>
		public void RefreshJob()
		{
			try
			{
				if (Visible) {
					m_jobCache.LoadCachedJob();
					this.Enabled = true;
				}
			}
			catch (Exception)
			{
				this.Enabled = false;
				throw;
			}
		}

		public void Save()
		{
			throw new Exception(Properties.Resources.MethodNotImplemented);
		}

		public void Undo()
		{
			throw new Exception(Properties.Resources.MethodNotImplemented);
		}

		public void Redo()
		{
			throw new Exception(Properties.Resources.MethodNotImplemented);
		}

		/// <summary>
		/// Must precede SetJob, since LoadDatabase sets the dependency manager and privilege flag
		/// that loading and the buttons rely on.
		/// </summary>
		public void Attach(IJTXApplication ipApplication)
		{
			m_ipApplication = ipApplication;
			LoadDatabase();
		}

		public bool IsVisible
		{
			get { return true; }
		}

		#endregion

        /// <summary>
        /// Clearing the cached job makes IsJobCached false, which stops the context menu and
        /// visibility reloads until a new job is set.
        /// </summary>
        private void ResetPanel()
        {
            this.Enabled = false;
			m_jobCache.CachedJob = null;
            m_dataSource.Rows.Clear();
        }

		private void LoadDatabase()
		{
			m_ipDependencies = m_ipApplication.CurrentDatabase.JobManager as IJTXJobDependencies;

			m_bCanManageDependencies = ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_DEPENDENCIES);
			
			// Cleared first so a database without these activity types does not keep types from an
			// earlier Attach.
			m_ipActivityAddDependency = null;
			m_ipActivityDelDependency = null;

			if (ConfigurationCache.GetActivityTypeNames().ContainsKey(Constants.ACTTYPE_ADD_DEPENDENCY))
			{
				m_ipActivityAddDependency = ConfigurationCache.GetActivityTypeNames()[Constants.ACTTYPE_ADD_DEPENDENCY];
			}

			if (ConfigurationCache.GetActivityTypeNames().ContainsKey(Constants.ACTTYPE_DEL_DEPENDENCY))
			{
				m_ipActivityDelDependency = ConfigurationCache.GetActivityTypeNames()[Constants.ACTTYPE_DEL_DEPENDENCY];
			}

		}

		/// <summary>
		/// JobCache callback. Both buttons share one rule: the job is not closed, the user is a
		/// valid editor of the cached job, and the privilege flag is set.
		/// </summary>
		private void LoadJob(IJTXJob ipJob)
		{
			if (ipJob != null) {
				PopulateDependencies(ipJob);

                button_createDep.Enabled = ipJob.Stage != jtxJobStage.jtxJobStageClosed 
					&& ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob) && m_bCanManageDependencies;
                button_deleteDep.Enabled = ipJob.Stage != jtxJobStage.jtxJobStageClosed 
					&& ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob) && m_bCanManageDependencies;
			}
		}

		/// <summary>
		/// Rows are cleared before the query, so a failed query leaves an empty or partly filled
		/// grid. The error is shown in a message box and not rethrown.
		/// </summary>
		private void PopulateDependencies(IJTXJob ipJob)
		{
			m_dataSource.Rows.Clear();

			try
			{
				IJTXJobDependencySet ipDeps = null;

				// The checked radio button picks the query; the last branch covers
				// radioButton_filterDependent.
				if (radioButton_filterAll.Checked)
				{
					ipDeps = m_ipDependencies.GetAllDependencies(ipJob.ID);
				}
				else if (radioButton_filterDependingOn.Checked)
				{
					ipDeps = m_ipDependencies.GetJobDependencies(ipJob.ID);
				}
				else
				{
					ipDeps = m_ipDependencies.GetDependenciesHeldOnJob(ipJob.ID);
				}

				for (int i = 0, cnt = ipDeps.Count; i < cnt; i++)
				{
					// Add a change to the grid
					IJTXJobDependency ipDep = ipDeps[i];
					AddDependency(ipDep);
				}

				// Adjust column width to fit content
				foreach(UltraGridColumn column in m_dataGrid.DisplayLayout.Bands[0].Columns)
				{
					// Sizes each column to its visible rows, then adds 25 pixels of padding.
					column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
					column.Width += 25;
				}
			}
			catch (Exception ex)
			{
                MessageBox.Show(this, ex.Message, Properties.Resources.DependencyError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Turns the held-on and depended-on conditions into display text, one row per dependency.
		/// A type not handled here leaves its text empty.
		/// </summary>
		private void AddDependency(IJTXJobDependency ipDep)
		{
			// Locate job that dependency is held on
			string sHeldOnValue = "";
            IJTXJob ipJob = m_jobCache.CachedJob;

			// A step ID only makes sense within its job's workflow. The cached job is reused when
			// it owns the step; otherwise that job is fetched from the job manager.
			if (ipDep.HeldOnType == jtxDependencyType.jtxDependencyTypeStep) 
			{
				// We need to get the Step's name
                IJTXWorkflowConfiguration ipWFCfg = null;

				if (ipJob.ID == ipDep.JobID)
				{
					ipWFCfg = ipJob as IJTXWorkflowConfiguration;
				}
				else
				{
                    IJTXJobManager ipJobMgr = m_ipApplication.CurrentDatabase.JobManager;
                    IJTXJob ipDepJob = ipJobMgr.GetJob(ipDep.JobID);
					if (ipDepJob != null)
					{
                        ipWFCfg = ipDepJob as IJTXWorkflowConfiguration;
					}
				}

				if (ipWFCfg != null)
				{
                    IJTXStep ipStep = ipWFCfg.GetStep(ipDep.HeldOnValue);
                    IJTXStepType ipStepType = ipStep as IJTXStepType;
                    sHeldOnValue = string.Format(Properties.Resources.StepX, ipStepType.Name);
				}
				else
				{
					// The row is still added, with an empty held-on text, after the error is
					// logged.
					m_ipApplication.CurrentDatabase.LogMessage(jtxMessageType.jtxMessageTypeError, 1000, "Unable to load dependencies for Job ID " + ipJob.ID);
				}
			}
			else if (ipDep.HeldOnType == jtxDependencyType.jtxDependencyTypeStage) 
			{
				// We need to get the stage's name
				sHeldOnValue = string.Format(Properties.Resources.StageX, Constants.STAGES[ipDep.HeldOnValue - 1]);
			} 
			else if (ipDep.HeldOnType == jtxDependencyType.jtxDependencyTypeStatus) 
			{
                 sHeldOnValue = string.Format(Properties.Resources.StatusX,  m_ipApplication.CurrentDatabase.ConfigurationManager.GetStatusByID(ipDep.HeldOnValue).Name);
			}

			// Locate dependent job
			string sDepOnValue = "";
			// The step belongs to the dependent job's workflow. If that job cannot be loaded, the
			// raw step ID is shown instead of a name.
			if (ipDep.DepOnType == jtxDependencyType.jtxDependencyTypeStep) 
			{
				IJTXJobManager ipJobMgr = m_ipApplication.CurrentDatabase.JobManager;
				IJTXJob ipDepJob = ipJobMgr.GetJob(ipDep.DepJobID);
				
				if (ipDepJob != null)
				{
					IJTXWorkflowConfiguration ipWFCfg = ipDepJob as IJTXWorkflowConfiguration;
					IJTXStep ipStep = ipWFCfg.GetStep(ipDep.DepOnValue);
					IJTXStepType ipStepType = ipStep as IJTXStepType;
					sDepOnValue = string.Format(Properties.Resources.StepX, ipStepType.Name);
				}
				else
				{
					sDepOnValue = string.Format(Properties.Resources.StepX, ipDep.DepOnValue);
				}
			}
			else if (ipDep.DepOnType == jtxDependencyType.jtxDependencyTypeStage) 
			{
				sDepOnValue = string.Format(Properties.Resources.StageX, Constants.STAGES[ipDep.DepOnValue - 1]);
			}
			else if (ipDep.DepOnType == jtxDependencyType.jtxDependencyTypeStatus) 
			{
                sDepOnValue = string.Format(Properties.Resources.StatusX, m_ipApplication.CurrentDatabase.ConfigurationManager.GetStatusByID(ipDep.DepOnValue).Name);
			}

			// Add the row
			UltraDataRow ipRow = m_dataSource.Rows.Add(new object[] { ipDep.ID.ToString(), ipDep.JobID.ToString(), sHeldOnValue, ipDep.DepJobID.ToString(), sDepOnValue });
			ipRow.Tag = ipDep.ID;
		}

		/// <summary>
		/// When the grid shows only dependencies held on this job, the filter switches to All and
		/// the grid is reloaded from the database. Otherwise the new dependency is appended without
		/// a reload.
		/// </summary>
		private void CreateDependency(IJTXJobDependency ipDep, IJTXJob ipJob)
		{
			if (ipDep != null && ipJob != null)
			{
				// Do we need to refresh our show for tasks which job is dependent on
				if (radioButton_filterDependent.Checked)
				{
					radioButton_filterAll.Checked = true;
					RefreshJob();
				}
				else
				{
					// Add the new dependency to the grid
					AddDependency(ipDep);
				}
				
				// The property set carries the dependency ID under "[DEPENDENCY]" for both the
				// activity log and the notification.
				if (m_ipActivityAddDependency != null)
				{
                    IPropertySet ipSetProps = new PropertySetClass();
					ipSetProps.SetProperty("[DEPENDENCY]", ipDep.ID.ToString());
					ipJob.LogJobAction(m_ipActivityAddDependency, ipSetProps, "");

					// Send create job dependency notification.
					JobUtilities.SendNotification(Constants.NOTIF_DEP_ADD, m_ipApplication.CurrentDatabase, ipJob, ipSetProps);
				}
			}
		}

		private void button_createDep_Click(object sender, System.EventArgs e)
		{
			IJTXJob ipJob = m_jobCache.CachedJob;

			if (m_bCanManageDependencies)
			{
				if (ipJob != null)
				{
					// The dialog builds the dependency; CreateDependency only displays, logs and
					// notifies it.
					promptCreateDependency prompt = new promptCreateDependency(m_ipApplication.CurrentDatabase, ipJob);

					if (prompt.ShowDialog(this) == DialogResult.OK)
					{
						CreateDependency(prompt.NewDependency, ipJob);

						// Raise on job updated
						if (m_onJobUpdated != null)
						{
							m_onJobUpdated.Invoke(this, new JobUpdatedEventArgs());
						}
					}
				}
			}
			else
			{
                MessageBox.Show(this, Properties.Resources.MsgInsufficientPrivileges, "Privileges Notice", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void button_deleteDep_Click(object sender, System.EventArgs e)
		{
			if (m_bCanManageDependencies)
			{
				// A group-by row has no data row behind it (negative ListIndex), so it deletes nothing.
				if (m_dataGrid.Selected.Rows.Count == 1 && m_dataGrid.Selected.Rows[0].ListIndex >= 0)
				{
					// ListIndex indexes m_dataSource.Rows directly, so the same index removes the
					// row after the database delete.
					int iRow = m_dataGrid.Selected.Rows[0].ListIndex;
					object tag = m_dataSource.Rows[iRow].Tag;
					
					if (tag != null)
					{
						int depID = (int)tag;

						// Remove it
						IJTXJobDependencies ipJDM = m_ipApplication.CurrentDatabase.JobManager as IJTXJobDependencies;
						// The database delete runs before the grid row is removed. If it throws,
						// the row stays, the error is shown and nothing is logged or sent.
						try
						{
							ipJDM.DeleteDependency(depID);
						}
						catch (Exception ex)
						{
							MessageBox.Show(this, ex.Message, Properties.Resources.DependencyError, MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
						
						// Remove it from the grid
						m_dataSource.Rows.RemoveAt(iRow);

						// Log the activity
                        IPropertySet ipSetProps = new PropertySetClass();
						ipSetProps.SetProperty("[DEPENDENCY]", depID.ToString());

						// Logging depends on the activity type being configured, but the
						// notification below is sent either way.
						if (m_ipActivityDelDependency!= null)
						{
							m_jobCache.CachedJob.LogJobAction(m_ipActivityDelDependency, ipSetProps, "");
						}

						// Send delete job dependency notification.
						JobUtilities.SendNotification(Constants.NOTIF_DEP_DELETED, m_ipApplication.CurrentDatabase, m_jobCache.CachedJob, ipSetProps);
						
						// Raise on job updated
						if (m_onJobUpdated != null)
						{
                            m_onJobUpdated.Invoke(this, new JobUpdatedEventArgs());
						}
					}
				}
			}
			else
			{
                MessageBox.Show(this, Properties.Resources.MsgInsufficientPrivileges, "Privileges Notice", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void m_dataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The menu opens only for a right click while a job is cached. Ungroup is enabled only
			// when the band has any sorted or grouped column.
			if (m_jobCache.IsJobCached && e.Button == MouseButtons.Right)
			{
				menuItem_ungroupColumns.Enabled = (m_dataGrid.DisplayLayout.Bands[0].SortedColumns.Count > 0);
				contextMenuStrip.Show(this, e.X, e.Y);
			}
		}

		private void menuItem_groupColumns_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			string columnKey = e.ClickedItem.Text;
			// Clearing first keeps at most one grouping. Both Add flags are true: descending sort
			// and group-by, keyed by the clicked item's text.
			m_dataGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
			m_dataGrid.DisplayLayout.Bands[0].SortedColumns.Add(columnKey, true, true);
		}

		private void menuItem_ungroupColumns_Click(object sender, System.EventArgs e)
		{
			// Removes every sort and grouping from the band.
			m_dataGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
		}

        /// <summary>
        /// Also handles CheckedChanged on all three radio buttons. The null check on m_jobCache
        /// matters because InitializeComponent checks radioButton_filterAll before the constructor
        /// creates the cache. A filter switch raises CheckedChanged on two buttons, so it can
        /// reload twice.
        /// </summary>
        private void subpanelDependencies_VisibleChanged(object sender, EventArgs e)
        {
			if (Visible && !Disposing && m_jobCache != null && m_jobCache.IsJobCached)
			{
				RefreshJob();
			}
        }

    }
}
