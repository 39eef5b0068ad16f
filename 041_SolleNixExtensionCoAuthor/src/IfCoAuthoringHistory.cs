namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Internal use only
    /// </summary>
    public interface IfCoAuthoringHistory
    {
        /// <summary>
        /// Logs the modified/co-authored history into the memory cache
        /// </summary>
        void LoadModifyHistory(string comments, string userEmail);

        /// <summary>
        /// Logs the view history into the memory cache
        /// </summary>
        void LoadViewHistory(string comments);

        /// <summary>
        /// Commit the changes in the memory cache into the work history
        /// </summary>
        /// <returns>The number of histories committed</returns>
        int CommitLoadedHistories();
    }
}
