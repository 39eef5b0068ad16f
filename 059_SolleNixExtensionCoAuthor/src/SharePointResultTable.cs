using System;
using System.Collections.Generic;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ResultTable - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointResultTable : IfSharePointResultTable
    {

        /// <summary>
        /// SharePoint result table.
        /// </summary>
        private Microsoft.SharePoint.Client.Search.Query.ResultTable ResultTable { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint result table.</param>
        public SharePointResultTable(Microsoft.SharePoint.Client.Search.Query.ResultTable o)
        {
            // Stores the table without a null check.
            this.ResultTable = o;
        }

        /// <summary>
        /// SharePoint result table.
        /// </summary>
        public Microsoft.SharePoint.Client.Search.Query.ResultTable Object
        {
            get
            {
                // Returns the live table this wrapper reads from.
                return this.ResultTable;
            }
        }

        /// <summary>
        /// Returns a collection of result rows.
        /// </summary>
        public IEnumerable<IDictionary<string, object>> ResultRows
        {
            get
            {
                // Each row maps property names to values; only properties asked for in
                // SelectProperties, plus defaults, appear.
                return this.ResultTable.ResultRows;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.Search.Query.ResultTable, IfSharePointResultTable> CreateInstance { get; set; } = (o) => { return new SharePointResultTable(o); };

    }

}
