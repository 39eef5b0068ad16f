namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Reponsible for notifying IW Client on status report of offline status listing
    /// JSON object to be sent in following format
    /// {
    ///      "type"  : "iwos.offline_upload",
    ///      "version"   : "9.3.0",
    ///      "docnum"    : "123.1",
    ///      "code"  : "0",
    ///      "status"    : { "code" : "5", "desc" : "Uploading to library ..."},
    ///      "src_library"   : "ACTIVE",
    ///      "src_file"  : "c:\\tmp\\abc.tmp",
    ///      "dst_file"  : "c:\\users\\guest\\documents\\daldaTia\\abc.tmp" 
    /// }
    /// </summary>
    [DataContract]
    public class WIPCOfflineUploadListing : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCOfflineUploadListing()
        {
            // TypeFullName is taken from the runtime type, so a subclass reports its own name
            // rather than this one. Every offline message shares the OfflineListing activity type,
            // which means the concrete class, not the activity type, tells them apart.
            TypeFullName = GetType().FullName;
            ActivityType = WIPCActivityType.OfflineListing;
        }

        /// <summary>
        /// File to be uploaded when back online read/write mode
        /// </summary>
        [DataMember(Name = "file")]
        public WIPCOfflineUploadFile File { get; set; }
    }
}
