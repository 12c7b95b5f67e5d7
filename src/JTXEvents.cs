using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.JTXUI
{
    public delegate void OnJobUpdatedEventHandler(object sender, JobUpdatedEventArgs e);
    public delegate void OnJobInvalidatedEventHandler(object sender, JobInvalidatedEventArgs e);
    public delegate void OnSelectedJobChangedEventHandler(object sender, SelectedJobChangedEventArgs e);
    public delegate void OnJobQueryChangedEventHandler(object sender, JobQueryChangedArgs e);
    public delegate void OnJobDeletedEventHandler(object sender, JobDeletedEventArgs e);

    /// <summary>
    /// Event data for a job panel that stored its job.
    /// </summary>
    public class JobUpdatedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event data naming a job whose panels must be pointed at the job held in the results.
    /// </summary>
    public class JobInvalidatedEventArgs : EventArgs
    {
        private readonly int m_jobID;

        public JobInvalidatedEventArgs(int jobID)
        {
            m_jobID = jobID;
        }

        public int InvalidatedJobID
        {
            get { return m_jobID; }
        }
    }

    /// <summary>
    /// Event data carrying the IDs of the selected jobs, and whether the change follows a delete.
    /// </summary>
    public class SelectedJobChangedEventArgs : EventArgs
    {
        private readonly List<int> m_jobIDs;
        private readonly bool m_bAfterDelete;

        public SelectedJobChangedEventArgs(List<int> jobIDs) : this(jobIDs, false)
        {
        }

        public SelectedJobChangedEventArgs(List<int> jobIDs, bool bAfterDelete)
        {
            m_jobIDs = jobIDs;
            m_bAfterDelete = bAfterDelete;
        }

        public List<int> SelectedJobIDList
        {
            get { return m_jobIDs; }
        }

        public bool AfterDelete
        {
            get { return m_bAfterDelete; }
        }
    }

    /// <summary>
    /// Event data carrying the IDs of deleted jobs.
    /// </summary>
    public class JobDeletedEventArgs : EventArgs
    {
        private readonly int[] m_jobIDs;

        public JobDeletedEventArgs(ref int[] jobIDs)
        {
            m_jobIDs = jobIDs;
        }

        public int[] JobIDs
        {
            get { return m_jobIDs; }
        }
    }
}
