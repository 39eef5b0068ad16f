using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ResultTableCollection - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointResultTableCollection : IfSharePointResultTableCollection
    {

        /// <summary>
        /// SharePoint result table collection.
        /// </summary>
        private Microsoft.SharePoint.Client.Search.Query.ResultTableCollection ResultTableCollection { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint result table collection.</param>
        public SharePointResultTableCollection(Microsoft.SharePoint.Client.Search.Query.ResultTableCollection o)
        {
            // Stores the table collection without a null check.
            this.ResultTableCollection = o;
        }

        /// <summary>
        /// SharePoint result table collection.
        /// </summary>
        public Microsoft.SharePoint.Client.Search.Query.ResultTableCollection Object
        {
            get
            {
                // Returns the live collection this wrapper reads from.
                return this.ResultTableCollection;
            }
        }

        /// <summary>
        /// Gets number of elements contained in this collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Zero when the search returned no tables.
                return this.ResultTableCollection.Count;
            }
        }

        /// <summary>
        /// Gets the object at the specified index.
        /// </summary>
        public IfSharePointResultTable this[int index]
        {
            get
            {
                // Indices run from 0 to Count minus one; a value outside that range fails in the
                // CSOM collection.
                return SharePointResultTable.CreateInstance(this.ResultTableCollection[index]);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.Search.Query.ResultTableCollection, IfSharePointResultTableCollection> CreateInstance { get; set; } = (o) => { return new SharePointResultTableCollection(o); };

    }

}
