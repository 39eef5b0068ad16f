namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Ping response to server
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type  : "wipc.resp:session-cache-auth-pong",
    ///      "version   : 9.3.8",
    /// }
    /// </summary>
    [DataContract]
    public class WIPCSessionCachePingResponse : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCSessionCachePingResponse()
        {
            // This response has no members. The type name alone is the reply.
            TypeFullName = GetType().FullName;
        }
    }
}
