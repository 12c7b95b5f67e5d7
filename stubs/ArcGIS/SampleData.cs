// Stand-in for the host program's object model: reads the sample data file into a new in-memory database (namespace ESRI.ArcGIS.JTX).
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Reader of the sample data XML (root element JTX_SAMPLE_DATA; dates are UTC).</summary>
	internal static partial class SampleData
	{
		internal static JTXDatabase Load(string file)
		{
			XmlDocument document = new XmlDocument { XmlResolver = null };
			document.Load(file);
			XmlElement root = document.DocumentElement;
			if (root == null || root.Name != "JTX_SAMPLE_DATA")
				throw new InvalidDataException(file + " is not a sample data file (root element JTX_SAMPLE_DATA expected).");

			JTXDatabase database = new JTXDatabase();
			foreach (XmlElement e in Elements(root, "PROPERTIES/PROPERTY"))
				database.Properties[e.GetAttribute("name")] = e.GetAttribute("value");
			foreach (XmlElement e in Elements(root, "SYSTEM_DATASETS/DATASET"))
			{
				Dataset dataset = database.SystemWorkspace.FindDataset(e.GetAttribute("name"));
				if (dataset == null)
					throw new InvalidDataException("Unknown system dataset " + e.GetAttribute("name") + ".");
				dataset.RegisterAsVersioned(Bool(e, "versioned"));
			}
			foreach (XmlElement e in Elements(root, "USERS/USER"))
				database.Users.Add(new UserRecord { UserName = e.GetAttribute("name"), FullName = e.GetAttribute("fullName") });
			foreach (XmlElement e in Elements(root, "GROUPS/GROUP"))
			{
				GroupRecord group = new GroupRecord { Name = e.GetAttribute("name"), IncludesUnlistedLogins = Bool(e, "unlistedLogins") };
				group.Members.AddRange(Elements(e, "MEMBER").Select(m => m.InnerText.Trim()));
				group.Privileges.AddRange(Elements(e, "PRIVILEGE").Select(p => p.InnerText.Trim()));
				database.Groups.Add(group);
			}
			ReadLookup(database, root, "STAGES/STAGE", "JTX_STAGES", "id");
			ReadLookup(database, root, "STATUSES/STATUS", "JTX_STATUS", "id");
			ReadLookup(database, root, "PRIORITIES/PRIORITY", "JTX_PRIORITY", "value");
			foreach (XmlElement e in Elements(root, "JOB_TYPES/JOB_TYPE"))
				database.JobTypes.Rows.Add(Int(e, "id"), e.GetAttribute("name"), e.GetAttribute("versionNaming"));
			foreach (XmlElement e in Elements(root, "ACTIVITY_TYPES/ACTIVITY_TYPE"))
				database.ActivityTypes.Add(new NamedRecord { ID = Int(e, "id"), Name = e.GetAttribute("name"), Description = e.GetAttribute("description") });
			foreach (XmlElement e in Elements(root, "HOLD_TYPES/HOLD_TYPE"))
				database.HoldTypes.Add(new NamedRecord { ID = Int(e, "id"), Name = e.GetAttribute("name"), Description = e.GetAttribute("description") });
			foreach (XmlElement e in Elements(root, "DATA_WORKSPACES/DATA_WORKSPACE"))
				database.DataWorkspaces.Add(ReadDataWorkspace(e));
			foreach (XmlElement e in Elements(root, "JOBS/JOB"))
				ReadJob(database, e);
			ReadWorkflows(database, root);
			ReadMaps(database, root);
			ReadAttachments(database, root);
			ReadExtendedProperties(database, root);

			XmlElement publicQueries = (XmlElement)root.SelectSingleNode("QUERIES/PUBLIC");
			database.PublicQueries = publicQueries == null
				? new QueryContainerRecord { ID = database.NewID() }
				: ReadContainer(database, publicQueries, null);
			foreach (XmlElement e in Elements(root, "QUERIES/USER_QUERIES"))
			{
				QueryContainerRecord container = ReadContainer(database, e, null);
				if (e.HasAttribute("user"))
					database.UserQueries[e.GetAttribute("user")] = container;
				else
					database.UserQueryTemplates.Add((e.GetAttribute("group"), container));
			}
			database.ReadPanelVisibility(Elements(root, "PANEL_VISIBILITY/PANEL"));
			ReadJobProperties(database, root);
			return database;
		}

		private static void ReadLookup(JTXDatabase database, XmlElement root, string path, string table, string keyAttribute)
		{
			foreach (XmlElement e in Elements(root, path))
				database.Data.Tables[table].Rows.Add(Int(e, keyAttribute), e.GetAttribute("name"));
		}

		private static Workspace ReadDataWorkspace(XmlElement e)
		{
			Workspace workspace = new Workspace(e.GetAttribute("id"), e.GetAttribute("name"));
			foreach (string key in new[] { "server", "instance", "database", "user", "password" })
				if (e.HasAttribute(key))
					workspace.Connection[key.ToUpperInvariant()] = e.GetAttribute(key);
			foreach (XmlElement v in Elements(e, "VERSION"))
				workspace.Versions.Add(new VersionRecord { Name = v.GetAttribute("name"), Parent = v.GetAttribute("parent"), Access = v.GetAttribute("access") });
			return workspace;
		}

		private static void ReadJob(JTXDatabase database, XmlElement e)
		{
			int id = Int(e, "id");
			DataRow row = database.Jobs.NewRow();
			row["JOB_ID"] = id;
			row["JOB_NAME"] = e.GetAttribute("name");
			row["JOB_TYPE_ID"] = Int(e, "type");
			row["DESCRIPTION"] = e.GetAttribute("description");
			row["OWNED_BY"] = e.GetAttribute("owner");
			row["CREATED_BY"] = e.GetAttribute("createdBy");
			row["CREATED_DATE"] = Date(e, "created");
			switch (e.GetAttribute("assignedType"))
			{
				case "user":
					row["ASSIGNED_TYPE"] = Job.ASSIGNED_USER;
					break;
				case "group":
					row["ASSIGNED_TYPE"] = Job.ASSIGNED_GROUP;
					break;
				default:
					row["ASSIGNED_TYPE"] = Job.ASSIGNED_NONE;
					break;
			}
			row["ASSIGNED_TO"] = e.GetAttribute("assignedTo");
			DataRow stage = database.Data.Tables["JTX_STAGES"].Select().FirstOrDefault(s => (string)s["NAME"] == e.GetAttribute("stage"));
			if (stage == null)
				throw new InvalidDataException("Job " + id + ": unknown stage " + e.GetAttribute("stage") + ".");
			row["STAGE_ID"] = stage["STAGE_ID"];
			row["STATUS_ID"] = Int(e, "status");
			row["PRIORITY"] = Int(e, "priority");
			row["START_DATE"] = Date(e, "start");
			row["DUE_DATE"] = Date(e, "due");
			row["STARTED_DATE"] = Date(e, "started");
			row["END_DATE"] = Date(e, "end");
			row["PARENT_JOB"] = e.HasAttribute("parent") ? (object)Int(e, "parent") : DBNull.Value;
			XmlNode notes = e.SelectSingleNode("NOTES");
			row["NOTES"] = notes == null ? "" : notes.InnerText.Trim();
			row["DATA_WORKSPACE_ID"] = e.HasAttribute("dataWorkspace") ? (object)e.GetAttribute("dataWorkspace") : DBNull.Value;
			row["VERSION_NAME"] = e.GetAttribute("version");
			row["PARENT_VERSION"] = e.GetAttribute("parentVersion");
			database.Jobs.Rows.Add(row);

			if (e.HasAttribute("mxd"))
				database.JobBlobs.Rows.Add(id, "MXD", e.GetAttribute("mxd"), new byte[0]);
			foreach (XmlElement h in Elements(e, "HOLD"))
			{
				bool active = !h.HasAttribute("releasedBy");
				database.Holds.Add(new HoldRecord
				{
					ID = database.NewID(),
					JobID = id,
					TypeID = Int(h, "type"),
					HoldDate = (DateTime)Date(h, "date"),
					HeldBy = h.GetAttribute("by"),
					Comments = h.InnerText.Trim(),
					Active = active,
					ReleasedBy = active ? null : h.GetAttribute("releasedBy"),
					ReleaseDate = active ? DateTime.MinValue : (DateTime)Date(h, "releaseDate"),
					ReleaseComments = h.GetAttribute("releaseComments")
				});
			}
			foreach (XmlElement a in Elements(e, "ACTIVITY"))
			{
				NamedRecord type = database.ActivityTypes.FirstOrDefault(t => t.Name == a.GetAttribute("type"));
				if (type == null)
					throw new InvalidDataException("Job " + id + ": unknown activity type " + a.GetAttribute("type") + ".");
				database.Activities.Add(new ActivityRecord
				{
					ID = database.NewID(),
					JobID = id,
					TypeID = type.ID,
					User = a.GetAttribute("user"),
					Date = (DateTime)Date(a, "date"),
					Message = a.InnerText.Trim()
				});
			}
		}

		/// <summary>A container element: its QUERY and FOLDER children, recursively.</summary>
		private static QueryContainerRecord ReadContainer(JTXDatabase database, XmlElement e, QueryContainerRecord parent)
		{
			QueryContainerRecord container = new QueryContainerRecord { ID = database.NewID(), Name = e.GetAttribute("name"), Parent = parent };
			foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>())
			{
				if (child.Name == "QUERY")
					container.Queries.Add(new QueryRecord
					{
						ID = database.NewID(),
						Name = child.GetAttribute("name"),
						Fields = child.GetAttribute("fields"),
						Where = child.GetAttribute("where"),
						Order = child.GetAttribute("order")
					});
				else if (child.Name == "FOLDER")
					container.Children.Add(ReadContainer(database, child, container));
			}
			return container;
		}

		private static XmlElement[] Elements(XmlElement parent, string path)
		{
			return parent.SelectNodes(path).OfType<XmlElement>().ToArray();
		}

		private static int Int(XmlElement e, string name)
		{
			return int.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture);
		}

		private static bool Bool(XmlElement e, string name)
		{
			return string.Equals(e.GetAttribute(name), "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A UTC date, or DBNull when the attribute is missing or empty.</summary>
		private static object Date(XmlElement e, string name)
		{
			string text = e.GetAttribute(name);
			if (text.Length == 0)
				return DBNull.Value;
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		}
	}
}
