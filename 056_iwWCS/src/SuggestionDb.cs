using dalveMexObjects;
using TORDETOR;

namespace iwWCS
{
    /// <summary>The filer's read access to the suggestion database: its GUID, known folder paths, and the filing tasks of a message.</summary>
    public static class SuggestionDb
    {
        private static readonly object s_lock = new object();
        private static SuggestionDatabase s_database;

        private static WQueryAgent Agent
        {
            get
            {
                lock (s_lock)
                {
                    if (s_database == null)
                        s_database = DatabaseFactory.GetSuggestionDatabaseReadOnly();
                    return s_database.Agent as WQueryAgent;
                }
            }
        }

        public static string DatabaseGUID => Agent?.DatabaseInfo?.GUID ?? string.Empty;

        public static string GetFolderPath(string sMoniker) => Agent?.Locations.GetFolderPath(sMoniker);

        public static IFilingTasks SelectTasksByEntryIdOrSearchKey(string sEntryId, string sSearchKey, int nMaxRows)
        {
            return Agent?.FilingTasks.SelectByEntryIdOrSearchKey(sEntryId, sSearchKey, nMaxRows);
        }
    }
}
