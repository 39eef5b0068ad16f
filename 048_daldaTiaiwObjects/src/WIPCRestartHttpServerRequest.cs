namespace daldaTia.iwObjects
{
    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify iwoffice restart-http-server request message
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///   "type":"iwoffice.req:restart-http-server",
    /// }
    /// </summary>
    [DataContract]
    public class WIPCRestartHttpServerRequest : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCRestartHttpServerRequest()
        {
            // This message has no members. Its type alone asks for the restart.
            TypeFullName = GetType().FullName;
        }
    }
}
