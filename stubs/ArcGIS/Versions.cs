// Stand-in for the host program's object model: the versions of a data workspace (namespace ESRI.ArcGIS.Geodatabase),
// creating a job's version and choosing a job's data workspace (namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriVersionAccess
	{
		esriVersionAccessPrivate,
		esriVersionAccessProtected,
		esriVersionAccessPublic
	}

	/// <summary>What is known of a version without opening it.</summary>
	public interface IVersionInfo
	{
		/// <summary>The full name, "OWNER.NAME".</summary>
		string VersionName { get; }
		esriVersionAccess Access { get; }
		/// <summary>The parent version, or null.</summary>
		IVersionInfo Parent { get; }
	}

	/// <summary>A forward cursor over versions.</summary>
	public interface IEnumVersionInfo
	{
		void Reset();
		/// <summary>The next version, or null at the end.</summary>
		IVersionInfo Next();
	}

	/// <summary>An open version.</summary>
	public interface IVersion
	{
		string VersionName { get; }
		IVersionInfo VersionInfo { get; }
		bool HasParent();
	}

	/// <summary>The versions of a data workspace (same object as IWorkspace).</summary>
	public interface IVersionedWorkspace
	{
		/// <summary>Every version of the workspace.</summary>
		IEnumVersionInfo Versions { get; }
		/// <summary>The version with this name; throws a COMException when there is none.</summary>
		IVersion FindVersion(string name);
	}

	internal sealed partial class Workspace : IVersionedWorkspace
	{
		IEnumVersionInfo IVersionedWorkspace.Versions
		{
			get { return new VersionInfoSet(Versions.Select(v => new VersionEntry(this, v))); }
		}

		IVersion IVersionedWorkspace.FindVersion(string name)
		{
			VersionRecord version = FindVersion(name);
			if (version == null)
				throw new COMException("Version " + name + " not found.", E_NOT_FOUND);
			return new VersionEntry(this, version);
		}
	}

	/// <summary>A version of a data workspace.</summary>
	internal sealed class VersionEntry : IVersionInfo, IVersion
	{
		private readonly Workspace m_workspace;
		private readonly VersionRecord m_record;

		internal VersionEntry(Workspace workspace, VersionRecord record)
		{
			m_workspace = workspace;
			m_record = record;
		}

		public string VersionName
		{
			get { return m_record.Name; }
		}

		/// <summary>From the stored access word (public, protected, private).</summary>
		public esriVersionAccess Access
		{
			get { return (esriVersionAccess)Enum.Parse(typeof(esriVersionAccess), "esriVersionAccess" + m_record.Access, true); }
		}

		public IVersionInfo Parent
		{
			get
			{
				VersionRecord parent = m_workspace.FindVersion(m_record.Parent);
				return parent == null ? null : new VersionEntry(m_workspace, parent);
			}
		}

		public IVersionInfo VersionInfo
		{
			get { return this; }
		}

		public bool HasParent()
		{
			return Parent != null;
		}
	}

	internal sealed class VersionInfoSet : JTX.ListSet<IVersionInfo>, IEnumVersionInfo
	{
		internal VersionInfoSet(System.Collections.Generic.IEnumerable<IVersionInfo> versions) : base(versions)
		{
		}
	}
}

namespace ESRI.ArcGIS.JTX
{
	public partial interface IJTXJob
	{
		/// <summary>
		/// Creates the job's version (VersionName, its [JOB_ID] filled in) under ParentVersion in the job's data
		/// workspace, owned by the workspace's user (privilege CREATE_VERSION).
		/// </summary>
		IVersion CreateVersion(esriVersionAccess access);
	}

	/// <summary>Lets the user choose one of the database's data workspaces.</summary>
	public interface IJTXDataWorkspaceSelector
	{
		/// <summary>True on OK; selected is then the chosen workspace, or null when none was chosen.</summary>
		bool DoModal(IJTXDatabase database, IJTXDataWorkspaceName current, out IJTXDataWorkspaceName selected);
	}

	internal sealed partial class Job
	{
		public IVersion CreateVersion(esriVersionAccess access)
		{
			m_database.DemandPrivilege(Constants.PRIV_CREATE_VERSION);
			Workspace workspace = m_database.GetDataWorkspace(Get("DATA_WORKSPACE_ID") as string);
			if (workspace == null)
				throw new COMException("Job " + m_id + " has no data workspace.", JTXDatabase.E_FAIL);
			string name = VersionName.Replace("[JOB_ID]", m_id.ToString()), owner;
			if (string.IsNullOrWhiteSpace(name))
				throw new COMException("A version needs a name.", JTXDatabase.E_FAIL);
			if (workspace.FindVersion(name) != null)
				throw new COMException("Version " + name + " already exists.", JTXDatabase.E_FAIL);
			workspace.Connection.TryGetValue("USER", out owner);
			VersionRecord version = new VersionRecord
			{
				Name = (owner ?? "SDE").ToUpperInvariant() + "." + name,
				Parent = ParentVersion,
				Access = access.ToString().Substring("esriVersionAccess".Length).ToLowerInvariant()
			};
			workspace.Versions.Add(version);
			VersionName = name;
			return new VersionEntry(workspace, version);
		}
	}

	/// <summary>A plain list of the data workspaces' names with OK and Cancel.</summary>
	internal sealed class DataWorkspaceSelector : IJTXDataWorkspaceSelector
	{
		public bool DoModal(IJTXDatabase database, IJTXDataWorkspaceName current, out IJTXDataWorkspaceName selected)
		{
			Workspace[] workspaces = ((JTXDatabase)database).DataWorkspaces.ToArray();
			using (Form form = new Form { Text = "Data Workspaces", StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
			{
				ListBox list = new ListBox { Dock = DockStyle.Fill };
				list.Items.AddRange(workspaces.Select(w => w.Name).ToArray());
				list.SelectedIndex = current == null ? -1 : Array.FindIndex(workspaces, w => w.ID == current.DatabaseID);
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				form.Controls.AddRange(new Control[] { list, ok });
				form.AcceptButton = ok;
				bool chosen = form.ShowDialog() == DialogResult.OK;
				selected = chosen && list.SelectedIndex >= 0 ? new DataWorkspaceName(workspaces[list.SelectedIndex], "") : null;
				return chosen;
			}
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class ConfigurationCache
	{
		public static IJTXDataWorkspaceSelector GetDataWorkspaceSelector()
		{
			return new DataWorkspaceSelector();
		}
	}
}
