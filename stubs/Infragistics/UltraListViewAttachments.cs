// Stand-in for the Infragistics control library (namespaces Infragistics.Win and
// Infragistics.Win.UltraWinListView): the members the job attachments list uses on top of those of
// the other lists (item values and images, removing items, full-row selection). Own code, written
// from what the callers use; not the vendor's code.
namespace Infragistics.Win
{
	public partial class Appearance
	{
		/// <summary>Image shown with an item (stored only).</summary>
		public object Image { get; set; }
	}
}

namespace Infragistics.Win.UltraWinListView
{
	public partial class UltraListViewItem
	{
		private object m_value;
		private Appearance m_appearance;

		/// <summary>The value shown in the main column (its text until a value is set).</summary>
		public object Value
		{
			get { return m_value ?? m_item.Text; }
			set
			{
				m_value = value;
				m_item.Text = TextOf(value);
			}
		}

		/// <summary>The text shown in the main column.</summary>
		public string Text
		{
			get { return m_item.Text; }
		}

		public Appearance Appearance
		{
			get { return m_appearance ?? (m_appearance = new Appearance()); }
		}
	}

	public partial class UltraListViewItemsCollection
	{
		public void Remove(UltraListViewItem item)
		{
			m_owner.ListView.Items.Remove(item.ListViewItem);
		}
	}

	public partial class UltraListViewDetailsSettings
	{
		/// <summary>Whether a click anywhere on a row selects the item.</summary>
		public bool FullRowSelect
		{
			get { return m_view.FullRowSelect; }
			set { m_view.FullRowSelect = value; }
		}
	}
}
