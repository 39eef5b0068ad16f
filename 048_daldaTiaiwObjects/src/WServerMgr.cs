using System;
using System.Collections;
using System.Runtime.InteropServices;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using IO = System.IO;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Server Manager to manage multiple connections
    /// </summary>
    /// <remarks> 
    /// no need to implement IDispose even it has method Clear. this object will be create instance on process
    /// and be clean up when the process exit.
    /// </remarks>
    [ComVisible(true)]
    [Guid("A9DE9717-5D24-4D23-A2E7-333E120569EE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WServerMgr")]
    public sealed class WServerMgr : IWServerMgr
    {
        /*--------------- member variables -----------*/
        private static volatile WServerMgr _instance;

        private IWDaldaTiaServers _servers = null;
        private IWDaldaTiaServers _roamingServers = null;
        private IWDaldaTiaServer _preferredServer = null;
        private Hashtable _componentHash = null;
        private const string CONNECT_COMMAND_NAME = @"daldaTia.iwCommands.WConnectCmd";
        private string _userConfigFile = null;
        private string _roamingConfigFile = null;
        private string _optionConfigFile = null;
        private string _optionLocalConfigFile = null;
        private DateTime _userConfigDateTime = DateTime.MinValue;
        private DateTime _roamingConfigDateTime = DateTime.MinValue;
        private DateTime _optionConfigDateTime = DateTime.MinValue;
        private DateTime _optionLocalConfigDateTime = DateTime.MinValue;
        private WConfigMgr g_configMgr = null;
        private IWOptions _combinedOptions = null;
        private IWProductInfo _lProductInfo = null;
        private IWProductInfo _rmProductInfo = null;
        private string _workDir = null;
        private string _localWorkDir = null;

        public event PreferredServerChangedHandler PreferredServerChanged;

        private WServerMgr()
        {
            WServerMigration.Instance.ServerMigrated += OnServerMigrated;
        }

        private void OnServerMigrated(object sender, IWMigratedServerInfo e)
        {
            lock (syncRoot)
            {
                if (_servers == null || _servers.Count == 0)
                    return;
                for (int i = 0; i < _servers.Count; i++)
                {
                    IWDaldaTiaServer server = _servers.Item(i);
                    if (e.IsMigratedUrl(server.Url))
                    {
                        Log.Debug("migrate server in server collection, from: " + server.Url + ", to: " + e.ToServerUrl);
                        server.Url = e.ToServerUrl;
                        // Only the first server matching the migrated URL is updated; the change
                        // event fires only if that server is the preferred one.
                        if (server != _preferredServer)
                            break;
                        OnPreferredServerChanged();
                        break;
                    }
                }
            }
        }

        /*--------------- Property methods -----------*/
        public static WServerMgr Instance
        {
            get
            {
                WServerMgr ret = null;

                lock (WServerMgr.syncRoot)
                {
                    if (_instance == null)
                        _instance = new WServerMgr();
                    ret = _instance;
                }
                return ret;
            }
        }

        /// <summary>
        /// return instance
        /// for Java/C++ object
        /// </summary>
        /// <returns>IImanServerMgr</returns>
        public static IWServerMgr InstanceEx
        {
            get
            {
                return Instance;
            }
        }

        /// <summary>
        /// IWDaldaTiaServers object contains all external known servers only 
        /// </summary>
        public IWDaldaTiaServers AllServers
        {
            get
            {
                IWDaldaTiaServers ret = null;
                try
                {
                    lock (syncRoot)
                    {
                        ret = GetAllServers();
                    }
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.exError, e);
                }
                return ret;
            }
        }

        /// <summary>
        /// configure file by user, default to Local application data folder
        /// if empty, load from Roaming application data folder\user folder
        /// </summary>
        public string UserConfigureFile
        {
            get 
            {
                try
                {
                    // means no user specified configure file, use default local configure file
                    //<value>{LocalApplicationData}\Work\Configs\user</value >
                    if (string.IsNullOrEmpty(_userConfigFile))
                    {
                        string userConfigFolder = IO.Path.Combine(SysWorkFolder.Root, @"Configs\user\");
                        if (!IO.Directory.Exists(userConfigFolder))
                            IO.Directory.CreateDirectory(userConfigFolder);
                        _userConfigFile = IO.Path.Combine(userConfigFolder, @"iManWork.config");
                    }
                    // migrate ??
                    if (string.IsNullOrEmpty(_roamingConfigFile))
                        _roamingConfigFile = ServerConfigureFile;
                    // A missing user config is seeded by copying the roaming config, and only when
                    // the roaming file exists.
                    if (!string.IsNullOrEmpty(_userConfigFile) && !IO.File.Exists(_userConfigFile) && !string.IsNullOrEmpty(_roamingConfigFile) && IO.File.Exists(_roamingConfigFile))
                        IO.File.Copy(_roamingConfigFile, _userConfigFile);
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.exError, e, "get configure file");
                }
                return _userConfigFile; 
            }
            set 
            {
                // Setting a different path discards the loaded servers and the preferred server so
                // they reload from the new file; setting the same path or null keeps them.
                if (!string.IsNullOrEmpty(value) && string.Compare(_userConfigFile, value, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _userConfigFile = value;
                    _servers = null;
                    _userConfigDateTime = DateTime.MinValue;
                    _preferredServer = null;
                }
                else
                    _userConfigFile = value; 
            }
        }

        /// <summary>
        /// configure file by daldaTia server, default to Roaming applocation data
        /// locate in Roaming folder/root/configs
        /// if empty, will try to load from ProgamData folder
        /// </summary>
        public string ServerConfigureFile
        {
            get 
            {
                try
                {
                    if (string.IsNullOrEmpty(_roamingConfigFile))
                    {
                        _roamingConfigFile = SysWorkFolder.ConfigureFolder;
                        if (!IO.Directory.Exists(_roamingConfigFile))
                            IO.Directory.CreateDirectory(_roamingConfigFile);
                        _roamingConfigFile = IO.Path.Combine(_roamingConfigFile, @"iManWork.config");
                    }
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.exError, e, "get server configure file");
                }
                return _roamingConfigFile; 
            }
            set 
            {
                if (!string.IsNullOrEmpty(value) && string.Compare(_roamingConfigFile, value, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _roamingConfigFile = value;
                    _roamingServers = null;
                    _roamingConfigDateTime = DateTime.MinValue;
                    _preferredServer = null;
                }
                else
                    _roamingConfigFile = value; 
            }
        }

        /// <summary>
        /// take priority ahead of SysOptionConfigFile
        /// in format of XML, , locate in LocalApplicationData folder/root/configs
        /// if empty, will load SysOptionConfigFile
        /// </summary>
        public string LocalOptionConfigFile
        {
            get
            {
                try
                {
                    return GetOptionConfigureFileName(true);
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.exError, e, "get local options configure file");
                }
                return string.Empty;
            }
            set
            {
                // Setting null, empty or a different path resets the file; setting the same path
                // again keeps the already loaded options.
                if(string.IsNullOrEmpty(value) || string.Compare(_optionLocalConfigFile, value, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _optionLocalConfigFile = value;
                    _optionLocalConfigDateTime = DateTime.MinValue;
                    if (LocalOptions != null)
                        LocalOptions.Clear();
                    LocalOptions = null;
                    if (_combinedOptions != null)
                        _combinedOptions.Clear();
                }
              }
        }

        /// <summary>
        /// take lower priority then LocalOptionConfigFile
        /// in format of XML, default locate in ProgamData folder/root/configs
        /// </summary>
        public string RoamingOptionConfigFile
        {
            get
            {
                try
                {
                    return GetOptionConfigureFileName(false);
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.exError, e, "get server options configure file");
                }
                return string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value) || string.Compare(_optionConfigFile, value, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _optionConfigFile = value;
                    _optionConfigDateTime = DateTime.MinValue;
                    if (SysOptions != null)
                        SysOptions.Clear();
                    SysOptions = null;
                    if (_combinedOptions != null)
                        _combinedOptions.Clear();
                }

            }
        }

        public IWOptions LocalOptions { get; set; }

        public IWOptions SysOptions { get; set; }

        private string GetOptionConfigureFileName(bool getFromlocalAppData)
        {
            string useConfigFile = getFromlocalAppData ? _optionLocalConfigFile : _optionConfigFile;
            // A configured file that no longer exists falls back to searching the Configs folder,
            // and the found path replaces the configured one.
            if (!string.IsNullOrEmpty(useConfigFile) && FileUtil.FileExists(useConfigFile) == FileUtil.FileExistResult.fileExisted)
                return useConfigFile;
            // not user defined configure file 
            string rootFolder = getFromlocalAppData? _localWorkDir : _workDir;
            // note: work dir should already set before call this function, getFromlocalAppData only
            if (string.IsNullOrEmpty(rootFolder) && getFromlocalAppData)
            {
                rootFolder = _localWorkDir = IO.Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"daldaTia\", @"Work\");
            }
            else if (!getFromlocalAppData && string.IsNullOrEmpty(_workDir))
            {
                rootFolder = IO.Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"daldaTia\", @"Work\");
            }
            string filepath = IO.Path.Combine(rootFolder, @"Configs\");
            if (IO.Directory.Exists(filepath))
            {
                useConfigFile = string.Empty;
                string useOptFile = IO.Path.Combine(filepath, @"imWorkOptions.xml");
                IO.FileInfo file = new IO.FileInfo(useOptFile);
                // The first non-empty candidate wins, checked in this order: imWorkOptions.xml,
                // imWorkOptions, iwOfficeAddinsConfig.xml; a zero-length file is skipped.
                if (file.Exists && file.Length > 0)
                    useConfigFile = useOptFile;
                else
                {
                    useOptFile = IO.Path.Combine(filepath, @"imWorkOptions");
                    file = new IO.FileInfo(useOptFile);
                    if (file.Exists && file.Length > 0)
                        useConfigFile = useOptFile;
                    else
                    {
                        useOptFile = IO.Path.Combine(filepath, @"iwOfficeAddinsConfig.xml");
                        file = new IO.FileInfo(useOptFile);
                        if (file.Exists && file.Length > 0)
                            useConfigFile = useOptFile;
                    }
                }
                if (!string.IsNullOrEmpty(useConfigFile))
                {
                    if (getFromlocalAppData)
                        _optionLocalConfigFile = useConfigFile;
                    else
                        _optionConfigFile = useConfigFile;
                }
            }
            return useConfigFile;
        }


        public IWDaldaTiaServer PreferredServer
        {
            get 
            {
                GetAllServers();    // make sure that _preferredServer is set
                return _preferredServer; 
            }
            set
            {
                bool changeServer = true;
                // The change event fires only when both the old and new preferred servers have
                // URLs and those URLs differ ignoring case; going from null to a server, or
                // swapping in a server with the same URL, raises nothing.
                if (_preferredServer == null || value == null)
                    changeServer = false;
                else if (string.IsNullOrEmpty(_preferredServer.Url) || string.IsNullOrEmpty(value.Url))
                    changeServer = false;
                else
                    changeServer = string.Compare(_preferredServer.Url, value.Url, StringComparison.OrdinalIgnoreCase) != 0;
                _preferredServer = value;
                // The new preferred server is added to the collection, because a server chosen at
                // login may not be in any config file.
                AddUpdateServer(_preferredServer);  // first server migth not in configure
                if (changeServer)
                    OnPreferredServerChanged();
            }
        }

        private void OnPreferredServerChanged()
        {
            if (PreferredServerChanged != null)
            {
                // Besides the managed event, a message is posted to an outside notification window
                // when one exists; this happens only if someone has subscribed to the event.
                PreferredServerChanged(this, new EventArgs());
                IntPtr hWnd = StaticMethods.FindWindow("NP_EMM_Notify_Class", "NP_EMM_Notification_Window");
                if (hWnd != IntPtr.Zero)
                {
                    StaticMethods.PostMessage(hWnd, 1029u, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// WOptions object of current loaded option
        /// </summary>
        public IWOptions Options
        {
            get 
            {
                IWOptions ret = null;
                try
                {
                    lock (syncRoot)
                    {
                        ret = GetCombinedOptions();
                    }
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.exError, e);
                }
                return ret;
            }
        }

        public IWProductInfo ProductInfo
        {
            get
            {
                if (_lProductInfo != null)
                    return _lProductInfo;
                return _rmProductInfo;
            }
        }

        /*--------------- member methods ---------*/

        /// <summary>
        /// clear resource before close
        /// </summary>
        /// <returns>void</returns>
        public void Clear()
        {
            lock (syncRoot)
            {
                try
                {
                    if (_servers != null)
                    {
                        foreach (IWDaldaTiaServer server in _servers)
                        {
                            try
                            {
                                (server as IDisposable)?.Dispose();
                            }
                            catch {
                                // ignore
                            }
                        }
                        _servers.Clear();
                    }
                }
                finally
                {
                    _servers = null;
                }
                if(_componentHash != null)
                    _componentHash.Clear();
                _preferredServer = null;
                _roamingServers = null;
                _workDir = null;
                _localWorkDir = null;
                _userConfigDateTime = DateTime.MinValue;
                _roamingConfigDateTime = DateTime.MinValue;
                _optionLocalConfigDateTime = DateTime.MinValue;
                _optionConfigDateTime = DateTime.MinValue;
                if(LocalOptions != null)
                    LocalOptions.Clear();
                LocalOptions = null;
                if (SysOptions != null)
                    SysOptions.Clear();
                SysOptions = null;
                if(_combinedOptions != null)
                    _combinedOptions.Clear();
                _combinedOptions = null;
            }
        }

        /// <summary>
        /// add/update a IWDaldaTiaServer object to internal collection 
        /// </summary>
        /// <param name="newServer">IWDaldaTiaServer object for add/update</param>
        /// <returns>void</returns>
        public void AddUpdateServer(IWDaldaTiaServer newServer)
        {
            if (newServer == null || string.IsNullOrEmpty(newServer.Url))
                return;
            lock (syncRoot)
            {
                if (_servers == null)
                    _servers = new WDaldaTiaServers();
                // assume url unique

                bool existing = false;
                foreach (IWDaldaTiaServer server in _servers)
                {
                    if (!string.IsNullOrEmpty(server.Url) && string.Compare(newServer.Url, server.Url, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        existing = true;
                        break;
                    }
                }
                // No AddUpdateItem() in IWObjects, just add it directly
                if (!existing)
                {
                    _servers.Add(newServer);
                    if (_preferredServer == null)
                        _preferredServer = newServer;
                }
            }
        }

        /// <summary>
        /// append specified servers object to internal collection and return all server known
        /// </summary>
        /// <param name="newServers"></param>
        /// <returns>IWObjects - all server known after append</returns>
        public IWDaldaTiaServers AppendServers(IWDaldaTiaServers newServers)
        {
            if (newServers == null || newServers.Count == 0)
                return _servers;
            IWDaldaTiaServers ret = null;
            lock (syncRoot)
            {
                if (_servers == null)
                    _servers = new WDaldaTiaServers();
                _servers.AppendWObjects(newServers);
                if (_preferredServer == null && _servers.Count > 0)
                    _preferredServer = _servers.Item(0);
                ret = _servers;
            }
            return ret;
        }

        /// <summary>
        /// get server by document object
        /// require: 
        /// IWDocument.Values.iwl_server_name or
        /// IWDocument.Values.iwl_database or IWDocument.Values.iwl_node_id
        /// </summary>
        /// <param name="wDoc">IWDocument object</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer GetServer(IWDocument wDoc)
        {
            if (wDoc == null)
                return null;
            string serverName = wDoc.ServerName;
            string dbName = wDoc.Database;
            if (string.IsNullOrEmpty(serverName))
            {
                serverName = GetServerNameByID(wDoc.InternalID ?? wDoc.ID, out string db);
                dbName = string.IsNullOrEmpty(dbName) ? db : dbName;
            }
            return InternalGetServerByDBnServerName(dbName, serverName, out bool ambiguourMatch);
        }

        /// <summary>
        /// get server by document object
        /// require: 
        /// IWDocument.Values.iwl_server_name or
        /// IWDocument.Values.iwl_database or IWDocument.Values.iwl_node_id
        /// </summary>
        /// <remarks>
        /// if IWObject.ID or IWObject.InternalID is less reliable (user can never set in any way), it IWObject.InterID is protected to pureply
        /// owned by WObject class. defined in DMSWrapper lib.
        /// Don't return preferred server if not any valid configured server.
        /// Should create a temporary IWDaldaTiaServer between use of configure file and preferred server for both process and messaging purpose.
        /// </remarks>
        /// <param name="wObj">IWObject object</param>
        /// <returns>IWDaldaTiaServer object</returns>
        public IWDaldaTiaServer GetServer(IWObject wObj)
        {
            if (wObj == null)
                return null;
            if (wObj is IWDocument)
                return GetServer(wObj as IWDocument);
            string serverName = wObj.ServerName;
            string dbName = wObj.Database;
            if (string.IsNullOrEmpty(serverName))
            {
                serverName = GetServerNameByID(wObj.InternalID ?? wObj.ID, out string db);
                dbName = string.IsNullOrEmpty(dbName) ? db : dbName;
            }
            return InternalGetServerByDBnServerName(dbName, serverName, out bool ambiguourMatch);
        }

        public IWDaldaTiaServers GetServerByDatabase(string dbName, out bool ambiguousMatch, IWDaldaTiaServers matchedServers = null)
        {
            Log.TraceEnter();
            ambiguousMatch = false;
            if (string.IsNullOrEmpty(dbName) || string.Compare(dbName, "offline", StringComparison.OrdinalIgnoreCase) == 0)
            {
                Log.TraceExit();
                return null;
            }

            if (AllServers == null || _servers == null || _servers.Count == 0)
            {
                Log.Warn("no match server found, db=" + dbName + ".");
                Log.TraceExit();
                return null;
            }
            if (matchedServers == null)
            {
                matchedServers = new WDaldaTiaServers();
                foreach (IWDaldaTiaServer server in _servers)
                {
                    if (server.DatabaseExists(dbName))
                        matchedServers.Add(server);
                }
            }
            // Zero or one match needs no reachability check and is returned as it is.
            if (matchedServers != null && matchedServers.Count <= 1)    // also covers matchedServers.Count == 0, then no need to validate server
            {
                Log.TraceExit();
                return matchedServers;
            }

            IWDaldaTiaServers matchedNearServers = null;
            IWDaldaTiaServers matchedFarServers = null;
            if (ShouldCheckNearDB())
            {
                matchedNearServers = new WDaldaTiaServers();
                matchedFarServers = new WDaldaTiaServers();
                // When near databases are preferred, a preferred server holding the database as
                // near wins at once; it is listed first, followed by every match, so it appears
                // twice.
                if (_preferredServer != null && _preferredServer.DatabaseExists(dbName))
                {
                    if (!_preferredServer.IsFarDatabase(dbName))
                    {
                        matchedNearServers.Add(_preferredServer);
                        matchedNearServers.AppendWObjects(matchedServers);
                        return matchedNearServers;
                    }
                    matchedFarServers.Add(_preferredServer);
                }
                // if multiple match in matched servers, checking each near server's connection status first,
                // return the fisrt one's configured database
                foreach (IWDaldaTiaServer s in matchedServers)
                {
                    // The preferred server was already sorted above, so it is skipped here by
                    // reference and by URL.
                    if (s != _preferredServer && string.Compare(s.Url, _preferredServer?.Url, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        if (!s.IsFarDatabase(dbName))
                            matchedNearServers.Add(s);
                        else
                            matchedFarServers.Add(s);
                    }
                }
            }
            if(matchedNearServers == null)
                matchedNearServers = matchedServers;
            // If nothing matched, BestMatchedServers returns null and the append below would fail
            // on that null result.
            IWDaldaTiaServers ret = BestMatchedServers(matchedNearServers, matchedFarServers, out ambiguousMatch);
            if(matchedNearServers != null && matchedNearServers.Count > 0)
                ret.AppendWObjects(matchedNearServers);
            if(matchedFarServers != null && matchedFarServers.Count > 0)
                ret.AppendWObjects(matchedFarServers);
            Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// Best should be:
        /// contain the matched database and it is a near database and connected already, then
        /// matched database and near datbase but not connected, then
        /// matched database and far datbase and connected, then
        /// matched database and far database and not connected, then
        /// return null
        /// </summary>
        private IWDaldaTiaServers BestMatchedServers(IWDaldaTiaServers matchedNearServers, IWDaldaTiaServers matchedFarServers, out bool ambiguousMatch)
        {
            ambiguousMatch = false;
            Log.TraceEnter();

            // Only one candidate overall means no ambiguity; anything else sets ambiguousMatch
            // even when a connected server is found.
            if ((matchedNearServers != null && matchedNearServers.Count == 0 && matchedFarServers != null && matchedFarServers.Count == 0))
            {
                Log.Warn("Missing both near and far server info. ");
                Log.TraceExit();
                return null;
            }
            if ((matchedNearServers != null && matchedNearServers.Count == 1 && matchedFarServers != null && matchedFarServers.Count == 0))
            {
                Log.Debug("found the best match via database, the only server with near database, result: " + matchedNearServers.Item(0).Display_name);
                Log.TraceExit();
                return matchedNearServers;
            }
            if ((matchedNearServers != null && matchedNearServers.Count == 0 && matchedFarServers != null && matchedFarServers.Count == 1))
            {
                Log.Debug("found the best match via database, the only server with far database, result: " + matchedFarServers.Item(0).Display_name);
                Log.TraceExit();
                return matchedFarServers;
            }

            ambiguousMatch = true;
            IWDaldaTiaServers retServers = new WDaldaTiaServers();
            IWDaldaTiaServers retMaybeReachableServers = new WDaldaTiaServers();
            GetCanConnectedServer(matchedNearServers, ref retServers, ref retMaybeReachableServers);
            bool nearMatch = retServers.Count > 0 || retMaybeReachableServers.Count > 0;
            // Far servers are checked only when no near server is connected or maybe reachable.
            if (retServers.Count == 0 && retMaybeReachableServers.Count == 0 && matchedFarServers != null && matchedFarServers.Count > 0)
            {
                Log.Debug("none of the near servers is connected or reachable, will check matched far servers' connection status");
                GetCanConnectedServer(matchedFarServers, ref retServers, ref retMaybeReachableServers);
            }
            if (retServers.Count > 0)
            {

                Log.Debug(string.Format("Return the connected {0} servers,  result: {1}", nearMatch ? "near" : "far", retServers.Item(0).Display_name));
            }
            else if (retMaybeReachableServers.Count > 0)
                Log.Debug(string.Format("Return the maybe reachable {0} servers,  result: {1}", nearMatch ? "near" : "far", retMaybeReachableServers.Item(0).Display_name));
            Log.TraceExit();
            return retServers.Count > 0 ? retServers : retMaybeReachableServers;
        }

        private void GetCanConnectedServer(IWDaldaTiaServers matchedServers, ref IWDaldaTiaServers matchedConnectedServers, ref IWDaldaTiaServers maybeReachableServers, bool getFirstMatchedConnectServerOnly = true)
        {
            if (matchedServers != null)
            {
                if (matchedConnectedServers == null)
                    matchedConnectedServers = new WDaldaTiaServers();
                if (maybeReachableServers == null)
                    maybeReachableServers = new WDaldaTiaServers();
                foreach (IWDaldaTiaServer retServer in matchedServers)
                {
                    if (MaybeReachable(retServer, out bool connectedServer, out bool maybeReachable))
                    {
                        if (connectedServer)
                        {
                            matchedConnectedServers.Add(retServer);
                            if (getFirstMatchedConnectServerOnly)
                                return; // stop at first connected server
                        }
                        else if (maybeReachable)
                        {
                            maybeReachableServers.Add(retServer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get and set option value "imPreferConnectNearDB"
        /// </summary>
        /// <remarks>
        /// risk of try to disconnect server before setting this optioin value on the whole command execution path by command developer.
        /// </remarks>
        private bool ShouldCheckNearDB()
        {
            string opt = "Y";
            if (Options != null)
            {
                IWOption common = Options.ItemByName("common");
                if (common != null)
                {
                    IWOptionKeys keys = common.OptionNameValueCollection;
                    if (keys != null && keys.Count > 0)
                    {
                        IWContextItem item = null;
                        item = keys.ItemByName("imPreferConnectNearDB");
                        if (item != null)
                        {
                            opt = item.Object as string;
                            if (opt == null)
                                opt = item.Object.ToString();
                        }
                    }
                }
            }
            // Near-database preference is on by default; only "N", "false" or "0" for the
            // imPreferConnectNearDB option turns it off.
            if (string.Compare(opt, "N", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(opt, "false", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.CompareOrdinal(opt, @"0") == 0)
                return false;
            return true;
        }

        /// <summary>
        /// get server by document ID
        /// </summary>
        /// <param name="id">Document ID</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer GetServerByID(string id)
        {
            /*
             * 1. ID has two formats:
             * 12345.1
             * SERVER_NAME:DB_NAME!12345.1
             * optional prefix: "iwl:" (when use COM objects) or "iwl://" (when use .NET objects) 
             * 2. ignore case when compare DB name
             */
            if (!string.IsNullOrEmpty(id))
            {
                // <summary>
                //      All documents are uniquely identified by a ID string, see about WDocument.ID .
                //      This member returns the server name that is embeded in the daldaTia
                //      Work ID Format* (see about WDocument.ID property and IWID.Value 
                //      property, when used).
                // </summary>
                string serverName = GetServerNameByID(id, out string dbName);
                if (string.IsNullOrEmpty(dbName) || string.Compare(dbName, "offline", StringComparison.OrdinalIgnoreCase) == 0)
                    return null;
                IWDaldaTiaServer retServer = GetBestMatchedServer(dbName, serverName, out var warn);
                // if SERVER_NAME is missing, then GetServerNameByID() will return null as serverName
                // and GetBestMatchedServer() will definitely return null unless only one matched db server is available
                // if dms scheme, then the db-name is actually a node id, and the serverName won't be empty
                retServer = retServer ?? GetServerByServerName(serverName);
                return retServer;
            }
            return null;
        }

        /// <summary>
        /// retrieve IWDaldaTiaServer from a collection of known objects 
        /// require:
        /// ID, SERVER_NAME, DATABASE has value, we don't check correctness
        /// any object of the collection.
        /// it can handle multiple objects. if multiple objects in the collection belong to 
        /// different servers, return the server that the first item in the collection uses. 
        /// </summary>
        /// <param name="docObjects">any objects with the interface of IWObject</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer GetServerByKnownObjects(object docObjects)
        {
            if (docObjects is ArrayList && ((ArrayList)docObjects).Count > 0)
            {
                if (((ArrayList)docObjects)[0] is IWObject)
                    return GetServer(((ArrayList)docObjects)[0] as IWObject);
                if (((ArrayList)docObjects)[0] is string)
                    return GetServerByID(((ArrayList)docObjects)[0] as string);
            }
            else if (docObjects is IWObjects && ((IWObjects)docObjects).Count > 0)
            {
                return GetServer(((IWObjects)docObjects).Item(0));
            }
            else if (docObjects is IWDocument)
            {
                return ((IWDocument)docObjects).Server;
            }
            else if (docObjects is IWObject)
            {
                return GetServer(docObjects as IWObject);
            }
            return null;
        }

        /// <summary>
        /// get server object by serverDisplay name
        /// </summary>
        /// <param name="name">daldaTiaServer.serverdisplay name</param>
        /// <returns>IWDaldaTiaServer</returns>
        // fully qualified or short name, case insensitive   
        public IWDaldaTiaServer GetServerByServerName(string name)
        {
            if (!string.IsNullOrEmpty(name) && AllServers != null)
                if (_servers?.Count > 0)
                {
                    foreach (IWDaldaTiaServer server in _servers)
                    {
                        if (IsMatchedServerName(server.Display_name, name))
                            return server;
                    }
                }
            return null;
        }

        private bool IsMatchedServerName(string serverDisplayName, string inputName)
        {
            if (string.IsNullOrEmpty(serverDisplayName))
                return false;
            if (string.Compare(serverDisplayName, inputName, StringComparison.OrdinalIgnoreCase) == 0) 
                return true;
            // Exchange SSO will uses fully qualified server name if single has been shared.
            // The ID embedded with single server name if it was created by offline.
            // Compare the qualified server name to single server name if configure file uses FQDN.
            if (inputName.IndexOf('.') < 0)
            {
                int idx = serverDisplayName.IndexOf('.');
                if (idx > 0)
                {
                    if (string.Compare(inputName, serverDisplayName.Substring(0, idx), StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// get server object
        /// </summary>
        /// <param name="dbName">database name</param>
        /// <param name="serverName">server name</param>
        /// <returns>daldaTia.Utilities.IWDaldaTiaServer</returns>
        public IWDaldaTiaServer GetBestMatchedServer(string dbName, string serverName, out bool ambiguousMatch)
        {
            Log.TraceEnter();
            ambiguousMatch = false;
            if (string.IsNullOrEmpty(dbName) || string.Compare(dbName, "offline", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // try to match via serverName 
                IWDaldaTiaServer wServer = GetServerByServerName(serverName);
                Log.Debug("match via server name only - result: " + wServer?.Display_name);
                Log.TraceExit();
                return wServer;
            }
            if (AllServers == null || _servers == null || _servers.Count == 0)
            {
                Log.Warn("no server available");
                Log.TraceExit();
                return null;
            }
            // if input server name is not null, check if dbName exists on the matched the server.
            IWDaldaTiaServers matchedServers = new WDaldaTiaServers();
            foreach (IWDaldaTiaServer server in _servers)
            {
                // database naming case insensitive
                if (server.DatabaseExists(dbName))
                    matchedServers.Add(server);
            }
            // only serverName is empty
            if (matchedServers != null && matchedServers.Count > 0)
            {
                if (matchedServers.Count == 1)
                {
                    // A single database match is returned even when its name differs from the
                    // requested server name; ambiguousMatch flags that mismatch.
                    IWDaldaTiaServer singleServer = matchedServers.Item(0);
                    // match using dbName, could only found one server, the return server 
                    if (!string.IsNullOrEmpty(serverName) && !IsMatchedServerName(singleServer.Display_name, serverName))
                        ambiguousMatch = true;
                    Log.Debug($"found single match via database name only - {singleServer.Display_name}, server name mismatch: {ambiguousMatch}");
                    Log.TraceExit();
                    return singleServer;
                }
            }
            else
            {
                Log.Warn("no match found, input: db=" + dbName + ", server=" + serverName);
                Log.TraceExit();
                return null;
            }

            // found multiple servers or no server name input, return the first one - in this condition it must contains the dbName
            if (string.IsNullOrEmpty(serverName))
            {
                IWDaldaTiaServers ambiguousServers = GetServerByDatabase(dbName, out ambiguousMatch, matchedServers);
                if (ambiguousServers == null || ambiguousServers.Count == 0)
                {
                    Log.TraceExit("Can't find any matching server by database name.");
                    return null;
                }
                IWDaldaTiaServer wManServer = ambiguousServers.Item(0);
                if (ambiguousMatch)
                {
                    Log.Warn("Found more than one matched servers by database name only (ambiguous match). Returns the first item from the list - " + wManServer.Display_name);
                    Log.TraceExit();
                }
                else
                    Log.TraceExit("Found one matched server by database name only: " + wManServer.Display_name);
                return wManServer;
            }
            // found multiple servers and server name is also provided, then researched all the matched servers to match dn via server name - find the best match server
            IWDaldaTiaServers matchedNearServers = new WDaldaTiaServers();
            IWDaldaTiaServers matchedFarServers = new WDaldaTiaServers();
            bool checkNearDB = ShouldCheckNearDB();
            foreach (IWDaldaTiaServer server in matchedServers)
            {
                // A name match with a near database, or any name match when the near-database
                // check is off, wins immediately; a name match with a far database only joins the
                // far candidates.
                if (IsMatchedServerName(server.Display_name, serverName))
                {
                    if (!checkNearDB || !server.IsFarDatabase(dbName))
                    {
                        Log.Debug("found the best match via database and server name, server name matches and database is near, result: " + server.Display_name);
                        Log.TraceExit();
                        return server;
                    }
                    matchedFarServers.Add(server);
                }
                else
                {
                    if (!checkNearDB || !server.IsFarDatabase(dbName))
                        matchedNearServers.Add(server);
                    else
                        matchedFarServers.Add(server);
                }
            }
            IWDaldaTiaServers best = BestMatchedServers(matchedNearServers, matchedFarServers, out ambiguousMatch);
            if (best != null && best.Count > 0)
            {
                if (!ambiguousMatch)
                {
                    Log.Debug("found the best match via database and server name, the only server with near database, result: " + best.Item(0).Display_name);
                    Log.TraceExit();
                }
                return best.Item(0);
            }
            // If none is connected or reachable, the first database match is returned anyway.
            IWDaldaTiaServer retServer = matchedServers.Item(0);
            Log.Debug("found the best match via database and server name, the first item from the list, result: " + retServer.Display_name);
            Log.TraceExit();
            return retServer;
        }

        /// <summary>
        /// get server by token value
        /// </summary>
        /// <param name="token">token string value or session id</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer GetServerByToken(object token)
        {
            // A token match needs equal ToString text, and servers without a display name are
            // never matched.
            if (AllServers != null && _servers.Count > 0)
            {
                bool containingToken = (token != null && !string.IsNullOrEmpty(token.ToString()));
                foreach (IWDaldaTiaServer server in _servers)
                {
                    if (!string.IsNullOrEmpty(server.Display_name))
                    {
                        if (containingToken && server.Token != null && server.Token.ToString() == token.ToString())
                            return server;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// get server by server URL only
        /// </summary>
        /// <remarks>
        /// only compare the path part of the url wihtout querstring, suppose for a doc,
        /// url = http://server/r1/500731932/1?version=3 should be same as
        /// url = http://server/r1/500731932 
        /// </remarks>
        /// <param name="url">server URL</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer GetServerByUrl(string url)
        {
            if (!string.IsNullOrEmpty(url) && AllServers != null)
            {
                // remove query string
                string relativeUrl = daldaTia.Utilities.UrlUtil.GetRelativeUrl(url, true);
                // Only the URL without its query string is compared, against both the server URL
                // and the REST URL, ignoring case.
                if (string.IsNullOrEmpty(relativeUrl))
                    return null;
                foreach (IWDaldaTiaServer server in _servers)
                {
                    // relativeUrl format: http://server/{collection}/{respository}/[{doc/folder}]/[{version]
                    // server.Url format : http://server
                    if(relativeUrl.Equals(daldaTia.Utilities.UrlUtil.GetRelativeUrl(server.Url, true), StringComparison.OrdinalIgnoreCase) ||
                       relativeUrl.Equals(daldaTia.Utilities.UrlUtil.GetRelativeUrl(server.RestUrl, true), StringComparison.OrdinalIgnoreCase))
                        return server;
                }
            }
            return null;
        }

        /// <summary>
        /// get server by server URL and token
        /// </summary>
        /// <param name="url">server URL</param>
        /// <param name="token">token which stands for session</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer GetServerByUrlnToken(string url, object token)
        {
            if (!string.IsNullOrEmpty(url) && AllServers != null)
            {
                // remove query string
                string relativeUrl = UrlUtil.GetRelativeUrl(url, true);
                if (string.IsNullOrEmpty(relativeUrl))
                    return null;
                bool containingToken = (token != null && !string.IsNullOrEmpty(token.ToString()));
                foreach (IWDaldaTiaServer server in _servers)
                {
                    // relativeUrl format: http://server/{collection}/{respository}/[{doc/folder}]/[{version]
                    // server.Url format : http://server
                    if ((!containingToken || server.Token != null) &&
                        (!containingToken || server.Token.ToString() == token.ToString()))
                    {
                        if (relativeUrl.Equals(UrlUtil.GetRelativeUrl(server.Url, true), StringComparison.OrdinalIgnoreCase) ||
                            relativeUrl.Equals(UrlUtil.GetRelativeUrl(server.RestUrl, true), StringComparison.OrdinalIgnoreCase))
                            return server;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Connect to document server by document object
        /// </summary>
        /// <param name="wDoc">WDocument object</param>
        /// <param name="contextItems">IWContextItems object (optional)</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        /// <remarks>
        /// 1. First, try getting server using known objects
        /// 2. Then, try database and ID of the document or the destination object in context
        /// </remarks>
        public IWDaldaTiaServer Connect2DocServer(IWDocument wDoc, IWContextItems contextItems = null)
        {
            if (wDoc == null)
                return null;
            Log.TraceEnter();
            IWDaldaTiaServer wManServer = wDoc.Server;
            if (wManServer != null)
            {
                var ret = IsServerConnected(ref wManServer, contextItems);
                Log.TraceExit($"Connect2DocServer {wManServer?.Display_name} returns {ret}");
                return wManServer;
            }
            // A document with both a database and an ID goes straight to the object path;
            // otherwise the database is parsed from the ID and written back onto the document.
            if (!string.IsNullOrEmpty(wDoc.Database) && !string.IsNullOrEmpty(wDoc.ID))
            {
                wManServer = Connect2DocServerByWObject(wDoc, contextItems);
                Log.TraceExit();
                return wManServer;
            }
            // try to get information from internal id
            IWObject wObj = null;
            string dbName = wDoc.Database;
            if (string.IsNullOrEmpty(dbName))
            {
                GetServerNameByID(wDoc.ID, out dbName);
                wDoc.Database = dbName;
            }
            if (!string.IsNullOrEmpty(dbName) && !string.IsNullOrEmpty(wDoc.ID))
            {
                wManServer = Connect2DocServerByWObject(new WObject(dbName, wDoc.ID), contextItems);
                Log.TraceExit();
                return wManServer;
            }
            string lID = wDoc.InternalID ?? wDoc.IWL;
            if (string.IsNullOrEmpty(lID))
                lID = wDoc.ID;
            if (string.IsNullOrEmpty(lID) && contextItems != null)
            {
                object destinationObject = contextItems.ObjectByName("DestinationObject");
                if (destinationObject != null)
                {
                    wObj = destinationObject as IWObject;
                    if (wObj == null)
                    {
                        string strId = destinationObject as string;
                        if (!string.IsNullOrEmpty(strId))
                        {
                            // A destination ID without a database is connected through the
                            // preferred server.
                            GetServerNameByID(strId, out dbName);
                            if (string.IsNullOrEmpty(dbName))
                            {
                                // try to connect to default server
                                wManServer = Connect2DocServerByID(strId, contextItems);
                                Log.TraceExit();
                                return wManServer;
                            }
                            wObj = new WObject(dbName, strId);
                        }
                    }
                }
            }

            wManServer = Connect2DocServerByWObject(wObj, contextItems);
            Log.TraceExit();
            return wManServer;
        }

        /// <summary>
        /// Connect to document server by document ID
        /// </summary>
        /// <param name="sID">Document ID</param>
        /// <param name="contextItems">IWContextItems object (optional)</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        /// <remarks>
        /// all calling must ne replace to api about DMS
        /// </remarks>
        public IWDaldaTiaServer Connect2DocServerByID(string sID, IWContextItems contextItems = null)
        {
            return Connect2DocServerByWObject(string.IsNullOrEmpty(sID) ? null : new WObject(null, sID), contextItems);
        }

        /// <summary>
        /// Connect to document server by a collection of document ID
        /// </summary>
        /// <param name="awSelectedIDs">ArrayList object</param>
        /// <param name="contextItems">IWContextItems object (optional)</param>
        /// <returns>IWDaldaTiaServer object or null</returns>
        public IWDaldaTiaServer Connect2DocServerByIDs(ArrayList awSelectedIDs, IWContextItems contextItems = null)
        {
            if (awSelectedIDs != null && awSelectedIDs.Count > 0)
            {
                if (awSelectedIDs[0] is IWObject)
                    return Connect2DocServerByWObject(awSelectedIDs[0] as IWObject, contextItems);
                return Connect2DocServerByID(awSelectedIDs[0] as string, contextItems);
            }
            return null;
        }

        public IWDaldaTiaServer Connect2DocServerBySelectedObjects(object wObjects, IWContextItems contextItems = null)
        {
            if (wObjects == null)
                throw new ArgumentNullException("wObjects");
            if (wObjects is WDocument)
                return Connect2DocServer(wObjects as WDocument, contextItems);
            else if (wObjects is IWObjects)
                return Connect2DocServerByWObjects(wObjects as IWObjects, contextItems);
            else if (wObjects is ArrayList)
                return Connect2DocServerByIDs(wObjects as ArrayList, contextItems);
            else
                return Connect2DocServerByWObject(wObjects as IWObject, contextItems);
        }

        public IWDaldaTiaServer Connect2DocServerByWObjects(IWObjects wObjects, IWContextItems contextItems = null)
        {
            if (wObjects != null && wObjects.Count > 0)
            {
                if (wObjects.Item(0) is WDocument)
                    return Connect2DocServer(wObjects.Item(0) as WDocument, contextItems);
                else
                    return Connect2DocServerByWObject(wObjects.Item(0), contextItems);
            }
            return null;
        }

        public IWDaldaTiaServer Connect2DocServerByWObject(IWObject wObject, IWContextItems contextItems = null)
        {
            Log.TraceEnter();
            if (wObject == null)
            {
                Log.TraceExit();
                return null;
            }
            // search servers collection 
            IWDaldaTiaServer wServer = GetServer(wObject);
            if (wServer != null)
            {
                var ret = IsServerConnected(ref wServer, contextItems);
                Log.TraceExit($"Connect2DocServerByWObject: server is {wServer?.Display_name}, returns {ret}");
                return wServer;
            }

            // try to find server using ID,if server name is missing in the ID, it won't found 
            string serverName = GetServerNameByID(wObject.ID ?? wObject.InternalID, out string dbName);  // no need to care about the db name, we will try all configured dbs
            // if wObject.Database is offline, it means use configured preferred server to create the offline service
            if (!string.IsNullOrEmpty(wObject.Database))
                dbName = wObject.Database;
            if (string.IsNullOrEmpty(dbName) || string.Compare(dbName, "offline", StringComparison.OrdinalIgnoreCase) == 0)
            {
                Log.Warn($"Connect2DocServerByWObject: Unable to retrieve db from {wObject.ID ?? wObject.InternalID}");
                // With no database, or with "offline", the preferred server is used; with no
                // preferred server nothing is connected and null is returned.
                wServer = _preferredServer;
                if(wServer == null)
                {
                    Log.TraceExit();
                    return null;
                }
            }
            if (string.IsNullOrEmpty(serverName) && contextItems != null)   // try to grasp the server name from context, if missing from object
                serverName = contextItems.ObjectByName("daldaTia.Selected.ServerName") as string;
            if (contextItems == null)
                contextItems = new WContextItems();
            contextItems.Add("daldaTia.Selected.ID", wObject.ID ?? wObject.InternalID);
            int iRetries = 0;
            TrySnapConnect(ref wServer, serverName, dbName, contextItems, ref iRetries);
            // The retry marker and the selected ID are taken out of the caller's context so a
            // context passed in again starts clean.
            contextItems?.RemoveByName("daldaTia.DB.NotFound");
            contextItems?.RemoveByName("daldaTia.Selected.ID");
            Log.TraceExit();
            return wServer;
        }

        private void TrySnapConnect(ref IWDaldaTiaServer server, string serverName, string dbName, IWContextItems contextItems, ref int iRetries)
        {
            // Gives up after three attempts; each failed attempt clears the server and marks the
            // database as not found, which stops SnapConnect from returning early for an
            // already-connected server.
            if (iRetries < 3 && SnapConnect(serverName, ref server, contextItems) == 0)
            {
                // protect against invalid service (iClient v1 service may return 0, but actually get invalid information)
                if (string.Compare(dbName, "offline", StringComparison.OrdinalIgnoreCase) != 0 && !server.DatabaseExists(dbName))
                {
                    // try further, the found server might not have the database or need to reconnect
                    contextItems?.Add("daldaTia.DB.NotFound", dbName);
                    server = null;
                    ++iRetries;
                    TrySnapConnect(ref server, serverName, dbName, contextItems, ref iRetries);
                }
                else
                    iRetries = 0;
            }
        }

        public long SnapConnect(string serverName, ref IWDaldaTiaServer server, IWContextItems contextItems = null)
        {
            Log.TraceEnter(@"SnapConnect: " + serverName);
            // if a related server already exists in the collection, then execute connect command 
            // again might cause server user to be logged out again. - (1) avoid login twice and (2) avoid intend to login with different user
            if (contextItems == null || contextItems.ObjectByName("daldaTia.DB.NotFound") == null)
            {  
                if (server != null && server.Connected)
                {
                    Log.TraceExit();
                    return 0;
                }        
            }
            // create command
            if(contextItems == null)
                contextItems = new WContextItems();
            // The command instance is cached per component ID, so every SnapConnect reuses the
            // same command object and re-initializes it with the current context.
            IWCommand wCmd = CreateInstance(CONNECT_COMMAND_NAME, true) as IWCommand;
            IWRequestServer reqCmd = wCmd as IWRequestServer;

            wCmd.IsUIVisible = false;

            // bind server name to context item collection
            bool hasServerName = false;
            if (server != null)
            {
                Log.Debug("active server is " + server.Url);
                reqCmd.daldaTiaServer = server;
            }
            else
            {
                reqCmd.daldaTiaServer = null;
                if (!string.IsNullOrEmpty(serverName))
                {
                    contextItems.Add("daldaTia.Selected.ServerName", serverName);
                    hasServerName = true;
                }
            }

            // initialize command
            wCmd.Initialize(contextItems);
            // execute command
            long ret = wCmd.Execute();
            // On -1 the caller's server reference is left unchanged; any other result takes the
            // server the command ended with.
            if (ret != -1)
            {
                server = reqCmd.daldaTiaServer;
            }
            // clean up context items before exit
            if (hasServerName)
                contextItems.RemoveByName("daldaTia.Selected.ServerName");
            //try to check server
            if (wCmd.CommandExecuteStatus == IWCommandExecuteStatus.imEXECUTECANCELLED)
                ret = 1;
            Log.TraceExit($"connection status : {ret}");
            return ret;
        }

        /*--------------- help methods -----------*/

        /// <summary>
        /// IWRestDriveAgent interface
        /// </summary>
        public IWRestDriveAgent daldaTiaDrive
        {
            get
            {
                return WRestAgency.DriveAgent;
            }
        }

        private object CreateInstance(string componentID, bool bThrowError)
        {
            Log.TraceEnter();
            object instance = null;

            // check if instance exist in hash table
            if (_componentHash != null && _componentHash.ContainsKey(componentID))
            {
                Log.TraceExit();
                return _componentHash[componentID];
            }

            try
            {
                // The components (the connect command, the rest client) are classes of this
                // library. The second argument lets the type be created through a non-public
                // constructor; if the type cannot be resolved the call throws, and that error is
                // rethrown only when bThrowError is set.
                instance = Activator.CreateInstance(Type.GetType(componentID), true);
                if (instance != null)
                {
                    if (_componentHash == null)
                        _componentHash = new Hashtable();
                    // The cache is keyed by component ID, so the same component name always gives
                    // back the same object for the life of the process.
                    _componentHash.Add(componentID, instance);
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.exError, e, string.Empty);
                if (bThrowError)
                    throw;
            }
            Log.TraceExit($"return : {componentID} is created {((instance != null) ? "successful" : "failed")}.");
            return instance;
        }

        /// <summary>
        /// parse original 'iwl' or constructed new 'iwl' format string for serverName and dbName
        /// </summary>
        /// <param name="sID">ID string</param>
        /// <param name="dbName">parsed db name (null if not found)</param>
        /// <returns>string of server name (empty if not found)</returns>
        private string GetServerNameByID(string sID, out string dbName)
        {
            // sample iwl or imprt:
            // "iwl:dbname!1.0"
            // "dbname!1.0"
            // "imprt:Server.daldaTia.Local:DATE!3.0"
            Log.TraceEnter($"GetServerNameByID: {sID}");
            string serverName = string.Empty;
            dbName = null;
            if (string.IsNullOrEmpty(sID))
            {
                Log.TraceExit();
                return string.Empty;
            }

            // Only the "iwl:dms=" form is parsed by key; here the dms value is taken as the server
            // name and the lib value as the database, and each value must be followed by "&&" to
            // be captured.
            if(sID.StartsWith("iwl:dms="))
            {
                // iwl:dms=abc&&id=1694848205.17&&lib=ServerName:DBName
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(sID, ":dms=(.+?)\\&\\&");
                if (m.Success)
                    serverName = m.Groups[1].Value;
                m = System.Text.RegularExpressions.Regex.Match(sID, "lib=(.+?)\\&\\&");
                if (m.Success)
                    dbName = m.Groups[1].Value;
            }
            else
            {
                // The server name is everything before the first colon, so an ID carrying an
                // "iwl:" prefix yields "iwl" as the server name; the database pattern then takes
                // the text between the first colon and the first "!".
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(sID, @"(.+?)\:");
                if (m.Success)
                    serverName = m.Groups[1].Value;
                if (!string.IsNullOrEmpty(serverName))
                    m = System.Text.RegularExpressions.Regex.Match(sID, @"\:(.+?)\!");
                else
                    m = System.Text.RegularExpressions.Regex.Match(sID, @"(.+?)\!");
                if (m.Success)
                    dbName = m.Groups[1].Value;
            }
            Log.TraceExit($"GetServerNameByID: db: {dbName}, return: {serverName}");
            return serverName;
        }

        private bool IsServerConnected(ref IWDaldaTiaServer server, IWContextItems contextItems = null)
        {
            Log.TraceEnter();
            if (SnapConnect(null, ref server, contextItems) == 0 && server != null && server.Connected)
            {
                Log.TraceExit("return : true, reason : connected.");
                return true;
            }
            Log.TraceExit("return : -1, reason : no connection.");
            return false;
        }

        // get all servers known ??
        // consider to two resources - we need to consider on demandly ??? but the user might change all the time. 
        private IWDaldaTiaServers GetAllServers()
        {
            // Reloads only when a config file's last write time differs from the one recorded, so
            // repeated calls are cheap until a file changes on disk.
            if (!RequireGetServerInfo(out bool localChanged, out bool roamingChanged))
                return _servers;
            Log.TraceEnter();

            ReadServerInfo(localChanged, roamingChanged);

            Log.TraceExit();
            return _servers;
        }

        private bool RequireGetServerInfo(out bool localChanged, out bool roamingChanged)
        {
            localChanged = false;
            roamingChanged = false;
            if (FileUtil.FileExists(UserConfigureFile) == FileUtil.FileExistResult.fileExisted)
            {
                IO.FileInfo fileInfo = new IO.FileInfo(_userConfigFile);
                // A null collection forces a reload even when the timestamp is unchanged, for
                // example after Clear or after the user config file path changes.
                if (_servers == null || _userConfigDateTime != fileInfo.LastWriteTimeUtc)
                {
                    localChanged = true;    // the file updated since last load
                    _userConfigDateTime = fileInfo.LastWriteTimeUtc;
                }
            }
            // figure out the pref-server - it is the first item of server collection of this server
            if (FileUtil.FileExists(ServerConfigureFile) == FileUtil.FileExistResult.fileExisted)
            {
                IO.FileInfo fileInfo = new IO.FileInfo(_roamingConfigFile);
                if (_roamingServers == null || _roamingConfigDateTime != fileInfo.LastWriteTimeUtc)
                {
                    roamingChanged = true;  // file has been modified since last load
                    _roamingConfigDateTime = fileInfo.LastWriteTimeUtc;
                }
            }
            return localChanged || roamingChanged;
        }

        private void ReadServerInfo(bool localChanged, bool roamingChanged)
        {
            Log.TraceEnter();
            if (roamingChanged)
                _roamingServers = GetServersByConfig(_roamingConfigFile);
            // The user file is read only when it differs from the roaming file, so the same file
            // is not loaded twice and its servers are not duplicated.
            if (localChanged && !string.IsNullOrEmpty(_userConfigFile) && FileUtil.FileExists(_userConfigFile) == FileUtil.FileExistResult.fileExisted && string.Compare(_userConfigFile, _roamingConfigFile, StringComparison.OrdinalIgnoreCase) != 0)
                _servers = GetServersByConfig(_userConfigFile);

            if (_servers == null)
                _servers = _roamingServers;
            else
            {
                // Roaming servers are added after the user's own servers, so user entries come
                // first, and item 0, which can become the preferred server, comes from the user
                // file when one exists.
                _servers.AppendWObjects(_roamingServers);
            }

            if (_preferredServer == null && _servers != null && _servers.Count > 0)
                _preferredServer = _servers.Item(0);
            Log.TraceExit();
        }

        private IWDaldaTiaServers GetServersByConfig(string configFile)
        {
            Log.TraceEnter(@"configFile: " + configFile);
            IWDaldaTiaServers servers = null;
            // Sometimes preferred server need to be overwrite, by some command when login to server
            //  use Refresh & Lock when we access it, and create a shortcut to call the lambda function just upper anchor
            IWUserConfigureFile objWUserConfigureFile = WUserConfigureFile.CreateInstance(configFile);
            if (objWUserConfigureFile != null)
            {
                // When the loader rebuilds a server it asks for an existing instance with the same
                // URL, so objects that are already connected or hold a token are kept rather than
                // replaced.
                objWUserConfigureFile.RefreshServerInstance +=
                    (sender, e) =>
                    {
                        e.Out = UpdateExistingInstance(e.In);
                    };

                // The loader may replace the preferred server through the ref argument while it
                // reads the file.
                servers = objWUserConfigureFile.Load(ref _preferredServer);
            }
            Log.TraceExit($"{servers?.Count}");
            return servers;
        }

        private IWDaldaTiaServer UpdateExistingInstance(IWDaldaTiaServer manServer)
        {
            // 'manServer is the newly created one and _servers is the collection containing existing one
            IWDaldaTiaServer resServer = manServer;
            if (resServer == null || _servers == null || _servers.Count == 0)
                return resServer;

            foreach (IWDaldaTiaServer lServer in _servers)
            {
                // Servers are matched by URL ignoring case, the same rule AddUpdateServer is meant
                // to keep unique.
                if (string.Compare(lServer.Url, manServer.Url, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    resServer = lServer as WDaldaTiaServer;
                    // Take preference with New manServer (newly) created
                    if (lServer.Connected) // existing one ??
                        break;
                    if (manServer.Authentication != null)
                        resServer.Authentication = manServer.Authentication; // Take preference with New manServer (newly created)
                    if (resServer.Token == null && lServer.Token != null)
                        resServer.Token = lServer.Token; // lServer doesn't take any precedence here since is not a connected one
                    if (lServer.TokenExpiry != DateTime.MinValue && resServer.TokenExpiry == DateTime.MinValue)
                        resServer.TokenExpiry = lServer.TokenExpiry; // lServer doesn't take any precedence here since is not a connected one
                    if (manServer.LoginUser == null)  // Take preference with New manServer (newly created)
                        break;
                    resServer.LoginUser = manServer.LoginUser;
                    break;
                }
            }
            return resServer;
        }

        private IWOptions GetCombinedOptions()
        {
            GetOptions(true);
            GetOptions(false);
            // The merged result is cached until one of the option files changes; GetOptions clears
            // the cache when it reloads.
            if (_combinedOptions != null)
                return _combinedOptions;
            if (LocalOptions == null && SysOptions == null)
                return null;
            if (LocalOptions != null && SysOptions == null)
                return LocalOptions;
            if (LocalOptions == null && SysOptions != null)
                return SysOptions;

            // Local options win: every local option goes in first, and for an option present in
            // both files only the system keys missing locally are added.
            _combinedOptions = new WOptions();
            // make sure local options takes precedence (takes values already set in local configured option)
            foreach (IWOption opt in LocalOptions)
                _combinedOptions.Add(opt);
            foreach (IWOption sysopt in SysOptions)
            {
                IWOption opt = _combinedOptions.ItemByName(sysopt.Name);
                if (opt == null)
                    _combinedOptions.Add(sysopt);
                else
                {
                    IWOptionKeys sysOptKeys = sysopt.OptionNameValueCollection;
                    IWOptionKeys optKeys = opt.OptionNameValueCollection;
                    if (sysOptKeys != null && sysOptKeys.Count > 0)
                    {
                        if (optKeys == null)
                            optKeys = new WOptionKeys();
                        for (int i = 0; i < sysOptKeys.Count; i++)
                        {
                            IWContextItem contItem = sysOptKeys.ItemByIndex(i);
                            if (optKeys.ItemByName(contItem.Name) == null)
                                optKeys.Add(contItem);
                        }
                        opt.OptionNameValueCollection = optKeys;
                    }
                    // The merged option is removed and re-added, so merged entries move to the end
                    // of the combined collection.
                    _combinedOptions.RemoveByName(sysopt.Name);
                    _combinedOptions.Add(opt);
                }
            }
            return _combinedOptions;
        }

        /// <summary>
        /// Read and set Option Objects.
        /// </summary>
        /// <param name="localAppData">indicate if it is read from local App data</param>
        private void GetOptions(bool localAppData)
        {
            bool needReload = false;
            GetOptionConfigureFileName(localAppData);
            string configFile = localAppData ? _optionLocalConfigFile : _optionConfigFile;
            DateTime cfgDateTime = localAppData ? _optionLocalConfigDateTime : _optionConfigDateTime;
            // if configure file hasnt changed or not exist, none of the following steps will be processed.
            if (!string.IsNullOrEmpty(configFile) && FileUtil.FileExists(configFile) == FileUtil.FileExistResult.fileExisted)
            {
                IO.FileInfo fileInfo = new IO.FileInfo(configFile);
                if (cfgDateTime != fileInfo.LastWriteTimeUtc)
                {
                    needReload = true;
                    cfgDateTime = fileInfo.LastWriteTimeUtc;
                }
            }
            else if (cfgDateTime != DateTime.MinValue)
            {
                needReload = true;
                cfgDateTime = DateTime.MinValue;
                if (localAppData)
                    LocalOptions = null;
                else
                    SysOptions = null;
                _combinedOptions = null;
            }
            if (localAppData)
                _optionLocalConfigDateTime = cfgDateTime;
            else
                _optionConfigDateTime = cfgDateTime;

            // A missing file never reaches here with a timestamp set, so only existing, changed
            // files are parsed.
            if (needReload && cfgDateTime != DateTime.MinValue)
            {
                _combinedOptions = null;
                g_configMgr = new WConfigMgr();
                g_configMgr.RetrieveConfigInformation(configFile);
                if (localAppData)
                {
                    LocalOptions = g_configMgr.GetWSOptions();
                    _lProductInfo = g_configMgr.GetProductInfo();
                }
                else
                {
                    SysOptions = g_configMgr.GetWSOptions();
                    _rmProductInfo = g_configMgr.GetProductInfo();
                }
            }
        }

        /// <summary>
        /// check if the IWDaldaTiaServer object maybe reachable or reachable via connected = true or lastReachableStaus = isolated 
        /// </summary>
        /// <param name="candidate">IWDaldaTiaServer object</param>
        /// <returns>connnected server or not</returns>
        private bool MaybeReachable(IWDaldaTiaServer candidate, out bool connectedServer, out bool maybeReachable)
        {
            connectedServer = maybeReachable = false;
            if (candidate == null)
                return false;
            connectedServer = candidate.Connected;
            if (connectedServer)
                return true;
            switch (candidate.LastReachableStatus)
            {
                case -1:
                    // An unknown status (-1) counts as maybe reachable only when the preferred
                    // server exists and was last seen reachable (1).
                    if (candidate != _preferredServer && _preferredServer != null && _preferredServer.LastReachableStatus == IWServerReachableStatus.Reachable)
                    {
                        maybeReachable = true;
                        return true;
                    }
                    break;
                case 1:
                    maybeReachable = true;
                    return true;
                default:
                    break;
            }
            return false;
        }

        // returns
        // - the connected server or the one that maybe reachable, or
        // - null, or
        // - a IWDaldaTiaServer object with url being serverName 
        private IWDaldaTiaServer InternalGetServerByDBnServerName(string dbName, string serverName, out bool ambiguourMatch)
        {
            ambiguourMatch = false;
            if (!string.IsNullOrEmpty(dbName) || !string.IsNullOrEmpty(serverName))
            {
                // return the connected server, or no any connected or maybe reachable, then the null will be returned
                IWDaldaTiaServer retServer = GetBestMatchedServer(dbName, serverName, out ambiguourMatch);
                if (retServer != null)
                    return retServer;
            }
            // An unknown server name still yields a placeholder server whose URL is that name, so
            // callers get an object to connect with.
            if (!string.IsNullOrEmpty(serverName))
                return new WDaldaTiaServer(null) { Url = serverName };
            return null;
        }

        /// <summary>
        /// One lock guards both creation of the single instance and every change to the server
        /// collection.
        /// </summary>
        private static readonly object syncRoot = new Object();
    } //class
} //namespace
