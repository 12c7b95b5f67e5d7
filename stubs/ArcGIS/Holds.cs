// Stand-in for the host program's object model: job holds and hold types (namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.JTX
{
	/// <summary>The holds of a job (same object as IJTXJob).</summary>
	public partial interface IJTXJobHolds
	{
		/// <summary>The active (unreleased) holds.</summary>
		IJTXJobHoldSet Holds { get; }
		/// <summary>Puts an active hold of this type on the job, held by the current user now (privilege MANAGE_HOLDS).</summary>
		IJTXJobHold AddHold(IJTXHoldType type, string comments);
	}

	/// <summary>A hold on a job.</summary>
	public partial interface IJTXJobHold
	{
		int ID { get; }
		IJTXHoldType Type { get; }
		string HoldComments { get; }
		/// <summary>When the hold was put on (UTC).</summary>
		DateTime HoldDate { get; }
	}

	/// <summary>A list of holds.</summary>
	public interface IJTXJobHoldSet
	{
		int Count { get; }
		IJTXJobHold this[int index] { get; }
	}

	/// <summary>A kind of hold.</summary>
	public interface IJTXHoldType
	{
		int ID { get; }
		string Name { get; }
	}

	/// <summary>A list of hold types.</summary>
	public interface IJTXHoldTypeSet
	{
		int Count { get; }
		IJTXHoldType this[int index] { get; }
	}

	/// <summary>A stored hold.</summary>
	internal sealed class HoldRecord
	{
		internal int ID;
		internal int JobID;
		internal int TypeID;
		internal DateTime HoldDate;
		internal string HeldBy;
		internal string Comments;
		internal bool Active;
		internal string ReleasedBy;
		internal DateTime ReleaseDate;
		internal string ReleaseComments;
	}

	/// <summary>A hold read from the database.</summary>
	internal sealed partial class JobHold : IJTXJobHold
	{
		private readonly JTXDatabase m_database;
		private readonly HoldRecord m_record;

		internal JobHold(JTXDatabase database, HoldRecord record)
		{
			m_database = database;
			m_record = record;
		}

		public int ID
		{
			get { return m_record.ID; }
		}

		public IJTXHoldType Type
		{
			get
			{
				NamedRecord type = m_database.HoldTypes.FirstOrDefault(t => t.ID == m_record.TypeID);
				return type == null ? null : new HoldType(type);
			}
		}

		public string HoldComments
		{
			get { return m_record.Comments; }
		}

		public DateTime HoldDate
		{
			get { return m_record.HoldDate; }
		}
	}

	/// <summary>A hold type of the configuration.</summary>
	internal sealed class HoldType : IJTXHoldType
	{
		private readonly NamedRecord m_record;

		internal HoldType(NamedRecord record)
		{
			m_record = record;
		}

		public int ID
		{
			get { return m_record.ID; }
		}

		public string Name
		{
			get { return m_record.Name; }
		}
	}

	/// <summary>A list of holds.</summary>
	internal sealed class JobHoldSet : ListSet<IJTXJobHold>, IJTXJobHoldSet
	{
		internal JobHoldSet(IEnumerable<IJTXJobHold> holds) : base(holds)
		{
		}
	}

	/// <summary>A list of hold types.</summary>
	internal sealed class HoldTypeSet : ListSet<IJTXHoldType>, IJTXHoldTypeSet
	{
		internal HoldTypeSet(IEnumerable<IJTXHoldType> types) : base(types)
		{
		}
	}
}
