// Stand-in for the host program's object model: constants of namespace ESRI.ArcGIS.JTX.Utilities.
namespace ESRI.ArcGIS.JTX.Utilities
{
	/// <summary>
	/// Names shared by the database and its callers. A privilege's value is its name without "PRIV_"
	/// (the sample data grants these strings); a notification type's value is its name without "NOTIF_".
	/// </summary>
	public static partial class Constants
	{
		/// <summary>Folder under the roaming application-data folder where the UI keeps its settings.</summary>
		public const string APPDATA_FOLDER = "JTXUI";

		public const string JTX_JOBS_TABLE = "JTX_JOBS";
		public const string FEATCLASS_AOI = "JTX_JOBS_AOI";

		public const string PRIV_MANAGE_QUERY = "MANAGE_QUERY";
		public const string PRIV_DELETE_JOBS = "DELETE_JOBS";
		public const string PRIV_DELETE_VERSION = "DELETE_VERSION";
		public const string PRIV_DELETE_MXD = "DELETE_MXD";
		public const string PRIV_MANAGE_HOLDS = "MANAGE_HOLDS";
		public const string PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS = "CAN_ADD_COMMENTS_FOR_HELD_JOBS";

		public const string NOTIF_NOTES_UPDATED = "NOTES_UPDATED";
	}
}
