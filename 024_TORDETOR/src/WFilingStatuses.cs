/*
 * Applies one status change to the filing tables, chosen from the hashtable's keys, and returns
 * the count from the table calls, or -1 if no branch ran a query.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public static class WFilingStatuses
    {
        public static int Update(IConnection connection, Hashtable htParams)
        {
            int nCount = -1;

            // TaskStatus and ServerSide default to 1 and RequestID defaults to 0; values go
            // through ToString, so 2 and "2" both give 2.
            int taskStatus = htParams["TaskStatus"] != null ? Convert.ToInt32(htParams["TaskStatus"].ToString()) : 1;
            int serverSide = htParams["ServerSide"] != null ? Convert.ToInt32(htParams["ServerSide"].ToString()) : 1;
            int requestID = htParams["RequestID"] != null ? Convert.ToInt32(htParams["RequestID"].ToString()) : 0;
            // These values must be List<int>; any other type throws InvalidCastException.
            List<int> retryCountIDs = htParams["RetryCountIDs"] != null ? (List<int>)htParams["RetryCountIDs"] : null;
            List<int> processedIDs = htParams["ProcessedIDs"] != null ? (List<int>)htParams["ProcessedIDs"] : null;

            // Only one branch runs, in this order: RetryCountIDs, then ProcessedIDs, then the
            // server-side or client-side status update.
            if (retryCountIDs != null && retryCountIDs.Count > 0)
            {
                if (serverSide == 1)
                {
                    nCount = WFilingRequests.IncrementRetryCount(connection, retryCountIDs);
                }
                else
                {
                    nCount = WFilingTasks.IncrementRetryCount(connection, retryCountIDs);
                }
            }
            else if (processedIDs != null && processedIDs.Count > 0)
            {
                var completedRequests = WFilingRequests.GetCompletedRequests(connection, processedIDs);
                // Only processed requests that are fully completed get the new status; when none
                // are, the result is 0.
                nCount = (completedRequests.Count > 0) ? Table.FilingRequest.UpdateStatus(connection, completedRequests, taskStatus) : 0;
            }
            else if (serverSide == 1)
            {
                nCount = Table.FilingRequest.UpdateStatus(connection, requestID, taskStatus);
                // Updates the request and its tasks, and returns the sum of the two counts.
                nCount += Table.FilingTasks.UpdateStatus(connection, requestID, taskStatus);
            }
            else
            {
                // client side only
                string location = htParams["Location"] != null ? htParams["Location"].ToString() : "";
                string email = htParams["EMail"] != null ? htParams["EMail"].ToString() : "";
                // A missing Location or EMail is passed as an empty string.
                nCount = Table.FilingTasks.UpdateStatus(connection, requestID, taskStatus, location, email);
            }
            return nCount;
        }
    }
}
