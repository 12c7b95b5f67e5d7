// Stand-in for the Infragistics control library: the members that the history and holds panels' designer
// code and handlers use on top of those of the dependencies panel (the designer layout applied to the
// bound columns, data column types, changing a value of a data row, the group box's themes setting);
// namespaces Infragistics.Win.Misc, UltraWinDataSource and UltraWinGrid. Own code, written from what the
// callers use; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.Misc
{
	public partial class UltraGroupBox
	{
		/// <summary>Stored only.</summary>
		public bool SupportThemes { get; set; }
	}
}

namespace Infragistics.Win.UltraWinDataSource
{
	public partial class UltraDataSource
	{
		/// <summary>A value of a row was changed.</summary>
		internal event Action<UltraDataRow> RowChanged;

		internal void OnRowChanged(UltraDataRow row)
		{
			RowChanged?.Invoke(row);
		}
	}

	public partial class UltraDataColumnsCollection
	{
		public IEnumerator<UltraDataColumn> GetEnumerator()
		{
			return m_columns.ToList().GetEnumerator();
		}
	}

	public partial class UltraDataRowsCollection
	{
		internal static object ConvertValue(object value, Type type)
		{
			return ToType(value, type);
		}
	}

	public partial class UltraDataRow
	{
		/// <summary>The data source the row was added to.</summary>
		internal UltraDataSource Owner { get; set; }

		/// <summary>
		/// The value of the column with the key. A value set is converted as in Rows.Add, and the
		/// grids showing the row show it at once (sorted and grouped anew).
		/// </summary>
		public object this[string key]
		{
			get { return GetValue(ColumnIndex(key)); }
			set
			{
				int index = ColumnIndex(key);
				m_values[index] = UltraDataRowsCollection.ConvertValue(value, Owner.Band.Columns[index].DataType);
				Owner.OnRowChanged(this);
			}
		}

		private int ColumnIndex(string key)
		{
			UltraDataColumnsCollection columns = Owner.Band.Columns;
			for (int i = 0; i < columns.Count && i < m_values.Length; i++)
				if (columns[i].Key == key)
					return i;
			throw new ArgumentException("No column with key '" + key + "'.", nameof(key));
		}
	}
}

namespace Infragistics.Win.UltraWinGrid
{
	public partial class UltraGrid
	{
		private void DataSource_RowChanged(UltraDataRow row)
		{
			if (m_rowOf.ContainsKey(row))
				Resort();
		}

		/// <summary>At EndInit: the bound columns take the designer's width and initial sort by key.</summary>
		private void ApplyDesignLayout()
		{
			if (m_layout.BandsSerializer.ApplyTo(m_layout.Bands[0]))
				Resort();
		}
	}

	public partial class BandsSerializer
	{
		/// <summary>Gives each column of the band the width and sort of the designer column with its key; false when there are none.</summary>
		internal bool ApplyTo(UltraGridBand band)
		{
			foreach (UltraGridColumn design in m_bands.SelectMany(b => b.Columns))
			{
				UltraGridColumn column = band.Columns.FirstOrDefault(c => c.Key == design.Key);
				if (column == null)
					continue;
				column.Width = design.Width;
				if (design.SortIndicator != SortIndicator.None)
					band.Sort(column, design.SortIndicator, false);
			}
			return m_bands.Count > 0;
		}
	}

	public partial class UltraGridColumn
	{
		/// <summary>A designer column that starts sorted.</summary>
		public UltraGridColumn(string key, int index, object valueList, int sortIndex, SortIndicator sortIndicator, bool hidden) : this(key)
		{
			SetSort(sortIndicator, false);
		}

		/// <summary>Type of the column's values.</summary>
		public Type DataType
		{
			get { return DataColumn.DataType; }
		}
	}
}
