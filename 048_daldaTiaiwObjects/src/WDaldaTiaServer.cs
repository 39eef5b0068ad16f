/*
 * Represents one remote server connection and exposes it to COM. A REST client object, created at
 * run time from a type name, holds the URLs, token and login user; a reachability wrapper decides
 * and reports whether the server answers, and its status events are forwarded. Assigning Url
 * resets per-server state when the address really changes and re-initializes the client. AutoLogin
 * throttles repeated failures, honours a recent cancel and, on success, picks a ping URL and
 * promotes the working login type. Database lists and three cached JSON files (system options,
 * captions, type mapping) load lazily from a per-server folder named by Display_name, with a
 * background download request when a file is missing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using IWInterfaces = daldaTia.IWInterfaces;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using daldaTia.Utilities;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// The class id and program id are fixed, and ClassInterfaceType.None means no class interface
    /// is generated, so COM callers reach this object only through the interfaces it implements.
    /// </summary>
    [ComVisible(true)]
    [Guid("9FCBF14E-06E5-45E7-97C4-512394731340")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WDaldaTiaServer")]
    public class WDaldaTiaServer : WConnector, IWInterfaces.IWDaldaTiaServer, IDisposable
    {
        #region Members
        /// <summary>
        /// Assigned only by the public constructor; the protected parameterless constructor leaves
        /// it null, which is why RecheckConnection tests it before use.
        /// </summary>
        private readonly IWInterfaces.IWServerReachableWrapper _connectionStatus;
        private IWInterfaces.IiClientV2 _restService;
        /// <summary>
        /// Cached database nick names; null means not fetched yet. A real URL change, Clear and
        /// Dispose all drop this list and the far-database list.
        /// </summary>
        private string[] _dbs;
        private string[] _farDbs;
        /// <summary>
        /// Zero means the port has not been parsed yet; IsSelectedUrlValid fills it once,
        /// defaulting to 443.
        /// </summary>
        private int _port = 0;
        /// <summary>
        /// Stays false until the LoginType setter runs; until then every read of LoginType copies
        /// the first Authentication entry into the REST client.
        /// </summary>
        private bool _initLoginType = false;
        /// <summary>
        /// Set once GetDatabasesWithRegion has been called, so that server query is not repeated;
        /// reset only when Url changes to a different server.
        /// </summary>
        private bool _initGetDB = false;
        /// <summary>
        /// Count of interactive login failures and the time of the last one; AutoLogin refuses new
        /// attempts for 20 minutes once the count exceeds 2 while the client still reports an
        /// error.
        /// </summary>
        private long _failedCount = 0;
        private DateTime _lastFailedTime = DateTime.MinValue;
        /// <summary>
        /// Set when the client reports a cancelled login; AutoLogin then returns 1 without trying
        /// again for 15 seconds after _lastCancelTime.
        /// </summary>
        private bool _isCanceled;
        private DateTime _lastCancelTime;
        private IWInterfaces.IWCaptionInfos _captionInfos;

        /// <summary>
        /// Full paths of the three cache files; an empty or null value means the path must be
        /// rebuilt, which the Url setter forces when the server changes.
        /// </summary>
        private string _captionsCache = string.Empty;
        /// <summary>
        /// Per-server subfolder under the configure folder, filled in with Display_name.
        /// </summary>
        private const string USER_CAPTION_PATH = @"user\{0}";
        private const string CAPTION_FILE_PATH = @"imCaptions.json";
        private const string CONFIGURATION_FILE_PATH = @"imSysConfigs.json";
        private const string TYPE_MAPPING_FILE = @"typeMapping.config";
        protected IWInterfaces.IWOptionKeys _sysConfig;
        private string _sysConfigCache;
        private WAppTypes _appTypes;
        private WAppTypesEx _appTypesEx;
        private string _typeMappingCache;
        private string _displayName = string.Empty;
        /// <summary>
        /// Last write times of the files last parsed, so an unchanged file that already produced
        /// data is not parsed again.
        /// </summary>
        private DateTime _lastSysConfigTime = DateTime.MinValue;
        private DateTime _lastCaptionConfigTime = DateTime.MinValue;
        private DateTime _lastTypeMappingTime = DateTime.MinValue;
        /// <summary>
        /// One timestamp shared by all three config types, so at most one download request is sent
        /// per hour for this server.
        /// </summary>
        private DateTime _lastConfigDownloadRequestTime = DateTime.MinValue;

        #region IWSDExtensionQuery's Member variables
        /// <summary>
        /// Created on first read of CompatibilityChecker.
        /// </summary>
        private IWInterfaces.IWServerCompatibilityChecker _compatibilityChecker;
        #endregion
        #endregion

        /// <summary>
        /// Leaves the status wrapper, REST client and agency unset; any member that dereferences
        /// them needs them supplied first.
        /// </summary>
        protected WDaldaTiaServer()
        {
        }

        /// <summary>
        /// The wrapper is created and subscribed before the REST client, so status events are
        /// forwarded even when client creation fails.
        /// </summary>
        public WDaldaTiaServer(string extensionID)
        {
            _connectionStatus = WServerReachableFactory.CreateWrapper();
            // Removed again in Dispose before the wrapper is disposed.
            _connectionStatus.ServerStatusChanged += OnServerStatusChanged;
            CreateiClientInstance(extensionID);
        }

        #region Member properties

        #region NetDocsReachable

        /// <summary>
        /// Built from the REST client in CreateiClientInstance and disposed in Dispose.
        /// </summary>
        private IWInterfaces.IWRestAgency _restDataService;

        public event EventHandler ServerStatusChanged;

        private void OnServerStatusChanged(object sender, EventArgs e)
        {
            // Re-raised with this server as sender, so listeners receive the server object rather
            // than the wrapper.
            ServerStatusChanged?.Invoke(this, e);
        }
        #endregion

        #region IWConnector's overridden properties

        /// <summary>
        /// Set by a successful AutoLogin; SetConnectionStatusUrl uses it in place of the server URL
        /// only when its host ends with the server's host.
        /// </summary>
        public string PingUrl { get; set; }

        /// <summary>
        /// The Base URL of server.
        /// Overrided theBase Class's Url property to enhance its functionality, 
        /// sets the connection status url thus refresh the connection status.
        /// </summary>
        public override string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                // Makes sure a REST client exists, because the rest of the setter dereferences it.
                ValidateRestService();

                if (base.Url?.TrimEnd(new char[] { '/' }) != value?.TrimEnd(new char[] { '/' }))
                {
                    // A new server invalidates everything tied to the old one: database lists,
                    // login type, login order, failure throttling and the cache file paths, which
                    // embed Display_name and must be rebuilt.
                    _dbs = null;
                    _farDbs = null;
                    if (_restService != null)
                    {
                        _restService.LoginType = IWInterfaces.IWEnumLoginType.Undefined;
                    }
                    Authentication = null;

                    _initGetDB = false;
                    _failedCount = 0;
                    _lastFailedTime = DateTime.MinValue;

                    _captionsCache = string.Empty;
                    _sysConfigCache = null;
                    _typeMappingCache = null;
                }

                base.Url = value;
                // Cleared so Display_name is derived again from the new URL on its next read.
                _displayName = null;
                // This runs after base.Url is assigned and can overwrite the Authentication that
                // was just cleared, when the path holds an "adfs/", "login/network" or
                // "login/daldatiawork" marker.
                ValidWebUrl(value);
                // Points the reachability wrapper at the new address, or at PingUrl when it
                // belongs to the same host.
                SetConnectionStatusUrl(base.Url);

                // When the base class has no REST URL, the client's copy is cleared as well so it
                // never keeps an old one.
                if (string.IsNullOrEmpty(base.RestUrl))
                {
                    _restService.RestUrl = null;
                }

                if (string.IsNullOrEmpty(base.Url))
                {
                    _restService.ServerUrl = null;
                }
                else
                {
                    // The client is re-initialized only when its REST or server URL differs
                    // ignoring case, so assigning the same address again does not re-initialize
                    // it.
                    if (string.Compare(_restService.RestUrl, base.RestUrl, StringComparison.OrdinalIgnoreCase) != 0 ||
                        string.Compare(_restService.ServerUrl, base.Url, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        _restService.Initialize(base.RestUrl, base.Url, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// The token to call web service API.
        /// Overrided theBase Class's Token property to override its setter 
        /// thus pass the token to the rest service.
        /// </summary>
        public override object Token
        {
            get
            {
                // Read from the client rather than the base class, so a token the client refreshed
                // itself is what callers see.
                return _restService?.Token;
            }

            set
            {
                // Stored in the base class first and then in the client, keeping both copies
                // equal.
                base.Token = value;

                ValidateRestService();
                _restService.Token = value;
            }
        }

        public override string CustomerRestEndPoint
        {
            get
            {
                // Kept only in the client; reads return null when no client exists.
                return _restService?.CustomerRestEndPoint;
            }
            set
            {
                ValidateRestService();
                _restService.CustomerRestEndPoint = value;
            }
        }

        public override string RestUrl
        {
            get
            {
                return _restService?.RestUrl;
            }
            set
            {
                ValidateRestService();
                _restService.RestUrl = value;
            }
        }

        public override DateTime TokenExpiry
        {
            get
            {
                // Without a client the expiry reads as DateTime.MinValue.
                return _restService != null ? _restService.TokenExpires : DateTime.MinValue;
            }
            set
            {
                base.TokenExpiry = value;
                ValidateRestService();
                _restService.TokenExpires = value;
            }
        }

        /// <summary>
        /// Ordered list of login types for this server: GetFirstAuthentication treats entry 0 as
        /// the default, UpdateAuthentication moves a type to the front, and ValidWebUrl may replace
        /// the list with a single entry based on the URL path.
        /// </summary>
        public virtual IWInterfaces.IWEnumLoginType[] Authentication { get; set; }

        public virtual string Display_name
        {
            get
            {
                // Returns empty without touching the cached value while no URL is set.
                if (string.IsNullOrEmpty(Url))
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(_displayName))
                {
                    // Computed once per URL, because the Url setter clears _displayName; the
                    // result names both the cache subfolder and the registry key read by
                    // IsOfflineTestingModeOn.
                    _displayName = UrlUtil.GetRelativeUrl(Url, true);
                }

                return _displayName;
            }
        }

        public virtual IWInterfaces.IWUser LoginUser
        {
            get
            {
                // Goes through the virtual RestService property, so a derived type that overrides
                // it changes where the user is stored.
                return RestService?.LoginUser;
            }
            set
            {
                ValidateRestService();
                RestService.LoginUser = value;
            }
        }

        public virtual string Domain
        {
            get
            {
                return _restService?.Domain;
            }
        }

        public virtual string[] Databases
        {
            get
            {
                // Reading may query the server (see GetDatabases); the result can still be null
                // when the server is unreachable or no token exists.
                GetDatabases();
                return _dbs;
            }
            set
            {
                // Assigns the list directly without any fetch; Clone uses this to copy the list.
                _dbs = value;
            }
        }

        /// <summary>
        /// are there any farRegionDatabases
        /// </summary>
        public virtual string[] FarDatabases
        {
            get
            {
                GetDatabases();
                return _farDbs;
            }
            set
            {
                _farDbs = value;
            }
        }

        public virtual IWInterfaces.IWEnumConnectionMode IsConnected
        {
            get
            {
                // Decision order: offline testing wins; without a token the result is Offline if
                // unreachable, LoginCanceled after a cancel, else NotLoggedIn. For example, no
                // token, reachable server and a cancelled login give LoginCanceled.
                if (IsOfflineTestingModeOn)
                {
                    return IWInterfaces.IWEnumConnectionMode.Offline;
                }

                if (!TokenExists)
                {
                    if (!IsReachable)
                    {
                        return IWInterfaces.IWEnumConnectionMode.Offline;
                    }

                    if (_isCanceled)
                    {
                        return IWInterfaces.IWEnumConnectionMode.LoginCanceled;
                    }

                    return IWInterfaces.IWEnumConnectionMode.NotLoggedIn;
                }

                // With a token, Online needs both an unexpired token and a reachable server; an
                // expired token on a reachable server reads as Offline.
                bool ret = (!IsTokenExpired && IsReachable);

                return ret ? IWInterfaces.IWEnumConnectionMode.Online : IWInterfaces.IWEnumConnectionMode.Offline;
            }
        }
        public virtual bool IsReachable
        {
            get
            {
                // Resolving the URL can itself assign Url from RestUrl and parse the port, before
                // the wrapper is re-pointed and asked to check the server.
                if (!IsSelectedUrlValid(out string seltedServerUrl))
                {
                    return false;
                }

                SetConnectionStatusUrl(seltedServerUrl);

                if (IsOfflineTestingModeOn)
                {
                    return false;
                }

                // This asks the wrapper for a new check, unlike LastReachableStatus, which returns
                // the stored result.
                return _connectionStatus.IsServerReachable();
            }
        }
        /// <summary>
        /// Same URL resolution as IsReachable, but returns the wrapper's last recorded status
        /// instead of checking again; 0 when the URL is unusable or offline testing is on.
        /// </summary>
        public int LastReachableStatus
        {
            get
            {
                if (!IsSelectedUrlValid(out string seltedServerUrl))
                {
                    return 0;
                }

                SetConnectionStatusUrl(seltedServerUrl);

                if (IsOfflineTestingModeOn)
                {
                    return 0;
                }

                return _connectionStatus.LastReachableStatus;
            }
        }
        /// <summary>
        /// Uses the last recorded status rather than a new check, so it is true only when a token
        /// exists and the most recent check found the server reachable.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (IsOfflineTestingModeOn)
                {
                    return false;
                }

                /*
                     * last ping succeed
                     */
                if (TokenExists && LastReachableStatus == IWInterfaces.IWServerReachableStatus.Reachable)
                {
                    return true;
                }

                return false;
            }
        }

        public bool LoginCanceled { get { return _isCanceled; } }
        
        public virtual IWInterfaces.IiClientV2 RestService
        {
            get
            {
                return _restService;
            }
        }

        public virtual IWInterfaces.IWRestAgency RestAgency
        {
            get
            {
                return _restDataService;
            }
        }

        public bool TokenExists
        {
            get
            {
                // A token counts only when it is non-null and its string form is not empty.
                if (Token != null && !string.IsNullOrEmpty(Token.ToString())) return true;

                return false;
            }
        }

        public virtual IWInterfaces.IWEnumLoginType LoginType
        {
            // Reading has a side effect: until the setter has run, each read copies the first
            // Authentication entry (or Undefined) into the client.
            get
            {
                if (_restService == null)
                {
                    return IWInterfaces.IWEnumLoginType.Undefined;
                }
                if (_initLoginType)
                {
                    return _restService.LoginType;
                }
                _restService.LoginType = GetFirstAuthentication();
                return _restService.LoginType;
            }
            set
            {
                // The flag is set before the value is stored, so later reads return the client's
                // value unchanged. Setting Undefined stores it without reordering Authentication.
                _initLoginType = true;
                ValidateRestService();
                _restService.LoginType = value;
                if (_restService.LoginType != IWInterfaces.IWEnumLoginType.Undefined)
                {
                    UpdateAuthentication(value);
                }
            }
        }

        public string LoginUserID
        {
            get
            {
                return _restService?.UserID;
            }
        }

        public IWInterfaces.IWCaptionInfos Captions
        {
            get
            {
                // Every read checks the caption cache file and reparses it when its write time
                // changed.
                GetCaptions();
                return _captionInfos;
            }
        }

        void GetCaptions()
        {
            GetConfigurationFromCache(IWInterfaces.EnumConfigType.Caption, ref _captionsCache);
        }

        /// <summary>
        /// Falls back to asking the server only when no option collection exists at all; a
        /// collection emptied by End_GetConfigCache is non-null and is returned as it is. Options
        /// fetched here are returned but not stored in _sysConfig, and only a 0 result from
        /// GetConfigurations produces them; otherwise null is returned.
        /// </summary>
        public virtual IWInterfaces.IWOptionKeys GetSysConfig()
        {
            var ret = SysConfigurations;
            if (ret == null)
            {
                Dictionary<string, string> options;
                string settingRegion;
                if (RestService.GetConfigurations(out options, out settingRegion) == 0)
                {
                    ret = new WOptionKeys(options);
                }
            }

            return ret;
        }

        /// <summary>
        /// Retrieved configuration info
        /// </summary>
        public virtual IWInterfaces.IWOptionKeys SysConfigurations
        {
            get
            {
                // Refreshes _sysConfig from its cache file before returning it.
                GetConfugurations();
                return _sysConfig;
            }
        }

        /// <summary>
        /// The extension types mapping
        /// </summary>
        public IWInterfaces.IWAppTypes TypesMapping
        {
            get
            {
                // Returns the wrapper built from the parsed mapping and the REST client, not the
                // raw parsed object.
                GetTypeMappiing();
                return _appTypesEx;
            }
        }

        void GetConfugurations()
        {
            GetConfigurationFromCache(IWInterfaces.EnumConfigType.SysConfig, ref _sysConfigCache);
        }

        void GetTypeMappiing()
        {
            GetConfigurationFromCache(IWInterfaces.EnumConfigType.TypeMapping, ref _typeMappingCache);
        }

        protected string GetCaptionsCacheFileName()
        {
            // The effective application locale wins, otherwise the UI culture; its LCID prefixes
            // the file name, so locale 1033 reads "1033.imCaptions.json" in the server's user
            // subfolder.
            CultureInfo loc = Locale.EffectiveLocale ?? CultureInfo.CurrentUICulture;

            return Path.Combine(Path.Combine(SysWorkFolder.ConfigureFolder,
                string.Format(USER_CAPTION_PATH, Display_name)), 
                $"{loc.LCID}.{CAPTION_FILE_PATH}");
        }

        /// <summary>
        /// Checks locale config and tries to download configs from server
        /// </summary>
        /// <param name="configType">config type</param>
        private void GetConfigurationFromCache(IWInterfaces.EnumConfigType configType, ref string configCache)
        {
            // The path is built once per cache string; a real URL change empties it and so forces
            // a rebuild.
            if (string.IsNullOrEmpty(configCache))
            {
                configCache = Path.Combine(SysWorkFolder.ConfigureFolder, string.Format(USER_CAPTION_PATH, Display_name));

                // try Configuration
                if (configType == IWInterfaces.EnumConfigType.SysConfig)
                {
                    // System options live directly in the server folder as imSysConfigs.json.
                    configCache = Path.Combine(configCache, CONFIGURATION_FILE_PATH);
                }
                else if (configType == IWInterfaces.EnumConfigType.Caption)
                {
                    // Captions replace the folder path with a locale-specific file name; the
                    // locale is captured when the path is first built and kept until the URL
                    // changes.
                    configCache = GetCaptionsCacheFileName();
                }
                else if (configType == IWInterfaces.EnumConfigType.TypeMapping)
                {
                    configCache = Path.Combine(configCache, TYPE_MAPPING_FILE);  
                }
            }

            // A missing file triggers a background download request; this call does not wait for
            // it and carries on with whatever file exists right now.
            if (FileUtil.FileExists(configCache) == FileUtil.FileExistResult.fileNotExisted)
            {
                RequestConfigDownloadAsync(configType, configCache);
            }

            // Only a file that exists is read; any other result falls through to
            // End_GetConfigCache, which empties the in-memory data for this type.
            if (FileUtil.FileExists(configCache) == FileUtil.FileExistResult.fileExisted)
            {
                var fileAge = new FileInfo(configCache);

                if (configType == IWInterfaces.EnumConfigType.SysConfig)
                {
                    // Skips reparsing when data is already loaded and the file's write time
                    // matches the one recorded at the last parse.
                    if (_sysConfig?.Count > 0 && fileAge.LastWriteTime == _lastSysConfigTime)
                    {
                        return;
                    }
                    // Recorded before parsing, so a file that fails to parse is still retried next
                    // time, because the empty collection fails the Count test above.
                    _lastSysConfigTime = fileAge.LastWriteTime;
                }
                else if (configType == IWInterfaces.EnumConfigType.Caption)
                {
                    if (_captionInfos != null && _captionInfos.Count > 0 && fileAge.LastWriteTime == _lastCaptionConfigTime)
                    {
                        return;
                    }
                    _lastCaptionConfigTime = fileAge.LastWriteTime;
                }
                else if (configType == IWInterfaces.EnumConfigType.TypeMapping)
                {
                    // Type mapping is reparsed unless it has a non-empty data list from a file
                    // with the same write time.
                    if (_appTypes != null)
                    {
                        if (_appTypes.data?.Count > 0 && fileAge.LastWriteTime == _lastTypeMappingTime)
                        {
                            return;
                        }
                    }
                    _lastTypeMappingTime = fileAge.LastWriteTime;
                }

                try
                {
                    // Parsing reads a temporary copy rather than the cache file itself; the copy
                    // is deleted once parsing finishes.
                    var tempFile = FileUtil.GetTempFileName();
                    FileUtil.FileCopy(configCache, tempFile, true);

                    using (StreamReader sr = File.OpenText(tempFile))
                    {
                        if (sr == null)
                        {
                            FileUtil.DeleteFile(tempFile);
                            End_GetConfigCache(configType);
                            return;
                        }

                        string jsonString = sr.ReadToEnd();
                        // An empty file counts as no data: the copy is removed and the loaded
                        // values for this type are cleared.
                        if (string.IsNullOrEmpty(jsonString))
                        {
                            FileUtil.DeleteFile(tempFile);
                            End_GetConfigCache(configType);
                            return;
                        }

                        if (configType == IWInterfaces.EnumConfigType.SysConfig)
                        {
                            // System options are the properties of the top-level "data" object;
                            // each value is stored as its JSON text.
                            JToken options = JObject.Parse(jsonString)?.SelectToken(@"data");
                            if (options != null)
                            {
                                // An existing collection is cleared and refilled rather than
                                // replaced, so references already handed out see the new content.
                                if (_sysConfig == null)
                                {
                                    _sysConfig = new WOptionKeys();
                                }
                                else
                                {
                                    _sysConfig.Clear();
                                }

                                foreach (JToken t in options)
                                {
                                    // Only JProperty tokens are taken, and the first occurrence of
                                    // a duplicate name wins.
                                    if (t is JProperty textToken && _sysConfig.ItemByName(textToken.Name) == null)
                                    {
                                        _sysConfig.Add(textToken.Name, textToken.Value.ToString());
                                    }
                                }
                            }
                        }
                        else if (configType == IWInterfaces.EnumConfigType.Caption)
                        {
                            // Captions are deserialized into the list type and its data handed to
                            // a new caption collection, which replaces the previous one.
                            WCaptionInfoList captionInfos = JsonConvert.DeserializeObject(jsonString, typeof(WCaptionInfoList)) as WCaptionInfoList;
                            _captionInfos = new WCaptionInfos(captionInfos?.data);
                        }
                        else if(configType == IWInterfaces.EnumConfigType.TypeMapping)
                        {
                            // The parsed mapping is kept for the freshness and emptiness checks,
                            // and the wrapper built from it is what TypesMapping returns.
                            _appTypes = JsonConvert.DeserializeObject(jsonString, typeof(WAppTypes)) as WAppTypes;
                            _appTypesEx = new WAppTypesEx(_appTypes, RestService);
                        }
                    }

                    FileUtil.DeleteFile(tempFile);
                }
                catch (Exception exc)
                {
                    // Read or parse errors are logged and not rethrown; execution continues to the
                    // emptiness checks below.
                    Log.PublishException(ExceptionType.AppError, exc, $"read configure file: {configCache}", 0);
                }

                // Each type returns here only when it produced entries; anything empty falls
                // through to be cleared.
                if (configType == IWInterfaces.EnumConfigType.Caption)
                {
                    if (_captionInfos?.Count > 0)
                        return;
                }

                if (configType == IWInterfaces.EnumConfigType.SysConfig)
                {
                    if (_sysConfig?.Count > 0)
                        return;
                }

                if (configType == IWInterfaces.EnumConfigType.TypeMapping && _appTypes?.data != null && _appTypes.data.Count > 0)
                    return;
            }
            // Reached when the file is absent, empty, unreadable or produced no entries.
            End_GetConfigCache(configType);
        }

        /// <summary>
        /// Clear the configs
        /// </summary>
        /// <param name="configType">config type</param>
        private void End_GetConfigCache(IWInterfaces.EnumConfigType configType)
        {
            // Empties the collection in place and keeps the instance; for type mapping only the
            // parsed data list is cleared and _appTypesEx is left as it is.
            if (configType == IWInterfaces.EnumConfigType.SysConfig)
            {
                _sysConfig?.Clear();
            }
            else if (configType == IWInterfaces.EnumConfigType.Caption)
            {
                _captionInfos?.Clear();
            }
            else if(configType == IWInterfaces.EnumConfigType.TypeMapping)
            {
                _appTypes?.data?.Clear();
            }
        }

        private void RequestConfigDownloadAsync(IWInterfaces.EnumConfigType configType, string configCache)
        {
            // One window is shared by all config types: a request for missing captions followed 30
            // minutes later by a missing system config file sends no second request.
            if ((DateTime.Now - _lastConfigDownloadRequestTime).TotalMinutes < 60)
            {
                return;
            }

            // Stamped before the task starts, so a send that fails still suppresses further
            // requests for the hour.
            _lastConfigDownloadRequestTime = DateTime.Now;
            IWorkTask.Run_Async(() =>
            {
                try
                {
                    Log.Debug($"cached config file '{configCache}' does not exist, request to download from server", 0);
                    // The request names only the host URL and asks for an immediate download; it
                    // does not say which config type is missing.
                    WIPCClient<WIPCDownloadRequest>.Send("daldaTia Work download service pipe", new WIPCDownloadRequest { HostUrl = Url, DownloadNow = true });
                }
                catch (Exception exc)
                {
                    Log.PublishException(ExceptionType.AppError, exc, $"request to download configuration: {configType}", 0);
                }
            });
        }
        /// <summary>
        /// Check if the given db is available on the given server
        /// </summary>
        /// <remarks>this method is case insensitive</remarks>
        /// <param name="db">database nick name</param>
        /// <returns>true if given db is available on the given server</returns>
        public virtual bool DatabaseExists(string db)
        {
            Log.TraceEnter($"DatabaseExists::db: {db}", 0);
            // "offline" never counts as a database; reading Databases may query the server first,
            // and the match ignores case.
            if (!string.IsNullOrEmpty(db) && string.Compare(db, "offline", StringComparison.OrdinalIgnoreCase) != 0 && Databases?.Length > 0)
            {
                // _dbs is the list Databases just returned.
                foreach (var d in _dbs)
                {
                    if (string.Compare(d, db, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Log.TraceExit(0);
                        return true;
                    }
                }
            }
            Log.TraceExit($"DatabaseExists::db: {db}, return false", 0);
            return false;
        }

        /// <summary>
        /// Check if the given db is a far database on the given server
        /// </summary>
        /// <remarks>this method is case insensitive</remarks>
        /// <param name="db">database nick name</param>
        /// <returns>true if given db is a far database on the given server</returns>
        public virtual bool IsFarDatabase(string db)
        {
            Log.TraceEnter($"IsFarDatabase::db: {db}", 0);

            // Same rules as DatabaseExists, applied to the far-database list.
            if (!string.IsNullOrEmpty(db) && FarDatabases != null && string.Compare(db, "offline", StringComparison.OrdinalIgnoreCase) != 0 && FarDatabases?.Length > 0)
            {
                foreach (var d in _farDbs)
                {
                    if (string.Compare(d, db, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Log.TraceExit(0);
                        return true;
                    }
                }
            }

            Log.TraceExit($"IsFarDatabase::db: {db}, return false", 0);
            return false;
        }

        public virtual void UpdateAuthentication(IWInterfaces.IWEnumLoginType loginType)
        {
            // Undefined is never recorded as a preferred login type.
            if (loginType == IWInterfaces.IWEnumLoginType.Undefined)
            {
                return;
            }

            if (Authentication == null || Authentication.Length == 0)
            {
                Authentication = new IWInterfaces.IWEnumLoginType[1] { loginType };
            }
            else
            {
                // Moves loginType to the front and drops its duplicates and any Undefined entries:
                // [Auto, ADFSPassiveProfile, Undefined] with ADFSPassiveProfile becomes
                // [ADFSPassiveProfile, Auto].
                List<IWInterfaces.IWEnumLoginType> orders = new List<IWInterfaces.IWEnumLoginType> { loginType };
                foreach (var t in Authentication)
                {
                    if (t != loginType && t != IWInterfaces.IWEnumLoginType.Undefined)
                    {
                        orders.Add(t);
                    }
                }
                Authentication = orders.ToArray();
            }
        }

        /// <summary>
        /// Recheck the ping connection status and refresh the connectionStatus property, use with caution.
        /// </summary>
        /// <returns>The updated connectionStatus</returns>
        public virtual IWInterfaces.IWEnumConnectionMode RecheckConnection()
        {
            // Null only for instances made with the protected constructor.
            if (_connectionStatus == null)
            {
                return IWInterfaces.IWEnumConnectionMode.Undefined;
            }

            // Clearing the wrapper URL first forces SetConnectionStatusUrl to assign it again,
            // since that method skips an assignment when the URL is unchanged.
            ResetConnectionStatusUrl();

            if (string.IsNullOrEmpty(Url))
            {
                return IWInterfaces.IWEnumConnectionMode.Undefined;
            }

            SetConnectionStatusUrl(Url);
            // A fresh check, not the stored last status.
            return _connectionStatus.IsServerReachable() ? IWInterfaces.IWEnumConnectionMode.Online : IWInterfaces.IWEnumConnectionMode.Offline;

        }

        public virtual void ForceRefreshToken()
        {
            Log.TraceEnter(0);
            if (_restService == null)
            {
                Log.Error("restService is null!");
                Log.TraceExit(0);
                return;
            }

            // After the client refreshes, the new token and expiry go back through this class's
            // setters, so the base class stores the same values as the client.
            _restService.RefreshToken();

            Token = _restService.Token;
            TokenExpiry = _restService.TokenExpires;

            Log.TraceExit(0);
        }

        /// <summary>
        /// Check if the current token that contained within Token is leak expired, 
        /// if so then refresh the token.
        /// </summary>
        public virtual void RefreshTokenIfExpired()
        {
            if (_restService == null)
            {
                Log.Error("restService is null!");
                return;
            }
            // No expiry test happens here; the client is asked to refresh whenever a token exists
            // and the server answers.
            if (TokenExists && IsReachable)
            {
                _restService.RefreshToken();
            }
        }

        /// <summary>
        /// Login the server
        /// </summary>
        /// <param name="lastError">return the error detail</param>
        /// <returns>return the login error code></returns>
        public virtual int AutoLogin(out int lastErrorCode, out string lastError, bool bSilentLogin = false)
        {
            // Returns -1 on a missing client or URL, throttling, an unreachable server on silent
            // login or a failed login; returns 1 for a cancel or a cancel within the last 15
            // seconds; any other value is the client's own result.
            Log.TraceEnter(
                $"silent_login: {bSilentLogin}", 0);
            lastErrorCode = 0;
            lastError = string.Empty;
            if (_restService == null)
            {
                Log.Error("Missing RestService");
                Log.TraceExit(0);
                return -1;
            }

            if (string.IsNullOrEmpty(_restService.RestUrl))
            {
                Log.Error("Missing RestUrl");
                Log.TraceExit(0);
                return -1;
            }

            if (string.IsNullOrEmpty(_restService.ServerUrl))
            {
                Log.Error("Missing ServerUrl");
                Log.TraceExit(0);
                return -1;
            }

            // After three failures, and while the client still reports an error, attempts are
            // refused until 20 minutes after the last failure; then the counter resets and the
            // attempt goes ahead.
            if (_failedCount > 2)
            {
                if (_restService.LastErrorCode != 0 || _restService.LastHttpStatusCode != 200 || !string.IsNullOrEmpty(_restService.LastError))
                {
                    if (DateTime.Now >= _lastFailedTime.AddMinutes(20))
                    {
                        _failedCount = 0;
                    }
                    else
                    {
                        // The client's error code is preferred, with the HTTP status as fallback.
                        lastErrorCode = _restService.LastErrorCode != 0 ? _restService.LastErrorCode : _restService.LastHttpStatusCode;
                        lastError = _restService.LastError;
                        Log.Error(
                            $"{_restService.LastError} Attempt to login failed too many times. ");
                        Log.TraceExit(0);
                        return -1;
                    }
                }
            }

            // Auto is turned into Undefined before logging in; the setter also marks the login
            // type as explicitly set and leaves Authentication unchanged.
            if (LoginType == IWInterfaces.IWEnumLoginType.Auto)
            {
                LoginType = IWInterfaces.IWEnumLoginType.Undefined;
            }

            /*
             * not allowed to login when a cancled login is detected,
             * the cancled login will succeed only if it is restart by the user.
             */
            if (_isCanceled)
            {
                // A cancel blocks new attempts for 15 seconds; within that window 1 is returned
                // again without calling the client.
                if ((DateTime.Now - _lastCancelTime).TotalSeconds < 15)
                {
                    Log.TraceExit(0);
                    return 1;
                }
            }



            // A silent login checks reachability anew only when the last recorded status was not
            // reachable, and stops with error code 2 if the server does not answer.
            if (bSilentLogin && _connectionStatus.LastReachableStatus != IWInterfaces.IWServerReachableStatus.Reachable)
            {
                if (!_connectionStatus.IsServerReachable())
                {
                    lastErrorCode = 2;
                    Log.Info("stopped silent login attempt, server is not reachable");
                    Log.TraceExit(0);
                    return -1;
                }
            }

            int nLoginRet = _restService.AutoLogin(bSilentLogin);

            // Cleared for every result; only the cancel branch sets it again.
            _isCanceled = false;
            if (nLoginRet == -1)
            {
                _isCanceled = false;
                // Silent failures do not count toward the throttling limit.
                if (!bSilentLogin)
                {
                    ++_failedCount;
                    _lastFailedTime = DateTime.Now;
                }
                lastError = _restService.LastError;
                lastErrorCode = _restService.LastErrorCode;
                Log.Error($"Error: {lastErrorCode}: {lastError}");
            }
            else if (nLoginRet == 1)
            {
                // A cancel starts the 15-second block, resets failure throttling and still
                // promotes the client's login type.
                _isCanceled = true;
                _lastCancelTime = DateTime.Now;
                _failedCount = 0;
                UpdateAuthentication(_restService.LoginType);
            }
            else
            {
                var af = RestAgency.SettingAgent.GetAppFeature();

                if (af.IpAddressAuthorization)
                {
                    PingUrl = $"{CustomerRestEndPoint.TrimEnd(new char[] { '/' })}/ping";
                    Log.Debug($"IP_Address_Authorization feature is enabled, check connection status via {PingUrl}", 0);
                }
                else if (af.CustomDomains)
                {
                    PingUrl = RestHostUrl;
                    Log.Debug($"Custom_Domains feature is enabled, check connection status via {PingUrl}", 0);
                }
                else
                {
                    PingUrl = string.Empty;
                }
                // Reapplied so the wrapper picks up the new PingUrl at once.
                SetConnectionStatusUrl(Url);

                // A successful login marks the server reachable directly, without waiting for a
                // ping.
                _connectionStatus.SetReachable(true);
                _failedCount = 0;
                // The login type that worked moves to the front of Authentication for next time.
                UpdateAuthentication(_restService.LoginType);
            }
            Log.TraceExit(0);
            return nLoginRet;
        }

        public virtual void SilentAuth()
        {
            Log.TraceEnter(0);

            if (_restService == null)
            {
                Log.Error("Missing RestService");
                Log.TraceExit(0);
                return;
            }

            if (string.IsNullOrEmpty(_restService.RestUrl))
            {
                Log.Error("Missing RestUrl");
                Log.TraceExit(0);
                return;
            }

            if (string.IsNullOrEmpty(_restService.ServerUrl))
            {
                Log.Error("Missing ServerUrl");
                Log.TraceExit(0);
                return;
            }


            // The value is unused; the read itself copies the first Authentication entry into the
            // client when no login type was set explicitly.
            var type = LoginType;
            _restService.SilentAuth();
            Log.TraceExit(0);
        }

        public virtual void Logout()
        {
            Log.TraceEnter(0);
            if (_restService == null)
            {
                Log.Error("Missing RestService");
                Log.TraceExit(0);
                return;
            }

            if (string.IsNullOrEmpty(_restService.RestUrl))
            {
                Log.Error("Missing RestUrl");
                Log.TraceExit(0);
                return;
            }

            // The client is asked to log out only while a token exists and the connection reads
            // Online; otherwise nothing is sent.
            if (TokenExists && IsConnected == IWInterfaces.IWEnumConnectionMode.Online)
            {
                _restService.Logout();
            }

            Log.TraceExit(0);
        }

        private void GetDatabases()
        {
            // Runs only with a client, before the region query has run, and when the last status
            // was reachable and a token exists.
            if (_restService != null && !_initGetDB)
            {
                if (LastReachableStatus == IWInterfaces.IWServerReachableStatus.Reachable)
                {
                    try
                    {
                        if (Connected)
                        {
                            // The client's own lists are used first; the region query runs only
                            // when they give no databases, so with a non-empty client list this
                            // check repeats on every read.
                            _dbs = _restService.Databases;
                            _farDbs = _restService.FarDatabases;
                            if(_dbs == null || _dbs.Length == 0)
                            {
                                _restService.GetDatabasesWithRegion(out ArrayList dbsWithError, out ArrayList farDbsWithError, out string settingRegion);
                                // Set before the results are examined, so even an empty answer is
                                // not requested again until the URL changes.
                                _initGetDB = true;
                                if (dbsWithError != null)
                                {
                                    // ArrayList contents are copied into string arrays; lists that
                                    // come back null leave the previous arrays in place.
                                    _dbs = (string[])dbsWithError.ToArray(typeof(string));
                                }

                                if (farDbsWithError != null)
                                {
                                    _farDbs = (string[])farDbsWithError.ToArray(typeof(string));
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.PublishException(ExceptionType.AppError, exc, "GetDatabases", 0);
                    }
                }

            }
         }

        private IWInterfaces.IWEnumLoginType GetFirstAuthentication()
        {
            // Entry 0 is the preferred type; an absent or empty list yields Undefined.
            if (Authentication != null && Authentication.Length > 0)
            {
                return Authentication[0];
            }

            return IWInterfaces.IWEnumLoginType.Undefined;
        }

        /// <summary>
        /// reset the properties to the default value
        /// </summary>
        public virtual void Clear()
        {
            // Token and expiry go through the setters, so both the base class and the client are
            // reset; Url and the config caches are left as they are.
            Authentication = null;
            Token = null;
            TokenExpiry = DateTime.MinValue;
            ResetConnectionStatusUrl();
            if (_restService != null)
            {
                _restService.RestUrl = string.Empty;
                _restService.ServerUrl = string.Empty;
            }
            _dbs = null;
            _farDbs = null;
        }

        public virtual IWInterfaces.IWDaldaTiaServer Clone()
        {
            return Clone(null);
        }

        /// <summary>
        /// Clone an instance
        /// </summary>
        /// <returns></returns>
        public virtual IWInterfaces.IWDaldaTiaServer Clone(string extensionID)
        {
            // Without an explicit id the clone reuses this client's extension id.
            if (string.IsNullOrEmpty(extensionID))
            {
                extensionID = RestService.ExtensionID;
            }
            // Url is assigned first because the Url setter on the new object wipes database lists;
            // RestUrl and Databases must come after it. Reading Databases here may query the
            // server, and the clone starts without a token.
            IWInterfaces.IWDaldaTiaServer ret = new WDaldaTiaServer(extensionID)
            {
                Url = Url,
                RestUrl = RestUrl,
                Databases = Databases?.Clone() as string[],
                TokenExpiry = DateTime.MinValue,
                Token = null
            };

            // Copied after construction because the Url setter may have replaced Authentication
            // from the URL path.
            if (Authentication != null)
            {
                ret.Authentication = Authentication.Clone() as IWInterfaces.IWEnumLoginType[];
            }
            // The server URL is copied straight onto the clone's client, outside the Url setter.
            ret.RestService.ServerUrl = RestService.ServerUrl;
            return ret;
        }

        /// <summary>
        /// Makes a shallow copy of the current object.
        /// 
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public virtual WDaldaTiaServer ShallowCopy()
        {
            // Fields are copied by reference, so both objects share the REST client, status
            // wrapper and caches; disposing either one unsubscribes and disposes the shared
            // wrapper.
            return (WDaldaTiaServer)MemberwiseClone();
        }



        /// <summary>
        /// Implementation of IDisposable.Dispose.
        /// </summary>
        public void Dispose()
        {
            // Cleanup
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleanup time.
        /// </summary>
        /// <param name="disposing">C# way to check for explicit destructor calls.</param>
        protected virtual void Dispose(bool disposing)
        {
            Log.TraceEnter(0);
            // The event is detached before the wrapper is disposed; the agency is disposed, while
            // the REST client reference is only dropped. Any exception during cleanup is
            // swallowed.
            if (disposing)
            {
                try
                {
                    //* release other disposable resources
                    _dbs = null;
                    _farDbs = null;

                    if (_connectionStatus != null)
                    {
                        _connectionStatus.ServerStatusChanged -= OnServerStatusChanged;
                        TryDispose(_connectionStatus);
                    }
                    TryDispose(_restDataService);
                    _restService = null;
                }
                catch
                {
                }
            }
            Log.TraceExit(0);

        }

        /// <summary>
        /// Dispose the object by calling its Dispose property while checking that the object 
        /// is not null.
        /// </summary>
        /// <param name="o"> Disposible object</param>
        private void TryDispose(IDisposable o)
        {
            try
            {
                // Null is skipped, and exceptions from Dispose are swallowed so cleanup of the
                // other objects continues.
                if (o != null)
                {
                    o.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// create iClient instance
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Error creating iclient object
        /// </exception>
        private void CreateiClientInstance(string extensionID)
        {
            Log.TraceEnter(0);

            // Type.GetType without an assembly name searches only the calling assembly and the
            // core library; a null result makes CreateInstance throw, which is logged below.
            string typeName = @"DaldaTia.Server.Rest.Service.iClientV2";
            try
            {
                // The rest client is loaded by name at run time from this library; if loading
                // fails it stays null, and later calls check for that or create it again through
                // ValidateRestService.
                _restService = Activator.CreateInstance(System.Type.GetType(typeName), true) as IWInterfaces.IiClientV2;
                // ValidateRestService passes null here, so a client it re-creates has no extension
                // id.
                _restService.ExtensionID = extensionID;
                _restDataService = WRestAgency.CreateInstance(_restService);
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.AppError, exc, string.Empty, 0);
            }

            Log.TraceExit(
                $"return : {typeName} is created {(_restService != null ? "successful" : "failed")}.", 0);
        }

        /// <summary>
        /// Find the applicable authentication type.
        /// </summary>
        /// <param name="newUrl"> Input URL.</param>
        protected void ValidWebUrl(string newUrl)
        {

            // The path after the host picks the login type; markers are tested case-insensitively
            // in order and the first match wins, while no match leaves Authentication unchanged.
            string sNewUrl = newUrl;
            if (!string.IsNullOrEmpty(sNewUrl))
            {
                sNewUrl = UrlUtil.GetValidAbsoluteUrl(sNewUrl);

                if (!string.IsNullOrEmpty(sNewUrl))
                {
                    int iNetdocsPos =
                        sNewUrl.IndexOf('/',
                            (Uri.UriSchemeHttps + "://").Length);
                    if (iNetdocsPos > 0)
                    {
                        string sAuthInfo = sNewUrl.Substring(iNetdocsPos + 1);

                        if (!string.IsNullOrEmpty(sAuthInfo))
                        {
                            if (sAuthInfo.ToLowerInvariant().Contains("adfs/"))
                            {
                                Authentication = new IWInterfaces.IWEnumLoginType[] { IWInterfaces.IWEnumLoginType.ADFSPassiveProfile };
                            }
                            else if (sAuthInfo.ToLowerInvariant().Contains("login/network"))
                            {
                                Authentication = new IWInterfaces.IWEnumLoginType[] { IWInterfaces.IWEnumLoginType.Auto };
                            }
                            else if (sAuthInfo.ToLowerInvariant().Contains("login/daldatiawork"))
                            {
                                // this is for Intranet Server in configuration
                                Authentication = new IWInterfaces.IWEnumLoginType[] { IWInterfaces.IWEnumLoginType.IntranetSSO };
                            }
                        }
                    }
                }
            }
        }

        private void ValidateRestService()
        {
            // Re-creates the client with no extension id when the earlier creation failed.
            if (_restService == null)
            {
                CreateiClientInstance(null);
            }
        }

        public bool HasSameUserID(IWInterfaces.IWDaldaTiaServer server)
        {
            // A null server compares as a null user id, and two null ids count as equal.
            return string.Compare(LoginUserID, server?.LoginUserID, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public string WebUrlPrefix
        {
            get
            {
                return CompatibilityChecker.WebUrlPrefix;
            }
        }

        public IWInterfaces.IWServerCompatibilityChecker CompatibilityChecker
        {
            get
            {
                // Created from this server on first access and reused afterwards.
                return _compatibilityChecker ?? (_compatibilityChecker = WServerCompatibilityChecker.CreateInstance(this));
            }
        }

        public string CustomerID
        {
            get
            {
                return RestService.CustomerID;
            }
        }

        /// <summary>
        /// Gets the server url to check, taking the port from it on first use.
        /// </summary>
        private bool IsSelectedUrlValid(out string seltedServerUrl)
        {
            // With no Url, RestUrl is used and assigned to Url, which runs the full Url setter
            // including its resets.
            seltedServerUrl = Url;
            if (string.IsNullOrEmpty(seltedServerUrl))
            {
                seltedServerUrl = RestUrl;
                if (string.IsNullOrEmpty(seltedServerUrl))
                {
                    return false;
                }
                Url = seltedServerUrl;
            }

            if (_port == 0)
            {
                _port = 443;
                int portPos = seltedServerUrl.LastIndexOf(":");
                if (portPos > 0)
                {
                    string port = seltedServerUrl.Substring(portPos + 1);
                    if (FileUtil.IsNumeric(port))
                    {
                        _port = (int)Convert.ChangeType(port, typeof(int));
                        seltedServerUrl = seltedServerUrl.Substring(0, portPos);
                        // The wrapper's port is changed only when an explicit numeric port was
                        // found.
                        _connectionStatus.Port = _port;
                    }
                }
            }

            if (!UrlUtil.IsValidURL(seltedServerUrl))
            {
                return false;
            }

            return true;
        }

        private bool IsOfflineTestingModeOn
        {
            get
            {
                try
                {
                    // Reads a per-server key under the current user named by Display_name; a
                    // "Connected" value of 0 turns offline testing on.
                    using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser()?.OpenSubKey(@"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\" + Display_name + @"\", false))
                    {
                        if (key != null)
                        {
                            // A missing value defaults to 1 (off); a value that is not an int
                            // throws, is caught, and reads as off.
                            return (int)key.GetValue("Connected", 1) == 0;
                        }
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        private void SetConnectionStatusUrl(string url)
        {
            try
            {
                // An empty URL clears the wrapper's URL, so no server is checked.
                if (string.IsNullOrEmpty(url))
                {
                    ResetConnectionStatusUrl();
                    return;
                }

                string statusUrl = url;
                // PingUrl replaces the server URL only when its host ends with the server host:
                // server "app.example.com" with ping host "api.app.example.com" uses the ping URL.
                if (!string.IsNullOrEmpty(PingUrl))
                {
                    Uri serverUri = new Uri(url);
                    Uri pingUri = new Uri(PingUrl);
                    if (pingUri.Host.EndsWith(serverUri.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        statusUrl = PingUrl;
                    }
                }

                // The wrapper's URL is assigned only when it differs ignoring case, so repeated
                // calls with the same address leave it as it is.
                if (string.IsNullOrEmpty(_connectionStatus.Url) || !statusUrl.Equals(_connectionStatus.Url, StringComparison.OrdinalIgnoreCase))
                {
                    _connectionStatus.Url = statusUrl;
                }
            }
            catch (Exception exc)
            {
                // A URL that Uri cannot parse throws here; it is logged and the wrapper keeps its
                // previous URL.
                Log.PublishException(ExceptionType.AppError, exc, "", 0);
            }
        }

        private void ResetConnectionStatusUrl()
        {
            // Also used by RecheckConnection to force the next SetConnectionStatusUrl to assign
            // the URL again.
            _connectionStatus.Url = string.Empty;
        }

        /// <summary>
        /// Settable factory; the default builds a server with the public constructor, and callers
        /// can replace it to change how instances are made.
        /// </summary>
        public static Func<string, IWInterfaces.IWDaldaTiaServer> Create { get; set; } = extensionID => new WDaldaTiaServer(extensionID);
        #endregion
        #endregion
    }
}
