/*
 * Lays out docked panels on plain WinForms controls. The manager creates areas, and DockControl
 * reuses one area per location and level. Each area is a group whose Layout rebuilds its Host
 * panel from scratch as tab controls or a table, and each control pane keeps its panel inside its
 * own Host panel. The Pinned, Visible and Locked setters call their parent group's Layout. Layout
 * and the tab and strip events call the manager's Activate and Deactivate, and the resulting
 * active pane drives ActiveControl, ActivePaneCaption and tab rotation. All tab controls and strip
 * buttons share one icon list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Docks panels into areas of its owner control, on plain WinForms controls. The first docked
    /// area fills the owner; later ones dock to their side with their size and a splitter. Each
    /// panel sits on a tab page, so its caption shows as the tab text.
    /// </summary>
    public class JTXSubViewManager : IJTXSubViewManager
    {
        /// <summary>
        /// The control that receives the Host panel and splitter of each docked area.
        /// </summary>
        private readonly Control m_owner;
        /// <summary>
        /// Holds every area, floating ones included, in creation order. AddArea scans it to decide
        /// whether a new docked area fills the owner.
        /// </summary>
        private readonly List<SubViewArea> m_areas = new List<SubViewArea>();
        /// <summary>
        /// Keyed by location and level, for example "jtxMvDockLocationLeft/1". Only areas made
        /// through DockControl are entered here, not those made by direct AddArea calls.
        /// </summary>
        private readonly Dictionary<string, SubViewArea> m_dockedAreas = new Dictionary<string, SubViewArea>();
        /// <summary>
        /// Shared by every tab control and strip button. Its keys come from ControlPane.IconKey.
        /// </summary>
        private readonly ImageList m_icons = new ImageList();
        /// <summary>
        /// Set by Activate and cleared by Deactivate. While it is null, ActiveControl returns null
        /// and RotateTab and ActivePaneCaption do nothing.
        /// </summary>
        private ControlPane m_activePane;
        /// <summary>
        /// Remembers the form whose FormClosing is already hooked, so a handle re-created inside
        /// the same form does not add a second save handler.
        /// </summary>
        private Form m_ownerForm;

        /// <summary>
        /// Only bSaveLayoutOnClose is read: it says whether the owner's layout is saved when its
        /// window closes. bShowCaptions and bAutoHide are taken and not used.
        /// </summary>
        public JTXSubViewManager(Control owner, bool bShowCaptions, bool bAutoHide, bool bSaveLayoutOnClose)
        {
            m_owner = owner;
            m_icons.ColorDepth = ColorDepth.Depth32Bit;
            // The as cast gives null for any other owner, and then nothing is hooked.
            panelView view = owner as panelView;
            if (bSaveLayoutOnClose && view != null)
            {
                // The owner joins its window only after it is built, so the window is looked up
                // once the owner has a handle.
                owner.HandleCreated += delegate
                {
                    Form form = owner.FindForm();
                    if (form != null && form != m_ownerForm)
                    {
                        m_ownerForm = form;
                        form.FormClosing += delegate (object sender, FormClosingEventArgs e)
                        {
                            // Skips saving when an earlier FormClosing handler has already
                            // cancelled the close, because the window stays open.
                            if (!e.Cancel)
                                view.SaveDockConfiguration();
                        };
                    }
                };
            }
        }

        internal ImageList Icons
        {
            get { return m_icons; }
        }

        public IJTXSubViewArea[] Areas
        {
            // Returns a copy, so changing the array neither adds nor removes areas.
            get { return m_areas.ToArray(); }
        }

        public Control ActiveControl
        {
            get { return m_activePane == null ? null : m_activePane.Control; }
        }

        public string ActivePaneCaption
        {
            set
            {
                // Only the tab text changes, not the pane's stored caption. A later ReloadCaption,
                // from RefreshPaneCaptions or any Layout, puts the stored caption back. A pane
                // shown through a strip button has no Page, so nothing changes.
                if (m_activePane != null && m_activePane.Page != null && m_activePane.Page.Text != value)
                {
                    m_activePane.Page.Text = value;
                }
            }
        }

        internal void Activate(ControlPane pane)
        {
            m_activePane = pane;
        }

        /// <summary>
        /// A pane that is hidden or locked is no longer the active one.
        /// </summary>
        internal void Deactivate(ControlPane pane)
        {
            if (m_activePane == pane)
                m_activePane = null;
        }

        public IJTXSubViewArea AddArea(IJTXSubViewManagerDockLocation dockLocation)
        {
            SubViewArea area = new SubViewArea(this, dockLocation);
            // A floating area goes into its own window and never joins the owner's controls.
            if (dockLocation == IJTXSubViewManagerDockLocation.jtxMvDockLocationFloat)
            {
                area.ShowFloating(m_owner);
            }
            else if (m_areas.TrueForAll(a => a.DockLocation == IJTXSubViewManagerDockLocation.jtxMvDockLocationFloat))
            {
                // TrueForAll is true on an empty list, so the first non-floating area fills the
                // owner even if floating areas already exist.
                area.Host.Dock = DockStyle.Fill;
                m_owner.Controls.Add(area.Host);
            }
            else
            {
                // A later area and its splitter dock to the same side, which lets the user drag
                // the boundary.
                Splitter splitter = new Splitter();
                area.Host.Dock = splitter.Dock = ToDockStyle(dockLocation);
                // The area is added after its splitter so that it is laid out first, on the edge.
                m_owner.Controls.Add(splitter);
                m_owner.Controls.Add(area.Host);
                foreach (SubViewArea fillArea in m_areas)
                {
                    // WinForms docks the frontmost control last, so the fill area is brought to
                    // the front to take only the space left after the new edge area and splitter.
                    if (fillArea.Host.Dock == DockStyle.Fill)
                        fillArea.Host.BringToFront();
                }
            }
            m_areas.Add(area);
            return area;
        }

        /// <summary>
        /// AddArea handles Float before this is reached, and every other value not listed maps to
        /// Bottom.
        /// </summary>
        private static DockStyle ToDockStyle(IJTXSubViewManagerDockLocation dockLocation)
        {
            switch (dockLocation)
            {
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationLeft:
                    return DockStyle.Left;
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationRight:
                    return DockStyle.Right;
                case IJTXSubViewManagerDockLocation.jtxMvDockLocationTop:
                    return DockStyle.Top;
                default:
                    return DockStyle.Bottom;
            }
        }

        /// <summary>
        /// Panels docked at the same location and level share one area, as tabs.
        /// </summary>
        public IJTXSubViewControlPane DockControl(Control ctrl, string strTitle, string strCaption, IJTXSubViewManagerDockLocation dockLocation, int nDockLevel, Image icon, int nWidth, int nHeight, string strConfigXML)
        {
            // For a left area at level 1 the key is "jtxMvDockLocationLeft/1". nWidth and nHeight
            // count only when the area is first created, and later panels docked to the same key
            // keep the area's size.
            string key = dockLocation + "/" + nDockLevel;
            SubViewArea area;
            if (!m_dockedAreas.TryGetValue(key, out area))
            {
                // The cast holds because AddArea always creates a SubViewArea.
                area = (SubViewArea)AddArea(dockLocation);
                area.PaneStyle = IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleTabbed;
                // For an edge area this sizes the Host. For the fill area the size is only stored,
                // because docking sets the real size.
                area.Size = new Size(nWidth, nHeight);
                m_dockedAreas.Add(key, area);
            }
            ControlPane pane = (ControlPane)area.AddControlPane(ctrl, strTitle, strCaption);
            // The Icon setter reloads the caption, so the tab created by the Layout inside
            // AddControlPane also gets its image.
            pane.Icon = icon;
            pane.ConfigXML = strConfigXML;
            return pane;
        }

        public void RefreshPaneCaptions()
        {
            foreach (SubViewArea area in m_areas)
            {
                area.RefreshCaptions();
            }
        }

        public void RotateTabLeft()
        {
            RotateTab(-1);
        }

        public void RotateTabRight()
        {
            RotateTab(1);
        }

        private void RotateTab(int step)
        {
            // A pane that is only reachable through a strip button has no Page, and then nothing
            // rotates.
            TabControl tabs = (m_activePane == null || m_activePane.Page == null) ? null : m_activePane.Page.Parent as TabControl;
            if (tabs != null && tabs.TabCount > 1)
            {
                // Wraps around at both ends: with 3 tabs, index 0 with step -1 gives (0-1+3)%3 =
                // 2, and index 2 with step +1 gives 0. The SelectedIndexChanged that follows
                // activates the pane of the new tab.
                tabs.SelectedIndex = (tabs.SelectedIndex + step + tabs.TabCount) % tabs.TabCount;
            }
        }
    }

    /// <summary>
    /// Holds panes and lays them out in its style: tabs (sliding ones on the side), or side by side
    /// (horizontal) or one above another (vertical).
    /// </summary>
    internal class SubViewGroup : IJTXSubViewGroup
    {
        protected readonly JTXSubViewManager m_manager;
        /// <summary>
        /// Child panes in the order they were added, which is also the order Layout shows them.
        /// </summary>
        private readonly List<IJTXSubViewPane> m_panes = new List<IJTXSubViewPane>();
        private IJTXSubViewManagerGroupPaneStyle m_style = IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleHorizontal;
        /// <summary>
        /// The panel that Layout refills each time. The parent group or the manager places it.
        /// </summary>
        internal readonly Panel Host = new Panel();

        internal SubViewGroup(JTXSubViewManager manager)
        {
            m_manager = manager;
            Host.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Stored only, for groups. SubViewArea overrides it to size its window or Host.
        /// </summary>
        public virtual Size Size { get; set; }

        public IJTXSubViewManagerGroupPaneStyle PaneStyle
        {
            get { return m_style; }
            set
            {
                m_style = value;
                // Every set rebuilds the layout at once, even when the style does not change.
                Layout();
            }
        }

        public IJTXSubViewPane[] Panes
        {
            get { return m_panes.ToArray(); }
        }

        public IJTXSubViewGroup AddContainer()
        {
            SubViewGroup group = new SubViewGroup(m_manager);
            // The nested group shares the manager, and its Host is placed into this group's
            // layout.
            m_panes.Add(group);
            Layout();
            return group;
        }

        public IJTXSubViewControlPane AddControlPane(Control ctrl, string strTitle, string strCaption)
        {
            ControlPane pane = new ControlPane(m_manager, this, ctrl, strTitle, strCaption);
            m_panes.Add(pane);
            Layout();
            return pane;
        }

        /// <summary>
        /// Walks nested groups depth-first, so every control pane in the tree reloads its caption.
        /// </summary>
        internal void RefreshCaptions()
        {
            foreach (IJTXSubViewPane pane in m_panes)
            {
                if (pane is ControlPane)
                    ((ControlPane)pane).ReloadCaption();
                else
                    ((SubViewGroup)pane).RefreshCaptions();
            }
        }

        /// <summary>
        /// Rebuilds the controls that show this group's visible panes.
        /// </summary>
        internal void Layout()
        {
            Host.SuspendLayout();
            // Removes the previous tab controls, table and strip. The panes' own Host panels move
            // into the new ones built below.
            Host.Controls.Clear();
            List<ControlPane> unpinned = new List<ControlPane>();
            foreach (IJTXSubViewPane pane in m_panes)
            {
                ControlPane controlPane = pane as ControlPane;
                if (controlPane != null)
                {
                    // Resets the pane's Page and StripButton so that ReloadCaption does not write
                    // to controls from the previous layout. Only panes that appear again get them
                    // back below.
                    controlPane.Page = null;
                    controlPane.StripButton = null;
                    // A hidden or locked pane stops being the active one. An unpinned pane that is
                    // shown goes to the strip instead of the tab controls or table.
                    if (!controlPane.Shown)
                        m_manager.Deactivate(controlPane);
                    else if (!controlPane.Pinned)
                        unpinned.Add(controlPane);
                }
            }
            // Groups always count, and control panes only when they are both shown and pinned. For
            // example, with A pinned and shown, B unpinned, C hidden and group G, the result is
            // shown = [A, G] and unpinned = [B].
            List<IJTXSubViewPane> shown = m_panes.FindAll(p => !(p is ControlPane) || (((ControlPane)p).Shown && ((ControlPane)p).Pinned));
            if (m_style == IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleTabbed || m_style == IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleSliding)
            {
                TabControl tabs = NewTabControl();
                // Sliding differs from tabbed only in putting the tabs on the left side.
                if (m_style == IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleSliding)
                    tabs.Alignment = TabAlignment.Left;
                foreach (IJTXSubViewPane pane in shown)
                {
                    AddPage(tabs, pane);
                }
                Host.Controls.Add(tabs);
            }
            else
            {
                bool bHorizontal = m_style == IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleHorizontal;
                TableLayoutPanel table = new TableLayoutPanel();
                table.Dock = DockStyle.Fill;
                // Math.Max keeps one column or row when nothing is shown, so the table stays
                // valid.
                table.ColumnCount = bHorizontal ? Math.Max(1, shown.Count) : 1;
                table.RowCount = bHorizontal ? 1 : Math.Max(1, shown.Count);
                for (int i = 0; i < shown.Count; i++)
                {
                    // Cells share the space equally: with 3 shown panes each gets 100/3, about
                    // 33.3 percent.
                    if (bHorizontal)
                        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / shown.Count));
                    else
                        table.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / shown.Count));

                    Control cell;
                    if (shown[i] is ControlPane)
                    {
                        // A single control pane gets its own one-page tab control, so its caption
                        // and icon still show as tab text.
                        TabControl tabs = NewTabControl();
                        AddPage(tabs, shown[i]);
                        cell = tabs;
                    }
                    else
                    {
                        cell = ((SubViewGroup)shown[i]).Host;
                    }
                    cell.Dock = DockStyle.Fill;
                    table.Controls.Add(cell, bHorizontal ? i : 0, bHorizontal ? 0 : i);
                }
                Host.Controls.Add(table);
            }
            if (unpinned.Count > 0)
            {
                // The strip is added after the main content, so it sits further back, is docked
                // first and takes the top edge, and the content fills the rest.
                FlowLayoutPanel strip = new FlowLayoutPanel();
                strip.Dock = DockStyle.Top;
                strip.AutoSize = true;
                foreach (ControlPane pane in unpinned)
                {
                    strip.Controls.Add(NewStripButton(strip, pane));
                }
                Host.Controls.Add(strip);
            }
            Host.ResumeLayout();
        }

        /// <summary>
        /// An auto-hidden pane shows as a button on the group's strip. The button slides the pane
        /// out over the group, at the pane's size, and back in.
        /// </summary>
        private Button NewStripButton(Control strip, ControlPane pane)
        {
            Button button = new Button();
            button.AutoSize = true;
            button.ImageList = m_manager.Icons;
            button.TextImageRelation = TextImageRelation.ImageBeforeText;
            pane.StripButton = button;
            pane.ReloadCaption();
            button.Click += delegate
            {
                // A second click slides the pane back in by removing its Host from the group. The
                // next Layout also removes it, because Layout clears the Host.
                if (pane.Host.Parent == Host)
                {
                    Host.Controls.Remove(pane.Host);
                    return;
                }
                pane.Host.Dock = DockStyle.None;
                // A pane with an empty Size covers the group below the strip. For example, with a
                // 300x400 Host and a strip bottom at 30, the bounds are (0, 30, 300, 370).
                pane.Host.Bounds = new Rectangle(0, strip.Bottom, pane.Size.IsEmpty ? Host.Width : pane.Size.Width, pane.Size.IsEmpty ? Host.Height - strip.Bottom : pane.Size.Height);
                Host.Controls.Add(pane.Host);
                // Brought to the front so it overlays the tab control or table underneath.
                pane.Host.BringToFront();
                m_manager.Activate(pane);
            };
            return button;
        }

        private TabControl NewTabControl()
        {
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            tabs.ImageList = m_manager.Icons;
            tabs.SelectedIndexChanged += delegate
            {
                // Group pages carry no Tag, so selecting one leaves the active pane unchanged.
                if (tabs.SelectedTab != null && tabs.SelectedTab.Tag is ControlPane)
                    m_manager.Activate((ControlPane)tabs.SelectedTab.Tag);
            };
            return tabs;
        }

        private void AddPage(TabControl tabs, IJTXSubViewPane pane)
        {
            TabPage page = new TabPage();
            if (pane is ControlPane)
            {
                ControlPane controlPane = (ControlPane)pane;
                // The Page lets captions, ActivePaneCaption and rotation reach this tab. The Tag
                // lets SelectedIndexChanged find the pane.
                controlPane.Page = page;
                page.Tag = controlPane;
                // Enter also activates the pane when focus moves into the page without the
                // selected tab changing.
                page.Enter += delegate { m_manager.Activate(controlPane); };
                controlPane.Host.Dock = DockStyle.Fill;
                page.Controls.Add(controlPane.Host);
                // Runs after Page is set, so the new tab gets its text, tooltip and icon.
                controlPane.ReloadCaption();
            }
            else
            {
                page.Controls.Add(((SubViewGroup)pane).Host);
            }
            tabs.TabPages.Add(page);
        }
    }

    /// <summary>
    /// A dock area: a group docked at one side of the owner, or shown in its own window when
    /// floating.
    /// </summary>
    internal class SubViewArea : SubViewGroup, IJTXSubViewArea
    {
        private readonly IJTXSubViewManagerDockLocation m_dockLocation;
        /// <summary>
        /// Non-null only after ShowFloating. Size and Location then go through the window.
        /// </summary>
        private Form m_floatingForm;
        /// <summary>
        /// The last requested size. It is returned for the fill area, whose real size comes from
        /// docking.
        /// </summary>
        private Size m_size;
        /// <summary>
        /// Returned by Location when the area is not floating.
        /// </summary>
        private Point m_location;

        internal SubViewArea(JTXSubViewManager manager, IJTXSubViewManagerDockLocation dockLocation) : base(manager)
        {
            m_dockLocation = dockLocation;
        }

        public IJTXSubViewManagerDockLocation DockLocation
        {
            get { return m_dockLocation; }
        }

        /// <summary>
        /// Width counts for areas on the left or right, height for those at the top or bottom,
        /// both for floating ones.
        /// </summary>
        public override Size Size
        {
            get
            {
                if (m_floatingForm != null)
                    return m_floatingForm.Size;
                // The fill Host's size is set by the owner, so the stored request is reported
                // instead.
                if (Host.Dock == DockStyle.Fill)
                    return m_size;
                return Host.Size;
            }
            set
            {
                m_size = value;
                if (m_floatingForm != null)
                    m_floatingForm.Size = value;
                else
                    Host.Size = value;
            }
        }

        public Point Location
        {
            get { return m_floatingForm != null ? m_floatingForm.Location : m_location; }
            set
            {
                m_location = value;
                if (m_floatingForm != null)
                    m_floatingForm.Location = value;
            }
        }

        /// <summary>
        /// The window opens with the owner's window and goes with it.
        /// </summary>
        internal void ShowFloating(Control owner)
        {
            m_floatingForm = new Form();
            m_floatingForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            m_floatingForm.ControlBox = false;
            // Manual placement keeps the window where Location puts it.
            m_floatingForm.StartPosition = FormStartPosition.Manual;
            m_floatingForm.ShowInTaskbar = false;
            // The area's Host fills the new window.
            m_floatingForm.Controls.Add(Host);
            owner.VisibleChanged += delegate
            {
                Form ownerForm = owner.FindForm();
                // Showing waits until the owner is visible inside a form. The checks stop a second
                // Show while the window is open, and any Show after the window has been disposed.
                if (owner.Visible && ownerForm != null && !m_floatingForm.Visible && !m_floatingForm.IsDisposed)
                {
                    // Showing with an owner makes it an owned window that stays above the owner's
                    // window.
                    m_floatingForm.Show(ownerForm);
                    ownerForm.FormClosed += delegate { m_floatingForm.Dispose(); };
                }
            };
        }
    }

    /// <summary>
    /// A pane holding one panel, or a placeholder when the panel is locked or failed to load. A
    /// placeholder stays locked, so hidden, until a panel fills it and it is unlocked.
    /// </summary>
    internal class ControlPane : IJTXSubViewControlPane2
    {
        private readonly JTXSubViewManager m_manager;
        private readonly SubViewGroup m_parent;
        /// <summary>
        /// Null for a placeholder. Initialized reads this.
        /// </summary>
        private Control m_control;
        private string m_title;
        private string m_caption;
        private Image m_icon;
        private bool m_bVisible = true;
        private bool m_bLocked;
        private bool m_bPinned = true;
        /// <summary>
        /// The same panel for the pane's whole life. Each Layout moves it onto a tab page or into
        /// the strip overlay.
        /// </summary>
        internal readonly Panel Host = new Panel();
        /// <summary>
        /// Set only while the current layout shows this pane on a tab page.
        /// </summary>
        internal TabPage Page;
        /// <summary>
        /// Set only while the pane is shown, unpinned and on its group's strip.
        /// </summary>
        internal Button StripButton;

        internal ControlPane(JTXSubViewManager manager, SubViewGroup parent, Control ctrl, string strTitle, string strCaption)
        {
            m_manager = manager;
            m_parent = parent;
            m_title = strTitle;
            m_caption = strCaption;
            Host.Dock = DockStyle.Fill;
            // A null control makes a locked placeholder, which Shown hides until Locked is set to
            // false.
            m_bLocked = ctrl == null;
            // Layout is not run here. AddControlPane runs it after adding the pane.
            Panel = ctrl;
        }

        internal Control Control
        {
            get { return m_control; }
        }

        internal bool Shown
        {
            // Both flags must allow it: a pane that is visible but locked is still not shown.
            get { return m_bVisible && !m_bLocked; }
        }

        internal Image Icon
        {
            set
            {
                m_icon = value;
                ReloadCaption();
            }
        }

        public string ConfigXML { get; set; }

        /// <summary>
        /// False auto-hides the pane: it shows as a button on its group's strip.
        /// </summary>
        public bool Pinned
        {
            get { return m_bPinned; }
            set
            {
                m_bPinned = value;
                // Changing one pane rebuilds its whole parent group.
                m_parent.Layout();
            }
        }

        /// <summary>
        /// Read only by the strip slide-out, as the size of the overlay.
        /// </summary>
        public Size Size { get; set; }

        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
                m_parent.Layout();
            }
        }

        /// <summary>
        /// A locked pane is hidden; unlocking it shows it again.
        /// </summary>
        public bool Locked
        {
            set
            {
                // Unlocking forces the pane visible even if Visible was set to false earlier.
                // Locking leaves the visible flag as it is.
                if (m_bLocked && !value)
                    m_bVisible = true;
                m_bLocked = value;
                m_parent.Layout();
            }
        }

        public bool Initialized
        {
            get { return m_control != null; }
        }

        /// <summary>
        /// The view_class_name attribute of the pane's configuration element.
        /// </summary>
        public string ClassName
        {
            get
            {
                // Returns null for null or empty configuration. GetAttribute returns an empty
                // string when the attribute is missing, and LoadXml throws on malformed XML.
                if (string.IsNullOrEmpty(ConfigXML))
                    return null;
                XmlDocument doc = new XmlDocument();
                // With no resolver, no external entities or DTDs are fetched while parsing.
                doc.XmlResolver = null;
                doc.LoadXml(ConfigXML);
                return doc.DocumentElement.GetAttribute("view_class_name");
            }
        }

        public Control Panel
        {
            set
            {
                // Setting null leaves an empty Host. This neither unlocks the pane nor rebuilds
                // the layout, so callers set Locked afterwards.
                Host.Controls.Clear();
                m_control = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    Host.Controls.Add(value);
                }
            }
        }

        public void ReloadTextAndIcon()
        {
            // Job panels supply both title and icon, results panels only a title. Any other
            // control keeps the title and icon it already has.
            if (m_control is IJTXJobPanel)
            {
                m_title = ((IJTXJobPanel)m_control).Title;
                m_icon = ((IJTXJobPanel)m_control).Icon;
            }
            else if (m_control is IJTXJobResultsPanel2)
            {
                m_title = ((IJTXJobResultsPanel2)m_control).Title;
            }
            ReloadCaption();
        }

        /// <summary>
        /// Reads the caption from the panel, when it has one, and shows it on the tab.
        /// </summary>
        internal void ReloadCaption()
        {
            // A control that is neither kind of panel keeps the caption given to the constructor.
            if (m_control is IJTXJobPanel)
                m_caption = ((IJTXJobPanel)m_control).Caption;
            else if (m_control is IJTXJobResultsPanel2)
                m_caption = ((IJTXJobResultsPanel2)m_control).Caption;

            if (StripButton != null)
            {
                StripButton.Text = m_caption;
                // Without an icon no image key is set, so the button or tab shows text only.
                if (m_icon != null)
                    StripButton.ImageKey = IconKey();
            }
            if (Page != null)
            {
                Page.Text = m_caption;
                Page.ToolTipText = m_title;
                if (m_icon != null)
                    Page.ImageKey = IconKey();
            }
        }

        private string IconKey()
        {
            // The key comes from this pane's hash code, so each pane has one entry in the shared
            // list. ContainsKey keeps repeated reloads from adding it again.
            string key = GetHashCode().ToString();
            if (!m_manager.Icons.Images.ContainsKey(key))
                m_manager.Icons.Images.Add(key, m_icon);
            return key;
        }
    }
}
