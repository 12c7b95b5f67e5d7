using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// The AOI job panel as the commands on its toolbar see it: they read the job, the map's
    /// selectable layers and the AOI, and hand it a new AOI.
    /// </summary>
    public interface IJTXAOIPanel
    {
        IJTXApplication Application { get; }
        IJTXJob CurrentJob { get; }
        ILayer CurrentSelectedLayer { get; }
        List<ILayer> Layers { get; }
        /// <summary>
        /// The unsaved AOI if there is one, else the job's. Setting it marks the panel dirty and
        /// redraws the map.
        /// </summary>
        IPolygon CurrentAOI { get; set; }
        bool Editable { get; }
        void Refresh(esriViewDrawPhase drawPhase);
    }

    /// <summary>
    /// A command on the AOI panel's toolbar; the panel attaches itself before adding it.
    /// </summary>
    public interface IJTXAOICommand
    {
        void Attach(IJTXAOIPanel panel);
    }
}
