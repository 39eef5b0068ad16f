namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Session Cache authentication Ping Response
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.resp:session-cache-check-auth-response",
    ///      "version   : 9.3.8",
    ///      "host_uri" : "server.example",
    ///      "auth_in_progress": false
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCacheAuthPingResponse : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCacheAuthPingResponse()
        {
            // Both members are IsRequired. AuthInProgress is a bool, so it is always written, and
            // false is a real answer rather than a sign that the field was missing.
            TypeFullName = GetType().FullName;
        }

        /// <summary>
        /// Server-Uri
        /// </summary>
        [DataMember(Name = "host_uri", IsRequired = true)]
        public string HostUri { get; set; }

        /// <summary>
        /// Flag to indicate if auth process going on server machine
        /// </summary>
        [DataMember(Name = "auth_in_progress", IsRequired = true)]
        public bool AuthInProgress { get; set; }
    }
}
