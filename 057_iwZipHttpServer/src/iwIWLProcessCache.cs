/*
 * Launches the handler registered for iwl links and tracks the processes it starts. Start skips a
 * launch when the same iwl was started in the last 10 seconds and is still alive. Otherwise it
 * launches, records the process in ProcessCache and returns a short random cookie that
 * ProcessIDCache maps to the process ID for 10 minutes. IsProcessRunning and ContainsProcess later
 * resolve that cookie, and both caches prune old entries lazily when used.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using daldaTia.Utilities;

namespace iwZipHttpServer
{
    public class iwIWLProcessCache : IIWLProcessCache
    {
        /// <summary>
        /// Keyed by the iwl string; holds each Process and its start time for suppressing duplicate
        /// launches.
        /// </summary>
        private readonly ProcessCache cache = new ProcessCache();
        /// <summary>
        /// Keyed by cookie and holding only process IDs, so a cookie outlives the Process object
        /// that FlushExpiredProcesses releases.
        /// </summary>
        private readonly ProcessIDCache processIDCache = new ProcessIDCache();

        public string Start(string iwl)
        {
            Log.TraceEnter("iwl=" + iwl);
            Process p = null;
            string cookie = string.Empty;
            // The empty cookie is returned when a launch is suppressed or when no process is
            // obtained.
            if (!ContainsRunningProcess(iwl))
            {
                p = StartProcess(iwl);
                // ProcessCache.Add throws on a duplicate key, so a stale entry for the same iwl is
                // removed first; the new entry is stored even when p is null.
                if (cache.ContainsKey(iwl))
                {
                    cache.Remove(iwl);
                }
                cache.Add(iwl, p);
                if (p != null)
                {
                    cookie = processIDCache.Add(p.Id);
                }
            }
            // Pruning runs on every call, including calls whose launch was suppressed.
            FlushExpiredProcesses();
            Log.TraceExit("cookie=" + cookie);
            return cookie;
        }

        private Process StartProcess(string iwl)
        {
            Process p = null;
            ProcessStartInfo iwlStartInfo = GetIWLStartInfo(iwl);
            try
            {
                // With a usable registry command the handler is run directly; otherwise the iwl
                // string goes to Process.Start, which resolves it through the shell association.
                if (iwlStartInfo != null)
                {
                    p = Process.Start(iwlStartInfo);
                }
                else
                {
                    p = Process.Start(iwl);
                }
            }
            catch (Exception ex)
            {
                // Launch failures are logged and reported as a null process instead of being
                // thrown.
                Log.Error(ex.Message, ex);
            }
            return p;
        }

        private ProcessStartInfo GetIWLStartInfo(string iwl)
        {
            ProcessStartInfo result = null;
            string IWLShellOpenCommand = GetIWLShellOpenCommand();
            if (IWLShellOpenCommand != null)
            {
                // The command is split at its first '/', so app.exe /open "%1" gives the
                // executable app.exe and the arguments /open "%1"; a command without '/' yields
                // null and the shell fallback.
                int firstSlashIndex = IWLShellOpenCommand.IndexOf('/');
                if (firstSlashIndex > -1)
                {
                    string executable = IWLShellOpenCommand.Substring(0, firstSlashIndex).Trim();
                    string arguments = IWLShellOpenCommand.Substring(firstSlashIndex, IWLShellOpenCommand.Length - firstSlashIndex);
                    // Double quotes inside the iwl are encoded as %22 so the value stays within
                    // the quoted %1 argument.
                    arguments = arguments.Replace("%1", iwl?.Replace("\"", "%22"));
                    result = new ProcessStartInfo(executable, arguments)
                    {
                        UseShellExecute = false
                    };
                }
            }
            return result;
        }

        private string GetIWLShellOpenCommand()
        {
            // Reads the iwl protocol's shell open command from HKEY_CLASSES_ROOT; GetIWLStartInfo
            // treats null as no command.
            return RegistryHandler.GetStringValue(Registry.ClassesRoot, @"iwl\shell\open\command", string.Empty, null);
        }

        private bool ContainsRunningProcess(string iwl)
        {
            bool returnValue = false;
            if (cache.ContainsKey(iwl))
            {
                Process p = cache.Item(iwl);
                if (p != null)
                {
                    // A live process counts only within 10 seconds of its launch; after that Start
                    // launches again even while it still runs.
                    returnValue = !p.HasExited && !IsExpired(iwl);
                }
                else
                {
                    // An entry whose launch produced no process still blocks a new launch until
                    // its 10 seconds have passed.
                    returnValue = !IsExpired(iwl);
                }
            }
            return returnValue;
        }

        private bool IsExpired(string iwl)
        {
            bool returnValue = true;
            if (cache.ContainsKey(iwl))
            {
                // Entries not in the cache count as expired; an iwl launched 12 seconds ago gives
                // 12 > 10 and is expired.
                double nTimeDifference = (DateTime.Now - cache.GetTime(iwl)).TotalSeconds;
                returnValue = nTimeDifference > 10;
            }
            return returnValue;
        }


        private void FlushExpiredProcesses()
        {
            try
            {
                List<string> listCachedIWLsToRemove = new List<string>();
                foreach (KeyValuePair<string, Process> entry in cache)
                {
                    Process process = entry.Value;
                    // Entries with a process are dropped only once it has exited, whatever their
                    // age, and entries without one after 10 seconds; keys are collected first
                    // because removing from a dictionary while enumerating it throws.
                    if (process != null ? process.HasExited : IsExpired(entry.Key))
                    {
                        listCachedIWLsToRemove.Add(entry.Key);
                    }
                }

                foreach (string iwl in listCachedIWLsToRemove)
                {
                    Remove(iwl);
                }
            }
            catch { }
        }

        private void Remove(string iwl)
        {
            Process process = cache.Item(iwl);

            try
            {
                cache.Remove(iwl);

                if (process != null)
                {
                    // Disposing releases only the Process handle; the launched program keeps
                    // running.
                    process.Dispose();
                }
                process = null;
            }
            catch { }
        }

        #region Cached Process Static Methods

        public bool IsProcessRunning(string cookie)
        {
            Process p = null;

            // The process is looked up by ID on each call; GetProcessById throws when no such
            // process exists, which is caught and reported as not running.
            if (processIDCache.TryGetValue(cookie, out int procId))
            {
                try
                {
                    p = Process.GetProcessById(procId);
                }
                catch { }
            }
            return p != null && !p.HasExited;
        }

        public bool ContainsProcess(string cookie)
        {
            return processIDCache.ContainsKey(cookie);
        }
        #endregion

        #region private classes
        /// <summary>
        /// Two dictionaries keyed by iwl are kept in step, one for the process and one for when it
        /// was added.
        /// </summary>
        public class ProcessCache : IEnumerable
        {
            private readonly Dictionary<string, Process> cache = new Dictionary<string, Process>();
            private readonly Dictionary<string, DateTime> timestamps = new Dictionary<string, DateTime>();
            public void Add(string iwl, Process p)
            {
                cache.Add(iwl, p);
                timestamps.Add(iwl, DateTime.Now);
            }

            public void Remove(string iwl)
            {
                cache.Remove(iwl);
                timestamps.Remove(iwl);
            }

            public Process Item(string iwl)
            {
                cache.TryGetValue(iwl, out Process value);
                return value;
            }

            public DateTime GetTime(string iwl)
            {
                timestamps.TryGetValue(iwl, out DateTime value);
                return value;
            }

            public bool ContainsKey(string iwl)
            {
                return cache.ContainsKey(iwl);
            }

            /// <summary>
            /// Yields KeyValuePair&lt;string, Process&gt; entries, which is what
            /// FlushExpiredProcesses casts each item to.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return cache.GetEnumerator();
            }
        }

        public class ProcessIDCache
        {
            private readonly Dictionary<string, int> processIDs = new Dictionary<string, int>();
            private readonly Dictionary<string, DateTime> expireTimes = new Dictionary<string, DateTime>();
            /// <summary>
            /// Cookies expire this many minutes after creation, and the same constant also sets the
            /// cookie length below.
            /// </summary>
            private const int EXPIRATION_TIME_MINUTES = 10;
            public string Add(int id)
            {
                string newcookie = GetUniqueRandomString();
                processIDs.Add(newcookie, id);
                expireTimes.Add(newcookie, DateTime.Now);

                DeleteExpiredCookies();

                return newcookie;
            }

            private string GetUniqueRandomString()
            {
                string randomString;
                do
                {
                    Guid guid = Guid.NewGuid();
                    // Takes 10 hex characters starting at index 1 of the 32-character dashless
                    // GUID and retries until the value is not already a cookie.
                    randomString = guid.ToString().Replace("-", string.Empty).Substring(1, EXPIRATION_TIME_MINUTES);
                } while (ContainsKey(randomString));
                return randomString;
            }

            public bool ContainsKey(string cookie)
            {
                DeleteExpiredCookies();
                return processIDs.ContainsKey(cookie);
            }

            public bool TryGetValue(string cookie, out int value)
            {
                DeleteExpiredCookies();
                return processIDs.TryGetValue(cookie, out value);
            }

            private void DeleteExpiredCookies()
            {
                List<string> listCookiesToRemove = new List<string>();
                foreach (KeyValuePair<string, DateTime> entry in expireTimes)
                {
                    DateTime expirationTime = entry.Value;
                    // Expiry is measured from creation, not from last use, so a cookie looked up
                    // every minute still lapses after 10 minutes.
                    if ((DateTime.Now - expirationTime).TotalMinutes > EXPIRATION_TIME_MINUTES)
                    {
                        listCookiesToRemove.Add(entry.Key);
                    }
                }

                foreach (string cookie in listCookiesToRemove)
                {
                    Remove(cookie);
                }
            }

            private void Remove(string cookie)
            {
                try
                {
                    processIDs.Remove(cookie);
                    expireTimes.Remove(cookie);
                }
                catch { }
            }
        }
        #endregion
    }
}
