/*
 * Defines shared constants: string keys that other code uses to read configuration options, mostly
 * grouped by a section name plus a value name; integer enums that number object types, access
 * rights, security levels, e-mail filing states, search fields and profile attributes; and four
 * delegate types for events and callbacks. No method runs here, so the strings and numbers
 * themselves are the contract between the callers that use them. Most enums end in a long run of
 * alias members that reuse an earlier member's value, so several names compile to the same integer
 * and cannot be told apart at run time. Two enums are flag sets whose members combine by bitwise
 * OR.
 */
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

    /// <summary>
    /// The attribute exports this delegate type when a COM type library is built, while the
    /// unmarked delegates above and below follow the assembly's default visibility. Its argument is
    /// a plain EventArgs, so a handler learns only that the change happened and which object raised
    /// it; any further detail has to be read from the sender.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public delegate void PreferredServerChangedHandler(object sender, EventArgs e);

    /// <summary>
    /// Server list has been updated
    /// </summary>
    /// <param name="sender"><see cref="System.Object"/></param>
    /// <param name="e"><see cref="WServerConnectivityEventArgs"/></param>
    public delegate void WServerConnectivityEventHandler(object sender, WServerConnectivityEventArgs e);

    /// <summary>
    /// Marked invisible to COM, so type library export leaves it out even when the assembly default
    /// is visible, and only managed code can name this callback type. Its argument class is
    /// declared elsewhere, and every handler with this signature depends on that class's shape.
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
        /// Every member is a const string, so the compiler copies the literal into each assembly
        /// that uses it. A changed value reaches an already-built consumer only after that consumer
        /// is recompiled. The class is static and has no fields beyond these constants, so it holds
        /// no state and cannot be instantiated; it only groups the names.
        /// </summary>
        public const String g_strCommon = "common";
        /// <summary>
        /// From here down to the attachment entry, the keys use the iw prefix and end in Format or
        /// Description. Each constant holds only the key text, not any format pattern, so a
        /// pattern's syntax is set wherever the option's value is read.
        /// </summary>
        public const String g_strDefaultFileFormat = "iwDefaultFileFormat";
        public const String g_strNoNumberFileFormat = "iwNoNumberFileFormat";
        public const String g_strFileCaptionFormat = "iwFileCaptionFormat";
        public const String g_strFileNameSizeFormat = "iwFileNameSizeFormat";
        public const String g_strFileCompareFormat = "iwFileCompareFormat";
        public const String g_strMsgFormat = "iwMessageFormat";
        public const String g_strOfflineNewDocFormat = "iwOfflineNewDocumentFormat";
        public const String g_strOfflineNewVerFormat = "iwOfflineNewVersionFormat";
        public const String g_strBackstageFileShortcutFormat = "iwFileShortcutFormat";
        /// <summary>
        /// The constant name ends in Description, but its key text ends in DescriptionFormat and
        /// has no Backstage in it. A text search for the stored key must therefore use the string
        /// value, not a word taken from the constant name.
        /// </summary>
        public const String g_strBackstageFileShortcutDescription = "iwFileShortcutDescriptionFormat";
        /// <summary>
        /// Section1 and Section2 exist only in the constant names. The two key texts carry no
        /// numbering; one ends in Description and the other in DetailFormat.
        /// </summary>
        public const String g_strBackstageFileFormatSection1 = "iwBackStageFileDescription";
        public const String g_strBackstageFileFormatSection2 = "iwBackStageFileDetailFormat";
        public const String g_strAttachmentFileNameFormat = "iwAttachmentFileNameFormat";
        /// <summary>
        /// From here on, the keys hold single settings rather than format patterns. The two
        /// AgeThreshold keys in this run name a threshold but do not fix its unit or range; the
        /// reader of the option decides both.
        /// </summary>
        public const String g_strFirmID = "iwFirmID";
        public const String g_strUseFileName4NewVersion = "iwUseFileName4NewVersion";
        public const String g_strPurgeRecentAgeThreshold = "iwPurgeRecentAgeThreshold";
        /// <summary>
        /// Unlike the keys around it, this one has no iw prefix, so any filter that picks keys by
        /// that prefix would skip it.
        /// </summary>
        public const String g_strValidateCheckoutLocation = "ValidateCheckoutLocation";
        public const String g_strReEnabledAddinOption = "iwReEnabledAddinOption";
        /// <summary>
        /// This threshold works together with the on/off key for the overdue reminder a few lines
        /// below. Both keys have to be read to know whether and when that reminder applies.
        /// </summary>
        public const String g_strCheckoutOverdueAgeThreshold = "iwCheckoutOverdueAgeThreshold";
        /// <summary>
        /// Four keys describe one reminder: a time of day, a snooze duration, a maximum snooze
        /// count, and, after them, the on/off switch. Each constant is independent, so the order in
        /// which they are declared has no effect.
        /// </summary>
        public const String g_strDocCloseReminderTimeOfDay =  "iwDocCloseReminderTimeOfDay";
        public const String g_strDocCloseReminderSnoozeDuration  = "iwDocCloseReminderSnoozeDuration";
        public const String g_strDocCloseReminderMaxSnoozeNum = "iwDocCloseReminderMaxSnoozeNum";
        public const String g_strUseDocCloseReminder = "iwUseDocCloseReminder";
        public const String g_strUseCheckoutOverdueReminder = "iwUseCheckoutOverdueReminder";
        /// <summary>
        /// This is a single switch key. Nothing in the constant ties its value to the import keys
        /// that follow.
        /// </summary>
        public const String g_strDeleteLocalFilePostImport = "iwDeleteLocalFilePostImport";
        /// <summary>
        /// The constant name says KeepOnlyLatestLocal, but the key text reorders the words and
        /// includes a lower-case 'at'. That text, exactly as spelled, is what a lookup has to
        /// match.
        /// </summary>
        public const String g_strKeepOnlyLatestLocal = "iwOnlyKeepLatestVersionatLocal";
        public const String g_strCopyCommentsFromPreviousVersion = "iwCopyCommentsFromPreviousVersion";
        /// <summary>
        /// These four keys and the recent-files key after them use dotted, namespace-style text
        /// instead of the iw style. The four come as two class/subclass pairs, one for documents
        /// and one for e-mail.
        /// </summary>
        public const String g_strDefaultDocClass = "daldaTia.Import.DocClass";
        public const String g_strDefaultDocSubClass = "daldaTia.Import.DocSubClass";
        public const String g_strDefaultEmailClass = "daldaTia.Import.EmailClass";
        public const String g_strDefaultEmailSubClass = "daldaTia.Import.EmailSubClass";
        public const String g_strDirRecentFiles = "daldaTia.Work.Recent";
        /// <summary>
        /// The three path keys here use the iw prefix, unlike the dotted recent-files key just
        /// above, even though all four constant names share the Dir part.
        /// </summary>
        public const String g_strDirPreviewPath = "iwPreviewPath";
        public const String g_strDirTemplatesPath = "iwTemplatesPath";
        public const String g_strDirViewPath = "iwViewPath";
        /// <summary>
        /// This constant holds exactly the same text as g_VALUE_PRESERVE_OLD_VERSION in the
        /// integration block, so either one yields the same key. Editing the text in one place and
        /// not the other would make them name different keys.
        /// </summary>
        public const String g_PRESERVE_OLD_VERSION = "PreserveOldVersion";
        public const String g_strFileSave = "FileSave";
        /// <summary>
        /// The browsers key and the help-languages key both name settings whose values are lists.
        /// How a list is separated is not set by these constants.
        /// </summary>
        public const String g_strAllowIWLCallsFromSpecifiedBrowsers = "iwAllowIWLCallsFromSpecifiedBrowsers";
        public const String g_strAdditionalHelpLanguages = "iwAdditionalHelpLanguages";
        public const String g_strUseGoDriveForStorage = "iwUsedaldaTiaDriveForOfflineStorage";
        public const String g_strFilePickerLocale = "iwFilePickerLocale";

        /// <summary>
        /// The first three keys here add a dotted suffix to a base key. The ForPdf key repeats the
        /// first key's text and adds one more segment, so a prefix match on the first key would
        /// also match the second.
        /// </summary>
        public const String g_SelectAllFilterByDefault = "iwSaveAttachmentAsNewVersion.SelectAllFilterByDefault";
        public const String g_SelectAllFilterByDefaultForPDF = "iwSaveAttachmentAsNewVersion.SelectAllFilterByDefault.ForPdf";
        public const String g_SelectAllFilterByDefaultInAcrobat = "iwSaveAsNewVersionInAcrobat.SelectAllFilterByDefault";
        /// <summary>
        /// This key has no iw prefix and no dotted suffix, unlike the three keys above it.
        /// </summary>
        public const String g_strSaveAsPDFDefaultDisposition = "SaveAsPDFDefaultDisposition";

        //HTML footer
        public const String g_strFooterFontName = "FontName";
        /// <summary>
        /// These footer keys are bare words with no prefix. A separate footer section constant
        /// appears further down in the footer options region, and the same bare word used in
        /// another block would be the same text.
        /// </summary>
        public const String g_strFooterFontSize = "FontSize";
        public const String g_strFooterAlignment = "Alignment";

        /// <summary>
        /// This is a single key whose value names domains; the key text sets no list format.
        /// </summary>
        public const String g_strTestServerDomains = "iwTestServerDomains";

        //Workagent Autologin
        public const String g_strAutologinOnAgentStartup = "iwAutologinOnAgentStartup";
        /// <summary>
        /// The delay key states its unit, seconds, in its own text. It is meant to be read together
        /// with the startup switch above it.
        /// </summary>
        public const String g_strAutologinOnAgentStartupDelayInSeconds = "iwAutologinOnAgentStartupDelayInSeconds";

        //Open As Options
        public const string g_strOpenAsReadOnlyTypes = "OpenAsReadOnlyTypes";
        /// <summary>
        /// Lower-case string here and String elsewhere both mean System.String, so the mix makes no
        /// difference to the compiled constants.
        /// </summary>
        public const string g_strOpenAsEditByTypes = "OpenAsEditByTypes";


        // Options hash system entries
        public const String g_strSysServerSideFiling = "im.feature.serverSideFiling";
        /// <summary>
        /// Like the server-side filing key just above, the keys down to the analytics key use
        /// dotted lower-camel text under an im prefix. Six of these constants share a base name
        /// with a _Legacy constant below; the archive-folders and analytics keys have no such
        /// partner.
        /// </summary>
        public const String g_strHPFlowBaseUrl = "im.share.baseUrl";
        public const String g_strSysLinksiteServer = "im.feature.share";
        public const String g_strSysFlexibleFolderInUse = "im.feature.flexibleFolders";
        public const String g_strSysEmailDomain = "im.email.domain";
        public const String g_strSysDefaultEmailFolder = "im.email.filingFolder.defaultName";
        /// <summary>
        /// The archive-folders key text is the server-side filing key text plus one more segment,
        /// so a prefix test on the shorter key also matches this one.
        /// </summary>
        public const String g_strSysArchiveFolders = "im.feature.serverSideFiling.archiveFolders";
        public const String g_strSysEnableAnalytics = "im.diagnostics.enableAnalytics";

        /// <summary>
        /// This key and the _Legacy keys below contain spaces, unlike every im key above. This one
        /// has no dotted partner in that run.
        /// </summary>
        public const String g_strSysDefaultEmailClass = "Email Class";
        public const String g_strSysServerSideFiling_Legacy = "ServerSideFiling";
        public const String g_strHPFlowBaseUrl_Legacy = "HpFlow BaseUrl";
        public const String g_strSysLinksiteServer_Legacy = "Linksite Server Available";
        /// <summary>
        /// The constant name spells the word with an s where its dotted partner uses Flexible. The
        /// key text itself reads Flexible, so callers must write the constant name exactly as it is
        /// spelled here.
        /// </summary>
        public const String g_strSysFlesibleFolderInUse_Legacy = "Flexible Folders In Use";
        public const String g_strSysEmailDomain_Legacy = "Email Domain";
        public const String g_strSysDefaultEmailFolder_Legacy = "Default Email Folder";

        // Hidden Registry Startup Options 
        public const String g_strShowWaitCursor = "ShowimWaitCursor";
        /// <summary>
        /// Both startup keys use an im prefix rather than iw. The second constant's underscores
        /// appear only in its name, not in its key text.
        /// </summary>
        public const String g_str_Prefer_Connect_Near_DB = "imPreferConnectNearDB";

        //New Doc Menu
        public const String g_strDefaultOpen = "DefaultOpen";
        /// <summary>
        /// The keys in this block are short lower-camel words ending in Open. g_strPptOpen and
        /// g_strPowerPointOpen hold different texts, so they are two separate keys, not two names
        /// for one key.
        /// </summary>
        public const String g_strWdOpen = "wordOpen";
        public const String g_strVisioOpen = "visioOpen";
        public const String g_strPptOpen = "pptOpen";
        public const String g_strPowerPointOpen = "powerpointOpen";
        public const String g_strXlOpen = "excelOpen";
        public const String g_strPjOpen = "pjOpen";

        //View Doc Menu
        public const String g_strIwOpenDefault = "iwOpenDefault";
        /// <summary>
        /// The open-mode keys from here to the local-open key share the iwOpen prefix in their
        /// text, except iwLocalOpen, which puts Local first.
        /// </summary>
        public const String g_strIwOpenReadOnly = "iwOpenReadOnly";
        //Update final doc view menu
        public const String g_strIwOpenasCopy = "iwOpenasCopy";
        /// <summary>
        /// The constant name says OpenasNewVersion, but the key text is iwOpenNewVersion without
        /// 'as'. Search by the text when tracing where the option is read.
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
        /// The second link key's text says LinkToLatest while its constant name says
        /// OpenAsLink2Latest. The bare lower-case word after it is a separate constant with no
        /// prefix, and nothing in its text ties it to either link key.
        /// </summary>
        public const string g_strIwOpenAsLink2Latest = "iwOpenLinkToLatest";
        public const string g_strExcel = "excel";

        // Integration options
        public const String g_VALUE_ENABLE_EVENTS_WHEN_EMBEDDED = "EnableEventsWhenEmbedded";
        /// <summary>
        /// The integration section constant sits between two value keys rather than at the head of
        /// its block. Membership in the block is shown by the g_VALUE_ prefix of the constant
        /// names, not by position.
        /// </summary>
        public const String g_VALUE_ENABLE_RE_SAVE_WITH_LOCALE = "EnableReSaveWithLocale";
        public const String g_IntegrationOption = "integration";
        public const String g_VALUE_PASSIVE_MODE = "PassiveMode";
        public const String g_VALUE_GUI_MODE = "GUIMode";
        public const String g_VALUE_PRESERVE_OLD_VERSION = "PreserveOldVersion";
        /// <summary>
        /// This key text contains spaces, unlike the other integration values, so any store holding
        /// it has to keep spaces in key names.
        /// </summary>
        public const String g_VALUE_DISABLE_NO_BUTTON = "Disable No Button";
        public const String g_VALUE_REMOVEMERGELINKONCLOSE = "RemoveMergeLinkOnClose";
        /// <summary>
        /// Seven DocumentOpenFilter keys follow, one per line. Two of them are picture filters, and
        /// one of those two adds a host name in front of Picture.
        /// </summary>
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
        /// <summary>
        /// Both the constant name and the key text spell Convertion this way. Respelling it in only
        /// one place would make the constant and the key stop matching.
        /// </summary>
        public const String g_VALUE_LEGACY_FILE_POST_CONVERTION_ACTION = "iwLegacyFilePostConvertionAction";
        public const String g_VALUE_DALDATIA_OLE_LINKING = "daldaTiaOleLinking";
        public const String g_VALUE_CHECK_EMBEDDED_WINWORD_IN_PPT = "CheckEmbeddedWordFile";
        public const string g_VALUE_DALDATIA_ENHANCED_ACCESSIBILITY = "daldaTiaEnhancedAccessibility";

        /// <summary>
        /// The key text states its own trigger, startup, so its value only has an effect at that
        /// point.
        /// </summary>
        public const String g_VALUE_RESET_WEBVIEW2_CACHE_FOLDER_ON_STARTUP = "iwResetWebView2CacheFolderOnStartup";
        #region Adobe Options
        /// <summary>
        /// These two keys differ only by the word Reader, so each one is its own switch and neither
        /// implies the other.
        /// </summary>
        public const String g_VALUE_ADOBE_READER_INTEGRATED = "AdobeReaderIntegrated";
        public const String g_VALUE_ADOBE_INTEGRATED = "AdobeIntegrated";
        #endregion
        #region Word Options
        /// <summary>
        /// The three keys in this region have no iw prefix. Their texts start with different words:
        /// a product name, Reset and Monitor.
        /// </summary>
        public const String g_VALUE_IMAN_BLOCK_UPDATELINK_AT_OPEN = "iManBlockUpdateLinkAtOpen";
        public const String g_VALUE_WORD_RESET_NORMAL_TEMPLATES_AFTER_KEYBOARD_BINDING = "ResetWordTemplatesAfterKeyboardBinding";
        public const String g_VALUE_WORD_CHECK_NORMAL_TEMPLATES = "MonitorWordTemplates";
        #endregion
        #region Footer Options
        /// <summary>
        /// The footer section name is lower case. Of its three value keys, only the format key
        /// carries the iw prefix; the other two are bare words.
        /// </summary>
        public const String g_strFooter = "footer";
        public const String g_VALUE_FOOTERFORMAT = "iwFooterFormat";
        public const String g_VALUE_AUTOFOOTER = "AutoInsert";
        public const String g_VALUE_UPDATEONOPEN = "UpdateOnOpen";
        #endregion
        #region Audit Options
        /// <summary>
        /// The audit block declares four print-enable keys but only three page keys. The project
        /// entry has an enable key and no matching page key.
        /// </summary>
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
        /// <summary>
        /// The value constants below have ENABLE in their names, but their texts are bare
        /// application names. Only the profiling key's own text contains the word enable.
        /// </summary>
        public const String g_strPreProfile = "preProfile";
        public const String g_VALUE_ENABLE_PROFILING_NEW_FILE = "enableProfilingNewFile";
        public const String g_VALUE_ENABLE_WORD_APP = "Word";
        public const String g_VALUE_ENABLE_EXCEL_APP = "Excel";
        public const String g_VALUE_ENABLE_PPT_APP = "PowerPoint";
        public const String g_VALUE_ENABLE_VISIO_APP = "Visio";
        public const String g_VALUE_ENABLE_MSProject_APP = "MSProject";
        #endregion

        #region Workagent Options
        /// <summary>
        /// The workagent section holds paired count and age thresholds for notifications and for
        /// attention, followed by lists and switches. None of the constants sets the unit of the
        /// age values.
        /// </summary>
        public const String g_strWorkAgent = "workagent";
        public const String g_strNotificationCountThreshold = "NotificationCountThreshold";
        public const String g_strNotificationAgeThreshold = "NotificationAgeThreshold";
        public const String g_strAttentionCountThreshold = "AttentionCountThreshold";
        public const String g_strAttentionAgeThreshold = "AttentionAgeThreshold";
        public const String g_strNonIntegratedProcesses = "NonIntegratedProcesses";
        /// <summary>
        /// The restrict switch and the allowed-origins list are separate keys, so a reader of the
        /// options has to consult both.
        /// </summary>
        public const String g_strRestrictOriginsToRegisteredServers = "RestrictOriginsToRegisteredServers";
        public const String g_strAllowedOrigins = "AllowedOrigins";
        public const String g_strHideAgentAutoUpdateMenu = "HideAgentAutoUpdateMenu";
        /// <summary>
        /// The port-range key names a range, but the constants do not define how its bounds are
        /// written.
        /// </summary>
        public const String g_strListeningPortRange = "ListeningPortRange";
        public const String g_strAutoUpdateCheckInterval = "AutoUpdateCheckInterval";
        /// <summary>
        /// The constant name starts its descriptive part with the digit 3, which is legal after the
        /// g_str prefix. The key text spells the same idea as ThirdParty.
        /// </summary>
        public const String g_str3rdPartyIntegratedProcesses = "ThirdPartyIntegratedProcesses";
        /// <summary>
        /// The constant name ends in Enabled, while the key text starts with Enable and adds
        /// AutoUpdate. The text is what a lookup has to match.
        /// </summary>
        public const String g_strChannelSelectionEnabled = "EnableAutoUpdateChannelSelection";
        /// <summary>
        /// The link-commands key is lower-camel with no prefix. The two iwLink keys after it differ
        /// only in LatestVersion versus ThisVersion.
        /// </summary>
        public const String g_strDocumentLinkCommands = "documentLinkCommands";
        public const String g_strIwLinkLatestVersion = "iwLinkLatestVersion";
        public const String g_strIwLinkThisVersion = "iwLinkThisVersion";
        //   Smart Tag Settings
        //SmartPDDocTag
        public const String g_strPDDocModifiedDate = "PDDocModifiedDate";
        /// <summary>
        /// These tag keys are declared inside the workagent region, but their texts share only the
        /// PDDoc prefix and carry no workagent marker.
        /// </summary>
        public const String g_strMatchedSmartPDDocTagXml = "MatchedSmartPDDocTagXml";
        public const String g_strPDDocPages = "PDDocPages";
        public const String g_strPDDocPageNumber = "PDDocPageNumber";
        public const String g_strPDDocPageLocation = "PDDocPageLocation";

        // PlugIn Parameters
        public const String g_strAcrobatPlugInHostAction = "AcrobatPlugInHostAction";
        #endregion

        #region Cost Recovery Options
        /// <summary>
        /// The cost recovery value key has the same text, Enabled, as the value key in the
        /// conversion block below. Only the section constant paired with it tells the two apart.
        /// </summary>
        public const String g_strCostRecovery = "costrecovery";
        public const String g_VALUE_ENABLE_COST_RECOVERY = "Enabled";
        /// <summary>
        /// The interval key does not state a unit in its text.
        /// </summary>
        public const String g_VALUE_COST_RECOVERY_INTERVAL = "Interval";
        #endregion

        #region Adobe Conversion
        public const String g_strAdobeConversion = "adobeconversion";
        /// <summary>
        /// This text is identical to the cost recovery switch above, so the two constants are
        /// interchangeable as strings.
        /// </summary>
        public const String g_VALUE_ENABLE_ADOBE_CONVERSION = "Enabled";
        #endregion

        #region Web Download
        /// <summary>
        /// Each value key in the web download section repeats the WebDownload prefix in its own
        /// text, unlike the bare value names used in other sections.
        /// </summary>
        public const String g_strWebDownload = "webdownload";
        public const String g_strWebDownloadFileFormat = "WebDownloadFileFormat";
        public const String g_strWebDownloadVersionFileFormat = "WebDownloadVersionFormat";
        public const String g_strWebDownloadPath = "WebDownloadPath";
        public const String g_strWebDownloadAlwaysLatest = "WebDownloadAlwaysLatest";
        /// <summary>
        /// Minimum is spelled Mininum in both the constant name and the key text, so that spelling
        /// must be kept in both places.
        /// </summary>
        public const String g_strWebDownloadMininumFiles2Zip = "WebDownloadMininumFiles2Zip";
        #endregion

        #region ShellExecute
        /// <summary>
        /// The shellexecute section holds two list keys, one allow list and one deny list. The
        /// constants do not say which of the two wins when both name the same entry.
        /// </summary>
        public const String g_shellexecute = "shellexecute";
        public const String g_blacklist = "blacklist";
        public const String g_whitelist = "whitelist";
        #endregion

        #region Backstage View
        public const String g_strBackstageView = "backstageView";
        /// <summary>
        /// The backstage view section name is lower-camel, while its two value keys are upper-camel
        /// words with no prefix.
        /// </summary>
        public const String g_VALUE_CACHE_BS_OBJECTS = "CacheObjects";
        public const String g_VALUE_AUTO_BS_VIEW = "AutoUpdateView";
        #endregion

        #region Autodiscover
        /// <summary>
        /// The Autodiscover and Outlook section names start with a capital letter, unlike the
        /// lower-case section names above.
        /// </summary>
        public const string g_strAutodiscover = "Autodiscover";
        public const string g_strDnsTimeout = "DnsTimeout";
        #endregion

        #region Outlook
        /// <summary>
        /// This region declares only a section name and no value keys of its own.
        /// </summary>
        public const string g_strOutlook = "Outlook";
        #endregion

        #region Mail Send
        /// <summary>
        /// The attachment-size key states its unit, megabytes, in its text.
        /// </summary>
        public const string g_strMaxOutgoingAttachmentSizeInMB = "MaxOutgoingAttachmentSizeInMB";

        /* Secure send */
        public const string g_strSecureSend_DefaultExpirationInDays = "SecureSend.DefaultExpirationInDays";
        /// <summary>
        /// The two secure send keys use a dotted SecureSend prefix. The expiration key states its
        /// unit, days, in its text.
        /// </summary>
        public const string g_strSecureSend_RestrictedAccessEnabled = "SecureSend.RestrictedAccessEnabledByDefault";
        #endregion

        #region New Initiative
        /// <summary>
        /// The SSO key text has an extra word before SSO that the constant name leaves out. Both
        /// keys in this region end in WorkPane.
        /// </summary>
        public const string g_strEnableSSOInWorkPane = "EnableAzureSSOInWorkPane";
        public const string g_strEnableDefaultScriptDialogs = "EnableDefaultScriptDialogsInWorkPane";
        #endregion

        #region Co-authoring
        public const string g_strCoauthoring = "coauthoring";
        /// <summary>
        /// The co-authoring section holds one value key, the maximum number of user lookup results.
        /// </summary>
        public const string g_strUserLookupMaxResults = "UserLookupMaxResults";
        #endregion

    };


    //=================== Enums =====================
    #region Enums
    public enum iwFormWstype: int
    {
        /// <summary>
        /// This is the only enum here without a ComVisible attribute, so its COM visibility follows
        /// the assembly default. The trailing comment marks Folder as the default, but
        /// default(iwFormWstype) and any zeroed field read as Custom1, which has the value 0.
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
        /// The values of iwCustomN equal N itself, for example iwCustom10 is 10. The same custom
        /// field has other numbers in other enums here: custom 7 is 7 here, 31 in
        /// WSProfileAttributeID and 11 in WWorkspaceSearchAttributeID. Values must never be cast
        /// from one of these enums to another.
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
        /// <summary>
        /// The numbering jumps from 12 straight to 29 and 30, so ints 13 to 28 cast to this type
        /// match no member and Enum.IsDefined returns false for them.
        /// </summary>
        iwCustom29 = 29,
        iwCustom30 = 30,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IW_ATTRIBUTE_CUSTOM10_TYPE = iwCustom10,
        IW_ATTRIBUTE_CUSTOM11_TYPE = iwCustom11,
        IW_ATTRIBUTE_CUSTOM12_TYPE = iwCustom12,
        IW_ATTRIBUTE_CUSTOM1_TYPE = iwCustom1,
        IW_ATTRIBUTE_CUSTOM29_TYPE = iwCustom29,
        IW_ATTRIBUTE_CUSTOM2_TYPE = iwCustom2,
        IW_ATTRIBUTE_CUSTOM30_TYPE = iwCustom30,
        IW_ATTRIBUTE_CUSTOM3_TYPE = iwCustom3,
        IW_ATTRIBUTE_CUSTOM4_TYPE = iwCustom4,
        IW_ATTRIBUTE_CUSTOM5_TYPE = iwCustom5,
        IW_ATTRIBUTE_CUSTOM6_TYPE = iwCustom6,
        IW_ATTRIBUTE_CUSTOM7_TYPE = iwCustom7,
        IW_ATTRIBUTE_CUSTOM8_TYPE = iwCustom8,
        IW_ATTRIBUTE_CUSTOM9_TYPE = iwCustom9,
        /// <summary>
        /// NONE is declared late, but it still has the value 0, so default(WCustomAttributType) and
        /// zeroed fields read as NONE. Declaration order never changes enum values that are set
        /// explicitly.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// The wcAttribute aliases cover only 3 through 12, and custom 2 gets the separate alias
        /// wcMatter instead.
        /// </summary>
        wcAttribute3 = iwCustom3,
        wcAttribute4 = iwCustom4,
        wcAttribute5 = iwCustom5,
        wcAttribute6 = iwCustom6,
        wcAttribute7 = iwCustom7,
        wcAttribute8 = iwCustom8,
        wcAttribute9 = iwCustom9,
        wcAttribute10 = iwCustom10,
        wcAttribute11 = iwCustom11,
        wcAttribute12 = iwCustom12,
        /// <summary>
        /// These three members take new numbers 31, 32 and 33, just past iwCustom30. Any member
        /// added later has to avoid 0 to 12 and 29 to 33.
        /// </summary>
        wcCategory = 31,
        wcMatter = iwCustom2,
        wcTOC = 32,
        wcTaskCard = 33,
        CUSTOM1 = iwCustom1,
        CUSTOM2 = iwCustom2,

    }

    /// <summary>
    /// enum for Email Managemrnt Client Type
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMClientType : int
    {
        /// <summary>
        /// The client types run from 0 to 9, and ClientUnknown is 0, so an uninitialised value
        /// reads as unknown.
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
        /// <summary>
        /// The alias after this member reuses the value 3, so the name it carries and
        /// ClientMSOutlook are the same client type at run time.
        /// </summary>
        ClientCommunicationServer = 9,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Outlook = ClientMSOutlook,
    }

    /// <summary>
    /// Specifies whether the user has requested to file an item, or a folder
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMFilingRequestType : int
    {
        FilingRequestUnknown = 0,
        FilingRequestFile = 1,
        /// <summary>
        /// The Document alias on the next line has the value 1, the same as FilingRequestFile, so
        /// code that checks for one also matches the other.
        /// </summary>
        FilingRequestFolder = 2,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Document = FilingRequestFile,
    }

    /// <summary>
    /// enum for Work Email Management Folder Mapping Status
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMFolderMappingStatus : int /* keep in sync with mgindex& */
    {
        /// <summary>
        /// Every status except Unknown is negative: Initialized is -1, Succeeded is -2 and Failed
        /// is -3. A test such as status &lt; EMMappingInitialized therefore selects Succeeded and
        /// Failed, and no positive number is defined.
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
        /// The operations run from 0 to 5. The Create alias after the list has the value 1, so it
        /// is indistinguishable from OperationCopy.
        /// </summary>
        OperationUnknown = 0,
        OperationCopy = 1,
        OperationMove = 2,
        OperationMarkFiled = 3,
        OperationMarkFilingError = 4,
        OperationDirty = 5,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Create = OperationCopy,
    }

    /// <summary>
    /// Email Managemnet Request status
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WEMRequestStatus : int /* keep in sync with mgindex& */
    {
        /// <summary>
        /// The statuses count down from -1 to -9. For example, status &lt;= EMRequestFailure (-6)
        /// covers Failure, ErrorRetry, ExceededMaxRetries and ServerCanceled. Unknown is 0, and it
        /// is also the default value.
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

    /// <summary>
    /// The base members are numbered 0 to 9 in alphabetical order, and the kW aliases reuse those
    /// numbers. The same base names carry different numbers in WWorkspaceSearchAttributeID; for
    /// example, imAnywhere is 0 here and 1 there.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WFolderSearchAttributeID : int
    {
        imAnywhere = 0,
        imCustom1 = 1,
        imCustom2 = 2,
        imEmail = 3,
        imLimit = 4,
        imName = 5,
        imOffset = 6,
        imSubtype = 7,
        imTotal = 8,
        imType = 9,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        kWFolderSearchAttribIDFolderName = imName,
        kWFolderSearchAttribIDFolderSubtype = imSubtype,
        kWFolderSearchAttribIDFolderType = imType,
        kWFolderSearchAttribIDLimit = imLimit,
        kWFolderSearchAttribIDOffset = imOffset,
        kWFolderSearchAttribIDSearchAnywhere = imAnywhere,
        kWFolderSearchAttribIDSearchEmail = imEmail,
        kWFolderSearchAttribIDTotal = imTotal,
        /// <summary>
        /// SEARCHFOLDERS_PREFIX is 10, one past imType, so it does not collide with any field
        /// number in this enum.
        /// </summary>
        SEARCHFOLDERS_PREFIX = 10,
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
        /// The four base rights rise from none (0) to full_access (3), so ordered tests such as
        /// rights &gt;= read_write work across them. Every alias below resolves to one of these
        /// four values, except three members that have new numbers.
        /// </summary>
        none = 0,
        read = 1,
        read_write = 2,
        full_access = 3,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Browse = read,
        /// <summary>
        /// Download (4), SpecialFleetingPersistent (5) and WS_NO_CHANGE (6) are numerically above
        /// full_access. Any test such as rights &gt;= full_access therefore also accepts them.
        /// </summary>
        Download = 4,
        Edit = read_write,
        IW_ACCESS_GRANT = full_access,
        IW_ACCESS_READ_WRITE = read_write,
        SpecialFleetingPersistent = 5,
        View = read,
        WSACCESS_FULL_CONTROL = full_access,
        WSACCESS_NONE = none,
        WSACCESS_NORMAL = read_write,
        WSACCESS_READ = read,
        WSACCESS_READ_WRITE = read_write,
        /// <summary>
        /// WSAccessCantDelete and WS_RIGHT_CREATE both hold the read_write value 2, so by value
        /// they cannot be told apart from plain write access.
        /// </summary>
        WSAccessCantDelete = read_write,
        WS_NO_CHANGE = 6,
        WS_RIGHT_CREATE = read_write,
        WS_RIGHT_FULL_CONTROL = full_access,
        imRightsAll = full_access,
        imRightsNone = none,
        imRightsRead = read,
        imRightsWrite = read_write,
        wsAccessRightRead = read,
        wsAccessRightWrite = read_write,
        wsModifyRight = full_access,
        wsNoAccess = none,
        wsWriteRight = read_write,
        wsaFullAccess = full_access,
        wsaWrite = read_write,
        IW_ACCESS_NONE = none,
    }
    
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSProfileAttributeID : int {
        /// <summary>
        /// Attribute 0 is imProfileDatabase, and the enum has no member that means no attribute. A
        /// zeroed field or default(WSProfileAttributeID) therefore reads as the database attribute.
        /// </summary>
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
        /// <summary>
        /// In this run the value of imProfileCustomN is N plus 24. For example, Custom7 is 31,
        /// Custom1 is 25 and Custom30 is 54.
        /// </summary>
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
        /// <summary>
        /// Values 55 to 59 are left unassigned between Custom30 and the first description member.
        /// </summary>
        imProfileCustom30 = 54,
        /// <summary>
        /// Descriptions exist only for customs 1 to 12, at N plus 59 (for example
        /// Custom7Description is 66), and for 29 and 30, at 72 and 73. So the formula for 1 to 12
        /// does not give the values for 29 and 30.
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
        /// <summary>
        /// Values 74 to 80 are description members for the user, type and class attributes. They
        /// are separate numbers from the attributes they describe; for example, Author is 5 and
        /// AuthorDescription is 74.
        /// </summary>
        imProfileAuthorDescription = 74,
        imProfileOperatorDescription = 75,
        imProfileTypeDescription = 76,
        imProfileClassDescription = 77,
        imProfileSubClassDescription = 78,
        imProfileLastUserDescription = 79,
        imProfileInUseByDescription = 80,
        /// <summary>
        /// After 85 the numbering skips 86 to 88 and then 90 to 95. Custom31 comes back at 96, far
        /// from Custom30 at 54.
        /// </summary>
        imProfileEditTime = 81,
        imProfileExtension = 82,
        imProfileFullText = 83,
        imProfileSubType = 84,
        imProfileEditProfileTime = 85,
        imProfileContainerID = 89,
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
        /// The value 200 is declared between 124 and 125. Order does not change explicit values, so
        /// 200 belongs to the 200 to 202 group used for message dates further down.
        /// </summary>
        imProfileEmailSendTime = 200,
        imProfileOwner = 125,
        imProfileOwnerDescription = 126,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Author = imProfileAuthor,
        CREATE_DATE = imProfileCreateDate,
        CommentID = imProfileComment,
        Custom1 = imProfileCustom1,
        Custom10 = imProfileCustom10,
        Custom10Description = imProfileCustom10Description,
        Custom11 = imProfileCustom11,
        Custom11Description = imProfileCustom11Description,
        Custom12 = imProfileCustom12,
        Custom12Description = imProfileCustom12Description,
        Custom13 = imProfileCustom13,
        Custom14 = imProfileCustom14,
        Custom15 = imProfileCustom15,
        Custom16 = imProfileCustom16,
        Custom17 = imProfileCustom17,
        Custom18 = imProfileCustom18,
        Custom19 = imProfileCustom19,
        Custom1Description = imProfileCustom1Description,
        Custom2 = imProfileCustom2,
        Custom20 = imProfileCustom20,
        Custom21 = imProfileCustom21,
        Custom22 = imProfileCustom22,
        Custom23 = imProfileCustom23,
        Custom24 = imProfileCustom24,
        Custom25 = imProfileCustom25,
        Custom26 = imProfileCustom26,
        Custom27 = imProfileCustom27,
        Custom28 = imProfileCustom28,
        Custom29 = imProfileCustom29,
        Custom29Description = imProfileCustom29Description,
        Custom2Description = imProfileCustom2Description,
        Custom3 = imProfileCustom3,
        Custom30 = imProfileCustom30,
        Custom30Description = imProfileCustom30Description,
        Custom3Description = imProfileCustom3Description,
        Custom4 = imProfileCustom4,
        Custom4Description = imProfileCustom4Description,
        Custom5 = imProfileCustom5,
        Custom5Description = imProfileCustom5Description,
        Custom6 = imProfileCustom6,
        Custom6Description = imProfileCustom6Description,
        Custom7 = imProfileCustom7,
        Custom7Description = imProfileCustom7Description,
        Custom8 = imProfileCustom8,
        Custom8Description = imProfileCustom8Description,
        Custom9 = imProfileCustom9,
        Custom9Description = imProfileCustom9Description,
        DefaultSecurity = imProfileDefaultSecurity,
        DocumentLocalCreationDateID = imProfileCreateDate,
        Document_Type = imProfileType,
        /// <summary>
        /// EmId opens the 300 range, where newly numbered members are given values. These values
        /// are scattered through the alias list rather than grouped in one place.
        /// </summary>
        EmId = 300,
        IW_ACCESSDATE = imProfileAccessTime,
        IW_BASE_DESCR = imProfileDescription,
        IW_COMPANY = imProfileDatabase,
        IW_CREATIONDATE = imProfileCreateDate,
        IW_DESCRIPTION = imProfileDescription,
        IW_DOC_EXT = imProfileExtension,
        IW_DOC_NUM = imProfileDocNum,
        IW_DOC_VER = imProfileVersion,
        IW_EDITDATE = imProfileEditDate,
        IW_FILEMODIFYDATE = imProfileFileModifyDate,
        IW_FILESYSTEMCREATEDDATE = imProfileFileCreateDate,
        IW_FILESYSTEMMODIFYDATE = imProfileFileModifyDate,
        IW_HOMELOCATIONCHECKINDATETIME = 301,
        IW_IWORKSITEMODIFYDATE = imProfileEditDate,
        IW_SIZE = imProfileSize,
        /// <summary>
        /// The value 999 is the highest in the enum and stands apart from every other range used
        /// here.
        /// </summary>
        IW_WORKSPACE_SUBSUBCLASS_NAME = 999,
        Owner = imProfileOwner,
        OwnerDescription = imProfileOwnerDescription,
        PROF_ATTR_AUTHOR = imProfileAuthor,
        PROF_ATTR_CLASS = imProfileClass,
        /// <summary>
        /// PROF_ATTR_CLIENT resolves to imProfileOwner (125), while wsClient further down resolves
        /// to imProfileCustom1 (25). Two members with client-like names therefore carry different
        /// values.
        /// </summary>
        PROF_ATTR_CLIENT = imProfileOwner,
        PROF_ATTR_COMMENT = imProfileComment,
        PROF_ATTR_CUSTOM1 = imProfileCustom1,
        PROF_ATTR_CUSTOM10 = imProfileCustom10,
        PROF_ATTR_CUSTOM10_DESC = imProfileCustom10Description,
        PROF_ATTR_CUSTOM11 = imProfileCustom11,
        PROF_ATTR_CUSTOM11_DESC = imProfileCustom11Description,
        PROF_ATTR_CUSTOM12 = imProfileCustom12,
        PROF_ATTR_CUSTOM12_DESC = imProfileCustom12Description,
        PROF_ATTR_CUSTOM13 = imProfileCustom13,
        PROF_ATTR_CUSTOM14 = imProfileCustom14,
        PROF_ATTR_CUSTOM15 = imProfileCustom15,
        PROF_ATTR_CUSTOM16 = imProfileCustom16,
        PROF_ATTR_CUSTOM17 = imProfileCustom17,
        PROF_ATTR_CUSTOM18 = imProfileCustom18,
        PROF_ATTR_CUSTOM19 = imProfileCustom19,
        PROF_ATTR_CUSTOM1_DESC = imProfileCustom1Description,
        PROF_ATTR_CUSTOM2 = imProfileCustom2,
        PROF_ATTR_CUSTOM20 = imProfileCustom20,
        PROF_ATTR_CUSTOM21 = imProfileCustom21,
        PROF_ATTR_CUSTOM22 = imProfileCustom22,
        PROF_ATTR_CUSTOM23 = imProfileCustom23,
        PROF_ATTR_CUSTOM24 = imProfileCustom24,
        PROF_ATTR_CUSTOM25 = imProfileCustom25,
        PROF_ATTR_CUSTOM26 = imProfileCustom26,
        PROF_ATTR_CUSTOM27 = imProfileCustom27,
        PROF_ATTR_CUSTOM28 = imProfileCustom28,
        PROF_ATTR_CUSTOM2_DESC = imProfileCustom2Description,
        PROF_ATTR_CUSTOM3 = imProfileCustom3,
        PROF_ATTR_CUSTOM3_DESC = imProfileCustom3Description,
        PROF_ATTR_CUSTOM4 = imProfileCustom4,
        PROF_ATTR_CUSTOM4_DESC = imProfileCustom4Description,
        PROF_ATTR_CUSTOM5 = imProfileCustom5,
        PROF_ATTR_CUSTOM5_DESC = imProfileCustom5Description,
        PROF_ATTR_CUSTOM6 = imProfileCustom6,
        PROF_ATTR_CUSTOM6_DESC = imProfileCustom6Description,
        PROF_ATTR_CUSTOM7 = imProfileCustom7,
        PROF_ATTR_CUSTOM7_DESC = imProfileCustom7Description,
        PROF_ATTR_CUSTOM8 = imProfileCustom8,
        PROF_ATTR_CUSTOM8_DESC = imProfileCustom8Description,
        PROF_ATTR_CUSTOM9 = imProfileCustom9,
        PROF_ATTR_CUSTOM9_DESC = imProfileCustom9Description,
        PROF_ATTR_DEFAULT_SECURITY = imProfileDefaultSecurity,
        PROF_ATTR_DESCR = imProfileDescription,
        PROF_ATTR_EXT_CUSTOM29 = imProfileCustom29,
        PROF_ATTR_EXT_CUSTOM29_DESC = imProfileCustom29Description,
        PROF_ATTR_EXT_CUSTOM30 = imProfileCustom30,
        PROF_ATTR_EXT_CUSTOM30_DESC = imProfileCustom30Description,
        PROF_ATTR_OPERATOR = imProfileOperator,
        /// <summary>
        /// This introduces the value 201. Later members such as WPROF_RECEIVED_DATE and
        /// WSPROF_EMAIL_RECEIVED_DATE refer to it by this name, so all of them share the value.
        /// </summary>
        PROF_ATTR_RECEIVED_DATE = 201,
        PROF_ATTR_SENT_DATE = imProfileEmailSendTime,
        PROF_ATTR_SUBCLASSIFICATION = imProfileSubClass,
        PROF_ATTR_SUBCLASS_DESCR = imProfileSubClassDescription,
        /// <summary>
        /// PROF_ATTR_TITLE resolves to imProfileName (4), while IW_TITLE further down resolves to
        /// imProfileDescription (3). The two title names do not name the same attribute.
        /// </summary>
        PROF_ATTR_TITLE = imProfileName,
        WK_AUTHOR = imProfileAuthor,
        WPROF_AUTHOR = imProfileAuthor,
        WPROF_COMMENT = imProfileComment,
        WPROF_CUSTOM1 = imProfileCustom1,
        WPROF_CUSTOM10 = imProfileCustom10,
        WPROF_CUSTOM10ALIAS = imProfileCustom10,
        WPROF_CUSTOM10DESC = imProfileCustom10Description,
        WPROF_CUSTOM11 = imProfileCustom11,
        WPROF_CUSTOM11ALIAS = imProfileCustom11,
        WPROF_CUSTOM11DESC = imProfileCustom11Description,
        WPROF_CUSTOM12 = imProfileCustom12,
        WPROF_CUSTOM12ALIAS = imProfileCustom12,
        WPROF_CUSTOM12DESC = imProfileCustom12Description,
        WPROF_CUSTOM13 = imProfileCustom13,
        WPROF_CUSTOM14 = imProfileCustom14,
        WPROF_CUSTOM15 = imProfileCustom15,
        WPROF_CUSTOM16 = imProfileCustom16,
        WPROF_CUSTOM17 = imProfileCustom17,
        WPROF_CUSTOM18 = imProfileCustom18,
        WPROF_CUSTOM19 = imProfileCustom19,
        WPROF_CUSTOM1ALIAS = imProfileCustom1,
        WPROF_CUSTOM1DESC = imProfileCustom1Description,
        WPROF_CUSTOM2 = imProfileCustom2,
        WPROF_CUSTOM20 = imProfileCustom20,
        WPROF_CUSTOM21 = imProfileCustom21,
        WPROF_CUSTOM22 = imProfileCustom22,
        WPROF_CUSTOM23 = imProfileCustom23,
        WPROF_CUSTOM24 = imProfileCustom24,
        WPROF_CUSTOM25 = imProfileCustom25,
        WPROF_CUSTOM26 = imProfileCustom26,
        WPROF_CUSTOM27 = imProfileCustom27,
        WPROF_CUSTOM28 = imProfileCustom28,
        WPROF_CUSTOM29 = imProfileCustom29,
        WPROF_CUSTOM29ALIAS = imProfileCustom29,
        WPROF_CUSTOM29DESC = imProfileCustom29Description,
        WPROF_CUSTOM2ALIAS = imProfileCustom2,
        WPROF_CUSTOM2DESC = imProfileCustom2Description,
        WPROF_CUSTOM3 = imProfileCustom3,
        WPROF_CUSTOM30 = imProfileCustom30,
        WPROF_CUSTOM30ALIAS = imProfileCustom30,
        WPROF_CUSTOM30DESC = imProfileCustom30Description,
        WPROF_CUSTOM3ALIAS = imProfileCustom3,
        WPROF_CUSTOM3DESC = imProfileCustom3Description,
        WPROF_CUSTOM4 = imProfileCustom4,
        WPROF_CUSTOM4ALIAS = imProfileCustom4,
        WPROF_CUSTOM4DESC = imProfileCustom4Description,
        WPROF_CUSTOM5 = imProfileCustom5,
        WPROF_CUSTOM5ALIAS = imProfileCustom5,
        WPROF_CUSTOM5DESC = imProfileCustom5Description,
        WPROF_CUSTOM6 = imProfileCustom6,
        WPROF_CUSTOM6ALIAS = imProfileCustom6,
        WPROF_CUSTOM6DESC = imProfileCustom6Description,
        WPROF_CUSTOM7 = imProfileCustom7,
        WPROF_CUSTOM7ALIAS = imProfileCustom7,
        WPROF_CUSTOM7DESC = imProfileCustom7Description,
        WPROF_CUSTOM8 = imProfileCustom8,
        WPROF_CUSTOM8ALIAS = imProfileCustom8,
        WPROF_CUSTOM8DESC = imProfileCustom8Description,
        WPROF_CUSTOM9 = imProfileCustom9,
        WPROF_CUSTOM9ALIAS = imProfileCustom9,
        WPROF_CUSTOM9DESC = imProfileCustom9Description,
        WPROF_CUSTOM_DESCR1 = imProfileCustom1Description,
        WPROF_CUSTOM_DESCR10 = imProfileCustom10Description,
        WPROF_CUSTOM_DESCR11 = imProfileCustom11Description,
        WPROF_CUSTOM_DESCR12 = imProfileCustom12Description,
        /// <summary>
        /// The base members have descriptions only for customs 1 to 12, 29 and 30. So
        /// WPROF_CUSTOM_DESCR13 to 28 take new values 302 to 317; for example, DESCR20 is 309.
        /// </summary>
        WPROF_CUSTOM_DESCR13 = 302,
        WPROF_CUSTOM_DESCR14 = 303,
        WPROF_CUSTOM_DESCR15 = 304,
        WPROF_CUSTOM_DESCR16 = 305,
        WPROF_CUSTOM_DESCR17 = 306,
        WPROF_CUSTOM_DESCR18 = 307,
        WPROF_CUSTOM_DESCR19 = 308,
        WPROF_CUSTOM_DESCR2 = imProfileCustom2Description,
        WPROF_CUSTOM_DESCR20 = 309,
        WPROF_CUSTOM_DESCR21 = 310,
        WPROF_CUSTOM_DESCR22 = 311,
        WPROF_CUSTOM_DESCR23 = 312,
        WPROF_CUSTOM_DESCR24 = 313,
        WPROF_CUSTOM_DESCR25 = 314,
        WPROF_CUSTOM_DESCR26 = 315,
        WPROF_CUSTOM_DESCR27 = 316,
        WPROF_CUSTOM_DESCR28 = 317,
        WPROF_CUSTOM_DESCR29 = imProfileCustom29Description,
        WPROF_CUSTOM_DESCR3 = imProfileCustom3Description,
        WPROF_CUSTOM_DESCR30 = imProfileCustom30Description,
        WPROF_CUSTOM_DESCR4 = imProfileCustom4Description,
        WPROF_CUSTOM_DESCR5 = imProfileCustom5Description,
        WPROF_CUSTOM_DESCR6 = imProfileCustom6Description,
        WPROF_CUSTOM_DESCR7 = imProfileCustom7Description,
        WPROF_CUSTOM_DESCR8 = imProfileCustom8Description,
        WPROF_CUSTOM_DESCR9 = imProfileCustom9Description,
        WPROF_DBNAME = imProfileDatabase,
        WPROF_DEFAULT_SECURITY = imProfileDefaultSecurity,
        WPROF_DEFSEC = imProfileDefaultSecurity,
        WPROF_DESCRIPTION = imProfileDescription,
        WPROF_DOCCLASS = imProfileClass,
        WPROF_DOCNAME = imProfileName,
        WPROF_DOC_SUBCLASS_DESCR = imProfileSubClassDescription,
        WPROF_OPERATOR = imProfileOperator,
        WPROF_OWNER = imProfileOwner,
        WPROF_OWNER_DESCRIPTION = imProfileOwnerDescription,
        /// <summary>
        /// One alias may point at another. This member resolves through PROF_ATTR_RECEIVED_DATE to
        /// 201, and C# accepts such chains as long as they never loop back on themselves.
        /// </summary>
        WPROF_RECEIVED_DATE = PROF_ATTR_RECEIVED_DATE,
        WPROF_SENT_DATE = imProfileEmailSendTime,
        WPROF_SUBCLASS = imProfileSubClass,
        WPROF_SUBCLASS_DESCRIPTION = imProfileSubClassDescription,
        WSATTRID_CUSTOM1 = imProfileCustom1,
        WSATTRID_CUSTOM10 = imProfileCustom10,
        WSATTRID_CUSTOM10_DESCRIPTION = imProfileCustom10Description,
        WSATTRID_CUSTOM11 = imProfileCustom11,
        WSATTRID_CUSTOM11_DESCRIPTION = imProfileCustom11Description,
        WSATTRID_CUSTOM12 = imProfileCustom12,
        WSATTRID_CUSTOM12_DESCRIPTION = imProfileCustom12Description,
        WSATTRID_CUSTOM13 = imProfileCustom13,
        WSATTRID_CUSTOM14 = imProfileCustom14,
        WSATTRID_CUSTOM15 = imProfileCustom15,
        WSATTRID_CUSTOM16 = imProfileCustom16,
        WSATTRID_CUSTOM1_DESCRIPTION = imProfileCustom1Description,
        WSATTRID_CUSTOM2 = imProfileCustom2,
        WSATTRID_CUSTOM29 = imProfileCustom29,
        WSATTRID_CUSTOM29_DESCRIPTION = imProfileCustom29Description,
        WSATTRID_CUSTOM2_DESCRIPTION = imProfileCustom2Description,
        WSATTRID_CUSTOM3 = imProfileCustom3,
        WSATTRID_CUSTOM30 = imProfileCustom30,
        WSATTRID_CUSTOM30_DESCRIPTION = imProfileCustom30Description,
        WSATTRID_CUSTOM3_DESCRIPTION = imProfileCustom3Description,
        WSATTRID_CUSTOM4 = imProfileCustom4,
        WSATTRID_CUSTOM4_DESCRIPTION = imProfileCustom4Description,
        WSATTRID_CUSTOM5 = imProfileCustom5,
        WSATTRID_CUSTOM5_DESCRIPTION = imProfileCustom5Description,
        WSATTRID_CUSTOM6 = imProfileCustom6,
        WSATTRID_CUSTOM6_DESCRIPTION = imProfileCustom6Description,
        WSATTRID_CUSTOM7 = imProfileCustom7,
        WSATTRID_CUSTOM7_DESCRIPTION = imProfileCustom7Description,
        WSATTRID_CUSTOM8 = imProfileCustom8,
        WSATTRID_CUSTOM8_DESCRIPTION = imProfileCustom8Description,
        WSATTRID_CUSTOM9 = imProfileCustom9,
        WSATTRID_CUSTOM9_DESCRIPTION = imProfileCustom9Description,
        /// <summary>
        /// These names attach a kind to custom fields 25 to 28 (BOOL), 21 to 24 (DATE) and 17 to 20
        /// (LONG). The enum stores only the numbers 41 to 52, so the kind exists only in the member
        /// names.
        /// </summary>
        WSATTRID_CUSTOM_BOOL25 = imProfileCustom25,
        WSATTRID_CUSTOM_BOOL26 = imProfileCustom26,
        WSATTRID_CUSTOM_BOOL27 = imProfileCustom27,
        WSATTRID_CUSTOM_BOOL28 = imProfileCustom28,
        WSATTRID_CUSTOM_DATE21 = imProfileCustom21,
        WSATTRID_CUSTOM_DATE22 = imProfileCustom22,
        WSATTRID_CUSTOM_DATE23 = imProfileCustom23,
        WSATTRID_CUSTOM_DATE24 = imProfileCustom24,
        WSATTRID_CUSTOM_LONG17 = imProfileCustom17,
        WSATTRID_CUSTOM_LONG18 = imProfileCustom18,
        WSATTRID_CUSTOM_LONG19 = imProfileCustom19,
        WSATTRID_CUSTOM_LONG20 = imProfileCustom20,
        WSATTRID_DATABASE_NAME = imProfileDatabase,
        WSATTRID_DEFAULT_SECURITY = imProfileDefaultSecurity,
        WSATTRID_OWNER = imProfileOwner,
        WSATTRID_OWNER_DESC = imProfileOwnerDescription,
        WSATTRID_SUBCLASS = imProfileSubClass,
        WSATTRID_SUBCLASS_DESC = imProfileSubClassDescription,
        /// <summary>
        /// WSA_MATTER_UDFCHARN maps to imProfileCustomN for N from 1 to 18. For example, UDFCHAR12
        /// is 36.
        /// </summary>
        WSA_MATTER_UDFCHAR1 = imProfileCustom1,
        WSA_MATTER_UDFCHAR10 = imProfileCustom10,
        WSA_MATTER_UDFCHAR11 = imProfileCustom11,
        WSA_MATTER_UDFCHAR12 = imProfileCustom12,
        WSA_MATTER_UDFCHAR13 = imProfileCustom13,
        WSA_MATTER_UDFCHAR14 = imProfileCustom14,
        WSA_MATTER_UDFCHAR15 = imProfileCustom15,
        WSA_MATTER_UDFCHAR16 = imProfileCustom16,
        WSA_MATTER_UDFCHAR17 = imProfileCustom17,
        WSA_MATTER_UDFCHAR18 = imProfileCustom18,
        WSA_MATTER_UDFCHAR2 = imProfileCustom2,
        WSA_MATTER_UDFCHAR3 = imProfileCustom3,
        WSA_MATTER_UDFCHAR4 = imProfileCustom4,
        WSA_MATTER_UDFCHAR5 = imProfileCustom5,
        WSA_MATTER_UDFCHAR6 = imProfileCustom6,
        WSA_MATTER_UDFCHAR7 = imProfileCustom7,
        WSA_MATTER_UDFCHAR8 = imProfileCustom8,
        WSA_MATTER_UDFCHAR9 = imProfileCustom9,
        WSPROF_AUTHOR = imProfileAuthor,
        WSPROF_CLASS = imProfileClass,
        WSPROF_DATE_MODIFIED = imProfileEditDate,
        WSPROF_DB_NAME = imProfileDatabase,
        WSPROF_DESC_TEXT = imProfileDescription,
        WSPROF_DMSDOCNUM_DEFAULT_SECURITY = imProfileDefaultSecurity,
        WSPROF_EMAIL_AUTHOR = imProfileAuthor,
        /// <summary>
        /// CC (318), FROM (319) and TO (320) get new numbers here. The ws aliases for these fields
        /// near the end of the enum point back at them.
        /// </summary>
        WSPROF_EMAIL_CC = 318,
        WSPROF_EMAIL_CLASS = imProfileClass,
        WSPROF_EMAIL_CREATE_DATE = imProfileCreateDate,
        WSPROF_EMAIL_CUSTOM1 = imProfileCustom1,
        WSPROF_EMAIL_CUSTOM30 = imProfileCustom30,
        WSPROF_EMAIL_DATABASE = imProfileDatabase,
        WSPROF_EMAIL_DOCUMENT_NUMBER = imProfileDocNum,
        WSPROF_EMAIL_EDIT_DATE = imProfileEditDate,
        WSPROF_EMAIL_EXTENSION = imProfileExtension,
        WSPROF_EMAIL_FROM = 319,
        WSPROF_EMAIL_HAS_ATTACHMENT = imProfileHasAttachment,
        WSPROF_EMAIL_IN_USE_BY = imProfileInUseBy,
        WSPROF_EMAIL_IS_CHECKED_OUT = imProfileCheckedOut,
        WSPROF_EMAIL_IS_HIPAA = imProfileHipaaCompliant,
        WSPROF_EMAIL_IS_IN_USE = imProfileInUse,
        WSPROF_EMAIL_LAST_USER = imProfileLastUser,
        WSPROF_EMAIL_NAME = imProfileName,
        WSPROF_EMAIL_OPERATOR = imProfileOperator,
        WSPROF_EMAIL_RECEIVED_DATE = PROF_ATTR_RECEIVED_DATE,
        WSPROF_EMAIL_SENT_DATE = imProfileEmailSendTime,
        WSPROF_EMAIL_SIZE = imProfileSize,
        WSPROF_EMAIL_TO = 320,
        /// <summary>
        /// WSPROF_EMAIL_TYPIST and WSPROF_EMAIL_OPERATOR both resolve to imProfileOperator (6).
        /// </summary>
        WSPROF_EMAIL_TYPIST = imProfileOperator,
        WSPROF_EMAIL_VERSION = imProfileVersion,
        WSPROF_FOLDER_DEFAULT_SECURITY = imProfileDefaultSecurity,
        WSPROF_NAME = imProfileName,
        WSPROF_PROFILE_SUBTYPE = imProfileSubType,
        WSPROF_SECURITY_IN_USE_BY_DESC = imProfileInUseByDescription,
        WSPROP_SUBCLASS = imProfileSubClass,
        /// <summary>
        /// WSP_ACTIVITY_DATE introduces 321. The imProfile and ws activity-date aliases below reuse
        /// it.
        /// </summary>
        WSP_ACTIVITY_DATE = 321,
        WSP_AUTHOR = imProfileAuthor,
        WSP_AUTHOR_DESCRIPTION = imProfileAuthorDescription,
        WSP_CDATE = imProfileCreateDate,
        WSP_CLASS = imProfileClass,
        WSP_CLASS_DESCRIPTION = imProfileClassDescription,
        WSP_COMMENT = imProfileComment,
        WSP_CREATE_DATE = imProfileCreateDate,
        WSP_CUSTOM1 = imProfileCustom1,
        WSP_CUSTOM1_DESCRIPTION = imProfileCustom1Description,
        WSP_CUSTOM2 = imProfileCustom2,
        WSP_CUSTOM3 = imProfileCustom3,
        WSP_DATABASE = imProfileDatabase,
        WSP_DEFAULT_SECURITY = imProfileDefaultSecurity,
        WSP_DESCRIPTION = imProfileDescription,
        WSP_DOCNUM = imProfileDocNum,
        WSP_DOCUMENT_NUMBER = imProfileDocNum,
        WSP_EDATE = imProfileEditDate,
        WSP_EDIT_DATE = imProfileEditDate,
        WSP_EDIT_PROFILE_DATE = imProfileEditProfileTime,
        WSP_FILE_CREATE_DATE = imProfileFileCreateDate,
        WSP_FILE_EDIT_DATE = imProfileFileModifyDate,
        WSP_HASATTACHMENT = imProfileHasAttachment,
        WSP_HAS_ATTACHMENT = imProfileHasAttachment,
        WSP_INDEXABLE = imProfileIndexable,
        WSP_IN_USE = imProfileInUse,
        WSP_IN_USE_BY = imProfileInUseBy,
        WSP_IS_CHECKED_OUT = imProfileCheckedOut,
        WSP_IS_EXTERNAL = imProfileIsExternal,
        WSP_IS_EXTERNAL_AS_NORMAL = imProfileExternalAsNormal,
        WSP_IS_HIPAA = imProfileHipaaCompliant,
        WSP_LAST_USER = imProfileLastUser,
        WSP_LOCATION = imProfileLocation,
        WSP_MESSAGEID = imProfileMessageUniqueID,
        WSP_NAME = imProfileName,
        WSP_OPERATOR = imProfileOperator,
        WSP_OPERATOR_DESCRIPTION = imProfileOperatorDescription,
        WSP_RETAIN_DAYS = imProfileRetainDays,
        /// <summary>
        /// The numbers 322 to 352 follow declaration order, which sorts the suffixes as text. So
        /// WSP_SEARCHSTR1 is 334, STR10 is 335 and STR2 is 342, and a member's number cannot be
        /// worked out from its suffix.
        /// </summary>
        WSP_SEARCHDATE1 = 322,
        WSP_SEARCHDATE2 = 323,
        WSP_SEARCHDATE3 = 324,
        WSP_SEARCHDATE4 = 325,
        WSP_SEARCHDBL1 = 326,
        WSP_SEARCHDBL2 = 327,
        WSP_SEARCHDBL3 = 328,
        WSP_SEARCHDBL4 = 329,
        WSP_SEARCHINT1 = 330,
        WSP_SEARCHINT2 = 331,
        WSP_SEARCHINT3 = 332,
        WSP_SEARCHINT4 = 333,
        WSP_SEARCHSTR1 = 334,
        WSP_SEARCHSTR10 = 335,
        WSP_SEARCHSTR11 = 336,
        WSP_SEARCHSTR12 = 337,
        WSP_SEARCHSTR13 = 338,
        WSP_SEARCHSTR14 = 339,
        WSP_SEARCHSTR15 = 340,
        WSP_SEARCHSTR16 = 341,
        WSP_SEARCHSTR2 = 342,
        WSP_SEARCHSTR29 = 343,
        WSP_SEARCHSTR3 = 344,
        WSP_SEARCHSTR30 = 345,
        WSP_SEARCHSTR31 = 346,
        WSP_SEARCHSTR4 = 347,
        WSP_SEARCHSTR5 = 348,
        WSP_SEARCHSTR6 = 349,
        WSP_SEARCHSTR7 = 350,
        WSP_SEARCHSTR8 = 351,
        WSP_SEARCHSTR9 = 352,
        WSP_SECURITY = imProfileDefaultSecurity,
        WSP_SENTDATE = imProfileEmailSendTime,
        WSP_SIZE = imProfileSize,
        WSP_SUBCLASS = imProfileSubClass,
        WSP_SUBTYPE = imProfileSubType,
        WSP_SUB_CLASS = imProfileSubClass,
        WSP_SUB_CLASS_DESCRIPTION = imProfileSubClassDescription,
        WSP_TYPE = imProfileType,
        WSP_TYPE_DESCRIPTION = imProfileTypeDescription,
        WSP_VERSION = imProfileVersion,
        /// <summary>
        /// The WSProfileAttrID members mostly use a block of new values from 500 to 546. Database,
        /// Number, Owner, OwnerDescription, Size and Version instead reuse the low base values. For
        /// example, WSProfileAttrIDDescription is 500, not imProfileDescription's 3.
        /// </summary>
        WSProfileAttrIDAccessLocalDate = 517,
        WSProfileAttrIDAccessUTCDate = 518,
        WSProfileAttrIDActivityDate = 510,
        WSProfileAttrIDActivityType = 509,
        WSProfileAttrIDAge = 525,
        WSProfileAttrIDAuthorAge = 526,
        WSProfileAttrIDCheckOutIfOpen = 531,
        WSProfileAttrIDCreationDate = 504,
        WSProfileAttrIDCreationLocalDate = 513,
        WSProfileAttrIDCreationTime = 505,
        WSProfileAttrIDCreationUTCDate = 514,
        WSProfileAttrIDDatabase = imProfileDatabase,
        WSProfileAttrIDDeleteProfile = 530,
        WSProfileAttrIDDescription = 500,
        WSProfileAttrIDDocWillSave = 537,
        WSProfileAttrIDDocWillSaveAlways = 538,
        WSProfileAttrIDDocWillSaveAs = 539,
        WSProfileAttrIDDocWillSaveAsAlways = 540,
        WSProfileAttrIDDocumentAge = 527,
        WSProfileAttrIDDocumentLocalDate = 521,
        WSProfileAttrIDDocumentSize = 508,
        WSProfileAttrIDEditor = 512,
        WSProfileAttrIDHasPhysicalLocation = 541,
        WSProfileAttrIDHasProperties = 545,
        WSProfileAttrIDHasVersions = 534,
        WSProfileAttrIDIsAttachment = 536,
        WSProfileAttrIDIsDaldaTia = 533,
        WSProfileAttrIDIsVersion = 535,
        WSProfileAttrIDLastModifyDate = 502,
        WSProfileAttrIDLastModifyTime = 503,
        WSProfileAttrIDMetadataUpdated = 546,
        WSProfileAttrIDModifiedLocalDate = 515,
        WSProfileAttrIDModifiedUTCDate = 516,
        WSProfileAttrIDModifyDate = 501,
        WSProfileAttrIDNumber = imProfileDocNum,
        WSProfileAttrIDOriginalLocalDate = 522,
        WSProfileAttrIDOriginalModLocalDate = 523,
        WSProfileAttrIDOutdatedVersion = 544,
        WSProfileAttrIDOwner = imProfileOwner,
        WSProfileAttrIDOwnerDescription = imProfileOwnerDescription,
        WSProfileAttrIDPrivateVersion = 532,
        WSProfileAttrIDProfileCheckedOut = 507,
        WSProfileAttrIDProfileLastModifiedDate = 506,
        WSProfileAttrIDReceivedDate = 511,
        WSProfileAttrIDRetentionDate = 524,
        WSProfileAttrIDSelect = 529,
        WSProfileAttrIDSize = imProfileSize,
        WSProfileAttrIDSystemWideRestrictRead = 542,
        WSProfileAttrIDSystemWideRestrictWrite = 543,
        WSProfileAttrIDVersion = imProfileVersion,
        WSProfileAttrIDVersionAge = 528,
        WSProfileAttrIDVersionLocalDate = 519,
        WSProfileAttrIDVersionUTCDate = 520,
        WS_ATTR_CHECKOUT_USER_NAME = imProfileInUseBy,
        WS_ATTR_VERSION_COMMENT = imProfileComment,
        WS_FIELD_ID_ATTRIBUTE_AUTHOR = imProfileAuthor,
        WS_FIELD_ID_ATTRIBUTE_COMMENT = imProfileComment,
        WS_FIELD_ID_ATTRIBUTE_CREATED = imProfileCreateDate,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM1 = imProfileCustom1,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM20 = imProfileCustom20,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM21 = imProfileCustom21,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM24 = imProfileCustom24,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM25 = imProfileCustom25,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM28 = imProfileCustom28,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM29 = imProfileCustom29,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM30 = imProfileCustom30,
        WS_FIELD_ID_ATTRIBUTE_CUSTOM31 = imProfileCustom31,
        WS_FIELD_ID_ATTRIBUTE_DATABASE = imProfileDatabase,
        WS_FIELD_ID_ATTRIBUTE_DEFSECURITY = imProfileDefaultSecurity,
        WS_FIELD_ID_ATTRIBUTE_DOCNUM = imProfileDocNum,
        WS_FIELD_ID_ATTRIBUTE_EDITED = imProfileEditDate,
        WS_FIELD_ID_ATTRIBUTE_EXTENSION = imProfileExtension,
        WS_FIELD_ID_ATTRIBUTE_FILE_CREATED_DATE = imProfileFileCreateDate,
        WS_FIELD_ID_ATTRIBUTE_FILE_REVISED_DATE = imProfileFileModifyDate,
        WS_FIELD_ID_ATTRIBUTE_MSG_ID = imProfileMessageUniqueID,
        WS_FIELD_ID_ATTRIBUTE_NAME = imProfileName,
        WS_FIELD_ID_ATTRIBUTE_OP = imProfileOperator,
        WS_FIELD_ID_ATTRIBUTE_REVISE_PROFILE = imProfileEditProfileTime,
        WS_FIELD_ID_ATTRIBUTE_SCLASS = imProfileSubClass,
        WS_FIELD_ID_ATTRIBUTE_SENT_DATE = imProfileEmailSendTime,
        WS_FIELD_ID_ATTRIBUTE_SIZE = imProfileSize,
        WS_FIELD_ID_ATTRIBUTE_SUBCLASS = imProfileSubClass,
        WS_FIELD_ID_ATTRIBUTE_TYPE = imProfileType,
        WS_FIELD_ID_ATTRIBUTE_VERSION = imProfileVersion,
        imCreationDate = imProfileCreateDate,
        imDescription = imProfileDescription,
        imDocNum = imProfileDocNum,
        imModificationDate = imProfileEditDate,
        /// <summary>
        /// Both activity-date names in the imProfile family resolve to 321 through
        /// WSP_ACTIVITY_DATE.
        /// </summary>
        imProfileActivityDate = WSP_ACTIVITY_DATE,
        imProfileAuthorDesc = imProfileAuthorDescription,
        imProfileCheckedout = imProfileCheckedOut,
        imProfileCheckoutDate = imProfileCheckoutWhen,
        imProfileClassDesc = imProfileClassDescription,
        /// <summary>
        /// Customs 34 to 44 take the new values 353 to 360, and only eight of those customs are
        /// listed. None of these values is close to Custom31 at 96.
        /// </summary>
        imProfileCustom34 = 353,
        imProfileCustom35 = 354,
        imProfileCustom36 = 355,
        imProfileCustom38 = 356,
        imProfileCustom39 = 357,
        imProfileCustom42 = 358,
        imProfileCustom43 = 359,
        imProfileCustom44 = 360,
        imProfileEditProfileDate = imProfileEditProfileTime,
        imProfileFileEditDate = imProfileFileModifyDate,
        imProfileHIPAA = imProfileHipaaCompliant,
        imProfileInUseByDesc = imProfileInUseByDescription,
        imProfileIsExternalAsNormal = imProfileExternalAsNormal,
        imProfileIsInUse = imProfileInUse,
        imProfileLastEditDate = imProfileEditDate,
        imProfileLastUserDesc = imProfileLastUserDescription,
        imProfileLegalHold = 361,
        imProfileLocalFileCreationDate = imProfileFileCreateDate,
        imProfileLocalFileLastUpdatedDate = imProfileFileModifyDate,
        imProfileMessageID = imProfileMessageUniqueID,
        imProfileNumber = imProfileDocNum,
        imProfileOperatorDesc = imProfileOperatorDescription,
        imProfileRelated = imProfileIsRelated,
        imProfileSentDate = imProfileEmailSendTime,
        imProfileSubClassDesc = imProfileSubClassDescription,
        imProfileTypeDesc = imProfileTypeDescription,
        imProfileactivity_date = WSP_ACTIVITY_DATE,
        /// <summary>
        /// The lower-case imProfile names from here mix new values in the 362 to 376 range with
        /// aliases of the base members, with both kinds alphabetised together.
        /// </summary>
        imProfilealias = 362,
        imProfilealtFCDate = 363,
        imProfileauthor = imProfileAuthor,
        imProfileauthor_description = imProfileAuthorDescription,
        imProfilecheckout_comments = imProfileCheckoutComments,
        imProfilecheckout_date = imProfileCheckoutWhen,
        imProfilecheckout_due_date = imProfileCheckoutDueDate,
        imProfilecheckout_path = imProfileCheckoutPath,
        imProfileclass = imProfileClass,
        imProfileclass_description = imProfileClassDescription,
        imProfilecomment = imProfileComment,
        imProfilecompoundDocumentShortCutIDs = 364,
        imProfilecontainer_id = imProfileContainerID,
        imProfilecreatedate = imProfileCreateDate,
        imProfilecreateprofiletime = 365,
        imProfilecustom1 = imProfileCustom1,
        imProfilecustom10 = imProfileCustom10,
        imProfilecustom10_description = imProfileCustom10Description,
        imProfilecustom11 = imProfileCustom11,
        imProfilecustom11_description = imProfileCustom11Description,
        imProfilecustom12 = imProfileCustom12,
        imProfilecustom12_description = imProfileCustom12Description,
        imProfilecustom13 = imProfileCustom13,
        imProfilecustom14 = imProfileCustom14,
        imProfilecustom15 = imProfileCustom15,
        imProfilecustom16 = imProfileCustom16,
        imProfilecustom17 = imProfileCustom17,
        imProfilecustom18 = imProfileCustom18,
        imProfilecustom19 = imProfileCustom19,
        imProfilecustom1_description = imProfileCustom1Description,
        imProfilecustom2 = imProfileCustom2,
        imProfilecustom20 = imProfileCustom20,
        imProfilecustom21 = imProfileCustom21,
        imProfilecustom22 = imProfileCustom22,
        imProfilecustom23 = imProfileCustom23,
        imProfilecustom24 = imProfileCustom24,
        imProfilecustom25 = imProfileCustom25,
        imProfilecustom26 = imProfileCustom26,
        imProfilecustom27 = imProfileCustom27,
        imProfilecustom28 = imProfileCustom28,
        imProfilecustom29 = imProfileCustom29,
        imProfilecustom29_description = imProfileCustom29Description,
        imProfilecustom2_description = imProfileCustom2Description,
        imProfilecustom3 = imProfileCustom3,
        imProfilecustom30 = imProfileCustom30,
        imProfilecustom30_description = imProfileCustom30Description,
        imProfilecustom31 = imProfileCustom31,
        imProfilecustom3_description = imProfileCustom3Description,
        imProfilecustom4 = imProfileCustom4,
        imProfilecustom4_description = imProfileCustom4Description,
        imProfilecustom5 = imProfileCustom5,
        imProfilecustom5_description = imProfileCustom5Description,
        imProfilecustom6 = imProfileCustom6,
        imProfilecustom6_description = imProfileCustom6Description,
        imProfilecustom7 = imProfileCustom7,
        imProfilecustom7_description = imProfileCustom7Description,
        imProfilecustom8 = imProfileCustom8,
        imProfilecustom8_description = imProfileCustom8Description,
        imProfilecustom9 = imProfileCustom9,
        imProfilecustom9_description = imProfileCustom9Description,
        imProfiledatabase = imProfileDatabase,
        imProfiledefaultsecurity = imProfileDefaultSecurity,
        imProfiledocnumber = imProfileDocNum,
        imProfileeditdate = imProfileEditDate,
        imProfileeditprofiletime = imProfileEditProfileTime,
        imProfileextension = imProfileExtension,
        imProfilefilecreatedate = imProfileFileCreateDate,
        imProfilefileeditdate = imProfileFileModifyDate,
        imProfilefileextended_size = 366,
        imProfilefilemodifyn = imProfileFileModifyDate,
        imProfilegroup = 367,
        imProfilehas_attachment = imProfileHasAttachment,
        imProfilehas_email = 368,
        imProfileiManRelationships = 369,
        imProfilein_use_by = imProfileInUseBy,
        imProfilein_use_by_description = imProfileInUseByDescription,
        imProfileindexable = imProfileIndexable,
        imProfileis_archived = imProfileArchived,
        imProfileis_checked_out = imProfileCheckedOut,
        imProfileis_declared = imProfileDeclared,
        imProfileis_external = imProfileIsExternal,
        imProfileis_hipaa = imProfileHipaaCompliant,
        imProfileis_in_use = imProfileInUse,
        imProfileis_restorable = imProfileRestorable,
        imProfilelast_user = imProfileLastUser,
        imProfilelast_user_description = imProfileLastUserDescription,
        imProfilelocation = imProfileLocation,
        imProfilemessage_hasattachments = 370,
        imProfilemessage_read = 371,
        imProfilemessage_sent = 372,
        /// <summary>
        /// imProfilename resolves to imProfileDescription (3), while imProfileName is 4. C# treats
        /// the two names as separate because they differ in case. Enum.Parse with ignoreCase set
        /// could return either one, so the two must not be mixed.
        /// </summary>
        imProfilename = imProfileDescription,
        imProfilenetnode = imProfileNetNode,
        imProfileoperator = imProfileOperator,
        imProfileoperator_description = imProfileOperatorDescription,
        imProfileretain_days = imProfileRetainDays,
        imProfilesendDate = imProfileEmailSendTime,
        imProfilesize = imProfileSize,
        imProfilesubclass = imProfileSubClass,
        imProfilesubclass_description = imProfileSubClassDescription,
        imProfiletype = imProfileType,
        imProfiletype_description = imProfileTypeDescription,
        imProfileversion = imProfileVersion,
        imProfilexdoc_linkmaterialization = 373,
        imProfilexdoc_linkmaterializationreceiveddate = 374,
        imProfilexdocmessageid = imProfileMessageUniqueID,
        imProfilexdocshidden = 375,
        imProfilexdocshidden2 = 376,
        nAuthorDesc = imProfileAuthorDescription,
        nComment = imProfileComment,
        nCustom10 = imProfileCustom10,
        nCustom10Description = imProfileCustom10Description,
        nCustom11 = imProfileCustom11,
        nCustom11Description = imProfileCustom11Description,
        nCustom12 = imProfileCustom12,
        nCustom12Description = imProfileCustom12Description,
        nCustom13 = imProfileCustom13,
        nCustom14 = imProfileCustom14,
        nCustom15 = imProfileCustom15,
        nCustom16 = imProfileCustom16,
        nCustom17 = imProfileCustom17,
        nCustom18 = imProfileCustom18,
        nCustom19 = imProfileCustom19,
        nCustom1Description = imProfileCustom1Description,
        nCustom20 = imProfileCustom20,
        nCustom21 = imProfileCustom21,
        nCustom22 = imProfileCustom22,
        nCustom23 = imProfileCustom23,
        nCustom24 = imProfileCustom24,
        nCustom25 = imProfileCustom25,
        nCustom26 = imProfileCustom26,
        nCustom27 = imProfileCustom27,
        nCustom28 = imProfileCustom28,
        nCustom29 = imProfileCustom29,
        nCustom29Description = imProfileCustom29Description,
        nCustom2Description = imProfileCustom2Description,
        nCustom3 = imProfileCustom3,
        nCustom30 = imProfileCustom30,
        nCustom30Description = imProfileCustom30Description,
        nCustom3Description = imProfileCustom3Description,
        nCustom4 = imProfileCustom4,
        nCustom4Description = imProfileCustom4Description,
        nCustom5 = imProfileCustom5,
        nCustom5Description = imProfileCustom5Description,
        nCustom6 = imProfileCustom6,
        nCustom6Description = imProfileCustom6Description,
        nCustom7 = imProfileCustom7,
        nCustom7Description = imProfileCustom7Description,
        nCustom8 = imProfileCustom8,
        nCustom8Description = imProfileCustom8Description,
        nCustom9 = imProfileCustom9,
        nCustom9Description = imProfileCustom9Description,
        nOperatorDesc = imProfileOperatorDescription,
        prof_dbname = imProfileDatabase,
        prof_docSubject = imProfileDescription,
        prof_docextension = imProfileExtension,
        prof_docname = imProfileName,
        prof_docnum = imProfileDocNum,
        prof_size = imProfileSize,
        prof_versnum = imProfileVersion,
        /// <summary>
        /// The ws aliases from here to wsVisible mostly reuse base values. Members such as
        /// wsAuthorizationTime (377) and wsComponentClassId (378) add new numbers between 377 and
        /// 391.
        /// </summary>
        wsActivityDate = WSP_ACTIVITY_DATE,
        wsActivityDateAttribute = WSP_ACTIVITY_DATE,
        wsAuthor = imProfileAuthor,
        wsAuthorAttribute = imProfileAuthor,
        wsAuthorDescriptionAttribute = imProfileAuthorDescription,
        wsAuthorId = imProfileAuthor,
        wsAuthorNameId = imProfileAuthorDescription,
        wsAuthorizationTime = 377,
        wsCC = WSPROF_EMAIL_CC,
        wsCheckedOutAttribute = imProfileCheckedOut,
        wsClass = imProfileClass,
        wsClassAttribute = imProfileClass,
        /// <summary>
        /// wsClient and wsMatter resolve to custom 1 (25) and custom 2 (26), and their Name forms
        /// resolve to the matching descriptions, 60 and 61.
        /// </summary>
        wsClient = imProfileCustom1,
        wsClientName = imProfileCustom1Description,
        wsComment = imProfileComment,
        wsComponentClassId = 378,
        wsComponentGroupId = 379,
        wsContainer = imProfileContainerID,
        wsCreateDate = imProfileCreateDate,
        wsCreateDateAttribute = imProfileCreateDate,
        wsCreateDateId = imProfileCreateDate,
        wsCustom1 = imProfileCustom1,
        wsCustom10 = imProfileCustom10,
        wsCustom11 = imProfileCustom11,
        wsCustom12 = imProfileCustom12,
        wsCustom13 = imProfileCustom13,
        wsCustom14 = imProfileCustom14,
        wsCustom15 = imProfileCustom15,
        wsCustom16 = imProfileCustom16,
        wsCustom17 = imProfileCustom17,
        wsCustom18 = imProfileCustom18,
        wsCustom19 = imProfileCustom19,
        wsCustom1Attribute = imProfileCustom1,
        wsCustom1DescriptionAttribute = imProfileCustom1Description,
        wsCustom2 = imProfileCustom2,
        wsCustom20 = imProfileCustom20,
        wsCustom20Attribute = imProfileCustom20,
        wsCustom21 = imProfileCustom21,
        wsCustom21Attribute = imProfileCustom21,
        wsCustom22 = imProfileCustom22,
        wsCustom23 = imProfileCustom23,
        wsCustom24 = imProfileCustom24,
        wsCustom24Attribute = imProfileCustom24,
        wsCustom25 = imProfileCustom25,
        wsCustom25Attribute = imProfileCustom25,
        wsCustom26 = imProfileCustom26,
        wsCustom27 = imProfileCustom27,
        wsCustom28 = imProfileCustom28,
        wsCustom29 = imProfileCustom29,
        wsCustom3 = imProfileCustom3,
        wsCustom30 = imProfileCustom30,
        wsCustom30Attribute = imProfileCustom30,
        wsCustom30DescriptionAttribute = imProfileCustom30Description,
        wsCustom31 = imProfileCustom31,
        wsCustom4 = imProfileCustom4,
        wsCustom5 = imProfileCustom5,
        wsCustom6 = imProfileCustom6,
        wsCustom7 = imProfileCustom7,
        wsCustom8 = imProfileCustom8,
        wsCustom9 = imProfileCustom9,
        wsDatabase = imProfileDatabase,
        wsDatabaseAttribute = imProfileDatabase,
        wsDefaultSecurity = imProfileDefaultSecurity,
        wsDefaultSecurityAttribute = imProfileDefaultSecurity,
        wsDescription = imProfileDescription,
        wsDescriptionAttribute = imProfileDescription,
        wsDescriptionId = imProfileDescription,
        wsDocExtension = imProfileExtension,
        wsDocNum = imProfileDocNum,
        wsDocNumAttribute = imProfileDocNum,
        wsDocNumId = imProfileDocNum,
        wsDocTypeId = imProfileType,
        wsDraftObjectId = 380,
        wsEditDate = imProfileEditDate,
        wsEditDateAttribute = imProfileEditDate,
        wsEditDateId = imProfileEditDate,
        wsEditProfileDate = imProfileEditProfileTime,
        wsEditProfileDateAttribute = imProfileEditProfileTime,
        /// <summary>
        /// wsEmailSent and wsMessageDeliveryTime resolve to 201, the same number as the
        /// received-date members, while wsMessageDate resolves to 200, the same as the sent-date
        /// members.
        /// </summary>
        wsEmailSent = PROF_ATTR_RECEIVED_DATE,
        wsExternalAttribute = imProfileIsExternal,
        wsFileCreationDateAttribute = imProfileFileCreateDate,
        wsFileEditDateAttribute = imProfileFileModifyDate,
        wsFilingDateId = 381,
        wsFrom = WSPROF_EMAIL_FROM,
        wsGroupOrderId = 382,
        wsHasAttachment = imProfileHasAttachment,
        wsHasAttachmentAttribute = imProfileHasAttachment,
        wsHasAttachments = imProfileHasAttachment,
        wsInUse = imProfileInUse,
        wsInUseAttribute = imProfileInUse,
        wsInUseBy = imProfileInUseBy,
        wsInUseByAttribute = imProfileInUseBy,
        wsIndID = 383,
        wsIndexableAttribute = imProfileIndexable,
        wsInternetMessageId = imProfileMessageUniqueID,
        wsIsCheckedOut = imProfileCheckedOut,
        wsIsExternalAsNormal = imProfileExternalAsNormal,
        wsIsExternalAsNormalAttribute = imProfileExternalAsNormal,
        wsIsHIPAA = imProfileHipaaCompliant,
        wsIsHiPaaAttribute = imProfileHipaaCompliant,
        wsLastEditDate = imProfileEditDate,
        wsLastNDate = 384,
        wsLastSecurityAccessDate = 385,
        wsLastUpdateOnMobile = 386,
        wsLastUser = imProfileLastUser,
        wsLastUserAttribute = imProfileLastUser,
        wsLastViewDate = imProfileAccessTime,
        wsLocationAttribute = imProfileLocation,
        wsMatter = imProfileCustom2,
        wsMatterName = imProfileCustom2Description,
        wsMessageDate = imProfileEmailSendTime,
        wsMessageDeliveryTime = PROF_ATTR_RECEIVED_DATE,
        wsName = imProfileName,
        wsNameAttribute = imProfileName,
        wsOperator = imProfileOperator,
        wsOperatorAttribute = imProfileOperator,
        wsOperatorDescriptionAttribute = imProfileOperatorDescription,
        wsOriginId = 387,
        wsOriginalObjectId = 388,
        wsOwner = imProfileOwner,
        wsOwnerDescription = imProfileOwnerDescription,
        wsOwnerId = imProfileOwner,
        wsPrimaryObjectDbNumber = 389,
        wsPrimaryObjectId = 390,
        wsRetainDaysAttribute = imProfileRetainDays,
        wsSecurityId = imProfileDefaultSecurity,
        /// <summary>
        /// wsSharedDate takes 202, next to the 200 and 201 message-date values.
        /// </summary>
        wsSharedDate = 202,
        wsSize = imProfileSize,
        wsSizeAttribute = imProfileSize,
        wsSubTypeAttribute = imProfileSubType,
        wsSubclass = imProfileSubClass,
        wsSubtype = imProfileSubType,
        wsTo = WSPROF_EMAIL_TO,
        wsType = imProfileType,
        wsTypeAttribute = imProfileType,
        wsTypistId = imProfileOperator,
        wsTypistNameId = imProfileOperatorDescription,
        wsVersion = imProfileVersion,
        wsVersionAttribute = imProfileVersion,
        wsVersionNumId = imProfileVersion,
        wsVisible = 391,
        CheckoutDueDate = imProfileCheckoutDueDate,
        CheckoutURL = imProfileCheckoutPath,
        /// <summary>
        /// IW_BASE_COUNT takes the new value 392 and is not a count of anything in this enum. It is
        /// just another attribute number.
        /// </summary>
        IW_BASE_COUNT = 392,
        IW_COMMENT = imProfileComment,
        IW_REVISION_COMMENTS = imProfileComment,
        IW_CREATION_DATE = imProfileCreateDate,
        IW_CREATOR = imProfileAuthor,
        IW_EDITOR = imProfileLastUser,
        /// <summary>
        /// IW_TITLE resolves to the description attribute (3) and IW_EDITOR resolves to the last
        /// user (18), so these names do not match their base counterparts word for word.
        /// </summary>
        IW_TITLE = imProfileDescription,
        IW_GROUP1 = imProfileCustom1,
        IW_GROUP20 = imProfileCustom20,
        /// <summary>
        /// IW_CUSTOMDATE1 maps to custom 21 (45) and IW_CUSTOMDATE4 maps to custom 24 (48), so date
        /// slot N here is custom 20 plus N.
        /// </summary>
        IW_CUSTOMDATE1 = imProfileCustom21,
        IW_CUSTOMDATE4 = imProfileCustom24,
        IW_DESC_SYNC_STATUS = 393,
        /// <summary>
        /// Locked resolves to the checked-out flag (22), LockedByWho to the in-use-by user (19) and
        /// LockedByName to its description (80).
        /// </summary>
        Locked = imProfileCheckedOut,
        LockedByName = imProfileInUseByDescription,
        LockedByWho = imProfileInUseBy,
        WSATTRID_APPNAME = imProfileType,
        WSATTRID_ISINTERNAL = 394,
        WS_DOC_DATABASE = imProfileDatabase,
        WS_DOC_DEPRECATED = 395,
        WS_DOC_IS_STUB = 396,
        WS_DOC_VIEW = 397,
        WS_PARENT_NAME = 398,
        WS_PARENT_NAME_DESCRIPTION = 399,
        /// <summary>
        /// Caption members take new values from 400 to 413, while the description members
        /// interleaved with them reuse 60 to 73. For example, WSATTRID_CUSTOM29_CAPTION is 412, and
        /// WS_CUSTOM29_DESCRIPTION is 72.
        /// </summary>
        WSATTRID_CUSTOM1_CAPTION = 400,
        WS_CUSTOM1_DESCRIPTION = imProfileCustom1Description,
        WSATTRID_CUSTOM2_CAPTION = 401,
        WS_CUSTOM2_DESCRIPTION = imProfileCustom2Description,
        WSATTRID_CUSTOM3_CAPTION = 402,
        WS_CUSTOM3_DESCRIPTION = imProfileCustom3Description,
        WSATTRID_CUSTOM4_CAPTION = 403,
        WS_CUSTOM4_DESCRIPTION = imProfileCustom4Description,
        WSATTRID_CUSTOM5_CAPTION = 404,
        WS_CUSTOM5_DESCRIPTION = imProfileCustom5Description,
        WSATTRID_CUSTOM6_CAPTION = 405,
        WS_CUSTOM6_DESCRIPTION = imProfileCustom6Description,
        WSATTRID_CUSTOM7_CAPTION = 406,
        WS_CUSTOM7_DESCRIPTION = imProfileCustom7Description,
        WSATTRID_CUSTOM8_CAPTION = 407,
        WS_CUSTOM8_DESCRIPTION = imProfileCustom8Description,
        WSATTRID_CUSTOM9_CAPTION = 408,
        WS_CUSTOM9_DESCRIPTION = imProfileCustom9Description,
        WSATTRID_CUSTOM10_CAPTION = 409,
        WS_CUSTOM10_DESCRIPTION = imProfileCustom10Description,
        WSATTRID_CUSTOM11_CAPTION = 410,
        WS_CUSTOM11_DESCRIPTION = imProfileCustom11Description,
        WSATTRID_CUSTOM12_CAPTION = 411,
        WS_CUSTOM12_DESCRIPTION = imProfileCustom12Description,
        WSATTRID_CUSTOM29_CAPTION = 412,
        WS_CUSTOM29_DESCRIPTION = imProfileCustom29Description,
        WSATTRID_CUSTOM30_CAPTION = 413,
        WS_CUSTOM30_DESCRIPTION = imProfileCustom30Description,
        /// <summary>
        /// WS_CUSTOM1 to WS_CUSTOM30 repeat the custom-field values 25 to 54.
        /// </summary>
        WS_CUSTOM1 = imProfileCustom1,
        WS_CUSTOM2 = imProfileCustom2,
        WS_CUSTOM3 = imProfileCustom3,
        WS_CUSTOM4 = imProfileCustom4,
        WS_CUSTOM5 = imProfileCustom5,
        WS_CUSTOM6 = imProfileCustom6,
        WS_CUSTOM7 = imProfileCustom7,
        WS_CUSTOM8 = imProfileCustom8,
        WS_CUSTOM9 = imProfileCustom9,
        WS_CUSTOM10 = imProfileCustom10,
        WS_CUSTOM11 = imProfileCustom11,
        WS_CUSTOM12 = imProfileCustom12,
        WS_CUSTOM13 = imProfileCustom13,
        WS_CUSTOM14 = imProfileCustom14,
        WS_CUSTOM15 = imProfileCustom15,
        WS_CUSTOM16 = imProfileCustom16,
        WS_CUSTOM17 = imProfileCustom17,
        WS_CUSTOM18 = imProfileCustom18,
        WS_CUSTOM19 = imProfileCustom19,
        WS_CUSTOM20 = imProfileCustom20,
        WS_CUSTOM21 = imProfileCustom21,
        WS_CUSTOM22 = imProfileCustom22,
        WS_CUSTOM23 = imProfileCustom23,
        WS_CUSTOM24 = imProfileCustom24,
        WS_CUSTOM25 = imProfileCustom25,
        WS_CUSTOM26 = imProfileCustom26,
        WS_CUSTOM27 = imProfileCustom27,
        WS_CUSTOM28 = imProfileCustom28,
        WS_CUSTOM29 = imProfileCustom29,
        WS_CUSTOM30 = imProfileCustom30,
        /// <summary>
        /// These untyped names share values with the typed names above. For example,
        /// WSATTRID_CUSTOM21 and WSATTRID_CUSTOM_DATE21 are both 45.
        /// </summary>
        WSATTRID_CUSTOM17 = imProfileCustom17,
        WSATTRID_CUSTOM18 = imProfileCustom18,
        WSATTRID_CUSTOM19 = imProfileCustom19,
        WSATTRID_CUSTOM20 = imProfileCustom20,
        WSATTRID_CUSTOM21 = imProfileCustom21,
        WSATTRID_CUSTOM22 = imProfileCustom22,
        WSATTRID_CUSTOM23 = imProfileCustom23,
        WSATTRID_CUSTOM24 = imProfileCustom24,
        WSATTRID_CUSTOM25 = imProfileCustom25,
        WSATTRID_CUSTOM26 = imProfileCustom26,
        WSATTRID_CUSTOM27 = imProfileCustom27,
        WSATTRID_CUSTOM28 = imProfileCustom28,
    };

    /// <summary>
    /// Preference API typed enhanced data
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSecurityType : int
    {
        /// <summary>
        /// There are only three values, 80, 86 and 88, and none of them is 0. So
        /// default(WSecurityType) matches no name, and Enum.IsDefined returns false for it.
        /// </summary>
        imPublic = 80,
        imView = 86,
        imPrivate = 88,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        ACL_RIGHT_PRIVATE = imPrivate,
        ACL_RIGHT_PUBLIC = imPublic,
        ACL_RIGHT_VIEW = imView,
        Public = imPublic,
        View = imView,
        WSEC_PRIVATE = imPrivate,
        WSEC_PUBLIC = imPublic,
        WSEC_VIEW = imView,
        /// <summary>
        /// wsDefaultAccess resolves to the private value (88), so code that uses the default name
        /// gets private security.
        /// </summary>
        wsDefaultAccess = imPrivate,
        wsPublicAccess = imPublic,
        wsViewAccess = imView,
    };

    /// <summary>
    /// All Work object types
    /// </summary>
    [FlagsAttribute]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WSTypes : int
    {
        /// <summary>
        /// All is 0, so HasFlag(All) is true for every value, because x &amp; 0 always equals 0. A
        /// test for an empty set must compare with 0 directly. Combined types OR their bits; for
        /// example, Folder | Document is 0x6.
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
        /// <summary>
        /// Client and Workspace_Shortcut are the two highest bits among the base members. The
        /// aliases below add bits 0x400 through 0x4000 on top of them.
        /// </summary>
        Client = 0x100,
        Workspace_Shortcut = 0x200,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Favorites = 0x400,
        WSDOCUMENT = Document,
        WSDOCUMENT_SHORTCUT = Document_Shortcut,
        WSDocSearchFolder = DocumentSearchFolder,
        WSDocument = Document,
        WSDocumentShortcut = Document_Shortcut,
        WSEMAIL = Email,
        WSEmail = Email,
        WSFolder = Folder,
        WSFolderShortcut = Folder_Shortcut,
        WSTYPE_FOLDER = Folder,
        WSTYPE_FOLDER_SHORTCUT = Folder_Shortcut,
        WSTYPE_IMEMAIL = Email,
        WSTYPE_PERSONAL = 0x800,
        WSTYPE_WORKSPACE = Workspace,
        /// <summary>
        /// WST_INVALID, WSType_NONE, WS_NONE, unknown, WSNEVER and the other zero aliases all equal
        /// All. An empty value, an invalid one and the all-types value therefore cannot be told
        /// apart.
        /// </summary>
        WST_INVALID = All,
        WSTypeDocument = Document,
        WSType_NONE = All,
        WSWorkspace = Workspace,
        WSWorkspaceShortcut = Workspace_Shortcut,
        WS_FILINGFOLDER = Folder,
        WS_FOLDER = Folder,
        WS_FOLDER_SHORTCUT = Folder_Shortcut,
        WS_NONE = All,
        WS_NRLIBRARY = 0x1000,
        WS_PORTABLE = 0x2000,
        WS_SEARCH_FOLDER_DOCUMENT = DocumentSearchFolder,
        WS_TAB = Tab,
        WS_WORKSPACE = Workspace,
        WS_WORKSPACE_SHORTCUT = Workspace_Shortcut,
        WT_Document = Document,
        WT_Folder = Folder,
        WT_Workspace = Workspace,
        eWSmatter = Workspace,
        /// <summary>
        /// eWSshortcut refers to wsShortcut, which is declared further down. C# allows such forward
        /// references inside an enum as long as no cycle forms.
        /// </summary>
        eWSshortcut = wsShortcut,
        unknown = All,
        wsDocument = Document,
        /// <summary>
        /// wsDocument_Email is just Email (0x8), not Document | Email (0xC).
        /// </summary>
        wsDocument_Email = Email,
        wsEmail = Email,
        wsNRTConversation = 0x4000,
        /// <summary>
        /// wsShortcut is 0x40 | 0x80 | 0x200 = 0x2C0. To test for any kind of shortcut use (x &amp;
        /// wsShortcut) != 0, because HasFlag(wsShortcut) is true only when all three bits are set.
        /// </summary>
        wsShortcut = Folder_Shortcut | Document_Shortcut | Workspace_Shortcut,
        wsTypeFolder = Folder,
        wsTypeFolderShortcut = Folder_Shortcut,
        wsTypeSearchFolder = DocumentSearchFolder,
        wsTypeTab = Tab,
        wsTypeUnknown = All,
        wsTypeWorkspace = Workspace,
        wsTypeWorkspaceShortcut = Workspace_Shortcut,
        wsUnKnown = All,
        wstFolder = Folder,
        wstProjectArea = Workspace,
        wstWorkspace = Workspace,
        WSFOLDER = Folder,
        WSNEVER = All,
        WSSHORTCUT = wsShortcut,
        WSWORKSPACE = Workspace,
    };

    [System.Runtime.InteropServices.ComVisible(true)]
    [FlagsAttribute]
    public enum WSRecentDocumentTypes : int
    {
        /// <summary>
        /// all is 0, so HasFlag(all) is always true. Flags combine by OR; for example, edit | view
        /// is 0x3 and edit | print is 0x21.
        /// </summary>
        all = 0x0,
        edit = 0x1,
        view = 0x2,
        download = 0x4,
        email = 0x8,
        version = 0x10,
        print = 0x20,
        /// <summary>
        /// copy (0x40) is the highest bit. Each DOC_TYPE alias below reuses exactly one of these
        /// values, including the zero value, all.
        /// </summary>
        copy = 0x40,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        DOC_TYPE_ALL = all,
        DOC_TYPE_COPY = copy,
        DOC_TYPE_DOWNLOAD = download,
        DOC_TYPE_EDIT = edit,
        DOC_TYPE_EMAIL = email,
        DOC_TYPE_PRINT = print,
        DOC_TYPE_VERSION = version,
        DOC_TYPE_VIEW = view,
    };

    /// <summary>
    /// Workspace serach attributes 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum WWorkspaceSearchAttributeID : int
    {
        /// <summary>
        /// Fields are numbered from 0 to 44. Numbers shared with WFolderSearchAttributeID mean
        /// different fields there; for example, imName is 35 here and 5 there.
        /// </summary>
        imAdditionalFields = 0,
        imAnywhere = 1,
        imAuthor = 2,
        imCheckedOut = 3,
        imComments = 4,
        /// <summary>
        /// imCustomN is N plus 4 for customs 1 to 16, for example imCustom10 is 14, while
        /// imCustom29 and imCustom30 are 21 and 22.
        /// </summary>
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
        imType = 44,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM1 = imCustom1,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM2 = imCustom2,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM3 = imCustom3,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM4 = imCustom4,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM5 = imCustom5,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM6 = imCustom6,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM7 = imCustom7,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM8 = imCustom8,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM9 = imCustom9,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM10 = imCustom10,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM11 = imCustom11,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM12 = imCustom12,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM29 = imCustom29,
        IWWORKSPACE_SEARCH_ATTRID_CUSTOM30 = imCustom30,
        /// <summary>
        /// WSAP_MATTER_UDFCHAR1 to 16 reuse imCustom1 to 16 (5 to 20). UDFCHAR17 and 18 take the
        /// new values 45 and 46, just past imType at 44.
        /// </summary>
        WSAP_MATTER_UDFCHAR1 = imCustom1,
        WSAP_MATTER_UDFCHAR2 = imCustom2,
        WSAP_MATTER_UDFCHAR3 = imCustom3,
        WSAP_MATTER_UDFCHAR4 = imCustom4,
        WSAP_MATTER_UDFCHAR5 = imCustom5,
        WSAP_MATTER_UDFCHAR6 = imCustom6,
        WSAP_MATTER_UDFCHAR7 = imCustom7,
        WSAP_MATTER_UDFCHAR8 = imCustom8,
        WSAP_MATTER_UDFCHAR9 = imCustom9,
        WSAP_MATTER_UDFCHAR10 = imCustom10,
        WSAP_MATTER_UDFCHAR11 = imCustom11,
        WSAP_MATTER_UDFCHAR12 = imCustom12,
        WSAP_MATTER_UDFCHAR13 = imCustom13,
        WSAP_MATTER_UDFCHAR14 = imCustom14,
        WSAP_MATTER_UDFCHAR15 = imCustom15,
        WSAP_MATTER_UDFCHAR16 = imCustom16,
        WSAP_MATTER_UDFCHAR17 = 45,
        WSAP_MATTER_UDFCHAR18 = 46,
    };

    #endregion
}
