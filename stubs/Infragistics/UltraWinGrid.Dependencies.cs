// Stand-in for the Infragistics control library: the members the dependencies panel's designer code
// sets on top of those of the results list (designer bands and columns, column headers, data source
// columns added as a range, the group box). Own code, written from what the callers use; not the
// vendor's code.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Shared
{
	/// <summary>Base of shared objects; nothing uses it (the namespace is only imported).</summary>
	public abstract class SharedObject
	{
	}
}

namespace Infragistics.Win
{
	public partial class Appearance
	{
		/// <summary>Stored only.</summary>
		public string ForceApplyResources { get; set; }
	}
}

namespace Infragistics.Win.Misc
{
	/// <summary>A group box: a plain WinForms <see cref="GroupBox"/>.</summary>
	public partial class UltraGroupBox : GroupBox, ISupportInitialize
	{
		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}

namespace Infragistics.Win.UltraWinDataSource
{
	public partial class UltraDataSource
	{
		public UltraDataSource(IContainer container) : this()
		{
			container?.Add(this);
		}
	}

	public partial class UltraDataColumn
	{
		/// <summary>A text column, not yet in a data source.</summary>
		public UltraDataColumn(string key) : this(key, typeof(string), -1)
		{
		}
	}

	public partial class UltraDataColumnsCollection
	{
		/// <summary>Adds columns made with <see cref="UltraDataColumn(string)"/>, in order.</summary>
		public void AddRange(object[] columns)
		{
			foreach (UltraDataColumn column in columns)
			{
				column.Index = m_columns.Count;
				m_columns.Add(column);
			}
			m_owner.OnColumnsChanged();
		}
	}

	public partial class UltraDataRowsCollection
	{
		/// <summary>Removes the row at the position; the rows after it move up by one.</summary>
		public void RemoveAt(int index)
		{
			Remove(m_rows[index]);
		}
	}
}

namespace Infragistics.Win.UltraWinGrid
{
	public partial class UltraGridLayout
	{
		private BandsSerializer m_bandsSerializer;

		/// <summary>Takes the designer's bands (stored only: the grid's band follows its data source).</summary>
		public BandsSerializer BandsSerializer
		{
			get { return m_bandsSerializer ?? (m_bandsSerializer = new BandsSerializer()); }
		}
	}

	/// <summary>The designer's bands of a layout (stored only).</summary>
	public partial class BandsSerializer
	{
		private readonly System.Collections.Generic.List<UltraGridBand> m_bands = new System.Collections.Generic.List<UltraGridBand>();

		public void Add(UltraGridBand band)
		{
			m_bands.Add(band);
		}
	}

	public partial class UltraGridBand
	{
		/// <summary>A designer band: it only holds the columns added to it.</summary>
		public UltraGridBand(string key, int parentIndex) : this((UltraGrid)null)
		{
		}
	}

	public partial class ColumnsCollection
	{
		/// <summary>The column with this key; throws ArgumentException when there is none.</summary>
		public UltraGridColumn this[string key]
		{
			get
			{
				UltraGridColumn column = m_columns.FirstOrDefault(c => c.Key == key);
				if (column == null)
					throw new ArgumentException("No column with key '" + key + "'.", nameof(key));
				return column;
			}
		}

		/// <summary>Adds designer columns to a designer band.</summary>
		public void AddRange(object[] columns)
		{
			m_columns.AddRange(columns.Cast<UltraGridColumn>());
		}
	}

	public partial class UltraGridColumn
	{
		private ColumnHeader m_header;

		/// <summary>A designer column.</summary>
		public UltraGridColumn(string key) : this(null, new UltraDataColumn(key))
		{
		}

		/// <summary>The column's header.</summary>
		public ColumnHeader Header
		{
			get { return m_header ?? (m_header = new ColumnHeader(m_viewColumn)); }
		}
	}

	/// <summary>The header of a grid column.</summary>
	public class ColumnHeader
	{
		private readonly DataGridViewColumn m_viewColumn;

		internal ColumnHeader(DataGridViewColumn viewColumn)
		{
			m_viewColumn = viewColumn;
		}

		/// <summary>The header text (the column key until set).</summary>
		public string Caption
		{
			get { return m_viewColumn.HeaderText; }
			set { m_viewColumn.HeaderText = value; }
		}

		/// <summary>Stored only: columns show in data source order.</summary>
		public int VisiblePosition { get; set; }
	}
}
