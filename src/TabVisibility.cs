using System;
using System.Collections.Generic;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Knows the panel classes of this library and the custom ones registered from other
    /// assemblies, and tells whether the current user has a panel hidden.
    /// </summary>
    public class TabVisibility
    {
        private static readonly string[] BUILT_IN_PANELS = new string[]
        {
            "ESRI.ArcGIS.JTXUI.subpanelResultsList",
            "ESRI.ArcGIS.JTXUI.subpanelResultsMap",
            "ESRI.ArcGIS.JTXUI.subpanelProperties",
            "ESRI.ArcGIS.JTXUI.subpanelExProperties",
            "ESRI.ArcGIS.JTXUI.subpanelNotes",
            "ESRI.ArcGIS.JTXUI.subpanelHistory",
            "ESRI.ArcGIS.JTXUI.subpanelHolds",
            "ESRI.ArcGIS.JTXUI.subpanelAttachments",
            "ESRI.ArcGIS.JTXUI.subpanelDependencies",
            "ESRI.ArcGIS.JTXUI.subpanelAOI"
        };

        private readonly Dictionary<string, string> m_customPanels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private IJTXDatabase m_ipDatabase;

        public TabVisibility(IJTXDatabase ipDatabase)
        {
            m_ipDatabase = ipDatabase;
        }

        public IJTXDatabase Database
        {
            set { m_ipDatabase = value; }
        }

        public bool ContainsJobPanel(string strClassName)
        {
            return Array.Exists(BUILT_IN_PANELS, name => string.Equals(name, strClassName, StringComparison.OrdinalIgnoreCase))
                || m_customPanels.ContainsKey(strClassName);
        }

        public void AddCustomJobPanel(string strClassName, string strGuid)
        {
            m_customPanels[strClassName] = strGuid;
        }

        /// <summary>
        /// Only known panels that the database lists as hideable can be hidden per user.
        /// </summary>
        public bool CanChangeVisibility(string strClassName)
        {
            IJTXPanelVisibility settings = m_ipDatabase as IJTXPanelVisibility;
            return strClassName != null && ContainsJobPanel(strClassName) && settings != null && settings.CanHidePanel(strClassName);
        }

        /// <summary>
        /// True unless the database holds the panel as hidden for the current login.
        /// </summary>
        public bool GetTabVisibilityForCurrentUser(string strClassName)
        {
            IJTXPanelVisibility settings = m_ipDatabase as IJTXPanelVisibility;
            return settings == null || !settings.IsPanelHidden(Environment.UserName, strClassName);
        }
    }
}
