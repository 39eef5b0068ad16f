/*
 * Runs the Office backstage Open and Save pages for a document-management server. Each ribbon
 * callback first rebuilds the open menu for the chosen filter when the connection mode and server
 * reachability allow it. It then asks up to three wrapper menus in a fixed order (recent
 * documents, recent workspaces, tool buttons) and returns the first answer a wrapper marks as
 * found. The public UpdateOpenMenu picks a portable or an online browse command and builds
 * per-application open filters. It fills the matching wrapper from the background request cache
 * when that cache returns a usable result, and by running the command directly otherwise. If the
 * "backstageView/CacheObjects" option is on, a background task monitors queued requests:
 * InitializeView queues them, InvalidateView and InvalidateCurrentView clear or drop cache
 * entries, OnShutDown stops adding and waits for the task, and DisposeObject then disposes the
 * request holder.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinExtension.Properties;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Work specific implementation for backstage view wizard control interface implementaions
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("AA84E206-8CE4-4886-9FD5-63B9A5761D33")]
    [System.Runtime.InteropServices.ProgId("Com.daldaTia.iwAddinExtension.WAddinBackstageView")]
    [System.Reflection.DefaultMember("Name")]
    public class WAddinBackstageView : WAddinBaseCommand, IWAddinBackstageView
    {
        /// <summary>
        /// Number of days used when requesting workspace lists
        /// </summary>
        private const int DEFAULT_MATTERWORKLISTNUMBEROFDAYS = 30;
        /// <summary>
        /// Maximum number of items shown in a list
        /// </summary>
        private const int DEFAULT_MAXNUMBEROFITEMS = 40;

        /// <summary>
        /// Consulted first by every ribbon callback that delegates; its found flag decides whether
        /// the later wrappers are asked at all.
        /// </summary>
        private readonly BackstageViewOpenRecentDocumentsMenu m_openMenuRecentDocs;
        /// <summary>
        /// Consulted second, only when the documents wrapper did not claim the control id.
        /// </summary>
        private readonly BackstageViewOpenRecentWorkspacesMenu m_openMenuRecentWorkspaces;
        /// <summary>
        /// Consulted last, and only by the label, visibility, image and action callbacks; the tip
        /// and help-text callbacks never reach it.
        /// </summary>
        private readonly BackstageViewOpenToolbuttonsMenu m_openMenuButtons;
        /// <summary>
        /// Command used to load objects when the cache is off or misses; UpdateOpenMenu swaps it
        /// between WPortableBrowseCmd and WRequestOnlineObjectsCmd, and the workspace branches cast
        /// it to IWRequestObjects.
        /// </summary>
        private IWCommand _browseCmd;
        /// <summary>
        /// Filter the menus were last built for. It is set as the last step of the public
        /// UpdateOpenMenu and reset to BACKSTAGE_FILTER_NONE by the invalidate methods, which
        /// forces the next callback to rebuild.
        /// </summary>
        private IWEnumBackStageViewFilter _curFilter;
        /// <summary>
        /// Each application has a pair of filter objects: the plain one is built for online filters
        /// with preferPropertiesFilter true, the Ext one for portable filters with it false. Either
        /// is rebuilt when its Server is not the same object as _server.
        /// </summary>
        private WordOpenFilters _wdFilter;
        private WordOpenFilters _wdExtFilter;
        private ExcelOpenFilters _xlFilter;
        private ExcelOpenFilters _xlExtFilter;
        private PowerPointOpenFilters _pptFilter;
        private PowerPointOpenFilters _pptExtFilter;
        private VisioOpenFilters _visFilter;
        private VisioOpenFilters _visExtFilter;
        private ProjectOpenFilters _pjFilter;
        private ProjectOpenFilters _pjExtFilter;
        /// <summary>
        /// Server the menus and filter lists were last built against; compared by reference with
        /// PreferredServer to detect a server change.
        /// </summary>
        private IWDaldaTiaServer _server;
        /// <summary>
        /// Captions taken from _server and handed to both list wrappers; null while no server is
        /// bound.
        /// </summary>
        protected IWCaptionInfos _captionInfos;
        /// <summary>
        /// Created only when caching is enabled, so it is null otherwise; every method that touches
        /// it first checks _handleBackstageCache or null.
        /// </summary>
        private readonly ToRequestWObjects _toRequestWObjects;
        /// <summary>
        /// Background task running the request monitor; OnShutDown waits on it, and it stays null
        /// when caching is off.
        /// </summary>
        private readonly Task _requestTask;
        /// <summary>
        /// Filter list used for the document prefetch. InitializeView fills it on first use and
        /// then reuses it, so it ends up referring to the filter object's own FilterList.
        /// </summary>
        private List<string> onlineOpenFilters;
        /// <summary>
        /// Read once in the constructor, so changing the option later does not switch caching on or
        /// off for this instance.
        /// </summary>
        private readonly bool _handleBackstageCache;
        /// <summary>
        /// Throttles lookups of the server manager's preferred server; see PreferredServerCache.
        /// </summary>
        private readonly PreferredServerCache preferredServerCache = new PreferredServerCache();

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public WAddinBackstageView()
        {
            // Work Open and Save recent document menu. 
            // Wrappers for most frequest controls for performace reasons
            this.m_openMenuRecentDocs = new BackstageViewOpenRecentDocumentsMenu( ) { Container = this };

            // Work Open and Save recent workspaces menu
            // Wrappers for most frequest controls for performace reasons
            this.m_openMenuRecentWorkspaces = new BackstageViewOpenRecentWorkspacesMenu( ) { Container = this };

            // Work Open and Save Buttons. 
            // Work frequest controls wrapper for performace reasons
            this.m_openMenuButtons = new BackstageViewOpenToolbuttonsMenu( ) { Container = this };
            this._server = null;
            this._wdFilter = null;
            this._wdExtFilter = null;
            this._xlFilter = null;
            this._xlExtFilter = null;
            this._pptFilter = null;
            this._pptExtFilter = null;
            this._visFilter = null;
            this._visExtFilter = null;
            this._pjFilter = null;
            this._pjExtFilter = null;
            this._captionInfos = null;
            // The caching option decides whether a request holder and its monitor task exist at
            // all.
            _handleBackstageCache = CheckHandleCache();
            if (_handleBackstageCache)
            {
                _toRequestWObjects = new ToRequestWObjects();
                // Starts the monitor loop on a thread-pool task straight away, so requests queued
                // later by InitializeView are handled in the background while ribbon callbacks
                // keep running on the caller's thread.
                _requestTask = Task.Factory.StartNew(() =>
                {
                    _toRequestWObjects.MonitorRequestObjects();
                });
            }
        }

        #endregion Constructors

        #region PreferredServer cache class

        /// <summary>
        /// Every read goes through the five-second cache. If a server is fetched at t=0s, a read at
        /// t=3s returns the same object, while a read at t=6s resets the cache, fetches again and
        /// stores 6s as the refresh time.
        /// </summary>
        public IWDaldaTiaServer PreferredServer { get => preferredServerCache.PreferredServer; }

        /// <summary>
        /// Boolean option "CacheObjects" in the "backstageView" section of the server manager
        /// options, defaulting to false when absent.
        /// </summary>
        private bool CheckHandleCache()
        {
            return WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options, "backstageView", "CacheObjects", false);
        }

        /// <summary>
        /// True only when a preferred server exists and its last recorded status is Reachable; this
        /// reads the stored status and does not probe the server.
        /// </summary>
        private bool IsReachable
        {
            get
            {
                IWDaldaTiaServer server = PreferredServer;
                return server != null && server.LastReachableStatus == IWServerReachableStatus.Reachable;
            }
        }

        /// <summary>
        /// Holds the preferred server for a short window so frequent ribbon callbacks do not ask
        /// the server manager each time.
        /// </summary>
        private class PreferredServerCache
        {
            readonly object preferredServerLock = new object();
            IWDaldaTiaServer cachedPreferredServer;
            /// <summary>
            /// DateTime.MinValue makes the very first check see a huge elapsed time, so the first
            /// read always fetches.
            /// </summary>
            DateTime lastRefreshTime = DateTime.MinValue;

            /// <summary>
            /// Refresh is due only when strictly more than five seconds have passed; at exactly 5.0
            /// seconds the cached value is kept.
            /// </summary>
            bool IsTimeToRefresh()
            {
                bool isTimeToRefresh = false;

                if ((DateTime.Now - lastRefreshTime).TotalSeconds > 5)
                {
                    isTimeToRefresh = true;
                }
                else
                {
                    isTimeToRefresh = false;
                }
                return isTimeToRefresh;
            }

            /// <summary>
            /// Lazily fetches the preferred server under the lock and stamps the refresh time only
            /// when a fetch happens.
            /// </summary>
            IWDaldaTiaServer CachedPreferredServer
            {
                get
                {
                    lock (preferredServerLock)
                    {
                        Log.TraceEnter(0);

                        // If the server manager returns null, the field stays null, so every later
                        // read asks it again until a server is returned.
                        if (cachedPreferredServer == null)
                        {
                            cachedPreferredServer = WServerMgr.Instance.PreferredServer;
                            lastRefreshTime = DateTime.Now;
                        }
                        // Traces the server's display name, or an empty string when there is no
                        // server.
                        Log.TraceExit(cachedPreferredServer?.Display_name ?? "", 0);

                        return cachedPreferredServer;
                    }
                }
            }

            /// <summary>
            /// Drops the cached server under the same lock that the getter uses, so a reset cannot
            /// interleave with a fetch and its timestamp.
            /// </summary>
            void ResetPreferredServer()
            {
                Log.TraceEnter(0);
                lock (preferredServerLock)
                {
                    cachedPreferredServer = null;
                }
                Log.TraceExit(0);
            }

            /// <summary>
            /// Checks the age first and resets if it is stale, then reads through
            /// CachedPreferredServer, which refetches after a reset.
            /// </summary>
            public IWDaldaTiaServer PreferredServer
            {
                get
                {
                    if (IsTimeToRefresh())
                    {
                        ResetPreferredServer();
                    }
                    return CachedPreferredServer;
                }
            }
        }
        #endregion
        #region Override

        /// <summary>
        /// Ribbon control callback for DMS connection mode
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                // Without a preferred server the base class decides; otherwise the server's
                // IsConnected value serves as the connection mode.
                IWDaldaTiaServer server = PreferredServer;
                return (server == null) ? base.ConnectionMode : server.IsConnected;
            }
        }

        #endregion
        /// <summary>
        /// Ribbon control callback for controls' label
        /// </summary>
        /// <param name="ribbonControlId">ribbon control Id</param>
        /// <param name="filterSelectionIdx">ribbon control callback </param>
        /// <returns>label text</returns>
        public virtual string GetControlLabel( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            // When the mode allows it, the menu is rebuilt before the lookup so the wrappers
            // answer from current data. The lookup itself runs regardless of the mode check.
            string label = string.Empty;

            // Update the Open Menu if required
            if ( IsSupportedMode( ConnectionMode, IsReachable, filterSelectionIdx ) )
            {
                this.UpdateOpenMenu(ribbonControlId, filterSelectionIdx);
            }

            bool found = false;

            // The found flag is passed by reference; once a wrapper sets it, the label from that
            // wrapper is returned and the later wrappers are not asked.
            label = this.m_openMenuRecentDocs.GetControlLabel(ribbonControlId, filterSelectionIdx, ref found);
            if (found)
            {
                return label;
            }

            label = this.m_openMenuRecentWorkspaces.GetControlLabel(ribbonControlId, filterSelectionIdx, ref found);
            if (found)
            {
                return label;
            }

            // Last resort: whatever the buttons wrapper returns is the label, even if it did not
            // claim the id.
            label = this.m_openMenuButtons.GetControlLabel(ribbonControlId, ref found);

            return label;
        }

        /// <summary>
        /// Decides whether a callback may rebuild the menu. NONE never qualifies. OFFLINE and
        /// LOGINREQ modes qualify with any other filter, and so do the two filters IsOfflineFilter
        /// accepts in any mode. Other filters need AUTO or ONLINE mode plus a reachable server.
        /// Example: ONLINE, unreachable, OPEN_MYMATTERS gives false; the same with
        /// OPEN_RECENT_DOCUMENT gives true.
        /// </summary>
        private bool IsSupportedMode(IWEnumConnectionMode connectionMode, bool isReachable, IWEnumBackStageViewFilter filterSelectionIdx)
        {
            if (filterSelectionIdx == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_NONE)
            {
                return false;
            }
            if (connectionMode == IWEnumConnectionMode.IW_CONNECTION_OFFLINE || connectionMode == IWEnumConnectionMode.IW_CONNECTION_LOGINREQ)
            {
                return true;
            }
            if (IsOfflineFilter(filterSelectionIdx))
            {
                return true;
            }
            if ((connectionMode == IWEnumConnectionMode.IW_CONNECTION_AUTO || connectionMode == IWEnumConnectionMode.IW_CONNECTION_ONLINE) && isReachable && !IsOfflineFilter(filterSelectionIdx))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Initialize backstage view wizard
        /// </summary>
        /// <param name="browseObjectType">the type of wobject to create and cache</param>
        public void InitializeView(IWEnumBrowseObjectType browseObjectType)
        {
            // Does nothing when caching is off or no object type is given.
            if (_toRequestWObjects == null || browseObjectType == IWEnumBrowseObjectType.BROWSE_OBJ_NONE)
            {
                return;
            }
            // Binds _server lazily; once bound, this method does not compare it again with the
            // current preferred server.
            if (_server == null)
            {
                _server = PreferredServer;
                if (_server == null)
                {
                    return;
                }
            }
            // A disconnected server gets one auto-login attempt; a non-zero result abandons the
            // prefetch without queuing anything.
            if (!_server.Connected)
            {
                int sts;
                string answerMessage;
                if (_server.AutoLogin(out sts, out answerMessage, true) != 0)
                {
                    return;
                }
            }
            // create and cache wobjects
            if (browseObjectType == IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC) // get all supported filters
            {
                // The filter list is computed once. If ApplicationName matches no known
                // application the list stays null, so the next call tries again.
                if (this.onlineOpenFilters == null)
                {
                    GetOpenFilters( ref onlineOpenFilters );
                }
                if (onlineOpenFilters != null && onlineOpenFilters.Count > 0)
                {
                    // Document prefetch uses the online filter set and is marked online only when
                    // the server's last status is Reachable; an empty filter list queues nothing.
                    _toRequestWObjects.TryAddRequest(IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC, onlineOpenFilters, _server.LastReachableStatus == IWServerReachableStatus.Reachable);
                }
            }
            else
            {
                // Every other object type is queued without filters and marked online.
                _toRequestWObjects.TryAddRequest(browseObjectType, null, true);
            }
        }
        public void InvalidateView(bool refreshCache=false)
        {
            // Clearing the remembered filter makes the next ribbon callback rebuild the menu even
            // for the same filter.
            _curFilter = IWEnumBackStageViewFilter.BACKSTAGE_FILTER_NONE;
            if (_handleBackstageCache)
            {
                if (_server == null)
                {
                    _server = PreferredServer;
                    if (_server == null)
                    {
                        return;
                    }
                }
                if (!_server.Connected)
                {
                    // Auto-login is tried unless the server was last seen NotReachable; on success
                    // the cache is cleared because its entries belong to the disconnected state.
                    if (_server.LastReachableStatus != IWServerReachableStatus.NotReachable)
                    {
                        int sts;
                        string answerMessage;
                        if (_server.AutoLogin(out sts, out answerMessage, true) != 0)
                        {
                            // A failed auto-login returns before refreshCache is considered, so no
                            // prefetch is queued.
                            return;
                        }
                        _toRequestWObjects.ClearCache();
                    }
                }
                if( refreshCache)
                {
                    // A forced refresh empties the cache and immediately queues a new document
                    // prefetch.
                    _toRequestWObjects.ClearCache();
                    InitializeView( IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC );
                }
            }
        }

        public void InvalidateCurrentView()
        {
            // The current filter is captured before the reset so that the cache entry for the page
            // just shown can be removed.
            IWEnumBackStageViewFilter curFilter = _curFilter;
            _curFilter = IWEnumBackStageViewFilter.BACKSTAGE_FILTER_NONE;
            if (_handleBackstageCache)
            {
                if (_server == null)
                {
                    _server = PreferredServer;
                    if (_server == null)
                    {
                        return;
                    }
                }

                if (!_server.Connected)
                {
                    // Unlike InvalidateView, auto-login here is attempted only when the server was
                    // last seen NotReachable, and success clears the whole cache.
                    if (_server.LastReachableStatus == IWServerReachableStatus.NotReachable)
                    {
                        int sts;
                        string answerMessage;
                        if (_server.AutoLogin(out sts, out answerMessage, true) != 0)
                        {
                            return;
                        }
                        // end one cycle offline mode. start another cycle online
                        _toRequestWObjects.ClearCache();
                    }
                }
                bool onlineReuest;
                // Translates the captured filter into the cache key. A filter of NONE, for example
                // when no menu was built since the last invalidation, maps to BROWSE_OBJ_NONE and
                // is passed on as is.
                IWEnumBrowseObjectType browseObjectType = GetBrowseObjectType(curFilter, out onlineReuest);
                _toRequestWObjects.TryRemoveCache(browseObjectType, onlineReuest);
            }
        }

        /// <summary>
        /// The online flag starts as the inverse of IsOfflineFilter. OPEN_RECENT_DOCUMENT yields
        /// WSDOC with false, while OPEN_RECENT_ALLOPEN_DOCUMENT yields WSDOC with true. Filters not
        /// listed, including NONE, yield BROWSE_OBJ_NONE.
        /// </summary>
        private IWEnumBrowseObjectType GetBrowseObjectType(IWEnumBackStageViewFilter curFilter, out bool onlineReuest)
        {
            onlineReuest = !IsOfflineFilter(curFilter);
            IWEnumBrowseObjectType browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_NONE;
            switch (curFilter)
            {
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_DOCUMENT:
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT:
                    browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC;
                    break;
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_DOCUMENTS:
                    browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEDOCUMENTS;
                    break;
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_WORKSPACE:
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_WORKSPACE:
                    browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_WSPFAVORITES;
                    break;
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_ALL_WORKSPACES:
                    browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_MYFAVORITES;
                    break;
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_MYMATTERS:
                    browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_MYWORKSPACE;
                    break;
                case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_WORKSPACE:
                    browseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEWORKSPACE;
                    // Offline workspaces are forced to an offline key, overriding the initial
                    // IsOfflineFilter result.
                    onlineReuest = false;
                    break;
            }
            return browseObjectType;
        }

        public void OnShutDown()
        {
            // Empties all three wrappers before stopping the background work.
            m_openMenuRecentDocs.Clear();
            m_openMenuRecentWorkspaces.Clear();
            m_openMenuButtons.Clear();
            if (_handleBackstageCache)
            {
                try
                {
                    // Signals that no more requests will be added, then blocks until the monitor
                    // task returns. Any exception from either step is published to the cloud log
                    // rather than thrown.
                    _toRequestWObjects.CompleteAdding();
                    Task.WaitAll(_requestTask);
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.AddIn, e, "OnShutDown");
                }
            }
        }
        /// <summary>
        /// Disposes the request holder and ignores any exception from that, then disposes the base
        /// command. OnShutDown is the method that waits for the task using this holder.
        /// </summary>
        public void DisposeObject()
        {
            if (_handleBackstageCache)
            {
                try
                {
                    this._toRequestWObjects.Dispose();
                }
                catch 
                {
                }
            }
            base.Dispose();
        }

        ///The callback handlers will call the appropriate UpdateOpenMenu methods
        /// which then delegate control to the UpdateOpenMenu methods of the 
        /// wrapper classes
        /// <summary>
        /// Update backstage view wizard open menu
        /// </summary>
        /// <param name="filterSelectionIdx"></param>
        public void UpdateOpenMenu( IWEnumBackStageViewFilter filterSelectionIdx )
        {
            // The documents wrapper needs the host application name before it is cleared or
            // filled.
            this.m_openMenuRecentDocs.ApplicationName = ApplicationName;

            // A change of preferred server rebinds _server and reloads captions; with no server
            // the captions become null.
            if (ReferenceEquals(_server, PreferredServer) == false)
            {
                _server = PreferredServer;
                _captionInfos = _server?.Captions;
            }

            // The two filters IsOfflineFilter accepts are handled as portable: portable command,
            // Ext filter objects and portable feature checkpoints.
            bool isPortable = IsOfflineFilter(filterSelectionIdx);

            if( isPortable )
            {
                // The command is replaced only when its kind does not match. Moving from
                // OPEN_RECENT_DOCUMENT to OPEN_RECENT_ALLOPEN_DOCUMENT swaps in a new
                // WRequestOnlineObjectsCmd, while staying among online filters keeps the instance.
                if( ! ( this._browseCmd is WPortableBrowseCmd ) )
                {
                    this._browseCmd = new WPortableBrowseCmd();
                }
            }
            else
            {
                if (this._browseCmd == null || (this._browseCmd is WPortableBrowseCmd))
                {
                    this._browseCmd = new WRequestOnlineObjectsCmd();
                }
            }
            List<string> curOpenFilters = new List<string>();
            // GetOpenFilters may replace this fresh list with the filter object's own FilterList
            // through the ref parameter.
            GetOpenFilters( ref curOpenFilters, isPortable );

            this._browseCmd.IsUIVisible = this.IsUIVisible;
            // The command is reinitialised with the current context items on every rebuild, before
            // any branch uses it.
            this._browseCmd.Initialize( this.ContextItems );
            switch (filterSelectionIdx)
            {
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_DOCUMENT:
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT:
            {
                    // Portable and online document views report different feature checkpoints.
                    EnumCheckpointEnabledFeature backStageViewFeature = isPortable ? EnumCheckpointEnabledFeature.enum_featurebackstageview_docs_open : EnumCheckpointEnabledFeature.enum_featurebackstageview_docs_open_all;

                    // clear search results
                    this.m_openMenuRecentDocs.Clear();
                    this.m_openMenuRecentDocs.CaptionInfos = _captionInfos;
                    WGlobals.FeatureCheckpoint.EmitOnBegin(backStageViewFeature);
                    bool usedCache = false;
                    if (_handleBackstageCache)
                    {
                        // The cache is looked up by object type, filter list and online flag.
                        // RequestResults reports whether it could use that result; on false the
                        // list is loaded directly.
                        IWRequestResult requestResult = _toRequestWObjects.GetRequestResult(IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC, curOpenFilters, !isPortable);
                        usedCache = m_openMenuRecentDocs.RequestResults(requestResult, backStageViewFeature);
                        // When the cache is consulted, the timestamp shown comes from the cache,
                        // even if the direct load below then overwrites it with the current time.
                        m_openMenuRecentDocs.LastUpdatedTime = _toRequestWObjects.GetLastUpdatdTime(IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC, true);                      
                    }
                    if (!usedCache)
                    {
                        // Direct load of up to 40 documents through the browse command, stamped
                        // with the current time.
                        this.m_openMenuRecentDocs.Update(_browseCmd, curOpenFilters, DEFAULT_MAXNUMBEROFITEMS, IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC, backStageViewFeature);
                        m_openMenuRecentDocs.LastUpdatedTime = DateTime.Now;
                    }
                    break;
                }
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_DOCUMENTS:
            {
                    // Offline documents are never served from the cache; they are loaded directly
                    // each time.
                    WGlobals.FeatureCheckpoint.EmitOnBegin(EnumCheckpointEnabledFeature.enum_featurebackstageview_docs_open_offline);
                    this.m_openMenuRecentDocs.Clear();
                    this.m_openMenuRecentDocs.CaptionInfos = _captionInfos;
                    this.m_openMenuRecentDocs.Update(_browseCmd, curOpenFilters, DEFAULT_MAXNUMBEROFITEMS, IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEDOCUMENTS, EnumCheckpointEnabledFeature.enum_featurebackstageview_docs_open_offline);
                    m_openMenuRecentDocs.LastUpdatedTime = DateTime.Now;
                    break;
                }
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_WORKSPACE:
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_WORKSPACE:
            {
                    // Workspace views use the same wrapper; the cache key carries no filter list.
                    EnumCheckpointEnabledFeature backStageViewFeature = isPortable ? EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open : EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_all;
                    WGlobals.FeatureCheckpoint.EmitOnBegin(backStageViewFeature);
                    this.m_openMenuRecentWorkspaces.Clear();
                    this.m_openMenuRecentWorkspaces.CaptionInfos = _captionInfos;
                    bool usedCache = false;
                    if (_handleBackstageCache)
                    {
                        IWRequestResult requestResult = _toRequestWObjects.GetRequestResult(IWEnumBrowseObjectType.BROWSE_OBJ_WSPFAVORITES, null, !isPortable);
                        usedCache = m_openMenuRecentWorkspaces.RequestResults(requestResult, backStageViewFeature);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = _toRequestWObjects.GetLastUpdatdTime(IWEnumBrowseObjectType.BROWSE_OBJ_WSPFAVORITES, true);
                    }
                    if (!usedCache)
                    {
                        ((IWRequestObjects)_browseCmd).BrowseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_WSPFAVORITES;
                        // Workspace lists cover 30 days and at most 40 items.
                        this.m_openMenuRecentWorkspaces.Update(_browseCmd, null, DEFAULT_MATTERWORKLISTNUMBEROFDAYS, DEFAULT_MAXNUMBEROFITEMS, backStageViewFeature);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = DateTime.Now;
                    }
                    break;
            }
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_ALL_WORKSPACES: //Open MyFavorites
            {
                    WGlobals.FeatureCheckpoint.EmitOnBegin(EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_myfavorites);
                    this.m_openMenuRecentWorkspaces.Clear();
                    this.m_openMenuRecentWorkspaces.CaptionInfos = _captionInfos;
                    bool usedCache = false;
                    if (_handleBackstageCache)
                    {
                        // Favourites are looked up as an online request with no filters.
                        IWRequestResult requestResult = _toRequestWObjects.GetRequestResult(IWEnumBrowseObjectType.BROWSE_OBJ_MYFAVORITES, null, true);
                        usedCache = m_openMenuRecentWorkspaces.RequestResults(requestResult, EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_myfavorites);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = _toRequestWObjects.GetLastUpdatdTime(IWEnumBrowseObjectType.BROWSE_OBJ_MYFAVORITES, true);
                    }
                    if (!usedCache)
                    {
                        ((IWRequestObjects)_browseCmd).BrowseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_MYFAVORITES;
                        this.m_openMenuRecentWorkspaces.Update(_browseCmd, null, DEFAULT_MATTERWORKLISTNUMBEROFDAYS, DEFAULT_MAXNUMBEROFITEMS, EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_myfavorites);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = DateTime.Now;
                    }
                    break;
            }
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_MYMATTERS: //Open MyMatters
            {
                    WGlobals.FeatureCheckpoint.EmitOnBegin(EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_mywork);
                    this.m_openMenuRecentWorkspaces.Clear();
                    this.m_openMenuRecentWorkspaces.CaptionInfos = _captionInfos;
                    bool usedCache = false;
                    if (_handleBackstageCache)
                    {
                        IWRequestResult requestResult = _toRequestWObjects.GetRequestResult(IWEnumBrowseObjectType.BROWSE_OBJ_MYWORKSPACE, null, true);
                        usedCache = m_openMenuRecentWorkspaces.RequestResults(requestResult, EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_mywork);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = _toRequestWObjects.GetLastUpdatdTime(IWEnumBrowseObjectType.BROWSE_OBJ_MYWORKSPACE, true);
                    }
                    if (!usedCache )
                    {
                        ((IWRequestObjects)_browseCmd).BrowseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_MYWORKSPACE;
                        this.m_openMenuRecentWorkspaces.Update(_browseCmd, null, DEFAULT_MATTERWORKLISTNUMBEROFDAYS, DEFAULT_MAXNUMBEROFITEMS, EnumCheckpointEnabledFeature.enum_featurebackstageview_workspaces_open_mywork);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = DateTime.Now;
                    }
                    break;
            }
            case IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_WORKSPACE: //Offline workspace
            {
                    WGlobals.FeatureCheckpoint.EmitOnBegin(EnumCheckpointEnabledFeature.enum_featurebackstageview_offline_workspaces_open);
                    this.m_openMenuRecentWorkspaces.Clear();
                    this.m_openMenuRecentWorkspaces.CaptionInfos = _captionInfos;
                    bool usedCache = false;
                    if (_handleBackstageCache)
                    {
                        // Offline workspaces pass the current filter list and an online flag of
                        // true to the cache lookup.
                        IWRequestResult requestResult = _toRequestWObjects.GetRequestResult(IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEWORKSPACE, curOpenFilters, true);
                        usedCache = m_openMenuRecentWorkspaces.RequestResults(requestResult, EnumCheckpointEnabledFeature.enum_featurebackstageview_offline_workspaces_open);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = _toRequestWObjects.GetLastUpdatdTime(IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEWORKSPACE, true);
                    }
                    if (!usedCache)
                    {
                        ((IWRequestObjects)_browseCmd).BrowseObjectType = IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEWORKSPACE;
                        this.m_openMenuRecentWorkspaces.Update(_browseCmd, curOpenFilters, DEFAULT_MATTERWORKLISTNUMBEROFDAYS, DEFAULT_MAXNUMBEROFITEMS, EnumCheckpointEnabledFeature.enum_featurebackstageview_offline_workspaces_open);
                        m_openMenuRecentWorkspaces.LastUpdatedTime = DateTime.Now;
                    }
                    break;
            }
            }
            // The tool-button wrapper is rebuilt on every menu update, whatever the filter.
            this.m_openMenuButtons.Clear();  //repopulates the dictionary
            this.m_openMenuButtons.Update(null); //no callee data
            // Recorded only after every branch has finished, so if a branch throws, the old filter
            // stays and the next callback tries the rebuild again.
            this._curFilter = filterSelectionIdx;
        }

        /// <summary>
        /// Returns true only for OPEN_RECENT_DOCUMENT and OPEN_RECENT_WORKSPACE; every other
        /// filter, including the explicit offline ones, gives false.
        /// </summary>
        private bool IsOfflineFilter(IWEnumBackStageViewFilter filterSelectionIdx)
        {
            if (filterSelectionIdx == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_DOCUMENT
                || filterSelectionIdx == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_WORKSPACE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the caller's list if there is one. Then it matches the lowercased application
        /// name by substring, in the order word, excel, powerpoint, visio, project, and the first
        /// match wins. For example, "Microsoft Word" becomes "microsoft word" and takes the Word
        /// branch. With an empty or unmatched name the caller keeps its cleared list, or null.
        /// </summary>
        private void GetOpenFilters( ref List<string> openFilters , bool portable=false)
        {
            if( openFilters != null )
            {
                openFilters.Clear();
            }
            if (string.IsNullOrWhiteSpace(ApplicationName))
            {
                return;
            }
            string appName = ApplicationName.ToLowerInvariant();
            if( appName.Contains( "word" ) )
            {
                if( portable == false )
                {
                    // Filter objects are cached per application and mode and rebuilt when the
                    // server differs by reference. The caller's list goes to the constructor, and
                    // then the ref parameter is pointed at the object's FilterList.
                    if (_wdFilter == null || !ReferenceEquals(_wdFilter.Server, _server))
                    {
                        // Online filters for Word set preferPropertiesFilter; the other
                        // applications pass the same choice as their last positional argument.
                        _wdFilter = new WordOpenFilters(_server, Options, false, openFilters, isLoggedIn: true, preferPropertiesFilter: true);
                    }
                    openFilters = _wdFilter.FilterList;
                }
                else
                {
                    if (_wdExtFilter == null || !ReferenceEquals(_wdExtFilter.Server, _server))
                    {
                        _wdExtFilter = new WordOpenFilters( _server, Options, false, openFilters, isLoggedIn:true, preferPropertiesFilter:false);
                    }
                    openFilters = _wdExtFilter.FilterList;
                }
            }
            else if (appName.Contains("excel"))
            {
                if (portable == false)
                {
                    if( _xlFilter == null || !ReferenceEquals(_xlFilter.Server, _server ) )
                    {
                        _xlFilter = new ExcelOpenFilters(_server, Options, false, openFilters, true, true);
                    }
                    openFilters = _xlFilter.FilterList;
                }
                else
                {
                    if( _xlExtFilter == null || !ReferenceEquals(_xlExtFilter.Server, _server ) )
                    {
                        _xlExtFilter = new ExcelOpenFilters(_server, Options, false, openFilters, true, false);
                    }
                    openFilters = _xlExtFilter.FilterList;
                }
            }
            else if (appName.Contains("powerpoint"))
            {
                if (portable == false)
                {
                    if (_pptFilter == null || !ReferenceEquals(_pptFilter.Server, _server))
                    {
                        _pptFilter = new PowerPointOpenFilters(_server, Options, false, openFilters, true, true);
                    }
                    openFilters = _pptFilter.FilterList;
                }
                else
                {
                    if (_pptExtFilter == null || !ReferenceEquals(_pptExtFilter.Server, _server))
                    {
                        _pptExtFilter = new PowerPointOpenFilters(_server, Options, false, openFilters, true, false);
                    }
                    openFilters = _pptExtFilter.FilterList;
                }
            }
            else if (appName.Contains("visio"))
            {
                if (portable == false)
                {
                    if (_visFilter == null || !ReferenceEquals(_visFilter.Server, _server))
                    {
                        _visFilter = new VisioOpenFilters(_server, Options, false, openFilters, true, true);
                    }
                    openFilters = _visFilter.FilterList;
                }
                else
                {
                    if (_visExtFilter == null || !ReferenceEquals(_visExtFilter.Server, _server))
                    {
                        _visExtFilter = new VisioOpenFilters(_server, Options, false, openFilters, true, false);
                    }
                    openFilters = _visExtFilter.FilterList;
                }
            }
            else if (appName.Contains("project"))
            {
                if (portable == false)
                {
                    if (_pjFilter == null || !ReferenceEquals(_pjFilter.Server, _server))
                    {
                        _pjFilter = new ProjectOpenFilters(_server, Options, false, openFilters, true, true);
                    }
                    openFilters = _pjFilter.FilterList;
                }
                else
                {
                    if (_pjExtFilter == null || !ReferenceEquals(_pjExtFilter.Server, _server))
                    {
                        _pjExtFilter = new ProjectOpenFilters(_server, Options, false, openFilters, true, false);
                    }
                    openFilters = _pjExtFilter.FilterList;
                }
            }
        }
        /// <summary>
        /// Ribbon control callback for controls' supertip
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection idx</param>
        /// <returns>wrapped super tip text</returns>
        public virtual string GetControlSupertip( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            string superTip = string.Empty;

            // Unlike the label and visibility callbacks, an unsupported mode returns an empty
            // supertip without asking any wrapper.
            if (!IsSupportedMode(ConnectionMode, IsReachable, filterSelectionIdx))
                return string.Empty;

            this.UpdateOpenMenu(ribbonControlId, filterSelectionIdx);
            bool found = false;

            if (filterSelectionIdx == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_NONE)
            {
                return superTip;
            }

            // Only the two list wrappers are asked; the workspaces result is returned even when it
            // did not claim the id.
            superTip = m_openMenuRecentDocs.GetControlSupertip(ribbonControlId, filterSelectionIdx, ref found);
            if (found)
            {
                return superTip;
            }

            superTip = m_openMenuRecentWorkspaces.GetControlSupertip(ribbonControlId, filterSelectionIdx, ref found);

            return superTip;
        }

        /// <summary>
        /// Ribbon control callback for controls' screen tip
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <returns>screen tip text</returns>
        public virtual string GetControlScreentip( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            // Unsupported modes get an empty screen tip; otherwise the menu is refreshed and the
            // two list wrappers are asked in order.
            if ( !IsSupportedMode( ConnectionMode, IsReachable, filterSelectionIdx ) )
                return string.Empty;

            // Update the Open Menu if required
            this.UpdateOpenMenu( ribbonControlId, filterSelectionIdx );

            string screenTip = string.Empty;
            bool found = false;
            screenTip = this.m_openMenuRecentDocs.GetControlScreentip( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return screenTip;

            screenTip = this.m_openMenuRecentWorkspaces.GetControlScreentip( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return screenTip;

            return screenTip;
        }
        /// <summary>
        /// Ribbon control callback for controls' visibility
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <returns>status</returns>
        public virtual bool GetControlVisible( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            // Update the Open menu if required
            if ( IsSupportedMode( ConnectionMode, IsReachable, filterSelectionIdx ) )
            {
                this.UpdateOpenMenu( ribbonControlId, filterSelectionIdx );
            }

            // Controls that no wrapper claims fall through to the buttons wrapper, whose answer is
            // returned as is.
            bool visible = true;
            bool found = false;

            visible = this.m_openMenuRecentDocs.GetControlVisible( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return visible;

            visible = this.m_openMenuRecentWorkspaces.GetControlVisible( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return visible;

            visible = this.m_openMenuButtons.GetControlVisible( ribbonControlId, ref found );

            return visible;
        }

        /// <summary>
        /// Ribbon control callback for controls' image
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <returns>image</returns>
        public virtual object GetControlImage( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            if ( IsSupportedMode( ConnectionMode, IsReachable, filterSelectionIdx ) )
            {
                this.UpdateOpenMenu( ribbonControlId, filterSelectionIdx );
            }

            // The application name and captions are pushed again before the lookup, so images
            // resolve even when no rebuild happened in this call.
            object image = null;
            bool found = false;

            this.m_openMenuRecentDocs.ApplicationName = ApplicationName;
            m_openMenuRecentDocs.CaptionInfos = _captionInfos;

            image = this.m_openMenuRecentDocs.GetControlImage( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return image;

            m_openMenuRecentWorkspaces.CaptionInfos = _captionInfos;

            image = this.m_openMenuRecentWorkspaces.GetControlImage( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return image;

            image = this.m_openMenuButtons.GetControlImage( ribbonControlId, ref found );

            return image;
        }

        /// <summary>
        /// Ribbon control callback for control enabled
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <returns>status</returns>
        public virtual bool GetControlEnabled( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            bool controlEnabled = true;

            // Only these four filter-type controls can be disabled, and only while the mode is
            // ONLINE or AUTO; every other control reports enabled.
            if ( ribbonControlId == "imGrpOpenInfo.FilterTypeAll" ||
                 ribbonControlId == "imGrpOpenInfo.FilterTypeLimit" ||
                 ribbonControlId == "imGrpSaveInfo.FilterTypeAll" ||
                 ribbonControlId == "imGrpSaveInfo.FilterTypeLimit" )
            {
                //Disable the AllOpen/Recent if PreferredServer is AutoLogin.
                if (ConnectionMode == IWEnumConnectionMode.IW_CONNECTION_ONLINE ||
                ConnectionMode == IWEnumConnectionMode.IW_CONNECTION_AUTO)
                {
                    controlEnabled = false;
                }
            }
            return controlEnabled;
        }

        /// <summary>
        /// Ribbon control callback for control hover help text
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <returns>help text</returns>
        public virtual string GetControlHelperText( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx )
        {
            if ( IsSupportedMode( ConnectionMode, IsReachable, filterSelectionIdx ) )
            {
                this.UpdateOpenMenu( ribbonControlId, filterSelectionIdx );
            }

            string helpText = string.Empty;
            bool found = false;

            helpText = this.m_openMenuRecentDocs.GetControlHelperText( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return helpText;

            helpText = this.m_openMenuRecentWorkspaces.GetControlHelperText( ribbonControlId, filterSelectionIdx, ref found );
            if ( found )
                return helpText;

            return helpText;
        }

        /// <summary>
        /// Ribbon control callback for control toggle pressed or enabled
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <returns>status</returns>
        public virtual bool GetControlPressed( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx)
        {
            // No control is reported as pressed.
            return false;
        }

        /// <summary>
        /// Ribbon control callback for when the control is executed
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        /// <param name="actionParams"> backstage view action parameters</param>
        public virtual void OnControlAction( string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx, out WAddinBackstageViewActionParams actionParams )
        {
            // Neutral defaults are set first, so the caller gets BACKSTAGE_ACTION_NONE and
            // WST_INVALID when no wrapper claims the control.
            actionParams.ActionId = string.Empty;
            actionParams.WSType = WSTypes.WST_INVALID;
            actionParams.WObject = null;
            actionParams.ActionType = IWEnumBackstageViewActions.BACKSTAGE_ACTION_NONE;

            bool found = false;

            // Each wrapper may fill the action parameters and set found; the first claim ends the
            // search.
            this.m_openMenuRecentDocs.OnControlAction( ribbonControlId, filterSelectionIdx, ref actionParams, ref found );
            if ( found )
                return;

            this.m_openMenuRecentWorkspaces.OnControlAction( ribbonControlId, filterSelectionIdx, ref actionParams, ref found );
            if ( found )
                return;

            this.m_openMenuButtons.OnControlAction( ribbonControlId, ref actionParams, ref found );
        }

        /// <summary>
        /// Ribbon control callback for when the control is toggled
        /// </summary>
        /// <param name="ribbonControlId">control ribbon Id</param>
        /// <param name="pressed">Pressed or not</param>
        public virtual void OnControlPressed( string ribbonControlId, bool pressed )
        {
        }
        ///<summary>
        /// Updates the open menu
        /// </summary>
        /// <param name="ribbonControlID">Called by Addin.cs to ensure that content of the backstage control is updated as well as the control callback </param>
        /// <param name="filterSelectionIdx">filter selection index</param>
        private void UpdateOpenMenu(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx)
        {
            // Without a control id nothing is rebuilt.
            if (String.IsNullOrEmpty(ribbonControlId))
            {
                return;
            }
            // Skips the rebuild when the menu was already built for this filter against the same
            // server object.
            if (_curFilter == filterSelectionIdx && ReferenceEquals(_server, PreferredServer) )
            {
                return;
            }
            string recentOpen = "grpBoxWOpen.Recent.IMG.Open";
            string rgcRecentOpen = "grpBoxWOpen.Recent.Open";
            string rgcRecentSave = "grpBoxWSave.Recent.Save";
            string recentImgSave = "grpBoxWSave.Recent.IMG.Save";
            int itemNum = 0;
            // Reads the number after the prefix. For "grpBoxWOpen.Recent.IMG.Open1", the Substring
            // call gives "1" and itemNum becomes 1. A suffix that fails to parse, such as "1x",
            // leaves itemNum at 0.
            if (ribbonControlId.StartsWith(recentOpen))
            {
                int.TryParse(ribbonControlId.Substring(recentOpen.Length), out itemNum);
            }
            else if (ribbonControlId.StartsWith(recentImgSave))
            {
                int.TryParse(ribbonControlId.Substring(recentImgSave.Length), out itemNum);
            }
            else if (ribbonControlId.StartsWith(rgcRecentOpen))
            {
                int.TryParse(ribbonControlId.Substring(rgcRecentOpen.Length), out itemNum);
            }
            else if (ribbonControlId.StartsWith(rgcRecentSave))
            {
                int.TryParse(ribbonControlId.Substring(rgcRecentSave.Length), out itemNum);
            }
            // A rebuild is triggered by separators, the info group controls, a reset filter or the
            // first item of a recent list. Other list items, for example item 12, reuse the menu
            // built by an earlier control.
            if (ribbonControlId.Contains("img.HorizontalSeparator")
            || ribbonControlId.StartsWith("imGrpOpenInfo.FilterTypeAll")
            || ribbonControlId.StartsWith("imGrpOpenInfo")
            || ribbonControlId.StartsWith("imGrpSaveInfo.FilterTypeAll")
            || ribbonControlId.StartsWith("imGrpSaveInfo")
            || _curFilter == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_NONE
            || itemNum == 1)                                       //When including "First Mru item",always has content.
            {
                //Update the Open menu count
                UpdateOpenMenu(filterSelectionIdx);
            }
        }

        /// <summary>
        /// The three document filters read ids from the documents wrapper. Any other filter, NONE
        /// included, reads them from the workspaces wrapper. Ids are joined with single spaces, and
        /// an empty selection gives an empty string.
        /// </summary>
        public string GetSelectedObjectIds()
        {
            string ids = "";
            if ( this._curFilter == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_DOCUMENT ||
                this._curFilter == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT ||
                 this._curFilter == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_DOCUMENTS )
            {
                if(m_openMenuRecentDocs != null )
                {
                    List<String> selectedIds = m_openMenuRecentDocs.GetSelectedDocIds();
                    ids = String.Join(" ", selectedIds);
                }
            }
            else
            {
                if ( m_openMenuRecentWorkspaces != null )
                {
                    List<String> selectedIds = m_openMenuRecentWorkspaces.GetSelectedObjectIds();
                    ids = String.Join(" ", selectedIds);
                }
            }
            return ids;
        }
    }
}
