using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Tests.P051;
using Xunit;

namespace Tests.P048
{
    /// <summary>
    /// The downloads a signed-in server gets (plug-ins, system configuration), against the stand-in
    /// server started with the given arguments.
    /// </summary>
    public class ServerDownloadsTests
    {
        private static void OnServer(string arguments, Action<IWDaldaTiaServer> act)
        {
            var (process, url) = ServerFixture.StartWorkServer("--user alice --password secret " + arguments);
            try
            {
                Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", "alice");
                Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", "secret");
                IWorkNativeMethods.AllowSetForegroundWindow = _ => true;
                IWDaldaTiaServer server = WDaldaTiaServer.Create(Guid.Empty.ToString());
                server.Url = url;
                Assert.Equal(0, server.AutoLogin(out _, out _, false));
                act(server);
                server.Logout();
            }
            finally
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        [Fact]
        public void PlugInDeletedOnTheServer_IsRemovedFromTheCacheAndTheDownloadManifest()
        {
            string folder = Path.Combine(Path.GetTempPath(), "P048-" + Guid.NewGuid().ToString("N"));
            string package = Path.Combine(folder, "src"), zip = Path.Combine(folder, "extensions", "Acme", "Clock.zip");
            Directory.CreateDirectory(package);
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            File.WriteAllText(Path.Combine(package, WPluginRepo.PluginsManifestFileName), "<manifest name=\"Clock\" />");
            ZipFile.CreateFromDirectory(package, zip);
            try
            {
                OnServer($"--extensions \"{Path.Combine(folder, "extensions")}\"", server =>
                {
                    var cookie = new WAdministrativeDownloadCookie { Server = server, DestinationFolder = Path.Combine(folder, "cache") };
                    string cached = WPluginRepo.GetCachedPluginFolder("Acme_Clock", cookie.DestinationFolder);
                    string root = WPluginRepo.GetDownloadRootFolder(new Uri(server.RestHostUrl).Host);
                    if (Directory.Exists(root))
                    {
                        Directory.Delete(root, true);
                    }

                    new WPluginDownload { IgnoreTimeThreshold = true }.ExecuteDownload(Process.GetCurrentProcess().Id, cookie);
                    Assert.True(File.Exists(Path.Combine(cached, WPluginRepo.PluginsManifestFileName)));
                    Assert.Single(WPluginDownloadManifest.Parse(WPluginRepo.GetDownloadManifestFileName(root)).DownloadedPlugins);

                    // The server now lists no plug-ins at all.
                    File.Delete(zip);
                    new WPluginDownload { IgnoreTimeThreshold = true }.ExecuteDownload(Process.GetCurrentProcess().Id, cookie);
                    Assert.False(Directory.Exists(cached));
                    Assert.Empty(WPluginDownloadManifest.Parse(WPluginRepo.GetDownloadManifestFileName(root)).DownloadedPlugins);
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ServerSideFilingTwo_TurnsOnFilingAndArchiveFolders()
        {
            OnServer("--config ServerSideFiling=2 --config im.feature.serverSideFiling.archiveFolders=true", server =>
            {
                new WSysConfig(server.RestService, server.Display_name) { IgnoreTimeThreshold = true }.ExecuteDownload(Process.GetCurrentProcess().Id, null);
                IWOptionKeys options = ((WDaldaTiaServer)server).SysConfigurations;
                Assert.Equal("Y", options.ValueByName("im.feature.serverSideFiling")?.ToString());
                Assert.Equal("Y", options.ValueByName("im.feature.serverSideFiling.archiveFolders")?.ToString());
            });
        }
    }
}
