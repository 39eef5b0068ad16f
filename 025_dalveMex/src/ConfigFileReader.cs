/*
 * Holds the application's settings as static properties that start at DEFAULT_VALUES and are
 * refilled from two JSON config files: one in SysWorkFolder.ConfigureFolder and one whose path
 * starts from the local application data folder. Startup builds the single reader. Its constructor
 * resets the listed settings, applies the roaming file and then the local file so that local
 * values win, and starts two FileSystemWatcher objects that repeat that reload on any change. Each
 * reload ends by raising the static OnConfigChange event. Several getters combine settings, and
 * several setters reject out-of-range values and keep the previous one.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using dalveMexObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dalveMex
{
    /// <summary>
    /// At most one instance is held at a time, in m_oConfigFileReader. The constructor is private,
    /// so Startup, Shutdown and Restart are the only ways to create or drop it. Every setting is
    /// static, so reading one needs no instance. Before Startup, each setting holds its initializer
    /// value. After Shutdown, each keeps the last value loaded.
    /// </summary>
    public class ConfigFileReader : IDisposable
    {
        /// <summary>
        /// Watches the folder named by SysWorkFolder.ConfigureFolder, the roaming side. The
        /// constructor wires its Changed, Created, Deleted and Renamed events to
        /// FileWatcher_Changed, and UnInitialize unhooks them again before Dispose releases the
        /// watcher.
        /// </summary>
        private readonly FileSystemWatcher m_oFileWatcher = new FileSystemWatcher();
        /// <summary>
        /// Watches the config folder under the local application data folder and feeds
        /// FileWatcher2_Changed. Both handlers run the same full Initialize, so a change to either
        /// file rereads both files, not just the one that changed.
        /// </summary>
        private readonly FileSystemWatcher m_oFileWatcher2 = new FileSystemWatcher();
        public delegate void ConfigFileChange();

        /// <summary>
        /// Raised at the end of each Initialize, after defaults are restored and both files
        /// applied, so handlers see the merged result. The constructor raises it too, so handlers
        /// subscribed before Startup run during Startup. Reloads driven by the watchers raise it on
        /// the watcher's callback thread rather than on the thread that called Startup. Being
        /// static, subscriptions survive Restart.
        /// </summary>
        public static event ConfigFileChange OnConfigChange = null;

        /// <summary>
        /// Each setting below starts from its DEFAULT_VALUES constant, so code that reads it before
        /// Startup, or when neither file sets its key, sees that constant. Private setters mean
        /// only SetDefaultValues and LoadDefaultValues change most of them. The exceptions are the
        /// two settings with public setters further down.
        /// </summary>
        public static int PaintCycle { get; private set; } = DEFAULT_VALUES.PAINT_CYCLE;
        public static int PaintInterval { get; private set; } = DEFAULT_VALUES.PAINT_INTERVAL;
        /// <summary>
        /// Only values 1 to 3 from the EMM_SendAndFile key EmailAddressTypeForNewMessage are
        /// accepted. For example, 5 in a file is ignored and the value stays 2 after a reset.
        /// </summary>
        public static int EmailAddressType { get; private set; } = DEFAULT_VALUES.EMAIL_ADDRESS_TYPE;
        public static bool IncludeLuggageTag { get; private set; } = DEFAULT_VALUES.INCLUDE_LUGGAGE_TAG;
        public static bool RemoveLuggageTagForSendOnly { get; private set; } = DEFAULT_VALUES.REMOVE_LUGGAGE_TAG_FOR_SEND_ONLY;
        public static bool RemoveBCC { get; private set; } = DEFAULT_VALUES.REMOVE_BCC;
        public static bool ClientSideSendAndFile { get; private set; } = DEFAULT_VALUES.CLIENT_SIDE_SEND_AND_FILE;
        public static bool ShowApproveAsDropDown { get; private set; } = DEFAULT_VALUES.SHOW_APPROVE_AS_DROP_DOWN;
        public static bool ValidateFilingLocationFolder { get; private set; } = DEFAULT_VALUES.VALIDATE_FILING_LOCATION_FOLDER;
        public static bool ShowSendOnly { get; private set; } = DEFAULT_VALUES.SHOW_SEND_ONLY;
        public static bool ShowSendAndFile { get; private set; } = DEFAULT_VALUES.SHOW_SEND_AND_FILE;
        public static int MaxClientMatterSearchResults { get; private set; } = DEFAULT_VALUES.MAX_CLIENT_MATTER_SEARCH_RESULTS;
        private static string sConfigKeyFormat = DEFAULT_VALUES.CONFIG_KEY_FORMAT;
        /// <summary>
        /// A dot-separated list of numeric attribute IDs that GetAttributeIDsForConfigKeyFormat
        /// turns into WSProfileAttributeID values. When it is empty, that method falls back to
        /// Custom1 and Custom2.
        /// </summary>
        public static string ConfigKeyFormat
        {
            get
            {
                return sConfigKeyFormat;
            }
            private set
            {
                // After trimming, "1" and "2" are replaced by the default rather than stored. Any
                // other value is stored untrimmed, so " 2 " becomes the default while " 25.26"
                // keeps its leading space. A null value throws on Trim; during a load, that ends
                // the current file's processing in the outer catch of LoadDefaultValues.
                sConfigKeyFormat = (value.Trim() == "1" || value.Trim() == "2") ? DEFAULT_VALUES.CONFIG_KEY_FORMAT : value ;
            }
        }
        /// <summary>
        /// Unlike the other settings, this starts as null, and SetDefaultValues never touches it.
        /// It becomes a list only once a loaded file has an EMM_SendAndFile section. After that,
        /// every load with that section replaces it, even when the key is absent, so readers must
        /// handle null before the first such load.
        /// </summary>
        public static List<string> ClientValuesToIgnore { get; private set; } = null;
        public static bool EnableLastFilingAction { get; private set; } = DEFAULT_VALUES.ENABLE_LAST_FILING_ACTION;
        public static int DefaultFilingAction { get; private set; } = DEFAULT_VALUES.DEFAULT_FILING_ACTION;
        private static int _LoginOnStartup = DEFAULT_VALUES.LOGIN_ON_STARTUP;
        /// <summary>
        /// The raw value lives in _LoginOnStartup. The getter reports a derived value instead,
        /// which LoadDefaultValues logs after the emm_config section.
        /// </summary>
        public static int LoginOnStartup
        {
            get
            {
                // Reports 1 when the stored value is exactly 1, or when the effective
                // ShowWorkPaneOnStartup is Always, which also needs EnableWorkPane. Otherwise it
                // reports 0. For example, a stored 0 with ShowWorkPaneOnStartup set to 1 in the
                // file and the work pane enabled still reads 1, while a stored 2 reads 0 unless
                // the pane is Always.
                return (1 == _LoginOnStartup || ShowWorkPaneOnStartup == SHOW_WORKPANE_WHEN.Always) ? 1 : 0;
            }
            private set
            {
                _LoginOnStartup = value;
            }
        }
        public static string FirmID { get; private set; } = DEFAULT_VALUES.FIRM_ID;

        /// <summary>
        /// The RegressNumOfDays values are read from wcs_config with Value&lt;int&gt;, each inside
        /// its own try. A value that cannot convert leaves the previous number.
        /// </summary>
        public static int RegressNumOfDaysInboxFiler { get; private set; } = DEFAULT_VALUES.REGRESS_NUM_DAYS_INBOX_FILER;
        public static int RegressNumOfDaysMailboxSync { get; private set; } = DEFAULT_VALUES.REGRESS_NUM_DAYS_MAILBOX_SYNC;
        /// <summary>
        /// Kept as the raw text from the file, with no parsing or range check. Its default is a
        /// text value too.
        /// </summary>
        public static string EnableInboxFilerReprocessMode { get; private set; } = DEFAULT_VALUES.ENABLE_INBOX_FILER_REPROCESS_MODE;
        public static bool EnableInboxFiler { get; private set; } = DEFAULT_VALUES.ENABLE_INBOX_FILER;
        public static bool EnableMappedFolder { get; private set; } = DEFAULT_VALUES.ENABLE_MAPPED_FOLDER;
        public static bool CacheMode { get; private set; } = DEFAULT_VALUES.CACHE_MODE;
        public static bool EnableMailboxSync { get; private set; } = DEFAULT_VALUES.ENABLE_MAILBOX_SYNC;
        /// <summary>
        /// Filled from the wcs_config key SyncRecipientsLimit. The DEFAULT_VALUES constant it
        /// starts from is SYNC_RECIPIENTS_LIST.
        /// </summary>
        public static int SyncRecipientsLimit { get; private set; } = DEFAULT_VALUES.SYNC_RECIPIENTS_LIST;
        public static string OldFirmID { get; private set; } = DEFAULT_VALUES.OLD_FIRM_ID;
        public static int ForceFileOnSend { get; private set; } = DEFAULT_VALUES.FORCE_FILE_ON_SEND;
        public static int SubjectTagRightAlign { get; private set; } = DEFAULT_VALUES.SUBJECT_TAG_RIGHT_ALIGN;
        public static int IgnoreBCCCheck { get; private set; } = DEFAULT_VALUES.IGNORE_BCC_CHECK;
        public static int MaxSuggestedLocations { get; private set; } = DEFAULT_VALUES.MAX_SUGGESTED_LOCATIONS;
        public static int MaxRecentLocations { get; private set; } = DEFAULT_VALUES.MAX_RECENT_LOCATIONS;
        public static int MaxRecipientsForSuggestion { get; private set; } = DEFAULT_VALUES.MAX_RECIPIENTS_FOR_SUGGESTION;
        /// <summary>
        /// The setter is public, so other code can change this at run time. Any later reload resets
        /// it to the default and then reapplies the files, which discards such a change.
        /// FilingToolBarDisplayFilingOptions below behaves the same way.
        /// </summary>
        public static int DisableDefaultSuggestion { get; set; } = DEFAULT_VALUES.DISABLE_DEFAULT_SUGGESTION;
        public static int SearchInterval { get; private set; } = DEFAULT_VALUES.SEARCH_INTERVAL;
        public static int SendAndFileEncryptedEmails { get; private set; } = DEFAULT_VALUES.SEND_AND_FILE_ENCRYPTED_EMAILS;
        public static int DeletePermanently { get; private set; } = DEFAULT_VALUES.DELETE_PERMANENTLY;
        public static int LuggageTagFormat { get; private set; } = DEFAULT_VALUES.LUGGAGE_TAG_FORMAT;
        public static int ShowFullPathOnMouseHover { get; private set; } = DEFAULT_VALUES.SHOW_FULL_PATH_ON_MOUSE_HOVER;
        public static int PrintSentItems { get; private set; } = DEFAULT_VALUES.PRINT_SENT_ITEMS;
        public static int FilingToolBarDisplayFilingOptions { get; set; } = DEFAULT_VALUES.FILING_TOOLBAR_DISPLAY_FILING_OPTIONS;
        public static int FilingToolBarDefaultFilingOptions { get; private set;  } = DEFAULT_VALUES.FILING_TOOLBAR_DEFAULT_FILING_OPTIONS;
        public static int AlwaysPrivateForEmails { get; private set; } = DEFAULT_VALUES.ALWAYS_PRIVATE_FOR_EMAILS;
        public static int DefaultValueForPrivate { get; private set; } = DEFAULT_VALUES.DEFAULT_VALUE_FOR_PRIVATE;
        public static int SaveEmailOnSend { get; private set; } = DEFAULT_VALUES.SAVE_EMAIL_ON_SEND;
        public static int EnableMultiSelectionDefaultValue { get; private set; } = DEFAULT_VALUES.ENABLE_MULTISELECTION;
        public static int SearchForWorkspacesDefaultValue { get; private set; } = DEFAULT_VALUES.SEARCH_FOR_WORKSPACES;
        public static bool EnforceOutlookSensitivity { get; private set; } = DEFAULT_VALUES.ENFORCE_OUTLOOK_SENSITIVITY;
        /// <summary>
        /// No config key sets Custom1 or Custom2. They change only through SetDefaultValues, and
        /// they serve as the fallback attributes returned by GetAttributeIDsForConfigKeyFormat.
        /// </summary>
        public static WSProfileAttributeID Custom1 { get; private set; } = DEFAULT_VALUES.CUSTOM1;
        public static WSProfileAttributeID Custom2 { get; private set; } = DEFAULT_VALUES.CUSTOM2;
        /// <summary>
        /// Set from the emm_config keys BrowseAndFileSearchField1 and BrowseAndFileSearchField2,
        /// but only when TryParseWCustomAttributeType accepts the text. Otherwise the previous
        /// value stays.
        /// </summary>
        public static WCustomAttributType BrowseAndFileSearchField1 { get; private set; } = DEFAULT_VALUES.SEARCH_FIELD_1;
        public static WCustomAttributType BrowseAndFileSearchField2 { get; private set; } = DEFAULT_VALUES.SEARCH_FIELD_2;
        public static int HideDisplayName { get; private set; } = DEFAULT_VALUES.HIDE_DISPLAY_NAME;
        public static int MaxAttachmentsToSave { get; private set; } = DEFAULT_VALUES.MAX_ATTACHMENTS_TO_SAVE;
        public static int MaxEMailsForSaveAttachments { get; private set; } = DEFAULT_VALUES.MAX_EMAILS_FOR_SAVE_ATTACHMENTS;
        public static string LegacySuggestionDBFilePath { get; private set; } = DEFAULT_VALUES.LEGACY_SUGGESTION_DB_FILE_PATH;
        public static int MaxRecentSearches { get; private set; } = DEFAULT_VALUES.MAX_RECENT_SEARCHES;
        public static string FolderSuffix { get; private set; } = DEFAULT_VALUES.FOLDER_SUFFIX;
        public static string FolderSuffix_Old { get; private set; } = DEFAULT_VALUES.FOLDER_SUFFIX_OLD;
        public static int ShowFilingProgressDialog { get; private set; } = DEFAULT_VALUES.SHOW_FILING_PROGRESS_DIALOG;
        public static int EmailAttachmentCopyPreviousComment { get; private set; } = DEFAULT_VALUES.EMAIL_ATTACHMENT_COPY_PREVIOUS_COMMENT;
        /// <summary>
        /// Holds the raw file value, which LoadDefaultValues writes directly rather than through
        /// the public property. Both the raw value and the effective value are logged.
        /// </summary>
        private static int _EnableSendSecureMessage { get; set; } = DEFAULT_VALUES.ENABLE_SEND_SECURE_MESSAGE;
        public static int EnableSendSecureMessage
        {
            get
            {
                // && binds tighter than ?:, so this reads (EnableEMM && raw == 1) ? 1 : 0. A raw 1
                // with EnableEMM false reads 0, and a raw 2 always reads 0. Because the result is
                // computed on each read, the order of the two keys in a file does not matter.
                return EnableEMM && (1 == _EnableSendSecureMessage) ? 1 : 0;
            }
            private set
            {
                _EnableSendSecureMessage = value;
            }
        }
        public static bool ShowPromptOnFolderCreate { get; private set; } = DEFAULT_VALUES.SHOW_PROMPT_ON_FOLDER_CREATE;
        public static int MinimumAttachmentsSize { get; private set; } = DEFAULT_VALUES.MINIMUM_ATTACHMENT_SIZE;
        public static int FileMessageAsPrivate { get; private set; } = DEFAULT_VALUES.FILE_MESSAGE_AS_PRIVATE;
        public static int SupportWatermark { get; private set; } = DEFAULT_VALUES.SUPPORT_WATERMARK;
        public static bool UseClientSideFiling { get; private set; } = DEFAULT_VALUES.USE_CLIENT_SIDE_FILING;
        public static bool InsertLinkAsAttachmentOnly { get; private set; } = DEFAULT_VALUES.INSERT_LINK_AS_ATTACHMENT_ONLY;
        public static bool ShowClientMatterInToolbar { get; private set; } = DEFAULT_VALUES.SHOW_CLIENT_MATTER_IN_TOOLBAR;
        public static int NoOfDaysBeforeDelete { get; private set; } = DEFAULT_VALUES.NO_OF_DAYS_BEFORE_DELETE;
        public static int NoOfRecordsInBatch { get; private set; } = DEFAULT_VALUES.NO_OF_RECORDS_IN_BATCH;
        public static int FilingRetryCount { get; private set; } = DEFAULT_VALUES.FILING_RETRY_COUNT;
        /// <summary>
        /// Besides its own use, this flag gates the effective EnableSendSecureMessage value. It is
        /// read from emm_config as true only for exactly 1.
        /// </summary>
        public static bool EnableEMM { get; private set; } = DEFAULT_VALUES.ENABLE_EMM;
        /// <summary>
        /// Taken from wcs_config as plain text through Convert.ToString, with no splitting. Unlike
        /// SupportedMessageClassesForFiling, it stays a single string.
        /// </summary>
        public static string ExcludedMessageClasses { get; private set; } = DEFAULT_VALUES.EXCLUDED_MESSAGE_CLASSES_FOR_MAPPED_FOLDERS;
        /// <summary>
        /// Until a file supplies SupportedMessageClassesForFiling, this refers to the shared
        /// DEFAULT_VALUES array. A load replaces it with a new array parsed from a string separated
        /// by ';' or ','.
        /// </summary>
        public static string[] SupportedMessageClassesForFiling { get; private set; } = DEFAULT_VALUES.SUPPORTED_MESSAGE_CLASSES;
        /// <summary>
        /// Nothing in this class assigns this after initialization, and neither the loader nor
        /// SetDefaultValues touches it. It therefore always holds NUMBER_OF_EMAILS_TO_FETCH.
        /// </summary>
        public static int NO_OF_EMAILS_TO_FETCH { get; private set; } = DEFAULT_VALUES.NUMBER_OF_EMAILS_TO_FETCH;
        public static int BatchSize { get; private set; } = DEFAULT_VALUES.BATCH_SIZE;
        public static int RetryCount { get; private set; } = DEFAULT_VALUES.RETRY_COUNT;
        /// <summary>
        /// 10 * 60 = 600. This is the floor that the OfflineFilingInterval setter enforces, and
        /// also the default through DEFAULT_VALUES.OFFLINE_FILING_INTERVAL.
        /// </summary>
        public const int MIN_OFFLINE_FILING_INTERVAL = 10 * 60;
        private static int nOfflineFilingInterval = MIN_OFFLINE_FILING_INTERVAL;
        public static int OfflineFilingInterval
        {
            get
            {
                return nOfflineFilingInterval;
            }
            private set
            {
                // Values below the floor are dropped silently and the previous value stays.
                // Because SetDefaultValues stores 600 first, a file asking for 300 leaves 600. If
                // the roaming file set 1200, a local file asking for 300 still leaves 1200.
                if (value >= MIN_OFFLINE_FILING_INTERVAL)
                {
                    nOfflineFilingInterval = value;
                }
            }
        }
        public static int OfflineFilingDelayAfterConnect { get; private set; } = DEFAULT_VALUES.OFFLINE_FILING_DELAY_AFTER_CONNECT;
        public static int InboxFilerInterval { get; private set; } = DEFAULT_VALUES.INBOX_FILER_INTERVAL;
        public static int InboxFilerTotalBatchSize { get; private set; } = DEFAULT_VALUES.INBOX_FILER_TOTAL_BATCH_SIZE;
        public static int MappedFolderInterval { get; private set; } = DEFAULT_VALUES.MAPPED_FOLDER_INTERVAL;
        /// <summary>
        /// Read from wcs_config and raised to at least 120 when it comes from a file. The default
        /// of 900 already clears that floor.
        /// </summary>
        public static int MailboxSyncInterval { get; private set; } = DEFAULT_VALUES.MAILBOX_SYNC_INTERVAL;
        public static int DistListRefreshInterval { get; private set; } = DEFAULT_VALUES.DISTLIST_REFRESH_INTERVAL;
        public static int OutlookSyncWaitInterval { get; private set; } = DEFAULT_VALUES.OUTLOOK_SYNC_WAIT_INTERVAL;
        public static bool ProcessMappedFoldersOnStartup { get; private set;  } = DEFAULT_VALUES.PROCESS_MAPPED_FOLDERS_ON_STARTUP;
        public static string LanguagesMenu { get; private set; } = DEFAULT_VALUES.LANGUAGES_MENU;
        /// <summary>
        /// Starts from the user's UI language name given by Locale rather than from a
        /// DEFAULT_VALUES constant. SetDefaultValues recomputes it the same way on each reset, and
        /// the emm_config key WebLocale overrides it with any string.
        /// </summary>
        public static string WebLocale { get; private set; } = Locale.GetUserDefaultUILanguageName();
        public static bool EnableWorkPane { get; private set; } = DEFAULT_VALUES.ENABLE_WORK_PANE;
        public static bool EnableTrackerPane { get; private set; } = DEFAULT_VALUES.ENABLE_TRACKER_PANE;
        public static string TrackerUrl { get; private set; } = DEFAULT_VALUES.TRACKER_URL;
        /// <summary>
        /// One dictionary instance for the life of the process. SetDefaultValues clears it in
        /// place, and each file load merges uppercased keys and values into it. The local file
        /// therefore overrides a key that the roaming file also gave and adds any new keys, while
        /// roaming-only keys remain.
        /// </summary>
        public static Dictionary<string, string> DatabaseMappings { get; private set; } = new Dictionary<string, string> { };
        /// <summary>
        /// True only when both the file flag and EnableWorkPane are true. The tracker line below
        /// follows the same rule with EnableTrackerPane, so disabling a pane also cancels its
        /// initialization on startup.
        /// </summary>
        public static bool InitializeWorkPaneOnStartup => _InitializeWorkPaneOnStartup && EnableWorkPane;
        public static bool InitializeTrackerPaneOnStartup => _InitializeTrackerPaneOnStartup && EnableTrackerPane;
        private static bool _InitializeWorkPaneOnStartup { get; set; } = DEFAULT_VALUES.INITIALIZE_WORKPANE_ON_STARTUP;
        private static bool _InitializeTrackerPaneOnStartup { get; set; } = DEFAULT_VALUES.INITIALIZE_TRACKERPANE_ON_STARTUP;
        /// <summary>
        /// Raw choices from the files, already mapped by ConvertToShowWorkPaneEnum. Callers read
        /// the effective values through the two public getters below.
        /// </summary>
        private static SHOW_WORKPANE_WHEN _ShowWorkPaneOnStartup { get; set; } = DEFAULT_VALUES.SHOW_WORKPANE_ON_STARTUP;
        private static SHOW_WORKPANE_WHEN _ShowTrackerPaneOnStartup { get; set; } = DEFAULT_VALUES.SHOW_TRACKERPANE_ON_STARTUP;
        /// <summary>
        /// A disabled pane always reports Never, whatever the stored choice. Otherwise the stored
        /// value is returned. LoginOnStartup reads this effective work-pane value, not the raw one.
        /// </summary>
        public static SHOW_WORKPANE_WHEN ShowWorkPaneOnStartup { get { return (!EnableWorkPane) ? SHOW_WORKPANE_WHEN.Never : _ShowWorkPaneOnStartup; } }
        public static SHOW_WORKPANE_WHEN ShowTrackerPaneOnStartup { get { return (!EnableTrackerPane) ? SHOW_WORKPANE_WHEN.Never : _ShowTrackerPaneOnStartup; } }
        public static bool AllowSearchAllDatabasesInBrowseDlg { get; private set; } = DEFAULT_VALUES.ALLOW_SEARCH_ALL_DATABASES_IN_BROWSE_DLG;
        private static int _ShowWorkPaneDelay = DEFAULT_VALUES.SHOW_WORKPANE_DELAY;
        public static int ShowWorkPaneDelay
        {
            get
            {
                return _ShowWorkPaneDelay;
            }
            private set
            {
                // Zero or negative values are ignored and the previous delay stays. For example, 0
                // in a file leaves the default of 10 after a reset.
                if (value > 0)
                {
                    _ShowWorkPaneDelay = value;
                }
            }
        }
        /// <summary>
        /// SetDefaultValues does not reset this, nor EnableCopyFolder and EnableMoveFolder below.
        /// Once a file sets one of them, the value survives later reloads even after the key is
        /// removed from both files.
        /// </summary>
        public static bool PreloadWorkPane { get; private set; } = DEFAULT_VALUES.PRELOAD_WORKPANE;
        public static bool EnableCopyFolder { get; private set; } = DEFAULT_VALUES.ENABLE_COPYFOLDER;
        public static bool EnableMoveFolder { get; private set; } = DEFAULT_VALUES.ENABLE_MOVEFOLDER;
        public static bool DefaultDragAndDropIsMove { get; private set; } = DEFAULT_VALUES.DEFAULT_DRAG_AND_DROP_IS_MOVE;

        private static int _minimumCharsWorkspaceSearch = DEFAULT_VALUES.MINIMUM_CHARS_WORKSPACE_SEARCH;
        public static int MinimumCharsWorkspaceSearch
        {
            get
            {
                return _minimumCharsWorkspaceSearch;
            }
            private set
            {
                // Zero or negative values are ignored. A file giving -1 leaves 3 after a reset, or
                // whatever an earlier file in the same reload set.
                if (value > 0)
                {
                    _minimumCharsWorkspaceSearch = value;
                }
            }
        }
        public static bool ShowClientMatterDescription { get; private set; } = DEFAULT_VALUES.SHOW_CLIENT_MATTER_DESCRIPTION;

        /// <summary>
        /// Held in milliseconds. The file gives seconds, which are multiplied by 1000, so 3 becomes
        /// 3000. SetDefaultValues does not reset it.
        /// </summary>
        public static int WaitTimeForSuggestion { get; private set; } = DEFAULT_VALUES.WAIT_TIME_FOR_SUGGESTION;
        public static bool SetChromiumDir { get; private set; } = DEFAULT_VALUES.SET_CHROMIUM_DIR;
        public static bool AutoSelectFileTo { get; private set; } = DEFAULT_VALUES.AUTO_SELECT_FILE_TO;

        /// <summary>
        /// The initial value puts imDocNum first, unlike DEFAULT_COLUMNS. Once a file supplies
        /// WorkspaceView.DefaultColumns, this is rebuilt from those columns' AttributeID values.
        /// SetDefaultValues never restores it.
        /// </summary>
        public static WSProfileAttributeID[] DefaultWorkspaceViewProperties { get; private set; } = new WSProfileAttributeID[] { WSProfileAttributeID.imDocNum, DEFAULT_VALUES.CUSTOM1, DEFAULT_VALUES.CUSTOM2 };
        /// <summary>
        /// Both start as the shared DEFAULT_VALUES arrays. A WorkspaceView section replaces them
        /// with new arrays, which can be empty if every entry fails the whitelist.
        /// </summary>
        public static WSProfileAttributeID[] AvailableWorkspaceViewProperties { get; private set; } = DEFAULT_VALUES.AVAILABLE_PROPERTIES;
        public static GridColumn[] DefaultWorkspaceViewColumns { get; private set; } = DEFAULT_VALUES.DEFAULT_COLUMNS;

        /// <summary>
        /// Serializes LoadDefaultValues, because events from the two watchers can arrive on
        /// different threads at the same time. The lock belongs to the instance, so a reader
        /// created by Restart gets a new one.
        /// </summary>
        private readonly object m_configLoadLock = new object();

        /// <summary>
        /// A file value of 0 falls back to the default of 100. Negative values are kept as given.
        /// </summary>
        public static int DirtyFoldersCountForNotification { get; private set; } = DEFAULT_VALUES.DIRTY_FoldersCountForNotification;
        public static bool NotifyDirtyFolder { get; private set; } = DEFAULT_VALUES.NOTIFY_DIRTY_FOLDERS;
        public static bool CheckInspectorEMMToolbar { get; private set; } = DEFAULT_VALUES.CHECK_INSPECTOR_EMM_TOOLBAR;

        /// <summary>
        /// The loader multiplies the file's seconds by 1000, so this value is held in milliseconds.
        /// </summary>
        public static int SuggestionDelayAfterFiling { get; private set; } = DEFAULT_VALUES.SUGGESTION_DELAY_AFTER_FILING;
        public static bool UseFolderAddresses { get; private set; } = DEFAULT_VALUES.USE_FOLDER_ADDRESSES;
        /// <summary>
        /// Taken only when the trimmed text is non-empty, and stored trimmed. A blank value keeps
        /// the default or the earlier file's value.
        /// </summary>
        public static string RetryIntervals { get; private set; } = DEFAULT_VALUES.RETRY_INTERVALS;
        public static bool EnableMapSubfolders { get; private set; } = DEFAULT_VALUES.ENABLE_MAP_SUBFOLDERS;
        public static bool EnableOldChangeDescription { get; private set; } = DEFAULT_VALUES.ENABLE_OLD_CHANGE_DESCRIPTION_ON_SEND;
        public static bool EnableSendAndFileOnSendToRecipient { get; private set; } = DEFAULT_VALUES.ENABLE_SEND_AND_FILE_ON_SEND_TO_RECIPIENT;
        public static bool EnableMappedFolderFileNow { get; private set; } = DEFAULT_VALUES.ENABLE_MAPPED_FOLDER_FILE_NOW;
        public static bool EnableRetryFilingAction { get; private set; } = DEFAULT_VALUES.ENABLE_RETRY_FILING_ACTION;

        /// <summary>
        /// Read from emm_config as plain integers with no range check. QueuingMethod follows the
        /// same rule.
        /// </summary>
        public static int MarkAsQueuedBeforeFiling { get; private set; } = DEFAULT_VALUES.MARK_AS_QUEUED_BEFORE_FILING;
        public static int QueuingMethod { get; private set; } = DEFAULT_VALUES.QUEUING_METHOD;
        public static bool AddLuggageTagToCustomDescription { get; private set; } = DEFAULT_VALUES.ADD_LUGGAGE_TAG_TO_CUSTOM_DESCRIPTION;
        public static bool UseFilingLocationPrefix { get; private set; } = DEFAULT_VALUES.USE_FILING_LOCATION_PREFIX;
        public static bool SuppressSendAndFileOnNoUI { get; private set; } = DEFAULT_VALUES.SUPPRESS_SEND_AND_FILE_ON_NO_UI;
        /// <summary>
        /// Capped at 100 with no lower bound. SetDefaultValues does not reset it, nor
        /// DisplayRenameOnFiling below.
        /// </summary>
        public static int RenameEmailsMaximum { get; private set; } = DEFAULT_VALUES.RENAME_EMAILS_MAXIMUM;
        public static int DisplayRenameOnFiling { get; private set; } = DEFAULT_VALUES.DISPLAY_RENAME_ON_FILING;
        public static bool EnableReconciliation { get; private set; } = DEFAULT_VALUES.ENABLE_RECONCILIATION;
        /// <summary>
        /// The three integers from wcs_config below are taken only when positive. A value of 0 or
        /// less leaves the previous number.
        /// </summary>
        public static int ReconciliationInterval { get; private set; } = DEFAULT_VALUES.RECONCILIATION_INTERVAL_HOURS;
        public static int ReconciliationBatchSize { get; private set; } = DEFAULT_VALUES.RECONCILIATION_BATCH_SIZE;
        public static int BuildSearchKeyIndexInterval { get; private set; } = DEFAULT_VALUES.BUILD_SEARCH_KEY_INDEX_INTERVAL;

        /// <summary>
        /// Read from emm_config as true only for exactly 1. When logging is on, it is logged only
        /// when false.
        /// </summary>
        public static bool EnableFileBySearchKey { get; private set; } = DEFAULT_VALUES.ENABLE_FILE_BY_SEARCH_KEY;
        public static bool BuildSearchKeyIndex { get; private set; } = DEFAULT_VALUES.BUILD_SEARCH_KEY_INDEX;
        public static int SearchKeyIndexBatchSize { get; private set; } = DEFAULT_VALUES.SEARCH_KEY_INDEX_BATCH_SIZE;
        public static int FileBySearchKeyBatchSize { get; private set; } = DEFAULT_VALUES.FILE_BY_SEARCH_KEY_BATCH_SIZE;

        /// <summary>
        /// The single live reader: null before Startup and after Shutdown. Once built, its job is
        /// to keep the two watchers alive and run reloads.
        /// </summary>
        private static ConfigFileReader m_oConfigFileReader = null;

        public static void Startup()
        {
            // Creates the reader only when none exists, so repeated calls neither add watchers nor
            // reload. The constructor performs the first load and raises OnConfigChange.
            if (null == m_oConfigFileReader)
            {
                m_oConfigFileReader = new ConfigFileReader();
            }
        }
        /// <summary>
        /// Stops and disposes both watchers and drops the instance. The static settings keep their
        /// current values; they are not reset.
        /// </summary>
        public static void Shutdown()
        {
            m_oConfigFileReader?.Dispose();
            m_oConfigFileReader = null;
        }
        /// <summary>
        /// Does nothing before Startup or after Shutdown, because there is no instance. Otherwise
        /// it restores the defaults listed in SetDefaultValues without rereading files or raising
        /// OnConfigChange, and the next watcher event loads the files over them.
        /// </summary>
        public static void ResettoDefaultValues()
        {
            m_oConfigFileReader?.SetDefaultValues();
        }
        /// <summary>
        /// A new instance means a fresh double reset, both files reread, OnConfigChange raised and
        /// new watchers started. The old watchers are unhooked first, so the two sets never run
        /// side by side.
        /// </summary>
        public static void Restart()
        {
            Shutdown();
            Startup();
        }

        /// <summary>
        /// The whitelist for WorkspaceView settings: a property or column survives only if its name
        /// parses to one of these IDs. It covers Custom1 to Custom30, the description fields for
        /// Custom1 to Custom12 and for Custom29 and Custom30, and six profile fields from EmId to
        /// imModificationDate. Names outside it, such as Custom13Description, are dropped.
        /// </summary>
        static List<WSProfileAttributeID> AllowedColumnAttributeIDs = new List<WSProfileAttributeID>
        {
            WSProfileAttributeID.Custom1,
            WSProfileAttributeID.Custom2,
            WSProfileAttributeID.Custom3,
            WSProfileAttributeID.Custom4,
            WSProfileAttributeID.Custom5,
            WSProfileAttributeID.Custom6,
            WSProfileAttributeID.Custom7,
            WSProfileAttributeID.Custom8,
            WSProfileAttributeID.Custom9,
            WSProfileAttributeID.Custom10,
            WSProfileAttributeID.Custom11,
            WSProfileAttributeID.Custom12,
            WSProfileAttributeID.Custom13,
            WSProfileAttributeID.Custom14,
            WSProfileAttributeID.Custom15,
            WSProfileAttributeID.Custom16,
            WSProfileAttributeID.Custom17,
            WSProfileAttributeID.Custom18,
            WSProfileAttributeID.Custom19,
            WSProfileAttributeID.Custom20,
            WSProfileAttributeID.Custom21,
            WSProfileAttributeID.Custom22,
            WSProfileAttributeID.Custom23,
            WSProfileAttributeID.Custom24,
            WSProfileAttributeID.Custom25,
            WSProfileAttributeID.Custom26,
            WSProfileAttributeID.Custom27,
            WSProfileAttributeID.Custom28,
            WSProfileAttributeID.Custom29,
            WSProfileAttributeID.Custom30,
            WSProfileAttributeID.Custom1Description,
            WSProfileAttributeID.Custom2Description,
            WSProfileAttributeID.Custom3Description,
            WSProfileAttributeID.Custom4Description,
            WSProfileAttributeID.Custom5Description,
            WSProfileAttributeID.Custom6Description,
            WSProfileAttributeID.Custom7Description,
            WSProfileAttributeID.Custom8Description,
            WSProfileAttributeID.Custom9Description,
            WSProfileAttributeID.Custom10Description,
            WSProfileAttributeID.Custom11Description,
            WSProfileAttributeID.Custom12Description,
            WSProfileAttributeID.Custom29Description,
            WSProfileAttributeID.Custom30Description,
            WSProfileAttributeID.EmId,
            WSProfileAttributeID.Document_Type,
            WSProfileAttributeID.Author,
            WSProfileAttributeID.imDescription,
            WSProfileAttributeID.imCreationDate,
            WSProfileAttributeID.imModificationDate
        };
        /// <summary>
        /// SetDefaultValues runs here and again inside Initialize, so construction resets the
        /// settings twice. Any exception, including one from creating a folder or assigning a
        /// watcher path, is published and swallowed. One or both watchers can then be left without
        /// events, while the settings already loaded stay in place.
        /// </summary>
        private ConfigFileReader()
        {
            try
            {
                SetDefaultValues();
                Initialize();

                string sConfigDir = SysWorkFolder.ConfigureFolder;
                // The folder is created before assigning m_oFileWatcher.Path because
                // FileSystemWatcher rejects a path to a directory that does not exist.
                // Directory.CreateDirectory does nothing when the folder is already there.
                Directory.CreateDirectory(sConfigDir);

                Log.Debug("Watch Roaming imEMM.Config file..");
                m_oFileWatcher.Path = sConfigDir;
                // LastWrite reports edits in place, and FileName reports creation, deletion and
                // renaming of the file. Filter limits events to files with this name.
                m_oFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.DirectoryName | NotifyFilters.FileName;
                m_oFileWatcher.Filter = "imEMM.config";
                // Created, Deleted and Renamed share the handler. Even deleting the file triggers
                // a reload, which then leaves that file's settings at their defaults. A single
                // save can raise several Changed events, and each one runs a full reload.
                m_oFileWatcher.Changed += new FileSystemEventHandler(FileWatcher_Changed);
                m_oFileWatcher.Created += new FileSystemEventHandler(FileWatcher_Changed);
                m_oFileWatcher.Deleted += new FileSystemEventHandler(FileWatcher_Changed);
                m_oFileWatcher.Renamed += new RenamedEventHandler(FileWatcher_Changed);
                m_oFileWatcher.EnableRaisingEvents = true;

                // The path is joined by string concatenation rather than Path.Combine, so any
                // separator between the two parts has to come from CONSTANTS.EMM_CONFIG_DIR
                // itself.
                sConfigDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + CONSTANTS.EMM_CONFIG_DIR;
                Directory.CreateDirectory(sConfigDir);

                Log.Debug("Watch Local imEMM.Config file...");
                m_oFileWatcher2.Path = sConfigDir;
                m_oFileWatcher2.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.DirectoryName | NotifyFilters.FileName;
                // Same filter and notifications as the roaming watcher, but wired to
                // FileWatcher2_Changed so that UnInitialize can unhook each watcher separately.
                m_oFileWatcher2.Filter = "imEMM.config";
                m_oFileWatcher2.Changed += new FileSystemEventHandler(FileWatcher2_Changed);
                m_oFileWatcher2.Created += new FileSystemEventHandler(FileWatcher2_Changed);
                m_oFileWatcher2.Deleted += new FileSystemEventHandler(FileWatcher2_Changed);
                m_oFileWatcher2.Renamed += new RenamedEventHandler(FileWatcher2_Changed);
                m_oFileWatcher2.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                // Exceptions are published, and the reader stays in m_oConfigFileReader with
                // whatever settings were loaded before the failure.
                WProdCloudLog.PublishException(ExceptionType.ApplicationException, ex, "ConfigFileReader.ConfigFileReader");
                // Ignore
            }
        }
        /// <summary>
        /// Runs a full reload: restore defaults, apply the roaming file, apply the local file, then
        /// raise OnConfigChange. Because the local file goes second, a key present in both takes
        /// the local value, while keys found only in the roaming file survive. It runs on the
        /// constructing thread at startup and on a watcher thread for file events.
        /// </summary>
        private void Initialize()
        {
            try
            {
                string sConfigFile = string.Empty;
                // The local file path, joined to the application data folder by concatenation with
                // CONSTANTS.EMM_JSON. Whether it exists decides only whether the roaming pass logs
                // its values.
                string sConfigFileLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CONSTANTS.EMM_JSON;

                bool bEmmConfigAvailable = File.Exists(sConfigFileLocal);
                // Resetting first means a key removed from both files falls back to its default
                // instead of keeping the last loaded value, for every setting that
                // SetDefaultValues lists.
                SetDefaultValues();
                sConfigFile = Path.Combine(SysWorkFolder.ConfigureFolder, CONSTANTS.EMM_JSON2);
                // The roaming pass logs only when the local file is missing, so the log shows one
                // set of values. Either the roaming values are final, or the local pass logs the
                // merged result after applying its own keys.
                LoadDefaultValues(sConfigFile, !bEmmConfigAvailable);
                LoadDefaultValues(sConfigFileLocal, true);
                // Raised even when neither file exists, in which case handlers see the defaults.
                // It is also raised when a file failed to load, since that failure is caught
                // inside LoadDefaultValues.
                OnConfigChange?.Invoke();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ApplicationException, ex, "ConfigFileReader.Initialize");
            }
        }
        /// <summary>
        /// Writes each setting named here back to its DEFAULT_VALUES constant through the same
        /// setters the loader uses, so the floors in OfflineFilingInterval, ShowWorkPaneDelay and
        /// MinimumCharsWorkspaceSearch also apply to defaults. The method is instance-level but
        /// changes only static state. Settings not named here, such as ClientValuesToIgnore,
        /// PreloadWorkPane, AutoSelectFileTo, EmailAttachmentCopyPreviousComment and
        /// RenameEmailsMaximum, keep whatever the last load gave them.
        /// </summary>
        protected void SetDefaultValues()
        {
            SearchInterval                  = DEFAULT_VALUES.SEARCH_INTERVAL;
            ShowWorkPaneDelay               = DEFAULT_VALUES.SHOW_WORKPANE_DELAY;
            // The backing fields are reset directly. The public ShowWorkPaneOnStartup and
            // ShowTrackerPaneOnStartup getters combine them with the Enable flags set just below.
            _ShowWorkPaneOnStartup          = DEFAULT_VALUES.SHOW_WORKPANE_ON_STARTUP;
            _ShowTrackerPaneOnStartup       = DEFAULT_VALUES.SHOW_TRACKERPANE_ON_STARTUP;
            EnableWorkPane                  = DEFAULT_VALUES.ENABLE_WORK_PANE;
            EnableTrackerPane               = DEFAULT_VALUES.ENABLE_TRACKER_PANE;
            // Cleared in place rather than replaced, so any caller holding a reference to
            // DatabaseMappings sees it emptied and then refilled by the loads that follow.
            DatabaseMappings?.Clear();

            PaintCycle                      = DEFAULT_VALUES.PAINT_CYCLE;
            PaintInterval                   = DEFAULT_VALUES.PAINT_INTERVAL;
            EmailAddressType                = DEFAULT_VALUES.EMAIL_ADDRESS_TYPE;
            IncludeLuggageTag               = DEFAULT_VALUES.INCLUDE_LUGGAGE_TAG;
            RemoveLuggageTagForSendOnly     = DEFAULT_VALUES.REMOVE_LUGGAGE_TAG_FOR_SEND_ONLY;
            RemoveBCC                       = DEFAULT_VALUES.REMOVE_BCC;
            ClientSideSendAndFile           = DEFAULT_VALUES.CLIENT_SIDE_SEND_AND_FILE;
            ShowApproveAsDropDown           = DEFAULT_VALUES.SHOW_APPROVE_AS_DROP_DOWN;
            ValidateFilingLocationFolder    = DEFAULT_VALUES.VALIDATE_FILING_LOCATION_FOLDER;
            ShowSendOnly                    = DEFAULT_VALUES.SHOW_SEND_ONLY;
            ShowSendAndFile                 = DEFAULT_VALUES.SHOW_SEND_AND_FILE;
            MaxClientMatterSearchResults    = DEFAULT_VALUES.MAX_CLIENT_MATTER_SEARCH_RESULTS;
            // Goes through the ConfigKeyFormat setter. The default is neither "1" nor "2", so it
            // is stored unchanged.
            ConfigKeyFormat                 = DEFAULT_VALUES.CONFIG_KEY_FORMAT;

            EnableLastFilingAction          = DEFAULT_VALUES.ENABLE_LAST_FILING_ACTION;
            DefaultFilingAction             = DEFAULT_VALUES.DEFAULT_FILING_ACTION;
            // Sets only the raw backing value. The LoginOnStartup getter can still report 1
            // through the work-pane rule.
            LoginOnStartup                  = DEFAULT_VALUES.LOGIN_ON_STARTUP;
            FirmID                          = DEFAULT_VALUES.FIRM_ID;
            RegressNumOfDaysInboxFiler      = DEFAULT_VALUES.REGRESS_NUM_DAYS_INBOX_FILER;
            RegressNumOfDaysMailboxSync     = DEFAULT_VALUES.REGRESS_NUM_DAYS_MAILBOX_SYNC;
            EnableInboxFilerReprocessMode   = DEFAULT_VALUES.ENABLE_INBOX_FILER_REPROCESS_MODE;
            EnableInboxFiler                = DEFAULT_VALUES.ENABLE_INBOX_FILER;
            EnableMappedFolder              = DEFAULT_VALUES.ENABLE_MAPPED_FOLDER;
            CacheMode                       = DEFAULT_VALUES.CACHE_MODE;
            EnableMailboxSync               = DEFAULT_VALUES.ENABLE_MAILBOX_SYNC;
            SyncRecipientsLimit             = DEFAULT_VALUES.SYNC_RECIPIENTS_LIST;
            OldFirmID                       = DEFAULT_VALUES.OLD_FIRM_ID;          
            ForceFileOnSend                 = DEFAULT_VALUES.FORCE_FILE_ON_SEND;
            SubjectTagRightAlign            = DEFAULT_VALUES.SUBJECT_TAG_RIGHT_ALIGN;
            IgnoreBCCCheck                  = DEFAULT_VALUES.IGNORE_BCC_CHECK;
            MaxSuggestedLocations           = DEFAULT_VALUES.MAX_SUGGESTED_LOCATIONS;
            MaxRecentLocations              = DEFAULT_VALUES.MAX_RECENT_LOCATIONS;
            MaxRecipientsForSuggestion      = DEFAULT_VALUES.MAX_RECIPIENTS_FOR_SUGGESTION;
            DisableDefaultSuggestion        = DEFAULT_VALUES.DISABLE_DEFAULT_SUGGESTION;
            SendAndFileEncryptedEmails      = DEFAULT_VALUES.SEND_AND_FILE_ENCRYPTED_EMAILS;
            DeletePermanently               = DEFAULT_VALUES.DELETE_PERMANENTLY;
            LuggageTagFormat                = DEFAULT_VALUES.LUGGAGE_TAG_FORMAT;
            ShowFullPathOnMouseHover        = DEFAULT_VALUES.SHOW_FULL_PATH_ON_MOUSE_HOVER;
            PrintSentItems                  = DEFAULT_VALUES.PRINT_SENT_ITEMS;
            FilingToolBarDefaultFilingOptions = DEFAULT_VALUES.FILING_TOOLBAR_DEFAULT_FILING_OPTIONS;
            FilingToolBarDisplayFilingOptions = DEFAULT_VALUES.FILING_TOOLBAR_DISPLAY_FILING_OPTIONS;
            AlwaysPrivateForEmails          = DEFAULT_VALUES.ALWAYS_PRIVATE_FOR_EMAILS;
            DefaultValueForPrivate          = DEFAULT_VALUES.DEFAULT_VALUE_FOR_PRIVATE;
            SaveEmailOnSend                 = DEFAULT_VALUES.SAVE_EMAIL_ON_SEND;
            EnableMultiSelectionDefaultValue       = DEFAULT_VALUES.ENABLE_MULTISELECTION;
            SearchForWorkspacesDefaultValue = DEFAULT_VALUES.SEARCH_FOR_WORKSPACES;
            EnforceOutlookSensitivity       = DEFAULT_VALUES.ENFORCE_OUTLOOK_SENSITIVITY;
            Custom1                         = DEFAULT_VALUES.CUSTOM1;
            Custom2                         = DEFAULT_VALUES.CUSTOM2;
            BrowseAndFileSearchField1       = DEFAULT_VALUES.SEARCH_FIELD_1;
            BrowseAndFileSearchField2       = DEFAULT_VALUES.SEARCH_FIELD_2;
            HideDisplayName                 = DEFAULT_VALUES.HIDE_DISPLAY_NAME;
            MaxAttachmentsToSave            = DEFAULT_VALUES.MAX_ATTACHMENTS_TO_SAVE;
            MaxEMailsForSaveAttachments     = DEFAULT_VALUES.MAX_EMAILS_FOR_SAVE_ATTACHMENTS;
            LegacySuggestionDBFilePath      = DEFAULT_VALUES.LEGACY_SUGGESTION_DB_FILE_PATH;
            MaxRecentSearches               = DEFAULT_VALUES.MAX_RECENT_SEARCHES;
            FolderSuffix                    = DEFAULT_VALUES.FOLDER_SUFFIX;
            FolderSuffix_Old                = DEFAULT_VALUES.FOLDER_SUFFIX_OLD;
            // Sets the raw value through the public wrapper's setter. The effective value still
            // depends on EnableEMM, which is reset a few lines below.
            EnableSendSecureMessage         = DEFAULT_VALUES.ENABLE_SEND_SECURE_MESSAGE;
            ShowPromptOnFolderCreate        = DEFAULT_VALUES.SHOW_PROMPT_ON_FOLDER_CREATE;
            MinimumAttachmentsSize          = DEFAULT_VALUES.MINIMUM_ATTACHMENT_SIZE;
            FileMessageAsPrivate            = DEFAULT_VALUES.FILE_MESSAGE_AS_PRIVATE;
            SupportWatermark                = DEFAULT_VALUES.SUPPORT_WATERMARK;
            UseClientSideFiling             = DEFAULT_VALUES.USE_CLIENT_SIDE_FILING;
            InsertLinkAsAttachmentOnly      = DEFAULT_VALUES.INSERT_LINK_AS_ATTACHMENT_ONLY;
            ShowClientMatterInToolbar       = DEFAULT_VALUES.SHOW_CLIENT_MATTER_IN_TOOLBAR;
            NoOfDaysBeforeDelete            = DEFAULT_VALUES.NO_OF_DAYS_BEFORE_DELETE;
            NoOfRecordsInBatch              = DEFAULT_VALUES.NO_OF_RECORDS_IN_BATCH;
            FilingRetryCount                = DEFAULT_VALUES.FILING_RETRY_COUNT;
            EnableEMM                       = DEFAULT_VALUES.ENABLE_EMM;
            BatchSize                       = DEFAULT_VALUES.BATCH_SIZE;
            RetryCount                      = DEFAULT_VALUES.RETRY_COUNT;
            // This default equals the floor, so the setter accepts it and a reset always brings
            // the interval back to 600.
            OfflineFilingInterval           = DEFAULT_VALUES.OFFLINE_FILING_INTERVAL;
            OfflineFilingDelayAfterConnect  = DEFAULT_VALUES.OFFLINE_FILING_DELAY_AFTER_CONNECT;
            InboxFilerInterval              = DEFAULT_VALUES.INBOX_FILER_INTERVAL;
            InboxFilerTotalBatchSize        = DEFAULT_VALUES.INBOX_FILER_TOTAL_BATCH_SIZE;
            MappedFolderInterval            = DEFAULT_VALUES.MAPPED_FOLDER_INTERVAL;
            MailboxSyncInterval             = DEFAULT_VALUES.MAILBOX_SYNC_INTERVAL;
            DistListRefreshInterval         = DEFAULT_VALUES.DISTLIST_REFRESH_INTERVAL;
            OutlookSyncWaitInterval         = DEFAULT_VALUES.OUTLOOK_SYNC_WAIT_INTERVAL;
            ProcessMappedFoldersOnStartup   = DEFAULT_VALUES.PROCESS_MAPPED_FOLDERS_ON_STARTUP;
            LanguagesMenu                   = DEFAULT_VALUES.LANGUAGES_MENU;
            MinimumCharsWorkspaceSearch     = DEFAULT_VALUES.MINIMUM_CHARS_WORKSPACE_SEARCH;
            _InitializeWorkPaneOnStartup    = DEFAULT_VALUES.INITIALIZE_WORKPANE_ON_STARTUP;
            _InitializeTrackerPaneOnStartup = DEFAULT_VALUES.INITIALIZE_TRACKERPANE_ON_STARTUP;
            DefaultDragAndDropIsMove        = DEFAULT_VALUES.DEFAULT_DRAG_AND_DROP_IS_MOVE;
            ShowClientMatterDescription     = DEFAULT_VALUES.SHOW_CLIENT_MATTER_DESCRIPTION;
            AllowSearchAllDatabasesInBrowseDlg = DEFAULT_VALUES.ALLOW_SEARCH_ALL_DATABASES_IN_BROWSE_DLG;
            TrackerUrl                      = DEFAULT_VALUES.TRACKER_URL;

            // These assign the shared DEFAULT_VALUES arrays themselves, not copies. Writing into
            // an element of these properties, or of SupportedMessageClassesForFiling below, would
            // change the defaults as well.
            AvailableWorkspaceViewProperties = DEFAULT_VALUES.AVAILABLE_PROPERTIES;
            DefaultWorkspaceViewColumns = DEFAULT_VALUES.DEFAULT_COLUMNS;
            DirtyFoldersCountForNotification = DEFAULT_VALUES.DIRTY_FoldersCountForNotification;
            NotifyDirtyFolder               = DEFAULT_VALUES.NOTIFY_DIRTY_FOLDERS;
            SuggestionDelayAfterFiling      = DEFAULT_VALUES.SUGGESTION_DELAY_AFTER_FILING;
            UseFolderAddresses              = DEFAULT_VALUES.USE_FOLDER_ADDRESSES;
            RetryIntervals                  = DEFAULT_VALUES.RETRY_INTERVALS;
            ExcludedMessageClasses          = DEFAULT_VALUES.EXCLUDED_MESSAGE_CLASSES_FOR_MAPPED_FOLDERS;
            SupportedMessageClassesForFiling = DEFAULT_VALUES.SUPPORTED_MESSAGE_CLASSES;
            EnableMapSubfolders             = DEFAULT_VALUES.ENABLE_MAP_SUBFOLDERS;
            // Recomputed from the current user UI language on each reset, so a language change is
            // picked up on the next reload when no file sets WebLocale.
            WebLocale                       = Locale.GetUserDefaultUILanguageName();
            EnableSendAndFileOnSendToRecipient = DEFAULT_VALUES.ENABLE_SEND_AND_FILE_ON_SEND_TO_RECIPIENT;
            MarkAsQueuedBeforeFiling        = DEFAULT_VALUES.MARK_AS_QUEUED_BEFORE_FILING;
            QueuingMethod                   = DEFAULT_VALUES.QUEUING_METHOD;
            ShowFilingProgressDialog        = DEFAULT_VALUES.SHOW_FILING_PROGRESS_DIALOG;
            CheckInspectorEMMToolbar        = DEFAULT_VALUES.CHECK_INSPECTOR_EMM_TOOLBAR;
            UseFilingLocationPrefix         = DEFAULT_VALUES.USE_FILING_LOCATION_PREFIX;
            SuppressSendAndFileOnNoUI       = DEFAULT_VALUES.SUPPRESS_SEND_AND_FILE_ON_NO_UI;
            EnableReconciliation            = DEFAULT_VALUES.ENABLE_RECONCILIATION;
            ReconciliationBatchSize         = DEFAULT_VALUES.RECONCILIATION_BATCH_SIZE;
            ReconciliationInterval          = DEFAULT_VALUES.RECONCILIATION_INTERVAL_HOURS;
            EnableFileBySearchKey           = DEFAULT_VALUES.ENABLE_FILE_BY_SEARCH_KEY;
            FileBySearchKeyBatchSize        = DEFAULT_VALUES.FILE_BY_SEARCH_KEY_BATCH_SIZE;
            BuildSearchKeyIndex             = DEFAULT_VALUES.BUILD_SEARCH_KEY_INDEX;
            BuildSearchKeyIndexInterval     = DEFAULT_VALUES.BUILD_SEARCH_KEY_INDEX_INTERVAL;
            SearchKeyIndexBatchSize         = DEFAULT_VALUES.SEARCH_KEY_INDEX_BATCH_SIZE;
        }
        /// <summary>
        /// Runs the disposing path at most once, guarded by bDisposed. A second call only repeats
        /// GC.SuppressFinalize.
        /// </summary>
        public void Dispose()
        {
            if (!bDisposed)
            {
                Dispose(true);
            }

            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Unhooks and stops both watchers before disposing them, so no new events reach Initialize
        /// from this reader. An error while disposing one watcher is ignored, so the second watcher
        /// and the flag are still handled.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !bDisposed)
            {
                UnInitialize();
                try { m_oFileWatcher?.Dispose(); } catch { }
                try { m_oFileWatcher2?.Dispose(); } catch { }
                bDisposed = true;
            }
        }
        /// <summary>
        /// An identifier that indicates whether Dispose(bool) has been called.
        /// </summary>
        private bool bDisposed = false;

        /// <summary>
        /// Raising is turned off before the handlers are removed. Removal works with freshly built
        /// delegates because delegates compare equal by target and method, here this instance and
        /// the same handler.
        /// </summary>
        private void UnInitialize()
        {
            m_oFileWatcher.EnableRaisingEvents = false;
            m_oFileWatcher.Changed -= new FileSystemEventHandler(FileWatcher_Changed);
            m_oFileWatcher.Created -= new FileSystemEventHandler(FileWatcher_Changed);
            m_oFileWatcher.Deleted -= new FileSystemEventHandler(FileWatcher_Changed);
            m_oFileWatcher.Renamed -= new RenamedEventHandler(FileWatcher_Changed);

            m_oFileWatcher2.EnableRaisingEvents = false;
            m_oFileWatcher2.Changed -= new FileSystemEventHandler(FileWatcher2_Changed);
            m_oFileWatcher2.Created -= new FileSystemEventHandler(FileWatcher2_Changed);
            m_oFileWatcher2.Deleted -= new FileSystemEventHandler(FileWatcher2_Changed);
            m_oFileWatcher2.Renamed -= new RenamedEventHandler(FileWatcher2_Changed);
        }

        /// <summary>
        /// Any event kind on the roaming file, including deletion or rename, reloads both files
        /// through Initialize.
        /// </summary>
        private void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// The local watcher runs the same reload, so Initialize always reapplies the roaming file
        /// before the local one, whichever file changed.
        /// </summary>
        private void FileWatcher2_Changed(object sender, FileSystemEventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Projects the columns to their AttributeID values in order, so the default property list
        /// follows the column order. An empty column array gives an empty result.
        /// </summary>
        private WSProfileAttributeID[] GetAttributeIDsFromGridColumns(GridColumn[] columns)
        {
            var attributeIDList = new List<WSProfileAttributeID>();
            foreach (var column in columns)
            {
                attributeIDList.Add(column.AttributeID);
            }

            return attributeIDList.ToArray();
        }

        /// <summary>
        /// Converts each raw DefaultColumns entry to a GridColumn. An entry is kept only when its
        /// Property text is not imProfileDescription, parses as a WSProfileAttributeID name, and
        /// appears in AllowedColumnAttributeIDs. Order is kept, and a list in which every entry
        /// fails yields an empty array, which then replaces the default columns.
        /// </summary>
        private GridColumn[] GetWorkspaceViewGridColumns(WorkspaceView result)
        {
            List<GridColumn> resultingGridColumns = new List<GridColumn>();

            foreach (var columnField in result.DefaultColumns)
            {
                // Each entry is a raw JSON token because WorkspaceView declares DefaultColumns as
                // object[]. ToObject maps the token onto GridColumn, and the is-pattern skips a
                // null result.
                if ((columnField as JToken).ToObject<GridColumn>() is GridColumn column)
                {
                    // The filter checks the column's Property text, while
                    // GetAttributeIDsFromGridColumns later reads its AttributeID. Enum.TryParse is
                    // case-sensitive here and also accepts numeric strings, so "5" parses to
                    // whatever value 5 is and must then pass the whitelist.
                    if (column.Property != "imProfileDescription" && Enum.TryParse(column.Property, out WSProfileAttributeID attributeID) && AllowedColumnAttributeIDs.Contains(attributeID))
                    {
                        resultingGridColumns.Add(column);
                    }
                }
            }

            return resultingGridColumns.ToArray();
        }

        /// <summary>
        /// Accepts only text that starts with "Custom" followed by an integer from 1 to 30, and
        /// returns that number cast to WCustomAttributType. For example, "Custom7" and "Custom07"
        /// both give 7, while "Custom31", "Custom0" and "custom7" return false with type left at
        /// NONE.
        /// </summary>
        private bool TryParseWCustomAttributeType(string sFieldName, out WCustomAttributType type)
        {
            type = WCustomAttributType.NONE;
            if(sFieldName.StartsWith("Custom") && int.TryParse(sFieldName.Substring("Custom".Length), out int n) && 0 < n && 31 > n)  
            {
                type = (WCustomAttributType)n;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies one JSON file on top of the current settings; only keys that are present change
        /// anything. The file is read under m_configLoadLock with up to five attempts and parsed
        /// into a JObject. Five top-level sections are then applied in order: tree_icon_paint,
        /// EMM_SendAndFile, emm_config, wcs_config, tracker_config. A missing file produces only a
        /// debug line. An exception that escapes a per-key try is published, and the keys processed
        /// after it keep their previous values.
        /// </summary>
        private void LoadDefaultValues(string strFilename, bool bLog = false)
        {
            try
            {
                lock (m_configLoadLock)
                {
                    Log.Debug($"Reading ConfigFile: {strFilename}");
                    if (File.Exists(strFilename))
                    {
                        string fileContents = string.Empty; int nRetry = 0;
                        // The loop makes at most five reads, because nRetry++ < 5 tests 0 to 4.
                        // Each failed read sleeps one second, so a file that stays locked holds
                        // this thread, and the load lock, for about five seconds before giving up.
                        while (nRetry++ < 5)
                        {
                            try
                            {
                                fileContents = File.ReadAllText(strFilename);
                                break;
                            }
                            catch 
                            {
                                Thread.Sleep(1000);
                            }
                        }
                        // A file that could not be read in five tries and an empty file both end
                        // here. The exception goes to the outer catch, so this file changes no
                        // setting.
                        if (string.IsNullOrEmpty(fileContents))
                        {
                            throw new ArgumentException("Could not read config file or file is empty");
                        }

                        // A malformed file throws here with the same result: nothing from this
                        // file is applied, because no assignment has happened yet.
                        var jObject = JObject.Parse(fileContents);

                        // A missing section gives null, and its whole block is skipped. The bLog
                        // blocks between sections still run and report the current values.
                        var paintSettings = jObject["tree_icon_paint"];
                        var emmSettings = jObject["emm_config"];
                        var EMM_SendAndFile = jObject["EMM_SendAndFile"];
                        var wcsSettings = jObject["wcs_config"];
                        var trackerConfig = jObject["tracker_config"];


                        // Starts from the current value, so when the key is missing the range
                        // check below simply reapplies the value already in force.
                        int nEmailAddressTypeForNewMesage = EmailAddressType;

                        if (null != paintSettings)
                        {
                            if (null != paintSettings["paint_cycle_count"])
                            {
                                PaintCycle = paintSettings.Value<int>("paint_cycle_count");
                            }
                            if (null != paintSettings["paint_interval"])
                            {
                                PaintInterval = paintSettings.Value<int>("paint_interval");
                            }
                        }
                        // The log blocks report the current property values, not the file's
                        // contents. After the local pass they therefore show the merged result of
                        // both files.
                        if (bLog)
                        {
                            Log.Debug($"PaintCycle = {PaintCycle}");
                            Log.Debug($"PaintInterval = {PaintInterval}");
                        }
                            
                        if (null != EMM_SendAndFile)
                        {
                            if (null != EMM_SendAndFile["SearchForWorkspaces"])
                            {
                                SearchForWorkspacesDefaultValue = EMM_SendAndFile.Value<int>("SearchForWorkspaces");
                            }
                            if (null != EMM_SendAndFile["EmailAddressTypeForNewMessage"])
                            {
                                nEmailAddressTypeForNewMesage = EMM_SendAndFile.Value<int>("EmailAddressTypeForNewMessage");
                            }
                            // Only 1 to 3 is accepted. For example, 4 is ignored and 2 stays after
                            // a reset. The check runs for every file with this section, even when
                            // the key is missing.
                            if (nEmailAddressTypeForNewMesage >= 1 && nEmailAddressTypeForNewMesage <= 3)
                            {
                                EmailAddressType = nEmailAddressTypeForNewMesage;
                            }
                            if (null != EMM_SendAndFile["IncludeLuggageTag"])
                            {
                                // Flags read as 1 == value are true only for exactly 1, so 2 or -1
                                // count as false. A few keys below use != 0 instead, where any
                                // non-zero number counts as true.
                                IncludeLuggageTag = (1 == EMM_SendAndFile.Value<int>("IncludeLuggageTag"));
                            }
                            if (null != EMM_SendAndFile["RemoveLuggageTagForSendOnly"])
                            {
                                RemoveLuggageTagForSendOnly = (1 == EMM_SendAndFile.Value<int>("RemoveLuggageTagForSendOnly"));
                            }
                            if (null != EMM_SendAndFile["ShowApproveAsDropDown"])
                            {
                                ShowApproveAsDropDown = (1 == EMM_SendAndFile.Value<int>("ShowApproveAsDropDown"));
                            }
                            if (null != EMM_SendAndFile["MaxClientMatterSearchResults"])
                            {
                                MaxClientMatterSearchResults = EMM_SendAndFile.Value<int>("MaxClientMatterSearchResults");
                            }
                            if (null != EMM_SendAndFile["EnableMultiSelection"])
                            {
                                EnableMultiSelectionDefaultValue = EMM_SendAndFile.Value<int>("EnableMultiSelection");
                            }
                            if (null != EMM_SendAndFile["ShowSendOnly"])
                            {
                                ShowSendOnly = (1 == EMM_SendAndFile.Value<int>("ShowSendOnly"));
                            }
                            if (null != EMM_SendAndFile["ShowSendAndFile"])
                            {
                                ShowSendAndFile = (1 == EMM_SendAndFile.Value<int>("ShowSendAndFile"));
                            }
                            if (null != EMM_SendAndFile["ConfigKeyFormat"])
                            {
                                ConfigKeyFormat = EMM_SendAndFile.Value<string>("ConfigKeyFormat");
                            }
                            string sSpecialCharList = string.Empty;
                            if (null != EMM_SendAndFile["ClientValuesToIgnore"])
                            {
                                sSpecialCharList = EMM_SendAndFile.Value<string>("ClientValuesToIgnore");
                            }
                            // Lowercased and split on commas without trimming, so "ABC, Def" gives
                            // "abc" and " def" with its leading space. A missing, null or empty
                            // value gives an empty list, which replaces any list from an earlier
                            // file.
                            if (!string.IsNullOrEmpty(sSpecialCharList))
                            {
                                ClientValuesToIgnore = new List<string>(sSpecialCharList.ToLower().Split(new char[] { ',' }));
                            }
                            else
                            {
                                ClientValuesToIgnore = new List<string>();
                            }
                            if (null != EMM_SendAndFile["EnableLastFilingAction"])
                            {
                                EnableLastFilingAction = (1 == EMM_SendAndFile.Value<int>("EnableLastFilingAction"));
                            }
                            if (null != EMM_SendAndFile["DefaultFilingAction"])
                            {
                                DefaultFilingAction = EMM_SendAndFile.Value<int>("DefaultFilingAction");
                            }
                            if (null != EMM_SendAndFile["RemoveBCC"])
                            {
                                RemoveBCC = (1 == EMM_SendAndFile.Value<int>("RemoveBCC"));
                            }
                            if (null != EMM_SendAndFile["AutoSelectFileTo"])
                            {
                                AutoSelectFileTo = (1 == EMM_SendAndFile.Value<int>("AutoSelectFileTo"));
                            }
                            if (null != EMM_SendAndFile["UseFolderAddresses"])
                            {
                                UseFolderAddresses = (1 == EMM_SendAndFile.Value<int>("UseFolderAddresses"));
                            }
                            if (null != EMM_SendAndFile["EnableOldChangeDescription"])
                            {
                                EnableOldChangeDescription = (1 == EMM_SendAndFile.Value<int>("EnableOldChangeDescription"));
                            }
                            if (null != EMM_SendAndFile["EnableSendAndFileOnSendToRecipient"])
                            {
                                // Uses != 0, so any non-zero number, such as 2, turns it on.
                                // UseClientSideFiling and InsertLinkAsAttachmentOnly in emm_config
                                // follow the same rule.
                                EnableSendAndFileOnSendToRecipient = EMM_SendAndFile.Value<int>("EnableSendAndFileOnSendToRecipient") != 0;
                            }
                            if (null != EMM_SendAndFile["AddLuggageTagToCustomDescription"])
                            {
                                AddLuggageTagToCustomDescription = (1 == EMM_SendAndFile.Value<int>("AddLuggageTagToCustomDescription"));
                            }
                            if (null != EMM_SendAndFile["SuppressSendAndFileOnNoUI"])
                            {
                                SuppressSendAndFileOnNoUI = (1 == EMM_SendAndFile.Value<int>("SuppressSendAndFileOnNoUI"));
                            }

                        }
                        if (bLog)
                        {
                            Log.Debug($"SearchForWorkspaces = {SearchForWorkspacesDefaultValue}");
                            // Logs the local candidate rather than EmailAddressType, so an
                            // out-of-range file value that was not applied still appears here.
                            Log.Debug($"EmailAddressTypeForNewMessage = {nEmailAddressTypeForNewMesage}");
                            Log.Debug($"IncludeLuggageTag = {IncludeLuggageTag}");
                            Log.Debug($"RemoveLuggageTagForSendOnly = {RemoveLuggageTagForSendOnly}");
                            // ShowApproveAsDropDown is logged only when true. Every other value in
                            // this block is logged unconditionally.
                            if (ShowApproveAsDropDown)
                            {
                                Log.Debug($"SendAndFile - ShowApproveAsDropDown = {ShowApproveAsDropDown}");
                            }
                            Log.Debug($"MaxClientMatterSearchResults = {MaxClientMatterSearchResults}");
                            Log.Debug($"EnableMultiSelection = {EnableMultiSelectionDefaultValue}");
                            Log.Debug($"ShowSendOnly = {ShowSendOnly}");
                            Log.Debug($"ShowSendAndFile = {ShowSendAndFile}");

                            Log.Debug("ConfigKeyFormat = " + ConfigKeyFormat);

                            Log.Debug($"EnableLastFilingAction = {EnableLastFilingAction}");
                            Log.Debug($"DefaultFilingAction = {DefaultFilingAction}");
                            Log.Debug($"RemoveBCC = {RemoveBCC}");
                            Log.Debug($"AutoSelectFileTo = {AutoSelectFileTo}");
                            Log.Debug($"UserFolderAddress = {UseFolderAddresses}");
                            Log.Debug($"AddLuggageTagToCustomDescription = {AddLuggageTagToCustomDescription}");
                        }

                        if (null != emmSettings)
                        {
                            if (null != emmSettings["FirmID"])
                            {
                                FirmID = emmSettings.Value<string>("FirmID");
                            }
                            if (null != emmSettings["OldFirmID"])
                            {
                                OldFirmID = emmSettings.Value<string>("OldFirmID");
                            }
                            if (null != emmSettings["ForceFileOnSend"])
                            {
                                ForceFileOnSend = emmSettings.Value<int>("ForceFileOnSend");
                            }
                            if (null != emmSettings["SubjectTagRightAlign"])
                            {
                                SubjectTagRightAlign = emmSettings.Value<int>("SubjectTagRightAlign");
                            }
                            if (null != emmSettings["IgnoreBCCCheck"])
                            {
                                IgnoreBCCCheck = emmSettings.Value<int>("IgnoreBCCCheck");
                            }
                            if (null != emmSettings["MaxSuggestedLocations"])
                            {
                                MaxSuggestedLocations = emmSettings.Value<int>("MaxSuggestedLocations");
                            }
                            if (null != emmSettings["MaxRecentLocations"])
                            {
                                MaxRecentLocations = emmSettings.Value<int>("MaxRecentLocations");
                            }
                            if (null != emmSettings["MaxRecipientsForSuggestion"])
                            {
                                MaxRecipientsForSuggestion = emmSettings.Value<int>("MaxRecipientsForSuggestion");
                            }
                            // Clamped to 1 through 20 for every file with an emm_config section,
                            // with or without the key: 0 becomes 1 and 25 becomes 20.
                            if (1 > MaxRecipientsForSuggestion)
                            {
                                MaxRecipientsForSuggestion = 1;
                            }
                            else if (20 < MaxRecipientsForSuggestion)
                            {
                                MaxRecipientsForSuggestion = 20;
                            }

                            if (null != emmSettings["DisableDefaultSuggestion"])
                            {
                                DisableDefaultSuggestion = emmSettings.Value<int>("DisableDefaultSuggestion");
                            }
                            if (null != emmSettings["SearchInterval"])
                            {
                                SearchInterval = emmSettings.Value<int>("SearchInterval");
                            }
                            if (null != emmSettings["SendAndFileEncryptedEmails"])
                            {
                                SendAndFileEncryptedEmails = emmSettings.Value<int>("SendAndFileEncryptedEmails");
                            }
                            if (null != emmSettings["DeletePermanently"])
                            {
                                DeletePermanently = emmSettings.Value<int>("DeletePermanently");
                            }
                            if (null != emmSettings["EnableClientMatterTagFormat"])
                            {
                                // The JSON key EnableClientMatterTagFormat fills LuggageTagFormat,
                                // and the log line below uses the JSON key's name.
                                LuggageTagFormat = emmSettings.Value<int>("EnableClientMatterTagFormat");
                            }
                            if (null != emmSettings["ShowFullPathOnMouseHover"])
                            {
                                ShowFullPathOnMouseHover = emmSettings.Value<int>("ShowFullPathOnMouseHover");
                            }
                            if (null != emmSettings["HideDisplayName"])
                            {
                                HideDisplayName = emmSettings.Value<int>("HideDisplayName");
                            }
                            if (null != emmSettings["PrintSentItems"])
                            {
                                PrintSentItems = emmSettings.Value<int>("PrintSentItems");
                            }
                            if (null != emmSettings["DisplayFilingOptions"])
                            {
                                FilingToolBarDisplayFilingOptions = emmSettings.Value<int>("DisplayFilingOptions");
                            }
                            if (null != emmSettings["DefaultFilingOptions"])
                            {
                                FilingToolBarDefaultFilingOptions = emmSettings.Value<int>("DefaultFilingOptions");
                            }
                            if (null != emmSettings["AlwaysPrivateForEmails"])
                            {
                                AlwaysPrivateForEmails = emmSettings.Value<int>("AlwaysPrivateForEmails");
                            }
                            if (null != emmSettings["DefaultValueForPrivate"])
                            {
                                DefaultValueForPrivate = emmSettings.Value<int>("DefaultValueForPrivate");
                            }
                            if (null != emmSettings["SaveEmailOnSend"])
                            {
                                SaveEmailOnSend = emmSettings.Value<int>("SaveEmailOnSend");
                            }
                            if (null != emmSettings["EnforceOutlookSensitivity"])
                            {
                                EnforceOutlookSensitivity = (1 == emmSettings.Value<int>("EnforceOutlookSensitivity"));
                            }
                            if (null != emmSettings["MaxAttachmentsToSave"])
                            {
                                MaxAttachmentsToSave = emmSettings.Value<int>("MaxAttachmentsToSave");
                            }
                            if (null != emmSettings["MaxEMailsForSaveAttachments"])
                            {
                                MaxEMailsForSaveAttachments = emmSettings.Value<int>("MaxEMailsForSaveAttachments");
                            }
                            if (null != emmSettings["LegacySuggestionDBFilePath"])
                            {
                                LegacySuggestionDBFilePath = emmSettings.Value<string>("LegacySuggestionDBFilePath");
                            }
                            if (null != emmSettings["MaxRecentSearches"])
                            {
                                MaxRecentSearches = emmSettings.Value<int>("MaxRecentSearches");
                            }
                            if (null != emmSettings["FolderSuffix"])
                            {
                                FolderSuffix = emmSettings.Value<string>("FolderSuffix");
                            }
                            if (null != emmSettings["FolderSuffix_Old"])
                            {
                                FolderSuffix_Old = emmSettings.Value<string>("FolderSuffix_Old");
                            }
                            if (null != emmSettings["EnableSendSecureMessage"])
                            {
                                // Writes the raw backing field. The public EnableSendSecureMessage
                                // also needs EnableEMM, which may appear later in this same
                                // section. Since the getter combines them on each read, that order
                                // has no effect.
                                _EnableSendSecureMessage = emmSettings.Value<int>("EnableSendSecureMessage");
                            }
                            if (null != emmSettings["MinimumAttachmentsSize"])
                            {
                                MinimumAttachmentsSize = emmSettings.Value<int>("MinimumAttachmentsSize");
                            }
                            if (null != emmSettings["ShowPromptOnFolderCreate"])
                            {
                                ShowPromptOnFolderCreate = (1 == emmSettings.Value<int>("ShowPromptOnFolderCreate"));
                            }
                            if (null != emmSettings["FileMessageAsPrivate"])
                            {
                                FileMessageAsPrivate = emmSettings.Value<int>("FileMessageAsPrivate");
                            }
                            if (null != emmSettings["SupportWatermark"])
                            {
                                SupportWatermark = emmSettings.Value<int>("SupportWatermark");
                            }
                            if (null != emmSettings["ShowClientMatterInToolbar"])
                            {
                                ShowClientMatterInToolbar = (1 == emmSettings.Value<int>("ShowClientMatterInToolbar"));
                            }
                            if (null != emmSettings["LoginOnStartup"])
                            {
                                // Writes the raw value through the private setter. The reported
                                // LoginOnStartup still depends on the work-pane settings read
                                // further down this section.
                                LoginOnStartup = emmSettings.Value<int>("LoginOnStartup");
                            }
                            if (null != emmSettings["NoOfDaysBeforeDelete"])
                            {
                                NoOfDaysBeforeDelete = emmSettings.Value<int>("NoOfDaysBeforeDelete");
                            }
                            if (null != emmSettings["NoOfRecordsInBatch"])
                            {
                                NoOfRecordsInBatch = emmSettings.Value<int>("NoOfRecordsInBatch");
                            }
                            if (null != emmSettings["UseClientSideFiling"])
                            {
                                UseClientSideFiling = emmSettings.Value<int>("UseClientSideFiling") != 0;
                            }
                            if (null != emmSettings["InsertLinkAsAttachmentOnly"])
                            {
                                InsertLinkAsAttachmentOnly = emmSettings.Value<int>("InsertLinkAsAttachmentOnly") != 0;
                            }

                            if (null != emmSettings["FilingRetryCount"])
                            {
                                FilingRetryCount = emmSettings.Value<int>("FilingRetryCount");
                            }
                            if (null != emmSettings["EnableEMM"])
                            {
                                EnableEMM = (1 == emmSettings.Value<int>("EnableEMM"));
                            }
                            if (null != emmSettings["LanguagesMenu"])
                            {
                                LanguagesMenu = emmSettings.Value<string>("LanguagesMenu");
                            }
                            if (null != emmSettings["OfflineFilingInterval"])
                            {
                                // Goes through the floor-checking setter, so values below 600 are
                                // ignored and the earlier interval stays.
                                OfflineFilingInterval = emmSettings.Value<int>("OfflineFilingInterval");
                            }
                            if (null != emmSettings["OfflineFilingDelayAfterConnect"])
                            {
                                OfflineFilingDelayAfterConnect = emmSettings.Value<int>("OfflineFilingDelayAfterConnect");
                            }
                            if (null != emmSettings["WebLocale"])
                            {
                                WebLocale = emmSettings.Value<string>("WebLocale");
                            }

                            if (null != emmSettings["EnableWorkPane"])
                            {
                                EnableWorkPane = (1 == emmSettings.Value<int>("EnableWorkPane"));
                            }
                            if (null != emmSettings["ShowWorkPaneOnStartup"])
                            {
                                // File numbers map through ConvertToShowWorkPaneEnum: 1 to Always,
                                // 2 to Never, and any other value to IfShownBefore.
                                _ShowWorkPaneOnStartup = ConvertToShowWorkPaneEnum(emmSettings.Value<int>("ShowWorkPaneOnStartup"));
                            }
                            if (null != emmSettings["InitializeWorkPaneOnStartup"])
                            {
                                _InitializeWorkPaneOnStartup = (1 == emmSettings.Value<int>("InitializeWorkPaneOnStartup"));
                            }
                            if (null != emmSettings["ShowWorkPaneDelay"])
                            {
                                // Passes through the setter, which ignores values of zero or less.
                                ShowWorkPaneDelay = emmSettings.Value<int>("ShowWorkPaneDelay");
                            }
                            if (null != emmSettings["PreloadWorkPane"])
                            {
                                PreloadWorkPane = (1 == emmSettings.Value<int>("PreloadWorkPane"));
                            }
                            if (null != emmSettings["EnableCopyFolder"])
                            {
                                EnableCopyFolder = (1 == emmSettings.Value<int>("EnableCopyFolder"));
                            }
                            if (null != emmSettings["EnableMoveFolder"])
                            {
                                EnableMoveFolder = (1 == emmSettings.Value<int>("EnableMoveFolder"));
                            }
                            if (null != emmSettings["DefaultDragAndDropIsMove"])
                            {
                                DefaultDragAndDropIsMove = (1 == emmSettings.Value<int>("DefaultDragAndDropIsMove"));
                            }
                            if (null != emmSettings["MinimumCharsWorkspaceSearch"])
                            {
                                MinimumCharsWorkspaceSearch = emmSettings.Value<int>("MinimumCharsWorkspaceSearch");
                            }
                            if (null != emmSettings["ShowClientMatterDescription"])
                            {
                                ShowClientMatterDescription = (1 == emmSettings.Value<int>("ShowClientMatterDescription"));
                            }
                            if (null != emmSettings["AllowSearchAllDatabasesInBrowseDlg"])
                            {
                                AllowSearchAllDatabasesInBrowseDlg = (1 == emmSettings.Value<int>("AllowSearchAllDatabasesInBrowseDlg"));
                            }
                            if (null != emmSettings["DatabaseMappings"])
                            {
                                // Deserialized as a string-to-string dictionary; a value that is
                                // not a JSON object throws and ends this file's load. Entries with
                                // an empty key or value are skipped. Both sides are uppercased, so
                                // "db1": "db2" is stored as DB1 mapping to DB2, overwriting any
                                // DB1 entry from an earlier file.
                                Dictionary<string, string> redirectMapping = JsonConvert.DeserializeObject<Dictionary<string, string>>(emmSettings["DatabaseMappings"].ToString());
                                if (null != redirectMapping && 0 < redirectMapping.Count)
                                {
                                    foreach (var it in redirectMapping)
                                    {
                                        if (!string.IsNullOrEmpty(it.Key) && !string.IsNullOrEmpty(it.Value))
                                        {
                                            var key = it.Key.ToUpper();
                                            DatabaseMappings[key] = it.Value.ToUpper();
                                        }
                                    }
                                }
                            }
                            if (null != emmSettings["WaitTimeForSuggestion"])
                            {
                                // The file gives seconds and the setting is held in milliseconds,
                                // so 2 becomes 2000.
                                WaitTimeForSuggestion = 1000 * emmSettings.Value<int>("WaitTimeForSuggestion");
                            }
                            if (null != emmSettings["SetChromiumDir"])
                            {
                                SetChromiumDir = 1 == emmSettings.Value<int>("SetChromiumDir");
                            }
                            if (null != emmSettings["WorkspaceView"])
                            {
                                // ToObject fills WorkspaceView by property name, with
                                // AvailableProperties as strings and DefaultColumns as raw tokens.
                                // Each part is applied only when present, so a section with only
                                // AvailableProperties leaves the columns alone.
                                var result = (emmSettings["WorkspaceView"]).ToObject<WorkspaceView>();

                                if (null != result)
                                {
                                    if (null != result.AvailableProperties)
                                    {
                                        var resultingAttributeIDs = new List<WSProfileAttributeID>();

                                        foreach (var property in result.AvailableProperties)
                                        {
                                            // Each name must parse to a WSProfileAttributeID and
                                            // be on the whitelist. For example, Custom3 is kept,
                                            // while Custom13Description and misspelled names are
                                            // dropped. If every name is dropped, an empty array
                                            // replaces the available properties.
                                            if (Enum.TryParse(property, out WSProfileAttributeID parsedAttributeID) && AllowedColumnAttributeIDs.Contains(parsedAttributeID))
                                            {
                                                resultingAttributeIDs.Add(parsedAttributeID);
                                            }
                                        }

                                        AvailableWorkspaceViewProperties = resultingAttributeIDs.ToArray();
                                    }

                                    if (null != result.DefaultColumns)
                                    {
                                        // Columns are filtered first, and the default property
                                        // list is then taken from the surviving columns, so the
                                        // two stay in step.
                                        DefaultWorkspaceViewColumns = GetWorkspaceViewGridColumns(result);
                                        DefaultWorkspaceViewProperties = GetAttributeIDsFromGridColumns(DefaultWorkspaceViewColumns);
                                    }
                                }
                            }
                            if (null != emmSettings["SupportedMessageClassesForFiling"])
                            {
                                try
                                {
                                    // Split on both ';' and ',' with empty pieces removed, then
                                    // trimmed, so "a;b, c" gives a, b and c. A piece of only
                                    // spaces survives the split and becomes an empty string after
                                    // trimming. A JSON null yields an empty array, because
                                    // Convert.ToString turns null into an empty string.
                                    SupportedMessageClassesForFiling = Convert.ToString(emmSettings.Value<string>("SupportedMessageClassesForFiling")).Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    SupportedMessageClassesForFiling = SupportedMessageClassesForFiling.Select(d => d.Trim()).ToArray();
                                }
                                catch (Exception exe)
                                {
                                    // A failure in this key is published on its own and does not
                                    // stop the rest of emm_config.
                                    WProdCloudLog.PublishException(ExceptionType.ApplicationException, exe, "ConfigFileReader.Initialize - SupportedMessageClassesForFiling");
                                }
                            }
                            if (null != emmSettings["DirtyFoldersCountForNotification"])
                            {
                                DirtyFoldersCountForNotification = emmSettings.Value<int>("DirtyFoldersCountForNotification");
                                // Zero falls back to the default of 100. Negative values pass
                                // through unchanged.
                                if (0 == DirtyFoldersCountForNotification)
                                {
                                    DirtyFoldersCountForNotification = DEFAULT_VALUES.DIRTY_FoldersCountForNotification;
                                }
                            }
                            if (null != emmSettings["NotifyDirtyFolder"])
                            {
                                NotifyDirtyFolder = (1 == emmSettings.Value<int>("NotifyDirtyFolder"));
                            }
                            if (null != emmSettings["SuggestionDelayAfterFiling"])
                            {
                                // The file gives seconds, stored as milliseconds: 3 becomes 3000.
                                SuggestionDelayAfterFiling = 1000 * emmSettings.Value<int>("SuggestionDelayAfterFiling");
                            }
                            if (null != emmSettings["RetryIntervals"] && !string.IsNullOrEmpty(emmSettings.Value<string>("RetryIntervals").Trim()))
                            {
                                RetryIntervals = emmSettings.Value<string>("RetryIntervals").Trim();
                            }
                            if (null != emmSettings["EnableMapSubfolders"])
                            {
                                EnableMapSubfolders = (1 == emmSettings.Value<int>("EnableMapSubfolders"));
                            }
                            if (null != emmSettings["MarkAsQueuedBeforeFiling"])
                            {
                                MarkAsQueuedBeforeFiling = emmSettings.Value<int>("MarkAsQueuedBeforeFiling");
                            }
                            if (null != emmSettings["QueuingMethod"])
                            {
                                QueuingMethod = emmSettings.Value<int>("QueuingMethod");
                            }
                            if(null != emmSettings["ShowFilingProgressDialog"])
                            {
                                ShowFilingProgressDialog = emmSettings.Value<int>("ShowFilingProgressDialog");
                            }
                            if (null != emmSettings["EmailAttachmentCopyPreviousComment"])
                            {
                                EmailAttachmentCopyPreviousComment = emmSettings.Value<int>("EmailAttachmentCopyPreviousComment");
                            }
                            if (null != emmSettings["EnableMappedFolderFileNow"])
                            {
                                EnableMappedFolderFileNow = (1 == emmSettings.Value<int>("EnableMappedFolderFileNow"));
                            }
                            if (null != emmSettings["EnableRetryFilingAction"])
                            {
                                EnableRetryFilingAction = (1 == emmSettings.Value<int>("EnableRetryFilingAction"));
                            }
                            if (null != emmSettings["CheckInspectorEMMToolbar"])
                            {
                                CheckInspectorEMMToolbar = (1 == emmSettings.Value<int>("CheckInspectorEMMToolbar"));
                            }
                            if (null != emmSettings["UseFilingLocationPrefix"])
                            {
                                UseFilingLocationPrefix = (1 == emmSettings.Value<int>("UseFilingLocationPrefix"));
                            }
                            if (null != emmSettings["RenameEmailsMaximum"])
                            {
                                RenameEmailsMaximum = emmSettings.Value<int>("RenameEmailsMaximum");
                                // Capped at 100 with no lower bound; for example, 250 becomes 100.
                                if (RenameEmailsMaximum > 100) RenameEmailsMaximum = 100;
                            }
                            if (null != emmSettings["DisplayRenameOnFiling"])
                            {
                                DisplayRenameOnFiling = emmSettings.Value<int>("DisplayRenameOnFiling");
                            }

                            if (null != emmSettings["BrowseAndFileSearchField1"])
                            {
                                // ToString on the token gives its text, so "Custom5" passes. A
                                // failed parse keeps the previous search field.
                                if (TryParseWCustomAttributeType(emmSettings["BrowseAndFileSearchField1"].ToString(), out WCustomAttributType type))
                                {
                                    BrowseAndFileSearchField1 = type;
                                }
                            }

                            if (null != emmSettings["BrowseAndFileSearchField2"])
                            {
                                if (TryParseWCustomAttributeType(emmSettings["BrowseAndFileSearchField2"].ToString() , out WCustomAttributType type))
                                {
                                    BrowseAndFileSearchField2 = type;
                                }
                            }

                            if (null != emmSettings["EnableFileBySearchKey"])
                            {
                                EnableFileBySearchKey = (1 == emmSettings.Value<int>("EnableFileBySearchKey"));
                            }

                            if (null != emmSettings["ValidateFilingLocationFolder"])
                            {
                                ValidateFilingLocationFolder = (1 == emmSettings.Value<int>("ValidateFilingLocationFolder"));
                            }

                            if (null != emmSettings["FileBySearchKeyBatchSize"])
                            {
                                int k = emmSettings.Value<int>("FileBySearchKeyBatchSize");
                                // Only positive values replace the batch size, so 0 leaves 50
                                // after a reset.
                                if (0 < k)
                                {
                                    FileBySearchKeyBatchSize = k;
                                }
                            }
                        }
                        if (bLog)
                        {
                            Log.Debug("FirmID = " + FirmID);
                            Log.Debug("OldFirmID = " + OldFirmID);
                            Log.Debug($"ForceFileOnSend = {ForceFileOnSend}");
                            Log.Debug($"SubjectTagRightAlign = {SubjectTagRightAlign}");
                            Log.Debug($"IgnoreBCCCheck = {IgnoreBCCCheck}");
                            Log.Debug($"MaxRecentLocations = {MaxRecentLocations}");
                            Log.Debug($"MaxSuggestedLocations = {MaxSuggestedLocations}");
                            Log.Debug($"MaxRecipientsForSuggestion = {MaxRecipientsForSuggestion}");
                            Log.Debug($"DisableDefaultSuggestion = {DisableDefaultSuggestion}");
                            Log.Debug($"SearchInterval = {SearchInterval}");
                            Log.Debug($"SendAndFileEncryptedEmails = {SendAndFileEncryptedEmails}");
                            Log.Debug($"DeletePermanently = {DeletePermanently}");
                            Log.Debug($"EnableClientMatterTagFormat = {LuggageTagFormat}");
                            Log.Debug($"ShowFullPathOnMouseHover = {ShowFullPathOnMouseHover}");
                            Log.Debug($"HideDisplayName = {HideDisplayName}");
                            Log.Debug($"FilingToolBar DisplayFilingOptions = {FilingToolBarDisplayFilingOptions}");
                            Log.Debug($"FilingToolBar DefaultFilingOptions = {FilingToolBarDefaultFilingOptions}");
                            Log.Debug($"AlwaysPrivateForEmails = {AlwaysPrivateForEmails}");
                            Log.Debug($"DefaultValueForPrivate = {DefaultValueForPrivate}");
                            Log.Debug($"SaveEmailOnSend = {SaveEmailOnSend}");
                            Log.Debug($"EnforceOutlookSensitivity = {EnforceOutlookSensitivity}");
                            Log.Debug($"MaxAttachmentsToSave = {MaxAttachmentsToSave}");
                            Log.Debug($"MaxEMailsForSaveAttachments = {MaxEMailsForSaveAttachments}");
                            Log.Debug($"LegacySuggestionDBFilePath = {LegacySuggestionDBFilePath}");
                            Log.Debug($"MaxRecentSearches = {MaxRecentSearches}");
                            Log.Debug("FolderSuffix = " + FolderSuffix);
                            Log.Debug("FolderSuffix_Old = " + FolderSuffix_Old);
                            Log.Debug($"EffectiveEnableSendSecureMessage = {EnableSendSecureMessage}");
                            Log.Debug($"EnableSendSecureMessage = {_EnableSendSecureMessage}");
                            Log.Debug($"MinimumAttachmentsSize = {MinimumAttachmentsSize}");
                            Log.Debug($"ShowPromptOnFolderCreate = {ShowPromptOnFolderCreate}");
                            Log.Debug($"FileMessageAsPrivate = {FileMessageAsPrivate}");
                            Log.Debug($"LoginOnStartup = {LoginOnStartup}");
                            Log.Debug($"UseClientSideFiling = {UseClientSideFiling}");
                            Log.Debug($"InsertLinkAsAttachmentOnly = {InsertLinkAsAttachmentOnly}");
                            Log.Debug($"FilingRetryCount = {FilingRetryCount}");
                            Log.Debug($"EnableEMM={EnableEMM}");
                            Log.Debug("LanguagesMenu=" + LanguagesMenu);
                            Log.Debug($"OfflineFilingInterval={OfflineFilingInterval}");
                            Log.Debug("WebLocale=" + WebLocale);
                            Log.Debug($"EnableWorkPane={EnableWorkPane}");
                            Log.Debug($"EnableCopyFolder={EnableCopyFolder}");
                            Log.Debug($"EnableMoveFolder={EnableMoveFolder}");
                            Log.Debug($"DefaultDragAndDropIsMove={DefaultDragAndDropIsMove}");
                            Log.Debug("DatabaseMappings=" + string.Join(",", DatabaseMappings.Select(x => x.Key + "=" + x.Value)));
                            Log.Debug($"SupportWatermark = {SupportWatermark}");
                            Log.Debug($"AllowSearchAllDatabasesInBrowseDlg={AllowSearchAllDatabasesInBrowseDlg}");
                            Log.Debug($"MinimumCharsWorkspaceSearch={MinimumCharsWorkspaceSearch}");
                            Log.Debug($"ShowWorkPaneDelay={ShowWorkPaneDelay}");
                            Log.Debug($"ShowWorkPaneOnStartup={ShowWorkPaneOnStartup}");
                            Log.Debug($"WaitTimeForSuggestion={WaitTimeForSuggestion} milliseconds");
                            Log.Debug($"SetChromiumDir={SetChromiumDir}");
                            Log.Debug($"SupportedMessageClassesForFiling={SupportedMessageClassesForFiling}");
                            Log.Debug($"DirtyFoldersCountForNotification={DirtyFoldersCountForNotification}");
                            Log.Debug($"NotifyDirtyFolder={NotifyDirtyFolder}");
                            Log.Debug($"InitializeWorkPaneOnStartup={InitializeWorkPaneOnStartup}");
                            Log.Debug($"InsertLinkAsAttachmentOnly={InsertLinkAsAttachmentOnly}");
                            Log.Debug($"NoOfDaysBeforeDelete={NoOfDaysBeforeDelete}");
                            Log.Debug($"NoOfRecordsInBatch={NoOfRecordsInBatch}");
                            Log.Debug($"SuggestionDelayAfterFiling={SuggestionDelayAfterFiling}");
                            Log.Debug($"ShowFilingProgressDialog={ShowFilingProgressDialog}");
                            Log.Debug($"EnableMappedFolderSynchNow={EnableMappedFolderFileNow}");
                            Log.Debug($"EnableRetryFilingAction={EnableRetryFilingAction}");
                            Log.Debug($"CheckInspectorEMMToolbar={CheckInspectorEMMToolbar}");
                            Log.Debug($"UseFilingLocationPrefix={UseFilingLocationPrefix}");
                            Log.Debug($"RenameEmailsMaximum={RenameEmailsMaximum}");
                            Log.Debug($"DisplayRenameOnFiling={DisplayRenameOnFiling}");
                            Log.Debug($"BrowseAndFileSearchField1={BrowseAndFileSearchField1}");
                            Log.Debug($"BrowseAndFileSearchField2={BrowseAndFileSearchField2}");
                            Log.Debug($"ValidateFilingLocationFolder={ValidateFilingLocationFolder}");
                            // Logged only when it differs from 50, the same number as its default.
                            // The checks in the wcs_config log below work the same way with 200
                            // and 6.
                            if (50 != FileBySearchKeyBatchSize)
                            {
                                Log.Debug("FileBySearchKeyBatchSize=" + FileBySearchKeyBatchSize);
                            }
                            if (!EnableFileBySearchKey)
                            {
                                Log.Debug("EnableFileBySearchKey=" + EnableFileBySearchKey);
                            }
                        }

                        // Most wcs_config values are read as strings and converted, each inside
                        // its own try. One bad value, such as "1" for a boolean that
                        // Convert.ToBoolean rejects, leaves that setting unchanged and the loader
                        // moves on.
                        if (null != wcsSettings)
                        {
                            if (null != wcsSettings["EnableInboxFiler"])
                            {
                                try
                                {
                                    // Convert.ToBoolean on a string accepts only true or false, in
                                    // any letter case. A JSON true arrives as the string "True"
                                    // and works, while 1 or "yes" throws and is ignored.
                                    EnableInboxFiler = Convert.ToBoolean(wcsSettings.Value<string>("EnableInboxFiler"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["EnableMappedFolder"])
                            {
                                try
                                {
                                    EnableMappedFolder = Convert.ToBoolean(wcsSettings.Value<string>("EnableMappedFolder"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["EnableMailboxSync"])
                            {
                                try
                                {
                                    EnableMailboxSync = Convert.ToBoolean(wcsSettings.Value<string>("EnableMailboxSync"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["ExcludedMessageClasses"])
                            {
                                try
                                {
                                    ExcludedMessageClasses = Convert.ToString(wcsSettings.Value<string>("ExcludedMessageClasses"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["BatchSize"])
                            {
                                try
                                {
                                    // Convert.ToInt32 parses the text form, so both 10 and "10"
                                    // work. Text such as "ten" throws and is ignored.
                                    BatchSize = Convert.ToInt32(wcsSettings.Value<string>("BatchSize"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["RetryCount"])
                            {
                                try
                                {
                                    RetryCount = Convert.ToInt32(wcsSettings.Value<string>("RetryCount"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["InboxFilerInterval"])
                            {
                                try
                                {
                                    InboxFilerInterval = Convert.ToInt32(wcsSettings.Value<string>("InboxFilerInterval"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["InboxFilerTotalBatchSize"])
                            {
                                try
                                {
                                    InboxFilerTotalBatchSize = Convert.ToInt32(wcsSettings.Value<string>("InboxFilerTotalBatchSize"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["MappedFolderInterval"])
                            {
                                try
                                {
                                    MappedFolderInterval = Convert.ToInt32(wcsSettings.Value<string>("MappedFolderInterval"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["MailboxSyncInterval"])
                            {
                                try
                                {
                                    MailboxSyncInterval = Convert.ToInt32(wcsSettings.Value<string>("MailboxSyncInterval"));
                                    // Raised to 120 when smaller; for example, 60 becomes 120. The
                                    // clamp is inside the try, so a non-numeric value skips both
                                    // the read and the clamp.
                                    if (MailboxSyncInterval < 120)
                                    {
                                        MailboxSyncInterval = 120;
                                    }
                                }
                                catch { }
                            }
                            if (null != wcsSettings["DistListRefreshInterval"])
                            {
                                try
                                {
                                    DistListRefreshInterval = Convert.ToInt32(wcsSettings.Value<string>("DistListRefreshInterval"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["ProcessMappedFoldersOnStartup"])
                            {
                                try
                                {
                                    ProcessMappedFoldersOnStartup = Convert.ToBoolean(wcsSettings.Value<string>("ProcessMappedFoldersOnStartup"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["RegressNumOfDaysInboxFiler"])
                            {
                                try
                                {
                                    RegressNumOfDaysInboxFiler = wcsSettings.Value<int>("RegressNumOfDaysInboxFiler");
                                }
                                catch { }
                            }
                            if (null != wcsSettings["RegressNumOfDaysMailboxSync"])
                            {
                                try
                                {
                                    RegressNumOfDaysMailboxSync = wcsSettings.Value<int>("RegressNumOfDaysMailboxSync");
                                }
                                catch { }
                            }
                            if (null != wcsSettings["EnableInboxFilerReprocessMode"])
                            {
                                try
                                {
                                    EnableInboxFilerReprocessMode = wcsSettings.Value<string>("EnableInboxFilerReprocessMode");
                                }
                                catch { }
                            }
                            if (null != wcsSettings["SyncRecipientsLimit"])
                            {
                                try
                                {
                                    SyncRecipientsLimit = wcsSettings.Value<int>("SyncRecipientsLimit");
                                }
                                catch { }
                            }
                            if (null != wcsSettings["ClientSideSendAndFile"])
                            {
                                // Unlike its neighbours, this read has no try of its own. A
                                // non-numeric value throws to the outer catch, and the remaining
                                // wcs_config and tracker_config keys in this file are not applied.
                                // EnableReconciliation and the positive-only numbers below behave
                                // the same way.
                                ClientSideSendAndFile = (1 == wcsSettings.Value<int>("ClientSideSendAndFile"));
                            }
                            if (null != wcsSettings["OutlookSyncWaitInterval"])
                            {
                                try
                                {
                                    OutlookSyncWaitInterval = Convert.ToInt32(wcsSettings.Value<string>("OutlookSyncWaitInterval"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["CacheMode"])
                            {
                                try
                                {
                                    CacheMode = Convert.ToBoolean(wcsSettings.Value<string>("CacheMode"));
                                }
                                catch { }
                            }
                            if (null != wcsSettings["EnableReconciliation"])
                            {
                                EnableReconciliation = (1 == wcsSettings.Value<int>("EnableReconciliation"));
                            }
                            if (null != wcsSettings["ReconciliationInterval"])
                            {
                                // Only positive values are taken. Zero or a negative number leaves
                                // the previous interval, 6 after a reset. The three checks that
                                // follow use the same rule.
                                int n = wcsSettings.Value<int>("ReconciliationInterval");
                                if (0 < n)
                                {
                                    ReconciliationInterval = n;
                                }
                            }
                            if (null != wcsSettings["ReconciliationBatchSize"])
                            {
                                int n = wcsSettings.Value<int>("ReconciliationBatchSize");
                                if (0 < n)
                                {
                                    ReconciliationBatchSize = n;
                                }
                            }
                            if (null != wcsSettings["BuildSearchKeyIndex"])
                            {
                                BuildSearchKeyIndex = (1 == wcsSettings.Value<int>("BuildSearchKeyIndex"));
                            }
                            if (null != wcsSettings["BuildSearchKeyIndexInterval"])
                            {
                                int n = wcsSettings.Value<int>("BuildSearchKeyIndexInterval");
                                if (0 < n)
                                {
                                    BuildSearchKeyIndexInterval = n;
                                }
                            }
                            if (null != wcsSettings["SearchKeyIndexBatchSize"])
                            {
                                int n = wcsSettings.Value<int>("SearchKeyIndexBatchSize");
                                if (0 < n)
                                {
                                    SearchKeyIndexBatchSize = n;
                                }
                            }
                        }
                        if (bLog)
                        {
                            Log.Debug($"EnableInboxFiler = {EnableInboxFiler}");
                            Log.Debug($"EnableMappedFolder = {EnableMappedFolder}");
                            Log.Debug($"CacheMode = {CacheMode}");
                            Log.Debug($"EnableMailboxSync = {EnableMailboxSync}");
                            Log.Debug("ExcludedMessageClasses = " + ExcludedMessageClasses);
                            Log.Debug($"BatchSize = {BatchSize}");
                            Log.Debug($"RetryCount = {RetryCount}");
                            Log.Debug($"InboxFilerInterval = {InboxFilerInterval}");
                            Log.Debug($"InboxFilerTotalBatchSize = {InboxFilerTotalBatchSize}");
                            Log.Debug($"MappedFolderInterval = {MappedFolderInterval}");
                            Log.Debug($"MailboxSyncInterval = {MailboxSyncInterval}");
                            Log.Debug($"DistListRefreshInterval = {DistListRefreshInterval}");
                            Log.Debug($"ProcessMappedFoldersOnStartup = {ProcessMappedFoldersOnStartup}");
                            Log.Debug($"RegressNumOfDaysInboxFiler = {RegressNumOfDaysInboxFiler}");
                            Log.Debug($"RegressNumOfDaysMailboxSync = {RegressNumOfDaysMailboxSync}");
                            Log.Debug("EnableInboxFilerReprocessMode = " + EnableInboxFilerReprocessMode);
                            Log.Debug($"SyncRecipientsLimit = {SyncRecipientsLimit}");
                            Log.Debug($"ClientSideSendAndFile = {ClientSideSendAndFile}");
                            Log.Debug($"OutlookSyncWaitInterval = {OutlookSyncWaitInterval}");
                            if (200 != SearchKeyIndexBatchSize)
                            {
                                Log.Debug("SearchKeyIndexBatchSize = " + SearchKeyIndexBatchSize);
                            }
                            if (6 != BuildSearchKeyIndexInterval)
                            {
                                Log.Debug("BuildSearchKeyIndexInterval = " + BuildSearchKeyIndexInterval);
                            }
                            if (!BuildSearchKeyIndex)
                            {
                                Log.Debug("BuildSearchKeyIndex = " + BuildSearchKeyIndex);
                            }
                            if (6 != ReconciliationInterval)
                            {
                                Log.Debug("ReconciliationInterval = " + ReconciliationInterval);
                            }
                            if (200 != ReconciliationBatchSize)
                            {
                                Log.Debug("ReconciliationBatchSize = " + ReconciliationBatchSize);
                            }
                        }

                        if (null != trackerConfig)
                        {
                            // tracker_config applies last. Its effective values still depend on
                            // EnableTrackerPane, which the ShowTrackerPaneOnStartup and
                            // InitializeTrackerPaneOnStartup getters read on each call.
                            if (null != trackerConfig["EnableTrackerPane"])
                            {
                                EnableTrackerPane = (1 == trackerConfig.Value<int>("EnableTrackerPane"));
                            }
                            if (null != trackerConfig["TrackerUrl"])
                            {
                                string sTmpTrackerUrl = trackerConfig.Value<string>("TrackerUrl");
                                // A null or empty URL is ignored, keeping the default or the
                                // earlier file's URL.
                                if (!string.IsNullOrEmpty(sTmpTrackerUrl))
                                {
                                    TrackerUrl = sTmpTrackerUrl;
                                }
                            }
                            if (null != trackerConfig["ShowTrackerPaneOnStartup"])
                            {
                                // Mapped like the work-pane choice: 1 to Always, 2 to Never,
                                // anything else to IfShownBefore.
                                _ShowTrackerPaneOnStartup = ConvertToShowWorkPaneEnum(trackerConfig.Value<int>("ShowTrackerPaneOnStartup"));
                            }
                            if (null != trackerConfig["InitializeTrackerPaneOnStartup"])
                            {
                                _InitializeTrackerPaneOnStartup = (1 == trackerConfig.Value<int>("InitializeTrackerPaneOnStartup"));
                            }
                        }

                        if (bLog)
                        {
                            Log.Debug($"EnableTrackerPane = {EnableTrackerPane}");
                            Log.Debug("TrackerUrl = " + TrackerUrl);
                            // Logs the raw tracker values, not the effective ones that
                            // EnableTrackerPane would cut to Never or false.
                            Log.Debug($"_ShowTrackerPaneOnStartup = {_ShowTrackerPaneOnStartup}");
                            Log.Debug($"_InitializeTrackerPaneOnStartup = {_InitializeTrackerPaneOnStartup}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are published and swallowed, so Initialize continues with the next file
                // and still raises OnConfigChange.
                WProdCloudLog.PublishException(ExceptionType.ApplicationException, ex, "ConfigFileReader.Initialize");
                // Ignore
            }
        }

        /// <summary>
        /// Splits ConfigKeyFormat on dots and casts each piece, parsed as an integer, to
        /// WSProfileAttributeID; the cast does not check that the number names a defined member.
        /// "25.26" gives the IDs with values 25 and 26. A non-numeric piece throws and is
        /// published, but IDs added before it are kept, so "25.x" returns just 25. Only when
        /// nothing was added, as with an empty format, does it return Custom1 and Custom2.
        /// </summary>
        public static WSProfileAttributeID[] GetAttributeIDsForConfigKeyFormat()
        {
            var attributeIDs = new List<WSProfileAttributeID>();
            try
            {
                string keyFormat = ConfigKeyFormat;
                if (!string.IsNullOrEmpty(keyFormat))
                {
                    var ids = keyFormat.Split(new char[] { '.' });
                    if (null != ids && ids.Length > 0)
                    {
                        foreach(var id in ids)
                        {
                            attributeIDs.Add((WSProfileAttributeID)Convert.ToInt32(id));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ApplicationConfig, ex, ex.Message);
            }
            if (0 == attributeIDs.Count)
            {
                attributeIDs.Add(Custom1);
                attributeIDs.Add(Custom2);
            }

            return attributeIDs.ToArray();
        }

        /// <summary>
        /// Maps file numbers onto SHOW_WORKPANE_WHEN: 1 to Always, 2 to Never, and any other
        /// number, such as 0, 3 or -1, to IfShownBefore.
        /// </summary>
        private SHOW_WORKPANE_WHEN ConvertToShowWorkPaneEnum(int value)
        {
            switch (value)
            {
                case 1:
                    return SHOW_WORKPANE_WHEN.Always;
                case 2:
                    return SHOW_WORKPANE_WHEN.Never;
                default:
                    return SHOW_WORKPANE_WHEN.IfShownBefore;
            }
        }

        /// <summary>
        /// The numeric values match the file numbers that ConvertToShowWorkPaneEnum maps, and every
        /// unknown number is treated as 0, IfShownBefore.
        /// </summary>
        public enum SHOW_WORKPANE_WHEN
        {
            IfShownBefore = 0,
            Always = 1,
            Never = 2
        }

        /// <summary>
        /// The shape of the emm_config WorkspaceView object. DefaultColumns stays as raw JSON
        /// tokens so that GetWorkspaceViewGridColumns can convert and filter each entry on its own.
        /// </summary>
        private class WorkspaceView
        {
            public string[] AvailableProperties { get; set; }
            public object[] DefaultColumns { get; set; }
        }

        /// <summary>
        /// The fallback for every setting, used both by the property initializers and by
        /// SetDefaultValues. Most members are const. The arrays and a few others are static
        /// readonly, so each of those is a single shared instance.
        /// </summary>
        public static class DEFAULT_VALUES
        {
            public const int SEARCH_INTERVAL = 1000;
            /// <summary>
            /// Positive, so the ShowWorkPaneDelay setter accepts it on reset.
            /// </summary>
            public const int SHOW_WORKPANE_DELAY = 10;
            /// <summary>
            /// With ENABLE_WORK_PANE true, this is also the effective work-pane choice until a file
            /// changes it. The tracker default has no effect while ENABLE_TRACKER_PANE is false.
            /// </summary>
            public const SHOW_WORKPANE_WHEN SHOW_WORKPANE_ON_STARTUP = SHOW_WORKPANE_WHEN.IfShownBefore;
            public const SHOW_WORKPANE_WHEN SHOW_TRACKERPANE_ON_STARTUP = SHOW_WORKPANE_WHEN.IfShownBefore;
            public const bool INITIALIZE_WORKPANE_ON_STARTUP = false;
            public const bool INITIALIZE_TRACKERPANE_ON_STARTUP = false;
            public const bool ENABLE_WORK_PANE = true;
            public const bool ENABLE_TRACKER_PANE = false;
            public const bool PRELOAD_WORKPANE = true;
            public const string TRACKER_URL = "https://tracker.example/tracker";
            public const int PAINT_CYCLE = 3;
            public const int PAINT_INTERVAL = 5;
            /// <summary>
            /// Inside the 1 to 3 range that the loader enforces for file values.
            /// </summary>
            public const int EMAIL_ADDRESS_TYPE = 2;
            public const bool INCLUDE_LUGGAGE_TAG = true;
            public const bool REMOVE_LUGGAGE_TAG_FOR_SEND_ONLY = true;
            public const bool REMOVE_BCC = false;
            public const bool CLIENT_SIDE_SEND_AND_FILE = false;
            public const bool SHOW_APPROVE_AS_DROP_DOWN = false;
            public const bool VALIDATE_FILING_LOCATION_FOLDER = false;
            public const bool SHOW_SEND_ONLY = true;
            public const bool SHOW_SEND_AND_FILE = true;
            public const int MAX_CLIENT_MATTER_SEARCH_RESULTS = 1000;
            public const string CONFIG_KEY_FORMAT = "";
            public const bool CHILD_LOOKUP_WITH_NO_PARENT = true;
            public const bool ENABLE_LAST_FILING_ACTION = false;
            public const int DEFAULT_FILING_ACTION = 6001;
            /// <summary>
            /// With this default of 1, LoginOnStartup reports 1 until a file sets another value and
            /// the work pane is not Always.
            /// </summary>
            public const int LOGIN_ON_STARTUP = 1;
            public const string FIRM_ID = "IMAN";
            public const int REGRESS_NUM_DAYS_INBOX_FILER = 30;
            public const int REGRESS_NUM_DAYS_MAILBOX_SYNC = 90;
            public const string ENABLE_INBOX_FILER_REPROCESS_MODE = "FALSE";
            public const bool ENABLE_INBOX_FILER = false;
            public const bool ENABLE_MAPPED_FOLDER = false;
            public const bool ENABLE_MAILBOX_SYNC = false;

            public const int SYNC_RECIPIENTS_LIST = 50;
            public const string OLD_FIRM_ID = "IWOV";
            public const int FORCE_FILE_ON_SEND = 1;
            public const int SUBJECT_TAG_RIGHT_ALIGN = 1;
            public const int IGNORE_BCC_CHECK = 0;
            public const int MAX_SUGGESTED_LOCATIONS = 5;
            public const int MAX_RECENT_LOCATIONS = 10;
            /// <summary>
            /// Inside the 1 to 20 range that the loader clamps every emm_config load to.
            /// </summary>
            public const int MAX_RECIPIENTS_FOR_SUGGESTION = 4;
            public const int DISABLE_DEFAULT_SUGGESTION = 0;
            public const int SEND_AND_FILE_ENCRYPTED_EMAILS = 0;
            public const int DELETE_PERMANENTLY = 0;
            public const bool SHOW_CLIENT_MATTER = true;
            public const int LUGGAGE_TAG_FORMAT = 0;
            public const int SHOW_FULL_PATH_ON_MOUSE_HOVER = 0;
            public const int PRINT_SENT_ITEMS = 0;
            public const int FILING_TOOLBAR_DISPLAY_FILING_OPTIONS = 7;
            public const int FILING_TOOLBAR_DEFAULT_FILING_OPTIONS = 0;
            public const bool CACHE_MODE = true;
            public const int ALWAYS_PRIVATE_FOR_EMAILS = 0;
            public const int DEFAULT_VALUE_FOR_PRIVATE = 0;
            public const int SAVE_EMAIL_ON_SEND = 0;
            public const int ENABLE_MULTISELECTION = 0;
            public const int SEARCH_FOR_WORKSPACES = 1;
            public const bool ENFORCE_OUTLOOK_SENSITIVITY = true;
            public const WSProfileAttributeID CUSTOM1 = WSProfileAttributeID.Custom1;
            public const WSProfileAttributeID CUSTOM2 = WSProfileAttributeID.Custom2;
            public const WCustomAttributType SEARCH_FIELD_1 = WCustomAttributType.CUSTOM1;
            public const WCustomAttributType SEARCH_FIELD_2 = WCustomAttributType.CUSTOM2;
            public const int HIDE_DISPLAY_NAME = 0;
            public const int MAX_ATTACHMENTS_TO_SAVE = 50;
            public const int MAX_EMAILS_FOR_SAVE_ATTACHMENTS = 50;
            public const string LEGACY_SUGGESTION_DB_FILE_PATH = "";
            public const int MAX_RECENT_SEARCHES = 10;
            public const string FOLDER_SUFFIX = " [Work]";
            public const string FOLDER_SUFFIX_OLD = " [WorkSite]";
            /// <summary>
            /// Together with ENABLE_EMM being true, this makes the effective
            /// EnableSendSecureMessage 1 by default.
            /// </summary>
            public const int ENABLE_SEND_SECURE_MESSAGE = 1;
            public const bool SHOW_PROMPT_ON_FOLDER_CREATE = true;
            public const int MINIMUM_ATTACHMENT_SIZE = int.MaxValue;
            public const int FILE_MESSAGE_AS_PRIVATE = 0;
            public const int SUPPORT_WATERMARK = 0;
            public const bool USE_CLIENT_SIDE_FILING = true;
            public const bool INSERT_LINK_AS_ATTACHMENT_ONLY = false;
            public const bool SHOW_CLIENT_MATTER_IN_TOOLBAR = false;
            public const int NO_OF_DAYS_BEFORE_DELETE = 7;
            public const int NO_OF_RECORDS_IN_BATCH = 10;
            public const int FILING_RETRY_COUNT = 5;
            public const int SENT_ITEM_TIMER_INTERVAL = 10000;
            public const bool ENABLE_EMM = true;
            public const bool ENABLE_COPYFOLDER = true;
            public const bool ENABLE_MOVEFOLDER = true;
            public const bool DEFAULT_DRAG_AND_DROP_IS_MOVE = false;
            public const int NUMBER_OF_EMAILS_TO_FETCH = 100;
            public const int BATCH_SIZE = 10;
            public const int RETRY_COUNT = 10;
            /// <summary>
            /// Tied to MIN_OFFLINE_FILING_INTERVAL, so the default always passes the setter's
            /// floor.
            /// </summary>
            public const int OFFLINE_FILING_INTERVAL = MIN_OFFLINE_FILING_INTERVAL;
            public const int OFFLINE_FILING_DELAY_AFTER_CONNECT = 15;
            public const int INBOX_FILER_INTERVAL = 120;
            public const int INBOX_FILER_TOTAL_BATCH_SIZE = 1000;
            public const int MAPPED_FOLDER_INTERVAL = 360;
            /// <summary>
            /// Above the floor of 120 that the loader applies to file values.
            /// </summary>
            public const int MAILBOX_SYNC_INTERVAL = 900;
            public const int OUTLOOK_SYNC_WAIT_INTERVAL = 15;
            public const bool PROCESS_MAPPED_FOLDERS_ON_STARTUP = false;
            public const string LANGUAGES_MENU = "ENGLISH,GERMAN,FRENCH,SPANISH,CHINESE,JAPANESE";
            public const int DISTLIST_REFRESH_INTERVAL = 1;
            public const int MINIMUM_CHARS_WORKSPACE_SEARCH = 3;
            public const bool SHOW_CLIENT_MATTER_DESCRIPTION = false;
            public const bool ALLOW_SEARCH_ALL_DATABASES_IN_BROWSE_DLG = true;

            /// <summary>
            /// Already in milliseconds. File values for this setting are seconds and get multiplied
            /// by 1000.
            /// </summary>
            public const int WAIT_TIME_FOR_SUGGESTION = 1000;
            public const bool SET_CHROMIUM_DIR = true;
            public const bool AUTO_SELECT_FILE_TO = false;

            /// <summary>
            /// A shared array: AvailableWorkspaceViewProperties refers to this very instance after
            /// a reset.
            /// </summary>
            public static readonly WSProfileAttributeID[] AVAILABLE_PROPERTIES = new WSProfileAttributeID[] {
                WSProfileAttributeID.Custom1, WSProfileAttributeID.Custom1Description, WSProfileAttributeID.Custom2, WSProfileAttributeID.Custom2Description
            };
            /// <summary>
            /// Two columns of width 100 for Custom1 and Custom2. Their AttributeIDs match the last
            /// two entries of the initial DefaultWorkspaceViewProperties.
            /// </summary>
            public static readonly GridColumn[] DEFAULT_COLUMNS = new GridColumn[] {
                new GridColumn() { AttributeID = WSProfileAttributeID.Custom1, Width = 100 },
                new GridColumn() { AttributeID = WSProfileAttributeID.Custom2, Width = 100 }
            };

            public const int DIRTY_FoldersCountForNotification = 100;
            public const bool NOTIFY_DIRTY_FOLDERS = true;

            public const bool CHECK_INSPECTOR_EMM_TOOLBAR = false;

            public const string RETRY_INTERVALS = "30m,2h,1d";

            public const bool ENABLE_CHANGE_DESCRIPTION_ON_SEND = false;
            public const bool ENABLE_OLD_CHANGE_DESCRIPTION_ON_SEND = false;

            public static readonly int SUGGESTION_DELAY_AFTER_FILING = 2000;  //In Milliseconds
            public static readonly bool USE_FOLDER_ADDRESSES = true;
            public static readonly string EXCLUDED_MESSAGE_CLASSES_FOR_MAPPED_FOLDERS = "IPM.Note.WorkSite.Ems.Error";
            public static readonly string[] SUPPORTED_MESSAGE_CLASSES = new string[] { "" }; // Providing an empty string
            public static readonly bool ENABLE_MAP_SUBFOLDERS = true;

            public static readonly bool ENABLE_SEND_AND_FILE_ON_SEND_TO_RECIPIENT = true;

            public static readonly int MARK_AS_QUEUED_BEFORE_FILING = 0;
            public static readonly int QUEUING_METHOD = 2;
            public const int SHOW_FILING_PROGRESS_DIALOG = 0;
            public const int EMAIL_ATTACHMENT_COPY_PREVIOUS_COMMENT = 0; // default no.
            public const bool ADD_LUGGAGE_TAG_TO_CUSTOM_DESCRIPTION = false;
            public const bool ENABLE_MAPPED_FOLDER_FILE_NOW = true; // default yes
            public const bool ENABLE_RETRY_FILING_ACTION = true; // default yes

            public const bool USE_FILING_LOCATION_PREFIX = false;
            public const bool SUPPRESS_SEND_AND_FILE_ON_NO_UI = true;
            public const int RENAME_EMAILS_MAXIMUM = 50;
            public const int DISPLAY_RENAME_ON_FILING = 0;
            public const bool ENABLE_RECONCILIATION = true;
            /// <summary>
            /// Equal to the 6 that the wcs_config log compares against before printing
            /// ReconciliationInterval.
            /// </summary>
            public const int RECONCILIATION_INTERVAL_HOURS = 6;

            public const bool ENABLE_FILE_BY_SEARCH_KEY = true;
            public const bool BUILD_SEARCH_KEY_INDEX = true;
            public const int BUILD_SEARCH_KEY_INDEX_INTERVAL = 6;
            /// <summary>
            /// Equal to the 200 that the wcs_config log compares against; RECONCILIATION_BATCH_SIZE
            /// below uses the same number.
            /// </summary>
            public const int SEARCH_KEY_INDEX_BATCH_SIZE = 200;
            public const int FILE_BY_SEARCH_KEY_BATCH_SIZE = 50;
            public const int RECONCILIATION_BATCH_SIZE = 200;
        }
    }
}
