/*
 * Exposes one filing location, held as a hashtable of named values, through typed read-only
 * properties. Most properties go through InputParser.GetValueByName, which trims the value,
 * escapes single quotes and returns "" instead of failing. "Subject" and "ConversationThread" also
 * get their own normalisation there. ClientDescription, MatterDescription and WorkspaceID read the
 * raw entry instead and can be null. Profile is the IWProfile stored under "Profile", as
 * LocationResultSet puts it. DefaultSecurity, Owner and OwnerDescription read attributes from that
 * profile. FiledTime is worked out from the clock on every read.
 */
using System;
using System.Collections;
using daldaTia.IWInterfaces;
using TORVARO.Common;

namespace TORVARO
{
    public class CLocation
    {
        /// <summary>
        /// Only the reference is kept, so each property reads the table at access time and sees any
        /// later change the caller makes to it.
        /// </summary>
        readonly Hashtable _inputParams;

        public CLocation(Hashtable inputParams)
        {
            _inputParams = inputParams;
        }

        public string Database
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "Database");
            }
        }

        public string FolderID
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "FolderID");
            }
        }

        public string FolderPath
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "FolderPath");
            }
        }

        public string FolderName
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "FolderName");
            }
        }

        public string WorkspaceName
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "WorkspaceName");
            }
        }

        public string Client
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "Client");
            }
        }

        public string Matter
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "Matter");
            }
        }

        public string Moniker
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "Moniker");
            }
        }

        public string ConversationThread
        {
            get
            {
                // GetValueByName strips leading '<' and trailing '>' here. For values of 44 or
                // more characters it keeps only the 32 characters starting at index 12.
                return InputParser.GetValueByName(_inputParams, "ConversationThread");
            }
        }

        public string Subject
        {
            get
            {
                // Comes back lowercased, with the prefixes from Preferences.EmailPrefixes stripped
                // repeatedly, cut to 256 characters, trimmed and quote-escaped.
                return InputParser.GetValueByName(_inputParams, "Subject");
            }
        }

        public string Actors
        {
            get
            {
                return InputParser.GetValueByName(_inputParams, "Actors");
            }
        }

        public string LuggageTag
        {
            get
            {
                // GetValueByName never hands back null, so a missing key reaches FixLuggageTag as
                // "". The "NULL" check there handles the literal text.
                return FixLuggageTag(InputParser.GetValueByName(_inputParams, "LuggageTag"));
            }
        }

        public string ClientDescription
        {
            get
            {
                // GetProperty skips InputParser, so these three values are neither trimmed nor
                // escaped, and they are null when the key is absent.
                return this.GetProperty("ClientDescription");
            }
        }

        public string MatterDescription
        {
            get
            {
                return this.GetProperty("MatterDescription");
            }
        }
        public string WorkspaceID
        {
            get
            {
                return this.GetProperty("WorkspaceID");
            }
        }

        public IWProfile Profile
        {
            get
            {
                // `as` gives null when the key is missing or holds another type. The profile-based
                // properties then return null through their ?. chains.
                return _inputParams["Profile"] as IWProfile;
            }
        }

        public string DefaultSecurity
        {
            get
            {
                // Turns the word stored in the profile into its one-letter code, for example
                // "private" becomes "X". A missing profile, a missing attribute or an unknown word
                // gives null.
                return DefaultSecurityParser.ConvertToNVarChar(Profile?.GetAttributeValueByID(WSProfileAttributeID.WPROF_DEFAULT_SECURITY)?.ToString());
            }
        }

        /// <summary>
        /// Get the string property in _inputParams
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private string GetProperty(string propertyName)
        {
            return _inputParams[propertyName]?.ToString();
        }

        /// <summary>
        /// Maps null, "" and the exact text "NULL" to "". It then replaces "fidx" and "FIDX" only,
        /// so mixed case such as "Fidx" is kept. Example: "abc.FIDX12" becomes "abc.FID12".
        /// </summary>
        private static string FixLuggageTag(string inputString)
        {
            if (inputString == "NULL" || string.IsNullOrEmpty(inputString))
            {
                inputString = "";
            }
            inputString = inputString.Replace("fidx", "fid");
            inputString = inputString.Replace("FIDX", "FID");
            return inputString;
        }

        public string FiledTime
        {
            get
            {
                // Taken fresh on each read and converted to UTC, so two reads of FiledTime can
                // differ.
                DateTime dateTimeNow = DateTime.Now.ToUniversalTime();
                string month1MinusFiled = InputParser.GetValueByName(_inputParams, "FilingTime");
                // The comparison is case-insensitive and invariant. Only a value equal to "false"
                // moves the time back three months; empty, missing or any other text keeps the
                // current time.
                if (!string.IsNullOrEmpty(month1MinusFiled)
                    && string.Compare(month1MinusFiled, "false",true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    dateTimeNow = dateTimeNow.AddMonths(-3);
                }
                // Zero-padded fixed widths with a 24-hour clock, so the resulting strings sort in
                // time order when compared as text.
                return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
                                                    dateTimeNow.Year,
                                                    dateTimeNow.Month,
                                                    dateTimeNow.Day,
                                                    dateTimeNow.Hour,
                                                    dateTimeNow.Minute,
                                                    dateTimeNow.Second,
                                                    dateTimeNow.Millisecond);
            }
        }

        public string Owner
        {
            get
            {
                // Null when there is no profile or when the owner attribute was never set on it.
                return Profile?.GetAttributeValueByID(WSProfileAttributeID.WPROF_OWNER)?.ToString();
            }
        }

        public string OwnerDescription
        {
            get
            {
                return Profile?.GetAttributeValueByID(WSProfileAttributeID.WPROF_OWNER_DESCRIPTION)?.ToString();
            }
        }
    }
}
