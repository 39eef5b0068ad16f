/*
 * Creates filing tasks, each with a tracker job, for every pairing of email and location,
 * increments task retry counts inside a transaction, and deletes aged tasks together with aged
 * folder info.
 */
using System;
using System.Collections.Generic;
using daldaTia.Utilities;

namespace TORDETOR
{
    public static class WFilingTasks
    {
        public static void InsertMultiple(IConnection connection, string strRequestID, List<string> listEmailSIDs, List<FilingLocation> listLocations, string sServerName)
        {
            if (connection != null 
                && !String.IsNullOrEmpty(strRequestID) 
                && listEmailSIDs != null 
                && listLocations != null
                && !String.IsNullOrEmpty(sServerName))
            {
                // Looked up once for all pairs; when no destination carries tracker context it is
                // -1, and WTrackerJobs.Insert then adds no jobs.
                var trackerCustomerSID = WTrackerJobs.GetTrackerCustomerSID(connection, listLocations, sServerName);

                foreach (string emailSID in listEmailSIDs)
                {
                    foreach (FilingLocation filingLocation in listLocations)
                    {
                        // The task ID goes to WTrackerJobs.Insert even if empty; that method
                        // creates a job only for a positive numeric ID.
                        var sTasksID = Table.FilingTasks.InsertRow(connection, strRequestID, emailSID, filingLocation.SID);
                        WTrackerJobs.Insert(connection, filingLocation, sServerName, strRequestID, sTasksID, trackerCustomerSID);
                    }
                }
            }
        }

        public static int IncrementRetryCount(IConnection connection, List<int> listRequestIDs)
        {
            int nCount = 0;
            if (connection != null && listRequestIDs != null)
            {
                // Commit is reached only when every increment returns without throwing.
                using (ITransaction transaction = connection.StartTransaction())
                {
                    foreach (int requestID in listRequestIDs)
                    {
                        nCount += Table.FilingTasks.IncrementRetryCount(connection, requestID);
                    }
                    transaction.Commit();
                }
            }
            return nCount;
        }

        public static int Delete(IConnection connection, int nDaysInAge)
        {
            int nCount = -1;
            if (connection != null)
            {
                // Returns the number of tasks deleted, or -1 when there is no connection; the
                // result of the folder info delete is not counted.
                nCount = Table.FilingTasks.Delete(connection, nDaysInAge);
                // no need to call this within a transaction - because we don't care if it fails (in that case, try again later )
                Table.FolderInfo.Delete(connection, nDaysInAge);                
            }
            return nCount;
        }
    }
}
