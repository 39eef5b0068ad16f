/*
 * Coordinates a filing request across several tables. Insert writes the request row first, then
 * the locations, the emails, one task per email and location pair, and the profile. The other
 * methods increment retry counts, look up a request ID, and report which requests have all their
 * tasks and tracker jobs completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace TORDETOR
{
    public static class WFilingRequests
    {
        /// <summary>
        /// Returns the sum of the per-request results, or 0 when the connection or list is null.
        /// </summary>
        public static int IncrementRetryCount(IConnection connection, List<int> listRequestIDs)
        {
            int nCount = 0;
            if (connection != null && listRequestIDs != null)
            {
                foreach (int requestID in listRequestIDs)
                {
                    nCount += Table.FilingRequest.IncrementRetryCount(connection, requestID);
                }
            }
            return nCount;
        }

        /// <summary>
        /// Returns 0 without querying when the connection or either ID is missing.
        /// </summary>
        public static int GetRequestID(IConnection connection, string sEmailEntryID, string sFolderSID)
        {
            int requestID = 0;
            if (connection != null && !string.IsNullOrEmpty(sEmailEntryID) && !string.IsNullOrEmpty(sFolderSID))
            {
                requestID = Table.FilingRequest.GetRequestID(connection, sEmailEntryID, sFolderSID);
            }
            return requestID;
        }

        public static string Insert(IConnection connection, Hashtable htInputParams, Hashtable[] htEMails, IWEnumerableProfile profile)
        {
            Log.TraceEnter();
            string requestID = string.Empty;   // return String.Empty if insertion fails at any step

            try
            {
                // A request needs at least one email; otherwise nothing is written and an empty
                // string is returned.
                if ( htInputParams != null && htEMails != null && htEMails.Length > 0 )
                {
                    List<Hashtable> inputDestinations = InputParser.GetDestinations(htInputParams);
                    if (inputDestinations != null)
                    {
                        string sEntryID = InputParser.GetValueByName(htInputParams, "FolderEntryID");
                        string sStoreEntryID = InputParser.GetValueByName(htInputParams, "StoreEntryID");
                        string sFilingOptions = InputParser.GetValueByName(htInputParams, "FilingOptions");
                        string sFolderSID = InputParser.GetValueByName(htInputParams, "FolderInfo_SID");
                        string sServerName = InputParser.GetValueByName(htInputParams, "ServerName");
                        // Convert.ToInt32 throws on a non-numeric folder SID; the catch below logs
                        // it, and the method returns an empty string.
                        int nFolderSID = !String.IsNullOrEmpty(sFolderSID) ? Convert.ToInt32(sFolderSID) : 0;

                        // Insert filing request into Filing Requests table
                        // The rows in the rest of the tables depend on this request ID
                        string sNewRequestID = Table.FilingRequest.InsertRow(connection, sEntryID, sStoreEntryID, sFilingOptions, nFolderSID, sServerName);
                        // The location, email and task rows all hang off the new request ID, so
                        // they are written only once the request row exists.
                        if (sNewRequestID != String.Empty)
                        {                            
                            // Insert filing locations
                            List<FilingLocation> filingLocations = WFilingLocations.InsertMultiple(connection, inputDestinations);

                            // Insert filing emails
                            List<string> emailSIDs = WFilingEmails.InsertMultiple(connection, htEMails, sNewRequestID);

                            // Insert one filing task for every possible combination of [EMail] and [Location]
                            WFilingTasks.InsertMultiple(connection, sNewRequestID, emailSIDs, filingLocations, sServerName);

                            // The profile is stored only when the new ID parses as a positive
                            // integer.
                            if (profile != null && int.TryParse(sNewRequestID, out int nRequestID) && nRequestID > 0)
                            {
                                Table.FilingProfile.InsertProfile(connection, nRequestID, profile);
                            }

                            // The request ID is returned once the request row exists, even if
                            // fewer location or email rows were written; with 2 emails and 3
                            // locations, up to 6 tasks are created.
                            requestID = sNewRequestID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, ex.Message);
            }
            Log.TraceExit();

            return requestID;
        }

        /// <summary>
        /// A request is reported as completed only when both its tasks and its tracker jobs are all
        /// completed.
        /// </summary>
        public static List<int> GetCompletedRequests(IConnection connection, List<int> listProcessedIDs)
        {
            var listCompletedRequests = new List<int>();
            foreach(int requestID in listProcessedIDs)
            {
                if ( Table.FilingTasks.AllTasksCompleted(connection, requestID) && 
                     Table.TrackerJobs.AllJobsCompleted(connection, requestID) )
                {
                    listCompletedRequests.Add(requestID);
                }
            }            
            return listCompletedRequests;
        }

    }
}
