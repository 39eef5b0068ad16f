using System;
using System.IO;
using mibeRex;
using norteNex;

namespace jalvoTra
{
    /// <summary>
    /// The recorded InstallShield answers (Repair.iss, Uninstall.iss, shipped beside the tool) and
    /// the result a silent setup writes into its /f2 log ("[ResponseResult]" "ResultCode=n").
    /// </summary>
    public static class IssFileManager
    {
        public const string REPAIR_ISS = "Repair.iss";
        public const string UNINSTALL_ISS = "Uninstall.iss";

        public static bool GetRepairIssFile(IWAppInfo appInfo, out string issFile)
        {
            issFile = Path.Combine(GetToolFolder(), REPAIR_ISS);
            return File.Exists(issFile);
        }

        public static bool GetUninstIssFile(IWAppInfo appInfo, out string issFile)
        {
            issFile = Path.Combine(GetToolFolder(), UNINSTALL_ISS);
            return File.Exists(issFile);
        }

        /// <summary>
        /// The ResultCode of the result log: 0 success, -1 reboot required, below -1 an
        /// InstallShield error; -5 (file missing) when the log or its code is missing.
        /// </summary>
        public static int GetResponseResult(string outputLog)
        {
            if (string.IsNullOrEmpty(outputLog) || !File.Exists(outputLog))
            {
                WLogger.Error("Setup result log missing: " + outputLog);
                return -5;
            }

            var inSection = false;
            foreach (var line in File.ReadAllLines(outputLog))
            {
                var text = line.Trim();
                if (text.StartsWith("["))
                {
                    inSection = string.Equals(text, "[ResponseResult]", StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && text.StartsWith("ResultCode=", StringComparison.OrdinalIgnoreCase) &&
                         int.TryParse(text.Substring("ResultCode=".Length).Trim(), out var code))
                {
                    return code;
                }
            }

            WLogger.Error("No ResultCode in " + outputLog);
            return -5;
        }

        public static string GetRepairResponseString(int result)
        {
            switch (result)
            {
                case 0: return LocalizableResources.IDS_COMPLETED;
                case -1:
                case 3010: return LocalizableResources.W_REPAIR_REBOOT_REQUIRED;
                case -2: return LocalizableResources.E_INVALID_MODE;
                case -3: return LocalizableResources.E_REPAIR_MISSING_REQUIRED_DATA;
                case -4: return LocalizableResources.E_NOT_ENOUGH_MEMORY;
                case -5: return LocalizableResources.E_FILE_MISSING;
                case -6: return LocalizableResources.E_WRITE_TO_RESPONSE_FILE;
                case -7: return LocalizableResources.E_WRITE_TO_LOGFILE;
                case -8: return LocalizableResources.E_ISS_INVALID_PATH_2_RESPONSE_FILE;
                case -9: return LocalizableResources.E_ISS_INVALID_LISTTYPE;
                case -10: return LocalizableResources.E_ISS_INVALID_DATATYPE;
                case -12: return LocalizableResources.E_ISS_DIALOG_OUT_OF_ORDER;
                case -51: return LocalizableResources.E_ISS_CANNOT_CREATE_SPECIFIC_FL;
                case -52: return LocalizableResources.E_ISS_NO_ACCESS;
                case -53: return LocalizableResources.E_ISS_INVALID_OP;
                default: return LocalizableResources.E_SETUP_UNKNOWN_ERROR;
            }
        }

        private static string GetToolFolder()
        {
            return Path.GetDirectoryName(new Uri(typeof(IssFileManager).Assembly.CodeBase).LocalPath);
        }
    }
}
