/*
 * Builds and runs one-shot background tasks. A static factory holds settable delegates that create
 * the tasks. One task deletes a local file, and the other silently authenticates to the configured
 * servers when the agent starts. The auto-login task reads its on/off switch and its delay from
 * the 'common' option group of the server manager. The delay is stored on the task but not read by
 * Execute.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;

#nullable disable
namespace daldaTia.iwObjects
{
    /// <summary>
    /// Because the creators are settable properties, the task types can be replaced without
    /// changing callers; the defaults build the classes below.
    /// </summary>
    public static class WAgentBackgroundTaskFactory
    {
        public static Func<string, int, IWAgentBackgroundRunOnceTask> CreatePurgeLocalFileTask { get; set; } = (fileName, delayInSeconds) =>
        {
            return new WAgentBackgroundPurgeLocalFile
            {
                FileName = fileName,
                DelayInSeconds = delayInSeconds,
            };
        };

        public static Func<IWAgentBackgroundRunOnceTask> CreateAutoLoginOnStartupTask { get; set; } = () =>
        {
            return new WAgentBackgroundAutoLoginOnStartup();
        };
    }

    public class WAgentBackgroundPurgeLocalFile : IWAgentBackgroundRunOnceTask
    {
        public int DelayInSeconds { get; set; }
        public string FileName { get; set; }
        public string Name { get; private set; } = "purge local file";

        /// <summary>
        /// Throws when the file is already gone, so running the task twice on the same name fails
        /// the second time instead of doing nothing.
        /// </summary>
        public void Execute()
        {
            if (!IWorkFile.Exists(FileName))
            {
                throw new ArgumentOutOfRangeException("file does not exist - " + FileName);
            }
            IWorkFile.Delete(FileName);
            Log.Debug("deleted local file - " + FileName);
        }
    }

    public class WAgentBackgroundAutoLoginOnStartup : IWAgentBackgroundRunOnceTask
    {
        private const int MIN_DELAY_IN_DESECONDS = 0;
        private const int DEFAULT_DELAY_IN_DESECONDS = 10;

        public int DelayInSeconds { get; set; }
        public string Name { get; private set; } = "auto login on startup";

        public WAgentBackgroundAutoLoginOnStartup()
        {
            InitDelayInSeconds();
        }

        /// <summary>
        /// Starts from the 10-second default, which ToInteger may overwrite. 'matched' is null when
        /// any link of the option chain is missing, and the parsed value is accepted only when
        /// matched is true and the value is not negative. Examples: option '25' gives 25, '-3'
        /// gives 10, a missing option gives 10.
        /// </summary>
        private void InitDelayInSeconds()
        {
            var delayInSeconds = DEFAULT_DELAY_IN_DESECONDS;
            var matched = WServerMgr.InstanceEx.Options?.ItemByName("common")?.OptionNameValueCollection?.ValueByName("iwAutologinOnAgentStartupDelayInSeconds")?.ToInteger(out delayInSeconds);
            DelayInSeconds = (matched == true && delayInSeconds >= MIN_DELAY_IN_DESECONDS) ?
                delayInSeconds : DEFAULT_DELAY_IN_DESECONDS;
        }

        public void Execute()
        {
            Log.TraceEnter();
            IWServerMgr instance = WServerMgr.InstanceEx;
            bool enableAutoLogin = false;
            // If the option or any link of the chain is missing, enableAutoLogin stays false and
            // the task exits.
            instance.Options?.ItemByName("common")?.OptionNameValueCollection?.ValueByName("iwAutologinOnAgentStartup")?.ToBoolean(out enableAutoLogin);
            if (!enableAutoLogin)
            {
                Log.TraceExit("option disabled");
                return;
            }
            if (instance.AllServers == null || instance.AllServers.Count == 0)
            {
                Log.TraceExit("empty server list");
                return;
            }
            List<IWDaldaTiaServer> skipped = new List<IWDaldaTiaServer>();
            foreach (IWDaldaTiaServer server in instance.AllServers)
            {
                if (server.IsReachable)
                {
                    Log.Info("silent authenticate to server '" + server.Display_name + "' on Work agent startup");
                    server.SilentAuth();
                }
                else
                {
                    Log.Debug("server " + server.Display_name + " is not reachable, re-try later");
                    skipped.Add(server);
                }
            }
            // keep connecting to skipped unreachable servers for 60 seconds
            DateTime start = DateTime.Now;
            // Retries every 10 seconds until all skipped servers are reached or 60 seconds have
            // passed since the first pass ended. Because the sleep comes before the time check, a
            // server that stays unreachable gets about six retries, the last near the 60-second
            // mark. Reached servers are removed after the inner loop, because a list cannot change
            // while it is being enumerated.
            while (skipped.Count > 0)
            {
                IWorkThread.Sleep(10000);
                List<IWDaldaTiaServer> keep = new List<IWDaldaTiaServer>();
                foreach (var server in skipped)
                {
                    if (server.IsReachable)
                    {
                        keep.Add(server);
                        Log.Info("silent authenticate to server '" + server.Display_name + "' on Work agent startup");
                        server.SilentAuth();
                    }
                }
                foreach (var server in keep)
                {
                    skipped.Remove(server);
                }
                if ((DateTime.Now - start).TotalSeconds >= 60)
                {
                    break;
                }
            }
            Log.TraceExit();
        }
    }
}
