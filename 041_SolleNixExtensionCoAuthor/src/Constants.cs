/*
 * Gathers the constants the co-authoring extension shares: registry subkey paths and value names,
 * context item keys, path segment words, window class names, private window message numbers,
 * application ProgIDs, OneDrive registry names, size limits, and sign-in and Microsoft Graph
 * addresses. Nothing here holds state or runs code. Every member is a compile-time const, so C#
 * copies each value into any assembly that reads it when that assembly is built. A changed value
 * therefore reaches other assemblies only after they are rebuilt. Each nested static class groups
 * one kind of name, and callers write names such as Constants.WorkRegKey.KEY_OPTIONS.
 */
namespace SolleNix.Extension.CoAuthor
{
    public static class Constants
    {
        /// <summary>
        /// Holds two kinds of entries. KEY_ members are subkey paths with no hive prefix, so the
        /// caller picks the root hive. KEYVALUE_ members are value names that only mean something
        /// when read under one of those subkeys. Most paths sit under a versioned 8.0 tree, while
        /// KEY_WORK_CLIENT and KEY_NP_COAUTHOR use a separate 10.0 tree.
        /// </summary>
        public static class WorkRegKey
        {
            public const string KEY_COAUTHOR_AUTOCOMPLETE = @"software\jaldenex\worksite\8.0\imanext\autocompleteex\coauthoring";
            public const string KEY_ECHO = @"software\jaldenex\worksite\8.0\common\general\echo";
            public const string KEY_ADVANCED_OPTIONS = @"software\jaldenex\worksite\8.0\common\advanced options";
            public const string KEY_OPTIONS = @"software\jaldenex\worksite\8.0\common\options";
            public const string KEY_INSTALLPATH = @"software\jaldenex\worksite\client\common\installroot";
            public const string KEY_IMANEXT = @"software\jaldenex\worksite\8.0\imanext";
            /// <summary>
            /// KEY_COAUTHORWORKLIST and KEY_COAUTHORHISTORY below are this path plus one more
            /// segment, and each is written out in full rather than built from this one. Renaming
            /// this key therefore means editing all three strings.
            /// </summary>
            public const string KEY_COAUTHOR = @"software\jaldenex\worksite\8.0\CoAuthoring";
            public const string KEY_COAUTHORWORKLIST= @"software\jaldenex\worksite\8.0\CoAuthoring\worklist";
            public const string KEY_COAUTHORHISTORY = @"software\jaldenex\worksite\8.0\CoAuthoring\history";
            /// <summary>
            /// The KEYVALUE_ names from here on contain no backslash. They are value names, not
            /// paths, and are looked up under a KEY_ subkey.
            /// </summary>
            public const string KEYVALUE_ECHO_DIRECTORY = "ECHO_DIRECTORY";
            public const string KEYVALUE_ONEDRIVE_MOUNTINGPATH = "OneDrive Mounting Path";
            public const string KEYVALUE_PATH= "path";
            public const string KEYVALUE_DEBUGLOG = "DebugLog";
            public const string KEYVALUE_VERBOSELOG = "VerboseLog";
            public const string KEYVALUE_DEBUGLOGPATH = "DebugLogPath";
            public const string KEYVALUE_WINDOWPLACEMENT = "WindowPlacement";
            public const string KEYVALUE_SPLITTERDISTANCE = "SplitterDistance";
            public const string KEYVALUE_SORTINGFIELD = "SortingField";
            public const string KEYVALUE_ASCENDING = "Ascending";
            public const string KEYVALUE_OFFSITE_INSTALLED = "Is OffSite installed";
            /// <summary>
            /// The add-in command keys, KEY_OFFSITE and KEY_INSTALLPATH have no 8.0 segment, so
            /// they stay put if the versioned tree changes.
            /// </summary>
            public const string KEY_ONLINE_ADDIN_COMMANDS = @"software\jaldenex\worksite\add-ins\commands\online";
            public const string KEY_OFFLINE_ADDIN_COMMANDS = @"software\jaldenex\worksite\add-ins\commands\offline";
            public const string KEY_OFFSITE = @"software\jaldenex\worksite\client\offsite";
            public const string KEY_PORTABLE = @"software\jaldenex\worksite\8.0\common\general\portable";
            public const string KEYVALUE_ONEDRIVE_SERVICERESOURCE= "OneDriveServiceResource";
            public const string KEYVALUE_ONEDRIVE_SERVICEENDPOINT = "OneDriveServiceEndPoint";
            public const string KEYVALUE_HIDDEN_FEATURES = "HiddenFeatures";
            public const string KEYVALUE_PORTABLE_DIRECTORY = "PORTABLE_DIRECTORY";
            public const string KEYVALUE_REVIEWINOUTLOOK = "ReviewInOutlook";
            public const string KEYVALUE_FORCEFILEONSEND = "ForceFileOnSend";
            public const string KEY_EMM_CONFIG = @"software\jaldenex\worksite\8.0\EMM\config";
            public const string KEYVALUE_EMAISENDER = "EmailSender";
            public const string KEYVALUE_LOGTOFILE = "LogToFile";
            /// <summary>
            /// Standard Windows location for registered mail clients, whose default value names the
            /// default client. Keyword.OutlookMailClient holds a client name of the kind stored
            /// there.
            /// </summary>
            public const string KEY_MAIL_CLIENT = @"software\clients\mail";
            /// <summary>
            /// Follows the shell\open\command layout Windows uses to store the command line that
            /// opens a registered class or protocol, here the iwl class. Unlike the entries above,
            /// this path has no software prefix.
            /// </summary>
            public const string KEY_IWL_SHELL_OPEN = @"iwl\shell\open\command";
            public const string KEYVALUE_CONFIGURABLE_TENANT_CONNECT = "ConfigurableTenantConnect";
            public const string KEYVALUE_RESTSERVER = "RestServer";
            public const string KEYVALUE_SECURITY_PROTOCOLS = "SecurityProtocols";
            /// <summary>
            /// Windows matches registry key names without regard to case. The differing
            /// capitalisation here and in KEY_COMMON_OPTIONS_SERVERS, compared with the lowercase
            /// paths above, therefore does not send them to different keys.
            /// </summary>
            public const string KEY_COMMON_LOGIN_REGISTEREDSERVES = @"SOFTWARE\jaldenex\worksite\8.0\common\Login\RegisteredServers";
            public const string KEY_COMMON_OPTIONS_SERVERS = @"SOFTWARE\Jaldenex\WorkSite\8.0\Common\Options\Servers";
            /// <summary>
            /// Option tags are single words with no backslash, so they are not registry paths
            /// themselves.
            /// </summary>
            public const string KEY_OPTIONTAG_COAUTHOR = "coauthoring";
            public const string KEY_OPTIONTAG_COMMON = "common";
            /// <summary>
            /// KEY_NP_COAUTHOR below is this path plus a CoAuthoring segment, again written out in
            /// full.
            /// </summary>
            public const string KEY_WORK_CLIENT = @"software\daldatia\work\10.0\client";
            public const string KEY_NP_COAUTHOR = @"software\daldatia\work\10.0\client\CoAuthoring";
            public const string KEYVALUE_ONEDRIVE_ONPREMHOST = "OneDriveOnPremHost";
            public const string KEYVALUE_ONEDRIVECLIENTID = "OneDriveClientID";
            public const string KEYVALUE_ONEDRIVERETURNURL = "OneDriveReturnUrl";
            public const string KEYVALUE_OPEN_IN_ONLINE_EXCEL = "OpenInOnlineExcel";
            public const string KEYVALUE_ONEDRIVECHINACLOUD = "OneDriveChinaCloud";
            public const string KEYVALUE_ALLOW_REPLACE_ORIGINAL_ON_SYNC = "AllowReplaceOriginalOnSync";
            public const string KEYVALUE_OPENAFTERINVITEONINIT = "OpenAfterInviteOnInit";
            public const string KEYVALUE_SEND_NRL = "SendNRL";
            public const string KEYVALUE_NOTIFY_EXTERNAL_USERS = "NotifyExternalUsers";
            public const string KEYVALUE_ONEDRIVEADALAUTH = "OneDriveAdalAuth";
            public const string KEYVALUE_ENHANCED_ACCESSIBILITY = "daldaTiaEnhancedAccessibility";
            public const string KEYVALUE_ALLOW_CHECKIN_REPLACE_ORIGINAL = "AllowCheckinReplaceOriginal";
            public const string KEYVALUE_ALLOW_CHECKIN_NEW_VERSION = "AllowCheckinNewVersion";
            public const string KEYVALUE_SEND_NRL_NO_ACCESSED_USER = "SentNrlToNoAccessedUser";
            public const string KEYVALUE_SHARE_VALIDATE_SECURITY = "ShareValidateSecurity";
        }

        public static class CustomCommandName
        {
            public const string Compare = "CompareFile";
        }

        /// <summary>
        /// Keys into the command context, read and written through IfIWorkContextItems.Item, Add,
        /// Set and Remove. Keep every string exactly as written, including the mixed iManExt and
        /// IManExt prefixes, because the value, not the member name, is the key. The values are not
        /// all distinct: see g_bstrSearchedParam.
        /// </summary>
        public static class ContextItem
        {
            public const string g_bstrApplicationType = "ApplicationName";
            public const string g_bstrAppMode = "IManExt.AppMode";
            public const string g_bstrAppModeCollaborativeModeSwitch = "IManExt.AppMode.CollaborativeModeSwitch";
            public const string g_bstrAppModeOperation = "IManExt.AppMode.Operation";
            public const string g_bstrAppName = "AppName";
            public const string g_bstrICommandHandled = "IManExt.ICommandHandled";
            public const string g_bstrCalledFromICommand = "IManExt.CalledFromICommand";
            public const string g_bstrCalledFromIntegration = "IManExt.CalledFromIntegration";
            public const string g_bstrCheckinAsNewDocOrNewVer = "IManExt.CheckinAsNewDocOrNewVer";
            public const string g_bstrCheckInCmdCheckinDisposition = "iManExt.CheckInCmd.CheckinDisposition";
            public const string g_bstrCheckinCmdCheckInOption = "IManExt.CheckinCmd.CheckInOption";
            public const string g_bstrCheckinCmdNoCmdUI = "IManExt.CheckinCmd.NoCmdUI";
            public const string g_bstrCheckInComments = "IManExt.CheckIn.Comments";
            public const string g_bstrCheckedinDocuments = "CheckedinDocuments";
            public const string g_bstrCheckInEnableReplaceOriginal = "IManExt.CheckIn.EnableReplaceOriginal";
            public const string g_bstrCoauthoringDocument = "CoAuthoringDocument";
            public const string g_bstrDestinationObject = "DestinationObject";
            public const string g_bstrExportCmdLinkPrediction = "IManExt.ExportCmd.LinkPrediction";
            public const string g_bstrExportCmdPredictedLink = "IManExt.ExportCmd.PredictedLink";
            public const string g_bstrICommandExecuteResult = "IManExt.ICommandExecuteResult";
            public const string g_bstrIManDestinationObject = "IManDestinationObject";
            public const string g_bstrIMANDMS = "IMANDMS";
            public const string g_bstrIManFolderSearchParameters = "FolderSearchParameters";
            public const string g_bstrImportDocDescription = "IManExt.Import.DocDescription";
            public const string g_bstrImportedDocument = "ImportedDocument";
            public const string g_bstrImportFileName = "IManExt.Import.FileName";
            public const string g_bstrIntegration = "IManExt.Integration";
            public const string g_bstrKnownAppMode = "KnownAppMode";
            public const string g_bstrMonitorKeepCheckedoutDocs = "iManExt.MonitorKeepCheckedoutDocs";
            public const string g_bstrMonitorOpenDocs = "iManExt.MonitorOpenDocs";
            public const string g_bstrMonitorProcessHoldingOpenDocs = "iManExt.MonitorProcessesHoldingOpenDocs";
            public const string g_bstrMonitorProcessHoldingReadOnlyDocs = "iManExt.MonitorProcessesHoldingReadOnlyOpenDocs";
            public const string g_bstrNewApplicationFileType = "iManExt.NewApplicationFileType";
            public const string g_bstrNewDestinationObject = "NewDestinationObject";
            public const string g_bstrNewDocuments = "IManExt.NewDocuments";
            public const string g_bstrNewVersionCmdDocument = "IManExt.NewVersionCmd.Document";
            public const string g_bstrNRTDMS = "NRTDMS";
            public const string g_bstrNRTSessions = "NRTSessions";
            public const string g_bstrParentWindow = "ParentWindow";
            public const string g_bstrRefresh = "IManExt.Refresh";
            public const string g_bstrRefreshFolder = "IManExt.RefreshFolder";
            public const string g_bstrRemovedIManObjectIDs = "IManExt.RemovedIManObjectIDs";
            public const string g_bstrRequestNewDestinationObject = "RequestNewDestinationObject";
            public const string g_bstrSearchParameters = "SearchParameters";
            public const string g_bstrSearchTerms = "SearchTerms";
            public const string g_bstrSelectableObjectTypes = "IManExt2.BrowseCmd.SelectableObjectTypes";
            public const string g_bstrSelectedFolderObject = "SelectedFolderObject";
            public const string g_bstrSelectedIManContents = "SelectedIManContents";
            public const string g_bstrSelectedIManObject = "SelectedIManObject";
            public const string g_bstrSelectedIManObjects = "SelectedIManObjects";
            public const string g_bstrSelectedIManSession = "SelectedIManSession";
            public const string g_bstrSelectedNRTDocuments = "SelectedNRTDocuments";
            public const string g_bstrSelectedNRTSessions = "SelectedNRTSessions";
            public const string g_bstrSelectedObjects = "IManExt2.BrowseCmd.SelectedObjects";
            public const string g_bstrSelectedString = "IManExt.SelectedString";
            public const string g_bstrSelectionDlgCaption = "IManExt.SelectionDlg.Caption";
            public const string g_bstrSelectionDlgDatabasesArray = "IManExt.SelectionDlg.DatabasesArray";
            public const string g_bstrSelectionDlgEnableExternalOption = "IManExt.SelectionDlg.EnableExternalOption";
            public const string g_bstrSelectionDlgEnableSelDatabases = "IManExt.SelectionDlg.EnableSelDatabases";
            public const string g_bstrSelectionDlgHideSelDatabasesMsg = "IManExt.SelectionDlg.HideSelDatabasesMsg";
            public const string g_bstrSelectionDlgLookupString = "IManExt.SelectionDlg.LookupString";
            public const string g_bstrSelectionDlgMultipleSelection = "IManExt.SelectionDlg.MultipleSelection";
            public const string g_bstrSelectionDlgObject = "IManExt.SelectionDlg.Object";
            public const string g_bstrSelectionDlgParentAlias = "IManExt.SelectionDlg.ParentAlias";
            public const string g_bstrSelectionDlgRestrictToItems = "IManExt.SelectionDlg.RestrictToItems";
            public const string g_bstrSelectionDlgSearchCriteria = "IManExt.SelectionDlg.SearchCriteria";
            public const string g_bstrSelectionDlgSelectedObjects = "IManExt.SelectionDlg.SelectedObjects";
            public const string g_bstrSelectionDlgSelectedString = "IManExt.SelectionDlg.SelectedString";
            public const string g_bstrSelectionDlgShowEnabledOnly = "IManExt.SelectionDlg.ShowEnabledOnly";
            public const string g_bstrSelectionDlgShowExternalOption = "IManExt.SelectionDlg.ShowExternalOption";
            public const string g_bstrSerializedIManFolderSearchParameters = "SerializedFolderSearchParameters";
            public const string g_bstrSerializedSearchParameters = "SerializedSearchParameters";
            public const string g_bstrWindowTitle = "IManExt2.BrowseCmd.WindowTitle";
            public const string g_bstrCheckedoutDocuments = "CheckedOutDocuments";
            public const string g_bstrIManStrings = "IManStrings";
            public const string g_bstrProfileList = "DaldaTia.ProfileList";
            public const string g_bstrSearchScoe = "SDSearchCmd.ScopeObject";
            public const string g_bstrSearchString = "IManExtSearch.SearchString";
            public const string g_bstrWESClient = "IManExtSearch.WESClient";
            public const string g_bstrWorklist = "Worklist";
            public const string g_bstrMultiplSelection = "IManExt2.MultiFileSelection";
            public const string g_bstrNewFolderObject = "iManExt.NewFolderObject";
            public const string g_bstrSearchedDatabases = "SearchedDatabases";
            /// <summary>
            /// Holds the same string as g_bstrSearchParameters, so both names read and write one
            /// context entry.
            /// </summary>
            public const string g_bstrSearchedParam = "SearchParameters";
            public const string g_bstrWebUrl = "WebUrl";
            public const string g_bstrOriginalFileName = "OriginalFileName";
            public const string g_bstrRevisedFileName = "RevisedFileName";
            public const string g_bstrCommandParam = "IManExt.CommandParameter";
            public const string g_bstrEditors = "IManExt.Editors";
            public const string g_bstrViewers = "IManExt.Viewers";
            public const string g_bstrCmdNoUI = "IManExt.CmdNoUI";
            public const string g_bstrCheckoutCmdComments = "IManExt.CheckoutCmd.Comments";
            public const string g_bstrCheckedoutVersion = "IManExt.CheckedoutVersion";
            public const string g_bstrImportDuplicateProfileFromDoc = "IManExt.Import.DuplicateProfileFromDoc";
            public const string g_bstrOpenAfterShare = "IManExt.OpenAfterShare";           
            public const string g_bstrRequestCoauthoringPermission = "IManExt.RequestCoauthoringPermission";
            public const string g_ReOpenCoAuthoringSynchronizedDocument = "daldaTia.ReOpenCoAuthoringSynchronizedDocument";
            public const string g_bstrPreserveOldVersion = "IManExt.PreserveOldVersion";
        }

        /// <summary>
        /// Path segment words rather than full paths. Each Legacy member sits beside a current
        /// counterpart: Company and LegacyCompany, Product and LegacyProduct, PortableRoot and
        /// LegacyPortableRoot.
        /// </summary>
        public static class Keyword
        {
            public const string PortableRoot = "imPortable";
            public const string LegacyEchoRoot = "NRTEcho";
            public const string TempRoot = "NetRight";
            public const string CoAuthoringRoot = "CoAuthoring";
            public const string LoggingRoot = "Logs";
            public const string Company = "daldaTia";
            public const string Product = "Work";
            public const string LegacyCompany = "Jaldenex";
            public const string LegacyProduct = "WorkSite";
            public const string LegacyPortableRoot = "NRPortbl";
            public const string Templates = "Templates";
            public const string OutlookMailClient = "Microsoft Outlook";
        }

        /// <summary>
        /// Window class names. Each application-specific name is the base refresh window name plus
        /// a WORD, EXCEL or PPT suffix. All four are written out rather than derived, so a change
        /// to the base must be repeated in each.
        /// </summary>
        public static class KnownWindowName
        {
            public const string WordRefreshWindow = "DaldaTiaWndClassWORD";
            public const string ExcelRefreshWindow = "DaldaTiaWndClassEXCEL";
            public const string PowerPointRefreshWindow = "DaldaTiaWndClassPPT";
            public const string DaldaTiaRefreshWindow = "DaldaTiaWndClass";
        }

        public static class UserMessage
        {
            /// <summary>
            /// 1024 is 0x0400, the Win32 WM_USER value where private window messages begin. It is a
            /// uint to match the message number type of the native message APIs.
            /// </summary>
            public const uint WM_USER = 1024;
            /// <summary>
            /// Resolves to 1025, and the next entry to 1026. The sending and receiving windows must
            /// agree on these numbers, and a new message would take WM_USER + 3 to avoid a clash.
            /// </summary>
            public const uint WM_DOCUMENT_MODIFY_NOTIFICATION = WM_USER + 1;
            public const uint WM_DOCUMENT_COAUTHORSHARE_NOTIFICATION = WM_USER + 2;
        }

        /// <summary>
        /// Standard COM ProgIDs under which Word, Excel, PowerPoint and Outlook register their
        /// automation objects.
        /// </summary>
        public static class ApplicationProgID
        {
            public const string Word = "Word.Application";
            public const string Excel = "Excel.Application";
            public const string PowerPoint = "PowerPoint.Application";
            public const string Outlook = "Outlook.Application";
        }

        /// <summary>
        /// KEY_ACCOUNTS is a subkey path. KEYVALUE_BUSINESS and KEYVALUE_USERFOLDER are names
        /// looked up beneath it.
        /// </summary>
        public static class OneDriveRegKey
        {
            public const string KEY_ACCOUNTS = @"Software\Microsoft\OneDrive\Accounts";
            public const string KEYVALUE_BUSINESS = "Business";
            public const string KEYVALUE_USERFOLDER = "UserFolder";
            /// <summary>
            /// AllFilesystemObjects\shell is the classes-root location for shell verbs that apply
            /// to every file and folder.
            /// </summary>
            public const string KEY_SHELL = @"AllFilesystemObjects\shell";
            /// <summary>
            /// Ends in a dot, so it serves as a prefix with a further name appended after it.
            /// KEYVALUE_APPLIESTO is a value name read under such a verb.
            /// </summary>
            public const string KEYVALUE_SPFS_CONTEXTMENU = "SPFS.ContextMenu.";
            public const string KEYVALUE_APPLIESTO = "AppliesTo";
        }

        public static class Max
        {
            public const int FileNameLen = 100;
            /// <summary>
            /// Derived from FileNameLen: 100 - 12 = 88, which is 12 characters below the plain
            /// limit. Changing FileNameLen moves this value with it.
            /// </summary>
            public const int FileNameLenEx = FileNameLen - 12;
            public const int AutoCompleteEntries = 100;
            public const int SyncWaitTime = 30;
        }

        /// <summary>
        /// BaseUrl and ChinaCloudBaseUrl both end in the v1.0 version segment with no trailing
        /// slash. The China cloud entries pair a Graph base with their own sign-in authority.
        /// </summary>
        public static class Msal
        {
            public const string ClientID = "00000000-0000-0000-0000-000000000000";
            public const string ReturnUrl = "http://www.vendor.example/";
            public const string RedirectUrl = "http://localhost";
            /// <summary>
            /// Microsoft identity platform v2.0 token endpoint on the common tenant, which is not
            /// bound to one directory.
            /// </summary>
            public const string SharePointTokenUrl = "https://login.microsoftonline.com/common/oauth2/v2.0/token";
            public const string BaseUrl = "https://graph.microsoft.com/v1.0";
            public const string ChinaCloudBaseUrl = "https://microsoftgraph.chinacloudapi.cn/v1.0";
            public const string ChinaCloudAuthority= "https://login.chinacloudapi.cn/common/oauth2/authorize";
        }
    }

}
