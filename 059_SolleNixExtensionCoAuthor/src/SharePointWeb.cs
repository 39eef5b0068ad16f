using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// SPWeb - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointWeb : IfSharePointWeb
    {

        /// <summary>
        /// CSOM web.
        /// </summary>
        private Microsoft.SharePoint.Client.Web Web { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">CSOM web.</param>
        public SharePointWeb(Microsoft.SharePoint.Client.Web o)
        {
            // Stores the reference as given without a null check, so a null web only fails when a
            // member is first read.
            this.Web = o;
        }

        /// <summary>
        /// CSOM web.
        /// </summary>
        public Microsoft.SharePoint.Client.Web Object
        {
            get
            {
                // Hands out the same CSOM object this wrapper holds, so callers that load or
                // change it act on the shared instance.
                return this.Web;
            }
        }

        /// <summary>
        /// Gets the user object that represents the current user at the time of object access.
        /// </summary>
        public IfSharePointUser CurrentUser
        {
            get
            {
                // Builds a new wrapper on every read, so two reads never return the same wrapper
                // object even when they wrap the same user.
                return SharePointUser.CreateInstance(this.Web.CurrentUser);
            }
        }

        /// <summary>
        /// Ensures that a site user exists for a user.
        /// </summary>
        /// <param name="logonName">The claim encoded login name corresponding to a user.</param>
        /// <returns>User object representation.</returns>
        public IfSharePointUser EnsureUser(string logonName)
        {
            // Only queues the request in CSOM; the returned user has no loaded values until the
            // context runs the query.
            return SharePointUser.CreateInstance(this.Web.EnsureUser(logonName));
        }

        /// <summary>
        /// Returns the file object located at the specified URL.
        /// </summary>
        /// <param name="fileUrl">An absolute URL or a URL relative to the site collection.</param>
        /// <returns>File object representation.</returns>
        public IfSharePointFile GetFileByUrl(string fileUrl)
        {
            // The returned file is a proxy; whether it exists is only known after loading Exists
            // and running the query.
            return SharePointFile.CreateInstance(this.Web.GetFileByUrl(fileUrl));
        }

        /// <summary>
        /// Returns the folder object located at the specified server-relative URL.
        /// </summary>
        /// <param name="serverRelativeUrl">Server-relative site-collection-based URL to the folder.</param>
        /// <returns>Folder object representation.</returns>
        public IfSharePointFolder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            // The folder is not checked here; a wrong path surfaces when the context runs the
            // query.
            return SharePointFolder.CreateInstance(this.Web.GetFolderByServerRelativeUrl(serverRelativeUrl));
        }

        /// <summary>
        /// Gets the absolute URL for the site.
        /// </summary>
        public string Url
        {
            get
            {
                // Reading this before the property is loaded through the context makes CSOM throw.
                return this.Web.Url;
            }
        }

        /// <summary>
        /// Returns the file object located at the specified URL.
        /// </summary>
        /// <param name="fileUrl">A URL to the file that is relative to the site collection.</param>
        /// <returns>File object representation.</returns>
        public IfSharePointFile GetFileByServerRelativeUrl(string fileUrl)
        {
            // Expects a server-relative path, unlike GetFileByUrl, which also takes an absolute
            // URL.
            return SharePointFile.CreateInstance(this.Web.GetFileByServerRelativeUrl(fileUrl));
        }

        /// <summary>
        /// Gets the role definitions that are available for the site.
        /// </summary>
        public IfSharePointRoleDefinitionCollection RoleDefinitions
        {
            get
            {
                // Wraps the CSOM collection as it stands; members must be loaded before they are
                // enumerated.
                return SharePointRoleDefinitionCollection.CreateInstance(this.Web.RoleDefinitions);
            }
        }

        /// <summary>
        /// Gets the list collection for the site.
        /// </summary>
        public IfSharePointListCollection Lists
        {
            get
            {
                // Wraps the CSOM collection as it stands; members must be loaded before they are
                // enumerated.
                return SharePointListCollection.CreateInstance(this.Web.Lists);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.Web, IfSharePointWeb> CreateInstance { get; set; } = (o) => { return new SharePointWeb(o); };

        /// <summary>
        /// Returns a URL for sharing the list, folder, or file with the specified people, groups, or e-mail addresses.
        /// </summary>
        /// <param name="context">The client context</param>
        /// <param name="url">A string that contains the shared URL to list, folder, or file to share. If this parameter is null or empty string, the method will get the URL from the context
        /// object.</param>
        /// <param name="peoplePickerInput">A string that contains the names to give access to the specified list, folder, or file. This string has to include display names of users, groups, or
        /// e-mail addresses. To separate multiple users from one another in this string, use semicolons.</param>
        /// <param name="roleValue">A string that contains the role to give to people, groups or e-mail addresses.</param>
        /// <param name="groupId">An int specifying the ID of default group you like the user to grant permissions.</param>
        /// <param name="propagateAcl">true to break permissions for the target from its parent; otherwise, false.</param>
        /// <param name="sendEmail">true to send an e-mail; otherwise, false.</param>
        /// <param name="includeAnonymousLinkInEmail">true to include in-email anonymous access links; otherwise, false.</param>
        /// <param name="emailSubject">A string that contains the e-mail subject. Specify a value only if the sendEmail parameter is true.</param>
        /// <param name="emailBody">A string that contains the e-mail body. Specify a value only if sendEmail is true.</param>
        /// <param name="useSimplifiedRoles">true to add the permission to easier-to-understand roles (Edit, View, and Manage); otherwise, false.</param>
        /// <returns>Result of the sharing.</returns>
        public static Func<IfSharePointClientContext, string, string, string, int, bool, bool, bool, string, string, bool, IfSharePointSharingResult> ShareObject { get; set; } = (context, url, peoplePickerInput, roleValue, groupId, propagateAcl, sendEmail, includeAnonymousLinkInEmail, emailSubject, emailBody, useSimplifiedRoles) => { return SharePointSharingResult.CreateInstance(Microsoft.SharePoint.Client.Web.ShareObject(context.Object, url, peoplePickerInput, roleValue, groupId, propagateAcl, sendEmail, includeAnonymousLinkInEmail, emailSubject, emailBody, useSimplifiedRoles)); };

        /// <summary>
        /// Stops sharing the list, folder, or file at the specified URL.
        /// </summary>
        /// <param name="context">The client context.</param>
        /// <param name="url">A string that contains the shared URL to list, folder, or file to share. If this parameter is null or empty string, the method will get the URL from the context
        /// object.</param>
        /// <returns>Result of the unsharing.</returns>
        public static Func<IfSharePointClientContext, string, IfSharePointSharingResult> UnshareObject { get; set; } = (context, url) => { return SharePointSharingResult.CreateInstance(Microsoft.SharePoint.Client.Web.UnshareObject(context.Object, url)); };

    }

}
