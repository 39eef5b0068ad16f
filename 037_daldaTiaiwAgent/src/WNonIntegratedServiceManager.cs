/*
 * Receives non-integrated requests over an IPC pipe and moves each file through a chain of queues
 * until a check-in or sync command is launched for it or an error is shown. Incoming requests land
 * in WaitingQueue with their arrival time. A background loop wakes on a timeout or on
 * _queuedHandle and calls ProcessWaitingQueue, ProcessProcessingQueue and
 * ProcessPostProcessingQueue in that order. Ready and Sync entries are handed to CheckinDocument
 * or SyncDocument on background tasks, which write back a result state for the next pass to report
 * or park offline. The queues are shared by the IPC callback, the loop, background tasks and the
 * connection monitor's online event, and are guarded by _sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// A file's progress is tracked by which collection currently holds its request object as a key
    /// or item, so moving a file always means removing it from one collection and adding it to the
    /// next under _sync.
    /// </summary>
    public class WNonIntegratedServiceManager : WServiceManager
    {
        /// <summary>
        /// Milliseconds a request must sit in WaitingQueue before it is examined, unless it is a
        /// check-in or sync request. For example, a request queued at 10:00:00.000 is eligible on a
        /// pass at 10:00:05.001, since 5001 &gt; 5000.
        /// </summary>
        private const int THRESHOLD_WAITTOOPEN = 5000;
        /// <summary>
        /// Milliseconds after arrival at which an unlocked file whose opening process still runs
        /// causes that process name to be added to WaitToCloseProcesses.
        /// </summary>
        private const int MAX_WAITTOOPEN = 30000;
        /// <summary>
        /// Loop wait used while WaitingQueue is not empty; being longer than THRESHOLD_WAITTOOPEN,
        /// a request that arrived just before a pass is past the threshold by the next timed pass.
        /// </summary>
        protected const int INTERVAL_WAITTOOPEN = 6000;

        /// <summary>
        /// Guards every queue, cache and process list below, since they are touched from the IPC
        /// callback, the monitor loop, background tasks and the server-online event.
        /// </summary>
        private readonly object _sync;

        /// <summary>
        /// Index 0 in WaitForStop; signalled by Stop to end the monitor loop.
        /// </summary>
        protected AutoResetEvent _stopMonitorHandle;
        /// <summary>
        /// Set by MonitorProc when it exits so that Stop can wait for the loop to finish.
        /// </summary>
        protected AutoResetEvent _exitMonitorHandle;
        /// <summary>
        /// Wakes the monitor loop before MonitorInterval expires whenever a request is queued, a
        /// state changes, a process exits or a locked file is released.
        /// </summary>
        protected AutoResetEvent _queuedHandle;

        private bool disposedValue;

        /// <summary>
        /// Timeout passed to WaitForStop; recomputed after each pass of the monitor loop.
        /// </summary>
        protected int MonitorInterval { get; set; }
        protected int NormalInterval { get; set; }
        protected int ShortInterval { get; set; }
        /// <summary>
        /// Milliseconds MonitorFileClose sleeps between checks of whether a locked file is still in
        /// use.
        /// </summary>
        protected int LockedFileInterval { get; set; }
        /// <summary>
        /// Milliseconds Stop waits for the monitor loop to signal that it has exited.
        /// </summary>
        protected int ExitInterval { get; set; } = 5000;

        private WIPCServer Server { get; set; }
        /// <summary>
        /// Value is the local time the request was queued, compared against THRESHOLD_WAITTOOPEN
        /// and MAX_WAITTOOPEN.
        /// </summary>
        protected Dictionary<WIPCNonIntegratedRequest, DateTime> WaitingQueue { get; set; }
        /// <summary>
        /// Files held until IsFileInUse reports them free, then moved to PostProcessingQueue as
        /// Ready.
        /// </summary>
        protected List<WIPCNonIntegratedRequest> ProcessingQueue { get; set; }
        /// <summary>
        /// Files handed on for check-in or sync, with a CheckinState that both the loop and the
        /// background tasks update.
        /// </summary>
        protected Dictionary<WIPCNonIntegratedRequest, CheckinState> PostProcessingQueue { get; set; }
        /// <summary>
        /// Files whose server was unreachable during check-in, with the server they belong to; its
        /// Url is matched in ConnectionMonitor_ServerOnline.
        /// </summary>
        protected Dictionary<WIPCNonIntegratedRequest, IWDaldaTiaServer> OfflineQueue { get; set; }
        /// <summary>
        /// Error text per request, written before its state becomes Exception and removed when
        /// ProcessPostProcessingQueue reports it.
        /// </summary>
        protected Dictionary<WIPCNonIntegratedRequest, string> ExceptionCache { get; set; }
        /// <summary>
        /// Document resolved for a request during check-in or sync; read for error details and for
        /// the server of an Offline entry.
        /// </summary>
        protected Dictionary<WIPCNonIntegratedRequest, IWDocument> WDocumentCache { get; set; }
        /// <summary>
        /// Lowercase process names whose files are treated as in use until the opening process
        /// exits; filled from options and also added to at run time in ProcessWaitingQueue.
        /// </summary>
        protected List<string> WaitToCloseProcesses { get; set; }
        /// <summary>
        /// Lowercase process names whose requests are routed through
        /// HandleThirdPartyIntegratedAppRequest; filled from options.
        /// </summary>
        protected List<string> ThirdPartyIntegratedProcesses { get; set; }
        /// <summary>
        /// Pending open requests from third-party apps; HandleThirdPartyIntegratedAppRequest
        /// removes any match on file path and process name before adding, so at most one entry
        /// exists per such pair.
        /// </summary>
        protected List<WIPCNonIntegratedRequest> ThirdPartyIntegratedQueue { get; set; }

        /// <summary>
        /// Ready and Sync are picked up by ProcessPostProcessingQueue and set to Processing while a
        /// background task runs; that task sets Complete, Exception or Offline, which the next pass
        /// removes, reports or parks in OfflineQueue. Processing entries are left untouched by the
        /// pass.
        /// </summary>
        public enum CheckinState
        {
            Ready, Processing, Complete, Exception, Offline, Sync
        }

        /// <summary>
        /// Interval values are read once here; MonitorInterval starts at NormalInterval, which is
        /// the timeout of the loop's first wait.
        /// </summary>
        public WNonIntegratedServiceManager()
        {
            Name = "non-integrated service manager";
            Server = new WIPCServer("daldaTia Work non-integrated service pipe");
            // The handler is attached before the pipe is started in Start, so no message can
            // arrive unhandled.
            Server.ReceivedMessage += Server_ReceivedMessage;

            _sync = new object();
            _stopMonitorHandle = new AutoResetEvent(false);
            _exitMonitorHandle = new AutoResetEvent(false);
            _queuedHandle = new AutoResetEvent(false);

            WaitingQueue = new Dictionary<WIPCNonIntegratedRequest, DateTime>();
            ProcessingQueue = new List<WIPCNonIntegratedRequest>();
            PostProcessingQueue = new Dictionary<WIPCNonIntegratedRequest, CheckinState>();
            OfflineQueue = new Dictionary<WIPCNonIntegratedRequest, IWDaldaTiaServer>();
            ExceptionCache = new Dictionary<WIPCNonIntegratedRequest, string>();
            WDocumentCache = new Dictionary<WIPCNonIntegratedRequest, IWDocument>();
            ThirdPartyIntegratedQueue = new List<WIPCNonIntegratedRequest>();

            WaitToCloseProcesses = new List<string>();
            ThirdPartyIntegratedProcesses = new List<string>();

            NormalInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.NONINTEGRATED_INTERVAL);
            ShortInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.NONINTEGRATED_INTERVAL_SHORT);
            LockedFileInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.NONINTEGRATED_INTERVAL_LOCKEDFILE);
            MonitorInterval = NormalInterval;
        }

        /// <summary>
        /// Releases the wait handles and the pipe server only once, guarded by disposedValue, and
        /// always passes on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _stopMonitorHandle.Dispose();
                    _exitMonitorHandle.Dispose();
                    _queuedHandle.Dispose();
                    Server.Dispose();

                    _stopMonitorHandle = null;
                    _exitMonitorHandle = null;
                    _queuedHandle = null;
                    Server = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Process post-processing queue.
        /// </summary>
        protected virtual void ProcessPostProcessingQueue()
        {
            // Declared outside the lock so the background tasks can be started after _sync is
            // released; CheckinDocument and SyncDocument take _sync themselves through
            // UpdateCheckinState.
            var checkinQueue = new List<WIPCNonIntegratedRequest>();
            var syncQueue = new List<WIPCNonIntegratedRequest>();

            lock (this._sync)
            {
                try
                {
                    // Returning here leaves both lists empty, so no background task is started
                    // below.
                    if (!this.PostProcessingQueue.Any())
                    {
                        return;
                    }

                    // Removals are collected and applied after the enumeration, because changing a
                    // Dictionary while it is being enumerated throws InvalidOperationException.
                    var doneQueue = new List<WIPCNonIntegratedRequest>();
                    var offlineQueue = new Dictionary<WIPCNonIntegratedRequest, IWDaldaTiaServer>();
                    foreach (var kv in this.PostProcessingQueue)
                    {
                        var state = kv.Value;
                        switch (state)
                        {
                            case CheckinState.Ready:
                                checkinQueue.Add(kv.Key);
                                break;
                            case CheckinState.Complete:
                                doneQueue.Add(kv.Key);
                                break;
                            // An Offline entry is reported with the fixed server-offline text,
                            // since CheckinDocument sets this state without writing to
                            // ExceptionCache.
                            case CheckinState.Offline:
                                var errorEventArgs = new WServiceErrorEventArgs()
                                {
                                    Message = LocalizableResources.IDS_NONINTEGRATED_FAILED
                                };
                                var itemDetail = this.GetDocumentDetail(kv.Key);
                                if (itemDetail != null)
                                {
                                    errorEventArgs.Details = new WIPCActivityErrorDetail[] {
                                        new WIPCActivityErrorDetail {
                                            ErrorDescription = LocalizableResources.IDS_ERROR_NONINTEGRATED_SERVEROFFLINE,
                                            ItemId = itemDetail.ItemId,
                                            ItemDescription = itemDetail.ItemDescription,
                                            ItemLink = itemDetail.ItemLink,
                                            ItemAdditionalInfo = itemDetail.ItemAdditionalInfo
                                        }};
                                }
                                this.InvokeDisplayMessage(errorEventArgs);

                                // Offline is set only by CheckinDocument after it has stored the
                                // document in WDocumentCache, so this lookup finds an entry; the
                                // server is resolved again from that document.
                                offlineQueue.Add(kv.Key, StaticMethods.WServerMgr_Instance_GetServer(this.WDocumentCache[kv.Key]));
                                break;
                            // An Exception entry is reported with the text cached for it, then
                            // both the cache entry and the queue entry are dropped, so a later
                            // failure of the same request can be added to ExceptionCache again.
                            case CheckinState.Exception:
                                var errorEventArgsExp = new WServiceErrorEventArgs()
                                {
                                    Message = LocalizableResources.IDS_NONINTEGRATED_FAILED
                                };
                                var itemDetailExp = this.GetDocumentDetail(kv.Key);
                                if (itemDetailExp != null)
                                {
                                    errorEventArgsExp.Details = new WIPCActivityErrorDetail[] {
                                        new WIPCActivityErrorDetail {
                                            ErrorDescription = this.ExceptionCache[kv.Key],
                                            ItemId = itemDetailExp.ItemId,
                                            ItemDescription = itemDetailExp.ItemDescription,
                                            ItemLink = itemDetailExp.ItemLink,
                                            ItemAdditionalInfo = itemDetailExp.ItemAdditionalInfo
                                        }};
                                }
                                this.InvokeDisplayMessage(errorEventArgsExp);

                                this.ExceptionCache.Remove(kv.Key);
                                doneQueue.Add(kv.Key);

                                break;
                            case CheckinState.Sync:
                                syncQueue.Add(kv.Key);
                                break;
                        }
                    }

                    foreach (var file in checkinQueue)
                    {
                        // Marking Processing under the same lock that collected the entry keeps
                        // the next pass from launching a second task for the same file while this
                        // one runs.
                        this.PostProcessingQueue[file] = CheckinState.Processing;
                        Log.Debug($"change state to processing: {file.FilePath}");
                    }

                    foreach (var file in syncQueue)
                    {
                        this.PostProcessingQueue[file] = CheckinState.Processing;
                        Log.Debug($"change state to processing: {file.FilePath}");
                    }

                    foreach (var file in doneQueue)
                    {
                        this.PostProcessingQueue.Remove(file);

                        Log.Debug($"finished non-integrated processing: {file.FilePath}");
                    }

                    // Offline files leave the post-processing queue and wait in OfflineQueue; the
                    // server is handed to the connection monitor so a later ServerOnline event for
                    // its Url can re-queue the file as Ready.
                    foreach (var file in offlineQueue)
                    {
                        this.PostProcessingQueue.Remove(file.Key);

                        Log.Debug($"moved to offline queue: {file.Key.FilePath}");
                        this.OfflineQueue.Add(file.Key, file.Value);

                        ConnectionMonitor.AddServer(file.Value);
                    }

                    if (this.PostProcessingQueue.Count == 0)
                    {
                        Log.Debug("processing queue is now empty");
                    }
                }
                catch (Exception exp)
                {
                    // Errors are published and swallowed so that the monitor loop keeps running.
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "ProcessPostProcessingQueue");
                }
            }

            // Each task receives its own array copy of the list collected above, so it does not
            // share the list with this method.
            if (checkinQueue.Any())
            {
                StaticMethods.Task_Run_Async(() =>
                {
                    this.CheckinDocument(checkinQueue.ToArray());
                });
            }

            if (syncQueue.Any())
            {
                StaticMethods.Task_Run_Async(() =>
                {
                    this.SyncDocument(syncQueue.ToArray());
                });
            }         
        }

        /// <summary>
        /// Returns null when no document was cached for the request, for example when the path did
        /// not resolve to a document; the error is then shown with its message only.
        /// </summary>
        private WIPCActivityResultDetail GetDocumentDetail(WIPCNonIntegratedRequest message)
        {
            WIPCActivityResultDetail resultDetail = null;

            if (this.WDocumentCache.ContainsKey(message))
            {
                var doc = this.WDocumentCache[message];
                resultDetail = new WIPCActivityResultDetail
                {
                    ItemId = doc.ID,
                    ItemLink = StaticMethods.WDocProfileManager_GetHttpLinkFromWDocument(doc, false),
                    ItemDescription = doc.Description,
                    ItemAdditionalInfo = String.Format(LocalizableResources.IDS_MATTERDETAIL, doc.workspace_name)
                };
            }

            return resultDetail;
        }
        /// <summary>
        /// Check-in document.
        /// </summary>
        protected virtual void CheckinDocument(WIPCNonIntegratedRequest[] checkinQueue)
        {
            Log.TraceEnter();

            // A null or empty array does nothing.
            if (checkinQueue == null || checkinQueue.Length == 0)
            {
                Log.TraceExit("empty queue");
                return;
            }

            foreach (var checkin in checkinQueue)
            {
                IWDocument doc = null;

                try
                {
                    doc = StaticMethods.WDocumentManager_GetWObjectFromPath(checkin.FilePath);
                    if (doc == null)
                    {
                        AddToExceptionCache(checkin, LocalizableResources.IDS_ERROR_NONDALDATIAFILE);
                        UpdateCheckinState(checkin, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }

                    // Written under _sync because the monitor thread reads WDocumentCache in
                    // ProcessPostProcessingQueue.
                    lock (this._sync)
                    {
                        WDocumentCache[checkin] = doc;
                    }

                    if (!doc.IsCheckedOut)
                    {
                        AddToExceptionCache(checkin, LocalizableResources.IDS_ERROR_NOTCHECKEDOUT);
                        UpdateCheckinState(checkin, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }

                    var server = StaticMethods.WServerMgr_Instance_GetServer(doc);
                    if (server == null)
                    {
                        AddToExceptionCache(checkin, LocalizableResources.IDS_ERROR_SERVERNOTREGISTERED);
                        UpdateCheckinState(checkin, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }

                    // No ExceptionCache entry is written here; ProcessPostProcessingQueue supplies
                    // the offline text when it reports this state.
                    if (!server.IsReachable)
                    {
                        UpdateCheckinState(checkin, CheckinState.Offline);
                        _queuedHandle.Set();
                        continue;
                    }

                    // Complete is recorded once Start returns without throwing.
                    IWLink.FromDocument(doc).AppendVerb("WFileCheckinCmd").AppendExentionId(checkin.ExtensionId.Compress()).Start();

                    UpdateCheckinState(checkin, CheckinState.Complete);
                    _queuedHandle.Set();
                }
                catch (Exception exp)
                {
                    // Any failure, including one thrown by Start, becomes Exception with the
                    // exception message as the text shown.
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "CheckinDocument");

                    AddToExceptionCache(checkin, exp.Message);
                    UpdateCheckinState(checkin, CheckinState.Exception);
                    _queuedHandle.Set();
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Sync document.
        /// </summary>
        protected virtual void SyncDocument(WIPCNonIntegratedRequest[] syncQueue)
        {
            Log.TraceEnter();

            if (syncQueue == null || syncQueue.Length == 0)
            {
                Log.TraceExit("empty queue");
                return;
            }

            foreach (var file in syncQueue)
            {
                IWDocument doc = null;

                try
                {
                    doc = StaticMethods.WDocumentManager_GetWObjectFromPath(file.FilePath);
                    if (doc == null)
                    {
                        AddToExceptionCache(file, LocalizableResources.IDS_ERROR_NONDALDATIAFILE);
                        UpdateCheckinState(file, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }

                    lock (this._sync)
                    {
                        WDocumentCache[file] = doc;
                    }

                    if (!doc.IsCheckedOut)
                    {
                        AddToExceptionCache(file, LocalizableResources.IDS_ERROR_NOTCHECKEDOUT);
                        UpdateCheckinState(file, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }

                    var server = StaticMethods.WServerMgr_Instance_GetServer(doc);
                    if (server == null)
                    {
                        AddToExceptionCache(file, LocalizableResources.IDS_ERROR_SERVERNOTREGISTERED);
                        UpdateCheckinState(file, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }

                    // Unlike check-in, an unreachable server is reported as Exception with the
                    // offline text, so the sync request is shown as failed and dropped rather than
                    // parked in OfflineQueue.
                    if (!server.IsReachable)
                    {
                        AddToExceptionCache(file, LocalizableResources.IDS_ERROR_NONINTEGRATED_SERVEROFFLINE);
                        UpdateCheckinState(file, CheckinState.Exception);
                        _queuedHandle.Set();
                        continue;
                    }


                    IWLink.FromDocument(doc).AppendVerb("WFileSyncCmd").AppendExentionId(file.ExtensionId.Compress()).Start();

                    UpdateCheckinState(file, CheckinState.Complete);
                    _queuedHandle.Set();
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "SyncDocument");

                    AddToExceptionCache(file, exp.Message);
                    UpdateCheckinState(file, CheckinState.Exception);
                    _queuedHandle.Set();
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Uses Dictionary.Add, which throws if the request already has an entry;
        /// ProcessPostProcessingQueue removes each entry when it reports it.
        /// </summary>
        private void AddToExceptionCache(WIPCNonIntegratedRequest message, string reason)
        {
            lock (this._sync)
            {
                this.ExceptionCache.Add(message, reason);

                Log.Debug($"added to exception cache: {message.FilePath}, reason: {reason}");
            }
        }

        /// <summary>
        /// The indexer adds or overwrites, so this works whether or not the request is still in
        /// PostProcessingQueue.
        /// </summary>
        private void UpdateCheckinState(WIPCNonIntegratedRequest message, CheckinState state)
        {
            lock (this._sync)
            {
                this.PostProcessingQueue[message] = state;

                Log.Debug($"change state to {state}: {message.FilePath}");
            }
        }

        /// <summary>
        /// Process waiting queue.
        /// </summary>
        protected virtual void ProcessWaitingQueue()
        {
            lock (_sync)
            {
                try
                {
                    if (!WaitingQueue.Any())
                    {
                        return;
                    }

                    var now = DateTime.Now;
                    var queue = new List<WIPCNonIntegratedRequest>();

                    foreach (var kv in WaitingQueue)
                    {
                        if (((now - kv.Value).TotalMilliseconds > THRESHOLD_WAITTOOPEN) || ShouldProcessRequestImmediately(kv.Key))
                        {
                            queue.Add(kv.Key);
                        }
                    }

                    foreach (var file in queue)
                    {
                        // Names in ThirdPartyIntegratedProcesses are stored in lowercase, and this
                        // comparison ignores case.
                        if (ThirdPartyIntegratedProcesses.Contains(file.OpenProcName, StringComparer.CurrentCultureIgnoreCase))
                        {
                            HandleThirdPartyIntegratedAppRequest(file);
                        }
                        else if (StaticMethods.FileUtil_IsInUse(file.FilePath))
                        {
                            WaitingQueue.Remove(file);
                            ProcessingQueue.Add(file);

                            Log.Debug("moved locked file to monitoring queue: " + file.FilePath);

                            // Once the file itself shows a lock, the lock check is enough, so the
                            // process name no longer needs to be kept as waiting until exit.
                            if (WaitToCloseProcesses.Contains(file.OpenProcName, StringComparer.CurrentCultureIgnoreCase))
                            {
                                Log.Info($"remove process {file.OpenProcName} from white-list since it can lock the file");
                                // Entries are stored in lowercase by LoadOptions and by this
                                // method, so the name is lowercased to remove the same entry.
                                WaitToCloseProcesses.Remove(file.OpenProcName.ToLowerInvariant());
                            }
                            MonitorFileClose(file.FilePath);
                        }
                        else if (IWorkProcess.GetProcessById(file.OpenProcId) != null)
                        {
                            var delay = false;
                            // For a process not in WaitToCloseProcesses, the file stays waiting
                            // until MAX_WAITTOOPEN has passed since arrival. For example, a pass
                            // 12 s after arrival sets delay and keeps it waiting; a pass 31 s
                            // after arrival adds the process name and moves the file.
                            if (!WaitToCloseProcesses.Contains(file.OpenProcName, StringComparer.CurrentCultureIgnoreCase))
                            {
                                Log.Debug($"process {file.OpenProcName} does not lock the file and is not on the white-list");

                                if ((DateTime.Now - WaitingQueue[file]).TotalMilliseconds > MAX_WAITTOOPEN)
                                {
                                    Log.Warn($"added process <{file.OpenProcName}> to the whitelist");
                                    WaitToCloseProcesses.Add(file.OpenProcName.ToLowerInvariant());
                                }
                                else
                                {
                                    Log.Debug($"file was queued at {WaitingQueue[file]:HH:mm:ss.fff}, will check again a little bit later");
                                    delay = true;
                                }
                            }

                            // After this move, IsFileInUse keeps the file in ProcessingQueue while
                            // a process with that id and name still runs.
                            if (!delay)
                            {
                                Log.Warn($"process <{file.OpenProcName}> does not lock the file, file will not be checked in until process is closed");

                                WaitingQueue.Remove(file);
                                ProcessingQueue.Add(file);

                                Log.Debug($"moved unlocked file to monitoring queue: {file.FilePath}");
                            }
                        }
                        else
                        {
                            // Neither locked nor held by a running process, so the file goes
                            // straight to check-in.
                            WaitingQueue.Remove(file);
                            PostProcessingQueue.Add(file, CheckinState.Ready);

                            Log.Debug($"moved to check-in queue: {file.FilePath}");
                        }
                    }

                    if (WaitingQueue.Count == 0)
                    {
                        Log.Debug("waiting queue is now empty");
                    }
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "ProcessWaitingQueue");
                }
            }
        }

        /// <summary>
        /// Process a request immediately, without waiting for the open threshold
        /// </summary>
        private bool ShouldProcessRequestImmediately(WIPCNonIntegratedRequest req)
        {
            return req.RequestActivity == WIPCActivityType.IAT_CHECKIN || req.RequestActivity == WIPCActivityType.IAT_SYNC;
        }

        /// <summary>
        /// Handle request from third party integrated app.
        /// Third party integrated app fires checkin request when user is trying to open a document.
        /// The actual checkin request should be the following document close request.
        /// </summary>
        private void HandleThirdPartyIntegratedAppRequest(WIPCNonIntegratedRequest message)
        {
            WaitingQueue.Remove(message);

            Log.Debug($"request_activity: {message.RequestActivity}, file_path: {message.FilePath}");

            var req = GetQueuedThirdPartyIntegratedAppRequest(message);

            if (req == null && message.RequestActivity != WIPCActivityType.IAT_INVALID)
            {
                Log.Warn($"file is not in the third party integrated queue, ignored request '{message.RequestActivity}', file_path: {message.FilePath}, proc: {message.OpenProcName} ({message.OpenProcId})");
                return;
            }

            if (message.RequestActivity == WIPCActivityType.IAT_CHECKIN)
            {
                ThirdPartyIntegratedQueue.Remove(req);
                PostProcessingQueue.Add(message, CheckinState.Ready);
                Log.Debug($"moved to check-in queue: {message.FilePath}");
            }
            else if (message.RequestActivity == WIPCActivityType.IAT_SYNC)
            {
                PostProcessingQueue.Add(message, CheckinState.Sync);
                Log.Debug($"added to check-in queue: {message.FilePath}");
            }
            else
            {
                // Case 1: App integration could be buggy and we received checkin request without close request, replace old request with new one
                // Case 2: Temp file where file path is different on each save, we need to remove the old one because we only want track the latest file per custom prop


                if (req != null)
                {
                    ThirdPartyIntegratedQueue.Remove(req);
                }
                ThirdPartyIntegratedQueue.Add(message);

                Log.Debug($"moved to third party integrated queue, file_path: {message.FilePath}, proc: {message.OpenProcName}");
            }
        }

        /// <summary>
        /// Returns the first pending request with the same file path and process name, both
        /// ignoring case; the process id is not compared, so a request from a new instance of the
        /// same program still matches.
        /// </summary>
        private WIPCNonIntegratedRequest GetQueuedThirdPartyIntegratedAppRequest(WIPCNonIntegratedRequest message)
        {
            WIPCNonIntegratedRequest result = null;
            foreach (var req in ThirdPartyIntegratedQueue)
            {
                if (req.FilePath.Equals(message.FilePath, StringComparison.OrdinalIgnoreCase) && req.OpenProcName.Equals(message.OpenProcName, StringComparison.OrdinalIgnoreCase))
                {
                    result = req;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// True while the file is locked. Also true while the opening process is listed in
        /// WaitToCloseProcesses and a process with its id still runs under the same name; the name
        /// check keeps an unrelated process that reuses the id from holding the file.
        /// </summary>
        protected virtual bool IsFileInUse(WIPCNonIntegratedRequest message)
        {
            if (StaticMethods.FileUtil_IsInUse(message.FilePath))
            {
                return true;
            }

            if (WaitToCloseProcesses.Contains(message.OpenProcName, StringComparer.InvariantCultureIgnoreCase))
            {
                var proc = IWorkProcess.GetProcessById(message.OpenProcId);
                if (proc != null && (string.Compare(proc.ProcessName, message.OpenProcName, ignoreCase: true) == 0))
                {
                    Log.Debug($"file is assumed in use since open process is still running: {message.OpenProcName}");
                    return true;
                }
            }

            Log.Debug($"file is no logner in use: {message.FilePath}");
            return false;
        }

        /// <summary>
        /// Process monitoring queue.
        /// </summary>
        protected virtual void ProcessProcessingQueue()
        {
            lock (_sync)
            {
                try
                {
                    if (!this.ProcessingQueue.Any())
                    {
                        return;
                    }

                    var processingQueue = new List<WIPCNonIntegratedRequest>();

                    foreach (var file in ProcessingQueue)
                    {
                        if (!IsFileInUse(file))
                        {
                            processingQueue.Add(file);
                        }
                    }

                    foreach (var file in processingQueue)
                    {
                        ProcessingQueue.Remove(file);
                        PostProcessingQueue.Add(file, CheckinState.Ready);

                        Log.Debug($"moved to check-in queue: {file.FilePath}");

                    }

                    if (ProcessingQueue.Count == 0)
                    {
                        Log.Debug("monitoring queue is now empty");
                    }
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "ProcessProcessingQueue");
                }
            }
        }

        /// <summary>
        /// Only WIPCNonIntegratedRequest messages are handled; any other type is logged and
        /// dropped.
        /// </summary>
        protected void Server_ReceivedMessage(WIPCMessageBase message)
        {
            if (message is WIPCNonIntegratedRequest)
            {
                OnReceivedMessage(message as WIPCNonIntegratedRequest);
            }
            else
            {
                Log.Error($"received un-supported message: {message.TypeFullName}");
            }
        }

        /// <summary>
        /// The loop is woken only when the request was actually queued.
        /// </summary>
        private void OnReceivedMessage(WIPCNonIntegratedRequest message)
        {
            if (this.AddToWaitingQueue(message))
            {
                _queuedHandle.Set();
            }
        }

        /// <summary>
        /// Add file to waiting queue.
        /// </summary>
        private bool AddToWaitingQueue(WIPCNonIntegratedRequest message)
        {
            bool queued = false;
            lock (_sync)
            {
                try
                {
                    // The Count checks skip copying the keys of an empty queue.
                    if ((WaitingQueue.Count > 0 && IsFileInQueue(message.FilePath, WaitingQueue.Keys.ToArray()))
                        || (ProcessingQueue.Count > 0 && IsFileInQueue(message.FilePath, ProcessingQueue.ToArray()))
                        || (PostProcessingQueue.Count > 0 && IsFileInQueue(message.FilePath, PostProcessingQueue.Keys.ToArray())))
                    {
                        Log.Debug($"request ignored, file already in the queue: {message.FilePath}");
                        return false;
                    }

                    WaitingQueue.Add(message, DateTime.Now);

                    Log.Debug($"added to waiting queue: {message.FilePath}");
                    queued = true;

                    // Only schedules a task, so holding _sync here does not block on the process.
                    MonitorProcessExit(message.OpenProcId);
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "AddToWaitingQueue");
                }
            }

            return queued;
        }

        /// <summary>
        /// Signals the loop when the given process exits, so files it held are re-evaluated without
        /// waiting for the timeout. If the process cannot be found, nothing is signalled and the
        /// next timed pass handles the file.
        /// </summary>
        private void MonitorProcessExit(int procId)
        {
            StaticMethods.Task_Run_Async(() =>
            {
                try
                {
                    var proc = IWorkProcess.GetProcessById(procId);
                    if (proc != null)
                    {
                        Log.Debug($"monitor non-integrated process exit: {proc.Id} <{proc.ProcessName}>");

                        proc.WaitForExit();

                        Log.Debug($"non-integrated process <{procId}> exited, signal queue handler");
                        _queuedHandle.Set();
                    }
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "MonitorProcessExit");
                }
            });
        }

        /// <summary>
        /// Monitor when have access until file is opened without sharing.
        /// </summary>
        private void MonitorFileClose(string filePath)
        {
            StaticMethods.Task_Run_Async(() =>
            {
                try
                {
                    do
                    {
                        IWorkThread.Sleep(LockedFileInterval);
                    }
                    while (StaticMethods.FileUtil_IsInUse(filePath));

                    Log.Debug($"non-integrated file closed, signal queue handler - file path: {filePath}");
                    _queuedHandle.Set();
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "MonitorFileClose");
                }
            });
        }

        /// <summary>
        /// Check is a file in queue.
        /// </summary>
        private bool IsFileInQueue(string filePath, WIPCNonIntegratedRequest[] messages)
        {
            foreach (var msg in messages)
            {
                if (string.Compare(msg.FilePath, filePath, ignoreCase: true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing when already running. Returns false when there is no connection monitor or
        /// the pipe server fails to start, leaving Running false.
        /// </summary>
        public override bool Start()
        {
            Log.TraceEnter();
            if (!Running)
            {
                // Intentionally do not start service if WConnectionMonitor is null, which is not supported on DS.
                if (ConnectionMonitor == null)
                {
                    return false;
                }

                if (Server.Start())
                {
                    // An AutoResetEvent stays set until a wait consumes it, so signals left from
                    // an earlier run are cleared to keep the new loop from stopping or waking at
                    // once.
                    _stopMonitorHandle.Reset();
                    _exitMonitorHandle.Reset();
                    _queuedHandle.Reset();

                    // Options are added to the existing lists without clearing them; names already
                    // present are skipped.
                    this.LoadOptions();

                    ConnectionMonitor.ServerOnline += ConnectionMonitor_ServerOnline;

                    // StartMonitor returns once Task.Run has queued the loop, which then runs on a
                    // thread-pool thread until Stop signals it.
                    StartMonitor();

                    Running = true;
                }
            }

            Log.TraceExit(Running.ToString());
            return Running;
        }

        /// <summary>
        /// Reads two option values, splits each on commas and semicolons, and stores each part
        /// trimmed and lowercased, skipping names already present. For example, "AppA, appb;AppC"
        /// yields "appa", "appb" and "appc". Returns without change when no options are available.
        /// </summary>
        private void LoadOptions()
        {
            IWOptions options = WServerMgr.Instance.Options;
            if (options == null) return;

            string scriptNonIntegratedProcesses = StaticMethods.WOptionsManager_GetOptionValue(options, "workagent", "NonIntegratedProcesses", "");

            if (!string.IsNullOrWhiteSpace(scriptNonIntegratedProcesses))
            {
                foreach (var processName in scriptNonIntegratedProcesses.Split(',', ';'))
                {
                    var trimmedName = processName?.Trim().ToLowerInvariant();

                    if (!WaitToCloseProcesses.Contains(trimmedName))
                        WaitToCloseProcesses.Add(trimmedName);
                }
            }

            scriptNonIntegratedProcesses = StaticMethods.WOptionsManager_GetOptionValue(options, "workagent", "ThirdPartyIntegratedProcesses", "");
            if (!string.IsNullOrWhiteSpace(scriptNonIntegratedProcesses))
            {
                foreach (var processName in scriptNonIntegratedProcesses.Split(',', ';'))
                {
                    var trimmedName = processName?.Trim().ToLowerInvariant();

                    if (!ThirdPartyIntegratedProcesses.Contains(trimmedName))
                        ThirdPartyIntegratedProcesses.Add(trimmedName);
                }
            }
        }

        /// <summary>
        /// Moves every OfflineQueue entry whose server Url matches, ignoring case, back to
        /// PostProcessingQueue as Ready, so it goes through CheckinDocument again. The loop is
        /// signalled after the lock is released, and only when something moved.
        /// </summary>
        protected void ConnectionMonitor_ServerOnline(object sender, string serverUrl)
        {
            Log.TraceEnter();
            Log.Debug($"server {serverUrl} is online");

            bool queued = false;
            lock (this._sync)
            {
                var queue = new List<WIPCNonIntegratedRequest>();

                foreach (var kv in this.OfflineQueue)
                {
                    if (String.Compare(kv.Value.Url, serverUrl, ignoreCase: true) == 0)
                    {
                        queue.Add(kv.Key);
                    }
                }

                foreach (var file in queue)
                {
                    OfflineQueue.Remove(file);

                    Log.Debug($"moved from offline queue to processing: {file.FilePath}");
                    PostProcessingQueue.Add(file, CheckinState.Ready);
                }

                if (queue.Count > 0)
                {
                    queued = true;
                }              
            }
            if (queued)
            {
                _queuedHandle.Set();
            }

            Log.TraceExit();
        }

        #region Service Monitor

        /// <summary>
        /// Wraps MonitorProc in Task.Run so the loop does not run on the caller's thread.
        /// </summary>
        private async Task StartMonitor()
        {
            await Task.Run(() =>
            {
                MonitorProc();
            });
        }

        /// <summary>
        /// Waits first, then runs one pass per wake-up until WaitForStop reports the stop handle.
        /// The three phases run in order so a file can advance several stages in one pass, such as
        /// from waiting to Ready to a launched check-in. The next wait is INTERVAL_WAITTOOPEN while
        /// requests are waiting, ShortInterval while files are monitored or post-processed, and
        /// NormalInterval otherwise.
        /// </summary>
        protected void MonitorProc()
        {
            Log.TraceEnter();
            try
            {
                while (!WaitForStop())
                {
                    try
                    {
                        Log.Debug("process non-integrated queues");
                        ProcessWaitingQueue();
                        ProcessProcessingQueue();
                        ProcessPostProcessingQueue();

                        var interval = NormalInterval;

                        lock (_sync)
                        {
                            if (WaitingQueue.Any())
                            {
                                interval = INTERVAL_WAITTOOPEN;
                            }
                            else if (ProcessingQueue.Any() || PostProcessingQueue.Any())
                            {
                                interval = ShortInterval;
                            }
                        }

                        MonitorInterval = interval;

                        Log.Debug($"wait up to {MonitorInterval / 1000} s");
                    }
                    catch (Exception exp)
                    {
                        WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "ProcessQueues");
                        // A failed pass is retried after the short interval.
                        MonitorInterval = ShortInterval;
                    }
                }
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_OS_ERROR, exp, "MonitorProc");
            }
            finally
            {
                // Set in finally so Stop's wait returns even when the loop ends by an exception.
                _exitMonitorHandle.Set();
            }

            Log.TraceExit();
        }

        /// <summary>
        /// WaitAny returns the index of the signalled handle or WaitHandle.WaitTimeout; when both
        /// are set it returns the lowest index, so a stop request wins over a queue signal. Only
        /// index 0 ends the loop.
        /// </summary>
        protected virtual bool WaitForStop()
        {
            var handles = new AutoResetEvent[] { _stopMonitorHandle, _queuedHandle };
            int result = WaitHandle.WaitAny(handles, MonitorInterval);
            return result == 0;
        }

        #endregion

        /// <summary>
        /// Signals the loop to stop and waits up to ExitInterval for it, continuing even if it has
        /// not exited, then detaches the online handler and stops the pipe. Running becomes false
        /// only if Server.Stop returns true; the result is true when the service is no longer
        /// running.
        /// </summary>
        public override bool Stop()
        {
            Log.TraceEnter();

            if (Running)
            {
                _stopMonitorHandle.Set();
                _exitMonitorHandle.WaitOne(ExitInterval);

                if(ConnectionMonitor != null)
                {
                    ConnectionMonitor.ServerOnline -= ConnectionMonitor_ServerOnline;
                }

                Running = !Server.Stop();
            }

            Log.TraceExit((!Running).ToString());
            return !Running;
        }
    }
}
