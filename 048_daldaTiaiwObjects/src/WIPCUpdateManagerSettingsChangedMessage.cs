namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Tells the update manager service the user's new update settings.
    /// </summary>
    [DataContract]
    public class WIPCUpdateManagerSettingsChangedMessage : WIPCMessageBase
    {
        /// <summary>
        /// Session of the user who changed the settings
        /// </summary>
        [DataMember(Name = "session_id")]
        public int SessionId { get; set; }

        /// <summary>
        /// Whether updates are downloaded without asking
        /// </summary>
        [DataMember(Name = "auto_download_update")]
        public bool AutoDownloadUpdate { get; set; }

        /// <summary>
        /// ID of the selected update channel
        /// </summary>
        [DataMember(Name = "update_channel_id")]
        public string UpdateChannelId { get; set; }
    }
}
