namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// The values of a server's LastReachableStatus (IWDaldaTiaServer, IWServerReachableWrapper),
    /// under the names the callers use.
    /// </summary>
    public static class IWServerReachableStatus
    {
        public const int Unknown = -1;
        public const int NotReachable = 0;
        public const int Reachable = 1;
        // Names other parts use.
        public const int IW_SERVERSTATUS_INVALID = NotReachable;
        public const int eIWServerConfigured = Reachable;
    }
}
