using System.Diagnostics.CodeAnalysis;

namespace DaldaTia.Server.Rest.Service
{
    /// <summary>
    /// User response data.
    /// </summary>

    [ExcludeFromCodeCoverage]
    public class UserResData : WJsonResData
    {
        /// <summary>
        /// The LDAP account of the user.
        /// </summary>

        public string distinguished_name { get; set; }

        /// <summary>
        /// The email of the user.
        /// </summary>

        public string email { get; set; }

        /// <summary>
        /// The full name of the user.
        /// </summary>

        public string full_name { get; set; }

        /// <summary>
        /// The ID of the user.
        /// </summary>

        public string id { get; set; }

        /// <summary>
        /// Whether the user is external.
        /// </summary>

        public bool is_external { get; set; }

        /// <summary>
        /// The location of the user.
        /// </summary>

        public string location { get; set; }

        /// <summary>
        /// The phone number of the user.
        /// </summary>

        public string phone { get; set; }

        /// <summary>
        /// The preferred database of the user.
        /// </summary>

        public string preferred_database { get; set; }

        /// <summary>
        /// The sync. ID of the user.
        /// </summary>

        public string sync_id { get; set; }

        /// <summary>
        /// The user domain of the user.
        /// </summary>

        public string user_domain { get; set; }

        /// <summary>
        /// A concatenation of user_location and user_nos.
        /// </summary>

        public string user_id { get; set; }

        /// <summary>
        /// The number of the user.
        /// </summary>

        public int user_nos { get; set; }

        /// <summary>
        /// Temporary Object. Only filled on POST login REST call. WJsonRequest.v_jwt_token must contain the jwt value returned here to use it. 
        /// </summary>
        public string share_jwt {get; set;}

        /// <summary>
        /// Temporary Object. Only filled on POST login REST call. Will be used to Implicit login the SDK.
        /// </summary>
        public string ssid {get; set;}
    }
}
