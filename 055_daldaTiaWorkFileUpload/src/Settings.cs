using System.Configuration;

namespace daldaTia.Work.FileUpload
{
    /// <summary>
    /// The secure send defaults, from the host's appSettings ("SecureSendDaysToExpire",
    /// "SecureSendRestrictAccess"); a week and sharing allowed when unset.
    /// </summary>
    internal static class Settings
    {
        public static int SecureSendDaysToExpire => int.TryParse(ConfigurationManager.AppSettings["SecureSendDaysToExpire"], out int days) ? days : 7;

        public static bool SecureSendRestrictAccess => bool.TryParse(ConfigurationManager.AppSettings["SecureSendRestrictAccess"], out bool restrict) && restrict;
    }
}
