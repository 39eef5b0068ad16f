/*
 * Reads the co-authoring "UserLookupMaxResults" option from the server options each time it is
 * accessed. A missing, zero or negative value yields the default of 25.
 */
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwCommandUtilities
{
    public static class CoAuthorPreferences
    {
        const int USER_LOOKUP_MAX_RESULTS_DEFAULT_VALUE = 25;

        public static int UserLookupMaxResults => GetUserLookupMaxResults();

        static int GetUserLookupMaxResults()
        {
            int ret = WOptionsManager.GetOptionValueAsInt(WServerMgr.Instance.Options,
                "coauthoring",
                "UserLookupMaxResults", -1);
            return (ret > 0) ? ret : USER_LOOKUP_MAX_RESULTS_DEFAULT_VALUE;
        }
    }
}
