using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// PeopleManager - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointPeopleManager : IfSharePointPeopleManager
    {

        /// <summary>
        /// SharePoint people manager.
        /// </summary>
        private Microsoft.SharePoint.Client.UserProfiles.PeopleManager PeopleManager { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint people manager</param>
        public SharePointPeopleManager(Microsoft.SharePoint.Client.UserProfiles.PeopleManager o)
        {
            // Stores the people manager without a null check.
            this.PeopleManager = o;
        }

        /// <summary>
        /// SharePoint people manager.
        /// </summary>
        public Microsoft.SharePoint.Client.UserProfiles.PeopleManager Object
        {
            get
            {
                // Returns the live manager, tied to the context it was made with.
                return this.PeopleManager;
            }
        }

        /// <summary>
        /// Gets a collection of user profile properties for the current user.
        /// </summary>
        public IfSharePointPersonProperties GetMyProperties()
        {
            // Queued only; profile values are there after the context runs the query.
            return SharePointPersonProperties.CreateInstance(this.PeopleManager.GetMyProperties());
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<IfSharePointClientContext, IfSharePointPeopleManager> CreateInstance { get; set; } = (ctx) => { return new SharePointPeopleManager(new Microsoft.SharePoint.Client.UserProfiles.PeopleManager(ctx.Object)); };

    }

}
