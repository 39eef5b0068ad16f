using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// PersonProperties - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointPersonProperties : IfSharePointPersonProperties
    {

        /// <summary>
        /// SharePoint person properties.
        /// </summary>
        private Microsoft.SharePoint.Client.UserProfiles.PersonProperties PersonProperties { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint person properties.</param>
        public SharePointPersonProperties(Microsoft.SharePoint.Client.UserProfiles.PersonProperties o)
        {
            // Stores the profile properties without a null check.
            this.PersonProperties = o;
        }

        /// <summary>
        /// SharePoint person properties.
        /// </summary>
        public Microsoft.SharePoint.Client.UserProfiles.PersonProperties Object
        {
            get
            {
                // Returns the live properties object this wrapper reads from.
                return this.PersonProperties;
            }
        }

        /// <summary>
        /// Gets the URL of the user's personal site.
        /// </summary>
        public string PersonalUrl
        {
            get
            {
                // Must be loaded before reading, or CSOM throws on access.
                return this.PersonProperties.PersonalUrl;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.UserProfiles.PersonProperties, IfSharePointPersonProperties> CreateInstance { get; set; } = (o) => { return new SharePointPersonProperties(o); };

    }

}
