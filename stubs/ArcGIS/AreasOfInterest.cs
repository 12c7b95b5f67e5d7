// Stand-in for the host program's object model: the jobs' areas of interest, the base maps and the map helpers
// (namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Whether a job's AOI may overlap the AOIs of other jobs.</summary>
	public enum aoiOverlapType
	{
		aoiOverlapType_AllowOverlap,
		aoiOverlapType_NoOverlap
	}

	public partial interface IJTXJob
	{
		/// <summary>The job's area of interest (a copy), or null; a new one is stored by Store.</summary>
		IPolygon AOIExtent { get; set; }
	}

	public partial interface IJTXJobType
	{
		/// <summary>The job type's AOI base map (kept until ShutdownAOIBaseMap), or null when it has none.
		/// Throws COMException 0x80030002 when the named map does not exist.</summary>
		IMap AOIBaseMap { get; }
	}

	/// <summary>Releases what a job type holds.</summary>
	public interface IJTXJobTypeShutdown
	{
		void ShutdownAOIBaseMap();
	}

	public partial interface IJTXConfigurationManager
	{
		/// <summary>A new copy of the configured base map (property BASE_MAP), or null when none is configured.
		/// Throws COMException 0x80030002 when the named map does not exist.</summary>
		IMap BaseMap { get; }
	}

	internal sealed partial class Job
	{
		public IPolygon AOIExtent
		{
			get
			{
				Polygon aoi = Get("AOI") as Polygon;
				return aoi == null ? null : (IPolygon)aoi.Clone();
			}
			set { Set("AOI", value == null ? null : ((IClone)value).Clone()); }
		}
	}

	internal sealed partial class JobType : IJTXJobTypeShutdown
	{
		private IMap m_aoiBaseMap;

		public IMap AOIBaseMap
		{
			get
			{
				string name = m_row["AOI_MAP"] as string;
				if (string.IsNullOrEmpty(name))
					return null;
				return m_aoiBaseMap ?? (m_aoiBaseMap = SampleData.LoadMap(m_row.Table.DataSet, name));
			}
		}

		public void ShutdownAOIBaseMap()
		{
			m_aoiBaseMap = null;
		}
	}

	internal sealed partial class ConfigurationManager
	{
		public IMap BaseMap
		{
			get
			{
				string name;
				return m_database.Properties.TryGetValue("BASE_MAP", out name) ? SampleData.LoadMap(m_database.Data, name) : null;
			}
		}
	}

	internal static partial class SampleData
	{
		internal const int ERROR_FILE_NOT_FOUND = unchecked((int)0x80030002);

		/// <summary>
		/// Reads the map part: the AOI feature class's domain, the maps (MAPS/MAP/LAYER: polygons
		/// "x y, x y, ..." separated by ";"), each job type's AOI map (aoiMap) and each job's AOI (JOB/AOI).
		/// A job's AOI is kept in its AOI column; storing the column writes the job's AOI feature.
		/// </summary>
		private static void ReadMaps(JTXDatabase database, XmlElement root)
		{
			FeatureClass aoiClass = (FeatureClass)database.SystemWorkspace.FindDataset(Constants.FEATCLASS_AOI);
			XmlElement dataset = root.SelectSingleNode("SYSTEM_DATASETS/DATASET[@name='" + Constants.FEATCLASS_AOI + "']") as XmlElement;
			if (dataset != null && dataset.HasAttribute("domain"))
			{
				double[] d = dataset.GetAttribute("domain").Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
				aoiClass.SpatialReference = new SpatialReference(d[0], d[1], d[2], d[3]);
			}
			DataTable maps = database.Data.Tables.Add("JTX_MAPS");
			maps.Columns.Add("MAP");
			maps.Columns.Add("LAYER");
			maps.Columns.Add("SHAPES");
			foreach (XmlElement e in Elements(root, "MAPS/MAP/LAYER"))
				maps.Rows.Add(((XmlElement)e.ParentNode).GetAttribute("name"), e.GetAttribute("name"), e.InnerText);
			database.JobTypes.Columns.Add("AOI_MAP", typeof(string));
			foreach (XmlElement e in Elements(root, "JOB_TYPES/JOB_TYPE"))
				database.JobTypes.Rows.Find(Int(e, "id"))["AOI_MAP"] = e.GetAttribute("aoiMap");

			database.Jobs.Columns.Add("AOI", typeof(object));
			database.Jobs.ColumnChanged += delegate (object sender, DataColumnChangeEventArgs e)
			{
				if (e.Column.ColumnName != "AOI")
					return;
				foreach (DataRow row in aoiClass.Table.Select("JOB_ID = " + e.Row["JOB_ID"]))
					aoiClass.Table.Rows.Remove(row);
				Polygon aoi = e.Row["AOI"] as Polygon;
				if (aoi != null)
				{
					aoi = (Polygon)aoi.Clone();
					aoi.Project(aoiClass.SpatialReference);
					aoiClass.Table.Rows.Add(database.NewID(), e.Row["JOB_ID"], aoi);
				}
			};
			foreach (XmlElement e in Elements(root, "JOBS/JOB[AOI]"))
				database.FindJobRow(Int(e, "id"))["AOI"] = Polygon.Parse(e["AOI"].InnerText, aoiClass.SpatialReference);
		}

		/// <summary>A new map with the named map's layers, the first one on top.</summary>
		internal static MapClass LoadMap(DataSet data, string name)
		{
			DataRow[] layers = data.Tables["JTX_MAPS"].Select().Where(r => (string)r["MAP"] == name).ToArray();
			if (layers.Length == 0)
				throw new COMException("The map " + name + " was not found.", ERROR_FILE_NOT_FOUND);
			MapClass map = new MapClass();
			foreach (DataRow layer in layers)
			{
				DataTable table = new DataTable((string)layer["LAYER"]);
				table.Columns.Add("OBJECTID", typeof(int));
				table.Columns.Add("SHAPE", typeof(object));
				foreach (string ring in ((string)layer["SHAPES"]).Split(';'))
					table.Rows.Add(table.Rows.Count + 1, Polygon.Parse(ring, null));
				map.Layers.Add(new FeatureLayerClass { FeatureClass = new FeatureClass(table.TableName, table) });
			}
			return map;
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class Constants
	{
		public const string FIELD_JOBID = "JOB_ID";
		public const string PRIV_MANAGE_AOI = "MANAGE_AOI";
		public const string ACTTYPE_UPDATE_AOI = "UpdateAOI";
		public const string NOTIF_AOI_UPDATED = "AOI_UPDATED";
	}

	public static partial class ConfigurationCache
	{
		/// <summary>Configuration property AOI_OVERLAP ("NoOverlap" or "AllowOverlap", the default).</summary>
		public static aoiOverlapType AOIOverlapType
		{
			get
			{
				string value;
				return Current.Properties.TryGetValue("AOI_OVERLAP", out value) ? (aoiOverlapType)Enum.Parse(typeof(aoiOverlapType), "aoiOverlapType_" + value) : aoiOverlapType.aoiOverlapType_AllowOverlap;
			}
		}

		/// <summary>Configuration property ZOOM_TO_AOI.</summary>
		public static bool ZoomToAOI
		{
			get { return Current.GetBoolProperty("ZOOM_TO_AOI"); }
		}

		/// <summary>Configuration property AOI_FILL_COLOR (an RGB number; red when missing).</summary>
		public static int AOISelectedFillColor
		{
			get
			{
				string value;
				return Current.Properties.TryGetValue("AOI_FILL_COLOR", out value) ? int.Parse(value, CultureInfo.InvariantCulture) : 255;
			}
		}

		/// <summary>Whether the AOI panel shows an unsaved AOI (for AOI commands).</summary>
		public static bool ShowSelectedAOIButton { get; set; }
		/// <summary>Whether the AOI panel shows the job's stored AOI (for AOI commands).</summary>
		public static bool ShowCurrentAOIButton { get; set; }
	}

	public static partial class TextUtilities
	{
		/// <summary>"12,15"; "" for an empty list.</summary>
		public static string ConvertListToCommaDelimitedString<T>(IEnumerable<T> list)
		{
			return string.Join(",", list);
		}
	}

	public static partial class SystemUtilities
	{
		/// <summary>A new command of the class from the assembly file, or null when it cannot be made.</summary>
		public static ICommand GetDotNetToolbarItem(string assemblyPath, string className)
		{
			try
			{
				return ReflectionUtilities.LoadAssemblyFromFile(assemblyPath, className) as ICommand;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>A new built-in map command by ProgID, or null for an unknown one.</summary>
		public static ICommand GetCOMToolbarItem(string progID)
		{
			return Commands.Create(progID);
		}
	}

	/// <summary>Map helpers.</summary>
	public static class MapUtilities
	{
		/// <summary>Sets Selectable on every feature layer of the map.</summary>
		public static void SetMapLayersSelectability(IMap map, bool selectable)
		{
			for (int i = 0; i < map.LayerCount; i++)
				if (map.get_Layer(i) is IFeatureLayer)
					((IFeatureLayer)map.get_Layer(i)).Selectable = selectable;
		}

		/// <summary>The JOB_ID values of the selected features.</summary>
		public static List<int> QueryJobIDsFromSelection(ISelectionSet selection)
		{
			return ((SelectionSet)selection).Rows.Select(r => (int)r[Constants.FIELD_JOBID]).ToList();
		}

		/// <summary>The envelope's rectangle as a polygon.</summary>
		public static IPolygon CreatePolyFromEnv(IEnvelope envelope)
		{
			return new Polygon(new[] { (envelope.XMin, envelope.YMin), (envelope.XMin, envelope.YMax), (envelope.XMax, envelope.YMax), (envelope.XMax, envelope.YMin) }, envelope.SpatialReference);
		}

		/// <summary>Whether the AOI overlaps (bounding boxes compared) the AOI of another job than jobID,
		/// unless the rule allows overlaps. Under these two rules the job type does not matter.</summary>
		public static bool DoesAOIOverlap(IJTXDatabase database, int jobTypeID, int jobID, IFeatureClass aoiFeatureClass, IPolygon aoi, aoiOverlapType overlapType)
		{
			if (overlapType == aoiOverlapType.aoiOverlapType_AllowOverlap)
				return false;
			EnvelopeClass box = (EnvelopeClass)aoi.Envelope;
			return ((FeatureClass)aoiFeatureClass).Search(Constants.FIELD_JOBID + " <> " + jobID)
				.Any(r => r["SHAPE"] is Polygon && box.Overlaps(((Polygon)r["SHAPE"]).Envelope));
		}
	}
}
