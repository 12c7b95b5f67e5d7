/*
 * Checks how the job view lays out its panels in docked areas, tab groups, floating windows and
 * slide-out strips, and how that layout survives a restart. Tests either write a layout XML to the
 * per-user file named by HostSession.LayoutFile and open a session that keeps it, or start from
 * the default configuration with that file deleted. Structure is compared through Describe, which
 * flattens areas and panes into one string, and the visible result through Tabs and All, which
 * walk the control tree. Per-user panel hiding is set on the database before or during a session
 * and applied by ReloadViewVisiblility.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.JTXUI;
using Xunit;

namespace JTXUI.Tests
{
    /// <summary>A panel from another assembly, which a layout names by the assembly's display name.</summary>
    public class CustomPanel : UserControl { }

    public class LayoutTests
    {
        private const string NotesClass = "ESRI.ArcGIS.JTXUI.subpanelNotes";
        /// <summary>
        /// Layout fragments: Notes loads its panel class from a file beside the program, Custom
        /// names this test assembly by display name with the gac source type, and Results carries
        /// an empty CONTEXT_COMMANDS configuration.
        /// </summary>
        private const string Notes = "<JOB_PANEL text='Job Notes' tab_text='Notes' assembly_source_type='file' assembly_source='ESRI.ArcGIS.JTXUI.dll' view_class_name='" + NotesClass + "'/>";
        private const string Custom = "<JOB_PANEL text='Custom' tab_text='Custom' assembly_source_type='gac' assembly_source='JTXUI.Tests' view_class_name='JTXUI.Tests.CustomPanel'/>";
        private const string Results = "<JOBRESULT_PANEL text='Job Query Results' tab_text='Results' assembly_source_type='file' assembly_source='ESRI.ArcGIS.JTXUI.dll' view_class_name='ESRI.ArcGIS.JTXUI.subpanelResultsList'><CONFIGURATION><CONTEXT_COMMANDS/></CONFIGURATION></JOBRESULT_PANEL>";

        private static IEnumerable<T> All<T>(Control control) where T : Control
        {
            // Collects every descendant of type T at any depth, plus the control itself if it
            // matches, placed after its descendants.
            IEnumerable<T> children = control.Controls.Cast<Control>().SelectMany(All<T>);
            return control is T ? children.Concat(new[] { (T)control }) : children;
        }

        /// <summary>The texts of the tabs shown in the view, sorted.</summary>
        private static string[] Tabs(Control view)
        {
            // Sorting makes the result independent of tab order and of which tab control holds a
            // page, so tests can compare whole lists.
            return All<TabControl>(view).SelectMany(t => t.TabPages.Cast<TabPage>()).Select(p => p.Text).OrderBy(t => t).ToArray();
        }

        /// <summary>The Notes pane of the default configuration's bottom area.</summary>
        private static IJTXSubViewControlPane2 NotesPane(HostSession s)
        {
            // Index 1 is the bottom area only in the default configuration, so this helper fits
            // only sessions started without a saved layout.
            return s.View.Areas[1].Panes.OfType<IJTXSubViewControlPane2>().Single(p => p.ClassName == NotesClass);
        }

        private static string Describe(IJTXSubViewPane[] panes)
        {
            // A group becomes its style and size followed by its panes in brackets, recursively; a
            // control pane becomes its class name, pinned flag, visible flag and size, so layouts
            // that differ in any of these give different strings.
            return string.Join(", ", panes.Select(p => p is IJTXSubViewGroup g ? g.PaneStyle + " " + g.Size + " [" + Describe(g.Panes) + "]"
                : ((IJTXSubViewControlPane2)p).ClassName + " " + ((IJTXSubViewControlPane)p).Pinned + " " + ((IJTXSubViewControlPane)p).Visible + " " + p.Size));
        }

        private static string Describe(IJTXSubViewArea[] areas)
        {
            // Each area puts its dock location, style, size and location before its panes, so one
            // string comparison checks the whole tree.
            return string.Join("; ", areas.Select(a => a.DockLocation + " " + a.PaneStyle + " " + a.Size + " " + a.Location + " [" + Describe(a.Panes) + "]"));
        }

        private static void WriteLayout(string xml)
        {
            // The layout folder may not exist yet, and WriteAllText does not create folders.
            Directory.CreateDirectory(Path.GetDirectoryName(HostSession.LayoutFile));
            File.WriteAllText(HostSession.LayoutFile, xml);
        }

        [Fact]
        public void ClosingSavesTheLayoutAndTheNextStartRestoresIt()
        {
            Ui.Run(() =>
            {
                // The bottom area holds a tab group of two Notes panes beside a third Notes pane,
                // and a floating area holds a fourth; the true passed below keeps this file from
                // being deleted at start.
                WriteLayout("<CONFIGURATION><DOCKAREAS>"
                    + "<DOCKAREA dock_location='top' group_style='tab' area_width='800' area_height='250'>" + Results + Custom + "</DOCKAREA>"
                    + "<DOCKAREA dock_location='bottom' group_style='horizontal' area_width='800' area_height='280'>"
                    + "<GROUP_PANE group_style='tab' area_width='400' area_height='280'>" + Notes + Notes + "</GROUP_PANE>" + Notes + "</DOCKAREA>"
                    + "<DOCKAREA dock_location='floating' group_style='tab' area_width='300' area_height='200' location_x='50' location_y='60'>" + Notes + "</DOCKAREA>"
                    + "</DOCKAREAS></CONFIGURATION>");
                string before;
                Form floating;
                using (HostSession s = new HostSession(HostSession.OpenDatabase(), true))
                {
                    // The floating area opens as a form owned by the host window, at the saved
                    // location and without a control box.
                    floating = s.Window.OwnedForms.Single();
                    Assert.True(floating.Visible);
                    Assert.False(floating.ControlBox);
                    Assert.Equal(new Point(50, 60), floating.Location);
                    // Tab texts come from the panels, not from tab_text: the results pane shows as
                    // Results List.
                    Assert.Equal(new[] { "Custom", "Notes", "Notes", "Notes", "Results List" }, Tabs(s.View));

                    IJTXSubViewArea bottom = s.View.Areas[1];
                    ((IJTXSubViewControlPane)((IJTXSubViewGroup)bottom.Panes[0]).Panes[1]).Visible = false;
                    IJTXSubViewControlPane unpinned = (IJTXSubViewControlPane)bottom.Panes[1];
                    unpinned.Size = new Size(200, 150);
                    unpinned.Pinned = false;
                    floating.Location = new Point(70, 90);
                    Ui.Pump();
                    before = Describe(s.View.Areas);
                }

                // Closing the session disposed the floating form and wrote the layout file, whose
                // attributes record each change made above.
                Assert.True(floating.IsDisposed);
                XmlDocument saved = new XmlDocument();
                saved.Load(HostSession.LayoutFile);
                Assert.Equal(3, saved.SelectNodes("/CONFIGURATION/DOCKAREAS/DOCKAREA").Count);
                Assert.Equal(2, saved.SelectNodes("//DOCKAREA[@dock_location='bottom']/GROUP_PANE[@group_style='tab']/JOB_PANEL").Count);
                Assert.Single(saved.SelectNodes("//JOB_PANEL[@visible='false']").Cast<XmlNode>());
                Assert.Single(saved.SelectNodes("//JOB_PANEL[@pinned='false' and @area_width='200' and @area_height='150']").Cast<XmlNode>());
                Assert.Single(saved.SelectNodes("//DOCKAREA[@dock_location='floating' and @location_x='70' and @location_y='90']").Cast<XmlNode>());

                using (HostSession s = new HostSession(HostSession.OpenDatabase(), true))
                {
                    // The restarted view matches the saved structure; the hidden and unpinned
                    // panes no longer give Notes tabs, and the unpinned pane appears as a single
                    // strip button.
                    Assert.Equal(before, Describe(s.View.Areas));
                    Assert.Equal(new Point(70, 90), s.Window.OwnedForms.Single().Location);
                    Assert.Equal(new[] { "Custom", "Notes", "Results List" }, Tabs(s.View));
                    Assert.Single(All<Button>(s.View).Where(b => b.Text == "Notes"));
                }
            });
        }

        [Fact]
        public void SavedFileWithoutDockAreasLoadsAsDefaultAndIsIgnoredWithoutOverride()
        {
            Ui.Run(() =>
            {
                // The saved file has an empty DOCKAREAS and lists Notes only under PANELS; it
                // loads as a single area with Notes as its only pane and no results panel.
                WriteLayout("<CONFIGURATION><DOCKAREAS/><PANELS><JOB_PANELS>" + Notes.Replace("/>", " dock_location='bottom' dock_level='1'/>") + "</JOB_PANELS></PANELS></CONFIGURATION>");
                using (HostSession s = new HostSession(HostSession.OpenDatabase(), true))
                {
                    Assert.Equal(NotesClass, ((IJTXSubViewControlPane2)s.View.Areas.Single().Panes.Single()).ClassName);
                    Assert.Empty(s.View.JobResultsPanels);

                    // A second view attached to the same window with the working folder's
                    // JTXUIConfig.xml and false gets that file's two areas, not the saved layout.
                    using (panelView view = new panelView())
                    {
                        view.Attach(s.Window, s.Window);
                        view.AttachProperties(File.ReadAllText(Path.Combine(HostSession.WorkingDir, "JTXUIConfig.xml")), false);
                        Assert.Equal(2, view.Areas.Length);
                    }
                }
            });
        }

        [Fact]
        public void PanelHiddenForTheUserIsLockedUntilTheSettingChanges()
        {
            Ui.Run(() =>
            {
                var database = HostSession.OpenDatabase();
                // Hiding is set before the session starts, so the Notes pane exists but is never
                // initialized, and neither a subpanelNotes nor a Notes tab is created.
                database.SetPanelHidden(Environment.UserName, NotesClass, true);
                using (HostSession s = new HostSession(database))
                {
                    IJTXSubViewControlPane2 pane = NotesPane(s);
                    Assert.False(pane.Initialized);
                    Assert.Empty(s.View.JobPanels.OfType<subpanelNotes>());
                    Assert.DoesNotContain("Notes", Tabs(s.View));

                    database.SetPanelHidden(Environment.UserName, NotesClass, false);
                    // ReloadViewVisiblility reads the setting again: the pane is initialized, its
                    // tab takes the panel's Caption, and entering the tab page makes Notes the
                    // current job panel.
                    s.View.ReloadViewVisiblility();
                    Assert.True(pane.Initialized);
                    Assert.Contains("Notes", Tabs(s.View));
                    Assert.Equal(s.Notes.Caption, ((TabPage)s.Notes.Parent.Parent).Text);
                    Ui.Raise((TabPage)s.Notes.Parent.Parent, "OnEnter", EventArgs.Empty);
                    Assert.Same(s.Notes, s.View.CurrentJobPanel);

                    database.SetPanelHidden(Environment.UserName, NotesClass, true);
                    // Hiding Notes again removes its tab and clears the current job panel, which
                    // was Notes.
                    s.View.ReloadViewVisiblility();
                    Assert.DoesNotContain("Notes", Tabs(s.View));
                    Assert.Null(s.View.CurrentJobPanel);
                }
            });
        }

        [Fact]
        public void OnlyPanelsTheDatabaseLetsHideAreHiddenAndOnlyForTheirLogin()
        {
            Ui.Run(() =>
            {
                var database = HostSession.OpenDatabase();
                // The results list is hidden for this login and Notes for another login, yet
                // neither is hidden in this session.
                database.SetPanelHidden(Environment.UserName, "ESRI.ArcGIS.JTXUI.subpanelResultsList", true);
                database.SetPanelHidden(Environment.UserName + "-other", NotesClass, true);
                using (HostSession s = new HostSession(database))
                {
                    Assert.Contains("Notes", Tabs(s.View));
                    Assert.Contains("Results List", Tabs(s.View));
                }
            });
        }

        [Fact]
        public void RotatingTabsMovesTheSelectionAndWraps()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Two label panes are added to the bottom area, and the test expects them to
                    // share a tab control with Notes; the last tab is selected first.
                    s.View.Areas[1].AddControlPane(new Label(), "First", "First");
                    s.View.Areas[1].AddControlPane(new Label(), "Second", "Second");
                    TabControl tabs = (TabControl)s.Notes.Parent.Parent.Parent;
                    int last = tabs.TabCount - 1;
                    tabs.SelectedIndex = last;
                    Ui.Pump();

                    // Rotating right from the last tab wraps to index 0, the Notes tab, and makes
                    // Notes current; rotating left from 0 wraps to the last tab and then steps
                    // back one.
                    s.View.RotateTabRight();
                    Assert.Equal(0, tabs.SelectedIndex);
                    Assert.Same(s.Notes, s.View.CurrentJobPanel);
                    s.View.RotateTabLeft();
                    Assert.Equal("Second", tabs.SelectedTab.Text);
                    s.View.RotateTabLeft();
                    Assert.Equal("First", tabs.SelectedTab.Text);
                }
            });
        }

        [Fact]
        public void UnpinnedPaneSlidesOutFromItsStripAtItsSize()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    IJTXSubViewControlPane pane = NotesPane(s);
                    // Size is set before unpinning, and the slid-out panel takes that size; an
                    // unpinned pane has no tab, only a strip button with its text.
                    pane.Size = new Size(300, 120);
                    pane.Pinned = false;
                    Ui.Pump();
                    Assert.DoesNotContain("Notes", Tabs(s.View));

                    Button button = All<Button>(s.View).Single(b => b.Text == "Notes");
                    // The first click slides Notes out and makes it current; the second slides it
                    // back in, detaching its host from the view.
                    button.PerformClick();
                    Ui.Pump();
                    Assert.True(s.Notes.Visible);
                    Assert.Equal(new Size(300, 120), s.Notes.Parent.Size);
                    Assert.Same(s.Notes, s.View.CurrentJobPanel);

                    button.PerformClick();
                    Assert.Null(s.Notes.Parent.Parent);
                }
            });
        }
    }
}
