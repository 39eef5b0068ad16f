namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the update manager service to install a downloaded update.
    /// </summary>
    [DataContract]
    public class WIPCInstallUpdateMessage : WIPCMessageBase
    {
        /// <summary>
        /// Session in which the updater is started
        /// </summary>
        [DataMember(Name = "session_id")]
        public int SessionId { get; set; }
    }
}
