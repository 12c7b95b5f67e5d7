/*
 * Event data that hands job query results to handlers; the reference is fixed at construction and
 * exposed read-only.
 */
using System;


namespace ESRI.ArcGIS.JTXUI
{
    public class JobQueryChangedArgs : EventArgs
    {
        private readonly IJTXQueryResults m_ipQueryResults;

        public JobQueryChangedArgs(IJTXQueryResults ipQueryResults)
        {
            m_ipQueryResults = ipQueryResults;
        }

        public IJTXQueryResults QueryResults
        {
            get
            {
                return m_ipQueryResults;
            }
        }
    }
}
