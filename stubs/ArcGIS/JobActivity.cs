// Stand-in for the host program's object model: a job's stage, activity types and the job's activity log
// (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Stage of a job: the STAGE_ID of the sample data's stages (Created 1 … Archived 5).</summary>
	public enum jtxJobStage
	{
		jtxJobStageCreated = 1,
		jtxJobStageReady = 2,
		jtxJobStageWorking = 3,
		jtxJobStageClosed = 4,
		jtxJobStageArchived = 5
	}

	public partial interface IJTXJob
	{
		jtxJobStage Stage { get; }
		/// <summary>
		/// Adds an entry of the type to the job's history, by the current user, now. Its message is the
		/// message given, or else the type's description; "[NAME]" in it is replaced by the property's value.
		/// </summary>
		void LogJobAction(IJTXActivityType type, IPropertySet properties, string message);
	}

	/// <summary>A kind of history entry.</summary>
	public interface IJTXActivityType
	{
		int ID { get; }
		string Name { get; }
	}

	/// <summary>An activity type of the configuration.</summary>
	internal sealed class ActivityType : IJTXActivityType
	{
		internal readonly NamedRecord Record;

		internal ActivityType(NamedRecord record)
		{
			Record = record;
		}

		public int ID
		{
			get { return Record.ID; }
		}

		public string Name
		{
			get { return Record.Name; }
		}
	}

	public sealed partial class JTXDatabase
	{
		/// <summary>Every history entry as (job ID, activity type name, message), in order.</summary>
		public List<(int JobID, string Type, string Message)> ActivityLog
		{
			get { return Activities.Select(a => (a.JobID, ActivityTypes.First(t => t.ID == a.TypeID).Name, a.Message)).ToList(); }
		}
	}

	internal sealed partial class Job
	{
		public jtxJobStage Stage
		{
			get { return (jtxJobStage)(int)Get("STAGE_ID"); }
		}

		public void LogJobAction(IJTXActivityType type, IPropertySet properties, string message)
		{
			NamedRecord record = type == null ? null : m_database.ActivityTypes.FirstOrDefault(t => t.ID == type.ID);
			if (record == null)
				throw new ArgumentException("An activity type of this database is required.", nameof(type));
			_ = Row;
			string text = string.IsNullOrEmpty(message) ? record.Description : message;
			PropertySetClass values = properties as PropertySetClass;
			if (values != null)
				foreach (KeyValuePair<string, object> value in values.Items)
					text = text.Replace(value.Key, Convert.ToString(value.Value));
			m_database.Activities.Add(new ActivityRecord
			{
				ID = m_database.NewID(),
				JobID = m_id,
				TypeID = record.ID,
				User = JTXDatabase.CurrentLogin,
				Date = DateTime.UtcNow,
				Message = text
			});
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class ConfigurationCache
	{
		/// <summary>The activity types by name (a new dictionary each call).</summary>
		public static Dictionary<string, IJTXActivityType> GetActivityTypeNames()
		{
			return Current.ActivityTypes.ToDictionary(t => t.Name, t => (IJTXActivityType)new ActivityType(t));
		}
	}
}
