// Stand-in for the host program's object model: ConfigurationCache of namespace ESRI.ArcGIS.JTX.Utilities.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.JTX.Utilities
{
	/// <summary>
	/// Answers about the current user (the OS login) from the database opened last
	/// (JTXDatabaseManager.OpenDatabase). Throws InvalidOperationException while no database is open.
	/// </summary>
	public static partial class ConfigurationCache
	{
		/// <summary>The database opened last (the one these answers come from).</summary>
		public static IJTXDatabase Database
		{
			get { return Current; }
		}

		private static JTXDatabase Current
		{
			get
			{
				JTXDatabase database = JTXDatabaseManager.Current;
				if (database == null)
					throw new InvalidOperationException("No job-tracking database is open.");
				return database;
			}
		}

		/// <summary>The privilege names of the current user's groups (a new list each call).</summary>
		public static List<string> GetPrivileges()
		{
			return Current.PrivilegesOf(JTXDatabase.CurrentLogin);
		}

		public static bool HasPrivilege(string privilege)
		{
			return GetPrivileges().Contains(privilege);
		}

		public static bool CurrentUserHasPrivilege(string privilege)
		{
			return GetPrivileges().Contains(privilege);
		}

		/// <summary>True when the job is assigned to the current user or to one of the user's groups; false for null or unassigned.</summary>
		public static bool IsValidEditorOfJob(IJTXJob job)
		{
			try
			{
				Job stored = job as Job;
				return stored != null && stored.IsEditableBy(JTXDatabase.CurrentLogin);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>Whether deleting versions asks for credentials per data workspace (configuration property PROMPT_SDE_PASSWORD).</summary>
		public static bool PromptSDEPassword
		{
			get { return Current.GetBoolProperty("PROMPT_SDE_PASSWORD"); }
		}
	}
}
