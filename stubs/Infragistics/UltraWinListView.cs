// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinListView),
// built on plain System.Windows.Forms: the list is a WinForms ListView in details view hosted
// inside the control. Own code, written from what the callers use; not the vendor's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
	/// <summary>
	/// A list of <see cref="UltraListViewItem"/>s in columns: the main column shows each item's
	/// value, the sub-item columns (found by key) its sub-item values. Shown by a WinForms
	/// <see cref="ListView"/> in details view that fills the control.
	/// </summary>
	public partial class UltraListView : Control, ISupportInitialize
	{
		private readonly ListView m_view = new ListView();
		private readonly UltraListViewMainColumn m_mainColumn;
		private readonly UltraListViewSubItemColumnsCollection m_subItemColumns;
		private readonly UltraListViewItemsCollection m_items;
		private readonly UltraListViewCheckedItemsCollection m_checkedItems;
		private readonly UltraListViewItemSettings m_itemSettings = new UltraListViewItemSettings();
		private readonly UltraListViewDetailsSettings m_detailsSettings;

		public UltraListView()
		{
			m_view.View = System.Windows.Forms.View.Details;
			m_view.HideSelection = false;
			m_view.Dock = DockStyle.Fill;
			m_view.MouseClick += (s, e) => OnMouseClick(e);
			m_view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
			m_view.MouseDown += (s, e) => OnMouseDown(e);
			m_view.MouseUp += (s, e) => OnMouseUp(e);
			m_view.KeyDown += (s, e) => OnKeyDown(e);
			m_mainColumn = new UltraListViewMainColumn();
			m_view.Columns.Add(m_mainColumn.Header);
			m_subItemColumns = new UltraListViewSubItemColumnsCollection(m_view);
			m_items = new UltraListViewItemsCollection(this);
			m_checkedItems = new UltraListViewCheckedItemsCollection(this);
			m_detailsSettings = new UltraListViewDetailsSettings(m_view);
			Controls.Add(m_view);
		}

		/// <summary>Only the details view exists.</summary>
		public UltraListViewStyle View { get; set; }

		/// <summary>The first column; it shows the items' values.</summary>
		public UltraListViewMainColumn MainColumn
		{
			get { return m_mainColumn; }
		}

		/// <summary>The columns after the main column, in order; sub-item i shows in column i.</summary>
		public UltraListViewSubItemColumnsCollection SubItemColumns
		{
			get { return m_subItemColumns; }
		}

		public UltraListViewItemsCollection Items
		{
			get { return m_items; }
		}

		/// <summary>The items whose check box is ticked, in list order.</summary>
		public UltraListViewCheckedItemsCollection CheckedItems
		{
			get { return m_checkedItems; }
		}

		/// <summary>Item settings (stored only; items are never edited in place).</summary>
		public UltraListViewItemSettings ItemSettings
		{
			get { return m_itemSettings; }
		}

		/// <summary>Settings of the details view.</summary>
		public UltraListViewDetailsSettings ViewSettingsDetails
		{
			get { return m_detailsSettings; }
		}

		internal ListView ListView
		{
			get { return m_view; }
		}

		protected override Size DefaultSize
		{
			get { return new Size(121, 97); }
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
		}
	}

	/// <summary>
	/// A column of an <see cref="UltraListView"/>: a WinForms column header with a key.
	/// </summary>
	public abstract class UltraListViewColumnBase
	{
		private readonly ColumnHeader m_header = new ColumnHeader();

		internal UltraListViewColumnBase()
		{
		}

		public string Key { get; set; }

		/// <summary>The header text.</summary>
		public string Text
		{
			get { return m_header.Text; }
			set { m_header.Text = value; }
		}

		public int Width
		{
			get { return m_header.Width; }
			set { m_header.Width = value; }
		}

		internal ColumnHeader Header
		{
			get { return m_header; }
		}
	}

	/// <summary>The first column of a list view; it shows the items' values.</summary>
	public partial class UltraListViewMainColumn : UltraListViewColumnBase
	{
		internal UltraListViewMainColumn()
		{
		}
	}

	/// <summary>A column that shows one sub-item of every item.</summary>
	public class UltraListViewSubItemColumn : UltraListViewColumnBase
	{
		public UltraListViewSubItemColumn(string key)
		{
			Key = key;
		}
	}

	/// <summary>The sub-item columns of a list view, in display order.</summary>
	public class UltraListViewSubItemColumnsCollection
	{
		private readonly ListView m_view;
		private readonly List<UltraListViewSubItemColumn> m_columns = new List<UltraListViewSubItemColumn>();

		internal UltraListViewSubItemColumnsCollection(ListView view)
		{
			m_view = view;
		}

		/// <summary>The column with the given key, or null.</summary>
		public UltraListViewSubItemColumn this[string key]
		{
			get { return m_columns.FirstOrDefault(c => c.Key == key); }
		}

		public void AddRange(UltraListViewSubItemColumn[] columns)
		{
			foreach (UltraListViewSubItemColumn column in columns)
			{
				m_columns.Add(column);
				m_view.Columns.Add(column.Header);
			}
		}

		/// <summary>Position of the column with the given key, or -1.</summary>
		internal int IndexOf(string key)
		{
			return m_columns.FindIndex(c => c.Key == key);
		}
	}

	/// <summary>The items of a list view.</summary>
	public partial class UltraListViewItemsCollection
	{
		private readonly UltraListView m_owner;

		internal UltraListViewItemsCollection(UltraListView owner)
		{
			m_owner = owner;
		}

		public void Add(UltraListViewItem item)
		{
			item.Owner = m_owner;
			m_owner.ListView.Items.Add(item.ListViewItem);
		}

		public void Clear()
		{
			m_owner.ListView.Items.Clear();
		}
	}

	/// <summary>
	/// A row of a list view: a value shown in the main column, sub-item values shown in the
	/// sub-item columns, a check state and a caller's Tag.
	/// </summary>
	public partial class UltraListViewItem
	{
		private readonly ListViewItem m_item;
		private readonly UltraListViewSubItemsCollection m_subItems;

		public UltraListViewItem(object value, object[] subItemValues)
		{
			m_item = new ListViewItem(TextOf(value)) { Tag = this };
			m_subItems = new UltraListViewSubItemsCollection(this);
			if (subItemValues != null)
			{
				for (int i = 0; i < subItemValues.Length; i++)
					m_subItems[i].Value = subItemValues[i];
			}
		}

		public object Tag { get; set; }

		/// <summary>Checked when the item's check box is ticked.</summary>
		public CheckState CheckState
		{
			get { return m_item.Checked ? CheckState.Checked : CheckState.Unchecked; }
			set { m_item.Checked = value != CheckState.Unchecked; }
		}

		/// <summary>
		/// The sub-items: index 0 is the first sub-item column (not the main column); a string
		/// index is a sub-item column key.
		/// </summary>
		public UltraListViewSubItemsCollection SubItems
		{
			get { return m_subItems; }
		}

		internal UltraListView Owner { get; set; }

		internal ListViewItem ListViewItem
		{
			get { return m_item; }
		}

		internal static string TextOf(object value)
		{
			return value == null || value is DBNull ? "" : value.ToString();
		}
	}

	/// <summary>The sub-items of one item.</summary>
	public class UltraListViewSubItemsCollection
	{
		private readonly UltraListViewItem m_item;
		private readonly List<UltraListViewSubItem> m_subItems = new List<UltraListViewSubItem>();

		internal UltraListViewSubItemsCollection(UltraListViewItem item)
		{
			m_item = item;
		}

		/// <summary>Sub-item of the sub-item column at this position.</summary>
		public UltraListViewSubItem this[int index]
		{
			get
			{
				if (index < 0)
					throw new ArgumentOutOfRangeException(nameof(index));
				ListViewItem lvi = m_item.ListViewItem;
				while (m_subItems.Count <= index)
				{
					m_subItems.Add(new UltraListViewSubItem(lvi, m_subItems.Count + 1));
					if (lvi.SubItems.Count <= m_subItems.Count)
						lvi.SubItems.Add("");
				}
				return m_subItems[index];
			}
		}

		/// <summary>Sub-item of the sub-item column with this key (the item must be in a list).</summary>
		public UltraListViewSubItem this[string key]
		{
			get
			{
				int index = m_item.Owner == null ? -1 : m_item.Owner.SubItemColumns.IndexOf(key);
				if (index < 0)
					throw new KeyNotFoundException("No sub-item column with key '" + key + "'.");
				return this[index];
			}
		}
	}

	/// <summary>One sub-item value of an item, shown as text in its column.</summary>
	public class UltraListViewSubItem
	{
		private readonly ListViewItem m_item;
		private readonly int m_viewIndex;
		private object m_value;

		internal UltraListViewSubItem(ListViewItem item, int viewIndex)
		{
			m_item = item;
			m_viewIndex = viewIndex;
		}

		public object Value
		{
			get { return m_value; }
			set
			{
				m_value = value;
				m_item.SubItems[m_viewIndex].Text = UltraListViewItem.TextOf(value);
			}
		}

		public string Text
		{
			get { return UltraListViewItem.TextOf(m_value); }
		}
	}

	/// <summary>
	/// Base of the item collections that hold the items in one state (for example checked), in list
	/// order. Each enumeration works on the items in that state when it starts.
	/// </summary>
	public abstract class UltraListViewStateSpecificItemsCollectionBase
	{
		private readonly UltraListView m_owner;

		internal UltraListViewStateSpecificItemsCollectionBase(UltraListView owner)
		{
			m_owner = owner;
		}

		public int Count
		{
			get { return Items().Count; }
		}

		public UltraListViewItemEnumerator GetEnumerator()
		{
			return new UltraListViewItemEnumerator(Items());
		}

		internal abstract bool Includes(ListViewItem item);

		private List<UltraListViewItem> Items()
		{
			return m_owner.ListView.Items.Cast<ListViewItem>().Where(Includes).Select(i => (UltraListViewItem)i.Tag).ToList();
		}

		/// <summary>Steps through the items of a collection.</summary>
		public class UltraListViewItemEnumerator
		{
			private readonly List<UltraListViewItem> m_items;
			private int m_index = -1;

			internal UltraListViewItemEnumerator(List<UltraListViewItem> items)
			{
				m_items = items;
			}

			public UltraListViewItem Current
			{
				get { return m_items[m_index]; }
			}

			public bool MoveNext()
			{
				if (m_index >= m_items.Count)
					return false;
				m_index++;
				return m_index < m_items.Count;
			}
		}
	}

	/// <summary>The checked items of a list view.</summary>
	public class UltraListViewCheckedItemsCollection : UltraListViewStateSpecificItemsCollectionBase
	{
		internal UltraListViewCheckedItemsCollection(UltraListView owner) : base(owner)
		{
		}

		internal override bool Includes(ListViewItem item)
		{
			return item.Checked;
		}
	}

	/// <summary>Item settings (stored only).</summary>
	public class UltraListViewItemSettings
	{
		public DefaultableBoolean AllowEdit { get; set; }
	}

	/// <summary>Settings of the details view.</summary>
	public partial class UltraListViewDetailsSettings
	{
		private readonly ListView m_view;
		private CheckBoxStyle m_checkBoxStyle;

		internal UltraListViewDetailsSettings(ListView view)
		{
			m_view = view;
		}

		/// <summary>Whether the user can drag columns to another place.</summary>
		public bool AllowColumnMoving
		{
			get { return m_view.AllowColumnReorder; }
			set { m_view.AllowColumnReorder = value; }
		}

		/// <summary>CheckBox shows a check box before every item.</summary>
		public CheckBoxStyle CheckBoxStyle
		{
			get { return m_checkBoxStyle; }
			set
			{
				m_checkBoxStyle = value;
				m_view.CheckBoxes = value == CheckBoxStyle.CheckBox;
			}
		}

		public Size ColumnHeaderImageSize { get; set; }

		public Size ImageSize { get; set; }
	}

	/// <summary>How the list is shown.</summary>
	public enum UltraListViewStyle
	{
		Details
	}

	/// <summary>Whether items show a check box.</summary>
	public enum CheckBoxStyle
	{
		None,
		CheckBox
	}
}
