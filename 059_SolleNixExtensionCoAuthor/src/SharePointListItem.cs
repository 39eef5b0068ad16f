using System;
using System.Collections.Generic;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// ListItem - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointListItem : SharePointClientObject, IfSharePointListItem
    {

        /// <summary>
        /// SharePoint list item.
        /// </summary>
        private Microsoft.SharePoint.Client.ListItem ListItem { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint list item.</param>
        public SharePointListItem(Microsoft.SharePoint.Client.ListItem o) : base(o)
        {
            // Stores the list item without a null check.
            this.ListItem = o;
        }

        /// <summary>
        /// SharePoint list item.
        /// </summary>
        public new Microsoft.SharePoint.Client.ListItem Object
        {
            get
            {
                // Returns the live item, so loads queued on it fill in this wrapper too.
                return this.ListItem;
            }
        }

        /// <summary>
        /// Gets the set of role assignments that define the set of users and/or groups to whom securable scopes have granted specific permissions.
        /// </summary>
        public IfSharePointRoleAssignmentCollection RoleAssignments
        {
            get
            {
                // Needs loading before enumeration; when inheritance is kept, these come from the
                // parent.
                return SharePointRoleAssignmentCollection.CreateInstance(this.ListItem.RoleAssignments);
            }
        }

        /// <summary>
        /// Removes the broken role inheritance from a list item and causes it to inherit role assignments from its parent object.
        /// </summary>
        public void ResetRoleInheritance()
        {
            // Drops the item's own permissions; takes effect when the context runs the query.
            this.ListItem.ResetRoleInheritance();
        }

        /// <summary>
        /// Breaks the role assignment inheritance of the securable object and copies the role assignments from the parent object to its child object
        /// if the "copyRoleAssignments" flag is set to true; otherwise no role assignments are copied. In addition, if the "clearSubscopes" flag
        /// is set to true, it clears all role assignments from the child objects of the securable object. Otherwise, no changes are made to
        /// the child objects.
        /// </summary>
        /// <param name="copyRoleAssignments">the flag indicates if it should copy the role assignments to its child objects.</param>
        /// <param name="clearSubscopes">the flag indicates if it should clear all role assignments from the child objects.</param>
        public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes)
        {
            // With copy set to false the item is left with no assignments of its own until some
            // are added.
            this.ListItem.BreakRoleInheritance(copyRoleAssignments, clearSubscopes);
        }

        /// <summary>
        /// Deletes the object by moving it to the recycle bin.
        /// </summary>
        public void DeleteObject()
        {
            // Sends the item to the recycle bin rather than deleting it outright, so it can be
            // restored.
            this.ListItem.Recycle();
        }

        /// <summary>
        /// Gets the key name pair collection that represents the field values of the list item.
        /// </summary>
        public Dictionary<string, object> FieldValues
        {
            get
            {
                // Holds only fields that were loaded; reading a missing key throws
                // KeyNotFoundException.
                return this.ListItem.FieldValues;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.ListItem, IfSharePointListItem> CreateInstance { get; set; } = (o) => { return new SharePointListItem(o); };

    }

}
