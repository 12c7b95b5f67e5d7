// Stand-in for the host program's object model: jobs and the job manager (namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Reads and deletes jobs.</summary>
	public partial interface IJTXJobManager
	{
		/// <summary>The job with this ID, or null when there is none.</summary>
		IJTXJob GetJob(int id);
		/// <summary>The jobs with these IDs, in the given order; unknown IDs are skipped.</summary>
		IJTXJobSet GetJobs(ref int[] ids);
		/// <summary>Deletes the jobs (and, when removeRelated is true, their holds, history, map documents and AOIs).</summary>
		void DeleteJobs(ref int[] ids, bool removeRelated);
	}

	/// <summary>A forward cursor over jobs.</summary>
	public interface IJTXJobSet
	{
		void Reset();
		/// <summary>The next job, or null at the end.</summary>
		IJTXJob Next();
	}

	/// <summary>A job. Values set on it are kept on this object until Store.</summary>
	public partial interface IJTXJob
	{
		int ID { get; }
		string Name { get; set; }
		string Notes { get; set; }
		/// <summary>Name of the job's version (a naming-scheme template until the version is created).</summary>
		string VersionName { get; set; }
		IJTXJobType JobType { get; }
		/// <summary>Whether a data workspace has a version with the job's version name.</summary>
		bool VersionExists();
		/// <summary>Saves every value set on this object. Throws COMException 0x8004152D when a value does not fit its column.</summary>
		void Store();
		/// <summary>Deletes the job's map document (privilege DELETE_MXD).</summary>
		void DeleteMXD();
	}

	/// <summary>More job members (same object as IJTXJob).</summary>
	public partial interface IJTXJob2 : IJTXJob
	{
		/// <summary>One entry per data workspace that has the job's version.</summary>
		IJTXDataWorkspaceNameSet GetAllDataWorkspaceVersions();
		/// <summary>Deletes a version of the job from a data workspace (privilege DELETE_VERSION).</summary>
		void DeleteVersionEx(IWorkspace workspace, string databaseID, string versionName);
		/// <summary>Deletes the job's version from every data workspace (privilege DELETE_VERSION); the job's version name becomes its type's naming scheme until Store.</summary>
		void DeleteAllVersions();
	}

	/// <summary>A job type.</summary>
	public partial interface IJTXJobType
	{
		int ID { get; }
		string Name { get; }
		string JobVersionNamingScheme { get; }
	}

	/// <summary>The job manager of a database.</summary>
	internal sealed partial class JobManager : IJTXJobManager
	{
		private readonly JTXDatabase m_database;

		internal JobManager(JTXDatabase database)
		{
			m_database = database;
		}

		public IJTXJob GetJob(int id)
		{
			return m_database.FindJobRow(id) == null ? null : new Job(m_database, id);
		}

		public IJTXJobSet GetJobs(ref int[] ids)
		{
			return new JobSet((ids ?? new int[0]).Select(GetJob).Where(j => j != null));
		}

		public void DeleteJobs(ref int[] ids, bool removeRelated)
		{
			if (ids == null || ids.Length == 0)
				return;
			m_database.DemandPrivilege(Constants.PRIV_DELETE_JOBS);
			HashSet<int> deleted = new HashSet<int>();
			foreach (int id in ids)
			{
				DataRow row = m_database.FindJobRow(id);
				if (row == null)
					continue;
				m_database.Jobs.Rows.Remove(row);
				deleted.Add(id);
			}
			if (!removeRelated)
				return;
			m_database.Holds.RemoveAll(h => deleted.Contains(h.JobID));
			m_database.Activities.RemoveAll(a => deleted.Contains(a.JobID));
			foreach (DataTable table in new[] { m_database.JobBlobs, m_database.Data.Tables[Constants.FEATCLASS_AOI] })
				foreach (DataRow row in table.Select().Where(r => deleted.Contains((int)r["JOB_ID"])))
					table.Rows.Remove(row);
		}
	}

	/// <summary>A job read from the jobs table. Two objects for one job share the stored row.</summary>
	internal sealed partial class Job : IJTXJob2, IJTXJobHolds
	{
		/// <summary>Values of the ASSIGNED_TYPE column.</summary>
		internal const int ASSIGNED_NONE = 0, ASSIGNED_USER = 1, ASSIGNED_GROUP = 2;

		private readonly JTXDatabase m_database;
		private readonly int m_id;
		private readonly Dictionary<string, object> m_edits = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal Job(JTXDatabase database, int id)
		{
			m_database = database;
			m_id = id;
		}

		internal JTXDatabase Database
		{
			get { return m_database; }
		}

		private DataRow Row
		{
			get
			{
				DataRow row = m_database.FindJobRow(m_id);
				if (row == null)
					throw new COMException("Job " + m_id + " does not exist.", JTXDatabase.E_FAIL);
				return row;
			}
		}

		/// <summary>The value set on this object, or else the stored one.</summary>
		internal object Get(string column)
		{
			object value;
			return m_edits.TryGetValue(column, out value) ? value : Row[column];
		}

		private string GetString(string column)
		{
			return Get(column) as string ?? "";
		}

		private void Set(string column, object value)
		{
			if (!Row.Table.Columns.Contains(column))
				throw new COMException("Invalid column " + column + ".", JTXDatabase.INVALID_COLUMN);
			m_edits[column] = value ?? DBNull.Value;
		}

		/// <summary>Whether the login may edit the job: it is assigned to the login or to one of its groups.</summary>
		internal bool IsEditableBy(string login)
		{
			object type = Get("ASSIGNED_TYPE");
			string assignedTo = GetString("ASSIGNED_TO");
			if (type is int && (int)type == ASSIGNED_USER)
				return string.Equals(assignedTo, login, StringComparison.OrdinalIgnoreCase);
			if (type is int && (int)type == ASSIGNED_GROUP)
				return m_database.GroupsOf(login).Any(g => string.Equals(g.Name, assignedTo, StringComparison.OrdinalIgnoreCase));
			return false;
		}

		#region IJTXJob Members
		public int ID
		{
			get { return m_id; }
		}

		public string Name
		{
			get { return GetString("JOB_NAME"); }
			set { Set("JOB_NAME", value); }
		}

		public string Notes
		{
			get { return GetString("NOTES"); }
			set { Set("NOTES", value); }
		}

		public string VersionName
		{
			get { return GetString("VERSION_NAME"); }
			set { Set("VERSION_NAME", value); }
		}

		public IJTXJobType JobType
		{
			get
			{
				object id = Get("JOB_TYPE_ID");
				return id is int ? m_database.GetJobType((int)id) : null;
			}
		}

		public bool VersionExists()
		{
			Workspace workspace = m_database.GetDataWorkspace(Get("DATA_WORKSPACE_ID") as string);
			return workspace != null && workspace.FindVersion(VersionName) != null;
		}

		public void Store()
		{
			DataRow row = Row;
			foreach (KeyValuePair<string, object> edit in m_edits)
			{
				DataColumn column = row.Table.Columns[edit.Key];
				string text = edit.Value as string;
				if (text != null && column.MaxLength >= 0 && text.Length > column.MaxLength)
					throw new COMException("Invalid column value: " + column.ColumnName + " is longer than " + column.MaxLength + " characters.", JTXDatabase.INVALID_COLUMN);
			}
			foreach (KeyValuePair<string, object> edit in m_edits)
				row[edit.Key] = edit.Value;
			m_edits.Clear();
		}

		public void DeleteMXD()
		{
			m_database.DemandPrivilege(Constants.PRIV_DELETE_MXD);
			DataTable blobs = m_database.JobBlobs;
			foreach (DataRow row in blobs.Select("JOB_ID = " + m_id + " AND KIND = 'MXD'"))
				blobs.Rows.Remove(row);
		}
		#endregion

		#region IJTXJob2 Members
		public IJTXDataWorkspaceNameSet GetAllDataWorkspaceVersions()
		{
			List<IJTXDataWorkspaceName> names = new List<IJTXDataWorkspaceName>();
			foreach (Workspace workspace in m_database.DataWorkspaces)
			{
				VersionRecord version = workspace.FindVersion(VersionName);
				if (version != null)
					names.Add(new DataWorkspaceName(workspace, version.Name));
			}
			return new DataWorkspaceNameSet(names);
		}

		public void DeleteVersionEx(IWorkspace workspace, string databaseID, string versionName)
		{
			m_database.DemandPrivilege(Constants.PRIV_DELETE_VERSION);
			Workspace target = workspace as Workspace ?? m_database.GetDataWorkspace(databaseID);
			if (target == null || !m_database.DataWorkspaces.Contains(target)
				|| (!string.IsNullOrEmpty(databaseID) && !string.Equals(target.ID, databaseID, StringComparison.OrdinalIgnoreCase)))
				throw new COMException("Data workspace " + databaseID + " not found.", Workspace.E_NOT_FOUND);
			VersionRecord version = target.FindVersion(versionName);
			if (version == null)
				throw new COMException("Version " + versionName + " not found.", Workspace.E_NOT_FOUND);
			DeleteVersion(target, version);
		}

		public void DeleteAllVersions()
		{
			m_database.DemandPrivilege(Constants.PRIV_DELETE_VERSION);
			foreach (Workspace workspace in m_database.DataWorkspaces)
			{
				VersionRecord version = workspace.FindVersion(VersionName);
				if (version != null)
					DeleteVersion(workspace, version);
			}
			VersionName = JobType.JobVersionNamingScheme;
		}

		private static void DeleteVersion(Workspace workspace, VersionRecord version)
		{
			if (workspace.Versions.Any(v => string.Equals(v.Parent, version.Name, StringComparison.OrdinalIgnoreCase)))
				throw new COMException("Version " + version.Name + " has child versions and cannot be deleted.", JTXDatabase.E_FAIL);
			workspace.Versions.Remove(version);
		}
		#endregion

		#region IJTXJobHolds Members
		public IJTXJobHoldSet Holds
		{
			get { return new JobHoldSet(m_database.Holds.Where(h => h.JobID == m_id && h.Active).Select(h => new JobHold(m_database, h))); }
		}

		public IJTXJobHold AddHold(IJTXHoldType type, string comments)
		{
			HoldType holdType = type as HoldType;
			if (holdType == null)
				throw new ArgumentException("A hold type of this database is required.", nameof(type));
			m_database.DemandPrivilege(Constants.PRIV_MANAGE_HOLDS);
			_ = Row;
			HoldRecord hold = new HoldRecord
			{
				ID = m_database.NewID(),
				JobID = m_id,
				TypeID = holdType.ID,
				HoldDate = DateTime.UtcNow,
				HeldBy = JTXDatabase.CurrentLogin,
				Comments = comments ?? "",
				Active = true
			};
			m_database.Holds.Add(hold);
			return new JobHold(m_database, hold);
		}
		#endregion
	}

	/// <summary>A set of jobs.</summary>
	internal sealed class JobSet : ListSet<IJTXJob>, IJTXJobSet
	{
		internal JobSet(IEnumerable<IJTXJob> jobs) : base(jobs)
		{
		}
	}

	/// <summary>A job type (one object per type and database).</summary>
	internal sealed partial class JobType : IJTXJobType
	{
		private readonly DataRow m_row;

		internal JobType(DataRow row)
		{
			m_row = row;
		}

		public int ID
		{
			get { return (int)m_row["JOB_TYPE_ID"]; }
		}

		public string Name
		{
			get { return (string)m_row["NAME"]; }
		}

		public string JobVersionNamingScheme
		{
			get { return m_row["VERSION_NAMING"] as string ?? ""; }
		}
	}

	/// <summary>An entry of a job's history.</summary>
	internal sealed partial class ActivityRecord
	{
		internal int ID;
		internal int JobID;
		internal int TypeID;
		internal string User;
		internal DateTime Date;
		internal string Message;
	}

	/// <summary>A snapshot list read by index or as a forward cursor; the base of the set classes.</summary>
	internal class ListSet<T> where T : class
	{
		private readonly List<T> m_items;
		private int m_next;

		internal ListSet(IEnumerable<T> items)
		{
			m_items = items.ToList();
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public T this[int index]
		{
			get { return m_items[index]; }
		}

		public void Reset()
		{
			m_next = 0;
		}

		public T Next()
		{
			return m_next < m_items.Count ? m_items[m_next++] : null;
		}
	}
}
