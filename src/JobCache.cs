using System;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Loads one job into a panel.
    /// </summary>
    public delegate void JobLoader(IJTXJob job);

    /// <summary>
    /// Holds the job a panel shows. LoadCachedJob reads that job afresh and hands the fresh object
    /// to the loader, while CachedJob stays the object that was set, so a loader can tell a new
    /// job from a reload of the same one.
    /// </summary>
    public class JobCache
    {
        private readonly JobLoader m_loader;
        private IJTXJob m_cachedJob;

        public JobCache(JobLoader loader)
        {
            m_loader = loader;
        }

        public IJTXJob CachedJob
        {
            get { return m_cachedJob; }
            set { m_cachedJob = value; }
        }

        public bool IsJobCached
        {
            get { return m_cachedJob != null; }
        }

        /// <summary>
        /// Exceptions from reading or loading the job propagate to the caller.
        /// </summary>
        public void LoadCachedJob()
        {
            IJTXJob job = m_cachedJob;
            if (job != null)
            {
                IJTXJob freshJob = ConfigurationCache.Database.JobManager.GetJob(job.ID);
                if (freshJob != null)
                {
                    job = freshJob;
                }
            }
            m_loader(job);
        }
    }
}
