// Stand-in for the host program's object model: namespace ESRI.ArcGIS.Carto.
namespace ESRI.ArcGIS.Carto
{
	/// <summary>A map (ordered layers). Its members are added when a caller needs them.</summary>
	public partial interface IMap
	{
	}
}
