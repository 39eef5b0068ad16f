using System;

namespace daldaTia.IWInterfaces
{
    //=================== Delegates =====================

    /// <summary>
    /// Captures the notification for sync operation
    /// </summary>
    /// <param name="sender"><see cref="System.Object"/></param>
    /// <param name="e"><see cref="SyncOfflineEventArgs"/></param>
    public delegate void SyncOfflineEventHandler(Object sender, SyncOfflineEventArgs e);

    [System.Runtime.InteropServices.ComVisible(true)]
    public delegate void PreferredServerChangedHandler(object sender, EventArgs e);

    /// <summary>
    /// Server list has been updated
    /// </summary>
    /// <param name="sender"><see cref="System.Object"/></param>
    /// <param name="e"><see cref="WServerConnectivityEventArgs"/></param>
    public delegate void WServerConnectivityEventHandler(object sender, WServerConnectivityEventArgs e);

    /// <summary>
    /// Kept out of the COM type library, unlike PreferredServerChangedHandler, so COM clients do
    /// not see this delegate type.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void PreExecuteCallbackHandler(object sender, WCommandCallbackEventArgs e);

    /// <summary>
    ///     Option Name class containing all the old, new and alias option entries
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public static class OptionNames
    {
        /// <summary>
        /// These are const, so each string is copied into every assembly that uses it at compile
        /// time. Changing a value needs those assemblies rebuilt, or they keep reading the old key.
        /// "common" is a section name, like "footer" or "workagent" further down.
        /// </summary>
        public const String g_strCommon = "common";
        public const String g_strDefaultFileFormat = "iwDefaultFileFormat";
        public const String g_strNoNumberFileFormat = "iwNoNumberFileFormat";
        public const String g_strFileCaptionFormat = "iwFileCaptionFormat";
        public const String g_strFileNameSizeFormat = "iwFileNameSizeFormat";
        public const String g_strFileCompareFormat = "iwFileCompareFormat";
        public const String g_strMsgFormat = "iwMessageFormat";
        public const String g_strOfflineNewDocFormat = "iwOfflineNewDocumentFormat";
        public const String g_strOfflineNewVerFormat = "iwOfflineNewVersionFormat";
        public const String g_strBackstageFileShortcutFormat = "iwFileShortcutFormat";
        public const String g_strBackstageFileShortcutDescription = "iwFileShortcutDescriptionFormat";
        public const String g_strBackstageFileFormatSection1 = "iwBackStageFileDescription";
        public const String g_strBackstageFileFormatSection2 = "iwBackStageFileDetailFormat";
        public const String g_strAttachmentFileNameFormat = "iwAttachmentFileNameFormat";
        public const String g_strFirmID = "iwFirmID";
        public const String g_strUseFileName4NewVersion = "iwUseFileName4NewVersion";
        public const String g_strPurgeRecentAgeThreshold = "iwPurgeRecentAgeThreshold";
        public const String g_strValidateCheckoutLocation = "ValidateCheckoutLocation";
        public const String g_strReEnabledAddinOption = "iwReEnabledAddinOption";
        public const String g_strCheckoutOverdueAgeThreshold = "iwCheckoutOverdueAgeThreshold";
        public const String g_strDocCloseReminderTimeOfDay =  "iwDocCloseReminderTimeOfDay";
        public const String g_strDocCloseReminderSnoozeDuration  = "iwDocCloseReminderSnoozeDuration";
        public const String g_strDocCloseReminderMaxSnoozeNum = "iwDocCloseReminderMaxSnoozeNum";
        public const String g_strUseDocCloseReminder = "iwUseDocCloseReminder";
        public const String g_strUseCheckoutOverdueReminder = "iwUseCheckoutOverdueReminder";
        public const String g_strDeleteLocalFilePostImport = "iwDeleteLocalFilePostImport";
        public const String g_strKeepOnlyLatestLocal = "iwOnlyKeepLatestVersionatLocal";
        public const String g_strCopyCommentsFromPreviousVersion = "iwCopyCommentsFromPreviousVersion";
        public const String g_strDefaultDocClass = "daldaTia.Import.DocClass";
        public const String g_strDefaultDocSubClass = "daldaTia.Import.DocSubClass";
        public const String g_strDefaultEmailClass = "daldaTia.Import.EmailClass";
        public const String g_strDefaultEmailSubClass = "daldaTia.Import.EmailSubClass";
        public const String g_strDirRecentFiles = "daldaTia.Work.Recent";
        public const String g_strDirPreviewPath = "iwPreviewPath";
        public const String g_strDirTemplatesPath = "iwTemplatesPath";
        public const String g_strDirViewPath = "iwViewPath";
        /// <summary>
        /// Holds the same text as g_VALUE_PRESERVE_OLD_VERSION, so both fields name one setting.
        /// Changing only one string splits them into two keys.
        /// </summary>
        public const String g_PRESERVE_OLD_VERSION = "PreserveOldVersion";
        public const String g_strFileSave = "FileSave";
        public const String g_strAllowIWLCallsFromSpecifiedBrowsers = "iwAllowIWLCallsFromSpecifiedBrowsers";
        public const String g_strAdditionalHelpLanguages = "iwAdditionalHelpLanguages";
        /// <summary>
        /// The stored key is the string value; the field name does not match it, so trace this
        /// setting by its value.
        /// </summary>
        public const String g_strUseGoDriveForStorage = "iwUsedaldaTiaDriveForOfflineStorage";
        public const String g_strFilePickerLocale = "iwFilePickerLocale";

        public const String g_SelectAllFilterByDefault = "iwSaveAttachmentAsNewVersion.SelectAllFilterByDefault";
        public const String g_SelectAllFilterByDefaultForPDF = "iwSaveAttachmentAsNewVersion.SelectAllFilterByDefault.ForPdf";
        public const String g_SelectAllFilterByDefaultInAcrobat = "iwSaveAsNewVersionInAcrobat.SelectAllFilterByDefault";
        public const String g_strSaveAsPDFDefaultDisposition = "SaveAsPDFDefaultDisposition";

        //HTML footer
        public const String g_strFooterFontName = "FontName";
        public const String g_strFooterFontSize = "FontSize";
        public const String g_strFooterAlignment = "Alignment";

        public const String g_strTestServerDomains = "iwTestServerDomains";

        //Workagent Autologin
        public const String g_strAutologinOnAgentStartup = "iwAutologinOnAgentStartup";
        public const String g_strAutologinOnAgentStartupDelayInSeconds = "iwAutologinOnAgentStartupDelayInSeconds";

        //Open As Options
        public const string g_strOpenAsReadOnlyTypes = "OpenAsReadOnlyTypes";
        public const string g_strOpenAsEditByTypes = "OpenAsEditByTypes";


        // Options hash system entries
        public const String g_strSysServerSideFiling = "im.feature.serverSideFiling";
        public const String g_strHPFlowBaseUrl = "im.share.baseUrl";
        public const String g_strSysLinksiteServer = "im.feature.share";
        public const String g_strSysFlexibleFolderInUse = "im.feature.flexibleFolders";
        public const String g_strSysEmailDomain = "im.email.domain";
        public const String g_strSysDefaultEmailFolder = "im.email.filingFolder.defaultName";
        public const String g_strSysArchiveFolders = "im.feature.serverSideFiling.archiveFolders";
        public const String g_strSysEnableAnalytics = "im.diagnostics.enableAnalytics";

        /// <summary>
        /// No dotted counterpart is declared for this key, unlike the _Legacy entries that follow.
        /// </summary>
        public const String g_strSysDefaultEmailClass = "Email Class";
        public const String g_strSysServerSideFiling_Legacy = "ServerSideFiling";
        public const String g_strHPFlowBaseUrl_Legacy = "HpFlow BaseUrl";
        public const String g_strSysLinksiteServer_Legacy = "Linksite Server Available";
        public const String g_strSysFlesibleFolderInUse_Legacy = "Flexible Folders In Use";
        public const String g_strSysEmailDomain_Legacy = "Email Domain";
        public const String g_strSysDefaultEmailFolder_Legacy = "Default Email Folder";

        // Hidden Registry Startup Options 
        public const String g_strShowWaitCursor = "ShowimWaitCursor";
        public const String g_str_Prefer_Connect_Near_DB = "imPreferConnectNearDB";

        //New Doc Menu
        public const String g_strDefaultOpen = "DefaultOpen";
        public const String g_strWdOpen = "wordOpen";
        public const String g_strVisioOpen = "visioOpen";
        public const String g_strPptOpen = "pptOpen";
        /// <summary>
        /// This is a separate key text from "pptOpen" above; the two are not one setting.
        /// </summary>
        public const String g_strPowerPointOpen = "powerpointOpen";
        public const String g_strXlOpen = "excelOpen";
        public const String g_strPjOpen = "pjOpen";

        //View Doc Menu
        public const String g_strIwOpenDefault = "iwOpenDefault";
        public const String g_strIwOpenReadOnly = "iwOpenReadOnly";
        //Update final doc view menu
        public const String g_strIwOpenasCopy = "iwOpenasCopy";
        /// <summary>
        /// The stored text is "iwOpenNewVersion", without the "as" in the field name.
        /// </summary>
        public const String g_strIwOpenasNewVersion = "iwOpenNewVersion";
        //Browser
        public const String g_strIwOpeninBrowser = "iwOpeninBrowser";
        //Transform with XSLT
        public const String g_strIwOpenwithTransform = "iwOpenwithTransform";
        //Protected View
        public const String g_strIwOpeninProtectedView = "iwOpeninProtectedView";
        //Repair
        public const String g_strIwOpenandRepair = "iwOpenandRepair";
        //Local Open
        public const String g_strIwLocalOpen = "iwLocalOpen";
        // Link options
        public const string g_strIwOpenAsLink = "iwOpenAsLink";
        /// <summary>
        /// The stored text is "iwOpenLinkToLatest", which differs from the field name, so search by
        /// value.
        /// </summary>
        public const string g_strIwOpenAsLink2Latest = "iwOpenLinkToLatest";
        public const string g_strExcel = "excel";

        // Integration options
        public const String g_VALUE_ENABLE_EVENTS_WHEN_EMBEDDED = "EnableEventsWhenEmbedded";
        public const String g_VALUE_ENABLE_RE_SAVE_WITH_LOCALE = "EnableReSaveWithLocale";
        public const String g_IntegrationOption = "integration";
        public const String g_VALUE_PASSIVE_MODE = "PassiveMode";
        public const String g_VALUE_GUI_MODE = "GUIMode";
        /// <summary>
        /// Same text as g_PRESERVE_OLD_VERSION; keep the two identical.
        /// </summary>
        public const String g_VALUE_PRESERVE_OLD_VERSION = "PreserveOldVersion";
        /// <summary>
        /// This key contains spaces, so it must be matched with them exactly.
        /// </summary>
        public const String g_VALUE_DISABLE_NO_BUTTON = "Disable No Button";
        public const String g_VALUE_REMOVEMERGELINKONCLOSE = "RemoveMergeLinkOnClose";
        public const String g_VALUE_WORD_DOCUMENTOPENFILTER = "WordDocumentOpenFilter";
        public const String g_VALUE_EXCEL_DOCUMENTOPENFILTER = "ExcelDocumentOpenFilter";
        public const String g_VALUE_POWERPOINT_DOCUMENTOPENFILTER = "PowerPointDocumentOpenFilter";
        public const String g_VALUE_VISIO_DOCUMENTOPENFILTER = "VisioDocumentOpenFilter";
        public const String g_VALUE_PROJECT_DOCUMENTOPENFILTER = "ProjectDocumentOpenFilter";
        public const String g_VALUE_PICTURE_DOCUMENTOPENFILTER = "PictureDocumentOpenFilter";
        public const String g_VALUE_VISIO_PICTURE_DOCUMENTOPENFILTER = "VisioPictureDocumentOpenFilter";
        public const String g_VALUE_WORD_CLAUSE_FINDER = "WordClauseFinder";
        public const String g_VALUE_INSERT_DALDATIA_FIELD = "InsertdaldaTiaField";
        public const String g_VALUE_INTEGRATED_PROCESSES = "IntegratedProcesses";
        public const String g_VALUE_LEGACY_FILE_POST_CONVERTION_ACTION = "iwLegacyFilePostConvertionAction";
        public const String g_VALUE_DALDATIA_OLE_LINKING = "daldaTiaOleLinking";
        public const String g_VALUE_CHECK_EMBEDDED_WINWORD_IN_PPT = "CheckEmbeddedWordFile";
        public const string g_VALUE_DALDATIA_ENHANCED_ACCESSIBILITY = "daldaTiaEnhancedAccessibility";

        public const String g_VALUE_RESET_WEBVIEW2_CACHE_FOLDER_ON_STARTUP = "iwResetWebView2CacheFolderOnStartup";
        #region Adobe Options
        public const String g_VALUE_ADOBE_READER_INTEGRATED = "AdobeReaderIntegrated";
        public const String g_VALUE_ADOBE_INTEGRATED = "AdobeIntegrated";
        #endregion
        #region Word Options
        public const String g_VALUE_IMAN_BLOCK_UPDATELINK_AT_OPEN = "iManBlockUpdateLinkAtOpen";
        public const String g_VALUE_WORD_RESET_NORMAL_TEMPLATES_AFTER_KEYBOARD_BINDING = "ResetWordTemplatesAfterKeyboardBinding";
        public const String g_VALUE_WORD_CHECK_NORMAL_TEMPLATES = "MonitorWordTemplates";
        #endregion
        #region Footer Options
        public const String g_strFooter = "footer";
        public const String g_VALUE_FOOTERFORMAT = "iwFooterFormat";
        public const String g_VALUE_AUTOFOOTER = "AutoInsert";
        public const String g_VALUE_UPDATEONOPEN = "UpdateOnOpen";
        #endregion
        #region Audit Options
        public const String g_strAudit = "audit";
        public const String g_VALUE_ENABLE_AUDIT_WORD_PRINT = "EnableAuditWordPrint";
        public const String g_VALUE_ENABLE_AUDIT_EXCEL_PRINT = "EnableAuditExcelPrint";
        public const String g_VALUE_ENABLE_AUDIT_PPT_PRINT = "EnableAuditPowerPointPrint";
        public const String g_VALUE_ENABLE_AUDIT_PROJECT_PRINT = "EnableAuditProjectPrint";
        public const String g_VALUE_AUDIT_WORD_PRINT_PAGES = "AuditWordPrintPages";
        public const String g_VALUE_AUDIT_EXCEL_PRINT_PAGES = "AuditExcelPrintPages";
        public const String g_VALUE_AUDIT_PPT_PRINT_PAGES = "AuditPowerPointPrintPages";
        #endregion

        #region Profile Options
        public const String g_strPreProfile = "preProfile";
        public const String g_VALUE_ENABLE_PROFILING_NEW_FILE = "enableProfilingNewFile";
        public const String g_VALUE_ENABLE_WORD_APP = "Word";
        public const String g_VALUE_ENABLE_EXCEL_APP = "Excel";
        public const String g_VALUE_ENABLE_PPT_APP = "PowerPoint";
        public const String g_VALUE_ENABLE_VISIO_APP = "Visio";
        public const String g_VALUE_ENABLE_MSProject_APP = "MSProject";
        #endregion

        #region Workagent Options
        public const String g_strWorkAgent = "workagent";
        public const String g_strNotificationCountThreshold = "NotificationCountThreshold";
        public const String g_strNotificationAgeThreshold = "NotificationAgeThreshold";
        public const String g_strAttentionCountThreshold = "AttentionCountThreshold";
        public const String g_strAttentionAgeThreshold = "AttentionAgeThreshold";
        public const String g_strNonIntegratedProcesses = "NonIntegratedProcesses";
        public const String g_strRestrictOriginsToRegisteredServers = "RestrictOriginsToRegisteredServers";
        public const String g_strAllowedOrigins = "AllowedOrigins";
        public const String g_strHideAgentAutoUpdateMenu = "HideAgentAutoUpdateMenu";
        public const String g_strListeningPortRange = "ListeningPortRange";
        public const String g_strAutoUpdateCheckInterval = "AutoUpdateCheckInterval";
        public const String g_str3rdPartyIntegratedProcesses = "ThirdPartyIntegratedProcesses";
        public const String g_strChannelSelectionEnabled = "EnableAutoUpdateChannelSelection";
        public const String g_strDocumentLinkCommands = "documentLinkCommands";
        public const String g_strIwLinkLatestVersion = "iwLinkLatestVersion";
        public const String g_strIwLinkThisVersion = "iwLinkThisVersion";
        //   Smart Tag Settings
        //SmartPDDocTag
        public const String g_strPDDocModifiedDate = "PDDocModifiedDate";
        public const String g_strMatchedSmartPDDocTagXml = "MatchedSmartPDDocTagXml";
        public const String g_strPDDocPages = "PDDocPages";
        public const String g_strPDDocPageNumber = "PDDocPageNumber";
        public const String g_strPDDocPageLocation = "PDDocPageLocation";

        // PlugIn Parameters
        public const String g_strAcrobatPlugInHostAction = "AcrobatPlugInHostAction";
        #endregion

        #region Cost Recovery Options
        public const String g_strCostRecovery = "costrecovery";
        /// <summary>
        /// Same text "Enabled" as g_VALUE_ENABLE_ADOBE_CONVERSION. The two keys are told apart only
        /// by the section they are read under, g_strCostRecovery or g_strAdobeConversion.
        /// </summary>
        public const String g_VALUE_ENABLE_COST_RECOVERY = "Enabled";
        public const String g_VALUE_COST_RECOVERY_INTERVAL = "Interval";
        #endregion

        #region Adobe Conversion
        public const String g_strAdobeConversion = "adobeconversion";
        /// <summary>
        /// Shares the text "Enabled" with g_VALUE_ENABLE_COST_RECOVERY and relies on the
        /// g_strAdobeConversion section to stay distinct.
        /// </summary>
        public const String g_VALUE_ENABLE_ADOBE_CONVERSION = "Enabled";
        #endregion

        #region Web Download
        public const String g_strWebDownload = "webdownload";
        public const String g_strWebDownloadFileFormat = "WebDownloadFileFormat";
        public const String g_strWebDownloadVersionFileFormat = "WebDownloadVersionFormat";
        public const String g_strWebDownloadPath = "WebDownloadPath";
        public const String g_strWebDownloadAlwaysLatest = "WebDownloadAlwaysLatest";
        public const String g_strWebDownloadMininumFiles2Zip = "WebDownloadMininumFiles2Zip";
        #endregion

        #region ShellExecute
        public const String g_shellexecute = "shellexecute";
        public const String g_blacklist = "blacklist";
        public const String g_whitelist = "whitelist";
        #endregion

        #region Backstage View
        public const String g_strBackstageView = "backstageView";
        public const String g_VALUE_CACHE_BS_OBJECTS = "CacheObjects";
        public const String g_VALUE_AUTO_BS_VIEW = "AutoUpdateView";
        #endregion

        #region Autodiscover
        /// <summary>
        /// Section names are not cased alike ("backstageView", "Autodiscover", "workagent"), so
        /// keep each exactly as written.
        /// </summary>
        public const string g_strAutodiscover = "Autodiscover";
        public const string g_strDnsTimeout = "DnsTimeout";
        #endregion

        #region Outlook
        public const string g_strOutlook = "Outlook";
        #endregion

        #region Mail Send
        public const string g_strMaxOutgoingAttachmentSizeInMB = "MaxOutgoingAttachmentSizeInMB";

        /* Secure send */
        public const string g_strSecureSend_DefaultExpirationInDays = "SecureSend.DefaultExpirationInDays";
        public const string g_strSecureSend_RestrictedAccessEnabled = "SecureSend.RestrictedAccessEnabledByDefault";
        #endregion

        #region New Initiative
        public const string g_strEnableSSOInWorkPane = "EnableAzureSSOInWorkPane";
        public const string g_strEnableDefaultScriptDialogs = "EnableDefaultScriptDialogsInWorkPane";
        #endregion

        #region Co-authoring
        public const string g_strCoauthoring = "coauthoring";
        public const string g_strUserLookupMaxResults = "UserLookupMaxResults";
        #endregion

    };


    //=================== Enums =====================
    #region Enums
    public enum iwFormWstype: int
    {
        /// <summary>
        /// Zero is Custom1, so an uninitialized field or default(iwFormWstype) holds Custom1, not
        /// Folder.
        /// </summary>
        Custom1 = 0,
        Folder = 1, //default
        Workspace = 2
    };


    /// <summary>
    /// Type attribute of a document or folder
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WCustomAttributType : int
    {
        /// <summary>
        /// Each value equals its custom field number, and 13 to 28 have no member. Casting 13 gives
        /// an unnamed value, and Enum.IsDefined returns false for it.
        /// </summary>
        iwCustom1 = 1,
        iwCustom2 = 2,
        iwCustom3 = 3,
        iwCustom4 = 4,
        iwCustom5 = 5,
        iwCustom6 = 6,
        iwCustom7 = 7,
        iwCustom8 = 8,
        iwCustom9 = 9,
        iwCustom10 = 10,
        iwCustom11 = 11,
        iwCustom12 = 12,
        iwCustom29 = 29,
        iwCustom30 = 30

    }

    /// <summary>
    /// enum for Email Managemrnt Client Type
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMClientType : int
    {
        /// <summary>
        /// Visible to COM, where clients see only these numbers. Keep each value fixed; 0 is the
        /// default and reads as ClientUnknown.
        /// </summary>
        ClientUnknown = 0,
        ClientBlackberry = 1,
        ClientWindowsMobile = 2,
        //Desktop clients
        ClientMSOutlook = 3,
        ClientLotusNotes = 4,
        ClientGroupWise = 5,
        ClientMobilityServer = 6,
        ClientWeb = 7,
        ClientIPhone = 8,
        ClientCommunicationServer = 9
    }

    /// <summary>
    /// Specifies whether the user has requested to file an item, or a folder
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMFilingRequestType : int
    {
        /// <summary>
        /// An unset request type is 0, FilingRequestUnknown, not a file request.
        /// </summary>
        FilingRequestUnknown = 0,
        FilingRequestFile = 1,
        FilingRequestFolder = 2
    }

    /// <summary>
    /// enum for Work Email Management Folder Mapping Status
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMFolderMappingStatus : int /* keep in sync with mgindex& */
    {
        /// <summary>
        /// Status codes are zero or negative, with Unknown at 0, so the default value of this type
        /// reads as unknown. The declared link to mgindex&amp; means these numbers must stay as
        /// they are.
        /// </summary>
        EMMappingFailed = -3,
        EMMappingSucceeded = -2,
        EMMappingInitialized = -1,
        EMMappingUnknown = 0
    }

    /// <summary>
    /// enum for WorkEmailMananger Operation
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMOperation : int
    {
        /// <summary>
        /// 0 is OperationUnknown, so an unset operation field reads as unknown rather than as a
        /// copy.
        /// </summary>
        OperationUnknown = 0,
        OperationCopy = 1,
        OperationMove = 2,
        OperationMarkFiled = 3,
        OperationMarkFilingError = 4,
        OperationDirty = 5
    }

    /// <summary>
    /// Email Managemnet Request status
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMRequestStatus : int /* keep in sync with mgindex& */
    {
        /// <summary>
        /// Values run from 0 down to -9, and 0 is the default. Like WEMFolderMappingStatus, the
        /// numbers are tied to mgindex&amp;, so existing statuses keep their values.
        /// </summary>
        EMRequestServerCanceled = -9,
        EMRequestExceededMaxRetries = -8,
        EMRequestErrorRetry = -7,
        EMRequestFailure = -6,
        EMRequestDeleted = -5,
        EMRequestDeleting = -4,
        EMRequestComplete = -3,
        EMRequestProcessing = -2,
        EMRequestSubmitted = -1,
        EMRequestUnknown = 0
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WFolderSearchAttributeID : int
    {
        /// <summary>
        /// Numbering follows name order, and the same names carry other values in
        /// WWorkspaceSearchAttributeID, so convert between the two by name.
        /// </summary>
        imAnywhere = 0,
        imCustom1 = 1,
        imCustom2 = 2,
        imEmail = 3,
        imLimit = 4,
        imName = 5,
        imOffset = 6,
        imSubtype = 7,
        imTotal = 8,
        imType = 9
    }

    /// <summary>
    /// User access rights returned from daldaTia Work server
    /// Note that "browse" is no longer returned.
    /// Use 3.1 if iWorkPlace has cached the objects
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSAccessRights : int
    {
        /// <summary>
        /// Values rise from none to full_access, so a numeric comparison such as rights &gt;=
        /// read_write ranks them. Keep that order when adding members.
        /// </summary>
        none = 0,
        read = 1,
        read_write = 2,
        full_access = 3
    }
    
    /// <summary>
    /// Values are not contiguous: 55 to 59, 86 to 88 and 90 to 95 have no member. The enum is
    /// visible to COM, and COM clients see only the numbers, so existing members must keep their
    /// values and new ones need an unused number.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSProfileAttributeID : int {
        imProfileDatabase = 0,
        imProfileDocNum = 1,
        imProfileVersion = 2,
        imProfileDescription = 3,
        imProfileName = 4,
        imProfileAuthor = 5,
        imProfileOperator = 6,
        imProfileType = 7,
        imProfileClass = 8,
        imProfileSubClass = 9,
        imProfileEditDate = 10,
        imProfileCreateDate = 11,
        imProfileRetainDays = 12,
        imProfileSize = 13,
        imProfileIndexable = 14,
        imProfileIsRelated = 15,
        imProfileLocation = 16,
        imProfileDefaultSecurity = 17,
        imProfileLastUser = 18,
        imProfileInUseBy = 19,
        imProfileNetNode = 20,
        imProfileInUse = 21,
        imProfileCheckedOut = 22,
        imProfileArchived = 23,
        imProfileComment = 24,
        imProfileCustom1 = 25,
        imProfileCustom2 = 26,
        imProfileCustom3 = 27,
        imProfileCustom4 = 28,
        imProfileCustom5 = 29,
        imProfileCustom6 = 30,
        imProfileCustom7 = 31,
        imProfileCustom8 = 32,
        imProfileCustom9 = 33,
        imProfileCustom10 = 34,
        imProfileCustom11 = 35,
        imProfileCustom12 = 36,
        imProfileCustom13 = 37,
        imProfileCustom14 = 38,
        imProfileCustom15 = 39,
        imProfileCustom16 = 40,
        imProfileCustom17 = 41,
        imProfileCustom18 = 42,
        imProfileCustom19 = 43,
        imProfileCustom20 = 44,
        imProfileCustom21 = 45,
        imProfileCustom22 = 46,
        imProfileCustom23 = 47,
        imProfileCustom24 = 48,
        imProfileCustom25 = 49,
        imProfileCustom26 = 50,
        imProfileCustom27 = 51,
        imProfileCustom28 = 52,
        imProfileCustom29 = 53,
        imProfileCustom30 = 54,
        /// <summary>
        /// Description IDs do not sit at a fixed distance from their field IDs. imProfileCustom1 is
        /// 25 and its description is 60 (35 apart), and imProfileCustom12 is 36 with description
        /// 71. But imProfileCustom29 is 53 with description 72, so map fields to descriptions by
        /// name, never by adding an offset.
        /// </summary>
        imProfileCustom1Description = 60,
        imProfileCustom2Description = 61,
        imProfileCustom3Description = 62,
        imProfileCustom4Description = 63,
        imProfileCustom5Description = 64,
        imProfileCustom6Description = 65,
        imProfileCustom7Description = 66,
        imProfileCustom8Description = 67,
        imProfileCustom9Description = 68,
        imProfileCustom10Description = 69,
        imProfileCustom11Description = 70,
        imProfileCustom12Description = 71,
        imProfileCustom29Description = 72,
        imProfileCustom30Description = 73,
        imProfileAuthorDescription = 74,
        imProfileOperatorDescription = 75,
        imProfileTypeDescription = 76,
        imProfileClassDescription = 77,
        imProfileSubClassDescription = 78,
        imProfileLastUserDescription = 79,
        imProfileInUseByDescription = 80,
        imProfileEditTime = 81,
        imProfileExtension = 82,
        imProfileFullText = 83,
        imProfileSubType = 84,
        imProfileEditProfileTime = 85,
        imProfileContainerID = 89,
        /// <summary>
        /// Custom31 is 96, not the next number after Custom30 (54), so custom field IDs cannot be
        /// computed from the custom number.
        /// </summary>
        imProfileCustom31 = 96,
        imProfileMarkedForArchive = 97,
        imProfileEchoEnabled = 98,
        imProfileAccessTime = 99,
        imProfileMessageUniqueID = 100,
        imProfileIsExternal = 101,
        imProfileHasAttachment = 102,
        imProfileExternalAsNormal = 103,
        imProfileProjectItemSID = 104,
        imProfileProjectItemParentSID = 105,
        imProfileCheckoutPath = 106,
        imProfileCheckoutDueDate = 107,
        imProfileCheckoutComments = 108,
        imProfileCheckoutWhen = 109,
        imProfileQuickRetrieve = 110,
        imProfileFrozen = 111,
        imProfileDeclareDate = 112,
        imProfileFileCreateDate = 113,
        imProfileFileModifyDate = 114,
        imProfileSystemCreateDate = 115,
        imProfileSystemModifyDate = 116,
        imProfileRestorable = 117,
        imProfileHipaaCompliant = 118,
        imProfileFtLanguageId = 119,
        imProfileLSDocURL = 120,
        imProfileIsLinkSiteDoc = 121,
        imProfileLSDocSource = 122,
        imProfileLSWSDocSource = 123,
        imProfileDeclared = 124,
        /// <summary>
        /// Declared out of numeric order: this is 200 while its neighbours are 124 and 125.
        /// Enum.GetValues returns members sorted by value, so it comes last there, not here.
        /// </summary>
        imProfileEmailSendTime = 200,
        imProfileOwner = 125,
        imProfileOwnerDescription = 126
    };

    /// <summary>
    /// Preference API typed enhanced data
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSecurityType : int
    {
        /// <summary>
        /// The values are not consecutive and 0 is not a member, so default(WSecurityType) is not a
        /// defined security type. Keep the numbers exactly as written.
        /// </summary>
        imPublic = 80,
        imView = 86,
        imPrivate = 88
    };

    /// <summary>
    /// All Work object types
    /// </summary>
    [FlagsAttribute]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSTypes : int
    {
        /// <summary>
        /// With Flags, a zero member matches everything under HasFlag: x.HasFlag(WSTypes.All) is
        /// true for every x, so test for All with ==. Every other member is a single bit, so Folder
        /// | Document is 0x6. A new member needs the next free bit, 0x400.
        /// </summary>
        All = 0x0,
        Workspace = 0x1,
        Folder = 0x2,
        Document = 0x4,
        Email = 0x8,
        Tab = 0x10,
        DocumentSearchFolder = 0x20,
        Folder_Shortcut = 0x40,
        Document_Shortcut = 0x80,
        Client = 0x100,
        Workspace_Shortcut = 0x200
    };

    [System.Runtime.InteropServices.ComVisible(true)]
    [FlagsAttribute]
    public enum WSRecentDocumentTypes : int
    {
        /// <summary>
        /// Same rule as WSTypes. all is zero, so HasFlag(all) is always true and only == detects
        /// it. edit | print is 0x21, and the next free bit is 0x80.
        /// </summary>
        all = 0x0,
        edit = 0x1,
        view = 0x2,
        download = 0x4,
        email = 0x8,
        version = 0x10,
        print = 0x20,
        copy = 0x40
    };

    /// <summary>
    /// Workspace serach attributes 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WWorkspaceSearchAttributeID : int
    {
        /// <summary>
        /// Members are numbered in name order with no gaps, so inserting a name in the middle would
        /// shift every later value. The numbers also differ from WFolderSearchAttributeID:
        /// imAnywhere is 1 here and 0 there, and imCustom1 is 5 here and 1 there. Casting one enum
        /// to the other therefore picks the wrong field.
        /// </summary>
        imAdditionalFields = 0,
        imAnywhere = 1,
        imAuthor = 2,
        imCheckedOut = 3,
        imComments = 4,
        imCustom1 = 5,
        imCustom2 = 6,
        imCustom3 = 7,
        imCustom4 = 8,
        imCustom5 = 9,
        imCustom6 = 10,
        imCustom7 = 11,
        imCustom8 = 12,
        imCustom9 = 13,
        imCustom10 = 14,
        imCustom11 = 15,
        imCustom12 = 16,
        imCustom13 = 17,
        imCustom14 = 18,
        imCustom15 = 19,
        imCustom16 = 20,
        /// <summary>
        /// imCustom29 follows imCustom16 directly as 21, so the value is not the custom field
        /// number.
        /// </summary>
        imCustom29 = 21,
        imCustom30 = 22,
        imDocumentNumber = 23,
        imDocumentVersion = 24,
        imEditDate = 25,
        imEmailOnly = 26,
        imExcludeEmails = 27,
        imFileTarget = 28,
        imHasAttachment = 29,
        imInUse = 30,
        imInUseBy = 31,
        imLanguage = 32,
        imLastUser = 33,
        imLimit = 34,
        imName = 35,
        imOffset = 36,
        imOperator = 37,
        imOwner = 38,
        imReceiveDate = 39,
        imRecipient = 40,
        imSender = 41,
        imSubject = 42,
        imTotal = 43,
        imType = 44
    };

    #endregion
}
