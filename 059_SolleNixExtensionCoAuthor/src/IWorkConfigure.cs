// The profile the co-authoring commands run in: Classic inside the older desktop client (the
// default), Professional once a managed caller starts a command with its options
// (TurnOffClassic). Also the client's folders (Echo, Portable) from its registry settings.
using System;
using System.IO;
using Microsoft.Win32;
using static SolleNix.Extension.CoAuthor.Constants;

namespace SolleNix.Extension.CoAuthor
{
    public static class IWorkConfigure
    {
        public static bool IsClassic { get; private set; } = true;

        /// <summary>The options of the managed caller (null in Classic).</summary>
        public static IfWorkOptions Options { get; private set; }

        public static void TurnOffClassic(IfWorkOptions options)
        {
            IsClassic = false;
            Options = options;
        }

        public static string GetApplicationName()
        {
            return System.Diagnostics.Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>Classic on a compact driver; none here.</summary>
        public static Func<bool> IsCompactClassic { get; set; } = () => false;

        /// <summary>A Classic library server that is addressed by its web address.</summary>
        public static Func<string, bool> IsClassicRestServer { get; set; } = (serverName) =>
            serverName != null && (serverName.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || serverName.StartsWith("https://", StringComparison.OrdinalIgnoreCase));

        public static string LegacyEchoRootPath()
        {
            return Folder(WorkRegKey.KEY_ECHO, WorkRegKey.KEYVALUE_ECHO_DIRECTORY, Keyword.LegacyEchoRoot);
        }

        public static string LegacyPortableRootPath()
        {
            return Folder(WorkRegKey.KEY_PORTABLE, WorkRegKey.KEYVALUE_PORTABLE_DIRECTORY, Keyword.LegacyPortableRoot);
        }

        /// <summary>Where OneNote packages are unpacked (CoAuthoring value "OneNoteWorkingFolder", else Documents/OneNote).</summary>
        public static string OneNoteWorkingFolder()
        {
            return Folder(WorkRegKey.KEY_COAUTHOR, "OneNoteWorkingFolder", "OneNote");
        }

        /// <summary>The file share OneNote notebooks are co-authored on (CoAuthoring value "OneNoteFilesharePath"), else empty.</summary>
        public static string OneNoteFilesharePath()
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(WorkRegKey.KEY_COAUTHOR))
                return Environment.ExpandEnvironmentVariables(k?.GetValue("OneNoteFilesharePath") as string ?? string.Empty);
        }

        private static string Folder(string key, string value, string byDefault)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
            {
                string path = k?.GetValue(value) as string;
                if (!string.IsNullOrEmpty(path))
                    return Environment.ExpandEnvironmentVariables(path);
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), byDefault);
        }
    }
}
