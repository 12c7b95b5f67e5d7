// Stand-in for the host program's object model: shapes of namespace ESRI.ArcGIS.Geometry (polygons as point
// rings, envelopes, bounding-box tests) and IClone of ESRI.ArcGIS.esriSystem.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>Copies an object.</summary>
	public interface IClone
	{
		/// <summary>A deep copy (own vertices, same spatial reference).</summary>
		IClone Clone();
	}
}

namespace ESRI.ArcGIS.Geometry
{
	public partial interface IGeometry
	{
		ISpatialReference SpatialReference { get; set; }
		/// <summary>Moves the shape into the spatial reference. Every spatial reference of the sample data
		/// shares one planar coordinate system (they differ in their domain only), so the coordinates stay.</summary>
		void Project(ISpatialReference spatialReference);
		/// <summary>The bounding box.</summary>
		IEnvelope Envelope { get; }
		bool IsEmpty { get; }
	}

	/// <summary>A polygon: one closed ring of points.</summary>
	public interface IPolygon : IGeometry
	{
	}

	/// <summary>An axis-aligned rectangle.</summary>
	public interface IEnvelope : IGeometry
	{
		double XMin { get; set; }
		double XMax { get; set; }
		double YMin { get; set; }
		double YMax { get; set; }
	}

	/// <summary>A spatial reference with its XY domain.</summary>
	public interface ISpatialReference
	{
		void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
	}

	/// <summary>Spatial relations between shapes.</summary>
	public interface IRelationalOperator
	{
		/// <summary>True when this shape lies inside the other one (bounding boxes compared).</summary>
		bool Within(IGeometry other);
	}

	/// <summary>A spatial reference with a fixed XY domain.</summary>
	internal sealed class SpatialReference : ISpatialReference
	{
		private readonly double[] m_domain;

		internal SpatialReference(double xMin, double yMin, double xMax, double yMax)
		{
			m_domain = new[] { xMin, yMin, xMax, yMax };
		}

		public void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
		{
			xMin = m_domain[0];
			yMin = m_domain[1];
			xMax = m_domain[2];
			yMax = m_domain[3];
		}
	}

	/// <summary>An envelope; empty until its bounds are set.</summary>
	public class EnvelopeClass : IEnvelope
	{
		public double XMin { get; set; } = double.NaN;
		public double XMax { get; set; } = double.NaN;
		public double YMin { get; set; } = double.NaN;
		public double YMax { get; set; } = double.NaN;
		public ISpatialReference SpatialReference { get; set; }

		public void Project(ISpatialReference spatialReference)
		{
			SpatialReference = spatialReference;
		}

		public IEnvelope Envelope
		{
			get { return new EnvelopeClass { XMin = XMin, YMin = YMin, XMax = XMax, YMax = YMax, SpatialReference = SpatialReference }; }
		}

		public bool IsEmpty
		{
			get { return double.IsNaN(XMin + XMax + YMin + YMax) || XMin > XMax || YMin > YMax; }
		}

		/// <summary>Whether the other envelope lies inside this one.</summary>
		internal bool Contains(IEnvelope other)
		{
			return !IsEmpty && !other.IsEmpty && other.XMin >= XMin && other.XMax <= XMax && other.YMin >= YMin && other.YMax <= YMax;
		}

		/// <summary>Whether the two envelopes share an area (touching edges do not count).</summary>
		internal bool Overlaps(IEnvelope other)
		{
			return !IsEmpty && !other.IsEmpty && other.XMin < XMax && other.XMax > XMin && other.YMin < YMax && other.YMax > YMin;
		}
	}

	/// <summary>A polygon of one ring of points (the closing point is implied).</summary>
	internal sealed class Polygon : IPolygon, IClone, IRelationalOperator
	{
		internal Polygon(IEnumerable<(double X, double Y)> points, ISpatialReference spatialReference)
		{
			Points = points.ToList();
			SpatialReference = spatialReference;
		}

		internal List<(double X, double Y)> Points { get; }
		public ISpatialReference SpatialReference { get; set; }

		/// <summary>Reads "x y, x y, ..." (invariant numbers).</summary>
		internal static Polygon Parse(string ring, ISpatialReference spatialReference)
		{
			return new Polygon(ring.Split(',').Select(p => p.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				.Select(p => (double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture))), spatialReference);
		}

		public void Project(ISpatialReference spatialReference)
		{
			SpatialReference = spatialReference;
		}

		public IEnvelope Envelope
		{
			get
			{
				EnvelopeClass envelope = new EnvelopeClass { SpatialReference = SpatialReference };
				if (Points.Count > 0)
				{
					envelope.XMin = Points.Min(p => p.X);
					envelope.XMax = Points.Max(p => p.X);
					envelope.YMin = Points.Min(p => p.Y);
					envelope.YMax = Points.Max(p => p.Y);
				}
				return envelope;
			}
		}

		public bool IsEmpty
		{
			get { return Points.Count < 3; }
		}

		public IClone Clone()
		{
			return new Polygon(Points, SpatialReference);
		}

		public bool Within(IGeometry other)
		{
			return ((EnvelopeClass)other.Envelope).Contains(Envelope);
		}

		/// <summary>Whether the point lies inside the ring (even-odd rule).</summary>
		internal bool Contains(double x, double y)
		{
			bool inside = false;
			for (int i = 0, j = Points.Count - 1; i < Points.Count; j = i++)
			{
				if ((Points[i].Y > y) != (Points[j].Y > y)
					&& x < (Points[j].X - Points[i].X) * (y - Points[i].Y) / (Points[j].Y - Points[i].Y) + Points[i].X)
					inside = !inside;
			}
			return inside;
		}
	}
}
