namespace daldaTia.iwObjects
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A product of an update channel
    /// </summary>
    [DataContract]
    public class WIPCUpdatedProductDetail
    {
        [DataMember(Name = "id")]
        public string ID { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "up_to_date")]
        public bool UpToDate { get; set; }

        [DataMember(Name = "installed")]
        public bool Installed { get; set; }

        [DataMember(Name = "updated")]
        public bool Updated { get; set; }
    }

    /// <summary>
    /// An update channel and its products
    /// </summary>
    [DataContract]
    public class WIPCUpdateChannel
    {
        [DataMember(Name = "id")]
        public string ID { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "what_is_new")]
        public string WhatIsNew { get; set; }

        /// <summary>
        /// UTC due date of the update, round-trip format; empty when none
        /// </summary>
        [DataMember(Name = "utc_update_due_date")]
        public string UtcUpdateDueDate { get; set; }

        [DataMember(Name = "products")]
        public WIPCUpdatedProductDetail[] Products { get; set; }

        public DateTime? UtcUpdateDueDateObject
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(UtcUpdateDueDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date) ? date : null;
            }
        }
    }

    /// <summary>
    /// The channels offered and the one selected
    /// </summary>
    [DataContract]
    public class WIPCUpdateChannels
    {
        [DataMember(Name = "channels")]
        public WIPCUpdateChannel[] Channels { get; set; }

        [DataMember(Name = "selected_channel")]
        public string SelectedChannel { get; set; }

        [DataMember(Name = "auto_download")]
        public bool AutoDownload { get; set; }

        [DataMember(Name = "disable_channel_selection")]
        public bool DisableChannelSelection { get; set; }
    }

    /// <summary>
    /// Data section of the update messages (also the contents of updateinfo.json)
    /// </summary>
    [DataContract]
    public class WIPCUpdateAvailableData
    {
        [DataMember(Name = "update_channels")]
        public WIPCUpdateChannels UpdateChannels { get; set; }
    }

    /// <summary>
    /// Tells the agent that an update is available
    /// </summary>
    [DataContract]
    public class WIPCUpdateAvailable : WIPCActivity
    {
        public WIPCUpdateAvailable()
        {
            ActivityType = WIPCActivityType.IPC_UPDATE_AVAIL;
        }

        [DataMember(Name = "data", EmitDefaultValue = false)]
        public WIPCUpdateAvailableData Data { get; set; }

        [DataMember(Name = "update_info_json_data", EmitDefaultValue = false)]
        public string UpdateInfoJsonData { get; set; }
    }

    /// <summary>
    /// Tells the agent that an update was installed
    /// </summary>
    [DataContract]
    public class WIPCUpdateInstalled : WIPCActivity
    {
        public WIPCUpdateInstalled()
        {
            ActivityType = WIPCActivityType.IPC_UPDATE_INSTALLED;
        }

        [DataMember(Name = "data", EmitDefaultValue = false)]
        public WIPCUpdateAvailableData Data { get; set; }

        [DataMember(Name = "restart_machine", EmitDefaultValue = false)]
        public bool RestartMachine { get; set; }

        [DataMember(Name = "update_info_json_data", EmitDefaultValue = false)]
        public string UpdateInfoJsonData { get; set; }
    }

    /// <summary>
    /// Tells the agent the result of an update download
    /// </summary>
    [DataContract]
    public class WIPCUpdateDownloaded : WIPCActivity
    {
        public WIPCUpdateDownloaded()
        {
            ActivityType = WIPCActivityType.IPC_UPDATE_DOWNLOADED;
        }

        [DataMember(Name = "data")]
        public WIPCUpdateCheckedData Data { get; set; }
    }

    /// <summary>
    /// Tells the agent that an update is being downloaded
    /// </summary>
    [DataContract]
    public class WIPCDownloadingUpdate : WIPCActivity
    {
        public WIPCDownloadingUpdate()
        {
            ActivityType = WIPCActivityType.IPC_DOWNLOADING;
        }
    }
}
