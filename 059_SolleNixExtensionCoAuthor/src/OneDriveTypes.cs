// One earlier version of an online item, as the co-authoring code passes it around.
using System;
using System.IO;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>An earlier version of an online item; Download fetches it into a temporary file.</summary>
    public class OneDriveFileVersion
    {
        public string ItemUrl { get; set; }

        public string VersionLabel { get; set; }

        public OneDriveUser Creator { get; set; }

        public DateTime Created { get; set; }

        public long Length { get; set; }

        /// <summary>Returns the local file name, or null when the version could not be fetched.</summary>
        public string Download()
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "v" + VersionLabel + " " + Uri.UnescapeDataString(Path.GetFileName(new Uri(ItemUrl).AbsolutePath)));
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            return CoAuthorInspector.DownloadItemVersion(ItemUrl, VersionLabel, fileName) ? fileName : null;
        }
    }
}
