namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify complete Offline Listing Context
    /// JSON object to be sent in following format
    ///  {
    ///     "type"  : "iwos.offline_listing_end",
    ///     "version"   : "9.3.0",
    ///     "code"  : "0"
    ///  }
    /// </summary>
    [DataContract]
    public class WIPCOfflineListingEnd : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCOfflineListingEnd()
        {
            // This message carries no members of its own. It exists only to mark that the offline
            // listing sequence has finished, under the shared OfflineListing activity type.
            TypeFullName = GetType().FullName;
            ActivityType = WIPCActivityType.OfflineListing;
        }
    }
}
