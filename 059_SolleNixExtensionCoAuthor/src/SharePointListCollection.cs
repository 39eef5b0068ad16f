/*
 * Wraps a SharePoint client ListCollection behind IfSharePointListCollection. Both the indexer and
 * GetByTitle wrap each list through SharePointList.CreateInstance, so replacing that factory
 * changes what callers of this collection get.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.SharePoint.Client;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointListCollection : IfSharePointListCollection
    {
        private Microsoft.SharePoint.Client.ListCollection ListCollection { get; set; }

        public SharePointListCollection(Microsoft.SharePoint.Client.ListCollection o)
        {
            ListCollection = o;
        }
        public Microsoft.SharePoint.Client.ListCollection Object { get => ListCollection; }

        public int Count => ListCollection.Count;

        /// <summary>
        /// Creates a new wrapper on every access, so two reads of the same index give different
        /// wrapper objects over the same list.
        /// </summary>
        public IfSharePointList this[int index] => SharePointList.CreateInstance.Invoke(ListCollection[index]);

        /// <summary>
        /// Passes the title to the client collection's GetByTitle and wraps the result.
        /// </summary>
        public IfSharePointList GetByTitle(string title)
        {
            return SharePointList.CreateInstance.Invoke(ListCollection.GetByTitle(title));
        }

        public static Func<Microsoft.SharePoint.Client.ListCollection, IfSharePointListCollection> CreateInstance { get; set; } =
            (o) => new SharePointListCollection(o);
    }
}
