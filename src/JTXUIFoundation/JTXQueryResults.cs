using System;
using System.Collections.Generic;
using System.Xml;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.JTXUIFoundation
{
    /// <summary>
    /// Query results read from the XML a job query evaluates to. The first child of each ROW is
    /// the job ID.
    /// </summary>
    public class JTXQueryResults : IJTXQueryResults
    {
        private readonly IJTXApplication m_ipApplication;
        private string m_strXML;
        private List<int> m_jobIDs = new List<int>();

        /// <summary>
        /// Empty results; XML is assigned later.
        /// </summary>
        public JTXQueryResults(IJTXApplication ipApplication)
        {
            m_ipApplication = ipApplication;
        }

        /// <summary>
        /// Evaluates the query now; an invalid query throws.
        /// </summary>
        public JTXQueryResults(IJTXApplication ipApplication, IJTXJobQuery ipJobQuery) : this(ipApplication)
        {
            XML = ipJobQuery.EvaluateXML();
        }

        public string XML
        {
            get { return m_strXML; }
            set
            {
                m_strXML = value;
                m_jobIDs = new List<int>();
                if (string.IsNullOrEmpty(value))
                    return;

                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.LoadXml(value);
                foreach (XmlNode row in xDoc.SelectNodes("/RS/ROW"))
                {
                    int jobID;
                    if (row.FirstChild != null && int.TryParse(row.FirstChild.InnerText, out jobID))
                        m_jobIDs.Add(jobID);
                }
            }
        }

        public List<int> JobIDs
        {
            get { return m_jobIDs; }
        }

        /// <summary>
        /// Null when the job is not in these results.
        /// </summary>
        public IJTXJob GetJob(int jobID)
        {
            if (!m_jobIDs.Contains(jobID))
                return null;
            return m_ipApplication.CurrentDatabase.JobManager.GetJob(jobID);
        }
    }
}
