/*
 * Reads e-mail related values from a parameter hashtable and normalises them for matching. Static
 * helpers fetch a key, trim it, log it verbosely and escape single quotes. GetValueByName sends
 * four names to special handling and treats every other name generically, turning any exception
 * into "". An instance wraps one table and answers GetValueByQueryContext. There the luggage tag
 * falls back to a bracketed tag at the end of the subject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using static TORVARO.DbAccessIman;
using TORVARO.Common;

namespace TORVARO
{
    public class InputParser
    {
        private readonly Hashtable ht;

        public static string GetSender(Hashtable ht)
        {
            return GetParamAndLog(ht, "Sender").ToLowerInvariant().EscapeSingleQuotes();            
        }

        public static string GetSubject(Hashtable ht)
        {            
            // Prefixes are stripped before truncation, so they do not use up the 256-character
            // limit. The trim after truncation drops a space left at the cut.
            return TrimEmailPrefixes(GetParamAndLog(ht, "Subject").ToLowerInvariant()).Truncate(256).Trim().EscapeSingleQuotes();
        }

        private static string GetParam(Hashtable ht, string strName)
        {
            // A missing key or null entry becomes "", so callers can chain string calls without
            // null checks.
            return ht[strName]?.ToString() ?? string.Empty;
        }

        private static string GetParamAndLog(Hashtable ht, string strName)
        {
            var strValue = GetParam(ht, strName).Trim();
            // The check is on the raw entry, so only a missing or null value is logged as null; an
            // empty string is not.
            LogIfNull(ht[strName], strName + " is null");
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, strName + " : " + strValue);
            return strValue;
        }

        public static string GetConversationThread(Hashtable ht)
        {
            var strParam = GetParamAndLog(ht, "ConversationThread");
            // TrimStart and TrimEnd remove every repeated '<' or '>' at the ends, not just one.
            strParam = strParam.TrimStart('<').TrimEnd('>');
            // Substring(12, 32) needs at least 12 + 32 = 44 characters, which is the threshold. A
            // 50-character value keeps indexes 12 to 43; shorter values are kept whole.
            if (strParam.Length >= 44)
                strParam = strParam.Substring(12, 32);
            return strParam.Trim().EscapeSingleQuotes();
        }

        public static string GetLocationId(Hashtable ht)
        {                                
            return GetParamAndLog(ht, "LocationId").EscapeSingleQuotes();                        
        }

        public static List<Hashtable> GetDestinations(Hashtable ht)
        {
            // Null when the key is missing or holds anything other than a List<Hashtable>.
            return ht["Destinations"] as List<Hashtable>;
        }

        public static Hashtable GetTrackerContext(Hashtable ht)
        {
            return ht["TrackerContext"] as Hashtable;
        }

        private static void LogIfNull(object value, string log)
        {
            if(value == null)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, log);
            }
        }

        public static string GetValueByName(Hashtable ht, string sValueName)
        {
            try
            {
                // Name matching is exact and case-sensitive, so "subject" takes the generic path
                // below.
                if (sValueName == "Subject")
                {
                    return GetSubject(ht);
                }
                if(sValueName == "ConversationThread")
                {
                    return GetConversationThread(ht);
                }
                if(sValueName == "LocationId")
                {
                    return GetLocationId(ht);                    
                }
                if(sValueName == "Sender")
                {
                    return GetSender(ht);
                }
                
                return GetParam(ht, sValueName).Trim().EscapeSingleQuotes();
            }
            catch
            {
                // Any exception from the helpers ends here, so this method never throws to its
                // callers.
                return "";
            }
        }

        /// <summary>
        /// Strips at most one prefix per call: the first one in list order that matches the start
        /// case-insensitively. The rest is then trimmed, and bPrefixFound tells the caller whether
        /// to try again.
        /// </summary>
        private static string TrimPrefixes(string subject, string[] prefixes, out bool bPrefixFound)
        {
            bPrefixFound = false;
            foreach (string prefix in prefixes)
            {
                if ((subject.Length >= prefix.Length) && (string.Compare(prefix, subject.Substring(0, prefix.Length),true, CultureInfo.InvariantCulture) == 0))
                {
                    subject = subject.Substring(prefix.Length).Trim();
                    bPrefixFound = true;
                    break;
                }
            }
            return subject;
        }

        private static string TrimEmailPrefixes(string subject)
        {
            // Subjects of three characters or fewer come back unchanged, and preferences are not
            // read for them.
            if (subject.Length > 3)
            {
                string emailPrefixes = Preferences.EmailPrefixes;
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "E-Mail Prefix: " + emailPrefixes);

                // Empty entries must be dropped. An empty prefix would match every subject without
                // shortening it, so the loop below would never end.
                string[] prefixes = emailPrefixes.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                bool bPrefixFound;
                // Repeats until a full pass finds nothing. For example, with "re:;fw:" the subject
                // "re: fw: hello" becomes "hello" after two passes, and a third pass ends the
                // loop.
                do 
                {
                    subject = TrimPrefixes(subject, prefixes, out bPrefixFound);
                } while (bPrefixFound);
            }
            return subject;
        }

        public InputParser(Hashtable htInputParams)
        {
            ht = htInputParams;
        }

        public virtual string GetValueByQueryContext(QueryContext field)
        {
            // Sender is answered from Actors, not the "Sender" key, and any context not listed
            // throws NotImplementedException.
            switch(field)
            {
                case QueryContext.Conversation_Thread:
                    return GetValueByName(ht, "ConversationThread");
                    
                case QueryContext.Luggage_Tag:
                    return LuggageTag;
                    
                case QueryContext.Sender:
                    return Actors;

                case QueryContext.Subject:
                    return GetValueByName(ht, "Subject");

                default:
                    throw new NotImplementedException();
            }
        }

        private string LuggageTag
        {
            get
            {
                //--- We just need this from the properties...
                string strLuggageTag = GetValueByName(ht, "LuggageTag").ToLowerInvariant().Trim().Replace("fidx", "fid");
                // The subject is consulted only when the luggage tag property is missing or blank.
                if (string.IsNullOrEmpty(strLuggageTag))
                {
                    strLuggageTag = GetLuggageTagFromSubject();
                }
                return strLuggageTag;
            }
        }

        private string GetLuggageTagFromSubject()
        {
            string strLuggageTag = string.Empty;

            // The subject here is already lowercased, prefix-stripped and cut to 256 characters. A
            // tag that truncation cut short loses its ']' and is not found.
            var subject = GetValueByName(ht, "Subject");
            int len = subject.Length;
            if (len > 0)
            {
                // The tag must end the subject. It runs from the last '[' to the end, brackets
                // included.
                if (subject[len-1] == ']')
                {
                    int squareBaracket = subject.LastIndexOf('[');
                    if(squareBaracket >= 0)
                    {
                        var luggageSubject = subject.Substring(squareBaracket, len - squareBaracket).Trim();
                        // Accepted only with a '.' and no space. For example, "status [abc.def]"
                        // gives "[abc.def]", while "[see below]" is rejected.
                        if (luggageSubject.IndexOf('.') >= 0 && luggageSubject.IndexOf(' ') < 0)
                        {
                            strLuggageTag = luggageSubject.Replace("fidx", "fid").Replace("FIDX", "FID");
                        }
                    }
                }                
            }                        

            return strLuggageTag;
        }

        public virtual bool IsSentByCurrentUser
        {
            get
            {
                // True only for "true" in any casing after trimming; a missing value is false.
                return GetValueByName(ht, "SentByCurrentUser").Trim().ToUpperInvariant() == "TRUE";
            }
        }

        public virtual string Actors
        {
            get
            {
                // Lowercased on top of GetValueByName's trim and escaping.
                return GetValueByName(ht, "Actors").Trim().ToLowerInvariant();
            }
        }
    }
}
