/*
 * Wraps a SharePoint client RoleAssignmentCollection. Indexing, Add and GetByPrincipal each return
 * the client's assignment wrapped through SharePointRoleAssignment.CreateInstance. Wrapped
 * arguments are unwrapped through their Object property before the call, so the users and binding
 * collections passed in must carry real client objects.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointRoleAssignmentCollection : IfSharePointRoleAssignmentCollection
    {
        private Microsoft.SharePoint.Client.RoleAssignmentCollection RoleAssignmentCollection { get; set; }

        public SharePointRoleAssignmentCollection(Microsoft.SharePoint.Client.RoleAssignmentCollection o) 
        {
            RoleAssignmentCollection = o;
        }

        public Microsoft.SharePoint.Client.RoleAssignmentCollection Object { get { return RoleAssignmentCollection; } }
        public int Count { get { return RoleAssignmentCollection.Count; } }

        /// <summary>
        /// A new assignment wrapper is created on each access.
        /// </summary>
        public IfSharePointRoleAssignment this[int index] => SharePointRoleAssignment.CreateInstance(RoleAssignmentCollection[index]);

        /// <summary>
        /// Unwraps the user and the role bindings, adds the assignment in the client collection,
        /// and wraps the assignment the client returns.
        /// </summary>
        public IfSharePointRoleAssignment Add(IfSharePointUser user, IfSharePointRoleDefinitionBindingCollection roleBindings)
        {
            return SharePointRoleAssignment.CreateInstance(RoleAssignmentCollection.Add(user.Object, roleBindings.Object));
        }

        /// <summary>
        /// Looks up the assignment for the unwrapped user and wraps whatever the client returns.
        /// </summary>
        public IfSharePointRoleAssignment GetByPrincipal(IfSharePointUser userToFind)
        {
            return SharePointRoleAssignment.CreateInstance(RoleAssignmentCollection.GetByPrincipal(userToFind.Object));
        }

        public static Func<Microsoft.SharePoint.Client.RoleAssignmentCollection, IfSharePointRoleAssignmentCollection> CreateInstance { get; set; } =
            (o) => new SharePointRoleAssignmentCollection(o);
    }
}
