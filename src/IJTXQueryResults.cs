using System;
using System.Collections.Generic;
using System.Xml;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// The results of a job query: the results XML, the IDs of the jobs in it, and the jobs.
    /// </summary>
    public interface IJTXQueryResults
    {
        string XML { get; set; }
        List<int> JobIDs { get; }
        IJTXJob GetJob(int jobID);
    }
}
