using System;
using System.Collections.Generic;
using System.Threading;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// iwagentbackground: the windowless agent. It starts the managers of WServiceManagerFactory
    /// that are enabled, with one server connection monitor, passes their messages on to the
    /// agent's status report pipe, and stops them on exit (Ctrl+C or process exit).
    /// </summary>
    public static class Program
    {
        private const string STATUS_REPORT_PIPE = "daldaTia Work status report service pipe";

        private static readonly ManualResetEvent ExitRequested = new ManualResetEvent(false);
        private static readonly ManualResetEvent Stopped = new ManualResetEvent(false);

        public static int Main(string[] args)
        {
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; ExitRequested.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { ExitRequested.Set(); Stopped.WaitOne(10000); };
            try
            {
                Run(ExitRequested);
                return 0;
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Unexpected, e, "iwagentbackground");
                return -1;
            }
            finally
            {
                Stopped.Set();
            }
        }

        /// <summary>
        /// Runs the services until exit is signalled.
        /// </summary>
        public static void Run(WaitHandle exit)
        {
            using (var monitor = new WServerConnectionMonitor())
            {
                var managers = StartManagers(monitor);
                exit.WaitOne();
                StopManagers(managers);
            }
        }

        public static List<WServiceManager> StartManagers(WServerConnectionMonitor monitor)
        {
            var managers = new List<WServiceManager>();
            var creators = new[]
            {
                WServiceManagerFactory.CreateNonIntegratedServiceManager,
                WServiceManagerFactory.CreateAddinEnableServiceManager,
                WServiceManagerFactory.CreateDownloadServiceManager,
                WServiceManagerFactory.CreateOfflineServiceManager,
                WServiceManagerFactory.CreateSimpleTaskServiceManager,
                WServiceManagerFactory.CreateLibBuilderServiceManager,
                WServiceManagerFactory.CreateSelfDiagServiceManager,
            };
            foreach (var create in creators)
            {
                WServiceManager manager = null;
                try
                {
                    manager = create();
                    manager.ConnectionMonitor = monitor;
                    if (!manager.IsFeatureEnabled)
                    {
                        Log.Info("feature disabled, not started: " + manager.Name);
                        manager.Dispose();
                        continue;
                    }
                    manager.DisplayMessage += Manager_DisplayMessage;
                    if (manager.Start())
                    {
                        Log.Info("started " + manager.Name);
                        managers.Add(manager);
                    }
                    else
                    {
                        Log.Error("failed to start " + manager.Name);
                        manager.DisplayMessage -= Manager_DisplayMessage;
                        manager.Dispose();
                    }
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Unexpected, e, "start " + manager?.Name);
                }
            }
            return managers;
        }

        public static void StopManagers(List<WServiceManager> managers)
        {
            foreach (var manager in managers)
            {
                try
                {
                    manager.Stop();
                    manager.DisplayMessage -= Manager_DisplayMessage;
                    manager.Dispose();
                    Log.Info("stopped " + manager.Name);
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Unexpected, e, "stop " + manager.Name);
                }
            }
            managers.Clear();
        }

        /// <summary>
        /// A request becomes an activity begin, an error an activity error, anything else an
        /// activity end, each sent to the agent's status report pipe.
        /// </summary>
        public static void Manager_DisplayMessage(WServiceManager sender, WServiceEventArgs e)
        {
            bool sent;
            if (e is WServiceRequestEventArgs request)
            {
                sent = WIPCClient<WIPCActivityBegin>.Send(STATUS_REPORT_PIPE, new WIPCActivityBegin { ActivityType = request.ActivityType, Description = e.Message });
            }
            else if (e is WServiceErrorEventArgs error)
            {
                sent = WIPCClient<WIPCActivityError>.Send(STATUS_REPORT_PIPE, new WIPCActivityError { ErrorDescription = e.Message, ErrorDetails = error.Details });
            }
            else
            {
                sent = WIPCClient<WIPCActivityEnd>.Send(STATUS_REPORT_PIPE, new WIPCActivityEnd { ResultDescription = e.Message, ResultDetails = (e as WServiceInfoEventArgs)?.Details });
            }
            if (!sent)
            {
                Log.Warn($"failed to pass on message of {sender?.Name}: {e.Message}");
            }
        }
    }
}
