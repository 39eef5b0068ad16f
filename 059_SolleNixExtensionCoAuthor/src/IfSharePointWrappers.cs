// The interfaces of the SharePoint*.cs wrappers (their members as the wrappers hold them), and
// the user wrapper those wrappers hand out.
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Client;

namespace SolleNix.Extension.CoAuthor
{
    public interface IfSharePointKeywordQuery
    {
        Microsoft.SharePoint.Client.Search.Query.KeywordQuery Object { get; }
        IfSharePointStringCollection SelectProperties { get; }
        string QueryText { get; set; }
        bool TrimDuplicates { get; set; }
        int RowLimit { get; set; }
    }

    public interface IfSharePointStringCollection
    {
        Microsoft.SharePoint.Client.Search.Query.StringCollection Object { get; }
        void Add(string property);
    }

    public interface IfSharePointSearchExecutor
    {
        Microsoft.SharePoint.Client.Search.Query.SearchExecutor Object { get; }
        IfSharePointClientResultResultTableCollection ExecuteQuery(IfSharePointKeywordQuery query);
    }

    public interface IfSharePointResultTable
    {
        Microsoft.SharePoint.Client.Search.Query.ResultTable Object { get; }
        IEnumerable<IDictionary<string, object>> ResultRows { get; }
    }

    public interface IfSharePointResultTableCollection
    {
        Microsoft.SharePoint.Client.Search.Query.ResultTableCollection Object { get; }
        int Count { get; }
        IfSharePointResultTable this[int index] { get; }
    }

    public interface IfSharePointPeopleManager
    {
        Microsoft.SharePoint.Client.UserProfiles.PeopleManager Object { get; }
        IfSharePointPersonProperties GetMyProperties();
    }

    public interface IfSharePointPersonProperties
    {
        Microsoft.SharePoint.Client.UserProfiles.PersonProperties Object { get; }
        string PersonalUrl { get; }
    }

    public interface IfSharePointPrincipal
    {
        Principal Object { get; }
        string LoginName { get; }
        string Title { get; set; }
    }

    public interface IfSharePointRoleAssignment
    {
        RoleAssignment Object { get; }
        IfSharePointPrincipal Member { get; }
        IfSharePointRoleDefinitionBindingCollection RoleDefinitionBindings { get; }
        void Update();
        void DeleteObject();
    }

    public interface IfSharePointRoleAssignmentCollection
    {
        RoleAssignmentCollection Object { get; }
        int Count { get; }
        IfSharePointRoleAssignment this[int index] { get; }
        IfSharePointRoleAssignment Add(IfSharePointUser user, IfSharePointRoleDefinitionBindingCollection roleBindings);
        IfSharePointRoleAssignment GetByPrincipal(IfSharePointUser userToFind);
    }

    public interface IfSharePointRoleDefinition
    {
        RoleDefinition Object { get; }
        RoleType RoleTypeKind { get; }
    }

    public interface IfSharePointRoleDefinitionBindingCollection
    {
        RoleDefinitionBindingCollection Object { get; }
        int Count { get; }
        IfSharePointRoleDefinition this[int index] { get; }
        void Add(IfSharePointRoleDefinition roleDefinition);
        void RemoveAll();
    }

    public interface IfSharePointRoleDefinitionCollection
    {
        RoleDefinitionCollection Object { get; }
        int Count { get; }
        IfSharePointRoleDefinition this[int index] { get; }
        IfSharePointRoleDefinition GetByType(RoleType roleType);
    }

    public interface IfSharePointSharingResult
    {
        SharingResult Object { get; }
    }

    /// <summary>
    /// User - wrapper.
    /// </summary>
    public class SharePointUser : SharePointClientObject, IfSharePointUser
    {
        public SharePointUser(User o) : base(o) { }

        public new User Object { get { return (User)base.Object; } }

        public string Email { get { return Object.Email; } }

        public string LoginName { get { return Object.LoginName; } }

        public string Title { get { return Object.Title; } }

        public static new Func<User, IfSharePointUser> CreateInstance { get; set; } = (o) => { return new SharePointUser(o); };
    }
}
