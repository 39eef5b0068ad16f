namespace daldaTia.Common.Properties {
    public partial class LocalizableResources {
        
        public static string Jaldenex_SendWorkSiteLink {
            get {
                return ResourceManager.GetString("Jaldenex_SendWorkSiteLink", resourceCulture);
            }
        }
        
        public static string Jaldenex_SwitchtoActiveMode {
            get {
                return ResourceManager.GetString("Jaldenex_SwitchtoActiveMode", resourceCulture);
            }
        }
        
        public static string Jaldenex_SwitchtoPassiveMode {
            get {
                return ResourceManager.GetString("Jaldenex_SwitchtoPassiveMode", resourceCulture);
            }
        }
        
        public static string Jaldenex_Sync {
            get {
                return ResourceManager.GetString("Jaldenex_Sync", resourceCulture);
            }
        }
        
        public static string Jaldenex_ViewOfflineDetails {
            get {
                return ResourceManager.GetString("Jaldenex_ViewOfflineDetails", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSite_RegisterServer {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSite_RegisterServer", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteCombineDocuments {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteCombineDocuments", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteCombinePresentations {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteCombinePresentations", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteCompareDocuments {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteCompareDocuments", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteCompareMergeDocuments {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteCompareMergeDocuments", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteCompareMergePresentations {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteCompareMergePresentations", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteComparePresentations {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteComparePresentations", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteEditProfile {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteEditProfile", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteFile {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteFile", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteHelp {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteHelp", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteInsertFooter {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteInsertFooter", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteInsertLink {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteInsertLink", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteLocalOpen {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteLocalOpen", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteLocalSaveAs {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteLocalSaveAs", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteMailMerge {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteMailMerge", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteOpen {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteOpen", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteOptions {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteOptions", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSitePicture {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSitePicture", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteProject {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteProject", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteSave {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteSave", resourceCulture);
            }
        }
        
        public static string Jaldenex_WorkSiteVersions {
            get {
                return ResourceManager.GetString("Jaldenex_WorkSiteVersions", resourceCulture);
            }
        }
        
        public static string Jaldenex_WSOpen {
            get {
                return ResourceManager.GetString("Jaldenex_WSOpen", resourceCulture);
            }
        }
        
        public static string Jaldenex_WSProfile {
            get {
                return ResourceManager.GetString("Jaldenex_WSProfile", resourceCulture);
            }
        }
        
        public static string Jaldenex_WSSave {
            get {
                return ResourceManager.GetString("Jaldenex_WSSave", resourceCulture);
            }
        }
        
        public static string Jaldenex_WSSendLink {
            get {
                return ResourceManager.GetString("Jaldenex_WSSendLink", resourceCulture);
            }
        }
        
        public static string Jaldenex_WSSync {
            get {
                return ResourceManager.GetString("Jaldenex_WSSync", resourceCulture);
            }
        }

        public static string InvalidFilingLocation {
            get {
                return ResourceManager.GetString("InvalidFilingLocation", resourceCulture);
            }
        }
        
        public static string InvalidFilingLocation2 {
            get {
                return ResourceManager.GetString("InvalidFilingLocation2", resourceCulture);
            }
        }
        
        public static string InvalidFilingLocation3 {
            get {
                return ResourceManager.GetString("InvalidFilingLocation3", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_BUTTONINSTALL {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_BUTTONINSTALL", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_BUTTONINSTALL2 {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_BUTTONINSTALL2", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_LABELINFO {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_LABELINFO", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATEAVAILABLE {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATEAVAILABLE", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATECOUNTDOWN_DAYS {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATECOUNTDOWN_DAYS", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATECOUNTDOWN_HOURS {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATECOUNTDOWN_HOURS", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_DOWNLOADINSTANLL {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_DOWNLOADINSTANLL", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_INSTALL {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_INSTALL", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABELDISMISS {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABELDISMISS", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABELUPDATE {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABELUPDATE", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABLEINFO {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABLEINFO", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LINKLABLEUPDATESETTINGS {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LINKLABLEUPDATESETTINGS", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_UPDATECOUNTDOWN_DAYS {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_UPDATECOUNTDOWN_DAYS", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_UPDATECOUNTDOWN_HOURS {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_UPDATECOUNTDOWN_HOURS", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELAUTOMATICALLYDOWNLOADINSTALL {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELAUTOMATICALLYDOWNLOADINSTALL", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELTITLE {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELTITLE", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELVERSION {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_LABELVERSION", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE", resourceCulture);
            }
        }
        
        public static string IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE2 {
            get {
                return ResourceManager.GetString("IWAGENTRES_LOCALIZEUSERCONTROLUPDATESETTINGS_RICHTEXTBOXAUTODOWNLOADMESSAGE2", resourceCulture);
            }
        }
        
        public static string JPEG_FILTER {
            get {
                return ResourceManager.GetString("JPEG_FILTER", resourceCulture);
            }
        }
        
        public static string JPEG_FILTER1 {
            get {
                return ResourceManager.GetString("JPEG_FILTER1", resourceCulture);
            }
        }
        
        public static string KEY_APPLICATION_NAME {
            get {
                return ResourceManager.GetString("KEY_APPLICATION_NAME", resourceCulture);
            }
        }
        
        public static string KEY_MANUFACTURER {
            get {
                return ResourceManager.GetString("KEY_MANUFACTURER", resourceCulture);
            }
        }

        public static string KEY_PRODUCT_ADDINS {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_ADDINS", resourceCulture);
            }
        }
        
        public static string KEY_PRODUCT_BRAND {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_BRAND", resourceCulture);
            }
        }
        
        public static string KEY_PRODUCT_COMMANDS {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_COMMANDS", resourceCulture);
            }
        }
        
        public static string KEY_PRODUCT_MODE_OFFLINE {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_MODE_OFFLINE", resourceCulture);
            }
        }
        
        public static string KEY_PRODUCT_MODE_ONLINE {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_MODE_ONLINE", resourceCulture);
            }
        }
        
        public static string KEY_PRODUCT_SUITENAME {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_SUITENAME", resourceCulture);
            }
        }
        
        public static string KEY_PRODUCT_SUITEVERSION {
            get {
                return ResourceManager.GetString("KEY_PRODUCT_SUITEVERSION", resourceCulture);
            }
        }
        
        public static string LABEL_ABOUT {
            get {
                return ResourceManager.GetString("LABEL_ABOUT", resourceCulture);
            }
        }
        
        public static string LABEL_BROWSE {
            get {
                return ResourceManager.GetString("LABEL_BROWSE", resourceCulture);
            }
        }
        
        public static string LABEL_CHOOSE_SERVER {
            get {
                return ResourceManager.GetString("LABEL_CHOOSE_SERVER", resourceCulture);
            }
        }
        
        public static string LABEL_CLAUSE_FINDER {
            get {
                return ResourceManager.GetString("LABEL_CLAUSE_FINDER", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHOR_SHARE {
            get {
                return ResourceManager.GetString("LABEL_COAUTHOR_SHARE", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHOR_STOP {
            get {
                return ResourceManager.GetString("LABEL_COAUTHOR_STOP", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHOR_SYNC {
            get {
                return ResourceManager.GetString("LABEL_COAUTHOR_SYNC", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHOR_UNLOCK {
            get {
                return ResourceManager.GetString("LABEL_COAUTHOR_UNLOCK", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHOR_VERSIONHISTORY {
            get {
                return ResourceManager.GetString("LABEL_COAUTHOR_VERSIONHISTORY", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHOR_WORKLIST {
            get {
                return ResourceManager.GetString("LABEL_COAUTHOR_WORKLIST", resourceCulture);
            }
        }
        
        public static string LABEL_COAUTHORING {
            get {
                return ResourceManager.GetString("LABEL_COAUTHORING", resourceCulture);
            }
        }
        
        public static string LABEL_COMBINE {
            get {
                return ResourceManager.GetString("LABEL_COMBINE", resourceCulture);
            }
        }
        
        public static string LABEL_COMPARE {
            get {
                return ResourceManager.GetString("LABEL_COMPARE", resourceCulture);
            }
        }
        
        public static string LABEL_COMPAREMERGE {
            get {
                return ResourceManager.GetString("LABEL_COMPAREMERGE", resourceCulture);
            }
        }
        
        public static string LABEL_CONNECT {
            get {
                return ResourceManager.GetString("LABEL_CONNECT", resourceCulture);
            }
        }
        
        public static string LABEL_COPY_LINK {
            get {
                return ResourceManager.GetString("LABEL_COPY_LINK", resourceCulture);
            }
        }
        
        public static string LABEL_COPY2 {
            get {
                return ResourceManager.GetString("LABEL_COPY2", resourceCulture);
            }
        }
        
        public static string LABEL_DOCACTIVITIES {
            get {
                return ResourceManager.GetString("LABEL_DOCACTIVITIES", resourceCulture);
            }
        }
        
        public static string LABEL_EDITLINKS {
            get {
                return ResourceManager.GetString("LABEL_EDITLINKS", resourceCulture);
            }
        }
        
        public static string LABEL_EDITLINKSTOFILES {
            get {
                return ResourceManager.GetString("LABEL_EDITLINKSTOFILES", resourceCulture);
            }
        }
        
        public static string LABEL_EDITPROFILE {
            get {
                return ResourceManager.GetString("LABEL_EDITPROFILE", resourceCulture);
            }
        }
        
        public static string LABEL_EMAIL {
            get {
                return ResourceManager.GetString("LABEL_EMAIL", resourceCulture);
            }
        }
        
        public static string LABEL_GODRIVE {
            get {
                return ResourceManager.GetString("LABEL_GODRIVE", resourceCulture);
            }
        }
        
        public static string LABEL_GROUPOPTIONS {
            get {
                return ResourceManager.GetString("LABEL_GROUPOPTIONS", resourceCulture);
            }
        }
        
        public static string LABEL_HELP {
            get {
                return ResourceManager.GetString("LABEL_HELP", resourceCulture);
            }
        }
        
        public static string LABEL_HYPERLINK {
            get {
                return ResourceManager.GetString("LABEL_HYPERLINK", resourceCulture);
            }
        }
        
        public static string LABEL_IMAN_WORKSITESAVE {
            get {
                return ResourceManager.GetString("LABEL_IMAN_WORKSITESAVE", resourceCulture);
            }
        }
        
        public static string LABEL_IMAN_WORKSITESAVEASVER {
            get {
                return ResourceManager.GetString("LABEL_IMAN_WORKSITESAVEASVER", resourceCulture);
            }
        }
        
        public static string LABEL_IMAN_WORKSITESOPEN {
            get {
                return ResourceManager.GetString("LABEL_IMAN_WORKSITESOPEN", resourceCulture);
            }
        }
        
        public static string LABEL_IMPORTLINKS {
            get {
                return ResourceManager.GetString("LABEL_IMPORTLINKS", resourceCulture);
            }
        }
        
        public static string LABEL_INSERT {
            get {
                return ResourceManager.GetString("LABEL_INSERT", resourceCulture);
            }
        }
        
        public static string LABEL_INSERT_LINK2 {
            get {
                return ResourceManager.GetString("LABEL_INSERT_LINK2", resourceCulture);
            }
        }
        
        public static string LABEL_INSERT_LOCAL_LINK {
            get {
                return ResourceManager.GetString("LABEL_INSERT_LOCAL_LINK", resourceCulture);
            }
        }
        
        public static string LABEL_INSERT_PICTURE {
            get {
                return ResourceManager.GetString("LABEL_INSERT_PICTURE", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTFIELD {
            get {
                return ResourceManager.GetString("LABEL_INSERTFIELD", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTFIELD_ALL {
            get {
                return ResourceManager.GetString("LABEL_INSERTFIELD_ALL", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTFIELD_POPULAR {
            get {
                return ResourceManager.GetString("LABEL_INSERTFIELD_POPULAR", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTFILE {
            get {
                return ResourceManager.GetString("LABEL_INSERTFILE", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTFOOTER {
            get {
                return ResourceManager.GetString("LABEL_INSERTFOOTER", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTHYPERLINK {
            get {
                return ResourceManager.GetString("LABEL_INSERTHYPERLINK", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTLINK {
            get {
                return ResourceManager.GetString("LABEL_INSERTLINK", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTLINKASICON {
            get {
                return ResourceManager.GetString("LABEL_INSERTLINKASICON", resourceCulture);
            }
        }
        
        public static string LABEL_INSERTPICTURE {
            get {
                return ResourceManager.GetString("LABEL_INSERTPICTURE", resourceCulture);
            }
        }
        
        public static string LABEL_LABELCHANGESWITH {
            get {
                return ResourceManager.GetString("LABEL_LABELCHANGESWITH", resourceCulture);
            }
        }
        
        public static string LABEL_LINK_ASICON {
            get {
                return ResourceManager.GetString("LABEL_LINK_ASICON", resourceCulture);
            }
        }
        
        public static string LABEL_LINK_LOCAL_FILE_AS_ICON {
            get {
                return ResourceManager.GetString("LABEL_LINK_LOCAL_FILE_AS_ICON", resourceCulture);
            }
        }
        
        public static string LABEL_LINK2 {
            get {
                return ResourceManager.GetString("LABEL_LINK2", resourceCulture);
            }
        }
        
        public static string LABEL_LOCALOPEN {
            get {
                return ResourceManager.GetString("LABEL_LOCALOPEN", resourceCulture);
            }
        }
        
        public static string LABEL_LOCALSAVEAS {
            get {
                return ResourceManager.GetString("LABEL_LOCALSAVEAS", resourceCulture);
            }
        }
        
        public static string LABEL_MAILINGS {
            get {
                return ResourceManager.GetString("LABEL_MAILINGS", resourceCulture);
            }
        }
        
        public static string LABEL_MAILMERGE {
            get {
                return ResourceManager.GetString("LABEL_MAILMERGE", resourceCulture);
            }
        }
        
        public static string LABEL_MANAGEDOC {
            get {
                return ResourceManager.GetString("LABEL_MANAGEDOC", resourceCulture);
            }
        }
        
        public static string LABEL_MANAGEDOC_GROUP {
            get {
                return ResourceManager.GetString("LABEL_MANAGEDOC_GROUP", resourceCulture);
            }
        }
        
        public static string LABEL_MANAGEDOC_LABEL {
            get {
                return ResourceManager.GetString("LABEL_MANAGEDOC_LABEL", resourceCulture);
            }
        }
        
        public static string LABEL_MENUOPTIONS {
            get {
                return ResourceManager.GetString("LABEL_MENUOPTIONS", resourceCulture);
            }
        }
        
        public static string LABEL_NEW_DOCUMENT {
            get {
                return ResourceManager.GetString("LABEL_NEW_DOCUMENT", resourceCulture);
            }
        }
        
        public static string LABEL_NEW_VERSION {
            get {
                return ResourceManager.GetString("LABEL_NEW_VERSION", resourceCulture);
            }
        }
        
        public static string LABEL_OFFLINE {
            get {
                return ResourceManager.GetString("LABEL_OFFLINE", resourceCulture);
            }
        }
        
        public static string LABEL_OPENSAVE {
            get {
                return ResourceManager.GetString("LABEL_OPENSAVE", resourceCulture);
            }
        }
        
        public static string LABEL_OPTIONS {
            get {
                return ResourceManager.GetString("LABEL_OPTIONS", resourceCulture);
            }
        }
        
        public static string LABEL_PROPERTIES {
            get {
                return ResourceManager.GetString("LABEL_PROPERTIES", resourceCulture);
            }
        }
        
        public static string LABEL_REGISTER_UNREGISTER {
            get {
                return ResourceManager.GetString("LABEL_REGISTER_UNREGISTER", resourceCulture);
            }
        }
        
        public static string LABEL_REPLACELINKS {
            get {
                return ResourceManager.GetString("LABEL_REPLACELINKS", resourceCulture);
            }
        }
        
        public static string LABEL_REPLACELINKS1 {
            get {
                return ResourceManager.GetString("LABEL_REPLACELINKS1", resourceCulture);
            }
        }
        
        public static string LABEL_RESEARCH {
            get {
                return ResourceManager.GetString("LABEL_RESEARCH", resourceCulture);
            }
        }
        
        public static string LABEL_SAVE_N_SYNC {
            get {
                return ResourceManager.GetString("LABEL_SAVE_N_SYNC", resourceCulture);
            }
        }
        
        public static string LABEL_SAVEASPDFOPTIONS {
            get {
                return ResourceManager.GetString("LABEL_SAVEASPDFOPTIONS", resourceCulture);
            }
        }
        
        public static string LABEL_SEARCHWS {
            get {
                return ResourceManager.GetString("LABEL_SEARCHWS", resourceCulture);
            }
        }
        
        public static string LABEL_SENDASLINK {
            get {
                return ResourceManager.GetString("LABEL_SENDASLINK", resourceCulture);
            }
        }
        
        public static string LABEL_SENDASPDF {
            get {
                return ResourceManager.GetString("LABEL_SENDASPDF", resourceCulture);
            }
        }

        public static string LABEL_SENDCOPY {
            get {
                return ResourceManager.GetString("LABEL_SENDCOPY", resourceCulture);
            }
        }
        
        public static string LABEL_SENDLINK {
            get {
                return ResourceManager.GetString("LABEL_SENDLINK", resourceCulture);
            }
        }
        
        public static string LABEL_SHARE {
            get {
                return ResourceManager.GetString("LABEL_SHARE", resourceCulture);
            }
        }
        
        public static string LABEL_SWITCH_ING_MODE {
            get {
                return ResourceManager.GetString("LABEL_SWITCH_ING_MODE", resourceCulture);
            }
        }
        
        public static string LABEL_SYNC_OFFLINE {
            get {
                return ResourceManager.GetString("LABEL_SYNC_OFFLINE", resourceCulture);
            }
        }
        
        public static string LABEL_UNDOCHECKOUT {
            get {
                return ResourceManager.GetString("LABEL_UNDOCHECKOUT", resourceCulture);
            }
        }
        
        public static string LABEL_VERSIONS {
            get {
                return ResourceManager.GetString("LABEL_VERSIONS", resourceCulture);
            }
        }
        
        public static string LABEL_VERSIONS1 {
            get {
                return ResourceManager.GetString("LABEL_VERSIONS1", resourceCulture);
            }
        }
        
        public static string LABEL_WORKSITEOPEN {
            get {
                return ResourceManager.GetString("LABEL_WORKSITEOPEN", resourceCulture);
            }
        }
        
        public static string LABEL_WORKSITEOPEN2 {
            get {
                return ResourceManager.GetString("LABEL_WORKSITEOPEN2", resourceCulture);
            }
        }
        
        public static string LABEL_WORKSITESAVE {
            get {
                return ResourceManager.GetString("LABEL_WORKSITESAVE", resourceCulture);
            }
        }
        
        public static string LABEL_WORKSITESAVE2 {
            get {
                return ResourceManager.GetString("LABEL_WORKSITESAVE2", resourceCulture);
            }
        }
        
        public static string LABEL_WORKSITESAVEAS {
            get {
                return ResourceManager.GetString("LABEL_WORKSITESAVEAS", resourceCulture);
            }
        }
        
        public static string LABEL_WORKSITESAVEASVER {
            get {
                return ResourceManager.GetString("LABEL_WORKSITESAVEASVER", resourceCulture);
            }
        }
        
        public static string LABEL_WSSAVEAS_EXCEL {
            get {
                return ResourceManager.GetString("LABEL_WSSAVEAS_EXCEL", resourceCulture);
            }
        }
        
        public static string LABEL_WSSAVEAS_PPT {
            get {
                return ResourceManager.GetString("LABEL_WSSAVEAS_PPT", resourceCulture);
            }
        }
        
        public static string LABEL_WSSAVEAS_WORD {
            get {
                return ResourceManager.GetString("LABEL_WSSAVEAS_WORD", resourceCulture);
            }
        }
        
        public static string labelAbout {
            get {
                return ResourceManager.GetString("labelAbout", resourceCulture);
            }
        }
        
        public static string labelAddToFilingLocations {
            get {
                return ResourceManager.GetString("labelAddToFilingLocations", resourceCulture);
            }
        }
        
        public static string labelAnyLanguages {
            get {
                return ResourceManager.GetString("labelAnyLanguages", resourceCulture);
            }
        }
        
        public static string labelAttachments {
            get {
                return ResourceManager.GetString("labelAttachments", resourceCulture);
            }
        }
        
        public static string labelAuditAttachFile {
            get {
                return ResourceManager.GetString("labelAuditAttachFile", resourceCulture);
            }
        }
        
        public static string labelAuditAttachLink {
            get {
                return ResourceManager.GetString("labelAuditAttachLink", resourceCulture);
            }
        }
        
        public static string labelAuditAttachLinkandFile {
            get {
                return ResourceManager.GetString("labelAuditAttachLinkandFile", resourceCulture);
            }
        }
        
        public static string labelBrowse {
            get {
                return ResourceManager.GetString("labelBrowse", resourceCulture);
            }
        }
        
        public static string labelBrowse2 {
            get {
                return ResourceManager.GetString("labelBrowse2", resourceCulture);
            }
        }
        
        public static string labelBrowseAndFile {
            get {
                return ResourceManager.GetString("labelBrowseAndFile", resourceCulture);
            }
        }
        
        public static string labelBrowseAndFileEllipsis {
            get {
                return ResourceManager.GetString("labelBrowseAndFileEllipsis", resourceCulture);
            }
        }
        
        public static string labelBrowseAndFileText {
            get {
                return ResourceManager.GetString("labelBrowseAndFileText", resourceCulture);
            }
        }
        
        public static string labelBrowseAndSelect {
            get {
                return ResourceManager.GetString("labelBrowseAndSelect", resourceCulture);
            }
        }
        
        public static string labelBrowsedLocation {
            get {
                return ResourceManager.GetString("labelBrowsedLocation", resourceCulture);
            }
        }
        
        public static string labelCancel {
            get {
                return ResourceManager.GetString("labelCancel", resourceCulture);
            }
        }
        
        public static string labelChineseLanguage {
            get {
                return ResourceManager.GetString("labelChineseLanguage", resourceCulture);
            }
        }
        
        public static string labelChooseLocations {
            get {
                return ResourceManager.GetString("labelChooseLocations", resourceCulture);
            }
        }
        
        public static string labelClient {
            get {
                return ResourceManager.GetString("labelClient", resourceCulture);
            }
        }
        
        public static string labelClientMatter {
            get {
                return ResourceManager.GetString("labelClientMatter", resourceCulture);
            }
        }
        
        public static string labelClientNoHotKey {
            get {
                return ResourceManager.GetString("labelClientNoHotKey", resourceCulture);
            }
        }
        
        public static string labelClose {
            get {
                return ResourceManager.GetString("labelClose", resourceCulture);
            }
        }
        
        public static string labelConnect {
            get {
                return ResourceManager.GetString("labelConnect", resourceCulture);
            }
        }
        
        public static string labelCopyTodaldaTia {
            get {
                return ResourceManager.GetString("labelCopyTodaldaTia", resourceCulture);
            }
        }
        
        public static string labelDelete {
            get {
                return ResourceManager.GetString("labelDelete", resourceCulture);
            }
        }
        
        public static string LabelDeleteLinkFolderPrompt {
            get {
                return ResourceManager.GetString("LabelDeleteLinkFolderPrompt", resourceCulture);
            }
        }
        
        public static string labelEditLinkSettings {
            get {
                return ResourceManager.GetString("labelEditLinkSettings", resourceCulture);
            }
        }
        
        public static string labelEllipsis {
            get {
                return ResourceManager.GetString("labelEllipsis", resourceCulture);
            }
        }
    }
}
