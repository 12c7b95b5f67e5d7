/*
 * Hosts job panels and job-results panels inside docked, grouped and floating areas owned by a
 * sub-view manager. The layout comes from the XML given to AttachProperties. When an override is
 * allowed and a per-user file exists under the application-data folder, that file is used instead.
 * The XML is either the nested DOCKAREAS format or a flat PANELS list, and each panel is loaded
 * from an assembly by reflection, attached to the application and registered for events. A
 * selection change in a results panel is fanned out to the job panels and the other results
 * panels, and a job update in one job panel refreshes the others. Loading logs through
 * m_ipApplication.CurrentDatabase without a null check, so Attach has to run before
 * AttachProperties. SaveDockConfiguration writes the current layout back to the same per-user
 * file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinSchedule;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;

using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using Constants = ESRI.ArcGIS.JTX.Utilities.Constants; 

namespace ESRI.ArcGIS.JTXUI
{
    public class panelView : System.Windows.Forms.UserControl, JTXUI.IJTXViewPanel, JTXUI.IJTXJobViewPanel, JTXUI.IJTXTabbedView, JTXUI.IJTXDockableWindowView, JTXUI.IJTXViewVisibility
    {
        /// <summary>
        /// File name of the per-user layout. It is combined with the application-data folder and
        /// Constants.APPDATA_FOLDER both when the layout is read (DockConfigurationFile) and when
        /// it is written (SaveDockConfiguration).
        /// </summary>
        private const string DOCK_CONFIG_FILE = "jtxuiconfig.xml";

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Started in the constructor and ticks every 300 ms, as set in InitializeComponent, to
        /// keep the active pane caption in step with the dirty state.
        /// </summary>
        private System.Windows.Forms.Timer timerRefresh;
        /// <summary>
        /// Set by Attach. Configuration loading, lock checks, panel attachment and all logging go
        /// through it.
        /// </summary>
        private IJTXApplication m_ipApplication;
        private IJTXView m_ipCurrentView;
        /// <summary>
        /// Created in the constructor with this control as host. It owns the areas and panes and
        /// reports the active control that CurrentJobPanel and CurrentJobResultsPanel inspect.
        /// </summary>
        private IJTXSubViewManager m_subViewManager;
        /// <summary>
        /// Holds only the job panels whose IsVisible was true right after Attach in
        /// InitializePanel. Only these get SetJob/SetJobs calls and event subscriptions, and only
        /// these are counted by IsDirty and saved by SaveAll.
        /// </summary>
        private List<IJTXJobPanel> m_jobPanels;
        /// <summary>
        /// Holds only the results panels whose IsVisible was true when loaded. Only these receive
        /// SetJobResults and SetSelectedJobs, and only their selection events are handled.
        /// </summary>
        private List<IJTXJobResultsPanel> m_jobResultPanels;
        /// <summary>
        /// Set by SetJobResults. JobPanels_OnJobInvalidated reads it without a null check, so
        /// results have to be set before a job panel raises an invalidation.
        /// </summary>
        private IJTXQueryResults m_ipCurrentQueryResults;
        /// <summary>
        /// Stays null until the first selection change. A non-null value is one of the conditions
        /// for the save prompt in JobResultPanels_OnSelectedJobChanged.
        /// </summary>
        private List<IJTXJob> m_ipCurrentSelectedJobs;
        /// <summary>
        /// Created by the first GetLockStatus call. ReloadViewVisiblility assigns its Database
        /// before any lock check, so it expects an earlier load to have created it.
        /// </summary>
        private TabVisibility m_tabVisibility;
		
		public panelView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Both lists must exist before any configuration is loaded, because InitializePanel
            // adds to them while the panels are parsed.
            m_jobPanels = new List<IJTXJobPanel>();
            m_jobResultPanels = new List<IJTXJobResultsPanel>();

            m_subViewManager = new JTXSubViewManager(this, true, false, true);

            // Starts the caption refresh right away. Each tick returns early while no job panel is
            // active.
            timerRefresh.Enabled = true;
        }

        /// <summary>
        /// When allowOverride is true, a saved per-user layout replaces strPropertiesXML entirely,
        /// rather than being merged with it.
        /// </summary>
        public void AttachProperties(System.String strPropertiesXML, System.Boolean allowOverride)
        {
            LoadXMLConfiguration(strPropertiesXML, allowOverride);
        }

        internal static string DockConfigurationFile
        {
            // The path is only computed here; the folder is not created. An example result is the
            // application-data folder, then APPDATA_FOLDER, then jtxuiconfig.xml.
            get
            {
                string folderName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Constants.APPDATA_FOLDER);
                return System.IO.Path.Combine(folderName, DOCK_CONFIG_FILE);
            }
        }

        /// <summary>
        /// Builds the same path as DockConfigurationFile. It creates the folder first because
        /// XmlDocument.Save cannot write into a missing directory.
        /// </summary>
        internal void SaveDockConfiguration()
        {
            string folderName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Constants.APPDATA_FOLDER);
            string dockConfigFile = System.IO.Path.Combine(folderName, DOCK_CONFIG_FILE);
            if (!System.IO.Directory.Exists(folderName))
            {
                System.IO.Directory.CreateDirectory(folderName);
            }
            this.SaveDockConfiguration(dockConfigFile);
        }

        /// <summary>
        /// Serialises every area as a DOCKAREA under CONFIGURATION/DOCKAREAS, which is the shape
        /// that IsDockAreaFormat and ParseDockAreasFromXML recognise. Any exception, including a
        /// failed write, is swallowed, so the caller gets no signal. Nothing is written while
        /// m_subViewManager is null.
        /// </summary>
        private void SaveDockConfiguration(string fileName)
        {
            try
            {
                if (m_subViewManager != null)
                {
                    IJTXSubViewArea[] areas = m_subViewManager.Areas;
                    System.Xml.XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<CONFIGURATION></CONFIGURATION>");
                    System.Xml.XmlElement dockAreaCollectionElement = xmlDoc.CreateElement("DOCKAREAS");
                    xmlDoc.DocumentElement.AppendChild(dockAreaCollectionElement);

                    System.Xml.XmlElement configurationElement = xmlDoc.DocumentElement;
                    foreach (IJTXSubViewArea area in areas)
                    {
                        int width = area.Size.Width;
                        int height = area.Size.Height;
                        string strDockLocation = Globals.ConvertDockLocationToString(area.DockLocation);
                        string strPaneStyle = Globals.ConvertChildPaneStyle(area.PaneStyle);
                        System.Xml.XmlElement areaElement = xmlDoc.CreateElement("DOCKAREA");
                        areaElement.SetAttribute("dock_location", strDockLocation);
                        areaElement.SetAttribute("group_style", strPaneStyle);
                        areaElement.SetAttribute("area_width", width.ToString());
                        areaElement.SetAttribute("area_height", height.ToString());
                        // Screen position is kept only for floating areas, because ParseDockArea
                        // reads location_x/location_y only for that dock location.
                        if (area.DockLocation == IJTXSubViewManagerDockLocation.jtxMvDockLocationFloat)
                        {
                            areaElement.SetAttribute("location_x", area.Location.X.ToString());
                            areaElement.SetAttribute("location_y", area.Location.Y.ToString());
                        }

                        // Areas with no panes are dropped from the file, even though their element
                        // was already filled in. On the next load, only areas that hold panes are
                        // recreated.
                        if (area.Panes.Length > 0)
                        {
                            dockAreaCollectionElement.AppendChild(areaElement);
                            SavePaneCollection(xmlDoc, areaElement, area.Panes);
                        }
                    }

                    xmlDoc.Save(fileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recurses through the pane tree. A control pane is written as its stored ConfigXML root,
        /// the panel element that ParseCollection kept through OuterXml, with pinned, visible and
        /// size overwritten by the live values. A group becomes a GROUP_PANE with its children
        /// nested inside. A pane of any other type is not written.
        /// </summary>
        private void SavePaneCollection(System.Xml.XmlDocument xmlDoc, System.Xml.XmlElement parentElement, IJTXSubViewPane[] panes)
        {
            foreach (IJTXSubViewPane pane in panes)
            {
                if (pane is IJTXSubViewControlPane)
                {
                    IJTXSubViewControlPane controlPane = (IJTXSubViewControlPane)pane;
                    string configXML = controlPane.ConfigXML;
                    System.Xml.XmlDocument paneConfigDoc = new XmlDocument();
                    // External entities and DTDs in the stored panel XML are not resolved while it
                    // is parsed.
                    paneConfigDoc.XmlResolver = null;
                    paneConfigDoc.LoadXml(configXML);
                    // The node belongs to another document, so it has to be imported before it can
                    // be appended. The deep copy keeps the panel's inner configuration XML.
                    System.Xml.XmlElement paneConfigElement = (System.Xml.XmlElement)xmlDoc.ImportNode(paneConfigDoc.DocumentElement, true);
                    paneConfigElement.SetAttribute("pinned", controlPane.Pinned ? "true" : "false");
                    paneConfigElement.SetAttribute("visible", controlPane.Visible ? "true" : "false");
                    paneConfigElement.SetAttribute("area_width", controlPane.Size.Width.ToString());
                    paneConfigElement.SetAttribute("area_height", controlPane.Size.Height.ToString());
                    parentElement.AppendChild(paneConfigElement);
                }
                else if (pane is IJTXSubViewGroup)
                {
                    IJTXSubViewGroup paneGroup = (IJTXSubViewGroup)pane;
                    string strPaneStyle = Globals.ConvertChildPaneStyle(paneGroup.PaneStyle);
                    System.Xml.XmlElement groupElement = xmlDoc.CreateElement("GROUP_PANE");
                    groupElement.SetAttribute("group_style", strPaneStyle);
                    groupElement.SetAttribute("area_width", paneGroup.Size.Width.ToString());
                    groupElement.SetAttribute("area_height", paneGroup.Size.Height.ToString());
                    parentElement.AppendChild(groupElement);
                    SavePaneCollection(xmlDoc, groupElement, paneGroup.Panes);
                }
            }
        }

        /// <summary>
        /// Picks the XML source, then the parser. The per-user file wins only when allowOverride is
        /// true and the file exists. The dock-area parser handles the nested format, and the panel
        /// parser handles the flat PANELS format. The unguarded LogMessage calls need
        /// m_ipApplication to be set.
        /// </summary>
        private void LoadXMLConfiguration(System.String strXMLConfiguration, System.Boolean allowOverride)
        {
            string strXmlText = strXMLConfiguration;
            //load persisted configuration if one exists and that ViewConfig is allowed to use one
            string dockConfigFile = DockConfigurationFile;
            if (allowOverride && File.Exists(dockConfigFile))
            {
                // The reader is closed in finally even if ReadToEnd throws. The exception still
                // propagates to AttachProperties.
                TextReader tr = null;
                try
                {
                    tr = new StreamReader(dockConfigFile);
                    strXmlText = tr.ReadToEnd();
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                    }
                }
            }

            using (Stream xmlStream = TextUtilities.ConvertUTF8StringToStream(strXmlText))
            using (XmlTextReader xmlReader = new XmlTextReader(xmlStream))
            {
                xmlReader.XmlResolver = null;
                // IsDockAreaFormat parses the text through its own stream, so xmlReader is still
                // at the start when it is handed to the chosen parser.
                if (this.IsDockAreaFormat(strXmlText))
                {
                    //Are we loading a default or persisted configuration
                    m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "Loading panels from persisted JTXUIConfig");
                    ParseDockAreasFromXML(xmlReader);
                }
                else
                {
                    m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "Loading panels from default JTXUIConfig");
                    ParsePanelsFromXML(xmlReader);
                }
                xmlReader.Close();
            }
        }

        /// <summary>
        /// Returns true only when at least one DOCKAREA sits under CONFIGURATION/DOCKAREAS. For
        /// example, "&lt;CONFIGURATION&gt;&lt;DOCKAREAS/&gt;&lt;/CONFIGURATION&gt;" gives a count
        /// of 0 and so false. XML that fails to parse also returns false and is routed to the
        /// flat-format parser.
        /// </summary>
        private bool IsDockAreaFormat(string xml)
        {
            int nodeCount = 0;
            using (Stream xmlStream = TextUtilities.ConvertUTF8StringToStream(xml))
            using (XmlTextReader xmlReader = new XmlTextReader(xmlStream))
            {
                xmlReader.XmlResolver = null;
                XPathDocument doc = null;
                try
                {
                    doc = new XPathDocument(xmlReader);
                }
                catch (Exception)
                {
                    return false;
                }

                XPathNavigator nav = doc.CreateNavigator();
                XPathNodeIterator iterator = nav.Select("//CONFIGURATION/DOCKAREAS/DOCKAREA");
                nodeCount = iterator.Count;
                xmlReader.Close();
            }
            return nodeCount > 0;
        }

        /// <summary>
        /// Creates one sub-view area per DOCKAREA, in document order. The working directory is
        /// logged before and after because each panel load calls RestoreWorkingDir, which can
        /// change it.
        /// </summary>
        private void ParseDockAreasFromXML(XmlTextReader xmlReader)
        {
            IJTXDatabase ipDatabase = null;
            if (m_ipApplication != null)
            {
                ipDatabase = m_ipApplication.CurrentDatabase;
            }

            XPathDocument xPathDoc = new XPathDocument(xmlReader);
            XPathNavigator xPathNav = xPathDoc.CreateNavigator();
            XPathNodeIterator xDockAreas = xPathNav.Select("//CONFIGURATION/DOCKAREAS/DOCKAREA");


            if (ipDatabase != null)
            {
                ipDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 500, string.Format("Working directory is {0} at JTX panelView begin. ", m_ipApplication.ApplicationWorkingDir));
            }
            while (xDockAreas.MoveNext())
            {
                ParseDockArea(ipDatabase, xDockAreas.Current);
            }
            if (ipDatabase != null)
            {
                ipDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 500, string.Format("Working directory is {0} at JTX panelView end. ", m_ipApplication.ApplicationWorkingDir));
            }
            ipDatabase = null;
        }

        /// <summary>
        /// Reads the area attributes with fallbacks. A missing or non-numeric area_width or
        /// area_height keeps 500 x 250, so area_width="abc" gives a width of 500. An unknown
        /// dock_location docks at the bottom. The area is added to the manager before its panes,
        /// which ParseCollection then fills.
        /// </summary>
        private void ParseDockArea(IJTXDatabase ipDatabase, XPathNavigator xmlNode)
        {
            // Extract information
            string strDockLocation = xmlNode.GetAttribute("dock_location", "");
            string strAreaWidth = xmlNode.GetAttribute("area_width", "");
            string strAreaHeight = xmlNode.GetAttribute("area_height", "");
            string strChildPaneStyle = xmlNode.GetAttribute("group_style", "");
            int nWidth = 500;
            int nHeight = 250;
            int nTemp = 0;
            if (int.TryParse(strAreaWidth, out nTemp))
            {
                nWidth = nTemp;
            }
            if (int.TryParse(strAreaHeight, out nTemp))
            {
                nHeight = nTemp;
            }
            IJTXSubViewManagerDockLocation nDockLocation = ConvertDockLocation(strDockLocation);
            IJTXSubViewArea area = m_subViewManager.AddArea(nDockLocation);
            area.Size = new System.Drawing.Size(nWidth, nHeight);
            area.PaneStyle = ConvertChildPaneStyle(strChildPaneStyle);

            // The position is applied only for floating areas, and only when both coordinates
            // parse. Otherwise the manager's default position stays.
            if (nDockLocation == IJTXSubViewManagerDockLocation.jtxMvDockLocationFloat)
            {
                string strLocationX = xmlNode.GetAttribute("location_x", "");
                string strLocationY = xmlNode.GetAttribute("location_y", "");
                int nLocationX;
                int nLocationY;
                if (strLocationX != "" && strLocationY != "" && int.TryParse(strLocationX, out nLocationX) && int.TryParse(strLocationY, out nLocationY))
                {
                    area.Location = new System.Drawing.Point(nLocationX, nLocationY);
                }
            }

            // Handle all nodes
            ParseCollection(ipDatabase, xmlNode, area);
        }

        /// <summary>
        /// Returns true when the panel's visibility can be changed and the current user has its tab
        /// hidden. A panel whose visibility cannot be changed is never locked. A class name that is
        /// not yet tracked is registered with its type GUID first, unless strAssembly is null, as
        /// ReloadPaneVisibility passes it. A failed assembly load or type lookup throws out of this
        /// method.
        /// </summary>
        private bool GetLockStatus(String strAssemblySourceType, String strAssembly, String strClassName)
        {
            // Need to manually track 3rd party panels added (no UUID accessible without loading dll)
            if (m_tabVisibility == null)
                m_tabVisibility = new TabVisibility(m_ipApplication.CurrentDatabase);
            if(strAssembly != null)
                if(!m_tabVisibility.ContainsJobPanel(strClassName))
                {
                    // A custom panel class not yet tracked is registered by loading its assembly
                    // (from its file, or by its display name for the "gac" source type) and reading
                    // the type's GUID. GetType is called with throwOnError and ignoreCase, so a
                    // class name not found in the assembly throws.
                    System.Reflection.Assembly dynamicLibrary = strAssemblySourceType == "gac" ? System.Reflection.Assembly.Load(strAssembly) : System.Reflection.Assembly.LoadFrom(strAssembly);
                    Guid id = dynamicLibrary.GetType(strClassName, true, true).GUID;
                    m_tabVisibility.AddCustomJobPanel(strClassName, id.ToString());
                }
            bool bCanChangeVisibility = m_tabVisibility.CanChangeVisibility(strClassName);

            bool bLocked;

            // A panel whose visibility is fixed always counts as unlocked, whatever the per-user
            // setting says.
            if(!bCanChangeVisibility)
                bLocked = false;
            else
                bLocked = !m_tabVisibility.GetTabVisibilityForCurrentUser(strClassName);

            if(m_ipApplication.CurrentDatabase != null)
                m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 5000, "Panel " + strClassName + " is " + (bLocked ? "locked" : "unlocked"));
            return bLocked;
        }

        /// <summary>
        /// Walks the child elements of one area or group. A GROUP_PANE that has children becomes a
        /// nested container, with the same 500 x 250 defaults, and is filled recursively. An empty
        /// GROUP_PANE adds nothing. Every other element is treated as a panel. The navigator is
        /// cloned so that moving through the children does not move the caller's iterator position.
        /// </summary>
        private void ParseCollection(IJTXDatabase ipDatabase, XPathNavigator xmlNodeRaw, IJTXSubViewPaneContainer container)
        {
            // Handle all the children of this xmlNode
            XPathNavigator xmlNode = xmlNodeRaw.Clone();
            xmlNode.MoveToFirstChild();
            do
            {
                string strNodeName = xmlNode.Name;
                if (strNodeName.ToUpper() == "GROUP_PANE")
                {
                    if (xmlNode.HasChildren)
                    {
                        string strChildPaneStyle = xmlNode.GetAttribute("group_style", "");
                        string strAreaWidth = xmlNode.GetAttribute("area_width", "");
                        string strAreaHeight = xmlNode.GetAttribute("area_height", "");

                        int nWidth = 500;
                        int nHeight = 250;
                        int nTemp = 0;
                        if (int.TryParse(strAreaWidth, out nTemp))
                        {
                            nWidth = nTemp;
                        }
                        if (int.TryParse(strAreaHeight, out nTemp))
                        {
                            nHeight = nTemp;
                        }

                        IJTXSubViewGroup newContainer = container.AddContainer();
                        newContainer.Size = new System.Drawing.Size(nWidth, nHeight);
                        newContainer.PaneStyle = ConvertChildPaneStyle(strChildPaneStyle);
                        ParseCollection(ipDatabase, xmlNode, newContainer);
                    }
                }
                else
                {
                    // Add Job Panel
                    string strTitle = xmlNode.GetAttribute("text", "");
                    string strCaption = xmlNode.GetAttribute("tab_text", "");
                    string strAssemblySourceType = xmlNode.GetAttribute("assembly_source_type", "");
                    string strAssemblySource = xmlNode.GetAttribute("assembly_source", "");
                    string strViewClassName = xmlNode.GetAttribute("view_class_name", "");
                    string strPinned = xmlNode.GetAttribute("pinned", "");
                    string strVisible = xmlNode.GetAttribute("visible", "");

                    // A locked panel is not loaded at all. Its pane is still added with a null
                    // control, so the layout keeps its slot and ReloadPaneVisibility can load it
                    // later.
                    bool locked = GetLockStatus(strAssemblySourceType, strAssemblySource, strViewClassName);

                    Control panel = null;
                    if(!locked)
                        panel = InitializePanel(strAssemblySourceType, strAssemblySource, strViewClassName, xmlNode.InnerXml);
                    // Pinned and visible default to true and turn false only for the exact text
                    // "false". For example, visible="False" or a missing attribute both leave the
                    // pane visible.
                    bool isPinned = strPinned != "false";
                    bool isVisible = strVisible != "false";
                    string strWidth = xmlNode.GetAttribute("area_width", "");
                    string strHeight = xmlNode.GetAttribute("area_height", "");
                    System.Drawing.Size size = System.Drawing.Size.Empty;
                    int nWidth = 0;
                    int nHeight = 0;
                    // The size is taken only when both values parse, and it is applied below only
                    // to unpinned panes. Pinned panes keep the size the container gives them.
                    if (int.TryParse(strWidth, out nWidth) && int.TryParse(strHeight, out nHeight))
                    {
                        size = new System.Drawing.Size(nWidth, nHeight);
                    }
                    // A loaded panel's own Title and Caption replace the text and tab_text
                    // attributes. A null panel, whether locked or failed, keeps the attribute
                    // text.
                    if (panel != null && panel is IJTXJobPanel)
                    {
                        IJTXJobPanel jobPanel = (IJTXJobPanel)panel;
                        strTitle = jobPanel.Title;
                        strCaption = jobPanel.Caption;
                    }
                    else if (panel != null && panel is IJTXJobResultsPanel2)
                    {
                        IJTXJobResultsPanel2 jobResultsPanel = (IJTXJobResultsPanel2)panel;
                        strTitle = jobResultsPanel.Title;
                        strCaption = jobResultsPanel.Caption;
                    }
                    IJTXSubViewControlPane pane = container.AddControlPane(panel, strTitle, strCaption);
                    if (!isPinned)
                    {
                        pane.Pinned = false;
                        if (size != System.Drawing.Size.Empty)
                        {
                            pane.Size = size;
                        }
                    }
                    // A locked pane is always hidden, even when the saved state says visible.
                    pane.Visible = isVisible && !locked;

                    // The panel's full element is stored on the pane. SavePaneCollection writes it
                    // back, and ReloadPaneVisibility loads the panel from it.
                    pane.ConfigXML = xmlNode.OuterXml;
                }
            }
            while (xmlNode.MoveToNext());
        }

        /// <summary>
        /// Loads a panel from a pane's stored ConfigXML, the element saved by ParseCollection. The
        /// root has to be JOB_PANEL or JOBRESULT_PANEL. An empty string, another root, or a missing
        /// assembly_source_type, assembly_source or view_class_name returns null, and the last two
        /// cases are logged. The panel element's InnerXml becomes the panel's configuration.
        /// </summary>
        private Control InitializePanel(string strXmlConfig)
        {
            if (string.IsNullOrEmpty(strXmlConfig))
                return null;

            Control panel = null;
            using (TextReader tr = new StringReader(strXmlConfig))
            using (XmlTextReader xmlReader = new XmlTextReader(tr))
            {
                xmlReader.XmlResolver = null;
                XPathDocument xPathDoc = new XPathDocument(xmlReader);
                XPathNavigator xPathNav = xPathDoc.CreateNavigator();
                XPathNavigator panelNav = xPathNav.SelectSingleNode("JOB_PANEL|JOBRESULT_PANEL");
                if (panelNav == null)
                {
                    m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "Could not initialize panel from XML fragment " + strXmlConfig);
                    xmlReader.Close();
                    tr.Close();
                    return null;
                }

                string strAssemblySourceType = panelNav.GetAttribute("assembly_source_type", "");
                string strAssemblySource = panelNav.GetAttribute("assembly_source", "");
                string strViewClassName = panelNav.GetAttribute("view_class_name", "");
                if (string.IsNullOrEmpty(strAssemblySourceType) || string.IsNullOrEmpty(strAssemblySource) || string.IsNullOrEmpty(strViewClassName))
                {
                    m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "Could not initialize panel from XML fragment " + strXmlConfig);
                    xmlReader.Close();
                    tr.Close();
                    return null;
                }


                panel = InitializePanel(strAssemblySourceType, strAssemblySource, strViewClassName, panelNav.InnerXml);
                xmlReader.Close();
            }
            return panel;
        }

        /// <summary>
        /// Loads the class from a file path ("file") or by assembly name ("gac"). Any other source
        /// type leaves the result null. The working directory is restored first so that relative
        /// paths resolve the same way for every panel. Any exception is logged and turned into a
        /// null result.
        /// </summary>
        private Control InitializePanel(string strAssemblySourceType, string strAssemblySource, string strViewClassName, string strInnerXml)
        {
            Control panel = null;

            IJTXDatabase database = m_ipApplication.CurrentDatabase;
            try
            {
                if (m_ipApplication != null)
                {
                    string strCurrentWorkingDir = m_ipApplication.ApplicationWorkingDir;
                    m_ipApplication.RestoreWorkingDir();

                    if (database != null)
                    {
                        database.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 500, string.Format("Finished restoring working directory from {0} to {1} before loading panel assembly {2}, type {3}, class {4}. ",
                                                    strCurrentWorkingDir, m_ipApplication.ApplicationWorkingDir, strAssemblySource, strAssemblySourceType, strViewClassName));
                    }
                }

                if (strAssemblySourceType == "file")
                {
                    panel = ReflectionUtilities.LoadAssemblyFromFile(strAssemblySource, strViewClassName) as Control;
                }
                else if (strAssemblySourceType == "gac")
                {
                    panel = ReflectionUtilities.LoadAssemblyFromGAC(strAssemblySource, strViewClassName) as Control;
                }

                // Results panels are tested first, so a control that implements both interfaces is
                // registered only as a results panel.
                if (panel != null && panel is IJTXJobResultsPanel)
                {
                    IJTXJobResultsPanel jobResultsPanel = panel as IJTXJobResultsPanel;
                    // Configuration XML is assigned before Attach, so the panel already has its
                    // settings when it attaches to the application.
                    if (jobResultsPanel is IJTXXMLConfiguration)
                    {
                        ((IJTXXMLConfiguration)jobResultsPanel).ConfigurationXML = strInnerXml;
                    }
                    jobResultsPanel.Attach(m_ipApplication);
                    // IsVisible is read after Attach. A panel that reports itself invisible is
                    // still returned for docking, but it gets no job data and no event wiring.
                    if (jobResultsPanel.IsVisible)
                    {
                        m_jobResultPanels.Add(jobResultsPanel);
                        jobResultsPanel.OnSelectedJobChanged += new OnSelectedJobChangedEventHandler(JobResultPanels_OnSelectedJobChanged);
                    }
                }
                else if (panel != null && panel is IJTXJobPanel)
                {
                    IJTXJobPanel jobPanel = panel as IJTXJobPanel;
                    if (jobPanel is IJTXXMLConfiguration)
                    {
                        ((IJTXXMLConfiguration)jobPanel).ConfigurationXML = strInnerXml;
                    }
                    jobPanel.Attach(m_ipApplication);
                    if (jobPanel.IsVisible)
                    {
                        m_jobPanels.Add(jobPanel);
                        // Job panels report updates and invalidations so that this view can
                        // refresh the other panels or re-point them to the job in the current
                        // results.
                        jobPanel.OnJobUpdated += new OnJobUpdatedEventHandler(JobPanels_OnJobUpdated);
                        jobPanel.OnJobInvalidated += new OnJobInvalidatedEventHandler(JobPanels_OnJobInvalidated);
                    }
                }
            }
            catch (Exception exc)
            {
                panel = null;
                database.LogMessage((int)esriJTXMessageLevel.esriJTXSimpleMessage, 500,
                    string.Format("Could not initialize panel (Assembly Type: {0}, Assembly {1}, Class {2}) due to following error:{3}",
                                  strAssemblySourceType, strAssemblySource, strViewClassName, exc.Message));
            }
            return panel;
        }

        /// <summary>
        /// Maps the dock_location text case-sensitively. Anything unrecognised, including an empty
        /// string or "Left", docks at the bottom.
        /// </summary>
        private IJTXSubViewManagerDockLocation ConvertDockLocation(string strDockLocation)
        {
            switch (strDockLocation)
            {
                case "left":
                    return IJTXSubViewManagerDockLocation.jtxMvDockLocationLeft;

                case "right":
                    return IJTXSubViewManagerDockLocation.jtxMvDockLocationRight;

                case "top":
                    return IJTXSubViewManagerDockLocation.jtxMvDockLocationTop;

                case "bottom":
                    return IJTXSubViewManagerDockLocation.jtxMvDockLocationBottom;

                case "floating":
                    return IJTXSubViewManagerDockLocation.jtxMvDockLocationFloat;

                default:
                    return IJTXSubViewManagerDockLocation.jtxMvDockLocationBottom;
            }
        }

        /// <summary>
        /// Maps group_style text case-sensitively. Anything unrecognised, including an empty
        /// string, gives the horizontal style.
        /// </summary>
        public static IJTXSubViewManagerGroupPaneStyle ConvertChildPaneStyle(string childPaneStyle)
        {
            switch (childPaneStyle)
            {
                case "horizontal":
                    return IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleHorizontal;

                case "sliding":
                    return IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleSliding;

                case "tab":
                    return IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleTabbed;

                case "vertical":
                    return IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleVertical;

                default:
                    return IJTXSubViewManagerGroupPaneStyle.jtxMvGroupStyleHorizontal;

            }
        }

        /// <summary>
        /// Reads the flat format and docks every JOBRESULT_PANEL first, then every JOB_PANEL, each
        /// in document order. This order decides the sequence in which the manager receives them.
        /// The working directory is logged before and after because panel loading restores it.
        /// </summary>
        private void ParsePanelsFromXML(XmlTextReader xmlReader)
        {
            xmlReader.ResetState();

            IJTXDatabase ipDatabase = null;
            if (m_ipApplication != null)
            {
                ipDatabase = m_ipApplication.CurrentDatabase;
            }


            XPathDocument xPathDoc = new XPathDocument(xmlReader);
            XPathNavigator xPathNav = xPathDoc.CreateNavigator();
            XPathNodeIterator xJobResultsPanels = xPathNav.Select("//CONFIGURATION/PANELS/JOBRESULT_PANELS/JOBRESULT_PANEL");

            if (ipDatabase != null)
            {
                ipDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 500, string.Format("Working directory is {0} at JTX panelView begin. ", m_ipApplication.ApplicationWorkingDir));
            }
            while (xJobResultsPanels.MoveNext())
            {
                // Add Job Results Panel    
                XPathNavigator xNode = xJobResultsPanels.Current;
                ParseJobResultsPanels(ipDatabase, xNode);
            }
            XPathNodeIterator xJobPanels = xPathNav.Select("//CONFIGURATION/PANELS/JOB_PANELS/JOB_PANEL");
            while (xJobPanels.MoveNext())
            {
                // Add Job Panel
                XPathNavigator xNode = xJobPanels.Current;
                ParseJobPanels(ipDatabase, xNode);
            }

            if (ipDatabase != null)
            {
                ipDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 500, string.Format("Working directory is {0} at JTX panelView end. ", m_ipApplication.ApplicationWorkingDir));
            }
            ipDatabase = null;
        }

        /// <summary>
        /// Docks one results panel using its attributes. dock_level is required, because int.Parse
        /// throws on a missing or non-numeric value and the exception leaves the whole load.
        /// Results panels get no lock check and no icon, and the default size is 500 x 250. The
        /// element's OuterXml travels with the docked control.
        /// </summary>
        private void ParseJobResultsPanels(IJTXDatabase ipDatabase, XPathNavigator xmlNode)
        {
            // Extract the tab captions of the views the jobPanel belongs to
            string strTitle = xmlNode.GetAttribute("text", "");
            string strCaption = xmlNode.GetAttribute("tab_text", "");

            // Extract Assembly Information
            string strAssemblySourceType = xmlNode.GetAttribute("assembly_source_type", "");
            string strAssemblySource = xmlNode.GetAttribute("assembly_source", "");
            string strViewClassName = xmlNode.GetAttribute("view_class_name", "");
            string strDockLocation = xmlNode.GetAttribute("dock_location", "");
            int nDockLevel = int.Parse(xmlNode.GetAttribute("dock_level", ""));
            string strWidth = xmlNode.GetAttribute("area_width", "");
            string strHeight = xmlNode.GetAttribute("area_height", "");

            int nWidth = 500;
            int nHeight = 250;
            int nTemp = 0;
            if (int.TryParse(strWidth, out nTemp))
            {
                nWidth = nTemp;
            }
            if (int.TryParse(strHeight, out nTemp))
            {
                nHeight = nTemp;
            }

            Control resultsPanel = InitializePanel(strAssemblySourceType, strAssemblySource, strViewClassName, xmlNode.InnerXml);

            // Extract the title and caption
            if (resultsPanel != null && resultsPanel is IJTXJobResultsPanel2)
            {
                IJTXJobResultsPanel2 jobResultsPanel = (IJTXJobResultsPanel2)resultsPanel;
                strTitle = jobResultsPanel.Title;
                strCaption = jobResultsPanel.Caption;
            }
            m_subViewManager.DockControl(resultsPanel, strTitle, strCaption, ConvertDockLocation(strDockLocation), nDockLevel, null, nWidth, nHeight, xmlNode.OuterXml);
        }

        /// <summary>
        /// Docks one job panel. It is loaded only when it is not locked, and the default height
        /// here is 400 rather than 250. dock_level has to be numeric, as in the results-panel
        /// parser. The icon comes only from a loaded IJTXJobPanel, so a locked or failed panel
        /// docks with no icon.
        /// </summary>
        private void ParseJobPanels(IJTXDatabase ipDatabase, XPathNavigator xmlNode)
        {
            // Extract the tab captions of the views the jobPanel belongs to
            string strTitle = xmlNode.GetAttribute("text", "");
            string strCaption = xmlNode.GetAttribute("tab_text", "");

            // Extract Assembly Information
            string strAssemblySourceType = xmlNode.GetAttribute("assembly_source_type", "");
            string strAssemblySource = xmlNode.GetAttribute("assembly_source", "");
            string strViewClassName = xmlNode.GetAttribute("view_class_name", "");
            string strDockLocation = xmlNode.GetAttribute("dock_location", "");
            int nDockLevel = int.Parse(xmlNode.GetAttribute("dock_level", ""));
            string strWidth = xmlNode.GetAttribute("area_width", "");
            string strHeight = xmlNode.GetAttribute("area_height", "");

            bool locked = GetLockStatus(strAssemblySourceType, strAssemblySource, strViewClassName);

            Image icon = null;

            int nWidth = 500;
            int nHeight = 400;
            int nTemp = 0;
            if (int.TryParse(strWidth, out nTemp))
            {
                nWidth = nTemp;
            }
            if (int.TryParse(strHeight, out nTemp))
            {
                nHeight = nTemp;
            }


            Control jobPanel = null;
            if (!locked)
                jobPanel = InitializePanel(strAssemblySourceType, strAssemblySource, strViewClassName, xmlNode.InnerXml);

            // Extract the title and caption
            if (jobPanel != null && jobPanel is IJTXJobPanel)
            {
                IJTXJobPanel jobPanelAsJTXJobPanel = jobPanel as IJTXJobPanel;
                strTitle = jobPanelAsJTXJobPanel.Title;
                strCaption = jobPanelAsJTXJobPanel.Caption;

                // Extract the icon
                icon = jobPanelAsJTXJobPanel.Icon;
            }

            m_subViewManager.DockControl(jobPanel, strTitle, strCaption, ConvertDockLocation(strDockLocation), nDockLevel, icon, nWidth, nHeight, xmlNode.OuterXml);

            ipDatabase = null;
        }

        /// <summary>
        /// Looks up the invalidated job by ID in the current query results and gives it to every
        /// registered job panel, including the sender. When the lookup returns null, nothing
        /// changes. The finally block restores the cursor whether or not SetJob throws.
        /// </summary>
        private void JobPanels_OnJobInvalidated(object sender, JTXUI.JobInvalidatedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // Point job panels to the job as held in the current query results.
                IJTXJob ipJob = m_ipCurrentQueryResults.GetJob(e.InvalidatedJobID);
                if (ipJob != null)
                {
                    foreach (IJTXJobPanel jobPanel in m_jobPanels)
                    {
                        jobPanel.SetJob(ipJob);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        private void JobPanels_OnJobUpdated(object sender, JTXUI.JobUpdatedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // The sender is skipped because it already holds the updated job. Only the other
                // panels reload.
                foreach (IJTXJobPanel jobPanel in m_jobPanels)
                {
                    if (!jobPanel.Equals(sender))
                    {
                        jobPanel.RefreshJob();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// On Yes, saves every dirty panel in turn. The first failure stops the loop and shows a
        /// warning, leaving later panels unsaved. On No nothing is saved, and the caller then
        /// replaces the panels' jobs anyway.
        /// </summary>
        private void PromptToSaveCurrentJobs(List<IJTXJobPanel> jobPanels)
        {
            if (MessageBox.Show(this, JTXUI.Properties.Resources.SaveJobPrompt, JTXUI.Properties.Resources.SaveJobCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    foreach (IJTXJobPanel jobPanel in jobPanels)
                    {
                        if (jobPanel.IsDirty)
                        {
                            jobPanel.Save();
                        }
                    }
                }
                catch (Exception exc)
                {
                    string message = JTXUI.Properties.Resources.UnableToSave + ". " + exc.Message;
                    MessageBox.Show(message, JTXUI.Properties.Resources.UnableToSave, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
        }

        /// <summary>
        /// Fans a results-panel selection out to the rest of the view. When no job panels are
        /// registered, the handler does nothing, and that includes skipping the sync of the other
        /// results panels. Pending edits are offered for saving before the jobs change, except
        /// right after a delete or on the first selection.
        /// </summary>
        private void JobResultPanels_OnSelectedJobChanged(object sender, JTXUI.SelectedJobChangedEventArgs e)
        {
            if (m_ipApplication != null && m_jobPanels.Count > 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                try
                {

                    IJTXDatabase jtxDatabase = m_ipApplication.CurrentDatabase;
                    List<IJTXJob> selectedJobs = JobUtilities.ConvertJobIDsToJobs(jtxDatabase.JobManager, e.SelectedJobIDList);

                    if (m_ipCurrentSelectedJobs != null && this.IsDirty && !e.AfterDelete)
                    {
                        PromptToSaveCurrentJobs(m_jobPanels);
                    }

                    int nSelectedJobs = selectedJobs.Count;
                    // Zero or one job goes through SetJob, where null clears the panels. Two or
                    // more jobs go through SetJobs. For example, a list of 3 IDs gives SetJobs on
                    // every job panel.
                    if (nSelectedJobs == 0 || nSelectedJobs == 1)
                    {
                        IJTXJob selectedJob = nSelectedJobs == 0 ? null : selectedJobs[0];
                        foreach (IJTXJobPanel jobPanel in m_jobPanels)
                        {
                            jtxDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "Before Update " + jobPanel.Name);
                            jobPanel.SetJob(selectedJob);
                            jtxDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "After Update " + jobPanel.Name);
                        }
                    }
                    else if (nSelectedJobs > 1)
                    {
                        foreach (IJTXJobPanel jobPanel in m_jobPanels)
                        {
                            jobPanel.SetJobs(selectedJobs);
                        }
                    }

                    // Stored before the other results panels are updated, so SelectedJobs already
                    // reflects the new selection while they refresh.
                    m_ipCurrentSelectedJobs = selectedJobs;
                    foreach (IJTXJobResultsPanel jobResultsPanel in m_jobResultPanels)
                    {
                        // The sender already shows this selection. Updating it again could raise
                        // the event back into this handler.
                        if (!jobResultsPanel.Equals(sender))
                        {
                            jtxDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "Before Update " + jobResultsPanel.Name);
                            jobResultsPanel.SetSelectedJobs(selectedJobs);
                            jtxDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "After Update " + jobResultsPanel.Name);
                        }
                    }

                    // Captions are refreshed last because job panels can change their captions
                    // after SetJob or SetJobs.
                    m_subViewManager.RefreshPaneCaptions();
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(panelView));
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 300;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // panelView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "panelView";
            this.ResumeLayout(false);

        }
		#endregion

        #region IJTXViewPanel Members

        /// <summary>
        /// Tab rotation is delegated entirely to the sub-view manager.
        /// </summary>
        public void RotateTabLeft()
        {
            m_subViewManager.RotateTabLeft();
        }

        public void RotateTabRight()
        {
            m_subViewManager.RotateTabRight();
        }

        /// <summary>
        /// Stores the application and view, then refuses to work when the jobs table or the AOI
        /// feature class is registered as versioned, by throwing with the SystemTablesVersioned
        /// message. The fields are assigned before that check, so they keep the new values even
        /// when it throws. Panels that are already loaded are re-attached to the application.
        /// </summary>
        public void Attach(IJTXApplication ipApplication, IJTXView ipView)
        {
            m_ipApplication = ipApplication;
            m_ipCurrentView = ipView;

            // Check to make sure we don't have any versioned system tables
            IFeatureWorkspace ipFeatureWorkspace = m_ipApplication.CurrentDatabase.JTXWorkspace as IFeatureWorkspace;
            IFeatureWorkspaceManage2 ipFeatureWorkspaceManage2 = m_ipApplication.CurrentDatabase.JTXWorkspace as IFeatureWorkspaceManage2;

            string jobTable = m_ipApplication.CurrentDatabase.QualifyDatasetName(Constants.JTX_JOBS_TABLE);
            IDataset ipJobTableAsDataset = ipFeatureWorkspace.OpenTable(jobTable) as IDataset;
            IName jobTableName = ipJobTableAsDataset.FullName;

            string aoiTable = m_ipApplication.CurrentDatabase.QualifyDatasetName(Constants.FEATCLASS_AOI);
            IDataset ipAOIFCAsDataset = ipFeatureWorkspace.OpenFeatureClass(aoiTable) as IDataset;
            IName aoiTableName = ipAOIFCAsDataset.FullName;

            if (ipFeatureWorkspaceManage2.IsRegisteredAsVersioned(jobTableName) || ipFeatureWorkspaceManage2.IsRegisteredAsVersioned(aoiTableName))
            {
                throw new Exception(JTXUI.Properties.Resources.SystemTablesVersioned);
            }

            // Panels are already loaded here only when configuration ran before this call, so on
            // the first Attach these loops find empty lists.
            foreach (IJTXJobResultsPanel jobResultsPanel in m_jobResultPanels)
            {
                jobResultsPanel.Attach(m_ipApplication);
            }
            foreach (IJTXJobPanel jobPanel in m_jobPanels)
            {
                jobPanel.Attach(m_ipApplication);
            }
            m_subViewManager.RefreshPaneCaptions();
        }

        #endregion

        #region IJTXJobViewPanel Members

        /// <summary>
        /// True when any registered job panel has unsaved changes. Panels left out of m_jobPanels
        /// because they were invisible at load are not counted.
        /// </summary>
        public System.Boolean IsDirty
        {
            get
            {
                foreach (IJTXJobPanel jobPanel in m_jobPanels)
                {
                    if (jobPanel.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Undo, redo and save availability depend only on the active pane. They are false whenever
        /// the active control is not a job panel.
        /// </summary>
        public System.Boolean CanUndo
        {
            get
            {
                return (this.CurrentJobPanel != null && this.CurrentJobPanel.CanUndo);
            }
        }

        public System.Boolean CanRedo
        {
            get
            {
                return (this.CurrentJobPanel != null && this.CurrentJobPanel.CanRedo);
            }
        }

        public System.Boolean CanSave
        {
            get
            {
                return (this.CurrentJobPanel != null && this.CurrentJobPanel.CanSave);
            }
        }

        /// <summary>
        /// Saves only the active job panel, when it allows saving. Any exception, including the one
        /// thrown when no job panel is active, is rethrown as a new Exception whose message starts
        /// with the UnableToSave text.
        /// </summary>
        public void Save()
        {
            try
            {
                IJTXJobPanel jobPanel = this.CurrentJobPanel;
                if (jobPanel.CanSave)
                {
                    jobPanel.Save();
                }
                m_subViewManager.RefreshPaneCaptions();
            }
            catch (Exception exc)
            {
                throw new Exception(JTXUI.Properties.Resources.UnableToSave + ". " + exc.Message);
            }
        }

        /// <summary>
        /// Saves each registered job panel that can save. The handlers are detached around each
        /// save and reattached in finally, so each panel keeps exactly one subscription even when
        /// its save throws. The first failure ends the loop and is rethrown with the
        /// UnableToSaveAll prefix.
        /// </summary>
        public void SaveAll()
        {
            try
            {
                foreach (IJTXJobPanel jobPanel in m_jobPanels)
                {
                    if (jobPanel.CanSave)
                    {
                        //The Save() event causes a reload
                        //which attempts to refresh jobPanel that we are saving
                        //i.e. we want to remove event handler so save doesn't happen
                        //re-entrantly.
                        jobPanel.OnJobUpdated -= new OnJobUpdatedEventHandler(JobPanels_OnJobUpdated);
                        jobPanel.OnJobInvalidated -= new OnJobInvalidatedEventHandler(JobPanels_OnJobInvalidated);
                        try
                        {
                            jobPanel.Save();
                        }
                        finally
                        {
                            jobPanel.OnJobUpdated += new OnJobUpdatedEventHandler(JobPanels_OnJobUpdated);
                            jobPanel.OnJobInvalidated += new OnJobInvalidatedEventHandler(JobPanels_OnJobInvalidated);
                        }
                    }
                }
                m_subViewManager.RefreshPaneCaptions();
            }
            catch (Exception exc)
            {
                throw new Exception(JTXUI.Properties.Resources.UnableToSaveAll + ". " + exc.Message);
            }
        }

        /// <summary>
        /// Undo and Redo act on the active job panel and need one to be active, because
        /// CurrentJobPanel is dereferenced without a null check.
        /// </summary>
        public void Undo()
        {
            IJTXJobPanel jobPanel = this.CurrentJobPanel;
            if (jobPanel.CanUndo)
            {
                jobPanel.Undo();
            }
        }

        public void Redo()
        {
            IJTXJobPanel jobPanel = this.CurrentJobPanel;
            if (jobPanel.CanRedo)
            {
                jobPanel.Redo();
            }
        }

        /// <summary>
        /// Returns the stored list itself. It is null until the first selection change.
        /// </summary>
        public List<IJTXJob> SelectedJobs
        {
            get
            {
                return m_ipCurrentSelectedJobs;
            }
        }

        /// <summary>
        /// Both panel lists are returned by reference, so changes a caller makes alter which panels
        /// receive events and job updates.
        /// </summary>
        public List<IJTXJobPanel> JobPanels
        {
            get
            {
                return m_jobPanels;
            }
        }

        public List<IJTXJobResultsPanel> JobResultsPanels
        {
            get
            {
                return m_jobResultPanels;
            }
        }

        public IJTXQueryResults CurrentResults
        {
            get
            {
                return m_ipCurrentQueryResults;
            }
        }

        /// <summary>
        /// Returns null when nothing is active or when the active control is a results panel, or
        /// any other control that is not a job panel.
        /// </summary>
        public IJTXJobPanel CurrentJobPanel
        {
            get
            {
                Control ctrl = m_subViewManager.ActiveControl;
                if (ctrl != null && ctrl is IJTXJobPanel)
                {
                    return ctrl as IJTXJobPanel;
                }
                else
                {
                    return null;
                }
            }
        }

        public IJTXJobResultsPanel CurrentJobResultsPanel
        {
            get
            {
                Control ctrl = m_subViewManager.ActiveControl;
                if (ctrl != null && ctrl is IJTXJobResultsPanel)
                {
                    return ctrl as IJTXJobResultsPanel;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The results are kept for the job lookup in JobPanels_OnJobInvalidated and pushed to
        /// every registered results panel. Job panels are not updated here.
        /// </summary>
        public void SetJobResults(IJTXQueryResults ipJobResults)
        {
            m_ipCurrentQueryResults = ipJobResults;
            foreach (IJTXJobResultsPanel jobResultsPanel in m_jobResultPanels)
            {
                jobResultsPanel.SetJobResults(ipJobResults);
            }

        }
        #endregion

        /// <summary>
        /// Marks unsaved work in the tab. For example, an active job panel with the caption "Job
        /// 12" and IsDirty true shows "Job 12*". Nothing changes while no job panel is active.
        /// </summary>
        private void timerRefresh_Tick(object sender, System.EventArgs e)
        {
            if (this.CurrentJobPanel != null)
            {
                string strCaption = this.CurrentJobPanel.Caption;
                if (this.CurrentJobPanel.IsDirty)
                {
                    strCaption += "*";
                }
                m_subViewManager.ActivePaneCaption = strCaption;
            }
        }

        #region IJTXDockableWindowView Members

        /// <summary>
        /// Exposes the manager's areas. SaveDockConfiguration walks this same set.
        /// </summary>
        public IJTXSubViewArea[] Areas
        {
            get
            {
                return m_subViewManager.Areas;
            }
        }

        #endregion

        #region IJTXViewVisibility Members

        /// <summary>
        /// Re-applies per-user tab visibility to every pane in every area. The database reference
        /// is updated first because GetLockStatus reads visibility through it.
        /// </summary>
        public void ReloadViewVisiblility()
        {
            m_tabVisibility.Database = m_ipApplication.CurrentDatabase; //make sure the ref is up to date
            m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, "About to reload all panels");
            foreach (IJTXSubViewArea subViewArea in m_subViewManager.Areas)
            {
                this.ReloadPaneVisibility(subViewArea.Panes);
            }
        }

        /// <summary>
        /// Recomputes the lock for each control pane by class name alone; passing null for the
        /// assembly skips custom-panel registration. A pane that is now unlocked but was never
        /// initialized, such as one locked at load time, gets its panel loaded from ConfigXML. When
        /// that load fails, the continue leaves the pane's Locked flag unchanged. Groups are walked
        /// recursively.
        /// </summary>
        private void ReloadPaneVisibility(IJTXSubViewPane[] pGroup)
        {
            foreach (IJTXSubViewPane subViewPane in pGroup)
            {
                if (subViewPane is IJTXSubViewControlPane2)
                {
                    IJTXSubViewControlPane2 controlPane = subViewPane as IJTXSubViewControlPane2;
                    bool bLocked = GetLockStatus(null, null, controlPane.ClassName);


                    if (!bLocked && !controlPane.Initialized)
                    {
                        Control panel = InitializePanel(controlPane.ConfigXML);
                        if (panel == null)
                            continue;
                        controlPane.Panel = panel;
                        controlPane.ReloadTextAndIcon();
                    }
                    // Set after any deferred load, so a pane is unlocked only once its panel, text
                    // and icon are in place.
                    controlPane.Locked = bLocked;
                }

                else if (subViewPane is IJTXSubViewGroup)
                {
                    this.ReloadPaneVisibility(((IJTXSubViewGroup)subViewPane).Panes);
                }
            }
        }

        #endregion
    }
}
