using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using daldaTia.iwObjects;
using daldaTiaStayExecCommon;
using Microsoft.Win32;
using Xunit;

namespace Tests.P020
{
    /// <summary>
    /// One update manager service in this process (its pipe server, queue and configuration are
    /// static), pointed by UpdateManager.xml at the stand-in updater, which records its calls.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public class TestService : allaLor.Service
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
            public void Wake() { requestPending.Set(); }
        }

        public const string PIPE = "daldaTia Work Update Manager service pipe";
        public static readonly string ConfigurationFile = Path.Combine(MarkAccess.DataFolder, "UpdateManager.xml");
        // The stand-in where it was built (not its shadow copy), and the file it records calls in
        public static readonly string Updater = new Uri(typeof(StandInUpdater.Program).Assembly.CodeBase).LocalPath;
        public static readonly string CallsFile = Path.Combine(Path.GetDirectoryName(Updater), "StandInUpdater.calls.txt");
        public readonly TestService Service = new TestService();

        public ServiceFixture()
        {
            Configure(true, 3600);
            Service.Start();
        }

        public static void Configure(bool autoUpdateEnabled, int intervalSeconds)
        {
            Directory.CreateDirectory(MarkAccess.DataFolder);
            File.WriteAllText(ConfigurationFile, string.Format(
                "<updateManager><autoUpdateEnabled>{0}</autoUpdateEnabled><checkForUpdateIntervalSeconds>{1}</checkForUpdateIntervalSeconds><updaterLocation>{2}</updaterLocation></updateManager>",
                autoUpdateEnabled.ToString().ToLowerInvariant(), intervalSeconds, Updater));
        }

        public void Dispose()
        {
            Service.Stop();
            File.Delete(ConfigurationFile);
        }
    }

    // In the telveFen test's collection: both write and erase the one machine-wide mark file.
    [Collection("Test collection for Tests.telveFen.MarkFileTests")]
    public class UpdateManagerServiceTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture fixture;

        public UpdateManagerServiceTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
            File.Delete(ServiceFixture.CallsFile);
        }

        private static string[] CallsAfter(int count, int timeoutSeconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (Calls().Length < count && watch.Elapsed.TotalSeconds < timeoutSeconds)
                Thread.Sleep(100);
            Thread.Sleep(2500); // time enough for a call too many
            return Calls();
        }

        private static string[] Calls()
        {
            return File.Exists(ServiceFixture.CallsFile) ? File.ReadAllLines(ServiceFixture.CallsFile) : new string[0];
        }

        private static void Send<T>(params T[] messages) where T : WIPCMessageBase
        {
            using (var client = new WIPCLocalMachineClient<T>(ServiceFixture.PIPE))
            {
                Assert.True(client.Connect(10));
                foreach (T message in messages)
                    Assert.True(client.Send(message));
                client.Close();
            }
        }

        [Fact]
        public void PipeRequestsStartTheUpdaterInTurnAndADuplicateIsDropped()
        {
            Send(new WIPCCheckForUpdateMessage { SessionId = 7 }, new WIPCCheckForUpdateMessage { SessionId = 7 });
            Send(new WIPCCheckForUpdateManualMessage { SessionId = 7 });
            Send(new WIPCInstallUpdateMessage { SessionId = 7 });

            Assert.Equal(new[] { "check_for_update 7 /NOFOCUS", "check_for_update_manual 7 /NOFOCUS", "install_update 7 /NOFOCUS" }, CallsAfter(3));
        }

        [Fact]
        public void SettingsChangeWritesTheSettingsAndOnlyAChannelChangeErasesTheMarkAndChecks()
        {
            string channel = Guid.NewGuid().ToString();
            global::telveFen.Program.Main(new string[0]);
            Send(new WIPCUpdateManagerSettingsChangedMessage { SessionId = 8, AutoDownloadUpdate = true, UpdateChannelId = channel });

            Assert.Equal(new[] { "check_for_update_manual 8 /NOFOCUS" }, CallsAfter(1));
            Assert.False(File.Exists(MarkAccess.MarkFileFullPath));
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"Software\daldaTia\AgentServices\AutoUpdate"))
            {
                Assert.Equal(1, key.GetValue("Auto Download Update"));
                Assert.Equal(channel, key.GetValue("Selected Update Channel"));
            }

            global::telveFen.Program.Main(new string[0]);
            Send(new WIPCUpdateManagerSettingsChangedMessage { SessionId = 8, AutoDownloadUpdate = false, UpdateChannelId = channel });

            Assert.Single(CallsAfter(2, 0));
            Assert.True(File.Exists(MarkAccess.MarkFileFullPath));
            MarkAccess.EraseMarkFile();
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"Software\daldaTia\AgentServices\AutoUpdate"))
                Assert.Equal(0, key.GetValue("Auto Download Update"));
        }

        [Fact]
        public void TimedCheckIsSkippedWhileAutoUpdateIsOffOrTheAgentRuns()
        {
            string agent = Path.Combine(Path.GetTempPath(), "p020", "iwagent");
            Directory.CreateDirectory(Path.GetDirectoryName(agent));
            File.Copy("/bin/sleep", agent, true);
            try
            {
                ServiceFixture.Configure(false, 1);
                fixture.Service.Wake();
                Assert.Empty(CallsAfter(1, 0));

                ServiceFixture.Configure(true, 1);
                using (Process running = Process.Start(agent, "60"))
                {
                    fixture.Service.Wake();
                    Assert.Empty(CallsAfter(1, 0));
                    running.Kill();
                    running.WaitForExit();
                }

                Assert.Equal("check_for_update " + UserContextExecutor.GetLogonUserSessionId() + " /NOFOCUS", CallsAfter(1).First());
            }
            finally
            {
                ServiceFixture.Configure(true, 3600);
                fixture.Service.Wake();
                Thread.Sleep(1500); // a timed check under way ends before the next test
            }
        }
    }
}
