// Stand-in for the host program's object model: helper classes of namespace ESRI.ArcGIS.JTX.Utilities.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX.Utilities
{
	/// <summary>Job helpers.</summary>
	public static partial class JobUtilities
	{
		/// <summary>The jobs with these IDs, in the same order; unknown IDs are left out.</summary>
		public static List<IJTXJob> ConvertJobIDsToJobs(IJTXJobManager jobManager, List<int> jobIDs)
		{
			return (jobIDs ?? new List<int>()).Select(jobManager.GetJob).Where(j => j != null).ToList();
		}

		/// <summary>Removes the stored documents (blobs) of the jobs.</summary>
		public static void CleanUpJobBlob(IJTXDatabase database, int[] jobIDs)
		{
			JTXDatabase stored = database as JTXDatabase;
			if (stored == null || jobIDs == null)
				return;
			DataTable blobs = stored.JobBlobs;
			foreach (DataRow row in blobs.Select().Where(r => jobIDs.Contains((int)r["JOB_ID"])))
				blobs.Rows.Remove(row);
		}
	}

	public static partial class JobUtilities
	{
		/// <summary>Sends a notification of the type about the job: the database records it in SentNotifications. Never throws.</summary>
		public static void SendNotification(string notificationType, IJTXDatabase database, IJTXJob job, IPropertySet properties)
		{
			try
			{
				JTXDatabase stored = database as JTXDatabase;
				if (stored != null)
					stored.SentNotifications.Add((notificationType, job == null ? 0 : job.ID));
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>Text helpers.</summary>
	public static partial class TextUtilities
	{
		/// <summary>A readable stream of the text's UTF-8 bytes.</summary>
		public static Stream ConvertUTF8StringToStream(string text)
		{
			return new MemoryStream(Encoding.UTF8.GetBytes(text ?? ""));
		}

		/// <summary>A readable stream of the text's UTF-8 bytes.</summary>
		public static Stream ConvertStringToStream(string text)
		{
			return ConvertUTF8StringToStream(text);
		}
	}

	/// <summary>Creates objects from assemblies named in configuration.</summary>
	public static class ReflectionUtilities
	{
		/// <summary>An instance of the class from the assembly file (relative paths: working folder, then the program's folder).</summary>
		public static object LoadAssemblyFromFile(string assemblyPath, string className)
		{
			string path = assemblyPath;
			if (!File.Exists(path) && !Path.IsPathRooted(path))
				path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyPath);
			return Create(Assembly.LoadFrom(path), className);
		}

		/// <summary>An instance of the class from the assembly with this display name (an already loaded assembly of that simple name is used).</summary>
		public static object LoadAssemblyFromGAC(string assemblyName, string className)
		{
			string simpleName = new AssemblyName(assemblyName).Name;
			Assembly assembly = AppDomain.CurrentDomain.GetAssemblies()
				.FirstOrDefault(a => string.Equals(a.GetName().Name, simpleName, StringComparison.OrdinalIgnoreCase));
			if (assembly == null)
			{
				try
				{
					assembly = Assembly.Load(assemblyName);
				}
				catch (FileNotFoundException)
				{
					assembly = Assembly.Load(simpleName);
				}
			}
			return Create(assembly, className);
		}

		private static object Create(Assembly assembly, string className)
		{
			return Activator.CreateInstance(assembly.GetType(className, true));
		}
	}

	/// <summary>System helpers.</summary>
	public static partial class SystemUtilities
	{
		/// <summary>The .NET type of a field type (dates → DateTime, integers → int/short, reals → float/double, the rest → string).</summary>
		public static Type TypeFromFieldType(esriFieldType fieldType)
		{
			switch (fieldType)
			{
				case esriFieldType.esriFieldTypeDate:
					return typeof(DateTime);
				case esriFieldType.esriFieldTypeSmallInteger:
					return typeof(short);
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeOID:
					return typeof(int);
				case esriFieldType.esriFieldTypeSingle:
					return typeof(float);
				case esriFieldType.esriFieldTypeDouble:
					return typeof(double);
				default:
					return typeof(string);
			}
		}
	}
}
