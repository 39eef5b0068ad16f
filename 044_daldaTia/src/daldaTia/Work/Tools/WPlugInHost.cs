/*
 * Provides the shared plug-in host. The constructor creates the loaded plug-in cache, form
 * factory, profiler and utility object, and records the instance in the static ThisHost.
 * LoadPlugIns(hostAppName) empties the cache and runs the side, server and common loaders in turn
 * against it. Actions and notifications arrive as enum values through OnAction and OnNotify.
 * Overridable MapTo methods turn each value into one of the event fields, and OnEvent calls each
 * subscriber on its own. OnStartup starts the profiler and fires Startup; OnShutdown fires
 * Shutdown, stops the profiler, disposes the host and clears ThisHost.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// WPlugInHost implements shared plugin host functions, and leaves customized function upto host applications, via providing fine-grained customization APIs.
    /// </summary>
    public abstract class WPlugInHost : IPlugInHost, IDisposable, IPlugInHostForms, IPlugInHostNotifications, IWPlugInHostCallback
    {
        /// <summary>
        /// Set on the first pass through Dispose(bool); any later call then returns without
        /// touching the cache or the profiler again.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        #region SupportedActions

        /// <summary>
        /// what actions are supported by WPlugInHost, to handle actions registered in manifest.xml
        /// </summary>
        public enum SupportedActions
        {
            /// <summary>
            /// Each member selects one form callback event in MapToActionDelegate, one to one:
            /// Initialize, Cancel, PreOK and PostOK for each of the save, open and new-version
            /// forms.
            /// </summary>
            OnSaveFormInitialize,
            OnSaveFormCancel,
            OnSaveFormPreOK,
            OnSaveFormPostOK,
            OnOpenFormInitialize,
            OnOpenFormCancel,
            OnOpenFormPreOK,
            OnOpenFormPostOK,
            OnNewVersionFormInitialize,
            OnNewVersionFormCancel,
            OnNewVersionFormPreOK,
            OnNewVersionFormPostOK
        };

        #endregion

        /// <summary>
        /// memory profiler, started on startup and stopped on shutdown
        /// </summary>
        protected IWDotMemoryProfiler Profiler { get; set; }

        /// <summary>
        /// simple constructor
        /// </summary>
        protected WPlugInHost()
        {
            // LoadedPlugIns must exist before any loader runs or GetEntryPoint is called.
            // OnStartup and OnShutdown read it to name each plug-in in their timing logs, and
            // Dispose clears it.
            LoadedPlugIns = new WLoadedPlugIns();
            ObjectFactory = new WObjectFactory();
            // The profiler may be null; each use below checks for that: the guarded Start, the
            // guarded Stop, and the null-conditional Dispose.
            Profiler = WDotMemoryProfiler.CreateInstance();
            Util = WPlugInHostUtil.CreateInstance();
            // Each new host replaces the static ThisHost, so when several hosts are constructed
            // the last one wins until OnShutdown sets it back to null.
            ThisHost = this;
        }

        public static WPlugInHost ThisHost { get; set; }

        /// <summary>
        /// IWOptions value: getter only in client space, setter only in server space
        /// </summary>
        public IWOptions WOptions
        {
            get;
            set;
        }

        #region IPlugInHost interface

        /// <summary>
        /// Load plug-ins, customization point, invoked from WInfo.Show static method and (WAIntegratedApp) _wintegratedApplication.
        /// </summary>
        /// <returns></returns>
        public virtual bool LoadPlugIns()
        {
            // Default for a host with nothing to load: no loader runs and false is returned. Hosts
            // override this to call LoadPlugIns(hostAppName) with their own name, as
            // WordPlugInHost does with "word".
            return false;
        }

        /// ///////////
        /// Getters for custom cast into host callback objects
        /// //////////
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>
        /// Create plugin session
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        public IPlugInSession CreateSession(PlugInBase plugin)
        {
            // A null server name makes the two-argument overload pick the preferred server.
            return CreateSession(plugin, null);
        }

        /// <summary>
        /// Create plugin session
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public IPlugInSession CreateSession(PlugInBase plugin, string serverName)
        {
            Log.TraceEnter();
            IPlugInSession session = null;

            try
            {
                // A null or empty name selects WServerMgr's preferred server; otherwise the server
                // is looked up by name, and a lookup that gives null leaves session null.
                IWDaldaTiaServer srv = string.IsNullOrEmpty(serverName) ? WServerMgr.Instance.PreferredServer : WServerMgr.Instance.GetServerByServerName(serverName);
                // A session is created only for a server whose state is iwCONNECTED; a server that
                // is found but not connected also gives null.
                if (srv != null && (srv.IsConnected == IWEnumConnectionMode.iwCONNECTED))
                {
                    session = WPlugInSession.CreateInstance(srv, this, plugin);
                }
            }
            catch (Exception e)
            {
                // Any exception from the lookup or from session creation is logged and swallowed,
                // so a failure reaches the caller as a null session, not an exception.
                Log.PublishException(ExceptionType.exGeneral, e, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
            }

            Log.TraceExit();
            return session;
        }

        /// <summary>
        /// Customization point, determine if the "SE-Proxy" connection is active or not
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public bool IsConnected(IPlugInSession session)
        {
            Log.TraceEnter();
            bool b = false;

            try
            {
                // A null session throws here and is caught below, giving false. An ActiveServer
                // that is not an IWDaldaTiaServer also gives false, through the as-cast.
                IWDaldaTiaServer srv = session.ActiveServer as IWDaldaTiaServer;
                if (srv != null && (srv.IsConnected == IWEnumConnectionMode.iwCONNECTED))
                {
                    b = true;
                } 
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.exGeneral, e, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
            }

            Log.TraceExit(b.ToString());
            return b;
        }

        public IPlugInHostUtil Util
        {
            get;
            protected set;
        }

        #endregion

        #region IPlugInHostForms interface

        /// <summary>
        /// ISaveForm call back
        /// </summary>
        public event WFormEventHandler SaveForm_OnInitialize;
        public event WFormEventHandler SaveForm_PreOnOK;
        public event WFormEventHandler SaveForm_PostOnOK;
        public event EventHandler SaveForm_OnCancel;

        /// <summary>
        /// IOpenForm call back
        /// </summary>
        public event WFormEventHandler OpenForm_OnInitialize;
        public event WFormEventHandler OpenForm_PreOnOK;
        public event WFormEventHandler OpenForm_PostOnOK;
        public event EventHandler OpenForm_OnCancel;

        /// <summary>
        /// INewVersionForm callbacks
        /// </summary>
        public event WFormEventHandler NewVersionForm_OnInitialize;
        public event WFormEventHandler NewVersionForm_PreOnOK;
        public event WFormEventHandler NewVersionForm_PostOnOK;
        public event EventHandler NewVersionForm_OnCancel;

        /// <summary>
        /// Factory method for building UI interface
        /// </summary>
        public IWFormFactory FormFactory
        {
            // The form factory is the same WObjectFactory instance created in the constructor,
            // handed out as an IWFormFactory.
            get { return ObjectFactory; }
        }

        #endregion

        #region IPlugInHostNotifications interface

        /// <summary>
        /// IPlugInHostNotifications call back...
        /// </summary>
        public event WFileTransferNotificationHandler Document_BeforeUpload;
        public event WFileTransferNotificationHandler Document_AfterUpload;
        public event WFileTransferNotificationHandler Document_BeforeDownload;
        public event WFileTransferNotificationHandler Document_AfterDownload;
        public event WNotificationHandler Document_ProfileChanged;

        /// <summary>
        /// WPlugInHost.OnBeforeDocumentDownload
        /// </summary>
        /// <param name="wdoc"></param>
        /// <param name="serverName"></param>
        /// <param name="downloadFilePath"></param>
        public void OnBeforeDocumentDownload(IWDocument wdoc, string serverName, string downloadFilePath)
        {
            // Each Document notification builds its args from the parsed profile and the server
            // name and routes them through the virtual OnNotify, so a subclass's notification map
            // also sees these calls. The profile is parsed even when no plug-in listens.
            WFileTransferNotificationArgs e = new WFileTransferNotificationArgs();
            e.DocumentProfile = WDocumentProfile.Parse(wdoc);
            e.ServerName = serverName;
            e.FilePath = downloadFilePath;
            OnNotify(WPlugInHost.SupportedNotifications.OnDocumentBeforeDownload, e);
        }

        /// <summary>
        /// WPlugInHost.OnAfterDocumentDownload
        /// </summary>
        /// <param name="wdoc"></param>
        /// <param name="serverName"></param>
        /// <param name="downloadFilePath"></param>
        public void OnAfterDocumentDownload(IWDocument wdoc, string serverName, string downloadFilePath)
        {
            WFileTransferNotificationArgs e = new WFileTransferNotificationArgs();
            e.DocumentProfile = WDocumentProfile.Parse(wdoc);
            e.ServerName = serverName;
            e.FilePath = wdoc.FilePath;
            OnNotify(WPlugInHost.SupportedNotifications.OnDocumentAfterDownload, e);
        }

        /// <summary>
        /// WPlugInHost.OnBeforeDocumentUpload
        /// </summary>
        /// <param name="wdoc"></param>
        /// <param name="serverName"></param>
        /// <param name="uploadFilePath"></param>
        public void OnBeforeDocumentUpload(IWDocument wdoc, string serverName, string uploadFilePath)
        {
            WFileTransferNotificationArgs e = new WFileTransferNotificationArgs();
            e.DocumentProfile = WDocumentProfile.Parse(wdoc);
            e.ServerName = serverName;
            e.FilePath = uploadFilePath;
            OnNotify(WPlugInHost.SupportedNotifications.OnDocumentBeforeUpload, e);
        }

        /// <summary>
        /// WPlugInHost.OnAfterDocumentUpload
        /// </summary>
        /// <param name="wdoc"></param>
        /// <param name="serverName"></param>
        /// <param name="uploadFilePath"></param>
        public void OnAfterDocumentUpload(IWDocument wdoc, string serverName, string uploadFilePath)
        {
            WFileTransferNotificationArgs e = new WFileTransferNotificationArgs();
            e.DocumentProfile = WDocumentProfile.Parse(wdoc);
            e.ServerName = serverName;
            e.FilePath = wdoc.FilePath;
            OnNotify(WPlugInHost.SupportedNotifications.OnDocumentAfterUpload, e);
        }

        /// <summary>
        /// WPlugInHost.OnDocumentProfileChanged
        /// </summary>
        /// <param name="wdoc"></param>
        /// <param name="serverName"></param>
        public void OnDocumentProfileChanged(IWDocument wdoc, string serverName)
        {
            // A profile change carries no file path, so plain WNotificationArgs is used rather
            // than the file transfer args.
            WNotificationArgs e = new WNotificationArgs();
            e.DocumentProfile = WDocumentProfile.Parse(wdoc);
            e.ServerName = serverName;
            OnNotify(WPlugInHost.SupportedNotifications.OnDocumentProfileChanged, e);
        }

        #endregion

        /// <summary>
        /// Method invoked by native Addin (after new PlugInHostXXXX())
        /// </summary>
        public virtual void OnStartup()
        {
            // The profiler starts before any Startup handler runs, so the plug-ins' startup work
            // falls inside the profiled span.
            if (Profiler != null)
            {
                Profiler.Start();
            }

            //notify plugins
            if (Startup != null)
            {
                Log.Debug("Fire event: IPlugInHost.Startup");
                Stopwatch s = new Stopwatch();
                // Subscribers are invoked one by one instead of raising the event once. A handler
                // that throws is logged, and the remaining plug-ins still start.
                foreach (MulticastDelegate m in Startup.GetInvocationList())
                {
                    try
                    {
                        s.Restart();
                        // Each handler receives this host as sender and null in place of event
                        // args.
                        m.DynamicInvoke(this, null);
                        s.Stop();
                        // If the handler's target is not a PlugInBase, or the plug-in is not in
                        // the cache, GetEntryPoint finds no match and returns null. The log line
                        // then shows an empty plug-in name.
                        WPlugInEntryPoint entryPoint = LoadedPlugIns.GetEntryPoint(m.Target as PlugInBase);
                        Log.Debug(string.Format("plug-in {0} startup time: {1} ms", entryPoint?.ToString(), s.ElapsedMilliseconds));
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.exGeneral, ex, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                    }
                }
            }
        }

        /// <summary>
        /// Method invoked by native Addin (after Application.Initialize)
        /// </summary>
        public virtual void OnStartup(object application)
        {
            // The application object is ignored here; WOfficePlugInHost overrides this method to
            // store it before calling OnStartup().
            OnStartup();
        }

        /// <summary>
        /// Method invoked by native Addin (before destoring plug-in host object)
        /// </summary>
        public virtual void OnShutdown()
        {
            //notify plugins
            if (Shutdown != null)
            {
                Log.Debug("Fire event: IPlugInHost.Shutdown");
                Stopwatch s = new Stopwatch();
                // As in OnStartup, each handler runs in its own try block, so one failing plug-in
                // does not stop the others from shutting down.
                foreach (MulticastDelegate m in Shutdown.GetInvocationList())
                {
                    try
                    {
                        s.Restart();
                        m.DynamicInvoke(this, null);
                        s.Stop();

                        // Only handlers whose target is a PlugInBase get a timing log line.
                        PlugInBase plugIn = m.Target as PlugInBase;
                        if(plugIn != null)
                        {
                            WPlugInEntryPoint entryPoint = LoadedPlugIns.GetEntryPoint(plugIn);
                            Log.Debug(string.Format("plug-in {0} shutdown time: {1} ms", entryPoint?.ToString(), s.ElapsedMilliseconds));
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.exGeneral, ex, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                    }
                }
            }

            // The profiler is stopped only after every Shutdown handler has run, so the plug-ins'
            // shutdown work is still profiled.
            if (Profiler != null)
            {
                Profiler.Stop(5000);
            }

            // Dispose must come after the Shutdown loop, because the loop looks up entry points in
            // LoadedPlugIns and Dispose empties it. Dispose also disposes the profiler stopped
            // just above.
            Dispose();
            // Clearing ThisHost last frees the static slot for the next host that is created.
            ThisHost = null;
            return;
        }

        /////////////////////
        // Action map
        ////////////////////
        public virtual void OnAction(object actionEnum, WEventArgs e)                
        {
            // When the map returns null, for an unknown action or an event with no subscribers,
            // OnEvent returns without doing anything.
            OnEvent(MapToActionDelegate(actionEnum), e);
        }

        /// <summary>
        /// Method maps the passed enum to the Action delegate instance (invoked thru OnEvent call).
        /// </summary>
        /// <param name="actionEnum"></param>
        /// <returns></returns>
        protected virtual MulticastDelegate MapToActionDelegate(object actionEnum)
        {
            SupportedActions en;

            //return null in case invalid enum
            try
            {
                // Convert.ChangeType succeeds when actionEnum already holds a value of this same
                // enum type. Other values, such as a plain integer, a subclass's enum value or
                // null, throw and land in the catch.
                en = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
            }
            catch
            {
                // This is the end of the fallback chain: subclasses call it when their own
                // conversion fails, so a value that no level recognizes ends here as null.
                return (null);
            }

            MulticastDelegate tgt = null;

            //supported actions
            switch (en)
            {
                // Example: OnOpenFormPreOK selects OpenForm_PreOnOK, and OnEvent then calls each
                // of its subscribers with the WEventArgs given to OnAction.
                case SupportedActions.OnSaveFormInitialize:
                    tgt = SaveForm_OnInitialize;
                    break;
                case SupportedActions.OnSaveFormCancel:
                    tgt = SaveForm_OnCancel;
                    break;
                case SupportedActions.OnSaveFormPreOK:
                    tgt = SaveForm_PreOnOK;
                    break;
                case SupportedActions.OnSaveFormPostOK:
                    tgt = SaveForm_PostOnOK;
                    break;
                case SupportedActions.OnOpenFormInitialize:
                    tgt = OpenForm_OnInitialize;
                    break;
                case SupportedActions.OnOpenFormCancel:
                    tgt = OpenForm_OnCancel;
                    break;
                case SupportedActions.OnOpenFormPreOK:
                    tgt = OpenForm_PreOnOK;
                    break;
                case SupportedActions.OnOpenFormPostOK:
                    tgt = OpenForm_PostOnOK;
                    break;
                case SupportedActions.OnNewVersionFormInitialize:
                    tgt = NewVersionForm_OnInitialize;
                    break;
                case SupportedActions.OnNewVersionFormCancel:
                    tgt = NewVersionForm_OnCancel;
                    break;
                case SupportedActions.OnNewVersionFormPreOK:
                    tgt = NewVersionForm_PreOnOK;
                    break;
                case SupportedActions.OnNewVersionFormPostOK:
                    tgt = NewVersionForm_PostOnOK;
                    break;
            }

            // An event with no subscribers is null, so the result is null both when nothing
            // matched and when no plug-in listens.
            return tgt;
        }

        ///////////////////////
        // Notification map
        //////////////////////

        public enum SupportedNotifications
        {
            /// <summary>
            /// The aliases below share values with these five names, so the switch needs cases only
            /// for the first names. For example, DocumentSaved and WObjectUpdated both reach
            /// Document_ProfileChanged.
            /// </summary>
            OnDocumentBeforeDownload, OnDocumentAfterDownload, OnDocumentBeforeUpload, OnDocumentAfterUpload, OnDocumentProfileChanged,
            // the names the REST client and the add-in commands raise
            BeforeFileDownloaded = OnDocumentBeforeDownload,
            AfterFileDownloaded = OnDocumentAfterDownload,
            WFileDownloading = OnDocumentBeforeUpload,
            WFileDownloaded = OnDocumentAfterUpload,
            WObjectUpdated = OnDocumentProfileChanged,
            DocumentSaved = OnDocumentProfileChanged
        };

        /// <summary>
        /// entry-point for raising all notifications to HOST
        /// </summary>
        /// <param name="notifyEnum"></param>
        /// <param name="e"></param>
        public virtual void OnNotify(object notifyEnum, WNotificationArgs e)
        {
            // The enum is mapped first and OnEvent then runs the subscribers; nothing is raised
            // when the mapping gives null.
            OnEvent(MapToNotificationDelegate(notifyEnum), e);
        }

        /// <summary>
        /// map notification enum to notification delegate instance
        /// </summary>
        /// <param name="notificationEnum"></param>
        /// <returns></returns>
        protected virtual MulticastDelegate MapToNotificationDelegate(object notificationEnum)
        {
            SupportedNotifications en;

            //return null in case invalid enum
            try
            {
                // Same conversion rule as in MapToActionDelegate: only a value already of this
                // SupportedNotifications type converts, and anything else, null included, falls to
                // the catch.
                en = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
            }
            catch
            {
                return (null);
            }

            MulticastDelegate tgt = null;

            //supported notifications
            switch (en)
            {
                case SupportedNotifications.OnDocumentBeforeDownload:
                    tgt = Document_BeforeDownload;
                    break;
                case SupportedNotifications.OnDocumentAfterDownload:
                    tgt = Document_AfterDownload;
                    break;
                case SupportedNotifications.OnDocumentBeforeUpload:
                    tgt = Document_BeforeUpload;
                    break;
                case SupportedNotifications.OnDocumentAfterUpload:
                    tgt = Document_AfterUpload;
                    break;
                case SupportedNotifications.OnDocumentProfileChanged:
                    tgt = Document_ProfileChanged;
                    break;
            }

            return tgt;
        }

        /// <summary>
        /// Called by plug-in, creates server instance
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        public IPlugInSession2 CreateSession2(PlugInBase plugin)
        {
            // PreferredServer is passed as a server object, so this resolves to the protected
            // overload, which logs and returns null when no preferred server is set.
            return CreateSession2(plugin, WServerMgr.Instance.PreferredServer);
        }

        /// <summary>
        /// Called by plug-in, creates server instance
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public IPlugInSession2 CreateSession2(PlugInBase plugin, string serverName)
        {
            // If the name lookup gives null, the protected overload logs it and returns null.
            return CreateSession2(plugin, WServerMgr.Instance.GetServerByServerName(serverName));
        }

        /// <summary>
        /// create sessions
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        public IPlugInSessions CreateSessions(PlugInBase plugin)
        {
            // The collection can come back empty. Servers rejected by CreateSession2 (null, a bad
            // URL, or a plug-in without an id) are skipped rather than failing the whole call.
            WPlugInSessions sessions = new WPlugInSessions();

            foreach (IWDaldaTiaServer server in WServerMgr.Instance.AllServers)
            {
                IPlugInSession2 aSession = CreateSession2(plugin, server);
                if (aSession != null)
                {
                    sessions.Add(aSession);
                }
            }

            return sessions;
        }

        /// <summary>
        /// Plug-ins cached in WLoadedPlugIns variable, so that new-hosts programmers can add more hosts without re-loading same DLLs
        /// </summary>
        protected WLoadedPlugIns LoadedPlugIns { get; set; }

        /// <summary>
        /// Object factory for building UI
        /// </summary>
        protected WObjectFactory ObjectFactory { get; set; }

        /// <summary>
        /// Load the plug-ins of the given host application through the side, server and common loaders.
        /// </summary>
        /// <param name="hostAppName"></param>
        /// <returns></returns>
        protected virtual bool LoadPlugIns(string hostAppName)
        {
            Log.TraceEnter();
            bool ret = false;

            try
            {
                // The cache is emptied first, so a repeated load starts from nothing and no
                // entries from the previous run remain.
                LoadedPlugIns.Clear();

                // The loaders run in a fixed order (side, server, then common), and all of them
                // write into the same LoadedPlugIns. Each one is given this host before it loads.
                WPlugInLoaderBase sideLoader = WPlugInSideLoader.CreateInstance();
                sideLoader.Host = this;
                // The result is true if any loader reports success; a false from one loader does
                // not stop the next one from running.
                if (sideLoader.Load(hostAppName, LoadedPlugIns))
                {
                    ret = true;
                }

                WPlugInLoaderBase serverLoader = WServerPlugInLoader.CreateInstance();
                serverLoader.Host = this;
                if (serverLoader.Load(hostAppName, LoadedPlugIns))
                {
                    ret = true;
                }

                WPlugInLoaderBase commonLoader = WCommonPlugInLoader.CreateInstance();
                commonLoader.Host = this;
                if (commonLoader.Load(hostAppName, LoadedPlugIns))
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                // One try block covers all three loaders, so an exception in the side loader skips
                // the server and common loaders. The result then reflects only the loaders that
                // finished.
                Log.PublishException(ExceptionType.exGeneral, e, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
            }

            Log.TraceExit(string.Format("return: {0}", ret));
            return ret;
        }

        /// <summary>
        /// Method invokes every delegate of the passed multicast delegate
        /// </summary>
        protected virtual void OnEvent(MulticastDelegate m, EventArgs e)
        {
            Log.TraceEnter();

            // A null delegate means an unmapped value or an event with no subscribers; it is
            // traced and ignored.
            if (m == null)
            {
                Log.TraceExit("null MulticastDelegate");
                return;
            }

            // Each invocation target is called separately. Any exception, including the
            // TargetInvocationException in which DynamicInvoke wraps handler errors, is logged and
            // the loop carries on.
            foreach (Delegate d in m.GetInvocationList())
            {
                try
                {
                    Log.Debug(string.Format("Invoke plug-in method: {0}, target: {1}", d.Method.Name, d.Target));
                    // Every handler receives this host as sender and the args unchanged.
                    // DynamicInvoke checks argument types at run time, so a handler whose
                    // signature does not match throws and is logged.
                    d.DynamicInvoke(this, e);
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.exGeneral, ex, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Logs and returns null when the server is null, when its Url is not a well-formed
        /// absolute URI, or when the plug-in or its PlugInId is null or blank. Example: the Url
        /// "server/path" is relative, fails the check and gives null.
        /// </summary>
        protected IPlugInSession2 CreateSession2(PlugInBase plugin, IWDaldaTiaServer srcServer)
        {
            if (srcServer == null)
            {
                Log.Error("CreateSession2 failed, null reference server object");
                return null;
            }

            if (!Uri.IsWellFormedUriString(srcServer.Url, UriKind.Absolute))
            {
                Log.Error($"CreateSession2 failed, invalid reference server URL: {srcServer.Url}");
                return null;
            }

            // The null-conditional also covers a null plugin, so plugin.PlugInId below is reached
            // only with a non-blank id.
            if (string.IsNullOrWhiteSpace(plugin?.PlugInId))
            {
                Log.Error("CreateSession2 failed, null plugin extension ID");
                return null;
            }

            // The session is built on the object that Clone returns for the plug-in id, not on the
            // server object from WServerMgr.
            IWDaldaTiaServer dupServer = srcServer.Clone(plugin.PlugInId);
            return WPlugInSession2.CreateInstance(dupServer, this, plugin);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed cleanup runs only when disposing is true, which is what Dispose()
                // passes.
                if (disposing)
                {
                    LoadedPlugIns.Clear();
                    Profiler?.Dispose();
                    Profiler = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
