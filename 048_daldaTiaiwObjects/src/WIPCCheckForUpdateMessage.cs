namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the update manager service to check for an update in the sender's session.
    /// </summary>
    [DataContract]
    public class WIPCCheckForUpdateMessage : WIPCMessageBase
    {
        /// <summary>
        /// Session in which the updater is started
        /// </summary>
        [DataMember(Name = "session_id")]
        public int SessionId { get; set; }
    }
}
