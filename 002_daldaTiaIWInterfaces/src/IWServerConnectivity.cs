using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Tracks whether one server is reachable and raises StatusUpdated on change.
    /// </summary>
    public interface IWServerConnectivity : IDisposable
    {
        EServerConnectivity LastStatus { get; }
        /// <summary>
        /// Time when LastStatus was last set, for judging how stale it is.
        /// </summary>
        DateTime StatusSetTime { get; }
        /// <summary>
        /// Starts a check without waiting; the result arrives through StatusUpdated.
        /// </summary>
        void CheckNowAsync();
        /// <summary>
        /// A timeout of -1 means the default timeout applies; refreshStatusAfter also updates
        /// LastStatus.
        /// </summary>
        EServerConnectivity IsServerReachable(int timeout = -1, bool refreshStatusAfter = false);

        string Server { get; }

        // Port of the server we are checking reachability with.
        // Normal server: the normanl API / Web port (cft 8080, WAPI/REST 80/443)
        // ICS: port
        // Semaphore: port
        // SMB: 445
        int Port { get; }

        EServerProbeMethod ProbeMethod { set; get; }
        /// <summary>
        /// Used in place of the built-in check when ProbeMethod selects an external probe.
        /// </summary>
        IWServerProbe ExternalProbe { set; }
        IWOptions WOptions { set; }
        event WServerConnectivityEventHandler StatusUpdated;
    }
}
