/*
 * Keeps an XML index of which databases on each registered server were used recently, refreshes it
 * on a background worker, and publishes the result and diagnostics under a per-user registry key.
 * Start attaches a registry watcher through MyOptions and two file system watchers, then runs
 * MonitorProc on a task. The watchers and the registry UpdateNow value only set UpdateNowRequested
 * and signal the awake event, while MonitorProc sleeps on the stop and awake events between
 * passes. Each pass marks every known server and database as not registered, then walks the live
 * server list and queries recent documents per database; a complete pass prunes unmarked entries,
 * saves the XML and writes the comma-joined database filter to the registry. Stop signals the stop
 * event and waits a bounded time for the exit event, and the next Start waits for that event
 * without a limit.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using IO = System.IO;


namespace daldaTia.iwAgent
{
    /// <summary>
    /// The three events, _workerExited, UpdateNowRequested and the index are shared between the
    /// caller's thread, watcher and registry callbacks, and the worker task started by
    /// StartMonitor.
    /// </summary>
    public class WLibBuilderServiceManager : WServiceManager
    {
        private bool disposedValue;
        /// <summary>
        /// IndexFileName combines SysWorkFolder.Root with these two names to give the index path.
        /// </summary>
        private const string INDEX_FOLDER_NAME = "LibBuilder";
        private const string INDEX_FILE_NAME = "RecentDatabaseIndex.xml";

        /// <summary>
        /// Values 0 and 1 equal the positions of the stop and awake events in the array WaitForStop
        /// passes to WaitHandle.WaitAny, and -1 stands for a timeout; reordering that array would
        /// swap their meaning.
        /// </summary>
        private const int EVENT_SIGNALLED_UNKNOWN = -1;
        private const int EVENT_SIGNALLED_STOP = 0;
        private const int EVENT_SIGNALLED_AWAKE = 1;

        /// <summary>
        /// Milliseconds Stop waits for the worker to set the exit event; if the wait runs out,
        /// _workerExited stays false.
        /// </summary>
        protected int ExitInterval { get; set; } = 5000;

        /// <summary>
        /// Milliseconds the worker sleeps between passes. It starts from the service interval table
        /// and takes the registry value only once the index holds at least one server.
        /// </summary>
        private int UpdateInterval { get; set; } 
        
        /// <summary>
        /// _stopHandle ends the worker, _awakeHandle cuts a wait short so a pass starts early, and
        /// _exitHandle is set by the worker when MonitorProc returns. All three are auto-reset, so
        /// one successful wait consumes one Set.
        /// </summary>
        protected AutoResetEvent _stopHandle;
        protected AutoResetEvent _exitHandle;
        protected AutoResetEvent _awakeHandle;

        /// <summary>
        /// False while a worker started by StartMonitor may still be running.
        /// </summary>
        private bool _workerExited = true;

        /// <summary>
        /// Watcher and registry callbacks set this flag. The worker clears it at the start of a
        /// pass, and the server and database loops poll it to abandon a pass early.
        /// </summary>
        private bool UpdateNowRequested { get; set; } = false;

        private string _indexFileName = string.Empty;
        /// <summary>
        /// Built on first use and cached; emptiness is the "not yet built" test, so an empty
        /// combined path would be rebuilt on every read.
        /// </summary>
        protected string IndexFileName
        {
            get
            {
                if (string.IsNullOrEmpty(_indexFileName))
                {
                    _indexFileName = IO.Path.Combine(SysWorkFolder.Root, INDEX_FOLDER_NAME, INDEX_FILE_NAME);
                }
                return _indexFileName;
            }
        }

        private string _nrtPortablePath = string.Empty;
        /// <summary>
        /// Cached like IndexFileName. The path comes from a registry value or a default, with
        /// environment variables expanded, as GetClassicPortablePath shows.
        /// </summary>
        protected string NrtPortablePath
        {
            get
            {
                if (string.IsNullOrEmpty(_nrtPortablePath))
                {
                    _nrtPortablePath = Options.GetClassicPortablePath();
                }
                return _nrtPortablePath;

            }
        }


        private string _workRecentPath = string.Empty;
        /// <summary>
        /// Cached recent-documents folder that serves as the root of the second file watcher.
        /// </summary>
        protected string WorkRecentPath
        {
            get
            {
                if (String.IsNullOrEmpty(_workRecentPath))
                {
                    _workRecentPath = Options.GetWorkRecentPath();
                }
                return _workRecentPath;
            }
        }

        /// <summary>
        /// Read on every access from the file version of the assembly that GetCallingAssembly
        /// returns. The index gets it at construction and again after a load, so the saved XML and
        /// the registry Version value carry the current file version.
        /// </summary>
        private string Version
        {
            get
            {
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetCallingAssembly().Location).FileVersion;
            }
        }


        protected MyOptions Options {get; set;}

        /// <summary>
        /// LoadRecentDatabases may swap in a deserialized instance on the worker, so read the index
        /// through this property and do not keep an earlier reference.
        /// </summary>
        protected RecentDatabaseIndex Index { get; set; }

        /// <summary>
        /// Events start unsignalled. No watcher or worker runs until Start.
        /// </summary>
        public WLibBuilderServiceManager()
        {
            Name = "lib builder service manager";

            _stopHandle = new AutoResetEvent(false);
            _exitHandle = new AutoResetEvent(false);
            _awakeHandle = new AutoResetEvent(false);

            // Initial wait before the first pass; MonitorProc may later replace it with the
            // registry value.
            UpdateInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.DEFAULT_UPDATE_INTERVAL_FOR_LIB_BUILDER_MGR);
            Options = new MyOptions();
            Index = new RecentDatabaseIndex { Version = Version };
        }

        /// <summary>
        /// Runs from the registry watcher callback when UpdateNow reads 1. Exceptions are published
        /// so they do not propagate back into the watcher.
        /// </summary>
        private void Options_UpdateNow(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("received Options.UpdateNow event, request to update now");
                RequestUpdateNow();
            }
            catch(Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, ex, "Options_UpdateNow");
            }
        }

        /// <summary>
        /// The flag is set before the event, so a worker woken by the event already sees the
        /// request and runs a pass without pauses.
        /// </summary>
        private void RequestUpdateNow()
        {
            UpdateNowRequested = true;
            _awakeHandle.Set();
        }
        /// <summary>
        /// Guarded by disposedValue, so a second call reaches only the base Dispose. It disposes
        /// the options and their registry watcher, the three events, and any file watcher still
        /// open.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Options.Dispose();
                    Options = null;
                    _exitHandle.Dispose();
                    _stopHandle.Dispose();
                    _awakeHandle.Dispose();
                    _exitHandle = null;
                    _stopHandle = null;
                    _awakeHandle = null;

                    // Stop already disposes and nulls both watchers, so these branches act only
                    // when Dispose runs without a preceding Stop.
                    if (NrtPortableMonitor != null)
                    {
                        NrtPortableMonitor.Dispose();
                        NrtPortableMonitor = null;
                    }
                    if (WorkRecentMonitor != null)
                    {
                        WorkRecentMonitor.Dispose();
                        WorkRecentMonitor = null;
                    }
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Reads the Enabled registry value on each access; the default of 0 means off.
        /// </summary>
        public override bool IsFeatureEnabled
        {
            get
            {
                return Options.IsFeatureEnabled();
            }
        }

        /// <summary>
        /// While Running is true a second Start does nothing and returns true, so only one worker
        /// is launched.
        /// </summary>
        public override bool Start()
        {
            Log.TraceEnter();
            if (!Running)
            {
                
                StartMonitor();

                Running = true;
            }
            Log.TraceExit(Running.ToString());
            return Running;
        }

        /// <summary>
        /// The order matters: wait for any earlier worker, clear all three events, attach the
        /// watchers, mark the worker live, and only then launch MonitorProc.
        /// </summary>
        private void StartMonitor()
        {
            // A worker that outlived Stop still holds the stop signal; let it finish first.
            if (!_workerExited)
            {
                _exitHandle.WaitOne();
            }
            // Clears any Set left from the previous run, such as an awake signal raised after its
            // last wait, so the new worker does not begin its first pass early or stop at once.
            _stopHandle.Reset();
            _exitHandle.Reset();
            _awakeHandle.Reset();

            StartOptionsMonitor();
            StartNrtPortableMonitor();
            StartWorkRecentMonitor();

            // Cleared before the task starts, so a Stop that times out leaves it false and the
            // next Start blocks on the exit event.
            _workerExited = false;
            IWorkTask.Run_Async(()=>MonitorProc());
        }


        /// <summary>
        /// Creates the folder if needed so the watcher has a directory to watch. A failure is
        /// published and may leave NrtPortableMonitor null, in which case the service runs without
        /// this trigger.
        /// </summary>
        private void StartNrtPortableMonitor()
        {
            try
            {
                if (!IWorkDirectory.Exists(NrtPortablePath))
                {
                    IWorkDirectory.CreateDirectory(NrtPortablePath);
                }
                // Only files matching *.prf anywhere below the folder raise Created.
                NrtPortableMonitor = new IO.FileSystemWatcher(NrtPortablePath, "*.prf");
                NrtPortableMonitor.IncludeSubdirectories = true;
                NrtPortableMonitor.Created += NrtPortableMonitor_Created;           
                NrtPortableMonitor.EnableRaisingEvents = true;

            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "StartNrtPortableMonitor");
            }
        }

        /// <summary>
        /// Same pattern with no filter, so any item created under the recent folder raises Created.
        /// </summary>
        private void StartWorkRecentMonitor()
        {
            try
            {
                if (!IWorkDirectory.Exists(WorkRecentPath))
                {
                    IWorkDirectory.CreateDirectory(WorkRecentPath);
                }
                WorkRecentMonitor = new IO.FileSystemWatcher(WorkRecentPath);
                WorkRecentMonitor.IncludeSubdirectories = true;
                WorkRecentMonitor.Created += WorkRecentMonitor_Created;
                WorkRecentMonitor.EnableRaisingEvents = true;

            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "StartWorkRecentMonitor");
            }
        }

        /// <summary>
        /// The handler is attached before StartMonitor, so the first RegChanged can already reach
        /// this manager.
        /// </summary>
        private void StartOptionsMonitor()
        {
            try
            {
                Options.UpdateNow += Options_UpdateNow;
                Options.StartMonitor();

            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "StartOptionsMonitor");
            }
        }


        /// <summary>
        /// Runs on the watcher's callback thread. e.Name is relative to NrtPortablePath, so the
        /// first non-empty segment is the top folder: creating "Sales\matter\doc.prf" yields
        /// "Sales", while a .prf created directly in the root yields its own file name. A request
        /// is raised only when that name is not already in the index's database filter.
        /// </summary>
        private  void NrtPortableMonitor_Created(object sender, IO.FileSystemEventArgs e)
        {
            try
            {
                Log.Debug(string.Format("received FileSystemWatcher event, type: '{0}', full path: '{1}'", e.ChangeType, e.FullPath));
                string dbName = null;
                // The case-insensitive prefix test ignores events whose full path does not start
                // with the configured folder.
                if (e.FullPath.StartsWith(NrtPortablePath, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Splitting on both separator characters handles either form in the name;
                    // empty tokens come from leading separators and are skipped.
                    string[] tokens = e.Name.Split(new char[] { IO.Path.DirectorySeparatorChar, IO.Path.AltDirectorySeparatorChar });

                    foreach (string t in tokens)
                    {
                        if (!string.IsNullOrEmpty(t))
                        {
                            dbName = t;
                            break;
                        }
                    }

                }
                // IsRecentlyVisitedDatabase rebuilds the filter under the index lock, so the check
                // sees the index as it stands while the worker may be changing it.
                if (!string.IsNullOrEmpty(dbName) && !Index.IsRecentlyVisitedDatabase(dbName))
                {
                    Log.Debug("found new database '" + dbName + "' in NRTPortable, request to update now");
                    RequestUpdateNow();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, ex, "NrtPortableMonitor_Created");
            }
        }

        /// <summary>
        /// Maps the folder of the created item to a workspace through StaticMethods and takes its
        /// Database. Items with no workspace behind them raise no request.
        /// </summary>
        private void WorkRecentMonitor_Created(object sender, IO.FileSystemEventArgs e)
        {
            try
            {
                Log.Debug(string.Format("received FileSystemWatcher event, type: '{0}', full path: '{1}'", e.ChangeType, e.FullPath));
                string dbName = null;
                if (e.FullPath.StartsWith(WorkRecentPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The parent folder, not the created item itself, identifies the workspace.
                    var ws = StaticMethods.WWorkspaceProfileManager_GetWWorkspaceFromPath(IO.Path.GetDirectoryName(e.FullPath));
                    if (ws != null)
                    {
                        dbName = ws.Database;
                    }
                }
                if (!string.IsNullOrEmpty(dbName) && !Index.IsRecentlyVisitedDatabase(dbName))
                {
                    Log.Debug("found new database '" + dbName + "' in Work recent folder, request to update now");
                    RequestUpdateNow();
                }
            }
            catch(Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, ex, "WorkRecentMonitor_Created");
            }
        }

        /// <summary>
        /// The watchers and registry hook are removed first so no new awake request arrives. The
        /// stop event is then set and the worker has ExitInterval ms to set the exit event. Running
        /// becomes false even if the worker is still busy, so the return value is true in that case
        /// too.
        /// </summary>
        public override bool Stop()
        {
            Log.TraceEnter();
            if (Running)
            {

                StopNrtPortableMonitor();
                StopWorkRecentMonitor();

                StopOptionsMonitor();

                _stopHandle.Set();

                // This is false when the wait timed out; StartMonitor then blocks on the exit
                // event until the old worker ends.
                _workerExited = _exitHandle.WaitOne(ExitInterval);

                Running = false;
            }
            Log.TraceExit((!Running).ToString());
            return (!Running);
        }

        /// <summary>
        /// Stops the registry watcher before detaching the handler.
        /// </summary>
        private void StopOptionsMonitor()
        {
            try
            {

                Options.StopMonitor();
                Options.UpdateNow -= Options_UpdateNow;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "StopOptionsMonitor");
            }
        }

        /// <summary>
        /// Raising is turned off before unhooking and disposing, so no new Created callback starts
        /// during teardown. Nulling the property lets Dispose skip it.
        /// </summary>
        private void StopNrtPortableMonitor()
        {
            try
            {
                if (NrtPortableMonitor != null)
                {
                    NrtPortableMonitor.EnableRaisingEvents = false;
                    NrtPortableMonitor.Created -= NrtPortableMonitor_Created;
                    NrtPortableMonitor.Dispose();
                    NrtPortableMonitor = null;
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "StopNrtPortableMonitor");
            }
        }

        private void StopWorkRecentMonitor()
        {
            try
            {
                if (WorkRecentMonitor != null)
                {
                    WorkRecentMonitor.EnableRaisingEvents = false;
                    WorkRecentMonitor.Created -= WorkRecentMonitor_Created;
                    WorkRecentMonitor.Dispose();
                    WorkRecentMonitor = null;
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "StopWorkRecentMonitor");
            }
        }

        /// <summary>
        /// Worker loop. It loads the saved index once, then waits UpdateInterval ms before each
        /// pass unless woken, so the first pass runs only after the first wait or an update
        /// request. A stop during a wait, or one reported from inside a pass, ends the loop. The
        /// finally block always sets the exit event that Stop and StartMonitor wait on.
        /// </summary>
        protected void MonitorProc()
        {
            Log.TraceEnter();
            try
            {
                Options.SetVersion(Index.Version);

                LoadRecentDatabases();

                Log.Debug(string.Format("wait up to {0} ms", UpdateInterval));
                while(WaitForStop(UpdateInterval) != EVENT_SIGNALLED_STOP)
                {
                    bool stopped = false;

                    try
                    {
                        // A requested pass runs with pauseDiabled true, which sets the pause
                        // between databases to zero.
                        bool pauseDiabled = false;
                        if (UpdateNowRequested)
                        {
                            UpdateNowRequested = false;
                            pauseDiabled = true;
                        }

                        // Writes 0 to UpdateNow and 1 to UpdateInProgress in the registry. The
                        // finally block clears UpdateInProgress even when the pass throws.
                        Options.SetUpdateInProgress();

                        UpdateRecentDatabases(out stopped, pauseDiabled);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, ex, "UpdateRecentDatabases");
                    }
                    finally
                    {
                        Options.ResetUpdateInProgress();
                    }
                    if (stopped)
                    {
                        break;
                    }
                    // A request that arrived during the pass set the flag after it was cleared,
                    // and the pause wait inside the pass may already have consumed its awake Set.
                    // Signalling again makes the next wait return at once.
                    if (UpdateNowRequested)
                    {
                        _awakeHandle.Set();
                    }

                    // The registry value is in minutes, so 15 gives 900000 ms. It is adopted only
                    // while the index holds a server, so an empty index keeps the current
                    // interval.
                    int interval = Options.GetUpdateInterval();
                    if (UpdateInterval != interval && !Index.IsEmpty)
                    {
                        UpdateInterval = interval;
                    }
                    Log.Debug(string.Format("wait up to {0} ms", UpdateInterval));

                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "MonitorProc");
            }

            finally
            {
                _exitHandle.Set();
            }
            Log.TraceExit();
        }




        /// <summary>
        /// A missing file, a file that does not match, or a failed read leaves the empty index from
        /// the constructor in place. Errors are published, not thrown, so the worker still enters
        /// its loop.
        /// </summary>
        protected virtual void LoadRecentDatabases()
        {
            try
            {
                Log.Debug("load recent database index from " + IndexFileName);
                if (!IWorkFile.Exists(IndexFileName))
                {
                    Log.Debug("index file not exist: " + IndexFileName);
                }
                else
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(RecentDatabaseIndex));
                    using (var reader = XmlReader.Create(IndexFileName))
                    {
                        // CanDeserialize tests whether the reader is at a root element
                        // XmlSerializer can map to RecentDatabaseIndex, so a file with another
                        // root is skipped without an exception.
                        if (formatter.CanDeserialize(reader))
                        {
                            RecentDatabaseIndex loaded = formatter.Deserialize(reader) as RecentDatabaseIndex;
                            if (loaded != null)
                            {
                                Index = loaded;
                                // The version read from the file is replaced by the current one
                                // before anything writes it back.
                                Index.Version = Version;

                                // With true, the filter is written only when the user's registry
                                // value is missing or blank, so an existing registry filter
                                // survives start-up.
                                Options.SetDatabaseFilter(Index.DatabaseFilter, true);

                            }
                        }
                    }

                    Log.Debug("Index " + (Index.IsEmpty ? "is" : "is not") + " empty");
                }

                
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "LoadRecentDatabases");
            }
        }



        /// <summary>
        /// One pass. stopped becomes true only when a stop event ended a pause between databases.
        /// The index is pruned, saved and published only when every server was handled without a
        /// signal. An interrupted pass leaves its marks in place, and the next pass sets them
        /// afresh.
        /// </summary>
        protected virtual void UpdateRecentDatabases(out bool stopped, bool pauseDiabled = false)
        {
            Log.TraceEnter();
            stopped = false;

            if (!Options.IsServiceEnabled())
            {
                Log.TraceExit("service disabled");
                return;
            }

            // A null list empties the index and returns without saving. An empty list runs a full
            // pass instead: every server stays NotRegistered, Index.Update removes them all, and
            // an empty index is saved.
            IWDaldaTiaServers wServerList = WServerMgr.Instance.AllServers;
            if (wServerList == null)
            {
                Index.Clear();
                Log.TraceExit("empty server list");
                return;
            }


            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // The threshold is in days, with a default of 30. A DefaultPauseInterval of 20000 ms
            // gives a random pause of 10000 to 19999 ms between databases; a requested pass uses
            // 0.
            int recentThreshold = Options.GetRecentThreshold();
            int pauseInterval = pauseDiabled ? 0 : Options.GetPauseInterval();
            int signalled = EVENT_SIGNALLED_UNKNOWN;

            // Every known server is marked NotRegistered. Servers still in the list are marked
            // again by UpdateRecentDatabasesFromServer, and Index.Update later drops the rest.
            Index.MarkServersAsNotRegistered();
            foreach (IWDaldaTiaServer wServer in wServerList)
            {
                // A request abandons the remaining servers. The awake case below then re-signals,
                // so a pause-free pass starts right after.
                if (UpdateNowRequested)
                {
                    signalled = EVENT_SIGNALLED_AWAKE;
                    break;
                }
                // The access lock is held for one server at a time. If Lock(600000), ten minutes,
                // returns false, the server is skipped for this pass and signalled stays -1.
                using (var lck = new WAgentServerAccessLock())
                {
                    try
                    {
                        if (lck.Lock(600000))
                        {
                            UpdateRecentDatabasesFromServer(wServer, recentThreshold, pauseInterval, out signalled);
                        }
                    }
                    catch (Exception e)
                    {
                        WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "UpdateRecentDatabasesFromServer");
                    }
                    lck.Release();
                }

                // Any signal seen inside one server's work ends the loop over servers.
                if (signalled != EVENT_SIGNALLED_UNKNOWN)
                {
                    break;
                }
            }


            // Only the default case, a full pass, prunes entries, resets marks, stamps
            // LastUpdateTime and saves. A stop is reported back to MonitorProc. Awake is set again
            // because the pause wait that saw it consumed the auto-reset signal.
            switch (signalled)
            {
                case EVENT_SIGNALLED_STOP:
                    Log.Debug("operation aborted, reason: stop signalled");
                    stopped = true;
                    break;
                case EVENT_SIGNALLED_AWAKE:
                    Log.Debug("operation aborted, reson: awake signalled or UpdateNow requested");
                    _awakeHandle.Set();
                    break;
                default:
                    Log.Debug("updated recent databases index");
                    Index.Update();
                    SaveRecentDatabases();
                    break;
            }
            sw.Stop();
            Log.Debug(string.Format("complete in {0} ms, result: {1}", sw.ElapsedMilliseconds, Index.DatabaseFilter));
            Log.TraceExit();
        }


        /// <summary>
        /// Registers the server in the index first, so it survives pruning even when its own
        /// AutoUpdate value is 0 or login fails; in those cases its databases are also left
        /// unmarked and keep their entries. After a silent login, each listed database is marked
        /// and queried unless it was visited within recentThreshold days. The first queried
        /// database runs at once and each later one first waits pauseInterval ms on the stop and
        /// awake events. The server diagnosis ends up with the largest query time plus the error
        /// and timestamp of the last queried database.
        /// </summary>
        protected virtual void UpdateRecentDatabasesFromServer(IWDaldaTiaServer wServer, int recentThreshold, int pauseInterval, out int signalled)
        {
            signalled = EVENT_SIGNALLED_UNKNOWN;

            string serverName = wServer.Display_name;

            Index.AddOrMarkServerAsRegistered(serverName);

            if (!Options.IsServiceEnabled(serverName))
            {
                Log.Debug("service is disabled, skip operation on server - " + serverName);
                return;
            }

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            int rtt;
            string errMsg;
            // A non-zero result means the silent login failed.
            int result = wServer.AutoLogin(out rtt, out errMsg, true);
            sw.Stop();

            if (result != 0)
            {
                Log.Debug("cannot silent login, skip operation on server - " + serverName);

                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = "silent login failed";
                }
                // An empty message with rtt 250 is stored as "silent login failed (250)".
                // LastMaxRoundTripTime here is how long the login attempt took.
                if (rtt != 0)
                {
                    errMsg += string.Format(" ({0})", rtt);
                }
                Index.SetServerDiagnosis(serverName, new RecentDatabaseIndex.ServerDiagnosis
                {
                    LastError = errMsg,
                    LastTimeStamp = DateTime.Now,
                    LastMaxRoundTripTime = (int)sw.ElapsedMilliseconds
                });
                return;
            }

            // From here on, databases missing from the server's current list stay NotRegistered
            // and are removed at the end of a full pass.
            Index.MarkDatabasesAsNotRegistered(serverName);

            string severErr = string.Empty;
            DateTime dtLastQuery = DateTime.MinValue;
            int maxRtt = 0;
            string[] dbList = wServer.Databases;
            Log.Debug("database list from server: " + string.Join(",", dbList));
            int pauseIntervalOnFirstRetrieval = 0;  // initial value is 0 for no pause on first retrieval
            foreach (string dbName in dbList)
            {
                // Marking comes before the request and recency checks, so a listed database that
                // was visited recently is also kept.
                Index.AddOrMarkDatabaseAsRegistered(serverName, dbName);
                if (UpdateNowRequested)
                {
                    signalled = EVENT_SIGNALLED_AWAKE;
                    break;
                }
                // Only databases with no visit inside the threshold are queried; never-visited or
                // newly added ones always are.
                if (!Index.NoVisitSince(serverName, dbName, recentThreshold))
                {
                    Log.Debug("visited recently, skip operation on database - " + serverName + "/" + dbName);
                    continue;
                }

                // The first queried database sets pauseIntervalOnFirstRetrieval instead of
                // pausing. When pauseInterval is 0 the variable stays 0, so no database in the
                // pass ever pauses.
                if (pauseIntervalOnFirstRetrieval != 0)
                {
                    Log.Debug(string.Format("pause up to {0} ms", pauseInterval));
                    // WaitForStop returns 0 for stop, 1 for awake and -1 after the full pause.
                    // Either signal ends this server's database loop and is passed up to
                    // UpdateRecentDatabases.
                    signalled = WaitForStop(pauseInterval);
                    Log.Debug(string.Format("signalled: {0}", signalled));
                    if (EVENT_SIGNALLED_UNKNOWN != signalled)
                    {
                        break;
                    }
                }
                else
                {
                    pauseIntervalOnFirstRetrieval = pauseInterval;  // set the pause interval after first retrieval
                }

                string rsErr = string.Empty;

                // Each query is timed on its own; rt goes into this database's diagnosis and into
                // the server's running maxRtt.
                sw.Restart();
                IWObjects wsList;
                int maxDocs;
                int rsResult = wServer.RestService.GetRecentDocuments(0, recentThreshold, 1, 0, false, null,
                    dbName, out wsList, out maxDocs, ref rsErr);
                sw.Stop();
                int rt = (int)sw.ElapsedMilliseconds;
                if (rt > maxRtt)
                {
                    maxRtt = rt;
                }
                dtLastQuery = DateTime.Now;
                // wsList may be null, so the count is nullable and is recorded as 0 when absent.
                int? workspaces = wsList?.Count;
                severErr = wServer.RestService.LastError;
                // The REST error code is appended only when there is message text to go with it.
                if (!string.IsNullOrEmpty(severErr) && wServer.RestService.LastErrorCode != 0)
                {
                    severErr += string.Format(" ({0})", wServer.RestService.LastErrorCode);
                }
                // The diagnosis is stored before rsResult is checked, so failed queries are
                // recorded too.
                Index.SetDatabaseDiagnosis(serverName, dbName, new RecentDatabaseIndex.DatabaseDiagnosis
                {
                    LastError = severErr,
                    LastTimeStamp = dtLastQuery,
                    LastMaxRoundTripTime = rt,
                    LastRecentDocumentsCount = workspaces.HasValue ? workspaces.Value : 0
                });


                // On failure the last-visited time keeps its earlier value.
                if (rsResult != 0)
                {
                    Log.Debug("failed to get recent documents from database - " + serverName + "/" + dbName);
                    continue;
                }


                // Only the first returned document is read, and its Activity_Date becomes the
                // last-visited time. When there are no documents the time resets to
                // DateTime.MinValue; that removes the database from DatabaseFilter and makes it
                // due again next pass.
                IWDocument workspace = null;
                if (workspaces.HasValue && workspaces.Value > 0)
                {
                    workspace = wsList.Item(0) as IWDocument;
                }
                if (workspace != null)
                {
                    DateTime dt = workspace.Activity_Date;
                    Log.Debug(string.Format("update database '{0}/{1}' last visited time to {2}", serverName, dbName, dt));
                    Index.UpdateDatabaseLastVisitedTime(serverName, dbName, dt);
                }
                else
                {
                    Log.Debug("reset database '" + serverName + "/" + dbName + "' last visited time");
                    Index.ResetDatabaseLastVisitedTime(serverName, dbName);
                }

            }
            Index.SetServerDiagnosis(serverName, new RecentDatabaseIndex.ServerDiagnosis
            {
                LastError = severErr,
                LastTimeStamp = dtLastQuery,
                LastMaxRoundTripTime = maxRtt
            });
            // Logout runs after every successful login, including when a signal broke the database
            // loop.
            wServer.Logout();
        }

        /// <summary>
        /// Replaces the XML file as a whole. An existing file is deleted first; otherwise its
        /// folder is created. The index is then serialized, the filter is written without
        /// condition, and the diagnosis tree is copied under the registry key.
        /// </summary>
        protected virtual void SaveRecentDatabases()
        {
            try
            {
                Log.Debug("save recent folder index to " + IndexFileName);

                if (!IWorkFile.Exists(IndexFileName))
                {
                    // make sure the folder exists
                    string folder = IO.Path.GetDirectoryName(IndexFileName);
                    if (!IWorkDirectory.Exists(folder))
                    {
                        IWorkDirectory.CreateDirectory(folder);
                    }
                }
                else
                {
                    // drop file if exists
                    IWorkFile.Delete(IndexFileName);
                }

                // write
                XmlSerializer formatter = new XmlSerializer(typeof(RecentDatabaseIndex));
                // StreamWriter creates the file. The XmlIgnore marks and the private lock are not
                // written.
                using (IO.TextWriter writer = new IO.StreamWriter(IndexFileName))
                {
                    formatter.Serialize(writer, Index);
                }

                Log.Debug("persist database filter to registry");
                // false forces the write, unlike the start-up call in LoadRecentDatabases.
                Options.SetDatabaseFilter(Index.DatabaseFilter, false);

                Log.Debug("persist diagnosis information to registry");
                Options.SetDiagnosisInfo(Index);
            }
            catch(Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "SaveRecentDatabases");
            }
        }


        /// <summary>
        /// The array order fixes the return codes: index 0 (stop) matches EVENT_SIGNALLED_STOP and
        /// index 1 (awake) matches EVENT_SIGNALLED_AWAKE. When both are set, WaitAny returns the
        /// lowest index, so stop wins. A timeout becomes -1, and because both events are
        /// auto-reset, the one returned is consumed.
        /// </summary>
        protected virtual int WaitForStop(int timeout)
        {
            int signalled;
            var handles = new AutoResetEvent[]
            {
                _stopHandle,
                _awakeHandle
            };
            signalled = WaitHandle.WaitAny(handles, timeout);
            if (signalled == WaitHandle.WaitTimeout)
            {
                signalled = EVENT_SIGNALLED_UNKNOWN;
            }
            return signalled;
        }


        #region nrtportable monitor and work recent monitor

        /// <summary>
        /// The watchers exist only between Start and Stop and are null otherwise.
        /// </summary>
        private IO.FileSystemWatcher NrtPortableMonitor { get; set; }

        private IO.FileSystemWatcher WorkRecentMonitor { get; set; }
        #endregion

        #region monitoring registry changes

        /// <summary>
        /// Reads settings from and writes state to the current user's key under RootKeyName; most
        /// reads fall back to the machine key. A missing value, or one that cannot be converted,
        /// yields the supplied default. It also watches the user key and raises UpdateNow when the
        /// UpdateNow value is 1.
        /// </summary>
        public class MyOptions : IDisposable
        {
            public event EventHandler UpdateNow;

            /// <summary>
            /// Fallbacks in milliseconds, taken from the service interval table.
            /// </summary>
            private int DefaultUpdateInterval { get; set; }

            private int DefaultPauseInterval { get; set; }


            private bool disposedValue;

            public const string KVALUE_SERVICE_ENABLED = "AutoUpdate";
            public const string KVALUE_UPDATE_INTERVAL = "UpdateInterval";
            public const string KVALUE_FEATURE_ENABLED = "Enabled";
            public const string KVALUE_RECENT_THRESHOLD = "RecentThreshold";
            public const string KVALUE_DATABASE_FILTER = "RecentDatabases";
            public const string KVALUE_UPDATE_NOW = "UpdateNow";
            public const string KVALUE_UPDATE_IN_PROGRESS = "UpdateInProgress";
            public const string KVALUE_VERSION = "Version";
            public const string KVALUE_LAST_UPDATE_TIME = "LastUpdateTime";
            public const string KVALUE_LAST_TIMESTAMP = "LastTimeStamp";
            public const string KVALUE_LAST_ERROR = "LastError";
            public const string KVALUE_LAST_MAX_ROUNDTRIP_TIME = "LastMaxRoundTripTime";
            public const string KVALUE_LAST_RECENT_DOCUMENTS_COUNT = "LastRecentDocumentsCount";

            public const string KVALUE_PORTABLE_DIRECTORY = "portable_directory";

            public const string DEFAULT_CLASSIC_PORTABLE_PATH = "c:\\nrportbl";

            /// <summary>
            /// Millisecond-precision format for diagnosis timestamps.
            /// </summary>
            private const string FORMAT_TIMESTAMP = "yyyy-MM-dd HH:mm:ss.fff";

            /// <summary>
            /// In days.
            /// </summary>
            private const int DEFAULT_RECENT_THRESHOLD = 30;

            /// <summary>
            /// Pause defaults at or above this many milliseconds are randomised by
            /// GetPauseInterval.
            /// </summary>
            private const int RANDOM_PAUSE_THRESHOLD = 10000;

            /// <summary>
            /// Ends with a backslash so subkey names can be appended directly.
            /// </summary>
            private string RootKeyName
            {
                get
                {
                    return @"Software\daldaTia\Work\10.0\Client\LibBuilder\";
                }
            }

            private RegistryMonitor OptionsMonitor { get; set; }

            public MyOptions()
            {
                DefaultUpdateInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.DEFAULT_UPDATE_INTERVAL_FOR_RECENT_DB_INDEX);
                DefaultPauseInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.DEFAULT_UPDATE_INTERVAL_FOR_CLIENT);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        if (OptionsMonitor != null)
                        {
                            OptionsMonitor.Dispose();
                            OptionsMonitor = null;
                        }

                    }
                    disposedValue = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }


            /// <summary>
            /// Watches the current user's hive only; a change made only in the machine hive raises
            /// nothing.
            /// </summary>
            public void StartMonitor()
            {
                OptionsMonitor = new RegistryMonitor(Microsoft.Win32.RegistryHive.CurrentUser, RootKeyName);
                OptionsMonitor.RegChanged += OptionsMonitor_RegChanged;
                OptionsMonitor.Start();

            }

            /// <summary>
            /// Any change under the watched key lands here, but only an UpdateNow value of 1 in the
            /// user key raises the event; the machine key is not consulted. SetUpdateInProgress
            /// later writes 0, so later changes under the key do not repeat the same request.
            /// </summary>
            private void OptionsMonitor_RegChanged(object sender, EventArgs e)
            {
                try
                {
                    var prop = this.GetClientRegKeyValue(KVALUE_UPDATE_NOW, 0, null, false);
                    if (prop == 1)
                    {
                        UpdateNow?.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, ex, "OptionsMonitor_RegChanged");
                }
            }


            public void StopMonitor()
            {
                if (OptionsMonitor != null)
                {
                    OptionsMonitor.RegChanged -= OptionsMonitor_RegChanged;
                    OptionsMonitor.Dispose();
                    OptionsMonitor = null;
                }
            }



            /// <summary>
            /// subKey is appended after RootKeyName. IsServiceEnabled(serverName) uses this to give
            /// each server its own AutoUpdate value in a subkey named after it.
            /// </summary>
            protected T GetClientRegKeyValue<T>(string name, T defaultValue, string subKey = null, bool readHklm = true)
            {
                string keyName = RootKeyName;
                if (!string.IsNullOrEmpty(subKey))
                {
                    keyName += subKey;
                }

                return GetRegKeyValue<T>(keyName, name, defaultValue, readHklm);
            }

            /// <summary>
            /// Reads the current user first; the machine hive is read only when readHklm is true
            /// and the user value is absent. A value that Convert.ChangeType cannot turn into T is
            /// ignored, so the string "abc" read as int returns defaultValue. Other errors are
            /// published and also return the default.
            /// </summary>
            private T GetRegKeyValue<T>(string keyName, string name, T defaultValue, bool readHklm)
            {
                T value = defaultValue;
                try
                {
                    object obj = null;
                    using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser().OpenSubKey(keyName, false))
                    {
                        obj = key?.GetValue(name);
                    }
                    if (obj == null && readHklm)
                    {
                        using (IfIWorkRegistryKey key = IWorkRegistry.LocalMachine().OpenSubKey(keyName, false))
                        {
                            obj = key?.GetValue(name);
                        }
                    }
                    if (obj != null)
                    {
                        try
                        {
                            value = (T)Convert.ChangeType(obj, typeof(T));
                        }
                        catch { }
                    }
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "GetRegKeyValue");
                }
                return value;
            }

            /// <summary>
            /// Same lookup, rooted at a separate fixed key.
            /// </summary>
            protected T GetClassicRegKeyValue<T>(string name, T defaultValue, string subKey = null, bool readHklm = true)
            {
                string keyName = @"Software\jaldenex\worksite\8.0\";
                if (!string.IsNullOrEmpty(subKey))
                {
                    keyName += subKey;
                }

                return GetRegKeyValue<T>(keyName, name, defaultValue, readHklm);
            }


            /// <summary>
            /// Writes to the current user's hive only and creates the key path as needed.
            /// </summary>
            protected void SetRegKeyValue<T>(string name, T value, string subKey = null)
            {
                try
                {
                    string strKey = RootKeyName;
                    if (!string.IsNullOrEmpty(strKey))
                    {
                        strKey += subKey;
                    }

                    using (IfIWorkRegistryKey regKey = IWorkRegistry.CurrentUser().CreateSubKey(strKey))
                    {
                        if (regKey != null)
                        {
                            regKey.SetValue(name, value);
                        }
                    }
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_CAUGHT_IN_CATCH, e, "SetRegKeyValue, name: " + name);
                }
            }


            /// <summary>
            /// The feature defaults to off (0), while the service checks below default to on (1).
            /// </summary>
            public bool IsFeatureEnabled()
            {
                return this.GetClientRegKeyValue(KVALUE_FEATURE_ENABLED, 0) != 0;
            }

            public bool IsServiceEnabled()
            {
                return GetClientRegKeyValue(KVALUE_SERVICE_ENABLED, 1) != 0;
            }

            /// <summary>
            /// A missing value in the server's subkey gives the default 1 rather than the top-level
            /// AutoUpdate value.
            /// </summary>
            public bool IsServiceEnabled(string serverName)
            {
                return GetClientRegKeyValue(KVALUE_SERVICE_ENABLED, 1, serverName) != 0;
            }

            public int GetRecentThreshold()
            {
                return GetClientRegKeyValue(KVALUE_RECENT_THRESHOLD, DEFAULT_RECENT_THRESHOLD);
            }


            /// <summary>
            /// The value is in minutes; 0, a missing value or a negative result falls back to
            /// DefaultUpdateInterval. For example, 2 gives 2 * 60 * 1000 = 120000 ms.
            /// </summary>
            public int GetUpdateInterval() // in ms
            {
                int interval = GetClientRegKeyValue(KVALUE_UPDATE_INTERVAL, 0) * 60 * 1000;

                if (interval <= 0)
                {
                    interval = DefaultUpdateInterval;
                }

                return interval;
            }

            /// <summary>
            /// A default of 20000 ms gives Random.Next(10000, 20000), a value from 10000 to 19999;
            /// a default of 5000 is returned unchanged. A new Random is built on each call.
            /// </summary>
            public int GetPauseInterval() // in ms
            {
                int interval = DefaultPauseInterval;

                if (interval >= RANDOM_PAUSE_THRESHOLD)
                {
                    var rng = new Random();
                    interval = rng.Next(interval / 2, interval);
                }

                return interval;
            }

            /// <summary>
            /// With setOnlyIfNotExist true, the write happens only when the user's value is missing
            /// or whitespace; the machine hive is not checked.
            /// </summary>
            public void SetDatabaseFilter(string filter, bool setOnlyIfNotExist = false)
            {
                if (!setOnlyIfNotExist || string.IsNullOrWhiteSpace(GetClientRegKeyValue(KVALUE_DATABASE_FILTER, "", null, false)))
                {
                    SetRegKeyValue(KVALUE_DATABASE_FILTER, filter);
                }
            }

            /// <summary>
            /// Writing 0 to UpdateNow consumes the request that started this pass.
            /// </summary>
            public void SetUpdateInProgress()
            {
                SetRegKeyValue(KVALUE_UPDATE_NOW, 0);
                SetRegKeyValue(KVALUE_UPDATE_IN_PROGRESS, 1);
            }

            public void ResetUpdateInProgress()
            {
                SetRegKeyValue(KVALUE_UPDATE_IN_PROGRESS, 0);
            }

            public void SetVersion(string version)
            {
                SetRegKeyValue(KVALUE_VERSION, version);
            }

            /// <summary>
            /// Layout: LastUpdateTime at the root, then Servers\&lt;server&gt; for each server
            /// diagnosis and Servers\&lt;server&gt;\Databases\&lt;database&gt; for each database.
            /// Keys of servers or databases removed from the index are not deleted here, so their
            /// last values stay.
            /// </summary>
            public void SetDiagnosisInfo(RecentDatabaseIndex index)
            {
                SetRegKeyValue(KVALUE_LAST_UPDATE_TIME, GetFormattedTimestamp(index.LastUpdateTime));

                foreach (RecentDatabaseIndex.RecentServer server in index.Servers)
                {
                    string keyName = @"Servers\" + server.ServerName;
                    SetRegKeyValue(KVALUE_LAST_TIMESTAMP, GetFormattedTimestamp(server.Diagnosis.LastTimeStamp), keyName);
                    SetRegKeyValue(KVALUE_LAST_ERROR, server.Diagnosis.LastError, keyName);
                    SetRegKeyValue(KVALUE_LAST_MAX_ROUNDTRIP_TIME, server.Diagnosis.LastMaxRoundTripTime, keyName);

                    foreach (RecentDatabaseIndex.RecentDatabase db in server.Databases)
                    {
                        string keyName2 = keyName + @"\Databases\" + db.DatabaseName;
                        SetRegKeyValue(KVALUE_LAST_TIMESTAMP, GetFormattedTimestamp(db.Diagnosis.LastTimeStamp), keyName2);
                        SetRegKeyValue(KVALUE_LAST_ERROR, db.Diagnosis.LastError, keyName2);
                        SetRegKeyValue(KVALUE_LAST_MAX_ROUNDTRIP_TIME, db.Diagnosis.LastMaxRoundTripTime, keyName2);
                        SetRegKeyValue(KVALUE_LAST_RECENT_DOCUMENTS_COUNT, db.Diagnosis.LastRecentDocumentsCount, keyName2);
                    }
                }
            }

            /// <summary>
            /// MinValue and MaxValue mean "never" and are written as empty strings.
            /// </summary>
            private string GetFormattedTimestamp(DateTime dt)
            {
                if (dt == DateTime.MinValue || dt == DateTime.MaxValue)
                {
                    return "";
                }
                return dt.ToString(FORMAT_TIMESTAMP);
            }


            /// <summary>
            /// Reads the portable directory from the Common\General\Portable subkey of the fixed
            /// key, user hive only. A blank value falls back to the default constant, and
            /// environment variables such as %USERPROFILE% are expanded.
            /// </summary>
            public string GetClassicPortablePath()
            {
                var sysWorkFolder = GetClassicRegKeyValue(KVALUE_PORTABLE_DIRECTORY, "", @"Common\General\Portable\", false);
                if (string.IsNullOrWhiteSpace(sysWorkFolder))
                {
                    sysWorkFolder = DEFAULT_CLASSIC_PORTABLE_PATH;
                }
                return Environment.ExpandEnvironmentVariables(sysWorkFolder);
            }


            public string GetWorkRecentPath()
            {
                return StaticMethods.WDocumentManager_GetRecentDocumentDirectory();
            }

        }

        #endregion


        #region recent database index
        /// <summary>
        /// The whole index is serialized to XML: Version, Servers and LastUpdateTime are written,
        /// while the marks and the private lock are not. Public methods take _lock; the private
        /// Find and Update(RecentServer) helpers do not, so they must run with it held. Find
        /// matches names case-sensitively, but DatabaseFilter and IsRecentlyVisitedDatabase ignore
        /// case.
        /// </summary>
        [Serializable]
        public class RecentDatabaseIndex
        {
            public string Version { get; set; }

            /// <summary>
            /// Ends a full pass: servers still NotRegistered are removed, then NotRegistered
            /// databases of the remaining servers, and the survivors' marks go back to Unknown.
            /// Removals are collected first because a List cannot change while it is being
            /// enumerated.
            /// </summary>
            public void Update()
            {
                lock (_lock)
                {
                    var tobeRemoved = new List<RecentServer>();
                    foreach (var server in Servers)
                    {
                        if (server.Mark == EServerMark.NotRegistered)
                        {
                            tobeRemoved.Add(server);
                            continue;
                        }
                        Update(server);
                        server.Mark = EServerMark.Unknown;
                    }
                    foreach (var server in tobeRemoved)
                    {
                        Servers.Remove(server);
                    }
                    LastUpdateTime = DateTime.Now;
                }
            }

            private void Update(RecentServer server)
            {
                var tobeRemovedList = new List<RecentDatabase>();
                foreach (var db in server.Databases)
                {
                    if (db.Mark == EDatabaseMark.NotRegistered)
                    {
                        tobeRemovedList.Add(db);
                        continue;
                    }
                    db.Mark = EDatabaseMark.Unknown;

                }

                foreach (var db in tobeRemovedList)
                {
                    server.Databases.Remove(db);
                }
            }





            /// <summary>
            /// A missing entry is only logged, not added; callers register the database first.
            /// </summary>
            public void UpdateDatabaseLastVisitedTime(string serverName, string databaseName, DateTime dtLastVisited)
            {
                lock (_lock)
                {
                    var db = Find(serverName, databaseName);
                    if (db != null)
                    {
                        db.LastVisited = dtLastVisited;
                    }
                    else
                    {
                        Log.Error("database '" + serverName + "/" + databaseName + "' does not exist in collection");
                    }
                }
            }

            private RecentServer Find(string serverName)
            {
                RecentServer server = null;

                foreach (var svr in Servers)
                {
                    // string.Compare without options is culture-aware and case-sensitive, so "Srv"
                    // and "srv" are separate servers.
                    if (string.Compare(serverName, svr.ServerName) == 0)
                    {
                        server = svr;
                        break;
                    }
                }

                return server;
            }


            private RecentDatabase Find(string serverName, string databaseName)
            {
                RecentDatabase db = null;
                var server = Find(serverName);
                if (server != null)
                {
                    foreach (var d in server.Databases)
                    {
                        if (string.Compare(databaseName, d.DatabaseName) == 0)
                        {
                            db = d;
                            break;
                        }
                    }
                }
                return db;
            }

            /// <summary>
            /// True when the database is unknown or was last visited before the threshold. With 30
            /// days the limit is 720 hours: a visit 240 hours ago gives false, while a LastVisited
            /// of DateTime.MinValue gives true.
            /// </summary>
            public bool NoVisitSince(string serverName, string databaseName, int thresholdInDays)
            {
                bool result = true;
                lock (_lock)
                {
                    var item = Find(serverName, databaseName);
                    if (item != null)
                    {
                        TimeSpan ts = DateTime.Now - item.LastVisited;
                        if (ts.TotalHours <= thresholdInDays * 24)
                        {
                            result = false;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Sorted, comma-joined names of visited databases across all servers, each listed once
            /// regardless of case, with the first spelling met winning. Server A with "Legal" and
            /// "hr" and server B with "LEGAL" give "hr,Legal". Never-visited entries are left out,
            /// and the case-insensitive key check keeps SortedList.Add from meeting a duplicate.
            /// </summary>
            public string DatabaseFilter
            {
                get
                {
                    SortedList<string, string> dbList = new SortedList<string, string>();
                    lock (_lock)
                    {
                        foreach (var server in Servers)
                        {
                            foreach (var db in server.Databases)
                            {
                                if (!dbList.Keys.Contains(db.DatabaseName, StringComparer.InvariantCultureIgnoreCase)
                                    && db.LastVisited != DateTime.MinValue)
                                {
                                    dbList.Add(db.DatabaseName, db.DatabaseName);
                                }
                            }
                        }
                    }
                    return string.Join(",", dbList.Keys.ToArray());
                }
            }

            /// <summary>
            /// MinValue means "no recent documents": the database drops out of DatabaseFilter and
            /// NoVisitSince returns true for it.
            /// </summary>
            public void ResetDatabaseLastVisitedTime(string serverName, string databaseName)
            {
                lock (_lock)
                {
                    var db = Find(serverName, databaseName);
                    if (db != null)
                    {
                        db.LastVisited = DateTime.MinValue;
                    }
                    else
                    {
                        Log.Error("database '" + serverName + "/" + databaseName + "' does not exist in collection");
                    }
                }
            }

            public bool IsEmpty
            {
                get
                {
                    bool result = false;
                    lock (_lock)
                    {
                        result = !Servers.Any();
                    }
                    return result;
                }
            }


            /// <summary>
            /// A new server starts with Mark Unknown, the enum's zero value, which Update keeps
            /// just as it keeps Registered.
            /// </summary>
            public void AddOrMarkServerAsRegistered(string serverName)
            {
                lock (_lock)
                {
                    var server = Find(serverName);
                    if (server != null)
                    {
                        server.Mark = EServerMark.Registered;
                    }
                    else
                    {
                        Servers.Add(new RecentServer { ServerName = serverName });
                    }
                }
            }

            public void MarkDatabasesAsNotRegistered(string serverName)
            {
                lock (_lock)
                {
                    var server = Find(serverName);
                    if (server != null)
                    {
                        foreach (var db in server.Databases)
                        {
                            db.Mark = EDatabaseMark.NotRegistered;
                        }
                    }
                    else
                    {
                        Log.Error("server '" + serverName + "' does not exist in collection");
                    }
                }
            }

            /// <summary>
            /// Requires the server entry, which AddOrMarkServerAsRegistered creates earlier in the
            /// same pass. A new database starts Unknown and never visited.
            /// </summary>
            public void AddOrMarkDatabaseAsRegistered(string serverName, string databaseName)
            {
                lock (_lock)
                {
                    var db = Find(serverName, databaseName);
                    if (db != null)
                    {
                        db.Mark = EDatabaseMark.Registered;
                    }
                    else
                    {
                        var server = Find(serverName);
                        if (server != null)
                        {
                            server.Databases.Add(
                                new RecentDatabase
                                {
                                    DatabaseName = databaseName,
                                });
                        }
                        else
                        {
                            Log.Error("server '" + serverName + "' does not exist in collection");
                        }
                    }
                }
            }

            /// <summary>
            /// Private, so XmlSerializer ignores it, and each deserialized index gets its own lock
            /// from this initializer.
            /// </summary>
            private object _lock = new object();

            /// <summary>
            /// The public setter lets XmlSerializer fill the list on load.
            /// </summary>
            public List<RecentServer> Servers { get; set; } = new List<RecentServer>();

            public DateTime LastUpdateTime { get; set; } = DateTime.MinValue;

            /// <summary>
            /// Used when the server list is null; the cleared index is not saved until a later full
            /// pass.
            /// </summary>
            public void Clear()
            {
                lock (_lock)
                {
                    Servers.Clear();
                    LastUpdateTime = DateTime.MinValue;
                }
            }

            public void MarkServersAsNotRegistered()
            {
                lock (_lock)
                {
                    foreach (var server in Servers)
                    {
                        server.Mark = EServerMark.NotRegistered;
                    }
                }
            }

            public void SetServerDiagnosis(string serverName, ServerDiagnosis diagnosis)
            {
                lock (_lock)
                {
                    var server = Find(serverName);
                    if (server != null)
                    {
                        server.Diagnosis = diagnosis;
                    }
                    else
                    {
                        Log.Error("server '" + serverName + " does not exist in collection");
                    }
                }
            }

            public void SetDatabaseDiagnosis(string serverName, string databaseName, DatabaseDiagnosis diagnosis)
            {
                lock (_lock)
                {
                    var db = Find(serverName, databaseName);
                    if (db != null)
                    {
                        db.Diagnosis = diagnosis;
                    }
                    else
                    {
                        Log.Error("database '" + serverName + "/" + databaseName + " does not exist in collection");
                    }
                }
            }

            /// <summary>
            /// Splits DatabaseFilter back on commas and compares each name ignoring case; an empty
            /// filter means nothing counts as recent. The filter "hr,Legal" matches "legal" but not
            /// "Leg".
            /// </summary>
            public bool IsRecentlyVisitedDatabase(string dbName)
            {
                bool found = false;
                var dbFilter = DatabaseFilter;
                if (!string.IsNullOrEmpty(dbFilter))
                {
                    found = Array.Exists(dbFilter.Split(','),
                        new Predicate<string>(

                           delegate(string s)
                           {
                               if (string.Compare(s, dbName, true) != 0)
                               {
                                   return false;
                               }
                               return true;
                           }
                        )
                     );
                }
                return found;
            }

            [Serializable]
            public class RecentDatabase
            {
                public string DatabaseName { get; set; }

                /// <summary>
                /// Excluded from XML, so every loaded entry starts Unknown.
                /// </summary>
                [XmlIgnore()]
                public EDatabaseMark Mark { get; set; }

                /// <summary>
                /// DateTime.MinValue means never visited, or no recent documents found.
                /// </summary>
                public DateTime LastVisited { get; set; } = DateTime.MinValue;

                public DatabaseDiagnosis Diagnosis { get; set; } = new DatabaseDiagnosis();
            }

            [Serializable]
            public class DatabaseDiagnosis
            {
                public string LastError { get; set; }

                public DateTime LastTimeStamp { get; set; } = DateTime.MinValue;

                public int LastMaxRoundTripTime { get; set; }

                public int LastRecentDocumentsCount { get; set; }
            }


            [Serializable]
            public class RecentServer
            {
                public string ServerName { get; set; }

                /// <summary>
                /// Excluded from XML like the database mark.
                /// </summary>
                [XmlIgnore()]
                public EServerMark Mark { get; set; }

                public List<RecentDatabase> Databases { get; set; } = new List<RecentDatabase>();

                public ServerDiagnosis Diagnosis { get; set; } = new ServerDiagnosis();

            }

            [Serializable]
            public class ServerDiagnosis
            {
                public string LastError { get; set; }

                public DateTime LastTimeStamp { get; set; } = DateTime.MinValue;

                public int LastMaxRoundTripTime { get; set; }
            }

        }

        /// <summary>
        /// Marks used during a pass: RecentDatabaseIndex.Update drops NotRegistered entries and
        /// keeps Registered and Unknown ones, resetting them to Unknown.
        /// </summary>
        public enum EServerMark
        {
            Unknown,
            Registered,
            NotRegistered
        }

        public enum EDatabaseMark
        {
            Unknown,
            Registered,
            NotRegistered
        }
        #endregion


    }
}
