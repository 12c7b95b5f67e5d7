// Stand-in for the host program's object model: job queries held in no container (searches; namespace ESRI.ArcGIS.JTX), kept in memory.
namespace ESRI.ArcGIS.JTX
{
	public partial interface IJTXConfiguration
	{
		/// <summary>A new job query named "" that belongs to no container; it is evaluated with the values set on it.</summary>
		IJTXJobQuery CreateJobQuery();
	}

	internal sealed partial class ConfigurationManager
	{
		public IJTXJobQuery CreateJobQuery()
		{
			return new JobQuery(m_database, new QueryRecord { ID = m_database.NewID() });
		}
	}
}
