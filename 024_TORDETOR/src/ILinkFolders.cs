using System.Collections.Generic;

namespace TORDETOR
{
    /// <summary>
    /// Interface to access LinkFolder table in the database
    /// </summary>
    public interface ILinkFolders
    {
        /// <summary>
        /// Parameter order differs from UpdateLinkFolder, where sFolderID comes before
        /// sDatabaseName; both are strings, so a swapped argument still compiles.
        /// </summary>
        bool InsertLinkFolder(string sFolderEntryID, string sStoreEntryID, string sFolderName, string sDatabaseName, string sFolderID, long serverSID);
        bool UpdateLinkFolder(string sFolderEntryID, string sStoreEntryID, string sFolderName, string sFolderID, string sDatabaseName, long serverSID);

        /// <summary>
        /// Gets the Outlook Folders that are linked to a specific database. 
        /// If a valid value is not provided for the databsae then returns all the mapping between Outlook Folder and daldaTia Folders
        /// </summary>
        /// <returns>List of CLinkFolder objects</returns>
        List<CLinkFolder> GetLinkFolders(string sDatabaseName);

        /// <summary>
        /// Gets the Outlook Folders that are linked to a specific daldaTia Folder
        /// </summary>
        /// <returns>List of CLinkFolder objects</returns>
        List<CLinkFolder> GetLinkFolder(string sFolderID);
        /// <summary>
        /// Deletes links filtered by database, daldaTia folder id and Outlook folder id.
        /// </summary>
        bool DeleteLinkFolders(string sDatabaseName, string sFolderID, string strOutlookFolderID);
    }

}
