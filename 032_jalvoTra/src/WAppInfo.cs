using System;
using System.IO;
using mibeRex;

namespace jalvoTra
{
    /// <summary>
    /// A package read from its Uninstall entry (key name = Guid). InstallShield packages keep their
    /// setup under "InstallShield Installation Information"; MSI ones uninstall through msiexec;
    /// bundles have a BundleCachePath; the side-by-side bundle is the entry whose ModifyPath is the
    /// repair tool in its daldaTiaWorkDesktopforWindows folder.
    /// </summary>
    public class WAppInfo : IWAppInfo
    {
        private const string INSTALLSHIELD_CACHE = "InstallShield Installation Information";

        private WAppInfo(string guid, string displayName, string installLocation, IWRegistryKey key)
        {
            Guid = guid;
            DisplayName = displayName ?? Read(key, WConstants.RegKey.KEYVALUE_DISPLAY_NAME) ?? Read(key, WConstants.RegKey.KEYVALUE_PRODUCT_NAME);
            InstallLocation = installLocation ?? Read(key, WConstants.RegKey.KEYVALUE_INSTALL_LOC);
            DisplayVersion = Read(key, WConstants.RegKey.KEYVALUE_DISPLAY_VERSION);
            InstallSource = Read(key, WConstants.RegKey.KEYVALUE_INSTALL_SOURCE);
            InstallDate = Read(key, WConstants.RegKey.KEYVALUE_INSTALL_DATE);
            ModifyPath = Read(key, WConstants.RegKey.KEYVALUE_MODIFY_PATH);
            UninstallString = Read(key, WConstants.RegKey.KEYVALUE_UNINSTALL_STRING);
            QuietUninstallString = Read(key, WConstants.RegKey.KEYVALUE_QUIET_UNINSTALL_STR);
            ProductGuid = Read(key, WConstants.RegKey.KEYVALUE_PRODUCT_GUID);
            BundleCachePath = Read(key, WConstants.RegKey.KEYVALUE_BUNDLE_CACHE_PATH);
            int.TryParse(Read(key, WConstants.RegKey.KEYVALUE_VERSION_MAJOR), out var major);
            int.TryParse(Read(key, WConstants.RegKey.KEYVALUE_VERSION_MINOR), out var minor);
            VersionMajor = major;
            VersionMinor = minor;
        }

        public static Func<string, IWRegistryKey, IWAppInfo> CreateInstance { get; } =
            (guid, key) => new WAppInfo(guid, null, null, key);

        public static Func<string, string, string, IWRegistryKey, IWAppInfo> CreateInstance2 { get; } =
            (guid, displayName, installLocation, key) => new WAppInfo(guid, displayName, installLocation, key);

        public string Guid { get; }
        public string ModifyPath { get; }
        public string UninstallString { get; }
        public string QuietUninstallString { get; }
        public string DisplayName { get; }
        public string DisplayVersion { get; }
        public string InstallLocation { get; }
        public string InstallSource { get; }
        public string InstallDate { get; }
        public string ProductGuid { get; }
        public string BundleCachePath { get; }
        public int VersionMajor { get; }
        public int VersionMinor { get; }

        public bool IsMsi => (UninstallString ?? string.Empty).IndexOf("msiexec", StringComparison.OrdinalIgnoreCase) >= 0;

        public bool IsBundle => !string.IsNullOrEmpty(BundleCachePath);

        public bool IsInstallShield => !IsMsi && !IsBundle &&
            ((UninstallString ?? string.Empty) + (ModifyPath ?? string.Empty)).IndexOf(INSTALLSHIELD_CACHE, StringComparison.OrdinalIgnoreCase) >= 0;

        public bool IsSxSBundle
        {
            get
            {
                var tool = WUtility.GetFilePathWithoutParameter(ModifyPath);
                return !string.IsNullOrEmpty(tool) && string.Equals(Path.GetFileName(Path.GetDirectoryName(tool)),
                    WConstants.RegKey.KEY_SXS_REPAIR_TOOL, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static string Read(IWRegistryKey key, string name) => key?.GetValue(name)?.ToString();
    }
}
