namespace ESRI.ArcGIS.JTXUI
{
    static class Globals
    {
        /// <summary>
        /// The outlook-bar style is written as "sliding". Any unlisted style falls back to
        /// "horizontal", so that text cannot be told apart from a real horizontal style.
        /// </summary>
        public static string ConvertChildPaneStyle(IJTXSubViewManagerGroupPaneStyle childPaneStyle)
        {
            switch (childPaneStyle)
            {
                case IJTXSubViewManagerGroupPaneStyle.jxsvmgpHorizontal:
                    return "horizontal";
                case IJTXSubViewManagerGroupPaneStyle.jxsvmgpOutlookBar:
                    return "sliding";
                case IJTXSubViewManagerGroupPaneStyle.jxsvmgpTab:
                    return "tab";
                case IJTXSubViewManagerGroupPaneStyle.jxsvmgpVertical:
                    return "vertical";
                default:
                    return "horizontal";
            }
        }

        /// <summary>
        /// An unlisted dock location falls back to "bottom", the same text as an actual bottom
        /// dock.
        /// </summary>
        public static string ConvertDockLocationToString(IJTXSubViewManagerDockLocation eDockLocation)
        {
            switch (eDockLocation)
            {
                case IJTXSubViewManagerDockLocation.jxsvmdlDockTop:
                    return "top";
                case IJTXSubViewManagerDockLocation.jxsvmdlDockBottom:
                    return "bottom";
                case IJTXSubViewManagerDockLocation.jxsvmdlDockLeft:
                    return "left";
                case IJTXSubViewManagerDockLocation.jxsvmdlDockRight:
                    return "right";
                case IJTXSubViewManagerDockLocation.jxsvmdlFloat:
                    return "floating";
                default:
                    return "bottom";
            }
        }
    }
}
