// Stand-in for the host program's object model: namespace ESRI.ArcGIS.DataSourcesGDB.
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.DataSourcesGDB
{
	/// <summary>Opens a data workspace of the current job-tracking database from its connection properties.</summary>
	public class SdeWorkspaceFactoryClass : IWorkspaceFactory
	{
		/// <summary>
		/// The data workspace whose SERVER, INSTANCE and DATABASE match; USER and PASSWORD must match the
		/// stored login when the workspace has one. Throws a COMException otherwise.
		/// </summary>
		public IWorkspace Open(IPropertySet connectionProperties, int hWnd)
		{
			if (connectionProperties == null)
				throw new ArgumentNullException(nameof(connectionProperties));
			JTXDatabase database = JTXDatabaseManager.Current;
			if (database == null)
				throw new COMException("No job-tracking database is open.", JTXDatabase.E_FAIL);

			foreach (Workspace workspace in database.DataWorkspaces)
			{
				if (!Matches(workspace, connectionProperties, "SERVER") || !Matches(workspace, connectionProperties, "INSTANCE")
					|| !Matches(workspace, connectionProperties, "DATABASE"))
					continue;
				string user, password;
				workspace.Connection.TryGetValue("USER", out user);
				workspace.Connection.TryGetValue("PASSWORD", out password);
				if (!string.IsNullOrEmpty(password)
					&& (!string.Equals(user, connectionProperties.GetProperty("USER") as string, StringComparison.OrdinalIgnoreCase)
						|| password != connectionProperties.GetProperty("PASSWORD") as string))
					throw new COMException("Invalid user name or password for " + workspace.Name + ".", JTXDatabase.E_ACCESSDENIED);
				return workspace;
			}
			throw new COMException("No data workspace matches the connection properties.", Workspace.E_NOT_FOUND);
		}

		private static bool Matches(Workspace workspace, IPropertySet properties, string key)
		{
			string stored;
			workspace.Connection.TryGetValue(key, out stored);
			return string.Equals(stored ?? "", Convert.ToString(properties.GetProperty(key)) ?? "", StringComparison.OrdinalIgnoreCase);
		}
	}
}
