// Stand-in for the host program's object model: query definitions over the in-memory tables of a workspace (namespace ESRI.ArcGIS.Geodatabase).
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Cardinality of a relationship (here: of an extended-property table to its job).</summary>
	public enum esriRelCardinality
	{
		esriRelCardinalityOneToOne = 1,
		esriRelCardinalityOneToMany = 2
	}

	public partial interface IFeatureWorkspace
	{
		/// <summary>A new, empty query definition over this workspace's tables.</summary>
		IQueryDef CreateQueryDef();
	}

	/// <summary>SELECT SubFields FROM Tables WHERE WhereClause.</summary>
	public interface IQueryDef
	{
		string Tables { get; set; }
		/// <summary>Comma-separated field names ("*" or empty: every field).</summary>
		string SubFields { get; set; }
		string WhereClause { get; set; }
		/// <summary>The rows, evaluated now. Throws COMException for an unknown table or field or a bad where clause.</summary>
		ICursor Evaluate();
	}

	/// <summary>A query definition with a prefix ("DISTINCT").</summary>
	public interface IQueryDef2 : IQueryDef
	{
		string PrefixClause { get; set; }
	}

	/// <summary>A forward cursor over rows.</summary>
	public partial interface ICursor
	{
		/// <summary>The index of the field in the rows, or -1.</summary>
		int FindField(string name);
		/// <summary>The next row, or null at the end.</summary>
		IRow NextRow();
	}

	/// <summary>A row.</summary>
	public partial interface IRow
	{
		/// <summary>The value of the field at the index (DBNull when empty).</summary>
		object get_Value(int index);
	}

	internal sealed partial class Workspace
	{
		public IQueryDef CreateQueryDef()
		{
			return new QueryDef(this);
		}
	}

	/// <summary>
	/// Evaluates with DataView.RowFilter: UPPER(field) is read as the field, since the tables compare
	/// text without case; DISTINCT keeps one row per distinct set of values.
	/// </summary>
	internal sealed class QueryDef : IQueryDef2
	{
		private readonly Workspace m_workspace;

		internal QueryDef(Workspace workspace)
		{
			m_workspace = workspace;
		}

		public string Tables { get; set; }
		public string SubFields { get; set; }
		public string WhereClause { get; set; }
		public string PrefixClause { get; set; }

		public ICursor Evaluate()
		{
			Dataset dataset = m_workspace.FindDataset(Tables);
			if (dataset == null)
				throw new COMException("Table not found: " + Tables, Workspace.E_NOT_FOUND);
			try
			{
				DataView view = new DataView(dataset.Table);
				view.RowFilter = Regex.Replace(WhereClause ?? "", @"\bUPPER\s*\(\s*(\w+)\s*\)", "$1", RegexOptions.IgnoreCase);
				string[] fields = string.IsNullOrWhiteSpace(SubFields) || SubFields.Trim() == "*"
					? dataset.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()
					: SubFields.Split(',').Select(f => f.Trim()).ToArray();
				bool distinct = string.Equals((PrefixClause ?? "").Trim(), "DISTINCT", StringComparison.OrdinalIgnoreCase);
				return new Cursor(view.ToTable(distinct, fields));
			}
			catch (Exception e) when (e is DataException || e is ArgumentException)
			{
				throw new COMException(e.Message, JTX.JTXDatabase.E_FAIL);
			}
		}
	}

	/// <summary>A cursor over the rows of a query result.</summary>
	internal sealed class Cursor : ICursor
	{
		private readonly DataTable m_result;
		private int m_next;

		internal Cursor(DataTable result)
		{
			m_result = result;
		}

		public int FindField(string name)
		{
			return m_result.Columns.IndexOf(name);
		}

		public IRow NextRow()
		{
			return m_next < m_result.Rows.Count ? new Row(m_result.Rows[m_next++]) : null;
		}
	}

	/// <summary>A row of a query result.</summary>
	internal sealed class Row : IRow
	{
		private readonly DataRow m_row;

		internal Row(DataRow row)
		{
			m_row = row;
		}

		public object get_Value(int index)
		{
			return m_row[index];
		}
	}
}
