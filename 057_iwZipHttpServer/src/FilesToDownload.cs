/*
 * Builds the download paths for the installed web-client zip by formatting each template with its
 * file name, so "wrclient-latest1.zip" gives "wrclient-latest1.zip" and
 * "work/web/downloads/wrclient-latest1.zip". When no zip is found, the result is an empty array.
 */
using System.Collections.Generic;

namespace iwZipHttpServer
{
    public static class FilesToDownload
    {
        private static readonly string[] filesToDownload =
        {
            "{0}",
            "work/web/downloads/{0}"
        };
        public static string[] GetFilenamesToDownload()
        {
            List<string> downloads = new List<string>();

            string zipFilename = InstalledZipFile.ZipFilename;
            if(!string.IsNullOrEmpty(zipFilename))
            {
                foreach(string f in filesToDownload)
                {
                    downloads.Add(string.Format(f, zipFilename));
                }
            }

            return downloads.ToArray();
        }
    }
}
