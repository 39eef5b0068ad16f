using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// A downloadable plug-in instance.
    /// </summary>
    public class WPluginProfile
    {
        /// <summary>
        /// The Id of plug-in.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// The Name of plugin.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The Organization of plugin.
        /// </summary>
        public string Organization { get; set; }
        /// <summary>
        /// The Download url of plug-in.
        /// </summary>
        public string DownloadUrl { get; set; }
        /// <summary>
        /// The enabled/disabled status of plug-in.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// The date time information when file package was last uploaded to server.
        /// </summary>
        public DateTime LastUpdate { get; set; }
        /// <summary>
        /// Gets the unique name (folder name) of the plug-in.
        /// </summary>
        public string UniqueName
        {
            get
            {
                // Organization and Name are joined with "_" after invalid file-name characters
                // become "_". For example, "A/B" and "X" give "A_B_X". A null Organization formats
                // as empty and gives "_X". Name must not be null.
                return string.Format("{0}_{1}",
                    Organization == null ? null : ReplaceInvalidFileNameChars(Organization),
                    ReplaceInvalidFileNameChars(Name));
            }
        }

        private static string ReplaceInvalidFileNameChars(string value)
        {
            // Each invalid character becomes one underscore, e.g. "a:b" gives "a_b".
            return string.Join("_", value.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Gets whether the plug-in Id should not be downloaded/kept.
        /// </summary>
        /// <returns>Whether it can be downloaded.</returns>
        public bool ValidateId()
        {
            string[] preInstalled = new string[]
            {
                "08c02db8-18b9-4569-8aab-d915afd3d8cb", //preview
                "0a8c86bc-5c96-40d7-9165-b2ed544db339", //plugin manager(WebApp)
                "0b15a755-1d09-46cb-b4aa-ad5311362197", //plugin manager(LaunchPad)
                "0cd8fe2d-ebcf-4a17-9b4d-2e096faa7493", //Slack v2
                "1597dafb-4afd-4bd3-99b9-ae6a27615df9", //daldaTia Connect
                "3321396a-2066-4742-b9b1-3f1d4513cf8b", //addin manager
                "4c849377-7c4b-4495-a69a-85ed392d31e2", //Chime
                "59f77622-cd00-4cac-ae09-e8b83d94de89", //radar
                "9f43a546-f435-446e-9f0d-c0c6df945952", //Plugin manager(bookmarklet)
                "b14537c6-faa4-4709-bf8d-adab8048bd7d", //Launchpad
                "e90e56bc-7ef9-4604-b02e-8c0c26fc90fe", //finder
                "fa7c6309-1130-4155-b833-1065e178fd28", //plugin manager(Teams)
                "fbwc",                                 //WorkSite Web Client
                "fddf6e88-ac9f-4fac-814d-7aabd0d592e6", //Plugin Manager(migration plugin)
                "spmc",                                 //First version worksite plugin manager
            };

            // Ids are matched exactly and case-sensitively. A listed id is never downloaded.
            if (Array.IndexOf(preInstalled, Id) >= 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A downloaded plug-in package.
    /// </summary>
    public class WDownloadedPlugin
    {
        /// <summary>
        /// The matched WPluginProfile.Id. Multiple WPluginProfile may have same Id but only one can be downloaded.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The time when WPluginProfile.LastUpdate was downloaded.
        /// </summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// The full file path of downloaded plug-in package.
        /// </summary>
        [XmlIgnore]
        public string ZipFile { get; set; }

        /// <summary>
        /// The unique name of downloaded plug-in package, which is also the folder name when package file is unzipped.
        /// </summary>
        public string UniqueName { get; set; }
    }

    /// <summary>
    /// Download manifest file maintains a list of WDownloadedPlugin which are plug-ins downloaded based on WPluginProfile.
    /// </summary>
    public class WPluginDownloadManifest
    {
        /// <summary>
        /// Creates a new instance of WPluginDownoadManifest.
        /// </summary>
        public WPluginDownloadManifest()
        {
            // MinValue means no download has been recorded yet.
            this.LastDownloadTime = DateTime.MinValue;
            this.DownloadedPlugins = new List<WDownloadedPlugin>();
        }

        /// <summary>
        /// Creates a new instance of WPluginDownloadManifest.
        /// </summary>
        /// <param name="manifestFile">Full file path of download manifest file.</param>
        public WPluginDownloadManifest(string manifestFile)
        {
            this.LastDownloadTime = DateTime.MinValue;
            this.ManifestFile = manifestFile;
            this.DownloadedPlugins = new List<WDownloadedPlugin>();
        }

        /// <summary>
        /// Required. Full file path of download manifest file.
        /// </summary>
        protected string ManifestFile { get; set; }

        /// <summary>
        /// Current process name used to download updated plugin.
        /// </summary>
        public string DownloadProcName { get; set; }

        /// <summary>
        /// Gets the host name of server vs. with the downloaded plug-in.
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// Gets the time when plug-ins were downloaded last time.
        /// </summary>
        public DateTime LastDownloadTime { get; set; }
        /// <summary>
        /// Gets the list of WDownloadedPlugin.
        /// </summary>
        public List<WDownloadedPlugin> DownloadedPlugins { get; set; }

        /// <summary>
        /// Parses WPluginDownloadManifest object from xml file.
        /// </summary>
        /// <param name="manifestFile">Full file path of download manifest file.</param>
        /// <returns>A WPluginDownloadManifest object.</returns>
        public static WPluginDownloadManifest Parse(string manifestFile)
        {
            // Returns null when the file is missing, when its root element does not match this
            // type, or when deserializing yields nothing.
            if (!File.Exists(manifestFile))
            {
                return null;
            }

            WPluginDownloadManifest result = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(WPluginDownloadManifest));
            using (XmlReader reader = XmlReader.Create(manifestFile))
            {
                if (xmlSerializer.CanDeserialize(reader))
                {
                    if ((result = xmlSerializer.Deserialize(reader) as WPluginDownloadManifest) != null)
                    {
                        // ManifestFile is protected, so XmlSerializer does not store it. It is set
                        // again from the path that was read.
                        result.ManifestFile = manifestFile;
                    }
                }
            }

            // Entries without a UniqueName are dropped, since cache folder paths are built from
            // it.
            result?.Validate();
            return result;
        }

        private void Validate()
        {
            if (DownloadedPlugins != null && DownloadedPlugins.Any())
            {
                var removeList = new List<WDownloadedPlugin>();
                foreach (var p in DownloadedPlugins)
                {
                    if (string.IsNullOrEmpty(p.UniqueName))
                    {
                        removeList.Add(p);
                    }
                }

                foreach (var p in removeList)
                {
                    DownloadedPlugins.Remove(p);
                }
            }
        }

        /// <summary>
        /// Saves WPluginDownloadManifest object to file.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(ManifestFile))
            {
                throw new InvalidDataException(nameof(ManifestFile));
            }

            if (!File.Exists(ManifestFile))
            {
                string folder = Path.GetDirectoryName(ManifestFile);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }
            else
            {
                // The old file is deleted before writing. If serializing then fails, no manifest
                // remains and the next Parse returns null, which starts a full download.
                File.Delete(ManifestFile);
            }

            var serializer = new XmlSerializer(this.GetType());
            using (TextWriter stream = new StreamWriter(this.ManifestFile))
            {
                serializer.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Verifies whether a plug-in should be downloaded or updated. Manifest event was saved earlier.
        /// </summary>
        /// <param name="plugin">WPluginProfile to check download and update.</param>
        /// <returns>Whether plug-in download is required or not.</returns>
        public bool ShouldDownload(WPluginProfile plugin)
        {
            if (!plugin.Enabled)
            {
                return false;
            }

            // Matches on Id ignoring case. UniqueName plays no part here.
            var item = GetMatchedDownload(plugin.Id);
            if (item == null)
            {
                return true;
            }

            // download again when a newer package was uploaded after the downloaded one (a
            // package that failed to install keeps its older time, so it is downloaded again).
            return item.LastUpdate < plugin.LastUpdate;
        }

        /// <summary>
        /// Removes a downloaded plug-in.
        /// </summary>
        /// <param name="plugin">WDownloadedPlugin to remove.</param>
        public void Remove(WDownloadedPlugin plugin)
        {
            // WDownloadedPlugin does not override Equals, so only the same instance that is in the
            // list is removed.
            if (DownloadedPlugins.Contains(plugin))
            {
                DownloadedPlugins.Remove(plugin);
            }
        }

        /// <summary>
        /// Gets whether a plug-in is download or not.
        /// </summary>
        public WDownloadedPlugin Contains(WPluginProfile plugin)
        {
            return GetMatchedDownload(plugin.Id);
        }

        private WDownloadedPlugin GetMatchedDownload(string id)
        {
            WDownloadedPlugin match = null;
            foreach(var pd in DownloadedPlugins)
            {
                // string.Compare with ignoreCase true uses the current culture.
                if (string.Compare(pd.Id, id, true) == 0)
                {
                    match = pd;
                    break;
                }
            }
            return match;
        }

        /// <summary>
        /// Adds or replaces a WDownloadedPlugin to downloaded list.
        /// </summary>
        /// <param name="download">WDownloadedPlugin object to add.</param>
        public void AddOrReplace(WDownloadedPlugin download)
        {
            // Maintains unique plug-in in list.
            var existDownload = GetMatchedDownload(download.Id);
            // Keeps one entry per Id. The replacement is appended at the end of the list.
            if (existDownload != null)
            {
                DownloadedPlugins.Remove(existDownload);
            }
            DownloadedPlugins.Add(download);
        }
    }
}
