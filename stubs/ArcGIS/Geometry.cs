// Stand-in for the host program's object model: namespace ESRI.ArcGIS.Geometry.
namespace ESRI.ArcGIS.Geometry
{
	/// <summary>Base of every shape. Its members are added when a caller needs them.</summary>
	public partial interface IGeometry
	{
	}
}
