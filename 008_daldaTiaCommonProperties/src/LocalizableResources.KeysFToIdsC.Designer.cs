namespace daldaTia.Common.Properties {
    public partial class LocalizableResources {

        public static string FILE_SAVE {
            get {
                return ResourceManager.GetString("FILE_SAVE", resourceCulture);
            }
        }

        public static string FileAndDeleteTooltip {
            get {
                return ResourceManager.GetString("FileAndDeleteTooltip", resourceCulture);
            }
        }

        public static string FileAsPrivateTooltip {
            get {
                return ResourceManager.GetString("FileAsPrivateTooltip", resourceCulture);
            }
        }

        public static string FileButtonText {
            get {
                return ResourceManager.GetString("FileButtonText", resourceCulture);
            }
        }

        public static string FILECLOSE_CANNOT_CHECKIN {
            get {
                return ResourceManager.GetString("FILECLOSE_CANNOT_CHECKIN", resourceCulture);
            }
        }

        public static string FILECLOSE_FILEINUSE {
            get {
                return ResourceManager.GetString("FILECLOSE_FILEINUSE", resourceCulture);
            }
        }

        public static string FILECLOSE_NO_CONNECTION {
            get {
                return ResourceManager.GetString("FILECLOSE_NO_CONNECTION", resourceCulture);
            }
        }

        public static string FILENAME {
            get {
                return ResourceManager.GetString("FILENAME", resourceCulture);
            }
        }

        public static string FileToMultipleLocations {
            get {
                return ResourceManager.GetString("FileToMultipleLocations", resourceCulture);
            }
        }

        public static string FileToMultipleMenuText {
            get {
                return ResourceManager.GetString("FileToMultipleMenuText", resourceCulture);
            }
        }

        public static string FilingDetailsNotAvailable {
            get {
                return ResourceManager.GetString("FilingDetailsNotAvailable", resourceCulture);
            }
        }

        public static string FilingDetailsServerNotAvailable {
            get {
                return ResourceManager.GetString("FilingDetailsServerNotAvailable", resourceCulture);
            }
        }

        public static string FilingEmails {
            get {
                return ResourceManager.GetString("FilingEmails", resourceCulture);
            }
        }

        public static string FilingLocationPath {
            get {
                return ResourceManager.GetString("FilingLocationPath", resourceCulture);
            }
        }

        public static string FilingLocationsLabel {
            get {
                return ResourceManager.GetString("FilingLocationsLabel", resourceCulture);
            }
        }

        public static string FilingProgressTitle {
            get {
                return ResourceManager.GetString("FilingProgressTitle", resourceCulture);
            }
        }

        public static string FilingStatus_Error {
            get {
                return ResourceManager.GetString("FilingStatus_Error", resourceCulture);
            }
        }

        public static string FilingStatus_Filed {
            get {
                return ResourceManager.GetString("FilingStatus_Filed", resourceCulture);
            }
        }

        public static string FilingStatus_NotFiled {
            get {
                return ResourceManager.GetString("FilingStatus_NotFiled", resourceCulture);
            }
        }

        public static string FilingStatus_Queued {
            get {
                return ResourceManager.GetString("FilingStatus_Queued", resourceCulture);
            }
        }

        public static string FILTER_ALL_PICTURES {
            get {
                return ResourceManager.GetString("FILTER_ALL_PICTURES", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_BMP {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_BMP", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_EMF {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_EMF", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_EMZ {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_EMZ", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_EPS {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_EPS", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_GIF {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_GIF", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_JPEG {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_JPEG", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_PCZ {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_PCZ", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_PICT {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_PICT", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_PNG {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_PNG", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_SVG {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_SVG", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_TIF {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_TIF", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_WMF {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_WMF", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_WMZ {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_WMZ", resourceCulture);
            }
        }

        public static string FILTER_PICTURE_WPG {
            get {
                return ResourceManager.GetString("FILTER_PICTURE_WPG", resourceCulture);
            }
        }

        public static string FILTER_VISIO_ALL_PICTURES {
            get {
                return ResourceManager.GetString("FILTER_VISIO_ALL_PICTURES", resourceCulture);
            }
        }

        public static string FINAL_EDIT_ANYWAY {
            get {
                return ResourceManager.GetString("FINAL_EDIT_ANYWAY", resourceCulture);
            }
        }

        public static string Find {
            get {
                return ResourceManager.GetString("Find", resourceCulture);
            }
        }

        public static string First {
            get {
                return ResourceManager.GetString("First", resourceCulture);
            }
        }

        public static string FolderAccessError {
            get {
                return ResourceManager.GetString("FolderAccessError", resourceCulture);
            }
        }

        public static string FolderLabel {
            get {
                return ResourceManager.GetString("FolderLabel", resourceCulture);
            }
        }

        public static string FolderPermissionWarningMessage {
            get {
                return ResourceManager.GetString("FolderPermissionWarningMessage", resourceCulture);
            }
        }

        public static string Forward {
            get {
                return ResourceManager.GetString("Forward", resourceCulture);
            }
        }

        public static string GIF_FILTER {
            get {
                return ResourceManager.GetString("GIF_FILTER", resourceCulture);
            }
        }

        public static string GotodaldaTiaFolderLinkedByOtherUser {
            get {
                return ResourceManager.GetString("GotodaldaTiaFolderLinkedByOtherUser", resourceCulture);
            }
        }

        public static string GROUP {
            get {
                return ResourceManager.GetString("GROUP", resourceCulture);
            }
        }

        public static string HISTORY_COMMENT_NEW_DOC {
            get {
                return ResourceManager.GetString("HISTORY_COMMENT_NEW_DOC", resourceCulture);
            }
        }

        public static string HISTORY_COMMENT_ORIG_DOC {
            get {
                return ResourceManager.GetString("HISTORY_COMMENT_ORIG_DOC", resourceCulture);
            }
        }

        public static string I_CONNECT_SERVERINFO {
            get {
                return ResourceManager.GetString("I_CONNECT_SERVERINFO", resourceCulture);
            }
        }

        public static string I_CONNECT_SERVERINFO2 {
            get {
                return ResourceManager.GetString("I_CONNECT_SERVERINFO2", resourceCulture);
            }
        }

        public static string I_LATEST_CHECKEDOUT_BY_ME_MISSING {
            get {
                return ResourceManager.GetString("I_LATEST_CHECKEDOUT_BY_ME_MISSING", resourceCulture);
            }
        }

        public static string I_OP_COMPARE_FILE {
            get {
                return ResourceManager.GetString("I_OP_COMPARE_FILE", resourceCulture);
            }
        }

        public static string I_OP_INSERT_FILE {
            get {
                return ResourceManager.GetString("I_OP_INSERT_FILE", resourceCulture);
            }
        }

        public static string I_OP_INSERT_PICTURE {
            get {
                return ResourceManager.GetString("I_OP_INSERT_PICTURE", resourceCulture);
            }
        }

        public static string IDB_FILE_NOT_EXIST {
            get {
                return ResourceManager.GetString("IDB_FILE_NOT_EXIST", resourceCulture);
            }
        }

        public static string IDB_MM_MAINDOC {
            get {
                return ResourceManager.GetString("IDB_MM_MAINDOC", resourceCulture);
            }
        }

        public static string IDB_READ_ONLY {
            get {
                return ResourceManager.GetString("IDB_READ_ONLY", resourceCulture);
            }
        }

        public static string IDB_SAVE_OFFLINE {
            get {
                return ResourceManager.GetString("IDB_SAVE_OFFLINE", resourceCulture);
            }
        }

        public static string IDB_UNSUPPORTED_INTERFACE {
            get {
                return ResourceManager.GetString("IDB_UNSUPPORTED_INTERFACE", resourceCulture);
            }
        }

        public static string IDS_A_DOCUMENT_TYPE {
            get {
                return ResourceManager.GetString("IDS_A_DOCUMENT_TYPE", resourceCulture);
            }
        }

        public static string IDS_ABORT {
            get {
                return ResourceManager.GetString("IDS_ABORT", resourceCulture);
            }
        }

        public static string IDS_ABOUT_TITLE_INTEGRATION {
            get {
                return ResourceManager.GetString("IDS_ABOUT_TITLE_INTEGRATION", resourceCulture);
            }
        }

        public static string IDS_ACTION_SAVE {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVE", resourceCulture);
            }
        }

        public static string IDS_ACTION_SAVE_NEW_VERSION {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVE_NEW_VERSION", resourceCulture);
            }
        }

        public static string IDS_ACTIVEMODE {
            get {
                return ResourceManager.GetString("IDS_ACTIVEMODE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITIES_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITIES_DIALOG_TITLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKIN_COMPLETE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKIN_COMPLETE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKIN_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKIN_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKIN_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKIN_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKIN_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKIN_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKIN_REQUEST {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKIN_REQUEST", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKIN_REQUEST_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKIN_REQUEST_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKOUT_COMPLETE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKOUT_COMPLETE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKOUT_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKOUT_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKOUT_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKOUT_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKOUT_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKOUT_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKOUT_REQUEST {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKOUT_REQUEST", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_CHECKOUT_REQUEST_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_CHECKOUT_REQUEST_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DEFAULT_DOWNLOAD_COMPLETE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DEFAULT_DOWNLOAD_COMPLETE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DEFAULT_DOWNLOAD_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DEFAULT_DOWNLOAD_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DEFAULT_DOWNLOAD_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DEFAULT_DOWNLOAD_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DEFAULT_DOWNLOAD_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DEFAULT_DOWNLOAD_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DEFAULT_DOWNLOAD_REQUEST {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DEFAULT_DOWNLOAD_REQUEST", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DEFAULT_DOWNLOAD_REQUEST_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DEFAULT_DOWNLOAD_REQUEST_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DOWNLOAD_COMPLETE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DOWNLOAD_COMPLETE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DOWNLOAD_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DOWNLOAD_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DOWNLOAD_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DOWNLOAD_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DOWNLOAD_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DOWNLOAD_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DOWNLOAD_REQUEST {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DOWNLOAD_REQUEST", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_DOWNLOAD_REQUEST_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_DOWNLOAD_REQUEST_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_EMPTYCHECKOUTPATH {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_EMPTYCHECKOUTPATH", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_FILEINUSE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_FILEINUSE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_MANUAL_CHECKIN {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_MANUAL_CHECKIN", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_NOTACCESSIBLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_NOTACCESSIBLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_NOTCHECKOUTBYME {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_NOTCHECKOUTBYME", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_NOTCHECKOUTBYMEONTHISDEVICE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_NOTCHECKOUTBYMEONTHISDEVICE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_NOTCHECKOUTTOTHISDEVICE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_NOTCHECKOUTTOTHISDEVICE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_NOTLATESTVERSION {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_NOTLATESTVERSION", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_OPEN_EXECUTABLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_OPEN_EXECUTABLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_PRINT_EXECUTABLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_PRINT_EXECUTABLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_ERROR_SERVEROFFLINE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_ERROR_SERVEROFFLINE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_MATTERDETAIL {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_MATTERDETAIL", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_OPEN_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_OPEN_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_PRINT_COMPLETE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_PRINT_COMPLETE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_PRINT_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_PRINT_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_PRINT_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_PRINT_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_PRINT_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_PRINT_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_PRINT_REQUEST {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_PRINT_REQUEST", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_PRINT_REQUEST_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_PRINT_REQUEST_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_SYNC_COMPLETE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_SYNC_COMPLETE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_SYNC_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_SYNC_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_SYNC_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_SYNC_FAILED", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_SYNC_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_SYNC_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_UNLOCK_COMPLETE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_UNLOCK_COMPLETE_SINGLE", resourceCulture);
            }
        }

        public static string IDS_ACTIVITY_UNLOCK_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("IDS_ACTIVITY_UNLOCK_FAILED_SINGLE", resourceCulture);
            }
        }

        public static string IDS_AUDIT_ATTACH_FILE {
            get {
                return ResourceManager.GetString("IDS_AUDIT_ATTACH_FILE", resourceCulture);
            }
        }

        public static string IDS_AUDIT_ATTACH_FILE_AND_LINK {
            get {
                return ResourceManager.GetString("IDS_AUDIT_ATTACH_FILE_AND_LINK", resourceCulture);
            }
        }

        public static string IDS_AUDIT_ATTACH_LINK {
            get {
                return ResourceManager.GetString("IDS_AUDIT_ATTACH_LINK", resourceCulture);
            }
        }

        public static string IDS_AUTH_SUCCEEDED {
            get {
                return ResourceManager.GetString("IDS_AUTH_SUCCEEDED", resourceCulture);
            }
        }

        public static string IDS_AUTOVERSIONING_ERROR {
            get {
                return ResourceManager.GetString("IDS_AUTOVERSIONING_ERROR", resourceCulture);
            }
        }

        public static string IDS_BLANK_DOCUMENT_NAME {
            get {
                return ResourceManager.GetString("IDS_BLANK_DOCUMENT_NAME", resourceCulture);
            }
        }

        public static string IDS_BREAK_LINK_FAILED_FILECLOSED {
            get {
                return ResourceManager.GetString("IDS_BREAK_LINK_FAILED_FILECLOSED", resourceCulture);
            }
        }

        public static string IDS_BREAK_LINKSOURCE {
            get {
                return ResourceManager.GetString("IDS_BREAK_LINKSOURCE", resourceCulture);
            }
        }

        public static string IDS_BROWSE {
            get {
                return ResourceManager.GetString("IDS_BROWSE", resourceCulture);
            }
        }

        public static string IDS_BTN_ACTIVE_WND {
            get {
                return ResourceManager.GetString("IDS_BTN_ACTIVE_WND", resourceCulture);
            }
        }

        public static string IDS_BTN_CHANGE_TYPE {
            get {
                return ResourceManager.GetString("IDS_BTN_CHANGE_TYPE", resourceCulture);
            }
        }

        public static string IDS_BTN_DATA_SOURCE {
            get {
                return ResourceManager.GetString("IDS_BTN_DATA_SOURCE", resourceCulture);
            }
        }

        public static string IDS_BTN_DATA_SOURCE1 {
            get {
                return ResourceManager.GetString("IDS_BTN_DATA_SOURCE1", resourceCulture);
            }
        }

        public static string IDS_BTN_EDITMAINDOC {
            get {
                return ResourceManager.GetString("IDS_BTN_EDITMAINDOC", resourceCulture);
            }
        }

        public static string IDS_BTN_HEADER_SOURCE {
            get {
                return ResourceManager.GetString("IDS_BTN_HEADER_SOURCE", resourceCulture);
            }
        }

        public static string IDS_BTN_SEL_FROM_IMAN {
            get {
                return ResourceManager.GetString("IDS_BTN_SEL_FROM_IMAN", resourceCulture);
            }
        }

        public static string IDS_BUTTON_ASNEWDOCUMENT {
            get {
                return ResourceManager.GetString("IDS_BUTTON_ASNEWDOCUMENT", resourceCulture);
            }
        }

        public static string IDS_BUTTON_ASNEWVERSION {
            get {
                return ResourceManager.GetString("IDS_BUTTON_ASNEWVERSION", resourceCulture);
            }
        }

        public static string IDS_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("IDS_BUTTON_CANCEL", resourceCulture);
            }
        }

        public static string IDS_BUTTON_DISCARD {
            get {
                return ResourceManager.GetString("IDS_BUTTON_DISCARD", resourceCulture);
            }
        }

        public static string IDS_BUTTON_OK {
            get {
                return ResourceManager.GetString("IDS_BUTTON_OK", resourceCulture);
            }
        }

        public static string IDS_CANCEL {
            get {
                return ResourceManager.GetString("IDS_CANCEL", resourceCulture);
            }
        }

        public static string IDS_CANCELLEDPOWERPOINTCHECKIN {
            get {
                return ResourceManager.GetString("IDS_CANCELLEDPOWERPOINTCHECKIN", resourceCulture);
            }
        }

        public static string IDS_CANNOT_SAVE_OFFLINE {
            get {
                return ResourceManager.GetString("IDS_CANNOT_SAVE_OFFLINE", resourceCulture);
            }
        }

        public static string IDS_CANNOTCONVERTWORKSITEDOCUMENT {
            get {
                return ResourceManager.GetString("IDS_CANNOTCONVERTWORKSITEDOCUMENT", resourceCulture);
            }
        }

        public static string IDS_CANNOTINSERTLOCALHYPERLINK {
            get {
                return ResourceManager.GetString("IDS_CANNOTINSERTLOCALHYPERLINK", resourceCulture);
            }
        }

        public static string IDS_CANT_SAVE_IN_DRIVE {
            get {
                return ResourceManager.GetString("IDS_CANT_SAVE_IN_DRIVE", resourceCulture);
            }
        }

        public static string IDS_CANT_SWITCH_SERVER {
            get {
                return ResourceManager.GetString("IDS_CANT_SWITCH_SERVER", resourceCulture);
            }
        }

        public static string IDS_CANTINSERTRECURSIVELINK {
            get {
                return ResourceManager.GetString("IDS_CANTINSERTRECURSIVELINK", resourceCulture);
            }
        }

        public static string IDS_CAPTION_COPY_DETAILS_TO_CLIPBOARD {
            get {
                return ResourceManager.GetString("IDS_CAPTION_COPY_DETAILS_TO_CLIPBOARD", resourceCulture);
            }
        }

        public static string IDS_CAPTION_DOWNLOAD_INSTALL {
            get {
                return ResourceManager.GetString("IDS_CAPTION_DOWNLOAD_INSTALL", resourceCulture);
            }
        }

        public static string IDS_CAPTION_INSTALL {
            get {
                return ResourceManager.GetString("IDS_CAPTION_INSTALL", resourceCulture);
            }
        }

        public static string IDS_CAPTION_RELEASE {
            get {
                return ResourceManager.GetString("IDS_CAPTION_RELEASE", resourceCulture);
            }
        }

        public static string IDS_CAPTION_RELEASE_ALL {
            get {
                return ResourceManager.GetString("IDS_CAPTION_RELEASE_ALL", resourceCulture);
            }
        }

        public static string IDS_CAPTION_UPGRADE_CLASSIC_LINKS {
            get {
                return ResourceManager.GetString("IDS_CAPTION_UPGRADE_CLASSIC_LINKS", resourceCulture);
            }
        }

        public static string IDS_CAPTION_UPLOAD_ALL {
            get {
                return ResourceManager.GetString("IDS_CAPTION_UPLOAD_ALL", resourceCulture);
            }
        }

        public static string IDS_CHANGE_2_LINK_LATEST {
            get {
                return ResourceManager.GetString("IDS_CHANGE_2_LINK_LATEST", resourceCulture);
            }
        }

        public static string IDS_CHANGE_LINK_FAILED_FILECLOSED {
            get {
                return ResourceManager.GetString("IDS_CHANGE_LINK_FAILED_FILECLOSED", resourceCulture);
            }
        }

        public static string IDS_CHANGE_LINKSOURCE {
            get {
                return ResourceManager.GetString("IDS_CHANGE_LINKSOURCE", resourceCulture);
            }
        }

        public static string IDS_CHECKEDOUT {
            get {
                return ResourceManager.GetString("IDS_CHECKEDOUT", resourceCulture);
            }
        }

        public static string IDS_CHECKEDOUT_DURATION {
            get {
                return ResourceManager.GetString("IDS_CHECKEDOUT_DURATION", resourceCulture);
            }
        }

        public static string IDS_CHECKING_UPDATE {
            get {
                return ResourceManager.GetString("IDS_CHECKING_UPDATE", resourceCulture);
            }
        }

        public static string IDS_CLOSE_WINDOW {
            get {
                return ResourceManager.GetString("IDS_CLOSE_WINDOW", resourceCulture);
            }
        }

        public static string IDS_CLOSED {
            get {
                return ResourceManager.GetString("IDS_CLOSED", resourceCulture);
            }
        }

        public static string IDS_COAUTHORED_CAPTION {
            get {
                return ResourceManager.GetString("IDS_COAUTHORED_CAPTION", resourceCulture);
            }
        }

        public static string IDS_COAUTHORING {
            get {
                return ResourceManager.GetString("IDS_COAUTHORING", resourceCulture);
            }
        }

        public static string IDS_COLUMN_HEADINGS {
            get {
                return ResourceManager.GetString("IDS_COLUMN_HEADINGS", resourceCulture);
            }
        }

        public static string IDS_COMBINE_TITLE {
            get {
                return ResourceManager.GetString("IDS_COMBINE_TITLE", resourceCulture);
            }
        }

        public static string IDS_COMPARE_DOCUMENTS {
            get {
                return ResourceManager.GetString("IDS_COMPARE_DOCUMENTS", resourceCulture);
            }
        }

        public static string IDS_COMPARE_MERGE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_COMPARE_MERGE_CAPTION", resourceCulture);
            }
        }

        public static string IDS_COMPARE_MERGE_PPT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_COMPARE_MERGE_PPT_CAPTION", resourceCulture);
            }
        }

        public static string IDS_COMPARE_TITLE {
            get {
                return ResourceManager.GetString("IDS_COMPARE_TITLE", resourceCulture);
            }
        }

        public static string IDS_COMPAREMERGE_APP_ERROR {
            get {
                return ResourceManager.GetString("IDS_COMPAREMERGE_APP_ERROR", resourceCulture);
            }
        }

        public static string IDS_COMPAREMERGE_CMD {
            get {
                return ResourceManager.GetString("IDS_COMPAREMERGE_CMD", resourceCulture);
            }
        }

        public static string IDS_CONFIGURATION_MENU {
            get {
                return ResourceManager.GetString("IDS_CONFIGURATION_MENU", resourceCulture);
            }
        }

        public static string IDS_CONTAINER_NOT_IN_DRIVE {
            get {
                return ResourceManager.GetString("IDS_CONTAINER_NOT_IN_DRIVE", resourceCulture);
            }
        }
    }
}
