using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>Specifies connection check modes.</summary>
    public enum EBrowserHealthCheckingLevel : int
    {
        /// <summary>
        /// Specifies that the application will do nothing to verify that the 
        /// browser is in a stable state.
        /// </summary>
        None = 0,

        /// <summary>
        /// Specifies that the application will verify that it can find one of a 
        /// list of known Explorer processes to be open and running. See Known 
        /// Processes for a list of processes. If one of the known  processes is 
        /// not found, a connection error will be reported.
        /// </summary>
        Desktop = 1,

        /// <summary>
        /// Specifies that, in addition to (1) above, the application will make an 
        /// Internet connection to determine whether the App Gateway node is accessible 
        /// at the <b>machine</b> level. This scenario checks to see whether there is 
        /// Internet access. If this is not verified, a connection error will be reported.
        /// </summary>
        Web = 2
    }

    /// <summary>
    /// Members have no explicit values, so inserting or reordering shifts the numbers of every
    /// later member.
    /// </summary>
    public enum EnumCheckpointEnabledFeature
    {
        SyncOfflineOnStartup,
        ShowOfflinePane,
        GetFolders,
        GetMyCheckedoutFiles,
        GetMyMatters,
        GetMyFavorites,
        GetRecentFiles,
        GetRecentMatters,
        GetRecentOfflineFiles,
        GetRecentOfflineMatters,
        SwitchServer,
        WorkspaceSearchView,
        WorkspaceSearchViewExpand,
        LinksToFilesPaneUpdated,
        OfficeAddinStartupComplete,
        TaskPaneActionComplete,
        EmailFiling,
        MoveOutlookFolder,
        CopyOutlookFolder,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        AutomationLinksToFilesActionRequest = TaskPaneActionComplete,
        ENUM_CHECKPOINT_ONSEARCHREQUESTED = WorkspaceSearchView,
        LinksToFilesView = LinksToFilesPaneUpdated,
        SWITCH_SERVER_V10 = SwitchServer,
        SyncOffline = SyncOfflineOnStartup,
        WFC_ENABLED_BANNERPANE_LINKSTOFILES = 19,
        enum_featurebackstageview_docs_open = GetRecentFiles,
        enum_featurebackstageview_docs_open_all = 20,
        enum_featurebackstageview_docs_open_offline = GetRecentOfflineFiles,
        enum_featurebackstageview_offline_workspaces_open = GetRecentOfflineMatters,
        enum_featurebackstageview_workspaces_open = GetRecentMatters,
        enum_featurebackstageview_workspaces_open_all = 21,
        enum_featurebackstageview_workspaces_open_myfavorites = GetMyFavorites,
        enum_featurebackstageview_workspaces_open_mywork = GetMyMatters,
    }

    /// <summary>
    /// Holds only the Unknown placeholder at zero.
    /// </summary>
    public enum EnumCheckpointenabledForm
    {
        Unknown,
    }

    public enum EnumCheckpointenabledTaskPane
    {
        Unknown,
        LinksToFilesPane,
        LinksToFilesBannerPane,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        WFC_TASKPANE_LINKS_TO_FILES = LinksToFilesPane,
    }

    /// <summary>
    /// Enum for capabilities for ifwcore dll. In future this can be enhanced to all APIs supported in ifwcore.
    /// </summary>
    [ComVisible(true)]
    public enum EnumCapability
    {
        /// <summary>
        /// To verify whether reuse web forms feature is supported or not
        /// </summary>
        ReuseWebForms,

        /// <summary>
        /// To verify whether health checking feature is supported or not
        /// </summary>
        HealthChecking,

        /// <summary>
        /// To verify whether reset browser feature is supported or not
        /// </summary>
        ResetBrowser,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        ResetBrowserDialog = ResetBrowser,
        WorkFolder1004Or102 = 3,
    }

    /// <summary>
    /// Different types of application server connection check
    /// </summary>
    public enum EServerProbeMethod
    {
        /// <summary>
        /// Auto probes both HTTP and TCP and keeps whichever performs better.
        /// </summary>
        Auto,//application server probe methold outo, first check between http and tcp, then choose the better one
        Http,//applicationserver probemethod http
        Tcp,//application server probe method tcp
        /// <summary>
        /// External does no client-side probing; connectivity must come from an outside source.
        /// </summary>
        External,//application server probe method external, there is no client side probe, rely on external source to do server probing
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        EXTERNAL = External,
        HTTP = Http,
        TCP = Tcp,
    } ;

    /// <summary>
    /// Different connectivity states
    /// </summary>
    public enum EServerConnectivity
    {
        Unknown,
        Reachable,
        NotReachable,
        NotYetReachable,
        ServerDown,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IN_PROGRESS = NotYetReachable,
        REACHABLE = Reachable,
        UNKNOWN = Unknown,
        UNREACHABLE = NotReachable,
        Unreachable = NotReachable,
        Unauthorized = 5,
        Probing = NotYetReachable,
    }

    /// <summary>
    /// Possible Business Objects handled by IfWFileSyncController.Sync(IfWFileSyncFolder, EFS_BUSINESSOBJECT)
    /// </summary>
    public enum EFS_BUSINESSOBJECT
    {
        /// <summary>
        /// Backlog sync is split into sessions, so the host calls Sync repeatedly until everything
        /// is synced.
        /// </summary>
        MAILBOXSYNC_BACKLOG,    // Sync mail box until everything is synced, to avoid the long lasting sync session, the Host will call this API several times
        MAILBOXSYNC_CATCHUP,    // Sync whole mail box from very beginning
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        MAILBOXBACKLOG = MAILBOXSYNC_BACKLOG,
        MAILBOXCATCHUP = MAILBOXSYNC_CATCHUP,
        EFS_BUSINESSOBJECT_MBS = MAILBOXSYNC_BACKLOG,
        EFS_BUSINESSOBJECT_MBSCATCHUP = MAILBOXSYNC_CATCHUP,   
    }

    public enum EnumDriveSyncResultCode
    {
        Succeeded,
        WorkspaceFailure,
        WorkspaceExceedLimit,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Success = Succeeded,
        SyncCanceledByUser = 3,
        SyncFail = WorkspaceFailure,
    }

    /// <summary>
    /// COM-visible, so the integer values of existing members must stay stable for COM callers.
    /// </summary>
    [ComVisible(true)]
    public enum EnumFileType
    {
        Unknown,    // unknown file
        Online,     // work docs only
        Offline,    // checked out files
        Smart,      // files in smart folder
        Coauthored, // files that are co-authored or shared
        WorkDrive,  // implicitly checked out managed by OLI
        NotSupported, // not supported and no status icon e.g. pdf in outlook
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        BucketClosed = 7,
        COAUTHORED_DOCUMENT = Coauthored,
        DRIVE_DOCUMENT = WorkDrive,
        EFTBLANK = Unknown,
        EFTDRIVE = WorkDrive,
        EFTFILE = NotSupported,
        EFTINVALID = Unknown,
        EFTPORTABLE = Offline,
        EFTUNSPECIFIED = Unknown,
        EFTWMAILFILE = Online,
        EXTERNAL_FILE = 8,
        EnumFileType_File = NotSupported,
        EnumFileType_Unknown = Unknown,
        EnumFileType_WAddin_WorkComponents = Online,
        EnumFileType_WAddin_WorkDocument = Online,
        FILE_TYPE_DRIVE = WorkDrive,
        FILE_TYPE_DROPBOX = NotSupported,
        FILE_TYPE_GOOGLE = NotSupported,
        FILE_TYPE_NONMANAGE = NotSupported,
        FILE_TYPE_UNKNOWN = Unknown,
        FILE_TYPE_WEB = NotSupported,
        FILE_TYPE_WORKDRIVE = WorkDrive,
        FILE_TYPE_WORKSITE = Online,
        INTERNAL_DOCUMENT = Online,
        IW_EXTERNALFILE = NotSupported,
        IW_WORKDRIVEFILE = WorkDrive,
        MAIL_ATTACHMENT = 9,
        NOT_A_WORKFILE = NotSupported,
        NotDMS = NotSupported,
        OnlineDocFile = Online,
        PORTABLE = Offline,
        Undefined = Unknown,
        Word = 10,
        eCoauthored = Coauthored,
        eDrive = WorkDrive,
        eExtension = 11,
        eNone = Unknown,
        eOffLine = Offline,
        eOnLine = Online,
        eSmart = Smart,
        iWFileTypePortable = Offline,
        iWFileTypeWork = Online,
        iwft_Document = 12,
        iwft_Drawing = 13,
        iwft_Presentation = 14,
        iwft_Unknown = Unknown,
        iwft_Workbook = 15,
        kWCheckedIn = Online,
        kWCheckedOut = 16,

    };

    /// <summary>
    /// OleLink actions
    /// </summary>
    [ComVisible(true)]
    public enum EnumOleLinkAction
    {
        Unknown,
        UpdateLink,
        BreakLink,
        ChangeSource,
        PreviewLink,
        LinkProperties,
        LinkTimeline,
        OpenLink,
        ViewLink,
        ConvertClassicLink,
        ImportNativeLink,
        InsertLink,
        InsertLinkAsIcon,
        InsertNativeLink,
        InsertNativeLinkAsIcon,
        GotoContent,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Action_FlushLink = UpdateLink,
        Break = BreakLink,
        Convert = ConvertClassicLink,
        ConvertLink = ConvertClassicLink,
        DoNothing = Unknown,
        GotoInstance = GotoContent,
        IconLinkInsert = InsertLinkAsIcon,
        ImportSource = ImportNativeLink,
        InsertNewLocalLink = InsertNativeLink,
        InsertNewLocalLinkAsIcon = InsertNativeLinkAsIcon,
        InsertNewWorkLink = InsertLink,
        InsertNewWorkLinkAsIcon = InsertLinkAsIcon,
        LinkClassicConvert = ConvertClassicLink,
        LinkInsert = InsertLink,
        LinkNativeConvert = ImportNativeLink,
        LinkUpdate = UpdateLink,
        MONITOR_SERVER = 16,
        NativeIconLinkInsert = InsertNativeLinkAsIcon,
        NativeLinkInsert = InsertNativeLink,
        NavigateSourceProperties = LinkProperties,
        NavigateSourceTimeline = LinkTimeline,
        Open = OpenLink,
        OpenSourceForEdit = OpenLink,
        OpenSourceForReadOnly = ViewLink,
        OpenViewer = PreviewLink,
        Properties = LinkProperties,
        Save = 17,
        Timeline = LinkTimeline,
        Update = UpdateLink,
        UpdateSource = UpdateLink,
        View = ViewLink,
        ViewSource = PreviewLink,
        wOpenLink = OpenLink,
        wQueryLinkLatest = 18,
    }

    /// <summary>
    /// OleLink document states
    /// </summary>
    [ComVisible(true)]
    public enum EnumOleLinkState
    {
        Unknown,
        Normal,
        AccessDenied,
        SyncOnDrive,
        SyncRequired,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Broken = 5,
        FILE_UNCHANGED = Normal,
        LinkState_ScheduleForDelete = 6,
        Server_Only = SyncRequired,
        wEnumOleLinkStateLinkBroken = Broken,
        wEnumOleLinkStateNotValid = Unknown,
        wEnumOleLinkStateOnDrive = SyncOnDrive,
        wEnumOleLinkStateOutOfDate = SyncRequired,
    }

    /// <summary>
    /// OleLink types
    /// </summary>
    [ComVisible(true)]
    public enum EnumOleLinkType
    {
        Unknown,
        Native,
        daldaTiaWork,
        daldaTiaDrive,
        Worksite,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CachedWorkDocument = daldaTiaWork,
        DMS = daldaTiaWork,
        Daldatia = daldaTiaDrive,
        DriveDmsPath = daldaTiaDrive,
        Legacy = Worksite,
        LocalPath = Worksite,
        NativePath = Native,
        Natives = Native,
        Object = 6,
        Package = 7,
        PublishedDmsPath = daldaTiaWork,
        UNKNOWN = Unknown,
        WDALDATIA = daldaTiaWork,
        WICLASSIC = Worksite,
        WIDRIVE = daldaTiaDrive,
        WINATIVE = Native,
        Work = daldaTiaWork,
        WorkDocument = daldaTiaWork,
        WorkLink = Native,
        WorkSite = Worksite,
        auto = Unknown,
        classic = Worksite,
        external = 5,
        moniker = daldaTiaDrive,
        oleLinkUnknown = Unknown,
        work10 = daldaTiaWork,
    }

    /// <summary>
    /// OleLinkInstance Browser features
    /// </summary>
    [Flags]
    public enum EnumOleLinkInstanceFeatures
    {
        /// <summary>
        /// Flag values must stay powers of two so they combine; All is the OR of every feature flag
        /// and must be widened when one is added.
        /// </summary>
        None = 0x0000000,
        GoToContent = 0x00000001,
        ChangeSource = 0x00000002,
        All = GoToContent | ChangeSource,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CHANGEABLE = ChangeSource,
        ChangeLinkSource = ChangeSource,
        GotoContent = GoToContent,
        NONE = None,
    }

    [Flags]
    public enum EBrowserPreloaderTypes
    {
        /// <summary>
        /// None is zero, so testing with HasFlag(None) is always true; test specific bits instead.
        /// </summary>
        None = 0,
        FilePicker = 0x01,
        WorkPane = 0x02,
        All = FilePicker | WorkPane,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        AllTypes = All,
        BROWSER_PRELOADER_BROWSERWINDOW = WorkPane,
        COMMON = All,
        EPreloader_IMageApp = FilePicker,
    }

    /// <summary>
    /// Define enum of config type.
    /// </summary>
    [ComVisible(true)]
    public enum EnumConfigType
    {
        /// <summary>
        /// Values are explicit because they cross the COM boundary; do not renumber.
        /// </summary>
        EnumCaption = 0,
        EnumSysConfig = 1,
        EnumTypeMapping = 2,
        EnumbOfficeIntegration = 3,
        EnumEmailTemplate = 4,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Caption = EnumCaption,
        SysConfig = EnumSysConfig,
        TypeMapping = EnumTypeMapping,
    }

    public enum EnumAutomationTaskPaneAction
    {
        Unknown,

        ShowOleLinkSourceProperties,
        ShowOleLinkSourceTimeline,
        PreviewShowOleLinkSource,
        InsertLinkFromWork,
        InsertLinkAsIconFromWork,
        InsertLinkFromLocal,
        InsertLinkAsIconFromLocal,
        UpdateOleLink,
        BreakOleLink,
        ChangeOleLinkSource,
        OpenOleLinkSource,
        ViewOleLinkSource,
        ConvertClassicOleLink,
        ImportNativeOleLink,
        UpdateAllOleLinks,
        ConvertAllClassicOleLinks,
        ImportAllNativeOleLinks,
        RefreshOleLinkPane,
        OpenLinksToFilesPane,
        ClosePane,
        GoToContent,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        BreakLink = BreakOleLink,
        ChangeSource = ChangeOleLinkSource,
        ConvertClassicLinks = ConvertAllClassicOleLinks,
        ConvertLink = ConvertClassicOleLink,
        ForceRefresh = RefreshOleLinkPane,
        GotoInstance = GoToContent,
        ImportNativeLinks = ImportAllNativeOleLinks,
        ImportSource = ImportNativeOleLink,
        InsertNewLocalLink = InsertLinkFromLocal,
        InsertNewLocalLinkAsIcon = InsertLinkAsIconFromLocal,
        InsertNewWorkLink = InsertLinkFromWork,
        InsertNewWorkLinkAsIcon = InsertLinkAsIconFromWork,
        NavigateSourceProperties = ShowOleLinkSourceProperties,
        NavigateSourceTimeline = ShowOleLinkSourceTimeline,
        None = Unknown,
        OpenSourceForEdit = OpenOleLinkSource,
        OpenSourceForReadOnly = ViewOleLinkSource,
        UpdateSource = UpdateOleLink,
        UpdateWorkLinks = UpdateAllOleLinks,
        ViewSource = PreviewShowOleLinkSource,
        WAutoTaskActionClosePane = ClosePane,
        WAutoTaskActionNone = Unknown,
        WAutoTaskActionOpenPane = OpenLinksToFilesPane,
    }

    public enum EnumAutomationTaskPaneQuery
    {
        Unknown,
        IsLinkStateUpdatingInProgress,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        GetLinkSourcesListStatus = IsLinkStateUpdatingInProgress,
    }

    public enum EnumAutomationInspectorCapability
    {
        Unknown,
        TaskPaneActions,
        FormActions,
        HtmlContent,
        OleLinkSources,
        TaskPaneLastAction,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        GetLinkSourcesList = OleLinkSources,
        InspectorObject_DataItem = HtmlContent,
        InspectorObject_UserAction = FormActions,
        LastTaskPaneAction = TaskPaneLastAction,
    }
}
