namespace iwWCS
{
    public static class WCSCommonUtils
    {
        /// <summary>The folder in the classic "!nrtdms:" moniker form the documents use (database, then folder id).</summary>
        public static string GetClassicFolderMoniker(string sDatabase, string sFolderId)
        {
            return string.Format("!nrtdms:0:!database:{0}:!folder:{1}:", sDatabase, sFolderId);
        }
    }
}
