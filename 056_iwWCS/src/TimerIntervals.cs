using System;
using dalveMex;

namespace iwWCS
{
    /// <summary>
    /// How long the reconciliation and search-key index timers wait: the configured interval
    /// (hours), and for the first tick the time left since the service last completed.
    /// </summary>
    public static class TimerIntervals
    {
        /// <summary>The first tick of a service that has never run (or was asked to run now): one minute.</summary>
        private const double FIRST_RUN_DELAY_MS = 60 * 1000;

        public static double GetDefaultServiceInterval(FILER_TYPE type)
        {
            switch (type)
            {
                case FILER_TYPE.RECONCILIATION:
                    return TimeSpan.FromHours(ConfigFileReader.ReconciliationInterval).TotalMilliseconds;
                case FILER_TYPE.SEARCH_KEY_INDEX_BUILDER:
                    return TimeSpan.FromHours(ConfigFileReader.BuildSearchKeyIndexInterval).TotalMilliseconds;
                case FILER_TYPE.MAPPED_FOLDER:
                    return TimeSpan.FromSeconds(ConfigFileReader.MappedFolderInterval).TotalMilliseconds;
                default:
                    return FIRST_RUN_DELAY_MS;
            }
        }

        public static double GetStartInterval(FILER_TYPE type)
        {
            DateTime? lastRun = RegistryOptions.GetLastSuccessfulCompletionTime(type);
            if (lastRun == null || lastRun == DateTime.MinValue)
                return FIRST_RUN_DELAY_MS;
            double remaining = (lastRun.Value.AddMilliseconds(GetDefaultServiceInterval(type)) - DateTime.Now).TotalMilliseconds;
            return Math.Max(remaining, FIRST_RUN_DELAY_MS);
        }
    }
}
