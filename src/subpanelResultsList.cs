/*
 * Shows a list of jobs in an Infragistics grid and reports the user's selection and deletions to
 * the hosting panel. SetJobResults reads the query results' XML, rebuilds the data source's
 * columns and rows, and restores the previous selection or sort. Each row is tagged with its job
 * ID, and every handler that reads the selection goes through that tag. Attach supplies the
 * application and user privileges, and on the first call it also builds the extra context-menu
 * commands from the XML set earlier through ConfigurationXML. A right-click shows that menu, with
 * each item enabled from the privileges, the current selection and each configured button's own
 * state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

using Infragistics.Win.UltraWinGrid;

namespace ESRI.ArcGIS.JTXUI
{
	/// <summary>
	/// This class holds the list of Jobs passed in from the Main Panel.
	/// </summary>
	public class subpanelResultsList : UserControl, IJTXJobResultsPanel2, IJTXJobResultsPanel, IJTXXMLConfiguration
	{
		/// <summary>
		/// Raised through NotifyJobSelectionChanged with the selected job IDs and a flag saying
		/// whether the change followed a delete.
		/// </summary>
		public event OnSelectedJobChangedEventHandler OnSelectedJobChanged;
		/// <summary>
		/// Raised only after the deletion dialog returns OK, and carries the IDs the dialog reports
		/// as processed.
		/// </summary>
		public event OnJobDeletedEventHandler OnJobDeleted;

		/// <summary>
		/// Results last passed to SetJobResults; while this is null a right-click shows no context
		/// menu.
		/// </summary>
		protected IJTXQueryResults m_ipQueryResults = null;
		private IJTXApplication m_ipApplication = null;

		/// <summary>A tag for each row so that we can identify the items to load</summary>
		private Dictionary<int, int> m_rowLookup = null;
		/// <summary>
		/// Created on the first SetJobResults call and bound to the grid, so grid column indexes
		/// follow this band's column order.
		/// </summary>
		private Infragistics.Win.UltraWinDataSource.UltraDataSource m_dataSource = null;

		/// <summary>
		/// XML child positions of date columns, counted with the job ID at position 0, so the same
		/// numbers index both COLUMN nodes and each ROW's children.
		/// </summary>
		private List<int> m_dateColumnLookup = null;

		/// <summary>
		/// Set in Attach from the user's privileges; each stays false until then, or if any
		/// privilege lookup throws.
		/// </summary>
		private bool m_bCanDeleteJobs = false;
		private bool m_bCanDeleteVersions = false;
		private bool m_bCanDeleteMXD = false;
		private bool m_bCanExportJobs = false;

		/// <summary>
		/// Last sort the user chose, stored by AfterSortChange and reapplied after each reload; an
		/// empty column name means the user has not sorted yet.
		/// </summary>
		private SortIndicator m_eSortIndicator;
		private string m_strSortedColumn = "";

		/// <summary>
		/// ID of the job to reselect after a reload; -1 means no job.
		/// </summary>
		private int m_iJobID = -1;

		/// <summary>
		/// Read only by LoadButtons, which runs on the first Attach, so it must be set before then.
		/// </summary>
		private string m_strConfigurationXML = null;
		/// <summary>
		/// Number of designer-built menu items; configured commands are appended after them, and
		/// the enable and reattach passes start at this offset.
		/// </summary>
		private int m_startContextItemCount = 0;

		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinGrid.UltraGrid m_jobQueryGrid;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem menuItem_groupColumns;
		private System.Windows.Forms.ToolStripMenuItem menuItem_ungroupColumns;
		private System.Windows.Forms.ToolStripMenuItem menuItem_deleteJob;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuItem_deleteJobMap;
		private System.Windows.Forms.ToolStripMenuItem menuItem_deleteJobVersion;

		public subpanelResultsList()
		{
			InitializeComponent();
			
			// Initialize rows lookup
			m_rowLookup = new Dictionary<int, int>();
			m_dateColumnLookup = new List<int>();
		}

		/// <summary>
		/// Empties rows, columns, the row-to-ID map and the grouping submenu before a reload; the
		/// remembered sort and job ID are kept.
		/// </summary>
		private void ResetJobList()
		{
			m_dataSource.Rows.Clear();
			m_dataSource.Band.Columns.Clear();
			m_rowLookup.Clear();

			menuItem_groupColumns.DropDownItems.Clear();
		}

		/// <summary>
		/// Columns are parsed before rows because row parsing depends on m_dateColumnLookup, which
		/// column parsing fills.
		/// </summary>
		protected void PopulateListFromXML(string strXML)
		{
			XmlDocument xDoc = new XmlDocument();
			// With no resolver, LoadXml fetches no external DTDs or entities.
			xDoc.XmlResolver = null;
			xDoc.LoadXml(strXML);

			XmlNodeList nlColNames = xDoc.SelectNodes("/RS/COLUMNS/COLUMN");
			ParseJobXMLColumns(nlColNames);

			XmlNodeList rowNodes = xDoc.SelectNodes("/RS/ROW");
			ParseJobXMLRows(rowNodes);
		}

		/// <summary>
		/// Extracts columns (field names)
		/// </summary>
		private void ParseJobXMLColumns(XmlNodeList nodeList)
		{
			// Date columns use the current culture's short date pattern.
			System.Globalization.DateTimeFormatInfo info = System.Globalization.DateTimeFormatInfo.CurrentInfo;
			string strDateFormat = info.ShortDatePattern;

			menuItem_groupColumns.DropDownItems.Clear();
			m_dateColumnLookup.Clear();

			// Starts at 1 because the first COLUMN is the job ID, which becomes the row tag and
			// not a visible column.
			for (int i = 1; i < nodeList.Count; i++)
			{
				string strCol = nodeList[i].InnerText;

				Type t = null;
				try
				{
					// Any failure here, such as a missing or non-numeric attribute or an unmapped
					// type, makes the column a string column.
					ESRI.ArcGIS.Geodatabase.esriFieldType fieldType = (ESRI.ArcGIS.Geodatabase.esriFieldType) Int32.Parse(nodeList[i].Attributes["esriFieldType"].Value);
					t = ESRI.ArcGIS.JTX.Utilities.SystemUtilities.TypeFromFieldType(fieldType);
				}
				catch (Exception)
				{
					// Attribute might not be there so assume string
					t = typeof(string);
				}

				Infragistics.Win.UltraWinDataSource.UltraDataColumn dc = m_dataSource.Band.Columns.Add(strCol, t);
				dc.AllowDBNull = Infragistics.Win.DefaultableBoolean.True;

				// Example: COLUMN nodes ID, Name, Due with Due typed as a date give grid columns 0
				// Name and 1 Due, and m_dateColumnLookup holds {2}.
				if (t == typeof(DateTime))
				{
					m_dateColumnLookup.Add(i);

					m_jobQueryGrid.DisplayLayout.Bands[0].Columns[dc.Index].Format = strDateFormat;
					m_jobQueryGrid.DisplayLayout.Bands[0].Columns[dc.Index].GroupByMode = GroupByMode.DateTime;
				}

				// Each visible column also appears in the Group by submenu, keyed by its text.
				menuItem_groupColumns.DropDownItems.Add(strCol);
			}

			ColumnsCollection cc = m_jobQueryGrid.DisplayLayout.Bands[0].Columns;
			if (cc.Count > 0)
			{
				// A sort the user made before the reload is restored by matching the column key.
				if (m_strSortedColumn != "")
				{
					for (int i = 0; i < m_jobQueryGrid.DisplayLayout.Bands[0].Columns.Count; i++)
					{
						UltraGridColumn col = m_jobQueryGrid.DisplayLayout.Bands[0].Columns[i];
						if (col.Key == m_strSortedColumn)
						{
							col.SortIndicator = m_eSortIndicator;
							break;
						}
					}
				}
				else
				{
					// With no remembered sort, the first visible column shows as ascending.
					m_jobQueryGrid.DisplayLayout.Bands[0].Columns[0].SortIndicator = SortIndicator.Ascending;
				}
			}
		}

		/// <summary>
		/// Extracts items (field values)
		/// </summary>

		private void ParseJobXMLRows(XmlNodeList nodeList)
		{
			foreach (XmlNode node in nodeList)
			{
				try
				{
					XmlNodeList singleJobNodeList = node.ChildNodes;
					int count = singleJobNodeList.Count;
					// The array has one slot fewer than the children because child 0 is the job
					// ID. Example: children 42, Fix, and an empty date give rowData of length 2
					// holding Fix and null.
					object[] rowData = new object[count - 1];

					for (int i = 1; i < count; i++)
					{
						string strValue = singleJobNodeList[i].InnerText;
						// Date text is treated as UTC and stored as a local-time string; text that
						// doesn't parse leaves the slot null.
						if (m_dateColumnLookup.Contains(i))
						{
							DateTime dt;
							if (DateTime.TryParse(strValue, out dt))
							{
								dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
								rowData[i - 1] = dt.ToLocalTime().ToString();
							}
						}
						else
						{
							// An empty value becomes DBNull, which the columns accept since
							// AllowDBNull is set.
							if (strValue == "")
							{
								rowData[i - 1] = DBNull.Value;
								continue;
							}
							rowData[i - 1] = strValue;
						}
					}

					Infragistics.Win.UltraWinDataSource.UltraDataRow dr = m_dataSource.Rows.Add(rowData);

					int iJobID = 0;
					// The job ID goes both on the row's Tag and into m_rowLookup under the row
					// index; SetJobResults uses the lookup and the other handlers use the Tag.
					if (int.TryParse(singleJobNodeList[0].InnerText, out iJobID))
					{
						dr.Tag = iJobID;
						m_rowLookup.Add(dr.Index, iJobID);
					}
					else
					{
						// Row doesn't have the expected job ID as the first element
						// so remove it from the UI
						m_dataSource.Rows.Remove(dr);
					}
				}
				catch (Exception) { }
			}

			// Each column is fitted to its visible rows, then widened by 25 pixels.
			foreach (UltraGridColumn uc in m_jobQueryGrid.DisplayLayout.Bands[0].Columns)
			{
				uc.PerformAutoResize(PerformAutoSizeType.VisibleRows);
                uc.Width += 25;
			}
		}

		/// <summary>
		/// Handles when the user clicks on a new row.
		/// </summary>
		private void m_jobQueryGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			// When nobody listens, no selection list is built.
			if (OnSelectedJobChanged == null)
				return;

			NotifyJobSelectionChanged();
		}

		/// <summary>
		/// Notifies parent that the user has selected a different job.
		/// </summary>
		private void NotifyJobSelectionChanged()
		{
			//Do not notify that the job was deleted, just a selection change.
			NotifyJobSelectionChanged(false);
		}

		/// <summary>
		/// Notifies parent that the user has selected a different job.
		/// </summary>
		/// <param name="bAfterDelete">A flag indicating this change was due to a delete action and thus should not attempt to lock the selected job(s).</param>
		private void NotifyJobSelectionChanged(bool bAfterDelete)
		{
			// Sends every selected job ID, and m_iJobID keeps the first one so it can be
			// reselected after a reload.
			List<int> selectedJobs = new List<int>();

			foreach (UltraGridRow row in m_jobQueryGrid.Selected.Rows)
			{
				// Rows with a negative ListIndex map to no data row and are skipped.
				int i = row.ListIndex;
				if (i >= 0)
				{
					Infragistics.Win.UltraWinDataSource.UltraDataRow dr = m_dataSource.Rows[row.ListIndex];
					// A data row with no tag has no job ID, so it is removed from the list.
					if (dr.Tag != null)
						selectedJobs.Add((int)dr.Tag);
					else
						m_dataSource.Rows.Remove(dr);
				}
			}

			// When nothing is selected, m_iJobID keeps its earlier value.
			if (selectedJobs.Count > 0)
				m_iJobID = selectedJobs[0];

			if (OnSelectedJobChanged != null)
				OnSelectedJobChanged(this, new SelectedJobChangedEventArgs(selectedJobs, bAfterDelete));
		}

		private void m_jobQueryGrid_MouseUp(object sender, MouseEventArgs e)
		{
			// The menu appears only on a right-click, and only once results have been set.
			if (e.Button == MouseButtons.Right && m_ipQueryResults != null)
			{
				bool bHasSelection = m_jobQueryGrid.Selected.Rows.Count > 0;

				menuItem_deleteJob.Enabled = bHasSelection && m_bCanDeleteJobs;
				menuItem_deleteJobMap.Enabled = bHasSelection && m_bCanDeleteMXD;
				menuItem_deleteJobVersion.Enabled = bHasSelection && m_bCanDeleteVersions;
				// Ungroup is offered only while at least one column is sorted or grouped.
				menuItem_ungroupColumns.Enabled = (m_jobQueryGrid.DisplayLayout.Bands[0].SortedColumns.Count != 0);

				// Configured commands start after the designer items and are refreshed each time
				// the menu opens.
				this.UpdateEnabledState(this.contextMenuStrip.Items, m_startContextItemCount);

				contextMenuStrip.Show(this, e.X, e.Y);
			}
		}

		/// <summary>
		/// Replaces any existing sort or grouping with the clicked column, passing true for both
		/// the descending and group-by arguments.
		/// </summary>
		private void menuItem_groupColumns_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			string strText = e.ClickedItem.Text;
			m_jobQueryGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
			m_jobQueryGrid.DisplayLayout.Bands[0].SortedColumns.Add(strText, true, true);
		}

		private void menuItem_ungroupColumns_Click(object sender, EventArgs e)
		{
			m_jobQueryGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
		}

		private void menuItem_deleteJob_Click(object sender, EventArgs e)
		{
			// Maps job ID to its data row so that only the rows the dialog reports as processed
			// are removed afterwards.
			Dictionary<int, Infragistics.Win.UltraWinDataSource.UltraDataRow> rowsToRemove = new Dictionary<int, Infragistics.Win.UltraWinDataSource.UltraDataRow>();
			{
				foreach (UltraGridRow row in m_jobQueryGrid.Selected.Rows)
				{
					int i = row.ListIndex;
					if (i >= 0)
					{
						Infragistics.Win.UltraWinDataSource.UltraDataRow dr = m_dataSource.Rows[row.ListIndex];
						if (dr.Tag != null)
						{
							
							rowsToRemove.Add((int)dr.Tag, dr);
						}
						else
						{
							m_dataSource.Rows.Remove(dr);
						}
					}
				}

				int[] iJobIDs = new int[rowsToRemove.Keys.Count];
				rowsToRemove.Keys.CopyTo(iJobIDs, 0);
				promptConfirmJobDeletion dlg = new promptConfirmJobDeletion(m_ipApplication);
				dlg.DeleteType = promptConfirmJobDeletion.DeletionType.All;
				dlg.JobIDs = iJobIDs;

				// Jobs the dialog did not process keep their rows.
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					int[] processedJobIDs = dlg.ProcessedJobIDs;
					Infragistics.Win.UltraWinDataSource.UltraDataRowsCollection rows = m_dataSource.Rows;
					foreach (int iJobID in processedJobIDs)
					{
						rows.Remove(rowsToRemove[iJobID]);
					}

					if (OnJobDeleted != null)
					{
						OnJobDeleted(this, new JobDeletedEventArgs(ref processedJobIDs));
					}

					// The last row is selected without AfterSelectChange, and listeners are then
					// notified as after a delete (an empty list when the grid is empty).
					if (m_jobQueryGrid.Rows.Count > 0)
					{
						int lastRow = (m_jobQueryGrid.Rows.Count - 1);
						// The handler is detached so that selecting the last row does not raise an
						// ordinary selection-change notice before the after-delete one.
						m_jobQueryGrid.AfterSelectChange -= m_jobQueryGrid_AfterSelectChange;
						m_jobQueryGrid.Rows[lastRow].Selected = true;
						m_jobQueryGrid.AfterSelectChange += m_jobQueryGrid_AfterSelectChange;
					}
					if (this.OnSelectedJobChanged != null)
					{
						NotifyJobSelectionChanged(true);
					}
				}
			}
		}

		/// <summary>
		/// Deleting a job's map leaves its row in place; the same selection is announced again so
		/// listeners can refresh.
		/// </summary>
		private void menuItem_deleteJobMap_Click(object sender, EventArgs e)
		{
			List<int> jobIDs = new List<int>();

			foreach (UltraGridRow row in m_jobQueryGrid.Selected.Rows)
			{
				int i = row.ListIndex;
				if (i >= 0)
				{
					Infragistics.Win.UltraWinDataSource.UltraDataRow dr = m_dataSource.Rows[row.ListIndex];
					if (dr.Tag != null)
						jobIDs.Add((int)dr.Tag);
					else
						m_dataSource.Rows.Remove(dr);
				}
			}

			int[] jobs = new int[jobIDs.Count];
			jobIDs.CopyTo(jobs, 0);

			promptConfirmJobDeletion dlg = new promptConfirmJobDeletion(m_ipApplication);
			dlg.DeleteType = promptConfirmJobDeletion.DeletionType.Map;
			dlg.JobIDs = jobs;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				NotifyJobSelectionChanged();
			}
		}

		/// <summary>
		/// Same flow as map deletion, but the dialog deletes the jobs' versions.
		/// </summary>
		private void menuItem_deleteJobVersion_Click(object sender, EventArgs e)
		{
			List<int> jobIDs = new List<int>();

			foreach (UltraGridRow row in m_jobQueryGrid.Selected.Rows)
			{
				int i = row.ListIndex;
				if (i >= 0)
				{
					Infragistics.Win.UltraWinDataSource.UltraDataRow dr = m_dataSource.Rows[row.ListIndex];
					if (dr.Tag != null)
						jobIDs.Add((int)dr.Tag);
					else
						m_dataSource.Rows.Remove(dr);
				}
			}

			int[] jobs = new int[jobIDs.Count];
			jobIDs.CopyTo(jobs, 0);

			promptConfirmJobDeletion dlg = new promptConfirmJobDeletion(m_ipApplication);
			dlg.DeleteType = promptConfirmJobDeletion.DeletionType.Version;
			dlg.JobIDs = jobs;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				NotifyJobSelectionChanged();
			}
		}

		#region IJTXJobResultsPanel2 Members

		/// <summary>
		/// The getter always returns null and the setter ignores its value.
		/// </summary>
		public IJTXDatabase Database
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Always null; callers get the selection through OnSelectedJobChanged instead.
		/// </summary>
		public List<IJTXJob> SelectedJobs
		{
			get
			{
				// Do not implement
				return null;
			}
		}

		/// <summary>
		/// Only the first job in the list is used. Selecting its row raises AfterSelectChange, and
		/// with it the usual notice. An empty list clears m_iJobID but leaves the grid's selection
		/// as it is.
		/// </summary>
		public void SetSelectedJobs(List<IJTXJob> jobs)
		{
			if (jobs.Count > 0)
			{
				int jobID = jobs[0].ID;
				m_iJobID = jobID;
				bool foundJob = false;

				RowEnumerator enumerator = m_jobQueryGrid.Rows.GetEnumerator();
				m_jobQueryGrid.Selected.Rows.Clear();
				while (!foundJob && enumerator.MoveNext())
				{
					int iIndex = enumerator.Current.ListIndex;
					if (iIndex >= 0 && (int)m_dataSource.Rows[iIndex].Tag == jobID)
					{
						m_jobQueryGrid.ActiveRow = enumerator.Current;
						enumerator.Current.Selected = true;
						foundJob = true;
					}
				}
			}
			else
			{
				m_iJobID = -1;
			}
		}

		/// <summary>
		/// Rebuilds the list from the results, then tries to reselect m_iJobID. If the results are
		/// null, the grid ends up empty.
		/// </summary>
		public void SetJobResults(IJTXQueryResults ipJobResults)
		{
			try
			{
				m_ipQueryResults = ipJobResults;
				if (m_dataSource == null)
				{
					m_dataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
					m_dataSource.BeginInit();
					m_jobQueryGrid.DataSource = m_dataSource;
					m_dataSource.EndInit();
				}

				ResetJobList();

				if (ipJobResults != null)
				{
					PopulateListFromXML(m_ipQueryResults.XML);
				}

				if (m_jobQueryGrid.Rows.Count > 0)
				{
					bool foundJob = false;

					RowEnumerator enumerator = m_jobQueryGrid.Rows.GetEnumerator();
					m_jobQueryGrid.Selected.Rows.Clear();
					while (!foundJob && enumerator.MoveNext())
					{
						int iIndex = enumerator.Current.ListIndex;
						// Example: if m_iJobID is 42 and the row at list index 3 was tagged 42,
						// row 3 becomes active and selected, and AfterSelectChange notifies
						// listeners.
						if (iIndex >= 0 && this.m_rowLookup[iIndex] == m_iJobID)
						{
							m_jobQueryGrid.ActiveRow = enumerator.Current;
							enumerator.Current.Selected = true;
							foundJob = true;
						}
					}

					// If the previous job ID was not found then select first row so 
					// that someone gets OnSelectedJobChanged() event to ensure correct jobs are locked
					if (!foundJob)
					{
						m_jobQueryGrid.ActiveRow = m_jobQueryGrid.Rows[0];
						m_jobQueryGrid.Rows[0].Selected = true;
					}
				}
				else
				{
					// With no rows, listeners still receive an empty selection.
					NotifyJobSelectionChanged();
				}
			}
			catch (Exception ex)
			{
				// Any failure during the load is shown to the user and leaves the list empty.
				MessageBox.Show(this, ex.Message, "Error: " + this.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				ResetJobList();
			}
		}

		/// <summary>
		/// Called again when the application changes; later calls re-attach the existing configured
		/// buttons to the new application instead of building them again.
		/// </summary>
		public void Attach(IJTXApplication ipApplication)
		{
			// Only (re)create buttons when the application first gets attached
			bool loadButtons = false;
			if (m_ipApplication == null)
			{
				loadButtons = true;
			}

			m_ipApplication = ipApplication;

			if (loadButtons)
			{
				LoadButtons();
			}
			else
			{
				ReattachButtons(this.contextMenuStrip.Items, m_startContextItemCount);
			}

			try
			{
				// Privileges are re-read on every Attach and checked when the context menu opens.
				m_bCanDeleteJobs = ConfigurationCache.CurrentUserHasPrivilege(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_DELETE_JOBS);
				m_bCanDeleteVersions = ConfigurationCache.CurrentUserHasPrivilege(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_DELETE_VERSION);
				m_bCanDeleteMXD = ConfigurationCache.CurrentUserHasPrivilege(ESRI.ArcGIS.JTX.Utilities.Constants.PRIV_DELETE_MXD);
			}
			catch (Exception)
			{
				m_bCanDeleteJobs = false;
				m_bCanDeleteVersions = false;
				m_bCanDeleteMXD = false;
			}
		}

		public bool IsVisible
		{
			get
			{
				return true;
			}
		}

		public string Title
		{
			get
			{
				return(Properties.Resources.ResultsListTitle);
			}
		}

		public string Caption
		{
			get
			{
				return(Properties.Resources.ResultsListCaption);
			}
		}

		#endregion

		#region Context menu
		private void LoadButtons()
		{
			try
			{
				// Keep track of the normal context menu items so that we only look to parse from this point forward
				m_startContextItemCount = this.contextMenuStrip.Items.Count;
				// Parses every child element of CONTEXT_COMMANDS in the configuration XML into the
				// menu, after the designer items.
				using (Stream stream = TextUtilities.ConvertStringToStream(m_strConfigurationXML))
				{
					using (XmlTextReader xmlReader = new XmlTextReader(stream))
					{
						xmlReader.XmlResolver = null;
						System.Xml.XPath.XPathDocument xpathDoc = new System.Xml.XPath.XPathDocument(xmlReader);
						System.Xml.XPath.XPathNavigator xpathNavigator = xpathDoc.CreateNavigator();
						System.Xml.XPath.XPathNodeIterator xpathIterator = xpathNavigator.Select("//CONFIGURATION/CONTEXT_COMMANDS/*");

						this.ParseContextTools(xpathIterator, this.contextMenuStrip.Items);

						xmlReader.Close();
					}
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				// A failure anywhere here is logged only when a database is available; the menu
				// keeps its designer items.
				if (m_ipApplication != null && m_ipApplication.CurrentDatabase != null)
				{
					m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXSimpleMessage, 500, "Could not load job results list context menu items due to error: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Recursive: elements with config DLL become commands, other elements with children become
		/// submenus parsed by the same rules, and anything else is logged and skipped. A failure on
		/// one element is logged and parsing moves on to the next.
		/// </summary>
		private void ParseContextTools(System.Xml.XPath.XPathNodeIterator xpathIterator, ToolStripItemCollection pItems)
		{
			while (xpathIterator.MoveNext())
			{
				System.Xml.XPath.XPathNavigator nav = xpathIterator.Current;
				string strName = nav.GetAttribute("name", "");
				string strConfig = nav.GetAttribute("config", "");
				string strGroup = nav.GetAttribute("group", "");
				// The group and config attributes are compared case-insensitively; group true puts
				// a separator before the item.
				bool bStartGroup = strGroup.ToUpper() == "TRUE";

				try
				{
					//Add the controls to the collection...
					if (strConfig.ToUpper() == "DLL")
					{
						string strAssemblySourceType = nav.GetAttribute("assembly_source_type", "");
						string strViewClass = nav.GetAttribute("view_class_name", "");
						string strAssemblySource = nav.GetAttribute("assembly_source", "");

						if (m_ipApplication != null)
						{
							//Be sure we are in the working directory...
							//In some cases the tools switch to the root directory.
							((IJTXApplicationAdmin) m_ipApplication).RestoreWorkingDir();
						}

						object obj = null;
						try
						{
							m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 1000, string.Format("Adding tool (Assembly: {0}, Class: {1}) to results list context menu", strAssemblySource, strViewClass));
							// Source types other than file or gac leave obj null, so nothing is
							// added for that element.
							if (strAssemblySourceType == "file")
							{
								obj = ReflectionUtilities.LoadAssemblyFromFile(strAssemblySource, strViewClass);
							}
							else if (strAssemblySourceType == "gac")
							{
								obj = ReflectionUtilities.LoadAssemblyFromGAC(strAssemblySource, strViewClass);
							}
						}
						catch (Exception ex)
						{
							m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXSimpleMessage, 500, string.Format("Could not add tool (Assembly: {0}, Class: {1}) to results list context menu due to error {2}", strAssemblySource, strViewClass, ex.Message));
							// A load failure skips only this element.
							continue;
						}

						// A toolbar group becomes one submenu holding those of its items that are
						// buttons.
						if (obj is IJTXToolbarGroup)
						{
							IJTXToolbarGroup jtxGroup = (IJTXToolbarGroup) obj;
							jtxGroup.Attach(m_ipApplication);

							if (bStartGroup)
							{
								pItems.Add(new ToolStripSeparator());
							}

							ToolStripMenuItem menu = new ToolStripMenuItem(jtxGroup.Caption);
							for (int nItem = 0; nItem < jtxGroup.ItemCount; nItem++)
							{
								IJTXToolbarItemDef toolbarItem = new JTXToolbarItemDef();

								jtxGroup.GetItem(nItem, ref toolbarItem);
								if (toolbarItem != null)
								{
									IJTXToolbarButton jtxButton = toolbarItem.Item as IJTXToolbarButton;
									if (jtxButton != null)
									{
										menu.DropDownItems.AddRange(CreateToolStripItem(jtxButton, toolbarItem.StartGroup, null));
									}
								}
							}
							pItems.Add(menu);
						}
						else if (obj is IJTXToolbarButton)
						{
							IJTXToolbarButton jtxButton = obj as IJTXToolbarButton;
							// The element's inner XML is passed on as the button's own
							// configuration.
							pItems.AddRange(this.CreateToolStripItem(jtxButton, bStartGroup, nav.InnerXml));
						}
					}
					else if (nav.HasChildren)
					{
						// Must have a caption or something
						string caption = nav.GetAttribute("caption", "");
						// An element with children but no caption is logged and skipped.
						if (string.IsNullOrEmpty(caption))
						{
							m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXSimpleMessage, 1000, string.Format("XML toolbar definition does not have a name: {0}", nav.OuterXml));
							continue;
						}

						if (bStartGroup)
						{
							pItems.Add(new ToolStripSeparator());
						}

						ToolStripMenuItem childMenu = pItems.Add(caption) as ToolStripMenuItem;
						// Preserve name
						childMenu.Name = strName;

						// The clone keeps the child iteration from moving the navigator that the
						// outer loop is still using.
						System.Xml.XPath.XPathNavigator childNav = nav.Clone();
						ParseContextTools(childNav.SelectChildren(System.Xml.XPath.XPathNodeType.Element), childMenu.DropDownItems);
					}
					else
					{
						// An element that is neither a DLL command nor a captioned container is
						// only logged.
						m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXSimpleMessage, 1000, string.Format("Invalid toolbar item {0}", nav.OuterXml));
					}
				}
				catch (Exception) 
				{
					m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXSimpleMessage, 500, "Could not load job results list context menu item " + nav.OuterXml);
				}
			}
		}

		/// <summary>
		/// Creates a ToolStripItem from a supplied button definition
		/// </summary>
		private ToolStripItem[] CreateToolStripItem(IJTXToolbarButton pButton, bool bStartGroup, string strInnerXML)
		{
			// Send the configuration xml (if any) to the button before attaching it so it can decide
			// for itself how it would like to deal with its own configuration
			if (pButton is IJTXXMLConfiguration && strInnerXML != null)
			{
				((IJTXXMLConfiguration) pButton).ConfigurationXML = strInnerXML;
			}

			// The configuration is set before Attach so the button can use it while attaching.
			pButton.Attach(m_ipApplication);

			ToolStripMenuItem item = new ToolStripMenuItem(pButton.Caption);
			if (pButton.Icon != null)
				item.Image = pButton.Icon;
			item.ToolTipText = pButton.ToolTip;
			item.Visible = pButton.Visible;
			// Every configured item shares one click handler, which finds its button through Tag.
			item.Click += new EventHandler(menuItem_configured_Click);
			item.Tag = pButton;

			// The separator is returned ahead of the item so a single AddRange keeps them in
			// order.
			if (bStartGroup)
			{
				return new ToolStripItem[] { new ToolStripSeparator(), item };
			}
			else
			{
				return new ToolStripItem[] { item };
			}
		}

		/// <summary>
		/// Walks the menu from startOffset, attaching each button to the current application and
		/// descending into submenus from their first item.
		/// </summary>
		private void ReattachButtons(ToolStripItemCollection pItems, int startOffset)
		{
			for (int i = startOffset; i < pItems.Count; i++)
			{
				ToolStripItem item = pItems[i];
				if (item != null && item.Tag is IJTXToolbarButton)
				{
					((IJTXToolbarButton) item.Tag).Attach(m_ipApplication);
				}
				else if (item is ToolStripMenuItem && ((ToolStripMenuItem) item).HasDropDownItems)
				{
					ReattachButtons(((ToolStripMenuItem) item).DropDownItems, 0);
				}
			}
		}

		/// <summary>
		/// Buttons take their own Enabled state, submenus are enabled and their items checked
		/// recursively, and any other non-separator item, such as an empty submenu, is disabled.
		/// </summary>
		private void UpdateEnabledState(ToolStripItemCollection pItems, int startOffset)
		{
			for (int i = startOffset; i < pItems.Count; i++)
			{
				ToolStripItem item = pItems[i];
				if (item != null && item.Tag is IJTXToolbarButton)
				{
					item.Enabled = ((IJTXToolbarButton) item.Tag).Enabled;
				}
				else if (item is ToolStripMenuItem && ((ToolStripMenuItem) item).HasDropDownItems)
				{
					item.Enabled = true;
					this.UpdateEnabledState(((ToolStripMenuItem) item).DropDownItems, 0);
				}
				else if (!(item is ToolStripSeparator))
				{
					item.Enabled = false;
				}
			}
		}

		#endregion

		#region Event Handlers

		private void m_jobQueryGrid_AfterSortChange(object sender, BandEventArgs e)
		{
			// Only the first sorted column is remembered, and it is reapplied by
			// ParseJobXMLColumns on the next load.
			SortedColumnsCollection scc = e.Band.SortedColumns;
			if (scc.Count > 0)
			{
				m_strSortedColumn = scc[0].Key;
				m_eSortIndicator = scc[0].SortIndicator;
			}
		}

		/// <summary>
		/// Click handler for the configured context menu items.
		/// </summary>
		private void menuItem_configured_Click(object sender, EventArgs e)
		{
			// Items without a button tag do nothing when clicked.
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null && menuItem.Tag is IJTXToolbarButton)
			{
				((IJTXToolbarButton) menuItem.Tag).OnClick();
			}
		}
		#endregion

		private void m_jobQueryGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// When the space bar is pressed, this ultragrid considers all selected rows deselected, so the key is swallowed.
			if (e.KeyCode == Keys.Space)
				e.Handled = true;
		}

		#region IJTXXMLConfiguration Members

		/// <summary>
		/// Write-only; the value takes effect only if set before the first Attach.
		/// </summary>
		public string ConfigurationXML
		{
			set
			{
				m_strConfigurationXML = value;
			}
		}


		#endregion

		protected override void Dispose(bool disposing)
		{
			// The designer container owns the context menu strip, so disposing it releases the
			// menu as well.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region IJTXJobResultsPanel2 Members

		/// <summary>
		/// Explicit interface member that returns the control's own Name.
		/// </summary>
		string IJTXJobResultsPanel.Name
		{
			get { return this.Name; }
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subpanelResultsList));
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance112 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance102 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance110 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance109 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance105 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance103 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance106 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance113 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance101 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance104 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance107 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance117 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance111 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance118 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance121 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance122 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance123 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance124 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance125 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
			Infragistics.Win.Appearance appearance108 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance115 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance116 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance119 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance120 = new Infragistics.Win.Appearance();
			this.m_jobQueryGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItem_groupColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem_ungroupColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItem_deleteJob = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem_deleteJobMap = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem_deleteJobVersion = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.m_jobQueryGrid)).BeginInit();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			//
			// m_jobQueryGrid
			//
			appearance7.BackColor = System.Drawing.Color.White;
			appearance7.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
			appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
			this.m_jobQueryGrid.DisplayLayout.AddNewBox.Appearance = appearance7;
			this.m_jobQueryGrid.DisplayLayout.AddNewBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
			appearance1.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance2.ImageBackground")));
			appearance1.ImageBackgroundAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			appearance1.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			appearance1.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_jobQueryGrid.DisplayLayout.AddNewBox.ButtonAppearance = appearance1;
			this.m_jobQueryGrid.DisplayLayout.AddNewBox.ButtonConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
			this.m_jobQueryGrid.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VistaButton;
			appearance6.BackColor = System.Drawing.Color.White;
			this.m_jobQueryGrid.DisplayLayout.Appearance = appearance6;
			this.m_jobQueryGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
			this.m_jobQueryGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
			appearance3.FontData.Name = resources.GetString("resource.Name");
			appearance3.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints")));
			appearance3.ForeColor = System.Drawing.Color.White;
			appearance3.TextHAlign = Infragistics.Win.HAlign.Right;
			this.m_jobQueryGrid.DisplayLayout.CaptionAppearance = appearance3;
			this.m_jobQueryGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.m_jobQueryGrid.DisplayLayout.FixedHeaderOffImage = ((System.Drawing.Image)(resources.GetObject("m_jobQueryGrid.DisplayLayout.FixedHeaderOffImage")));
			this.m_jobQueryGrid.DisplayLayout.FixedHeaderOnImage = ((System.Drawing.Image)(resources.GetObject("m_jobQueryGrid.DisplayLayout.FixedHeaderOnImage")));
			this.m_jobQueryGrid.DisplayLayout.FixedRowOffImage = ((System.Drawing.Image)(resources.GetObject("m_jobQueryGrid.DisplayLayout.FixedRowOffImage")));
			this.m_jobQueryGrid.DisplayLayout.FixedRowOnImage = ((System.Drawing.Image)(resources.GetObject("m_jobQueryGrid.DisplayLayout.FixedRowOnImage")));
			appearance5.FontData.BoldAsString = resources.GetString("resource.BoldAsString");
			appearance5.FontData.Name = resources.GetString("resource.Name1");
			appearance5.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints1")));
			appearance5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(127)))), ((int)(((byte)(177)))));
			appearance5.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
			appearance5.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 3);
			appearance5.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.Appearance = appearance5;
			appearance112.ForeColor = System.Drawing.SystemColors.GrayText;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance112;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.Hidden = true;
			appearance102.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance102.BackColor2 = System.Drawing.SystemColors.Control;
			appearance102.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance102.ForeColor = System.Drawing.SystemColors.GrayText;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance102;
			this.m_jobQueryGrid.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Full;
			this.m_jobQueryGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.m_jobQueryGrid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance110.BackColor = System.Drawing.SystemColors.Window;
			appearance110.ForeColor = System.Drawing.SystemColors.ControlText;
			this.m_jobQueryGrid.DisplayLayout.Override.ActiveCellAppearance = appearance110;
			appearance109.BackColor = System.Drawing.SystemColors.Highlight;
			appearance109.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.m_jobQueryGrid.DisplayLayout.Override.ActiveRowAppearance = appearance109;
			this.m_jobQueryGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
			this.m_jobQueryGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinGroup;
			this.m_jobQueryGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
			this.m_jobQueryGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.m_jobQueryGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.m_jobQueryGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.m_jobQueryGrid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.RaisedSoft;
			this.m_jobQueryGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.m_jobQueryGrid.DisplayLayout.Override.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VistaButton;
			appearance105.BackColor = System.Drawing.Color.Transparent;
			this.m_jobQueryGrid.DisplayLayout.Override.CardAreaAppearance = appearance105;
			appearance103.BorderColor = System.Drawing.Color.Transparent;
			appearance103.FontData.Name = resources.GetString("resource.Name2");
			this.m_jobQueryGrid.DisplayLayout.Override.CellAppearance = appearance103;
			appearance106.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
			appearance106.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance12.ImageBackground")));
			appearance106.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			appearance106.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_jobQueryGrid.DisplayLayout.Override.CellButtonAppearance = appearance106;
			this.m_jobQueryGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.m_jobQueryGrid.DisplayLayout.Override.CellPadding = 0;
			this.m_jobQueryGrid.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
			appearance113.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(251)))));
			this.m_jobQueryGrid.DisplayLayout.Override.FilterCellAppearance = appearance113;
			appearance101.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
			appearance101.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance14.ImageBackground")));
			appearance101.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			this.m_jobQueryGrid.DisplayLayout.Override.FilterClearButtonAppearance = appearance101;
			appearance104.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
			appearance104.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
			this.m_jobQueryGrid.DisplayLayout.Override.FilterRowPromptAppearance = appearance104;
			appearance107.BackColor = System.Drawing.SystemColors.Control;
			appearance107.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance107.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance107.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance107.BorderColor = System.Drawing.SystemColors.Window;
			this.m_jobQueryGrid.DisplayLayout.Override.GroupByRowAppearance = appearance107;
			appearance117.BackGradientStyle = Infragistics.Win.GradientStyle.None;
			appearance117.FontData.BoldAsString = resources.GetString("resource.BoldAsString1");
			appearance117.FontData.Name = resources.GetString("resource.Name3");
			appearance117.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints2")));
			appearance117.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
			appearance117.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance17.ImageBackground")));
			appearance117.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Tiled;
			appearance117.TextHAlign = Infragistics.Win.HAlign.Left;
			appearance117.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
			this.m_jobQueryGrid.DisplayLayout.Override.HeaderAppearance = appearance117;
			this.m_jobQueryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.m_jobQueryGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance111.BackColor = System.Drawing.SystemColors.HotTrack;
			appearance111.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.m_jobQueryGrid.DisplayLayout.Override.HotTrackRowAppearance = appearance111;
			appearance118.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(241)))), ((int)(((byte)(249)))));
			this.m_jobQueryGrid.DisplayLayout.Override.RowAlternateAppearance = appearance118;
			appearance121.BorderColor = System.Drawing.Color.Transparent;
			this.m_jobQueryGrid.DisplayLayout.Override.RowAppearance = appearance121;
			appearance122.BackColor = System.Drawing.Color.White;
			this.m_jobQueryGrid.DisplayLayout.Override.RowSelectorAppearance = appearance122;
			this.m_jobQueryGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance123.BorderColor = System.Drawing.Color.Transparent;
			appearance123.ForeColor = System.Drawing.Color.Black;
			this.m_jobQueryGrid.DisplayLayout.Override.SelectedCellAppearance = appearance123;
			appearance124.BackColor = System.Drawing.SystemColors.Highlight;
			appearance124.BackGradientStyle = Infragistics.Win.GradientStyle.None;
			appearance124.BorderColor = System.Drawing.Color.Transparent;
			appearance124.ForeColor = System.Drawing.SystemColors.HighlightText;
			appearance124.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(1, 1, 1, 4);
			appearance124.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.m_jobQueryGrid.DisplayLayout.Override.SelectedRowAppearance = appearance124;
			this.m_jobQueryGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.m_jobQueryGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.m_jobQueryGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			appearance125.BackColor = System.Drawing.SystemColors.ControlLight;
			this.m_jobQueryGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance125;
			appearance108.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 4, 2, 4);
			appearance108.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook1.Appearance = appearance108;
			appearance115.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance26.ImageBackground")));
			appearance115.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(3, 2, 3, 2);
			scrollBarLook1.AppearanceHorizontal = appearance115;
			appearance116.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance27.ImageBackground")));
			appearance116.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 3, 2, 3);
			appearance116.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook1.AppearanceVertical = appearance116;
			appearance119.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance28.ImageBackground")));
			appearance119.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 1);
			scrollBarLook1.TrackAppearanceHorizontal = appearance119;
			appearance120.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance29.ImageBackground")));
			appearance120.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 0, 1, 0);
			appearance120.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook1.TrackAppearanceVertical = appearance120;
			this.m_jobQueryGrid.DisplayLayout.ScrollBarLook = scrollBarLook1;
			this.m_jobQueryGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.m_jobQueryGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.m_jobQueryGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			this.m_jobQueryGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this.m_jobQueryGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			resources.ApplyResources(this.m_jobQueryGrid, "m_jobQueryGrid");
			this.m_jobQueryGrid.Name = "m_jobQueryGrid";
			this.m_jobQueryGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_jobQueryGrid_MouseUp);
			this.m_jobQueryGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.m_jobQueryGrid_AfterSelectChange);
			this.m_jobQueryGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_jobQueryGrid_KeyDown);
			this.m_jobQueryGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.m_jobQueryGrid_AfterSortChange);
			//
			// contextMenuStrip
			//
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_groupColumns,
            this.menuItem_ungroupColumns,
            this.toolStripSeparator1,
            this.menuItem_deleteJob,
            this.menuItem_deleteJobMap,
            this.menuItem_deleteJobVersion});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			//
			// menuItem_groupColumns
			//
			this.menuItem_groupColumns.Name = "menuItem_groupColumns";
			resources.ApplyResources(this.menuItem_groupColumns, "menuItem_groupColumns");
			this.menuItem_groupColumns.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuItem_groupColumns_DropDownItemClicked);
			//
			// menuItem_ungroupColumns
			//
			this.menuItem_ungroupColumns.Name = "menuItem_ungroupColumns";
			resources.ApplyResources(this.menuItem_ungroupColumns, "menuItem_ungroupColumns");
			this.menuItem_ungroupColumns.Click += new System.EventHandler(this.menuItem_ungroupColumns_Click);
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			//
			// menuItem_deleteJob
			//
			this.menuItem_deleteJob.Name = "menuItem_deleteJob";
			resources.ApplyResources(this.menuItem_deleteJob, "menuItem_deleteJob");
			this.menuItem_deleteJob.Click += new System.EventHandler(this.menuItem_deleteJob_Click);
			//
			// menuItem_deleteJobMap
			//
			this.menuItem_deleteJobMap.Name = "menuItem_deleteJobMap";
			resources.ApplyResources(this.menuItem_deleteJobMap, "menuItem_deleteJobMap");
			this.menuItem_deleteJobMap.Click += new System.EventHandler(this.menuItem_deleteJobMap_Click);
			//
			// menuItem_deleteJobVersion
			//
			this.menuItem_deleteJobVersion.Name = "menuItem_deleteJobVersion";
			resources.ApplyResources(this.menuItem_deleteJobVersion, "menuItem_deleteJobVersion");
			this.menuItem_deleteJobVersion.Click += new System.EventHandler(this.menuItem_deleteJobVersion_Click);
			//
			// subpanelResultsList
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.m_jobQueryGrid);
			this.Name = "subpanelResultsList";
			((System.ComponentModel.ISupportInitialize)(this.m_jobQueryGrid)).EndInit();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
