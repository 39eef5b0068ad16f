using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using daldaTia.iwlBackground;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using iwZipHttpServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P046
{
    /// <summary>
    /// iwlbackground's service as its Main starts it (WServiceManagerFactory), listening on the
    /// first free port of its range on 127.0.0.1.
    /// </summary>
    public sealed class IwlBackgroundFixture : IDisposable
    {
        public WServiceManager Manager { get; }
        public HttpClient Client { get; } = new HttpClient();
        public string BaseUrl { get; }

        public IwlBackgroundFixture()
        {
            int port = new TcpPortSniffer().GetAvailablePort(17872, 22871, 0x0100007F);
            BaseUrl = $"http://127.0.0.1:{port}/";
            Manager = WServiceManagerFactory.CreateWebClientServiceManager();
            Assert.True(Manager.Start());
            IwlServerFixture.WaitUntilListening(port);
        }

        public HttpResponseMessage Send(HttpMethod method, string path, string body = null)
        {
            var request = new HttpRequestMessage(method, BaseUrl + path);
            if (body != null)
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            return Client.SendAsync(request).Result;
        }

        /// <summary>
        /// Launches the link and waits for its task to end; returns the task's result.
        /// </summary>
        public int RunLink(string iwl)
        {
            string task = (string)JObject.Parse(Send(HttpMethod.Get, "iwl/" + iwl).Content.ReadAsStringAsync().Result)["data"]["task_id"];
            for (int i = 0; i < 300; i++)
            {
                var status = JObject.Parse(Send(HttpMethod.Get, "task?id=" + task).Content.ReadAsStringAsync().Result)["data"]["status"];
                if (!(bool)status["is_running"])
                    return (int)status["result"];
                Thread.Sleep(100);
            }
            throw new TimeoutException(iwl);
        }

        public void Dispose()
        {
            Manager.Stop();
            Manager.Dispose();
            Client.Dispose();
        }
    }

    [Collection("P046 local servers")]
    public class IwlBackgroundTests : IClassFixture<IwlBackgroundFixture>
    {
        private readonly IwlBackgroundFixture fixture;

        public IwlBackgroundTests(IwlBackgroundFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Ping_IsAnswered()
        {
            Assert.Equal(HttpStatusCode.OK, fixture.Send(HttpMethod.Get, "ping").StatusCode);
        }

        [Fact]
        public void ALogoffLink_RunsForARegisteredServer_AndIsRefusedForAnUnknownOne()
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><work><url>http://127.0.0.1:9/</url><databases>Matters</databases></work></configuration>");
            string previous = WServerMgr.Instance.UserConfigureFile;
            WServerMgr.Instance.UserConfigureFile = config;
            var started = DateTime.Now.AddSeconds(-1); // start times are read coarser than the clock
            try
            {
                Assert.Equal((int)EIWLResult.eIWLResult_Succeeded, fixture.RunLink("iwl:dms=work&lib=Matters&num=1&ver=1&verb=WLogoutCmd"));
                Assert.Equal((int)EIWLResult.eIWLResult_Failed, fixture.RunLink("iwl:dms=unknown.example&lib=Elsewhere&num=1&ver=1&verb=WLogoutCmd"));
            }
            finally
            {
                WServerMgr.Instance.UserConfigureFile = previous;
                File.Delete(config);
                EndAgentsStartedSince(started);
            }
        }

        /// <summary>
        /// Ends the tray agent that the refused link's report started (the link handler starts
        /// iwagent from this folder when none runs) and the two
        /// companions the agent starts on load; the agent first, so that it starts no more.
        /// </summary>
        private static void EndAgentsStartedSince(DateTime since)
        {
            foreach (string exe in new[] { "iwagent", "iwagentbackground", "iwlbackground" })
                foreach (var p in Process.GetProcesses())
                    using (p)
                        try
                        {
                            if (p.StartTime >= since && File.ReadAllText($"/proc/{p.Id}/cmdline").Split('\0').Contains(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe + ".exe")))
                            {
                                p.Kill();
                                p.WaitForExit();
                            }
                        }
                        catch (Exception e) when (e is InvalidOperationException || e is IOException || e is Win32Exception) { } // ended meanwhile
        }

        [Fact]
        public void FileRequests_AreRefusedWithoutAFileOrWithTheWrongMethod()
        {
            Assert.Equal(HttpStatusCode.InternalServerError, fixture.Send(HttpMethod.Post, "api/file/save-sync", "").StatusCode);
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".docx");
            Assert.Equal(HttpStatusCode.BadRequest, fixture.Send(HttpMethod.Post, "api/file/save-sync", "{\"path\":" + JsonString(missing) + "}").StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, fixture.Send(HttpMethod.Post, "api/file/resume-monitor", "{\"path\":" + JsonString(missing) + "}").StatusCode);
            Assert.Equal(HttpStatusCode.MethodNotAllowed, fixture.Send(HttpMethod.Get, "api/file/save-sync").StatusCode);
        }

        private static string JsonString(string s) => new JValue(s).ToString(Newtonsoft.Json.Formatting.None);
    }
}
