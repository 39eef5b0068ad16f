using System;
using System.Collections.Generic;
using System.IO;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Xunit;

namespace Tests.P044
{
    /// <summary>
    /// A plug-in the host loads from a manifest: it records the profile-changed notifications it gets.
    /// </summary>
    public class RecordingPlugIn : PlugInBase
    {
        public static readonly List<RecordingPlugIn> Loaded = new List<RecordingPlugIn>();
        public readonly List<WNotificationArgs> ProfileChanged = new List<WNotificationArgs>();

        public override bool Initialize(IPlugInHost host)
        {
            ((IPlugInHostNotifications)host).Document_ProfileChanged += (s, e) => ProfileChanged.Add(e);
            Loaded.Add(this);
            return true;
        }
    }

    public class PlugInHostTests
    {
        [Fact]
        public void LoadsACachedPlugInRefusesAnUnsignedSideLoadedOneAndRaisesTheRestClientsNotificationToIt()
        {
            string home = Path.Combine(Path.GetTempPath(), "p044-" + Guid.NewGuid().ToString("N"));
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                string manifest = "<manifest><plugin host=\"wcs\" assembly=\"" + typeof(RecordingPlugIn).Assembly.Location + "\" type=\"" + typeof(RecordingPlugIn).FullName + "\"/></manifest>";
                string cached = WPluginRepo.GetCachedPluginFolder("recording", WPluginRepo.GetCacheRootFolder());
                string side = Path.Combine(SysWorkFolder.Root, "SideLoad", "recording");
                RecordingPlugIn.Loaded.Clear();
                var host = new WCSPlugInHost();

                // a side-loaded plug-in must be strong-name signed and list this machine's MAC: this one is not
                Directory.CreateDirectory(side);
                File.WriteAllText(Path.Combine(side, WPluginRepo.PluginsManifestFileName), manifest);
                Assert.False(host.LoadPlugIns());
                Assert.Empty(RecordingPlugIn.Loaded);

                // a complete downloaded plug-in in the user's cache is loaded
                Directory.CreateDirectory(cached);
                File.WriteAllText(Path.Combine(cached, WPluginRepo.PluginsManifestFileName), manifest);
                WPluginLock.Lock(cached);
                Assert.True(host.LoadPlugIns());
                RecordingPlugIn plugIn = Assert.Single(RecordingPlugIn.Loaded);

                var args = new WNotificationArgs { ServerName = "srv" };
                WPlugInHost.ThisHost.OnNotify(WPlugInHost.SupportedNotifications.WObjectUpdated, args);
                Assert.Same(args, Assert.Single(plugIn.ProfileChanged));

                host.OnShutdown();
                Assert.Null(WPlugInHost.ThisHost);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
                try { Directory.Delete(home, true); } catch { }
            }
        }
    }
}
