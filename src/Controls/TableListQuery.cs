namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// The lookup table of a table-list property, the fields it shows (comma-separated) and the
    /// field whose value is stored.
    /// </summary>
    public class TableListQuery
    {
        private readonly string m_strTable;
        private readonly string m_strDisplayField;
        private readonly string m_strStoreField;

        public TableListQuery(string strTable, string strDisplayField, string strStoreField)
        {
            m_strTable = strTable;
            m_strDisplayField = strDisplayField;
            m_strStoreField = strStoreField;
        }

        public string Table
        {
            get { return m_strTable; }
        }

        public string DisplayField
        {
            get { return m_strDisplayField; }
        }

        public string StoreField
        {
            get { return m_strStoreField; }
        }
    }
}
