using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ClientResult - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointClientResultResultTableCollection : IfSharePointClientResultResultTableCollection
    {

        /// <summary>
        /// SharePoint client result table collection.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientResult<Microsoft.SharePoint.Client.Search.Query.ResultTableCollection> ClientResult { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint client result table collection.</param>
        public SharePointClientResultResultTableCollection(Microsoft.SharePoint.Client.ClientResult<Microsoft.SharePoint.Client.Search.Query.ResultTableCollection> o)
        {
            // Stores the pending result; its value is filled in only after the context runs the
            // query.
            this.ClientResult = o;
        }

        /// <summary>
        /// SharePoint client result table collection.
        /// </summary>
        public Microsoft.SharePoint.Client.ClientResult<Microsoft.SharePoint.Client.Search.Query.ResultTableCollection> Object
        {
            get
            {
                // Returns the same pending result, so its value is seen by every holder after the
                // query runs.
                return this.ClientResult;
            }
        }

        /// <summary>
        /// Gets the value of the client result. The value is only available on return from the execution of the request.
        /// </summary>
        public IfSharePointResultTableCollection Value
        {
            get
            {
                // Read only after the query has run; before that Value holds no tables to wrap.
                return SharePointResultTableCollection.CreateInstance(this.ClientResult.Value);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.ClientResult<Microsoft.SharePoint.Client.Search.Query.ResultTableCollection>, IfSharePointClientResultResultTableCollection> CreateInstance { get; set; } = (o) => { return new SharePointClientResultResultTableCollection(o); };

    }

}
