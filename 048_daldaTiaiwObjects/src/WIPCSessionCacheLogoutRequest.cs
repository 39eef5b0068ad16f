namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Session Cache logout request
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.req:session-cache-logout-request",
    ///      "version   : 9.3.8",
    ///      "client_proc_id"   : 96610,
    ///      "client_id"     : "IMG-OO-CORE-APP",
    ///      "extension_id" : "100",
    ///      "host_uri" : "server.example",
    ///      "auth_token"   : "<auth-token>"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCacheLogoutRequest : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCacheLogoutRequest()
        {
            // ClientProcId and HostUri are required, while AuthToken, Client and ExtensionID may
            // be omitted. A logout can therefore be sent with no token at all.
            TypeFullName = GetType().FullName;
        }

        /// <summary>
        /// Client process ID to prevent re-entry
        /// </summary>
        [DataMember(Name = "client_proc_id", IsRequired = true)]
        public long ClientProcId { get; set; }

        /// <summary>
        /// Server/Host URI
        /// </summary>
        [DataMember(Name = "host_uri", IsRequired = true)]
        public string HostUri { get; set; }

        /// <summary>
        /// Name of the client, e.g. OUTLOOK_MAPI. The field is optional (for now)
        /// </summary>
        [DataMember(Name = "client_id")]
        public string Client { get; set; }

        /// <summary>
        /// Name of the extension, e.g. 100. The field is optional (for now)
        /// </summary>
        [DataMember(Name = "extension_id")]
        public string ExtensionID { get; set; }

        /// <summary>
        /// Authentication token of the logged-in user
        /// </summary>
        [DataMember(Name = "auth_token")]
        public string AuthToken { get; set; }
    }
}
