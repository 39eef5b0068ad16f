extern alias iwagent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.Win32;
using Xunit;
using FormAgent = iwagent::daldaTia.iwAgent.FormAgent;
using WUpdateChannel = iwagent::daldaTia.iwAgent.WUpdateChannel;
using WUpdateCountDown = iwagent::daldaTia.iwAgent.WUpdateCountDown;
using WUpdatedProductDetail = iwagent::daldaTia.iwAgent.WUpdatedProductDetail;

namespace Tests.P036
{
    /// <summary>
    /// One tray agent, run as the program runs it (its own UI thread and message loop); the tests
    /// send it what the other programs send over its three pipes and look at its window.
    /// </summary>
    public class AgentFixture : IDisposable
    {
        public FormAgent Form;
        private readonly Thread ui;
        public readonly List<string> Started = new List<string>();
        private readonly Func<string, IfIWorkProcess> start = IWorkProcess.Start;
        private readonly Func<string, string, IfIWorkProcess> startWithArguments = IWorkProcess.StartWithArguments;
        private readonly List<IfIWorkProcess> companions = new List<IfIWorkProcess>();

        public AgentFixture()
        {
            IWorkProcess.Start = path => { lock (Started) Started.Add(path); return null; };
            // The agent starts iwagentbackground and iwlbackground on load; they are ended with it.
            IWorkProcess.StartWithArguments = (file, arguments) =>
            {
                var p = startWithArguments(file, arguments);
                if (p != null) lock (companions) companions.Add(p);
                return p;
            };
            var loaded = new ManualResetEventSlim();
            Exception failure = null;
            ui = new Thread(() =>
            {
                try
                {
                    Form = new FormAgent();
                    Form.Load += (s, e) => loaded.Set();
                    Application.Run(Form);
                }
                catch (Exception e) { failure = e; loaded.Set(); }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(loaded.Wait(30000), "agent window not loaded");
            Assert.Null(failure);
        }

        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);
        public void Ui(Action a) => Form.Invoke(a);

        public static object Field(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>The blocks of the status list, newest first.</summary>
        public Control[] Blocks() => Ui(() => ((Control)Field(Field(Form, "_userControlStatusReport"), "panelNotificationList")).Controls.Cast<Control>().ToArray());

        /// <summary>Clicks a control even while its page is not the one shown.</summary>
        public void Click(Control c) => Ui(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty }));

        public static string Text(Control block) => ((Control)Field(block, "labelText")).Text;

        public void WaitFor(Func<bool> condition, string what)
        {
            var until = DateTime.Now.AddSeconds(20);
            while (!Ui(condition))
            {
                Assert.True(DateTime.Now < until, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            IWorkProcess.Start = start;
            Ui(() =>
            {
                Form.GetType().GetProperty("CanClose", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, true);
                Form.Close();
            });
            ui.Join(10000);
            IWorkProcess.StartWithArguments = startWithArguments;
            lock (companions)
                foreach (var p in companions.Where(p => !p.HasExited))
                {
                    try { p.Kill(); } catch (InvalidOperationException) { } // ended meanwhile
                    p.WaitForExit();
                }
        }
    }

    [CollectionDefinition("P036 agent", DisableParallelization = true)]
    public class AgentCollection : ICollectionFixture<AgentFixture> { }

    [Collection("P036 agent")]
    public class AgentTests
    {
        const string StatusPipe = "daldaTia Work status report service pipe";
        private readonly AgentFixture agent;

        public AgentTests(AgentFixture agent)
        {
            this.agent = agent;
        }

        private Control Block(string text) => agent.Blocks().FirstOrDefault(b => agent.Ui(() => AgentFixture.Text(b)) == text);

        [Fact]
        public void OnLoadItsThreePipesListen()
        {
            foreach (var pipe in new[] { StatusPipe, "daldaTia Work autoupdate service pipe", "daldaTia Work sync checkin service pipe" })
            {
                using (var client = new WIPCClient<WIPCActivity>(pipe))
                {
                    Assert.True(client.Connect(5), pipe);
                }
            }
        }

        [Fact]
        public void TrayMenuOpensTheWindowAndItsPages()
        {
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemTrayOpen")).PerformClick());
            agent.WaitFor(() => agent.Form.IsViewVisible, "the window");
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemTrayAbout")).PerformClick());
            agent.WaitFor(() => ((Control)AgentFixture.Field(agent.Form, "_userControlAboutUpdate")).Visible, "the about page");
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemTrayUpdateSettings")).PerformClick());
            agent.WaitFor(() => ((Control)AgentFixture.Field(agent.Form, "_userControlUpdateSettings")).Visible, "the settings page");
            Assert.False(agent.Ui(() => ((Control)AgentFixture.Field(agent.Form, "_userControlAboutUpdate")).Visible));
            Assert.NotNull(agent.Ui(() => ((NotifyIcon)AgentFixture.Field(agent.Form, "notifyIconAgent")).Icon));
        }

        [Fact]
        public void CheckUpdatesAsksTheUpdateManagerService()
        {
            var received = new List<WIPCMessageBase>();
            using (var service = new WIPCLocalMachineServer(WConstants.WorkAgent.PIPENAME_UPDATEMANAGER))
            {
                service.ReceivedMessage += m => { lock (received) received.Add(m); };
                Assert.True(service.Start());
                agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemTrayCheckUpdates")).PerformClick());
                Assert.True(agent.Ui(() => ((Control)AgentFixture.Field(agent.Form, "_userControlUpdateInProgress")).Visible));
                var until = DateTime.Now.AddSeconds(20);
                Func<bool> arrived = () => { lock (received) return received.OfType<WIPCCheckForUpdateManualMessage>().Any(); };
                while (!arrived() && DateTime.Now < until)
                {
                    Thread.Sleep(100);
                }
                service.Stop();
            }
            Assert.Equal(IWorkProcess.GetCurrentProcess().SessionId, received.OfType<WIPCCheckForUpdateManualMessage>().Single().SessionId);
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemTrayOpen")).PerformClick());
        }

        [Fact]
        public void NotificationOptionIsCheckedAndSavedInTheRegistry()
        {
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemOptionNoNotifications")).PerformClick());
            Assert.True(agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemOptionNoNotifications")).Checked));
            Assert.False(agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemOptionAttentionOnly")).Checked));
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\daldaTia\Work\10.0\Client"))
            {
                Assert.Equal(2, key.GetValue("Agent Notifications Display Option"));
            }
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemOptionAllNotifications")).PerformClick());
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\daldaTia\Work\10.0\Client"))
            {
                Assert.Equal(0, key.GetValue("Agent Notifications Display Option"));
            }
        }

        [Fact]
        public void StatusReportActivityShowsInProgressThenAsItsResult()
        {
            Assert.True(WIPCClient<WIPCActivityBegin>.Send(StatusPipe, new WIPCActivityBegin { ActivityType = WIPCActivityType.PRINT, Description = "Printing 5 documents" }));
            agent.WaitFor(() => Block("Printing 5 documents") != null, "the activity");
            Assert.True(WIPCClient<WIPCActivityCounting>.Send(StatusPipe, new WIPCActivityCounting { ActivityType = WIPCActivityType.PRINT, CurrentCount = 2, TotalCount = 5 }));
            agent.WaitFor(() => ((Control)AgentFixture.Field(Block("Printing 5 documents"), "labelCounter")).Text == "2 / 5", "the counter");
            Assert.True(WIPCClient<WIPCActivityEnd>.Send(StatusPipe, new WIPCActivityEnd { ActivityType = WIPCActivityType.PRINT, ResultDescription = "Printed 5 documents" }));
            agent.WaitFor(() => Block("Printed 5 documents") != null && Block("Printing 5 documents") == null, "the result in place of the activity");
        }

        [Fact]
        public void ErrorResultLinkRunsItsUrl()
        {
            Assert.True(WIPCClient<WIPCActivityError>.Send(StatusPipe, new WIPCActivityError
            {
                ActivityType = WIPCActivityType.CHECKOUT,
                ErrorDescription = "Could not check out 1 document",
                ErrorDetails = new[] { new WIPCActivityErrorDetail { ItemDescription = "budget.xlsx", ItemLink = "https://127.0.0.1/doc/7", ErrorDescription = "locked" } }
            }));
            agent.WaitFor(() => Block("Could not check out 1 document") != null, "the error");
            var link = agent.Ui(() => ((Control)AgentFixture.Field(Block("Could not check out 1 document"), "panelDetails")).Controls.OfType<LinkLabel>().Single());
            agent.Ui(() => typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) }));
            lock (agent.Started) Assert.Contains("https://127.0.0.1/doc/7", agent.Started);
        }

        [Fact]
        public void PromptOkRunsItsLinkAndCloses()
        {
            Assert.True(WIPCClient<WIPCPromptRequest>.Send(StatusPipe, new WIPCPromptRequest { ActivityType = WIPCActivityType.CHECKIN, MessageText = "Open the new version?", Buttons = 1, IWLOnOK = "iwl:dms=127.0.0.1&&lib=Active&&num=12&&ver=2" }));
            agent.WaitFor(() => Block("Open the new version?") != null, "the prompt");
            agent.Click((Control)AgentFixture.Field(Block("Open the new version?"), "buttonOK"));
            agent.WaitFor(() => Block("Open the new version?") == null, "the prompt to close");
            lock (agent.Started) Assert.Contains("iwl:dms=127.0.0.1&&lib=Active&&num=12&&ver=2", agent.Started);
        }

        [Fact]
        public void ClearAllEmptiesTheStatusList()
        {
            Assert.True(WIPCClient<WIPCActivityEnd>.Send(StatusPipe, new WIPCActivityEnd { ActivityType = WIPCActivityType.DOWNLOAD, ResultDescription = "Downloaded 1 document" }));
            agent.WaitFor(() => Block("Downloaded 1 document") != null, "the result");
            agent.Ui(() => ((ToolStripMenuItem)AgentFixture.Field(agent.Form, "toolStripMenuItemClearAll")).PerformClick());
            Assert.Empty(agent.Blocks());
        }

        [Fact]
        public void UpdateAvailableShowsTheUpdateScreenAndKeepsUpdateInfo()
        {
            const string json = "{\"update_channels\":{\"selected_channel\":\"stable\",\"auto_download\":false,\"channels\":[{\"id\":\"stable\",\"description\":\"Stable\",\"what_is_new\":\"https://127.0.0.1/new\",\"products\":[{\"id\":\"work\",\"description\":\"Work desktop\",\"up_to_date\":false,\"installed\":true}]}]}}";
            Assert.True(WIPCClient<WIPCUpdateAvailable>.Send("daldaTia Work autoupdate service pipe", new WIPCUpdateAvailable { UpdateInfoJsonData = json }));
            agent.WaitFor(() => ((Control)AgentFixture.Field(agent.Form, "_userControlUpdateAvailable")).Visible, "the update screen");
            var saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"daldaTia\Work\AutoUpdate", "updateinfo.json");
            Assert.Equal(json, File.ReadAllText(saved));
            // its what-is-new link
            agent.Click((Control)AgentFixture.Field(AgentFixture.Field(agent.Form, "_userControlUpdateAvailable"), "labelInfo"));
            lock (agent.Started) Assert.Contains("https://127.0.0.1/new", agent.Started);
        }

        [Fact]
        public void SyncCheckinListingShowsOneBlockWithItsFiles()
        {
            const string pipe = "daldaTia Work sync checkin service pipe";
            var file = Path.Combine(Path.GetTempPath(), "P036 offline memo.docx");
            File.WriteAllText(file, "changed offline");
            Assert.True(WIPCClient<WIPCOfflineListingBegin>.Send(pipe, new WIPCOfflineListingBegin()));
            Assert.True(WIPCClient<WIPCOfflineUploadListing>.Send(pipe, new WIPCOfflineUploadListing
            {
                File = new WIPCOfflineUploadFile { FilePath = file, DocDescription = "Offline memo", BaseIWL = "iwl:num=5", CheckinIWL = "iwl:num=5&&command=WFileCheckinCmd" }
            }));
            Assert.True(WIPCClient<WIPCOfflineListingEnd>.Send(pipe, new WIPCOfflineListingEnd()));
            agent.WaitFor(() => agent.Blocks().Any(b => b.GetType().Name == "UserControlSyncCheckin" && AgentFixture.Text(b).StartsWith("1 ")), "the sync check-in block");
            var block = agent.Blocks().First(b => b.GetType().Name == "UserControlSyncCheckin");
            agent.Click((Control)AgentFixture.Field(block, "buttonUploadAll"));
            lock (agent.Started) Assert.Contains("iwl:num=5&&command=WFileCheckinCmd", agent.Started);
            File.Delete(file);
        }
    }

    /// <summary>
    /// The update countdown's dates travel as text in one fixed month-first format, whatever the
    /// machine's culture.
    /// </summary>
    public class UpdateCountDownTests
    {
        [Fact]
        public void CountDownShowsTheDaysLeftOnADayFirstMachine()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var channel = new WUpdateChannel
                {
                    UpdateDueDate = new DateTime(2030, 3, 20, 10, 0, 0),
                    Products = new[] { new WUpdatedProductDetail { ID = "work", UpToDate = false } },
                };
                string due = WUpdateCountDown.GetUpdateDueDate(channel);
                Assert.Equal("03/20/2030 10:00:00.000", due);
                Assert.True(WUpdateCountDown.DisplayUpdateCountDown(due, "03/15/2030 10:00:00.000"));
                Assert.Equal("5", WUpdateCountDown.GetCountDownMessage(due, "03/15/2030 10:00:00.000"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
