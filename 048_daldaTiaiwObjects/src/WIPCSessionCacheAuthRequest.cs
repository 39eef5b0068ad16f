namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify for requesting auth token with server
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.req:session-cache-auth-request",
    ///      "version   : 9.3.8",
    ///      "client_proc_id"   : 96610,
    ///      "client_id"     : "IMG-OO-CORE-APP",
    ///      "extension_id" : "100",
    ///      "host_uri" : "server.example",
    ///      "response_pipe_name": "9.3.8.0_OUTLOUK_MAPI_SDSDK_951_CALLBACK"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCacheAuthRequest : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCacheAuthRequest()
        {
            // This class derives from WIPCMessageBase rather than WIPCActivity, so only
            // TypeFullName is set here. ClientProcId and HostUri are IsRequired, and
            // deserialization fails if either is absent. ResponsePipeName may be omitted, and the
            // receiver then falls back to its default pipe.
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
        /// The name of the named pipe on which the response (session-cache-auth-response) will be sent. This
        /// is an optional field for backward compatibility. If this field is not set, IWA will default to the
        /// "wipc.inp-out" named pipe that was planned for IWA v9.3.
        /// </summary>
        [DataMember(Name = "response_pipe_name")]
        public string ResponsePipeName { get; set; }
    }
}
