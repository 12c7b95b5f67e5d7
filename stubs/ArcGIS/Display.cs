// Stand-in for the host program's object model: namespace ESRI.ArcGIS.Display.
namespace ESRI.ArcGIS.Display
{
	/// <summary>A colour value. Its members are added when a caller needs them.</summary>
	public partial interface IColor
	{
	}
}
