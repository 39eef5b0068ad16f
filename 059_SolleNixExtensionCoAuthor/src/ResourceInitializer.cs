/*
 * Reads a UI language name from an XML options file and turns it into a CultureInfo once, when the
 * class is first used. The local application data copy of the file is checked before the roaming
 * one. The culture is applied to two resource classes and to the current thread. SetThreadLocale
 * and RestoreThreadLocale both do nothing when no culture was found.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using System.Threading;

namespace SolleNix.Extension.CoAuthor
{
    public static class ResourceInitializer
    {
        /// <summary>
        /// Null when no file holds a usable language name, or when the name is not a valid culture.
        /// </summary>
        private static readonly CultureInfo m_info = GetCustomUICulture();
        /// <summary>
        /// Captured from whichever thread first touches the class, not from the thread that later
        /// calls RestoreThreadLocale.
        /// </summary>
        private static readonly CultureInfo m_originalCulture = Thread.CurrentThread.CurrentUICulture;
        
        public static void InitializeLocale()
        {
            LocalizableResources.Culture = m_info;
            Properties.Resources.Culture = m_info;
        }
        
        public static void SetThreadLocale()
        {
            if (m_info != null)
                Thread.CurrentThread.CurrentUICulture = m_info;
        }
        
        public static void RestoreThreadLocale()
        {
            if(m_info != null)
                Thread.CurrentThread.CurrentUICulture = m_originalCulture;
        }
        
        static CultureInfo GetCustomUICulture()
        {
            CultureInfo ci = null;
            string sFilePath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                @"daldaTia/Work/Configs/imWorkOptions.xml");
            
            string sLang = GetSettingFromFile(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"daldaTia/Work/Configs/imWorkOptions.xml"));
                
            // An empty result from the local file, whether it is missing, unreadable or lacks the
            // key, falls back to the roaming file.
            if (string.IsNullOrEmpty(sLang))
                sLang = GetSettingFromFile(sFilePath);
                
            if(!string.IsNullOrEmpty(sLang))
                try
                {
                    ci = new CultureInfo(sLang);
                }
                catch { }
                
            return ci;
        }
        
        static string GetSettingFromFile(string sFile)
        {
            string sLang = string.Empty;
            
            if(File.Exists(sFile))
                try
                {
                    using(Stream strm = FileOpenRead(sFile))
                    {
                        XPathNavigator navigator = new XPathDocument(
                            strm )?.CreateNavigator();
                        XPathNodeIterator nodes = navigator?.Select("//ws_option[@name='common']/key[@name='iwLocale']");
                        
                        if(nodes != null && nodes.Count > 0)
                        {
                            nodes.MoveNext();
                            
                            // The first matching key wins, and a missing value attribute yields an
                            // empty string.
                            sLang = nodes.Current.GetAttribute("value", string.Empty);
                        }
                    }
                }
                catch { }
                
            return sLang;
        }
        
        private static Stream FileOpenRead(string sFile)
        {
            return File.OpenRead(sFile);
        }
    }
}
