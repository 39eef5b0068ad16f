/*
 * Declares tracker-job operations. Jobs can be fetched for given request ids, or as pending jobs
 * grouped by request id, both capped by a maximum retry count. A document id can be set, and a
 * job's retry count or status updated.
 */
using dalveMexObjects;
using System;
using System.Collections.Generic;

namespace TORDETOR
{
    public interface ITrackerJobs
    {
        TrackerJobs GetAllTrackerJobs(List<int> requestIds, int nMaxRetryCount);

        bool SetDocumentIdOnTrackerJob(int nFilingTaskSID, String sDocumentID);

        Dictionary<int, TrackerJobs> GetPendingTrackerRequestIds(int nMaxRetryCount);

        bool IncrementTrackerJobRetryCount(int nJobID);

        bool UpdateTrackerJobStatus(int nJobID, int nStatus);
    }

}
