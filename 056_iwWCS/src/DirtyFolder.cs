using System;
using dalveMex;

namespace iwWCS
{
    /// <summary>
    /// Pocos dirty folder object.
    /// </summary>
    internal class DirtyFolder : IEquatable<DirtyFolder>
    {
        /// <summary>
        /// Gets the server URL.
        /// </summary>
        /// <value>The server URL.</value>
        public string ServerURL { get; private set; }
        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <value>The name of the database.</value>
        public string DatabaseName { get; private set; }
        /// <summary>
        /// Gets the store entry identifier.
        /// </summary>
        /// <value>The store entry identifier.</value>
        public string StoreEntryId { get; private set; }
        /// <summary>
        /// Gets the folder entry identifier.
        /// </summary>
        /// <value>The folder entry identifier.</value>
        public string FolderEntryId { get; private set; }
        /// <summary>
        /// Gets the work folder identifier.
        /// </summary>
        /// <value>The work folder identifier.</value>
        public string WorkFolderId { get; private set; }
        /// <summary>
        /// Gets the name of the folder.
        /// </summary>
        /// <value>The name of the folder.</value>
        public string FolderName { get; private set; }
        /// <summary>
        /// Gets the mailbox owner.
        /// </summary>
        /// <value>The mailbox owner.</value>
        public string MailboxOwner { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:iwWCS.DirtyFolder"/> class.
        /// </summary>
        /// <param name="dirtyFolder">Dirty folder.</param>
        public DirtyFolder(DirtyFolderStub dirtyFolder)
        {
            // Server, database, folder name and owner are upper-cased so they match the dictionary
            // keys used in DirtyFolders; a null field here throws.
            ServerURL = dirtyFolder.ServerURL.ToUpper();
            DatabaseName = dirtyFolder.DatabaseName.ToUpper();
            StoreEntryId = dirtyFolder.StoreEntryId;
            FolderEntryId = dirtyFolder.FolderEntryId;
            WorkFolderId = dirtyFolder.WorkFolderId;
            FolderName = dirtyFolder.FolderName.ToUpper();
            MailboxOwner = dirtyFolder.MailboxOwner.ToUpper();
        }
        /// <summary>
        /// Compares the identifying properties case-insensitively.
        /// </summary>
        /// <returns>True if equals that instance.</returns>
        /// <param name="other">Other.</param>
        public bool Equals(DirtyFolder other)
        {
            // An instance whose identifying fields are null or empty never equals another, even
            // itself.
            if (other == null)
                return false;
            if (string.IsNullOrEmpty(other.ServerURL)
                   || string.IsNullOrEmpty(other.DatabaseName)
                   || string.IsNullOrEmpty(other.StoreEntryId)
                   || string.IsNullOrEmpty(other.FolderEntryId)
                   || string.IsNullOrEmpty(other.WorkFolderId)
                   || string.IsNullOrEmpty(other.MailboxOwner))
                return false;

            // FolderName is not compared; two folders differing only by name are equal.
            return string.Compare(FolderEntryId, other.FolderEntryId, true) == 0
                    && string.Compare(StoreEntryId, other.StoreEntryId, true) == 0
                    && string.Compare(WorkFolderId, other.WorkFolderId, true) == 0
                    && string.Compare(DatabaseName, other.DatabaseName, true) == 0
                    && string.Compare(ServerURL, other.ServerURL, true) == 0
                    && string.Compare(MailboxOwner, other.MailboxOwner, true) == 0;
        }
    }
}
