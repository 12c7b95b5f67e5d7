namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// A list item: the value shown and the value stored.
    /// </summary>
    public class FieldPair
    {
        private readonly object m_display;
        private readonly object m_store;

        public FieldPair(object display, object store)
        {
            m_display = display;
            m_store = store;
        }

        public object Store
        {
            get { return m_store; }
        }

        public override string ToString()
        {
            return m_display == null ? "" : m_display.ToString();
        }
    }
}
