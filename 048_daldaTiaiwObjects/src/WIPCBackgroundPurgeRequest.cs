namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify iwoffice background-purge request message
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///   "type":"iwoffice.req:background-purge",
    ///   "version":"9.3.1",
    ///   "delay_in_seconds": 1,
    ///   "file_name":"c:/users/iw_user_9622_local.log"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCBackgroundPurgeRequest : WIPCMessageBase
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCBackgroundPurgeRequest()
        {
            // DelayInSeconds is an int that is not required. When it is absent it deserializes as
            // 0.
            TypeFullName = GetType().FullName;
        }

        /// <summary>
        /// Log file to be purged based on size and date
        /// </summary>
        [DataMember(Name = "file_name", IsRequired = true)]
        public string FileName { get; set; }

        /// <summary>
        /// Delay in seconds before the purge
        /// </summary>
        [DataMember(Name = "delay_in_seconds")]
        public int DelayInSeconds { get; set; }
    }
}
