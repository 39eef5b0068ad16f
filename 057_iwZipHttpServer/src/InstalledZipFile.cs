/*
 * Locates the web-client zip in the folder of the executing assembly and derives the web app
 * version from its file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace iwZipHttpServer
{
    public static class InstalledZipFile
    {
        private static string GetInstallPath()
        {
            // CodeBase is a file URI, so the path is unescaped before its directory is taken,
            // turning %20 back into a space.
            UriBuilder uriBuilder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uriBuilder.Path));
        }

        public static string ZipFilename
        {
            get
            {
                // Only the install folder itself is searched, and with several matches the first
                // one enumerated is used.
                var files = Directory.EnumerateFiles(GetInstallPath(), "wrclient-latest*.zip", SearchOption.TopDirectoryOnly);
                if(!files.Any())
                {
                    return null;
                }
                return Path.GetFileName(files?.First());
            }
        }

        public static System.Version WebAppVersion
        {
            get
            {
                string zipFilename = ZipFilename;
                // Skips the 15-character "wrclient-latest" prefix and the 4-character ".zip"
                // suffix, so "wrclient-latest2.3.1.zip" yields 2.3.1; a null name or unparsable
                // text yields null.
                System.Version.TryParse(zipFilename?.Substring(15, zipFilename.Length - 19), out System.Version version);
                return version;
            }
        }
    }
}
