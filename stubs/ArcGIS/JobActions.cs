// Stand-in for the host program's object model: job stage and assignment, activity logging and notifications (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Stage of a job; the value is the job's STAGE_ID (the sample data's stage 4 is Closed).</summary>
	public enum jtxJobStage
	{
		jtxStageCompleted = 4
	}

	/// <summary>How a job is assigned; the value is the job's ASSIGNED_TYPE.</summary>
	public enum jtxAssignmentType
	{
		jtxAssignmentTypeNone = Job.ASSIGNED_NONE
	}

	public partial interface IJTXJob
	{
		jtxAssignmentType AssignedType { get; }
		jtxJobStage Stage { get; }
		/// <summary>Adds an entry of the type to the job's history, by the current user, now (UTC).</summary>
		void LogJobAction(IJTXActivityType type, IPropertySet properties, string message);
	}

	/// <summary>A kind of history entry.</summary>
	public interface IJTXActivityType
	{
		string Name { get; }
	}

	internal sealed partial class Job
	{
		public jtxAssignmentType AssignedType
		{
			get { return (jtxAssignmentType)(int)Get("ASSIGNED_TYPE"); }
		}

		public jtxJobStage Stage
		{
			get { return (jtxJobStage)(int)Get("STAGE_ID"); }
		}

		public void LogJobAction(IJTXActivityType type, IPropertySet properties, string message)
		{
			ActivityType activityType = type as ActivityType;
			if (activityType == null)
				throw new ArgumentException("An activity type of this database is required.", nameof(type));
			m_database.Activities.Add(new ActivityRecord
			{
				ID = m_database.NewID(),
				JobID = m_id,
				TypeID = activityType.Record.ID,
				User = JTXDatabase.CurrentLogin,
				Date = DateTime.UtcNow,
				Message = message ?? ""
			});
		}
	}

	/// <summary>An activity type of the database.</summary>
	internal sealed class ActivityType : IJTXActivityType
	{
		internal ActivityType(NamedRecord record)
		{
			Record = record;
		}

		internal NamedRecord Record { get; }

		public string Name
		{
			get { return Record.Name; }
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class ConfigurationCache
	{
		/// <summary>The activity type with this name, or null.</summary>
		public static IJTXActivityType GetActivityType(string name)
		{
			NamedRecord record = Current.ActivityTypes.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
			return record == null ? null : new ActivityType(record);
		}
	}

	public static partial class JobUtilities
	{
		/// <summary>The same as JTXUtilities.SendNotification.</summary>
		public static void SendNotification(string notificationType, IJTXDatabase database, IJTXJob job, IPropertySet properties)
		{
			JTXUtilities.SendNotification(notificationType, database, job, properties);
		}
	}

	public static partial class Constants
	{
		public const string PRIV_UPDATE_PROPS = "UPDATE_PROPS";
		public const string PRIV_MANAGE_EXT_PROPS = "MANAGE_EXT_PROPS";
		public const string PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS = "CAN_UPDATE_PROPS_FOR_HELD_JOBS";
		public const string ACTTYPE_UPDATE_EXT_PROPS = "UpdateExtendedProperties";
		public const string NOTIF_EX_PROPS_UPDATED = "EX_PROPS_UPDATED";
	}
}
