namespace daldaTia.iwObjects
{

    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Responsible for request offline listing of content on server to IW Client
    /// JSON object to be sent in following format
    /// {
    ///      "type"  : "iwos.offline_listing_request",
    ///      "version"   : "9.3.0"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCOfflineListingRequest : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCOfflineListingRequest()
        {
            // A request with no payload. It shares the OfflineListing activity type with the
            // listing messages that answer it.
            TypeFullName = GetType().FullName;
            ActivityType = WIPCActivityType.OfflineListing;
        }
    }
}
