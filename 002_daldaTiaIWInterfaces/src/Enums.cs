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
        CopyOutlookFolder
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
        ResetBrowser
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
    }

    public enum EnumDriveSyncResultCode
    {
        Succeeded,
        WorkspaceFailure,
        WorkspaceExceedLimit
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
        NotSupported // not supported and no status icon e.g. pdf in outlook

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
        SyncRequired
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
        Worksite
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
        All = GoToContent | ChangeSource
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
        All = FilePicker | WorkPane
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
        EnumEmailTemplate = 4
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
        GoToContent
    }

    public enum EnumAutomationTaskPaneQuery
    {
        Unknown,
        IsLinkStateUpdatingInProgress
    }

    public enum EnumAutomationInspectorCapability
    {
        Unknown,
        TaskPaneActions,
        FormActions,
        HtmlContent,
        OleLinkSources,
        TaskPaneLastAction
    }
}
