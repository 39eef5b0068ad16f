using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// StringCollection - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointStringCollection : IfSharePointStringCollection
    {

        /// <summary>
        /// SharePoint string collection.
        /// </summary>
        private Microsoft.SharePoint.Client.Search.Query.StringCollection StringCollection { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint string collection.</param>
        public SharePointStringCollection(Microsoft.SharePoint.Client.Search.Query.StringCollection o)
        {
            // Stores the collection without a null check; Add writes straight through to it.
            this.StringCollection = o;
        }

        /// <summary>
        /// SharePoint string collection.
        /// </summary>
        public Microsoft.SharePoint.Client.Search.Query.StringCollection Object
        {
            get
            {
                return this.StringCollection;
            }
        }

        /// <summary>
        /// Adds a property to the query.
        /// </summary>
        /// <param name="property">The property name. This can be the managed property name or display name.</param>
        public void Add(string property)
        {
            // Appends the name as given; a name the index does not know adds no values to the
            // result rows.
            this.StringCollection.Add(property);
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.Search.Query.StringCollection, IfSharePointStringCollection> CreateInstance { get; set; } = (o) => { return new SharePointStringCollection(o); };

    }

}
