using System;
using System.Collections.Generic;

namespace dalveMexObjects
{
    /// <summary>
    /// One queued filing of an e-mail (by entry id and search key) to one location, as the
    /// FILING_TASKS rows of the suggestion database hold it.
    /// </summary>
    public interface IFilingTask
    {
        int RequestID { get; set; }
        int TaskID { get; set; }
        string EMailEntryId { get; set; }
        string LocationMoniker { get; set; }
        string SearchKey { get; set; }
        int RetryCount { get; set; }
        int FilingOptions { get; set; }
        int TaskStatus { get; set; }
        DateTime RequestTime { get; set; }
        string Database { get; set; }
        string Description { get; set; }
        string StoreID { get; set; }
        string FolderID { get; set; }
        bool IsValid();
    }

    public class FilingTask : IFilingTask
    {
        public int RequestID { get; set; }
        public int TaskID { get; set; }
        public string EMailEntryId { get; set; }
        public string LocationMoniker { get; set; }
        public string SearchKey { get; set; }
        public int RetryCount { get; set; }
        public int FilingOptions { get; set; }
        public int TaskStatus { get; set; }
        public DateTime RequestTime { get; set; }
        public string Database { get; set; }
        public string Description { get; set; }
        public string StoreID { get; set; }
        public string FolderID { get; set; }

        /// <summary>A task can be updated only once it has its row id.</summary>
        public bool IsValid() => TaskID > 0;
    }

    public interface IFilingTasks
    {
        int Count { get; }
        void Add(IFilingTask task);
        List<IFilingTask> GetTasks();
        IFilingTask Find(string sEntryId, string sMoniker);
        FilingTasks FindAll(string sEntryId);
        void ClearAll();
    }

    public class FilingTasks : IFilingTasks
    {
        private readonly List<IFilingTask> m_listTasks = new List<IFilingTask>();

        public int Count => m_listTasks.Count;
        public void Add(IFilingTask task) => m_listTasks.Add(task);
        public List<IFilingTask> GetTasks() => m_listTasks;
        public void ClearAll() => m_listTasks.Clear();

        /// <summary>The task of the e-mail (entry id or search key) for the location moniker, or null.</summary>
        public IFilingTask Find(string sEntryId, string sMoniker) =>
            m_listTasks.Find(t => IsOfEmail(t, sEntryId) && string.Equals(t.LocationMoniker, sMoniker, StringComparison.OrdinalIgnoreCase));

        /// <summary>Every task of the e-mail, matched by entry id or search key.</summary>
        public FilingTasks FindAll(string sEntryId)
        {
            var result = new FilingTasks();
            foreach (var task in m_listTasks)
            {
                if (IsOfEmail(task, sEntryId))
                    result.Add(task);
            }
            return result;
        }

        private static bool IsOfEmail(IFilingTask task, string sEntryId) =>
            !string.IsNullOrEmpty(sEntryId) && (task.EMailEntryId == sEntryId || task.SearchKey == sEntryId);
    }

    /// <summary>Replaceable factories of the filing objects.</summary>
    public static class Create
    {
        public static Func<IFilingTask> NewFilingTask { get; set; } = () => new FilingTask();
        public static Func<ITrackerJob> NewTrackerJob { get; set; } = () => new TrackerJob();
    }
}
