using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// An extended-property record and the alias of its table, as the panel shows it.
    /// </summary>
    public class AuxRecordObject
    {
        private readonly IJTXAuxRecord2 m_pRecord;
        private readonly string m_strTableAlias;

        public AuxRecordObject(IJTXAuxRecord2 pRecord, string strTableAlias)
        {
            m_pRecord = pRecord;
            m_strTableAlias = strTableAlias;
        }

        public IJTXAuxRecord2 Record
        {
            get { return m_pRecord; }
        }

        public string TableAlias
        {
            get { return m_strTableAlias; }
        }
    }
}
