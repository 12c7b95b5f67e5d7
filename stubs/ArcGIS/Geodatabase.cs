// Stand-in for the host program's object model: namespace ESRI.ArcGIS.Geodatabase (workspaces, datasets, versions), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Field types. The numbers are the ones written into query-results XML.</summary>
	public enum esriFieldType
	{
		esriFieldTypeSmallInteger = 0,
		esriFieldTypeInteger = 1,
		esriFieldTypeSingle = 2,
		esriFieldTypeDouble = 3,
		esriFieldTypeString = 4,
		esriFieldTypeDate = 5,
		esriFieldTypeOID = 6,
		esriFieldTypeGeometry = 7,
		esriFieldTypeBlob = 8,
		esriFieldTypeRaster = 9,
		esriFieldTypeGUID = 10,
		esriFieldTypeGlobalID = 11,
		esriFieldTypeXML = 12
	}

	/// <summary>Base of every workspace.</summary>
	public interface IWorkspace
	{
	}

	/// <summary>Opens the tables and feature classes of a workspace by name.</summary>
	public partial interface IFeatureWorkspace
	{
		ITable OpenTable(string name);
		IFeatureClass OpenFeatureClass(string name);
	}

	/// <summary>Workspace administration.</summary>
	public interface IFeatureWorkspaceManage2
	{
		bool IsRegisteredAsVersioned(IName name);
	}

	/// <summary>A table.</summary>
	public interface ITable
	{
	}

	/// <summary>A table of features.</summary>
	public interface IFeatureClass
	{
	}

	/// <summary>A named dataset of a workspace.</summary>
	public partial interface IDataset
	{
		IName FullName { get; }
	}

	/// <summary>Whether a dataset takes part in versioned editing.</summary>
	public interface IVersionedObject
	{
		bool IsRegisteredAsVersioned { get; }
		void RegisterAsVersioned(bool register);
	}

	/// <summary>Opens a workspace from connection properties.</summary>
	public interface IWorkspaceFactory
	{
		IWorkspace Open(IPropertySet connectionProperties, int hWnd);
	}

	/// <summary>An in-memory workspace: the job-tracking system tables, or a data workspace with its versions.</summary>
	internal sealed partial class Workspace : IWorkspace, IFeatureWorkspace, IFeatureWorkspaceManage2
	{
		internal const int E_NOT_FOUND = unchecked((int)0x80040351);

		private readonly Dictionary<string, Dataset> m_datasets = new Dictionary<string, Dataset>(StringComparer.OrdinalIgnoreCase);

		internal Workspace(string id, string name)
		{
			ID = id;
			Name = name;
		}

		internal string ID { get; }
		internal string Name { get; }

		/// <summary>Connection properties of a data workspace (SERVER, INSTANCE, DATABASE, USER, PASSWORD).</summary>
		internal Dictionary<string, string> Connection { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal List<VersionRecord> Versions { get; } = new List<VersionRecord>();

		internal Dataset AddDataset(Dataset dataset)
		{
			dataset.Workspace = this;
			m_datasets[dataset.Name] = dataset;
			return dataset;
		}

		internal Dataset FindDataset(string name)
		{
			Dataset dataset;
			return name != null && m_datasets.TryGetValue(name, out dataset) ? dataset : null;
		}

		public ITable OpenTable(string name)
		{
			Dataset dataset = FindDataset(name);
			if (dataset == null)
				throw new COMException("Table not found: " + name, E_NOT_FOUND);
			return dataset;
		}

		public IFeatureClass OpenFeatureClass(string name)
		{
			FeatureClass featureClass = FindDataset(name) as FeatureClass;
			if (featureClass == null)
				throw new COMException("Feature class not found: " + name, E_NOT_FOUND);
			return featureClass;
		}

		public bool IsRegisteredAsVersioned(IName name)
		{
			DatasetName datasetName = name as DatasetName;
			Dataset dataset = datasetName == null ? null : datasetName.Workspace.FindDataset(datasetName.Name);
			if (dataset == null)
				throw new COMException("Dataset not found.", E_NOT_FOUND);
			return dataset.IsRegisteredAsVersioned;
		}

		/// <summary>The version with this name: the full "OWNER.NAME", or the part after the owner.</summary>
		internal VersionRecord FindVersion(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			VersionRecord partial = null;
			foreach (VersionRecord version in Versions)
			{
				if (string.Equals(version.Name, name, StringComparison.OrdinalIgnoreCase))
					return version;
				int dot = version.Name.IndexOf('.');
				if (partial == null && dot >= 0 && string.Equals(version.Name.Substring(dot + 1), name, StringComparison.OrdinalIgnoreCase))
					partial = version;
			}
			return partial;
		}
	}

	/// <summary>A version of a data workspace.</summary>
	internal sealed class VersionRecord
	{
		internal string Name;
		internal string Parent;
		internal string Access;
	}

	/// <summary>A table of a workspace; its rows are a DataTable.</summary>
	internal partial class Dataset : ITable, IDataset, IVersionedObject
	{
		internal Dataset(string name, DataTable table)
		{
			Name = name;
			Table = table;
		}

		internal string Name { get; }
		internal DataTable Table { get; }
		internal Workspace Workspace { get; set; }

		public IName FullName
		{
			get { return new DatasetName(Workspace, Name); }
		}

		public bool IsRegisteredAsVersioned { get; private set; }

		public void RegisterAsVersioned(bool register)
		{
			IsRegisteredAsVersioned = register;
		}
	}

	/// <summary>A table of features.</summary>
	internal sealed partial class FeatureClass : Dataset, IFeatureClass
	{
		internal FeatureClass(string name, DataTable table) : base(name, table)
		{
		}
	}

	/// <summary>The name of a dataset in a workspace.</summary>
	internal sealed class DatasetName : IName
	{
		internal DatasetName(Workspace workspace, string name)
		{
			Workspace = workspace;
			Name = name;
		}

		internal Workspace Workspace { get; }
		internal string Name { get; }
	}
}
