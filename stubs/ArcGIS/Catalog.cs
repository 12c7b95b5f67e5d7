// Stand-in for the host program's object model: namespace ESRI.ArcGIS.Catalog.
namespace ESRI.ArcGIS.Catalog
{
	/// <summary>An item of the catalog tree. Nothing in the project calls it; it keeps the namespace in existence.</summary>
	public interface IGxObject
	{
	}
}
