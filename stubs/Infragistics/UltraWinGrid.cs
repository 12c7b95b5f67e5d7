// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinGrid), built on
// plain System.Windows.Forms: the grid is a WinForms DataGridView in virtual mode hosted inside the
// control, showing the rows of an UltraDataSource. Own code, written from what the callers use;
// not the vendor's code.
//
// How it works: the grid keeps its own model (the data rows in display order, the display list
// with group-by rows, the selected rows) and the DataGridView only shows it: its row count follows
// the display list and its cells ask the model for their values. Sorting and grouping order the
// model; selection lives in the model and is copied onto the DataGridView, and user selection in
// the DataGridView is copied back.
//
// Group-by: when the layout's ViewStyleBand is OutlookGroupBy, the columns added to SortedColumns
// with groupBy = true come first in the sort order, and before each run of rows with the same
// value the grid shows a group-by row "Column: value (n items)" across the row (indented per
// level). Group-by rows are always expanded, cannot be selected, and are not part of Rows or
// Selected.Rows. Both GroupByMode values group on the full cell value (for dates: date and time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
	/// <summary>
	/// A read-only grid of the rows of an <see cref="UltraDataSource"/>, with row selection, sorting
	/// by header click and group-by rows (see the notes at the top of this file).
	/// </summary>
	public partial class UltraGrid : Control, ISupportInitialize
	{
		private readonly DataGridView m_view = new GridView();
		private readonly UltraGridLayout m_layout;
		private readonly RowsCollection m_rows;
		private readonly GridSelection m_selection;
		private UltraDataSource m_dataSource;

		private readonly Dictionary<UltraDataRow, UltraGridRow> m_rowOf = new Dictionary<UltraDataRow, UltraGridRow>();
		/// <summary>Data rows in display order.</summary>
		private readonly List<UltraGridRow> m_ordered = new List<UltraGridRow>();
		/// <summary>What each DataGridView row shows: an UltraGridRow or a GroupByRow.</summary>
		private readonly List<object> m_display = new List<object>();
		/// <summary>Selected rows, in the order they were selected.</summary>
		private readonly List<UltraGridRow> m_selected = new List<UltraGridRow>();

		/// <summary>Above zero while the grid itself changes the DataGridView.</summary>
		private int m_updating;
		/// <summary>The DataGridView may show a selection that differs from the model's.</summary>
		private bool m_viewMaySelect;
		/// <summary>The user changed the DataGridView's selection and the model has not taken it over yet.</summary>
		private bool m_pullPending;

		public UltraGrid()
		{
			m_layout = new UltraGridLayout(this);
			m_rows = new RowsCollection(m_ordered);
			m_selection = new GridSelection(this);

			m_view.Dock = DockStyle.Fill;
			m_view.VirtualMode = true;
			m_view.ReadOnly = true;
			m_view.AllowUserToAddRows = false;
			m_view.AllowUserToDeleteRows = false;
			m_view.AllowUserToResizeRows = false;
			m_view.RowHeadersVisible = false;
			m_view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			m_view.StandardTab = true;
			m_view.BackgroundColor = SystemColors.Window;
			m_view.CellValueNeeded += View_CellValueNeeded;
			m_view.CellFormatting += View_CellFormatting;
			m_view.CellPainting += View_CellPainting;
			m_view.RowPostPaint += View_RowPostPaint;
			m_view.SelectionChanged += View_SelectionChanged;
			m_view.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
			m_view.MouseClick += (s, e) => OnMouseClick(e);
			m_view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
			m_view.MouseDown += (s, e) => OnMouseDown(e);
			m_view.MouseUp += (s, e) => OnMouseUp(e);
			m_view.KeyDown += (s, e) => OnKeyDown(e);
			Controls.Add(m_view);
			ApplySelectType();
		}

		/// <summary>
		/// Raised when the selected rows change through the user or through
		/// <see cref="UltraGridRow.Selected"/>; not when rows go away with the data.
		/// </summary>
		public event AfterSelectChangeEventHandler AfterSelectChange;

		/// <summary>Raised after the user sorted by clicking a column header.</summary>
		public event BandEventHandler AfterSortChange;

		/// <summary>The <see cref="UltraDataSource"/> whose rows are shown (or null).</summary>
		public object DataSource
		{
			get { return m_dataSource; }
			set
			{
				if (value != null && !(value is UltraDataSource))
					throw new ArgumentException("The grid shows an UltraDataSource only.", nameof(value));
				if (m_dataSource != null)
				{
					m_dataSource.ColumnsChanged -= DataSource_ColumnsChanged;
					m_dataSource.RowsCleared -= DataSource_RowsCleared;
					m_dataSource.RowAdded -= DataSource_RowAdded;
					m_dataSource.RowRemoved -= DataSource_RowRemoved;
					m_dataSource.RowChanged -= DataSource_RowChanged;
				}
				m_dataSource = (UltraDataSource)value;
				if (m_dataSource != null)
				{
					m_dataSource.ColumnsChanged += DataSource_ColumnsChanged;
					m_dataSource.RowsCleared += DataSource_RowsCleared;
					m_dataSource.RowAdded += DataSource_RowAdded;
					m_dataSource.RowRemoved += DataSource_RowRemoved;
					m_dataSource.RowChanged += DataSource_RowChanged;
				}
				ClearRows();
				if (m_dataSource != null)
				{
					for (int i = 0; i < m_dataSource.Rows.Count; i++)
						AddRow(m_dataSource.Rows[i], false);
				}
				SyncColumns();
			}
		}

		/// <summary>Layout: the band with its columns and sort, and the display settings.</summary>
		public UltraGridLayout DisplayLayout
		{
			get { return m_layout; }
		}

		/// <summary>The data rows in display order (group-by rows are not included).</summary>
		public RowsCollection Rows
		{
			get { return m_rows; }
		}

		/// <summary>The selected rows.</summary>
		public GridSelection Selected
		{
			get { return m_selection; }
		}

		/// <summary>
		/// The row with the focus (current row). Setting it scrolls to the row and leaves the
		/// selection as it is.
		/// </summary>
		public UltraGridRow ActiveRow
		{
			get
			{
				FlushSelection();
				DataGridViewCell cell = m_view.CurrentCell;
				return cell != null && cell.RowIndex < m_display.Count ? m_display[cell.RowIndex] as UltraGridRow : null;
			}
			set
			{
				FlushSelection();
				m_updating++;
				try
				{
					DataGridViewColumn first = m_view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
					if (value == null || first == null || value.DisplayIndex < 0 || value.DisplayIndex >= m_view.RowCount)
						m_view.CurrentCell = null;
					else
						m_view.CurrentCell = m_view.Rows[value.DisplayIndex].Cells[first.Index];
					PushSelection();
				}
				finally
				{
					m_updating--;
				}
			}
		}

		protected override Size DefaultSize
		{
			get { return new Size(240, 150); }
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_view.Focus();
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			ApplyDesignLayout();
		}

		internal List<UltraGridRow> SelectedList
		{
			get
			{
				FlushSelection();
				return m_selected;
			}
		}

		/// <summary>Multi-selection is on unless rows are selected one at a time.</summary>
		internal void ApplySelectType()
		{
			SelectType type = m_layout.Override.SelectTypeRow;
			m_view.MultiSelect = type == SelectType.Default || type == SelectType.Extended;
		}

		#region Data source changes

		private void DataSource_ColumnsChanged(object sender, EventArgs e)
		{
			SyncColumns();
		}

		private void DataSource_RowsCleared(object sender, EventArgs e)
		{
			ClearRows();
			Refill();
		}

		private void DataSource_RowAdded(UltraDataRow row)
		{
			AddRow(row, true);
			Refill();
		}

		private void DataSource_RowRemoved(UltraDataRow row)
		{
			UltraGridRow gridRow;
			if (!m_rowOf.TryGetValue(row, out gridRow))
				return;
			m_rowOf.Remove(row);
			m_ordered.Remove(gridRow);
			gridRow.DisplayIndex = -1;
			if (gridRow.IsSelected)
			{
				gridRow.IsSelected = false;
				m_selected.Remove(gridRow);
			}
			Refill();
		}

		private void ClearRows()
		{
			foreach (UltraGridRow row in m_ordered)
				row.DisplayIndex = -1;
			m_rowOf.Clear();
			m_ordered.Clear();
			foreach (UltraGridRow row in m_selected)
				row.IsSelected = false;
			m_selected.Clear();
		}

		/// <summary>Whether a row is one of the rows the grid shows now.</summary>
		private bool IsShown(UltraGridRow row)
		{
			UltraGridRow current;
			return m_rowOf.TryGetValue(row.DataRow, out current) && current == row;
		}

		/// <summary>Adds a row at its place in the current sort (or at the end).</summary>
		private void AddRow(UltraDataRow dataRow, bool sorted)
		{
			UltraGridRow row = new UltraGridRow(this, dataRow);
			m_rowOf.Add(dataRow, row);
			int low = 0, high = m_ordered.Count;
			while (sorted && low < high)
			{
				int mid = (low + high) / 2;
				if (CompareRows(m_ordered[mid], row) <= 0)
					low = mid + 1;
				else
					high = mid;
			}
			m_ordered.Insert(sorted ? low : m_ordered.Count, row);
		}

		/// <summary>
		/// Makes the band's columns follow the data source's columns (kept by identity, so settings
		/// made on a column stay), rebuilds the DataGridView's columns and re-sorts.
		/// </summary>
		private void SyncColumns()
		{
			UltraGridBand band = m_layout.Bands[0];
			List<UltraGridColumn> columns = new List<UltraGridColumn>();
			UltraDataColumnsCollection dataColumns = m_dataSource == null ? null : m_dataSource.Band.Columns;
			for (int i = 0; dataColumns != null && i < dataColumns.Count; i++)
			{
				UltraDataColumn dataColumn = dataColumns[i];
				columns.Add(band.Columns.FirstOrDefault(c => c.DataColumn == dataColumn) ?? new UltraGridColumn(band, dataColumn));
			}
			band.SetColumns(columns);

			m_updating++;
			try
			{
				m_view.RowCount = 0;
				m_view.Columns.Clear();
				foreach (UltraGridColumn column in columns)
					m_view.Columns.Add(column.ViewColumn);
			}
			finally
			{
				m_updating--;
			}
			Resort();
		}

		#endregion

		#region Sorting and display

		/// <summary>Sorts all rows by the band's sorted columns and refreshes the display.</summary>
		internal void Resort()
		{
			m_ordered.Sort(CompareRows);
			foreach (UltraGridColumn column in m_layout.Bands[0].Columns)
			{
				SortIndicator indicator = column.SortIndicator;
				column.ViewColumn.HeaderCell.SortGlyphDirection = indicator == SortIndicator.Ascending ? SortOrder.Ascending
					: indicator == SortIndicator.Descending ? SortOrder.Descending : SortOrder.None;
			}
			Refill();
		}

		/// <summary>Order of two rows: by the sorted columns, then by data source position.</summary>
		private int CompareRows(UltraGridRow a, UltraGridRow b)
		{
			foreach (UltraGridColumn column in m_layout.Bands[0].SortedColumnsList)
			{
				int result = CompareValues(a.GetValue(column), b.GetValue(column));
				if (result != 0)
					return column.SortIndicator == SortIndicator.Descending ? -result : result;
			}
			return a.ListIndex.CompareTo(b.ListIndex);
		}

		/// <summary>Compares two cell values; empty values come first, text ignores case.</summary>
		internal static int CompareValues(object a, object b)
		{
			bool aEmpty = a == null || a is DBNull, bEmpty = b == null || b is DBNull;
			if (aEmpty || bEmpty)
				return aEmpty == bEmpty ? 0 : aEmpty ? -1 : 1;
			if (a is string || b is string || a.GetType() != b.GetType() || !(a is IComparable))
				return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
			return ((IComparable)a).CompareTo(b);
		}

		/// <summary>
		/// Rebuilds the display list from the ordered rows (adding group-by rows when grouping is
		/// on) and makes the DataGridView show it.
		/// </summary>
		private void Refill()
		{
			FlushSelection();
			List<UltraGridColumn> groupColumns = m_layout.ViewStyleBand == ViewStyleBand.OutlookGroupBy
				? m_layout.Bands[0].SortedColumnsList.Where(c => c.IsGroupBy).ToList()
				: new List<UltraGridColumn>();
			GroupByRow[] open = new GroupByRow[groupColumns.Count];
			m_display.Clear();
			UltraGridRow previous = null;
			foreach (UltraGridRow row in m_ordered)
			{
				int level = 0;
				while (previous != null && level < groupColumns.Count
					&& CompareValues(previous.GetValue(groupColumns[level]), row.GetValue(groupColumns[level])) == 0)
				{
					level++;
				}
				for (; level < groupColumns.Count; level++)
				{
					open[level] = new GroupByRow(groupColumns[level], row.GetValue(groupColumns[level]), level);
					m_display.Add(open[level]);
				}
				foreach (GroupByRow group in open)
					group.Count++;
				row.DisplayIndex = m_display.Count;
				m_display.Add(row);
				previous = row;
			}

			m_updating++;
			try
			{
				int count = m_view.Columns.Count == 0 ? 0 : m_display.Count;
				if (m_view.RowCount != count)
					m_view.RowCount = count;
				m_view.Invalidate();
				if (m_viewMaySelect || m_selected.Count > 0)
					PushSelection();
			}
			finally
			{
				m_updating--;
			}
		}

		/// <summary>Gives the DataGridView exactly the model's selection (call while updating).</summary>
		private void PushSelection()
		{
			foreach (DataGridViewRow viewRow in m_view.SelectedRows.Cast<DataGridViewRow>().ToList())
			{
				UltraGridRow row = viewRow.Index < m_display.Count ? m_display[viewRow.Index] as UltraGridRow : null;
				if (row == null || !row.IsSelected)
					viewRow.Selected = false;
			}
			foreach (UltraGridRow row in m_selected)
			{
				if (row.DisplayIndex >= 0 && row.DisplayIndex < m_view.RowCount)
					m_view.Rows[row.DisplayIndex].Selected = true;
			}
			m_viewMaySelect = m_selected.Count > 0;
		}

		#endregion

		#region Selection

		/// <summary>Selects or deselects a row from code; raises AfterSelectChange on a change.</summary>
		internal void SetSelected(UltraGridRow row, bool selected)
		{
			FlushSelection();
			if (row.IsSelected == selected || !IsShown(row))
				return;
			if (selected && !m_view.MultiSelect)
				ClearSelection();
			row.IsSelected = selected;
			if (selected)
				m_selected.Add(row);
			else
				m_selected.Remove(row);
			m_updating++;
			try
			{
				PushSelection();
			}
			finally
			{
				m_updating--;
			}
			OnAfterSelectChange(new AfterSelectChangeEventArgs());
		}

		/// <summary>Deselects all rows without raising AfterSelectChange.</summary>
		internal void ClearSelection()
		{
			FlushSelection();
			foreach (UltraGridRow row in m_selected)
				row.IsSelected = false;
			m_selected.Clear();
			m_updating++;
			try
			{
				PushSelection();
			}
			finally
			{
				m_updating--;
			}
		}

		/// <summary>
		/// A selection change of the DataGridView. One user action can raise several of them (the
		/// first ones with the selection half done), so the model takes the selection over once the
		/// action is done, or earlier when the selection is read.
		/// </summary>
		private void View_SelectionChanged(object sender, EventArgs e)
		{
			m_viewMaySelect = true;
			if (m_updating > 0 || m_pullPending)
				return;
			m_pullPending = true;
			if (m_view.IsHandleCreated)
				m_view.BeginInvoke((Action)FlushSelection);
			else
				FlushSelection();
		}

		/// <summary>
		/// Takes over a selection the user made in the DataGridView; raises AfterSelectChange when it
		/// differs from the model's. Group-by rows and rows gone from the data are left out.
		/// </summary>
		private void FlushSelection()
		{
			if (!m_pullPending || IsDisposed)
				return;
			m_pullPending = false;
			List<int> indexes = m_view.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToList();
			List<UltraGridRow> rows = indexes.Where(i => i < m_display.Count).Select(i => m_display[i]).OfType<UltraGridRow>()
				.Where(IsShown).ToList();
			bool groupRowsPicked = rows.Count != indexes.Count;
			if (groupRowsPicked && rows.Count == 0)
				rows = new List<UltraGridRow>(m_selected);
			bool changed = rows.Count != m_selected.Count || rows.Any(r => !r.IsSelected);
			foreach (UltraGridRow row in m_selected)
				row.IsSelected = false;
			m_selected.Clear();
			foreach (UltraGridRow row in rows)
			{
				row.IsSelected = true;
				m_selected.Add(row);
			}
			if (groupRowsPicked)
			{
				m_updating++;
				try
				{
					PushSelection();
				}
				finally
				{
					m_updating--;
				}
			}
			if (changed)
				OnAfterSelectChange(new AfterSelectChangeEventArgs());
		}

		protected virtual void OnAfterSelectChange(AfterSelectChangeEventArgs e)
		{
			AfterSelectChange?.Invoke(this, e);
		}

		#endregion

		#region Header click and painting

		private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || m_layout.Override.HeaderClickAction != HeaderClickAction.SortMulti)
				return;
			UltraGridColumn column = m_view.Columns[e.ColumnIndex].Tag as UltraGridColumn;
			if (column == null)
				return;
			UltraGridBand band = m_layout.Bands[0];
			band.SortByClick(column, (ModifierKeys & Keys.Control) != 0);
			Resort();
			OnAfterSortChange(new BandEventArgs(band));
		}

		protected virtual void OnAfterSortChange(BandEventArgs e)
		{
			AfterSortChange?.Invoke(this, e);
		}

		private void View_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= m_display.Count)
				return;
			UltraGridRow row = m_display[e.RowIndex] as UltraGridRow;
			UltraGridColumn column = m_view.Columns[e.ColumnIndex].Tag as UltraGridColumn;
			if (row != null && column != null)
				e.Value = row.GetValue(column);
		}

		private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Values of another type than the column's (text that did not convert) are shown as text.
			if (e.Value != null && !(e.Value is DBNull) && !(e.Value is string))
			{
				string format = e.CellStyle.Format;
				IFormattable formattable = e.Value as IFormattable;
				e.Value = formattable != null && !string.IsNullOrEmpty(format)
					? formattable.ToString(format, CultureInfo.CurrentCulture) : e.Value.ToString();
				e.FormattingApplied = true;
			}
		}

		/// <summary>Group-by rows: background only; RowPostPaint writes their caption across the row.</summary>
		private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= m_display.Count || !(m_display[e.RowIndex] is GroupByRow))
				return;
			using (Brush brush = new SolidBrush(SystemColors.Control))
				e.Graphics.FillRectangle(brush, e.CellBounds);
			e.Handled = true;
		}

		private void View_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			GroupByRow group = e.RowIndex >= 0 && e.RowIndex < m_display.Count ? m_display[e.RowIndex] as GroupByRow : null;
			if (group == null)
				return;
			Rectangle bounds = e.RowBounds;
			bounds.Width = Math.Max(bounds.Width, m_view.ClientSize.Width);
			using (Brush brush = new SolidBrush(SystemColors.Control))
				e.Graphics.FillRectangle(brush, bounds);
			using (Pen pen = new Pen(SystemColors.ControlDark))
				e.Graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
			using (Font bold = new Font(m_view.Font, FontStyle.Bold))
			{
				Rectangle text = new Rectangle(bounds.X + 4 + 16 * group.Level, bounds.Y, bounds.Width, bounds.Height);
				TextRenderer.DrawText(e.Graphics, group.Caption, bold, text, SystemColors.ControlText,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
			}
		}

		#endregion

		/// <summary>The grid's DataGridView: a right-button press on a selected row keeps the selection.</summary>
		private sealed class GridView : DataGridView
		{
			protected override void OnMouseDown(MouseEventArgs e)
			{
				int index = HitTest(e.X, e.Y).RowIndex;
				if (e.Button == MouseButtons.Right && index >= 0 && Rows[index].Selected)
					((UltraGrid)Parent).OnMouseDown(e);
				else
					base.OnMouseDown(e);
			}
		}

		/// <summary>A group-by row: the rows after it up to the next group-by row share a value.</summary>
		private sealed class GroupByRow
		{
			public GroupByRow(UltraGridColumn column, object value, int level)
			{
				Column = column;
				Value = value;
				Level = level;
			}

			public UltraGridColumn Column { get; }
			public object Value { get; }
			public int Level { get; }
			public int Count { get; set; }

			public string Caption
			{
				get
				{
					string text = Value == null || Value is DBNull ? "(empty)"
						: Value is IFormattable && Column.GroupByMode != GroupByMode.DateTime && !string.IsNullOrEmpty(Column.Format)
							? ((IFormattable)Value).ToString(Column.Format, CultureInfo.CurrentCulture)
							: Value.ToString();
					return Column.Key + ": " + text + " (" + Count + (Count == 1 ? " item)" : " items)");
				}
			}
		}
	}

	/// <summary>
	/// Layout of a grid: its band (columns, sort, group-by), the view style and display settings.
	/// Apart from Bands, Override.SelectTypeRow, Override.HeaderClickAction and ViewStyleBand the
	/// settings are only stored.
	/// </summary>
	public partial class UltraGridLayout
	{
		private readonly UltraGrid m_grid;
		private readonly BandsCollection m_bands;
		private readonly UltraGridOverride m_override;
		private readonly GroupByBox m_groupByBox = new GroupByBox();
		private readonly AddNewBox m_addNewBox = new AddNewBox();
		private ViewStyleBand m_viewStyleBand;

		internal UltraGridLayout(UltraGrid grid)
		{
			m_grid = grid;
			m_bands = new BandsCollection(new UltraGridBand(grid));
			m_override = new UltraGridOverride(grid);
		}

		public BandsCollection Bands
		{
			get { return m_bands; }
		}

		public UltraGridOverride Override
		{
			get { return m_override; }
		}

		public GroupByBox GroupByBox
		{
			get { return m_groupByBox; }
		}

		public AddNewBox AddNewBox
		{
			get { return m_addNewBox; }
		}

		/// <summary>OutlookGroupBy shows group-by rows for the group-by columns.</summary>
		public ViewStyleBand ViewStyleBand
		{
			get { return m_viewStyleBand; }
			set
			{
				m_viewStyleBand = value;
				m_grid.Resort();
			}
		}

		public ViewStyle ViewStyle { get; set; }
		public Appearance Appearance { get; set; }
		public Appearance CaptionAppearance { get; set; }
		public DefaultableBoolean CaptionVisible { get; set; }
		public AutoFitStyle AutoFitStyle { get; set; }
		public UIElementBorderStyle BorderStyle { get; set; }
		public Image FixedHeaderOffImage { get; set; }
		public Image FixedHeaderOnImage { get; set; }
		public Image FixedRowOffImage { get; set; }
		public Image FixedRowOnImage { get; set; }
		public int MaxColScrollRegions { get; set; }
		public int MaxRowScrollRegions { get; set; }
		public Infragistics.Win.UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; set; }
		public ScrollBounds ScrollBounds { get; set; }
		public ScrollStyle ScrollStyle { get; set; }
		public TabNavigation TabNavigation { get; set; }
	}

	/// <summary>The bands of a grid: always the one band of the data source.</summary>
	public class BandsCollection
	{
		private readonly UltraGridBand m_band;

		internal BandsCollection(UltraGridBand band)
		{
			m_band = band;
		}

		public UltraGridBand this[int index]
		{
			get
			{
				if (index != 0)
					throw new ArgumentOutOfRangeException(nameof(index));
				return m_band;
			}
		}
	}

	/// <summary>
	/// Settings for the rows, cells and headers of a grid. SelectTypeRow (Extended: several rows;
	/// otherwise one) and HeaderClickAction (SortMulti: a header click sorts) act; the rest is
	/// stored only (the grid is always read-only, selects whole rows and has no add-row).
	/// </summary>
	public class UltraGridOverride
	{
		private readonly UltraGrid m_grid;
		private SelectType m_selectTypeRow;

		internal UltraGridOverride(UltraGrid grid)
		{
			m_grid = grid;
		}

		public SelectType SelectTypeRow
		{
			get { return m_selectTypeRow; }
			set
			{
				m_selectTypeRow = value;
				m_grid.ApplySelectType();
			}
		}

		public HeaderClickAction HeaderClickAction { get; set; }
		public SelectType SelectTypeCell { get; set; }
		public SelectType SelectTypeCol { get; set; }
		public CellClickAction CellClickAction { get; set; }
		public DefaultableBoolean AllowUpdate { get; set; }
		public DefaultableBoolean AllowDelete { get; set; }
		public AllowAddNew AllowAddNew { get; set; }
		public AllowColMoving AllowColMoving { get; set; }
		public AllowColSizing AllowColSizing { get; set; }
		public DefaultableBoolean RowSelectors { get; set; }
		public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
		public int CellPadding { get; set; }
		public UIElementBorderStyle BorderStyleCell { get; set; }
		public UIElementBorderStyle BorderStyleHeader { get; set; }
		public UIElementBorderStyle BorderStyleRow { get; set; }
		public UIElementButtonStyle ButtonStyle { get; set; }
		public HeaderStyle HeaderStyle { get; set; }
		public Appearance ActiveCellAppearance { get; set; }
		public Appearance ActiveRowAppearance { get; set; }
		public Appearance CardAreaAppearance { get; set; }
		public Appearance CellAppearance { get; set; }
		public Appearance CellButtonAppearance { get; set; }
		public Appearance FilterCellAppearance { get; set; }
		public Appearance FilterClearButtonAppearance { get; set; }
		public Appearance FilterRowPromptAppearance { get; set; }
		public Appearance GroupByRowAppearance { get; set; }
		public Appearance HeaderAppearance { get; set; }
		public Appearance HotTrackRowAppearance { get; set; }
		public Appearance RowAlternateAppearance { get; set; }
		public Appearance RowAppearance { get; set; }
		public Appearance RowSelectorAppearance { get; set; }
		public Appearance SelectedCellAppearance { get; set; }
		public Appearance SelectedRowAppearance { get; set; }
		public Appearance TemplateAddRowAppearance { get; set; }
	}

	/// <summary>Settings of the group-by box (stored only: the grid shows no group-by box).</summary>
	public class GroupByBox
	{
		public bool Hidden { get; set; }
		public GroupByBoxStyle Style { get; set; }
		public UIElementBorderStyle BorderStyle { get; set; }
		public UIElementBorderStyle ButtonBorderStyle { get; set; }
		public Appearance Appearance { get; set; }
		public Appearance BandLabelAppearance { get; set; }
		public Appearance PromptAppearance { get; set; }
	}

	/// <summary>Settings of the add-new box (stored only: the grid has no add-row).</summary>
	public class AddNewBox
	{
		public UIElementBorderStyle BorderStyle { get; set; }
		public Color ButtonConnectorColor { get; set; }
		public UIElementButtonStyle ButtonStyle { get; set; }
		public Appearance Appearance { get; set; }
		public Appearance ButtonAppearance { get; set; }
	}

	/// <summary>
	/// The band of a grid: one column per data source column, and the sorted (and group-by)
	/// columns.
	/// </summary>
	public partial class UltraGridBand
	{
		private readonly UltraGrid m_grid;
		private readonly ColumnsCollection m_columns = new ColumnsCollection();
		/// <summary>Sorted columns, the group-by columns first.</summary>
		private readonly List<UltraGridColumn> m_sorted = new List<UltraGridColumn>();
		private readonly SortedColumnsCollection m_sortedColumns;

		internal UltraGridBand(UltraGrid grid)
		{
			m_grid = grid;
			m_sortedColumns = new SortedColumnsCollection(this);
		}

		public ColumnsCollection Columns
		{
			get { return m_columns; }
		}

		/// <summary>The columns the rows are sorted (and grouped) by.</summary>
		public SortedColumnsCollection SortedColumns
		{
			get { return m_sortedColumns; }
		}

		internal UltraGrid Grid
		{
			get { return m_grid; }
		}

		internal List<UltraGridColumn> SortedColumnsList
		{
			get { return m_sorted; }
		}

		internal void SetColumns(List<UltraGridColumn> columns)
		{
			foreach (UltraGridColumn gone in m_columns.Where(c => !columns.Contains(c)))
				gone.ClearSort();
			m_sorted.RemoveAll(c => !columns.Contains(c));
			m_columns.SetColumns(columns);
		}

		/// <summary>Puts a column into the sort with the given direction (grouping or not).</summary>
		internal void Sort(UltraGridColumn column, SortIndicator indicator, bool groupBy)
		{
			m_sorted.Remove(column);
			column.SetSort(indicator, groupBy);
			if (indicator == SortIndicator.None)
				return;
			if (groupBy)
				m_sorted.Insert(m_sorted.Count(c => c.IsGroupBy), column);
			else
				m_sorted.Add(column);
		}

		/// <summary>
		/// A header click: the column's direction flips (ascending when it was not sorted). Without
		/// addToSort the other sorted columns that do not group are dropped.
		/// </summary>
		internal void SortByClick(UltraGridColumn column, bool addToSort)
		{
			if (!addToSort && !column.IsGroupBy)
			{
				foreach (UltraGridColumn other in m_sorted.Where(c => c != column && !c.IsGroupBy).ToList())
					Sort(other, SortIndicator.None, false);
			}
			SortIndicator next = column.SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
			if (m_sorted.Contains(column))
				column.SetSort(next, column.IsGroupBy);
			else
				Sort(column, next, false);
		}

		internal void ClearSort()
		{
			foreach (UltraGridColumn column in m_sorted)
				column.ClearSort();
			m_sorted.Clear();
		}
	}

	/// <summary>The columns of a band, in data source order.</summary>
	public partial class ColumnsCollection : IEnumerable<UltraGridColumn>
	{
		private List<UltraGridColumn> m_columns = new List<UltraGridColumn>();

		internal ColumnsCollection()
		{
		}

		public int Count
		{
			get { return m_columns.Count; }
		}

		public UltraGridColumn this[int index]
		{
			get { return m_columns[index]; }
		}

		public IEnumerator<UltraGridColumn> GetEnumerator()
		{
			return m_columns.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal void SetColumns(List<UltraGridColumn> columns)
		{
			m_columns = columns;
		}
	}

	/// <summary>
	/// A column of a grid, showing one data source column in a DataGridView column.
	/// </summary>
	public partial class UltraGridColumn
	{
		private readonly UltraGridBand m_band;
		private readonly DataGridViewTextBoxColumn m_viewColumn = new DataGridViewTextBoxColumn();
		private SortIndicator m_sortIndicator;
		private bool m_groupBy;

		internal UltraGridColumn(UltraGridBand band, UltraDataColumn dataColumn)
		{
			m_band = band;
			DataColumn = dataColumn;
			m_viewColumn.Name = dataColumn.Key;
			m_viewColumn.HeaderText = dataColumn.Key;
			m_viewColumn.ValueType = dataColumn.DataType;
			m_viewColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
			m_viewColumn.Tag = this;
		}

		public string Key
		{
			get { return DataColumn.Key; }
		}

		/// <summary>.NET format string the values are shown with (for example a date pattern).</summary>
		public string Format
		{
			get { return m_viewColumn.DefaultCellStyle.Format; }
			set { m_viewColumn.DefaultCellStyle.Format = value; }
		}

		/// <summary>How rows are grouped by this column; every mode groups on the full value.</summary>
		public GroupByMode GroupByMode { get; set; }

		/// <summary>
		/// The column's sort direction. Setting Ascending or Descending adds the column to the
		/// band's sorted columns (or changes its direction) and sorts; None takes it out.
		/// </summary>
		public SortIndicator SortIndicator
		{
			get { return m_sortIndicator; }
			set
			{
				m_band.Sort(this, value, m_groupBy && value != SortIndicator.None);
				m_band.Grid.Resort();
			}
		}

		public int Width
		{
			get { return m_viewColumn.Width; }
			set { m_viewColumn.Width = value; }
		}

		/// <summary>Sizes the column to its header and the values of the rows in view.</summary>
		public void PerformAutoResize(PerformAutoSizeType type)
		{
			if (m_viewColumn.DataGridView != null)
				m_viewColumn.DataGridView.AutoResizeColumn(m_viewColumn.Index, DataGridViewAutoSizeColumnMode.DisplayedCells);
		}

		internal UltraDataColumn DataColumn { get; }

		internal DataGridViewColumn ViewColumn
		{
			get { return m_viewColumn; }
		}

		internal bool IsGroupBy
		{
			get { return m_groupBy; }
		}

		internal void SetSort(SortIndicator indicator, bool groupBy)
		{
			m_sortIndicator = indicator;
			m_groupBy = groupBy && indicator != SortIndicator.None;
		}

		internal void ClearSort()
		{
			SetSort(SortIndicator.None, false);
		}
	}

	/// <summary>
	/// The sorted columns of a band, group-by columns first. Changes re-sort (and regroup) the rows.
	/// </summary>
	public class SortedColumnsCollection
	{
		private readonly UltraGridBand m_band;

		internal SortedColumnsCollection(UltraGridBand band)
		{
			m_band = band;
		}

		public int Count
		{
			get { return m_band.SortedColumnsList.Count; }
		}

		public UltraGridColumn this[int index]
		{
			get { return m_band.SortedColumnsList[index]; }
		}

		/// <summary>
		/// Sorts by the column with the given key; with groupBy the rows are also grouped by it
		/// (after the columns already grouping). Returns the column.
		/// </summary>
		public UltraGridColumn Add(string key, bool descending, bool groupBy)
		{
			UltraGridColumn column = m_band.Columns.FirstOrDefault(c => c.Key == key);
			if (column == null)
				throw new ArgumentException("No column with key '" + key + "'.", nameof(key));
			m_band.Sort(column, descending ? SortIndicator.Descending : SortIndicator.Ascending, groupBy);
			m_band.Grid.Resort();
			return column;
		}

		/// <summary>Removes all sorting and grouping.</summary>
		public void Clear()
		{
			m_band.ClearSort();
			m_band.Grid.Resort();
		}
	}

	/// <summary>
	/// The data rows of a grid in display order (group-by rows are not included).
	/// </summary>
	public class RowsCollection
	{
		private readonly List<UltraGridRow> m_rows;

		internal RowsCollection(List<UltraGridRow> rows)
		{
			m_rows = rows;
		}

		public int Count
		{
			get { return m_rows.Count; }
		}

		public UltraGridRow this[int index]
		{
			get { return m_rows[index]; }
		}

		/// <summary>Steps through the rows there are when it is called.</summary>
		public RowEnumerator GetEnumerator()
		{
			return new RowEnumerator(m_rows.ToList());
		}
	}

	/// <summary>Steps through rows of a grid.</summary>
	public class RowEnumerator : IEnumerator<UltraGridRow>
	{
		private readonly List<UltraGridRow> m_rows;
		private int m_index = -1;

		internal RowEnumerator(List<UltraGridRow> rows)
		{
			m_rows = rows;
		}

		public UltraGridRow Current
		{
			get { return m_rows[m_index]; }
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			if (m_index >= m_rows.Count)
				return false;
			m_index++;
			return m_index < m_rows.Count;
		}

		public void Reset()
		{
			m_index = -1;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>The selections of a grid: its selected rows.</summary>
	public class GridSelection
	{
		private readonly SelectedRowsCollection m_rows;

		internal GridSelection(UltraGrid grid)
		{
			m_rows = new SelectedRowsCollection(grid);
		}

		public SelectedRowsCollection Rows
		{
			get { return m_rows; }
		}
	}

	/// <summary>
	/// The selected rows of a grid. Enumeration works on the rows selected when it starts, so the
	/// loop body may remove rows.
	/// </summary>
	public class SelectedRowsCollection : IEnumerable<UltraGridRow>
	{
		private readonly UltraGrid m_grid;

		internal SelectedRowsCollection(UltraGrid grid)
		{
			m_grid = grid;
		}

		public int Count
		{
			get { return m_grid.SelectedList.Count; }
		}

		public UltraGridRow this[int index]
		{
			get { return m_grid.SelectedList[index]; }
		}

		/// <summary>Deselects all rows; AfterSelectChange is not raised.</summary>
		public void Clear()
		{
			m_grid.ClearSelection();
		}

		public IEnumerator<UltraGridRow> GetEnumerator()
		{
			return m_grid.SelectedList.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>A data row as the grid shows it.</summary>
	public class UltraGridRow
	{
		private readonly UltraGrid m_grid;

		internal UltraGridRow(UltraGrid grid, UltraDataRow dataRow)
		{
			m_grid = grid;
			DataRow = dataRow;
			DisplayIndex = -1;
		}

		/// <summary>Position of the row's data row in the data source's rows.</summary>
		public int ListIndex
		{
			get { return DataRow.Index; }
		}

		/// <summary>
		/// Whether the row is selected. Setting it selects or deselects the row (with one-at-a-time
		/// selection, selecting replaces the selection) and raises AfterSelectChange.
		/// </summary>
		public bool Selected
		{
			get { return IsSelected; }
			set { m_grid.SetSelected(this, value); }
		}

		internal UltraDataRow DataRow { get; }

		/// <summary>Row of the DataGridView showing this row.</summary>
		internal int DisplayIndex { get; set; }

		internal bool IsSelected { get; set; }

		internal object GetValue(UltraGridColumn column)
		{
			return DataRow.GetValue(column.DataColumn.Index);
		}
	}

	/// <summary>Handler of <see cref="UltraGrid.AfterSelectChange"/>.</summary>
	public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

	/// <summary>Event data of <see cref="UltraGrid.AfterSelectChange"/>.</summary>
	public class AfterSelectChangeEventArgs : EventArgs
	{
		internal AfterSelectChangeEventArgs()
		{
		}
	}

	/// <summary>Handler of events about a band.</summary>
	public delegate void BandEventHandler(object sender, BandEventArgs e);

	/// <summary>Event data naming a band.</summary>
	public class BandEventArgs : EventArgs
	{
		internal BandEventArgs(UltraGridBand band)
		{
			Band = band;
		}

		public UltraGridBand Band { get; }
	}

	/// <summary>Whether an add-row is offered (stored only).</summary>
	public enum AllowAddNew
	{
		Yes,
		No
	}

	/// <summary>Whether columns can be dragged (stored only).</summary>
	public enum AllowColMoving
	{
		WithinGroup,
		WithinBand
	}

	/// <summary>Whether columns can be sized (stored only).</summary>
	public enum AllowColSizing
	{
		Free,
		Synchronized
	}

	/// <summary>How columns fill the width (stored only).</summary>
	public enum AutoFitStyle
	{
		ExtendLastColumn
	}

	/// <summary>What a cell click does (stored only: it selects the row).</summary>
	public enum CellClickAction
	{
		EditAndSelectText,
		RowSelect
	}

	/// <summary>Which rows a column auto-size looks at (stored only).</summary>
	public enum ColumnAutoSizeMode
	{
		AllRowsInBand
	}

	/// <summary>Look of the group-by box (stored only).</summary>
	public enum GroupByBoxStyle
	{
		Full,
		Compact
	}

	/// <summary>How rows are grouped by a column's values.</summary>
	public enum GroupByMode
	{
		Default,
		DateTime
	}

	/// <summary>What a header click does: SortMulti sorts (Ctrl+click adds a sort column).</summary>
	public enum HeaderClickAction
	{
		Default,
		SortMulti
	}

	/// <summary>Which rows a column auto-size measures.</summary>
	public enum PerformAutoSizeType
	{
		VisibleRows
	}

	/// <summary>Scroll range (stored only).</summary>
	public enum ScrollBounds
	{
		ScrollToFill,
		ScrollToLastItem
	}

	/// <summary>Scroll behaviour (stored only).</summary>
	public enum ScrollStyle
	{
		Immediate
	}

	/// <summary>How many items of a kind can be selected: Extended several, None none.</summary>
	public enum SelectType
	{
		Default,
		None,
		Extended,
		Single
	}

	/// <summary>Sort direction of a column.</summary>
	public enum SortIndicator
	{
		None,
		Ascending,
		Descending
	}

	/// <summary>Where Tab moves the focus (stored only).</summary>
	public enum TabNavigation
	{
		NextControl
	}

	/// <summary>Band layout (stored only: one band).</summary>
	public enum ViewStyle
	{
		SingleBand
	}

	/// <summary>Band view style: OutlookGroupBy shows group-by rows.</summary>
	public enum ViewStyleBand
	{
		Default,
		OutlookGroupBy
	}
}
