/*
 * Finds, ranks and removes Windows Uninstall and Windows Installer registry entries. The GUID and
 * value lookups read the Uninstall key first, through a base key opened in the view that matches
 * the operating system's bitness. They then fall back to the WOW6432Node path through
 * WRegistry.LocalMachine. The scans fill a caller-owned dictionary keyed by Uninstall subkey name
 * and skip names already in it, so one dictionary can be passed through several scans without
 * duplicate adds. GetCurrentProduct then picks one entry from that dictionary by install date,
 * install-folder creation time and version.
 */
using daldaTia.Utilities;
using mibeRex;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WorkDirectoryInfo = daldaTia.Utilities.IWorkDirectoryInfo;

namespace jalvoTra
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public static class WRegMgr
    {
        #region Registry Query Functoins

        /// <summary>
        /// Opens keyPath\guid under the hive in the OS-matching view and builds an app info from
        /// it. Returns null for an empty path or GUID, or when the subkey is absent.
        /// </summary>
        public static IWAppInfo GetRegBaseKey(string keyPath, string guid, RegistryHive hive)
        {
            if (string.IsNullOrEmpty(keyPath)) return null;
            if (string.IsNullOrEmpty(guid)) return null;

            using (var currKey = WRegistryKey.OpenBaseKey.Invoke(hive, GetRegistryView())?.OpenSubKey(keyPath + "\\" + guid))
                if (currKey != null)
                    return WAppInfo.CreateInstance.Invoke(guid, currKey);

            return null;
        }

        /// <summary>
        /// Walks every subkey of keyPath and lets FoundMatch add those that match location or
        /// programName. Nothing is scanned when both are empty after GetValidLocation, and a null
        /// dictionary is replaced by a new one the caller gets back through ref.
        /// </summary>
        public static void GetRegBaseKey(string keyPath, string location, string programName, RegistryHive hive,
            ref Dictionary<string, IWAppInfo> listProcReg)
        {
            var validLocation = GetValidLocation(location);
            if (string.IsNullOrEmpty(validLocation) && string.IsNullOrEmpty(programName))
                return;

            if (listProcReg == null)
                listProcReg = new Dictionary<string, IWAppInfo>();

            using (var parentKey = WRegistryKey.OpenBaseKey.Invoke(hive, GetRegistryView())?.OpenSubKey(keyPath))
            {
                if (parentKey == null)
                    return;

                // Known names are skipped to keep earlier hits and because FoundMatch uses
                // Dictionary.Add, which throws on a duplicate key.
                foreach (var keyName in parentKey.GetSubKeyNames())
                    if (!listProcReg.ContainsKey(keyName))
                        using (var subKey = parentKey.OpenSubKey(keyName))
                            FoundMatch(programName, listProcReg, validLocation, keyName, subKey);
            }
        }

        /// <summary>
        /// Same lookup as the GUID overload of GetRegBaseKey, but the root comes from
        /// WRegistry.LocalMachine instead of an explicit hive and view; GetProcInfoByGuid uses it
        /// for the WOW6432Node path.
        /// </summary>
        public static IWAppInfo GetRegWoW6432ProcInfo(string keyPath, string guid)
        {
            if (string.IsNullOrEmpty(keyPath)) return null;
            if (string.IsNullOrEmpty(guid)) return null;

            using (var currKey = WRegistry.LocalMachine.Invoke().OpenSubKey(keyPath + "\\" + guid))
                if (currKey != null)
                    return WAppInfo.CreateInstance.Invoke(guid, currKey);

            return null;
        }

        public static bool GetRegWoW6432ProcInfo(string keyPath, string location, string pName,
            ref Dictionary<string, IWAppInfo> listProcReg)
        {
            var validLocation = GetValidLocation(location);
            if (string.IsNullOrEmpty(validLocation) && string.IsNullOrEmpty(pName))
                return false;

            if (listProcReg == null)
                listProcReg = new Dictionary<string, IWAppInfo>();

            using (var parentKey = WRegistry.LocalMachine.Invoke().OpenSubKey(keyPath))
            {
                if (parentKey == null)
                    return false;

                foreach (var keyName in parentKey.GetSubKeyNames())
                    if (!listProcReg.ContainsKey(keyName))
                        using (var subKey = parentKey.OpenSubKey(keyName))
                            FoundMatch(pName, listProcReg, validLocation, keyName, subKey);
            }

            // True whenever the dictionary holds any entry, including entries passed in before
            // this call, so true does not prove this scan matched.
            return listProcReg?.Count > 0;
        }

        /// <summary>
        /// Looks in the native-view Uninstall key first and in WOW6432Node only when that finds
        /// nothing. Logs and returns null when neither has the GUID.
        /// </summary>
        public static IWAppInfo GetProcInfoByGuid(string sGuid)
        {
            if (string.IsNullOrEmpty(sGuid)) return null;

            // Search 'GUID-HKLM64에서'
            var iwAppInfo = GetRegBaseKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", sGuid,
                RegistryHive.LocalMachine);

            // Search 'GUID-HKLM32에서'
            if (iwAppInfo == null)
                iwAppInfo = GetRegWoW6432ProcInfo(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                    sGuid);

            if (iwAppInfo == null)
                WLogger.Info($"Can't GetProcInfoByGuid: {sGuid}.");

            return iwAppInfo;
        }

        /// <summary>
        /// Returns the first Uninstall entry whose value named stringName, with any parameters
        /// stripped, equals stringValue ignoring case, native view before WOW6432Node. stringValue
        /// first goes through GetValidLocation, so a versioned folder is compared as its parent.
        /// The hit is also added to the dictionary.
        /// </summary>
        public static IWAppInfo GetProcInfoByStringName(string stringName, string stringValue,
            ref Dictionary<string, IWAppInfo> listProcReg)
        {
            var validLocation = GetValidLocation(stringValue);
            if (string.IsNullOrEmpty(stringName) || string.IsNullOrEmpty(validLocation)) return null;

            if (listProcReg == null)
                listProcReg = new Dictionary<string, IWAppInfo>();

            using (var hklmKey0 = WRegistryKey.OpenBaseKey.Invoke(RegistryHive.LocalMachine, GetRegistryView())
                ?.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                if (hklmKey0 == null)
                    return null;

                var matchingAppInfo =
                    GetMatchingAppInfoByDisplayNameOrLocation(hklmKey0, stringName, validLocation, ref listProcReg);
                if (matchingAppInfo != null)
                    return matchingAppInfo;
            }

            using (var hklmKey = WRegistry.LocalMachine.Invoke()
                .OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                if (hklmKey == null)
                    return null;

                var matchingAppInfo =
                    GetMatchingAppInfoByDisplayNameOrLocation(hklmKey, stringName, validLocation, ref listProcReg);
                if (matchingAppInfo != null)
                    return matchingAppInfo;
            }

            return null;
        }

        /// <summary>
        /// By the code, only the value named stringName is compared, through CreateOnMatchPath. The
        /// first new match is added and returned at once, so later matches are not collected.
        /// </summary>
        private static IWAppInfo GetMatchingAppInfoByDisplayNameOrLocation(IWRegistryKey key, string stringName,
            string stringValue, ref Dictionary<string, IWAppInfo> listProcReg)
        {
            foreach (var subKeyName in key.GetSubKeyNames())
                if (!listProcReg.ContainsKey(subKeyName))
                    using (var subKey = key.OpenSubKey(subKeyName))
                    {
                        var app = CreateOnMatchPath(subKeyName, stringName, stringValue, subKey);
                        if (app != null)
                        {
                            listProcReg.Add(subKeyName, app);
                            return app;
                        }
                    }

            return null;
        }

        /// <summary>
        /// Opens keyPath in the OS-matching view. On failure it opens alternativeWow6432KeyPath
        /// through WRegistry.LocalMachine, when that path is given and differs from keyPath
        /// ignoring case; otherwise it retries keyPath there. The caller disposes the key, which
        /// may be null.
        /// </summary>
        private static IWRegistryKey GetOpenedSubKey(string keyPath, string alternativeWow6432KeyPath, bool writable)
        {
            var key = WRegistryKey.OpenBaseKey.Invoke(RegistryHive.LocalMachine, GetRegistryView())
                ?.OpenSubKey(keyPath, writable);

            if (key == null && !string.IsNullOrEmpty(alternativeWow6432KeyPath) &&
                string.Compare(keyPath, alternativeWow6432KeyPath, StringComparison.OrdinalIgnoreCase) != 0)
                key = WRegistry.LocalMachine.Invoke().OpenSubKey(alternativeWow6432KeyPath, writable);
            else if (key == null)
                key = WRegistry.LocalMachine.Invoke().OpenSubKey(keyPath, writable);

            return key;
        }

        #endregion Registry Query Functoins

        #region Registry Validation Functions

        public static IWAppInfo GetCurrentProduct(Dictionary<string, IWAppInfo> listProcReg)
        {
            return GetCurrentProduct(listProcReg, null);
        }

        /// <summary>
        /// Skips null entries and SxS bundles. When sxsBundle has a DisplayVersion, only entries
        /// with the same DisplayVersion, ignoring case, compete against the current best.
        /// </summary>
        public static IWAppInfo GetCurrentProduct(Dictionary<string, IWAppInfo> listProcReg, IWAppInfo sxsBundle)
        {
            if (listProcReg == null || listProcReg.Count == 0) return null;

            IWAppInfo desiredIWInfo = null;
            foreach (var info in listProcReg.Select(info => info.Value))
            {
                if (info == null) continue;
                if (info.IsSxSBundle) continue;

                // if caller is sxs and the caller and the product version are different then it's not the one we want
                if (sxsBundle != null && !string.IsNullOrEmpty(sxsBundle.DisplayVersion) &&
                    string.Compare(sxsBundle.DisplayVersion, info.DisplayVersion, StringComparison.OrdinalIgnoreCase) != 0)
                    continue;

                // CompareInstallDate returns 1 while there is no best, so the first candidate
                // always wins and the later comparers never see a null best. Example: best
                // 20200101 and candidate 20210315 give 1, and the candidate takes over.
                var compareVal = CompareInstallDate(info, desiredIWInfo);
                if (compareVal == -1) continue;

                if (compareVal == 1)
                {
                    desiredIWInfo = info;
                    continue;
                }

                // Reached only on an install-date tie; a later folder creation time wins. A 0 or
                // -1 here falls through to the version check instead of rejecting the candidate.
                compareVal = CompareLocalFolderDate(info, desiredIWInfo);
                if (compareVal == 1)
                {
                    desiredIWInfo = info;
                    continue;
                }

                // Last tie-breaker. An equal or unparsable version keeps the entry seen first.
                compareVal = CompareVersion(info, desiredIWInfo);
                if (compareVal == -1) continue;

                if (compareVal == 1)
                    desiredIWInfo = info;
            }

            return desiredIWInfo;
        }

        #endregion Registry Validation Functions

        #region Registry Delete Functions

        /// <summary>
        /// Returns the Dependents subkey names for the GUID under WRegistry.ClassesRoot, without
        /// empty names or the GUID itself (case-sensitive match). Gives an empty array, never null,
        /// for an empty GUID or a missing key.
        /// </summary>
        public static string[] GetDependents(string guid)
        {
            List<string> guidList = new List<string>();
            if (string.IsNullOrEmpty(guid))
                return guidList.ToArray();

            var parentPath = "Installer\\Dependencies\\" + guid + "\\Dependents";
            using (var key = WRegistry.ClassesRoot.Invoke().OpenSubKey(parentPath))
            {
                if (key == null)
                    return guidList.ToArray();

                foreach (var name in key.GetSubKeyNames())
                {
                    if (string.IsNullOrEmpty(name)) continue;
                    if (string.Compare(guid, name, StringComparison.Ordinal) == 0) continue;
                    guidList.Add(name);
                }
            }

            return guidList.ToArray();
        }

        /// <summary>
        /// Returns the name of the first Installer\UpgradeCodes subkey that has a value named
        /// productID. Gives an empty string otherwise.
        /// </summary>
        public static string GetUpgradeCodeByProductID(string productID)
        {
            if (string.IsNullOrEmpty(productID)) return string.Empty;

            using (var upgradeCodesKey = WRegistryKey.OpenBaseKey.Invoke(RegistryHive.ClassesRoot, GetRegistryView())
                ?.OpenSubKey(@"Installer\UpgradeCodes"))
            {
                if (upgradeCodesKey == null) return string.Empty;

                foreach (var upgradeCodeName in upgradeCodesKey.GetSubKeyNames())
                    using (var key = upgradeCodesKey.OpenSubKey(upgradeCodeName))
                        if (key.GetValue(productID) != null)
                            return upgradeCodeName;
            }

            return string.Empty;
        }

        /// <summary>
        /// || stops at the first true, so the WOW6432Node copy is tried only when the native-view
        /// delete returns false; a call removes at most one copy.
        /// </summary>
        public static bool DeleteUninstallKey(string guid, bool throwOnMissingSubkey = false)
        {
            return DeleteUninstallBasekey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", guid,
                       RegistryHive.LocalMachine, throwOnMissingSubkey) ||
                   DeleteUninstallWow6432Key(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", guid,
                       throwOnMissingSubkey);
        }

        /// <summary>
        /// Empty arguments throw. With throwOnMissingSubkey false, a GUID that GetRegBaseKey cannot
        /// find returns false before a writable open. With it true, the check is skipped and the
        /// flag goes on to DeleteSubKey.
        /// </summary>
        public static bool DeleteUninstallBasekey(string parentKeyPath, string guid, RegistryHive hive,
            bool throwOnMissingSubkey)
        {
            if (string.IsNullOrEmpty(parentKeyPath)) throw new ArgumentOutOfRangeException(nameof(parentKeyPath));
            if (string.IsNullOrEmpty(guid)) throw new ArgumentOutOfRangeException(nameof(guid));
            if (!throwOnMissingSubkey && GetRegBaseKey(parentKeyPath, guid, hive) == null)
                return false;

            var registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            using (var parentKey = WRegistryKey.OpenBaseKey.Invoke(hive, registryView)?.OpenSubKey(parentKeyPath, true))
            {
                if (parentKey == null)
                    return false;

                parentKey.DeleteSubKey(guid, throwOnMissingSubkey);
                WLogger.Info($"Deleted Basekey {guid} from {parentKeyPath}.");
                return true;
            }
        }

        /// <summary>
        /// WOW6432Node counterpart of DeleteUninstallBasekey. Existence is checked through
        /// GetRegWoW6432ProcInfo, and a missing entry is logged and returns false.
        /// </summary>
        public static bool DeleteUninstallWow6432Key(string parentKeyPath, string guid, bool throwOnMissingSubkey)
        {
            if (string.IsNullOrEmpty(parentKeyPath)) throw new ArgumentOutOfRangeException(nameof(parentKeyPath));
            if (string.IsNullOrEmpty(guid)) throw new ArgumentOutOfRangeException(nameof(guid));

            if (!throwOnMissingSubkey && GetRegWoW6432ProcInfo(parentKeyPath, guid) == null)
            {
                WLogger.Info($"DeleteUninstallWow6432Key: {guid} can't be found under {parentKeyPath}.");
                return false;
            }

            using (var parentKey = WRegistry.LocalMachine.Invoke().OpenSubKey(parentKeyPath, true))
            {
                if (parentKey == null)
                    return false;

                parentKey.DeleteSubKey(guid, throwOnMissingSubkey);
                WLogger.Info($"Deleteed Wow6432Key {guid} removed from {parentKeyPath}.");
                return true;
            }
        }

        /// <summary>
        /// Removes the GUID's whole subtree from the classes root. Unlike the Uninstall deletes, an
        /// already absent entry returns true; false comes only when the parent cannot be opened for
        /// writing.
        /// </summary>
        public static bool DeleteClasskey(string parentKeyPath, string guid, bool throwOnMissingSubkey)
        {
            if (string.IsNullOrEmpty(parentKeyPath)) throw new ArgumentOutOfRangeException(nameof(parentKeyPath));
            if (string.IsNullOrEmpty(guid)) throw new ArgumentOutOfRangeException(nameof(guid));

            if (!throwOnMissingSubkey && GetRegBaseKey(parentKeyPath, guid, RegistryHive.ClassesRoot) == null)
            {
                WLogger.Info($"DeleteClasskey: {guid} can't be found under {parentKeyPath}.");
                return true;
            }

            using (var rootKey = WRegistry.ClassesRoot.Invoke().OpenSubKey(parentKeyPath, true))
            {
                if (rootKey == null)
                    return false;

                rootKey.DeleteSubKeyTree(guid, throwOnMissingSubkey);
                WLogger.Info($"DeleteClasskey: Removed \"{guid}\" from \"{parentKeyPath}\".");
                return true;
            }
        }

        /// <summary>
        /// Opens the key with no alternative path, so a failed native-view open retries the same
        /// path through WRegistry.LocalMachine. Returns false when neither open succeeds.
        /// </summary>
        public static bool SetCleanedupKey(string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath)) throw new ArgumentOutOfRangeException(nameof(keyPath));

            using (var key = GetOpenedSubKey(keyPath, string.Empty, true))
                if (key != null)
                {
                    key.SetValue("Cleanedup", 1);
                    return true;
                }

            return false;
        }

        #endregion Registry Delete Functions

        #region internal functions

        /// <summary>
        /// Follows the operating system's bitness, not this process's.
        /// </summary>
        private static RegistryView GetRegistryView()
        {
            return Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
        }

        private static string GetValidLocation(string loc)
        {
            if (string.IsNullOrEmpty(loc)) return string.Empty;
            IfIWorkDirectoryInfo instObj = null;
            try
            {
                instObj = WorkDirectoryInfo.CreateInstance.Invoke(loc);
                // A dot in the pattern matches any character, so 4-2-0-17 matches as well; the
                // timeout caps the match at 100 ms.
                if (!Regex.IsMatch(instObj.Name, @"(\d+.\d+.\d+.\d+)", RegexOptions.None,
                    TimeSpan.FromMilliseconds(100)))
                    return loc;
            }
            catch (Exception ex)
            {
                // Falls through to the parent check; an exception raised before instObj was set
                // yields an empty string.
                WLogger.Error(ex);
            }

            var parent = instObj?.Parent;
            return parent != null && parent.Exists ? parent.FullName : string.Empty;
        }

        /// <summary>
        /// Entries with none of InstallLocation, DisplayName or ProductName are ignored, and
        /// ProductName fills a missing DisplayName. The path compared with the location is
        /// ModifyPath with its parameters stripped.
        /// </summary>
        private static void FoundMatch(string programName, Dictionary<string, IWAppInfo> listProcReg,
            string parentLocation, string keyName, IWRegistryKey subKey)
        {
            var installLoc = subKey?.GetValue("InstallLocation")?.ToString();
            var displayName = subKey?.GetValue("DisplayName")?.ToString();
            var productName = subKey?.GetValue("ProductName")?.ToString();
            var appPath =
                WUtility.GetFilePathWithoutParameter(subKey?.GetValue("ModifyPath")?.ToString());

            if (string.IsNullOrEmpty(installLoc) && string.IsNullOrEmpty(displayName) && string.IsNullOrEmpty(productName))
                return;
            if (string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(productName)) displayName = productName;

            var appInfo = GetMatchingAppInfo(programName, parentLocation, keyName, subKey, installLoc, displayName,
                appPath);
            if (appInfo == null) return;

            listProcReg.Add(keyName, appInfo);

            // An entry with a product GUID but no install location triggers a search for the entry
            // whose ProductGuid value equals it. That search adds to the same dictionary, and its
            // return value is discarded.
            if (!string.IsNullOrEmpty(appInfo.ProductGuid) && string.IsNullOrEmpty(appInfo.InstallLocation))
                GetProcInfoByStringName("ProductGuid", appInfo.ProductGuid, ref listProcReg);
        }

        /// <summary>
        /// Example: programName Studio matches DisplayName Studio Pro 2 by containment.
        /// </summary>
        private static IWAppInfo GetMatchingAppInfo(string programName, string parentLocation, string keyName,
            IWRegistryKey subKey, string installLoc, string displayName, string appPath)
        {
            if (!string.IsNullOrEmpty(parentLocation) &&
                string.Compare(parentLocation, appPath, StringComparison.OrdinalIgnoreCase) == 0)
                return WAppInfo.CreateInstance2.Invoke(keyName, displayName, installLoc, subKey);

            return FoundMatchingString(programName, displayName) ||
                   FoundMatchingString(parentLocation, installLoc)
                ? WAppInfo.CreateInstance2.Invoke(keyName, displayName, installLoc, subKey)
                : null;
        }

        /// <summary>
        /// Example: App and C:\App\bin give true; an empty side always gives false.
        /// </summary>
        private static bool FoundMatchingString(string string1, string string2)
        {
            return !string.IsNullOrEmpty(string1) && !string.IsNullOrEmpty(string2) &&
                   (string1.IndexOf(string2, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    string2.IndexOf(string1, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Example: stringName ModifyPath holding "C:\X\setup.exe" /u matches fileLocation
        /// C:\X\setup.exe.
        /// </summary>
        private static IWAppInfo CreateOnMatchPath(string keyName, string stringName, string fileLocation,
            IWRegistryKey subKey)
        {
            if (string.IsNullOrEmpty(fileLocation)) return null;
            if (string.IsNullOrEmpty(keyName)) return null;

            var installLoc = subKey?.GetValue("InstallLocation")?.ToString();
            var displayName = subKey?.GetValue("DisplayName")?.ToString();
            var appPath = WUtility.GetFilePathWithoutParameter(subKey?.GetValue(stringName)?.ToString());

            return string.Compare(fileLocation, appPath, StringComparison.OrdinalIgnoreCase) == 0
                ? WAppInfo.CreateInstance2.Invoke(keyName, displayName, installLoc, subKey)
                : null;
        }

        /// <summary>
        /// InstallDate is parsed as yyyyMMdd in the invariant culture. Both parsed: the dates
        /// decide; neither: 0; only one: that one wins. Example: candidate 20230105 against best
        /// 1/5/2023 gives 1.
        /// </summary>
        private static int CompareInstallDate(IWAppInfo appInfo, IWAppInfo latestInfo)
        {
            if (latestInfo == null) return 1;

            var latestDate = DateTime.MinValue;
            var appInfoDate = DateTime.MinValue;
            var latestAppHasTime = !string.IsNullOrEmpty(latestInfo.InstallDate) && DateTime.TryParseExact(
                latestInfo.InstallDate, "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out latestDate);
            var nextAppHasTime = !string.IsNullOrEmpty(appInfo.InstallDate) && DateTime.TryParseExact(
                appInfo.InstallDate, "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out appInfoDate);

            if (latestAppHasTime && nextAppHasTime)
                return appInfoDate.CompareTo(latestDate);
            if (!latestAppHasTime && !nextAppHasTime) return 0;

            return nextAppHasTime ? 1 : -1;
        }

        private static int CompareVersion(IWAppInfo currInfo, IWAppInfo latest)
        {
            if (currInfo.VersionMajor > latest.VersionMajor) return 1;
            if (currInfo.VersionMajor < latest.VersionMajor) return -1;

            if (currInfo.VersionMinor > latest.VersionMinor) return 1;
            if (currInfo.VersionMinor < latest.VersionMinor) return -1;

            // 5.1 parses with Build -1, so it ranks below 5.1.0.
            if (!Version.TryParse(latest.DisplayVersion, out var latestBuildVersion)) return 0;

            if (!Version.TryParse(currInfo.DisplayVersion, out var currBuildVersion)) return 0;
            if (currBuildVersion.Build > latestBuildVersion.Build) return 1;
            if (currBuildVersion.Build < latestBuildVersion.Build) return -1;

            if (currBuildVersion.Revision > latestBuildVersion.Revision) return 1;
            if (currBuildVersion.Revision < latestBuildVersion.Revision) return -1;

            return 0;
        }

        /// <summary>
        /// An entry with an InstallLocation beats one without, two without tie at 0, and otherwise
        /// the later folder creation time wins.
        /// </summary>
        private static int CompareLocalFolderDate(IWAppInfo appInfo, IWAppInfo latestInfo)
        {
            var appWorkInfo = !string.IsNullOrEmpty(appInfo.InstallLocation)
                ? WorkDirectoryInfo.CreateInstance.Invoke(appInfo.InstallLocation) : null;

            var latestAppWorkInfo = !string.IsNullOrEmpty(latestInfo.InstallLocation)
                ? WorkDirectoryInfo.CreateInstance.Invoke(latestInfo.InstallLocation)
                : null;

            if (latestAppWorkInfo == null && appWorkInfo == null)
                return 0;
            if (latestAppWorkInfo != null && appWorkInfo != null)
                return appWorkInfo.CreationTime.CompareTo(latestAppWorkInfo.CreationTime);
            if (appWorkInfo != null)
                return 1;

            return -1;
        }

        #endregion internal functions
    }
}
