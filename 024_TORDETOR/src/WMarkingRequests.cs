/*
 * Adds, selects and updates marking requests. Add accepts a request only when it validates and no
 * matching incomplete request exists, and it returns the new row's SID. The list overload runs a
 * batch of adds inside a single transaction. MarkItemsToDelete marks requests for deletion and
 * increments their retry counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public static class WMarkingRequests
    {
        /// <summary>
        /// Returns the sum of the per-request increments, or 0 when the connection or list is null.
        /// </summary>
        public static int IncrementRetryCount(IConnection connection, List<long> listRequestIDs)
        {
            int nCount = 0;
            if (connection != null && listRequestIDs != null)
            {
                foreach (long requestID in listRequestIDs)
                {
                    nCount += Table.MarkingRequests.IncrementRetryCount(connection, requestID);
                }
            }
            return nCount;
        }

        // Returns the SID of the inserted row, -1 if error.
        public static int Add(IConnection connection, Hashtable MarkingRequest)
        {
            // Stays -1 on a null argument, a failed validation, an existing duplicate or an insert
            // that did not write exactly one row.
            int nInsertedRowSID = -1;
            if (connection != null && MarkingRequest != null)
            {
                var parsedMarkingRequest = new InputParserMarkingRequests(MarkingRequest);
                //verify that no incomplete requests exist with same <storeentryid, folderentryid>
                if (parsedMarkingRequest.Validate() && !Table.MarkingRequests.RowExists(connection, parsedMarkingRequest))
                {
                    if( Table.MarkingRequests.Insert(connection, parsedMarkingRequest, 1) == 1 )
                    {
                        // The SID is looked up again using the same parsed fields that were
                        // inserted.
                        nInsertedRowSID = Table.MarkingRequests.GetSID(connection, parsedMarkingRequest);
                    }
                }
            }
            return nInsertedRowSID;
        }

        public static int Add(IConnection connection, List<Hashtable> listMarkingRequests)
        {
            int nCount = 0;
            if (connection != null && listMarkingRequests != null)
            {
                // Reuses the single-request Add for each entry; for example, 3 requests where one
                // already exists give a count of 2.
                using (ITransaction transaction = connection.StartTransaction())
                {
                    foreach (var markingRequest in listMarkingRequests)
                    {
                        // Counts each request whose insert returned a SID; -1 means it was not inserted.
                        if (Add(connection, markingRequest) != -1)
                        {
                            nCount++;
                        }
                    }
                    transaction.Commit();
                }
            }
            return nCount;
        }

        public static List<Hashtable> Select(IConnection connection, Hashtable htSearchParams )
        {            
            List<Hashtable> rows = null;
            if ( connection != null && htSearchParams != null )
            {
                // The as cast turns non-string values into null, which leads to an empty result.
                string sStoreEntryId = htSearchParams["StoreEntryId"] as string;
                string sFolderEntryId = htSearchParams["FolderEntryId"] as string;
                string sWorkServerName = htSearchParams["WorkServerName"] as string;
                string sWorkDatabaseName = htSearchParams["WorkDatabaseName"] as string;

                if (!string.IsNullOrEmpty(sStoreEntryId) &&
                    !string.IsNullOrEmpty(sFolderEntryId) &&
                    !string.IsNullOrEmpty(sWorkServerName) &&
                    !string.IsNullOrEmpty(sWorkDatabaseName))
                {
                    // If [StoreEntryId, FolderEntryId, ServerName, DatabaseName] exist, continue...
                    rows = Table.MarkingRequests.Select(connection, sStoreEntryId, sFolderEntryId, sWorkServerName, sWorkDatabaseName);
                }
            }
            // Never returns null; missing keys or arguments give an empty list.
            return rows ?? new List<Hashtable>();
        }

        public static bool MarkItemsToDelete(IConnection connection, List<long> listRequestIds)
        {
            bool bSuccess = false;
            if (connection != null && listRequestIds != null && listRequestIds.Count > 0)
            {
                // Both steps must affect exactly as many rows as there are IDs; the && means the
                // retry increment runs only if marking matched, so 3 IDs with 2 marked gives false
                // and increments nothing.
                bSuccess = (Table.MarkingRequests.MarkForDeletion(connection, listRequestIds) == listRequestIds.Count) && 
                           (IncrementRetryCount(connection, listRequestIds) == listRequestIds.Count);
            }
            return bSuccess;
        }
    }
}
