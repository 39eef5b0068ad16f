namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify doc close reminder listing
    /// JSON object to be sent in following format
    ///
    /// For single file item in reminder
    ///  {
    ///     "type"      : "iwos.offline_doc_close_reminder",
    ///     "version"   : "9.3.0",
    ///     "src_library"   : "active",
    ///     "message"   : "Offline status refersh in progress ...",
    ///     "code"      : 5,
    ///     "file"      :
    ///                      {
    ///                       "id":"library1!1.1",
    ///                       "alias":"library1",
    ///                       "name":"CONSTRUCTION MGMT MANUAL.docx",
    ///                       "version":"0",
    ///                       "last_usage_time":1662407825,
    ///                       "filesize":43967296,
    ///                       "file_path":"/core/library1/Work/user1/CONSTRUCTION MGMT MANUAL.docx",
    ///                       "checkout_date":1662407805,
    ///                       "checkout_catid":46,
    ///                       "checkout_comment":" ",
    ///                       "checkout_description":" ",
    ///                       "checkout_due_date":1662421205,
    ///                       "checkout_location":"Home",
    ///                       "checkout_reservation":"M",
    ///                       "type_desc":"Word Document",
    ///                       "author":"author1",
    ///                       "can_remind_later":true
    ///                  }
    ///  }
    /// </summary>
    [DataContract]
    public class WIPCOfflineDocCloseReminderListing : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCOfflineDocCloseReminderListing()
        {
            // Reports the runtime type name. The activity type is the same OfflineListing value
            // that the upload, overdue, end, reminder and request messages use.
            TypeFullName = GetType().FullName;
            // The single reminder file, with its times given as epoch seconds, travels in File.
            ActivityType = WIPCActivityType.OfflineListing;
        }

        /// <summary>
        /// File object for the doc close reminder
        /// </summary>
        [DataMember(Name = "file")]
        public WIPCOfflineDocCloseReminderFile File { get; set; }
    }
}
