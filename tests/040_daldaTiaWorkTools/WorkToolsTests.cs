using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Tests.P051;
using Xunit;

namespace Tests.P040
{
    /// <summary>
    /// Work Tools run through its Program.Main, against the stand-in document server
    /// (stubs/WorkServer) and the stand-in sign-in component.
    /// </summary>
    public class WorkToolsTests
    {
        private static int Run(out string output, params string[] args)
        {
            var writer = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(writer);
            try
            {
                return (int)typeof(WToolRunner).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
                output = writer.ToString();
            }
        }

        [Fact]
        public void NoArgumentHelpOrQuestionMark_PrintTheUsage_AndAMissingServerIsRefused()
        {
            foreach (string[] args in new[] { new string[0], new[] { "/?" }, new[] { "/HELP" } })
            {
                Assert.Equal(0, Run(out string output, args));
                Assert.Contains("WorkTools.exe /s server", output);
                Assert.Contains("Examples:", output);
            }

            Assert.Equal(-1, Run(out string refused, "/s"));
            Assert.Contains("WorkTools.exe /s server", refused);
        }

        [Fact]
        public void UnreachableServer_ExitsMinusOne()
        {
            Assert.Equal(-1, Run(out string output, "/s", $"http://127.0.0.1:{ServerFixture.FreePort()}"));
            Assert.Contains("server is not reachable", output);
        }

        [Fact]
        public void Server_ThePlugInsItsAppExtensionsList_AreDownloadedIntoTheCommonCache()
        {
            string extensions = Path.Combine(Path.GetTempPath(), "P040-" + Guid.NewGuid().ToString("N"));
            string package = Path.Combine(extensions, "src");
            Directory.CreateDirectory(Path.Combine(extensions, "Acme"));
            Directory.CreateDirectory(package);
            File.WriteAllText(Path.Combine(package, WPluginRepo.PluginsManifestFileName), "<manifest name=\"Clock\" />");
            ZipFile.CreateFromDirectory(package, Path.Combine(extensions, "Acme", "Clock.zip"));
            Directory.Delete(package, true);

            string cached = WPluginRepo.GetCachedPluginFolder("Acme_Clock", WPluginRepo.GetCommonCacheRootFolder());
            if (Directory.Exists(cached))
            {
                Directory.Delete(cached, true);
            }

            var (server, url) = ServerFixture.StartWorkServer($"--user alice --password secret --workspace Matter --extensions \"{extensions}\"");
            try
            {
                Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", "alice");
                Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", "secret");
                IWorkNativeMethods.AllowSetForegroundWindow = _ => true;

                Assert.Equal(0, Run(out string output, "/s", url.TrimEnd('/')));

                Assert.True(File.Exists(Path.Combine(cached, WPluginRepo.PluginsManifestFileName)), output);
                Assert.Contains("\"Acme_Clock\"", output);
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                Directory.Delete(extensions, true);
                if (Directory.Exists(cached))
                {
                    Directory.Delete(cached, true);
                }
            }
        }
    }
}
