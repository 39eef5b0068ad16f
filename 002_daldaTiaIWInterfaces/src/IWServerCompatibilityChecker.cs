using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Exposed to COM; keep the GUID fixed so existing COM clients can still bind.
    /// </summary>
    [ComVisible(true)] 
    [Guid("3AA4A2EE-2B7F-4F8B-9F66-B1494F482DB9")]
    public interface IWServerCompatibilityChecker
    {
        /// <summary>
        /// Checks whether the connected server supports a capability.
        /// </summary>
        bool IsCapabilityAvailable(EnumCapability capability);
        /// <summary>
        /// Answers without contacting the server, for use when offline.
        /// </summary>
        bool IsCapabilityAvailableOffline(EnumCapability capability);

        // Usually populate from workspace server
        // e.g. "https://fqdn/work/api/"
        string WebUrlPrefix { get; }

        // Usually populate from workspace server
        // e.g. "10.6.1"
        Version WebAppVersion { get; }
    }
}
