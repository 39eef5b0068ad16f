namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Starts an offline listing: the listing messages and WIPCOfflineListingEnd follow
    /// </summary>
    [DataContract]
    public class WIPCOfflineListingBegin : WIPCActivity
    {
        public WIPCOfflineListingBegin()
        {
            ActivityType = WIPCActivityType.OfflineListing;
        }
    }
}
