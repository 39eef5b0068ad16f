namespace jalvoTra
{
    /// <summary>
    /// Names shared by the installer and the repair tooling. Some strings appear here more than
    /// once, so if one changes, check its twins too.
    /// </summary>
    public static class WConstants
    {
        public static class Common
        {
            /// <summary>
            /// Holds the same text as RegKey.KEYVALUE_PRODUCT_NAME.
            /// </summary>
            public const string PRODUCT_NAME = "ProductName";

            /// <summary>
            /// Used as the fallback name when no product name can be read.
            /// </summary>
            public const string DEFAULT_PRODUCT_NAME = "daldaTia Work Desktop for Windows";
           
            /// <summary>
            /// Name of a batch file that the tooling creates or runs.
            /// </summary>
            public const string CLEANUP_BAT = "cleanup.bat";

            /// <summary>
            /// The PROGRESS_MAXIMUM
            /// </summary>
            public const int PROGRESS_MAXIMUM = 100;
            
            /// <summary>
            /// The mark filed folder name
            /// </summary>
            public const string MARK_FILE_DIRECTORY = @"mark files";

            /// <summary>
            /// The SXS_REPAIR_TOOL_DIRECTORY
            /// </summary>
            public const string SXS_REPAIR_TOOL_DIRECTORY = @"daldaTia\Work\daldaTiaWorkDesktopforWindows";

            /// <summary>
            /// The SXS_INSTALL  DIRECTORY
            /// </summary>
            public const string SXS_INSTALL_DIRECTORY = @"daldatia\work10";

            /// <summary>
            /// Name of a temporary folder used during Adobe integration.
            /// </summary>
            public const string ADOBE_INTEGRATION_TEMP = "daldaTia_temp";
        }

        /// <summary>
        /// Process names are given without ".exe" and in lower case. This is the form that lookups
        /// by process name expect.
        /// </summary>
        public static class CommonAppName
        {
            /// <summary>
            /// The IW_AGENT
            /// </summary>
            public const string IW_AGENT = @"iwagent";

            /// <summary>
            /// Process name, without extension.
            /// </summary>
            public const string IW_SINGLETON = @"iwsingleton";

            /// <summary>
            /// Process name, without extension.
            /// </summary>
            public const string IW_AGENTBACKGROUND = @"iwagentbackground";

            /// <summary>
            /// The IWL_BACKGROUND
            /// </summary>
            public const string IWL_BACKGROUND = @"iwlbackground";

            /// <summary>
            /// The IW_WCS
            /// </summary>
            public const string IW_WCS = @"iwwcs";

            /// <summary>
            /// The IWLNRL
            /// </summary>
            public const string IWLNRL = @"iwlnrl";
        }

        /// <summary>
        /// Folder names below a base folder. Together they build paths such as "daldaTia\Work\Logs".
        /// </summary>
        public static class DirectoryName
        {
            /// <summary>
            /// The W_COMPANY
            /// </summary>
            public const string W_COMPANY = @"daldaTia";
 
            /// <summary>
            /// The W_PRODUCT
            /// </summary>
            public const string W_PRODUCT = @"Work";
  
            /// <summary>
            /// The W_LOGGING_ROOT
            /// </summary>
            public const string W_LOGGING_ROOT = @"Logs";
        }

        /// <summary>
        /// The EReturnResult
        /// </summary>
        public enum EReturnResult
        {
            /// <summary>
            /// The eSuccess
            /// </summary>
            eSuccess = 0, // ERROR_SUCCESS
            /// <summary>
            /// The eReboot
            /// </summary>
            eReboot = 3010, // ERROR_SUCCESS_REBOOT_REQUIRED
            /// <summary>
            /// The eCanceled
            /// </summary>
            eCanceled = -101, // App aborted
            /// <summary>
            /// The eGeneralError
            /// </summary>
            eGeneralError = -1, // General error
            /// <summary>
            /// The e missing information
            /// </summary>
            eMissingInfo = -100, // Missing info for error handling. This value is for our purpose.
        }

        /// <summary>
        /// Executable names of the integrated applications, without ".exe". Some differ from the
        /// product name, such as winword, powerpnt and acrord32.
        /// </summary>
        public static class IntegratedAppName
        {
            /// <summary>
            /// The acrodobe  reader
            /// </summary>
            public const string ACROBAT_RD = @"acrord32";

            /// <summary>
            /// The acrobat
            /// </summary>
            public const string ACROBAT = @"acrobat";

            /// <summary>
            /// The excel
            /// </summary>
            public const string EXCEL = @"excel";

            /// <summary>
            /// The outlook
            /// </summary>
            public const string OUTLOOK = @"outlook";

            /// <summary>
            /// The power point
            /// </summary>
            public const string POWERPOINT = @"powerpnt";


            /// <summary>
            /// The visio
            /// </summary>
            public const string VISIO = @"visio";

            /// <summary>
            /// The winproj
            /// </summary>
            public const string WINPROJ = @"winproj";


            /// <summary>
            /// The word
            /// </summary>
            public const string WORD = @"winword";
        }

        /// <summary>
        /// Registry paths are relative to a hive that the caller picks. The Wow6432Node variants
        /// hold 32-bit entries on 64-bit Windows.
        /// </summary>
        public static class RegKey
        {
            /// <summary>
            /// The KE y_ UNINSTALL_ WOW6432
            /// </summary>
            public const string KEY_UNINSTALL_WOW6432 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

            /// <summary>
            /// The KE y_ UNINSTALL
            /// </summary>
            public const string KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            /// <summary>
            /// The KEY_INSTALLER_PRODUCTS
            /// </summary>
            public const string KEY_INSTALLER_PRODUCTS = @"Installer\Products";

            /// <summary>
            /// The KEY_INSTALLER_UPGRADECODES
            /// </summary>
            public const string KEY_INSTALLER_UPGRADECODES = @"Installer\UpgradeCodes";

            /// <summary>
            /// The KEY_INSTALLER_FEATURES
            /// </summary>
            public const string KEY_INSTALLER_FEATURES = @"Installer\Features";

            /// <summary>
            /// The key product installer property
            /// </summary>
            public const string KEY_PRODUCT_INSTALL_PROPERTIES = @"Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products";

            /// <summary>
            /// The KEY_INSTALLER_PATH
            /// </summary>
            public const string KEY_INSTALLER_PATH = @"software\daldaTia\Work\10.0\Installer";

             /// <summary>
             /// The key work10 path
             /// </summary>
            public const string KEY_WORK10_PATH = @"software\daldaTia\Work\10.0";

            /// <summary>
            /// The adodbe DC installer key
            /// </summary>
            public const string KEY_ADOBE_DC_INSTALLER = @"Software\Adobe\Adobe Acrobat\DC\Installer";

            /// <summary>
            /// The kay adobe DCW ow6432 installer path
            /// </summary>
            public const string KEY_ADOBE_DCWow6432_INSTALLER = @"Software\Wow6432Node\Adobe\Adobe Acrobat\DC\Installer";
            /// <summary>
            /// the key adobe acroread DC installer setting
            /// </summary>
            public const string KEY_ACROBAT_READER_DC_INSTALLER = @"Software\Adobe\Acrobat Reader\DC\Installer";

            /// <summary>
            /// A relative path, like the other Installer keys.
            /// </summary>
            public const string KEY_CLASS_DEPENDENCIES = @"Installer\Dependencies";

            /// <summary>
            /// Base key under which Uninstall and similar subkeys sit.
            /// </summary>
            public const string KEY_CURRENT_VERSION = @"SOFTWARE\Microsoft\Windows\CurrentVersion";

            /// <summary>
            /// Name of the subkey that lists dependents under a dependency key.
            /// </summary>
            public const string KEY_CLASS_DEPENDENTS_NAME = "Dependents";


            /// <summary>
            /// Subkey name below a product key in the per-user installer data.
            /// </summary>
            public const string KEY_INSTALL_PROPERTIES = "InstallProperties";
            /// <summary>
            /// Holds the same text as the last segment of Common.SXS_REPAIR_TOOL_DIRECTORY.
            /// </summary>
            public const string KEY_SXS_REPAIR_TOOL = "daldaTiaWorkDesktopforWindows";

            /// <summary>
            /// Name of a value read from the Adobe installer keys.
            /// </summary>
            public const string KEYVALUE_ADOBE_SCA_PACKAGE_LEVEL = "SCAPackageLevel";
            /// <summary>
            /// The KEYVALUE_DEBUGLOG
            /// </summary>
            public const string KEYVALUE_DEBUGLOG = @"DebugLog";

            /// <summary>
            /// The KEYVALUE_LOGTOFILE
            /// </summary>
            public const string KEYVALUE_LOGTOFILE = @"LogToFile";

            /// <summary>
            /// The KEYVALUE_PATH
            /// </summary>
            public const string KEYVALUE_PATH = @"Path";

            /// <summary>
            /// The KEYVALUE_PRODUCT_NAME
            /// </summary>
            public const string KEYVALUE_PRODUCT_NAME = @"ProductName";
            
            /// <summary>
            /// The KEYVALUE_PRODUCT_ICON
            /// </summary>
            public const string KEYVALUE_PRODUCT_ICON = @"ProductIcon";

            /// <summary>
            /// The KEYVALUE_DISPLAY_NAME
            /// </summary>
            public const string KEYVALUE_DISPLAY_NAME = @"DisplayName";

            /// <summary>
            /// The KEYVALUE_DISPLAY_VERSION
            /// </summary>
            public const string KEYVALUE_DISPLAY_VERSION = @"DisplayVersion";

            /// <summary>
            /// The KEYVALUE_INSTALL_DATE
            /// </summary>
            public const string KEYVALUE_INSTALL_DATE = @"InstallDate";

            /// <summary>
            /// The KEYVALUE_INSTALL_LOC
            /// </summary>
            public const string KEYVALUE_INSTALL_LOC = @"InstallLocation";

            /// <summary>
            /// The KEYVALUE_INSTALL_SOURCE
            /// </summary>
            public const string KEYVALUE_INSTALL_SOURCE = @"InstallSource";

            /// <summary>
            /// The KEYVALUE_LANGUAGE
            /// </summary>
            public const string KEYVALUE_LANGUAGE = @"Language";

            /// <summary>
            /// The KEYVALUE_LOGFILE
            /// </summary>
            public const string KEYVALUE_LOGFILE = @"LogFile";

            /// <summary>
            /// The KEYVALUE_MODIFY_PATH
            /// </summary>
            public const string KEYVALUE_MODIFY_PATH = @"ModifyPath";

            /// <summary>
            /// The KEYVALUE_PRODUCT_GUID
            /// </summary>
            public const string KEYVALUE_PRODUCT_GUID = @"ProductGuid";

            /// <summary>
            /// The KEYVALUE_PUBLISHER
            /// </summary>
            public const string KEYVALUE_PUBLISHER = @"Publisher";

            /// <summary>
            /// The KEYVALUE_REG_COMPANY
            /// </summary>
            public const string KEYVALUE_REG_COMPANY = @"RegCompany";

            /// <summary>
            /// The KEYVALUE_REG_OWNER
            /// </summary>
            public const string KEYVALUE_REG_OWNER = @"RegOwner";

            /// <summary>
            /// The KEYVALUE_UNINSTALL_STRING
            /// </summary>
            public const string KEYVALUE_UNINSTALL_STRING = @"UninstallString";

            /// <summary>
            /// The KEYVALUE_URL_INFO_ABOUT
            /// </summary>
            public const string KEYVALUE_URL_INFO_ABOUT = @"URLInfoAbout";

            /// <summary>
            /// The KEYVALUE_BUNDLE_CACHE_PATH
            /// </summary>
            public const string KEYVALUE_BUNDLE_CACHE_PATH = @"BundleCachePath";

            /// <summary>
            /// The KEYVALUE_BUNDLE_VERSION
            /// </summary>
            public const string KEYVALUE_BUNDLE_VERSION = @"BundleVersion";

            /// <summary>
            /// The KEYVALUE_BUNDLE_PROVIDER_KEY
            /// </summary>
            public const string KEYVALUE_BUNDLE_PROVIDER_KEY = @"BundleProviderKey";

            /// <summary>
            /// The KEYVALUE_ESTIMATED_SIZE
            /// </summary>
            public const string KEYVALUE_ESTIMATED_SIZE = @"EstimatedSize";

            /// <summary>
            /// The KEYVALUE_INSTALLED
            /// </summary>
            public const string KEYVALUE_INSTALLED = @"Installed";

            /// <summary>
            /// The KEYVALUE_QUIET_UNINSTALL_STR
            /// </summary>
            public const string KEYVALUE_QUIET_UNINSTALL_STR = @"QuietUninstallString";

            /// <summary>
            /// Name of a value in a product's uninstall entry.
            /// </summary>
            public const string KEYVALUE_RESUME = @"Resume";

            /// <summary>
            /// The KEYVALUE_URL_UPDATE_INFO
            /// </summary>
            public const string KEYVALUE_URL_UPDATE_INFO = @"URLUpdateInfo";

            /// <summary>
            /// The KEYVALUE_SXSINSTALLED
            /// </summary>
            public const string KEYVALUE_SXSINSTALLED = @"SXSInstalled";

            /// <summary>
            /// The KEYVALUE_VERSION
            /// </summary>
            public const string KEYVALUE_VERSION = @"Version";

            /// <summary>
            /// The KEYVALUE_VERSION_MAJOR
            /// </summary>
            public const string KEYVALUE_VERSION_MAJOR = @"VersionMajor";

            /// <summary>
            /// The KEYVALUE_VERSION_MINOR
            /// </summary>
            public const string KEYVALUE_VERSION_MINOR = @"VersionMinor";

            /// <summary>
            /// The KEYVALUE_LOCAL_PACKAGE
            /// </summary>
            public const string KEYVALUE_LOCAL_PACKAGE = @"LocalPackage";

            /// <summary>
            /// The spelling "Cleanedup" must match what is written to the registry, so keep it as
            /// it is.
            /// </summary>
            public const string KEYVALUE_CLEANUP = @"Cleanedup";

            /// <summary>
            /// The KEY VALUE APP WORD
            /// </summary>
            public const string KEYVALUE_APP_WORD = @"Word";

            /// <summary>
            /// The KEYVALUE APP EXCEL
            /// </summary>
            public const string KEYVALUE_APP_EXCEL = @"Excel";

            /// <summary>
            /// The KEYVALUE APP OUTLOOK
            /// </summary>
            public const string KEYVALUE_APP_OUTLOOK = @"Outlook";

            /// <summary>
            /// The KEYVALUE APP POWERPNT
            /// </summary>
            public const string KEYVALUE_APP_POWERPNT = @"PowerPnt";

            /// <summary>
            /// The KEYVALUE APP PROJECT
            /// </summary>
            public const string KEYVALUE_APP_PROJECT = @"Winproj";

            /// <summary>
            /// The KEYVALUE APP VISIO
            /// </summary>
            public const string KEYVALUE_APP_VISIO = @"Visio";

            /// <summary>
            /// The KEYVALUE APP ACROBAT RD
            /// </summary>
            public const string KEYVALUE_APP_ACROBAT_RD = @"acrord32";

            /// <summary>
            /// The KEYVALUE APP ACROBAT
            /// </summary>
            public const string KEYVALUE_APP_ACROBAT = @"Acrobat";
        }
    }
}
