using daldaTia.IWInterfaces;

namespace dalveMex
{
    /// <summary>
    /// Cache used to speed up REST calls when doing a lot of REST requests in a short period of time
    /// </summary>
    public interface IRESTObjectCache
    {
        /// <summary>
        /// Get workspace from folder id or workspace id 
        /// </summary>
        /// <param name="client"></param>
        /// <param name="ID">Id of folder or workspace</param>
        /// <param name="folder">the resulting folder</param>
        /// <returns></returns>
        int GetWorkspace(IiClientV2 client, string ID, out IWFolder folder);

        /// <summary>
        /// Get folder from id
        /// </summary>
        /// <param name="client"></param>
        /// <param name="ID">Id of folder</param>
        /// <param name="folder">the resulting folder</param>
        /// <returns></returns>
        int GetFolder(IiClientV2 client, string ID, out IWFolder folder);

        /// <summary>
        /// Add folder, if necessary creates also the workspace
        /// </summary>
        /// <param name="ID"></param>
        void AddFolder(string ID, IWFolder folder);

        /// <summary>
        /// Adds multiple folders
        /// </summary>
        /// <param name="folders"></param>
        void AddFolders(IWObjects folders);

        /// <summary>
        /// Add client matter from profile
        /// </summary>
        /// <param name="folderID"></param>
        /// <param name="profile"></param>
        void AddClientMatter(string folderID, IWProfile profile);

        /// <summary>
        /// Add client matter from workspace
        /// </summary>
        /// <param name="workspace"></param>
        void AddClientMatter(IWWorkspace workspace);

        /// <summary>
        /// Get the filing path of the current folder, according to whether folder path is open or not
        /// </summary>
        /// <param name="filingPath"></param>
        /// <param name="workspace">the corresponding workspace if it was necessary to retrieve it</param>
        /// <returns></returns>
        int GetFolderPath(IiClientV2 client, IWObject idObj, out string filingPath, out IWWorkspace workspace);
    }
}
