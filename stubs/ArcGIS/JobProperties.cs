// Stand-in for the host program's object model: the job members the properties panel reads and sets (fields, dates,
// priority, status, assignment, percent complete, pending days), users and groups with their full names, and the
// configuration properties (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>To whom a job is assigned (the ASSIGNED_TYPE column). jtxATDefault means unassigned.</summary>
	public enum jtxAssignmentType
	{
		jtxATDefault = Job.ASSIGNED_NONE,
		jtxATIndividual = Job.ASSIGNED_USER,
		jtxATEntireGroup = Job.ASSIGNED_GROUP
	}

	public interface IJTXPriority
	{
		/// <summary>The sort key (higher is more urgent).</summary>
		int Value { get; }
		string Name { get; }
	}

	/// <summary>A list of users, read by index or as a forward cursor.</summary>
	public interface IJTXUserSet
	{
		int Count { get; }
		IJTXUser this[int index] { get; }
		/// <summary>The next user, or null at the end.</summary>
		IJTXUser Next();
	}

	/// <summary>Named configuration values (same object as the configuration manager).</summary>
	public interface IJTXConfigurationProperties
	{
		bool PropertyExists(string name);
		/// <summary>The value, or null when the property does not exist.</summary>
		string GetProperty(string name);
	}

	/// <summary>More database members (same object as IJTXDatabase).</summary>
	public interface IJTXDatabase2 : IJTXDatabase
	{
		/// <summary>Whether jobs keep their data in data workspaces of their own (the database has any and is not set single).</summary>
		bool SupportsMultipleDatabases { get; }
		/// <summary>The data workspace with this ID; throws a COMException when there is none.</summary>
		IWorkspace GetDataWorkspace(string databaseID, string unused);
	}

	public partial interface IJTXJob
	{
		string Description { get; set; }
		/// <summary>Username of the owner.</summary>
		string OwnedBy { get; set; }
		string CreatedBy { get; }
		/// <summary>A username, a group name, or "" when unassigned.</summary>
		string AssignedTo { get; set; }
		jtxAssignmentType AssignedType { get; set; }
		/// <summary>ID of the parent job; 0 = none.</summary>
		int ParentJob { get; set; }
		string ParentVersion { get; set; }
		/// <summary>Dates are read as UTC; an unset date is Constants.NullDate, and setting NullDate clears it.</summary>
		DateTime StartDate { get; set; }
		DateTime DueDate { get; set; }
		DateTime StartedDate { get; }
		DateTime EndDate { get; }
		/// <summary>Null when not set.</summary>
		IJTXPriority Priority { get; set; }
		/// <summary>Null when not set.</summary>
		IJTXStatus Status { get; set; }
	}

	public partial interface IJTXJob2
	{
		DateTime CreatedDate { get; }
		/// <summary>The job's data workspace, or null.</summary>
		IJTXDataWorkspaceName ActiveDatabase { get; }
		/// <summary>Sets the job's data workspace ("" clears it) until Store.</summary>
		void SetActiveDatabase(string databaseID);
		/// <summary>How far the job is through its workflow (0-100).</summary>
		double PercentageComplete { get; }
	}

	/// <summary>More job members (same object as IJTXJob).</summary>
	public interface IJTXJob4 : IJTXJob2
	{
		/// <summary>Whole days from creation to the end (or now), less the days on hold when useHolds is true.</summary>
		int GetPendingDays(bool useHolds);
	}

	/// <summary>More step members (same object as IJTXStep).</summary>
	public interface IJTXStep2 : IJTXStep
	{
		/// <summary>How much of the step is done for the job: 100 before the current step, 0 after it.</summary>
		int StepPercComplete { get; }
	}

	/// <summary>More job type members (same object as IJTXJobType).</summary>
	public interface IJTXJobType2 : IJTXJobType
	{
		/// <summary>Whether jobs of the type may move to another data workspace.</summary>
		bool CanDataWorkspaceChange { get; }
	}

	public partial interface IJTXJobManager
	{
		/// <summary>Every job, by ID.</summary>
		IJTXJobSet GetAllJobs();
	}

	public partial interface IJTXConfigurationManager
	{
		/// <summary>Every user (a new set each time, at its start).</summary>
		IJTXUserSet Users { get; }
	}

	public partial interface IJTXUserGroup
	{
		/// <summary>The members of the group.</summary>
		IJTXUserSet Users { get; }
	}

	public partial interface IJTXDataWorkspaceName
	{
		/// <summary>Display name of the data workspace.</summary>
		string Name { get; }
	}

	public sealed partial class JTXDatabase : IJTXDatabase2
	{
		/// <summary>How much of its current step a job has done (percent), by job ID.</summary>
		internal Dictionary<int, int> StepPercents { get; } = new Dictionary<int, int>();

		/// <summary>The listed users, and the current login (its full name the login itself) when it is not listed.</summary>
		internal List<UserRecord> AllUsers()
		{
			List<UserRecord> users = new List<UserRecord>(Users);
			if (!IsListedUser(CurrentLogin))
				users.Add(new UserRecord { UserName = CurrentLogin, FullName = CurrentLogin });
			return users;
		}

		internal List<UserRecord> MembersOf(IEnumerable<GroupRecord> groups)
		{
			return AllUsers().Where(u => GroupsOf(u.UserName).Intersect(groups).Any()).ToList();
		}

		/// <summary>Set false to run the database as a single database (its data workspaces unused).</summary>
		public bool SupportsMultipleDatabases
		{
			get { return DataWorkspaces.Count > 0 && !m_singleDatabase; }
			set { m_singleDatabase = !value; }
		}

		private bool m_singleDatabase;

		public IWorkspace GetDataWorkspace(string databaseID, string unused)
		{
			Workspace workspace = GetDataWorkspace(databaseID);
			if (workspace == null)
				throw new COMException("Data workspace " + databaseID + " not found.", Workspace.E_NOT_FOUND);
			return workspace;
		}
	}

	internal sealed partial class JobManager
	{
		public IJTXJobSet GetAllJobs()
		{
			return new JobSet(m_database.Jobs.Select("", "JOB_ID").Select(r => GetJob((int)r["JOB_ID"])));
		}
	}

	internal sealed partial class Job : IJTXJob4, IJTXWorkflowConfiguration, IJTXWorkflowExecution
	{
		public string Description
		{
			get { return GetString("DESCRIPTION"); }
			set { Set("DESCRIPTION", value); }
		}

		public string OwnedBy
		{
			get { return GetString("OWNED_BY"); }
			set { Set("OWNED_BY", value); }
		}

		public string CreatedBy
		{
			get { return GetString("CREATED_BY"); }
		}

		public string AssignedTo
		{
			get { return GetString("ASSIGNED_TO"); }
			set { Set("ASSIGNED_TO", value ?? ""); }
		}

		public jtxAssignmentType AssignedType
		{
			get { object type = Get("ASSIGNED_TYPE"); return type is int ? (jtxAssignmentType)(int)type : jtxAssignmentType.jtxATDefault; }
			set { Set("ASSIGNED_TYPE", (int)value); }
		}

		public int ParentJob
		{
			get { object id = Get("PARENT_JOB"); return id is int ? (int)id : 0; }
			set { Set("PARENT_JOB", value == 0 ? (object)DBNull.Value : value); }
		}

		public string ParentVersion
		{
			get { return GetString("PARENT_VERSION"); }
			set { Set("PARENT_VERSION", value); }
		}

		public DateTime StartDate
		{
			get { return GetDate("START_DATE"); }
			set { SetDate("START_DATE", value); }
		}

		public DateTime DueDate
		{
			get { return GetDate("DUE_DATE"); }
			set { SetDate("DUE_DATE", value); }
		}

		public DateTime StartedDate
		{
			get { return GetDate("STARTED_DATE"); }
		}

		public DateTime EndDate
		{
			get { return GetDate("END_DATE"); }
		}

		public DateTime CreatedDate
		{
			get { return GetDate("CREATED_DATE"); }
		}

		private DateTime GetDate(string column)
		{
			object value = Get(column);
			return value is DateTime ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : Constants.NullDate;
		}

		/// <summary>A local or unspecified time is stored as UTC.</summary>
		private void SetDate(string column, DateTime value)
		{
			Set(column, value.Date == Constants.NullDate ? (object)DBNull.Value : value.ToUniversalTime());
		}

		public IJTXPriority Priority
		{
			get
			{
				object value = Get("PRIORITY");
				DataRow row = value is int ? m_database.Data.Tables["JTX_PRIORITY"].Rows.Find(value) : null;
				return row == null ? null : new Priority(row);
			}
			set { Set("PRIORITY", value == null ? (object)DBNull.Value : value.Value); }
		}

		public IJTXStatus Status
		{
			get { object id = Get("STATUS_ID"); return id is int ? m_database.GetStatus((int)id) : null; }
			set { Set("STATUS_ID", value == null ? (object)DBNull.Value : value.ID); }
		}

		public IJTXDataWorkspaceName ActiveDatabase
		{
			get
			{
				Workspace workspace = m_database.GetDataWorkspace(Get("DATA_WORKSPACE_ID") as string);
				return workspace == null ? null : new DataWorkspaceName(workspace, VersionName);
			}
		}

		public void SetActiveDatabase(string databaseID)
		{
			Set("DATA_WORKSPACE_ID", string.IsNullOrEmpty(databaseID) ? (object)DBNull.Value : databaseID);
		}

		/// <summary>The steps before the current one count whole, the current one by its percent done; a closed job is done.</summary>
		public double PercentageComplete
		{
			get
			{
				int[] steps = GetAllSteps();
				if (Stage >= jtxJobStage.jtxJobStageClosed || steps.Length == 0)
					return Stage >= jtxJobStage.jtxJobStageClosed ? 100 : 0;
				int current = GetCurrentSteps()[0];
				return (Array.IndexOf(steps, current) + PercentOf(current) / 100.0) * 100 / steps.Length;
			}
		}

		/// <summary>How much of the step is done: all of those before the current step, none of those after it.</summary>
		internal int PercentOf(int stepID)
		{
			int[] steps = GetAllSteps();
			int current = Array.IndexOf(steps, GetCurrentSteps().FirstOrDefault()), step = Array.IndexOf(steps, stepID), percent;
			m_database.StepPercents.TryGetValue(m_id, out percent);
			return step < current ? 100 : step > current ? 0 : percent;
		}

		public int GetPendingDays(bool useHolds)
		{
			DateTime end = EndDate == Constants.NullDate ? DateTime.UtcNow : EndDate;
			double days = (end - CreatedDate).TotalDays;
			if (useHolds)
				foreach (HoldRecord hold in m_database.Holds.Where(h => h.JobID == m_id))
					days -= ((hold.Active ? end : hold.ReleaseDate) - hold.HoldDate).TotalDays;
			return Math.Max(0, (int)days);
		}
	}

	internal sealed partial class JobType : IJTXJobType2
	{
		public bool CanDataWorkspaceChange
		{
			get { return m_row["DW_CHANGE"] as bool? == true; }
		}
	}

	internal sealed partial class Step : IJTXStep2
	{
		public int StepPercComplete { get; internal set; }
	}

	/// <summary>A priority (a row of JTX_PRIORITY).</summary>
	internal sealed class Priority : IJTXPriority
	{
		internal Priority(DataRow row)
		{
			Value = (int)row["PRIORITY"];
			Name = (string)row["NAME"];
		}

		public int Value { get; }
		public string Name { get; }
	}

	internal sealed partial class UserRecord : IJTXUser
	{
		string IJTXUser.UserName
		{
			get { return UserName; }
		}

		string IJTXUser.FullName
		{
			get { return FullName; }
		}
	}

	internal sealed class UserSet : ListSet<IJTXUser>, IJTXUserSet
	{
		internal UserSet(IEnumerable<IJTXUser> users) : base(users)
		{
		}
	}

	internal sealed partial class ConfigurationManager : IJTXConfigurationProperties
	{
		public IJTXUserSet Users
		{
			get { return new UserSet(m_database.AllUsers()); }
		}

		public bool PropertyExists(string name)
		{
			return m_database.Properties.ContainsKey(name);
		}

		public string GetProperty(string name)
		{
			string value;
			return m_database.Properties.TryGetValue(name, out value) ? value : null;
		}
	}

	internal sealed partial class UserGroup
	{
		public IJTXUserSet Users
		{
			get { return new UserSet(JTXDatabaseManager.Current.MembersOf(new[] { m_record })); }
		}
	}

	internal sealed partial class DataWorkspaceName
	{
		public string Name
		{
			get { return m_workspace.Name; }
		}
	}

	internal static partial class SampleData
	{
		/// <summary>
		/// What the job properties need beyond the job rows: whether a job type's jobs may change data workspace
		/// (JOB_TYPE dataWorkspaceChange) and how much of its current step a job has done (CURRENT_STEP percent).
		/// </summary>
		private static void ReadJobProperties(JTXDatabase database, XmlElement root)
		{
			database.JobTypes.Columns.Add("DW_CHANGE", typeof(bool));
			foreach (XmlElement e in Elements(root, "JOB_TYPES/JOB_TYPE"))
				database.JobTypes.Rows.Find(Int(e, "id"))["DW_CHANGE"] = Bool(e, "dataWorkspaceChange");
			foreach (XmlElement e in Elements(root, "WORKFLOWS/CURRENT_STEP[@percent]"))
				database.StepPercents[Int(e, "job")] = Int(e, "percent");
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class Constants
	{
		/// <summary>The value of an unset job date.</summary>
		public static readonly DateTime NullDate = DateTime.MinValue;

		public const string PRIV_UPDATE_PROPS = "UPDATE_PROPS";
		public const string PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS = "CAN_UPDATE_PROPS_FOR_HELD_JOBS";
		public const string PRIV_CAN_CHANGE_JOB_OWNER = "CAN_CHANGE_JOB_OWNER";
		public const string PRIV_INDIVIDUAL_JOB_ASSIGN = "INDIVIDUAL_JOB_ASSIGN";
		public const string PRIV_GROUP_JOB_ASSIGN = "GROUP_JOB_ASSIGN";
		public const string PRIV_ASSIGN_ANY_JOB = "ASSIGN_ANY_JOB";
		public const string PRIV_MANAGE_VERSION = "MANAGE_VERSION";
		public const string PRIV_CREATE_VERSION = "CREATE_VERSION";
		public const string PRIV_MANAGE_DATA_WORKSPACE = "MANAGE_DATA_WORKSPACE";

		/// <summary>Activity type names (the sample data's ACTIVITY_TYPE names).</summary>
		public const string ACTTYPE_ASSIGN_JOB = "AssignJob";
		public const string ACTTYPE_UPDATE_PROPS = "UpdateProperties";
		public const string ACTTYPE_UPDATE_VERSION = "UpdateVersion";
		public const string ACTTYPE_CREATE_VERSION = "CreateVersion";

		public const string NOTIF_JOB_ASSIGNED = "JOB_ASSIGNED";
		public const string NOTIF_PROPS_UPDATED = "PROPS_UPDATED";
		public const string NOTIF_VERSION_UPDATED = "VERSION_UPDATED";
		public const string NOTIF_VERSION_CREATED = "VERSION_CREATED";

		/// <summary>Property-set key and value logged with an assignment made by hand.</summary>
		public const string OVERRIDE_ASSIGNED_MODE = "[OVERRIDE_ASSIGNED_MODE]";
		public const string OVERRIDE_ASSIGNED_MODE_MANU = "MANUAL";

		/// <summary>Configuration property names (sample data PROPERTIES).</summary>
		public const string JTX_PROPERTY_SHOW_PENDING_DAYS = "SHOW_PENDING_DAYS";
		public const string JTX_PROPERTY_PENDING_DAYS_USE_HOLDS = "PENDING_DAYS_USE_HOLDS";
		public const string JTX_PROPERTY_SHOW_STEP_PERCENT = "SHOW_STEP_PERCENT";
	}

	public static partial class ConfigurationCache
	{
		public static string GetCurrentSystemUser()
		{
			return JTXDatabase.CurrentLogin;
		}

		/// <summary>Every group name.</summary>
		public static List<string> GetUserGroupList()
		{
			return Current.Groups.Select(g => g.Name).ToList();
		}

		/// <summary>The current user's groups.</summary>
		public static List<string> GetMyGroups()
		{
			return Current.GroupsOf(JTXDatabase.CurrentLogin).Select(g => g.Name).ToList();
		}

		/// <summary>Login → full name of the members of the current user's groups (the current login among them).</summary>
		public static SortedList<string, string> GetUsersInMyGroups()
		{
			SortedList<string, string> names = new SortedList<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (UserRecord user in Current.MembersOf(Current.GroupsOf(JTXDatabase.CurrentLogin)))
				names[user.UserName] = user.FullName;
			return names;
		}

		/// <summary>The same as GetUsersInMyGroups.</summary>
		public static SortedList<string, string> GetUsersInUsersGroups()
		{
			return GetUsersInMyGroups();
		}

		/// <summary>The login of the user with this full name (an unlisted current login's is the login), or null.</summary>
		public static string GetUsernameFromFullName(string fullName)
		{
			UserRecord user = Current.AllUsers().FirstOrDefault(u => u.FullName == fullName);
			return user == null ? null : user.UserName;
		}

		/// <summary>The priorities by value.</summary>
		public static SortedList<int, IJTXPriority> GetPrioritiesSortedByPriority()
		{
			SortedList<int, IJTXPriority> priorities = new SortedList<int, IJTXPriority>();
			foreach (DataRow row in Current.Data.Tables["JTX_PRIORITY"].Rows)
				priorities.Add((int)row["PRIORITY"], new Priority(row));
			return priorities;
		}

		/// <summary>Whether the workflow sets job statuses itself (configuration property AUTO_STATUS_ASSIGN).</summary>
		public static bool AutoStatusAssign
		{
			get { return Current.GetBoolProperty("AUTO_STATUS_ASSIGN"); }
		}
	}

	public static partial class JobUtilities
	{
		/// <summary>The job with this ID, or null.</summary>
		public static IJTXJob LoadJob(IJTXDatabase database, int jobID)
		{
			return database.JobManager.GetJob(jobID);
		}

		/// <summary>The same day at 12:00.</summary>
		public static DateTime ConvertTimeToMidday(DateTime date)
		{
			return new DateTime(date.Year, date.Month, date.Day, 12, 0, 0, date.Kind);
		}

		/// <summary>Logs an action of the named activity type on the job (nothing when the type does not exist).</summary>
		public static void LogJobAction(IJTXDatabase database, IJTXJob job, string activityTypeName, string message, IPropertySet properties)
		{
			NamedRecord type = ((JTXDatabase)database).ActivityTypes.FirstOrDefault(t => t.Name == activityTypeName);
			if (type != null)
				job.LogJobAction(new ActivityType(type), properties, message);
		}
	}
}
