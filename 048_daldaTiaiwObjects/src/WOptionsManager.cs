/*
 * Reads option values from an IWOptions collection by option name and key. It returns a
 * caller-supplied default whenever the options object, either name, the option, its keys or the
 * key is missing. GetOptionValue is the single lookup the typed readers build on. The boolean
 * reader matches the text against fixed sets of true and false spellings, the integer readers
 * parse it, and GetOptionInnerXMLObjects hands it to WOptionInnerXMLParser. GetOptionList returns
 * the raw key collection of one option instead.
 */
using System;
using System.Collections.Generic;
using daldaTia.Utilities;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.Common.Properties;

namespace daldaTia.iwObjects
{



    [ComVisible(true)]
    [Guid("E9A25A61-D86A-4F63-917F-74DA9E32612A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwCommandUtilities.WOptionsManager")]
    public static class WOptionsManager
    {
        /// <summary>Option Values as Text.</summary>
        private const string TEXT_ALLCAPITALS_FALSE = "FALSE";
        private const string TEXT_ALLCAPITALS_TRUE = "TRUE";
        private const string TEXT_CAPITALLETTER_FALSE = "F";
        private const string TEXT_CAPITALLETTER_TRUE = "T";
        private const string TEXT_CAPITALIZED_FALSE = "False";
        private const string TEXT_CAPITALIZED_TRUE = "True";
        private const string TEXT_LOWERCASE_FALSE = "false";
        private const string TEXT_LOWERCASE_TRUE = "true";
        private const string TEXT_LOWERCASELETTER_TRUE = "t";
        private const string TEXT_LOWERCASELETTER_FALSE = "f";
        private const string TEXT_CAPITALIZED_YES = "Yes";
        private const string TEXT_CAPITALIZED_NO = "No";
        private const string TEXT_LOWERCASE_YES = "yes";
        private const string TEXT_LOWERCASE_NO = "no";
        private const string TEXT_ALLCAPITALS_YES = "YES";
        private const string TEXT_ALLCAPITALS_NO = "NO";
        private const string TEXT_CAPITALLETTER_YES = "Y";
        private const string TEXT_CAPITALLETTER_NO = "N";
        private const string TEXT_NUMERICAL_TRUE = "1";
        private const string TEXT_NUMERICAL_FALSE = "0";
        private const string TEXT_DEFAULT_TRUE = "true";
        private const string TEXT_DEFAULT_FALSE = "false";

        /// <summary>
        /// Membership checks are exact and case-sensitive, so only the listed spellings count. For
        /// example, "fALSE", or "false" with a leading space, is in neither set.
        /// </summary>
        private static readonly HashSet<string> falseValues = new HashSet<string>() {
                                    TEXT_ALLCAPITALS_FALSE,
                                    TEXT_CAPITALLETTER_FALSE,
                                    TEXT_CAPITALIZED_FALSE,
                                    TEXT_LOWERCASE_FALSE,
                                    TEXT_CAPITALIZED_NO,
                                    TEXT_LOWERCASELETTER_FALSE,
                                    TEXT_LOWERCASE_NO,
                                    TEXT_ALLCAPITALS_NO,
                                    TEXT_CAPITALLETTER_NO,
                                    TEXT_NUMERICAL_FALSE,
        };
        private static readonly HashSet<string> trueValues = new HashSet<string>() {
                                    TEXT_ALLCAPITALS_TRUE,
                                    TEXT_CAPITALLETTER_TRUE,
                                    TEXT_CAPITALIZED_TRUE,
                                    TEXT_LOWERCASE_TRUE,
                                    TEXT_CAPITALIZED_YES,
                                    TEXT_LOWERCASELETTER_TRUE,
                                    TEXT_LOWERCASE_YES,
                                    TEXT_ALLCAPITALS_YES,
                                    TEXT_CAPITALLETTER_YES,
                                    TEXT_NUMERICAL_TRUE,
        };

      

        /// <summary>
        /// An absent option passes an empty string to the parser.
        /// </summary>
        public static List<object> GetOptionInnerXMLObjects(IWOptions wOptions, string optionName, string optionKey)
        {
            return WOptionInnerXMLParser.Parse(GetOptionValue(wOptions, optionName, optionKey, ""));
        }


        /// <summary>
        /// Get Option value as a string for the given parameters. 
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="optionName"></param>
        /// <param name="optionKey"></param>
        /// <param name="defaultValue"></param>
        /// <returns>Returns Option value as a string for the given parameters</returns>
        public static string GetOptionValue(IWOptions wOptions, string optionName, string optionKey, string defaultValue)
        {
            Log.TraceEnter();
            // The default comes back unchanged when any level of the lookup is missing, including
            // an option whose key collection is empty.
            string result = defaultValue;
            if (wOptions != null)
            {
                if (!String.IsNullOrEmpty(optionName) && !String.IsNullOrEmpty(optionKey))
                {
                    IWOption wOption = wOptions.ItemByName(optionName);
                    if (wOption != null)
                    {
                        IWOptionKeys wOptionKeys = wOption.OptionNameValueCollection;
                        if ((wOptionKeys != null) && (wOptionKeys.Count > 0))
                        {
                            IWContextItem wContextItem = null;

                            wContextItem = wOptionKeys.ItemByName(optionKey);

                            if (wContextItem != null)
                            {
                                // Non-string values are converted with ToString, so a stored
                                // number 5 comes back as "5".
                                result = wContextItem.Object as string;
                                if (result == null)
                                    result = wContextItem.Object.ToString();
                            }
                        }
                    }
                }

            }
            Log.TraceExit($"return : {result}, source : optionName : {optionName} and optionKey : {optionKey}");
            return result;
        }


        /// <summary>
        /// Get Option value as a boolean for the given parameters.
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="optionName"></param>
        /// <param name="optionKey"></param>
        /// <param name="defaultValue"></param>
        /// <returns>Returns Option value as a boolean for the given parameters</returns>
        public static bool GetOptionValueAsBoolean(IWOptions wOptions, string optionName, string optionKey, bool defaultValue)
        {
            Log.TraceEnter();
            // The default is turned into text so that a missing option goes through the same
            // matching as a stored value.
            string defaultValueStr = defaultValue ? TEXT_DEFAULT_TRUE : TEXT_DEFAULT_FALSE;
            string output = GetOptionValue(wOptions, optionName, optionKey, defaultValueStr);

            Log.TraceExit();
            // The default decides which set is consulted. With a default of true, only a
            // recognised false spelling gives false; with false, only a recognised true spelling
            // gives true. Example: a stored "maybe" returns the default either way, while "No"
            // returns false whatever the default.
            if (defaultValue == true)
            {
                if (falseValues.Contains(output))
                    return false;
                return true;

            }
            if (trueValues.Contains(output))
                return true;

            return false;
        }

        public static int GetOptionValueAsInt(IWOptions wOptions, string optionName, string optionKey, int nDefaultValue)
        {
            string output = GetOptionValue(wOptions, optionName, optionKey, nDefaultValue.ToString());
            int nOut;
            // Any text that int.TryParse rejects falls back to the default, such as "12abc", an
            // empty string or a value beyond the Int32 range.
            if (!int.TryParse(output, out nOut))
            {
                return nDefaultValue;
            }
            return nOut;
        }

        /// <summary>
        /// Get Option key name value collection for the given option name. 
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="optionName"></param>
        /// <returns>Returns IWOptionKeys for the given option name</returns>
        public static IWOptionKeys GetOptionList(IWOptions wOptions, string optionName)
        {
            if (wOptions != null)
            {
                if (!String.IsNullOrEmpty(optionName))
                {
                    IWOption wOption = wOptions.ItemByName(optionName);
                    if (wOption != null)
                        return wOption.OptionNameValueCollection;
                }
            }
            // Null means the options object, the name or the option was missing. A found option is
            // returned as is, even when its key collection is empty or null.
            return null;
        }

        public static int GetPreserveOldVersionInfo(IWOptions wOptions)
        {
            // A missing value gives "0", and an empty stored value also yields 0 because the
            // conversion is skipped.
            string output = GetOptionValue(wOptions, "common", "PreserveOldVersion", "0");
            try
            {
                if (!string.IsNullOrEmpty(output))
                {
                    // Convert.ChangeType parses with the current culture and throws on text such
                    // as "abc" or on an out-of-range value. The exception is logged and 0 is
                    // returned.
                    return (int)Convert.ChangeType(output, typeof(int));
                }
            }
            catch (Exception exe)
            {
                Log.PublishException(ExceptionType.Error, exe, "WOptionsManager::GetPreserveOldVersionInfo");
            }
            return 0;
        }
    }
}
