using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using daldaTia.Utilities;
using Microsoft.Win32;
using telveTo;
using Xunit;

namespace Tests.P021
{
    /// <summary>
    /// An installed InstallShield product seeded in (Mono's) registry: its Uninstall entry runs a
    /// copy of the stand-in installer as setup.exe from its setup cache folder.
    /// </summary>
    internal sealed class SeededProduct : IDisposable
    {
        public const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public readonly string Guid = "{" + System.Guid.NewGuid().ToString().ToUpperInvariant() + "}";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "P021_" + System.Guid.NewGuid().ToString("N"));
        public readonly string Name;
        public string InstallLocation => Path.Combine(Root, "Program Files", Guid);
        public string SetupCache => Path.Combine(Root, "InstallShield Installation Information", Guid);
        public string Record => Path.Combine(Root, "args.txt");

        public SeededProduct(string name = null, string setupArgs = "", string installDate = "20261201")
        {
            Name = name ?? "daldaTia Test Product " + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(InstallLocation);
            File.WriteAllText(Path.Combine(InstallLocation, "app.dll"), "x");
            Directory.CreateDirectory(SetupCache);
            File.Copy(Path.Combine(BinFolder, "StandInInstaller.exe"), Path.Combine(SetupCache, "setup.exe"));
            var setup = "\"" + Path.Combine(SetupCache, "setup.exe") + "\" -runfromtemp -l0x0409 ";
            using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey + Guid))
            {
                key.SetValue("DisplayName", Name);
                key.SetValue("DisplayVersion", "10.9.1.2");
                key.SetValue("InstallDate", installDate);
                key.SetValue("InstallLocation", InstallLocation);
                key.SetValue("ModifyPath", setup + "-record " + Record + " " + setupArgs);
                key.SetValue("UninstallString", setup + "-removeonly -record " + Record + " " + setupArgs);
            }
        }

        public static string BinFolder => Path.GetDirectoryName(new Uri(typeof(SeededProduct).Assembly.CodeBase).LocalPath);

        public bool KeyExists()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(UninstallKey + Guid))
                return key != null;
        }

        public string[] Runs => File.Exists(Record) ? File.ReadAllLines(Record) : new string[0];

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + Guid, false);
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("P021 installed product", DisableParallelization = true)]
    public class InstalledProductCollection { }

    [Collection("P021 installed product")]
    public class TelveToTests
    {
        private static int TelveTo(params string[] args) =>
            (int)typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });

        private static int Cleanup(params string[] args) =>
            (int)Assembly.LoadFrom(Path.Combine(SeededProduct.BinFolder, "imInstallerCleanup.exe")).EntryPoint.Invoke(null, new object[] { args });

        [Theory]
        [InlineData("", 0)]
        [InlineData("-result -1", 3010)]
        [InlineData("-exit 1 -result -3", -3)]
        [InlineData("-exit 2", 2)]
        public void SilentRepairRunsModifyPathWithTheRepairAnswersAndReturnsItsResult(string setupArgs, int expected)
        {
            using (var product = new SeededProduct(setupArgs: setupArgs))
            {
                Assert.Equal(expected, TelveTo("/REPAIR", product.Name, "/S"));
                var run = Assert.Single(product.Runs);
                Assert.StartsWith("-runfromtemp -l0x0409 -record", run);
                Assert.Contains("/s /f1" + Path.Combine(SeededProduct.BinFolder, "Repair.iss") + " /f2", run);
            }
        }

        [Fact]
        public void SilentRepairOfAProductNotInstalledGivesMinusOne()
        {
            Assert.Equal(-1, TelveTo("/REPAIR", "daldaTia Test Product not installed", "/QUIET"));
        }

        [Fact]
        public void SilentUninstallRunsUninstallStringDeletesTheFoldersAndCleansUpTheEntry()
        {
            using (var product = new SeededProduct())
            {
                Assert.Equal(0, TelveTo("/UNINSTALL", product.Name, "/S"));
                var run = Assert.Single(product.Runs);
                Assert.Contains("-removeonly", run);
                Assert.Contains("/s /f1" + Path.Combine(SeededProduct.BinFolder, "Uninstall.iss"), run);
                Assert.False(Directory.Exists(product.InstallLocation));
                Assert.False(Directory.Exists(product.SetupCache));
                Assert.False(product.KeyExists()); // removed by imInstallerCleanup /x
            }
        }

        [Fact]
        public void SilentUninstallWhoseSetupFailsKeepsTheProductAndGivesMinusOne()
        {
            using (var product = new SeededProduct(setupArgs: "-exit 2"))
            {
                Assert.Equal(-1, TelveTo("/UNINSTALL", product.Name, "/S"));
                Assert.Single(product.Runs);
                Assert.True(Directory.Exists(product.InstallLocation));
                Assert.True(product.KeyExists());
            }
        }

        [Fact]
        public void CleanupRunsTheCleanupProgramAndGivesMinus100WhenItIsMissing()
        {
            using (var product = new SeededProduct())
            {
                var log = Path.Combine(product.Root, "cleanup.log");
                Assert.Equal(0, TelveTo("/CLEANUP", product.Name, "/LOG", log));
                Assert.Contains("imInstallerCleanup /s /k " + product.Name + " /l " + log, File.ReadAllText(log));
                Assert.True(product.KeyExists()); // /k keeps the current install

                var exists = IWorkFile.Exists;
                IWorkFile.Exists = path => !path.EndsWith("imInstallerCleanup.exe") && exists(path);
                try
                {
                    Assert.Equal(-100, TelveTo("/CLEANUP", product.Name));
                }
                finally
                {
                    IWorkFile.Exists = exists;
                }
            }
        }

        [Fact]
        public void IdPicksTheProductByItsGuidAndLogGoesToTheGivenFile()
        {
            using (var product = new SeededProduct())
            {
                var log = Path.Combine(product.Root, "repair.log");
                Assert.Equal(0, TelveTo("/REPAIR", "/S", "/ID", product.Guid, "/L", log));
                Assert.Single(product.Runs);
                Assert.Contains("succeeded!", File.ReadAllText(log));
            }
        }

        [Fact]
        public void ASecondInstanceExitsWithMinusOne()
        {
            using (var held = new ManualResetEvent(false))
            using (var release = new ManualResetEvent(false))
            {
                var holder = new Thread(() =>
                {
                    using (var mutex = new Mutex(true, @"Global\{8D22DB66-B9F8-42E5-A59E-FB3A147BBE50}}"))
                    {
                        held.Set();
                        release.WaitOne();
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                held.WaitOne();
                try
                {
                    Assert.Equal(-1, TelveTo("/REPAIR", "/S"));
                }
                finally
                {
                    release.Set();
                    holder.Join();
                }
            }
        }

        [Fact]
        public void CleanupProgramKeepsTheCurrentInstallWithKAndUninstallsWithX()
        {
            var name = "daldaTia Test Product " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var older = new SeededProduct(name, installDate: "20250101"))
            using (var current = new SeededProduct(name))
            {
                Assert.Equal(0, Cleanup("/s", "/k", name, "/l", Path.Combine(current.Root, "k.log")));
                Assert.False(older.KeyExists());
                Assert.False(Directory.Exists(older.InstallLocation));
                Assert.False(Directory.Exists(older.SetupCache));
                Assert.Empty(older.Runs);
                Assert.True(current.KeyExists());

                Assert.Equal(0, Cleanup("/s", "/x", name, "/l", Path.Combine(current.Root, "x.log"), "/uninstall"));
                Assert.Contains("/s /f1" + Path.Combine(SeededProduct.BinFolder, "Uninstall.iss"), Assert.Single(current.Runs));
                Assert.False(current.KeyExists());
                Assert.False(Directory.Exists(current.InstallLocation));
            }

            Assert.Equal(-1, Cleanup("/s"));
        }

        [Fact]
        public void WindowShowsTheProductAndARepairEndsOnItsResultView()
        {
            // The window gets a thread of its own, as the program's UI thread, apart from the
            // pool threads that other tests' controls were made on.
            Exception failure = null;
            var ui = new Thread(() => { try { ShowWindowAndRepair(); } catch (Exception e) { failure = e; } });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (failure != null) throw failure;
        }

        private static void ShowWindowAndRepair()
        {
            using (var product = new SeededProduct())
            using (var form = new MainForm(WAppInfolManager.CreateInstance(new[] { "/PN", product.Name })))
            {
                form.Show();
                Control Find(string name) => form.Controls.Find(name, true).First();
                Assert.Equal(product.Name, Find("lblAppName").Text);
                Assert.Equal("Version 10.9.1.2", Find("lblAppVersion").Text);

                ((Button)Find("btnLeft")).PerformClick();
                var result = Find("userControlError1");
                for (var end = DateTime.Now.AddSeconds(60); !result.Visible && DateTime.Now < end;)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                Assert.True(result.Visible);
                Assert.Equal(norteNex.LocalizableResources.IDS_REPAIR_SUCCESSFUL, result.Controls.Find("lblTitle", true).First().Text);
                Assert.Single(product.Runs);
                form.Close();
            }
        }
    }
}
