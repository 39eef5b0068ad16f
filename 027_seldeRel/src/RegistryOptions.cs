using daldaTia.Utilities;
using Microsoft.Win32;

namespace seldeRel
{
    /// <summary>
    /// The filing engine's per-user registry values: the filing database each mailbox's search
    /// folders were last built for (one value per store entry id).
    /// </summary>
    public static class RegistryOptions
    {
        private static readonly string HKCU_WCS_SEARCH_FOLDERS = @"SOFTWARE\daldaTia\Work\10.0\WCS\SearchFolders";

        public static string GetLastKnownDatabaseGuid(string sStoreEntryId)
        {
            return RegistryHandler.GetStringValue(Registry.CurrentUser, HKCU_WCS_SEARCH_FOLDERS, sStoreEntryId, null);
        }

        public static void SetLastKnownDatabaseGuid(string sStoreEntryId, string sDatabaseGuid)
        {
            RegistryHandler.SetStringValue(HKCU_WCS_SEARCH_FOLDERS, sStoreEntryId, sDatabaseGuid);
        }
    }
}
