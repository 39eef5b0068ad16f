using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// SharingResult - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointSharingResult : IfSharePointSharingResult
    {

        /// <summary>
        /// Result of list, folder, or file sharing with users.
        /// </summary>
        private Microsoft.SharePoint.Client.SharingResult SharingResult { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">Result of list, folder, or file sharing with users.</param>
        public SharePointSharingResult(Microsoft.SharePoint.Client.SharingResult o)
        {
            // Stores the sharing result without a null check.
            this.SharingResult = o;
        }

        /// <summary>
        /// Result of list, folder, or file sharing with users.
        /// </summary>
        public Microsoft.SharePoint.Client.SharingResult Object
        {
            get
            {
                // Exposes the CSOM result, since this wrapper has no members of its own for
                // reading the outcome.
                return this.SharingResult;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.SharingResult, IfSharePointSharingResult> CreateInstance { get; set; } = (o) => { return new SharePointSharingResult(o); };

    }

}
