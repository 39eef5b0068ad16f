namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Auth Check/Ping request
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.req:session-cache-check-auth-request",
    ///      "version   : 9.3.8",
    ///      "client_proc_id"   : 96610
    ///      "host_uri" : "server.example",
    ///      "response_pipe_name": "9.3.8.0_SDSDK_951_CALLBACK"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCacheAuthPingRequest : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCacheAuthPingRequest()
        {
            // ClientProcId and HostUri are IsRequired. When ResponsePipeName is left null, the
            // reply goes to the default pipe named in its comment. This request carries no
            // client_id, extension_id or auth_token.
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
        /// The name of the named pipe on which the response (session-cache-check-auth-response) will be sent.
        /// If this field is not set, IWA will default to the "wipc.inp-out" named pipe to ensure backward
        /// compat.
        /// </summary>
        [DataMember(Name = "response_pipe_name")]
        public string ResponsePipeName { get; set; }
    }
}
