// Stand-in for the host program's object model: job queries and query containers (namespace ESRI.ArcGIS.JTX), evaluated in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>A folder of job queries. A new name is kept on this object until Store.</summary>
	public interface IJTXJobQueryContainer
	{
		/// <summary>Unique across every container of the database.</summary>
		int ID { get; }
		string Name { get; set; }
		/// <summary>Saves the name. Throws COMException 0x8004152D when it is longer than 100 characters.</summary>
		void Store();
		IJTXJobQueryContainerSet SubContainers { get; }
		IJTXJobQuerySet Queries { get; }
		/// <summary>The containing folder; null for the public and the user roots.</summary>
		IJTXJobQueryContainer Parent { get; }
		/// <summary>A new sub-container, named "" and listed at once.</summary>
		IJTXJobQueryContainer CreateSubContainer();
		/// <summary>Removes a sub-container and everything in it.</summary>
		void DeleteSubContainer(IJTXJobQueryContainer child);
		void DeleteJobQuery(IJTXJobQuery query);
		/// <summary>A new query, named "" and listed at once; its other values are saved by Store.</summary>
		IJTXJobQuery CreateQuery();
	}

	/// <summary>A list of query containers.</summary>
	public interface IJTXJobQueryContainerSet
	{
		int Count { get; }
		IJTXJobQueryContainer this[int index] { get; }
	}

	/// <summary>A list of job queries.</summary>
	public interface IJTXJobQuerySet
	{
		int Count { get; }
		IJTXJobQuery this[int index] { get; }
	}

	/// <summary>A stored job query over the jobs table. Values set on it are kept on this object until Store.</summary>
	public interface IJTXJobQuery
	{
		/// <summary>Unique across every query of the database.</summary>
		int ID { get; }
		string Name { get; set; }
		/// <summary>Comma-separated job field names; the job ID column always comes first in the results.</summary>
		string Fields { get; set; }
		string WhereClause { get; set; }
		/// <summary>Sort, e.g. "DUE_DATE DESC, JOB_ID"; by job ID when empty.</summary>
		string OrderClause { get; set; }
		/// <summary>Saves the values. Throws COMException 0x8004152D for an unknown field or a name over 100 characters.</summary>
		void Store();
		/// <summary>Runs the query (with this object's values) and returns the results XML; throws COMException when it cannot be evaluated.</summary>
		string EvaluateXML();
	}

	/// <summary>A stored query container.</summary>
	internal sealed class QueryContainerRecord
	{
		internal int ID;
		internal string Name = "";
		internal QueryContainerRecord Parent;
		internal List<QueryContainerRecord> Children = new List<QueryContainerRecord>();
		internal List<QueryRecord> Queries = new List<QueryRecord>();

		/// <summary>A deep copy with new IDs.</summary>
		internal QueryContainerRecord Copy(JTXDatabase database, QueryContainerRecord parent)
		{
			QueryContainerRecord copy = new QueryContainerRecord { ID = database.NewID(), Name = Name, Parent = parent };
			foreach (QueryRecord query in Queries)
				copy.Queries.Add(new QueryRecord { ID = database.NewID(), Name = query.Name, Fields = query.Fields, Where = query.Where, Order = query.Order });
			foreach (QueryContainerRecord child in Children)
				copy.Children.Add(child.Copy(database, copy));
			return copy;
		}
	}

	/// <summary>A stored query.</summary>
	internal sealed class QueryRecord
	{
		internal int ID;
		internal string Name = "";
		internal string Fields = "";
		internal string Where = "";
		internal string Order = "";
	}

	/// <summary>A query container read from the database.</summary>
	internal sealed class JobQueryContainer : IJTXJobQueryContainer
	{
		private readonly JTXDatabase m_database;
		private readonly QueryContainerRecord m_record;
		private string m_name;

		internal JobQueryContainer(JTXDatabase database, QueryContainerRecord record)
		{
			m_database = database;
			m_record = record;
		}

		public int ID
		{
			get { return m_record.ID; }
		}

		public string Name
		{
			get { return m_name ?? m_record.Name; }
			set { m_name = value ?? ""; }
		}

		public void Store()
		{
			if (m_name == null)
				return;
			QueryEvaluator.CheckName(m_name);
			m_record.Name = m_name;
			m_name = null;
		}

		public IJTXJobQueryContainerSet SubContainers
		{
			get { return new JobQueryContainerSet(m_record.Children.Select(c => new JobQueryContainer(m_database, c))); }
		}

		public IJTXJobQuerySet Queries
		{
			get { return new JobQuerySet(m_record.Queries.Select(q => new JobQuery(m_database, q))); }
		}

		public IJTXJobQueryContainer Parent
		{
			get { return m_record.Parent == null ? null : new JobQueryContainer(m_database, m_record.Parent); }
		}

		public IJTXJobQueryContainer CreateSubContainer()
		{
			QueryContainerRecord child = new QueryContainerRecord { ID = m_database.NewID(), Parent = m_record };
			m_record.Children.Add(child);
			return new JobQueryContainer(m_database, child);
		}

		public void DeleteSubContainer(IJTXJobQueryContainer child)
		{
			QueryContainerRecord record = child == null ? null : m_record.Children.FirstOrDefault(c => c.ID == child.ID);
			if (record == null)
				throw new COMException("The container is not a sub-container of " + Name + ".", JTXDatabase.E_FAIL);
			m_record.Children.Remove(record);
		}

		public void DeleteJobQuery(IJTXJobQuery query)
		{
			QueryRecord record = query == null ? null : m_record.Queries.FirstOrDefault(q => q.ID == query.ID);
			if (record == null)
				throw new COMException("The query is not in " + Name + ".", JTXDatabase.E_FAIL);
			m_record.Queries.Remove(record);
		}

		public IJTXJobQuery CreateQuery()
		{
			QueryRecord query = new QueryRecord { ID = m_database.NewID() };
			m_record.Queries.Add(query);
			return new JobQuery(m_database, query);
		}
	}

	/// <summary>A job query read from the database.</summary>
	internal sealed class JobQuery : IJTXJobQuery
	{
		private readonly JTXDatabase m_database;
		private readonly QueryRecord m_record;
		private string m_name, m_fields, m_where, m_order;

		internal JobQuery(JTXDatabase database, QueryRecord record)
		{
			m_database = database;
			m_record = record;
		}

		public int ID
		{
			get { return m_record.ID; }
		}

		public string Name
		{
			get { return m_name ?? m_record.Name; }
			set { m_name = value ?? ""; }
		}

		public string Fields
		{
			get { return m_fields ?? m_record.Fields; }
			set { m_fields = value ?? ""; }
		}

		public string WhereClause
		{
			get { return m_where ?? m_record.Where; }
			set { m_where = value ?? ""; }
		}

		public string OrderClause
		{
			get { return m_order ?? m_record.Order; }
			set { m_order = value ?? ""; }
		}

		public void Store()
		{
			QueryEvaluator.CheckName(Name);
			QueryEvaluator.ResolveFields(m_database.Jobs, Fields);
			m_record.Name = Name;
			m_record.Fields = Fields;
			m_record.Where = WhereClause;
			m_record.Order = OrderClause;
			m_name = m_fields = m_where = m_order = null;
		}

		public string EvaluateXML()
		{
			return QueryEvaluator.Evaluate(m_database, Fields, WhereClause, OrderClause);
		}
	}

	/// <summary>A list of query containers.</summary>
	internal sealed class JobQueryContainerSet : ListSet<IJTXJobQueryContainer>, IJTXJobQueryContainerSet
	{
		internal JobQueryContainerSet(IEnumerable<IJTXJobQueryContainer> containers) : base(containers)
		{
		}
	}

	/// <summary>A list of job queries.</summary>
	internal sealed class JobQuerySet : ListSet<IJTXJobQuery>, IJTXJobQuerySet
	{
		internal JobQuerySet(IEnumerable<IJTXJobQuery> queries) : base(queries)
		{
		}
	}

	/// <summary>Runs job queries against the jobs table and writes the results XML.</summary>
	internal static class QueryEvaluator
	{
		private const int NAME_LENGTH = 100;
		private const string DEFAULT_FIELDS = "JOB_ID,JOB_NAME";

		internal static void CheckName(string name)
		{
			if (name != null && name.Length > NAME_LENGTH)
				throw new COMException("Invalid column value: NAME is longer than " + NAME_LENGTH + " characters.", JTXDatabase.INVALID_COLUMN);
		}

		/// <summary>The job ID column followed by the named fields (a leading JOB_ID is that same column; empty means JOB_ID,JOB_NAME).</summary>
		internal static List<DataColumn> ResolveFields(DataTable jobs, string fields)
		{
			List<DataColumn> columns = new List<DataColumn> { jobs.Columns["JOB_ID"] };
			string[] names = (string.IsNullOrWhiteSpace(fields) ? DEFAULT_FIELDS : fields).Split(',');
			for (int i = 0; i < names.Length; i++)
			{
				string name = StripTable(names[i].Trim());
				if (name.Length == 0)
					continue;
				DataColumn column = jobs.Columns.Contains(name) ? jobs.Columns[name] : null;
				if (column == null)
					throw new COMException("Invalid column " + name + ".", JTXDatabase.INVALID_COLUMN);
				if ((i == 0 && column.ColumnName == "JOB_ID") || columns.IndexOf(column) > 0)
					continue;
				columns.Add(column);
			}
			return columns;
		}

		internal static string Evaluate(JTXDatabase database, string fields, string where, string order)
		{
			List<DataColumn> columns = ResolveFields(database.Jobs, fields);
			List<DataRow> rows;
			try
			{
				DataView view = new DataView(database.Jobs);
				view.RowFilter = RewriteWhere(where);
				view.Sort = RewriteOrder(order);
				rows = view.Cast<DataRowView>().Select(v => v.Row).ToList();
			}
			catch (Exception e)
			{
				throw new COMException("The query could not be evaluated: " + e.Message, JTXDatabase.E_FAIL);
			}

			StringBuilder xml = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement("RS");
				writer.WriteStartElement("COLUMNS");
				HashSet<string> captions = new HashSet<string>();
				foreach (DataColumn column in columns)
				{
					writer.WriteStartElement("COLUMN");
					writer.WriteAttributeString("esriFieldType", ((int)FieldType(column.DataType)).ToString(CultureInfo.InvariantCulture));
					writer.WriteString(captions.Add(column.Caption) ? column.Caption : column.ColumnName);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				foreach (DataRow row in rows)
				{
					writer.WriteStartElement("ROW");
					foreach (DataColumn column in columns)
						writer.WriteElementString(column.ColumnName, Format(row[column]));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return xml.ToString();
		}

		/// <summary>UPPER(x) and LOWER(x) become (x), since the table compares text without case; table prefixes are dropped.</summary>
		private static string RewriteWhere(string where)
		{
			if (string.IsNullOrWhiteSpace(where))
				return "";
			string filter = Regex.Replace(where, @"\b(?:UPPER|LOWER)\s*\(", "(", RegexOptions.IgnoreCase);
			return StripTable(filter);
		}

		private static string RewriteOrder(string order)
		{
			string sort = StripTable(Regex.Replace(order ?? "", @"^\s*ORDER\s+BY\s+", "", RegexOptions.IgnoreCase)).Trim();
			return sort.Length == 0 ? "JOB_ID" : sort;
		}

		private static string StripTable(string text)
		{
			return Regex.Replace(text, @"\b" + Constants.JTX_JOBS_TABLE + @"\.", "", RegexOptions.IgnoreCase);
		}

		private static esriFieldType FieldType(Type type)
		{
			if (type == typeof(int))
				return esriFieldType.esriFieldTypeInteger;
			if (type == typeof(short))
				return esriFieldType.esriFieldTypeSmallInteger;
			if (type == typeof(float))
				return esriFieldType.esriFieldTypeSingle;
			if (type == typeof(double))
				return esriFieldType.esriFieldTypeDouble;
			if (type == typeof(DateTime))
				return esriFieldType.esriFieldTypeDate;
			if (type == typeof(byte[]))
				return esriFieldType.esriFieldTypeBlob;
			return esriFieldType.esriFieldTypeString;
		}

		/// <summary>Cell text: dates as UTC "yyyy-MM-ddTHH:mm:ss" without a zone, numbers in the invariant culture, null as "".</summary>
		private static string Format(object value)
		{
			if (value == null || value == DBNull.Value)
				return "";
			if (value is DateTime)
				return ((DateTime)value).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
