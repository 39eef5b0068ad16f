using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Provides properties and methods to manage a connection and a user login session for REST access to the repository.
    /// An application uses this object to connect to the REST infrastructure and log in as a user.
    /// Once an instance of this object has been created and a user logged in.
    /// the object provides properties and methods that the application uses to perform actions in the repository.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WRestOnlineConnector : IWRestConnector
    {
        #region Fields

        /// <summary>
        ///     Name of the Repository this object is connected to or to be connected.
        /// </summary> 
        private string m_strDomain;

        /// <summary>
        ///     Application key associated with the repository
        /// </summary> 
        private string m_strApplicaitonkey;

        /// <summary>
        ///     Client key associated with the repository and the application
        /// </summary> 
        private string m_strClientKey;

        /// <summary>
        ///     Last error code recorded with the last method call. Error code 0 means no error.
        /// </summary> 
        private int m_lastErrorCode;

        /// <summary>
        ///     Last error description recorded with the last method call. Error description is an empty string if no error occurred.
        /// </summary> 
        private string m_lastError = string.Empty;

        private Exception _lastE;

        /// <summary>
        ///     HTTP status of the last REST call responded by server
        /// </summary>
        protected int m_iLastHttpReturnCode = 200;

        /// <summary>
        ///     REST base URL
        ///     Typically, the REST base URL is the base URL, such as https://server/imws, appended with /restapi.
        /// </summary>
        private string _baseurl = string.Empty;

        private string _extensionID = string.Empty;

        private string _customerRestEndPoint;

        /// <summary>
        ///     Logged in user's "preferred database" property 
        /// </summary>
        private string m_strPreferredDatabase = "Active";

        /// <summary>
        /// Client defined ID to identify requests for the scope of an operation from start to finish.
        /// </summary>
        private string m_strOpId = string.Empty;
        
        /// <summary>
        /// Current rest api version
        /// </summary>
        private string m_sRestApiVersion;

        #region Personal information about the logged in user
        // This information is obtained at the time of login from the iManDocsBaseURL/restapi/api call

        /// <summary>
        /// Databases accessible to the logged in user.
        /// </summary>
        private readonly ArrayList _aDatabases = new ArrayList();
        private readonly ArrayList _aFarDatabases = new ArrayList();
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the WRestOnlineConnector class.
        /// </summary>
        public WRestOnlineConnector()
        {
            // Sets the TLS protocol for the whole process through ServicePointManager, so every
            // other HTTP client in the same process is affected, not only this connector.
            ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
        }

        #endregion

        #region Public Properties


        /// <summary>
        ///     Property to get or set the client key. The value should be read from the registry key by calling the Registry class.
        /// </summary>
        public string ExtensionID
        {
            get
            {
                return _extensionID;
            }
            set
            {
                // Write-once: once a non-empty value is stored, later assignments are ignored.
                // Assigning null or an empty string leaves the slot open for the next assignment
                // or for VerifyExtensionID.
                if (string.IsNullOrEmpty(_extensionID))
                {
                    _extensionID = value;
                }
            }
        }

        /// <summary>
        /// Get or set the 'customer_rest_end_point' property
        /// </summary>
        public string CustomerRestEndPoint
        {
            get
            {
                return _customerRestEndPoint;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && !value.EndsWith("/"))
                {
                    _customerRestEndPoint = value + "/";
                }
                else
                {
                    _customerRestEndPoint = value;
                }
            }
        }

        /// <summary>
        ///     A WUser object that represents the logged in user. To access this WUser object properties,
        ///     the client application must first obtain the connection object through the authentication process.
        /// </summary>
        public IWUser LoginUser { get; set; }

        /// <summary>
        ///     Property to get or set the server url
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        ///     Property to get or set the Rest url
        /// </summary>
        public string RestUrl { get; set; }
        
        /// <summary>
        ///     Property to get or set the Rest Host url
        /// </summary>
        public string RestHostUrl { get { return UrlUtil.GetHostUrl(RestUrl); } }

        /// <summary>
        ///     Property to get or set the login token. At authentication, the server returns a login token 
        ///     in response to a successful authentication. This property stores the token which is required 
        ///     to send the REST requests.
        /// </summary>
        public Object Token { get; set; }

        /// <summary>
        ///     HTTP status of the last REST call responded by server
        /// </summary>
        public int LastHttpStatusCode
        {
            get
            {
                return m_iLastHttpReturnCode;
            }
        }
        /// <summary>
        ///     Property to get the user ID of the logged in user.
        /// </summary>
        public string UserID
        {
            get
            {
                var user = LoginUser;
                // Returns the login name (user_id), not the id field that AutoLogin compares to
                // decide whether the user changed.
                return user != null ? user.user_id : string.Empty;
            }
        }

        /// <summary>
        ///     Property to get the Repository name 
        /// </summary>
        public string Domain
        {
            get
            {
                return m_strDomain;
            }
        }

        /// <summary>
        ///     The DMS authentication type of the user
        /// </summary>
        public IWEnumLoginType LoginType { get; set; }

        /// <summary>
        ///     Property to get an array of Database aliases accessible to the logged in user.
        /// </summary>
        public String[] Databases { get { return _aDatabases != null ? (String[])_aDatabases.ToArray(typeof(String)) : new string[0]; } }

        /// <summary>
        ///     Property to get an array of Far Database aliases accessible to the logged in user.
        /// </summary>
        public String[] FarDatabases { get { return _aFarDatabases != null ? (String[])_aFarDatabases.ToArray(typeof(String)) : new string[0]; } }

        /// <summary>
        ///     Property to get the CustomerID of the logged in user 
        /// </summary>
        public string CustomerID { get; set; } = "1";

        /// <summary>
        /// Last error code recorded with the last method call. Error code 0 means no error.
        /// </summary>
        public int LastErrorCode
        {
            get
            {
                return m_lastErrorCode;
            }
        }

        /// <summary>
        /// Last error description recorded with the last method call. Error description is an empty string if no error occurred.
        /// </summary>
        public string LastError
        {
            get
            {
                return m_lastError;
            }
        }

        public Exception LastException
        {
            get
            {
                return _lastE;
            }
        }

        /// <summary>
        /// Absolute Expiration value for the form based token, if available
        /// </summary>
        public DateTime TokenExpires { get; set; }

        /// <summary>
        /// Null until a login has stored a version string that Version.TryParse accepts.
        /// </summary>
        public Version RestAPIVersion { get { return GetVersionFromString(m_sRestApiVersion); } }

        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes or changes the Rest URL stored in the object.
        /// </summary>
        /// <param name="serverUrl">Rest URL to an istance of online rest services</param>
        /// <returns>0 on success, 1 otherwise. </returns>
        public int Initialize(string serverUrl)
        {
            ClearErrorInfo();

            if (!string.IsNullOrEmpty(serverUrl))
            {
                // RestUrl always ends in "/" when non-empty, while ServerUrl keeps the caller's
                // string exactly as given.
                RestUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
            }
            else
            {
                RestUrl = string.Empty;
            }

            _baseurl = RestUrl;
            if (!string.IsNullOrEmpty(serverUrl))
            {
                ServerUrl = serverUrl;
            }
            else
            {
                ServerUrl = string.Empty;
            }

            try
            {
                if (!string.IsNullOrEmpty(RestUrl))
                {
                    // Parses the raw argument rather than RestUrl. A malformed URL throws here and
                    // is caught below, which records the error and skips the key and token resets
                    // in this block. The method still returns 0, so callers must check
                    // LastErrorCode.
                    var restUri = new Uri(serverUrl);
                    m_strDomain = restUri.Host;
                }

                m_strApplicaitonkey = string.Empty;
                m_strClientKey = string.Empty;

                // clear out any existing tokens, this should force a fresh login.
                Token = null;
                TokenExpires = DateTime.MinValue;
            }
            catch (Exception e)
            {
                // Prefers the Win32 error code, whether the Win32Exception is the caught exception
                // itself or its immediate inner exception. Otherwise the HResult is recorded.
                var win32e = e as Win32Exception ??  e.InnerException as Win32Exception;
                if (win32e != null)
                {
                    m_lastErrorCode = win32e.ErrorCode;
                    m_lastError = win32e.Message;
                }
                else
                {
                    m_lastError = e.Message; m_lastErrorCode = e.HResult;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reset the last API call error data
        /// </summary>
        private void ClearErrorInfo()
        {
            m_lastError = string.Empty;
            m_iLastHttpReturnCode = (int)HttpStatusCode.OK;
            m_lastErrorCode = 0;
            _lastE = null;
        }

        /// <summary>
        ///     External API to start an auto login.
        ///     AppToken will be called to get a token.
        /// </summary>
        /// <param name="bSilentLogin">if true, login dialog is not displayed, otherwise, login dialog is shown... default is false.</param>
        /// <returns>0 on success, 1 if cancelled by user, -1 otherwise</returns>
        public int AutoLogin(bool bSilentLogin = false)
        {
            Log.TraceEnter();
            // Initialize must have been given a non-empty URL first; without it no token request
            // is attempted.
            if (string.IsNullOrEmpty(RestUrl))
            {
                Log.TraceExit();
                return -1;
            }
            var startTime = DateTime.Now;
            var input = new LoginInput();
            input.LoginType = LOGINTYPE.Undefined;
            if (LoginType == IWInterfaces.IWEnumLoginType.IWAutoLogin)
            {
                input.LoginType = LOGINTYPE.Auto;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWKerberosLogin)
            {
                input.LoginType = LOGINTYPE.Kerberos;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWNetworkLogin)
            {
                input.LoginType = LOGINTYPE.Network;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWSamlLogin)
            {
                input.LoginType = LOGINTYPE.Saml;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWVirtualLogin)
            {
                input.LoginType = LOGINTYPE.Virtual;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWOAuth2Login)
            {
                input.LoginType = LOGINTYPE.OAuth2;
            }

            // Must run before RegisteredExtensionID is read on the next lines, because it may fill
            // the ID from the process name.
            VerifyExtensionID();

            input.SilentLogin = bSilentLogin;
            input.RegisteredExtensionID = ExtensionID;
            input.HostUrl = RestUrl;
            LoginResult result = WAppToken.GetToken(input);

            //save last error details of token apis.
            m_lastErrorCode = result.LastErrorCode;
            m_lastError = result.LastError;

            if (result.LoginCancelled)
            {
                Log.TraceExit(string.Format("Login : {0} canceled, time : {1} ms.", RestUrl, (DateTime.Now - startTime).TotalMilliseconds));
                return 1;
            }
            if (string.IsNullOrEmpty(result.Token))
            {
                Log.TraceExit(string.Format("Login : {0} failed, error code: {1}, error: {2}, time : {3} ms. ",
                    RestUrl, m_lastErrorCode, m_lastError, (DateTime.Now - startTime).TotalMilliseconds));
                return -1;
            }
            else
            {
                //Login successful, reset error, if any.
                m_lastErrorCode = 0;
                m_lastError = string.Empty;
            }

            // Any returned type that is not Kerberos, Saml, Network or OAuth2, including Auto, is
            // recorded as a virtual login. A later Relogin therefore requests Virtual rather than
            // Auto.
            if (result.LoginType == LOGINTYPE.Kerberos)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWKerberosLogin;
            }
            else if (result.LoginType == LOGINTYPE.Saml)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWSamlLogin;
            }
            else if (result.LoginType == LOGINTYPE.Network)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWNetworkLogin;
            }
            else if (result.LoginType == LOGINTYPE.OAuth2)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWOAuth2Login;
            }
            else
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWVirtualLogin;
            }

            Token = result.Token;
            RestUrl = result.RestApiBaseUri.TrimEnd(new char[] { '/' }) + "/";
            m_strPreferredDatabase = result.PreferredLibrary;
            //this is what API return, create a new var if needed
            CustomerRestEndPoint = result.CustomerRestEndPoint;
            //this is what API return, create a new var if needed
            m_sRestApiVersion = result.RestApiVersion;

            RestApiJsonData = result.RestApiJsonData;

            // Profile and library lists are re-parsed only when there is no user yet, or when the
            // id or preferred database differs, compared case-insensitively. Otherwise the cached
            // values from an earlier login are kept.
            if (LoginUser == null ||
                string.Compare(LoginUser.id, result.UserId, true) != 0 //login user has changed
                || string.Compare(LoginUser.preferred_database, result.PreferredLibrary, true) != 0) //preferred_database had changed
            {
                ParseApi(result.RestApiJsonData, result.RestUserMeJsonData);
            }

            // A new operation ID is created on every successful login, so requests after a relogin
            // are correlated under a fresh ID.
            m_strOpId = CreateOpId();

            NotifyLogin();

            Log.TraceExit(string.Format("Login : {0}, time : {1} ms, op-id : {2}.", RestUrl, (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// Exceptions from Authenticated subscribers are logged and swallowed, so a failing handler
        /// cannot turn a successful login into a failure.
        /// </summary>
        private void NotifyLogin()
        {
            try
            {
                Authenticated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
              Log.PublishException(ExceptionType.ETUnexpected, ex, null);
            }
        }

        /// <summary>
        /// Fills the extension ID from the lowercase process name only when none is set. Unknown
        /// processes leave it empty and are only logged.
        /// </summary>
        private void VerifyExtensionID()
        {
            if (!String.IsNullOrEmpty(ExtensionID))
                return;

            var clientProcessName = Process.GetCurrentProcess().ProcessName;
            Log.Info("VerifyClientID: client process is " + clientProcessName);

            if (!String.IsNullOrEmpty(clientProcessName))
            {
                clientProcessName = clientProcessName.ToLowerInvariant();

                if (clientProcessName == "outlook"
                    || clientProcessName == "iwwcs" //Web Client Service
                    || clientProcessName == "imanpreviewhandler") //Preview Handler
                {
                    _extensionID = "OUTLOOK_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "winword")
                {
                    _extensionID = "WORD_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "excel")
                {
                    _extensionID = "EXCEL_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "powerpnt")
                {
                    _extensionID = "POWERPOINT_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "visio")
                {
                    _extensionID = "VISIO_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName.Contains("iwlnrl") //iWorkshare, which is deprecated. iwlnrl could be to the main product daldaTia.exe as well. happens when was is started by work iapp
                    || clientProcessName == "iwagentbackground" //iApp agent
                    || clientProcessName =="iwlbackground"  //sync svc
                    )
                {
                    _extensionID = "IAPP_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "acrord32")
                {
                    _extensionID = "ACROBAT_READER_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "acrobat")
                {
                    _extensionID = "ACROBAT_PRO_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "winproj")
                {
                    _extensionID = "MSPROJECT_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }
                else if (clientProcessName == "go_drive" //DWA
                    || clientProcessName == "python" //drive
                    || clientProcessName == "daldatia_drive" //drive 10.3.1 changed
                    )
                {
                    _extensionID = "DRIVE_EXTENSION_ID_PLACEHOLDER"; return; //fixed well-know guid
                }

                Log.Info(string.Format("missing client id for {0}.", clientProcessName));
            }
        }

        /// <summary>
        /// Parse the REST api v2 Json data
        /// </summary>
        /// <param name="apiJsonData"></param>
        /// <param name="meJsonData"></param>
        /// <returns></returns>
        protected int ParseApi(string apiJsonData, string meJsonData)
        {
            Log.TraceEnter();

            // Both payloads are required. With either missing, the user, customer ID and library
            // lists keep their previous values.
            if (string.IsNullOrEmpty(apiJsonData) || string.IsNullOrEmpty(meJsonData))
            {
                Log.TraceExit("return: -1");
                return -1;
            }

            int ret = -1;

            //parse API json data
            var jwork = JObject.Parse(apiJsonData);
            if (jwork != null && jwork.HasValues)
            {
                JToken jdata = jwork["data"];
                // A data object without auth_status makes the indexer return null and ToString
                // throw; JObject.Parse also throws on invalid JSON. Neither is caught here.
                if (jdata?["auth_status"].ToString() == "authenticated")
                {
                    CustomerID = (jdata?["user"]?["customer_id"])?.ToString();
                    ret = 0; //success
                }

                var jwork1 = jdata?.SelectToken("work");
                if (jwork1 != null && jwork1.HasValues)
                {
                    //sites
                    var jsites = jwork1.SelectToken("libraries"); //Still named libraries in the rest API for compatibility
                    // The lists are cleared only when a non-empty libraries array exists, so an
                    // absent list keeps the previous aliases.
                    if (jsites != null && jsites.HasValues)
                    {
                        _aDatabases.Clear();
                        _aFarDatabases.Clear();
                        foreach (var jsite in jsites.Children())
                        {
                            var alias = (jsite.SelectToken("alias"))?.ToString();
                            if (!String.IsNullOrEmpty(alias))
                            {
                                // Every aliased library goes into Databases. FarDatabases is a
                                // subset: only type "worksite" with region "far", both compared
                                // case-insensitively.
                                _aDatabases.Add(alias); //site

                                //type = worksite, region -> far region
                                var type = (jsite.SelectToken("type"))?.ToString();
                                if (string.Compare(type, "worksite", true) == 0)
                                {
                                    var strRegion = (jsite.SelectToken("region"))?.ToString();
                                    if (string.Compare(strRegion, "far", true) == 0)
                                    {
                                        _aFarDatabases.Add(alias);
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // The me payload is read only when the api payload reported authenticated. LoginUser
            // is replaced only when it has an item.
            if (ret == 0)
            {
                ret = -1;
                var jme = WRestJsonConvert.FromJsonString<WRestUserMe.GetData>(meJsonData);
                var jmeitem = jme?.Item;
                if (jmeitem != null)
                {
                    LoginUser = new WUser
                    {
                        distinguished_name = jmeitem.DistinguishedName,
                        email = jmeitem.Email,
                        full_name = jmeitem.FullName,
                        id = jmeitem.Id,
                        is_external = jmeitem.IsExternal,
                        location = jmeitem.Location,
                        phone = jmeitem.Phone,
                        preferred_database = jmeitem.PreferredDatabase,
                        sync_id = jmeitem.SyncId,
                        user_domain = jmeitem.UserDomain,
                        user_id = jmeitem.UserId,
                        user_nos = jmeitem.UserNos,
                        share_jwt = jmeitem.ShareJwt,
                        ssid = jmeitem.Ssid
                    };


                    ret = 0; //success
                }
            }

            Log.TraceExit(string.Format("return: {0}", ret));
            return ret;
        }

        private string CreateOpId()
        {
            var uniqueId = Guid.NewGuid().ToByteArray();
            // A 16-byte GUID encodes to 24 Base64 characters ending in "=="; taking 22 drops that
            // padding.
            return Convert.ToBase64String(uniqueId).Substring(0, 22);
        }

        ///<summary>
        /// attempt to reaquire the current form based token. 
        /// Caution: this should only be called if there was a previous form based logon
        ///</summary>
        public virtual void RefreshToken()
        {
            Relogin();
        }

        /// <summary>
        /// ReLogin
        /// </summary>
        private void Relogin()
        {
            // Mirrors AutoLogin, but always runs with SilentLogin at its default. It also returns
            // no result: callers must inspect Token and LastError.
            Log.TraceEnter();
            var startTime = DateTime.Now;
            var input = new LoginInput();
            input.LoginType = LOGINTYPE.Undefined;
            if (LoginType == IWInterfaces.IWEnumLoginType.IWAutoLogin)
            {
                input.LoginType = LOGINTYPE.Auto;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWKerberosLogin)
            {
                input.LoginType = LOGINTYPE.Kerberos;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWNetworkLogin)
            {
                input.LoginType = LOGINTYPE.Network;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWSamlLogin)
            {
                input.LoginType = LOGINTYPE.Saml;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWVirtualLogin)
            {
                input.LoginType = LOGINTYPE.Virtual;
            }
            else if (LoginType == IWInterfaces.IWEnumLoginType.IWOAuth2Login)
            {
                input.LoginType = LOGINTYPE.OAuth2;
            }

            VerifyExtensionID();

            input.HostUrl = RestUrl;
            input.RegisteredExtensionID = ExtensionID;
            LoginResult oResult = WAppToken.GetToken(input);

            // Stored before the outcome checks, so a cancelled or failed relogin leaves Token null
            // or empty rather than keeping the old token.
            Token = oResult.Token;

            //save last error details of token apis.
            m_lastErrorCode = oResult.LastErrorCode;
            m_lastError = oResult.LastError;

            if (oResult.LoginCancelled)
            {
                Log.TraceExit(string.Format("Login : {0} canceled, time : {1} ms.", RestUrl, (DateTime.Now - startTime).TotalMilliseconds));
                return;
            }
            if (string.IsNullOrEmpty(oResult.Token))
            {
                Log.TraceExit(string.Format("Login : {0} failed, time : {1} ms.", RestUrl, (DateTime.Now - startTime).TotalMilliseconds));
                return;
            }
            if (oResult.LoginType == LOGINTYPE.Kerberos)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWKerberosLogin;
            }
            else if (oResult.LoginType == LOGINTYPE.Saml)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWSamlLogin;
            }
            else if (oResult.LoginType == LOGINTYPE.Network)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWNetworkLogin;
            }
            else if (oResult.LoginType == LOGINTYPE.OAuth2)
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWOAuth2Login;
            }
            else
            {
                LoginType = IWInterfaces.IWEnumLoginType.IWVirtualLogin;
            }

            RestUrl = oResult.RestApiBaseUri.TrimEnd(new char[] { '/' }) + "/";

            m_strPreferredDatabase = oResult.PreferredLibrary;
            //this is what API return, create a new var if needed
            CustomerRestEndPoint = oResult.CustomerRestEndPoint;
            //this is what API return, create a new var if needed
            m_sRestApiVersion = oResult.RestApiVersion;

            RestApiJsonData = oResult.RestApiJsonData;

            if (LoginUser == null ||
                string.Compare(LoginUser.id, oResult.UserId, true) != 0 //login user has changed
                || string.Compare(LoginUser.preferred_database, oResult.PreferredLibrary, true) != 0) //preferred_database had changed
            {
                ParseApi(oResult.RestApiJsonData, oResult.RestUserMeJsonData);
            }

            m_strOpId = CreateOpId();

            NotifyLogin();

            Log.TraceExit(string.Format("ReLogin : {0}, time : {1} ms.", RestUrl, (DateTime.Now - startTime).TotalMilliseconds));
        }

        /// <summary>
        /// Check if we are within 1 minute of expiry
        /// </summary>
        /// <returns></returns>
        public bool TokenExpired()
        {
            // True only when a token exists and has a known expiry that is within one minute. For
            // example, an expiry of 10:00 reports expired from 09:59 onwards. An unknown expiry
            // (MinValue) is never treated as expired.
            var tokenexpired = false;
            var tokenexists = TokenExists();
            if (tokenexists)
            {
                var now = DateTime.Now;
                var min = new TimeSpan(0, 0, 1, 0, 0);
                if (TokenExpires == DateTime.MinValue)
                {
                    //doing a re-login 'might' be the right thing to do here, 
                    //but it would hide uneeded logins (e.g. out of the office and expired)
                    tokenexpired = false;
                }
                else if (now >= TokenExpires - min)
                {
                    tokenexpired = true;
                }
                else
                {
                    tokenexpired = false;
                }
            }
            else
            {
                tokenexpired = false;
            }

            return tokenexpired;
        }

        /// <summary>
        ///     Determine if a non-empty token is set.
        /// </summary>
        /// <returns></returns>
        private bool TokenExists()
        {
            return Token != null && !string.IsNullOrEmpty(Token.ToString());
        }

        // Returns a Version from a string in '<major>.<minor>.<build>.<revision>' format, otherwise return null pointer
        // For example while '1.0.12a.1234' is incorrect for System.Version, '1.0.12.1234' is correct.
        private Version GetVersionFromString(String value)
        {
            System.Version version;
            if (!Version.TryParse(value, out version))
            {
                version = null;
            }
            return version;
        }

        /// <summary>
		/// Logout 
		/// </summary>
		public void Logout()
        {
            Log.TraceEnter();
            var startTime = DateTime.Now;

            var input = new LogoutInput();
            input.HostUrl = RestUrl;
            input.RegisteredExtensionID = ExtensionID;
            input.AppToken = Token?.ToString();

            // Not awaited; the trace below measures only how long it takes to start the logout,
            // and any logout failure is not seen here.
            WAppToken.LogoutAppAsync(input);

            Log.TraceExit(string.Format("m_strBaseUrl : {0}, time : {1} ms, op-id : {2}.", RestUrl, (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));
        }

        /// <summary>
        /// Provides an ability to disable automatic relogin in the IWRestConnector API methods
        /// </summary>
        public bool ReloginDisallowed { get; set; }

        #endregion

        #region Delegates

        /// <summary>
        /// Replaceable factory, so callers can substitute another IWRestConnector implementation.
        /// </summary>
        public static Func<IWRestConnector>  CreateInstance { get; set; } = () => new WRestOnlineConnector();

        #endregion

        #region Internal members
        /// <summary>
        /// Rest apis Json format data
        /// </summary>
        public string RestApiJsonData { get; private set; }
        #endregion
        public event EventHandler Authenticated;
    }
}
