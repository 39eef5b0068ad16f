/*
 * Wraps a SharePoint client RoleAssignment. Member and RoleDefinitionBindings are wrapped through
 * the principal and binding-collection factories each time they are read. Update and DeleteObject
 * pass straight to the client object, so they follow its client-context rules for when changes are
 * sent.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointRoleAssignment : IfSharePointRoleAssignment
    {
        private Microsoft.SharePoint.Client.RoleAssignment RoleAssignment { get; set; }

        public SharePointRoleAssignment(Microsoft.SharePoint.Client.RoleAssignment o) 
        {
            RoleAssignment = o;
        }
        public Microsoft.SharePoint.Client.RoleAssignment Object => RoleAssignment;
        /// <summary>
        /// Builds a new principal wrapper on every read, using SharePointPrincipal.CreateInstance.
        /// </summary>
        public IfSharePointPrincipal Member => SharePointPrincipal.CreateInstance(RoleAssignment.Member);

        public IfSharePointRoleDefinitionBindingCollection RoleDefinitionBindings => SharePointRoleDefinitionBindingCollection.CreateInstance(RoleAssignment.RoleDefinitionBindings);

        /// <summary>
        /// Forwards to the client object's Update; the change is sent when the client context next
        /// runs its query.
        /// </summary>
        public void Update()
        {
            RoleAssignment.Update();
        }

        /// <summary>
        /// Forwards to the client object's DeleteObject; after that, this wrapper still holds the
        /// same client object.
        /// </summary>
        public void DeleteObject()
        {
            RoleAssignment.DeleteObject();
        }

        public static Func<Microsoft.SharePoint.Client.RoleAssignment, IfSharePointRoleAssignment> CreateInstance { get; set; } =
            (o) => new SharePointRoleAssignment(o);
    }
}
