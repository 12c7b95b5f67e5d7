using System;
using System.Drawing;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// A configured command shown as a menu item.
    /// </summary>
    public interface IJTXToolbarButton
    {
        string Caption { get; }
        Image Icon { get; }
        string ToolTip { get; }
        bool Visible { get; }
        bool Enabled { get; }
        void Attach(IJTXApplication ipApplication);
        void OnClick();
    }

    /// <summary>
    /// A configured group of commands shown as a submenu.
    /// </summary>
    public interface IJTXToolbarGroup
    {
        string Caption { get; }
        int ItemCount { get; }
        void Attach(IJTXApplication ipApplication);
        void GetItem(int index, ref IJTXToolbarItemDef item);
    }

    /// <summary>
    /// One item of a toolbar group.
    /// </summary>
    public interface IJTXToolbarItemDef
    {
        object Item { get; set; }
        bool StartGroup { get; set; }
    }

    /// <summary>
    /// The item a toolbar group fills in.
    /// </summary>
    public class JTXToolbarItemDef : IJTXToolbarItemDef
    {
        public object Item { get; set; }
        public bool StartGroup { get; set; }
    }
}
