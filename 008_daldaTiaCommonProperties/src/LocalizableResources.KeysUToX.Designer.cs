namespace daldaTia.Common.Properties {
    
    
    public partial class LocalizableResources {
        
        public static string UnlinkByOtherUser {
            get {
                return ResourceManager.GetString("UnlinkByOtherUser", resourceCulture);
            }
        }
        
        public static string Untitled {
            get {
                return ResourceManager.GetString("Untitled", resourceCulture);
            }
        }
        
        public static string UPDATES_INFO {
            get {
                return ResourceManager.GetString("UPDATES_INFO", resourceCulture);
            }
        }
        
        public static string UPDATES_INSTALLED {
            get {
                return ResourceManager.GetString("UPDATES_INSTALLED", resourceCulture);
            }
        }
        
        public static string Uploading_Secure_Attachments_Busy {
            get {
                return ResourceManager.GetString("Uploading_Secure_Attachments_Busy", resourceCulture);
            }
        }
        
        public static string UseSameDestination {
            get {
                return ResourceManager.GetString("UseSameDestination", resourceCulture);
            }
        }
        
        public static string VER {
            get {
                return ResourceManager.GetString("VER", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_ALL_FILES {
            get {
                return ResourceManager.GetString("VIS_FILTER_ALL_FILES", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_SCALABLE_VECTOR {
            get {
                return ResourceManager.GetString("VIS_FILTER_SCALABLE_VECTOR", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_VISIO_DRAWING {
            get {
                return ResourceManager.GetString("VIS_FILTER_VISIO_DRAWING", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_VISIO_STENCIL {
            get {
                return ResourceManager.GetString("VIS_FILTER_VISIO_STENCIL", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_VISIO_TEMPLATES {
            get {
                return ResourceManager.GetString("VIS_FILTER_VISIO_TEMPLATES", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_VISIO_WEB_DRAWING {
            get {
                return ResourceManager.GetString("VIS_FILTER_VISIO_WEB_DRAWING", resourceCulture);
            }
        }
        
        public static string VIS_FILTER_VISIO_WORKSPACE {
            get {
                return ResourceManager.GetString("VIS_FILTER_VISIO_WORKSPACE", resourceCulture);
            }
        }
        
        public static string VS_20032010DRAWING {
            get {
                return ResourceManager.GetString("VS_20032010DRAWING", resourceCulture);
            }
        }
        
        public static string VS_20032010STENCIL {
            get {
                return ResourceManager.GetString("VS_20032010STENCIL", resourceCulture);
            }
        }
        
        public static string VS_20032010TEMPLATE {
            get {
                return ResourceManager.GetString("VS_20032010TEMPLATE", resourceCulture);
            }
        }
        
        public static string VS_2010WEBDRAWING {
            get {
                return ResourceManager.GetString("VS_2010WEBDRAWING", resourceCulture);
            }
        }
        
        public static string VS_DRAWING {
            get {
                return ResourceManager.GetString("VS_DRAWING", resourceCulture);
            }
        }
        
        public static string VS_MACROENABLEDDRAWING {
            get {
                return ResourceManager.GetString("VS_MACROENABLEDDRAWING", resourceCulture);
            }
        }
        
        public static string VS_MACROENABLEDSTENCIL {
            get {
                return ResourceManager.GetString("VS_MACROENABLEDSTENCIL", resourceCulture);
            }
        }
        
        public static string VS_MACROENABLEDTEMPLATE {
            get {
                return ResourceManager.GetString("VS_MACROENABLEDTEMPLATE", resourceCulture);
            }
        }
        
        public static string VS_STENCIL {
            get {
                return ResourceManager.GetString("VS_STENCIL", resourceCulture);
            }
        }
        
        public static string VS_TEMPLATE {
            get {
                return ResourceManager.GetString("VS_TEMPLATE", resourceCulture);
            }
        }
        
        public static string W_BREAK_EXCEL_LINKSOURCES {
            get {
                return ResourceManager.GetString("W_BREAK_EXCEL_LINKSOURCES", resourceCulture);
            }
        }
        
        public static string W_CHECKEDOUT_BY_ME_MISSING {
            get {
                return ResourceManager.GetString("W_CHECKEDOUT_BY_ME_MISSING", resourceCulture);
            }
        }
        
        public static string W_CHECKEDOUT_BY_ME_READONLY {
            get {
                return ResourceManager.GetString("W_CHECKEDOUT_BY_ME_READONLY", resourceCulture);
            }
        }
        
        public static string W_CLEANUP_LOCAL_CACHE {
            get {
                return ResourceManager.GetString("W_CLEANUP_LOCAL_CACHE", resourceCulture);
            }
        }
        
        public static string W_CONFLICT_CONTENTS {
            get {
                return ResourceManager.GetString("W_CONFLICT_CONTENTS", resourceCulture);
            }
        }
        
        public static string W_COPY_CHECKED_FILE {
            get {
                return ResourceManager.GetString("W_COPY_CHECKED_FILE", resourceCulture);
            }
        }
        
        public static string W_DB_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("W_DB_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string W_DOC_400 {
            get {
                return ResourceManager.GetString("W_DOC_400", resourceCulture);
            }
        }
        
        public static string W_DOC_404 {
            get {
                return ResourceManager.GetString("W_DOC_404", resourceCulture);
            }
        }
        
        public static string W_DOC_409 {
            get {
                return ResourceManager.GetString("W_DOC_409", resourceCulture);
            }
        }
        
        public static string W_DOC_500 {
            get {
                return ResourceManager.GetString("W_DOC_500", resourceCulture);
            }
        }
        
        public static string W_DOC_502 {
            get {
                return ResourceManager.GetString("W_DOC_502", resourceCulture);
            }
        }
        
        public static string W_DOCUMENT_DONT_EXIST {
            get {
                return ResourceManager.GetString("W_DOCUMENT_DONT_EXIST", resourceCulture);
            }
        }
        
        public static string W_DOWNLOAD_CHECKEDOUT_AS_RO {
            get {
                return ResourceManager.GetString("W_DOWNLOAD_CHECKEDOUT_AS_RO", resourceCulture);
            }
        }
        
        public static string W_DOWNLOAD_CHECKEDOUT_FILE {
            get {
                return ResourceManager.GetString("W_DOWNLOAD_CHECKEDOUT_FILE", resourceCulture);
            }
        }
        
        public static string W_INSERT_OFFLINE_FILE {
            get {
                return ResourceManager.GetString("W_INSERT_OFFLINE_FILE", resourceCulture);
            }
        }
        
        public static string W_INSERT_PDF_AS_TEXT {
            get {
                return ResourceManager.GetString("W_INSERT_PDF_AS_TEXT", resourceCulture);
            }
        }
        
        public static string W_LOCAL_MODIFIED_SERVER_NEWER {
            get {
                return ResourceManager.GetString("W_LOCAL_MODIFIED_SERVER_NEWER", resourceCulture);
            }
        }
        
        public static string W_LOGINBTN_LOGIN {
            get {
                return ResourceManager.GetString("W_LOGINBTN_LOGIN", resourceCulture);
            }
        }
        
        public static string W_LOGINBTN_RETRY {
            get {
                return ResourceManager.GetString("W_LOGINBTN_RETRY", resourceCulture);
            }
        }
        
        public static string W_MISSING_ONLINE_FILE {
            get {
                return ResourceManager.GetString("W_MISSING_ONLINE_FILE", resourceCulture);
            }
        }
        
        public static string W_NEWVERSION_CHECKEDOUT {
            get {
                return ResourceManager.GetString("W_NEWVERSION_CHECKEDOUT", resourceCulture);
            }
        }
        
        public static string W_NO_SAVE_REPLACE_ORI {
            get {
                return ResourceManager.GetString("W_NO_SAVE_REPLACE_ORI", resourceCulture);
            }
        }
        
        public static string W_NO_SAVE_REPLACE_ORI_2 {
            get {
                return ResourceManager.GetString("W_NO_SAVE_REPLACE_ORI_2", resourceCulture);
            }
        }
        
        public static string W_OLDER_CONTENT {
            get {
                return ResourceManager.GetString("W_OLDER_CONTENT", resourceCulture);
            }
        }
        
        public static string W_ONLY_LATEST {
            get {
                return ResourceManager.GetString("W_ONLY_LATEST", resourceCulture);
            }
        }
        
        public static string W_OP_CHECKEDOUT_FILE {
            get {
                return ResourceManager.GetString("W_OP_CHECKEDOUT_FILE", resourceCulture);
            }
        }
        
        public static string W_OP_DOWNLOAD_CHECKEDOUT_AS_RO {
            get {
                return ResourceManager.GetString("W_OP_DOWNLOAD_CHECKEDOUT_AS_RO", resourceCulture);
            }
        }
        
        public static string W_OP_NOT_SUPPORT_APP {
            get {
                return ResourceManager.GetString("W_OP_NOT_SUPPORT_APP", resourceCulture);
            }
        }
        
        public static string W_OP_NOT_SUPPORT_CONTAINER_APP {
            get {
                return ResourceManager.GetString("W_OP_NOT_SUPPORT_CONTAINER_APP", resourceCulture);
            }
        }
        
        public static string W_OPERATION_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("W_OPERATION_NOT_ALLOWED", resourceCulture);
            }
        }
        
        public static string W_REPLACE_OLDER_VERSION {
            get {
                return ResourceManager.GetString("W_REPLACE_OLDER_VERSION", resourceCulture);
            }
        }
        
        public static string W_SAVE_ONLINE_LOCKED {
            get {
                return ResourceManager.GetString("W_SAVE_ONLINE_LOCKED", resourceCulture);
            }
        }
        
        public static string W_SAVE_SERVER_NEWER_CONTENT {
            get {
                return ResourceManager.GetString("W_SAVE_SERVER_NEWER_CONTENT", resourceCulture);
            }
        }
        
        public static string W_SAVE_SERVER_NEWER_VER {
            get {
                return ResourceManager.GetString("W_SAVE_SERVER_NEWER_VER", resourceCulture);
            }
        }
        
        public static string W_SAVE_SERVER_NEWER_VER_CHECKEDOUT {
            get {
                return ResourceManager.GetString("W_SAVE_SERVER_NEWER_VER_CHECKEDOUT", resourceCulture);
            }
        }
        
        public static string W_SAVE_SYNC_DIFF_PC_FILE {
            get {
                return ResourceManager.GetString("W_SAVE_SYNC_DIFF_PC_FILE", resourceCulture);
            }
        }
        
        public static string W_SAVE_TO_OLDER_VERSION {
            get {
                return ResourceManager.GetString("W_SAVE_TO_OLDER_VERSION", resourceCulture);
            }
        }
        
        public static string W_SAVE_TO_READONLY {
            get {
                return ResourceManager.GetString("W_SAVE_TO_READONLY", resourceCulture);
            }
        }
        
        public static string W_SEL_VERSION_LOCKED {
            get {
                return ResourceManager.GetString("W_SEL_VERSION_LOCKED", resourceCulture);
            }
        }
        
        public static string W_SELECT {
            get {
                return ResourceManager.GetString("W_SELECT", resourceCulture);
            }
        }
        
        public static string W_UNABLE_LOCK_DOC {
            get {
                return ResourceManager.GetString("W_UNABLE_LOCK_DOC", resourceCulture);
            }
        }
        
        public static string W_UNABLE_OP_FILE_IN_USE {
            get {
                return ResourceManager.GetString("W_UNABLE_OP_FILE_IN_USE", resourceCulture);
            }
        }
        
        public static string W_UNLOCKCMD_CHANGED_FILE {
            get {
                return ResourceManager.GetString("W_UNLOCKCMD_CHANGED_FILE", resourceCulture);
            }
        }
        
        public static string W_WORKSITE_LINK {
            get {
                return ResourceManager.GetString("W_WORKSITE_LINK", resourceCulture);
            }
        }
        
        public static string WD_2003_XML_DOC_12 {
            get {
                return ResourceManager.GetString("WD_2003_XML_DOC_12", resourceCulture);
            }
        }
        
        public static string WD_COMPATIBILITY_MODE {
            get {
                return ResourceManager.GetString("WD_COMPATIBILITY_MODE", resourceCulture);
            }
        }
        
        public static string WD_DOCUMENT {
            get {
                return ResourceManager.GetString("WD_DOCUMENT", resourceCulture);
            }
        }
        
        public static string WD_DOCUMENT_12 {
            get {
                return ResourceManager.GetString("WD_DOCUMENT_12", resourceCulture);
            }
        }
        
        public static string WD_DOCUMENT97_12 {
            get {
                return ResourceManager.GetString("WD_DOCUMENT97_12", resourceCulture);
            }
        }
        
        public static string WD_DOS_TEXT {
            get {
                return ResourceManager.GetString("WD_DOS_TEXT", resourceCulture);
            }
        }
        
        public static string WD_DOS_TEXT_LINE_BREAK {
            get {
                return ResourceManager.GetString("WD_DOS_TEXT_LINE_BREAK", resourceCulture);
            }
        }
        
        public static string WD_FILTER_97_2003_DOC {
            get {
                return ResourceManager.GetString("WD_FILTER_97_2003_DOC", resourceCulture);
            }
        }
        
        public static string WD_FILTER_97_2003_TEMPLATES {
            get {
                return ResourceManager.GetString("WD_FILTER_97_2003_TEMPLATES", resourceCulture);
            }
        }
        
        public static string WD_FILTER_ALL_FILES {
            get {
                return ResourceManager.GetString("WD_FILTER_ALL_FILES", resourceCulture);
            }
        }
        
        public static string WD_FILTER_ALL_TEMPLATES {
            get {
                return ResourceManager.GetString("WD_FILTER_ALL_TEMPLATES", resourceCulture);
            }
        }
        
        public static string WD_FILTER_MACRO_DOC {
            get {
                return ResourceManager.GetString("WD_FILTER_MACRO_DOC", resourceCulture);
            }
        }
        
        public static string WD_FILTER_MACRO_TEMPLATES {
            get {
                return ResourceManager.GetString("WD_FILTER_MACRO_TEMPLATES", resourceCulture);
            }
        }
        
        public static string WD_FILTER_TEMPLATES {
            get {
                return ResourceManager.GetString("WD_FILTER_TEMPLATES", resourceCulture);
            }
        }
        
        public static string WD_FILTER_WORD_DOC {
            get {
                return ResourceManager.GetString("WD_FILTER_WORD_DOC", resourceCulture);
            }
        }
        
        public static string WD_FILTERED_HTML {
            get {
                return ResourceManager.GetString("WD_FILTERED_HTML", resourceCulture);
            }
        }
        
        public static string WD_HTML {
            get {
                return ResourceManager.GetString("WD_HTML", resourceCulture);
            }
        }
        
        public static string WD_MACRO_DOCUMENT_12 {
            get {
                return ResourceManager.GetString("WD_MACRO_DOCUMENT_12", resourceCulture);
            }
        }
        
        public static string WD_MACRO_TEMPLATE_12 {
            get {
                return ResourceManager.GetString("WD_MACRO_TEMPLATE_12", resourceCulture);
            }
        }
        
        public static string WD_RTF {
            get {
                return ResourceManager.GetString("WD_RTF", resourceCulture);
            }
        }
        
        public static string WD_SINGLE_WEBPAGE {
            get {
                return ResourceManager.GetString("WD_SINGLE_WEBPAGE", resourceCulture);
            }
        }
        
        public static string WD_STRICT_OPENXML {
            get {
                return ResourceManager.GetString("WD_STRICT_OPENXML", resourceCulture);
            }
        }
        
        public static string WD_TEMPLATE {
            get {
                return ResourceManager.GetString("WD_TEMPLATE", resourceCulture);
            }
        }
        
        public static string WD_TEMPLATE_12 {
            get {
                return ResourceManager.GetString("WD_TEMPLATE_12", resourceCulture);
            }
        }
        
        public static string WD_TEMPLATE97_12 {
            get {
                return ResourceManager.GetString("WD_TEMPLATE97_12", resourceCulture);
            }
        }
        
        public static string WD_TEXT {
            get {
                return ResourceManager.GetString("WD_TEXT", resourceCulture);
            }
        }
        
        public static string WD_TEXT_12 {
            get {
                return ResourceManager.GetString("WD_TEXT_12", resourceCulture);
            }
        }
        
        public static string WD_TEXT_LINE_BREAK {
            get {
                return ResourceManager.GetString("WD_TEXT_LINE_BREAK", resourceCulture);
            }
        }
        
        public static string WD_UNICODE_TEXT {
            get {
                return ResourceManager.GetString("WD_UNICODE_TEXT", resourceCulture);
            }
        }
        
        public static string WD_WEB_ARCHIVE {
            get {
                return ResourceManager.GetString("WD_WEB_ARCHIVE", resourceCulture);
            }
        }
        
        public static string WD_XML_DOC_12 {
            get {
                return ResourceManager.GetString("WD_XML_DOC_12", resourceCulture);
            }
        }
        
        public static string WebAddress {
            get {
                return ResourceManager.GetString("WebAddress", resourceCulture);
            }
        }
        
        public static string WHATS_NEW {
            get {
                return ResourceManager.GetString("WHATS_NEW", resourceCulture);
            }
        }
        
        public static string WIN_METAFILE_FILTER {
            get {
                return ResourceManager.GetString("WIN_METAFILE_FILTER", resourceCulture);
            }
        }
        
        public static string WorkAgentOptions {
            get {
                return ResourceManager.GetString("WorkAgentOptions", resourceCulture);
            }
        }
        
        public static string WorkAgentWindow {
            get {
                return ResourceManager.GetString("WorkAgentWindow", resourceCulture);
            }
        }
        
        public static string WORKSITE_PDFSAVEAS {
            get {
                return ResourceManager.GetString("WORKSITE_PDFSAVEAS", resourceCulture);
            }
        }
        
        public static string WorkSiteFolderSuffix {
            get {
                return ResourceManager.GetString("WorkSiteFolderSuffix", resourceCulture);
            }
        }
        
        public static string WorkspaceLabel {
            get {
                return ResourceManager.GetString("WorkspaceLabel", resourceCulture);
            }
        }
        
        public static string WorkspaceLocations {
            get {
                return ResourceManager.GetString("WorkspaceLocations", resourceCulture);
            }
        }
        
        public static string WorkspaceSearchList {
            get {
                return ResourceManager.GetString("WorkspaceSearchList", resourceCulture);
            }
        }
        
        public static string WorkspaceSearchView {
            get {
                return ResourceManager.GetString("WorkspaceSearchView", resourceCulture);
            }
        }
        
        public static string XL_ADDIN {
            get {
                return ResourceManager.GetString("XL_ADDIN", resourceCulture);
            }
        }
        
        public static string XL_ADDIN_12 {
            get {
                return ResourceManager.GetString("XL_ADDIN_12", resourceCulture);
            }
        }
        
        public static string XL_ADDIN_97 {
            get {
                return ResourceManager.GetString("XL_ADDIN_97", resourceCulture);
            }
        }
        
        public static string XL_BINARY_WB_12 {
            get {
                return ResourceManager.GetString("XL_BINARY_WB_12", resourceCulture);
            }
        }
        
        public static string XL_CSV {
            get {
                return ResourceManager.GetString("XL_CSV", resourceCulture);
            }
        }
        
        public static string XL_CSV_MAC {
            get {
                return ResourceManager.GetString("XL_CSV_MAC", resourceCulture);
            }
        }
        
        public static string XL_CSV_MSDOS {
            get {
                return ResourceManager.GetString("XL_CSV_MSDOS", resourceCulture);
            }
        }
        
        public static string XL_DBF2 {
            get {
                return ResourceManager.GetString("XL_DBF2", resourceCulture);
            }
        }
        
        public static string XL_DBF3 {
            get {
                return ResourceManager.GetString("XL_DBF3", resourceCulture);
            }
        }
        
        public static string XL_DBF4 {
            get {
                return ResourceManager.GetString("XL_DBF4", resourceCulture);
            }
        }
        
        public static string XL_DIF {
            get {
                return ResourceManager.GetString("XL_DIF", resourceCulture);
            }
        }
        
        public static string XL_EXCEL2 {
            get {
                return ResourceManager.GetString("XL_EXCEL2", resourceCulture);
            }
        }
        
        public static string XL_EXCEL3 {
            get {
                return ResourceManager.GetString("XL_EXCEL3", resourceCulture);
            }
        }
        
        public static string XL_EXCEL4 {
            get {
                return ResourceManager.GetString("XL_EXCEL4", resourceCulture);
            }
        }
        
        public static string XL_EXCEL4_WORKBOOK {
            get {
                return ResourceManager.GetString("XL_EXCEL4_WORKBOOK", resourceCulture);
            }
        }
        
        public static string XL_EXCEL5 {
            get {
                return ResourceManager.GetString("XL_EXCEL5", resourceCulture);
            }
        }
        
        public static string XL_EXCEL9795 {
            get {
                return ResourceManager.GetString("XL_EXCEL9795", resourceCulture);
            }
        }
        
        public static string XL_FILTER_ADDIN {
            get {
                return ResourceManager.GetString("XL_FILTER_ADDIN", resourceCulture);
            }
        }
        
        public static string XL_FILTER_ALL_FILES {
            get {
                return ResourceManager.GetString("XL_FILTER_ALL_FILES", resourceCulture);
            }
        }
        
        public static string XL_FILTER_EXCEL_FILES {
            get {
                return ResourceManager.GetString("XL_FILTER_EXCEL_FILES", resourceCulture);
            }
        }
        
        public static string XL_FILTER_TEMPLATES {
            get {
                return ResourceManager.GetString("XL_FILTER_TEMPLATES", resourceCulture);
            }
        }
        
        public static string XL_FILTER_TEXT_FILES {
            get {
                return ResourceManager.GetString("XL_FILTER_TEXT_FILES", resourceCulture);
            }
        }
        
        public static string XL_HTML {
            get {
                return ResourceManager.GetString("XL_HTML", resourceCulture);
            }
        }
        
        public static string XL_MACRO_TEMPLATE_12 {
            get {
                return ResourceManager.GetString("XL_MACRO_TEMPLATE_12", resourceCulture);
            }
        }
        
        public static string XL_MACRO_WB_12 {
            get {
                return ResourceManager.GetString("XL_MACRO_WB_12", resourceCulture);
            }
        }
        
        public static string XL_MUI_WARNING {
            get {
                return ResourceManager.GetString("XL_MUI_WARNING", resourceCulture);
            }
        }
        
        public static string XL_NONNATIVE_FORMAT_WARNING1 {
            get {
                return ResourceManager.GetString("XL_NONNATIVE_FORMAT_WARNING1", resourceCulture);
            }
        }
        
        public static string XL_NONNATIVE_FORMAT_WARNING2 {
            get {
                return ResourceManager.GetString("XL_NONNATIVE_FORMAT_WARNING2", resourceCulture);
            }
        }
        
        public static string XL_NORMAL {
            get {
                return ResourceManager.GetString("XL_NORMAL", resourceCulture);
            }
        }
        
        public static string XL_STRICT_OPENXML {
            get {
                return ResourceManager.GetString("XL_STRICT_OPENXML", resourceCulture);
            }
        }
        
        public static string XL_SYLK {
            get {
                return ResourceManager.GetString("XL_SYLK", resourceCulture);
            }
        }
        
        public static string XL_TEMPLATE {
            get {
                return ResourceManager.GetString("XL_TEMPLATE", resourceCulture);
            }
        }
        
        public static string XL_TEMPLATE_12 {
            get {
                return ResourceManager.GetString("XL_TEMPLATE_12", resourceCulture);
            }
        }
        
        public static string XL_TEMPLATE_97 {
            get {
                return ResourceManager.GetString("XL_TEMPLATE_97", resourceCulture);
            }
        }
        
        public static string XL_TEXT {
            get {
                return ResourceManager.GetString("XL_TEXT", resourceCulture);
            }
        }
        
        public static string XL_TEXT_MAC {
            get {
                return ResourceManager.GetString("XL_TEXT_MAC", resourceCulture);
            }
        }
        
        public static string XL_TEXT_MSDOS {
            get {
                return ResourceManager.GetString("XL_TEXT_MSDOS", resourceCulture);
            }
        }
        
        public static string XL_TEXT_PRINTER {
            get {
                return ResourceManager.GetString("XL_TEXT_PRINTER", resourceCulture);
            }
        }
        
        public static string XL_UNICODETEXT {
            get {
                return ResourceManager.GetString("XL_UNICODETEXT", resourceCulture);
            }
        }
        
        public static string XL_WK1 {
            get {
                return ResourceManager.GetString("XL_WK1", resourceCulture);
            }
        }
        
        public static string XL_WK1ALL {
            get {
                return ResourceManager.GetString("XL_WK1ALL", resourceCulture);
            }
        }
        
        public static string XL_WK1FMT {
            get {
                return ResourceManager.GetString("XL_WK1FMT", resourceCulture);
            }
        }
        
        public static string XL_WK3 {
            get {
                return ResourceManager.GetString("XL_WK3", resourceCulture);
            }
        }
        
        public static string XL_WK3FM3 {
            get {
                return ResourceManager.GetString("XL_WK3FM3", resourceCulture);
            }
        }
        
        public static string XL_WK4 {
            get {
                return ResourceManager.GetString("XL_WK4", resourceCulture);
            }
        }
        
        public static string XL_WKS {
            get {
                return ResourceManager.GetString("XL_WKS", resourceCulture);
            }
        }
        
        public static string XL_WORKBOOK_12 {
            get {
                return ResourceManager.GetString("XL_WORKBOOK_12", resourceCulture);
            }
        }
        
        public static string XL_WORKBOOK_97 {
            get {
                return ResourceManager.GetString("XL_WORKBOOK_97", resourceCulture);
            }
        }
        
        public static string XL_WQ1 {
            get {
                return ResourceManager.GetString("XL_WQ1", resourceCulture);
            }
        }
        
        public static string XL_XML2003_12 {
            get {
                return ResourceManager.GetString("XL_XML2003_12", resourceCulture);
            }
        }
        
        public static string XL_XMLDATA_12 {
            get {
                return ResourceManager.GetString("XL_XMLDATA_12", resourceCulture);
            }
        }
        
        public static string XML_FILTER {
            get {
                return ResourceManager.GetString("XML_FILTER", resourceCulture);
            }
        }
    }
}
