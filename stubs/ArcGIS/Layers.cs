// Stand-in for the host program's object model: maps, feature layers and feature selection (namespaces
// ESRI.ArcGIS.Carto and ESRI.ArcGIS.Geodatabase), kept in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	public partial interface IDataset
	{
		string Name { get; }
		string BrowseName { get; }
	}

	internal partial class Dataset
	{
		string IDataset.Name
		{
			get { return Name; }
		}

		string IDataset.BrowseName
		{
			get { return Name; }
		}
	}

	/// <summary>A dataset with a spatial reference.</summary>
	public interface IGeoDataset
	{
		ISpatialReference SpatialReference { get; }
	}

	/// <summary>Features: rows with a SHAPE (a polygon) and their fields.</summary>
	internal sealed partial class FeatureClass : IGeoDataset
	{
		public ISpatialReference SpatialReference { get; internal set; }

		/// <summary>The rows the where clause selects; field names may carry the class's name ("NAME.FIELD").</summary>
		internal IEnumerable<DataRow> Search(string where)
		{
			return Table.Select(Regex.Replace(where ?? "", Regex.Escape(Name) + @"\.", "", RegexOptions.IgnoreCase));
		}
	}

	/// <summary>A where clause over a table's fields.</summary>
	public interface IQueryFilter
	{
		string WhereClause { get; set; }
	}

	/// <summary>A filter that selects every row.</summary>
	public class QueryFilterClass : IQueryFilter
	{
		public string WhereClause { get; set; } = "";
	}

	/// <summary>The selected rows of a feature class.</summary>
	public interface ISelectionSet
	{
		int Count { get; }
	}

	/// <summary>A snapshot of selected rows.</summary>
	internal sealed class SelectionSet : ISelectionSet
	{
		internal SelectionSet(IEnumerable<DataRow> rows)
		{
			Rows = rows.ToList();
		}

		internal List<DataRow> Rows { get; }

		public int Count
		{
			get { return Rows.Count; }
		}
	}
}

namespace ESRI.ArcGIS.Carto
{
	public partial interface IMap
	{
		int LayerCount { get; }
		/// <summary>The layer at the index; 0 is the top layer.</summary>
		ILayer get_Layer(int index);
		ISpatialReference SpatialReference { get; set; }
	}

	/// <summary>The shown part of a map.</summary>
	public interface IActiveView
	{
		/// <summary>The shown extent; null shows the full extent.</summary>
		IEnvelope Extent { get; set; }
		/// <summary>Redraws the control that shows the map.</summary>
		void Refresh();
	}

	public enum esriViewDrawPhase
	{
		esriViewForeground = 32
	}

	public enum esriSelectionResultEnum
	{
		esriSelectionResultNew = 0
	}

	/// <summary>An empty map.</summary>
	public class MapClass : IMap, IActiveView
	{
		internal List<ILayer> Layers { get; } = new List<ILayer>();
		/// <summary>The control that shows the map, if any.</summary>
		internal Control Display { get; set; }

		public int LayerCount
		{
			get { return Layers.Count; }
		}

		public ILayer get_Layer(int index)
		{
			return Layers[index];
		}

		public ISpatialReference SpatialReference { get; set; }
		public IEnvelope Extent { get; set; }

		public void Refresh()
		{
			if (Display != null)
				Display.Invalidate();
		}
	}

	/// <summary>A layer of a map.</summary>
	public interface ILayer
	{
		string Name { get; }
		bool Visible { get; }
	}

	/// <summary>A layer that draws a feature class.</summary>
	public interface IFeatureLayer : ILayer
	{
		IFeatureClass FeatureClass { get; set; }
		/// <summary>Whether the select tool picks its features.</summary>
		bool Selectable { get; set; }
	}

	/// <summary>A layer of layers.</summary>
	public interface IGroupLayer : ILayer
	{
	}

	/// <summary>A layer made of child layers.</summary>
	public interface ICompositeLayer
	{
		int Count { get; }
		ILayer get_Layer(int index);
	}

	/// <summary>Labelling of a feature layer.</summary>
	public interface IGeoFeatureLayer
	{
		IAnnotateLayerPropertiesCollection AnnotationProperties { get; }
		bool DisplayAnnotation { get; set; }
	}

	/// <summary>The label classes of a layer.</summary>
	public interface IAnnotateLayerPropertiesCollection
	{
		void QueryItem(int index, out IAnnotateLayerProperties properties, out IElementCollection placedElements, out IElementCollection unplacedElements);
	}

	/// <summary>A label class.</summary>
	public interface IAnnotateLayerProperties
	{
	}

	/// <summary>Placed labels (none are kept).</summary>
	public interface IElementCollection
	{
	}

	/// <summary>The text of a label class: quoted texts and [FIELD] values joined with +.</summary>
	public interface ILabelEngineLayerProperties
	{
		string Expression { get; set; }
	}

	public interface ILayerEffects
	{
		/// <summary>0 (opaque) to 100 (invisible).</summary>
		short Transparency { get; set; }
	}

	public interface IFeatureLayerDefinition
	{
		/// <summary>Where clause that limits the features the layer draws and selects.</summary>
		string DefinitionExpression { get; set; }
	}

	public interface IFeatureSelection
	{
		void Clear();
		void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne);
		ISelectionSet SelectionSet { get; }
	}

	/// <summary>A label class.</summary>
	internal sealed class LabelClass : IAnnotateLayerProperties, ILabelEngineLayerProperties
	{
		public string Expression { get; set; } = "[OBJECTID]";
	}

	/// <summary>A visible, selectable feature layer with one label class; its name is its feature class's.</summary>
	public class FeatureLayerClass : IFeatureLayer, IGeoFeatureLayer, IAnnotateLayerPropertiesCollection, ILayerEffects, IFeatureLayerDefinition, IFeatureSelection, IDataset
	{
		private readonly LabelClass m_label = new LabelClass();
		private string m_name;
		private List<DataRow> m_selection = new List<DataRow>();

		public string Name
		{
			get { return m_name ?? (Class == null ? "" : Class.Name); }
			set { m_name = value; }
		}

		public bool Visible { get; set; } = true;
		public bool Selectable { get; set; } = true;
		public IFeatureClass FeatureClass { get; set; }
		public bool DisplayAnnotation { get; set; }
		public short Transparency { get; set; }
		public string DefinitionExpression { get; set; } = "";

		private FeatureClass Class
		{
			get { return FeatureClass as FeatureClass; }
		}

		public IAnnotateLayerPropertiesCollection AnnotationProperties
		{
			get { return this; }
		}

		public void QueryItem(int index, out IAnnotateLayerProperties properties, out IElementCollection placedElements, out IElementCollection unplacedElements)
		{
			if (index != 0)
				throw new ArgumentOutOfRangeException(nameof(index));
			properties = m_label;
			placedElements = unplacedElements = null;
		}

		/// <summary>The features the layer draws (those of its definition expression).</summary>
		internal IEnumerable<DataRow> Features
		{
			get { return Class == null ? Enumerable.Empty<DataRow>() : Class.Search(DefinitionExpression); }
		}

		internal bool IsSelected(DataRow row)
		{
			return m_selection.Contains(row);
		}

		/// <summary>The label of a feature, or null when labels are off.</summary>
		internal string Label(DataRow row)
		{
			if (!DisplayAnnotation)
				return null;
			return string.Concat(m_label.Expression.Split('+').Select(p => p.Trim()).Select(p =>
				p.StartsWith("\"") ? p.Trim('"') : Convert.ToString(row[p.Trim('[', ']')])));
		}

		public void Clear()
		{
			m_selection.Clear();
		}

		public void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne)
		{
			string where = filter == null ? "" : filter.WhereClause;
			if (!string.IsNullOrEmpty(DefinitionExpression))
				where = string.IsNullOrEmpty(where) ? DefinitionExpression : "(" + DefinitionExpression + ") AND (" + where + ")";
			IEnumerable<DataRow> rows = Class == null ? Enumerable.Empty<DataRow>() : Class.Search(where);
			m_selection = (justOne ? rows.Take(1) : rows).ToList();
		}

		/// <summary>Selects the features whose shape holds the point (what the select tool does).</summary>
		internal void SelectAt(double x, double y)
		{
			m_selection = Features.Where(r => r["SHAPE"] is Polygon && ((Polygon)r["SHAPE"]).Contains(x, y)).ToList();
		}

		public ISelectionSet SelectionSet
		{
			get { return new SelectionSet(m_selection); }
		}

		public IName FullName
		{
			get { return Class == null ? null : Class.FullName; }
		}

		public string BrowseName
		{
			get { return Class == null ? "" : Class.Name; }
		}
	}
}
