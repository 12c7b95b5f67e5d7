using System;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.JTXShared
{
    /// <summary>
    /// A search held as a job query; MakePermanent stores a copy of it in a query folder.
    /// </summary>
    public class TempJobQuery : IJTXTempJobQuery
    {
        private readonly IJTXJobQuery m_ipJobQuery;

        public TempJobQuery(IJTXJobQuery ipJobQuery)
        {
            m_ipJobQuery = ipJobQuery;
        }

        public IJTXJobQuery JobQuery
        {
            get { return m_ipJobQuery; }
        }

        public void MakePermanent(IJTXJobQueryContainer ipContainer)
        {
            IJTXJobQuery ipQuery = ipContainer.CreateQuery();
            ipQuery.Name = m_ipJobQuery.Name;
            ipQuery.Fields = m_ipJobQuery.Fields;
            ipQuery.WhereClause = m_ipJobQuery.WhereClause;
            ipQuery.OrderClause = m_ipJobQuery.OrderClause;
            try
            {
                ipQuery.Store();
            }
            catch
            {
                // The container lists a created query at once: take it out again.
                ipContainer.DeleteJobQuery(ipQuery);
                throw;
            }
        }
    }
}
