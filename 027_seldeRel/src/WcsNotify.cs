using daldaTia.Utilities;

namespace seldeRel
{
    /// <summary>
    /// Requests to the background filer. A search-key index rebuild is asked for by marking the
    /// index builder's last run time "RunNow", which makes the filer see it as due.
    /// </summary>
    public static class WcsNotify
    {
        private static readonly string HKCU_WCS_SERVICE_TIMES = @"SOFTWARE\daldaTia\Work\10.0\WCS\ServiceTimes";

        public static void RequestSearchKeyIndex()
        {
            RegistryHandler.SetStringValue(HKCU_WCS_SERVICE_TIMES, "SearchKeyIndexBuilder", "RunNow");
        }
    }
}
