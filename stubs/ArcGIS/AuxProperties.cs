// Stand-in for the host program's object model: a job's extended properties (records of the extended-property tables of its job type), job type properties and lookup tables (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>The extended-property tables of a job (same object as IJTXJob).</summary>
	public interface IJTXAuxProperties
	{
		/// <summary>The names of the job type's extended-property tables (string[]).</summary>
		Array ContainerNames { get; }
		/// <summary>The job's records of the named table, or null for a name its job type does not have.</summary>
		IJTXAuxRecordContainer GetRecordContainer(string name);
	}

	/// <summary>The records of one extended-property table that belong to one job.</summary>
	public interface IJTXAuxRecordContainer
	{
		esriRelCardinality RelationshipType { get; }
		string TableAlias { get; }
		/// <summary>The job's records, read now.</summary>
		IJTXAuxRecordSet GetRecords();
		/// <summary>Adds an empty record for the job.</summary>
		IJTXAuxRecord CreateRecord();
	}

	/// <summary>A list of records.</summary>
	public interface IJTXAuxRecordSet
	{
		int Count { get; }
		IJTXAuxRecord this[int index] { get; }
	}

	/// <summary>One record: one value per property (field), by index. Values set are kept on this object until Store.</summary>
	public interface IJTXAuxRecord
	{
		int Count { get; }
		/// <summary>The value (DBNull when empty).</summary>
		object get_Data(int index);
		void set_Data(int index, object value);
		bool get_Required(int index);
		bool get_CanUpdate(int index);
		string get_PropAlias(int index);
		esriFieldType get_DataType(int index);
		int get_Length(int index);
		/// <summary>Saves the values set. Throws COMException 0x8004152D when a value is longer than its field.</summary>
		void Store();
	}

	/// <summary>How a property is edited.</summary>
	public enum jtxPropertyDisplayType
	{
		jtxPropertyDisplayTypeDefault = 0,
		jtxPropertyDisplayTypeFileBrowser = 1,
		jtxPropertyDisplayTypeFolderBrowser = 2,
		jtxPropertyDisplayTypeMultiLevelTableList = 3
	}

	/// <summary>More record members (same object as IJTXAuxRecord).</summary>
	public interface IJTXAuxRecord2 : IJTXAuxRecord
	{
		jtxPropertyDisplayType get_DisplayType(int index);
		/// <summary>The lookup table of a table-list property.</summary>
		string get_TableListClass(int index);
		/// <summary>The lookup table's fields shown, comma-separated, one list level each.</summary>
		string get_TableListDisplayField(int index);
		/// <summary>The lookup table's field whose value is stored.</summary>
		string get_TableListStoreField(int index);
		/// <summary>The file dialog filter of a file property.</summary>
		string get_Filter(int index);
	}

	/// <summary>Named properties of a job type (same object as IJTXJobType).</summary>
	public interface IJTXJobTypeAuxProperties
	{
		/// <summary>The value, or null when the job type does not have the property.</summary>
		string GetProperty(string name);
	}

	/// <summary>A property (field) of an extended-property table.</summary>
	internal sealed class AuxField
	{
		internal string Name, Alias, Filter, ListTable, ListDisplay, ListStore;
		internal int Length;
		internal bool Required, Editable;
		internal jtxPropertyDisplayType DisplayType;
	}

	/// <summary>An extended-property table of a job type; its rows (JOB_ID and the fields) are a DataTable.</summary>
	internal sealed class AuxTable
	{
		internal string Name, Alias;
		internal int JobTypeID;
		internal esriRelCardinality Cardinality;
		internal List<AuxField> Fields = new List<AuxField>();
		internal DataTable Data;
	}

	public sealed partial class JTXDatabase
	{
		internal List<AuxTable> AuxTables { get; } = new List<AuxTable>();
	}

	internal sealed partial class Job : IJTXAuxProperties
	{
		private IEnumerable<AuxTable> AuxTables
		{
			get { return m_database.AuxTables.Where(t => Equals(t.JobTypeID, Get("JOB_TYPE_ID"))); }
		}

		public Array ContainerNames
		{
			get { return AuxTables.Select(t => t.Name).ToArray(); }
		}

		public IJTXAuxRecordContainer GetRecordContainer(string name)
		{
			AuxTable table = AuxTables.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
			return table == null ? null : new AuxRecordContainer(table, m_id);
		}
	}

	internal sealed partial class JobType : IJTXJobTypeAuxProperties
	{
		public string GetProperty(string name)
		{
			DataTable properties = m_row.Table.DataSet.Tables["JTX_JOB_TYPE_PROPERTIES"];
			DataRow row = properties == null ? null : properties.Rows.Find(new object[] { ID, name });
			return row == null ? null : (string)row["VALUE"];
		}
	}

	/// <summary>The records of a table for a job.</summary>
	internal sealed class AuxRecordContainer : IJTXAuxRecordContainer
	{
		private readonly AuxTable m_table;
		private readonly int m_jobID;

		internal AuxRecordContainer(AuxTable table, int jobID)
		{
			m_table = table;
			m_jobID = jobID;
		}

		public esriRelCardinality RelationshipType
		{
			get { return m_table.Cardinality; }
		}

		public string TableAlias
		{
			get { return m_table.Alias; }
		}

		public IJTXAuxRecordSet GetRecords()
		{
			return new AuxRecordSet(m_table.Data.Select("JOB_ID = " + m_jobID).Select(r => new AuxRecord(m_table, r)));
		}

		public IJTXAuxRecord CreateRecord()
		{
			DataRow row = m_table.Data.NewRow();
			row["JOB_ID"] = m_jobID;
			m_table.Data.Rows.Add(row);
			return new AuxRecord(m_table, row);
		}
	}

	/// <summary>A list of records.</summary>
	internal sealed class AuxRecordSet : ListSet<IJTXAuxRecord>, IJTXAuxRecordSet
	{
		internal AuxRecordSet(IEnumerable<IJTXAuxRecord> records) : base(records)
		{
		}
	}

	/// <summary>A stored record. Two objects for one record share the stored row.</summary>
	internal sealed class AuxRecord : IJTXAuxRecord2
	{
		private readonly AuxTable m_table;
		private readonly DataRow m_row;
		private readonly Dictionary<int, object> m_edits = new Dictionary<int, object>();

		internal AuxRecord(AuxTable table, DataRow row)
		{
			m_table = table;
			m_row = row;
		}

		public int Count
		{
			get { return m_table.Fields.Count; }
		}

		public object get_Data(int index)
		{
			object value;
			return m_edits.TryGetValue(index, out value) ? value : m_row[m_table.Fields[index].Name];
		}

		/// <summary>Empty text is kept as DBNull.</summary>
		public void set_Data(int index, object value)
		{
			m_edits[index] = value == null || "".Equals(value) ? DBNull.Value : value;
		}

		public bool get_Required(int index) { return m_table.Fields[index].Required; }
		public bool get_CanUpdate(int index) { return m_table.Fields[index].Editable; }
		public string get_PropAlias(int index) { return m_table.Fields[index].Alias; }
		public int get_Length(int index) { return m_table.Fields[index].Length; }
		public jtxPropertyDisplayType get_DisplayType(int index) { return m_table.Fields[index].DisplayType; }
		public string get_TableListClass(int index) { return m_table.Fields[index].ListTable; }
		public string get_TableListDisplayField(int index) { return m_table.Fields[index].ListDisplay; }
		public string get_TableListStoreField(int index) { return m_table.Fields[index].ListStore; }
		public string get_Filter(int index) { return m_table.Fields[index].Filter; }

		/// <summary>Every property is stored as text.</summary>
		public esriFieldType get_DataType(int index)
		{
			return esriFieldType.esriFieldTypeString;
		}

		public void Store()
		{
			foreach (KeyValuePair<int, object> edit in m_edits)
			{
				AuxField field = m_table.Fields[edit.Key];
				if (Convert.ToString(edit.Value, CultureInfo.InvariantCulture).Length > field.Length)
					throw new COMException("Invalid column value: " + field.Name + " is longer than " + field.Length + " characters.", JTXDatabase.INVALID_COLUMN);
			}
			foreach (KeyValuePair<int, object> edit in m_edits)
				m_row[m_table.Fields[edit.Key].Name] = edit.Value;
			m_edits.Clear();
		}
	}

	/// <summary>
	/// Reads job type properties (JOB_TYPE/PROPERTY), extended-property tables (JOB_TYPE/EXT_TABLE with
	/// FIELD children), the jobs' records (JOB/EXT: one attribute per field) and lookup tables
	/// (LOOKUP_TABLES/TABLE with ROW children: one attribute per column) into the system workspace.
	/// </summary>
	internal static partial class SampleData
	{
		private static void ReadExtendedProperties(JTXDatabase database, XmlElement root)
		{
			DataTable properties = database.Data.Tables.Add("JTX_JOB_TYPE_PROPERTIES");
			properties.Columns.Add("JOB_TYPE_ID", typeof(int));
			properties.Columns.Add("NAME", typeof(string));
			properties.Columns.Add("VALUE", typeof(string));
			properties.PrimaryKey = new[] { properties.Columns[0], properties.Columns[1] };
			foreach (XmlElement type in Elements(root, "JOB_TYPES/JOB_TYPE"))
			{
				foreach (XmlElement e in Elements(type, "PROPERTY"))
					properties.Rows.Add(Int(type, "id"), e.GetAttribute("name"), e.GetAttribute("value"));
				foreach (XmlElement e in Elements(type, "EXT_TABLE"))
				{
					AuxTable table = new AuxTable
					{
						Name = e.GetAttribute("name"),
						Alias = e.GetAttribute("alias"),
						JobTypeID = Int(type, "id"),
						Cardinality = e.GetAttribute("relationship") == "OneToMany" ? esriRelCardinality.esriRelCardinalityOneToMany : esriRelCardinality.esriRelCardinalityOneToOne,
						Data = database.Data.Tables.Add(e.GetAttribute("name"))
					};
					table.Data.Columns.Add("JOB_ID", typeof(int));
					foreach (XmlElement f in Elements(e, "FIELD"))
					{
						string display = f.GetAttribute("display");
						table.Fields.Add(new AuxField
						{
							Name = f.GetAttribute("name"),
							Alias = f.GetAttribute("alias"),
							Length = Int(f, "length"),
							Required = Bool(f, "required"),
							Editable = f.GetAttribute("editable") != "false",
							DisplayType = display == "file" ? jtxPropertyDisplayType.jtxPropertyDisplayTypeFileBrowser
								: display == "folder" ? jtxPropertyDisplayType.jtxPropertyDisplayTypeFolderBrowser
								: display == "list" ? jtxPropertyDisplayType.jtxPropertyDisplayTypeMultiLevelTableList
								: jtxPropertyDisplayType.jtxPropertyDisplayTypeDefault,
							Filter = f.GetAttribute("filter"),
							ListTable = f.GetAttribute("listTable"),
							ListDisplay = f.GetAttribute("listDisplay"),
							ListStore = f.GetAttribute("listStore")
						});
						table.Data.Columns.Add(f.GetAttribute("name"), typeof(string));
					}
					database.AuxTables.Add(table);
				}
			}
			foreach (XmlElement e in Elements(root, "JOBS/JOB/EXT"))
				AddRow(database.AuxTables.Single(t => t.Name == e.GetAttribute("table")).Data, e);
			foreach (XmlElement e in Elements(root, "LOOKUP_TABLES/TABLE"))
			{
				DataTable table = database.Data.Tables.Add(e.GetAttribute("name"));
				foreach (XmlElement row in Elements(e, "ROW"))
				{
					foreach (XmlAttribute a in row.Attributes)
						if (!table.Columns.Contains(a.Name))
							table.Columns.Add(a.Name, typeof(string));
					AddRow(table, row);
				}
				database.SystemWorkspace.AddDataset(new Dataset(table.TableName, table));
			}
		}

		/// <summary>Adds a row of the element's attributes; a job's record (EXT) also gets the job's ID.</summary>
		private static void AddRow(DataTable table, XmlElement e)
		{
			DataRow row = table.NewRow();
			foreach (XmlAttribute a in e.Attributes)
				if (a.Name != "table")
					row[a.Name] = a.Value;
			if (e.Name == "EXT")
				row["JOB_ID"] = Int((XmlElement)e.ParentNode, "id");
			table.Rows.Add(row);
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class Constants
	{
		public const string PRIV_MANAGE_EXT_PROPS = "MANAGE_EXT_PROPS";
		public const string ACTTYPE_UPDATE_EXT_PROPS = "UpdateExtendedProperties";
		public const string NOTIF_EX_PROPS_UPDATED = "EX_PROPS_UPDATED";
	}
}
