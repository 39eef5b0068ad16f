using System;

namespace daldaTia.IWInterfaces
{
    public interface IWRestFolderAgent : IDisposable
    {
        /// <summary>
        /// Looks up a folder by database and id.
        /// </summary>
        IWFolder GetFolder(string database, string id);

        // you should call AutoLogin before call the method (if the connector is not authenticated)
        Nullable<bool> CanAddCustomFolders(string database, string id, bool checkFlexibleFolders);

        int LastReturnCode { get; }
    }
}
