namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A checked-out document found by the offline scan
    /// </summary>
    [DataContract]
    public class WIPCOfflineFile
    {
        [DataMember(Name = "file_path")]
        public string FilePath { get; set; }

        [DataMember(Name = "base_iwl")]
        public string BaseIWL { get; set; }

        [DataMember(Name = "doc_description")]
        public string DocDescription { get; set; }
    }

    /// <summary>
    /// A checked-out document that is due for upload (check-in)
    /// </summary>
    [DataContract]
    public class WIPCOfflineUploadFile : WIPCOfflineFile
    {
        [DataMember(Name = "open_iwl")]
        public string OpenIWL { get; set; }

        [DataMember(Name = "checkin_iwl")]
        public string CheckinIWL { get; set; }

        [DataMember(Name = "unlock_iwl")]
        public string UnlockIWL { get; set; }
    }

    /// <summary>
    /// A document checked out for longer than the overdue threshold (hours)
    /// </summary>
    [DataContract]
    public class WIPCOfflineCheckoutOverdueFile : WIPCOfflineFile
    {
        [DataMember(Name = "age_threshold")]
        public double AgeThreshold { get; set; }

        [DataMember(Name = "checkedout_duration")]
        public double CheckedoutDuration { get; set; }

        [DataMember(Name = "file_in_use")]
        public bool FileInUse { get; set; }

        [DataMember(Name = "open_iwl")]
        public string OpenIWL { get; set; }

        [DataMember(Name = "unlock_iwl")]
        public string UnlockIWL { get; set; }
    }

    /// <summary>
    /// A document still open, to be closed before leaving
    /// </summary>
    [DataContract]
    public class WIPCOfflineDocCloseReminderFile : WIPCOfflineFile
    {
        [DataMember(Name = "reminder_hour")]
        public double ReminderHour { get; set; }

        [DataMember(Name = "checkedout_duration")]
        public double CheckedoutDuration { get; set; }

        [DataMember(Name = "open_iwl")]
        public string OpenIWL { get; set; }
    }
}
