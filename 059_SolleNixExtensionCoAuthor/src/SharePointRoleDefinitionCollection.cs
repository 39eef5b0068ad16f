/*
 * Wraps a SharePoint client RoleDefinitionCollection behind IfSharePointRoleDefinitionCollection.
 * Both the indexer and GetByType pass each definition through
 * SharePointRoleDefinition.CreateInstance, so replacing that factory changes what both return.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.SharePoint.Client;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class SharePointRoleDefinitionCollection : IfSharePointRoleDefinitionCollection
    {
        private Microsoft.SharePoint.Client.RoleDefinitionCollection RoleDefinitionCollection { get; set; }

        public SharePointRoleDefinitionCollection(Microsoft.SharePoint.Client.RoleDefinitionCollection o)
        {
            RoleDefinitionCollection = o;
        }

        public Microsoft.SharePoint.Client.RoleDefinitionCollection Object { get => RoleDefinitionCollection; }

        public int Count => RoleDefinitionCollection.Count;

        /// <summary>
        /// Builds a new definition wrapper on every index read.
        /// </summary>
        public IfSharePointRoleDefinition this[int index] => SharePointRoleDefinition.CreateInstance.Invoke(RoleDefinitionCollection[index]);

        /// <summary>
        /// Asks the client collection for the definition of the given RoleType and wraps it; the
        /// wrapper's RoleTypeKind reports that type back.
        /// </summary>
        public IfSharePointRoleDefinition GetByType(RoleType roleType)
        {
            return SharePointRoleDefinition.CreateInstance.Invoke(RoleDefinitionCollection.GetByType(roleType));
        }

        public static Func<Microsoft.SharePoint.Client.RoleDefinitionCollection, IfSharePointRoleDefinitionCollection> CreateInstance { get; set; } =
            (o) => new SharePointRoleDefinitionCollection(o);
    }
}
