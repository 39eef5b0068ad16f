using System;
using System.Collections.Generic;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Key Value names and types 
    /// </summary>
    public static class iKeyVal
    {
        // Key names and value types
        public const string NAME_VALUE_INSTALLPATH = "Path";
        /// <summary>
        /// These are public const fields, so their text is copied into every assembly that
        /// references them when that assembly is compiled. Changing a value here reaches another
        /// assembly only after it is rebuilt.
        /// </summary>
        public const string NAME_FILE_WORKING_PATH = "Recent";
        /// <summary>
        /// This is a separate key from VALUE_POWERPOINT_DEFAULT_SAVEFORMAT ("DefaultFormat").
        /// </summary>
        public const string NAME_FILEFORMAT = "DefaultFileFormat";
        public const string NAME_FILE_CACHE_PATH = "Cache";
        public const string NAME_FILE_VIEW_PATH = "View";
        public const string NAME_COMMON = "Common";
        public const string NAME_TEMPLATES = "Templates";

        /// <summary>
        /// These four names hold each application's open-filter setting. The Project filter name,
        /// VALUE_MSPROJECT_DOCUMENTOPENFILTER, is declared further down with the other value names.
        /// </summary>
        public const string VALUE_WORD_DOCUMENTOPENFILTER = "WordDocumentOpenFilter";
        public const string VALUE_EXCEL_DOCUMENTOPENFILTER = "ExcelDocumentOpenFilter";
        public const string VALUE_POWERPOINT_DOCUMENTOPENFILTER = "PowerPointDocumentOpenFilter";
        public const string VALUE_VISIO_DOCUMENTOPENFILTER = "VisioDocumentOpenFilter";

        // common file names
        public const string CONFIG_FILE = "iManWork.config";
        /// <summary>
        /// This is the backup name that goes with CONFIG_FILE. Keep the two names paired if either
        /// one is renamed.
        /// </summary>
        public const string CONFIG_FILE_BK = "iManWorkBK.config";
        public const string AVAILABLE_SERVERS = "iManServers.config";
        public const string TYPEMAPPING_CONFIG_FILE = "typeMapping.config";
        public const string OPTION_CONFIG_FILE = "iwOfficeAddinsConfig.xml";
        public const string WORK_OPTIONS_FILE = "imWorkOptions.xml";
        /// <summary>
        /// This must stay equal to WORK_OPTIONS_FILE without its ".xml" suffix. The two are
        /// separate literals, so renaming the file means editing both.
        /// </summary>
        public const string WORK_OPTIONS_FILE_NO_EXT = "imWorkOptions";
        public const string WORK_SERVER_MIGRATION_FILE = "imServerMigration.json";


        /// <summary>
        /// Contains list of all powerpoint file extensions that daldaTia Work can open
        /// </summary>
        public const string PPT_ALLFILE_EXTENSIONS = "pptx,ppt,pptm,ppsx,pps,ppsm,potx,pot,potm,odp";

        /// <summary>
        /// Contains powerpoint presentation extensions that daldaTia Work can open
        /// </summary>
        public const string PPT_PRESENTATION_EXTENSIONS = "pptx,ppt,pptm,ppsx,pps,ppsm";

        /// <summary>
        /// Contains powerpoint template extensions that daldaTia Work can open
        /// </summary>
        public const string PPT_TEMPLATES_EXTENSIONS = "pot,potx,potm";

        /// <summary>
        /// Contains powerpoint outline extensions that daldaTia Work can open
        /// </summary>
        public const string PPT_ALL_OUTLINES_EXTENSIONS = "txt,rtf,docx,docm,doc,wpd";

        /// <summary>
        /// Contains powerpoint add-in extensions that daldaTia Work can open
        /// </summary>
        public const string PPT_ADDIN_EXTENSIONS = "ppam,ppa";

        /// <summary>
        /// Open-document powerpoint file type (can only be checked out)
        /// </summary>
        public const string PPT_OPENDOC_PRES_EXTENSIONS = "odp";

        /// <summary>
        /// Every extension list is one comma-separated string with no dots and no spaces, for
        /// example "docx,docm,...". Splitting it on ',' gives bare extensions, so compare against a
        /// file's extension only after its leading '.' is removed. htm, html, mht, mhtml and xml
        /// also appear in the Excel list, so these extensions alone cannot tell which application a
        /// file belongs to.
        /// </summary>
        public const string WD_ALL_FILES_EXTENSIONS = "docx,docm,dotx,dotm,doc,dot,htm,html,rtf,mht,mhtml,xml,odt";
        /// <summary>
        /// Each of these entries is also in WD_ALL_FILES_EXTENSIONS. If a template type is added
        /// here but not there, a check against the full list will reject it.
        /// </summary>
        public const string WD_ALL_TEMPLATES_EXTENSIONS = "dotx,dotm,dot";
        /// <summary>
        /// The single-extension constants below are bare names without a dot, in the same form as
        /// the entries of the comma lists. They can be compared directly with a split entry.
        /// </summary>
        public const string WD_MACRO_DOC_EXTENSION = "docm";
        public const string WD_WORDX_EXTENSION = "docx";
        public const string WD_XML_EXTENSION = "xml";
        public const string WD_97_2003_DOC_EXTENSION = "doc";

        /// <summary>
        /// Contains excel file extensions daldaTia Work can open
        /// </summary>
        public const string XL_ALL_FILES_EXTENSIONS = "xlsx,xlsm,xlsb,xlam,xltx,xltm,xls,xlt,htm,html,mht,mhtml,xml,xla,xlm,xlw,odc,ods";

        /// <summary>
        /// Contains excel sheet extensions daldaTia Work can open
        /// </summary>
        public const string XL_EXCEL_FILES_EXTENSIONS = "xlsx,xlsm,xlsb,xlam,xltx,xltm,xls,xla,xlt,xlm,xlw";

        /// <summary>
        /// Contains excel add-in extensions daldaTia Work can open
        /// </summary>
        public const string XL_ADDIN_EXTENSIONS = "xlam,xla,xll";

        /// <summary>
        /// Contains excel template extensions daldaTia Work can open
        /// </summary>
        public const string XL_TEMPLATES_EXTENSIONS = "xltx,xltm,xlt";

        /// <summary>
        /// Contains excel text extensions daldaTia Work can open
        /// </summary>
        public const string XL_TEXT_FILES_EXTENSIONS = "prn,txt,csv";

        /// <summary>
        /// list of extensions of all visio files the can be opened
        /// </summary>
        public const string VIS_ALL_FILES_EXTENSIONS = "vsdx,vsdm,vsd,vdx,vssx,vssm,vss,vsx,vstx,vstm,vst,vtx,vsw,vdw";
        /// <summary>
        /// List of extensions of all visio files that can be opened as copy
        /// </summary>
        public const string VIS_ALL_OPEN_AS_COPY_EXTENSIONS = "svg,svgz,dwg,dxf,emz,emf,gif,jpg,jpeg,png,tif,tiff,bmp,dib,wmf";

        /// <summary>
        /// extensions of all drawings
        /// </summary>
        public const string VIS_DRAWING_EXTENSIONS = "vsdx,vsdm,vsd,vdx";

        /// <summary>
        /// extensions of all the stencils
        /// </summary>
        public const string VIS_STENCIL_EXTENSIONS = "vssx,vssm,vss,vsx";

        /// <summary>
        /// extensions of all the templates
        /// </summary>
        public const string VIS_TEMPLATES_EXTENSIONS = "vstx,vstm,vst,vtx";

        // Microsoft Project Handlers
        #region Project extensions
        /// <summary>
        /// list of extensions of all project files and templates that the can be opened
        /// </summary>
        public const string PROJ_ALL_FILES_EXTENSIONS = "mpp,mpt";
        /// <summary>
        /// extensions of all Project schedule files that the can be opened
        /// </summary>
        public const string PROJ_MPP_EXTENSIONS = "mpp";
        /// <summary>
        /// extensions of all Project templates
        /// </summary>
        public const string PROJ_TEMPLATES_EXTENSIONS = "mpt";

        /// <summary>
        /// extensions of files allowed to import into mpp file
        /// </summary>
        public const string PROJ_XLSX_EXTENSION = "xlsx";

        /// <summary>
        /// extensions of files allowed to import into mpp file
        /// </summary>
        public const string PROJ_XLSB_EXTENSION = "xlsb";

        /// <summary>
        /// extensions of files allowed to import into mpp file
        /// </summary>
        public const string PROJ_XLS_EXTENSION = "xls";

        /// <summary>
        /// extensions of files allowed to import into mpp file
        /// </summary>
        public const string PROJ_TXT_EXTENSION = "txt";

        /// <summary>
        /// extensions of files allowed to import into mpp file
        /// </summary>
        public const string PROJ_CSV_EXTENSION = "csv";
        #endregion

        #region pdf extensions
        /// <summary>
        /// PDF has a single extension, so this is a plain name rather than a comma list. It can
        /// still be split on ',' the same way and yields one entry.
        /// </summary>
        public const string PDF_EXT = "pdf";

        /// <summary>
        /// list of extensions of all Illustrator files that the can be opened
        /// </summary>
        public const string ADOBE_ILLUSTRATOR_EXTENSIONS = "ai";

        /// <summary>
        /// list of extensions of all bitmap files that the can be opened
        /// </summary>
        public const string BITMAP_EXTENSIONS = "bmp";

        /// <summary>
        /// list of extensions of all email files that the can be opened
        /// </summary>
        public const string EMAIL_EXTENSIONS = "eml";

        /// <summary>
        /// list of extensions of all gif files that the can be opened
        /// </summary>
        public const string GIF_EXTENSIONS = "gif";

        /// <summary>
        /// list of extensions of all Jpeg files that the can be opened
        /// </summary>
        public const string JPEG_EXTENSIONS = "jpg,jpeg";

        /// <summary>
        /// list of extensions of all png files that the can be opened
        /// </summary>
        public const string PNG_EXTENSIONS = "png";

        /// <summary>
        /// list of extensions of all Photoshop files that the can be opened
        /// </summary>
        public const string PSD_EXTENSIONS = "psd";

        /// <summary>
        /// list of extensions of all zip files that the can be opened
        /// </summary>
        public const string ZIP_EXTENSIONS = "zip";
        #endregion

        // Miscellaneous info
        public const string DALDATIA_LINK = "daldaTiaLink";
        /// <summary>
        /// The name is lower case with underscores, unlike the other keys in this class. Match it
        /// exactly as written.
        /// </summary>
        public const string NEW_CHECKOUT_PATH = "new_checkout_path";

        // keys in 2009 installer
        public const string NAME_ALWAYS_MAKE_EMAILS_PVT = "AlwaysPrivateForEmails";
        public const string NAME_DELAYEDLOGIN = "DelayedLogin";
        public const string NAME_INTEGRATION = "INTEGRATION";

        // Key values in 2009 installer
        public const string NAME_VALUE_ACROBATPATH = "AcrobatPath";
        /// <summary>
        /// Only the key name for this switch is defined here. How its stored value is read is not
        /// set by this class.
        /// </summary>
        public const string NAME_VALUE_ALLOWOFFLINESYNC = "AllowOfflineSync";
        public const string NAME_VALUE_AUTOFADEINTERVAL = "AutoFadeInterval";
        public const string NAME_VALUE_AUTOLOGIN = "AutoLogin";
        public const string NAME_VALUE_DEBUGLOG = "DebugLog";
        /// <summary>
        /// The constant name says sync action, but the key text is
        /// "OffSiteDefaultConflictResolution". Search for the key text, not the constant name, when
        /// tracing the stored setting.
        /// </summary>
        public const string NAME_VALUE_DEFAULTSYNCACTION = "OffSiteDefaultConflictResolution";
        public const string NAME_VALUE_DEFAULTTOALLDB = "DefaulttoAllDB";
        public const string NAME_VALUE_DIAGNOSIS = "Diagnosis";
        /// <summary>
        /// This value holds a configuration file name. The fixed file names used elsewhere are the
        /// constants in the "common file names" group.
        /// </summary>
        public const string NAME_VALUE_INT_CONFIGFILE = "IntegrationConfigFile";
        /// <summary>
        /// LastLocX and LastLocY are separate keys, so each coordinate is stored and read on its
        /// own.
        /// </summary>
        public const string NAME_VALUE_LASTLOCX = "LastLocX";
        public const string NAME_VALUE_LASTLOCY = "LastLocY";
        public const string NAME_VALUE_LOGGING = "Logging";
        public const string NAME_VALUE_OFFICEPATH = "iOfficePath";
        public const string NAME_VALUE_OPENCMD = "OpenCommand";
        public const string NAME_VALUE_PASSWORD = "Password";
        public const string NAME_VALUE_PROMPT_FOR_CONNECTMODE = "PromptUserForSpecifiedConnectMode";
        public const string NAME_VALUE_QUERYPLACEHOLDER = "QueryPlaceholder";
        public const string NAME_VALUE_RESTRICT_DESC = "RestrictLeadingWildcardDescriptionSearch";
        /// <summary>
        /// This is the same key as VALUE_RESTRICT_DESC with "WS" appended, so the two settings are
        /// stored independently.
        /// </summary>
        public const string NAME_VALUE_RESTRICT_DESC_WS = "RestrictLeadingWildcardDescriptionSearchWS";
        public const string NAME_VALUE_SELFSHUTDOWN = "SelfShutdown";
        public const string NAME_VALUE_SERVERNAME = "ServerName";
        /// <summary>
        /// The key contains a space ("Service Port"). Any lookup must use this exact text, so
        /// trimming or removing spaces would produce a different key.
        /// </summary>
        public const string NAME_VALUE_SERVICEPORT = "Service Port";
        public const string NAME_VALUE_SIMULATION = "Simulation";
        public const string NAME_VALUE_TRUSTEDLOGIN = "TrustedLogin";
        public const string NAME_VALUE_UNISEARCHURL = "UniversalSearchURL";
        public const string NAME_VALUE_USERID = "UserId";
        public const string NAME_VALUE_USERLOG = "UserLog";
        /// <summary>
        /// This string is identical to the one held by VALUE_USESQUAREBRACKETSINTITLE, so both
        /// constants read and write the same setting. If either literal is edited alone, the two
        /// names will silently point at different keys.
        /// </summary>
        public const string NAME_VALUE_USESQUAREBRACKETINTITLE = "Use Square Brackets in Title";
        public const string NAME_VALUE_USE_FOLDER_SECURITY = "UseFolderSecurity";

        // version editing
        public const string NAME_VERSION_EDITING = "Version Editing";

        // PORTABLE DIRECTORY ALSO CALLED PORTABLE DATABASE in folder settings
        public const string NAME_PORTABLE_DIRECTORY = "PORTABLE_DIRECTORY";
        /// <summary>
        /// The value name is kept with the portable directory setting above, not with the other
        /// common value names further down.
        /// </summary>
        public const string VALUENAME_DISABLE2007REPLACEORIGINAL = "Disable2007ReplaceOriginal";

        // Other common Value names
        public const string VALUE_ACCESSIILITY = "Accessibility";
        /// <summary>
        /// The constant name suggests all versions, but the stored key is just "Versions".
        /// </summary>
        public const string VALUE_ALL_VERSIONS = "Versions";
        public const string VALUE_ALWAYSUPLOADNEWDOCUMENTS = "AlwaysUploadNewDocuments";
        public const string VALUE_ALWAYSUPLOADONREPLACEORIGINAL = "AlwaysUploadOnReplaceOriginal";
        public const string VALUE_ALWAYS_SORT_WORKLIST_BYEDITDATE = "AlwaysSortWorkListbyEditDate";
        /// <summary>
        /// Only the key name for this mode switch is defined here.
        /// </summary>
        public const string VALUE_COLLABORATIVE_MODE_SWITCH = "CollaborativeModeSwitch";
        public const string VALUE_CORPORATE_MODE = "Corporate";
        public const string VALUE_DEFAULTSAVEASOPTION = "Default SaveAs Option";
        public const string VALUE_DEL_LOCAL_FILE_IMPORT = "DeleteLocalFilesAfterImport";
        public const string VALUE_DISABLE_NO_BUTTON = "Disable No Button";
        public const string VALUE_DONOT_USE_WILDCARDS_SEARCH_DESC = "Do not use wild cards";
        /// <summary>
        /// These ECHO_* names are upper case with underscores, unlike most keys here. They must be
        /// used exactly as written.
        /// </summary>
        public const string VALUE_ECHO_DIRECTORY = "ECHO_DIRECTORY";
        public const string VALUE_ECHO_DRIVE = "ECHO_DRIVE";
        public const string VALUE_ECHO_MODIFIED = "ECHO_MODIFIED";
        public const string VALUE_ECHO_SIZE = "ECHO_SIZE";
        public const string VALUE_ENABLEEXCELPRINTLOGGING = "EnableExcelPrintLogging";
        public const string VALUE_ENABLEPOWERPOINTPRINTLOGGING = "EnablePowerPointPrintLogging";
        public const string VALUE_ENABLETWOWAYRELATION = "EnableTwoWayRelation";
        public const string VALUE_ENABLEWORDPRINTLOGGING = "EnableWordPrintLogging";
        public const string VALUE_ENABLE_COST_RECOVERY = "Enable Cost Recovery";
        public const string VALUE_ENABLE_MCC = "EnableMCC";
        public const string VALUE_ENABLE_OLE_LINKING_SUPPORT = "Enable OLE linking support";
        public const string VALUE_ENABLE_SAVEASNEWVERSION = "SaveAsNewVersion";
        public const string VALUE_ENHANCEDAPPLICATIONOPEN = "EnhancedApplicationIntegrationOpen";
        public const string VALUE_ENHANCEDAPPLICATIONSAVE = "EnhancedApplicationIntegrationSave";
        public const string VALUE_EXCEL_APPLICATION_TYPE = "ExcelApplicationType";
        public const string VALUE_GUI_MODE = "GUIMode";
        /// <summary>
        /// The key contains spaces, the same as "Service Port" in NAME_VALUE_SERVICEPORT. The two
        /// are separate keys.
        /// </summary>
        public const string VALUE_HOSTED_DM_SERVICE_PORT = "Hosted DM ServicePort";
        public const string VALUE_LEGAL_BLACKLINE = "Legal Blackline";
        /// <summary>
        /// LOCALOPEN and LOCALSAVEAS are upper case with no separator. Keep that exact form when
        /// matching.
        /// </summary>
        public const string VALUE_LOCAL_OPEN = "LOCALOPEN";
        public const string VALUE_LOCAL_PATH = "LocalPath";
        public const string VALUE_LOCAL_SAVE_AS = "LOCALSAVEAS";
        public const string VALUE_LOCAL_SERVER = "Local";
        public const string VALUE_MAIL_LOCAL_ATTACHMENT = "Mail Local Attachment";
        public const string VALUE_MAINTAINCOMPATIBILITYWITH97AND2003 = "MaintainCompatibilityWith97And2003";
        /// <summary>
        /// The mail-merge keys share the "MM-" prefix. The hyphen is part of each key.
        /// </summary>
        public const string VALUE_MAIN_MAILMERGE = "MM-Main";
        /// <summary>
        /// Only the key name is defined here. Its allowed range is not set by this class.
        /// </summary>
        public const string VALUE_MAXIMUMMATTERWORKLIST = "MaximumMatterWorklistItems";
        /// <summary>
        /// This is the non-search counterpart of VALUE_MAXROWS_SEARCH, stored under a differently
        /// styled name.
        /// </summary>
        public const string VALUE_MAXROWS_NONSEARCH = "MaxRowsNonSearch";
        /// <summary>
        /// The search row limit is stored under "Maximum Rows", and the non-search limit under the
        /// unrelated name "MaxRowsNonSearch". The two key names do not follow one pattern.
        /// </summary>
        public const string VALUE_MAXROWS_SEARCH = "Maximum Rows";
        /// <summary>
        /// Only the key name is defined here. Its allowed range is not set by this class.
        /// </summary>
        public const string VALUE_MAX_RECENT_FILE_DESC_LENGTH = "MaxRecentFileDescriptionLength";
        public const string VALUE_MM_SELECT_DATAHEADER = "MM-DataHeader";
        public const string VALUE_MM_SELECT_MAIN = "MM-SelectMain";
        /// <summary>
        /// This is the Project counterpart of the per-application open-filter names declared near
        /// the top of the class.
        /// </summary>
        public const string VALUE_MSPROJECT_DOCUMENTOPENFILTER = "MSProjectDocumentOpenFilter";
        public const string VALUE_MULTIPLE_SERVERS = "MultipleServers";
        public const string VALUE_NOT_FILTER_OCR_COMPARE = "Do not filter OcrCompare";
        /// <summary>
        /// The value is upper case. Wherever it is compared with ordinal, case-sensitive string
        /// methods, "Default" will not match.
        /// </summary>
        public const string VALUE_ODMA32_DEFAULT = "DEFAULT";
        /// <summary>
        /// The key is a phrase with spaces, "Is OffSite installed", and must be matched exactly.
        /// </summary>
        public const string VALUE_OFFSITE_INSTALLED = "Is OffSite installed";
        public const string VALUE_OPTIMIZEVERSIONEDITINGUPLOAD = "OptimizeVersionEditingUpload";
        public const string VALUE_PORTABLE_DEFAULT_DB = "Default Database";
        /// <summary>
        /// This follows the same upper-case form as NAME_PORTABLE_DIRECTORY.
        /// </summary>
        public const string VALUE_PORTABLE_DRIVE = "PORTABLE_DRIVE";
        public const string VALUE_POWERPOINT_APPLICATION_TYPE = "PowerPointApplicationType";
        /// <summary>
        /// "DefaultFormat" is a different key from NAME_FILEFORMAT ("DefaultFileFormat"). The names
        /// are close enough to be mixed up, but they do not refer to the same setting.
        /// </summary>
        public const string VALUE_POWERPOINT_DEFAULT_SAVEFORMAT = "DefaultFormat";
        public const string VALUE_PRESERVE_OLD_VERSION = "PreserveOldVersion";
        public const string VALUE_PRINT_PREVIEW_OVERRIDE = "PrintPreviewOverride";
        public const string VALUE_PROJECT_APPLICATION_TYPE = "ProjectApplicationType";
        public const string VALUE_REBUILDTYPEMAP = "ReBuildTypeMap";
        public const string VALUE_REMOVEMERGELINKONCLOSE = "RemoveMergeLinkOnClose";
        public const string VALUE_REPORT_POSSIBLEUNLOCK_ERROR_MESSAGE = "ReportPossibleUnlockErrorMessage";
        public const string VALUE_SEARCHBOXHINTTEXT = "SearchBoxHintText";
        public const string VALUE_SETFOOTER = "SETFOOTER";
        public const string VALUE_SHAPEHOTFIX = "ShapeHotfix";
        public const string VALUE_SHOW_EXCPETIONMESSAGEBOX = "ShowExceptionMessageBox";
        public const string VALUE_SHOW_NRL_IN_EXCEL_MRU = "ShowNrlInExcelFileMRU";
        public const string VALUE_SHOW_NRL_IN_WORD_MRU = "ShowNrlInWordFileMRU";
        /// <summary>
        /// The key is a phrase with spaces and mixed case. It must be matched exactly, including
        /// the word "checkin".
        /// </summary>
        public const string VALUE_SHOW_PROFILE_ON_CHECKIN_NEWVERSION = "Show profile for checkin as newversion";
        public const string VALUE_SHOW_WORKLIST_PER_DATABASE = "ShowWorklistPerDatabase";
        public const string VALUE_TOOLSOPTIONSSAVEAS = "ToolOptionsSaveAs";
        public const string VALUE_USEFORMS_PERDB = "Use Forms Per Database";
        /// <summary>
        /// This duplicates the key text of NAME_VALUE_USESQUAREBRACKETINTITLE. Keep the two
        /// literals identical, or callers using different constant names will stop sharing one
        /// setting.
        /// </summary>
        public const string VALUE_USESQUAREBRACKETSINTITLE = "Use Square Brackets in Title";
        public const string VALUE_USE_HOSTED_DM = "Use Hosted DM";
        public const string VALUE_USE_NEW_IMPORT_COMMAND = "UseNewImportCmd";
        public const string VALUE_VISIO_APPLICATION_TYPE = "VisioApplicationType";
        public const string VALUE_WORD_APPLICATION_TYPE = "WordApplicationType";
        public const string VALUE_WORD_INSERTFILEFILTER = "WordInsertFileFilter";
        public const string VALUE_WS85SP3U1_IMANEXTENSIBILITY_COMPATIBLE = "WS85SP3U1iManExtensibilityCompatible";

        /// <summary>
        /// segment property name for documentId
        /// </summary>
        public const string VALUE_SEGMENT_ID = "ID";

        /// <summary>
        /// segment property name for revisionDate
        /// </summary>
        public const string VALUE_SEGMENT_Date = "Date";
    }
}
