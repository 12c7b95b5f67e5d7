// Stand-in for the host program's object model: a job's history records, activity types by ID and name, users, and the
// constants of the history and holds panels (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	public partial interface IJTXJob
	{
		/// <summary>The job's history records, oldest first.</summary>
		IJTXActivityRecordSet Activities { get; }
	}

	/// <summary>A history record of a job.</summary>
	public interface IJTXActivityRecord
	{
		int ActivityTypeID { get; }
		/// <summary>Login of the user who acted.</summary>
		string User { get; }
		/// <summary>When it happened (UTC).</summary>
		DateTime Date { get; }
		string Message { get; }
	}

	/// <summary>A list of history records.</summary>
	public interface IJTXActivityRecordSet
	{
		int Count { get; }
		IJTXActivityRecord this[int index] { get; }
	}

	/// <summary>A user of the database.</summary>
	public interface IJTXUser
	{
		string UserName { get; }
		string FullName { get; }
	}

	internal sealed partial class Job
	{
		public IJTXActivityRecordSet Activities
		{
			get { return new ActivityRecordSet(m_database.Activities.Where(a => a.JobID == m_id)); }
		}
	}

	internal sealed partial class ActivityRecord : IJTXActivityRecord
	{
		int IJTXActivityRecord.ActivityTypeID
		{
			get { return TypeID; }
		}

		string IJTXActivityRecord.User
		{
			get { return User; }
		}

		DateTime IJTXActivityRecord.Date
		{
			get { return Date; }
		}

		string IJTXActivityRecord.Message
		{
			get { return Message; }
		}
	}

	/// <summary>A list of history records.</summary>
	internal sealed class ActivityRecordSet : ListSet<IJTXActivityRecord>, IJTXActivityRecordSet
	{
		internal ActivityRecordSet(IEnumerable<IJTXActivityRecord> records) : base(records)
		{
		}
	}

	/// <summary>A user (login and full name).</summary>
	internal sealed class User : IJTXUser
	{
		internal User(string userName, string fullName)
		{
			UserName = userName;
			FullName = fullName;
		}

		public string UserName { get; }
		public string FullName { get; }
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	/// <summary>Module codes of LogMessage.</summary>
	public enum LogModuleId
	{
		JTXUI = 1
	}

	public static partial class Constants
	{
		/// <summary>Activity-type names (of the sample data).</summary>
		public const string ACTTYPE_COMMENT = "Comment";
		public const string ACTTYPE_ADD_HOLD = "AddHold";
		public const string ACTTYPE_RELEASE_HOLD = "ReleaseHold";

		/// <summary>Texts of a hold's Active column.</summary>
		public const string HOLD_STATUS_ACTIVE_YES = "Yes";
		public const string HOLD_STATUS_ACTIVE_NO = "No";

		public const string NOTIF_HOLD_ADDED = "HOLD_ADDED";
		public const string NOTIF_HOLD_RELEASED = "HOLD_RELEASED";
	}

	public static partial class ConfigurationCache
	{
		/// <summary>The activity types by ID.</summary>
		public static Dictionary<int, IJTXActivityType> GetActivityTypeIDs()
		{
			return Current.ActivityTypes.ToDictionary(t => t.ID, t => (IJTXActivityType)new ActivityType(t));
		}

		/// <summary>The activity type with this name, or null.</summary>
		public static IJTXActivityType GetActivityType(string name)
		{
			IJTXActivityType type;
			return GetActivityTypeNames().TryGetValue(name ?? "", out type) ? type : null;
		}

		/// <summary>Full names of the listed users by login.</summary>
		public static SortedList<string, string> GetUserList()
		{
			return new SortedList<string, string>(Current.Users.ToDictionary(u => u.UserName, u => u.FullName), StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>The current user; an unlisted login has its login as full name.</summary>
		public static IJTXUser GetCurrentJTXUser()
		{
			string login = JTXDatabase.CurrentLogin;
			return new User(login, GetFullnameFromUsername(login) ?? login);
		}

		/// <summary>The full name of a listed user, or null.</summary>
		public static string GetFullnameFromUsername(string userName)
		{
			UserRecord user = Current.Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
			return user == null ? null : user.FullName;
		}
	}
}
