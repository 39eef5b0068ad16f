namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Session Cache authentication Response
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.resp:session-cache-auth-response",
    ///      "version   : 9.3.8",
    ///      "auth_token"   : "<auth-token>",
    ///      "host_uri" : "server.example",
    ///      "last_error_code": 0,
    ///      "last_error": "OK",
    ///      "user_id": "user1",
    ///      "user_email": "user1@mail.example",
    ///      "preferred_library": "LIBRARY1"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCacheAuthResponse : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCacheAuthResponse()
        {
            // Every member here is IsRequired, including rest_base_uri and customer_rest_end_point
            // even though the sample lacks them. A payload missing any of these fields fails to
            // deserialize. LastErrorCode is an int and is therefore always present, with 0 in the
            // sample meaning OK.
            TypeFullName = GetType().FullName;
        }

        /// <summary>
        /// Authentication token
        /// </summary>
        [DataMember(Name = "auth_token", IsRequired = true)]
        public string AuthToken { get; set; }

        /// <summary>
        /// Server-Uri
        /// </summary>
        [DataMember(Name = "host_uri", IsRequired = true)]
        public string HostUri { get; set; }

        /// <summary>
        /// Last error code
        /// </summary>
        [DataMember(Name = "last_error_code", IsRequired = true)]
        public int LastErrorCode { get; set; }

        /// <summary>
        /// Last error string
        /// </summary>
        [DataMember(Name = "last_error", IsRequired = true)]
        public string LastError { get; set; }

        /// <summary>
        /// User name in plain text format
        /// </summary>
        [DataMember(Name = "user_id", IsRequired = true)]
        public string UserId { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [DataMember(Name = "user_email", IsRequired = true)]
        public string UserEmail { get; set; }

        /// <summary>
        /// Preferred library for work
        /// </summary>
        [DataMember(Name = "preferred_library", IsRequired = true)]
        public string PreferredLibrary { get; set; }

        /// <summary>
        /// Rest base URI
        /// </summary>
        [DataMember(Name = "rest_base_uri", IsRequired = true)]
        public string RestBaseUri { get; set; }

        /// <summary>
        /// Customer REST end point
        /// </summary>
        [DataMember(Name = "customer_rest_end_point", IsRequired = true)]
        public string CustomerRestEndPoint { get; set; }
    }
}
