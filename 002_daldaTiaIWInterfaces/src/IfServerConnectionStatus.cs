using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Shows server connection status.
    /// </summary>
    public interface IfServerConnectionStatus
    {
        Boolean IsServerReachable();

        // Set in the constructor by the component that shows connection status.
        void SetServerReachableModeObject(IServerReachableRealStatus setModeObj);
    }
}
