// Stand-in for the host program's object model: the map and toolbar controls of namespace
// ESRI.ArcGIS.Controls (plain WinForms controls, no ActiveX) and the command contracts of ESRI.ArcGIS.SystemUI.
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.SystemUI
{
	public enum esriCommandStyles
	{
		esriCommandStyleIconOnly = 2
	}

	/// <summary>A toolbar command. OnCreate receives the toolbar; OnClick runs when its button is clicked.</summary>
	public interface ICommand
	{
		string Caption { get; }
		void OnCreate(object hook);
		void OnClick();
	}

	/// <summary>A command that, once chosen on the toolbar, receives the clicks on the toolbar's map.</summary>
	public interface ITool
	{
		/// <summary>button 1 is the left button; x and y are in pixels of the map control.</summary>
		void OnMouseDown(int button, int shift, int x, int y);
	}
}

namespace ESRI.ArcGIS.Controls
{
	public delegate void IMapControlEvents2_Ax_OnMapReplacedEventHandler(object sender, IMapControlEvents2_OnMapReplacedEvent e);
	public delegate void IMapControlEvents2_Ax_OnAfterDrawEventHandler(object sender, IMapControlEvents2_OnAfterDrawEvent e);

	public class IMapControlEvents2_OnMapReplacedEvent
	{
		public object newMap;

		public IMapControlEvents2_OnMapReplacedEvent(object newMap)
		{
			this.newMap = newMap;
		}
	}

	public class IMapControlEvents2_OnAfterDrawEvent
	{
		public int viewDrawPhase;

		public IMapControlEvents2_OnAfterDrawEvent(int viewDrawPhase)
		{
			this.viewDrawPhase = viewDrawPhase;
		}
	}

	/// <summary>
	/// Shows a map: each visible feature layer's features as outlines (bottom layer first, selected
	/// features thicker, labels when on), then raises OnAfterDraw in the foreground phase, during which
	/// DrawShape draws too. The shown extent is the map's, else FullExtent, else the layers' bounds.
	/// Clicks go to the tool chosen on the buddy toolbar.
	/// </summary>
	public class AxMapControl : Control, ISupportInitialize
	{
		private IMap m_map;
		private Graphics m_graphics;
		private double m_centerX, m_centerY, m_scale = 1;

		public AxMapControl()
		{
			DoubleBuffered = true;
			BackColor = Color.White;
			Map = new MapClass();
		}

		public event IMapControlEvents2_Ax_OnMapReplacedEventHandler OnMapReplaced;
		public event IMapControlEvents2_Ax_OnAfterDrawEventHandler OnAfterDraw;
		/// <summary>Raised when the select tool changes the selection (not when code selects).</summary>
		public event EventHandler OnSelectionChanged;

		public AxHost.State OcxState { get; set; }
		public ISpatialReference SpatialReference { get; set; }
		public IEnvelope FullExtent { get; set; }
		/// <summary>The tool that receives clicks (set by the toolbar).</summary>
		internal ITool CurrentTool { get; set; }

		/// <summary>Never null; setting it raises OnMapReplaced.</summary>
		public IMap Map
		{
			get { return m_map; }
			set
			{
				if (m_map is MapClass && ((MapClass)m_map).Display == this)
					((MapClass)m_map).Display = null;
				m_map = value ?? new MapClass();
				((MapClass)m_map).Display = this;
				Invalidate();
				if (OnMapReplaced != null)
					OnMapReplaced(this, new IMapControlEvents2_OnMapReplacedEvent(m_map));
			}
		}

		public IActiveView ActiveView
		{
			get { return (IActiveView)m_map; }
		}

		public IEnvelope Extent
		{
			get { return ActiveView.Extent; }
			set { ActiveView.Extent = value; Invalidate(); }
		}

		public int LayerCount
		{
			get { return m_map.LayerCount; }
		}

		public ILayer get_Layer(int index)
		{
			return m_map.get_Layer(index);
		}

		public void AddLayer(ILayer layer, int toIndex = 0)
		{
			((MapClass)m_map).Layers.Insert(Math.Min(Math.Max(toIndex, 0), LayerCount), layer);
			Invalidate();
		}

		public void DeleteLayer(int index)
		{
			((MapClass)m_map).Layers.RemoveAt(index);
			Invalidate();
		}

		public void ClearLayers()
		{
			((MapClass)m_map).Layers.Clear();
			Invalidate();
		}

		public void Refresh(esriViewDrawPhase phase, object layerOrElement, object envelope)
		{
			Invalidate();
		}

		/// <summary>Draws the outline of a polygon or envelope with the fill symbol's outline.</summary>
		public void DrawShape(IGeometry shape, ref object symbol)
		{
			ILineSymbol line = symbol is ISimpleFillSymbol ? ((ISimpleFillSymbol)symbol).Outline : null;
			Graphics graphics = m_graphics ?? CreateGraphics();
			using (Pen pen = new Pen(RgbColorClass.ToColor(line == null ? null : line.Color, Color.Black), line == null ? 1 : (float)line.Width))
			{
				if (line is ISimpleLineSymbol && ((ISimpleLineSymbol)line).Style == esriSimpleLineStyle.esriSLSDot)
					pen.DashStyle = DashStyle.Dot;
				Polygon polygon = shape as Polygon ?? JTX.Utilities.MapUtilities.CreatePolyFromEnv(shape.Envelope) as Polygon;
				DrawPolygon(graphics, pen, polygon);
			}
			if (m_graphics == null)
				graphics.Dispose();
		}

		/// <summary>The map point under a pixel.</summary>
		internal void ToMap(int x, int y, out double mapX, out double mapY)
		{
			Fit();
			mapX = m_centerX + (x - ClientSize.Width / 2.0) / m_scale;
			mapY = m_centerY - (y - ClientSize.Height / 2.0) / m_scale;
		}

		/// <summary>Shows the map around the pixel, zoomed by the factor (1 pans).</summary>
		internal void ZoomAt(int x, int y, double factor)
		{
			double mapX, mapY;
			ToMap(x, y, out mapX, out mapY);
			double halfWidth = ClientSize.Width / m_scale / factor / 2, halfHeight = ClientSize.Height / m_scale / factor / 2;
			Extent = new EnvelopeClass { XMin = mapX - halfWidth, XMax = mapX + halfWidth, YMin = mapY - halfHeight, YMax = mapY + halfHeight };
		}

		/// <summary>Selects the features under the pixel in the visible, selectable layers and raises OnSelectionChanged.</summary>
		internal void SelectAt(int x, int y)
		{
			double mapX, mapY;
			ToMap(x, y, out mapX, out mapY);
			foreach (FeatureLayerClass layer in ((MapClass)m_map).Layers.OfType<FeatureLayerClass>().Where(l => l.Visible && l.Selectable))
				layer.SelectAt(mapX, mapY);
			Invalidate();
			if (OnSelectionChanged != null)
				OnSelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>Centres the shown extent in the control, a little inside its edges.</summary>
		private void Fit()
		{
			IEnvelope extent = ShownExtent();
			if (!extent.IsEmpty)
			{
				m_centerX = (extent.XMin + extent.XMax) / 2;
				m_centerY = (extent.YMin + extent.YMax) / 2;
				m_scale = 0.95 * Math.Min(ClientSize.Width / Math.Max(extent.XMax - extent.XMin, 1e-9), ClientSize.Height / Math.Max(extent.YMax - extent.YMin, 1e-9));
			}
		}

		/// <summary>The extent to show: the map's, the full extent, or the bounds of the layers' features.</summary>
		private IEnvelope ShownExtent()
		{
			IEnvelope extent = Extent != null && !Extent.IsEmpty ? Extent : FullExtent;
			if (extent != null && !extent.IsEmpty)
				return extent;
			Polygon[] shapes = ((MapClass)m_map).Layers.OfType<FeatureLayerClass>().SelectMany(l => l.Features).Select(r => r["SHAPE"]).OfType<Polygon>().ToArray();
			return new Polygon(shapes.SelectMany(s => s.Points), null).Envelope;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Fit();
			m_graphics = e.Graphics;
			try
			{
				MapClass map = (MapClass)m_map;
				for (int i = map.Layers.Count - 1; i >= 0; i--)
				{
					FeatureLayerClass layer = map.Layers[i] as FeatureLayerClass;
					if (layer == null || !layer.Visible)
						continue;
					using (Pen pen = new Pen(Color.FromArgb(255 * (100 - layer.Transparency) / 100, Color.DimGray)))
					using (Pen selected = new Pen(Color.DarkCyan, 3))
					{
						foreach (DataRow row in layer.Features)
						{
							Polygon polygon = row["SHAPE"] as Polygon;
							if (polygon == null)
								continue;
							DrawPolygon(e.Graphics, layer.IsSelected(row) ? selected : pen, polygon);
							string label = layer.Label(row);
							if (label != null)
							{
								IEnvelope box = polygon.Envelope;
								e.Graphics.DrawString(label, Font, Brushes.Black, ToScreen(box.XMin, box.YMax));
							}
						}
					}
				}
				if (OnAfterDraw != null)
					OnAfterDraw(this, new IMapControlEvents2_OnAfterDrawEvent((int)esriViewDrawPhase.esriViewForeground));
			}
			finally
			{
				m_graphics = null;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (CurrentTool != null)
				CurrentTool.OnMouseDown(e.Button == MouseButtons.Left ? 1 : 2, (int)ModifierKeys >> 16, e.X, e.Y);
		}

		private PointF ToScreen(double x, double y)
		{
			return new PointF((float)(ClientSize.Width / 2.0 + (x - m_centerX) * m_scale), (float)(ClientSize.Height / 2.0 - (y - m_centerY) * m_scale));
		}

		private void DrawPolygon(Graphics graphics, Pen pen, Polygon polygon)
		{
			if (polygon != null && polygon.Points.Count > 1)
				graphics.DrawPolygon(pen, polygon.Points.Select(p => ToScreen(p.X, p.Y)).ToArray());
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// A strip of command buttons. A command's button runs OnClick; a tool's button makes it the tool
	/// that receives the buddy map's clicks. Built-in commands are named by ProgID (see Commands).
	/// </summary>
	public class AxToolbarControl : ToolStrip, ISupportInitialize
	{
		public AxHost.State OcxState { get; set; }
		internal AxMapControl Buddy { get; private set; }

		/// <summary>The number of commands.</summary>
		public int Count
		{
			get { return Items.OfType<ToolStripButton>().Count(); }
		}

		public void SetBuddyControl(object buddy)
		{
			Buddy = buddy as AxMapControl;
		}

		/// <summary>Adds a command given as object or ProgID; returns its index.</summary>
		public int AddItem(object item, object subType, object index, bool beginGroup, int groupingSpacing, esriCommandStyles style)
		{
			ICommand command = item as ICommand ?? Commands.Create(item as string);
			if (command == null)
				throw new ArgumentException("Unknown command: " + item);
			command.OnCreate(this);
			if (beginGroup && Items.Count > 0)
				Items.Add(new ToolStripSeparator());
			ToolStripButton button = new ToolStripButton(command.Caption) { Tag = command };
			button.Click += delegate
			{
				ITool tool = command as ITool;
				if (tool == null)
				{
					command.OnClick();
					return;
				}
				foreach (ToolStripButton other in Items.OfType<ToolStripButton>())
					other.Checked = other == button;
				if (Buddy != null)
					Buddy.CurrentTool = tool;
			};
			Items.Add(button);
			return Count - 1;
		}

		/// <summary>Adds the commands of a built-in toolbar; returns the number added.</summary>
		public int AddToolbarDef(object toolbarDef, object index, bool beginGroup, int groupingSpacing, esriCommandStyles style)
		{
			string[] ids = Commands.Toolbar(toolbarDef as string);
			for (int i = 0; i < ids.Length; i++)
				AddItem(ids[i], -1, -1, beginGroup && i == 0, groupingSpacing, style);
			return ids.Length;
		}

		public void RemoveAll()
		{
			Items.Clear();
			if (Buddy != null)
				Buddy.CurrentTool = null;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>The built-in map commands, by ProgID.</summary>
	internal static class Commands
	{
		/// <summary>A new built-in command, or null for an unknown ProgID.</summary>
		internal static ICommand Create(string progID)
		{
			switch (progID)
			{
				case "esriControls.ControlsMapZoomInTool": return new MapTool("Zoom In", (map, x, y) => map.ZoomAt(x, y, 2));
				case "esriControls.ControlsMapZoomOutTool": return new MapTool("Zoom Out", (map, x, y) => map.ZoomAt(x, y, 0.5));
				case "esriControls.ControlsMapPanTool": return new MapTool("Pan", (map, x, y) => map.ZoomAt(x, y, 1));
				case "esriControls.ControlsSelectFeaturesTool": return new MapTool("Select Features", (map, x, y) => map.SelectAt(x, y));
				case "esriControls.ControlsMapFullExtentCommand": return new MapCommand("Full Extent", map => map.Extent = null);
				case "esriControls.ControlsMapRefreshViewCommand": return new MapCommand("Refresh", map => map.Invalidate());
				default: return null;
			}
		}

		/// <summary>The ProgIDs of a built-in toolbar (none for an unknown one).</summary>
		internal static string[] Toolbar(string progID)
		{
			return progID == "esriControls.ControlsMapNavigationToolbar"
				? new[] { "esriControls.ControlsMapZoomInTool", "esriControls.ControlsMapZoomOutTool", "esriControls.ControlsMapPanTool", "esriControls.ControlsMapFullExtentCommand" }
				: new string[0];
		}

		/// <summary>A command: its click acts on the toolbar's buddy map.</summary>
		private class MapCommand : ICommand
		{
			private readonly Action<AxMapControl> m_click;

			internal MapCommand(string caption, Action<AxMapControl> click)
			{
				Caption = caption;
				m_click = click;
			}

			public string Caption { get; }
			protected AxToolbarControl Toolbar { get; private set; }

			public void OnCreate(object hook)
			{
				Toolbar = hook as AxToolbarControl;
			}

			public void OnClick()
			{
				if (m_click != null && Toolbar != null && Toolbar.Buddy != null)
					m_click(Toolbar.Buddy);
			}
		}

		/// <summary>A tool: a left click on the buddy map acts at the clicked pixel.</summary>
		private sealed class MapTool : MapCommand, ITool
		{
			private readonly Action<AxMapControl, int, int> m_mapClick;

			internal MapTool(string caption, Action<AxMapControl, int, int> mapClick) : base(caption, null)
			{
				m_mapClick = mapClick;
			}

			public void OnMouseDown(int button, int shift, int x, int y)
			{
				if (button == 1 && Toolbar != null && Toolbar.Buddy != null)
					m_mapClick(Toolbar.Buddy, x, y);
			}
		}
	}
}
