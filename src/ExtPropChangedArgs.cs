/*
 * Event data telling handlers whether an edited extended property value is now empty.
 */
using System;

namespace ESRI.ArcGIS.JTXUI
{
    public class ExtPropChangedArgs : EventArgs
    {
        private readonly bool m_isNull;

        public ExtPropChangedArgs(bool isNull)
        {
            m_isNull = isNull;
        }

        public bool IsValueNull
        {
            get { return m_isNull; }
        }
    }
}
