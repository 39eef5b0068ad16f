using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Chooses the UI language. A user options file setting takes priority, then the OS UI language
    /// read once at type initialization.
    /// </summary>
    public static class Locale
    {
        /// <summary>
        /// Returns the name of the current user's default user interface.
        /// This API first checks the value of the CustomUICulture property
        /// and falls back to the cached UI language name read from the OS
        /// if that property is null.
        /// </summary>
        public static string GetUserDefaultUILanguageName()
        {
            // The setting from the options file wins. Otherwise the cached OS name is used, which
            // is never re-read.
            return CustomUICulture?.Name ?? _cachedCurrentUICultureName;
        }

        /// <summary>
        /// The fallback can be null if the cached name does not make a valid culture.
        /// </summary>
        public static CultureInfo EffectiveLocale => CustomUICulture ?? SafeCreateCultureInfo( _cachedCurrentUICultureName );

        private static CultureInfo SafeCreateCultureInfo( string sName )
        {
            CultureInfo ci = null;
            try
            {
                // Any culture the runtime rejects ends up as null instead of an exception.
                ci = new CultureInfo(sName);
            }
            catch { }
            return ci;
        }

        /// <summary>
        /// Returns the name of the current user's default user interface
        /// language as reported by the OS. Falls back to the
        /// CurrentUICulture's name if the OS language cannot be resolved.
        /// </summary>
        /// <returns>The name of the current user's UI culture as a string.</returns>
        private static string GetUserDefaultUILanguageNameFromOS()
        {
            // Fallback in case the native call or the culture lookup throws.
            string cultureName = CultureInfo.CurrentUICulture.Name;

            try
            {
                // Returns a language id, which GetCultureInfo turns into a named culture.
                ushort defaultUILanguage = NativeMethods.GetUserDefaultUILanguage();
                CultureInfo info = CultureInfo.GetCultureInfo(defaultUILanguage);
                if (info != null)
                {
                    cultureName = info.Name;
                }
                Log.Debug("GetUserDefaultUILanguage returns " + defaultUILanguage.ToString(), 0);
                Log.Debug("Associated CultureInfoName =" + info?.Name, 0);
            }
            catch(Exception e)
            {
                Log.Error(e.Message, e);
            }
            return cultureName;
        }

        /// <summary>
        /// Returns a custom, user preferred culture for UI strings.
        /// This is determined by reading a specific setting from
        /// the application's options file.
        ///
        /// Will typically return null unless this setting has been set.
        /// </summary>
        /// <returns>
        /// If a culture name is found in a options file, this method
        /// selects a corresponding culture for the name. Returns null
        /// if there is no options file or the named culture is unsupported
        /// for UI strings.
        /// </returns>
        private static CultureInfo GetCustomUICulture()
        {
            CultureInfo customCulture = null;

            // Roaming profile path. It is read only when the local file gives no name.
            string sPath = Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "daldaTia\\", "Work\\", "Configs\\", "imWorkOptions.xml");
            // The local profile file is checked first, so it takes priority over the roaming one.
            string optionsFile = Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "daldaTia\\", "Work\\", "Configs\\", "imWorkOptions.xml");
            string cultureName = GetSettingFromFile(optionsFile);
            if(string.IsNullOrEmpty(cultureName))
            {
                cultureName = GetSettingFromFile(sPath);
            }

            if (!string.IsNullOrEmpty(cultureName))
            {
                try
                {
                    // An unknown or unsupported name is ignored, so the OS language is used.
                    customCulture = new CultureInfo(cultureName);
                }
                catch
                {
                }
            }

            return customCulture;
        }
        /// <summary>
        /// Returns an empty string when the file is missing, unreadable, malformed or has no
        /// setting.
        /// </summary>
        private static string GetSettingFromFile(string sFile)
        {
            string languageName = String.Empty;

            if (File.Exists(sFile))
            {
                try
                {
                    using (System.IO.Stream s = FileOpenRead(sFile)) // Uses System.IO.Stream object to buffer data read from the file.
                    {
                        // DTDs are ignored and no resolver is set, so the options file cannot pull
                        // in external content.
                        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                        var xDoc = new XPathDocument(XmlReader.Create(s, settings));
                        XPathNavigator navigator = xDoc.CreateNavigator();

                        // Only the first match is used. Its value attribute holds a culture name.
                        XPathNodeIterator lcidIterator = navigator.Select(@"//ws_option[@name='common']/key[@name='iwLocale']");

                        if (lcidIterator != null && lcidIterator.Count > 0)
                        {
                            lcidIterator.MoveNext();
                            // A missing value attribute gives an empty string, which is treated as
                            // no setting.
                            languageName = lcidIterator.Current.GetAttribute("value", "");

                        }
                    }
                }
                catch
                {
                }
            }
            return languageName;
        }

        private static Stream FileOpenRead(string sFile)
        {
            // Kept separate so the file access sits in one place.
            return File.OpenRead(sFile);
        }

        // The OS user default UI language name is read once and cached, so that later
        // changes of the OS UI language do not change the value used by the application.
        private static string _cachedCurrentUICultureName = GetUserDefaultUILanguageNameFromOS();

        ///<summary>
        /// A custom, user preferred culture for UI strings.
        /// This is determined by reading a specific setting from
        /// the application's options file. No locale id is defined
        /// unless the setting has been altered by the user.
        ///</summary>
        public static CultureInfo CustomUICulture { get; private set; } = GetCustomUICulture();
    }
}
