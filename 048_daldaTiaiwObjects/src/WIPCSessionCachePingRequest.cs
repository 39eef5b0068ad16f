namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Ping request to Session Cache
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.req:iwa_ping",
    ///      "version   : 9.3.8",
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCachePingRequest : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCachePingRequest()
        {
            // The only member here is the optional ResponsePipeName. A ping with that field left
            // null still forms a valid message.
            TypeFullName = GetType().FullName;
        }

        /// <summary>
        /// The name of the named pipe on which the response (wipc.resp:iwa_ping) will be sent. This
        /// is an optional field for backward compatibility. If this field is not set, IWA will default to the
        /// "wipc.inp-out" named pipe that was planned for IWA v9.3.
        /// </summary>
        [DataMember(Name = "response_pipe_name")]
        public string ResponsePipeName { get; set; }
    }
}
