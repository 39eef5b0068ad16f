/*
 * Reads and writes per-user settings under two registry subkeys: configuration values, and the
 * time each background service last completed. The time accessors map a FILER_TYPE to a value name
 * through GetServiceName, and only three types have one. For any other type the getter returns
 * null and the setter writes nothing. Times are stored as strings in the current culture's format
 * and parsed back with the current culture.
 */
using daldaTia.Utilities;
using Microsoft.Win32;
using System;
using System.Globalization;

namespace iwWCS
{
    public static class RegistryOptions
    {
        /// <summary>
        /// Relative subkey paths. The DWORD accessors pair them with Registry.CurrentUser
        /// explicitly, while the string accessors use the overload without a hive argument.
        /// </summary>
        private static readonly string HKCU_WCS_CONFIG = @"SOFTWARE\daldaTia\Work\10.0\WCS\Config";
        private static readonly string HKCU_WCS_SERVICE_TIMES = @"SOFTWARE\daldaTia\Work\10.0\WCS\ServiceTimes";

        public static string InboxFilerSearchCriteria
        {
            get
            {
                return (RegistryHandler.GetStringValue(HKCU_WCS_CONFIG, "InboxFilerSearchCriteria", null));
            }
            set
            {
                RegistryHandler.SetStringValue(HKCU_WCS_CONFIG, "InboxFilerSearchCriteria", value);
            }
        }

        public static int SearchCriteriaVersion
        {
            get
            {
                // Read and written as a DWORD under Registry.CurrentUser, with 1 passed to the
                // getter.
                return (RegistryHandler.GetDWORDValue(Registry.CurrentUser, HKCU_WCS_CONFIG, "SearchCriteriaVersion", 1));
            }
            set
            {
                RegistryHandler.SetDWORDValue(Registry.CurrentUser, HKCU_WCS_CONFIG, "SearchCriteriaVersion", value);
            }
        }

        public static int RetryFilingSearchCriteria
        {
            get
            {
                return (RegistryHandler.GetDWORDValue(Registry.CurrentUser, HKCU_WCS_CONFIG, "RetryFilingSearchCriteria", 1));
            }
            set
            {
                RegistryHandler.SetDWORDValue(Registry.CurrentUser, HKCU_WCS_CONFIG, "RetryFilingSearchCriteria", value);
            }
        }

        public static string LastProcessedServer
        {
            get
            {
                return (RegistryHandler.GetStringValue(HKCU_WCS_CONFIG, "LastProcessedServer", null));
            }
            set
            {
                RegistryHandler.SetStringValue(HKCU_WCS_CONFIG, "LastProcessedServer", value);
            }
        }

        /// <summary>
        /// There are three outcomes. "RunNow" returns DateTime.MinValue, the earliest possible
        /// time. A missing, empty or unparsable value returns null, and so does a type with no
        /// service name. Otherwise it returns the time parsed with the current culture, which
        /// matches the format SetLastSuccessfulCompletionTime writes.
        /// </summary>
        public static DateTime? GetLastSuccessfulCompletionTime(FILER_TYPE type)
        {
            string serviceName = GetServiceName(type);
            
            if (!string.IsNullOrEmpty(serviceName))
            {
                string strValue =  RegistryHandler.GetStringValue(Registry.CurrentUser, HKCU_WCS_SERVICE_TIMES, serviceName, "");
                
                if (strValue == "RunNow")
                {
                    //If the value is set to "RunNow", we will run the service.
                    return DateTime.MinValue;
                }
                
                if (string.IsNullOrEmpty(strValue) || !DateTime.TryParse(strValue, out DateTime lastTime))
                {
                    //If time could not be parsed, return null time
                    return null;
                }
                
                return lastTime;
            }
            
            return null;
        }

        public static void SetLastSuccessfulCompletionTime(FILER_TYPE type)
        {
            string serviceName = GetServiceName(type);

            if (!string.IsNullOrEmpty(serviceName))
            {
                // The value written is local time, not UTC.
                DateTime now = DateTime.Now;

                RegistryHandler.SetStringValue(HKCU_WCS_SERVICE_TIMES, serviceName, now.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// RECONCILIATION, MAPPED_FOLDER and SEARCH_KEY_INDEX_BUILDER get value names. Every other
        /// type maps to null, so no time is stored or read for it.
        /// </summary>
        private static string GetServiceName(FILER_TYPE type)
        {
            switch (type)
            {
                case FILER_TYPE.RECONCILIATION:
                    return "Reconciliation";
                case FILER_TYPE.MAPPED_FOLDER:
                    return "MappedFolders";
                case FILER_TYPE.SEARCH_KEY_INDEX_BUILDER:
                    return "SearchKeyIndexBuilder";
                default:
                    return null;
            }
        }
    }
}
