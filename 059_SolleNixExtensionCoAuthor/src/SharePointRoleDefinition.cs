/*
 * Wraps a SharePoint client RoleDefinition behind IfSharePointRoleDefinition and exposes its role
 * type, using a static factory that can be reassigned.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointRoleDefinition : IfSharePointRoleDefinition
    {
        private Microsoft.SharePoint.Client.RoleDefinition RoleDefinition { get; set; }

        public SharePointRoleDefinition(Microsoft.SharePoint.Client.RoleDefinition o) {
            RoleDefinition = o;
        }

        public Microsoft.SharePoint.Client.RoleDefinition Object => RoleDefinition;

        /// <summary>
        /// Returns the client definition's RoleTypeKind, which callers can compare with the
        /// RoleType values used by GetByType on the definition collection.
        /// </summary>
        public Microsoft.SharePoint.Client.RoleType RoleTypeKind => RoleDefinition.RoleTypeKind;

        public static Func<Microsoft.SharePoint.Client.RoleDefinition, IfSharePointRoleDefinition> CreateInstance { get; set; } =
            (o) => new SharePointRoleDefinition(o);
    }
}
