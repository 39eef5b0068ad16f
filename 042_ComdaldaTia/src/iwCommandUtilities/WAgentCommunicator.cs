/*
 * Sends requests to a separate work agent process over named pipes. The requests cover
 * non-integrated file handling, offline listing and background purging, plus activity begin,
 * progress, end and error reports. Each sender ensures the agent is running through
 * WAgentStarter.StartIfNotRunning(false) and returns false without sending if that fails;
 * otherwise it returns the result of WIPCClient.Send. The four activity messages share the status
 * report pipe, while the other requests each use their own pipe.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    public static class WAgentCommunicator
	{
        /// <summary>
        /// Passes only the document's file path plus the id and name of the opening process. A null
        /// document throws before the agent check runs.
        /// </summary>
        public static bool SendNonIntegratedRequest(IWDocument wdoc, int openProcId, string openProcName)
        {
            return SendNonIntegratedRequest(new WIPCNonIntegratedRequest()
            {
                FilePath    = wdoc.FilePath,
                OpenProcId  = openProcId,
                OpenProcName = openProcName,
            });
        }

        public static bool SendNonIntegratedRequest(WIPCNonIntegratedRequest req)
        {
            Log.TraceEnter();
            // The send is attempted only once the agent is confirmed running. A failed start is
            // traced and reported as false.
            if (!WAgentStarter.StartIfNotRunning(false))
            {
                Log.TraceExit("false (failed to start work agent)");
                return false;
            }
            // This name must match the pipe the agent listens on, so changing it here alone breaks
            // delivery.
            string pipeName = "daldaTia Work non-integrated service pipe";
            bool rc = WIPCClient<WIPCNonIntegratedRequest>.Send(pipeName, req);
            Log.TraceExit(rc.ToString());
            return rc;
        }

        public static bool SendOfflineListingRequest()
        {
            Log.TraceEnter();
            if (!WAgentStarter.StartIfNotRunning(false))
            {
                Log.TraceExit("false (failed to start work agent)");
                return false;
            }
            string pipeName = "daldaTia Work offline service pipe";
            bool rc = WIPCClient<WIPCOfflineListingRequest>.Send(pipeName, new WIPCOfflineListingRequest());
            Log.TraceExit(rc.ToString());
            return rc;
        }

        /// <summary>
        /// The delay travels to the agent together with the file name and is 5 seconds when
        /// omitted.
        /// </summary>
        public static bool SendBackgroundPurgeRequest(string fileName, int delayInSeconds = 5)
        {
            Log.TraceEnter();
            if (!WAgentStarter.StartIfNotRunning(false))
            {
                Log.TraceExit("false (failed to start work agent)");
                return false;
            }
            string pipeName = "daldaTia Work simple task service pipe";
            bool rc = WIPCClient<WIPCBackgroundPurgeRequest>.Send(pipeName, new WIPCBackgroundPurgeRequest()
                                                                            {
                                                                                FileName        = fileName,
                                                                                DelayInSeconds  = delayInSeconds
                                                                            });
            Log.TraceExit(rc.ToString());
            return rc;
        }

        public static bool ActivityBegin(WIPCActivityType t, string description)
        {
			Log.TraceEnter();
            if (!WAgentStarter.StartIfNotRunning(false))
			{
                Log.TraceExit("false (failed to start work agent)");
                return false;
			}
            // The same pipe serves begin, counting, end and error messages.
            string pipeName = "daldaTia Work status report service pipe";
			bool rc = WIPCClient<WIPCActivityBegin>.Send(pipeName, new WIPCActivityBegin()
																   {
																       ActivityType = t,
																       Description = description,
																   });
			Log.TraceExit(rc.ToString());
			return rc;
		}

        /// <summary>
        /// Called by WActivityCounter after each change. Every message carries the full state, such
        /// as a total of 10 with a current count of 4, rather than an increment.
        /// </summary>
        public static bool ActivityCounting(WIPCActivityType t, int totalCount, int curCount)
        {
			Log.TraceEnter();
            if (!WAgentStarter.StartIfNotRunning(false))
			{
                Log.TraceExit("false (failed to start work agent)");
                return false;
			}
            string pipeName = "daldaTia Work status report service pipe";
			bool rc = WIPCClient<WIPCActivityCounting>.Send(pipeName, new WIPCActivityCounting()
																   {
																        ActivityType    = t, 
																        TotalCount      = totalCount, 
																        CurrentCount    = curCount
																   });
			Log.TraceExit(rc.ToString());
			return rc;
		}

        public static bool ActivityEnd(WIPCActivityType t)
        {
            // Ends the activity with an empty description and null details.
            return ActivityEnd(t, string.Empty, null);
        }

        public static bool ActivityEnd(WIPCActivityType t, string description, WIPCActivityResultDetail[] details)
        {
			Log.TraceEnter();
            if (!WAgentStarter.StartIfNotRunning(false))
			{
                Log.TraceExit("false (failed to start work agent)");
                return false;
			}
            string pipeName = "daldaTia Work status report service pipe";
            bool rc = WIPCClient<WIPCActivityEnd>.Send(pipeName, new WIPCActivityEnd()
            {
                ActivityType        = t,
                ResultDescription   = description,
                ResultDetails       = details
            });
            Log.TraceExit(rc.ToString());
            return rc;
        }

        /// <summary>
        /// Error reports carry a description and optional details to the status report pipe.
        /// </summary>
        public static bool ActivityError(WIPCActivityType t, string description, WIPCActivityErrorDetail[] details)
        {
			Log.TraceEnter();
            if (!WAgentStarter.StartIfNotRunning(false))
			{
                Log.TraceExit("false (failed to start work agent)");
                return false;
			}
            string pipeName = "daldaTia Work status report service pipe";
			bool rc = WIPCClient<WIPCActivityError>.Send(pipeName, new WIPCActivityError()
																   {
																       ActivityType     = t,
																       ErrorDescription = description,
																       ErrorDetails     = details
                    												}); 
			Log.TraceExit(rc.ToString());
			return rc;
		}
    }
}
