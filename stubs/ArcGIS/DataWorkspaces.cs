// Stand-in for the host program's object model: data workspace names (namespace ESRI.ArcGIS.JTX).
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Names a data workspace (and, from a job, one of its versions).</summary>
	public partial interface IJTXDataWorkspaceName
	{
		/// <summary>Key of the data workspace.</summary>
		string DatabaseID { get; }
	}

	/// <summary>More members of a data workspace name (same object).</summary>
	public interface IJTXDataWorkspaceName2 : IJTXDataWorkspaceName
	{
		/// <summary>Connection properties (SERVER, INSTANCE, DATABASE, USER, VERSION); the same live set on every read.</summary>
		IPropertySet ConnectionProperties { get; }
	}

	/// <summary>A forward cursor over data workspace names.</summary>
	public interface IJTXDataWorkspaceNameSet
	{
		void Reset();
		/// <summary>The next name, or null at the end.</summary>
		IJTXDataWorkspaceName Next();
	}

	/// <summary>A data workspace and a version in it.</summary>
	internal sealed partial class DataWorkspaceName : IJTXDataWorkspaceName2
	{
		private readonly Workspace m_workspace;
		private readonly PropertySetClass m_properties = new PropertySetClass();

		internal DataWorkspaceName(Workspace workspace, string versionName)
		{
			m_workspace = workspace;
			foreach (KeyValuePair<string, string> property in workspace.Connection)
				if (property.Key != "PASSWORD")
					m_properties.SetProperty(property.Key, property.Value);
			m_properties.SetProperty("VERSION", versionName);
		}

		public string DatabaseID
		{
			get { return m_workspace.ID; }
		}

		public IPropertySet ConnectionProperties
		{
			get { return m_properties; }
		}
	}

	/// <summary>A list of data workspace names.</summary>
	internal sealed class DataWorkspaceNameSet : ListSet<IJTXDataWorkspaceName>, IJTXDataWorkspaceNameSet
	{
		internal DataWorkspaceNameSet(IEnumerable<IJTXDataWorkspaceName> names) : base(names)
		{
		}
	}
}
