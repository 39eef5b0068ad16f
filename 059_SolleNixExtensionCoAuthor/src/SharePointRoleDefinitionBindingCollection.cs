/*
 * Wraps a SharePoint client RoleDefinitionBindingCollection. It supports counting, indexing,
 * adding and removing all bindings on the client object. It has two factories: CreateInstance
 * wraps an existing client collection, and NewInstance creates a new one bound to a given context.
 * Role assignments use these wrappers when they read or add bindings.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointRoleDefinitionBindingCollection : IfSharePointRoleDefinitionBindingCollection
    {
        private Microsoft.SharePoint.Client.RoleDefinitionBindingCollection RoleDefinitionBindingCollection { get; set; }

        public SharePointRoleDefinitionBindingCollection(Microsoft.SharePoint.Client.RoleDefinitionBindingCollection o)
        {
            RoleDefinitionBindingCollection = o;
        }

        public Microsoft.SharePoint.Client.RoleDefinitionBindingCollection Object { get => RoleDefinitionBindingCollection; }

        public int Count => RoleDefinitionBindingCollection.Count;

        /// <summary>
        /// Each index read wraps the definition through SharePointRoleDefinition.CreateInstance,
        /// creating a new wrapper every time.
        /// </summary>
        public IfSharePointRoleDefinition this[int index] => SharePointRoleDefinition.CreateInstance.Invoke(RoleDefinitionBindingCollection[index]);

        /// <summary>
        /// Unwraps the definition before adding it, so the argument must carry a real client
        /// RoleDefinition.
        /// </summary>
        public void Add(IfSharePointRoleDefinition roleDefinition)
        {
            RoleDefinitionBindingCollection.Add(roleDefinition.Object);
        }

        /// <summary>
        /// Clears every binding in the wrapped client collection.
        /// </summary>
        public void RemoveAll()
        {
            RoleDefinitionBindingCollection.RemoveAll();
        }

        public static Func<Microsoft.SharePoint.Client.RoleDefinitionBindingCollection, IfSharePointRoleDefinitionBindingCollection> CreateInstance { get; set; } =
            (o) => new SharePointRoleDefinitionBindingCollection(o);

        /// <summary>
        /// Creates a new client binding collection on the unwrapped context instead of wrapping an
        /// existing one; this is the form passed to SharePointRoleAssignmentCollection.Add.
        /// </summary>
        public static Func<IfSharePointClientContext, IfSharePointRoleDefinitionBindingCollection> NewInstance { get; set; } =
            (ctx) => new SharePointRoleDefinitionBindingCollection(new Microsoft.SharePoint.Client.RoleDefinitionBindingCollection(ctx.Object));
    }
}
