/*
 * Connects an Office host application to daldaTia Work. It maps open files to their servers, keeps
 * track of files that must be closed or deleted to release locks, and picks ribbon and backstage
 * images. The constructor builds the config managers, the file cache and the save and release
 * helpers, and it fixes one of two close mechanisms for the object's lifetime: a 500 ms scheduler
 * draining a dictionary of pending files, or a ToReleaseFiles worker whose loop Initialize starts.
 * Initialize must run after construction, because it supplies the host objects and fills the
 * shared ContextItems. Change events are posted to the WinForms synchronization context captured
 * in the constructor.
 */
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn
{
    [ComVisible(true)]
    [Guid("6DE0212F-01E5-4951-9FCF-F26C019CE148")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, Com.daldaTia.IWAddinInterfaces.IWAddinCommon, global::daldaTia.IWInterfaces.IWTaskPanelActionHandler
    {
        #region Private Members
        // ----------------------------------------------------------
        // Private members
        // ----------------------------------------------------------
        private Microsoft.Office.Core.IRibbonUI _ribbon;
        /// <summary>
        /// Host short name, null until Initialize assigns it; ApplicationName returns it unchanged.
        /// </summary>
        private String _APPLICATION_NAME;
        private String _APP_VERSION;
        /// <summary>
        /// Set in Initialize only when the extensibility argument really is a
        /// WAddinCommandExtensibility; otherwise it stays null and no back-reference is wired.
        /// </summary>
        private WAddinCommandExtensibility g_objWSExtensibility;
        /// <summary>
        /// Returned unchanged by WSEvents.
        /// </summary>
        private global::daldaTia.iwObjects.WEvents _wsEvents;
        private MiscUtils _miscUtils;
        /// <summary>
        /// Created in the constructor alongside _resConfigMgr; being readonly, neither can be
        /// replaced after construction.
        /// </summary>
        private readonly global::daldaTia.iwObjects.WConfigMgr g_configMgr;
        private readonly global::daldaTia.iwObjects.WConfigMgr _resConfigMgr;
        private const string CUSTOMIZABLE_ADDIN_CONFIG_FILE = "iwOfficeAddinsConfig.xml";
        private readonly OptionsCache optionsCache;
        /// <summary>
        /// Key passed to the WContextItems constructor so the context items share one named global
        /// cache.
        /// </summary>
        private const string KEY_GLOBAL_CACHE = "7A47E8AA-EF43-49D0-903A-B6CA24AB3B63";
        private Com.daldaTia.IWAddinInterfaces.WAddinBackstageViewActionParams _actionParams;
        private int _cOfficeEventHandling;
        /// <summary>
        /// Null until assigned elsewhere.
        /// </summary>
        private Com.daldaTia.IWAddinInterfaces.IWAddinFileHandler _wsFileCaptionHandler = null;
        private Com.daldaTia.IWAddinInterfaces.IWAddinFileHandler _filePrintHandler = null;
        private Boolean _bEnableInvokeBuildInOp = false;
        /// <summary>
        /// Created empty in the constructor whatever the close mode.
        /// </summary>
        private readonly List<string> _openedFiles;
        private bool _bStartupSnapConnect = false;
        private readonly FileSaveManager _fileSaveManager;
        private readonly FileReleaseManager _fileReleaseManager;
        /// <summary>
        /// Current save-side backstage filter, starting at BSViewFilterInvalid; GetWControlImage
        /// reads it to choose radio and top-button images, and GetBSSaveFilter exposes it.
        /// </summary>
        private Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter _enumBSSaveViewFilter = Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterInvalid;
        /// <summary>
        /// Refreshed in Initialize and whenever the server manager raises PreferredServerChanged;
        /// null when no preferred server exists.
        /// </summary>
        private global::daldaTia.IWInterfaces.IWDaldaTiaServer _lastPreferredServer = null;
        /// <summary>
        /// Captured right after the constructor installs a WindowsFormsSynchronizationContext, so
        /// FireChangeEvent can marshal its work back to the thread that built this object.
        /// </summary>
        private readonly SynchronizationContext _syncContext;
        /// <summary>
        /// Internal event; no code that raises it appears here.
        /// </summary>
        internal event DocumentBeforeCloseEventHandler ManagedFileBeforeClose;
        internal event DocumentDeletedEventHandler ManagedDocumentDeleted;
        private const string VIEW_PDF_EVENT_NAME = "ViewPDF";
        private const string LOGOUT_ALL_SERVERS_EVENT_NAME = "LogoutAllServers";

        // following objects for managing files to be closed
        private readonly object _thisLock = new object();
        /// <summary>
        /// Reentrancy flag for the posted change callback: set while it runs and cleared in its
        /// finally block, so a nested change event returns at once.
        /// </summary>
        private bool _bInsideEventHandler = false;
        /// <summary>
        /// Caption set of the current preferred server; it becomes null when the preferred server
        /// changes to none.
        /// </summary>
        private global::daldaTia.IWInterfaces.IWCaptionInfos _captionInfos = null;
        /// <summary>
        /// Owns the IWAddinFile wrappers; GetOrAddWAddinFile and both RemoveCachedFile overloads
        /// delegate to it.
        /// </summary>
        private readonly Com.daldaTia.WorkOfficeAddIn.WCacheFileManager _wCachedFileManager;
        /// <summary>
        /// Created only when the timer mode is off, so it is null in timer mode and every use is
        /// guarded by _handleCloseWithTimer.
        /// </summary>
        private readonly ToReleaseFiles _toReleaseFile;
        /// <summary>
        /// Background task started by Initialize in non-timer mode to run the release worker's
        /// monitoring loop.
        /// </summary>
        private Task _releaseTask;
        /// <summary>
        /// Tick interval shared by both schedulers, 500 ms.
        /// </summary>
        private const int FILE_CLOSE_MONITOR_INTERVAL = 500; // in milliseconds
        /// <summary>
        /// Created only in timer mode; each Tick runs OnHandlingPendingFiles, and
        /// MonitorFiles2Close starts it once at least one file is pending.
        /// </summary>
        private global::daldaTia.Utilities.IWorkScheduler _monitorFileCloseTimer;
        // files to be closed
        private readonly Dictionary<string, Com.daldaTia.IWAddinInterfaces.IWAddinFile> _aFilesNeed2Close;
        /// <summary>
        /// Files to delete after closing, keyed by lower-cased full path like the close dictionary;
        /// created only in timer mode and filled by AddFiles2Del.
        /// </summary>
        private readonly Dictionary<string, Com.daldaTia.IWAddinInterfaces.IWAddinFile> _aFilesNeed2Del;
        /// <summary>
        /// While true, RemoveTimerMonitoredFile will not restart the close scheduler even if files
        /// remain pending.
        /// </summary>
        private bool _blockTimerOnClosingPortableFile = false;

        // Close files requested by Workspace APP(WSC for locked checkin)
        private readonly bool _handleCloseWithTimer = true;
        /// <summary>
        /// Unlike the close scheduler, this one is created in both modes; its Tick runs
        /// OnRequestAppCloseFiles.
        /// </summary>
        private readonly global::daldaTia.Utilities.IWorkScheduler _requestAppCloseFileTimer;
        /// <summary>
        /// Paths the Workspace app asked to close, created in both modes.
        /// </summary>
        private readonly Dictionary<string, string> _aFilesNeed2CloseByApp;
        /// <summary>
        /// Created only in timer mode, so it is null when the release worker is used instead.
        /// </summary>
        protected readonly Dictionary<string, DateTime> _aFilesRequested2HandleAfterClose;
        /// <summary>
        /// Also created only in timer mode.
        /// </summary>
        protected readonly Dictionary<string, string> _aClassicLinkDriveFileNeeded2HandleAfterClose;

        private bool _disposed;

        // Events
        public event OnUpdateCommandUIHandler OnUpdateCommandUI;
        public event OnOfficeFileUpdatedHandler OnFileUpdated;
        public event OnCommandFiredHandler OnCommandFired;

        #endregion Private Members

        /// <summary>
        /// Default constructor
        /// </summary>
        public CommandsManager()
        {
            // Built first so that Initialize can add host entries to it later.
            ContextItems = new global::daldaTia.iwObjects.WContextItems(KEY_GLOBAL_CACHE);
            g_configMgr = new global::daldaTia.iwObjects.WConfigMgr();
            _resConfigMgr = new global::daldaTia.iwObjects.WConfigMgr();
            // Takes the server manager singleton; it must be set before the next line, which hands
            // it to OptionsCache.
            ServerMgr = global::daldaTia.iwObjects.WServerMgr.Instance;
            optionsCache = new OptionsCache(ServerMgr);
            // The save, release and cache managers receive this object as a back-reference, while
            // Application and OfficeApplication are still null, because only Initialize sets them.
            _fileSaveManager = new FileSaveManager(this);
            _fileReleaseManager = new FileReleaseManager(this);
            _wCachedFileManager = new WCacheFileManager(this);
            _blockTimerOnClosingPortableFile = false;

            // Decides the close mechanism once. Only the chosen mode's collections and helpers are
            // created, so the other mode's fields stay null; for example, FilesTobeClosedCount
            // returns 0 in non-timer mode.
            _handleCloseWithTimer = HandleCloseWithTimer();
            if (_handleCloseWithTimer)
            {
                _aFilesNeed2Close = new Dictionary<string, Com.daldaTia.IWAddinInterfaces.IWAddinFile>();
                _aFilesRequested2HandleAfterClose = new Dictionary<string, DateTime>();
                _aClassicLinkDriveFileNeeded2HandleAfterClose = new Dictionary<string, string>();
                _aFilesNeed2Del = new Dictionary<string, Com.daldaTia.IWAddinInterfaces.IWAddinFile>();
                // Created stopped, then ticks every 500 ms once MonitorFiles2Close starts it.
                _monitorFileCloseTimer = new global::daldaTia.Utilities.WScheduler() { Interval = FILE_CLOSE_MONITOR_INTERVAL };
                _monitorFileCloseTimer.Tick += OnHandlingPendingFiles;
            }
            else
            {
                // The release worker's loop only begins when Initialize starts _releaseTask.
                _toReleaseFile = new ToReleaseFiles(this);
            }

            // Subscribes to the singleton's event so cached server and caption state follow
            // preferred-server changes.
            ServerMgr.PreferredServerChanged += Instance_PreferredServerChanged;
            BSOpenFilter = Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterInvalid;
            _enumBSSaveViewFilter = Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterInvalid;

            _openedFiles = new List<string>();

            // Needed in both modes because closes requested by the Workspace app go through this
            // scheduler rather than through the pending-close dictionary.
            _requestAppCloseFileTimer = new global::daldaTia.Utilities.WScheduler() { Interval = FILE_CLOSE_MONITOR_INTERVAL };
            _requestAppCloseFileTimer.Tick += OnRequestAppCloseFiles;
            _aFilesNeed2CloseByApp = new Dictionary<string, string>();

            // Replaces any synchronization context on the constructing thread with a WinForms one
            // and captures it; callbacks posted to it run only while that thread pumps messages.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            _syncContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Caches the new preferred server and its captions, with null captions when there is no
        /// server, then invalidates the backstage view so control states are recomputed.
        /// </summary>
        void Instance_PreferredServerChanged(object sender, EventArgs e)
        {
            this._lastPreferredServer = ServerMgr.PreferredServer;
            this._captionInfos = this._lastPreferredServer?.Captions;

            // Need to refresh control states.
            WBSInvalidateView(true);
        }


        /// <summary>
        /// Initializes connect object, sets application object by type cast
        /// </summary>
        /// <param name="applicationObject"></param>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="extensibilityObject"> object to get references outside the this context class on need basis</param>
        /// <param name="extensionID"></param>
        public void Initialize(Object applicationObject, String appName, String appVersion, Object extensibilityObject, String extensionID)
        {
            // Stores the raw host object, then builds the typed Office wrapper from it through the
            // factory.
            Application = applicationObject;
            OfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(applicationObject);
            _APPLICATION_NAME = appName;
            _APP_VERSION = appVersion;
            // The as-cast yields null for any other type, in which case no back-reference is set.
            g_objWSExtensibility = extensibilityObject as WAddinCommandExtensibility;
            if (g_objWSExtensibility != null)
            {
                g_objWSExtensibility.CommandsManager = this;
            }
            // Publishes the host name, host objects and extension ID under fixed keys in the
            // shared context.
            ContextItems.Add("ApplicationName", _APPLICATION_NAME);
            ContextItems.Add("ApplicationObject", Application);
            ContextItems.Add("IntegratedApplication", OfficeApplication);
            ContextItems.Add("daldaTia.ExtensionID", extensionID);
            // Loads the common configuration, passing an empty string.
            InitializeCommonConfigManager(string.Empty);

            // Seeds the cached preferred server before any PreferredServerChanged notification
            // arrives.
            _lastPreferredServer = ServerMgr.PreferredServer;

            // Marks the add-in as running again.
            IsShutDown = false;
            if (!_handleCloseWithTimer)
            {
                // Non-timer mode only: runs MonitorAndReleaseFiles on a thread-pool task, so files
                // queued by MonitorFiles2Close are processed off the UI thread.
                _releaseTask = Task.Factory.StartNew(() => _toReleaseFile.MonitorAndReleaseFiles());
            }
            // Creates the browser preloader, then initializes the backstage view and starts the
            // asynchronous OLE-linking drive check.
            iwForms.WBrowserPreloaders.CreateInstance(global::daldaTia.IWInterfaces.EBrowserPreloaderTypes.EPreloader_IMageApp);
            WBSInitializeView();
            global::daldaTia.iwObjects.WOptionsSettings.OleLinking.FeatureEnabledOnDriveAsync();
        }

        /// <summary>
        /// The host application for us to manipulate daldaTia Work.
        /// </summary>
        public virtual Object Application
        {
            // Set only by Initialize through the private setter.
            get;
            private set;
        }

        /// <summary>
        /// Always the applicaion shortname.
        /// </summary>
        public virtual String ApplicationName
        {
            get
            {
                return _APPLICATION_NAME;
            }
        }

        /// <summary>
        /// The complete Office application object supporting daldaTia Work.
        /// </summary>
        public global::daldaTia.IWInterfaces.IWOfficeApplication OfficeApplication { get; protected set; }

        /// <summary>
        /// the daldaTia server manager servin the Office application.
        /// </summary>
        public global::daldaTia.IWInterfaces.IWServerMgr ServerMgr { get; set; }

        /// <summary>
        /// App context variables across Office applications.
        /// </summary>
        public global::daldaTia.iwObjects.WContextItems ContextItems { get; set; }

        /// <summary>
        /// Whether the Office application is running in active mode.
        /// </summary>
        public virtual bool IsActiveMode
        {
            // Defined purely as the negation of IsPassiveMode.
            get { return !IsPassiveMode(); }
        }

        /// <summary>
        /// Gets/Sets the file type filter to open a file.
        /// </summary>
        public IWEnumBackStageViewFilter BSOpenFilter { get; set; }

        /// <summary>
        /// Gets the file type filter applied when saving a file.
        /// </summary>
        public Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter GetBSSaveFilter
        {
            get { return _enumBSSaveViewFilter; }
        }

        /// <summary>
        /// Whether this object raises daldaTia events on file print events.
        /// </summary>
        public bool SkipPrintEvent { get; set; }

        /// <summary>
        /// Whether the daldaTia add-in has been shutdown.
        /// </summary>
        public bool IsShutDown { get; set; }

        /// <summary>
        /// This objects helps with the general utilities needed by the add-in.
        /// </summary>
        public virtual MiscUtils MiscUtils
        {
            get { return _miscUtils; }
        }

        /// <summary>
        /// Gets the configuration options of the currently connected daldaTia server.
        /// </summary>
        public virtual global::daldaTia.IWInterfaces.IWOptions WOptions
        {
            // Forwards to the server manager, so the result follows whichever server it currently
            // treats as connected.
            get { return ServerMgr.Options; }
        }

        /// <summary>
        /// Gets the object that manages daldaTia Work events in Office applications.
        /// </summary>
        public virtual global::daldaTia.iwObjects.WEvents WSEvents
        {
            get { return _wsEvents; }
        }

        /// <summary>
        /// Gets whether the backstage view is visible or not.
        /// </summary>
        public bool BackStageVisible
        {
            get
            {
                // The getter computes the value, while the setter stores an override that later
                // reads return unchanged.
                return GetBackstageVisible();
            }
            set
            {
                _backstageVisibile = value;
            }
        }

        /// <summary>
        /// Gets files count managed by this object and tobe...
        /// </summary>
        public int FilesTobeClosedCount
        {
            // Returns zero when the timer mode is off, because _aFilesNeed2Close is never created
            // in that mode.
            get { return _aFilesNeed2Close?.Count ?? 0; }
        }
        public object LastActiveFile { get; set; }
        public string LastActiveFileName { get; set; }

        /// <summary>
        /// Override set through BackStageVisible; null means visibility is derived from the
        /// open-file count.
        /// </summary>
        private bool? _backstageVisibile;
        private bool GetBackstageVisible()
        {
            if (_backstageVisibile.HasValue)
            {
                return _backstageVisibile.Value;
            }
            // With no override, the backstage counts as visible when no files are open or no
            // Office wrapper exists. For example, GetFileCount returning 2 gives false, and a null
            // OfficeApplication gives a null count and so true.
            int? count = OfficeApplication?.GetFileCount(true);
            return count == null || count.Value == 0;
        }

        /// <summary>
        /// Falls back to the preferred server when none is passed, and returns CONNECTION_INVALID
        /// if the local server is still null.
        /// </summary>
        public virtual global::daldaTia.IWInterfaces.IWEnumConnectionMode ConnectionMode(global::daldaTia.IWInterfaces.IWDaldaTiaServer server = null)
        {
            if (null == server)
            {
                server = ServerMgr.PreferredServer;
            }
            if (null == server)
            {
                this.SnapConnectOnDemand();
            }
            if (null == server)
            {
                return global::daldaTia.IWInterfaces.IWEnumConnectionMode.CONNECTION_INVALID;
            }
            if (server.IsConnected == global::daldaTia.IWInterfaces.IWEnumConnectionMode.DISCONNECTED)
            {
                // For a disconnected server, IsServerReachable runs first and its result is
                // discarded; IsConnected is then read again and returned.
                IsServerReachable(server);
            }
            return server.IsConnected;
        }

        /// <summary>
        /// Gets the daldaTia server by file
        /// </summary>
        /// <param name="file">Full file name</param>
        /// <returns></returns>
        public virtual global::daldaTia.IWInterfaces.IWDaldaTiaServer GetDaldaTiaServerByFile(string file = null)
        {
            // Returns null when the name is empty or the path does not currently exist on disk,
            // before any wrapper is created or cached.
            if (string.IsNullOrEmpty(file) || (FileUtil.FileExists(file) != FileUtil.FileExistResult.fileExisted))
                return null;

            // Always caches the wrapper, so asking for a server also registers the file with the
            // cache manager.
            Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile = GetOrAddWAddinFile(null, file, true);

            Com.daldaTia.IWAddinInterfaces.IWAddinFileCache cachedFile = addinFile as Com.daldaTia.IWAddinInterfaces.IWAddinFileCache;
            // For cache-backed wrappers, the cached Office document is released before the server
            // is read.
            if (addinFile is Com.daldaTia.IWAddinInterfaces.IWAddinFileCache)
                cachedFile.DisposeCachedOfficeDocument();

            // A server on the WDocument wins over the drive document's profile server; if neither
            // is present the result is null.
            var wd = addinFile?.WDocument;
            if (wd != null)
            {
                return wd.Server;
            }

            var driveDoc = addinFile?.DriveDocument;
            if (driveDoc == null) return null;
            var doc = driveDoc.DocumentProfile;
            if (doc != null)
            {
                return doc.Server;
            }
            return null;
        }

        /// <summary>
        /// Gets daldaTia document model object from MS Office object model object by file passthrough.
        /// </summary>
        /// <param name="offObject"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public global::daldaTia.IWInterfaces.IWDocument GetWDocumentFromObject(Object offObject, string file, bool addCache = true)
        {
            // Same lookup as GetDaldaTiaServerByFile, except that the caller controls caching and
            // receives the document itself; a null wrapper yields null.
            Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile = this.GetOrAddWAddinFile(offObject, file, addCache);

            Com.daldaTia.IWAddinInterfaces.IWAddinFileCache cachedFile = addinFile as Com.daldaTia.IWAddinInterfaces.IWAddinFileCache;
            if (cachedFile != null)
                cachedFile.DisposeCachedOfficeDocument();
            return addinFile?.WDocument;
        }

        /// <summary>
        /// Gets a wrapper of the daldaTia file from Office object model.
        /// </summary>
        /// <param name="offObject">Each Office object represents a file object: Word Inspector/Recent/MRU iterator object</param>
        /// <param name="file">Any file event with its name</param>
        /// <returns></returns>
        public Com.daldaTia.IWAddinInterfaces.IWAddinFile GetOrAddWAddinFile(object offObject, string file)
        {
            // Convenience overload that always caches the wrapper.
            return GetOrAddWAddinFile(offObject, file, true);
        }

        /// <summary>
        /// Gets a wrapper of the daldaTia file from Office object model.
        /// </summary>
        /// <param name="offObject">Each Office object represents a file object: Word Inspector/Recent/MRU iterator object</param>
        /// <param name="file">Any file event with its name</param>
        /// <returns></returns>
        public virtual Com.daldaTia.IWAddinInterfaces.IWAddinFile GetOrAddWAddinFile(object offObject, string file, bool addCache)
        {
            // The cache manager decides whether an existing wrapper is reused or a new one is
            // built, and uses addCache to decide whether it is stored.
            return _wCachedFileManager.GetOrAddWAddinFile(offObject, file, addCache);
        }

        public virtual bool IsServerReachableByFile(string file = null, bool canRefreshUI = true, bool refreshToken = true)
        {
            // If the file is missing, GetDaldaTiaServerByFile yields null and that null server is
            // passed on to IsServerReachable.
            return IsServerReachable(GetDaldaTiaServerByFile(file), canRefreshUI, refreshToken);
        }

        public virtual bool IsServerReachableByFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile file)
        {
            // Defaults both UI refresh and token refresh to true.
            return IsServerReachableByFile(file, true, true);
        }

        public virtual bool IsServerReachableByFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile file, bool canRefreshUI)
        {
            // Defaults token refresh to true.
            return IsServerReachableByFile(file, canRefreshUI, true);
        }

        public virtual bool IsServerReachableByFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile file, bool canRefreshUI, bool refreshToken)
        {
            // Only cache-backed wrappers expose CachedWDocument; any other wrapper, or one without
            // a cached document, falls back to the preferred server.
            var wFile = file as Com.daldaTia.IWAddinInterfaces.IWAddinFileCache;
            global::daldaTia.IWInterfaces.IWDaldaTiaServer server = null;
            if (file is Com.daldaTia.IWAddinInterfaces.IWAddinFileCache)
            {
                var wDoc = wFile.CachedWDocument;
                if (wDoc != null)
                {
                    server = wDoc.Server;
                }
            }
            if (server == null)
            {
                server = ServerMgr.PreferredServer;
            }
            return IsServerReachable(server, canRefreshUI, refreshToken);
        }

        private void FireChangeEvent(object sender, EventArgs e)
        {
            // Posts rather than sends, so the caller returns at once and the ribbon work runs
            // later on the captured UI context.
            SendOrPostCallback callback = FireChangeEventCallback();
            _syncContext.Post(callback, null);
        }

        private SendOrPostCallback FireChangeEventCallback()
        {
            return new SendOrPostCallback((x) =>
            {
                Log.Debug("ThisAddIn FireChangeEvent");
                // A null OfficeApplication makes false == null false, so the callback still
                // proceeds; it stops only when the host explicitly reports Visible as false.
                if ((_bInsideEventHandler == true) || (false == OfficeApplication?.Visible))
                    return; // Prevent reentrance. //
                try
                {
                    _bInsideEventHandler = true;
                    // Ribbon invalidation is skipped while the backstage is visible, so backstage
                    // operations are not interrupted by refreshes.
                    if (!BackStageVisible) // especially in Backstage use, disable ribbon refreshing to allow operations
                    {
                        this.InvalidatedaldaTiaRibbonControls();
                    }
                    // Close mechanism with timer requested
                    if (_handleCloseWithTimer)
                    {
                        // considering change event a trigger to act on pending files, check if there are any files to be acted on
                        if (_aFilesNeed2Close.Count > 0)
                        {
                            // In timer mode a change event also drains pending closes at once
                            // rather than waiting for the next 500 ms tick, calling
                            // OnHandlingPendingFiles with false.
                            OnHandlingPendingFiles(false);
                        }
                    }
                }
                catch (Exception ex)
                { global::daldaTia.iwObjects.WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.HANDLED, ex, "FireChangeEvent"); }
                finally
                {
                    // Cleared in finally, so an exception logged by the catch block does not leave
                    // later change events blocked.
                    _bInsideEventHandler = false;
                }
            });
        }

        /// <summary>
        /// An indicator that a file needs to get closed for releasing the file lock
        /// </summary>
        /// <param name="addinFile"></param>
        public virtual void MonitorFiles2Close(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            // A null file is ignored before any tracing or locking.
            if (addinFile == null)
                return;

            global::daldaTia.Utilities.Log.TraceEnter();
            lock (_thisLock)
            {
                if (_handleCloseWithTimer)
                {
                    // Stops the scheduler while the dictionary changes and restarts it only if
                    // entries remain. A path that does not exist on disk is not added, yet earlier
                    // pending entries still restart the timer.
                    _monitorFileCloseTimer.Stop();
                    if (!string.IsNullOrEmpty(addinFile.FullName) &&
                        (global::daldaTia.Utilities.FileUtil.FileExists(addinFile.FullName) ==
                         global::daldaTia.Utilities.FileUtil.FileExistResult.fileExisted))
                    {
                        global::daldaTia.Utilities.Log.Debug("Monitor " + addinFile.FullName + " => close!");
                        // Keys are lower-cased invariantly, so two case variants of one path share
                        // one entry and the first wrapper added is kept.
                        string fileName = addinFile.FullName.ToLowerInvariant();
                        if (!_aFilesNeed2Close.ContainsKey(fileName))
                            _aFilesNeed2Close.Add(fileName, addinFile);
                    }

                    if (_aFilesNeed2Close.Count > 0)
                        _monitorFileCloseTimer.Start();
                }
                else
                {
                    // Non-timer mode drops the wrapper from the cache before queueing it, so later
                    // lookups build a fresh wrapper while the worker releases this one.
                    RemoveCachedFile(addinFile);
                    _toReleaseFile.AddFile(addinFile);
                }
            }
            global::daldaTia.Utilities.Log.TraceExit("Trying to close file " + addinFile?.FullName);
        }

        public void RemoveTimerMonitoredFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            if(_handleCloseWithTimer)
            {
                // Stops the close scheduler unconditionally; if the dictionary is already empty or
                // the file is null, it stays stopped.
                _monitorFileCloseTimer.Stop();
                if(_aFilesNeed2Close != null && _aFilesNeed2Close.Count > 0 && addinFile != null)
                {
                    string fileName = addinFile.FullName.ToLowerInvariant();
                    if (!string.IsNullOrEmpty(fileName) && _aFilesNeed2Close.ContainsKey(fileName))
                        _aFilesNeed2Close.Remove(fileName);

                    if (_aFilesNeed2Close.Count > 0)
                    {
                        // Only the first remaining entry's server decides whether ticking resumes.
                        // For example, with two pending files where the first file's server is
                        // unreachable, the timer stays stopped even if the second file's server is
                        // reachable.
                        var document = _aFilesNeed2Close.First().Value?.WDocument ??
                                       _aFilesNeed2Close.First().Value?.DriveDocument?.DocumentProfile;
                        var server = document?.Server;

                        if(_aFilesNeed2Close.Count > 0 && server != null && server.IsReachable && !_blockTimerOnClosingPortableFile)
                            _monitorFileCloseTimer.Start();
                    }
                }
            }

        }

        public void RemoveMonitoredFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            // Only the release worker mode keeps a separate queue to remove from; in timer mode
            // this does nothing.
            if (!_handleCloseWithTimer)
            {
                _toReleaseFile.RemoveFile(addinFile);
            }
        }

        public bool RemoveCachedFile(string fileName)
        {
            // The wrapper removed through the out parameter is discarded; callers learn only
            // whether an entry was removed.
            return _wCachedFileManager.RemoveFromCache(fileName, out Com.daldaTia.IWAddinInterfaces.IWAddinFile file);
        }

        public bool RemoveCachedFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            return _wCachedFileManager.RemoveFromCache(addinFile, out Com.daldaTia.IWAddinInterfaces.IWAddinFile file);
        }

        /// <summary>
        /// An indicator that a file need to be soon deleted after calling its close()
        /// </summary>
        /// <param name="addinFile"></param>
        public virtual void AddFiles2Del(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            // Ignored in non-timer mode. In timer mode the lower-cased path is the key and a
            // duplicate keeps the first wrapper; this method does not take _thisLock.
            if (_handleCloseWithTimer && addinFile != null)
            {
                string fileName = addinFile.FullName.ToLowerInvariant();
                if (!_aFilesNeed2Del.ContainsKey(fileName))
                    _aFilesNeed2Del.Add(fileName, addinFile);
            }
        }

        /// <summary>
        /// Sets the daldaTia ribbon to context
        /// </summary>
        /// <param name="ribbon"></param>
        public virtual void OnRibbonLoaded(Microsoft.Office.Core.IRibbonUI ribbon)
        {
            Log.TraceEnter();
            // Keeps the ribbon reference used for later invalidation.
            _ribbon = ribbon;
            Log.TraceExit();
        }
        #region Office UI Handlers

        public virtual Image GetWControlImage(string ribbonID)
        {
            // Returns null for an empty ID. Otherwise it tries, in order: built-in resource images
            // chosen by ID and filter state, then the command's Picture, then its ImageName as a
            // resource name, and finally its ImageName as a file path.
            if (string.IsNullOrEmpty(ribbonID))
                return null;

            object resImage = null;

            // Only this ID is compared case-insensitively; every other ID below uses exact ordinal
            // equality.
            if (String.Compare(ribbonID, "daldaTia.GetWServers",
                StringComparison.OrdinalIgnoreCase) == 0)
            {
                //to import image from the Resources
                if ((ServerMgr.PreferredServer != null) &&
                    (ServerMgr.PreferredServer.IsConnected == global::daldaTia.IWInterfaces.IWEnumConnectionMode.CONNECTED))
                {
                    resImage =
                      Properties.Resources.ResourceManager.GetObject(
                      @"Connect", System.Globalization.CultureInfo.CurrentUICulture);
                }
                else if ((ServerMgr.PreferredServer != null && ServerMgr.PreferredServer.IsReachable) || ServerMgr.AllServers == null)
                {
                    resImage =
                      Properties.Resources.ResourceManager.GetObject(
                      @"Reachable", System.Globalization.CultureInfo.CurrentUICulture);
                }
                else
                {
                    resImage =
                      Properties.Resources.ResourceManager.GetObject(
                      @"Disconnect", System.Globalization.CultureInfo.CurrentUICulture);
                }
            }

            #region show image in backstage view
            // Radio-style images: an ID is selected when its filter matches the current one, and
            // personal and matter variants share one radio. For example, with BSOpenFilter set to
            // BSViewFilterPersonalLimit, FilterTypeLimit gets rdSelected and FilterTypeAll gets
            // rdUnselected.
            if ((ribbonID == "imGrpOpenInfo.FilterTypeAll" && BSOpenFilter == IWEnumBackStageViewFilter.BSViewFilterPersonalAll)
                 || (ribbonID == "imGrpOpenInfo.FilterTypeLimit" && BSOpenFilter == IWEnumBackStageViewFilter.BSViewFilterPersonalLimit)
                 || (ribbonID == "imGrpOpenInfo.FilterTypeAll" && BSOpenFilter == IWEnumBackStageViewFilter.BSViewFilterAll)
                 || (ribbonID == "imGrpOpenInfo.FilterTypeLimit" && BSOpenFilter == IWEnumBackStageViewFilter.BSViewFilterLimit)
                 || (ribbonID == "imGrpOpenInfo.FilterTypeOffline" && BSOpenFilter == IWEnumBackStageViewFilter.BSViewFilterMatterOffline)
                 || (ribbonID == "imGrpOpenInfo.FilterTypeOffline" && BSOpenFilter == IWEnumBackStageViewFilter.BSViewFilterPersonalOffline)
                 || (ribbonID == "imGrpSaveInfo.FilterTypeAll" && _enumBSSaveViewFilter == IWEnumBackStageViewFilter.BSViewFilterAll)
                 || (ribbonID == "imGrpSaveInfo.FilterTypeLimit" && _enumBSSaveViewFilter == IWEnumBackStageViewFilter.BSViewFilterLimit)
                 || (ribbonID == "imGrpSaveInfo.FilterTypeOffline" && _enumBSSaveViewFilter == IWEnumBackStageViewFilter.BSViewFilterMatterOffline)
                 )
            {
                resImage =
                 Properties.Resources.ResourceManager.GetObject(
                  @"rdSelected", System.Globalization.CultureInfo.CurrentUICulture);
            }
            else if (ribbonID == "imGrpOpenInfo.FilterTypeAll"
                 || ribbonID == "imGrpOpenInfo.FilterTypeLimit"
                 || ribbonID == "imGrpOpenInfo.FilterTypeOffline"
                 || ribbonID == "imGrpSaveInfo.FilterTypeAll"
                 || ribbonID == "imGrpSaveInfo.FilterTypeLimit"
                 || ribbonID == "imGrpSaveInfo.FilterTypeOffline")
            {
                resImage =
                  Properties.Resources.ResourceManager.GetObject(
                  @"rdUnselected", System.Globalization.CultureInfo.CurrentUICulture);
            }

            // Documents is colored for the personal filters and for Invalid, so it is highlighted
            // in the initial state set by the constructor.
            if (ribbonID == "imTopButtons.BrowseDocuments")
            {
                if (BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterPersonalAll
                    || BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterPersonalOffline
                    || BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterPersonalLimit
                    || BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterInvalid)
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"documents_color", System.Globalization.CultureInfo.CurrentUICulture);
                }
                else
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"documents_gray", System.Globalization.CultureInfo.CurrentUICulture);
                }
            }
            else if (ribbonID == "imTopButtons.BrowseFolders" || ribbonID == "imTopSaveButtons.BrowseFolders")
            {
                // On the save side, Folders is colored for WorkFolder and also for Invalid, which
                // makes it the highlighted save button until a save filter is chosen.
                if ((ribbonID == "imTopButtons.BrowseFolders" && BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterWorkFolder)
                    || (ribbonID == "imTopSaveButtons.BrowseFolders" && (_enumBSSaveViewFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterWorkFolder
                    || _enumBSSaveViewFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterInvalid)))
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"folder_color", System.Globalization.CultureInfo.CurrentUICulture);
                }
                else
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"folder_gray", System.Globalization.CultureInfo.CurrentUICulture);
                }
            }
            else if (ribbonID == "imTopButtons.BrowseMatters" || ribbonID == "imTopSaveButtons.BrowseMatters")
            {
                // Matters is colored for All, MatterOffline and Limit on whichever side the ID
                // belongs to; any other filter gives the gray image.
                if ((ribbonID == "imTopButtons.BrowseMatters" && (BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterAll
                    || BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterMatterOffline
                    || BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterLimit))
                    || (ribbonID == "imTopSaveButtons.BrowseMatters" && (_enumBSSaveViewFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterAll
                    || _enumBSSaveViewFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterMatterOffline
                    || _enumBSSaveViewFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterLimit)))
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"matters_color", System.Globalization.CultureInfo.CurrentUICulture);
                }
                else
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"matters_gray", System.Globalization.CultureInfo.CurrentUICulture);
                }
            }
            else if (ribbonID == "imTopButtons.BrowseFavorites")
            {
                if (BSOpenFilter == Com.daldaTia.IWAddinInterfaces.IWEnumBackStageViewFilter.BSViewFilterFavorites)
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"favorites_color", System.Globalization.CultureInfo.CurrentUICulture);
                }
                else
                {
                    resImage =
                        Properties.Resources.ResourceManager.GetObject(
                        @"favorites_gray", System.Globalization.CultureInfo.CurrentUICulture);
                }
            }
            else if (ribbonID == "imGrpOpenInfo.Reload" || ribbonID == "imGrpSaveInfo.Reload")
            {
                resImage =
                  Properties.Resources.ResourceManager.GetObject(
                  @"Reload", System.Globalization.CultureInfo.CurrentUICulture);
            }
            #endregion

            // Let's obtain the image from the resources stored the particular commands
            if (resImage != null)
            {
                // Let's obtain the image from the resources stored the particular command

                Image imageQuick = null;

                // An Icon is converted to a bitmap. Any other resource object is cast to Bitmap
                // and throws if it is some other type. The bitmap is made transparent in place.
                Icon iconQuick = resImage as Icon;
                if (null != iconQuick) // Image based
                {
                    imageQuick = iconQuick.ToBitmap();
                }
                else
                {
                    Bitmap bitmapQuick = (Bitmap)resImage;

                    bitmapQuick.MakeTransparent();
                    imageQuick = bitmapQuick;
                }

                // A built-in resource image ends the search, so no command lookup happens for
                // these IDs.
                return imageQuick;
            }

            Image image = null;

            Com.daldaTia.IWAddinInterfaces.IWAddinBaseInterface3 aCommand = GetCommandByID(ribbonID, false);

            // An ID with no registered command yields null.
            if (null == aCommand) return null;

            SetBaseInterface(ref aCommand, false, false);

            // An explicit Picture takes precedence over ImageName.
            if (null != aCommand.Picture)
                return aCommand.Picture as Image;

            if (!String.IsNullOrWhiteSpace(aCommand.ImageName))
            {
                // Let's obtain the image from the resources stored the particular command
                resImage =
                    Properties.Resources.ResourceManager.GetObject(
                    aCommand.ImageName, System.Globalization.CultureInfo.CurrentUICulture);

                // A name that is not found in the resources falls through to the file-path check
                // below.
                if (resImage != null)
                {
                    // Let's obtain the image from the resources stored the particular command

                    Icon icon = resImage as Icon;
                    if (null != icon) // Image based
                    {
                        image = icon.ToBitmap();
                    }
                    else
                    {
                        Bitmap bitmap = (Bitmap)resImage;

                        bitmap.MakeTransparent();
                        image = bitmap;
                    }
                    return image;
                }
            }

            // File.Exists returns false for a null or empty ImageName, so commands without an
            // image name end with null.
            if ((image == null) && System.IO.File.Exists(aCommand.ImageName))
            {
                Log.Debug("ribbonID : " + ribbonID + ", get image from file : " + aCommand.ImageName + ".");
                // Loads the image from disk when ImageName is a path to an existing file instead
                // of a resource name.
                image = Image.FromFile(aCommand.ImageName);
            }
            return image;
        }
        #endregion Office UI Handlers
    }
}
