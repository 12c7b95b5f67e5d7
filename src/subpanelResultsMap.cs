/*
 * Results panel that draws the jobs of a query on a map and links map selection to job selection.
 * Attach comes first: it stores the application, and SetDatabase loads the base map and finds or
 * builds the AOI layer. SetJobResults turns the result's job IDs into a definition query and puts
 * the layer back on top of the map. Picking areas on the map selects one job and raises
 * OnSelectedJobChanged, while SetSelectedJobs highlights a job without raising it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.JTXUI
{
	public partial class subpanelResultsMap : UserControl, IJTXJobResultsPanel2, IJTXJobResultsPanel
	{
		#region Member Variables
		private const int ERROR_FILE_NOT_FOUND = -2147287038;

		public event OnSelectedJobChangedEventHandler OnSelectedJobChanged;
		public event OnJobDeletedEventHandler OnJobDeleted;
		protected IJTXQueryResults m_ipQueryResults = null;
		protected int m_selectedJobID = -1;

		private IJTXApplication m_ipApplication = null;

		private IFeatureLayer m_ipAOILayer = null;
		/// <summary>
		/// True while the AOI layer is on the map and the selection handler is attached;
		/// ReloadAOILayer and ClearAOILayer change the two together.
		/// </summary>
		private bool m_bAOILayerLoaded = false;

		private string m_strJobList = "";
		private string m_strJobIDField = "";
		#endregion

		#region Constructor
		public subpanelResultsMap()
		{
			InitializeComponent();

			//configure toolbar
			m_toolbarControl.SetBuddyControl(m_mapControl);
			m_toolbarControl.AddToolbarDef("esriControls.ControlsMapNavigationToolbar", -1, false, 0, esriCommandStyles.esriCommandStyleIconOnly);
			m_toolbarControl.AddItem("esriControls.ControlsSelectFeaturesTool", -1, -1, true, 0, esriCommandStyles.esriCommandStyleIconOnly);
			m_toolbarControl.AddItem("esriControls.ControlsMapRefreshViewCommand", -1, -1, true, 0, esriCommandStyles.esriCommandStyleIconOnly);
		}
		#endregion

		#region Helper Functions
		protected void SetDatabase()
		{
			IMap ipMap = null;
			m_ipAOILayer = null;
			try
			{
				ipMap = m_ipApplication.CurrentDatabase.ConfigurationManager.BaseMap;
			}
			catch (Exception ex)
			{
				m_ipApplication.CurrentDatabase.LogMessage(esriJTXLogMessageType.esriJTXLMTError, -1, ex.Message);
				string message;
				// A COM error equal to ERROR_FILE_NOT_FOUND gets the missing-base-map message, and
				// any other failure gets the general one; either way the error is first logged to
				// the database.
				if (ex is System.Runtime.InteropServices.COMException && ((System.Runtime.InteropServices.COMException)ex).ErrorCode == subpanelResultsMap.ERROR_FILE_NOT_FOUND)
					message = Properties.Resources.JobViewBaseMapMissing;
				else
					message = Properties.Resources.JobViewBaseMapFailed; 
				MessageBox.Show(message);
				ipMap = null;
			}

			if (ipMap != null)
			{
				m_mapControl.Map = ipMap;
				// Base map layers are made unselectable so the selection tool picks only from the
				// AOI layer, which is made selectable below.
				MapUtilities.SetMapLayersSelectability(m_mapControl.Map, false);
			}

			string strAOIName = m_ipApplication.CurrentDatabase.QualifyDatasetName(Constants.FEATCLASS_AOI);
			m_strJobIDField = strAOIName + "." + Constants.FIELD_JOBID;
			for (int i = 0; i < m_mapControl.Map.LayerCount; i++)
			{
				if (m_mapControl.Map.get_Layer(i) is IFeatureLayer)
				{
					IFeatureClass ipFeatureClass = ((IFeatureLayer)m_mapControl.Map.get_Layer(i)).FeatureClass;
					// Names are compared in upper case, so letter case does not matter. A matching
					// layer is kept, made selectable, and taken off the map so that ReloadAOILayer
					// can add it back on top with a filter.
					if (ipFeatureClass != null && ((IDataset)ipFeatureClass).Name.ToUpper() == strAOIName.ToUpper())
					{
						m_ipAOILayer = (IFeatureLayer)m_mapControl.Map.get_Layer(i);
						m_ipAOILayer.Selectable = true;
						m_mapControl.DeleteLayer(i);
						m_bAOILayerLoaded = false;
					}
				}
			}

			// With no AOI layer in the base map, one is built from the AOI feature class in the
			// job workspace, labelled "Job " plus the JOB_ID value and drawn at 50 percent
			// transparency.
			if (m_ipAOILayer == null)
			{
				IFeatureWorkspace ipWs = m_ipApplication.CurrentDatabase.JTXWorkspace as IFeatureWorkspace;
				IFeatureClass ipFeatureClass = ipWs.OpenFeatureClass(m_ipApplication.CurrentDatabase.QualifyDatasetName(Constants.FEATCLASS_AOI));
				m_ipAOILayer = new FeatureLayerClass();
				m_ipAOILayer.FeatureClass = ipFeatureClass;

				IGeoFeatureLayer ipGeoFeatureLayer = m_ipAOILayer as IGeoFeatureLayer;
				IAnnotateLayerPropertiesCollection ipAnnoLyrPropCol = ipGeoFeatureLayer.AnnotationProperties;
				IAnnotateLayerProperties ipAnnProp;
				IElementCollection ipElem;
				IElementCollection ipCol;

				ipAnnoLyrPropCol.QueryItem(0, out ipAnnProp, out ipElem, out ipCol);

				ipGeoFeatureLayer.DisplayAnnotation = true;
				ILabelEngineLayerProperties ipLabelEngProp = ipAnnProp as ILabelEngineLayerProperties;
				ipLabelEngProp.Expression = "\"Job \" + [JOB_ID]";
				ILayerEffects ipLayerEff = m_ipAOILayer as ILayerEffects;
				ipLayerEff.Transparency = 50;
			}

			ReloadAOILayer();
		}

		private void ReloadAOILayer()
		{
			if (m_strJobList != null)
			{
				try
				{
					//clear and reload the aoi layer with new definition query
					ClearAOILayer();
					IFeatureLayerDefinition ipFLayerDef = m_ipAOILayer as IFeatureLayerDefinition;
					string strJobList = m_strJobList;
					// An empty list becomes 0 so the IN clause stays valid. For IDs 12 and 15 the
					// expression reads m_strJobIDField in (12,15); with no IDs it reads in (0).
					if (strJobList == "")
						strJobList = "0";
					ipFLayerDef.DefinitionExpression = m_strJobIDField + " in (" + strJobList + ")";
					// Index 0 puts the layer on top, where ClearAOILayer looks for it. The handler
					// added next is removed there, so repeated reloads do not stack handlers.
					m_mapControl.AddLayer(m_ipAOILayer, 0);
					m_bAOILayerLoaded = true;
					m_mapControl.OnSelectionChanged += new EventHandler(m_mapControl_OnSelectionChanged);
				}
				catch (Exception) { m_bAOILayerLoaded = false; }
			}
		}

		private void ClearAOILayer()
		{
			if (m_bAOILayerLoaded)
			{
				m_mapControl.OnSelectionChanged -= new EventHandler(m_mapControl_OnSelectionChanged);
				if (m_mapControl.LayerCount > 0)
				{
					// Only the top layer is checked, and it is removed only when its browse name
					// contains the AOI name.
					IDataset ipDataset = m_mapControl.get_Layer(0) as IDataset;
					if (ipDataset.BrowseName.Contains(Constants.FEATCLASS_AOI))
						m_mapControl.DeleteLayer(0);
				}
				m_bAOILayerLoaded = false;
			}
		}

		protected void SelectJobOnMapByID(int jobID)
		{
			if (m_ipAOILayer != null)
			{
				IFeatureSelection ipFSel = m_ipAOILayer as IFeatureSelection;
				// Any earlier highlight is cleared first, and a negative ID leaves nothing
				// selected. For job 42 the filter is m_strJobIDField=42; a failed selection is
				// ignored and the view still refreshes.
				ipFSel.Clear();

				if (jobID >= 0)
				{
					IQueryFilter ipQFilter = new QueryFilterClass();
					ipQFilter.WhereClause = m_strJobIDField + "=" + jobID;

					try
					{
						ipFSel.SelectFeatures(ipQFilter, esriSelectionResultEnum.esriSelectionResultNew, true);
					}
					catch (Exception) {}

					m_mapControl.ActiveView.Refresh();
				}
			}
		}

		protected void SetSelectedJob(int jobID, bool bBroadcastEvent)
		{
			m_selectedJobID = jobID;
			SelectJobOnMapByID(m_selectedJobID);
			// The event goes out only when requested, for a job ID of zero or more, and with a
			// listener; the map highlight changes either way.
			if (bBroadcastEvent && jobID >= 0 && OnSelectedJobChanged != null)
			{
				List<int> jobIDs = new List<int>();
				jobIDs.Add(jobID);
				OnSelectedJobChanged(this, new SelectedJobChangedEventArgs(jobIDs));
			}
		}

		#endregion

		#region Events
		private void m_mapControl_OnSelectionChanged(object sender, EventArgs e)
		{
			if (sender is AxMapControl)
			{
				IFeatureSelection ipFSel = m_ipAOILayer as IFeatureSelection;
				ISelectionSet ipSelSet = ipFSel.SelectionSet;

				if (ipSelSet.Count > 0)
				{
					List<int> jobIDs = MapUtilities.QueryJobIDsFromSelection(ipSelSet);
					int jobID = -1;

					// Several selected areas open a dialog to pick one job, and its JobID is used;
					// a single area gives its ID directly. SetSelectedJob then narrows the map
					// highlight to that one job.
					if (ipSelSet.Count > 1)
					{
						int[] jobIDArray = jobIDs.ToArray();
						IJTXJobSet ipJobs = m_ipApplication.CurrentDatabase.JobManager.GetJobs(ref jobIDArray);
						promptSelectedJobs psj = new promptSelectedJobs(ipJobs);
						psj.ShowDialog(this);
						jobID = psj.JobID;
						psj.Dispose();
					}
					else if (ipSelSet.Count == 1)
						jobID = jobIDs[0];

					SetSelectedJob(jobID, true);
				}
			}
		}
		#endregion

		#region IJTXJobResultsPanel Members

		public IJTXDatabase Database
		{
			get { return m_ipApplication.CurrentDatabase; }
		}

		public List<IJTXJob> SelectedJobs
		{
			get { throw new Exception(Properties.Resources.MethodNotImplemented); }
		}

		public void SetSelectedJobs(List<IJTXJob> jobs)
		{
			// Only the first job is highlighted, without raising OnSelectedJobChanged; an empty
			// list just clears the highlight.
			if (jobs.Count > 0)
			{
				int jobID = jobs[0].ID;
				SetSelectedJob(jobID, false);
			}
			else
			{
				if (m_ipAOILayer != null)
				{
					(m_ipAOILayer as IFeatureSelection).Clear();
					m_mapControl.ActiveView.Refresh();
				}
			}
		}

		public void SetJobResults(IJTXQueryResults ipJobResults)
		{
			try
			{
				m_ipQueryResults = ipJobResults;
				if (ipJobResults != null)
				{
					// The result's job IDs become the text for the IN clause. Null results take
					// the layer off the map, and any failure is shown and also removes it.
					m_strJobList = TextUtilities.ConvertListToCommaDelimitedString<int>(m_ipQueryResults.JobIDs);
					ReloadAOILayer();
				}
				else
					ClearAOILayer();

			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error: " + Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				ClearAOILayer();
			}
		}

		public void Attach(IJTXApplication ipApplication)
		{
			m_ipApplication = ipApplication;
			SetDatabase();
		}

		public bool IsVisible
		{
			get { return true; }
		}

		public string Title
		{
			get { return Properties.Resources.ResultsMapTitle; }
		}

		public string Caption
		{
			get { return Properties.Resources.ResultsMapCaption; }
		}

		#endregion

		#region IJTXPanel Members

		string IJTXJobResultsPanel.Name
		{
			get { return Name; }
		}

		#endregion



	}
}
