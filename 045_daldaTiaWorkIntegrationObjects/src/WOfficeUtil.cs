/*
 * Reads settings from the global option set and fetches an active application object by
 * identifier. GetCommonOptionValue passes the fixed option name "common" to GetOptionValue, which
 * finds the named option, then the key inside it, and keeps the default whenever a step finds
 * nothing.
 */
using System;
using daldaTia.Utilities;

namespace daldaTia.Work.Integration.Objects
{
    public static class WOfficeUtil
    {
        public static Object GetApplicationObject(string appProgId)
        {
            // Any exception from the lookup is swallowed and returned as null, so callers check
            // for null instead of catching.
            try
            {
                return IWorkMarshal.GetActiveObject(appProgId);
            }
            catch
            {
                return null;
            }
        }

        public static string GetCommonOptionValue(string optionKey, string defaultValue = null)
        {
            return GetOptionValue("common", optionKey, defaultValue);
        }

        public static string GetOptionValue(string optionName, string optionKey, string defaultValue)
        {
            Log.TraceEnter();
            // Empty strings are rejected like null, both with ArgumentNullException.
            if (String.IsNullOrEmpty(optionName))
            {
                throw new ArgumentNullException("optionName");
            }
            if (String.IsNullOrEmpty(optionKey))
            {
                throw new ArgumentNullException("optionKey");
            }

            string val = defaultValue;
            // With no global options collection the null-conditional yields null, so the default
            // is returned.
            IWInterfaces.IWOption iwOption = iwObjects.WGlobals.WOptions?.ItemByName(optionName);
            if (iwOption != null)
            {
                IWInterfaces.IWOptionKeys allOptionKeys = iwOption.OptionNameValueCollection;
                if (allOptionKeys != null && allOptionKeys.Count > 0)
                {
                    IWInterfaces.IWContextItem iwContextItem = null;
                    iwContextItem = allOptionKeys.ItemByName(optionKey);

                    if (iwContextItem != null)
                    {
                        // Non-string values fall back to ToString, so a stored integer 5 comes
                        // back as "5".
                        val = iwContextItem.Object as string;
                        if (val == null)
                        {
                            val = iwContextItem.Object.ToString();
                        }
                    }
                }
            }

            Log.TraceExit("return : " + val + ", source: optionName: "
                + optionName + ", optionKey : " + optionKey);

            return val;
        }
    }
}
