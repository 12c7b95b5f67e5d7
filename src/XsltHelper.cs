/*
 * Wraps a string in double quotes for a CSV field and doubles any embedded quotes, so a"b becomes
 * "a""b".
 */
using System;

namespace ESRI.ArcGIS.JTXUI
{
    class XsltHelper
    {
        public string EscapeForCSV(string str)
        {
            return ("\"" + str.Replace("\"", "\"\"") + "\"");
        }
    }
}
