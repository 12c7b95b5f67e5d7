using System;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// A search that is listed in the contents tree but not saved yet.
    /// </summary>
    public interface IJTXTempJobQuery
    {
        IJTXJobQuery JobQuery { get; }
        void MakePermanent(IJTXJobQueryContainer ipContainer);
    }
}
