using System;
using System.IO;
using mibeRex;

namespace jalvoTra
{
    /// <summary>
    /// Where the tools keep their logs, installer result logs and scripts: the work temp folder
    /// (%TEMP%\daldaTia\Work).
    /// </summary>
    public static class WConfigure
    {
        public static string GetWorkTempPath()
        {
            var path = Path.Combine(Path.GetTempPath(), WConstants.DirectoryName.W_COMPANY, WConstants.DirectoryName.W_PRODUCT);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Log of an action on a package: action 1 repair, 2 uninstall, 3 cleanup, e.g.
        /// Logs\daldaTia_Work_10.2.0.1_Repair.log.
        /// </summary>
        public static string GetRepairUinstallLog(IWAppInfo appInfo, int action = 2)
        {
            var name = appInfo == null
                ? WConstants.Common.DEFAULT_PRODUCT_NAME
                : appInfo.DisplayName + " " + appInfo.DisplayVersion;
            var actionName = action == 1 ? "Repair" : action == 3 ? "Cleanup" : "Uninstall";
            var folder = Path.Combine(GetWorkTempPath(), WConstants.DirectoryName.W_LOGGING_ROOT);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, WUtility.GetReplacedString(name.Trim(), true) + "_" + actionName + ".log");
        }

        /// <summary>
        /// The result log a silent InstallShield setup writes (its /f2 file) for the package.
        /// </summary>
        public static string GetISSOutputLog(IWAppInfo appInfo)
        {
            if (appInfo == null)
            {
                throw new ArgumentNullException(nameof(appInfo));
            }

            return Path.Combine(GetWorkTempPath(), WUtility.GetReplacedString(appInfo.Guid, true) + "_setup.log");
        }

        public static void WriteToFile(string filePath, string contents)
        {
            File.WriteAllText(filePath, contents);
        }
    }
}
