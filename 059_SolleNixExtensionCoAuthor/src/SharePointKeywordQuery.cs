using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// KeywordQuery - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointKeywordQuery : IfSharePointKeywordQuery
    {

        /// <summary>
        /// SharePoint keyword search.
        /// </summary>
        private Microsoft.SharePoint.Client.Search.Query.KeywordQuery KeywordQuery { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint keyword search.</param>
        public SharePointKeywordQuery(Microsoft.SharePoint.Client.Search.Query.KeywordQuery o)
        {
            // Stores the query without a null check; property setters below write straight through
            // to it.
            this.KeywordQuery = o;
        }

        /// <summary>
        /// SharePoint keyword search.
        /// </summary>
        public Microsoft.SharePoint.Client.Search.Query.KeywordQuery Object
        {
            get
            {
                // Returns the live query, so changes made through it show up in this wrapper too.
                return this.KeywordQuery;
            }
        }

        /// <summary>
        /// Gets the collection of properties whose values will be retrieved from the index for each search result.
        /// </summary>
        public IfSharePointStringCollection SelectProperties
        {
            get
            {
                // Each read wraps the same underlying collection, so adds through any wrapper land
                // on this query.
                return SharePointStringCollection.CreateInstance(this.KeywordQuery.SelectProperties);
            }
        }

        /// <summary>
        /// Gets or sets the search query text.
        /// </summary>
        public string QueryText
        {
            get
            {
                return this.KeywordQuery.QueryText;
            }
            set
            {
                // Written straight to the CSOM query; it is sent to the server only when the query
                // runs.
                this.KeywordQuery.QueryText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies if duplicate results should be removed from the search results. Trimming duplicates is turned on by default.
        /// </summary>
        public bool TrimDuplicates
        {
            get
            {
                return this.KeywordQuery.TrimDuplicates;
            }
            set
            {
                // Setting false keeps near-duplicate documents that would otherwise be collapsed
                // into one result.
                this.KeywordQuery.TrimDuplicates = value;
            }
        }

        /// <summary>
        /// Gets or sets the non-zero limit on the amount of results expected from the search.
        /// </summary>
        public int RowLimit
        {
            get
            {
                return this.KeywordQuery.RowLimit;
            }
            set
            {
                // Caps the rows in one result table; results past the limit are not returned by
                // this query.
                this.KeywordQuery.RowLimit = value;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<IfSharePointClientContext, IfSharePointKeywordQuery> CreateInstance { get; set; } = (ctx) => { return new SharePointKeywordQuery(new Microsoft.SharePoint.Client.Search.Query.KeywordQuery(ctx.Object)); };

    }

}
