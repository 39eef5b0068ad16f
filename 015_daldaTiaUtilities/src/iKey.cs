/*
 * Defines compile-time constants and one enum that other code shares: command and control
 * identifier strings in iCmdIdMap, open and save panel identifiers in iFilterMap, and registry key
 * paths plus configuration and server names in iKey. Nothing here runs or holds state; every
 * member is a const or an enum value. C# copies const values into each assembly that reads them,
 * so changing a value here reaches code in other assemblies only after those assemblies are
 * rebuilt. The registry paths in iKey are partly composed from private fragments and partly
 * written out as literals, so the two forms must be kept in step by hand.
 */
using Microsoft.Win32;
using System.Security.Cryptography;
namespace daldaTia.Utilities
{
    /// <summary>
    /// Members take implicit values from 0 (Contacts) to 10 (Videos) in declaration order, so
    /// inserting or reordering members shifts the number of every later member and changes the
    /// meaning of any value stored or cast as an int.
    /// </summary>
    public enum  KnownFolder
    {
	    Contacts,
	    Desktop,
	    Documents,
	    Downloads,
	    Favorites,
	    Links,
	    Music,
	    Pictures,
	    SavedGames,
	    SavedSearches,
	    Videos	
    }

    /// <summary>
    /// Holds identifier strings, most in the dotted form "daldaTia.&lt;Name&gt;". Values are not
    /// all unique: two pairs share a value (see the notes on S_GROUP_CONNECT_MENU and
    /// S_SEND_WSLINK), so a reverse lookup from string to constant is ambiguous for them.
    /// </summary>
    public static class iCmdIdMap
    {
        /// <summary>
        /// The ids from here down to S_FILEOPEN carry no "daldaTia." prefix, so a test such as
        /// StartsWith("daldaTia.") on an incoming id does not match them and they must be compared
        /// in full.
        /// </summary>
        public const string S_ON_FILE_SAVE = "OnFileSave";
        public const string S_ON_DELETE_DOC = "OnDeleteDoc";
        public const string S_ON_CONNECT = "OnWSConnection";
        public const string S_ON_CONNECT_WHITERABBIT = "daldaTia.ConnectWRServer";
        public const string S_ON_CONNECT_SERVER_LIST = "daldaTia.ConnectServerList";
        public const string S_ON_GET_WHITERABBIT_SERVERS = "daldaTia.GetWServers";
        /// <summary>
        /// This has the same value as S_DALDATIA_GROUP_CONNECT. A lookup by string cannot tell the
        /// two apart, and C# rejects both as case labels in one switch.
        /// </summary>
        public const string S_GROUP_CONNECT_MENU = "daldaTia.GroupConnectionMenu";
        public const string S_ON_DISCONNECT = "OnWSDisconnect";
        public const string S_ON_FILECLOSE = "OnWSFileClose";
        public const string S_ON_VIEWDOC = "ViewWSDocument";
        public const string S_ON_SAVEDOC_2_WS = "WSSaveDocument";
        public const string S_ON_UPDATE_INFOBAR = "OnUpdateProfileInfoBar";
        public const string S_ON_REFRESH_OBJ = "OnRefreshWSObject";
        public const string S_ON_OPEN_DOC = "OnWSOpenDocument";
        public const string S_ON_UPDATE_LINKS = "UpdateLinks";
        public const string S_ON_CLOSE_LINKS = "OnCloseLinks";
        public const string S_ON_CLOSE_DOC = "OnCloseDocument";
        public const string S_ON_WRITE_EDITED_PROFILE = "WriteEditedProfile";
        public const string S_SNAP_CONNECT_ON_DEMAND = "SnapConnectOnDemand";
        public const string S_INSERT_LINK = "InsertWorkSiteLink";
        public const string S_INSERT_LINK2 = "InsertWorkSiteLink2";
        public const string S_EDIT_PROTECTED_FILE = "EditWorkSiteProtectedFile";
        public const string S_FILE_CONVERT_GROUP = "WorkSiteFileConvertGroup";
        public const string S_GET_DOC_CAPTION = "GetWDocumentCaption";
        public const string S_RECORD_FILEPRINT = "WRecordFilePrint";
        public const string S_FILEOPEN = "FileOpen";
        /// <summary>
        /// From here on most ids share the "daldaTia." prefix; only the prefix-free ids above and
        /// S_GROUP_NEW_DOCUMENT fall outside it.
        /// </summary>
        public const string S_FILEOPENFROM = "daldaTia.OpenFileFrom";
        public const string S_DALDATIA_TAB = "daldaTia.TabWorkSite";
        public const string S_DALDATIA_OPEN = "daldaTia.WorkSiteOpen";
        /// <summary>
        /// Digit suffixes make each variant a distinct string, so "daldaTia.WorkSiteOpen" and
        /// "daldaTia.WorkSiteOpen1" never compare equal and each constant identifies its own id.
        /// </summary>
        public const string S_DALDATIA_OPEN1 = "daldaTia.WorkSiteOpen1";
        public const string S_DALDATIA_OPEN2 = "daldaTia.WorkSiteOpen2";
        public const string S_DALDATIA_OPEN3 = "daldaTia.WorkSiteOpen3";
        public const string S_DALDATIA_BS_OPEN = "daldaTia.BSWorkSiteOpen";
        public const string S_DALDATIA_SAVE = "daldaTia.WorkSiteSave";
        public const string S_DALDATIA_SAVE2 = "daldaTia.WorkSiteSave2";
        public const string S_DALDATIA_SAVE3 = "daldaTia.WorkSiteSave3";
        public const string S_DALDATIA_BS_SAVEAS = "daldaTia.BSWorkSiteSave";
        public const string S_DALDATIA_SAVE_SYNC = "daldaTia.WorkSiteSavenSync";
        public const string S_DALDATIA_SAVEAS_VERSION = "daldaTia.WorkSiteSaveAsVersion";
        public const string S_DALDATIA_SAVEAS_VERSION2 = "daldaTia.WorkSiteSaveAsVersion2";
        public const string S_DALDATIA_SAVEAS_VERSION3 = "daldaTia.WorkSiteSaveAsVersion3";
        public const string S_DALDATIA_BS_SAVEAS_VERSION = "daldaTia.BSWorkSiteSaveAsVersion";
        public const string S_DALDATIA_OPENSAVE = "daldaTia.OpenSave";
        public const string S_DALDATIA_SAVEAS_FIXED_FORMAT = "daldaTia.WorkSiteSaveAsFixedFormatDoc";
        public const string S_DALDATIA_SAVEAS_FIXED_FORMAT2 = "daldaTia.WorkSiteSaveAsFixedFormatDoc2";
        public const string S_DALDATIA_SAVEAS = "daldaTia.WorkSiteSaveAs";
        public const string S_DALDATIA_SAVEFILETO = "daldaTia.SaveFileTo";
        public const string S_DALDATIA_EDIT_PROFILE = "daldaTia.EditProfile";
        public const string S_DALDATIA_EDIT_PROFILE2 = "daldaTia.EditProfile2";
        public const string S_DALDATIA_EDIT_PROFILE3 = "daldaTia.EditProfile3";
        public const string S_DALDATIA_SYNC_OFFLINE = "daldaTia.SyncOffline";
        public const string S_DALDATIA_EDITLINKSTOFILES = "daldaTia.EditLinksToFiles";
        public const string S_DALDATIA_EDITLINKSTOFILES2 = "daldaTia.EditLinksToFiles2";
        public const string S_DALDATIA_LINKSTOFILES_BANNER = "daldaTia.LinksToFilesBanner";
        public const string S_DALDATIA_COPY_LINK = "daldaTia.CopyLink";
        /// <summary>
        /// Uses the "grpBoxWorkSiteSave." prefix instead of "daldaTia.", so it belongs with neither
        /// the prefix-free ids above nor the "daldaTia." family.
        /// </summary>
        public const string S_GROUP_NEW_DOCUMENT = "grpBoxWorkSiteSave.RecentMatters";
        public const string S_DALDATIA_DOC_ACTIVITIES = "daldaTia.DocActivities";
        public const string S_DALDATIA_DOC_ACTIVITIES2 = "daldaTia.DocActivities2";
        public const string S_DALDATIA_DOC_ACTIVITIES3 = "daldaTia.DocActivities3";
        public const string S_DALDATIA_MANAGE_DOC_GROUP = "daldaTia.ManageDocument.Group";
        public const string S_DALDATIA_MANAGE_DOC = "daldaTia.ManageDocument";
        public const string S_DALDATIA_MANAGE_DOC_LABEL = "daldaTia.ManageDocument.Label";
        public const string S_DALDATIA_WORKSITE_FILE = "daldaTia.WorkSiteFile";
        public const string S_DALDATIA_WORKSITE_FILE2 = "daldaTia.WorkSiteFile2";
        public const string S_DALDATIA_UPGRADE_DOC = "daldaTia.WorkSiteUpgradeDocument";
        public const string S_DALDATIA_CONVERT_FILE = "daldaTia.FileConversion";
        public const string S_DALDATIA_SEND_LINK_LABEL = "daldaTia.WorkSiteSendLinkLabel";
        public const string S_DALDATIA_SEND_LINK = "daldaTia.SendWorkSiteLink";
        public const string S_DALDATIA_SEND_LINK1 = "daldaTia.SendWorkSiteLink1";
        /// <summary>
        /// This value ends in "Link12" while S_SEND_WSLINK2 ends in "Link2", so despite the similar
        /// names the two constants are different strings and are not interchangeable.
        /// </summary>
        public const string S_DALDATIA_SEND_LINK2 = "daldaTia.SendWorkSiteLink12";
        public const string S_DALDATIA_SEND_LINK3 = "daldaTia.SendWorkSiteLink13";
        public const string S_DALDATIA_SEND_COPY = "daldaTia.SendWorkSiteCopy";
        public const string S_DALDATIA_SEND_COPY2 = "daldaTia.SendWorkSiteCopy2";
        public const string S_DALDATIA_INSERT_HYPERLINK = "daldaTia.InsertWorkSiteHyperLink";
        public const string S_DALDATIA_INSERT_HYPERLINK2 = "daldaTia.InsertWorkSiteHyperLink2";
        public const string S_DALDATIA_INSERT_PICTURE = "daldaTia.WorkSitePicture";
        public const string S_DALDATIA_INSERT_PICTURE2 = "daldaTia.WorkSitePicture2";
        public const string S_DALDATIA_REPLACE_LINKS = "daldaTia.ReplaceWorkSiteLinks";
        public const string S_DALDATIA_REPLACE_LINKS2 = "daldaTia.ReplaceWorkSiteLinks2";
        public const string S_DALDATIA_EDIT_LINKS = "daldaTia.EditWorkSiteLinks";
        public const string S_DALDATIA_EDIT_LINKS2 = "daldaTia.EditWorkSiteLinks2";
        public const string S_DALDATIA_IMPORT_LINKS = "daldaTia.ImportWorkSiteLinks";
        public const string S_DALDATIA_IMPORT_LINKS2 = "daldaTia.ImportWorkSiteLinks2";
        public const string S_DALDATIA_RENDERED_IMAGE = "daldaTia.GetRenderedImage";
        public const string S_DALDATIA_LOCAL = "daldaTia.Local";
        public const string S_DALDATIA_VERSIONS = "daldaTia.Versions";
        public const string S_DALDATIA_VERSIONS2 = "daldaTia.Versions2";
        public const string S_DALDATIA_VERSIONS3 = "daldaTia.Versions3";
        public const string S_DALDATIA_RESEARCH = "daldaTia.GroupResearch";
        public const string S_DALDATIA_CLAUSEFINDER = "daldaTia.ClauseFinder";
        public const string S_DALDATIA_CLAUSEFINDER2 = "daldaTia.ClauseFinder2";
        public const string S_DALDATIA_CLAUSEFINDER3 = "daldaTia.ClauseFinder3";
        public const string S_DALDATIA_WS_OPTIONS = "daldaTia.MenuWorkSiteOptions";
        public const string S_COAUTHOR_SHARE = "daldaTia.CoauthorShare";
        public const string S_COAUTHOR_UNLOCK = "daldaTia.CoauthorUnlock";
        public const string S_COAUTHOR_SYNC = "daldaTia.CoauthorSync";
        public const string S_COAUTHOR_VER_HISTORY = "daldaTia.CoauthorVersionHistory";
        public const string S_COAUTHOR_STOP = "daldaTia.CoauthorStop";
        public const string S_COAUTHOR_WORKLIST = "daldaTia.CoauthorWorklist";
        /// <summary>
        /// This has the same value as S_DALDATIA_SEND_LINK, so the two constants always name the
        /// same control.
        /// </summary>
        public const string S_SEND_WSLINK = "daldaTia.SendWorkSiteLink";
        public const string S_SEND_WSLINK2 = "daldaTia.SendWorkSiteLink2";
        public const string S_DALDATIA_BACKSTAGE_VIEW_OPEN = "daldaTia.BackstageViewOpenMenu";
        public const string S_DALDATIA_GROUP_HELP = "daldaTia.GroupWorkSiteHelp";
        public const string S_DALDATIA_GROUP_OPTIONS = "daldaTia.GroupWorkSiteOptions";
        public const string S_DALDATIA_GROUP_REVIEW2 = "daldaTia.GroupWorkSiteReview2";
        public const string S_DALDATIA_COMPARE = "daldaTia.WorkSiteCompare";
        public const string S_DALDATIA_GROUP_MAILMERGE2 = "daldaTia.GroupWorkSiteMailMerge2";
        public const string S_DALDATIA_GROUP_INSERT2 = "daldaTia.GroupWorkSiteInsert2";
        public const string S_DALDATIA_GROUP_PROPERTIES = "daldaTia.GroupWorkSiteProperties";
        public const string S_DALDATIA_GROUP_SEND = "daldaTia.GroupSendMenu";
        /// <summary>
        /// S_GROUP_CONNECT_MENU has this same value.
        /// </summary>
        public const string S_DALDATIA_GROUP_CONNECT = "daldaTia.GroupConnectionMenu";
        public const string S_DALDATIA_GROUP_COAUTHORING = "daldaTia.GroupCoauthoring";
        public const string S_DALDATIA_GODRIVE_TASKOPEN = "daldaTia.TaskWorkSiteOpen";
        public const string S_DALDATIA_GODRIVE_TASKSAVEAS = "daldaTia.TaskSaveAs";
        public const string S_DALDATIA_MERGEMAILEDFILE = "daldaTia.CompareMergeMailedFile";
        public const string S_DALDATIA_GETFOOTER = "daldaTia.WorkSiteInsertFooter";
        public const string S_DALDATIA_GETFOOTER2 = "daldaTia.WorkSiteInsertFooter2";
        public const string S_DALDATIA_INSERTFIELD = "daldaTia.WorkSiteInsertField";
        /// <summary>
        /// Ends with a dot because it is a prefix: field ids are built by appending a field name to
        /// it, giving the form "daldaTia.Field.&lt;name&gt;".
        /// </summary>
        public const string S_DALDATIA_INSERTFIELDPREFIX = "daldaTia.Field.";
        public const string S_DALDATIA_COAUTHOROPEN = "daldaTia.CoauthorOpen";
        public const string S_DALDATIA_COMPARE_DOCS = "daldaTia.WorkSiteCompareDocuments";
        public const string S_DALDATIA_COMPARE_DOCS2 = "daldaTia.WorkSiteCompareDocuments2";
        public const string S_DALDATIA_COMPARE_MERGE_DOCS = "daldaTia.WorkSiteCompareMergeDocuments";
        public const string S_DALDATIA_COMPARE_MERGE_DOCS2 = "daldaTia.WorkSiteCompareMergeDocuments2";
        public const string S_DALDATIA_ABOUT_BOX = "daldaTia.AboutWorkSiteIntegration";
        public const string S_DALDATIA_GET_ADDINFILE = "daldaTia.GetAddinFile";
        public const string S_DALDATIA_WORKSITE_HELP = "daldaTia.WorkSiteHelp";
        public const string S_DALDATIA_GROUP_MAILMERGE = "daldaTia.GroupWorkSiteMailMerge";
        public const string S_DALDATIA_SELECT_FILE = "daldaTia.WorkSiteSelectDocument";
        public const string S_DALDATIA_MAILMERGE_SELECT_MAIN_DOCUMENT = "daldaTia.WorkSiteSelectMainDocument";
        public const string S_DALDATIA_MAILMERGE_SELECT_DATASOURCE = "daldaTia.WorkSiteSelectDataSource";
        public const string S_DALDATIA_DETECT_CONFLICT_WITH_DRIVE = "daldaTia.DetectConflictWithDrive";
        public const string S_DALDATIA_UPDATE_LINKMAP = "daldaTia.AddinUpdateLinkmap";
        public const string S_DALDATIA_UPDATES_INFO = "daldaTia.AddinUpdatesInfo";
    }

    /// <summary>
    /// Open-side and save-side identifiers come in parallel sets: "imTopButtons", "imGrpOpenInfo"
    /// and "grpBoxWOpen" on the open side, and "imTopSaveButtons", "imGrpSaveInfo" and
    /// "grpBoxWSave" on the save side. ID_BROWSE_DOCUMENTS has no save-side counterpart.
    /// </summary>
    public static class iFilterMap
    {
        public const string ID_BROWSE_DOCUMENTS = "imTopButtons.BrowseDocuments";
        public const string ID_BROWSE_FOLDERS = "imTopButtons.BrowseFolders";
        public const string ID_BROWSE_MATTERS = "imTopButtons.BrowseMatters";
        public const string ID_BROWSE_FAVORITES = "imTopButtons.BrowseFavorites";
        /// <summary>
        /// The reload id sits under the group prefix "imGrpOpenInfo", not under "imTopButtons" like
        /// the four browse ids above it.
        /// </summary>
        public const string ID_BROWSE_RELOAD = "imGrpOpenInfo.Reload";

        public const string ID_BROWSE_SAVE_FOLDERS = "imTopSaveButtons.BrowseFolders";
        public const string ID_BROWSE_SAVE_MATTERS = "imTopSaveButtons.BrowseMatters";
        public const string ID_BROWSE_SAVE_FAVORITES = "imTopSaveButtons.BrowseFavorites";
        public const string ID_BROWSE_SAVE_RELOAD = "imGrpSaveInfo.Reload";

        /// <summary>
        /// These two group names are the leading part of several ids in this class, but those ids
        /// spell the group out as literals, so renaming a group means editing each dependent id as
        /// well.
        /// </summary>
        public const string S_OPEN_GROUPINFO = "imGrpOpenInfo";
        public const string S_SAVE_GROUPINFO = "imGrpSaveInfo";

        public const string S_SUBFILDER_SEP = "imGrpOpenInfo.SubFilter.HorizontalSeparator";
        public const string S_SAVE_SUBFILDER_SEP = "imGrpSaveInfo.SubFilter.HorizontalSeparator";

        /// <summary>
        /// This is a leading substring of the three open filter ids below, with no separator after
        /// "FilterType". A prefix test with it therefore matches all three; for example,
        /// "imGrpOpenInfo.FilterTypeLimit" starts with "imGrpOpenInfo.FilterType".
        /// </summary>
        public const string S_SUBFILTER_PARTIAL = "imGrpOpenInfo.FilterType";
        public const string ID_OPEN_FILTER_ALL = "imGrpOpenInfo.FilterTypeAll";
        public const string ID_OPEN_FILTER_LIMITED = "imGrpOpenInfo.FilterTypeLimit";
        public const string ID_OPEN_FILTER_OFFLINE = "imGrpOpenInfo.FilterTypeOffline";

        /// <summary>
        /// Save-side counterpart of S_SUBFILTER_PARTIAL, a leading substring of the three save
        /// filter ids in the same way.
        /// </summary>
        public const string S_SAVE_SUBFILTER_PARTIAL = "imGrpSaveInfo.FilterType";
        public const string ID_SAVE_FILTER_ALL = "imGrpSaveInfo.FilterTypeAll";
        public const string ID_SAVE_FILTER_LIMITED = "imGrpSaveInfo.FilterTypeLimit";
        public const string ID_SAVE_FILTER_OFFLINE = "imGrpSaveInfo.FilterTypeOffline";

        /// <summary>
        /// The IMG and plain recent ids differ only by the ".IMG" segment; both sit under
        /// "grpBoxWOpen.Recent.", which is also a common prefix of the two.
        /// </summary>
        public const string S_RECENT_IMG_OPEN = "grpBoxWOpen.Recent.IMG.Open";
        public const string S_RECENT_OPEN = "grpBoxWOpen.Recent.Open";
        public const string S_RECENT_WhEREUSED = "grpBoxWOpen.WhereUsed";
        public const string S_SEPARATOR = "grpBoxWOpen.container.HorizontalSeparator";

        public const string S_SAVE_RECENT_IMG_SAVE = "grpBoxWSave.Recent.IMG.Save";
        public const string S_SAVE_RECENT_SAVE = "grpBoxWSave.Recent.Save";
        public const string S_SAVE_RECENT_WhEREUSED = "grpBoxWSave.WhereUsed";
        public const string S_SAVE_SEPARATOR = "grpBoxWSave.container.HorizontalSeparator";
    }

    /// <summary>
    /// Registry fragments here end in a backslash, so plain concatenation yields a well-formed key
    /// path with a trailing backslash. Paths that begin with "Software\" name no hive; the hive is
    /// chosen wherever the path is opened.
    /// </summary>
    public static class iKey
    {
        /// <summary>
        /// These two public fragments are the building blocks of PKEY_WORK_ROOT and of every
        /// composed KEY_ path below; changing either one changes all of those paths.
        /// </summary>
        public const string PKEY_COMPANY = @"daldaTia\";
        public const string PKEY_PRODUCT_NAME = @"Work\";
        /// <summary>
        /// Private fragments are visible only inside iKey and are used to compose the public paths
        /// below.
        /// </summary>
        private const string PKEY_SOFTWARE         = @"Software\";
	    private const string PKEY_COMMON		   = @"Common\";
	    private const string PKEY_OPTIONS		   = @"Options\";
	    private const string PKEY_INTEGRATION	   = @"integration\";
	    private const string PKEY_GENERAL		   = @"General\";
	    private const string PKEY_INSTALLROOT	   = @"InstallRoot\";
	    private const string PKEY_Connect		   = @"Connect\";
        private const string PKEY_CLIENT            = @"Client\";
        /// <summary>
        /// Holds two levels, "Logger" and "AnonymousIDs", in a single fragment.
        /// </summary>
        private const string PKEY_SEGMENT          = @"Logger\AnonymousIDs\";
        /// <summary>
        /// Composes to "daldaTia\Work\".
        /// </summary>
        public const string PKEY_WORK_ROOT         = PKEY_COMPANY + PKEY_PRODUCT_NAME;
        /// <summary>
        /// The version segment "10.0\" is also hard-coded inside PKEY_PRODUCT_ROOT,
        /// KEY_DALDATIA_VERSION, KEY_COMMON_PATH and KEY_GODRIVE. Changing it here updates only the
        /// composed paths (KEY_COMMON_CONNECT, KEY_CLIENT, KEY_SEGMENT and the KEY_DALDATIA_ING
        /// family), so the two groups would then point to different keys.
        /// </summary>
        public const string PKEY_PRODUCT_SUITE_VERSION = @"10.0\";
        public const string PKEY_CONFIG = @"Configs\";
        /// <summary>
        /// Written as a literal rather than composed; it equals PKEY_CONFIG followed by "user\".
        /// </summary>
        public const string PKEY_USER_CONFIG = @"Configs\user\";
        public const string CONFIG_ROOT = "configuration";
        /// <summary>
        /// Ends with "/" rather than a backslash, so appending a name yields a slash-separated
        /// path: "configuration" + "/" + "recent" gives "configuration/recent".
        /// </summary>
        public const string CONFIG_ROOT_START = CONFIG_ROOT + "/";

        /// <summary>
        /// These names have no trailing separator, unlike the registry fragments above, so anything
        /// joining them to a path must supply the separator itself.
        /// </summary>
        public const string OLD_RECENT_SERVER = "daldaTiaCredential";
        public const string RECENT_SERVER = "recent";
        public const string UNUSED_SERVERS = "unused";
        public const string SERVER_NAME = "server";
        public const string SERVER_AUTHENTICATION = "authentication";
        public const string SERVER_DATABASES = "databases";
        public const string SERVER_FAR_DATABASES = "far_databases";
        public const string SERVER_REST_URL = "restUrl";
        public const string SERVER_PING_URL = "pingUrl";
        public const string SERVER_URL = "url";
        public const string SERVER_USER_ID = "user_id";
        public const string SERVER_USER_EMAIL = "user_email";

        /// <summary>
        /// This is an ordinary string with an escaped backslash rather than a verbatim string, but
        /// it holds the same single trailing backslash as the other fragments.
        /// </summary>
        public const string PKEY_DEFAULTEMAILPROFILE = "DefaultEmailProfile\\";
        /// <summary>
        /// Written as a literal; its value equals PKEY_WORK_ROOT + PKEY_PRODUCT_SUITE_VERSION,
        /// without the "Software\" head.
        /// </summary>
        public const string PKEY_PRODUCT_ROOT     = @"daldaTia\Work\10.0\";
        /// <summary>
        /// Its value equals "Software\" + PKEY_WORK_ROOT, the product key above the version level.
        /// </summary>
        public const string KEY_WORKSITE          = @"Software\daldaTia\Work\";
        public const string KEY_DALDATIA_VERSION   = @"Software\daldaTia\Work\10.0\";
        /// <summary>
        /// Several paths below are built on this literal, so its version and casing set theirs.
        /// </summary>
        public const string KEY_COMMON_PATH       = @"Software\daldaTia\Work\10.0\Common\";
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Common\Connect\". This is built from fragments,
        /// while KEY_COMMON_PATH is a literal, so the two agree only while the literal and the
        /// fragments agree.
        /// </summary>
        public const string KEY_COMMON_CONNECT     = PKEY_SOFTWARE + PKEY_COMPANY + PKEY_PRODUCT_NAME+PKEY_PRODUCT_SUITE_VERSION+PKEY_COMMON + PKEY_Connect;
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Common\General\".
        /// </summary>
        public const string KEY_COMMON_GENERAL    = KEY_COMMON_PATH+"General\\";
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Common\Options\".
        /// </summary>
        public const string KEY_COMMON_OPTION     = KEY_COMMON_PATH+ "Options\\";
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Common\InstallRoot\".
        /// </summary>
        public const string KEY_COMMON_INSTALLROOT = KEY_COMMON_PATH + @"InstallRoot\";
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Common\Work\", with a second "Work" key nested
        /// under Common.
        /// </summary>
        public const string KEY_GODRIVE            = @"Software\daldaTia\Work\10.0\" + PKEY_COMMON + @"Work\";
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Client\". Because it is built entirely from
        /// fragments, it follows any change to PKEY_PRODUCT_SUITE_VERSION.
        /// </summary>
        public const string KEY_CLIENT = PKEY_SOFTWARE + PKEY_COMPANY + PKEY_PRODUCT_NAME + PKEY_PRODUCT_SUITE_VERSION + PKEY_CLIENT;
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\Client\Logger\AnonymousIDs\". PKEY_SEGMENT holds
        /// two levels, so it must stay appended to KEY_CLIENT and must not be used on its own.
        /// </summary>
        public const string KEY_SEGMENT = KEY_CLIENT + PKEY_SEGMENT;

        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\integration\". Windows registry key names are
        /// case-insensitive, so the lower-case "integration" matches a key stored with any casing.
        /// </summary>
        public const string KEY_DALDATIA_ING       = PKEY_SOFTWARE + PKEY_COMPANY + PKEY_PRODUCT_NAME + PKEY_PRODUCT_SUITE_VERSION  + PKEY_INTEGRATION;
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\integration\Options\".
        /// </summary>
        public const string KEY_DALDATIA_ING_OPTIONS = KEY_DALDATIA_ING+"Options\\";
        /// <summary>
        /// Composes to "Software\daldaTia\Work\10.0\integration\General\".
        /// </summary>
        public const string KEY_ING_GENERAL       = KEY_DALDATIA_ING+"General\\";
        /// <summary>
        /// A fixed path under SOFTWARE\Classes\Installer\Products, outside the daldaTia tree and
        /// built from no fragments, so it does not follow changes to the company, product or
        /// version fragments. Its upper-case "SOFTWARE" matches "Software" because registry key
        /// names are case-insensitive.
        /// </summary>
        public const string KEY_COMPATIBILITY_PACK = @"SOFTWARE\Classes\Installer\Products\00002109020090400000000000F01FEC\";
    }
}
