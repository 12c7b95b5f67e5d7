/*
 * Tests for the job view's map panels. Each test opens a HostSession inside Ui.Run and brings the
 * results-map or AOI panel forward with Panel. It then runs a tree query, selects rows, and checks
 * that the map layers, the map's feature selection and the view's selected jobs agree. Helpers
 * reach private controls by field name through Ui.Field and drive them by raising handlers or
 * clicking toolbar items, pumping messages after each step so handlers have run before anything is
 * asserted. SetAOICommand is loaded through a panel configuration naming this test assembly, and
 * its static Box decides the AOI each click sets, so tests assign Box before every click.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using ESRI.ArcGIS.SystemUI;
using Xunit;

namespace JTXUI.Tests
{
    /// <summary>
    /// An AOI command from another assembly, named in the AOI panel's configuration: a click sets
    /// the panel's AOI to the rectangle in Box.
    /// </summary>
    public class SetAOICommand : ICommand, IJTXAOICommand
    {
        /// <summary>
        /// Read on every click as XMin, YMin, XMax, YMax, so it must hold four values before
        /// OnClick. It is static because the configuration names the command only by class, and the
        /// test never holds the instance.
        /// </summary>
        public static double[] Box;
        /// <summary>
        /// Set by Attach. OnClick dereferences it, so Attach has to run before any click.
        /// </summary>
        private IJTXAOIPanel m_panel;
        public string Caption { get { return "Set AOI"; } }
        public void OnCreate(object hook) { }
        public void Attach(IJTXAOIPanel panel) { m_panel = panel; }

        public void OnClick()
        {
            // The bounds read back equal Box. For example, Box 10, 70, 30, 90 gives a 20 by 20
            // square whose envelope is 10, 70, 30, 90 again.
            m_panel.CurrentAOI = MapUtilities.CreatePolyFromEnv(new EnvelopeClass { XMin = Box[0], YMin = Box[1], XMax = Box[2], YMax = Box[3] });
        }
    }

    public class MapTests
    {
        /// <summary>
        /// Read from the UI assembly's own resources, so dialog titles and error texts are compared
        /// with the strings the panels use, not with copied literals.
        /// </summary>
        private static readonly ResourceManager s_resources = new ResourceManager("ESRI.ArcGIS.JTXUI.Properties.Resources", typeof(panelView).Assembly);

        /// <summary>
        /// Takes the last panel of type T across the job panels and then the results panels, and
        /// walks up its parents to the enclosing TabPage. Selecting that page shows and lays out
        /// the panel before tests use its map. Last throws when no panel of type T exists, and the
        /// panel must sit somewhere under a TabPage inside a TabControl.
        /// </summary>
        private static T Panel<T>(HostSession s) where T : Control
        {
            T panel = s.View.JobPanels.OfType<T>().Concat(s.View.JobResultsPanels.OfType<T>()).Last();
            Control page = panel;
            while (!(page is TabPage))
                page = page.Parent;
            ((TabControl)page.Parent).SelectedTab = (TabPage)page;
            // Pumping lets the tab switch's handlers run before the caller reads the panel.
            Ui.Pump();
            return panel;
        }

        private static void RunQuery(HostSession s, params string[] path)
        {
            // Prefixes the text of the tree's first root node. For example, RunQuery(s, "By Job
            // Type", "Data Edits") clicks the path root, By Job Type, Data Edits.
            s.Click(s.Node(new[] { s.Tree.Nodes[0].Text }.Concat(path).ToArray()), MouseButtons.Left);
        }

        private static void SelectJob(HostSession s, int jobID)
        {
            // Maps a job ID to its row in the current results. IndexOf gives -1 for a job that is
            // not listed, so callers first run a query that lists it.
            s.SelectRows(Array.IndexOf(s.RowJobIDs(), jobID));
        }

        private static void ClickButton(Control owner, string caption)
        {
            // Finds the toolbar item by caption. Single throws when no button or more than one has
            // that text.
            Ui.Field<AxToolbarControl>(owner, "m_toolbarControl").Items.OfType<ToolStripButton>().Single(b => b.Text == caption).PerformClick();
            Ui.Pump();
        }

        /// <summary>Clicks the middle of the map, where the AOIs of jobs 1, 2 and 3 lie.</summary>
        private static void ClickMapMiddle(AxMapControl map)
        {
            // Raises the map's mouse-down handler directly with a left click at the centre of the
            // client area, so the active map tool handles a click at that point.
            Ui.Raise(map, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, map.ClientSize.Width / 2, map.ClientSize.Height / 2, 0));
            Ui.Pump();
        }

        private static int[] SelectedAOIs(AxMapControl map)
        {
            // Reads job IDs from the selection of layer 0, which the first test checks is the AOI
            // layer once a query has run.
            return MapUtilities.QueryJobIDsFromSelection(((IFeatureSelection)map.get_Layer(0)).SelectionSet).ToArray();
        }

        private static double[] Bounds(IGeometry shape)
        {
            IEnvelope box = shape.Envelope;
            // Same order as SetAOICommand.Box, so a shape's bounds can be compared with a Box
            // array in one assertion.
            return new[] { box.XMin, box.YMin, box.XMax, box.YMax };
        }

        [Fact]
        public void ResultsMapShowsTheResultAOIsAndSyncsTheSelectionBothWays()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelResultsMap results = Panel<subpanelResultsMap>(s);
                    AxMapControl map = Ui.Field<AxMapControl>(results, "m_mapControl");
                    // Counted before any query, so the AOI layer added by the query, and its
                    // removal later, are measured against the base map's own layers.
                    int baseLayers = map.LayerCount;
                    RunQuery(s, "By Job Type", "Data Edits");
                    // The AOI layer is expected on top, at index 0, with annotation shown.
                    ILayer aoi = map.get_Layer(0);
                    Assert.Equal(baseLayers + 1, map.LayerCount);
                    Assert.Contains(Constants.FEATCLASS_AOI, ((ESRI.ArcGIS.Geodatabase.IDataset)aoi).BrowseName);
                    Assert.True(((IGeoFeatureLayer)aoi).DisplayAnnotation);
                    ((IFeatureSelection)aoi).SelectFeatures(new ESRI.ArcGIS.Geodatabase.QueryFilterClass(), esriSelectionResultEnum.esriSelectionResultNew, false);
                    // The empty query filter selected every AOI feature. The Data Edits query
                    // lists jobs 1 and 2 only, so those are all the layer holds.
                    Assert.Equal(new[] { 1, 2 }, SelectedAOIs(map).OrderBy(i => i));

                    // Selecting a grid row replaces the map selection with that one job's AOI.
                    SelectJob(s, 2);
                    Assert.Equal(new[] { 2 }, SelectedAOIs(map));

                    ClickButton(results, "Select Features");
                    // With the select tool active, the click at the centre hits AOIs of more than
                    // one listed job and opens a job choice. It is answered with OK, and the
                    // string Ui.Answer returns must equal the choice dialog's title.
                    string title = Ui.Answer(() => ClickMapMiddle(map), DialogResult.OK);
                    Assert.Equal(s_resources.GetString("SelectJobTitle"), title);
                    // Accepting the choice makes job 1 the selected job in the view, in the grid,
                    // in the notes box and on the map.
                    Assert.Equal(new[] { 1 }, s.View.SelectedJobs.Select(j => j.ID));
                    // m_rowLookup maps a list index to a job ID, so this checks that the selected
                    // grid row is job 1's row and not just any row.
                    Assert.Equal(new[] { 1 }, s.Grid.Selected.Rows.Select(r => Ui.Field<System.Collections.Generic.Dictionary<int, int>>(s.ResultsList, "m_rowLookup")[r.ListIndex]));
                    Assert.Equal(s.Database.JobManager.GetJob(1).Notes, s.NotesBox.Text);
                    Assert.Equal(new[] { 1 }, SelectedAOIs(map));

                    RunQuery(s, "By Job Type", "Map Production");
                    // Under Map Production only job 3 is listed, so the click at the centre
                    // selects it directly, with no choice to answer.
                    ClickMapMiddle(map);
                    Assert.Equal(new[] { 3 }, s.View.SelectedJobs.Select(j => j.ID));

                    // Clearing the results removes the AOI layer, leaving only the base layers.
                    s.View.SetJobResults(null);
                    Assert.Equal(baseLayers, map.LayerCount);
                }
            });
        }

        [Fact]
        public void CancellingTheJobChoiceKeepsTheSelectedJob()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelResultsMap results = Panel<subpanelResultsMap>(s);
                    AxMapControl map = Ui.Field<AxMapControl>(results, "m_mapControl");
                    RunQuery(s, "All Jobs");
                    // Job 8 is selected before the map click that offers a choice.
                    SelectJob(s, 8);
                    ClickButton(results, "Select Features");
                    // Cancelling the choice keeps job 8 as the selected job and leaves the map
                    // selection empty.
                    Ui.Answer(() => ClickMapMiddle(map), DialogResult.Cancel);
                    Assert.Equal(new[] { 8 }, s.View.SelectedJobs.Select(j => j.ID));
                    Assert.Empty(SelectedAOIs(map));
                }
            });
        }

        [Fact]
        public void AOIPanelShowsTheJobsAOIOverItsJobTypesBaseMap()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    subpanelAOI panel = Panel<subpanelAOI>(s);
                    AxMapControl map = Ui.Field<AxMapControl>(panel, "m_mapControl");
                    ComboBox layers = Ui.Field<ComboBox>(panel, "comboBox_selectableLayers");
                    RunQuery(s, "All Jobs");
                    SelectJob(s, 1);
                    // Job 1's AOI is the square from 20, 20 to 60, 60.
                    Assert.Equal(new double[] { 20, 20, 60, 60 }, Bounds(((IJTXAOIPanel)panel).CurrentAOI));
                    // The combo lists the layers of job 1's job-type base map by name.
                    Assert.Equal(new[] { "Blocks", "Parcels" }, layers.Items.Cast<string>());
                    // Only the layer chosen in the combo is selectable on the map; at load the
                    // first entry is chosen.
                    Assert.Equal(new[] { "Blocks" }, ((IJTXAOIPanel)panel).Layers.Where(l => ((IFeatureLayer)l).Selectable).Select(l => l.Name));
                    layers.SelectedIndex = 1;
                    // Picking index 1 moves selectability from Blocks to Parcels.
                    Assert.Equal(new[] { "Parcels" }, ((IJTXAOIPanel)panel).Layers.Where(l => ((IFeatureLayer)l).Selectable).Select(l => l.Name));
                    // A hidden layer added to the map is not listed, and redraws keep the chosen layer.
                    map.AddLayer(new FeatureLayerClass { Visible = false });
                    // The wait gives the map's layer-change handlers time to run before the combo
                    // is checked.
                    Ui.Pump(200);
                    layers.SelectedIndex = 1;
                    // Forces a redraw; the combo must still list only the two base-map layers and
                    // keep Parcels chosen.
                    map.Invalidate();
                    Ui.Pump(200);
                    Assert.Equal(new[] { "Blocks", "Parcels" }, layers.Items.Cast<string>());
                    Assert.Equal("Parcels", layers.SelectedItem);
                    // The panel's toolbar has exactly these buttons, in this order.
                    Assert.Equal(new[] { "Zoom In", "Zoom Out", "Pan", "Full Extent", "Select Features", "Refresh" },
                        Ui.Field<AxToolbarControl>(panel, "m_toolbarControl").Items.OfType<ToolStripButton>().Select(b => b.Text));

                    // With two rows selected, selecting job 1 again keeps the same base map. The
                    // selectable layer stays in step with whatever the combo shows.
                    s.SelectRows(0, 1);
                    SelectJob(s, 1);
                    Assert.Equal(new[] { "Blocks", "Parcels" }, layers.Items.Cast<string>());
                    Assert.Equal(new[] { (string)layers.SelectedItem }, ((IJTXAOIPanel)panel).Layers.Where(l => ((IFeatureLayer)l).Selectable).Select(l => l.Name));
                    SelectJob(s, 6);
                    // Job 6 has no AOI, so the panel's current AOI is null.
                    Assert.Null(((IJTXAOIPanel)panel).CurrentAOI);
                    SelectJob(s, 3);
                    // Job 3's job type has another base map, so the combo is rebuilt from that
                    // map's layers.
                    Assert.Equal(new[] { "Sheets", "Flood Zones" }, layers.Items.Cast<string>());
                    // Job 3's AOI is the square from 45, 45 to 75, 75.
                    Assert.Equal(new double[] { 45, 45, 75, 75 }, Bounds(((IJTXAOIPanel)panel).CurrentAOI));
                }
            });
        }

        [Fact]
        public void AConfiguredCommandSetsTheAOIAndSaveStoresItWithinTheRules()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Replaces the panel configuration with one AOI job panel. Its COMMANDS entry
                    // loads SetAOICommand from this test assembly's file, and the command's
                    // caption shows up as a toolbar button.
                    s.View.AttachProperties("<CONFIGURATION><PANELS><JOB_PANELS><JOB_PANEL text='AOI' tab_text='AOI' assembly_source_type='file' assembly_source='ESRI.ArcGIS.JTXUI.dll'"
                        + " view_class_name='ESRI.ArcGIS.JTXUI.subpanelAOI' dock_location='bottom' dock_level='1'><CONFIGURATION><COMMANDS><COMMAND type='DOTNET' assembly_source='"
                        + typeof(SetAOICommand).Assembly.Location + "' class_name='" + typeof(SetAOICommand).FullName + "'/></COMMANDS></CONFIGURATION></JOB_PANEL></JOB_PANELS></PANELS></CONFIGURATION>", false);
                    RunQuery(s, "All Jobs");
                    SelectJob(s, 1);
                    subpanelAOI panel = Panel<subpanelAOI>(s);
                    // Focuses the layer combo and pumps, then saves. It returns the exception
                    // message, or null when the save succeeds, so rule failures can be asserted as
                    // text.
                    Func<string> save = () =>
                    {
                        Ui.Field<ComboBox>(panel, "comboBox_selectableLayers").Focus();
                        Ui.Pump();
                        try { s.View.Save(); return null; }
                        catch (Exception e) { return e.Message; }
                    };

                    SetAOICommand.Box = new double[] { 10, 70, 30, 90 };
                    ClickButton(panel, "Set AOI");
                    // The click marks the panel dirty before anything is stored.
                    Assert.True(panel.IsDirty);
                    Assert.Equal(SetAOICommand.Box, Bounds(((IJTXAOIPanel)panel).CurrentAOI));
                    Assert.Null(save());
                    Assert.False(panel.IsDirty);
                    // The save clears the dirty flag and stores the box as job 1's AOI extent. It
                    // also sends an AOI-updated notification and writes an AOI activity entry.
                    Assert.Equal(SetAOICommand.Box, Bounds(s.Database.JobManager.GetJob(1).AOIExtent));
                    Assert.Contains(s.Database.SentNotifications, n => n.Type == Constants.NOTIF_AOI_UPDATED && n.JobID == 1);
                    Assert.Contains(s.Database.ActivityLog, a => a.JobID == 1 && a.Type == Constants.ACTTYPE_UPDATE_AOI);
                    SelectJob(s, 2);
                    // Moving to job 2 and back reloads job 1's AOI, and it still shows the saved
                    // box.
                    SelectJob(s, 1);
                    Assert.Equal(SetAOICommand.Box, Bounds(((IJTXAOIPanel)panel).CurrentAOI));

                    SetAOICommand.Box = new double[] { 90, 90, 110, 110 };
                    ClickButton(panel, "Set AOI");
                    // The square from 90, 90 to 110, 110 is refused with the out-of-bounds
                    // message.
                    Assert.Contains(s_resources.GetString("AOIOutOfBound"), save());
                    SetAOICommand.Box = new double[] { 50, 50, 55, 55 };
                    ClickButton(panel, "Set AOI");
                    // The square from 50, 50 to 55, 55 is refused with the overlap message.
                    Assert.Contains(s_resources.GetString("AOIOverlap"), save());

                    // Without the manage-AOI privilege, the save raises a dialog answered with OK
                    // whose text is the insufficient-privilege message.
                    s.Database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_MANAGE_AOI);
                    SetAOICommand.Box = new double[] { 12, 72, 28, 88 };
                    ClickButton(panel, "Set AOI");
                    Assert.Equal(s_resources.GetString("InsufficientPrivilege"), Ui.Answer(() => save(), DialogResult.OK));
                    // The stored AOI is still the first saved box, not 12, 72, 28, 88.
                    Assert.Equal(new double[] { 10, 70, 30, 90 }, Bounds(s.Database.JobManager.GetJob(1).AOIExtent));
                }
            });
        }
    }
}
