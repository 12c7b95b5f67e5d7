using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.JTXUIFoundation
{
    /// <summary>
    /// A status as an item of a combo box: it shows the status name and keeps the status.
    /// </summary>
    public class StatusEntry
    {
        private readonly IJTXStatus m_ipStatus;

        public StatusEntry(IJTXStatus ipStatus)
        {
            m_ipStatus = ipStatus;
        }

        public IJTXStatus Status
        {
            get { return m_ipStatus; }
        }

        public override string ToString()
        {
            return m_ipStatus.Name;
        }
    }
}
