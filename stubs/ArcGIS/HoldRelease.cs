// Stand-in for the host program's object model: released holds and releasing a hold (namespace ESRI.ArcGIS.JTX), kept in memory.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTX
{
	public partial interface IJTXJobHolds
	{
		/// <summary>The released holds.</summary>
		IJTXJobHoldSet InactiveHolds { get; }
		/// <summary>
		/// Releases an active hold of this job by the current user, now (privilege MANAGE_HOLDS);
		/// the object passed in shows the release at once.
		/// </summary>
		void ReleaseHold(IJTXJobHold hold);
	}

	public partial interface IJTXJobHold
	{
		/// <summary>Login of the user who put the hold on.</summary>
		string HeldBy { get; }
		/// <summary>Login of the user who released it; null while active.</summary>
		string ReleasedBy { get; }
		/// <summary>When it was released (UTC); DateTime.MinValue while active.</summary>
		DateTime ReleaseDate { get; }
		/// <summary>Kept on this object until Store.</summary>
		string ReleaseComments { get; set; }
		/// <summary>Saves the values set on this object. Throws COMException 0x8004152D when a value does not fit its column.</summary>
		void Store();
	}

	internal sealed partial class JobHold
	{
		/// <summary>Column length of the release comments.</summary>
		internal const int RELEASE_COMMENTS_LENGTH = 255;

		private string m_releaseComments;

		internal HoldRecord Record
		{
			get { return m_record; }
		}

		public string HeldBy
		{
			get { return m_record.HeldBy; }
		}

		public string ReleasedBy
		{
			get { return m_record.ReleasedBy; }
		}

		public DateTime ReleaseDate
		{
			get { return m_record.ReleaseDate; }
		}

		public string ReleaseComments
		{
			get { return m_releaseComments ?? m_record.ReleaseComments ?? ""; }
			set { m_releaseComments = value ?? ""; }
		}

		public void Store()
		{
			if (m_releaseComments != null && m_releaseComments.Length > RELEASE_COMMENTS_LENGTH)
				throw new COMException("Invalid column value: RELEASE_COMMENTS is longer than " + RELEASE_COMMENTS_LENGTH + " characters.", JTXDatabase.INVALID_COLUMN);
			if (m_releaseComments != null)
				m_record.ReleaseComments = m_releaseComments;
			m_releaseComments = null;
		}
	}

	internal sealed partial class Job
	{
		public IJTXJobHoldSet InactiveHolds
		{
			get { return new JobHoldSet(m_database.Holds.Where(h => h.JobID == m_id && !h.Active).Select(h => new JobHold(m_database, h))); }
		}

		public void ReleaseHold(IJTXJobHold hold)
		{
			JobHold jobHold = hold as JobHold;
			if (jobHold == null || jobHold.Record.JobID != m_id || !m_database.Holds.Contains(jobHold.Record))
				throw new ArgumentException("A hold of this job is required.", nameof(hold));
			m_database.DemandPrivilege(Constants.PRIV_MANAGE_HOLDS);
			if (!jobHold.Record.Active)
				throw new COMException("Hold " + hold.ID + " is already released.", JTXDatabase.E_FAIL);
			jobHold.Record.Active = false;
			jobHold.Record.ReleasedBy = JTXDatabase.CurrentLogin;
			jobHold.Record.ReleaseDate = DateTime.UtcNow;
		}
	}
}
