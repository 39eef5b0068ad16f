using System;
using System.Collections;
using System.Collections.Generic;
using TORVARO.Common;
using daldaTia.Utilities;
namespace TORDETOR
{
    //----------------------------------------------------------------------------------------------
    //  This class provides standard methods to extract input information from the hash table.
    //  This isolates the query engine from dealing with input pre- or post-processing.
    //----------------------------------------------------------------------------------------------
    public class InputParser
    {
        //------------------------------------------------------------------------------------------
        public static string GetSender(Hashtable ht)
        {
            // Senders are lowercased so that comparisons do not depend on case.
            return GetParamAndLog(ht, "Sender").ToLowerInvariant();
        }

        //------------------------------------------------------------------------------------------
        public static string GetSubject(Hashtable ht)
        {
            string sSubject = GetParamAndLog(ht, "Subject");
            // Prefixes are stripped before truncating, so the 256-character limit applies to the
            // subject text itself.
            return TrimEmailPrefixes(sSubject.ToLowerInvariant()).Truncate(256).Trim();
        }

        //------------------------------------------------------------------------------------------
        public static string GetConversationThread(Hashtable ht)
        {
            string conversationID = GetParamAndLog(ht, "ConversationThread");
            // Only leading '<' and trailing '>' are removed; any inside the value stay.
            conversationID = conversationID.TrimStart('<').TrimEnd('>'); //Remove < and > if they are in the message

            // Remove length and NULL message headers
            if (conversationID.Length >= 44)
            {
                // Ids of 44 or more characters keep the 32 characters after the first 12, e.g. a
                // 44-character id keeps characters 12 to 43. Shorter ids are kept whole.
                conversationID = conversationID.Substring(12, 32); //Strip off length and NULL in front
            }

            return conversationID.Trim();
        }

        //------------------------------------------------------------------------------------------
        public static string GetLocationId(Hashtable ht)
        {
            return GetParamAndLog(ht, "LocationId");
        }

        //------------------------------------------------------------------------------------------
        public static List<Hashtable> GetDestinations(Hashtable ht)
        {
            // Returns null when the entry is missing or is not a List<Hashtable>.
            return ht["Destinations"] as List<Hashtable>;
        }

        //------------------------------------------------------------------------------------------
        public static Hashtable GetTrackerContext(Hashtable ht)
        {
            return ht["TrackerContext"] as Hashtable;
        }

        //------------------------------------------------------------------------------------------
        // Handle query variations by comparing the query string to the ones this is tuned to.
        // Always returns a trimmed value to avoid unnecessary secondary processing.
        //------------------------------------------------------------------------------------------
        public static string GetValueByName(Hashtable ht, string sValueName)
        {
            string strValue;

            try
            {
                // Named values take their normalised form; any other name is only trimmed.
                switch (sValueName)
                {
                    case "Subject":
                        strValue = GetSubject(ht);
                        break;
                    case "ConversationThread":
                        strValue = GetConversationThread(ht);
                        break;
                    case "LocationId":
                        strValue = GetLocationId(ht);
                        break;
                    case "Sender":
                        strValue = GetSender(ht);
                        break;
                    default:
                        strValue = GetParam(ht, sValueName).Trim();
                        break;
                }
            }
            catch
            {
                strValue = "";
            }

            return strValue;
        }

        //------------------------------------------------------------------------------------------
        private static string GetParam(Hashtable ht, string strName)
        {
            // A missing key or a null value becomes an empty string, so callers can chain string
            // calls.
            return ht[strName]?.ToString() ?? string.Empty;
        }

        //------------------------------------------------------------------------------------------
        // Returns trimmed version of requested input parameters.
        //------------------------------------------------------------------------------------------
        private static string GetParamAndLog(Hashtable ht, string strName)
        {
            string strValue = GetParam(ht, strName).Trim();
            // The null check reads the raw entry, because after GetParam it is already an empty
            // string.
            LogIfNull(ht[strName], strName + " is null");
            Log.Debug(strName + " : " + strValue);
            return strValue;
        }

        //------------------------------------------------------------------------------------------
        private static void LogIfNull(Object value, string log)
        {
            if (value == null)
            {
                Log.Debug(log);
            }
        }

        //------------------------------------------------------------------------------------------
        // Removes the e-mail type prefixes that can be added to the subject when the
        // user hits Reply, for example.
        //------------------------------------------------------------------------------------------
        static private string TrimPrefixes(string subject, string[] prefixes, out bool bPrefixFound)
        {
            bPrefixFound = false;
            foreach (string sPrefix in prefixes)
            {
                // The length check keeps Substring from throwing on subjects shorter than the
                // prefix.
                if (subject.Length >= sPrefix.Length &&
                    String.Compare(
                        sPrefix, subject.Substring(0, sPrefix.Length),
                        true, System.Globalization.CultureInfo.InvariantCulture) == 0

                    )
                {
                    subject = subject.Substring(sPrefix.Length).Trim();
                    bPrefixFound = true;
                    // Only the first matching prefix is removed per pass; TrimEmailPrefixes
                    // repeats until none match.
                    break;
                }
            }
            return subject;
        }

        //------------------------------------------------------------------------------------------
        // Removes the e-mail type prefixes that can be added to the subject when the
        // user hits Reply, for example.
        //
        // Compare the values case-insensitively and trim off any prefixes.
        //------------------------------------------------------------------------------------------
        private static string TrimEmailPrefixes(string subject)
        {
            // Subjects of three characters or fewer skip prefix removal entirely.
            if (subject.Length > 3) // Fail fast if too small
            {
                string sPrefixes = Preferences.EmailPrefixes;
                Log.Debug("E-Mail Prefix: " + sPrefixes);
                // Prefixes are taken from preferences as a semicolon-separated list; empty entries
                // are dropped.
                string[] prefixes = sPrefixes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                bool bPrefixFound = false;

                // Loops so stacked prefixes such as "re: fw: re:" are all removed, one per pass.
                do
                {
                    subject = TrimPrefixes(subject, prefixes, out bPrefixFound);
                }
                while (bPrefixFound);
            }

            return subject;
        }
    }
}
