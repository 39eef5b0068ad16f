namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class responsible to notify IW Client on Reminder
    /// JSON object to be sent in following format
    ///  {
    ///   "type":"iwos.offline_listing_reminder",
    ///   "version"   : "9.3.0",
    ///   "src_library"   : "ACTIVE",
    ///   "message"   : "Offline status refersh in progress ...",
    ///   "snooze":true,
    ///   "dismiss":false,
    ///   "code": 5
    ///  }
    /// </summary>
    [DataContract]
    public class WIPCOfflineListingReminder : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCOfflineListingReminder()
        {
            // The Snooze and Dismiss flags are plain bools, so both are always serialized; an
            // unset flag goes out as false.
            TypeFullName = GetType().FullName;
            ActivityType = WIPCActivityType.OfflineListing;
        }

        /// <summary>
        /// Snooze flag
        /// </summary>
        [DataMember(Name = "snooze")]
        public bool Snooze { get; set; }

        /// <summary>
        /// Dismiss flag
        /// </summary>
        [DataMember(Name = "dismiss")]
        public bool Dismiss { get; set; }
    }
}
