/*
 * Links filing tasks to tracker data. GetTrackerCustomerSID finds the customer SID from the first
 * destination that has tracker context. For each task, Insert gets or creates a tracker context
 * row for the request, location and customer, then adds a job that joins the task to that context.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using daldaTia.Utilities;

namespace TORDETOR
{
    public static class WTrackerJobs
    {
        public static bool Insert(IConnection connection, FilingLocation location, string sServerName, string strRequestID, string sFilingTaskSID, int nTrackerCustomerSID)
        {
            Log.TraceEnter();
            bool bTrackerJobInserted = false;

            // No job is created when the customer SID is not positive, such as the -1 returned
            // when no destination has tracker context.
            if (nTrackerCustomerSID > 0)
            {
                Hashtable contextData = InputParser.GetTrackerContext(location.DestinationInfo);
                if (contextData != null)
                {
                    // Convert.ToInt32 throws on a non-numeric request or location SID, and nothing
                    // in this method catches it.
                    int nRequestID = Convert.ToInt32(strRequestID);
                    int nLocationSID = Convert.ToInt32(location.SID);

                    int nTrackerContextsSID = Table.TrackerContexts.GetOrInsertRow(connection, nRequestID, nLocationSID, nTrackerCustomerSID, contextData);

                    // A job is added only for a positive numeric task SID; an empty or failed task
                    // insert is skipped.
                    if (!string.IsNullOrEmpty(sFilingTaskSID) && int.TryParse(sFilingTaskSID, out int nFilingTaskSID) && nFilingTaskSID > 0)
                    {
                        bTrackerJobInserted = Table.TrackerJobs.InsertRow(connection, nFilingTaskSID, nTrackerContextsSID);
                    }
                }
            }

            Log.TraceExit();
            return bTrackerJobInserted;
        }

        public static int GetTrackerCustomerSID(IConnection connection, List<FilingLocation> inputDestinations, string sServerName)
        {
            // Stays -1 when the list has no non-null destination with tracker context.
            int nTrackerCustomerSID = -1;
            foreach (var destination in inputDestinations)
            {
                if (destination != null)
                {
                    Hashtable contextData = InputParser.GetTrackerContext(destination.DestinationInfo);
                    if ( contextData != null )
                    {
                        string customerId = InputParser.GetValueByName(contextData, "CustomerId");
                        nTrackerCustomerSID = Table.TrackerCustomerIds.GetOrInsertRow(connection, sServerName, customerId);
                        break; // no need to go through the whole list; Tracker data should be the same for all datanodes
                    }
                }
            }
            return nTrackerCustomerSID;
        }

    }
}
