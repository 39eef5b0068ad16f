using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// FileVersionCollection - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointFileVersionCollection : IfSharePointFileVersionCollection
    {

        /// <summary>
        /// SharePoint file version collection.
        /// </summary>
        private Microsoft.SharePoint.Client.FileVersionCollection FileVersionCollection { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint file version collection.</param>
        public SharePointFileVersionCollection(Microsoft.SharePoint.Client.FileVersionCollection o)
        {
            // Stores the version collection without a null check.
            this.FileVersionCollection = o;
        }

        /// <summary>
        /// SharePoint file version collection.
        /// </summary>
        public Microsoft.SharePoint.Client.FileVersionCollection Object
        {
            get
            {
                // Returns the live collection this wrapper reads from.
                return this.FileVersionCollection;
            }
        }

        /// <summary>
        /// Gets number of elements contained in this ClientObjectCollection.
        /// </summary>
        public int Count
        {
            get
            {
                // Needs the collection loaded first; zero when the file has no earlier versions.
                return this.FileVersionCollection.Count;
            }
        }

        /// <summary>
        /// Gets the object at the specified index.
        /// </summary>
        public IfSharePointFileVersion this[int index]
        {
            get
            {
                // Indices run from 0 to Count minus one; a value outside that range fails in the
                // CSOM collection.
                return SharePointFileVersion.CreateInstance(this.FileVersionCollection[index]);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.FileVersionCollection, IfSharePointFileVersionCollection> CreateInstance { get; set; } = (o) => { return new SharePointFileVersionCollection(o); };

    }

}
