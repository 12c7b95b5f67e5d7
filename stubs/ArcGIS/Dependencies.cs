// Stand-in for the host program's object model: job dependencies, workflow steps and statuses
// (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>What a dependency waits at: a step ID, a stage number (1-based, Constants.STAGES) or a status ID.</summary>
	public enum jtxDependencyType
	{
		jtxDependencyTypeStep = 1,
		jtxDependencyTypeStage = 2,
		jtxDependencyTypeStatus = 3
	}

	/// <summary>Dependencies between jobs (same object as the job manager).</summary>
	public interface IJTXJobDependencies
	{
		/// <summary>The dependencies in which the job is held or depended on.</summary>
		IJTXJobDependencySet GetAllDependencies(int jobID);
		/// <summary>The dependencies holding the job (it waits on other jobs).</summary>
		IJTXJobDependencySet GetJobDependencies(int jobID);
		/// <summary>The dependencies held on the job (other jobs wait on it).</summary>
		IJTXJobDependencySet GetDependenciesHeldOnJob(int jobID);
		/// <summary>A new dependency holding the job; it is saved by Store.</summary>
		IJTXJobDependency CreateDependency(int jobID);
		/// <summary>
		/// Deletes the dependency (privilege MANAGE_DEPENDENCIES; the user must be an editor of the held job).
		/// Throws COMException when it does not exist or may not be deleted.
		/// </summary>
		void DeleteDependency(int dependencyID);
	}

	/// <summary>Job JobID waits at HeldOn until job DepJobID reaches DepOn.</summary>
	public interface IJTXJobDependency
	{
		/// <summary>0 until stored.</summary>
		int ID { get; }
		int JobID { get; }
		jtxDependencyType HeldOnType { get; set; }
		int HeldOnValue { get; set; }
		int DepJobID { get; set; }
		jtxDependencyType DepOnType { get; set; }
		int DepOnValue { get; set; }
		/// <summary>
		/// Saves a new dependency (privilege MANAGE_DEPENDENCIES; the user must be an editor of the held job).
		/// Throws COMException when a job or value does not exist or both jobs are the same.
		/// </summary>
		void Store();
	}

	public interface IJTXJobDependencySet
	{
		int Count { get; }
		IJTXJobDependency this[int index] { get; }
	}

	/// <summary>The workflow of a job (same object as the job): the steps of its job type.</summary>
	public interface IJTXWorkflowConfiguration
	{
		/// <summary>The step with this ID; throws COMException when the workflow has none.</summary>
		IJTXStep GetStep(int stepID);
		/// <summary>The IDs of the workflow's steps, in order.</summary>
		int[] GetAllSteps();
	}

	/// <summary>Where a job is in its workflow (same object as the job).</summary>
	public interface IJTXWorkflowExecution
	{
		/// <summary>The current step's ID (the first step when none is recorded); empty when the workflow has no steps.</summary>
		int[] GetCurrentSteps();
	}

	/// <summary>A workflow step (same object as IJTXStepType).</summary>
	public interface IJTXStep
	{
	}

	public interface IJTXStepType
	{
		string Name { get; }
	}

	public interface IJTXStatus
	{
		int ID { get; }
		string Name { get; }
	}

	public partial interface IJTXConfiguration
	{
		/// <summary>The status with this ID, or null.</summary>
		IJTXStatus GetStatusByID(int id);
	}

	/// <summary>A stored dependency.</summary>
	internal sealed class DependencyRecord
	{
		internal int ID;
		internal int JobID;
		internal jtxDependencyType HeldOnType;
		internal int HeldOnValue;
		internal int DepJobID;
		internal jtxDependencyType DepOnType;
		internal int DepOnValue;
	}

	public sealed partial class JTXDatabase
	{
		internal List<DependencyRecord> Dependencies { get; } = new List<DependencyRecord>();
		/// <summary>Workflow steps of the job types, in order.</summary>
		internal List<(int ID, int JobType, string Name)> Steps { get; } = new List<(int, int, string)>();
		/// <summary>Current step ID by job ID.</summary>
		internal Dictionary<int, int> CurrentSteps { get; } = new Dictionary<int, int>();

		internal IJTXStatus GetStatus(int id)
		{
			DataRow row = Data.Tables["JTX_STATUS"].Rows.Find(id);
			return row == null ? null : new Status((int)row["STATUS_ID"], (string)row["NAME"]);
		}

		/// <summary>Throws unless the current user may change the dependencies that hold the job.</summary>
		internal void DemandDependencyEditor(int jobID)
		{
			DemandPrivilege(Constants.PRIV_MANAGE_DEPENDENCIES);
			if (FindJobRow(jobID) == null)
				throw new COMException("Job " + jobID + " does not exist.", E_FAIL);
			if (!new Job(this, jobID).IsEditableBy(CurrentLogin))
				throw new COMException(string.Format("The user '{0}' may not change the dependencies of job {1}.", CurrentLogin, jobID), E_ACCESSDENIED);
		}

		/// <summary>Throws unless the value names a step of the job's workflow, a stage or a status.</summary>
		internal void CheckDependencyValue(int jobID, jtxDependencyType type, int value)
		{
			bool valid = type == jtxDependencyType.jtxDependencyTypeStep ? new Job(this, jobID).GetAllSteps().Contains(value)
				: type == jtxDependencyType.jtxDependencyTypeStage ? value >= 1 && value <= Constants.STAGES.Length
				: type == jtxDependencyType.jtxDependencyTypeStatus && GetStatus(value) != null;
			if (!valid)
				throw new COMException(string.Format("Job {0} has no {1} {2}.", jobID, type, value), E_FAIL);
		}
	}

	internal sealed partial class JobManager : IJTXJobDependencies
	{
		private IJTXJobDependencySet Dependencies(Func<DependencyRecord, bool> filter)
		{
			return new JobDependencySet(m_database.Dependencies.Where(filter).Select(d => new JobDependency(m_database, d)));
		}

		public IJTXJobDependencySet GetAllDependencies(int jobID)
		{
			return Dependencies(d => d.JobID == jobID || d.DepJobID == jobID);
		}

		public IJTXJobDependencySet GetJobDependencies(int jobID)
		{
			return Dependencies(d => d.JobID == jobID);
		}

		public IJTXJobDependencySet GetDependenciesHeldOnJob(int jobID)
		{
			return Dependencies(d => d.DepJobID == jobID);
		}

		public IJTXJobDependency CreateDependency(int jobID)
		{
			return new JobDependency(m_database, new DependencyRecord { JobID = jobID });
		}

		public void DeleteDependency(int dependencyID)
		{
			DependencyRecord record = m_database.Dependencies.FirstOrDefault(d => d.ID == dependencyID);
			if (record == null)
				throw new COMException("Dependency " + dependencyID + " does not exist.", JTXDatabase.E_FAIL);
			m_database.DemandDependencyEditor(record.JobID);
			m_database.Dependencies.Remove(record);
		}
	}

	/// <summary>A dependency; a stored one shares its record.</summary>
	internal sealed class JobDependency : IJTXJobDependency
	{
		private readonly JTXDatabase m_database;
		private readonly DependencyRecord m_record;

		internal JobDependency(JTXDatabase database, DependencyRecord record)
		{
			m_database = database;
			m_record = record;
		}

		public int ID { get { return m_record.ID; } }
		public int JobID { get { return m_record.JobID; } }
		public jtxDependencyType HeldOnType { get { return m_record.HeldOnType; } set { m_record.HeldOnType = value; } }
		public int HeldOnValue { get { return m_record.HeldOnValue; } set { m_record.HeldOnValue = value; } }
		public int DepJobID { get { return m_record.DepJobID; } set { m_record.DepJobID = value; } }
		public jtxDependencyType DepOnType { get { return m_record.DepOnType; } set { m_record.DepOnType = value; } }
		public int DepOnValue { get { return m_record.DepOnValue; } set { m_record.DepOnValue = value; } }

		public void Store()
		{
			if (m_record.ID != 0)
				return;
			m_database.DemandDependencyEditor(m_record.JobID);
			if (m_database.FindJobRow(m_record.DepJobID) == null || m_record.DepJobID == m_record.JobID)
				throw new COMException("Job " + m_record.JobID + " cannot depend on job " + m_record.DepJobID + ".", JTXDatabase.E_FAIL);
			m_database.CheckDependencyValue(m_record.JobID, m_record.HeldOnType, m_record.HeldOnValue);
			m_database.CheckDependencyValue(m_record.DepJobID, m_record.DepOnType, m_record.DepOnValue);
			m_record.ID = m_database.NewID();
			m_database.Dependencies.Add(m_record);
		}
	}

	internal sealed class JobDependencySet : ListSet<IJTXJobDependency>, IJTXJobDependencySet
	{
		internal JobDependencySet(IEnumerable<IJTXJobDependency> items) : base(items)
		{
		}
	}

	/// <summary>A workflow step.</summary>
	internal sealed partial class Step : IJTXStep, IJTXStepType
	{
		internal Step(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	internal sealed class Status : IJTXStatus
	{
		internal Status(int id, string name)
		{
			ID = id;
			Name = name;
		}

		public int ID { get; }
		public string Name { get; }
	}

	internal sealed partial class Job : IJTXWorkflowConfiguration, IJTXWorkflowExecution
	{
		public int[] GetAllSteps()
		{
			object type = Get("JOB_TYPE_ID");
			return m_database.Steps.Where(s => type is int && s.JobType == (int)type).Select(s => s.ID).ToArray();
		}

		public IJTXStep GetStep(int stepID)
		{
			if (!GetAllSteps().Contains(stepID))
				throw new COMException("The workflow of job " + m_id + " has no step " + stepID + ".", JTXDatabase.E_FAIL);
			return new Step(m_database.Steps.First(s => s.ID == stepID).Name) { StepPercComplete = PercentOf(stepID) };
		}

		public int[] GetCurrentSteps()
		{
			int[] steps = GetAllSteps();
			int current;
			return m_database.CurrentSteps.TryGetValue(m_id, out current) && steps.Contains(current) ? new[] { current } : steps.Take(1).ToArray();
		}
	}

	internal sealed partial class ConfigurationManager
	{
		public IJTXStatus GetStatusByID(int id)
		{
			return m_database.GetStatus(id);
		}
	}

	internal static partial class SampleData
	{
		/// <summary>WORKFLOWS (steps per job type, current steps) and DEPENDENCIES.</summary>
		private static void ReadWorkflows(JTXDatabase database, XmlElement root)
		{
			foreach (XmlElement w in Elements(root, "WORKFLOWS/WORKFLOW"))
				foreach (XmlElement s in Elements(w, "STEP"))
					database.Steps.Add((Int(s, "id"), Int(w, "jobType"), s.GetAttribute("name")));
			foreach (XmlElement c in Elements(root, "WORKFLOWS/CURRENT_STEP"))
				database.CurrentSteps[Int(c, "job")] = Int(c, "step");
			foreach (XmlElement d in Elements(root, "DEPENDENCIES/DEPENDENCY"))
				database.Dependencies.Add(new DependencyRecord
				{
					ID = database.NewID(),
					JobID = Int(d, "job"),
					HeldOnType = DependencyType(d, "heldOnType"),
					HeldOnValue = Int(d, "heldOnValue"),
					DepJobID = Int(d, "depJob"),
					DepOnType = DependencyType(d, "depOnType"),
					DepOnValue = Int(d, "depOnValue")
				});
		}

		/// <summary>step, stage or status.</summary>
		private static jtxDependencyType DependencyType(XmlElement e, string name)
		{
			return (jtxDependencyType)Enum.Parse(typeof(jtxDependencyType), "jtxDependencyType" + e.GetAttribute(name), true);
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class Constants
	{
		/// <summary>Stage names by (int)jtxJobStage - 1, as in the sample data.</summary>
		public static readonly string[] STAGES = { "Created", "Ready", "Working", "Closed", "Archived" };
		public const string PRIV_MANAGE_DEPENDENCIES = "MANAGE_DEPENDENCIES";
		public const string ACTTYPE_ADD_DEPENDENCY = "AddDependency";
		public const string ACTTYPE_DEL_DEPENDENCY = "DeleteDependency";
		public const string NOTIF_DEP_ADD = "DEP_ADD";
		public const string NOTIF_DEP_DELETED = "DEP_DELETED";
	}

	public static partial class ConfigurationCache
	{
		/// <summary>The statuses by ID.</summary>
		public static SortedList<int, IJTXStatus> GetDatabaseStatuses()
		{
			SortedList<int, IJTXStatus> statuses = new SortedList<int, IJTXStatus>();
			foreach (DataRow row in Current.Data.Tables["JTX_STATUS"].Rows)
				statuses.Add((int)row["STATUS_ID"], Current.GetStatus((int)row["STATUS_ID"]));
			return statuses;
		}
	}
}
