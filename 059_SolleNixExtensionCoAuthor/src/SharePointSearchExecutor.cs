using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// SharePointSearchExecutor - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointSearchExecutor : IfSharePointSearchExecutor
    {

        /// <summary>
        /// SharePoint query executor.
        /// </summary>
        private Microsoft.SharePoint.Client.Search.Query.SearchExecutor SearchExecutor { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint query executor.</param>
        public SharePointSearchExecutor(Microsoft.SharePoint.Client.Search.Query.SearchExecutor o)
        {
            // Stores the executor without a null check; each wrapper uses exactly one executor.
            this.SearchExecutor = o;
        }

        /// <summary>
        /// SharePoint query executor.
        /// </summary>
        public Microsoft.SharePoint.Client.Search.Query.SearchExecutor Object
        {
            get
            {
                // Exposes the same executor instance, so queries queued through it share the
                // context of its creator.
                return this.SearchExecutor;
            }
        }

        /// <summary>
        /// Result of executing the given query.
        /// </summary>
        /// <param name="query">Query.</param>
        /// <returns>Query result.</returns>
        public IfSharePointClientResultResultTableCollection ExecuteQuery(IfSharePointKeywordQuery query)
        {
            // Only queues the query; Value on the result is empty until the context runs the
            // query.
            return SharePointClientResultResultTableCollection.CreateInstance(this.SearchExecutor.ExecuteQuery(query.Object));
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<IfSharePointClientContext, IfSharePointSearchExecutor> CreateInstance { get; set; } = (ctx) => { return new SharePointSearchExecutor(new Microsoft.SharePoint.Client.Search.Query.SearchExecutor(ctx.Object)); };

    }

}
