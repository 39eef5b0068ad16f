// The co-authoring settings: read from the current user's registry (the new client key first,
// then the older co-authoring key), with the defaults a plain installation has.
using System;
using System.Net;
using Microsoft.Win32;
using static SolleNix.Extension.CoAuthor.Constants;

namespace SolleNix.Extension.CoAuthor
{
    public static class CoAuthorConfigure
    {
        public enum CoAuthoringEngine { OneDriveOnline = 0, OneDriveOnPremise = 1 }

        public enum SaveType { SaveReplaceOriginalDocument = 0, SaveAsNewVersionOfDocument = 1 }

        [Flags]
        public enum HiddenFeatures { F1 = 1, F2 = 2, F3 = 4, F4 = 8 }

        private static object Read(string name)
        {
            foreach (string key in new[] { WorkRegKey.KEY_NP_COAUTHOR, WorkRegKey.KEY_COAUTHOR })
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
                {
                    object v = k?.GetValue(name);
                    if (v != null) return v;
                }
            }
            return null;
        }

        private static string ReadString(string name, string byDefault = "") { return Read(name)?.ToString() ?? byDefault; }

        private static bool ReadBool(string name, bool byDefault)
        {
            object v = Read(name);
            if (v == null) return byDefault;
            return int.TryParse(v.ToString(), out int i) ? i != 0 : string.Equals(v.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        }

        private static void Write(string name, object value)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(WorkRegKey.KEY_NP_COAUTHOR)) k.SetValue(name, value);
        }

        /// <summary>On-premises SharePoint when a host is configured, else OneDrive online.</summary>
        public static CoAuthoringEngine GetCoAuthoringEngine()
        {
            return string.IsNullOrEmpty(OneDriveOnPremHost()) ? CoAuthoringEngine.OneDriveOnline : CoAuthoringEngine.OneDriveOnPremise;
        }

        public static string OneDriveOnPremHost() { return ReadString(WorkRegKey.KEYVALUE_ONEDRIVE_ONPREMHOST); }

        public static string OneDriveMountingPath() { return ReadString(WorkRegKey.KEYVALUE_ONEDRIVE_MOUNTINGPATH); }

        public static bool AllowCoAuthoringCheckin(SaveType saveType)
        {
            return ReadBool(saveType == SaveType.SaveReplaceOriginalDocument ? WorkRegKey.KEYVALUE_ALLOW_CHECKIN_REPLACE_ORIGINAL : WorkRegKey.KEYVALUE_ALLOW_CHECKIN_NEW_VERSION, true);
        }

        public static bool AllowReplaceOriginalOnSync() { return ReadBool(WorkRegKey.KEYVALUE_ALLOW_REPLACE_ORIGINAL_ON_SYNC, true); }

        public static bool OpenAfterInviteOnInit() { return ReadBool(WorkRegKey.KEYVALUE_OPENAFTERINVITEONINIT, true); }

        public static bool OpenInOnlineExcel() { return ReadBool(WorkRegKey.KEYVALUE_OPEN_IN_ONLINE_EXCEL, false); }

        public static bool SendNrl() { return ReadBool(WorkRegKey.KEYVALUE_SEND_NRL, false); }

        public static bool IsReviewInOutlookEnabled() { return ReadBool(WorkRegKey.KEYVALUE_REVIEWINOUTLOOK, false); }

        public static void EnableReviewInOutlook(bool enable) { Write(WorkRegKey.KEYVALUE_REVIEWINOUTLOOK, enable ? 1 : 0); }

        public static bool IsHiddenFeatureEnabled(HiddenFeatures feature)
        {
            int.TryParse(ReadString(WorkRegKey.KEYVALUE_HIDDEN_FEATURES, "0"), out int set);
            return (set & (int)feature) != 0;
        }

        /// <summary>The protocols named in the setting (a SecurityProtocolType number), else TLS 1.2.</summary>
        public static SecurityProtocolType GetSecurityProtocolType()
        {
            return int.TryParse(ReadString(WorkRegKey.KEYVALUE_SECURITY_PROTOCOLS), out int p) && p != 0 ? (SecurityProtocolType)p : SecurityProtocolType.Tls12;
        }

        public static Func<bool> UseChinaCloud { get; set; } = () => ReadBool(WorkRegKey.KEYVALUE_ONEDRIVECHINACLOUD, false);

        public static Func<bool> UseUsGovernmentCloud { get; set; } = () => false;
    }
}
