using System;
using System.IO;

namespace daldaTia.Utilities
{
    /// <summary>
    /// The client's folders. Root and DocumentRoot end with a separator, so callers may append a
    /// name to them directly.
    /// </summary>
    public static class SysWorkFolder
    {
        private const string CLIENT_KEY = @"Software\daldaTia\Work\10.0\Client\";
        private const string DOCUMENT_ROOT_VALUE = "DocumentRoot";

        /// <summary>
        /// The roaming application data folder of the client: ...\daldaTia\Work\.
        /// </summary>
        public static string Root
        {
            get
            {
                return WithSeparator(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "daldaTia", "Work"));
            }
        }

        /// <summary>
        /// The configuration files downloaded for the user (Root\Configs).
        /// </summary>
        public static string ConfigureFolder
        {
            get { return Path.Combine(Root, "Configs"); }
        }

        /// <summary>
        /// The document folder the user set in the registry; empty when none is set.
        /// </summary>
        public static string DocumentRegSetting
        {
            get { return RegistryHandler.GetStringValue(CLIENT_KEY, DOCUMENT_ROOT_VALUE, string.Empty); }
        }

        /// <summary>
        /// Where documents are kept locally: the registry setting when it resolves, else Root\Documents\.
        /// </summary>
        public static string DocumentRoot
        {
            get
            {
                string folder = GetResolvedFolder(DocumentRegSetting);
                return string.IsNullOrEmpty(folder) ? WithSeparator(Path.Combine(Root, "Documents")) : folder;
            }
        }

        /// <summary>
        /// Resolves a folder setting: environment variables (%APPDATA%\x) are expanded, and a first
        /// part naming a special folder (Desktop\x, MyDocuments, ...) becomes that folder. Returns
        /// the full path ending with a separator, or empty when the setting is empty or unresolved.
        /// </summary>
        public static string GetResolvedFolder(string folderSetting)
        {
            if (string.IsNullOrWhiteSpace(folderSetting))
                return string.Empty;

            string path = Environment.ExpandEnvironmentVariables(folderSetting.Trim()).Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(path))
            {
                string first = path.Split(Path.DirectorySeparatorChar)[0];
                Environment.SpecialFolder special;
                if (!Enum.TryParse(first, true, out special) || string.IsNullOrEmpty(Environment.GetFolderPath(special)))
                    return string.Empty;
                path = Environment.GetFolderPath(special) + path.Substring(first.Length);
            }

            try
            {
                return WithSeparator(Path.GetFullPath(path));
            }
            catch (Exception ex)
            {
                Log.Warn("Folder setting not resolved: " + folderSetting, ex);
                return string.Empty;
            }
        }

        private static string WithSeparator(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
