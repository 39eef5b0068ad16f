/*
 * Synchronizes server-published plug-ins into a local cache for one server host. ExecuteDownload
 * reads that host's XML download manifest and returns early while TimeToDownload rejects the last
 * download time. Otherwise it fetches the extension list and prunes cached plug-ins that are
 * disabled, gone from the server or missing on disk. It then downloads packages newer than the
 * recorded ones, unzips each, swaps its plug-in folder into the cache and locks it, and saves the
 * manifest with the calling process name and time. CacheRootFolder is set by ExecuteDownload and
 * read by the pruning and caching steps, so it must be assigned before they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System.Diagnostics;
using System.IO.Compression;

namespace daldaTia.iwObjects
{
    public class WPluginDownload : WAdministrativeDownload
    {
        private string CacheRootFolder { get; set; }

        private const string PLUGIN_ACCESS_MUTEX_OBJECT = "3538DFF4-20D7-4687-B4D5-85CFB14D2593";
        private const int HOURS_TO_DOWLOAD = 12;

        public WPluginDownload() : base(HOURS_TO_DOWLOAD)
        {
        }

        protected override string MutexName
        {
            get { return PLUGIN_ACCESS_MUTEX_OBJECT; }
        }

        public override void ExecuteDownload(int clientProcId, WAdministrativeDownloadCookie cookie)
        {
            // The Uri host name keys the download root, so each server gets its own manifest and
            // working folder. A relative or malformed RestHostUrl makes this constructor throw
            // UriFormatException.
            Uri host = new Uri(cookie.Server.RestHostUrl);
            string downloadRootFolder = WPluginRepo.GetDownloadRootFolder(host.Host);
            string manifestFile = WPluginRepo.GetDownloadManifestFileName(downloadRootFolder);

            // Retrieves download manifest, checks whether it's time to download and update manifest info.
            WPluginDownloadManifest manifest = WPluginDownloadManifest.Parse(manifestFile);
            // A missing or unreadable manifest always proceeds; an existing one is gated on its
            // LastDownloadTime.
            if (manifest != null && !TimeToDownload(manifest.LastDownloadTime))
            {
                return;
            }
            if (manifest == null)
            {
                manifest = new WPluginDownloadManifest(manifestFile) { Host = host.Host };
            }

            // Cleans up folder used to unzipped files from previous download.
            string workdingFolder = WPluginRepo.GetDownloadWorkingFolder(downloadRootFolder);
            // Clears unzipped leftovers from an earlier run; Cleanup ignores folders that are
            // still in use.
            Cleanup(workdingFolder);

            // Set up destination folder for cached plug-ins.
            this.CacheRootFolder = string.IsNullOrEmpty(cookie.DestinationFolder) ?
                WPluginRepo.GetCacheRootFolder() :
                cookie.DestinationFolder;

            // Then download plug-in profiles and "rest"
            var downloadablePlugins = GetDownloadablePlugins(cookie);

            // With an empty list, pruning finds no server entry matching any manifest entry, so
            // every cached plug-in of this host would be deleted.
            if (downloadablePlugins == null || downloadablePlugins.Length == 0)
            {
                // A failed request lists none too; only a server's answer removes the cached ones.
                if ((cookie.Server.RestAgency.SettingAgent as IWRestAgentStatus)?.Succeeded == true)
                {
                    RemoveDisabledOrCorruptedPlugins(downloadablePlugins ?? new WPluginProfile[0], manifest);
                }

                // The time is stamped even when nothing was listed, so the next attempt waits for
                // the interval again. GetProcessById throws ArgumentException if the client
                // process has already exited, and the manifest is then not saved.
                manifest.DownloadProcName = Process.GetProcessById(clientProcId).ProcessName;
                manifest.LastDownloadTime = DateTime.Now;
                manifest.Save();

                return;
            }

            // Pruning runs before downloading. A plug-in whose cached folder went missing loses
            // its manifest entry here, so ShouldDownload returns true for it and triggers a fresh
            // download.
            RemoveDisabledOrCorruptedPlugins(downloadablePlugins, manifest);

            // download plug-in to disk.
            var downloadedPlugins = DownloadUpdatedPlugins(downloadablePlugins, manifest, workdingFolder, cookie);
            if (downloadedPlugins != null && downloadedPlugins.Any())
            {
                if (!Directory.Exists(CacheRootFolder))
                {
                    Directory.CreateDirectory(CacheRootFolder);
                }
                foreach (var oP in downloadedPlugins)
                {
                    // Unzip to a temporary folder
                    var oPluginTmpFolder = Path.Combine(workdingFolder, Path.GetFileNameWithoutExtension(oP.ZipFile));
                    if (Unzip(oP.ZipFile, oPluginTmpFolder))
                    {
                        // The folder holding the single plug-in manifest file becomes the plug-in
                        // root, so a package that nests its content one level deeper still works.
                        string pluginFolder = GetPluginHostFolderName(oPluginTmpFolder);
                        if (string.IsNullOrEmpty(pluginFolder))
                        {
                            Log.Error(string.Format("skip downloaded plugin, missing plugin manifest file in '{0}'", oPluginTmpFolder));
                            continue;
                        }

                        // then move to destination folder
                        var cachedPluginFolder = WPluginRepo.GetCachedPluginFolder(Path.GetFileNameWithoutExtension(oP.ZipFile), CacheRootFolder);
                        // Only a successful swap locks the folder and records the package. A
                        // failed swap leaves the older manifest entry and its LastUpdate in place,
                        // so ShouldDownload returns true again on the next run.
                        if (UpdatePluginFolder(pluginFolder, cachedPluginFolder))
                        {
                            // and lock (do not delete when download is called).
                            WPluginLock.Lock(cachedPluginFolder);
                            manifest.AddOrReplace(oP);
                        }
                    }
                }
            }

            Cleanup(workdingFolder);
            manifest.DownloadProcName = Process.GetProcessById(clientProcId).ProcessName;
            manifest.LastDownloadTime = DateTime.Now;
            manifest.Save();
        }

        private void RemoveDisabledOrCorruptedPlugins(WPluginProfile[] plugins, WPluginDownloadManifest manifest)
        {
            // Removals are collected first because manifest.Remove changes DownloadedPlugins,
            // which the loops below enumerate; changing it inside a foreach would throw
            // InvalidOperationException.
            var removePlugins = new List<WDownloadedPlugin>();

            // Disabled plug-in.
            foreach (var oP in plugins)
            {
                // Matched by Id, so a disabled profile only counts when a package with that Id was
                // downloaded before.
                var oDownload = manifest.Contains(oP);
                if (oDownload != null && !oP.Enabled)
                {
                    Log.Info("found disabled plugin: " + oDownload.UniqueName);
                    removePlugins.Add(oDownload);
                }
            }

            // Deleted plug-in (no info in server).
            foreach (var oPd in manifest.DownloadedPlugins)
            {
                bool found = false;
                foreach (var oP in plugins)
                {
                    // Matched by unique name, not Id. A profile renamed on the server, e.g.
                    // Org_Tool becoming Org_Tool2, leaves the old entry unmatched, and its folder
                    // is deleted.
                    if (string.Compare(oP.UniqueName, oPd.UniqueName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    Log.Info("found deleted plugin: " + oPd.UniqueName);
                    removePlugins.Add(oPd);
                }
            }

            // Missing plug-in.
            foreach (var oP in manifest.DownloadedPlugins)
            {
                var cachedPluginFolder = WPluginRepo.GetCachedPluginFolder(oP.UniqueName, CacheRootFolder);
                // A missing folder, or one whose Unlock call returns false, counts as corrupted.
                if (!Directory.Exists(cachedPluginFolder) || !WPluginLock.Unlock(cachedPluginFolder))
                {
                    Log.Info("found corrupted or missing plugin: " + oP.UniqueName);
                    // One entry can be collected by more than one pass. The repeat is harmless
                    // because the folder check and manifest.Remove both tolerate an entry that is
                    // already gone.
                    removePlugins.Add(oP);
                }
            }

            // Delete the plug-in folder and remove from dowload manifest.
            foreach (var oP in removePlugins)
            {
                // Failures are logged per plug-in, so one locked folder does not stop the others;
                // that entry stays in the manifest.
                try
                {
                    var cachedPluginFolder = WPluginRepo.GetCachedPluginFolder(oP.UniqueName, CacheRootFolder);
                    if (Directory.Exists(cachedPluginFolder))
                    {
                        Directory.Delete(cachedPluginFolder, true);
                    }

                    Log.Info("removed plugin from download manifest: " + oP.UniqueName);
                    manifest.Remove(oP);
                }
                catch (Exception oEx)
                {
                    Log.PublishException(ExceptionType.Error, oEx, string.Format("remove cached plug-in {0}", oP.UniqueName), 0);
                }
            }
        }

        private WDownloadedPlugin[] DownloadUpdatedPlugins(WPluginProfile[] plugins, WPluginDownloadManifest manifest, string workingFolder, WAdministrativeDownloadCookie cookie)
        {
            var downloaded = new List<WDownloadedPlugin>();

            if (!Directory.Exists(workingFolder))
            {
                Directory.CreateDirectory(workingFolder);
            }

            foreach (var oPn in plugins)
            {
                // Preinstalled Ids are skipped. ShouldDownload passes only enabled profiles that
                // are new or have a LastUpdate later than the recorded one.
                if (oPn.ValidateId() && manifest.ShouldDownload(oPn))
                {
                    string name = oPn.UniqueName;
                    // The zip path comes from the unique name. Two profiles with equal unique
                    // names share one path, and the case-insensitive check below downloads it only
                    // once.
                    string zipFile = Path.Combine(workingFolder, name + ".zip");

                    // check duplicated packages
                    var found = false;
                    foreach (var oD in downloaded)
                    {
                        if (string.Compare(oD.ZipFile, zipFile, true) == 0)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        cookie.Server.RestAgency.FileAgent.DownloadFile(oPn.DownloadUrl, zipFile);

                        // Success is judged only by the file existing after the call; profiles
                        // whose file did not appear are left out.
                        if (File.Exists(zipFile))
                        {
                            downloaded.Add(new WDownloadedPlugin()
                            {
                                Id = oPn.Id,
                                LastUpdate = oPn.LastUpdate,
                                ZipFile = zipFile,
                                UniqueName = name
                            });
                        }
                    }
                }
            }
            return downloaded.ToArray();
        }

        private WPluginProfile[] GetDownloadablePlugins(WAdministrativeDownloadCookie cookie)
        {
            var downloadablePlugins = new List<WPluginProfile>();

            var list = cookie.Server.RestAgency.SettingAgent.GetAppExtensions();
            if (list != null && list.Any())
            {
                foreach (var oPn in list)
                {
                    // Every listed extension is marked enabled, and its publisher organization and
                    // name later form its unique name.
                    downloadablePlugins.Add(new WPluginProfile()
                    {
                        Id = oPn.Id,
                        Name = oPn.Name,
                        Organization = oPn.PublisherOrganization,
                        DownloadUrl = oPn.LinksPackageHref,
                        Enabled = true,
                        LastUpdate = TryParseDate(oPn.LastFileUpdatedDate)
                    });
                }
            }
            return downloadablePlugins.ToArray();
        }

        private DateTime TryParseDate(string s)
        {
            DateTime date;
            // On an unparsable or null string, TryParse leaves MinValue. While the string stays
            // unparsable, ShouldDownload never finds a later time once such a plug-in has been
            // downloaded.
            DateTime.TryParse(s, out date);
            return date;
        }

        private bool UpdatePluginFolder(string pluginFolder, string cachedPluginFolder)
        {
            // The old cached folder is parked under its name plus an underscore, e.g. Org_Tool
            // becomes Org_Tool_, so it can be restored if the new folder cannot be moved in.
            string cachedPluginFolderTemp = cachedPluginFolder + "_";
            if (Directory.Exists(cachedPluginFolder))
            {
                try
                {
                    // Move old folder out before unzip to it
                    Directory.Move(cachedPluginFolder, cachedPluginFolderTemp);
                }
                catch
                {
                    // Folder is in use, just skip.
                    Log.Error(string.Format("skip plugin update, folder '{0}' is in use", cachedPluginFolder));
                    return false;
                }
            }

            try
            {
                Directory.Move(pluginFolder, cachedPluginFolder);
            }
            catch (Exception ex)
            {
                // Failed to move, restores original plug-in folder
                Log.PublishException(ExceptionType.Error, ex, string.Format("move downloaded plug-in folder '{0}' -> '{1}'", pluginFolder, cachedPluginFolder), 0);
                try
                {
                    if (Directory.Exists(cachedPluginFolderTemp))
                    {
                        Directory.Move(cachedPluginFolderTemp, cachedPluginFolder);
                    }
                }
                catch { }
                return false;
            }
            // The parked copy is deleted only after the new folder is in place.
            Cleanup(cachedPluginFolderTemp);
            return true;
        }

        private string GetPluginHostFolderName(string folderPath)
        {
            // Searches every subfolder; zero or several manifest files make the package unusable,
            // and null is returned.
            var hostFolders = Directory.GetFiles(folderPath, WPluginRepo.PluginsManifestFileName, SearchOption.AllDirectories);
            if (hostFolders == null || hostFolders.Length != 1)
            {
                return null;
            }
            return Path.GetDirectoryName(hostFolders[0]);
        }

        private void Cleanup(string folderPath)
        {
            try
            {
                if (Directory.Exists(folderPath))
                {
                    // Errors are swallowed, so callers cannot tell whether the folder is gone.
                    Directory.Delete(folderPath, true);
                }
            }
            catch
            {
                // Folder might be in use.
            }
        }

        private bool Unzip(string zipFile, string destinationFolderName)
        {
            bool success = false;
            try
            {
                // ExtractToDirectory throws IOException when a file it writes already exists, so a
                // stale destination is deleted first.
                if (Directory.Exists(destinationFolderName))
                {
                    Directory.Delete(destinationFolderName, true);
                }

                ZipFile.ExtractToDirectory(zipFile, destinationFolderName);
                // Success also needs the destination to exist afterwards. Any exception is logged
                // and yields false, and the caller then skips the package.
                success = Directory.Exists(destinationFolderName);
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name), 0);
            }
            Log.Debug(string.Format("{0} '{1}'", success ? "unzipped" : "failed to unzip", zipFile), 0);
            return success;
        }
    }
}
