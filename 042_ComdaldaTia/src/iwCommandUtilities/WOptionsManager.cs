using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Utilities = daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// This class provides functions to read iWork Settings.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("E9A25A61-D86A-4F63-917F-74DA9E32612A")]
    [ProgId("Com.daldaTia.iwCommandUtilities.WOptionsManager")]
    [ComVisible(true)]
    public static class WOptionsManager
    {
        #region Private members

        /// <summary>
        /// Every spelling below is matched exactly: the sets use the default ordinal comparer, so a
        /// mixed-case value such as "tRUE" or "yEs" matches neither set and falls back by the
        /// default's polarity.
        /// </summary>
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

        /// <summary>
        /// These two are the strings handed down as defaults; "true" and "false" are members of
        /// trueValues and falseValues, so a missing option lands in the set that reproduces the
        /// caller's default.
        /// </summary>
        private const string TEXT_DEFAULT_TRUE = "true";

        private const string TEXT_DEFAULT_FALSE = "false";

        /// <summary>
        /// If an acceptable false value is found, return false, any other value we will treat as True. 
        /// </summary>
        private static readonly HashSet<string> falseValues = new HashSet<string>()
        {
            TEXT_ALLCAPITALS_FALSE,
            TEXT_CAPITALLETTER_FALSE,
            TEXT_CAPITALIZED_FALSE,
            TEXT_LOWERCASE_FALSE,
            TEXT_CAPITALIZED_NO,
            TEXT_LOWERCASELETTER_FALSE,
            TEXT_LOWERCASE_NO,
            TEXT_ALLCAPITALS_NO,
            TEXT_CAPITALLETTER_NO,
            TEXT_NUMERICAL_FALSE
        };

        /// <summary>
        /// If an acceptable true value is found, return true, any other value we will treat as false.
        /// </summary>
        private static readonly HashSet<string> trueValues = new HashSet<string>()
        {
            TEXT_ALLCAPITALS_TRUE,
            TEXT_CAPITALLETTER_TRUE,
            TEXT_CAPITALIZED_TRUE,
            TEXT_LOWERCASE_TRUE,
            TEXT_CAPITALIZED_YES,
            TEXT_LOWERCASELETTER_TRUE,
            TEXT_LOWERCASE_YES,
            TEXT_ALLCAPITALS_YES,
            TEXT_CAPITALLETTER_YES,
            TEXT_NUMERICAL_TRUE
        }; 

        #endregion

        /// <summary>
        /// Get the string representing option value, return default value when option or key or value is empty.
        /// </summary>
        /// <param name="wOptions">
        /// The interface to options.
        /// </param>
        /// <param name="optionName">
        /// The option name, used to pass to the method WOptions.ItemByName to retrieve one option.
        /// </param>
        /// <param name="optionKey">
        /// The option key, used to pass to the method IWOption.OptionNameValueCollection to retrieve the value for one key.
        /// </param>
        /// <param name="defaultValue">
        /// The default string value.
        /// </param>
        /// <returns>
        /// If the option or key or value is empty, return the default value, otherwise return the value in the options file.
        /// </returns>
        public static string GetOptionValue(
            global::daldaTia.IWInterfaces.IWOptions wOptions,
            string optionName,
            string optionKey,
            string defaultValue)
        {
            Utilities.Log.TraceEnter();

            // The default is kept when any of the arguments, the option, its key collection or the
            // key item is missing or empty.
            string optionValue = defaultValue;
            // Check the input arguments to make sure it's not null.
            if ((wOptions != null) && !string.IsNullOrEmpty(optionName) && !string.IsNullOrEmpty(optionKey))
            {
                // Get the option node from option interface.
                global::daldaTia.IWInterfaces.IWOption option = wOptions.ItemByName(optionName);
                // Proceed if option is not null.
                if (option != null)
                {
                    // Get the precedent option from the option node.
                    global::daldaTia.IWInterfaces.IWOptionKeys wContextCollection = option.OptionNameValueCollection;
                    // Proceed if the context collection is found.
                    if ((wContextCollection != null) && (wContextCollection.Count > 0))
                    {
                        // An empty collection is treated like a missing one, so ItemByName is
                        // never called on it.
                        global::daldaTia.IWInterfaces.IWContextItem objWContextItem = null;
                        // Get the item according to the key.
                        objWContextItem = wContextCollection.ItemByName(optionKey);
                        // Proceed if the item is not null.
                        if (objWContextItem != null)
                        {
                            // Get the value of the item from it's Object property.
                            optionValue = objWContextItem.Object as string;
                            // A non-string Object such as a number is turned into its text form so
                            // that the boolean and integer readers can still parse it.
                            if (optionValue == null)
                            {
                                // If Object itself is null the default is kept; otherwise the
                                // null check covers values that are not strings.
                                optionValue = objWContextItem.Object != null ? objWContextItem.Object.ToString() : defaultValue;
                            }
                        }
                    }
                }
            }

            Utilities.Log.TraceExit(string.Format(
                "return : {0}, source : optionName : {1} and optionKey : {2}",
                optionValue,
                optionName,
                optionKey));
            return optionValue;
        }

        /// <summary>
        /// Get the bool value for one option, return defaultValue when optionValue is unknown.
        /// </summary>
        /// <param name="wOptions">
        /// The interface to options.
        /// </param>
        /// <param name="optionName">
        /// The option name, used to pass to the methond WOptions.ItenByName to retrieve one option.
        /// </param>
        /// <param name="optionKey">
        /// The option key, used to pass to the method IWOption.OptionNameValueCollection to retrieve the value for one key. 
        /// </param>
        /// <param name="defaultValue">
        /// The default Boolean value.
        /// </param>
        /// <returns>
        /// If the value in option file is empty, return the default value, otherwise, return the value.
        /// </returns>
        public static bool GetOptionValueAsBoolean(
            global::daldaTia.IWInterfaces.IWOptions wOptions,
            string optionName,
            string optionKey,
            bool defaultValue)
        {
            Utilities.Log.TraceEnter();

            // The default is passed as text so that an absent option yields a string that the
            // polarity check below maps back to the same boolean.
            string defaultStringValue = defaultValue ? TEXT_DEFAULT_TRUE : TEXT_DEFAULT_FALSE;
            string value = WOptionsManager.GetOptionValue(wOptions, optionName, optionKey, defaultStringValue);

            //Here will do a special check. If a default value is 'True', that indicates we want to treat this as a True flag.
            //In that situation, we will only treat it as a false, if we find specifically one of the false texts. 
            //Should the flag be entered incorrectly, we'll treat as true. Since it defaults to true, and the fact that this has not been an issue, we won't bother to upgrade existing customers...
            bool bValue;
            // The default picks which set decides the result: with a true default only an explicit
            // false spelling turns it off, so "maybe", "" or "2" stay true.
            if (defaultValue)
            {
                if (falseValues.Contains(value))
                {
                    bValue = false;
                }
                else
                {
                    bValue = true;
                }
                //If a default value is 'False', that indicates we want to treat this as a False flag.
                //In that situation, we will only greate a 'True', if we find specifically one of the pre-defined true texts
            }
            else
            {
                // With a false default only an explicit true spelling turns it on; anything
                // unrecognised stays false.
                if (trueValues.Contains(value))
                {
                    bValue = true;
                }
                else
                {
                    bValue = false;
                }
            }

            Utilities.Log.TraceExit(string.Format(
                "return : {0}, source : optionName : {1} and optionKey : {2}",
                bValue,
                optionName,
                optionKey));
            return bValue;
        }

        /// <summary>
        /// Get the integer value for one option, return defaultValue when the value is missing or not an integer.
        /// </summary>
        public static int GetOptionValueAsInt(
            global::daldaTia.IWInterfaces.IWOptions wOptions,
            string optionName,
            string optionKey,
            int defaultValue)
        {
            int value;
            return int.TryParse(GetOptionValue(wOptions, optionName, optionKey, defaultValue.ToString()), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Get IWOptionKeys from one option, return null when the option is not existing.
        /// </summary>
        /// <param name="wOptions">
        /// The interface to options.
        /// </param>
        /// <param name="optionName">
        /// The option name, used to pass to the method WOptions.ItemByName to retrieve one option.
        /// </param>
        /// <returns>
        /// If the corresponding option is not found, return null otherwise return the value to the option file.
        /// </returns>
        public static global::daldaTia.IWInterfaces.IWOptionKeys GetOptionList(
            global::daldaTia.IWInterfaces.IWOptions wOptions, 
            string optionName)
        {
            // Unlike GetOptionValue, this returns the collection even when it is empty; callers
            // get null only when the option is absent or the arguments are missing.
            if ((wOptions != null) && !string.IsNullOrEmpty(optionName))
            {
                // Get the option node from option interface.
                global::daldaTia.IWInterfaces.IWOption option = wOptions.ItemByName(optionName);
                // Proceed if option is not null.
                if (option != null)
                {
                    // Get the precedent option from the option node.
                    return option.OptionNameValueCollection;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the old version preservation policy from options.
        /// </summary>
        /// <param name="wOptions">
        /// The interface to options.
        /// </param>
        /// <returns>
        /// Return the result code.
        /// </returns>
        public static int GetPreserveOldVersionInfo(global::daldaTia.IWInterfaces.IWOptions wOptions)
        {
            // "0" is the default, so a missing option and a value that fails to parse both give 0.
            string value = WOptionsManager.GetOptionValue(wOptions, "common", "PreserveOldVersion", "0");
            try
            {
                // An empty stored value also yields 0, without logging anything.
                if (!string.IsNullOrEmpty(value))
                {
                    // ChangeType parses the text with the current culture and throws on text such
                    // as "abc" or on a value beyond the range of int; either case is logged and 0
                    // is returned.
                    return (int)Convert.ChangeType(value, typeof(int));
                }
            }
            catch (Exception ex)
            {
                Utilities.Log.PublishException(Utilities.ExceptionType.ERROR_DESKTOP_INTEGRATION, ex, "WOptionsManager::GetPreserveOldVersionInfo");
            }
            return 0;
        }
    }
}
