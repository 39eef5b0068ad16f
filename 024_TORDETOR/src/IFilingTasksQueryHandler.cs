/*
 * Declares filing-task queries. Tasks can be selected by request ids or after a last request id,
 * limited by retry count and row count, and optionally by a not-older-than date. Retry counts can
 * be incremented, a task status updated, tasks deleted by age, and tasks found by entry id or
 * search key.
 */
using dalveMexObjects;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public interface IFilingTasksQueryHandler
    {
        int Delete(int nDaysInAge);

        FilingTasks SelectAll(List<int> listRequestIds, int nRetryCount, int nMaxRows);

        Dictionary<int, Hashtable> Select(int nLastRequestID, int nRetryCount, int nMaxRows);

        Dictionary<int, Hashtable> Select(int nLastRequestID, int nRetryCount, int nMaxRows, DateTime dtNotOlderThan);

        bool IncrementRetryCount(int nFilingRequestID);

        bool IncrementRetryCount(List<int> listFilingRequestIDs);

        int UpdateStatus(IFilingTask filingTask, int taskStatus);

        IFilingTasks SelectByEntryIdOrSearchKey(string sEntryId, string sSearchKey, int nMaxRows);
    }
}
