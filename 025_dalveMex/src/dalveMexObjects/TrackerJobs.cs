using System.Collections;
using System.Collections.Generic;

namespace dalveMexObjects
{
    /// <summary>
    /// A matter tracker task to create for a filed document: the TRACKER_JOBS row joined with its
    /// TRACKER_CONTEXTS, TRACKER_CUSTOMER_IDS and FILING_LOCATIONS rows.
    /// </summary>
    public interface ITrackerJob
    {
        int RequestId { get; set; }
        int JobId { get; set; }
        string DocumentId { get; set; }
        string Umid { get; set; }
        int RetryCount { get; set; }
        int Status { get; set; }
        string CustomerId { get; set; }
        string LibraryId { get; set; }
        string MatterWorkId { get; set; }
        string TrackerId { get; set; }
        int ContextType { get; set; }
        int ParentType { get; set; }
        string PreviousTaskId { get; set; }
        string NextTaskId { get; set; }
        string ParentTaskId { get; set; }
        string CreateAt { get; set; }
        int Level { get; set; }
        int Options { get; set; }
        string LocationMoniker { get; set; }
        string RequestTime { get; set; }
    }

    public class TrackerJob : ITrackerJob
    {
        public int RequestId { get; set; }
        public int JobId { get; set; }
        public string DocumentId { get; set; }
        public string Umid { get; set; }
        public int RetryCount { get; set; }
        public int Status { get; set; }
        public string CustomerId { get; set; }
        public string LibraryId { get; set; }
        public string MatterWorkId { get; set; }
        public string TrackerId { get; set; }
        public int ContextType { get; set; }
        public int ParentType { get; set; }
        public string PreviousTaskId { get; set; }
        public string NextTaskId { get; set; }
        public string ParentTaskId { get; set; }
        public string CreateAt { get; set; }
        public int Level { get; set; }
        public int Options { get; set; }
        public string LocationMoniker { get; set; }
        public string RequestTime { get; set; }
    }

    public class TrackerJobs
    {
        private readonly List<ITrackerJob> m_listJobs = new List<ITrackerJob>();

        public int Count => m_listJobs.Count;
        public void Add(ITrackerJob job) => m_listJobs.Add(job);
        public void AddRange(TrackerJobs jobs) => m_listJobs.AddRange(jobs.m_listJobs);
        public List<ITrackerJob> GetJobs() => m_listJobs;
    }

    /// <summary>
    /// The matter tracker context a location was opened with; its hashtable form carries the keys
    /// that the suggestion database stores in TRACKER_CONTEXTS.
    /// </summary>
    public interface ITrackerContext
    {
        string CustomerId { get; set; }
        string LibraryId { get; set; }
        string MatterWorkId { get; set; }
        string TrackerId { get; set; }
        int ContextType { get; set; }
        int ParentType { get; set; }
        string PreviousTaskId { get; set; }
        string NextTaskId { get; set; }
        string ParentTaskId { get; set; }
        string CreateAt { get; set; }
        int Level { get; set; }
        int Options { get; set; }
        ITrackerContext Clone();
        Hashtable ToHashTable();
        bool IsValid();
    }

    public class TrackerContext : ITrackerContext
    {
        public string CustomerId { get; set; }
        public string LibraryId { get; set; }
        public string MatterWorkId { get; set; }
        public string TrackerId { get; set; }
        public int ContextType { get; set; } = 1;
        public int ParentType { get; set; }
        public string PreviousTaskId { get; set; }
        public string NextTaskId { get; set; }
        public string ParentTaskId { get; set; }
        public string CreateAt { get; set; }
        public int Level { get; set; } = 1;
        public int Options { get; set; }

        public ITrackerContext Clone() => (ITrackerContext)MemberwiseClone();

        /// <summary>A library and a matter or tracker id are needed, as the database requires.</summary>
        public bool IsValid() => !string.IsNullOrEmpty(LibraryId) && (!string.IsNullOrEmpty(MatterWorkId) || !string.IsNullOrEmpty(TrackerId));

        public Hashtable ToHashTable() => new Hashtable
        {
            { "CustomerId", CustomerId }, { "LibraryId", LibraryId }, { "MatterWorkId", MatterWorkId },
            { "TrackerId", TrackerId }, { "ContextType", ContextType.ToString() }, { "ParentType", ParentType.ToString() },
            { "PreviousTaskId", PreviousTaskId }, { "NextTaskId", NextTaskId }, { "ParentTaskId", ParentTaskId },
            { "CreateAt", CreateAt }, { "Level", Level.ToString() }, { "Options", Options.ToString() }
        };
    }
}
