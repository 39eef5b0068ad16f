using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// FolderCollection - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointFolderCollection : IfSharePointFolderCollection
    {

        /// <summary>
        /// SharePoint folder collection.
        /// </summary>
        private Microsoft.SharePoint.Client.FolderCollection FolderCollection { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint folder collection.</param>
        public SharePointFolderCollection(Microsoft.SharePoint.Client.FolderCollection o)
        {
            // Stores the folder collection without a null check.
            this.FolderCollection = o;
        }

        /// <summary>
        /// SharePoint folder collection.
        /// </summary>
        public Microsoft.SharePoint.Client.FolderCollection Object
        {
            get
            {
                // Returns the live collection this wrapper reads from.
                return this.FolderCollection;
            }
        }

        /// <summary>
        /// Gets number of elements contained in this ClientObjectCollection.
        /// </summary>
        public int Count
        {
            get
            {
                // Needs the collection loaded first; zero when there are no subfolders.
                return this.FolderCollection.Count;
            }
        }

        /// <summary>
        /// Gets the object at the specified index.
        /// </summary>
        public IfSharePointFolder this[int index]
        {
            get
            {
                // Indices run from 0 to Count minus one; a value outside that range fails in the
                // CSOM collection.
                return SharePointFolder.CreateInstance(this.FolderCollection[index]);
            }
        }

        /// <summary>
        /// Adds a folder to the collection.
        /// </summary>
        /// <param name="url">A string that contains the SPWeb-relative URL of the folder to make for the collection.</param>
        /// <returns>Folder object representation.</returns>
        public IfSharePointFolder Add(string url)
        {
            // Queued only; the folder is created on the server when the context runs the query.
            return SharePointFolder.CreateInstance(this.FolderCollection.Add(url));
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.FolderCollection, IfSharePointFolderCollection> CreateInstance { get; set; } = (o) => { return new SharePointFolderCollection(o); };

    }

}
