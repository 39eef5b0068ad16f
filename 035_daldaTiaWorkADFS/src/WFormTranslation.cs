/*
 * Holds per-language translation dictionaries for a form. It loads them from an XML file or a
 * reader through XmlSerializer, writes them back to the file they came from, and looks up keys by
 * language. Parse with a path records that path in TranslationFile, which Save needs. An object
 * from the TextReader overload, or one built by hand, must have TranslationFile set before Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace daldaTia.Work.ADFS
{
    [Serializable]
    public class WFormTranslation
    {
        #region Public Properties

        /// <summary>
        /// Kept out of the XML so the file's own path is not written into it; Parse(string) fills
        /// it in after deserializing.
        /// </summary>
        [XmlIgnore]
        public string TranslationFile { get; set; }

        public List<WTranslationDict> Dictionaries { get; set; }

        #endregion

        #region Constructor

        public WFormTranslation()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null when the file does not exist, when the XML root does not match this type,
        /// or when reading throws; the exception message is only logged at debug level.
        /// </summary>
        static public WFormTranslation Parse(string translationFile)
        {
            if (!File.Exists(translationFile))
                return null;

            WFormTranslation obj = null;
            try
            {
                var xs = new XmlSerializer(typeof(WFormTranslation));
                using (var reader = XmlReader.Create(translationFile))
                {
                    // CanDeserialize checks the root element against the type, so a file with a
                    // different root yields null instead of an exception.
                    if (xs.CanDeserialize(reader))
                    {
                        obj = xs.Deserialize(reader) as WFormTranslation;
                        if (obj != null)
                            obj.TranslationFile = translationFile;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e.Message);
            }
            return obj;
        }

        /// <summary>
        /// Same rules as the path overload, but TranslationFile stays null, so Save on the result
        /// throws until it is set.
        /// </summary>
        static public WFormTranslation Parse(TextReader r)
        {
            WFormTranslation obj = null;
            try
            {
                var xs = new XmlSerializer(typeof(WFormTranslation));
                using (var reader = XmlReader.Create(r))
                {
                    if (xs.CanDeserialize(reader))
                        obj = xs.Deserialize(reader) as WFormTranslation;
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e.Message);
            }
            return obj;
        }

        public void AddTranslationDict(WTranslationDict dict)
        {
            if (this.Dictionaries == null)
                this.Dictionaries = new List<WTranslationDict>();
            this.Dictionaries.Add(dict);
        }

        /// <summary>
        /// Failures while creating the directory, deleting or writing are logged and swallowed, so
        /// the caller gets no signal; only an empty TranslationFile throws.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(this.TranslationFile))
                throw new NullReferenceException("TranslationFile");

            try
            {
                if (!File.Exists(this.TranslationFile))
                {
                    string path = Path.GetDirectoryName(this.TranslationFile);
                    if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }
                else
                {
                    File.Delete(this.TranslationFile);
                }

                var xs = new XmlSerializer(this.GetType());
                using (TextWriter w = new StreamWriter(this.TranslationFile))
                {
                    xs.Serialize(w, this);
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e.Message);
            }
        }

        /// <summary>
        /// The first dictionary whose LanguageID matches langID case-insensitively answers, even if
        /// later ones share that language. With no dictionaries or no match the key itself comes
        /// back, e.g. Translate("fr", "OK") returns "OK" when only an "en" dictionary exists.
        /// </summary>
        public string Translate(string langID, string key)
        {
            if (this.Dictionaries != null)
            {
                foreach (var translationDict in this.Dictionaries)
                {
                    if (string.Compare(translationDict.LanguageID, langID, true) == 0)
                    {
                        return translationDict.Translate(key);
                    }
                }
            }
            return key;
        }

        #endregion
    }
}
