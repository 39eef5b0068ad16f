namespace daldaTia.Common.Properties {
    public partial class LocalizableResources {
        
        public static string S_WSAVEATTACHMENTSCMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WSAVEATTACHMENTSCMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string S_WSAVEATTACMENTSASVERSIONCMD_DESCRIPTION {
            get {
                return ResourceManager.GetString("S_WSAVEATTACMENTSASVERSIONCMD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string S_WSAVEATTACMENTSASVERSIONCMD_LABEL {
            get {
                return ResourceManager.GetString("S_WSAVEATTACMENTSASVERSIONCMD_LABEL", resourceCulture);
            }
        }
        
        public static string S_WSAVEATTACMENTSASVERSIONCMD_MENUTEXT {
            get {
                return ResourceManager.GetString("S_WSAVEATTACMENTSASVERSIONCMD_MENUTEXT", resourceCulture);
            }
        }
        
        public static string S_WSAVEATTACMENTSASVERSIONCMD_SCREENTIP {
            get {
                return ResourceManager.GetString("S_WSAVEATTACMENTSASVERSIONCMD_SCREENTIP", resourceCulture);
            }
        }
        
        public static string S_WSAVEATTACMENTSASVERSIONCMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WSAVEATTACMENTSASVERSIONCMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string S_WSAVECMD_DESCRIPTION {
            get {
                return ResourceManager.GetString("S_WSAVECMD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string S_WSAVECMD_LABEL {
            get {
                return ResourceManager.GetString("S_WSAVECMD_LABEL", resourceCulture);
            }
        }
        
        public static string S_WSAVECMD_MENUTEXT {
            get {
                return ResourceManager.GetString("S_WSAVECMD_MENUTEXT", resourceCulture);
            }
        }
        
        public static string S_WSAVECMD_SCREENTIP {
            get {
                return ResourceManager.GetString("S_WSAVECMD_SCREENTIP", resourceCulture);
            }
        }
        
        public static string S_WSAVECMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WSAVECMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string S_WSELECTATTACHMENTSCMD_DESCRIPTION {
            get {
                return ResourceManager.GetString("S_WSELECTATTACHMENTSCMD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string S_WSELECTATTACHMENTSCMD_LABEL {
            get {
                return ResourceManager.GetString("S_WSELECTATTACHMENTSCMD_LABEL", resourceCulture);
            }
        }
        
        public static string S_WSELECTATTACHMENTSCMD_MENUTEXT {
            get {
                return ResourceManager.GetString("S_WSELECTATTACHMENTSCMD_MENUTEXT", resourceCulture);
            }
        }
        
        public static string S_WSELECTATTACHMENTSCMD_SCREENTIP {
            get {
                return ResourceManager.GetString("S_WSELECTATTACHMENTSCMD_SCREENTIP", resourceCulture);
            }
        }
        
        public static string S_WSELECTATTACHMENTSCMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WSELECTATTACHMENTSCMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string S_WSNAPCONNECTCMD_DESCRIPTION {
            get {
                return ResourceManager.GetString("S_WSNAPCONNECTCMD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string S_WSNAPCONNECTCMD_LABEL {
            get {
                return ResourceManager.GetString("S_WSNAPCONNECTCMD_LABEL", resourceCulture);
            }
        }
        
        public static string S_WSNAPCONNECTCMD_MENUTEXT {
            get {
                return ResourceManager.GetString("S_WSNAPCONNECTCMD_MENUTEXT", resourceCulture);
            }
        }
        
        public static string S_WSNAPCONNECTCMD_SCREENTIP {
            get {
                return ResourceManager.GetString("S_WSNAPCONNECTCMD_SCREENTIP", resourceCulture);
            }
        }
        
        public static string S_WSNAPCONNECTCMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WSNAPCONNECTCMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string S_WVIEWCHANGECMD_DESCRIPTION {
            get {
                return ResourceManager.GetString("S_WVIEWCHANGECMD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string S_WVIEWCHANGECMD_LABEL {
            get {
                return ResourceManager.GetString("S_WVIEWCHANGECMD_LABEL", resourceCulture);
            }
        }
        
        public static string S_WVIEWCHANGECMD_MENUTEXT {
            get {
                return ResourceManager.GetString("S_WVIEWCHANGECMD_MENUTEXT", resourceCulture);
            }
        }
        
        public static string S_WVIEWCHANGECMD_SCREENTIP {
            get {
                return ResourceManager.GetString("S_WVIEWCHANGECMD_SCREENTIP", resourceCulture);
            }
        }
        
        public static string S_WVIEWCHANGECMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WVIEWCHANGECMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string S_WWHEREFILEDCMD_DESCRIPTION {
            get {
                return ResourceManager.GetString("S_WWHEREFILEDCMD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string S_WWHEREFILEDCMD_LABEL {
            get {
                return ResourceManager.GetString("S_WWHEREFILEDCMD_LABEL", resourceCulture);
            }
        }
        
        public static string S_WWHEREFILEDCMD_MENUTEXT {
            get {
                return ResourceManager.GetString("S_WWHEREFILEDCMD_MENUTEXT", resourceCulture);
            }
        }
        
        public static string S_WWHEREFILEDCMD_SCREENTIP {
            get {
                return ResourceManager.GetString("S_WWHEREFILEDCMD_SCREENTIP", resourceCulture);
            }
        }
        
        public static string S_WWHEREFILEDCMD_SUPERTIP {
            get {
                return ResourceManager.GetString("S_WWHEREFILEDCMD_SUPERTIP", resourceCulture);
            }
        }
        
        public static string SAVE_AS_PDF {
            get {
                return ResourceManager.GetString("SAVE_AS_PDF", resourceCulture);
            }
        }
        
        public static string SAVE_AS_XPS {
            get {
                return ResourceManager.GetString("SAVE_AS_XPS", resourceCulture);
            }
        }
        
        public static string SaveAllAttachments {
            get {
                return ResourceManager.GetString("SaveAllAttachments", resourceCulture);
            }
        }
        
        public static string SaveAndContinueFiling {
            get {
                return ResourceManager.GetString("SaveAndContinueFiling", resourceCulture);
            }
        }
        
        public static string SearchFolders {
            get {
                return ResourceManager.GetString("SearchFolders", resourceCulture);
            }
        }
        
        public static string SearchFoldersWatermarkText {
            get {
                return ResourceManager.GetString("SearchFoldersWatermarkText", resourceCulture);
            }
        }
        
        public static string SearchOptionsDropdown {
            get {
                return ResourceManager.GetString("SearchOptionsDropdown", resourceCulture);
            }
        }
        
        public static string SearchWithinLabel {
            get {
                return ResourceManager.GetString("SearchWithinLabel", resourceCulture);
            }
        }
        
        public static string SearchWorkspaces {
            get {
                return ResourceManager.GetString("SearchWorkspaces", resourceCulture);
            }
        }
        
        public static string SearchWorkspaceWatermarkText {
            get {
                return ResourceManager.GetString("SearchWorkspaceWatermarkText", resourceCulture);
            }
        }
        
        public static string Secure_Attachment_Discard_Warning {
            get {
                return ResourceManager.GetString("Secure_Attachment_Discard_Warning", resourceCulture);
            }
        }
        
        public static string SecureSendEnabled {
            get {
                return ResourceManager.GetString("SecureSendEnabled", resourceCulture);
            }
        }
        
        public static string SelectAttachmentsFromList {
            get {
                return ResourceManager.GetString("SelectAttachmentsFromList", resourceCulture);
            }
        }
        
        public static string SendAndFileLabel {
            get {
                return ResourceManager.GetString("SendAndFileLabel", resourceCulture);
            }
        }
        
        public static string SendAndFileLabelWithHotKey {
            get {
                return ResourceManager.GetString("SendAndFileLabelWithHotKey", resourceCulture);
            }
        }
        
        public static string SendFileApproveLabel {
            get {
                return ResourceManager.GetString("SendFileApproveLabel", resourceCulture);
            }
        }
        
        public static string SendFileApproveTooltip {
            get {
                return ResourceManager.GetString("SendFileApproveTooltip", resourceCulture);
            }
        }
        
        public static string SendOnlyLabel {
            get {
                return ResourceManager.GetString("SendOnlyLabel", resourceCulture);
            }
        }
        
        public static string SHORTCUT_TO_DOC {
            get {
                return ResourceManager.GetString("SHORTCUT_TO_DOC", resourceCulture);
            }
        }
        
        public static string ShowAgentOptions {
            get {
                return ResourceManager.GetString("ShowAgentOptions", resourceCulture);
            }
        }
        
        public static string ShowSearchOptions {
            get {
                return ResourceManager.GetString("ShowSearchOptions", resourceCulture);
            }
        }
        
        public static string SORT_BY {
            get {
                return ResourceManager.GetString("SORT_BY", resourceCulture);
            }
        }
        
        public static string SuggestedLocations {
            get {
                return ResourceManager.GetString("SuggestedLocations", resourceCulture);
            }
        }
        
        public static string SuggestedLocations_MenuItem {
            get {
                return ResourceManager.GetString("SuggestedLocations_MenuItem", resourceCulture);
            }
        }
        
        public static string SUPERTIP_ABOUT {
            get {
                return ResourceManager.GetString("SUPERTIP_ABOUT", resourceCulture);
            }
        }
        
        public static string SUPERTIP_ABOUT1 {
            get {
                return ResourceManager.GetString("SUPERTIP_ABOUT1", resourceCulture);
            }
        }
        
        public static string SUPERTIP_BREAK_LINKSOURCE {
            get {
                return ResourceManager.GetString("SUPERTIP_BREAK_LINKSOURCE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_CHECKIN_EXCEL {
            get {
                return ResourceManager.GetString("SUPERTIP_CHECKIN_EXCEL", resourceCulture);
            }
        }
        
        public static string SUPERTIP_CHECKIN_PPT {
            get {
                return ResourceManager.GetString("SUPERTIP_CHECKIN_PPT", resourceCulture);
            }
        }
        
        public static string SUPERTIP_CHECKIN_WORD {
            get {
                return ResourceManager.GetString("SUPERTIP_CHECKIN_WORD", resourceCulture);
            }
        }
        
        public static string SUPERTIP_CHECKINNEWVER {
            get {
                return ResourceManager.GetString("SUPERTIP_CHECKINNEWVER", resourceCulture);
            }
        }
        
        public static string SUPERTIP_CHECKINWSDOC {
            get {
                return ResourceManager.GetString("SUPERTIP_CHECKINWSDOC", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COAUTHOR_SHARE {
            get {
                return ResourceManager.GetString("SUPERTIP_COAUTHOR_SHARE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COAUTHOR_STOP {
            get {
                return ResourceManager.GetString("SUPERTIP_COAUTHOR_STOP", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COAUTHOR_SYNC {
            get {
                return ResourceManager.GetString("SUPERTIP_COAUTHOR_SYNC", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COAUTHOR_UNLOCK {
            get {
                return ResourceManager.GetString("SUPERTIP_COAUTHOR_UNLOCK", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COAUTHOR_VERSIONHISTORY {
            get {
                return ResourceManager.GetString("SUPERTIP_COAUTHOR_VERSIONHISTORY", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COAUTHOR_WORKLIST {
            get {
                return ResourceManager.GetString("SUPERTIP_COAUTHOR_WORKLIST", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COMPAREMERGE_DOC {
            get {
                return ResourceManager.GetString("SUPERTIP_COMPAREMERGE_DOC", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COMPAREWDDOC {
            get {
                return ResourceManager.GetString("SUPERTIP_COMPAREWDDOC", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COPY_LINK {
            get {
                return ResourceManager.GetString("SUPERTIP_COPY_LINK", resourceCulture);
            }
        }
        
        public static string SUPERTIP_COPY_LINK1 {
            get {
                return ResourceManager.GetString("SUPERTIP_COPY_LINK1", resourceCulture);
            }
        }
        
        public static string SUPERTIP_DOCACTIVITIES {
            get {
                return ResourceManager.GetString("SUPERTIP_DOCACTIVITIES", resourceCulture);
            }
        }
        
        public static string SUPERTIP_EDITPROFILE {
            get {
                return ResourceManager.GetString("SUPERTIP_EDITPROFILE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_INSERTFOOTER {
            get {
                return ResourceManager.GetString("SUPERTIP_INSERTFOOTER", resourceCulture);
            }
        }
        
        public static string SUPERTIP_INSERTWSPICTURE {
            get {
                return ResourceManager.GetString("SUPERTIP_INSERTWSPICTURE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_REGISTER_UNREGISTER {
            get {
                return ResourceManager.GetString("SUPERTIP_REGISTER_UNREGISTER", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SAVE_N_SYNC {
            get {
                return ResourceManager.GetString("SUPERTIP_SAVE_N_SYNC", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SAVEASFIXEDFORMATDOC {
            get {
                return ResourceManager.GetString("SUPERTIP_SAVEASFIXEDFORMATDOC", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SEARCH_WORKSPACES {
            get {
                return ResourceManager.GetString("SUPERTIP_SEARCH_WORKSPACES", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SENDASPDF {
            get {
                return ResourceManager.GetString("SUPERTIP_SENDASPDF", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SENDWORKSITELINK {
            get {
                return ResourceManager.GetString("SUPERTIP_SENDWORKSITELINK", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SENDWSMAIL {
            get {
                return ResourceManager.GetString("SUPERTIP_SENDWSMAIL", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SWITCHINTMODE {
            get {
                return ResourceManager.GetString("SUPERTIP_SWITCHINTMODE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SWITCHMODE {
            get {
                return ResourceManager.GetString("SUPERTIP_SWITCHMODE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_SYNC_OFFLINE {
            get {
                return ResourceManager.GetString("SUPERTIP_SYNC_OFFLINE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_UPDATE_LINKSOURCE {
            get {
                return ResourceManager.GetString("SUPERTIP_UPDATE_LINKSOURCE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_VERSIONS {
            get {
                return ResourceManager.GetString("SUPERTIP_VERSIONS", resourceCulture);
            }
        }
        
        public static string SUPERTIP_VIEWWSOPTIONS {
            get {
                return ResourceManager.GetString("SUPERTIP_VIEWWSOPTIONS", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSEDITLINKS {
            get {
                return ResourceManager.GetString("SUPERTIP_WSEDITLINKS", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSHELP {
            get {
                return ResourceManager.GetString("SUPERTIP_WSHELP", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSIMPORTLINKS {
            get {
                return ResourceManager.GetString("SUPERTIP_WSIMPORTLINKS", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSINSERTFILE {
            get {
                return ResourceManager.GetString("SUPERTIP_WSINSERTFILE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSINSERTHYPERLINK {
            get {
                return ResourceManager.GetString("SUPERTIP_WSINSERTHYPERLINK", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSINSERTLINK {
            get {
                return ResourceManager.GetString("SUPERTIP_WSINSERTLINK", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSINSERTLINKASICON {
            get {
                return ResourceManager.GetString("SUPERTIP_WSINSERTLINKASICON", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSMAILMERGE {
            get {
                return ResourceManager.GetString("SUPERTIP_WSMAILMERGE", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSOPEN {
            get {
                return ResourceManager.GetString("SUPERTIP_WSOPEN", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSREPLACELINKS {
            get {
                return ResourceManager.GetString("SUPERTIP_WSREPLACELINKS", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSSESSION_CONNECT {
            get {
                return ResourceManager.GetString("SUPERTIP_WSSESSION_CONNECT", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSSESSION_DISCONNECT {
            get {
                return ResourceManager.GetString("SUPERTIP_WSSESSION_DISCONNECT", resourceCulture);
            }
        }
        
        public static string SUPERTIP_WSVERSIONS {
            get {
                return ResourceManager.GetString("SUPERTIP_WSVERSIONS", resourceCulture);
            }
        }
        
        public static string TARGET_DATABASE {
            get {
                return ResourceManager.GetString("TARGET_DATABASE", resourceCulture);
            }
        }
        
        public static string TARGET_DOCNUM {
            get {
                return ResourceManager.GetString("TARGET_DOCNUM", resourceCulture);
            }
        }
        
        public static string TARGET_DOCVER {
            get {
                return ResourceManager.GetString("TARGET_DOCVER", resourceCulture);
            }
        }
        
        public static string TARGET_NAME {
            get {
                return ResourceManager.GetString("TARGET_NAME", resourceCulture);
            }
        }
        
        public static string TARGET_TYPE {
            get {
                return ResourceManager.GetString("TARGET_TYPE", resourceCulture);
            }
        }
        
        public static string TEXT_FILTER {
            get {
                return ResourceManager.GetString("TEXT_FILTER", resourceCulture);
            }
        }
        
        public static string TEXT_FILTER1 {
            get {
                return ResourceManager.GetString("TEXT_FILTER1", resourceCulture);
            }
        }
        
        public static string TIF_FILTER {
            get {
                return ResourceManager.GetString("TIF_FILTER", resourceCulture);
            }
        }
        
        public static string TIF_FILTER1 {
            get {
                return ResourceManager.GetString("TIF_FILTER1", resourceCulture);
            }
        }
        
        public static string TOOLTIP_ACCESSDATE {
            get {
                return ResourceManager.GetString("TOOLTIP_ACCESSDATE", resourceCulture);
            }
        }
        
        public static string TOOLTIP_AUTHOR {
            get {
                return ResourceManager.GetString("TOOLTIP_AUTHOR", resourceCulture);
            }
        }
        
        public static string TOOLTIP_BYTES {
            get {
                return ResourceManager.GetString("TOOLTIP_BYTES", resourceCulture);
            }
        }
        
        public static string TOOLTIP_CLIENT {
            get {
                return ResourceManager.GetString("TOOLTIP_CLIENT", resourceCulture);
            }
        }
        
        public static string TOOLTIP_CONVERT_CLASS_LINKS {
            get {
                return ResourceManager.GetString("TOOLTIP_CONVERT_CLASS_LINKS", resourceCulture);
            }
        }
        
        public static string TOOLTIP_CREATED {
            get {
                return ResourceManager.GetString("TOOLTIP_CREATED", resourceCulture);
            }
        }
        
        public static string TOOLTIP_CREATEDATE {
            get {
                return ResourceManager.GetString("TOOLTIP_CREATEDATE", resourceCulture);
            }
        }
        
        public static string TOOLTIP_DATABASE {
            get {
                return ResourceManager.GetString("TOOLTIP_DATABASE", resourceCulture);
            }
        }
        
        public static string TOOLTIP_DEFAULT_SECURITY {
            get {
                return ResourceManager.GetString("TOOLTIP_DEFAULT_SECURITY", resourceCulture);
            }
        }
        
        public static string TOOLTIP_DESCRIPTION {
            get {
                return ResourceManager.GetString("TOOLTIP_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string TOOLTIP_DOCNUM {
            get {
                return ResourceManager.GetString("TOOLTIP_DOCNUM", resourceCulture);
            }
        }
        
        public static string TOOLTIP_DOCVERSION {
            get {
                return ResourceManager.GetString("TOOLTIP_DOCVERSION", resourceCulture);
            }
        }
        
        public static string TOOLTIP_EXTENSION {
            get {
                return ResourceManager.GetString("TOOLTIP_EXTENSION", resourceCulture);
            }
        }
        
        public static string TOOLTIP_FILEDESCRIPTION {
            get {
                return ResourceManager.GetString("TOOLTIP_FILEDESCRIPTION", resourceCulture);
            }
        }
        
        public static string TOOLTIP_FOLDER_TYPE {
            get {
                return ResourceManager.GetString("TOOLTIP_FOLDER_TYPE", resourceCulture);
            }
        }
        
        public static string TOOLTIP_GOTOCONTENT_DISABLED {
            get {
                return ResourceManager.GetString("TOOLTIP_GOTOCONTENT_DISABLED", resourceCulture);
            }
        }
        
        public static string TOOLTIP_HAS_DOCUMENTS {
            get {
                return ResourceManager.GetString("TOOLTIP_HAS_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string TOOLTIP_HAS_SUBFOLDERS {
            get {
                return ResourceManager.GetString("TOOLTIP_HAS_SUBFOLDERS", resourceCulture);
            }
        }
        
        public static string TOOLTIP_LASTUSER {
            get {
                return ResourceManager.GetString("TOOLTIP_LASTUSER", resourceCulture);
            }
        }
        
        public static string TOOLTIP_MATTER {
            get {
                return ResourceManager.GetString("TOOLTIP_MATTER", resourceCulture);
            }
        }
        
        public static string TOOLTIP_MODIFIED {
            get {
                return ResourceManager.GetString("TOOLTIP_MODIFIED", resourceCulture);
            }
        }
        
        public static string TOOLTIP_OWNER {
            get {
                return ResourceManager.GetString("TOOLTIP_OWNER", resourceCulture);
            }
        }
        
        public static string TOOLTIP_SAVE_NATIVE_LINKS_TO_DALDATIA {
            get {
                return ResourceManager.GetString("TOOLTIP_SAVE_NATIVE_LINKS_TO_DALDATIA", resourceCulture);
            }
        }
        
        public static string TOOLTIP_SIZE {
            get {
                return ResourceManager.GetString("TOOLTIP_SIZE", resourceCulture);
            }
        }
        
        public static string TOOLTIP_TARGET_DB {
            get {
                return ResourceManager.GetString("TOOLTIP_TARGET_DB", resourceCulture);
            }
        }
        
        public static string TOOLTIP_UPDATE_WORK_LINKS {
            get {
                return ResourceManager.GetString("TOOLTIP_UPDATE_WORK_LINKS", resourceCulture);
            }
        }
        
        public static string tooltipAbout {
            get {
                return ResourceManager.GetString("tooltipAbout", resourceCulture);
            }
        }
        
        public static string tooltipBrowseAndFile {
            get {
                return ResourceManager.GetString("tooltipBrowseAndFile", resourceCulture);
            }
        }
        
        public static string tooltipBrowseAndFile_ReadEmailWindow {
            get {
                return ResourceManager.GetString("tooltipBrowseAndFile_ReadEmailWindow", resourceCulture);
            }
        }
        
        public static string tooltipBrowseButton {
            get {
                return ResourceManager.GetString("tooltipBrowseButton", resourceCulture);
            }
        }
        
        public static string tooltipBrowseFolder {
            get {
                return ResourceManager.GetString("tooltipBrowseFolder", resourceCulture);
            }
        }
        
        public static string tooltipBrowseFolder_ReadEmailWindow {
            get {
                return ResourceManager.GetString("tooltipBrowseFolder_ReadEmailWindow", resourceCulture);
            }
        }
        
        public static string tooltipCancelSendAndFile {
            get {
                return ResourceManager.GetString("tooltipCancelSendAndFile", resourceCulture);
            }
        }
        
        public static string tooltipChangeView {
            get {
                return ResourceManager.GetString("tooltipChangeView", resourceCulture);
            }
        }
        
        public static string tooltipClearSuggestion {
            get {
                return ResourceManager.GetString("tooltipClearSuggestion", resourceCulture);
            }
        }
        
        public static string tooltipDocket {
            get {
                return ResourceManager.GetString("tooltipDocket", resourceCulture);
            }
        }
        
        public static string tooltipFile {
            get {
                return ResourceManager.GetString("tooltipFile", resourceCulture);
            }
        }
        
        public static string tooltipFileAsPrivate {
            get {
                return ResourceManager.GetString("tooltipFileAsPrivate", resourceCulture);
            }
        }
        
        public static string tooltipFileAsPrivate_ReadEmailWindow {
            get {
                return ResourceManager.GetString("tooltipFileAsPrivate_ReadEmailWindow", resourceCulture);
            }
        }
        
        public static string tooltipFileDelete {
            get {
                return ResourceManager.GetString("tooltipFileDelete", resourceCulture);
            }
        }
        
        public static string tooltipFileDelete_ReadEmailWindow {
            get {
                return ResourceManager.GetString("tooltipFileDelete_ReadEmailWindow", resourceCulture);
            }
        }
        
        public static string tooltipFilePrint {
            get {
                return ResourceManager.GetString("tooltipFilePrint", resourceCulture);
            }
        }
        
        public static string tooltipFilePrint_ComposeWindow {
            get {
                return ResourceManager.GetString("tooltipFilePrint_ComposeWindow", resourceCulture);
            }
        }
        
        public static string tooltipFilePrint_ReadEmailWindow {
            get {
                return ResourceManager.GetString("tooltipFilePrint_ReadEmailWindow", resourceCulture);
            }
        }
        
        public static string tooltipFileRename {
            get {
                return ResourceManager.GetString("tooltipFileRename", resourceCulture);
            }
        }
        
        public static string tooltipFileTo {
            get {
                return ResourceManager.GetString("tooltipFileTo", resourceCulture);
            }
        }
        
        public static string tooltipFileToSelelectedLocations {
            get {
                return ResourceManager.GetString("tooltipFileToSelelectedLocations", resourceCulture);
            }
        }
        
        public static string tooltipFilingTaskPane {
            get {
                return ResourceManager.GetString("tooltipFilingTaskPane", resourceCulture);
            }
        }
        
        public static string tooltipFindWorkspace {
            get {
                return ResourceManager.GetString("tooltipFindWorkspace", resourceCulture);
            }
        }
        
        public static string tooltipHelp {
            get {
                return ResourceManager.GetString("tooltipHelp", resourceCulture);
            }
        }
        
        public static string tooltipHideClientMatter {
            get {
                return ResourceManager.GetString("tooltipHideClientMatter", resourceCulture);
            }
        }
        
        public static string tooltipInsertAttachment {
            get {
                return ResourceManager.GetString("tooltipInsertAttachment", resourceCulture);
            }
        }
        
        public static string tooltipLogin {
            get {
                return ResourceManager.GetString("tooltipLogin", resourceCulture);
            }
        }
        
        public static string tooltipMultipleSuggestions {
            get {
                return ResourceManager.GetString("tooltipMultipleSuggestions", resourceCulture);
            }
        }
        
        public static string tooltipProperties {
            get {
                return ResourceManager.GetString("tooltipProperties", resourceCulture);
            }
        }
        
        public static string tooltipQuickFile {
            get {
                return ResourceManager.GetString("tooltipQuickFile", resourceCulture);
            }
        }
        
        public static string tooltipQuickFile_ReadEmailWindow {
            get {
                return ResourceManager.GetString("tooltipQuickFile_ReadEmailWindow", resourceCulture);
            }
        }
        
        public static string tooltipRecentSearches {
            get {
                return ResourceManager.GetString("tooltipRecentSearches", resourceCulture);
            }
        }
        
        public static string tooltipSaveAttachments {
            get {
                return ResourceManager.GetString("tooltipSaveAttachments", resourceCulture);
            }
        }
        
        public static string tooltipSecureSend {
            get {
                return ResourceManager.GetString("tooltipSecureSend", resourceCulture);
            }
        }
        
        public static string tooltipSelectLocations {
            get {
                return ResourceManager.GetString("tooltipSelectLocations", resourceCulture);
            }
        }
        
        public static string tooltipSelectSearchLangauge {
            get {
                return ResourceManager.GetString("tooltipSelectSearchLangauge", resourceCulture);
            }
        }
        
        public static string tooltipSendAndFile {
            get {
                return ResourceManager.GetString("tooltipSendAndFile", resourceCulture);
            }
        }
        
        public static string tooltipSendOnly {
            get {
                return ResourceManager.GetString("tooltipSendOnly", resourceCulture);
            }
        }
        
        public static string tooltipShowClientMatter {
            get {
                return ResourceManager.GetString("tooltipShowClientMatter", resourceCulture);
            }
        }
        
        public static string tooltipShowHide {
            get {
                return ResourceManager.GetString("tooltipShowHide", resourceCulture);
            }
        }
        
        public static string tooltipTrackerButton {
            get {
                return ResourceManager.GetString("tooltipTrackerButton", resourceCulture);
            }
        }
        
        public static string txtDeleteSuggestion {
            get {
                return ResourceManager.GetString("txtDeleteSuggestion", resourceCulture);
            }
        }
        
        public static string txtFilingCompleted {
            get {
                return ResourceManager.GetString("txtFilingCompleted", resourceCulture);
            }
        }
        
        public static string txtFilingProgress_ServerBusy {
            get {
                return ResourceManager.GetString("txtFilingProgress_ServerBusy", resourceCulture);
            }
        }
        
        public static string txtFilingProgressCollecting {
            get {
                return ResourceManager.GetString("txtFilingProgressCollecting", resourceCulture);
            }
        }
        
        public static string txtFilingProgressInfo {
            get {
                return ResourceManager.GetString("txtFilingProgressInfo", resourceCulture);
            }
        }
        
        public static string txtFilingProgressQueuing {
            get {
                return ResourceManager.GetString("txtFilingProgressQueuing", resourceCulture);
            }
        }
        
        public static string txtLinkTodaldaTiaFolderPrompt {
            get {
                return ResourceManager.GetString("txtLinkTodaldaTiaFolderPrompt", resourceCulture);
            }
        }
        
        public static string txtProgressDialogText {
            get {
                return ResourceManager.GetString("txtProgressDialogText", resourceCulture);
            }
        }
        
        public static string txtTrackerJobsProgressInfo {
            get {
                return ResourceManager.GetString("txtTrackerJobsProgressInfo", resourceCulture);
            }
        }
        
        public static string UNDO {
            get {
                return ResourceManager.GetString("UNDO", resourceCulture);
            }
        }
    }
}
