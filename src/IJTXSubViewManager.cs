using System;
using System.Drawing;
using System.Windows.Forms;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Where a dock area sits in the view.
    /// </summary>
    public enum IJTXSubViewManagerDockLocation
    {
        jtxMvDockLocationLeft,
        jtxMvDockLocationRight,
        jtxMvDockLocationTop,
        jtxMvDockLocationBottom,
        jtxMvDockLocationFloat
    }

    /// <summary>
    /// How an area or group lays out its panes.
    /// </summary>
    public enum IJTXSubViewManagerGroupPaneStyle
    {
        jtxMvGroupStyleHorizontal,
        jtxMvGroupStyleVertical,
        jtxMvGroupStyleTabbed,
        jtxMvGroupStyleSliding
    }

    /// <summary>
    /// Docks panels into areas of its owner control.
    /// </summary>
    public interface IJTXSubViewManager
    {
        IJTXSubViewArea[] Areas { get; }
        Control ActiveControl { get; }
        string ActivePaneCaption { set; }
        IJTXSubViewArea AddArea(IJTXSubViewManagerDockLocation dockLocation);
        IJTXSubViewControlPane DockControl(Control ctrl, string strTitle, string strCaption, IJTXSubViewManagerDockLocation dockLocation, int nDockLevel, Image icon, int nWidth, int nHeight, string strConfigXML);
        void RefreshPaneCaptions();
        void RotateTabLeft();
        void RotateTabRight();
    }

    /// <summary>
    /// A pane: a docked panel or a group of panes.
    /// </summary>
    public interface IJTXSubViewPane
    {
        Size Size { get; set; }
    }

    /// <summary>
    /// Something that holds panes.
    /// </summary>
    public interface IJTXSubViewPaneContainer
    {
        IJTXSubViewPane[] Panes { get; }
        IJTXSubViewGroup AddContainer();
        IJTXSubViewControlPane AddControlPane(Control ctrl, string strTitle, string strCaption);
    }

    /// <summary>
    /// A dock area of the view.
    /// </summary>
    public interface IJTXSubViewArea : IJTXSubViewPaneContainer
    {
        Size Size { get; set; }
        Point Location { get; set; }
        IJTXSubViewManagerDockLocation DockLocation { get; }
        IJTXSubViewManagerGroupPaneStyle PaneStyle { get; set; }
    }

    /// <summary>
    /// A group of panes inside an area or another group.
    /// </summary>
    public interface IJTXSubViewGroup : IJTXSubViewPane, IJTXSubViewPaneContainer
    {
        IJTXSubViewManagerGroupPaneStyle PaneStyle { get; set; }
    }

    /// <summary>
    /// A pane that holds one panel and the configuration element it was built from.
    /// </summary>
    public interface IJTXSubViewControlPane : IJTXSubViewPane
    {
        string ConfigXML { get; set; }
        bool Pinned { get; set; }
        bool Visible { get; set; }
    }

    /// <summary>
    /// A control pane that can be filled later, once its panel is no longer locked.
    /// </summary>
    public interface IJTXSubViewControlPane2 : IJTXSubViewControlPane
    {
        string ClassName { get; }
        bool Initialized { get; }
        Control Panel { set; }
        bool Locked { set; }
        void ReloadTextAndIcon();
    }
}
