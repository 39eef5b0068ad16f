/*
 * Wraps a versioned document-management REST API behind a COM-visible client that logs in, keeps
 * session state and issues GET requests for settings and version data. Initialize must run first:
 * it stores the base REST URL, server URL, keys and cookie domain, and clears any token. AutoLogin
 * or Relogin then gets a token from WAppToken.GetToken and replaces the base URL, customer
 * endpoint, API version and app URL with the server's answer. ParseApi turns the login JSON into
 * library lists, a customer id and LoginUser. The data methods run only when TokenExists holds,
 * and report errors through the shared last-error fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Diagnostics;


using Com.daldaTia.iwSingleton;

using daldaTia.iwObjects;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LOGINTYPE = daldaTia.Work.RestServices.LOGINTYPE;
using LoginInput = daldaTia.Work.RestServices.LoginInput;
using LoginResult = daldaTia.Work.RestServices.LoginResult;
using LogoutInput = daldaTia.Work.RestServices.LogoutInput;
using WAppToken = daldaTia.Work.RestServices.WAppToken;

using System.IO;

namespace DaldaTia.Server.Rest.Service
{
    [ComVisible(true)]
    [Guid("0C5DC0C0-BDFB-46C3-B3F0-C1E1086BD5FB")]
    [ProgId("DaldaTia.Server.Rest.Service.iClientV2")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class iClientV2 : IiClientV2
    {
        #region Constant values

        // Constant value
        private const int BUFFER_SIZE = 81920;                     // Stream Copy Buffer Size

        // url constants
        private const string REST_API_V2_ENDPOINT = "api/v2/"; // URL for REST API call

        // HTTP operation type strings
        private const string REST_OP_DELETE = "DELETE";

        /// <summary>
        /// Relative paths are appended to a base URL that ends in a slash; placeholders are filled
        /// with string.Format, so REST_GET_FOLDER with "F42" gives "folders/F42".
        /// </summary>
        private const string REST_LOGOUT = "session/logout";

        //cookie constants
        private const string REST_X_AUTH_TOKEN = "X-Auth-Token";

        private const string REST_LIBRARIES = "libraries";

        /// <summary>
        /// The "{0}" takes the folder id as given, so the id goes into the path unescaped.
        /// </summary>
        private const string REST_GET_FOLDER = "folders/{0}";

        private const string REST_GET_WORKSPACE = "workspaces/{0}";

        private const string REST_FOLDERS_RECENT = "recent-folders";

        /// <summary>
        /// The second argument goes into the query text as string.Format renders it, so passing
        /// "F1" and true gives "folders/F1/children?exclude_docs=True".
        /// </summary>
        private const string REST_FOLDERS_CHILDREN = "folders/{0}/children?exclude_docs={1}";

        private const string REST_FOLDERS_CHILDREN_WITH_LIMIT = "folders/{0}/children?limit={1}&exclude_docs={2}";

        /// <summary>
        /// The search templates end in "?" so the caller can append query parameters directly, with
        /// no separator.
        /// </summary>
        private const string REST_FOLDERS_SEARCH = "folders?";

        private const string REST_WORKSPACES_CHILD = "workspaces/{0}/children";

        private const string REST_WORKSPACES_SEARCH = "workspaces?";

        private const string REST_WORKSPACES_RECENT = "recent-workspaces";

        private const string REST_GET_DEFAULT_EMAIL_FOLDER = "workspaces/{0}/default-email-folder";

        private const string REST_FOLDERS_OP = "folders/{0}/subfolders";

        private const string REST_GET_FOLDER_PATH = "folders/{0}/path";

        private const string REST_GET_FOLDER_NAME_VALUE_PAIRS = "folders/{0}/name-value-pairs";

        private const string REST_WORKSPACES_CHILD_WITH_LIMIT = "workspaces/{0}/children?limit={1}";

        private const string REST_CREATE_FOLDER_IN_WORKSPACE = "workspaces/{0}/folders";

        private const string REST_DOCUMENT_OP = "documents/{0}";

        private const string REST_RELATE_DOCUMENTS = "documents/{0}/related-documents";

        private const string REST_DOCUMENT_GETPATH = "documents/{0}/path";

        private const string REST_DOCUMENT_CHECKOUTINFO = "documents/{0}/checkout";

        private const string REST_DOCUMENTS_RECENT = "recent-documents";

        private const string REST_DOCUMENTS_MY_CHECKOUT = "documents/my-checked-out";

        private const string REST_DOCUMENTS_RECENTLYVIEWED = "recent-documents";

        private const string REST_DOCUMENTS_UPLOAD = "folders/{0}/documents";

        private const string REST_DOCUMENT_UPLOAD_VERSION = "documents/{0}/versions";

        private const string REST_DOCUMENT_FILE = "documents/{0}/file";

        private const string REST_DOCUMENT_DOWNLOAD = "documents/{0}/download";

        private const string REST_DOCUMENT_RESERVE = "documents/reserve";

        private const string REST_DOCUMENT_NEXT_VER = "documents/{0}/versions/next";

        private const string REST_DOCUMENT_RENDITION = "documents/{0}/rendition";

        private const string REST_DOCUMENT_HISTORY = "documents/{0}/history";

        private const string REST_DOCUMENT_LOCK = "documents/{0}/lock";

        private const string REST_DOCUMENT_OPERATIONS = "documents/{0}/operations";

        /// <summary>
        /// Unlike the other document paths, this template also carries a customer id and a library,
        /// in that order, before the document id.
        /// </summary>
        private const string REST_DOCUMENT_CHECKOUT = "customers/{0}/libraries/{1}/documents/{2}/checkout";

        private const string REST_DOCUMENT_CREATE_COPY = "documents/{0}/copy";

        private const string REST_EMAIL_RECENT = "recent-email";

        private const string REST_EMAIL_FILING_REQUEST = "email/filing-request";

        private const string REST_Q_PROFILE_CHECK = "profile_check";

        private const string REST_Q_IS_LATEST = "is_latest";

        /// <summary>
        /// The index is joined to the word with no separator, so 3 gives "custom3/recent".
        /// </summary>
        private const string REST_CUSTOM_RECENT = "custom{0}/recent";

        private const string REST_GET_USER = "users/{0}";

        private const string REST_GET_ME = "users/me";

        /// <summary>
        /// Both the query text and the email address are substituted into the query string as
        /// given.
        /// </summary>
        private const string REST_SEARCH_USER_BY_EMAIL = "users?query={0}&email={1}";


        private const string REST_GET_CONFIGURATIONS = "system/config";

        /// <summary>
        /// Filled with the application name by GetConfigFilesInfo and appended to the
        /// library-specific URL from GetV2URL.
        /// </summary>
        private const string REST_GET_CONFIG_FILES_INFO = "config/{0}/files";

        private const string REST_DOWNLOAD_CONFIG_FILE = "config/{0}/{1}";

        private const string REST_GET_APP_SETTINGS = "settings/{0}";

        private const string REST_GET_TYPES = "types?limit={0}";

        private const string REST_GET_MYFAVORITES = "my-favorites/children";

        private const string REST_GET_MYMATTERS = "my-matters/children";

        private const string REST_GET_FILING_FOLDERS = "filing-folders";

        private const string REST_GET_FILING_FOLDERS_WITH_DATABASE = "filing-folders";

        private const string REST_GET_FILING_FOLDERS_WITH_MAILBOXOWNER = "filing-folders?mailbox_owner={0}";

        /// <summary>
        /// Only placeholder {1} appears, so string.Format needs at least two arguments; the first
        /// one does not reach the path.
        /// </summary>
        private const string REST_GET_FILING_FOLDERS_WITH_DATABASE_MAILBOXOWNER = "filing-folders?mailbox_owner={1}";

        private const string REST_INSERT_FILING_FOLDER = "filing-folders";

        private const string REST_UPDATE_FILING_FOLDER = "filing-folders/{0}";

        private const string REST_DELETE_FILING_FOLDER = "filing-folders/{0}";

        #region FolderFilingV2_DMS changes

        /// <summary>
        /// These variants use the singular "filing-folder" segment but otherwise take the same
        /// arguments as the plural set above.
        /// </summary>
        private const string REST_GET_FILING_FOLDERS_DMS = "filing-folder";

        private const string REST_GET_FILING_FOLDERS_WITH_MAILBOXOWNER_DMS = "filing-folder?mailbox_owner={0}";

        private const string REST_INSERT_FILING_FOLDER_DMS = "filing-folder";

        private const string REST_UPDATE_FILING_FOLDER_DMS = "filing-folder/{0}";

        private const string REST_DELETE_FILING_FOLDER_DMS = "filing-folder/{0}";

        #endregion FolderFilingV2_DMS


        private const string REST_API_NOT_FOUND = "404 Not Found";

        private const string REST_GET_AVAILABLE_SERVERS = "dmslist/available-servers";

        private const string REST_GET_CUSTOM_TABLE_ENTRY = "customs/custom{0}?alias={1}";

        private const string REST_SEARCH_CUSTOM_TABLE_ENTRIES = "customs/custom{0}/search";

        /// <summary>
        /// Takes four arguments: the parent table index, the parent entry, the child table index
        /// and the child entry.
        /// </summary>
        private const string REST_GET_CHILD_CUSTOM_TABLE_ENTRY = "custom{0}/{1}/custom{2}/{3}";

        private const string REST_SEARCH_CHILD_CUSTOM_TABLE_ENTRIES = "customs/custom{0}/{1}/custom{2}/search";

        #region EmailConfigurationV2 changes      
        private const string REST_GET_CAPTIONS = "captions";
        #endregion EmailConfigurationV2 changes


        private const string REST_GET_API = "daldatia/api";

        private const string REST_GET_VISIBLE_FIELDS = "forms/visible-fields?form_type={0}";

        private const string REST_GET_WEB_APP_VERSION = "work/web/version-info";

        private const int MAX_LIMIT = 500;

        //http content types
        private const string CONTENT_TYPE_APPLICATION_JSON = "application/json; charset=utf8";

        // JSON field name
        private const string JSON_FIELD_LABEL_DATA = "data";

        // JSON field name - relate documents
        private const string JSON_FIELD_LABEL_RELATED_DOCUMENTS_COMMENTS = "comments";

        private const string JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID = "id";

        private const string JSON_FIELD_FIXED_FORMAT_RELATION = "FIXEDFORMAT";

        private const string V2_ONPREMISE_PLACEHOLDER_CUSTOMERID = "OnPremiseDMS";

        #endregion

        // Base URI for all REST calls for this instance
        string m_strBaseUrl;

        /// <summary>
        /// Application key stored by Initialize; it is set only if the URL parsing before it in the
        /// same try block succeeds.
        /// </summary>
        string m_strApplicaitonkey;

        string m_strClientKey;

        // Token to use for this instance
        protected object m_strToken;

        /// <summary>
        /// Reset to DateTime.MinValue by Initialize alongside the token.
        /// </summary>
        DateTime m_dtTokenExpires;

        // Domain to use for cookies
        protected string m_strDomain;

        /// <summary>
        /// Login mode sent to WAppToken; after a successful AutoLogin or Relogin it is replaced
        /// with the mode the server reports.
        /// </summary>
        IWEnumLoginType _loginType;

        /// <summary>
        /// History activity types built once in the constructor; the list holds four entries.
        /// </summary>
        private readonly ArrayList _supportedHistoryActivity;

        #region ctors

        /// <summary>
        /// Construction changes ServicePointManager.SecurityProtocol, a static setting, so it
        /// affects every ServicePointManager-based HTTP call in the process, not just this
        /// instance.
        /// </summary>
        public iClientV2()
        {
            #region HistoryActivity
            _supportedHistoryActivity = new ArrayList
            {
                IWDocumentHistoryType.WorkspaceCopyVersionTo,

                IWDocumentHistoryType.WorkspaceCheckout,
                
                IWDocumentHistoryType.WorkspaceModify,

                IWDocumentHistoryType.WorkspaceUploadVersion,
            };
            #endregion

            ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
        }
        #endregion

        // Application is supposed to call this to initialize
        public int Initialize(string resturl, string serverUrl, string appkey, string clientkey)
        {
            // Clears any error left by an earlier call, so the last-error fields only show what
            // this call records.
            ClearErrorInfo();

            if (!string.IsNullOrEmpty(resturl))
            {
                m_strBaseUrl = resturl.EndsWith("/") ? resturl : resturl + "/";
            }
            else
            {
                m_strBaseUrl = string.Empty;
            }

            // Keeps a second copy of the normalized base URL in _baseurl.
            _baseurl = m_strBaseUrl;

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
                if (!string.IsNullOrEmpty(m_strBaseUrl))
                {
                    // The Uri is built from the raw argument, not the normalized copy; a relative
                    // or malformed URL throws here, and the key assignments and token reset below
                    // are skipped.
                    Uri uri = new Uri(resturl);
                    m_strDomain = uri.Host;
                }
                m_strApplicaitonkey = appkey;
                m_strClientKey = clientkey;

                // Reset Token and Expiration
                m_strToken = null;
                m_dtTokenExpires = DateTime.MinValue;
            }
            catch (Exception e)
            {
                // Takes the Win32 error code when the exception or its inner exception is a
                // Win32Exception; otherwise it uses the exception's HResult.
                Win32Exception e1 = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (e1 != null)
                {
                    m_lastErrorCode = e1.ErrorCode;
                    m_lastError = e1.Message;
                }
                else
                {
                    m_lastError = e.Message;
                    m_lastErrorCode = e.HResult;
                }
            }
            // Returns 0 even when the try block failed, so callers must read the last-error fields
            // to find out about a bad URL.
            return 0;
        }

        /// <summary>
        /// Raised by NotifyLogin after each successful AutoLogin or Relogin.
        /// </summary>
        public event EventHandler Authenticated;

        /// <summary>
        /// Starts as "1" and is replaced by ParseApi once auth_status is "authenticated"; it can
        /// become null if the user or customer_id field is absent.
        /// </summary>
        private string _customerID = "1";

        private string _customerRestEndPoint;

        private string m_sRestApiVersion;

        protected string m_strPreferredDatabase = "";

        #region Properties

        /// <summary>
        /// Set back to true at the start of each AutoLogin and SilentAuth.
        /// </summary>
        private bool m_bNewAPISupported = true;

        protected int m_iLastHttpReturnCode = 200;

        private Exception _lastE;

        private int m_lastErrorCode;

        private string m_lastError = string.Empty;

        private readonly ArrayList _aDatabases = new ArrayList();

        private readonly ArrayList _aFarDatabases = new ArrayList();

        private string _baseurl = string.Empty;

        private string _extensionID = string.Empty;

        private string m_strOpId = string.Empty;

        private int s_reloginCount;

        #endregion

        #region Login, LogOut, Relogin

        /// <param name="bSilentLogin">When supports silent login, set bSilentLogin to be true.</param>
        public int AutoLogin(bool bSilentLogin=false)
        {
            // -1 is returned unless the inner call changes it; the lock makes this wait for any
            // SilentAuth or Relogin running on the same instance.
            int iRet = -1;

            lock (_lock)
            {
                iRet = InternalAutoLogin(bSilentLogin);
            }

            return iRet;
        }

        private int InternalAutoLogin(bool bSilentLogin)
        {
            Log.TraceEnter();
            // Without a base URL from Initialize, nothing is sent to the token service and -1 is
            // returned.
            if (string.IsNullOrEmpty(m_strBaseUrl))
            {
                Log.TraceExit();
                return -1;
            }

            m_bNewAPISupported = true;

            DateTime dt = DateTime.Now;

            LoginInput loginInput = new LoginInput();
            // Any _loginType not matched below, including an unset one, is sent as Undefined.
            loginInput.LoginType = LOGINTYPE.Undefined;

            if (_loginType == IWEnumLoginType.Auto)
            {
                loginInput.LoginType = LOGINTYPE.Auto;
            }
            else if (_loginType == IWEnumLoginType.Kerberos)
            {
                loginInput.LoginType = LOGINTYPE.Kerberos;
            }
            else if (_loginType == IWEnumLoginType.Network)
            {
                loginInput.LoginType = LOGINTYPE.Network;
            }
            else if (_loginType == IWEnumLoginType.Saml)
            {
                loginInput.LoginType = LOGINTYPE.Saml;
            }
            else if (_loginType == IWEnumLoginType.Virtual)
            {
                loginInput.LoginType = LOGINTYPE.Virtual;
            }
            else if (_loginType == IWEnumLoginType.OAuth2)
            {
                loginInput.LoginType = LOGINTYPE.OAuth2;
            }

            // ExtensionID is read right after this check, so the check has to come first.
            VerifyExtensionID();

            loginInput.SilentLogin = bSilentLogin;

            loginInput.RegisteredExtensionID = ExtensionID;

            loginInput.HostUrl = ServerUrl;

            // Every login detail below comes from this single result: token, URLs, version,
            // library and the raw JSON for ParseApi.
            LoginResult result = WAppToken.GetToken(loginInput);

            #region Status
            // The error fields are copied before the cancel and failure checks, so both early
            // returns leave the token service's error in place.
            m_lastErrorCode = result.LastErrorCode;
            m_lastError = result.LastError;

            if (result.LoginCancelled)
            {
                Log.TraceExit(
                    string.Format(
                        "Login : {0} canceled, time : {1} ms.",
                        ServerUrl,
                        (DateTime.Now - dt).TotalMilliseconds
                        ));

                // Return codes: 0 for success, 1 when the user cancelled, -1 for a missing base
                // URL or an empty token.
                return 1;
            }

            if (string.IsNullOrEmpty(result.Token))
            {
                Log.TraceExit(
                    string.Format(
                        "Login : {0} failed, error code: {1}, error: {2}, time : {3} ms. ",
                        ServerUrl,
                        m_lastErrorCode,
                        m_lastError,
                        (DateTime.Now - dt).TotalMilliseconds
                        ));

                return -1;
            }

            // Cleared only after a token arrived, so a successful login leaves no stale error.
            m_lastErrorCode = 0;
            m_lastError = string.Empty;
            #endregion

            // Maps the mode the server reports back to the local enum; any other value, including
            // Auto or Undefined, is stored as Virtual, which changes what the next Relogin
            // requests.
            if (result.LoginType == LOGINTYPE.Kerberos)
            {
                _loginType = IWEnumLoginType.Kerberos;
            }
            else if (result.LoginType == LOGINTYPE.Saml)
            {
                _loginType = IWEnumLoginType.Saml;
            }
            else if (result.LoginType == LOGINTYPE.Network)
            {
                _loginType = IWEnumLoginType.Network;
            }
            else if (result.LoginType == LOGINTYPE.OAuth2)
            {
                _loginType = IWEnumLoginType.OAuth2;
            }
            else
            {
                _loginType = IWEnumLoginType.Virtual;
            }

            m_strToken = result.Token;

            m_strBaseUrl = result.RestApiBaseUri.TrimEnd('/') + "/";

            m_strPreferredDatabase = result.PreferredLibrary;

            CustomerRestEndPoint = result.CustomerRestEndPoint;

            m_sRestApiVersion = result.RestApiVersion;

            m_appUrl = result.AppBaseUri;

            // The cookie domain is taken again from the host of the new base URL, which can differ
            // from the one set by Initialize.
            m_strDomain = new Uri(m_strBaseUrl).Host;

            RestApiJsonData = result.RestApiJsonData;

            // ParseApi runs again only when no user is cached or the user id or preferred library
            // differs, compared case-insensitively; a repeat login as the same user keeps the
            // cached library lists and customer id.
            if (LoginUser == null || string.Compare(LoginUser.id, result.UserId, StringComparison.OrdinalIgnoreCase) != 0
                                  || string.Compare(LoginUser.preferred_database, result.PreferredLibrary, StringComparison.OrdinalIgnoreCase) != 0)
            {
                ParseApi(result.RestApiJsonData, result.RestUserMeJsonData);
            }

            // A fresh operation id is made for each AutoLogin and shown in later trace output;
            // Relogin does not renew it.
            m_strOpId = CreateOpId();

            Log.Debug("user_id: " + UserID + ", server_url: " + ServerUrl + ", rest_url: " + RestUrl + ", rest_host_url: " + RestHostUrl + ", domain: " + Domain + ", customer_id: " + CustomerID);

            // 触发onLogin事件
            NotifyLogin();

            Log.TraceExit(
                string.Format(
                    "Login : time : {0} ms, op-id : {1}.",
                    (DateTime.Now - dt).TotalMilliseconds,
                    m_strOpId
                    ));

            return 0;
        }

        /// <summary>
        /// Runs a silent token request under the same lock as the logins; it records only the
        /// returned error status and does not store the token or change any URL.
        /// </summary>
        public void SilentAuth()
        {
            lock (_lock)
            {
                InternalSilentAuth();
            }
        }

        private void InternalSilentAuth()
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(m_strBaseUrl))
            {
                Log.TraceExit("missing base url");
                return;
            }

            m_bNewAPISupported = true;

            DateTime dt = DateTime.Now;

            LoginInput loginInput = new LoginInput();
            if (_loginType == IWEnumLoginType.Auto)
            {
                loginInput.LoginType = LOGINTYPE.Auto;
            }
            else if (_loginType == IWEnumLoginType.Kerberos)
            {
                loginInput.LoginType = LOGINTYPE.Kerberos;
            }
            else if (_loginType == IWEnumLoginType.Network)
            {
                loginInput.LoginType = LOGINTYPE.Network;
            }
            else if (_loginType == IWEnumLoginType.Saml)
            {
                loginInput.LoginType = LOGINTYPE.Saml;
            }
            else if (_loginType == IWEnumLoginType.Virtual)
            {
                loginInput.LoginType = LOGINTYPE.Virtual;
            }
            else if (_loginType == IWEnumLoginType.OAuth2)
            {
                loginInput.LoginType = LOGINTYPE.OAuth2;
            }
            else
            {
                loginInput.LoginType = LOGINTYPE.Undefined;
            }

            VerifyExtensionID();

            // This sets SilentAuth, a different flag from the SilentLogin that AutoLogin passes.
            loginInput.SilentAuth = true;

            loginInput.RegisteredExtensionID = ExtensionID;

            loginInput.HostUrl = ServerUrl;

            LoginResult result = WAppToken.GetToken(loginInput);

            #region Status
            m_lastErrorCode = result.LastErrorCode;
            m_lastError = result.LastError;
            #endregion

            Log.TraceExit(string.Format("time : {0} ms", (DateTime.Now - dt).TotalMilliseconds));
        }

        /// <summary>
        /// Copying the delegate to a local means a handler removed after the copy is still called
        /// once, but the null check cannot race; exceptions thrown by handlers are logged and never
        /// reach the login caller.
        /// </summary>
        private void NotifyLogin()
        {
            try
            {
                EventHandler handler = Authenticated;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.et_app_exception, ex);
            }
        }

        /// <summary>
        /// Runs the relogin under the shared lock; derived classes may override it, and it returns
        /// the same 0, 1 or -1 codes as AutoLogin.
        /// </summary>
        protected virtual int Relogin()
        {
            int iRet = -1;
            lock (_lock)
            {
                iRet = InternalRelogin();
            }
            return iRet;
        }

        /// <summary>
        /// Lock shared by AutoLogin, SilentAuth and Relogin, so only one token request runs at a
        /// time per instance.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Unlike the AutoLogin path, it does not require a base URL, does not reset
        /// m_bNewAPISupported, does not clear the error fields on success and keeps the existing
        /// operation id.
        /// </summary>
        private int InternalRelogin()
        {
            Log.TraceEnter();

            DateTime dt = DateTime.Now;

            LoginInput loginInput = new LoginInput();
            loginInput.LoginType = LOGINTYPE.Undefined;

            if (_loginType == IWEnumLoginType.Auto)
            {
                loginInput.LoginType = LOGINTYPE.Auto;
            }
            else if (_loginType == IWEnumLoginType.Kerberos)
            {
                loginInput.LoginType = LOGINTYPE.Kerberos;
            }
            else if (_loginType == IWEnumLoginType.Network)
            {
                loginInput.LoginType = LOGINTYPE.Network;
            }
            else if (_loginType == IWEnumLoginType.Saml)
            {
                loginInput.LoginType = LOGINTYPE.Saml;
            }
            else if (_loginType == IWEnumLoginType.Virtual)
            {
                loginInput.LoginType = LOGINTYPE.Virtual;
            }
            else if (_loginType == IWEnumLoginType.OAuth2)
            {
                loginInput.LoginType = LOGINTYPE.OAuth2;
            }

            VerifyExtensionID();

            loginInput.HostUrl = ServerUrl;

            loginInput.RegisteredExtensionID = ExtensionID;

            LoginResult result = WAppToken.GetToken(loginInput);

            // The token is stored before the cancel and failure checks, so after a cancelled or
            // failed relogin m_strToken holds whatever the result returned, possibly null or
            // empty.
            m_strToken = result.Token;

            #region Status
            m_lastErrorCode = result.LastErrorCode;
            m_lastError = result.LastError;

            if (result.LoginCancelled)
            {
                // The cancel trace logs m_strBaseUrl, while the failure trace below logs
                // ServerUrl.
                Log.TraceExit(
                    string.Format(
                        "Login : {0} canceled, time : {1} ms.",
                        m_strBaseUrl,
                        (DateTime.Now - dt).TotalMilliseconds
                        ));

                return 1;
            }

            if (string.IsNullOrEmpty(result.Token))
            {
                Log.TraceExit(
                    string.Format(
                        "Login : {0} failed, time : {1} ms.",
                        ServerUrl,
                        (DateTime.Now - dt).TotalMilliseconds
                        ));

                return -1;
            }
            #endregion

            if (result.LoginType == LOGINTYPE.Kerberos)
            {
                _loginType = IWEnumLoginType.Kerberos;
            }
            else if (result.LoginType == LOGINTYPE.Saml)
            {
                _loginType = IWEnumLoginType.Saml;
            }
            else if (result.LoginType == LOGINTYPE.Network)
            {
                _loginType = IWEnumLoginType.Network;
            }
            else if (result.LoginType == LOGINTYPE.OAuth2)
            {
                _loginType = IWEnumLoginType.OAuth2;
            }
            else
            {
                _loginType = IWEnumLoginType.Virtual;
            }

            m_strBaseUrl = result.RestApiBaseUri.TrimEnd('/') + "/";

            m_strPreferredDatabase = result.PreferredLibrary;

            CustomerRestEndPoint = result.CustomerRestEndPoint;

            m_sRestApiVersion = result.RestApiVersion;

            m_appUrl = result.AppBaseUri;

            m_strDomain = new Uri(m_strBaseUrl).Host;

            RestApiJsonData = result.RestApiJsonData;

            if (LoginUser == null || string.Compare(LoginUser.id, result.UserId, StringComparison.OrdinalIgnoreCase) != 0
                                  || string.Compare(LoginUser.preferred_database, result.PreferredLibrary, StringComparison.OrdinalIgnoreCase) != 0)
            {
                ParseApi(result.RestApiJsonData, result.RestUserMeJsonData);
            }

            Log.Debug("user_id: " + UserID + ", server_url: " + ServerUrl + ", rest_url: " + RestUrl + ", rest_host_url: " + RestHostUrl + ", domain: " + Domain + ", customer_id: " + CustomerID);

            // 触发onLogin事件
            NotifyLogin();

            Log.TraceExit(
                string.Format(
                    "ReLogin : time : {0} ms.",
                    (DateTime.Now - dt).TotalMilliseconds
                    ));

            return 0;
        }

        #region RestAPIVersion

        /// <summary>
        /// Null when the version string from the last login is missing or cannot be parsed.
        /// </summary>
        public Version RestAPIVersion
        {
            get
            {
                return GetVersionFromString(m_sRestApiVersion);
            }
        }

        #endregion

        #region AppUrl

        private string m_appUrl = string.Empty;

        public string AppUrl
        {
            get
            {
                return m_appUrl;
            }
        }

        #endregion

        /// <summary>
        /// Uses Version.TryParse: "2.1" gives 2.1, while "v2" or null gives null instead of
        /// throwing.
        /// </summary>
        System.Version GetVersionFromString(string value)
        {
            Version version;
            if (!System.Version.TryParse(value, out version))
            {
                version = null;
            }

            return version;
        }

        /// <summary>
        /// Returns 0 only when the API JSON reports "authenticated" and the user JSON has a
        /// top-level object; JObject.Parse throws on malformed JSON, and that is not caught here.
        /// </summary>
        protected int ParseApi(string apiJsonData,string meJsonData)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(apiJsonData) || string.IsNullOrEmpty(meJsonData))
            {
                Log.TraceExit("return: -1");
                return -1;
            }

            int ret = -1;

            JObject jObject = JObject.Parse(apiJsonData);

            if (jObject != null && jObject.HasValues)
            {
                JToken dataToken = jObject[JSON_FIELD_LABEL_DATA];
                string status = dataToken == null ? null : dataToken["auth_status"].ToString();
                if (status == "authenticated")
                {
                    // Null-conditional lookups mean a missing user or customer_id sets _customerID
                    // to null instead of throwing.
                    _customerID = dataToken == null ? null : dataToken["user"]?["customer_id"]?.ToString();
                    ret = 0;
                }

                // Library data is read from the "work" section, whatever the auth status, so the
                // lists can update even when ret stays -1.
                JToken workApi = (dataToken == null) ? null : dataToken.SelectToken("work");
                if (workApi != null && workApi.HasValues)
                {
                    JToken librariesToken = workApi.SelectToken(REST_LIBRARIES);
                    if (librariesToken != null && librariesToken.HasValues)
                    {
                        // Both lists are cleared only when a non-empty libraries array is present;
                        // otherwise the lists from the last parse remain.
                        _aDatabases.Clear();
                        _aFarDatabases.Clear();
                        foreach (JToken token in librariesToken.Children())
                        {
                            // A library with a non-empty alias goes into _aDatabases; it also goes
                            // into _aFarDatabases when its type matches the fixed literal and its
                            // region is "far", both compared case-insensitively.
                            string alias = (token.SelectToken("alias"))?.ToString();
                            if (!string.IsNullOrEmpty(alias))
                            {
                                _aDatabases.Add(alias);
                                if (string.Compare((token.SelectToken("type"))?.ToString(), "worksite", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    if (string.Compare((token.SelectToken("region"))?.ToString(), "far", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        _aFarDatabases.Add(alias);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #region MY USER ID

            // The user JSON is read only after authentication succeeded above, and ret must be set
            // to 0 again by it.
            if (ret == 0)
            {
                ret = -1;
                jObject = JObject.Parse(meJsonData);
                if (jObject != null && jObject.HasValues)
                {
                    UserResData userResData = WJsonResData.FromJson<UserResData>((JObject)jObject[JSON_FIELD_LABEL_DATA]);
                    string user_id = userResData.id;
                    // When the user record has an empty id, its user_id field is used, and that
                    // value fills both id and user_id on LoginUser.
                    if (string.IsNullOrEmpty(user_id))
                    {
                        user_id = userResData.user_id;
                    }

                    LoginUser = new WUser
                    {
                        distinguished_name = userResData.distinguished_name,
                        email = userResData.email,
                        full_name = userResData.full_name,
                        id = user_id,
                        is_external = userResData.is_external,
                        location = userResData.location,
                        phone = userResData.phone,
                        preferred_database = userResData.preferred_database,
                        sync_id = userResData.sync_id,
                        user_domain = userResData.user_domain,
                        user_id = user_id,
                        user_nos = userResData.user_nos,
                        share_jwt = userResData.share_jwt,
                        ssid = userResData.ssid,
                    };
                    // If the user record names no preferred library, the one from the login result
                    // is used, which keeps the comparison in AutoLogin and Relogin meaningful.
                    if (string.IsNullOrEmpty(LoginUser.preferred_database))
                    {
                        LoginUser.preferred_database = m_strPreferredDatabase;
                    }
                    ret = 0;
                }
            }

            #endregion

            Log.TraceExit(string.Format("return: {0}", ret));

            return ret;
        }

        #endregion

        #region Utilities

        #region WebAppVer
        /// <summary>
        /// The URL is built from ServerUrl and not the REST base, by plain concatenation, so
        /// ServerUrl needs its own trailing slash; version stays null unless 0 is returned.
        /// </summary>
        public int GetWebAppVersion(out Version version)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;

            version = null;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            string strjson = string.Empty;
            int result = -1;
            string requestUrl = ServerUrl + REST_GET_WEB_APP_VERSION;
            JObject rootJ = ExecuteHttpGetRequest(requestUrl, ref strjson);
            if(rootJ!=null && rootJ.HasValues)
            {
                // Every character except digits, '/' and '.' is removed before parsing, so
                // "v10.4.2" gives 10.4.2, but "10.4.2 build 7" gives "10.4.27".
                if (Version.TryParse(Regex.Replace((rootJ[JSON_FIELD_LABEL_DATA]["version"])?.ToString() ?? string.Empty, "[^0-9/.]", ""), out version))
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }

            Log.TraceExit(
                string.Format(
                    "{0} : requestUrl : {1}, time : {2} ms.",
                    result == 0 ? "succeed" : "failed",
                    requestUrl,
                    (DateTime.Now - dt).TotalMilliseconds
                    ));

            return result;

        }
        #endregion

        #region Logout
        /// <summary>
        /// The logout is sent to WAppToken with the current base URL, extension id and token; the
        /// call's result is not kept, and the token and URLs on this instance stay as they are.
        /// </summary>
        public void Logout()
        {
            Log.TraceEnter();

            DateTime dt = DateTime.Now;

            WAppToken.LogoutAppAsync(
                new LogoutInput
                {
                    HostUrl = m_strBaseUrl,
                    RegisteredExtensionID = ExtensionID,
                    AppToken = m_strToken?.ToString(),
                });

            Log.TraceExit(
                string.Format(
                    "m_strBaseUrl : {0}, time : {1} ms, op-id : {2}.",
                    m_strBaseUrl,
                    (DateTime.Now - dt).TotalMilliseconds,
                    m_strOpId
                    ));
        }
        #endregion

        #region GetConfigurations

        /// <summary>
        /// Requests system/config under CustomerRestEndPoint and turns each property of "data" into
        /// a string pair; 0 is returned whenever a token exists, even if the request failed, in
        /// which case configurations stays null.
        /// </summary>
        public int GetConfigurations(out Dictionary<string, string> configurations, out string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;

            configurations = null;
            strjson = string.Empty;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            // CustomerRestEndPoint comes from the last login, so calling before a login uses
            // whatever value it held before.
            string requestUrl = CustomerRestEndPoint;

            JObject rootJ = ExecuteHttpGetRequest(requestUrl + REST_GET_CONFIGURATIONS, ref strjson);

            if (rootJ != null && rootJ.HasValues)
            {
                JToken configJ = rootJ[JSON_FIELD_LABEL_DATA];
                if (configJ != null && configJ.HasValues)
                {
                    configurations = new Dictionary<string, string>();
                    foreach (JToken jp in configJ)
                    {
                        JProperty jProp = (JProperty)jp;
                        // A nested object or array value is stored as its JSON text, since
                        // JToken.ToString serializes it.
                        configurations.Add(jProp.Name, jProp.Value.ToString());
                    }
                }
            }

            Log.TraceExit(
                string.Format(
                    "requestUrl : {0}, time : {1} ms, op-id : {2}.",
                    requestUrl + REST_GET_CONFIGURATIONS,
                    (DateTime.Now - dt).TotalMilliseconds,
                    m_strOpId
                    ));

            return 0;
        }

        #endregion

        #region GetConfigFilesInfo
        /// <summary>
        /// Returns 0 whenever a token exists; fileinfos stays null when the response has no "data"
        /// entries, so callers must check it as well as the code.
        /// </summary>
        public int GetConfigFilesInfo(string appname, string database, out IWConfigFileInfos fileinfos, ref string strjson)
        {
            fileinfos = null;

            Log.TraceEnter();
            DateTime dt = DateTime.Now;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            if (String.IsNullOrEmpty(database))
            {
                // An empty library name falls back to the preferred library set at login, and that
                // value chooses the URL from GetV2URL.
                database = m_strPreferredDatabase;
            }
            string requestUrl = GetV2URL(database);

            JObject rootJ = ExecuteHttpGetRequest(requestUrl + string.Format(REST_GET_CONFIG_FILES_INFO, appname), ref strjson);
            if (rootJ != null && rootJ.HasValues)
            {
                JToken ConfigFilesJ = rootJ[JSON_FIELD_LABEL_DATA];
                if (ConfigFilesJ != null && ConfigFilesJ.HasValues)
                {
                    fileinfos=new WConfigFileInfos();
                    foreach (JToken jp in ConfigFilesJ.Children())
                    {
                        // Entries for which CreateConfigFileInfoFromToken returns null are
                        // skipped, so the collection can be shorter than the "data" array.
                        IWConfigFileInfo fileinfo = CreateConfigFileInfoFromToken(jp);
                        if (fileinfo != null)
                        {
                            fileinfos.AddItem(fileinfo);
                        }
                    }
                }
            }

            Log.TraceExit(
                string.Format(
                    "requestUrl : {0}, time : {1} ms, op-id : {2}.",
                    requestUrl + string.Format(REST_GET_CONFIG_FILES_INFO, appname),
                    (DateTime.Now - dt).TotalMilliseconds,
                    m_strOpId
                    ));

            return 0;
        }
        #endregion

        #endregion

    }
}
