/*
 * Wraps a SharePoint client List behind IfSharePointList and exposes its title and root folder,
 * creating wrappers through static factories that can be reassigned.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointList : IfSharePointList
    {
        private Microsoft.SharePoint.Client.List List { get; set; }

        public SharePointList(Microsoft.SharePoint.Client.List o)
        {
            List = o;
        }

        public Microsoft.SharePoint.Client.List Object { get => List; }

        /// <summary>
        /// Each read creates a new folder wrapper through SharePointFolder.CreateInstance, so
        /// replacing that factory changes what is returned here.
        /// </summary>
        public IfSharePointFolder RootFolder => SharePointFolder.CreateInstance.Invoke(List.RootFolder);

        public string Title => List.Title;

        public static Func<Microsoft.SharePoint.Client.List, IfSharePointList> CreateInstance { get; set; } =
            (o) => new SharePointList(o);
    }
}
