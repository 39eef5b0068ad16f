extern alias iwagentbackground;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using iwagentbackground::daldaTia.iwAgent;
using Microsoft.Win32;
using Xunit;

namespace Tests.P037
{
    /// <summary>
    /// A pipe end standing for the agent (or iwlbackground): collects what the services send.
    /// </summary>
    internal sealed class PipeListener : IDisposable
    {
        private readonly WIPCServer server;
        private readonly BlockingCollection<WIPCMessageBase> received = new BlockingCollection<WIPCMessageBase>();

        public PipeListener(string pipe)
        {
            server = new WIPCServer(pipe);
            server.ReceivedMessage += m => received.Add(m);
            Assert.True(server.Start());
        }

        public T Next<T>(int timeout = 30000) where T : WIPCMessageBase
        {
            var end = DateTime.Now.AddMilliseconds(timeout);
            while (received.TryTake(out WIPCMessageBase m, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if (m is T t)
                {
                    return t;
                }
            }
            return null;
        }

        public void Dispose()
        {
            server.Stop();
            server.Dispose();
        }
    }

    [CollectionDefinition("P037", DisableParallelization = true)]
    public class P037Collection
    {
    }

    public class FakeManager : WServiceManager
    {
        public FakeManager(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; }
        public override bool IsFeatureEnabled => Enabled;
        public override bool Start() { Running = true; return true; }
        public override bool Stop() { Running = false; return true; }
        public void Say(WServiceEventArgs e) => InvokeDisplayMessage(e);
    }

    public class TestSelfDiag : WSelfDiagServiceManager
    {
        public TestSelfDiag() { SelfDiagInterval = 200; }
    }

    [Collection("P037")]
    public class AgentBackgroundTests
    {
        private static string TempFile(string folder, string name, int ageInDays)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, name);
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-ageInDays));
            return path;
        }

        [Fact]
        public void Start_SkipsDisabledManagers_SetsTheMonitor_AndPassesMessagesToTheStatusReportPipe()
        {
            var saved = (WServiceManagerFactory.CreateNonIntegratedServiceManager, WServiceManagerFactory.CreateAddinEnableServiceManager,
                WServiceManagerFactory.CreateDownloadServiceManager, WServiceManagerFactory.CreateOfflineServiceManager,
                WServiceManagerFactory.CreateSimpleTaskServiceManager, WServiceManagerFactory.CreateLibBuilderServiceManager,
                WServiceManagerFactory.CreateSelfDiagServiceManager);
            var on = new FakeManager(true);
            var off = new FakeManager(false);
            Func<WServiceManager> none = () => new FakeManager(false);
            WServiceManagerFactory.CreateNonIntegratedServiceManager = () => on;
            WServiceManagerFactory.CreateAddinEnableServiceManager = () => off;
            WServiceManagerFactory.CreateDownloadServiceManager = none;
            WServiceManagerFactory.CreateOfflineServiceManager = none;
            WServiceManagerFactory.CreateSimpleTaskServiceManager = none;
            WServiceManagerFactory.CreateLibBuilderServiceManager = none;
            WServiceManagerFactory.CreateSelfDiagServiceManager = none;
            try
            {
                using (var agent = new PipeListener("daldaTia Work status report service pipe"))
                using (var monitor = new WServerConnectionMonitor())
                {
                    var started = Program.StartManagers(monitor);
                    Assert.Equal(new WServiceManager[] { on }, started);
                    Assert.Same(monitor, on.ConnectionMonitor);
                    Assert.False(off.Running);

                    on.Say(new WServiceErrorEventArgs { Message = "check-in failed" });
                    Assert.Equal("check-in failed", agent.Next<WIPCActivityError>()?.ErrorDescription);

                    Program.StopManagers(started);
                    Assert.False(on.Running);
                }
            }
            finally
            {
                (WServiceManagerFactory.CreateNonIntegratedServiceManager, WServiceManagerFactory.CreateAddinEnableServiceManager,
                    WServiceManagerFactory.CreateDownloadServiceManager, WServiceManagerFactory.CreateOfflineServiceManager,
                    WServiceManagerFactory.CreateSimpleTaskServiceManager, WServiceManagerFactory.CreateLibBuilderServiceManager,
                    WServiceManagerFactory.CreateSelfDiagServiceManager) = saved;
            }
        }

        [Fact]
        public void NonIntegrated_AClosedFileThatIsNoServerDocument_IsReportedAsFailed()
        {
            string file = Path.Combine(Path.GetTempPath(), "P037 " + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "plain");
            var messages = new BlockingCollection<WServiceEventArgs>();
            using (var monitor = new WServerConnectionMonitor())
            using (var manager = new WNonIntegratedServiceManager { ConnectionMonitor = monitor })
            {
                manager.DisplayMessage += (s, e) => messages.Add(e);
                Assert.True(manager.Start());
                Assert.True(WIPCClient<WIPCNonIntegratedRequest>.Send("daldaTia Work non-integrated service pipe", new WIPCNonIntegratedRequest
                {
                    FilePath = file, OpenProcId = int.MaxValue, OpenProcName = "editor", RequestActivity = WIPCActivityType.IAT_CHECKIN,
                }));
                Assert.True(messages.TryTake(out WServiceEventArgs e, 30000));
                Assert.IsType<WServiceErrorEventArgs>(e);
                Assert.Equal(LocalizableResources.IDS_NONINTEGRATED_FAILED, e.Message);
                manager.Stop();
            }
            File.Delete(file);
        }

        [Fact]
        public void Offline_ListsTheRecentFolderToTheSyncCheckinPipe_AndPurgesOldFiles()
        {
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "P037 recent " + Guid.NewGuid().ToString("N"))).FullName;
            string old = TempFile(root, "old.docx", 40);
            string fresh = TempFile(root, "fresh.docx", 1);
            PurgeRecentFolder(root, old, fresh);
        }

        [Fact]
        public void Offline_PurgeKeepsAFileOfTheSameNameThatWasCreatedOffline()
        {
            string root = Directory.CreateDirectory(Path.Combine(SysWorkFolder.DocumentRoot, "P037 recent " + Guid.NewGuid().ToString("N"))).FullName;
            string old = TempFile(root, "memo.docx", 40);
            string offline = TempFile(root, "memo.xlsx", 1);
            WDocProfileManager.WriteDocumentProfile(new WDocument { ID = "active!77.1", DocExtension = "xlsx", IsVirtual = true }, offline);
            Assert.True(WDocProfileManager.GetWDocumentFromPath(offline).IsVirtual);
            PurgeRecentFolder(root, old, offline);
        }

        /// <summary>
        /// Asks the offline service for the recent folder <paramref name="root"/>, which lists it to the
        /// sync check-in pipe and purges it: <paramref name="old"/> is deleted, <paramref name="kept"/> stays.
        /// The folder is deleted afterwards.
        /// </summary>
        private static void PurgeRecentFolder(string root, string old, string kept)
        {
            var saved = WRecentFolderIndexer.CreateInstance;
            WRecentFolderIndexer.CreateInstance = () => new WRecentFolderIndexer(root);
            try
            {
                using (var agent = new PipeListener("daldaTia Work sync checkin service pipe"))
                using (var manager = new WOfflineServiceManager())
                {
                    Assert.True(manager.Start());
                    Assert.True(WIPCClient<WIPCOfflineListingRequest>.Send("daldaTia Work offline service pipe", new WIPCOfflineListingRequest()));
                    Assert.NotNull(agent.Next<WIPCOfflineListingBegin>());
                    Assert.NotNull(agent.Next<WIPCOfflineListingEnd>());
                    for (int i = 0; i < 100 && File.Exists(old); i++) Thread.Sleep(100);
                    Assert.False(File.Exists(old));
                    Assert.True(File.Exists(kept));
                    manager.Stop();
                }
            }
            finally
            {
                WRecentFolderIndexer.CreateInstance = saved;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void SimpleTask_PurgesTheFileAskedForOverThePipe()
        {
            string file = Path.Combine(Path.GetTempPath(), "P037 " + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(file, "log");
            using (var manager = new WSimpleTaskServiceManager())
            {
                Assert.True(manager.Start());
                Assert.True(WIPCClient<WIPCBackgroundPurgeRequest>.Send("daldaTia Work simple task service pipe", new WIPCBackgroundPurgeRequest { FileName = file }));
                for (int i = 0; i < 100 && File.Exists(file); i++) Thread.Sleep(100);
                Assert.False(File.Exists(file));
                manager.Stop();
            }
        }

        [Fact]
        public void AddinEnable_PutsBackTheLoadBehaviorOfADisabledAddin_AndSaysSo()
        {
            const string key = @"Software\Microsoft\Office\Word\Addins\daldaTia.WordVstoAddIn.15";
            using (var k = Registry.CurrentUser.CreateSubKey(key)) k.SetValue("LoadBehavior", 2);
            var messages = new List<string>();
            using (var manager = new WAddinEnableServiceManager())
            {
                manager.DisplayMessage += (s, e) => messages.Add(e.Message);
                Assert.True(manager.Start());
                manager.Stop();
            }
            using (var k = Registry.CurrentUser.OpenSubKey(key)) Assert.Equal(3, k.GetValue("LoadBehavior"));
            Assert.Contains(string.Format(LocalizableResources.IDS_ENABLE_ADDIN, "daldaTia Work Addin for Word"), messages);
        }

        [Fact]
        public void SelfDiag_AsksIwlBackgroundToRestartWhenThePortTheAgentNamesIsDead()
        {
            var web = new HttpListener();
            web.Prefixes.Add("http://127.0.0.1:17871/");
            web.Start();
            web.BeginGetContext(Reply, web);
            try
            {
                using (var iwl = new PipeListener("daldaTia Work background service pipe"))
                using (var manager = new TestSelfDiag())
                {
                    Assert.True(manager.Start());
                    Assert.NotNull(iwl.Next<WIPCRestartHttpServerRequest>());
                    manager.Stop();
                }
            }
            finally
            {
                web.Close();
            }
        }

        private static void Reply(IAsyncResult ar)
        {
            var web = (HttpListener)ar.AsyncState;
            try
            {
                var c = web.EndGetContext(ar);
                web.BeginGetContext(Reply, web);
                byte[] body = Encoding.UTF8.GetBytes("{\"data\":{\"response\":\"OK\",\"port\":22870,\"scheme\":\"http\"}}");
                c.Response.ContentType = "application/json";
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (HttpListenerException)
            {
            }
        }
    }
}
