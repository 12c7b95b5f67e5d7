/*
 * Drives the extended-properties job panel through xUnit tests covering loading, read-only
 * display, dirty tracking, saving with privilege and required-field checks, cascading table lists
 * and browse dialogs. Helpers find the panel among the view's JobPanels by type name and climb two
 * parents to its TabPage. They select jobs in the results grid, read the first group's editors
 * ordered by Top, and read saved values back from the job's JTX_EXT_SURVEY record. Edits left
 * unsaved are dropped with Discard, which answers No to the save prompt that appears when another
 * job is selected.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI;
using Xunit;

namespace JTXUI.Tests
{
    public class ExPropertiesTests
    {
        // Job 1 (Data Edits, assigned to the Editors group) has a survey record; job 2 is assigned to
        // bkhan; job 3 is a Map Production job, a type without extended properties.
        private const int SURVEY = 1, OTHERS = 2, NONE = 3;
        /// <summary>
        /// These indexes serve both as positions among the editors sorted top to bottom and as
        /// field indexes in the stored record, so the two orders must agree.
        /// </summary>
        private const int REMARKS = 1, ZONE = 4, CREW_BASE = 5;

        private static IJTXJobPanel Panel(HostSession s)
        {
            return s.View.JobPanels.Single(p => p.GetType().Name == "subpanelExProperties");
        }

        private static TabPage Page(HostSession s)
        {
            // The panel sits inside an intermediate container, so the TabPage is found two parents
            // up.
            return (TabPage)((Control)Panel(s)).Parent.Parent;
        }

        private static void ShowTab(HostSession s)
        {
            ((TabControl)Page(s).Parent).SelectedTab = Page(s);
            // The tab control is the page's parent, and selecting the page shows the panel before
            // pumping gives it time to load.
            Ui.Pump(100);
        }

        private static void Select(HostSession s, int jobID)
        {
            // All Jobs is run only while the grid is empty, so later calls reuse the existing rows
            // and just move the selection.
            if (s.Grid.Rows.Count == 0)
                s.Click(s.Node(s.Tree.Nodes[0].Text, "All Jobs"), MouseButtons.Left);
            s.SelectRows(Array.IndexOf(s.RowJobIDs(), jobID));
            // Ui.Pump(400) gives the panel time to react to the new selection before the caller
            // inspects it.
            Ui.Pump(400);
        }

        private static GroupBox[] Groups(HostSession s)
        {
            return Ui.Field<Control>(Panel(s), "exPropertyPanel").Controls.OfType<GroupBox>().ToArray();
        }

        /// <summary>The editors of the first group, top to bottom.</summary>
        private static Control[] Editors(HostSession s)
        {
            // The editors are ordered by Top because the Controls collection's order need not
            // match their on-screen order.
            return Groups(s)[0].Controls.Cast<Control>().OrderBy(c => c.Top).ToArray();
        }

        private static TextBox Box(HostSession s, int index)
        {
            return Ui.Field<TextBox>(Editors(s)[index], "txtBoxValue");
        }

        private static ComboBox List(HostSession s, int index, int level)
        {
            // m_pDropdowns holds one entry per level of the list, and level 0 is the first,
            // top-level combo box.
            IList dropdowns = Ui.Field<IList>(Editors(s)[index], "m_pDropdowns");
            return Ui.Field<ComboBox>(dropdowns[level], "cboItems");
        }

        /// <summary>The value stored for the job, read afresh.</summary>
        private static object Stored(HostSession s, int jobID, int index)
        {
            // The job is fetched again on each call so that saved values are read from the
            // database rather than from the panel, and only the first record is read.
            IJTXAuxProperties job = (IJTXAuxProperties)s.Database.JobManager.GetJob(jobID);
            return job.GetRecordContainer("JTX_EXT_SURVEY").GetRecords()[0].get_Data(index);
        }

        private static int ActivityCount(HostSession s)
        {
            // The count comes from the database's non-public Activities property, read through
            // reflection.
            return ((IList)typeof(JTXDatabase).GetProperty("Activities", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.Database)).Count;
        }

        /// <summary>Leaves the unsaved edits: selecting another job asks to save them, and the answer is No.</summary>
        private static void Discard(HostSession s)
        {
            Assert.True(Panel(s).IsDirty);
            // Selecting the job without properties raises the save prompt, and answering No must
            // clear the dirty state.
            Ui.Answer(() => Select(s, NONE), DialogResult.No);
            Assert.False(Panel(s).IsDirty);
        }

        /// <summary>Clicks the browse button and lets the user act in the dialog it opens.</summary>
        private static void Browse(Control editor, Action<Form> user)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            bool answered = false;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (dialog != null)
                {
                    timer.Stop();
                    answered = true;
                    user(dialog);
                }
            };
            timer.Start();
            // The dialog opened by the browse button is handled by the timer above while the click
            // blocks; the timer is disposed even if the click throws.
            try { Ui.Field<Button>(editor, "cmdBrowse").PerformClick(); }
            finally { timer.Stop(); timer.Dispose(); }
            Assert.True(answered);
            Ui.Pump();
        }

        [Fact]
        public void ShowsOneGroupPerOneToOneRecordReadOnlyForOthersAndEmptyWithoutProperties()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // Loaded when the tab is shown after the job was selected.
                    Select(s, SURVEY);
                    ShowTab(s);
                    // The job must show exactly one group, and the asterisk on "Site contact"
                    // marks the property whose emptiness blocks saving in
                    // RequiredPropertyLeftEmptyRefusesToSave.
                    Assert.Equal("Survey details", Assert.Single(Groups(s)).Text);
                    Control[] editors = Editors(s);
                    Assert.Equal(new[] { "*Site contact", "Remarks", "Survey plat", "Photo folder" },
                        editors.Take(4).Select(e => Ui.Field<Label>(e, "lblPropertyName").Text));
                    Assert.Equal(new[] { "CtrlTextProperty", "CtrlTextProperty", "CtrlFileProperty", "CtrlFolderProperty", "CtrlMultiLevelTableList", "CtrlMultiLevelTableList" },
                        editors.Select(e => e.GetType().Name));
                    Assert.Equal("Bilal Khan", Box(s, 0).Text);
                    // The remarks editor must be a multiline box, and every editor must be enabled
                    // for a job the user may edit.
                    Assert.True(Box(s, REMARKS).Multiline);
                    Assert.All(editors, e => Assert.True(e.Enabled));
                    // The tab caption reflects the loaded job's properties and reverts to
                    // "Extended Properties" when the job has none.
                    Assert.StartsWith("Survey", Page(s).Text);
                    Assert.False(Panel(s).IsDirty);

                    Select(s, OTHERS);
                    Assert.Equal("Bilal Khan", Box(s, 0).Text);
                    // Another user's job still shows its values, but every editor must be
                    // disabled.
                    Assert.All(Editors(s), e => Assert.False(e.Enabled));

                    Select(s, NONE);
                    Assert.Empty(Groups(s));
                    Assert.Equal("Extended Properties", Page(s).Text);
                }
            });
        }

        [Fact]
        public void EditingMarksDirtyAndSaveStoresLogsAndNotifies()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    // The tab is shown before the job is selected here, the opposite order to the
                    // first test, so both loading paths are covered.
                    ShowTab(s);
                    Select(s, SURVEY);
                    int activities = ActivityCount(s);
                    Box(s, REMARKS).Text = "North side walked";
                    Assert.True(Panel(s).IsDirty);
                    Ui.Pump(400);
                    // After pumping, the tab caption gains a trailing "*" for unsaved edits, and
                    // the view must treat this panel as its current job panel.
                    Assert.EndsWith("*", Page(s).Text);
                    Assert.Same(Panel(s), s.View.CurrentJobPanel);

                    s.View.Save();
                    Assert.Equal("North side walked", Stored(s, SURVEY, REMARKS));
                    Assert.False(Panel(s).IsDirty);
                    // A save must add exactly one activity and send the
                    // extended-properties-updated notification for the job.
                    Assert.Equal(activities + 1, ActivityCount(s));
                    Assert.Contains(s.Database.SentNotifications, n => n.Type == Constants.NOTIF_EX_PROPS_UPDATED && n.JobID == SURVEY);

                    // The privilege is removed from the live configuration, so the next save in
                    // this same session is refused. The refusal message must equal the resource
                    // text, and the stored value must stay unchanged.
                    s.Database.ConfigurationManager.GetUserGroup("Editors").RemovePrivilege(Constants.PRIV_UPDATE_PROPS);
                    Box(s, REMARKS).Text = "not stored";
                    Assert.Equal(Resources("InsufficientPrivilege"), Ui.Answer(() => s.View.Save(), DialogResult.OK));
                    Assert.Equal("North side walked", Stored(s, SURVEY, REMARKS));
                    // The refused edit is still pending, so it is discarded to leave the panel
                    // clean.
                    Discard(s);
                }
            });
        }

        [Fact]
        public void RequiredPropertyLeftEmptyRefusesToSave()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    ShowTab(s);
                    Select(s, SURVEY);
                    Box(s, 0).Text = "";
                    Box(s, REMARKS).Text = "changed";
                    // The save is refused and the message names the empty property. The remarks
                    // change is not stored either, since the field is still DBNull.
                    string message = Ui.Answer(() => s.View.Save(), DialogResult.OK);
                    Assert.Contains("Site contact", message);
                    Assert.Equal("Bilal Khan", Stored(s, SURVEY, 0));
                    Assert.Equal(DBNull.Value, Stored(s, SURVEY, REMARKS));
                    Discard(s);
                }
            });
        }

        [Fact]
        public void TableListFillsTheNextLevelAndStoresTheLastChoice()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    ShowTab(s);
                    Select(s, SURVEY);
                    // Stored N-SHE: North / Shelbyville; the one-level list shows S-CAP as Capital City.
                    Assert.Equal(new[] { "North", "South", "East" }, List(s, ZONE, 0).Items.Cast<object>().Select(i => i.ToString()));
                    Assert.Equal("North", List(s, ZONE, 0).SelectedItem);
                    Assert.Equal("Shelbyville", List(s, ZONE, 1).SelectedItem.ToString());
                    Assert.Equal("Capital City", List(s, CREW_BASE, 0).SelectedItem.ToString());
                    Assert.False(Panel(s).IsDirty);

                    // Changing level 0 refills level 1 with only the matching entries and clears
                    // its selection. Picking index 1 then shows its code, here S-OGD, in the
                    // editor's first control.
                    List(s, ZONE, 0).SelectedItem = "South";
                    Assert.Equal(new[] { "Capital City", "Ogdenville" }, List(s, ZONE, 1).Items.Cast<object>().Select(i => i.ToString()));
                    Assert.Null(List(s, ZONE, 1).SelectedItem);
                    List(s, ZONE, 1).SelectedIndex = 1;
                    Assert.Equal("Zone (CODE: S-OGD)", Editors(s)[ZONE].Controls[0].Text);
                    // FindStringExact locates the "Brockway" entry by its exact text, so that
                    // entry is selected rather than a fixed index.
                    List(s, CREW_BASE, 0).SelectedIndex = List(s, CREW_BASE, 0).FindStringExact("Brockway");
                    Assert.True(Panel(s).IsDirty);

                    s.View.Save();
                    // The save stores each list's code rather than the displayed name, for example
                    // S-OGD and E-BRO.
                    Assert.Equal("S-OGD", Stored(s, SURVEY, ZONE));
                    Assert.Equal("E-BRO", Stored(s, SURVEY, CREW_BASE));

                    // A level with a single match is chosen at once.
                    List(s, ZONE, 0).SelectedItem = "East";
                    Assert.Equal("Brockway", List(s, ZONE, 1).SelectedItem.ToString());
                    Assert.Equal("Zone (CODE: E-BRO)", Editors(s)[ZONE].Controls[0].Text);
                    Discard(s);
                }
            });
        }

        [Fact]
        public void BrowseButtonsFillTheFileAndFolderBoxes()
        {
            Ui.Run(() =>
            {
                using (HostSession s = new HostSession())
                {
                    ShowTab(s);
                    Select(s, SURVEY);
                    // A real temporary file is created so the file dialog accepts the typed path,
                    // and it is deleted even if browsing fails.
                    string file = System.IO.Path.GetTempFileName();
                    try
                    {
                        Browse(Editors(s)[2], dialog =>
                        {
                            // The path is typed into the file dialog's editable combo box, the one
                            // whose style is not DropDownList, before Open is clicked.
                            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = file;
                            dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                        });
                    }
                    finally { System.IO.File.Delete(file); }
                    Assert.Equal(file, Box(s, 2).Text);

                    Browse(Editors(s)[3], dialog =>
                    {
                        TreeView tree = dialog.Controls.OfType<TreeView>().Single();
                        // The "Personal" node is chosen under the folder tree's first root, so the
                        // box must receive the Personal special folder path.
                        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Personal");
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    });
                    Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Box(s, 3).Text);
                    Assert.True(Panel(s).IsDirty);

                    s.View.Save();
                    // Both browsed paths must be saved exactly as they were shown in their boxes.
                    Assert.Equal(file, Stored(s, SURVEY, 2));
                    Assert.Equal(Box(s, 3).Text, Stored(s, SURVEY, 3));
                }
            });
        }

        private static string Resources(string name)
        {
            // The expected message is read from the non-public static property of the assembly's
            // Resources class, so it follows the resource text rather than a copied literal.
            Type resources = typeof(panelView).Assembly.GetType("ESRI.ArcGIS.JTXUI.Properties.Resources");
            return (string)resources.GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }
    }
}
