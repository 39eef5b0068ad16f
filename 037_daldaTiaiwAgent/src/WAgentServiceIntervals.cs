namespace daldaTia.iwAgent
{
    /// <summary>
    /// The timers of the agent's services.
    /// </summary>
    public enum WAgentServiceIntervalType
    {
        NONINTEGRATED_INTERVAL,
        NONINTEGRATED_INTERVAL_SHORT,
        NONINTEGRATED_INTERVAL_LOCKEDFILE,
        Background,
        PurgeRecent,
        DocCloseReminder,
        DEFAULT_UPDATE_INTERVAL_FOR_LIB_BUILDER_MGR,
        DEFAULT_UPDATE_INTERVAL_FOR_RECENT_DB_INDEX,
        DEFAULT_UPDATE_INTERVAL_FOR_CLIENT,
        SelfDiagServiceManager,
    }

    /// <summary>
    /// The default of each service timer, in milliseconds.
    /// </summary>
    public static class WAgentServiceIntervals
    {
        public static int GetValue(WAgentServiceIntervalType type)
        {
            switch (type)
            {
                case WAgentServiceIntervalType.NONINTEGRATED_INTERVAL: return 60 * 1000;
                case WAgentServiceIntervalType.NONINTEGRATED_INTERVAL_SHORT: return 10 * 1000;
                case WAgentServiceIntervalType.NONINTEGRATED_INTERVAL_LOCKEDFILE: return 5 * 1000;
                case WAgentServiceIntervalType.Background: return 15 * 60 * 1000;
                case WAgentServiceIntervalType.PurgeRecent: return 24 * 60 * 60 * 1000;
                case WAgentServiceIntervalType.DocCloseReminder: return 60 * 1000;
                case WAgentServiceIntervalType.DEFAULT_UPDATE_INTERVAL_FOR_LIB_BUILDER_MGR: return 60 * 1000;
                case WAgentServiceIntervalType.DEFAULT_UPDATE_INTERVAL_FOR_RECENT_DB_INDEX: return 4 * 60 * 60 * 1000;
                case WAgentServiceIntervalType.DEFAULT_UPDATE_INTERVAL_FOR_CLIENT: return 20 * 1000;
                default: return 5 * 60 * 1000;
            }
        }
    }

    /// <summary>
    /// The agent's download settings.
    /// </summary>
    public static class WSettings
    {
        /// <summary>
        /// How often each server's configurations are downloaded again, in milliseconds (4 hours).
        /// </summary>
        public static int DownloadConfigsInterval { get; set; } = 4 * 60 * 60 * 1000;
    }
}
