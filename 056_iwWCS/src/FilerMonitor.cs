/*
 * Runs the filer service's main loop. After a fixed 30-second wait it checks for a running Outlook
 * process and starts the agents' timers, then keeps asking the Scheduler singleton which filer to
 * run next and calls that agent's DoWork. The loop ends when the Scheduler is missing, Outlook
 * shutdown is signalled, all services are disabled after a config change, or after one pass in
 * unit-test mode, and StopTimers runs on every exit path. A config change is flagged by an event
 * handler; the loop then stops the timers, clears the scheduler queue and backlog, and restarts
 * the timers. Static helpers check server subdomains and connections and record connected
 * databases in the Scheduler.
 */
using System;
using System.Linq;
using System.Threading;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using dalveMex;
using dalveMexObjects;
using Interop.MIVONOR;
using daldaTia.Work.Tools;
using seldeRel;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;

using WIPCActivity = daldaTia.iwObjects.WIPCActivity;
using WIPCActivityEnd = daldaTia.iwObjects.WIPCActivityEnd;
using WIPCActivityResultDetail = daldaTia.iwObjects.WIPCActivityResultDetail;
using WIPCClient = daldaTia.iwObjects.WIPCClient<daldaTia.iwObjects.WIPCActivityEnd>;
using WIPCActivityType = daldaTia.iwObjects.WIPCActivityType;

namespace iwWCS
{
    /// <summary>
    /// Owns one instance of each agent and timer, created by field initializers, so the same
    /// objects are stopped and restarted across config changes.
    /// </summary>
    public class FilerMonitor : IDisposable
    {
        protected InboxFilerAgent           m_oInboxFilerAgent           = new InboxFilerAgent();
        protected MappedFolderAgent         m_oMappedFolderAgent         = new MappedFolderAgent();
        protected MailboxSyncAgent          m_oMailboxSyncAgent          = new MailboxSyncAgent();
        /// <summary>
        /// Unlike the other timers, this one is started from the loop rather than SetTimers, and
        /// StopTimers leaves it alone; only Dispose releases it.
        /// </summary>
        private readonly XRateLimitMappedFolderTimer m_oXRateLimitMappedFolderTimer = new XRateLimitMappedFolderTimer();
        protected BacklogTimer              m_oBacklogTimer              = new BacklogTimer();
        protected ReconciliationAgent       m_oReconciliationAgent       = new ReconciliationAgent();
        protected SearchKeyIndexAgent       m_oSearchKeyIndexAgent       = new SearchKeyIndexAgent();
        /// <summary>
        /// Used only when the Scheduler returns DIRTY_FOLDER; SetTimers and StopTimers do not touch
        /// it.
        /// </summary>
        private readonly DirtyFolderAgent m_oDirtyFolderAgent = new DirtyFolderAgent();

        /// <summary>
        /// Makes the missing-subdomain message go over WIPC at most once; Monitor resets it at the
        /// start of each run.
        /// </summary>
        private static bool s_bDisplayedSubDomainErrorOnStartup { get; set; }
        /// <summary>
        /// Set once at the start of Monitor: true if an OUTLOOK process exists or unit-test mode is
        /// on.
        /// </summary>
        public static bool IsOutlookAvailable { get; private set; }


        private bool m_bUnitTest;
        /// <summary>
        /// Raised by OnConfigChanged and cleared by the loop after it handles the change.
        /// </summary>
        private bool m_bConfigChanged;

        /// <summary>
        /// Returns false if an exception escapes the loop. Otherwise it returns the result of the
        /// last InboxFilerAgent.DoWork call, or true if the inbox filer never ran.
        /// </summary>
        public bool Monitor()
        {
            bool returnValue = true;

            // This wait also happens in unit-test mode.
            Thread.Sleep(30 * 1000);

            s_bDisplayedSubDomainErrorOnStartup = false;
            IsOutlookAvailable = false;
            bool bOutlookShutdown = false;

            // Unit-test mode forces Outlook to count as available even when no process is found.
            if (System.Diagnostics.Process.GetProcessesByName("OUTLOOK").Any() || m_bUnitTest)
            {
                IsOutlookAvailable = true;
                if (Scheduler.Instance != null)
                {
                    Scheduler.Instance.SetOutlookLogon(true);
                }
            }
            else
            {
                Log.Info("Outlook is not running");
            }

            if (!m_bUnitTest)
            {
                // Not subscribed in unit-test mode; Cleanup removes the handler.
                ConfigFileReader.OnConfigChange += OnConfigChanged;
            }

            try
            {
                // Start failures are logged inside SetTimers and do not stop the loop from
                // starting.
                SetTimers();

                while (true)
                {
                    // Checked on every pass. If the Scheduler is null on the first pass, the
                    // method exits with true and skips CleanUp.
                    if (Scheduler.Instance == null)
                    {
                        Log.Debug("Failed to create Scheduler");
                        break;
                    }

                    switch (Scheduler.Instance.GetNextFilerToProcess())
                    {
                        case FILER_TYPE.INBOX_FILER:
                            {
                                // Each inbox run overwrites the result, so only the most recent
                                // one is returned.
                                returnValue = m_oInboxFilerAgent.DoWork();
                                break;
                            }
                        case FILER_TYPE.MAPPED_FOLDER:
                            {
                                m_oMappedFolderAgent.DoWork();
                                break;
                            }
                        case FILER_TYPE.DIRTY_FOLDER:
                            {
                                m_oDirtyFolderAgent.DoWork();
                                break;
                            }
                        case FILER_TYPE.MAILBOX_SYNC:
                            {
                                m_oMailboxSyncAgent.DoWork();
                                break;
                            }
                        case FILER_TYPE.OUTLOOK_LOGON:
                            {
                                Scheduler.Instance.SetOutlookLogon(true);
                                break;
                            }
                        case FILER_TYPE.OUTLOOK_SHUTDOWN:
                            {
                                Log.Info("Outlook Shutdown event received");
                                // Only a local flag; the check after the switch acts on it in this
                                // same pass.
                                bOutlookShutdown = true;
                                break;
                            }
                        case FILER_TYPE.RECONCILIATION:
                            {
                                m_oReconciliationAgent.DoWork();
                                break;
                            }

                        case FILER_TYPE.SEARCH_KEY_INDEX_BUILDER:
                            {
                                m_oSearchKeyIndexAgent.DoWork();
                                break;
                            }
                        // Nothing runs on this pass, and the loop goes straight to the one-second
                        // sleep.
                        case FILER_TYPE.NO_FILER:
                            break;
                    }

                    //if Outlook goes offline, then signal event to stop processing the WCS
                    if (bOutlookShutdown || Scheduler.Instance.m_bOutlookShutdownEventRaised)
                    {
                        Log.Info("Outlook Shutdown event received - Exiting message loop");
                        break;
                    }

                    //We can reprocess the same record immediately
                    Thread.Sleep(1000);

                    // Unit-test mode makes a single pass, so the config-change and rate-limit
                    // checks below never run there.
                    if (m_bUnitTest)
                    {
                        Thread.Sleep(2000);
                        break;
                    }

                    // A config change takes priority: on the same pass, the rate-limit branch is
                    // skipped.
                    if (m_bConfigChanged == true)
                    {
                        Log.Info("Config changed");

                        StopTimers();

                        m_bConfigChanged = false;

                        // Clearing before SetTimers means work queued under the old settings is
                        // not picked up after the restart.
                        Scheduler.Instance.ClearFilerQueue();
                        Scheduler.Instance.ClearBacklog();

                        //stop if all services are disabled
                        if (AreAllServicesDisabled())
                        {
                            Log.Info("All filers have been disabled");
                            break;
                        }
                        Log.Info("Setting timer");
                        SetTimers();
                    }
                    else if (Scheduler.Instance.LastReturnCode == 429 || Scheduler.Instance.LastReturnCode == 502 || Scheduler.Instance.LastReturnCode == 504)
                    {
                        // The filer has failed to connect to the REST API because of rate limits or API Gateway issues.  
                        // Start the XRateLimit timer if it is not already running.  
                        // The XRateLimit timer will enable the Mapped Folder filer to slow down the rate of API calls to alleviate rate-limit issues.
                        if (!m_oXRateLimitMappedFolderTimer.IsStarted)
                        {
                            // For example, a LastReturnCode of 429 starts the timer, and later
                            // 429, 502 or 504 codes leave the running timer as it is.
                            m_oXRateLimitMappedFolderTimer.Start();
                        }
                    }
                }

                // Reached on every break except the one taken when the Scheduler is null.
                if (Scheduler.Instance != null)
                {
                    Log.Info("Cleanup - start");
                    Scheduler.Instance.CleanUp();
                    Log.Info("Cleanup - end");
                }
            }
            catch (Exception e)
            {
                Log.Debug(e.Message, e);
                Scheduler.Instance?.CleanUp();
                // Any exception ends the loop. CleanUp still runs through the null-conditional
                // call.
                returnValue = false;
            }
            finally
            {
                // Runs after both normal exit and exceptions. The rate-limit timer keeps running.
                StopTimers();
            }

            Log.Info("Terminated Filer Monitor");
            return returnValue;
        }


        /// <summary>
        /// True only when all six switches are off. For example, with only mailbox sync enabled it
        /// returns false and the loop restarts the timers.
        /// </summary>
        protected static bool AreAllServicesDisabled()
        {
            return (!ConfigFileReader.EnableInboxFiler
                    && !ConfigFileReader.ClientSideSendAndFile
                    && !ConfigFileReader.EnableMappedFolder
                    && !ConfigFileReader.EnableMailboxSync
                    && !ReconciliationService.IsServiceEnabled()
                    && !SearchKeyIndexBuilder.IsServiceEnabled());
        }


        /// <summary>
        /// The Stop calls share one try block, so if one throws, the ones after it are skipped. The
        /// exception is logged as fatal and not rethrown.
        /// </summary>
        protected void StopTimers()
        {
            Log.TraceEnter();

            try
            {
                m_oInboxFilerAgent.Stop();

                m_oMappedFolderAgent.Stop();

                m_oMailboxSyncAgent.Stop();

                m_oBacklogTimer.Stop();

                m_oReconciliationAgent.Stop();

                m_oSearchKeyIndexAgent.Stop();

            }
            catch (Exception oException)
            {
                Log.Fatal(oException.ToString());
            }

            Log.TraceExit();
        }


        /// <summary>
        /// Unsubscribes first so no config event arrives during disposal, then disposes the
        /// MailboxSync singleton and this object's agents.
        /// </summary>
        public void Cleanup()
        {
            ConfigFileReader.OnConfigChange -= OnConfigChanged;
            MailboxSync.Instance.Dispose();
            Dispose();
        }

        private void OnConfigChanged()
        {
            Log.Info("Config file has been modified");
            m_bConfigChanged = true;
        }

        /// <summary>
        /// Returns true if at least one connected server has a non-empty SubDomain. Each connected
        /// server without one is logged on every call, but the WIPC notice goes out only once per
        /// Monitor run. Disconnected servers are ignored after SubDomain is read.
        /// </summary>
        public static bool IsSubDomainAvailable()
        {
            bool subDomainTest = false;
            foreach (IWDaldaTiaServer server in ObjectsCreator.GetServerManager().AllServers)
            {
                string subDomain = server.SubDomain();
                if (server.Connected)
                {
                    if (string.IsNullOrEmpty(subDomain))
                    {
                        string message = "Email domain not configured for : " + server.Display_name;

                        if (!s_bDisplayedSubDomainErrorOnStartup)
                        {
                            string recordName = "solleNix status report service pipe";
                            // Carries the message as the result description, with no activity type
                            // and no details.
                            WIPCActivityEnd opcSubdomainNotConfigured = new WIPCActivityEnd
                            {
                                ActivityType = WIPCActivityType.ACTIVITY_NONE,
                                ResultDescription = message,
                                ResultDetails = null
                            };

                            WIPCClient.Send(recordName, opcSubdomainNotConfigured);

                            s_bDisplayedSubDomainErrorOnStartup = true;
                        }


                        Log.Info(message);
                    }
                    else
                    {
                        subDomainTest = true;
                    }
                }
            }
            return subDomainTest;
        }

        /// <summary>
        /// Requires Scheduler.Instance to be non-null. It rebuilds the Scheduler's
        /// connected-database list from scratch. Servers that are not online get a silent
        /// AutoLogin, and a nonzero return skips that server. Every server that is online or logs
        /// in adds all its databases, and the result is true if any did. If AllServers is null it
        /// returns false, and the list stays cleared.
        /// </summary>
        public static bool IsAnyServerConnected()
        {
            Scheduler.Instance.ClearConnectedDatabases();

            bool isSomeServerConnected = false;
            int deferredConnectErrorCode = 0;
            string deferredConnectErrorDesc = string.Empty;
            IWDaldaTiaServers allServers = ObjectsCreator.GetServerManager().AllServers;
            if (allServers != null)
            {
                foreach (IWDaldaTiaServer server in allServers)
                {
                    if (server.IsConnected != IWEnumConnectionMode.EnumConnectionMode_Online)
                    {
                        if (server.AutoLogin(out deferredConnectErrorCode, out deferredConnectErrorDesc, true) != 0)
                        {
                            Log.Debug("Silent login failed for the server: " + server.Display_name);
                            continue;
                        }
                    }
                    foreach (string database in server.Databases)
                    {
                        Scheduler.Instance.SetConnectedDatabases(database);
                    }
                    isSomeServerConnected = true;
                }
            }
            return isSomeServerConnected;
        }

        // Getter and Setter methods
        public bool UnitTest
        {
            get { return m_bUnitTest; }
            set { m_bUnitTest = value; }
        }

        /// <summary>
        /// Starts the agents in a fixed order inside one try block. If one Start throws, the later
        /// ones are skipped and the exception is only logged as fatal.
        /// </summary>
        protected void SetTimers()
        {
            try
            {
                m_oInboxFilerAgent.Start();

                m_oMappedFolderAgent.Start();

                m_oMailboxSyncAgent.Start();

                m_oReconciliationAgent.Start();

                m_oSearchKeyIndexAgent.Start();

                m_oBacklogTimer.Start();
            }
            catch (Exception oException)
            {
                Log.Fatal(oException.ToString());
            }
        }

        //Garbage Collection Methods
        bool disposed = false;
        /// <summary>
        /// Only a call with disposing true releases anything and sets the flag, so repeated calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    SafeDispose(m_oInboxFilerAgent);
                    SafeDispose(m_oMappedFolderAgent);
                    SafeDispose(m_oMailboxSyncAgent);
                    SafeDispose(m_oXRateLimitMappedFolderTimer);
                    SafeDispose(m_oBacklogTimer);
                    SafeDispose(m_oReconciliationAgent);
                    SafeDispose(m_oSearchKeyIndexAgent);
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// Ignores null and swallows exceptions, so one failing agent does not stop the rest from
        /// being disposed.
        /// </summary>
        private void SafeDispose(IDisposable obj)
        {
            try
            {
                obj?.Dispose();
            }
            catch
            {
                //not a big concern if cleanup does not work
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
