using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// FileCollection - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointFileCollection : IfSharePointFileCollection
    {

        /// <summary>
        /// SharePoint file collection.
        /// </summary>
        private Microsoft.SharePoint.Client.FileCollection FileCollection { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint file collection.</param>
        public SharePointFileCollection(Microsoft.SharePoint.Client.FileCollection o)
        {
            // Stores the file collection without a null check.
            this.FileCollection = o;
        }

        /// <summary>
        /// SharePoint file collection.
        /// </summary>
        public Microsoft.SharePoint.Client.FileCollection Object
        {
            get
            {
                // Returns the live collection this wrapper reads from.
                return this.FileCollection;
            }
        }

        /// <summary>
        /// Gets number of elements contained in this ClientObjectCollection.
        /// </summary>
        public int Count
        {
            get
            {
                // Needs the collection loaded first; zero for an empty folder.
                return this.FileCollection.Count;
            }
        }

        /// <summary>
        /// Gets the object at the specified index.
        /// </summary>
        public IfSharePointFile this[int index]
        {
            get
            {
                // Indices run from 0 to Count minus one; a value outside that range fails in the
                // CSOM collection.
                return SharePointFile.CreateInstance(this.FileCollection[index]);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.FileCollection, IfSharePointFileCollection> CreateInstance { get; set; } = (o) => { return new SharePointFileCollection(o); };

    }

}
