// One language of WFormTranslation's XML: its language id and the translated text of each key.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace daldaTia.Work.ADFS
{
    [Serializable]
    public class WTranslationDict
    {
        [XmlAttribute]
        public string LanguageID { get; set; }

        public List<WTranslationEntry> Entries { get; set; } = new List<WTranslationEntry>();

        /// <summary>
        /// The text for key (keys compare case-insensitively); the key itself when there is none.
        /// </summary>
        public string Translate(string key)
        {
            foreach (var entry in Entries)
            {
                if (string.Compare(entry.Key, key, true) == 0)
                    return entry.Value;
            }
            return key;
        }
    }

    [Serializable]
    public class WTranslationEntry
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
