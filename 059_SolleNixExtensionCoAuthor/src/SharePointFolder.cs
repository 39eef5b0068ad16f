using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// Folder - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointFolder : IfSharePointFolder
    {

        /// <summary>
        /// SharePoint folder.
        /// </summary>
        private Microsoft.SharePoint.Client.Folder Folder { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint folder.</param>
        public SharePointFolder(Microsoft.SharePoint.Client.Folder o)
        {
            // Stores the folder proxy without a null check.
            this.Folder = o;
        }

        /// <summary>
        /// SharePoint folder.
        /// </summary>
        public Microsoft.SharePoint.Client.Folder Object
        {
            get
            {
                // Returns the live proxy, so loads queued on it fill in this wrapper too.
                return this.Folder;
            }
        }

        /// <summary>
        /// Gets a value that specifies whether the folder exists.
        /// </summary>
        public bool Exists
        {
            get
            {
                // False for a proxy to a missing folder; other members of such a folder are not
                // usable.
                return this.Folder.Exists;
            }
        }

        /// <summary>
        /// Gets a value that specifies the GUID that identifies the folder.
        /// </summary>
        public Guid UniqueId
        {
            get
            {
                return this.Folder.UniqueId;
            }
        }

        /// <summary>
        /// Gets the files that are in the folder.
        /// </summary>
        public IfSharePointFileCollection Files
        {
            get
            {
                // Holds only files directly in this folder, not in its subfolders.
                return SharePointFileCollection.CreateInstance(this.Folder.Files);
            }
        }

        /// <summary>
        /// Gets the folders that are in the folder.
        /// </summary>
        public IfSharePointFolderCollection Folders
        {
            get
            {
                // Holds only direct subfolders, not deeper levels.
                return SharePointFolderCollection.CreateInstance(this.Folder.Folders);
            }
        }

        /// <summary>
        /// Gets a value that specifies the display name for the folder.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Folder.Name;
            }
        }

        /// <summary>
        /// Gets a reference for the list item that represents the folder.
        /// </summary>
        public IfSharePointListItem ListItemAllFields
        {
            get
            {
                // Wraps the item proxy; its fields have to be loaded before they are read.
                return SharePointListItem.CreateInstance(this.Folder.ListItemAllFields);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.Folder, IfSharePointFolder> CreateInstance { get; set; } = (o) => { return new SharePointFolder(o); };

    }

}
