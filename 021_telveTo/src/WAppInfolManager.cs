/*
 * Collects installed packages from the machine's Uninstall registry keys (native and WOW6432Node)
 * into a GUID-keyed dictionary, finds the bundle entry whose ModifyPath matches the running
 * assembly, and turns the command line into request flags and a product name. The constructor
 * order matters: GetCurrentBundle fills the dictionary first, ParseArguments then settles
 * ProductName, and Search4Packages uses that name to query the registry and build the map of
 * dependents. Bundle and product lookups are cached after the first call.
 */
using mibeRex;
using System;
using System.Collections.Generic;
using System.Configuration;
using jalvoTra;

namespace telveTo
{
    /// <summary>
    /// Instances are only created through CreateInstance, because the constructor is private.
    /// </summary>
    public class WAppInfolManager : IWAppInfoManager
    {
        #region Member
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private const string UninstallKeyWow6432Node = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Keyed by package GUID; the registry helpers add to it through ref parameters.
        /// </summary>
        private Dictionary<string, IWAppInfo> _aAppInfoProducts;
        #endregion Member

        #region Properties
        private IWAppInfo SxSInstallerInfo { get; set; }
        private IWAppInfo IManSxSBundle { get; set; }
        #endregion

        #region Properties

        public string ProductName { get; set; }

        public bool RequestUninstall { get; set; }

        public bool RequestSilentCleanup { get; protected set; }

        public bool RequestSilentUninstall { get; protected set; }

        public bool RequestSilentRepair { get; protected set; }

        public bool CustomLog { get; set; }

        public static Func<string[], IWAppInfoManager> CreateInstance { get; } =
            args => new WAppInfolManager(args);

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see later additions.
        /// </summary>
        public Dictionary<string, IWAppInfo> GetInstalledPackages()
        {
            return _aAppInfoProducts;
        }

        /// <summary>
        /// Cached after the first non-null lookup; a null result is looked up again on the next
        /// call.
        /// </summary>
        public IWAppInfo GetCurrentProduct()
        {
            if (SxSInstallerInfo != null) return SxSInstallerInfo;

            SxSInstallerInfo = WRegMgr.GetCurrentProduct(_aAppInfoProducts, IManSxSBundle);
            return SxSInstallerInfo;
        }

        /// <summary>
        /// Returns the first dependent GUID, other than the package's own, that is also present in
        /// the installed-package dictionary; returns null when there is none.
        /// </summary>
        public IWAppInfo GetDependentPackage(IWAppInfo appInfo)
        {
            if (appInfo == null)
            {
                throw new ArgumentNullException(nameof(appInfo));
            }

            if (_dependList.TryGetValue(appInfo.Guid, out var dependents) && dependents.Length > 0)
            {
                foreach (var s in dependents)
                {
                    if (string.Compare(appInfo.Guid, s, StringComparison.Ordinal) == 0)
                    {
                        continue;
                    }

                    if (_aAppInfoProducts.TryGetValue(s, out var output))
                    {
                        return output;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The calling assembly's CodeBase URI is converted to a local file path, and the registry
        /// entry whose ModifyPath matches that path becomes the bundle.
        /// </summary>
        public IWAppInfo GetCurrentBundle()
        {
            if (IManSxSBundle != null) return IManSxSBundle;

            var codeBase = WorkAssembly.GetCallingAssembly().CodeBase;
            var currentAssembly = new Uri(codeBase).LocalPath;

            IManSxSBundle = WRegMgr.GetProcInfoByStringName("ModifyPath", currentAssembly, ref _aAppInfoProducts);
            return IManSxSBundle;
        }

        /// <summary>
        /// Holds only GUIDs with at least one dependent, so HasDependents is false both for unknown
        /// GUIDs and for packages with no dependents.
        /// </summary>
        private readonly Dictionary<string, string[]> _dependList;
        #endregion Properties

        #region Constructor

        private WAppInfolManager(string[] args)
        {
            _aAppInfoProducts = new Dictionary<string, IWAppInfo>();
            _dependList = new Dictionary<string, string[]>();
            IManSxSBundle = null;
            SxSInstallerInfo = null;
            // Runs before the argument parsing, so the bundle lookup does not depend on
            // ProductName.
            GetCurrentBundle();
            ParseArguments(args);
            Search4Packages();
        }
        #endregion Constructor

        #region Help functions
        /// <summary>
        /// ProductName is chosen in order of priority: the command-line value, the display name
        /// looked up from a GUID, the ProductName app setting, and finally a fixed default. The
        /// request flags are only set when Parse succeeds.
        /// </summary>
        private void ParseArguments(string[] args)
        {
            var cmdLine = new WCmdLineArgs();

            if (cmdLine.Parse(args))
            {
                if (string.IsNullOrEmpty(ProductName))
                {
                    ProductName = cmdLine.ProductName;
                }

                if (!string.IsNullOrEmpty(cmdLine.Log))
                {
                    WLogger.LogFile = cmdLine.Log;
                    CustomLog = true;
                }

                // Silent uninstall and repair need /S or /QUIET, while /CLEANUP alone makes
                // cleanup silent.
                RequestSilentUninstall = cmdLine.Uninstall && cmdLine.IsSilent;
                RequestSilentCleanup = cmdLine.Cleanup;
                RequestUninstall = cmdLine.Uninstall;
                RequestSilentRepair = cmdLine.Repair && cmdLine.IsSilent;
            }

            if (string.IsNullOrEmpty(ProductName) && string.IsNullOrEmpty(cmdLine.ProductName) &&
                !string.IsNullOrEmpty(cmdLine.Guid))
            {
                ProductName = GetProductNameFromGuid(cmdLine.Guid);
            }

            // GetProductNameFromGuid can return null for an unknown GUID, so IsNullOrEmpty catches
            // that too before the next fallback.
            if (string.IsNullOrEmpty(ProductName))
            {
                ProductName = GetConfiguredProductName();
            }

            if (string.IsNullOrEmpty(ProductName))
            {
                ProductName = "daldaTia Work Desktop for Windows";
            }
        }

        /// <summary>
        /// SxSInstallerInfo is still null when the constructor calls this, so the early return only
        /// applies to later calls after both lookups have been cached.
        /// </summary>
        private void Search4Packages()
        {
            if (IManSxSBundle != null && SxSInstallerInfo != null)
            {
                return;
            }

            WRegMgr.GetRegBaseKey(UninstallKey,
                string.Empty,
                ProductName,
                Microsoft.Win32.RegistryHive.LocalMachine,
                ref _aAppInfoProducts);

            WRegMgr.GetRegWoW6432ProcInfo(UninstallKeyWow6432Node,
                string.Empty,
                ProductName,
                ref _aAppInfoProducts);

            // Only _dependList is written while the keys are enumerated, so the dictionary being
            // iterated does not change.
            foreach (var guid in _aAppInfoProducts.Keys)
            {
                var dependList = WRegMgr.GetDependents(guid);
                if (dependList.Length > 0) _dependList.Add(guid, dependList);
            }
        }

        private string GetProductNameFromGuid(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return string.Empty;
            }

            var appInfo = WRegMgr.GetProcInfoByGuid(guid);
            return appInfo?.DisplayName;
        }

        public bool HasDependents(string guid)
        {
            return _dependList.ContainsKey(guid);
        }

        /// <summary>
        /// Matches the key case-insensitively and returns the first value of the first match;
        /// returns an empty string when the setting is absent.
        /// </summary>
        private string GetConfiguredProductName()
        {
            var settings = ConfigurationManager.AppSettings;
            if (settings == null)
            {
                return string.Empty;
            }

            foreach (var key in settings.Keys)
            {
                if (string.Compare(key.ToString(), "ProductName", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var values = settings.GetValues(key.ToString());
                    if ((values != null) && (values.Length > 0))
                    {
                        return values[0];
                    }
                }
            }

            return string.Empty;
        }

        #endregion Help functions
    }
}
