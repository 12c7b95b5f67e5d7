// Stand-in for the host program's object model: colours and symbols of namespace ESRI.ArcGIS.Display.
// The map control draws with them (outlines only).
using System.Drawing;

namespace ESRI.ArcGIS.Display
{
	public partial interface IColor
	{
		/// <summary>0 is fully transparent, 255 opaque.</summary>
		byte Transparency { get; set; }
		/// <summary>Red + green * 256 + blue * 65536.</summary>
		int RGB { get; set; }
	}

	/// <summary>An RGB colour; opaque black at first.</summary>
	public class RgbColorClass : IColor
	{
		public byte Transparency { get; set; } = 255;
		public int RGB { get; set; }

		/// <summary>The colour as drawn.</summary>
		internal static Color ToColor(IColor color, Color fallback)
		{
			return color == null ? fallback : Color.FromArgb(color.Transparency, color.RGB & 0xFF, (color.RGB >> 8) & 0xFF, (color.RGB >> 16) & 0xFF);
		}
	}

	public enum esriSimpleFillStyle
	{
		esriSFSSolid = 0,
		esriSFSNull = 1,
		esriSFSBackwardDiagonal = 5
	}

	public enum esriSimpleLineStyle
	{
		esriSLSSolid = 0,
		esriSLSDot = 2
	}

	/// <summary>A line symbol.</summary>
	public interface ILineSymbol
	{
		IColor Color { get; set; }
		double Width { get; set; }
	}

	/// <summary>A line symbol with a dash style.</summary>
	public interface ISimpleLineSymbol : ILineSymbol
	{
		esriSimpleLineStyle Style { get; set; }
	}

	/// <summary>A fill symbol with an outline.</summary>
	public interface ISimpleFillSymbol
	{
		IColor Color { get; set; }
		ILineSymbol Outline { get; set; }
		esriSimpleFillStyle Style { get; set; }
	}

	/// <summary>A solid black line, 1 wide.</summary>
	public class SimpleLineSymbolClass : ISimpleLineSymbol
	{
		public IColor Color { get; set; } = new RgbColorClass();
		public double Width { get; set; } = 1;
		public esriSimpleLineStyle Style { get; set; }
	}

	/// <summary>A solid fill with a black outline.</summary>
	public class SimpleFillSymbolClass : ISimpleFillSymbol
	{
		public IColor Color { get; set; } = new RgbColorClass();
		public ILineSymbol Outline { get; set; } = new SimpleLineSymbolClass();
		public esriSimpleFillStyle Style { get; set; }
	}
}
