using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// One mapping between a mail client folder and a server folder, stored with its sync state.
    /// </summary>
    [ComVisible(true)]
    [Guid("50344852-B260-42BD-A819-EF22B00430C5")]
    public interface IWFolderMapping
    {
        /// <summary>
        /// Whether to sync
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Mapping status
        /// </summary>
        WEMFolderMappingStatus StatusCode { get; set; }

        /// <summary>
        /// User profile's ID
        /// </summary>
        string UserID { get; set; }

        /// <summary>
        /// Request type
        /// </summary>
        WEMFilingRequestType RequestType { get; set; }

        /// <summary>
        /// Operation type, what action is performed on Outlook folder tree(create, rename, delete, etc)
        /// </summary>
        WEMOperation Operation { get; set; }

        /// <summary>
        /// Folder ID
        /// </summary>
        string FolderID { get; set; }

        /// <summary>
        /// Outlook folder's EntryId
        /// </summary>
        string EMFolder { get; set; }

        /// <summary>
        /// The mailbox(user) that the folder mapping belongs to
        /// </summary>
        string Mailbox { get; set; }

        /// <summary>
        /// Sync state blob as byte array
        /// </summary>
        string SyncState { get; set; }

        /// <summary>
        /// Client filing type, Outlook add-in, daldaTia Drive,...
        /// </summary>
        WEMClientType ClientType { get; set; }

        /// <summary>
        /// User profile preference
        /// </summary>
        IWProfile Profile { get; set; }

        /// <summary>
        /// OtherProperties(KeyValue pair) for communication between server and client, recording status or error information
        /// </summary>
        IWStrings OtherProperties { get; set; }

        /// <summary>
        /// Timestamp of last sync pull operation.
        /// </summary>
        DateTime LastSync { get; set; }
        

        /// <summary>
        /// retrieve the IWFolder object from server
        /// </summary>
        IWFolder Folder { get; set; }

        /// <summary>
        /// update folder mapping record in ward DB(by passing the instance of IWFolderMapping)
        /// </summary>
        void Update();

        /// <summary>
        /// Read-only, unlike Database on IWObject. The mapping's database cannot be reassigned
        /// through this contract.
        /// </summary>
        string Database { get; }
    }
}
