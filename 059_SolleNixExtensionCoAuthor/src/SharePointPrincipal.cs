/*
 * Wraps a SharePoint client Principal behind IfSharePointPrincipal. The wrapper exposes the login
 * name and a Title that both reads and writes the underlying principal.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointPrincipal : IfSharePointPrincipal
    {
        private Microsoft.SharePoint.Client.Principal Principal { get; set; }

        public SharePointPrincipal(Microsoft.SharePoint.Client.Principal o) 
        {
            Principal = o;
        }
        public Microsoft.SharePoint.Client.Principal Object => Principal;

        public string LoginName => Principal.LoginName;

        /// <summary>
        /// Setting Title changes the wrapped principal directly; the wrapper holds no copy of its
        /// own.
        /// </summary>
        public string Title { get => Principal.Title; set => Principal.Title = value; }

        public static Func<Microsoft.SharePoint.Client.Principal, IfSharePointPrincipal> CreateInstance { get; set; } =
            (o) => new SharePointPrincipal(o);
    }
}
