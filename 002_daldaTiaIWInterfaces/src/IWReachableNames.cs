namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Names the add-in commands use for a server's LastReachableStatus values (see
    /// IWServerReachableStatus) and for FileUtil.FileExists results.
    /// </summary>
    public enum IWReachable
    {
        REACHABLE_UNKNOWN = IWServerReachableStatus.Unknown,
        REACHABLE_FAILED = IWServerReachableStatus.NotReachable,
        REACHABLE_OK = IWServerReachableStatus.Reachable,
    }

    public static class IWReachableStates
    {
        public const int ecmUnreachable = IWServerReachableStatus.NotReachable;
        public const int ecmReachable = IWServerReachableStatus.Reachable;
    }

    public static class IWEnumServerStatus
    {
        public const int eIWServerStatusUnreachable = IWServerReachableStatus.NotReachable;
    }

    public static class IWEnumServerReachableStatus
    {
        public const int IWEnumServerNetworkUnreachable = IWServerReachableStatus.NotReachable;
    }

    /// <summary>FileUtil.FileExists results: nothing, a file, a folder; a URL is never a local item.</summary>
    public enum IWFileExist
    {
        FILESYSTEM_ITEM_TYPE_INVALID = -1,
        FILESYSTEM_ITEM_TYPE_NONE = 0,
        FILESYSTEM_ITEM_TYPE_FILE = 1,
        FILESYSTEM_ITEM_TYPE_FOLDER = 2,
        FILESYSTEM_ITEM_TYPE_URL = 3,
    }
}
