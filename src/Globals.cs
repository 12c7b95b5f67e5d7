/*
 * Turns sub-view manager enum values into the lowercase strings used for pane style and dock
 * location. Each switch has a default case, so a value outside the listed ones still yields a
 * string: horizontal for pane styles and bottom for dock locations.
 */
namespace ESRI.ArcGIS.JTXUI
{
    static class Globals
    {
        public static string ConvertChildPaneStyle(IJTXSubViewManagerGroupPaneStyle childPaneStyle)
        {
            switch (childPaneStyle)
            {
                case IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleHorizontal:
                    return "horizontal";
                case IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleSliding:
                    return "sliding";
                case IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleTabbed:
                    // The tabbed style maps to the short form tab, not tabbed.
                    return "tab";
                case IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleVertical:
                    return "vertical";
                default:
                    return "horizontal";
            }
        }

        public static string ConvertDockLocationToString(IJTXSubViewManagerDockLocation eDockLocation)
        {
            switch (eDockLocation)
            {
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationTop:
                    return "top";
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationBottom:
                    return "bottom";
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationLeft:
                    return "left";
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationRight:
                    return "right";
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationFloat:
                    // Float maps to floating rather than float.
                    return "floating";
                default:
                    return "bottom";
            }
        }
    }
}
