// Stand-in for the host program's object model: a job's attachments (linked files, URLs and files
// embedded in the database; namespaces ESRI.ArcGIS.JTX and ESRI.ArcGIS.JTX.Utilities), kept in memory,
// and the system helpers that show and open attachment files.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>Where an attachment's content is: a linked file, a URL, or a copy in the database.</summary>
	public enum jtxFileStorageType
	{
		jtxFSTFile = 1,
		jtxFSTURL = 2,
		jtxFSTDatabase = 3
	}

	public interface IJTXAttachment
	{
		int ID { get; }
		/// <summary>The file name (the address of a URL).</summary>
		string FileName { get; }
		/// <summary>The folder of a linked file, the address of a URL, empty for an embedded file.</summary>
		string Folder { get; }
		jtxFileStorageType StoreType { get; }
		/// <summary>Writes an embedded file's content to the path; throws COMException for the other kinds.</summary>
		void Extract(string path);
	}

	public interface IJTXAttachmentSet
	{
		int Count { get; }
		IJTXAttachment this[int index] { get; }
	}

	public partial interface IJTXJob
	{
		/// <summary>The job's attachments, in the order added.</summary>
		IJTXAttachmentSet Attachments { get; }
		/// <summary>
		/// Adds an attachment (privilege CAN_MANAGE_ATTACHMENTS) and returns its ID: a linked file keeps
		/// its path, a URL its address, an embedded file is copied into the database.
		/// </summary>
		int AddAttachment(string path, jtxFileStorageType type, string unused);
		/// <summary>Deletes an attachment of the job (privilege CAN_MANAGE_ATTACHMENTS); throws COMException when the job has none with this ID.</summary>
		void DeleteAttachment(int id);
	}

	/// <summary>A stored attachment.</summary>
	internal sealed class AttachmentRecord
	{
		internal int ID;
		internal int JobID;
		internal string FileName;
		internal string Folder;
		internal jtxFileStorageType StoreType;
		internal byte[] Data;

		internal AttachmentRecord(JTXDatabase database, int jobID, string path, jtxFileStorageType type, byte[] data)
		{
			ID = database.NewID();
			JobID = jobID;
			StoreType = type;
			FileName = type == jtxFileStorageType.jtxFSTURL ? path : Path.GetFileName(path);
			Folder = type == jtxFileStorageType.jtxFSTURL ? path : type == jtxFileStorageType.jtxFSTFile ? Path.GetDirectoryName(path) : "";
			Data = type == jtxFileStorageType.jtxFSTDatabase ? data : null;
		}
	}

	/// <summary>An attachment; it shares its stored record.</summary>
	internal sealed class Attachment : IJTXAttachment
	{
		private readonly AttachmentRecord m_record;

		internal Attachment(AttachmentRecord record)
		{
			m_record = record;
		}

		public int ID { get { return m_record.ID; } }
		public string FileName { get { return m_record.FileName; } }
		public string Folder { get { return m_record.Folder; } }
		public jtxFileStorageType StoreType { get { return m_record.StoreType; } }

		public void Extract(string path)
		{
			if (m_record.StoreType != jtxFileStorageType.jtxFSTDatabase)
				throw new COMException("Attachment " + m_record.ID + " is not stored in the database.", JTXDatabase.E_FAIL);
			File.WriteAllBytes(path, m_record.Data);
		}
	}

	internal sealed class AttachmentSet : ListSet<IJTXAttachment>, IJTXAttachmentSet
	{
		internal AttachmentSet(IEnumerable<IJTXAttachment> items) : base(items)
		{
		}
	}

	public sealed partial class JTXDatabase
	{
		internal List<AttachmentRecord> Attachments { get; } = new List<AttachmentRecord>();
	}

	internal sealed partial class Job
	{
		public IJTXAttachmentSet Attachments
		{
			get { return new AttachmentSet(m_database.Attachments.Where(a => a.JobID == m_id).Select(a => new Attachment(a))); }
		}

		public int AddAttachment(string path, jtxFileStorageType type, string unused)
		{
			m_database.DemandPrivilege(Constants.PRIV_CAN_MANAGE_ATTACHMENTS);
			_ = Row;
			if (string.IsNullOrEmpty(path))
				throw new ArgumentException("A path or address is required.", nameof(path));
			byte[] data = type == jtxFileStorageType.jtxFSTDatabase ? File.ReadAllBytes(path) : null;
			AttachmentRecord record = new AttachmentRecord(m_database, m_id, path, type, data);
			m_database.Attachments.Add(record);
			return record.ID;
		}

		public void DeleteAttachment(int id)
		{
			m_database.DemandPrivilege(Constants.PRIV_CAN_MANAGE_ATTACHMENTS);
			if (m_database.Attachments.RemoveAll(a => a.ID == id && a.JobID == m_id) == 0)
				throw new COMException("Job " + m_id + " has no attachment " + id + ".", JTXDatabase.E_FAIL);
		}
	}

	internal static partial class SampleData
	{
		/// <summary>ATTACHMENTS: job, type (file, url or database), path; an embedded file's content is the element's text.</summary>
		private static void ReadAttachments(JTXDatabase database, XmlElement root)
		{
			foreach (XmlElement a in Elements(root, "ATTACHMENTS/ATTACHMENT"))
			{
				jtxFileStorageType type = (jtxFileStorageType)Enum.Parse(typeof(jtxFileStorageType), "jtxFST" + a.GetAttribute("type"), true);
				database.Attachments.Add(new AttachmentRecord(database, Int(a, "job"), a.GetAttribute("path"), type, Encoding.UTF8.GetBytes(a.InnerText)));
			}
		}
	}
}

namespace ESRI.ArcGIS.JTX.Utilities
{
	public static partial class Constants
	{
		public const string PRIV_CAN_MANAGE_ATTACHMENTS = "CAN_MANAGE_ATTACHMENTS";
		public const string PRIV_CAN_ADD_ATTACHES_FOR_HELD_JOBS = "CAN_ADD_ATTACHES_FOR_HELD_JOBS";
		public const string ACTTYPE_ADD_ATTACHMENT = "AddAttachment";
		public const string ACTTYPE_DEL_ATTACHMENT = "DeleteAttachment";
		public const string NOTIF_ATTACHMENT_ADDED = "ATTACHMENT_ADDED";
		public const string NOTIF_ATTACHMENT_DELETED = "ATTACHMENT_DELETED";
	}

	public static partial class SystemUtilities
	{
		/// <summary>Every file handed to OpenFileUsingOpenWithDialog, in order.</summary>
		public static List<string> OpenWithRequests { get; } = new List<string>();

		/// <summary>The icon of the file's type as an image, or null when the file does not exist.</summary>
		public static object LoadFileIcon(string path)
		{
			try
			{
				return File.Exists(path) ? Icon.ExtractAssociatedIcon(path).ToBitmap() : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Lets the user choose the program that opens the file. The stand-in has no programs to offer:
		/// it records the file in OpenWithRequests and opens nothing.
		/// </summary>
		public static void OpenFileUsingOpenWithDialog(string path)
		{
			OpenWithRequests.Add(path);
		}
	}
}
