// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinDataSource),
// built on plain System.Windows.Forms. Own code, written from what the callers use; not the
// vendor's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// An in-memory table: typed, keyed columns (<see cref="Band"/>.Columns) and rows of values
	/// (<see cref="Rows"/>). A grid whose DataSource it is follows every change at once.
	/// </summary>
	public partial class UltraDataSource : Component, ISupportInitialize
	{
		private readonly UltraDataBand m_band;
		private readonly UltraDataRowsCollection m_rows;

		public UltraDataSource()
		{
			m_band = new UltraDataBand(this);
			m_rows = new UltraDataRowsCollection(this);
		}

		/// <summary>The band holding the columns.</summary>
		public UltraDataBand Band
		{
			get { return m_band; }
		}

		public UltraDataRowsCollection Rows
		{
			get { return m_rows; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>Columns were added or removed.</summary>
		internal event EventHandler ColumnsChanged;

		/// <summary>All rows were removed.</summary>
		internal event EventHandler RowsCleared;

		/// <summary>A row was added at the end.</summary>
		internal event Action<UltraDataRow> RowAdded;

		/// <summary>A row was removed; the rows after it moved up by one.</summary>
		internal event Action<UltraDataRow> RowRemoved;

		internal void OnColumnsChanged()
		{
			ColumnsChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnRowsCleared()
		{
			RowsCleared?.Invoke(this, EventArgs.Empty);
		}

		internal void OnRowAdded(UltraDataRow row)
		{
			RowAdded?.Invoke(row);
		}

		internal void OnRowRemoved(UltraDataRow row)
		{
			RowRemoved?.Invoke(row);
		}
	}

	/// <summary>The single band of a data source: its columns.</summary>
	public class UltraDataBand
	{
		private readonly UltraDataColumnsCollection m_columns;

		internal UltraDataBand(UltraDataSource owner)
		{
			m_columns = new UltraDataColumnsCollection(owner);
		}

		public UltraDataColumnsCollection Columns
		{
			get { return m_columns; }
		}
	}

	/// <summary>The columns of a data source, in order.</summary>
	public partial class UltraDataColumnsCollection
	{
		private readonly UltraDataSource m_owner;
		private readonly List<UltraDataColumn> m_columns = new List<UltraDataColumn>();

		internal UltraDataColumnsCollection(UltraDataSource owner)
		{
			m_owner = owner;
		}

		/// <summary>Adds a column with the given key and value type, and returns it.</summary>
		public UltraDataColumn Add(string key, Type dataType)
		{
			UltraDataColumn column = new UltraDataColumn(key, dataType ?? typeof(string), m_columns.Count);
			m_columns.Add(column);
			m_owner.OnColumnsChanged();
			return column;
		}

		public void Clear()
		{
			foreach (UltraDataColumn column in m_columns)
				column.Index = -1;
			m_columns.Clear();
			m_owner.OnColumnsChanged();
		}

		public int Count
		{
			get { return m_columns.Count; }
		}

		public UltraDataColumn this[int index]
		{
			get { return m_columns[index]; }
		}
	}

	/// <summary>A column of a data source.</summary>
	public partial class UltraDataColumn
	{
		internal UltraDataColumn(string key, Type dataType, int index)
		{
			Key = key;
			DataType = dataType;
			Index = index;
		}

		public string Key { get; }

		/// <summary>Stored only: null values are always accepted.</summary>
		public DefaultableBoolean AllowDBNull { get; set; }

		/// <summary>Position in the columns; -1 once removed.</summary>
		public int Index { get; internal set; }

		/// <summary>Type the values of this column are converted to.</summary>
		public Type DataType { get; set; }
	}

	/// <summary>The rows of a data source, in the order they were added.</summary>
	public partial class UltraDataRowsCollection
	{
		private readonly UltraDataSource m_owner;
		private readonly List<UltraDataRow> m_rows = new List<UltraDataRow>();

		internal UltraDataRowsCollection(UltraDataSource owner)
		{
			m_owner = owner;
		}

		public UltraDataRow this[int index]
		{
			get { return m_rows[index]; }
		}

		/// <summary>
		/// Adds a row. Value i goes to column i and is converted to that column's type; a value
		/// that does not convert is kept as it is, null and DBNull are stored as DBNull, and
		/// columns without a value get DBNull.
		/// </summary>
		public UltraDataRow Add(object[] values)
		{
			UltraDataColumnsCollection columns = m_owner.Band.Columns;
			object[] stored = new object[columns.Count];
			for (int i = 0; i < stored.Length; i++)
				stored[i] = ToType(values != null && i < values.Length ? values[i] : null, columns[i].DataType);
			UltraDataRow row = new UltraDataRow(stored, m_rows.Count) { Owner = m_owner };
			m_rows.Add(row);
			m_owner.OnRowAdded(row);
			return row;
		}

		/// <summary>Removes a row; the rows after it move up by one. A row not here is ignored.</summary>
		public void Remove(UltraDataRow row)
		{
			int index = m_rows.IndexOf(row);
			if (index < 0)
				return;
			m_rows.RemoveAt(index);
			row.Index = -1;
			for (int i = index; i < m_rows.Count; i++)
				m_rows[i].Index = i;
			m_owner.OnRowRemoved(row);
		}

		public void Clear()
		{
			foreach (UltraDataRow row in m_rows)
				row.Index = -1;
			m_rows.Clear();
			m_owner.OnRowsCleared();
		}

		internal int Count
		{
			get { return m_rows.Count; }
		}

		private static object ToType(object value, Type type)
		{
			if (value == null || value is DBNull)
				return DBNull.Value;
			if (type.IsInstanceOfType(value))
				return value;
			if (type == typeof(string))
				return value.ToString();
			try
			{
				return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				return value;
			}
		}
	}

	/// <summary>A row of a data source.</summary>
	public partial class UltraDataRow
	{
		private readonly object[] m_values;

		internal UltraDataRow(object[] values, int index)
		{
			m_values = values;
			Index = index;
		}

		public object Tag { get; set; }

		/// <summary>Current position in the data source's rows; -1 once removed.</summary>
		public int Index { get; internal set; }

		/// <summary>Value of the column at the given position (DBNull when there is none).</summary>
		internal object GetValue(int columnIndex)
		{
			return columnIndex >= 0 && columnIndex < m_values.Length ? m_values[columnIndex] : DBNull.Value;
		}
	}
}
