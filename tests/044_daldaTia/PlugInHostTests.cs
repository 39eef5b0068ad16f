using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Permissions;
using System.Security.Policy;
using System.Text;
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

    /// <summary>
    /// A side-load assembly strong-named with xunit's key whose only resource lists the given hardware addresses.
    /// </summary>
    class MacListAssembly : IfIWorkAssembly, IfIWorkEvidence
    {
        readonly string json;
        public MacListAssembly(IEnumerable<string> macs) { json = "{\"data\":{\"macaddresses\":[\"" + string.Join("\",\"", macs) + "\"]}}"; }
        public Assembly Object => typeof(Assert).Assembly;
        public Type[] GetTypes() => new Type[0];
        public string[] GetManifestResourceNames() => new[] { "macs" };
        public Stream GetManifestResourceStream(string name) => new MemoryStream(Encoding.UTF8.GetBytes(json));
        public IfIWorkEvidence Evidence => this;
        public string CodeBase => null;
        Evidence IfIWorkEvidence.Object => null;
        public T GetHostEvidence<T>() where T : EvidenceBase => new StrongName(new StrongNamePublicKeyBlob(Object.GetName().GetPublicKey()), "xunit.assert", new Version(2, 0)) as T;
    }

    public class PlugInHostTests
    {
        [Fact]
        public void RefusesASideLoadAssemblySignedWithAnotherPublishersKey()
        {
            // a real file, presented with a verified strong name of xunit's key and a list of this machine's addresses
            string file = typeof(Assert).Assembly.Location;
            var macs = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).Select(n => n.GetPhysicalAddress().ToString().ToLowerInvariant()).Where(m => m.Length > 0).ToList();
            Assert.NotEmpty(macs);
            var verify = AssemblyLoader.StaticMethods.StrongNameSignatureVerificationEx;
            var loadFrom = IWorkAssembly.LoadFrom;
            AssemblyLoader.StaticMethods.StrongNameSignatureVerificationEx = (string f, bool force, ref bool verified) => verified = f == file;
            var reflectionOnlyLoadFrom = IWorkAssembly.ReflectionOnlyLoadFrom;
            IWorkAssembly.LoadFrom = IWorkAssembly.ReflectionOnlyLoadFrom = f => new MacListAssembly(macs);
            try
            {
                Assert.False(AssemblyLoader.LoadValidatedSideLoadAssembly(file, "macs", out IfIWorkAssembly asm));
                Assert.Null(asm);
            }
            finally
            {
                AssemblyLoader.StaticMethods.StrongNameSignatureVerificationEx = verify;
                IWorkAssembly.LoadFrom = loadFrom;
                IWorkAssembly.ReflectionOnlyLoadFrom = reflectionOnlyLoadFrom;
            }
        }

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
