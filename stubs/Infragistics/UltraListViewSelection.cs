// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinListView): the selected items
// of a list view and its selection and double-click events. Own code, written from what the callers use; not the
// vendor's code.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
	public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

	public delegate void ItemDoubleClickEventHandler(object sender, ItemDoubleClickEventArgs e);

	public class ItemSelectionChangedEventArgs : EventArgs
	{
	}

	public class ItemDoubleClickEventArgs : EventArgs
	{
		internal ItemDoubleClickEventArgs(UltraListViewItem item)
		{
			Item = item;
		}

		/// <summary>The item double-clicked, or null when the click hit none.</summary>
		public UltraListViewItem Item { get; }
	}

	public partial class UltraListView
	{
		private UltraListViewSelectedItemsCollection m_selectedItems;
		private ItemSelectionChangedEventHandler m_selectionChanged;
		private ItemDoubleClickEventHandler m_doubleClick;

		/// <summary>The selected items, in list order.</summary>
		public UltraListViewSelectedItemsCollection SelectedItems
		{
			get { return m_selectedItems ?? (m_selectedItems = new UltraListViewSelectedItemsCollection(this)); }
		}

		/// <summary>Raised when the user selects other items.</summary>
		public event ItemSelectionChangedEventHandler ItemSelectionChanged
		{
			add
			{
				if (m_selectionChanged == null)
					ListView.SelectedIndexChanged += (s, e) => m_selectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs());
				m_selectionChanged += value;
			}
			remove { m_selectionChanged -= value; }
		}

		/// <summary>Raised when the user double-clicks the list.</summary>
		public event ItemDoubleClickEventHandler ItemDoubleClick
		{
			add
			{
				if (m_doubleClick == null)
					ListView.MouseDoubleClick += (s, e) =>
					{
						ListViewItem item = ListView.GetItemAt(e.X, e.Y);
						m_doubleClick?.Invoke(this, new ItemDoubleClickEventArgs(item == null ? null : (UltraListViewItem)item.Tag));
					};
				m_doubleClick += value;
			}
			remove { m_doubleClick -= value; }
		}
	}

	/// <summary>The selected items of a list view.</summary>
	public class UltraListViewSelectedItemsCollection : UltraListViewStateSpecificItemsCollectionBase
	{
		internal UltraListViewSelectedItemsCollection(UltraListView owner) : base(owner)
		{
		}

		public UltraListViewItem this[int index]
		{
			get
			{
				UltraListViewItemEnumerator items = GetEnumerator();
				for (int i = 0; i <= index; i++)
					if (!items.MoveNext())
						throw new ArgumentOutOfRangeException(nameof(index));
				return items.Current;
			}
		}

		internal override bool Includes(ListViewItem item)
		{
			return item.Selected;
		}
	}

	public partial class UltraListViewMainColumn
	{
		/// <summary>Only stored.</summary>
		public DefaultableBoolean AllowMoving { get; set; }
		public DefaultableBoolean AllowSizing { get; set; }
		public DefaultableBoolean AllowSorting { get; set; }
	}
}
