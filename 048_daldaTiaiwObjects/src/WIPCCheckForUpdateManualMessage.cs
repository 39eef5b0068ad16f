namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the update manager service for a check for an update that the user started.
    /// </summary>
    [DataContract]
    public class WIPCCheckForUpdateManualMessage : WIPCMessageBase
    {
        /// <summary>
        /// Session in which the updater is started
        /// </summary>
        [DataMember(Name = "session_id")]
        public int SessionId { get; set; }
    }
}
