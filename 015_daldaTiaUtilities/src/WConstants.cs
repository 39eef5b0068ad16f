/*
 * Compile-time names shared across the program, grouped by area into nested static classes. They
 * cover registry paths and value names, folder and file names, pipe and service names, HTTP names,
 * XML names and identifier formats. Almost every entry is const, so its value is copied into each
 * referencing assembly at build time, and changing one means rebuilding those assemblies. Paths
 * carry no drive letter or hive, so each one is relative to whatever base it is joined to.
 */
namespace daldaTia.Utilities
{
    public static class WConstants
    {
        public static class Measurement
        {
            /// <summary>
            /// Unit suffixes ordered from smallest to largest at indexes 0 through 3, so any index
            /// above 3 is out of range. The array is static readonly because C# has no const
            /// arrays, which means this value is read at run time and is not copied into callers.
            /// </summary>
            public static readonly string[] SIZES_STRING_REPRESENTATION = new[] { "B", "KB", "MB", "GB" };
        }
        public static class AutoUpdate
        {
            public const string SERVICENAME_UPDATEMANAGER   = @"imUpdateManagerService";
            /// <summary>
            /// Relative folder with no trailing separator. Join it with Path.Combine, because
            /// concatenating a child name directly would need a backslash added first.
            /// </summary>
            public const string WORK_FOLDER = @"daldaTia\Work\AutoUpdate";
            public const string DATA_FILE_NAME = "updateinfo.json";

        }
        public static class Coauthoring
        {
            public const string PORTABLE_ROOT = @"imPortable";
        }
        public static class Commands
        {
            /// <summary>
            /// Names used in a custom XML part. XML names are case-sensitive, so these lowercase
            /// spellings must match exactly whatever XML they are compared with.
            /// </summary>
            public const string CUSTOM_XML_PART_ID = @"daldatia.xml";
            public const string CUSTOM_XML_ITEM_ROOT_ID = @"properties";
            public const string CUSTOM_XML_ITEM_DOC_ID = @"documentid";
            public const string CUSTOM_XML_ITEM_SENDER_ID = @"senderid";
            public const string CUSTOM_XML_ITEM_EMAIL = @"senderemail";
            public const string CUSTOM_XML_ITEM_LAST_MODIFIED = @"lastmodified";
            public const string CUSTOM_XML_ITEM_DATABASE = @"database";
            /// <summary>
            /// Namespace names compare as exact strings, so any change in case, scheme or trailing
            /// slash makes it a different namespace.
            /// </summary>
            public const string CUSTOM_XML_ITEM_NAMESPACE = @"http://www.daldatia.com/work/xmlschema";
            public const string PORTABLE_ID_DATABASE = @"offline";
            /// <summary>
            /// This is PORTABLE_ID_DATABASE followed by "!". The three IDs after it all begin with
            /// this text, so a prefix test on it matches every one of them.
            /// </summary>
            public const string PORTABLE_ID_NEW_ROOT = @"offline!";
            public const string PORTABLE_ID_NEW_WORKSPACE = @"offline!0";
            public const string PORTABLE_ID_NEW_DOCUMENT = @"offline!0.0";
            public const string PORTABLE_ID_NEW_VERSION = @"offline!#.0";
            public const string SAVE_ORIGINAL_DOCUMENT_ID = "OriginalDocumentID";
            public const string PROFILEMAPPING_ID = @"id";
            public const string EXPLICIT_CHECKOUT = "ExplicitCheckout";
            public const string DEFAULT_SAVE_LOCATION = "Recent Matters";
            /// <summary>
            /// Matches the Windows MAX_PATH limit of 260 characters, which includes the terminating
            /// null, so a usable path holds at most 259 characters.
            /// </summary>
            public const int MAX_PATH = 260;
            /// <summary>
            /// Composite format for String.Format with three slots separated by "!" and ".". For
            /// example, String.Format(DOCUMENT_ID_FORMAT, "offline", 0, 0) gives "offline!0.0", the
            /// same text as PORTABLE_ID_NEW_DOCUMENT.
            /// </summary>
            public const string DOCUMENT_ID_FORMAT = "{0}!{1}.{2}";
            public const string FORMAT_MACRO_OFFLINE = "%offline%";
            public const string FORMAT_MACRO_DESCRIPTION = "%description%";
            public const string KEYWORD_SESSION = "session";
        }
        /// <summary>
        /// The non-standard commands that callers look up by name.
        /// </summary>
        public static class UDCommands
        {
            /// <summary>
            /// A const may be initialised from another const, so this value comes from iCmdIdMap at
            /// compile time. A change there reaches users of this name only after this assembly and
            /// those users are rebuilt.
            /// </summary>
            public const string WriteEditedProfile = iCmdIdMap.S_ON_WRITE_EDITED_PROFILE;
        }
        public static class Extensibility
        {
            /// <summary>
            /// Ends in a separator, so a child name can be appended by plain concatenation; for
            /// example, DALDATIA_WORK + DIR_PLUGINS ends in Work\plug_ins.
            /// </summary>
            public const string DALDATIA_WORK = @"daldaTia\Work\";
            public const string DIR_PLUGINS = "plug_ins";
            public const string DIR_MEMORYSNAPSHOTS = "memory_snapshots";
            public const string DIR_PROFILERSDK = "profiler_sdk";
            public const string MANIFEST_FILE = "wplugins.manifest";
            public const string HOSTAPP_WORD = "word";
            public const string HOSTAPP_EXCEL = "excel";
            public const string HOSTAPP_POWERPOINT = "powerpoint";
            public const string HOSTAPP_OUTLOOK = "outlook";
            public const string HOSTAPP_ACROBAT = "acrobat";
            public const string HOSTAPP_VISIO = "visio";
            public const string HOSTAPP_MSPROJECT = "project";
            public const string HOSTAPP_WCS = "wcs";
            /// <summary>
            /// Element and attribute names in camel and lower case. XML matching is case-sensitive,
            /// so assemblyIdentity and publicKeyToken must keep their exact capitals.
            /// </summary>
            public const string XML_TAG_ENTRYPOINTS = "entrypoints";
            public const string XML_TAG_ENTRYPOINT = "entrypoint";
            public const string XML_TAG_ASSEMBLY = "assemblyIdentity";
            public const string XML_TAG_PROVIDER = "provider";
            public const string XML_ATTRIBUTE_CLASS = "class";
            public const string XML_ATTRIBUTE_RESOURCE = "resource";
            public const string XML_ATTRIBUTE_NAME = "name";
            public const string XML_ATTRIBUTE_VERSION = "version";
            public const string XML_ATTRIBUTE_PUBLICKEYTOKEN = "publicKeyToken";
            public const string XML_ATTRIBUTE_LANGUAGE = "language";
        }

        public static class Help
        {
            /// <summary>
            /// The file names have no folder part and ROOT_FOLDER has no trailing separator, so
            /// building a path needs Path.Combine or an explicit backslash between them.
            /// </summary>
            public const string ROOT_FOLDER = "help";
            public const string FILENAME_OFFICE = "Work_for_Office.html";
            public const string FILENAME_EMM = "Email_Management_for_Outlook.html";
            public const string FILENAME_USER_GUIDE = "daldaTia_Work_Desktop_for_Windows_User_Guide.pdf";
            public const string FILENAME_OLELINKING = "Managing_file_links.html";
        }
        public static class Misc
        {
            /// <summary>
            /// The two subdirectory names contain no separators, while DEFAULT_CHROMIUM_DIRECTORY
            /// and DOWNLOAD_DIRECTORY end in a backslash. Concatenating one of the former onto one
            /// of the latter therefore yields a well-formed relative path.
            /// </summary>
            public const string ADFS_CHROMIUM_SUBDIRECTORY          = @"ADFS";
            public const string EMM_CHROMIUM_SUBDIRECTORY           = @"EMM";
            /// <summary>
            /// Written with escaped backslashes instead of a verbatim @ string, but the resulting
            /// text has single backslashes just like its neighbours.
            /// </summary>
            public const string DEFAULT_CHROMIUM_DIRECTORY          = "daldaTia\\Work\\Chromium\\";
            public const string DEFAULT_CHROMIUM_DIRECTORY2         = "Chromium\\";
            public const string DOWNLOAD_DIRECTORY                  = @"daldaTia\Work\Download\";
            /// <summary>
            /// Has no trailing separator, unlike DOWNLOAD_DIRECTORY.
            /// SXS_CLEANUP_MARK_FILE_FOLDER_NAME contains a space, so a command line built from it
            /// needs quoting.
            /// </summary>
            public const string SXS_CLEANUP_TOOL_DIRECTORY = @"daldaTia\Work\daldaTiaWorkDesktopforWindows";
            public const string SXS_CLEANUP_MARK_FILE_FOLDER_NAME = @"mark files";
        }

        public static class Office
        {
            public const string DOC_PROPERTY_FOOTER                     = "daldaTiaFooter";
            public const string CUSTOMIZABLE_ADDIN_CONFIG_FILE          = "iwOfficeAddinsConfig.xml";
            /// <summary>
            /// COM ProgIDs in the usual Name.Application form, which Type.GetTypeFromProgID and
            /// Marshal.GetActiveObject accept.
            /// </summary>
            public const string APPID_WORD                              = "Word.Application";
            public const string APPID_EXCEL                             = "Excel.Application";
            public const string APPID_POWERPOINT                        = "PowerPoint.Application";
            public const string APPID_OUTLOOK                           = "Outlook.Application";
            public const string APPID_VISIO                             = "Visio.Application";
            public const string APPID_MSPROJECT                         = "MSProject.Application";
            /// <summary>
            /// Each string is the constant's suffix after WORD_COMPAREOPTION_ written in
            /// PascalCase; for example, WORD_COMPAREOPTION_COMPAREMOVES holds "CompareMoves".
            /// </summary>
            public const string WORD_COMPAREOPTION_DESTINATION          = "Destination";
            public const string WORD_COMPAREOPTION_GRANULARITYLEVEL     = "GranularityLevel";
            public const string WORD_COMPAREOPTION_COMPAREFORMATTING    = "CompareFormatting";
            public const string WORD_COMPAREOPTION_COMPARECASECHANGES   = "CompareCaseChanges";
            public const string WORD_COMPAREOPTION_COMPAREWHITESPACE    = "CompareWhiteSpace";
            public const string WORD_COMPAREOPTION_COMPARETABLES        = "CompareTables";
            public const string WORD_COMPAREOPTION_COMPAREHEADERS       = "CompareHeaders";
            public const string WORD_COMPAREOPTION_COMPAREFOOTNOTES     = "CompareFootnotes";
            public const string WORD_COMPAREOPTION_COMPARETEXTBOXES     = "CompareTextboxes";
            public const string WORD_COMPAREOPTION_COMPAREFIELDS        = "CompareFields";
            public const string WORD_COMPAREOPTION_COMPARECOMMENTS      = "CompareComments";
            public const string WORD_COMPAREOPTION_COMPAREMOVES         = "CompareMoves";
            public const string WORD_COMPAREOPTION_REVISEDAUTHOR        = "RevisedAuthor";
            public const string WORD_COMPAREOPTION_IGNOREALLCOMPARISONWARNINGS = "IgnoreAllComparisonWarnings";
        }

        public static class RegKey
        {
            /// <summary>
            /// Registry paths relative to a hive such as HKEY_CURRENT_USER, and none of them names
            /// the hive itself. KEY_CLIENT ends in a backslash, so a SUBKEY_ value can be appended
            /// directly: KEY_CLIENT + SUBKEY_AGENT ends in Client\Agent\.
            /// </summary>
            public const string KEY_CLIENT = @"Software\daldaTia\Work\10.0\Client\";
            public const string KEY_ADFS = @"Software\daldaTia\Work\10.0\ADFS";
            public const string KEY_REGISTERED_SERVERS = @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers";
            public const string KEY_CLASSIC_CLIENT = "Software\\jaldenex\\worksite\\8.0\\";
            public const string KEY_DRIVE = @"Software\daldaTia\Drive";
            public const string KEY_ONEDRIVE_ = @"Software\Microsoft\OneDrive\Accounts\";
            public const string KEY_ADOBE_DC_INSTALLER = @"Software\Adobe\Adobe Acrobat\DC\Installer";

            /// <summary>
            /// Spelled with upper-case SOFTWARE and no trailing separator. Registry key names
            /// compare case-insensitively, and this text differs from KEY_CLIENT + SUBKEY_AGENT
            /// only in that case and in the final backslash.
            /// </summary>
            public const string KEY_WORK_AGENT = @"SOFTWARE\daldaTia\Work\10.0\Client\Agent";

            /// <summary>
            /// Value names for use under these keys. Some contain spaces or lowercase underscores,
            /// so copy them exactly.
            /// </summary>
            public const string VALUE_AGENT_NOTIFICATIONS_DISP_OPTION = "Agent Notifications Display Option";
            public const string VALUE_VALIDATE_CHECKOUT_LOC = "ValidateCheckoutLocation";
            public const string VALUE_OAUTH2_SERVERLIST   = "OAuth2ServerList";
            public const string VALUE_REST_URL                  = "RestUrl";
            public const string VALUE_ENABLED                   = "Enabled";
            public const string VALUE_PROFILING_INTERVAL        = "ProfilingInterval";
            public const string VALUE_LAST_UPDATE_TIME          = "LastUpdateTime";
            public const string VALUE_BROWSER_PRELOADING        = "BrowserPreloading";
            public const string VALUE_INTERVAL_SUFFIX           = "Interval";
            public const string VALUE_THRESHOLD_SUFFIX          = "Threshold";
            public const string VALUE_LOCAL_REST_URL            = "local_rest_url";
            public const string VALUE_LOCAL_REST_API_TOKEN      = "local_rest_api_token";
            public const string VALUE_NATIVE_ROOT_PATH          = "native_root_path";
            public const string VALUE_MAXTRIES_MAINWINHANDLE    = "MaxTriesForMainWindowHandle";
            public const string VALUE_SYS_DOC_FOLDER            = "imRecentPath";
            public const string VALUE_SKIP_VALIDATE_OPENED_FILE = "imSkipValidatingOpenedFileinSeconds";
            public const string VALUE_CHROMIUM_BROWSER_IN_OFFICE = "ChromiumBrowserInOffice";
            public const string VALUE_ALLOW_OAUTH2              = "AllowOAuth2";
            public const string VALUE_BACKGROUND_BROWSER_DISPOSER = "BackgroundBrowserDisposer";
            public const string VALUE_BROWSER_DISPOSE_THRESHOLD = "BrowserDisposeThreshold";
            public const string VALUE_NEW_SERVER_REACHABLE = "NewServerReachable";
            public const string VALUE_REMOTE_DEBUGGING_CHROMIUM_BROWSER = "RemoteDebuggingChromiumBrowser";// For debugging and testing purpose
            public const string VALUE_COMMON_PLUGINS_PATH = "CommonPluginsPath";
            public const string VALUE_SHELL_LAUNCH_IWL          = "ShellLaunchIWL";
            public const string VALUE_DOCUMENT_AGENT_DATA_CACHING = "DocumentAgentDataCaching";
            public const string VALUE_USE_PROFILE_FROM_WEB = "UseProfileFromWeb";
            public const string VALUE_ALLOW_SEGMENT_ANALYTICS   = "AllowSegmentAnalytics";
            public const string VALUE_ENABLE_AGENT_SELF_DIAG    = "EnableAgentSelfDiag";
            public const string VALUE_SECURITY_PROTOCOLS        = "SecurityProtocols";
            public const string VALUE_ALLOW_CAP = "AllowConditionalAccessPolicy";
            public const string VALUE_INSERT_DOCUMENT           = "InsertDocCmd";
            public const string VALUE_SUPPRESS_CERTIFICATE_PROMPT = "SuppressCertificatePrompt";
            public const string VALUE_ASK_BEFORE_CONVERT_CLASSIC_LINKS = "AskBeforeConvertClassLinks";
            public const string VALUE_ONEDRIVE_SERVERURI        = "ServiceEndpointUri";
            public const string VALUE_ONEDRIVE_USER_FOLDER      = "UserFolder";
            public const string VALUE_WEB_APP_VERSION           = "WebAppVersion";
            public const string VALUE_DRIVE_PROC_NAME           = "drive_process_name";
            public const string VALUE_DRIVE_PROC_ID             = "drive_process_pid";
            public const string VALUE_ADOBE_SCA_PACKAGE_LEVEL   = "SCAPackageLevel";
            public const string VALUE_CLOUD_ROLEINSTANCE        = "CloudRoleInstance";
            public const string VALUE_RESET_WEBVIEW2_CACHE_FOLDER_ON_STARTUP = "ResetWebView2CacheFolderOnStartup";
            public const string VALUE_DEFAULT_NETWORK_CREDENTIALS = "UseDefaultCredentialsForAuthenticatedProxy";
            public const string VALUE_LAST_INSTALL_TIME         = "LastInstallTime";
            public const string VALUE_WHAT_IS_NEW               = "WhatIsNew";
            public const string VALUE_OAUTH2_IN_BROWSER               = "OAuth2InBrowser";

            /// <summary>
            /// Relative subkey fragments, each ending in a backslash so they can be chained;
            /// SUBKEY_PORTABLE by itself already spans three levels.
            /// </summary>
            public const string SUBKEY_AGENT                    = @"Agent\";
            public const string SUBKEY_LOGIN                    = @"Login\";
            public const string SUBKEY_LIB_BUILDER              = @"LibBuilder\";
            public const string SUBKEY_PORTABLE                 = @"Common\General\Portable\";
            public const string SUBKEY_OPTIONS_SERVERS          = @"Common\Options\Servers\";
            public const string SUBKEY_PROFILER                 = @"Profiler\";
            public const string SUBKEY_OFFICE                   = @"Office\";
            public const string SUBKEY_LOGGER                   = @"Logger\";
            public const string SUBKEY_INSTALLER                = @"Installer\";
            public const string SUBKEY_LAST_SAVE_LOCATION       = @"LastSaveLocation\";
        }
        public static class Rest
        {
            public const string X_AUTH_TOKEN                    = "X-Auth-Token";
            public const string X_ImUser_Desktop_Identify       = "imUserDesktopIdentity";
            /// <summary>
            /// Multipart boundary that CONTENT_TYPE_MULTIPART_FORMDATA embeds at compile time.
            /// Every part delimiter in a request body must be this exact text preceded by two
            /// hyphens, or the parts cannot be split.
            /// </summary>
            public const string BOUNDARY                        = "----------e782bfb09c444ec0af47af8ceac32fb1";
            public const string CONTENT_TYPE_APP_JSON           = "application/json; charset=utf8";
            public const string CONTENT_TYPE_MULTIPART_FORMDATA = "multipart/form-data; boundary=" + BOUNDARY;
            public const string CONTENT_TYPE_FORM = "application/x-www-form-urlencoded";
            public const string CONTENT_ACCEPT_FORM = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            public const string KEY_SET_COOKIE                  = "Set-Cookie";
            public const string KEY_PATH_EQ                     = "Path=/";
            public const string METHOD_DELETE                   = "DELETE";
            public const string METHOD_PATCH                    = "PATCH";
            public const string OP_LOGOUT                       = "session/logout";
            public const string QUERY_DOC_NUMBER                = "document_number";
            public const string QUERY_CHECKED_OUT               = "checked_out";
            public const string QUERY_IN_USE_BY                 = "in_use_by";
            public const string QUERY_TYPE                      = "type";
            public const string QUERY_ALL                       = "all";
            public const string QUERY_QUERY                     = "query";
            public const string QUERY_FULL_NAME                 = "full_name";
            public const string QUERY_ALIAS                     = "alias";
            public const string QUERY_EMAIL                     = "email";
            public const string QUERY_LIMIT                     = "limit";
            public const string HEADER_OPID                     = "OP-ID";
            public const int    MAX_COMMENT_LENGTH              = 4000;
        }
        public static class WorkAgent
        {
            /// <summary>
            /// Process names without an .exe extension, which is the form
            /// Process.GetProcessesByName expects.
            /// </summary>
            public const string APPNAME_IWSINGLETON     = "iwsingleton";
            public const string APPNAME_AGENT           = "iwagent";
            public const string APPNAME_BACKGROUND_AGENT = "iwagentbackground";
            public const string APPNAME_SESSIONCACHE    = "iwsessioncache";
            public const string APPNAME_BACKGROUND_IWL   = "iwlbackground";
            /// <summary>
            /// Named-pipe names. Server and client must use identical text, and the spaces are
            /// allowed because the backslash is the only character excluded from pipe names.
            /// </summary>
            public const string PIPENAME_NONINTEGRATED = "daldaTia Work non-integrated service pipe";
            public const string PIPENAME_STATUSREPORT = "daldaTia Work status report service pipe";
            public const string PIPENAME_AUTOUPDATE = "daldaTia Work autoupdate service pipe";
            public const string PIPENAME_DOWNLOAD = "daldaTia Work download service pipe";
            public const string PIPENAME_UPDATEMANAGER = "daldaTia Work Update Manager service pipe";
            public const string PIPENAME_OFFLINE = "daldaTia Work offline service pipe";
            public const string PIPENAME_SYNCCHECKIN = "daldaTia Work sync checkin service pipe";
            public const string PIPENAME_SESSIONCACHE = "daldaTia Work session cache service pipe";
            public const string PIPENAME_SIMPLETASK = "daldaTia Work simple task service pipe";
            public const string PIPENAME_IWLBACKGROUND = "daldaTia Work background service pipe";

            public const string SERVICENAME_AGENTWEBSERVICE = "iwAgentWebService";
            /// <summary>
            /// Each default lies inside its range: the age default 7 is within 1 to 30, and the
            /// count default 50 is within 1 to 100. Clamping a default to its range therefore
            /// leaves it unchanged.
            /// </summary>
            public const int    DEFAULT_AGE_THRESHOLD   = 7;
            public const int    DEFAULT_COUNT_THRESHOLD = 50;
            public const int    MIN_COUNT               = 1;
            public const int    MAX_COUNT               = 100;
            public const int    MIN_AGE                 = 1;
            public const int    MAX_AGE                 = 30;
        }
    }
}
