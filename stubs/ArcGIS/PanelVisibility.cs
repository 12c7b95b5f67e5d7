// Stand-in for the host program's object model: the per-user panel visibility held by the job-tracking database (namespace ESRI.ArcGIS.JTX).
using System;
using System.Collections.Generic;
using System.Xml;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Which panels a user may have hidden, and which ones each login has hidden.</summary>
	public interface IJTXPanelVisibility
	{
		/// <summary>True when the panel class (a view_class_name) is listed as one a user may have hidden.</summary>
		bool CanHidePanel(string className);
		bool IsPanelHidden(string login, string className);
		/// <summary>The administrator's setting: hides or shows the panel for the login.</summary>
		void SetPanelHidden(string login, string className, bool hidden);
	}

	public sealed partial class JTXDatabase : IJTXPanelVisibility
	{
		private readonly HashSet<string> m_hideablePanels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<string> m_hiddenPanels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Reads PANEL elements: class, and hiddenFor (logins separated by spaces).</summary>
		internal void ReadPanelVisibility(XmlElement[] panels)
		{
			foreach (XmlElement e in panels)
			{
				m_hideablePanels.Add(e.GetAttribute("class"));
				foreach (string login in e.GetAttribute("hiddenFor").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					SetPanelHidden(login, e.GetAttribute("class"), true);
			}
		}

		public bool CanHidePanel(string className)
		{
			return className != null && m_hideablePanels.Contains(className);
		}

		public bool IsPanelHidden(string login, string className)
		{
			return m_hiddenPanels.Contains(login + "|" + className);
		}

		public void SetPanelHidden(string login, string className, bool hidden)
		{
			if (hidden)
				m_hiddenPanels.Add(login + "|" + className);
			else
				m_hiddenPanels.Remove(login + "|" + className);
		}
	}
}
