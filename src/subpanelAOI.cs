/*
 * Shows a job's area of interest (AOI) on an ArcGIS map control with a configurable toolbar, and
 * saves a newly drawn AOI polygon back to the job. Attach stores the application and calls
 * LoadDatabase, which builds the toolbar from configuration XML, bounds the map by the AOI feature
 * class's spatial reference domain and creates the drawing symbols. SetJob puts the job in a
 * JobCache whose loader is LoadJob; RefreshJob runs that load only while the panel is visible,
 * swapping the base map when the job type changes and listing selectable layers. Setting
 * CurrentAOI records a drawn polygon and the dirty flag, OnAfterDraw paints drawn and stored AOIs,
 * and Save validates, stores, logs and notifies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTXUI.Properties;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.JTXUI
{
    public class subpanelAOI : System.Windows.Forms.UserControl, IJTXJobPanel, IJTXAOIPanel, IJTXXMLConfiguration
    {
        #region constants
        /// <summary>
        /// Compared with a COMException's ErrorCode in LoadJob so that this failure shows the
        /// AOIMxdNotFound message instead of the raw error text.
        /// </summary>
        private const int ERROR_FILE_NOT_FOUND = -2147287038; 
        private const string CLSID_ControlsMapZoomInToolClass = "{715847B8-44DF-4A75-9949-4EDDC4D4318D}";
        private const string CLSID_ControlsMapZoomOutToolClass = "{FB09148C-ABD8-4A81-94A1-828A46A3AAE5}";
        private const string CLSID_ControlsMapZoomToLastExtentBackCommandClass = "{76116450-8419-4A6F-9B35-E6CB28A1931F}";
        private const string CLSID_ControlsMapZoomToLastExtentForwardCommandClass = "{581379E6-9DFA-4DE6-A76E-C3C62D334F3F}";
        private const string CLSID_ControlsMapPanToolClass = "{6708BC34-380B-43CA-830C-826522E08269}";
        private const string CLSID_ControlsMapFullExtentCommandClass = "{B3265D8E-69AF-495D-9599-3EE08E8D6B64}";
        private const string CLSID_ControlsSelectFeaturesToolClass = "{D03C898A-7AFF-411D-9CCF-4038B6726C26}";
        private const string CLSID_ControlsMapRefreshViewCommandClass = "{5EED531A-BFC7-4649-A52F-D0D6BD1971DA}";
        private const string CLSID_ControlsAddDataCommandClass = "{B100C679-76C5-410D-BC8D-AE9E7882A80F}";
        #endregion

        #region fields
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Hosts the job type's base map; the AOI polygons are painted over it in the foreground
        /// draw phase rather than added as layers.
        /// </summary>
        private AxMapControl m_mapControl;
        private AxToolbarControl m_toolbarControl;
        private System.Windows.Forms.ComboBox comboBox_selectableLayers;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;

        private IJTXApplication m_ipApplication;
        /// <summary>
        /// AOI feature class opened in LoadDatabase; its spatial reference domain is the bound Save
        /// checks a new AOI against, and Save skips that check while this is null.
        /// </summary>
        private IFeatureClass m_ipAOIFeatureClass;
        /// <summary>
        /// Job type whose base map is loaded; LoadJob compares IDs against it to avoid reloading
        /// the map for jobs of the same type, and reset paths shut its base map down.
        /// </summary>
        private IJTXJobType m_ipCurrentJobType;
        /// <summary>
        /// Activity logged after a successful save; stays null when the configuration defines no
        /// update-AOI activity, and Save then logs nothing.
        /// </summary>
        private IJTXActivityType m_ipAOIActivityType;
        /// <summary>
        /// The single listed layer left selectable; every other listed layer is set non-selectable
        /// when the list is built.
        /// </summary>
        private IFeatureLayer m_ipSelectableLayer;
        /// <summary>
        /// The job's stored AOI, projected into the map's spatial reference so it draws aligned;
        /// painted hatched.
        /// </summary>
        private IPolygon m_ipExistingAOIGeometry;
        private IEnvelope m_ipAOIEnvelope;
        /// <summary>
        /// Polygon drawn but not yet saved; null means there is nothing to save, and Save then only
        /// stores the job.
        /// </summary>
        private IPolygon m_ipDrawGeometry;
        private ISimpleFillSymbol m_ipFillSymbol;
        private ISimpleFillSymbol m_ipExistingFillSymbol;
        private ISimpleFillSymbol m_ipEnvelopeFillSymbol;
        /// <summary>
        /// Maps each combo box index to its layer; keys run 0..n-1 in the order layers were added,
        /// so SelectedIndex indexes it directly.
        /// </summary>
        private Dictionary<int, IFeatureLayer> m_layerLookup;
        private bool m_bIsDirty;
        private JobCache m_jobCache;
        /// <summary>
        /// Layer count OnAfterDraw compares against to notice added layers;
        /// PopulateAvailableSelectableLayers sets it to the top-level feature layer count,
        /// OnMapReplaced to the total top-level layer count.
        /// </summary>
        private int m_layerCount;
        /// <summary>
        /// Must be set before LoadDatabase runs, since LoadCommands parses it to build the toolbar.
        /// </summary>
        private string m_strConfigurationXML;
        /// <summary>
        /// Stays at no-overlap until LoadDatabase reads the configured rule.
        /// </summary>
        private aoiOverlapType m_aoiOverlapType = aoiOverlapType.aoiOverlapType_NoOverlap;
        /// <summary>
        /// Placeholder map assigned whenever the control has to let go of a job type's base map.
        /// </summary>
        private IMap m_EmptyMap = new MapClass();
        #endregion

        /// <summary>
        /// The panel starts disabled until a job loads; the cache is given LoadJob as its loader
        /// delegate, which is the only place LoadJob is referenced.
        /// </summary>
        public subpanelAOI()
        {
            InitializeComponent();
            this.Enabled = false;

            m_jobCache = new JobCache(new JobLoader(LoadJob));
        }

        ~subpanelAOI()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout; it also wires the OnMapReplaced, OnAfterDraw, combo box and
        /// VisibleChanged handlers this class relies on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelAOI));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.m_mapControl = new ESRI.ArcGIS.Controls.AxMapControl();
            this.m_toolbarControl = new ESRI.ArcGIS.Controls.AxToolbarControl();
            this.comboBox_selectableLayers = new System.Windows.Forms.ComboBox();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_mapControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_toolbarControl)).BeginInit();
            this.SuspendLayout();
            // 
            // m_mapControl
            // 
            resources.ApplyResources(this.m_mapControl, "m_mapControl");
            this.m_mapControl.Name = "m_mapControl";
            this.m_mapControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_mapControl.OcxState")));
            this.m_mapControl.OnMapReplaced += new ESRI.ArcGIS.Controls.IMapControlEvents2_Ax_OnMapReplacedEventHandler(this.m_mapControl_OnMapReplaced);
            this.m_mapControl.OnAfterDraw += new ESRI.ArcGIS.Controls.IMapControlEvents2_Ax_OnAfterDrawEventHandler(this.m_mapControl_OnAfterDraw);
            // 
            // m_toolbarControl
            // 
            resources.ApplyResources(this.m_toolbarControl, "m_toolbarControl");
            this.m_toolbarControl.Name = "m_toolbarControl";
            this.m_toolbarControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_toolbarControl.OcxState")));
            // 
            // comboBox_selectableLayers
            // 
            resources.ApplyResources(this.comboBox_selectableLayers, "comboBox_selectableLayers");
            this.comboBox_selectableLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_selectableLayers.FormattingEnabled = true;
            this.comboBox_selectableLayers.Name = "comboBox_selectableLayers";
            this.comboBox_selectableLayers.SelectedIndexChanged += new System.EventHandler(this.comboBox_selectableLayers_SelectedIndexChanged);
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            appearance1.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance1.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.ultraLabel1.Appearance = appearance1;
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // subpanelAOI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.comboBox_selectableLayers);
            this.Controls.Add(this.m_toolbarControl);
            this.Controls.Add(this.m_mapControl);
            this.DoubleBuffered = true;
            this.Name = "subpanelAOI";
            this.VisibleChanged += new System.EventHandler(this.subpanelAOI_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.m_mapControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_toolbarControl)).EndInit();
            this.ResumeLayout(false);
        }

        #region IJTXJobPanel Members

        public string Caption
        {
            get { return Resources.DefaultAOICaption; }
        }

        public string Title
        {
            get { return Resources.DefaultAOITitle; }
        }

        public IJTXDatabase Database
        {
            // Reads through m_ipApplication, so it only works after Attach.
            get { return m_ipApplication.CurrentDatabase; }
        }

        public string Tooltip
        {
            get { return Resources.DefaultAOITitle; }
        }

        public Image Icon
        {
            get
            {
                // The resource bitmap has white made transparent on every call before it is
                // returned.
                Bitmap bmp = Resources.tab_area_of_interest;
                if (bmp != null)
                {
                    bmp.MakeTransparent(Color.White);
                    return bmp;
                }
                return null;
            }
        }

        public bool IsDirty
        {
            get { return m_bIsDirty; }
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public bool CanRedo
        {
            get { return false; }
        }

        public bool CanSave
        {
            // Saving needs both an unsaved change and the current user being a valid editor of the
            // cached job.
            get { return m_bIsDirty && ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob); }
        }

        public void SetJob(IJTXJob ipJob)
        {
            // A null job resets and disables the panel instead of loading.
            if (ipJob != null)
            {
                m_jobCache.CachedJob = ipJob;
                RefreshJob();
            }
            else
            {
                ResetPanel();
            }
        }

        public void SetJobs(List<IJTXJob> jobs)
        {
            // A list of jobs is not shown; the panel is reset and disabled.
            ResetPanel();
        }

        public void RefreshJob()
        {
            try
            {
                // While hidden nothing loads; the job stays cached and VisibleChanged refreshes it
                // once the panel is shown.
                if (this.Visible)
                {
                    this.Enabled = true;
                    m_jobCache.LoadCachedJob();
                    m_bIsDirty = false;
                }
            }
            catch (Exception)
            {
                // A failed load leaves the panel disabled and passes the error to the caller.
                this.Enabled = false;
                throw;
            }
        }

        public void Save()
        {
            IJTXJob ipJob = m_jobCache.CachedJob;
            try
            {
                // if the edit AOI is not enabled, to avoid the AOI extent being 
                // overwritten as empty, jump out immediately
                if (m_ipDrawGeometry == null)
                {
                    // Stores the job as it is, so pending job changes are still saved while the
                    // stored AOI is untouched.
                    ipJob.Store();
                    m_bIsDirty = false;
                    return;
                }

                // Checked only after the early return, so a save without a new AOI needs no AOI
                // privilege.
                if (!ConfigurationCache.HasPrivilege(Constants.PRIV_MANAGE_AOI))
                {
                    MessageBox.Show(Resources.InsufficientPrivilege);
                    return;
                }

                IPolygon ipTempPolygon = null;

                if (m_ipDrawGeometry != null)
                {
                    // The job is given a clone, so the stored AOI is a separate polygon from the
                    // drawing.
                    IClone ipClone = m_ipDrawGeometry as IClone;
                    ipTempPolygon = ipClone.Clone() as IPolygon;
                }
                else if (m_ipDrawGeometry is IEnvelope)
                {
                    ipTempPolygon = MapUtilities.CreatePolyFromEnv(m_ipDrawGeometry as IEnvelope);
                }

                if (ipTempPolygon == null)
                {
                    MessageBox.Show(Resources.AOINotPolygon);
                    return;
                }

                if (m_ipAOIFeatureClass != null)
                {
                    // The domain envelope and a projected clone of the polygon are put in the
                    // feature class's spatial reference so Within compares like coordinates; an
                    // AOI reaching outside the domain aborts the save with AOIOutOfBound.
                    IGeometry ipEnvelopeGeometry = m_ipAOIEnvelope;
                    IGeoDataset ipGeoDS = m_ipAOIFeatureClass as IGeoDataset;
                    ipEnvelopeGeometry.SpatialReference = ipGeoDS.SpatialReference;

                    IClone ipClone = ipTempPolygon as IClone;
                    IGeometry ipLocalPolygon = ipClone.Clone() as IGeometry;
                    ipLocalPolygon.Project(ipGeoDS.SpatialReference);

                    IRelationalOperator ipRelOp = ipLocalPolygon as IRelationalOperator;

                    if (ipRelOp.Within(ipEnvelopeGeometry) == false)
                    {
                        throw new System.Exception(Resources.AOIOutOfBound);
                    }
                }

                // Unless overlap is allowed, the job's own type and ID go to DoesAOIOverlap with
                // the rule, and a reported overlap aborts the save before anything is stored.
                if (m_aoiOverlapType != aoiOverlapType.aoiOverlapType_AllowOverlap)
                {
                    if (MapUtilities.DoesAOIOverlap(m_ipApplication.CurrentDatabase, 
                                                    m_jobCache.CachedJob.JobType.ID, 
                                                    m_jobCache.CachedJob.ID, 
                                                    m_ipAOIFeatureClass, 
                                                    ipTempPolygon, 
                                                    m_aoiOverlapType))
                    {
                        throw new Exception(Resources.AOIOverlap);
                    }
                }

                // Set on the job before Store; the catch below writes the previous AOI back if
                // Store fails.
                ipJob.AOIExtent = ipTempPolygon;

                // If Store fails, the previous AOI is written back and stored again. The error is
                // shown, not rethrown, so the caller does not roll the database back a second
                // time, and the drawing stays unsaved with nothing logged or sent.
                try
                {
                    ipJob.Store();
                    // After a successful store the new polygon becomes the existing AOI, projected
                    // into the map's spatial reference so it draws in place.
                    m_ipExistingAOIGeometry = ipTempPolygon;

                    if ((m_ipExistingAOIGeometry != null) && ((m_mapControl.SpatialReference) != null))
                    {
                        m_ipExistingAOIGeometry.Project(m_mapControl.SpatialReference);
                    }

                    m_bIsDirty = false;
                }
                catch (Exception eError)
                {
                    //this means that the transaction has failed
                    //reset the AOI geometry
                    System.Windows.Forms.MessageBox.Show(this, eError.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    
                    ipJob.AOIExtent = m_ipExistingAOIGeometry;
                    ipJob.Store();

                    // DO NOT THROW, so that the database will not be rolledback a second time
                    return;
                }

                // Cleared only after a successful store, so OnAfterDraw paints just the stored AOI
                // and a later Save without drawing takes the early path.
                m_ipDrawGeometry = null;

                // Activity and Notificaiton
                if (m_ipAOIActivityType != null)
                {
                    ipJob.LogJobAction(m_ipAOIActivityType, null, "");
                }
                JobUtilities.SendNotification(Constants.NOTIF_AOI_UPDATED, m_ipApplication.CurrentDatabase, ipJob, null);

                // Refresh before raising OnJobUpdated, so the map already shows the stored AOI
                // when listeners run.
                m_mapControl.ActiveView.Refresh();

                if (OnJobUpdated != null)
                {
                    OnJobUpdated(this, new JobUpdatedEventArgs());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Event declaration
        //
        // Summary:
        //     Occurs whenever the AOI panel is actually updating and storing a new AOI.
        public event OnJobUpdatedEventHandler OnJobUpdated;

        //
        // Summary:
        //     Occurs whenever the AOI panel is aware of changes to the AOI extent.
        public event OnJobInvalidatedEventHandler OnJobInvalidated; 
        #endregion

        public void Undo()
        {
            // Matches CanUndo returning false; calling it always throws.
            throw new System.Exception(Resources.MethodNotImplemented);
        }

        public void Redo()
        {
            // Matches CanRedo returning false; calling it always throws.
            throw new System.Exception(Resources.MethodNotImplemented);
        }

        // Attach
        public void Attach(IJTXApplication ipApplication)
        {
            // The reset drops any job and base map from an earlier application before the database
            // is reloaded.
            this.ResetPanel();

            // The shutdown handler is subscribed only on the first Attach; later calls just
            // replace the application reference.
            if (m_ipApplication == null)
            {
                m_ipApplication = ipApplication;
                m_ipApplication.OnApplicationShutdown += new OnApplicationShutdownEventHandler(m_ipApplication_OnApplicationShutdown);
            }
            else
            {
                m_ipApplication = ipApplication;
            }

            this.LoadDatabase();
        }

        private void m_ipApplication_OnApplicationShutdown(EventArgs e)
        {
            // On shutdown the panel drops the job, empties the map, shuts down and releases the
            // job type's base map; all errors are swallowed so shutdown continues.
            try
            {
                this.Enabled = false;

                m_jobCache.CachedJob = null;
                m_mapControl.ClearLayers();
                m_mapControl.Map = m_EmptyMap;

                m_bIsDirty = false;
                if (m_ipCurrentJobType != null)
                {
                    IJTXJobTypeShutdown ipJobTypeShutdown = m_ipCurrentJobType as IJTXJobTypeShutdown;
                    ipJobTypeShutdown.ShutdownAOIBaseMap();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ipCurrentJobType);
                    m_ipCurrentJobType = null;
                }
            }
            catch (Exception)
            {
            }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Resolves the command as a .NET or COM toolbar item; a command that cannot be created is
        /// skipped without a message. Configurable commands get the command element's inner XML,
        /// AOI commands are attached to this panel, and each is appended at the end of the toolbar
        /// as an icon.
        /// </summary>
        private void AddCommandToToolbar(bool bDotNet, string strAssembly, string strClassName, bool bStartGroup, string innerXML)
        {
            ICommand ipCommand;

            if (bDotNet)
            {
                ipCommand = SystemUtilities.GetDotNetToolbarItem(strAssembly, strClassName);
            }
            else
            {
                ipCommand = SystemUtilities.GetCOMToolbarItem(strClassName);
            }
            if (ipCommand != null)
            {
                if (ipCommand is IJTXXMLConfiguration)
                {
                    ((IJTXXMLConfiguration)(ipCommand)).ConfigurationXML = innerXML;
                }

                if (ipCommand is IJTXAOICommand)
                {
                    ((IJTXAOICommand)(ipCommand)).Attach(this);
                }

                m_toolbarControl.AddItem(ipCommand, -1, -1, bStartGroup, 0, esriCommandStyles.esriCommandStyleIconOnly);
            }
        }

        /// <summary>
        /// Rebuilds the toolbar from every CONFIGURATION/COMMANDS/COMMAND element in document
        /// order. A missing attribute reads as an empty string, so a command with no type is loaded
        /// as COM and one with no start_group starts no group. The comparison ignores case:
        /// type="dotNet" upper-cases to "DOTNET" and selects the .NET path.
        /// </summary>
        private void LoadCommands()
        {
            Stream oStream = TextUtilities.ConvertStringToStream(m_strConfigurationXML);
            XmlTextReader xmlReader = new XmlTextReader(oStream);
            XPathDocument XMLDoc = new XPathDocument(xmlReader);
            XPathNavigator Nav = XMLDoc.CreateNavigator();
            XPathNodeIterator nodeIter = Nav.Select("//CONFIGURATION/COMMANDS/COMMAND");
            m_toolbarControl.RemoveAll();

            while (nodeIter.MoveNext())
            {
                XPathNavigator NavCurrent = nodeIter.Current;
                string strType = NavCurrent.GetAttribute("type", "");
                string strClass = NavCurrent.GetAttribute("class_name", "");
                string strAssembly = NavCurrent.GetAttribute("assembly_source", "");
                string strStartGroup = NavCurrent.GetAttribute("start_group", "");

                bool bDotNet = strType.ToUpper() == "DOTNET";
                bool bStartGroup = strStartGroup.ToUpper() == "TRUE";
                AddCommandToToolbar(bDotNet, strAssembly, strClass, bStartGroup, NavCurrent.InnerXml);
            }
        }

        /// <summary>
        /// Does nothing without a current database. Errors are shown in a message box instead of
        /// thrown, which can leave the symbols uncreated; OnAfterDraw checks for that.
        /// </summary>
        protected void LoadDatabase()
        {
            if (m_ipApplication.CurrentDatabase != null)
            {
                try
                {
                    // commands will be loaded only once, when the map control toolbar is empty
                    if (m_toolbarControl.Count == 0)
                    {
                        LoadCommands();
                    }

                    // set up the map control
                    m_toolbarControl.SetBuddyControl(m_mapControl);
                    // Rebuilt from the RGB parts only, giving the toolbar an opaque copy of the
                    // panel's colour.
                    m_toolbarControl.BackColor = Color.FromArgb(BackColor.R, BackColor.G, BackColor.B);

                    // Keep a reference to the AOI activity type.
                    if (ConfigurationCache.GetActivityTypeNames().ContainsKey(ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_UPDATE_AOI))
                    {
                        m_ipAOIActivityType = ConfigurationCache.GetActivityTypeNames()[ESRI.ArcGIS.JTX.Utilities.Constants.ACTTYPE_UPDATE_AOI];
                    }
                    else
                    {
                        m_ipAOIActivityType = null;
                    }

                    // The AOI feature class is opened from the JTX workspace under its
                    // database-qualified name.
                    IFeatureWorkspace ipJTXWorkspace = m_ipApplication.CurrentDatabase.JTXWorkspace as IFeatureWorkspace;
                    m_ipAOIFeatureClass = ipJTXWorkspace.OpenFeatureClass(m_ipApplication.CurrentDatabase.QualifyDatasetName(Constants.FEATCLASS_AOI));

                    if (m_ipAOIFeatureClass != null)
                    {
                        IGeoDataset ipGeoDS = (IGeoDataset)m_ipAOIFeatureClass;

                        ISpatialReference ipSpatialReference = ipGeoDS.SpatialReference;

                        // The envelope spans the whole domain of the feature class's spatial
                        // reference; it becomes the map's full and current extent, and Save uses
                        // it as the bound for new AOIs.
                        double xMin = 0, xMax = 0, yMin = 0, yMax = 0;
                        ipSpatialReference.GetDomain(out xMin, out xMax, out yMin, out yMax);

                        m_ipAOIEnvelope = new EnvelopeClass();
                        m_ipAOIEnvelope.XMin = xMin;
                        m_ipAOIEnvelope.XMax = xMax;
                        m_ipAOIEnvelope.YMin = yMin;
                        m_ipAOIEnvelope.YMax = yMax;
                        m_ipAOIEnvelope.SpatialReference = ipSpatialReference;
                        m_mapControl.FullExtent = m_ipAOIEnvelope;
                        m_mapControl.Extent = m_ipAOIEnvelope;
                        m_mapControl.SpatialReference = ipSpatialReference;
                    }
                    else
                    {
                        // Loading goes on after this message, so the overlap rule and symbols are
                        // still set while m_ipAOIEnvelope keeps any earlier value.
                        MessageBox.Show(this, Resources.MsgAOIFeatureClassNotFound, "AOI Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    m_aoiOverlapType = ConfigurationCache.AOIOverlapType;

                    CreateAOISymbols();
                }
                catch (Exception eError)
                {
                    System.Windows.Forms.MessageBox.Show(this, eError.Message, Resources.AOIError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void LoadJob(IJTXJob ipJob)
        {
            if (ipJob != null)
            {
                try
                {
                    // Re-enabled here because ResetPanel disables the toolbar.
                    m_toolbarControl.Enabled = true;

                    // The base map is replaced only when there is no current job type or the new
                    // job's type ID differs; jobs of the same type reuse the loaded map and its
                    // layer list.
                    if (m_ipCurrentJobType == null || ipJob.JobType.ID != m_ipCurrentJobType.ID)
                    {
                        if (m_ipCurrentJobType != null)
                        {
                            // The empty map is put in the control before the old base map is shut
                            // down, so the control never holds a map that has been shut down.
                            m_mapControl.Map = m_EmptyMap;

                            IJTXJobTypeShutdown ipJobTypeShutdown = m_ipCurrentJobType as IJTXJobTypeShutdown;
                            ipJobTypeShutdown.ShutdownAOIBaseMap();
                        }

                        m_ipCurrentJobType = ipJob.JobType;

                        IMap ipMap = null;
                        IMap ipCustomMap = m_ipCurrentJobType.AOIBaseMap;

                        if (ipCustomMap != null)
                        {
                            ipMap = ipCustomMap;
                        }
                        else
                        {
                            // A job type without an AOI base map gets a new empty map, so the
                            // panel still works with no layers.
                            ipMap = new MapClass();
                        }

                        // Load the job type's base map
                        LoadLayersIntoMap(ipMap);

                        // collect the selectable feature layers of the map.
                        m_layerLookup = this.PopulateAvailableSelectableLayers(ipMap);
                    }

                    // Each load takes the stored AOI from the job and discards any unsaved
                    // drawing, even when the base map was kept.
                    m_ipExistingAOIGeometry = ipJob.AOIExtent;

                    m_ipDrawGeometry = null;

                    if ((m_ipExistingAOIGeometry != null) && ((m_mapControl.SpatialReference) != null))
                    {
                        m_ipExistingAOIGeometry.Project(m_mapControl.SpatialReference);
                    }

                    // zoom to existing AOI extent only after project.
                    if (m_ipExistingAOIGeometry != null && ConfigurationCache.ZoomToAOI)
                    {
                        m_mapControl.ActiveView.Extent = m_ipExistingAOIGeometry.Envelope;
                    }

                    m_mapControl.Refresh();
                }
                catch (Exception eError)
                {
                    // A COM file-not-found error gets the AOIMxdNotFound message; any other
                    // failure shows its own text. Neither is rethrown.
                    String strErrorMessage = null;
                    System.Runtime.InteropServices.COMException comError = eError as System.Runtime.InteropServices.COMException;

                    if (comError != null && comError.ErrorCode == ERROR_FILE_NOT_FOUND)
                    {
                        strErrorMessage = Resources.AOIMxdNotFound;
                    }
                    else
                    {
                        strErrorMessage = eError.Message;
                    }
                    System.Windows.Forms.MessageBox.Show(this, strErrorMessage, Resources.AOIError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Clears and refills the combo box, selects the first listed layer and makes it the only
        /// selectable one, and records the top-level feature layer count. Example: three top-level
        /// feature layers with the middle one invisible; index 2 is listed as 0, index 1 is
        /// skipped, index 0 is listed as 1, and m_layerCount becomes 3.
        /// </summary>
        private Dictionary<int, IFeatureLayer> PopulateAvailableSelectableLayers(IMap ipMap)
        {
            Dictionary<int, IFeatureLayer> layerLookup = new Dictionary<int, IFeatureLayer>();

            int iLayerCount = ipMap.LayerCount;
            ILayer ipLayer = null;

            comboBox_selectableLayers.Items.Clear();

            // Layers are walked from the last index down, and group layers recursively the same
            // way. The top-level feature layers, listed or not, are counted as OnAfterDraw counts
            // them.
            int iFeatureLayerCount = 0;
            for (int i = iLayerCount - 1; i >= 0; i--)
            {
                ipLayer = ipMap.get_Layer(i);
                AddLayerToList(ipLayer, ref layerLookup);
                if (ipLayer is IFeatureLayer)
                    iFeatureLayerCount++;
            }

            if (comboBox_selectableLayers.Items.Count > 0)
            {
                comboBox_selectableLayers.SelectedIndex = 0;
                // Read from the new lookup, because m_layerLookup is only replaced by the caller
                // after this returns.
                m_ipSelectableLayer = layerLookup[0];

                if (m_ipSelectableLayer != null)
                {
                    m_ipSelectableLayer.Selectable = true;
                }
            }

            m_layerCount = iFeatureLayerCount;

            return layerLookup;
        }

        /// <summary>
        /// A feature layer is listed only if it has a feature class and is selectable and visible;
        /// each listed layer is made non-selectable, so the chosen one is later the only selectable
        /// layer. The combo box index returned by Items.Add is the dictionary key, keeping keys
        /// contiguous from 0.
        /// </summary>
        private void AddLayerToList(ILayer ipLayer, ref Dictionary<int, IFeatureLayer> layerLookup)
        {
            if (ipLayer is IFeatureLayer)
            {
                IFeatureLayer ipFeatureLayer = ipLayer as IFeatureLayer;
                if (ipFeatureLayer.FeatureClass != null && ipFeatureLayer.Selectable && ipFeatureLayer.Visible)
                {
                    int index = comboBox_selectableLayers.Items.Add(ipFeatureLayer.Name);
                    ipFeatureLayer.Selectable = false;

                    layerLookup.Add(index, ipFeatureLayer);
                }
            }
            else if (ipLayer is IGroupLayer)
            {
                // Children of a group layer are walked last to first and recursed into, so nested
                // groups are flattened into the same list.
                ICompositeLayer ipGroupLayer = (ICompositeLayer)ipLayer;
                for (int i = ipGroupLayer.Count - 1; i >= 0; i--)
                {
                    ILayer ipChildLayer = ipGroupLayer.get_Layer(i);
                    AddLayerToList(ipChildLayer, ref layerLookup);
                }
            }
        }

        private void LoadLayersIntoMap(IMap ipMap)
        {
            // Setting Map raises OnMapReplaced, which sets m_layerCount; in LoadJob,
            // PopulateAvailableSelectableLayers then overwrites that count.
            m_mapControl.Map = ipMap;
        }

        private void LoadLayersIntoMap(Dictionary<int, IFeatureLayer> layerLookup)
        {
            foreach (ILayer ipLayer in layerLookup.Values)
            {
                m_mapControl.AddLayer(ipLayer);
            }
        }

        protected void ResetPanel()
        {
            // Disables the panel and toolbar, drops the cached job and clears the dirty flag; the
            // layer lookup and AOI geometries are left as they were until the next LoadJob
            // replaces them.
            this.Enabled = false;

            m_jobCache.CachedJob = null;

            m_mapControl.Map = m_EmptyMap;

            // As in LoadJob, the job type's base map is shut down once the control no longer
            // holds it, so the next job of that type loads it afresh.
            if (m_ipCurrentJobType != null)
            {
                IJTXJobTypeShutdown ipJobTypeShutdown = m_ipCurrentJobType as IJTXJobTypeShutdown;
                ipJobTypeShutdown.ShutdownAOIBaseMap();
            }

            m_bIsDirty = false;
            m_ipCurrentJobType = null;
            m_toolbarControl.Enabled = false;
        }

        /// <summary>
        /// Builds three symbols from the configured AOI colour. The drawn polygon gets a fill with
        /// transparency 0, so only its 2-point outline shows; the stored AOI gets a
        /// backward-diagonal hatch in that colour with the same outline settings; the domain
        /// envelope gets a dotted 0.8-point outline and no fill.
        /// </summary>
        private void CreateAOISymbols()
        {
            m_ipFillSymbol = new SimpleFillSymbolClass();
            IColor ipFillColor = new RgbColorClass();
            ipFillColor.Transparency = 0;
            m_ipFillSymbol.Color = ipFillColor;

            ISimpleLineSymbol ipOutlineSym = new SimpleLineSymbolClass();
            ipFillColor = new RgbColorClass();
            ipFillColor.RGB = ConfigurationCache.AOISelectedFillColor;
            ipOutlineSym.Color = ipFillColor;
            ipOutlineSym.Width = 2;
            m_ipFillSymbol.Outline = ipOutlineSym;

            // Existing AOI symbol.
            m_ipExistingFillSymbol = new SimpleFillSymbolClass();
            ipFillColor = new RgbColorClass();
            ipFillColor.RGB = ConfigurationCache.AOISelectedFillColor;
            m_ipExistingFillSymbol.Color = ipFillColor;
            m_ipExistingFillSymbol.Outline = ipOutlineSym;
            m_ipExistingFillSymbol.Style = esriSimpleFillStyle.esriSFSBackwardDiagonal;

            // envelope of AOI feature class.
            m_ipEnvelopeFillSymbol = new SimpleFillSymbolClass();
            ipOutlineSym = new SimpleLineSymbolClass();
            ipOutlineSym.Width = 0.8;
            ipOutlineSym.Color = ipFillColor;
            ipOutlineSym.Style = esriSimpleLineStyle.esriSLSDot;
            m_ipEnvelopeFillSymbol.Outline = ipOutlineSym;
            m_ipEnvelopeFillSymbol.Style = esriSimpleFillStyle.esriSFSNull;
        }

        private void m_mapControl_OnAfterDraw(object sender, IMapControlEvents2_OnAfterDrawEvent e)
        {
            // Shapes are drawn only in the foreground phase, so redrawing that phase alone
            // repaints the AOIs without redrawing the base map.
            if (e.viewDrawPhase == (int)esriViewDrawPhase.esriViewForeground)
            {
                try
                {
                    // The cached button flags follow whether there is a drawn AOI and a stored AOI
                    // at each foreground draw.
                    ConfigurationCache.ShowSelectedAOIButton = m_ipDrawGeometry != null;
                    ConfigurationCache.ShowCurrentAOIButton = m_ipExistingAOIGeometry != null;

                    if (m_ipFillSymbol != null)
                    {
                        // The drawn polygon is painted first and the stored AOI after it, so where
                        // they overlap the hatch lies on top.
                        if (m_ipDrawGeometry != null)
                        {
                            object objFillSym = m_ipFillSymbol;
                            m_mapControl.DrawShape(m_ipDrawGeometry, ref objFillSym);
                        }

                        if (m_ipExistingAOIGeometry != null)
                        {
                            object objFillSym = m_ipExistingFillSymbol;
                            m_mapControl.DrawShape(m_ipExistingAOIGeometry, ref objFillSym);
                        }
                    }
                }
                catch (Exception eError)
                {                    
                    System.Windows.Forms.MessageBox.Show(this, eError.Message, Resources.AOIError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            //NOTE: set map layer selectability if it is a new layer added to map.
            IMap ipMap = m_mapControl.Map;
            // Runs after every draw phase: counts top-level feature layers and, when there are
            // more than m_layerCount, rebuilds the list. Example: m_layerCount is 3 and a fourth
            // feature layer is added; 4 > 3, the listed layers are all made selectable again, and
            // the rebuild sets m_layerCount to 4.
            int iLayerCount = ipMap.LayerCount;
            int iExistingLayerCount = 0;
            for (int i = 0; i < iLayerCount; i++)
            {
                ILayer ipLayer = ipMap.get_Layer(i);

                if (ipLayer is IFeatureLayer)
                {
                    iExistingLayerCount++;
                }
            }

            if (iExistingLayerCount > m_layerCount)
            {
                // Indexing 0..Count-1 relies on the lookup's keys being contiguous, as
                // AddLayerToList makes them.
                for (int i = 0; i < m_layerLookup.Count; i++)
                {
                    m_layerLookup[i].Selectable = true;
                }

                m_layerLookup = this.PopulateAvailableSelectableLayers(ipMap);
            }            
        }

        private void comboBox_selectableLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_layerLookup != null)
            {
                try
                {
                    // Only one layer is selectable at a time: the previous choice is made
                    // non-selectable before the newly chosen layer is made selectable.
                    if (m_layerLookup.Count > 0 && comboBox_selectableLayers.SelectedIndex >= 0)
                    {
                        if (m_ipSelectableLayer != null)
                        {
                            m_ipSelectableLayer.Selectable = false;
                        }

                        m_ipSelectableLayer = m_layerLookup[comboBox_selectableLayers.SelectedIndex];
                        if (m_ipSelectableLayer != null)
                        {
                            m_ipSelectableLayer.Selectable = true;
                        }
                    }
                }
                catch (Exception eError)
                {
                    System.Windows.Forms.MessageBox.Show(this, eError.Message, Resources.AOIError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void subpanelAOI_VisibleChanged(object sender, EventArgs e)
        {
            // don't allow the AOI to resetPanel when closing the jobview, cause it will reset the GeoView too.
            if (this.Visible && !m_bIsDirty && !this.Disposing && m_jobCache != null && m_jobCache.IsJobCached)
            {
                RefreshJob();
            }
        }

        #region IJTXAOIPanel Members    
        public void Refresh(ESRI.ArcGIS.Carto.esriViewDrawPhase drawPhase)
        {
            // Redraws only the given phase, with no extra data and the whole area.
            m_mapControl.Refresh(drawPhase, null, null);
        }

        public IJTXApplication Application
        {
            get { return m_ipApplication; }
        }

        public IJTXJob CurrentJob
        {
            get { return m_jobCache.CachedJob; }
        }

        public ILayer CurrentSelectedLayer
        {
            get { return m_ipSelectableLayer; }
        }

        public List<ILayer> Layers
        {
            get
            {
                // Returns a new list of the listed layers in dictionary enumeration order;
                // changing the list does not change the panel's lookup.
                List<ILayer> layers = new List<ILayer>();

                foreach (KeyValuePair<int, IFeatureLayer> oLayer in m_layerLookup)
                {
                    layers.Add(oLayer.Value);
                }

                return layers;
            }
        }

        public IPolygon CurrentAOI
        {
            get
            {
                // An unsaved drawing takes precedence; otherwise the stored AOI is returned, which
                // may be null.
                if (m_ipDrawGeometry != null)
                {
                    return m_ipDrawGeometry;
                }
                else
                {
                    return m_ipExistingAOIGeometry;
                }
            }
            set
            {
                // Projects the given polygon in place when it and the map both have a spatial
                // reference; without either it is kept as given.
                if (value != null && m_mapControl.Map.SpatialReference != null && value.SpatialReference != null)
                {
                    value.Project(m_mapControl.Map.SpatialReference);
                }
                m_ipDrawGeometry = value;

                // Reads the cached job, so this setter needs a job to be loaded.
                IPolygon ipJobAOI = m_jobCache.CachedJob.AOIExtent;
                // if there is new AOI, or if the old AOI is null and the new AOI is not
                // set the dirty flag
                if (m_ipDrawGeometry != null)
                {
                    m_bIsDirty = true;
                }
                else if (m_ipExistingAOIGeometry != null && ipJobAOI == null)
                {
                    m_bIsDirty = true;
                    m_ipExistingAOIGeometry = null;
                }
                else
                {
                    m_bIsDirty = false;
                }
                // Only the foreground phase is redrawn, which is where OnAfterDraw paints the AOI
                // shapes.
                m_mapControl.Refresh(esriViewDrawPhase.esriViewForeground, null, null);
            }
        }

        public string ConfigurationXML
        {
            set { m_strConfigurationXML = value; }
        } 
        #endregion

        /// <summary>
        /// get the layer number whenever the map is replaced.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_mapControl_OnMapReplaced(object sender, IMapControlEvents2_OnMapReplacedEvent e)
        {
            // Counts every top-level layer, feature layer or not; on the LoadJob path
            // PopulateAvailableSelectableLayers replaces this count with the feature layer count.
            m_layerCount = 0;
            if (m_mapControl.Map != null)
            {
                m_layerCount = m_mapControl.Map.LayerCount;
            }
        }

        /// <summary>
        /// Specifies whether or not the currently loaded job can be edited.
        /// </summary>
        public bool Editable
        {
            get
            {
                // no cache, no job, no edit
                if (m_jobCache == null)
                {
                    return false;
                }
                if (m_jobCache.CachedJob == null)
                {
                    return false;
                }

                // job completed, no edit
                if (m_jobCache.CachedJob.Stage == jtxJobStage.jtxJobStageClosed)
                {
                    return false;
                }

                // cache situation is valid, return if it is editor of the job
                return ConfigurationCache.IsValidEditorOfJob(m_jobCache.CachedJob);
            }
        }

        #region IJTXJobPanel Members


        string IJTXJobPanel.Name
        {
            get
            {
                // Gives the interface member the control's own Name.
                return this.Name;
            }
        }

        #endregion
    }
}
