// Stand-in for the host program's object model: namespace ESRI.ArcGIS.CatalogUI.
namespace ESRI.ArcGIS.CatalogUI
{
	/// <summary>A catalog browse dialog. Nothing in the project calls it; it keeps the namespace in existence.</summary>
	public interface IGxDialog
	{
	}
}
