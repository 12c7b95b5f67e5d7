// Stand-in for the host program's object model: the job-tracking database (namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Message levels, passed to LogMessage as int.</summary>
	public enum esriJTXMessageLevel
	{
		esriJTXSimpleMessage = 4,
		esriJTXDebugMessage = 5
	}

	/// <summary>Log message type (LogMessage overload).</summary>
	public enum esriJTXLogMessageType
	{
		esriJTXLMTError = 1
	}

	/// <summary>Message type (LogMessage overload).</summary>
	public enum jtxMessageType
	{
		jtxMessageTypeError = 1
	}

	/// <summary>Log level (LogMessage overload).</summary>
	public enum esriLogMessageLevel
	{
		esriLogMessageLevelProduction = 3
	}

	/// <summary>A job-tracking database.</summary>
	public interface IJTXDatabase
	{
		/// <summary>Keeps a message; never throws.</summary>
		void LogMessage(int level, int code, string message);
		void LogMessage(esriJTXLogMessageType type, int code, string message);
		void LogMessage(jtxMessageType type, int code, string message);
		void LogMessage(esriLogMessageLevel level, int code, string message);
		IJTXJobManager JobManager { get; }
		IJTXConfigurationManager ConfigurationManager { get; }
		/// <summary>The workspace holding the system tables (jobs table, AOI feature class).</summary>
		IWorkspace JTXWorkspace { get; }
		string QualifyDatasetName(string name);
	}

	/// <summary>Opens job-tracking databases.</summary>
	public class JTXDatabaseManager
	{
		/// <summary>The database opened last; ConfigurationCache and the workspace factory work against it.</summary>
		internal static JTXDatabase Current { get; private set; }

		/// <summary>
		/// Reads the sample data file into a new in-memory database and makes it the current one.
		/// Each call gives an independent database.
		/// </summary>
		public IJTXDatabase OpenDatabase(string sampleDataFile)
		{
			JTXDatabase database = SampleData.Load(sampleDataFile);
			Current = database;
			return database;
		}
	}

	/// <summary>The in-memory database. Tests may read the messages and notifications it kept.</summary>
	public sealed partial class JTXDatabase : IJTXDatabase
	{
		internal const int E_FAIL = unchecked((int)0x80004005);
		internal const int E_ACCESSDENIED = unchecked((int)0x80070005);
		internal const int INVALID_COLUMN = unchecked((int)0x8004152D);

		private readonly JobManager m_jobManager;
		private readonly ConfigurationManager m_configuration;
		private int m_lastID;

		internal JTXDatabase()
		{
			Data = new DataSet("JTX");
			CreateTables();
			m_jobManager = new JobManager(this);
			m_configuration = new ConfigurationManager(this);
			SystemWorkspace = new Workspace("JTX", "Job tracking system");
			SystemWorkspace.AddDataset(new Dataset(Constants.JTX_JOBS_TABLE, Jobs));
			SystemWorkspace.AddDataset(new FeatureClass(Constants.FEATCLASS_AOI, Data.Tables[Constants.FEATCLASS_AOI]));
		}

		/// <summary>Every message given to LogMessage, in order (enum levels converted to int).</summary>
		public List<(int Level, int Code, string Message)> LogMessages { get; } = new List<(int, int, string)>();

		/// <summary>Every notification sent through JobUtilities.SendNotification (job ID 0 when no job was given).</summary>
		public List<(string Type, int JobID)> SentNotifications { get; } = new List<(string, int)>();

		#region Stored data
		internal DataSet Data { get; }
		internal DataTable Jobs { get { return Data.Tables[Constants.JTX_JOBS_TABLE]; } }
		internal DataTable JobTypes { get { return Data.Tables["JTX_JOB_TYPES"]; } }
		internal DataTable JobBlobs { get { return Data.Tables["JTX_JOB_BLOBS"]; } }
		internal Workspace SystemWorkspace { get; }
		internal List<Workspace> DataWorkspaces { get; } = new List<Workspace>();
		internal Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal List<UserRecord> Users { get; } = new List<UserRecord>();
		internal List<GroupRecord> Groups { get; } = new List<GroupRecord>();
		internal List<NamedRecord> HoldTypes { get; } = new List<NamedRecord>();
		internal List<NamedRecord> ActivityTypes { get; } = new List<NamedRecord>();
		internal List<HoldRecord> Holds { get; } = new List<HoldRecord>();
		internal List<ActivityRecord> Activities { get; } = new List<ActivityRecord>();
		internal QueryContainerRecord PublicQueries { get; set; }
		/// <summary>User query roots by login.</summary>
		internal Dictionary<string, QueryContainerRecord> UserQueries { get; } = new Dictionary<string, QueryContainerRecord>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Query roots copied for a login of the group that has no root of its own yet.</summary>
		internal List<(string Group, QueryContainerRecord Root)> UserQueryTemplates { get; } = new List<(string, QueryContainerRecord)>();
		private readonly Dictionary<int, JobType> m_jobTypes = new Dictionary<int, JobType>();

		/// <summary>A new ID, unique in this database (containers, queries, holds, activity records).</summary>
		internal int NewID()
		{
			return ++m_lastID;
		}

		private void CreateTables()
		{
			DataTable types = Lookup("JTX_JOB_TYPES", "JOB_TYPE_ID");
			types.Columns.Add("VERSION_NAMING", typeof(string));
			Lookup("JTX_STAGES", "STAGE_ID");
			Lookup("JTX_STATUS", "STATUS_ID");
			Lookup("JTX_PRIORITY", "PRIORITY");

			DataTable jobs = Data.Tables.Add(Constants.JTX_JOBS_TABLE);
			jobs.PrimaryKey = new[] { Column(jobs, "JOB_ID", typeof(int), "Job ID") };
			Column(jobs, "JOB_NAME", typeof(string), "Job Name", 100);
			Column(jobs, "JOB_TYPE_ID", typeof(int), "Job Type ID");
			Column(jobs, "DESCRIPTION", typeof(string), "Description", 500);
			Column(jobs, "OWNED_BY", typeof(string), "Owner", 32);
			Column(jobs, "CREATED_BY", typeof(string), "Created By", 32);
			Column(jobs, "CREATED_DATE", typeof(DateTime), "Created");
			Column(jobs, "ASSIGNED_TYPE", typeof(int), "Assignment Type");
			Column(jobs, "ASSIGNED_TO", typeof(string), "Assigned To", 32).DefaultValue = "";
			Column(jobs, "STAGE_ID", typeof(int), "Stage ID");
			Column(jobs, "STATUS_ID", typeof(int), "Status ID");
			Column(jobs, "PRIORITY", typeof(int), "Priority Value");
			Column(jobs, "START_DATE", typeof(DateTime), "Start Date");
			Column(jobs, "DUE_DATE", typeof(DateTime), "Due Date");
			Column(jobs, "STARTED_DATE", typeof(DateTime), "Started");
			Column(jobs, "END_DATE", typeof(DateTime), "Finished");
			Column(jobs, "PARENT_JOB", typeof(int), "Parent Job");
			Column(jobs, "NOTES", typeof(string), "Notes");
			Column(jobs, "DATA_WORKSPACE_ID", typeof(string), "Data Workspace", 38);
			Column(jobs, "VERSION_NAME", typeof(string), "Version", 64);
			Column(jobs, "PARENT_VERSION", typeof(string), "Parent Version", 64);
			// Names of the looked-up rows, so queries can show and filter on them.
			LookupName(jobs, "JTX_JOB_TYPES", "JOB_TYPE_ID", "JOB_TYPE", "Job Type");
			LookupName(jobs, "JTX_STAGES", "STAGE_ID", "STAGE", "Stage");
			LookupName(jobs, "JTX_STATUS", "STATUS_ID", "STATUS", "Status");
			LookupName(jobs, "JTX_PRIORITY", "PRIORITY", "PRIORITY_NAME", "Priority");

			DataTable aoi = Data.Tables.Add(Constants.FEATCLASS_AOI);
			Column(aoi, "OBJECTID", typeof(int), "Object ID");
			Column(aoi, "JOB_ID", typeof(int), "Job ID");
			Column(aoi, "SHAPE", typeof(object), "Shape");

			DataTable blobs = Data.Tables.Add("JTX_JOB_BLOBS");
			Column(blobs, "JOB_ID", typeof(int), "Job ID");
			Column(blobs, "KIND", typeof(string), "Kind");
			Column(blobs, "NAME", typeof(string), "Name");
			Column(blobs, "DATA", typeof(byte[]), "Data");
		}

		private DataTable Lookup(string tableName, string keyName)
		{
			DataTable table = Data.Tables.Add(tableName);
			table.PrimaryKey = new[] { Column(table, keyName, typeof(int), keyName) };
			Column(table, "NAME", typeof(string), "Name", 100);
			return table;
		}

		private void LookupName(DataTable jobs, string lookupTable, string keyName, string columnName, string caption)
		{
			DataTable parent = Data.Tables[lookupTable];
			Data.Relations.Add(lookupTable, parent.Columns[keyName], jobs.Columns[keyName], false);
			jobs.Columns.Add(columnName, typeof(string), "Parent(" + lookupTable + ").NAME").Caption = caption;
		}

		private static DataColumn Column(DataTable table, string name, Type type, string caption, int maxLength = -1)
		{
			DataColumn column = table.Columns.Add(name, type);
			column.Caption = caption;
			if (type == typeof(string))
				column.MaxLength = maxLength;
			return column;
		}
		#endregion

		#region Lookups used by the other classes
		internal static string CurrentLogin
		{
			get { return Environment.UserName; }
		}

		internal DataRow FindJobRow(int jobID)
		{
			return Jobs.Rows.Find(jobID);
		}

		internal JobType GetJobType(int id)
		{
			JobType jobType;
			if (!m_jobTypes.TryGetValue(id, out jobType))
			{
				DataRow row = JobTypes.Rows.Find(id);
				if (row == null)
					return null;
				jobType = new JobType(row);
				m_jobTypes.Add(id, jobType);
			}
			return jobType;
		}

		internal Workspace GetDataWorkspace(string id)
		{
			return DataWorkspaces.FirstOrDefault(w => string.Equals(w.ID, id, StringComparison.OrdinalIgnoreCase));
		}

		internal bool IsListedUser(string login)
		{
			return Users.Any(u => string.Equals(u.UserName, login, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The groups of a login: those listing it, plus the groups of unlisted logins when it is not a listed user.</summary>
		internal List<GroupRecord> GroupsOf(string login)
		{
			bool listed = IsListedUser(login);
			return Groups.Where(g => g.Members.Contains(login, StringComparer.OrdinalIgnoreCase) || (g.IncludesUnlistedLogins && !listed)).ToList();
		}

		internal List<string> PrivilegesOf(string login)
		{
			return GroupsOf(login).SelectMany(g => g.Privileges).Distinct().ToList();
		}

		/// <summary>Throws unless the current user holds the privilege.</summary>
		internal void DemandPrivilege(string privilege)
		{
			if (!PrivilegesOf(CurrentLogin).Contains(privilege))
				throw new COMException(string.Format("The user '{0}' does not have the privilege '{1}'.", CurrentLogin, privilege), E_ACCESSDENIED);
		}

		internal bool GetBoolProperty(string name)
		{
			string value;
			return Properties.TryGetValue(name, out value) && string.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		#region IJTXDatabase Members
		public void LogMessage(int level, int code, string message)
		{
			try
			{
				// This stub only keeps the message in memory in LogMessages, unlike ArcGIS
				// Workflow Manager, which writes it to the database's log.
				LogMessages.Add((level, code, message));
			}
			catch (Exception)
			{
			}
		}

		public void LogMessage(esriJTXLogMessageType type, int code, string message)
		{
			LogMessage((int)type, code, message);
		}

		public void LogMessage(jtxMessageType type, int code, string message)
		{
			LogMessage((int)type, code, message);
		}

		public void LogMessage(esriLogMessageLevel level, int code, string message)
		{
			LogMessage((int)level, code, message);
		}

		public IJTXJobManager JobManager
		{
			get { return m_jobManager; }
		}

		public IJTXConfigurationManager ConfigurationManager
		{
			get { return m_configuration; }
		}

		public IWorkspace JTXWorkspace
		{
			get { return SystemWorkspace; }
		}

		public string QualifyDatasetName(string name)
		{
			// This stub returns the name unchanged, with no database or owner prefix, unlike
			// ArcGIS Workflow Manager, which qualifies a dataset name for its database.
			return name;
		}
		#endregion
	}
}
