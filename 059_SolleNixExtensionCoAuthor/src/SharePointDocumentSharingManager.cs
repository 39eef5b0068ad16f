/*
 * Gives a static delegate, which can be reassigned, for updating a document's sharing. By default
 * it unwraps the IfSharePointClientContext to its underlying client context and passes every other
 * argument unchanged to DocumentSharingManager.UpdateDocumentSharingInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.SharePoint.Client.Sharing;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public static class SharePointDocumentSharingManager
    {
        /// <summary>
        /// The nine arguments are passed on in this exact order, so a replacement delegate must
        /// take them in the same order.
        /// </summary>
        public static Func<IfSharePointClientContext, string, IList<UserRoleAssignment>, bool, bool, bool, string, bool, bool, IList<UserSharingResult>> UpdateDocumentSharingInfo { get; set; } =
            (context, resourceAddress, userRoleAssignments, validateExistingPermissions, additiveMode, sendServerManagedNotification, customMessage, includeAnonymousLinksInNotification, propagateAcl) =>
        DocumentSharingManager.UpdateDocumentSharingInfo(context.Object, resourceAddress, userRoleAssignments, validateExistingPermissions, additiveMode, sendServerManagedNotification, customMessage, includeAnonymousLinksInNotification, propagateAcl);
    }
}
