// Stand-in for the host program's object model: the configuration (users, groups, privileges, hold types; namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>The configuration of a database.</summary>
	public partial interface IJTXConfiguration
	{
		/// <summary>The root query container shared by every user.</summary>
		IJTXJobQueryContainer GetPublicQueryContainer();
		/// <summary>The root query container of a login, created on first request (seeded from its group's template, if any).</summary>
		IJTXJobQueryContainer GetUserQueryContainer(string userName);
		/// <summary>The group with this name, or null.</summary>
		IJTXUserGroup GetUserGroup(string groupName);
		/// <summary>Every hold type.</summary>
		IJTXHoldTypeSet HoldTypes { get; }
	}

	/// <summary>The configuration manager (the type of IJTXDatabase.ConfigurationManager).</summary>
	public partial interface IJTXConfigurationManager : IJTXConfiguration
	{
	}

	/// <summary>A group of users; its privileges are those of its members.</summary>
	public partial interface IJTXUserGroup
	{
		string Name { get; }
		/// <summary>The group's privilege names.</summary>
		string[] Privileges { get; }
		/// <summary>Grants the privilege to the group (takes effect at once).</summary>
		void AddPrivilege(string privilege);
		/// <summary>Takes the privilege from the group (takes effect at once).</summary>
		void RemovePrivilege(string privilege);
	}

	/// <summary>A stored user.</summary>
	internal sealed partial class UserRecord
	{
		internal string UserName;
		internal string FullName;
	}

	/// <summary>A stored group.</summary>
	internal sealed class GroupRecord
	{
		internal string Name;
		/// <summary>Every login that is not a listed user belongs to this group too.</summary>
		internal bool IncludesUnlistedLogins;
		internal List<string> Members = new List<string>();
		internal List<string> Privileges = new List<string>();
	}

	/// <summary>A stored ID and name (hold types, activity types).</summary>
	internal sealed class NamedRecord
	{
		internal int ID;
		internal string Name;
		internal string Description;
	}

	/// <summary>The configuration manager of a database.</summary>
	internal sealed partial class ConfigurationManager : IJTXConfigurationManager
	{
		private readonly JTXDatabase m_database;

		internal ConfigurationManager(JTXDatabase database)
		{
			m_database = database;
		}

		public IJTXJobQueryContainer GetPublicQueryContainer()
		{
			return new JobQueryContainer(m_database, m_database.PublicQueries);
		}

		public IJTXJobQueryContainer GetUserQueryContainer(string userName)
		{
			if (string.IsNullOrEmpty(userName))
				throw new ArgumentException("A user name is required.", nameof(userName));
			QueryContainerRecord root;
			if (!m_database.UserQueries.TryGetValue(userName, out root))
			{
				List<string> groups = m_database.GroupsOf(userName).Select(g => g.Name).ToList();
				QueryContainerRecord template = m_database.UserQueryTemplates
					.Where(t => groups.Contains(t.Group, StringComparer.OrdinalIgnoreCase)).Select(t => t.Root).FirstOrDefault();
				root = template == null ? new QueryContainerRecord { ID = m_database.NewID(), Name = "" } : template.Copy(m_database, null);
				m_database.UserQueries.Add(userName, root);
			}
			return new JobQueryContainer(m_database, root);
		}

		public IJTXUserGroup GetUserGroup(string groupName)
		{
			GroupRecord group = m_database.Groups.FirstOrDefault(g => string.Equals(g.Name, groupName, StringComparison.OrdinalIgnoreCase));
			return group == null ? null : new UserGroup(group);
		}

		public IJTXHoldTypeSet HoldTypes
		{
			get { return new HoldTypeSet(m_database.HoldTypes.Select(t => new HoldType(t))); }
		}
	}

	/// <summary>A group of the configuration.</summary>
	internal sealed partial class UserGroup : IJTXUserGroup
	{
		private readonly GroupRecord m_record;

		internal UserGroup(GroupRecord record)
		{
			m_record = record;
		}

		public string Name
		{
			get { return m_record.Name; }
		}

		public string[] Privileges
		{
			get { return m_record.Privileges.ToArray(); }
		}

		public void AddPrivilege(string privilege)
		{
			if (!m_record.Privileges.Contains(privilege))
				m_record.Privileges.Add(privilege);
		}

		public void RemovePrivilege(string privilege)
		{
			m_record.Privileges.Remove(privilege);
		}
	}
}
