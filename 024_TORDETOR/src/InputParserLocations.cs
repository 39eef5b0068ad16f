/*
 * Exposes a location request's Hashtable as typed properties, reading the table again on each
 * access. Most string properties go through InputParser.GetValueByName, so they come back trimmed
 * and are empty rather than null when the key is missing. GetProperty-based properties return the
 * raw value or null. Profile-based properties read attributes from the IWProfile stored under
 * "Profile" and are null when it is absent. A few properties derive values: an int folder id, a
 * split actor list, a normalized luggage tag, a security code and a timestamp string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using TORDETOR;
namespace TORDETOR
{
    /// <summary>
    /// Keeps no state beyond the wrapped table, so changes to that table show up in later property
    /// reads.
    /// </summary>
    public class InputParserLocations
    {
        private readonly Hashtable _inputParams;
        public InputParserLocations(Hashtable inputParams)
        {
            _inputParams = inputParams;
        }

        public string Database
        {
            get { return InputParser.GetValueByName(_inputParams, "Database"); }
        }

        public string FolderID
        {
            get { return InputParser.GetValueByName(_inputParams, "FolderID"); }
        }

        public int FolderIDAsInt
        {
            get
            {
                var folderID = 0;
                // TryParse leaves 0 on failure, so "", "abc" or "12x" all give 0.
                int.TryParse(FolderID, out folderID);
                return folderID;
            }
        }

        public string FolderPath
        {
            get { return InputParser.GetValueByName(_inputParams, "FolderPath"); }
        }

        public string FolderName
        {
            get { return InputParser.GetValueByName(_inputParams, "FolderName"); }
        }

        public string WorkspaceName
        {
            get { return InputParser.GetValueByName(_inputParams, "WorkspaceName"); }
        }

        public string Client
        {
            get { return InputParser.GetValueByName(_inputParams, "Client"); }
        }

        public string Matter
        {
            get { return InputParser.GetValueByName(_inputParams, "Matter"); }
        }

        public string Moniker
        {
            get { return InputParser.GetValueByName(_inputParams, "Moniker"); }
        }

        public string ConversationThread
        {
            get { return InputParser.GetValueByName(_inputParams, "ConversationThread"); }
        }

        public string Subject
        {
            get { return InputParser.GetValueByName(_inputParams, "Subject"); }
        }

        public string Actors
        {
            get { return InputParser.GetValueByName(_inputParams, "Actors"); }
        }

        public List<string> GetActors()
        {
            // The Actors property is read twice, once for the check and once for the split.
            if (string.IsNullOrEmpty(Actors))
            {
                return new List<string>();
            }

            // The string is split on '|', ';' and space with empty parts dropped, e.g. "a|b; c"
            // gives ["a", "b", "c"].
            return new List<string>(
                Actors.Split(new[] { '|', ';', ' ' },
                             StringSplitOptions.RemoveEmptyEntries));
        }

        public string LuggageTag
        {
            // FixLuggageTag already uppercases its result, e.g. "fidx123" becomes "FID123". A
            // missing tag gives an empty string.
            get { return FixLuggageTag(InputParser.GetValueByName(_inputParams, "LuggageTag")).ToUpperInvariant(); }
        }

        public string ClientDescription
        {
            // Unlike the GetValueByName properties, these are neither trimmed nor defaulted to an
            // empty string, and a missing key gives null.
            get { return GetProperty("ClientDescription"); }
        }

        public string MatterDescription
        {
            get { return GetProperty("MatterDescription"); }
        }

        public string WorkspaceID
        {
            get { return GetProperty("WorkspaceID"); }
        }

        // Fetch the IWProfile
        public IWProfile Profile
        {
            get
            {
                // "as" gives null both when the key is missing and when the value is not an
                // IWProfile.
                return _inputParams["Profile"] as IWProfile;
            }
        }

        // Fetch Default Security from IWProfile
        public string DefaultSecurity
        {
            get
            {
                string sDefaultSecurityDBValue;
                IWProfile oProfile = Profile;
                if (oProfile != null)
                {
                    object oValue = oProfile.GetAttributeValueByID(WSProfileAttributeID.DefaultSecurity);
                    sDefaultSecurityDBValue = (oValue != null) ? oValue.ToString() : null;
                }
                else
                    sDefaultSecurityDBValue = null;

                // No profile, no attribute, or an attribute outside the four known words all lead
                // to null.
                return DefaultSecurityParser.ConvertToNVarChar(sDefaultSecurityDBValue);
            }
        }

        private string GetProperty(string propertyName)
        {
            return (_inputParams[propertyName]?.ToString());
        }

        static private string FixLuggageTag(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return string.Empty;
            }

            // Uppercasing first makes the "FIDX" replacement case-insensitive. Every occurrence is
            // replaced, not only a leading one.
            return inputString.ToUpperInvariant().Replace("FIDX", "FID");
        }

        public string FiledTime
        {
            get
            {
                // Builds from UTC time in the form yyyy-MM-dd HH:mm:ss.fff, padded to fixed
                // widths.
                DateTime now = DateTime.Now.ToUniversalTime();
                string bCacheFilingTimeAsCreated = InputParser.GetValueByName(_inputParams, "FilingTime");

                // Only a FilingTime of "false", in any letter case, moves the time back. A missing
                // or other value keeps the current time.
                if (!string.IsNullOrEmpty(bCacheFilingTimeAsCreated) && string.Compare(bCacheFilingTimeAsCreated, "false", true, CultureInfo.InvariantCulture) == 0)

                {
                    // AddMonths clamps to the last valid day, so the 31st of a month lands on the
                    // last day of a shorter target month.
                    now = now.AddMonths(-3);
                }

                return $"{now.Year:D4}-{now.Month:D2}-{now.Day:D2} {now.Hour:D2}:{now.Minute:D2}:{now.Second:D2}.{now.Millisecond:D3}";
            }
        }
        /// <summary>
        /// Returns null when there is no profile or no Owner attribute. Otherwise it returns the
        /// attribute's ToString.
        /// </summary>
        public string Owner
        {
            get
            {
                var profile = Profile;
                if (profile == null)
                    return null;
                var ownerValue = profile.GetAttributeValueByID(WSProfileAttributeID.Owner);
                if (ownerValue == null)
                    return null;
                return ownerValue.ToString();
            }
        }

        /// <summary>
        /// Same null rules as Owner, applied to the OwnerDescription attribute.
        /// </summary>
        public string OwnerDescription
        {
            get
            {
                var profile = Profile;
                if (profile == null)
                    return null;

                var ownerDescriptionValue = profile.GetAttributeValueByID(WSProfileAttributeID.OwnerDescription);
                if (ownerDescriptionValue == null)
                    return null;
                return ownerDescriptionValue.ToString();
            }
        }
    }
}
