/*
 * Reads suggestion-query inputs out of a parameter Hashtable through InputParser.GetValueByName
 * and normalizes each field. GetValueByQueryContext picks one of the string properties by query
 * type, and LuggageTag falls back to a bracketed tag at the end of Subject when no tag value is
 * given.
 */
using System;
using TORVARO.Common;
using System.Collections;

namespace TORDETOR
{
    public class InputParserSuggestions
    {
        private readonly Hashtable ht;
        public InputParserSuggestions(Hashtable htInputParams)
        {
            this.ht = htInputParams;
        }

        /// <summary>
        /// Sender queries read Actors; any query type not listed throws NotImplementedException.
        /// </summary>
        public virtual string GetValueByQueryContext(SuggestionsQueryType field)
        {
            switch (field)
            {
                case SuggestionsQueryType.Conversation_Thread:
                    return ConversationThread;
                case SuggestionsQueryType.Luggage_Tag:
                    return LuggageTag;
                case SuggestionsQueryType.Sender:
                    return Actors;
                default:
                    throw new System.NotImplementedException();
            }
        }
        public virtual string ConversationThread
        {
            get
            {
                return InputParser.GetValueByName(ht, "ConversationThread");
            }
        }

        public virtual string LuggageTag
        {
            get
            {
                // Upper-casing first makes the prefix replacement below apply to any letter case:
                // " fidx12.3 " becomes "FID12.3".
                string LuggageTag = InputParser.GetValueByName(ht, "LuggageTag").ToUpperInvariant().Trim();
                LuggageTag = LuggageTag.Replace("FIDX", "FID");
                if (string.IsNullOrEmpty(LuggageTag))
                {
                    LuggageTag = GetLuggageTagFromSubject();
                }
                return LuggageTag;
            }
        }

        /// <summary>
        /// Takes the trailing bracketed block of Subject, brackets included: "Re: plan [fidx7.2]"
        /// yields "[FID7.2]". The block must contain a dot and no space, and Subject must end with
        /// ']'; otherwise the result is empty.
        /// </summary>
        private string GetLuggageTagFromSubject()
        {
            string sTag = string.Empty;
            string subject = InputParser.GetValueByName(ht, "Subject");
            int length = subject.Length;
            if (length > 0)
            {
                Char ch = subject[length - 1];
                if (ch == ']')
                {
                    int index = subject.LastIndexOf('[');
                    if (index != -1)
                    {
                        string fidTag = subject.Substring(index, (length - index)).Trim();
                        if (fidTag.IndexOf('.') != -1 && fidTag.IndexOf(' ') == -1)
                            sTag = fidTag.ToUpperInvariant().Replace("FIDX", "FID");
                    }
                }
            }
            return sTag;

        }
        public virtual bool IsSentByCurrentUser
        {
            get
            {
                string sBool = InputParser.GetValueByName(ht, "SentByCurrentUser");
                // Only "true" in any letter case, ignoring surrounding spaces, counts as true;
                // anything else is false.
                return sBool.Trim().ToUpperInvariant() == "TRUE";

            }
        }

        public virtual string Actors
        {
            get
            {
                // Returned trimmed and lower-cased.
                return InputParser.GetValueByName(ht, "Actors").Trim().ToLowerInvariant();
            }
        }
    }

}
