// Stand-in for the host program's object model: the job members the properties panel reads and sets (fields, dates,
// stage, workflow steps, priority, status, assignment, AOI presence, job actions), users and groups with their full
// names, and the configuration properties (namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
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

	/// <summary>The stage of a job: the STAGE_ID of the sample data (4 = closed, 5 = archived).</summary>
	public enum jtxJobStage
	{
		jtxJSClosed = 4
	}

	public interface IJTXPriority
	{
		/// <summary>The sort key (higher is more urgent).</summary>
		int Value { get; }
		string Name { get; }
	}

	public interface IJTXStatus
	{
		int ID { get; }
		string Name { get; }
	}

	public interface IJTXActivityType
	{
		int ID { get; }
		string Name { get; }
	}

	public interface IJTXUser
	{
		string UserName { get; }
		/// <summary>The full name (an unlisted login's is the login itself).</summary>
		string FullName { get; }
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
		/// <summary>Whether jobs keep their data in data workspaces of their own (the database has any).</summary>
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
		jtxJobStage Stage { get; }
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
		/// <summary>The job's area of interest, or null.</summary>
		IPolygon AOIExtent { get; }
		/// <summary>Logs an action in the job's history, by the current user now (an empty message takes the type's description).</summary>
		void LogJobAction(IJTXActivityType type, IPropertySet properties, string message);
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

	/// <summary>The workflow of a job (same object as IJTXJob).</summary>
	public interface IJTXWorkflowConfiguration
	{
		/// <summary>The step of the job type's workflow with this ID (counted from 1), or null.</summary>
		IJTXStep GetStep(int stepID);
	}

	/// <summary>Where a job is in its workflow (same object as IJTXJob).</summary>
	public interface IJTXWorkflowExecution
	{
		/// <summary>The IDs of the current steps (none when the job is not in its workflow).</summary>
		int[] GetCurrentSteps();
	}

	/// <summary>A step of a job's workflow.</summary>
	public interface IJTXStep
	{
	}

	/// <summary>The kind of a step (same object as IJTXStep).</summary>
	public interface IJTXStepType
	{
		string Name { get; }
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
		/// <summary>Current step of a job: { step ID, percent of it done }.</summary>
		internal Dictionary<int, int[]> JobSteps { get; } = new Dictionary<int, int[]>();

		/// <summary>Every job action logged (job ID, activity type name), in order.</summary>
		public IEnumerable<(int JobID, string Type)> LoggedActions
		{
			get { return Activities.Select(a => (a.JobID, ActivityTypes.First(t => t.ID == a.TypeID).Name)); }
		}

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

		public bool SupportsMultipleDatabases
		{
			get { return DataWorkspaces.Count > 0; }
		}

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

		public jtxJobStage Stage
		{
			get { return (jtxJobStage)(int)Get("STAGE_ID"); }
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
			get { return LookupItem.Find(m_database.Data.Tables["JTX_PRIORITY"], Get("PRIORITY")); }
			set { Set("PRIORITY", value == null ? (object)DBNull.Value : value.Value); }
		}

		public IJTXStatus Status
		{
			get { return LookupItem.Find(m_database.Data.Tables["JTX_STATUS"], Get("STATUS_ID")); }
			set { Set("STATUS_ID", value == null ? (object)DBNull.Value : value.ID); }
		}

		public IPolygon AOIExtent
		{
			get
			{
				DataRow row = m_database.Data.Tables[Constants.FEATCLASS_AOI].Select("JOB_ID = " + m_id).FirstOrDefault();
				return row == null ? null : row["SHAPE"] as IPolygon;
			}
		}

		public void LogJobAction(IJTXActivityType type, IPropertySet properties, string message)
		{
			NamedRecord record = m_database.ActivityTypes.First(t => t.ID == type.ID);
			_ = Row;
			m_database.Activities.Add(new ActivityRecord
			{
				ID = m_database.NewID(),
				JobID = m_id,
				TypeID = record.ID,
				User = JTXDatabase.CurrentLogin,
				Date = DateTime.UtcNow,
				Message = string.IsNullOrEmpty(message) ? record.Description : message
			});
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

		public double PercentageComplete
		{
			get
			{
				int[] current;
				string[] steps = ((JobType)JobType).Steps;
				if (m_database.JobSteps.TryGetValue(m_id, out current) && steps.Length > 0)
					return (current[0] - 1 + current[1] / 100.0) * 100 / steps.Length;
				return Stage >= jtxJobStage.jtxJSClosed ? 100 : 0;
			}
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

		public int[] GetCurrentSteps()
		{
			int[] current;
			return m_database.JobSteps.TryGetValue(m_id, out current) ? new[] { current[0] } : new int[0];
		}

		public IJTXStep GetStep(int stepID)
		{
			string[] steps = ((JobType)JobType).Steps;
			if (stepID < 1 || stepID > steps.Length)
				return null;
			int[] current;
			int percent = !m_database.JobSteps.TryGetValue(m_id, out current) ? 0
				: stepID < current[0] ? 100 : stepID == current[0] ? current[1] : 0;
			return new Step(steps[stepID - 1], percent);
		}
	}

	internal sealed partial class JobType : IJTXJobType2
	{
		/// <summary>The names of the workflow's steps, in order (step IDs count from 1).</summary>
		internal string[] Steps
		{
			get { return (m_row["STEPS"] as string ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries); }
		}

		public bool CanDataWorkspaceChange
		{
			get { return m_row["DW_CHANGE"] as bool? == true; }
		}
	}

	/// <summary>A step of a job's workflow.</summary>
	internal sealed class Step : IJTXStep2, IJTXStepType
	{
		internal Step(string name, int percent)
		{
			Name = name;
			StepPercComplete = percent;
		}

		public string Name { get; }
		public int StepPercComplete { get; }
	}

	/// <summary>A row of a lookup table (ID and NAME): a priority, a status; also an activity type.</summary>
	internal sealed class LookupItem : IJTXPriority, IJTXStatus, IJTXActivityType
	{
		internal LookupItem(int id, string name)
		{
			ID = id;
			Name = name;
		}

		public int ID { get; }
		public string Name { get; }

		public int Value
		{
			get { return ID; }
		}

		/// <summary>The row with this key, or null.</summary>
		internal static LookupItem Find(DataTable table, object key)
		{
			DataRow row = key is int ? table.Rows.Find(key) : null;
			return row == null ? null : new LookupItem((int)row[0], (string)row["NAME"]);
		}

		internal static SortedList<int, T> All<T>(DataTable table) where T : class
		{
			SortedList<int, T> items = new SortedList<int, T>();
			foreach (DataRow row in table.Rows)
				items.Add((int)row[0], new LookupItem((int)row[0], (string)row["NAME"]) as T);
			return items;
		}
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
		/// What the job properties need beyond the job rows: a job type's workflow (steps="a;b;c") and whether
		/// its jobs may change data workspace (dataWorkspaceChange); a job's current step (step, stepPercent)
		/// and its area of interest (aoi="x y,x y,...").
		/// </summary>
		private static void ReadJobProperties(JTXDatabase database, System.Xml.XmlElement root)
		{
			database.JobTypes.Columns.Add("STEPS", typeof(string));
			database.JobTypes.Columns.Add("DW_CHANGE", typeof(bool));
			foreach (System.Xml.XmlElement e in Elements(root, "JOB_TYPES/JOB_TYPE"))
			{
				DataRow row = database.JobTypes.Rows.Find(Int(e, "id"));
				row["STEPS"] = e.GetAttribute("steps");
				row["DW_CHANGE"] = Bool(e, "dataWorkspaceChange");
			}
			foreach (System.Xml.XmlElement e in Elements(root, "JOBS/JOB"))
			{
				int id = Int(e, "id");
				if (e.HasAttribute("step"))
					database.JobSteps[id] = new[] { Int(e, "step"), e.HasAttribute("stepPercent") ? Int(e, "stepPercent") : 0 };
				if (e.HasAttribute("aoi"))
					database.Data.Tables[Constants.FEATCLASS_AOI].Rows.Add(database.NewID(), id, new Polygon(e.GetAttribute("aoi")));
			}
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

		public static IJTXUser GetCurrentJTXUser()
		{
			return Current.AllUsers().First(u => string.Equals(u.UserName, JTXDatabase.CurrentLogin, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Username → full name of every user.</summary>
		public static SortedList<string, string> GetUserList()
		{
			return Names(Current.AllUsers());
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

		/// <summary>Username → full name of the members of the current user's groups.</summary>
		public static SortedList<string, string> GetUsersInMyGroups()
		{
			return Names(Current.MembersOf(Current.GroupsOf(JTXDatabase.CurrentLogin)));
		}

		/// <summary>The same as GetUsersInMyGroups.</summary>
		public static SortedList<string, string> GetUsersInUsersGroups()
		{
			return GetUsersInMyGroups();
		}

		/// <summary>The full name, or null for an unknown username.</summary>
		public static string GetFullnameFromUsername(string userName)
		{
			UserRecord user = Current.AllUsers().FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
			return user == null ? null : user.FullName;
		}

		/// <summary>The username, or null for an unknown full name.</summary>
		public static string GetUsernameFromFullName(string fullName)
		{
			UserRecord user = Current.AllUsers().FirstOrDefault(u => u.FullName == fullName);
			return user == null ? null : user.UserName;
		}

		/// <summary>The activity type with this name, or null.</summary>
		public static IJTXActivityType GetActivityType(string name)
		{
			NamedRecord type = Current.ActivityTypes.FirstOrDefault(t => t.Name == name);
			return type == null ? null : new LookupItem(type.ID, type.Name);
		}

		public static SortedList<int, IJTXPriority> GetPrioritiesSortedByPriority()
		{
			return LookupItem.All<IJTXPriority>(Current.Data.Tables["JTX_PRIORITY"]);
		}

		public static SortedList<int, IJTXStatus> GetDatabaseStatuses()
		{
			return LookupItem.All<IJTXStatus>(Current.Data.Tables["JTX_STATUS"]);
		}

		/// <summary>Whether the workflow sets job statuses itself (configuration property AUTO_STATUS_ASSIGN).</summary>
		public static bool AutoStatusAssign
		{
			get { return Current.GetBoolProperty("AUTO_STATUS_ASSIGN"); }
		}

		private static SortedList<string, string> Names(IEnumerable<UserRecord> users)
		{
			SortedList<string, string> names = new SortedList<string, string>();
			foreach (UserRecord user in users)
				names[user.UserName] = user.FullName;
			return names;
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
				job.LogJobAction(new LookupItem(type.ID, type.Name), properties, message);
		}

		public static void SendNotification(string notificationType, IJTXDatabase database, IJTXJob job, IPropertySet properties)
		{
			JTXUtilities.SendNotification(notificationType, database, job, properties);
		}
	}
}

namespace ESRI.ArcGIS.Geometry
{
	public partial interface IGeometry
	{
		bool IsEmpty { get; }
	}

	/// <summary>A polygon.</summary>
	public interface IPolygon : IGeometry
	{
	}

	/// <summary>A polygon of one ring of points.</summary>
	internal sealed class Polygon : IPolygon
	{
		internal readonly List<double[]> Points;

		/// <summary>Points written "x y,x y,...".</summary>
		internal Polygon(string points)
		{
			Points = points.Split(',').Select(p => p.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(n => double.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToList();
		}

		public bool IsEmpty
		{
			get { return Points.Count < 3; }
		}
	}
}
