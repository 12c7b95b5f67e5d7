// Stand-in for the host program's object model: namespace ESRI.ArcGIS.esriSystem (property sets, names).
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>A name/value bag (connection properties, activity properties).</summary>
	public interface IPropertySet
	{
		void SetProperty(string name, object value);
		/// <summary>The value stored under the name (names ignore case), or null when there is none.</summary>
		object GetProperty(string name);
	}

	/// <summary>An empty property set.</summary>
	public class PropertySetClass : IPropertySet
	{
		private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public void SetProperty(string name, object value)
		{
			m_values[name] = value;
		}

		public object GetProperty(string name)
		{
			object value;
			return m_values.TryGetValue(name, out value) ? value : null;
		}

		internal IEnumerable<KeyValuePair<string, object>> Items
		{
			get { return m_values; }
		}
	}

	/// <summary>Identifies a dataset without opening it (opaque to callers).</summary>
	public interface IName
	{
	}
}
