using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P056
{
    /// <summary>
    /// The iwWCS program, started as a new user would, files a stand-in mailbox's inbox to the stand-in
    /// server: messages to a folder's email address and one with a luggage tag go to their folders and
    /// are marked filed; one for an unknown folder is left unfiled with its error.
    /// (Pending: needs iwWCS.exe in the test folder, a ProjectReference to 056_iwWCS/iwWCS.csproj.)
    /// </summary>
    public class InboxFilingTests
    {
        [Fact]
        public void IwWCS_FilesInboxMessagesByFolderAddressAndLuggageTag()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string root = Path.Combine(Path.GetTempPath(), "P056 filing " + Guid.NewGuid().ToString("N"));
            string home = Path.Combine(root, "home"), mailbox = Path.Combine(root, "mbx"), inbox = Path.Combine(mailbox, "Inbox");
            Directory.CreateDirectory(inbox);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = $"http://127.0.0.1:{port}/";

            Process server = null, outlook = null, wcs = null;
            try
            {
                server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(bin, "WorkServer.exe")}\" --port {port} --user alice --password secret --workspace Matter --config im.email.domain=mail.example.com")
                { UseShellExecute = false, RedirectStandardOutput = true });
                server.StandardOutput.ReadLine();

                string email, tagged, api = url + "work/api/v2/customers/1/libraries/Active/";
                using (var web = new WebClient())
                {
                    web.Headers[HttpRequestHeader.ContentType] = "application/json";
                    web.UploadString(url + "work/api/v2/session/login", "{\"user_id\":\"alice\",\"password\":\"secret\"}");
                    string token = web.ResponseHeaders[HttpResponseHeader.SetCookie].Split(';')[0].Split('=')[1];
                    web.Headers["X-Auth-Token"] = token;
                    string ws = (string)JObject.Parse(web.DownloadString(api + "workspaces"))["data"]["results"][0]["id"];
                    Func<string, string> folder = name =>
                    {
                        web.Headers[HttpRequestHeader.ContentType] = "application/json";
                        return (string)JObject.Parse(web.UploadString(api + "workspaces/" + ws + "/subfolders", "{\"name\":\"" + name + "\"}"))["data"]["id"];
                    };
                    email = folder("Email");
                    tagged = folder("Tagged");
                    // The server's system config, cached per server as the download service keeps it.
                    string configs = Path.Combine(home, ".config", "daldaTia", "Work", "Configs");
                    Directory.CreateDirectory(Path.Combine(configs, @"user\127.0.0.1"));
                    File.WriteAllText(Path.Combine(configs, @"user\127.0.0.1", "imSysConfigs.json"), web.DownloadString(url + "work/api/v2/customers/1/system/config"));
                    string servers = Path.Combine(home, ".config", "daldaTia", "Work", @"Configs\user\");
                    Directory.CreateDirectory(servers);
                    File.WriteAllText(Path.Combine(servers, "iManWork.config"), $"<configuration><Local><url>{url}</url></Local></configuration>");
                    File.WriteAllText(Path.Combine(configs, "imEMM.config"), "{\"wcs_config\":{\"EnableInboxFiler\":\"true\",\"InboxFilerInterval\":\"2\"}}");
                }

                File.WriteAllText(Path.Combine(mailbox, "mailbox.json"), "{\"owner\":\"alice@example.com\"}");
                Action<string, string, string> message = (id, subject, to) => File.WriteAllText(Path.Combine(inbox, id + ".msg.json"), new JObject
                {
                    ["Subject"] = subject, ["From"] = "bob@example.com", ["To"] = new JArray(to), ["Sent"] = DateTime.UtcNow, ["Received"] = DateTime.UtcNow,
                    ["MessageClass"] = "IPM.Note", ["MessageId"] = "<" + id + "@example.com>", ["SearchKey"] = Guid.NewGuid().ToString("N"),
                }.ToString());
                string Number(string id) => id.Substring(id.IndexOf('!') + 1);
                message("m1", "Budget", $"{{F{Number(email)}}}.Active@mail.example.com");
                message("m2", "Minutes", $"{{F{Number(email)}}}.Active@mail.example.com");
                message("m3", $"Plan [IMAN-ACTIVE.FID{Number(tagged)}]", "alice@example.com");
                message("m4", "Lost", "{F99999}.Active@mail.example.com");

                // Outlook's stand-in: iwWCS only files while a process named OUTLOOK runs.
                string outlookExe = Path.Combine(root, "OUTLOOK");
                File.Copy("/bin/sleep", outlookExe);
                Process.Start("chmod", $"+x \"{outlookExe}\"").WaitForExit();
                outlook = Process.Start(outlookExe, "300");

                var start = new ProcessStartInfo("mono", $"\"{Path.Combine(bin, "iwWCS.exe")}\"") { UseShellExecute = false };
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
                start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
                start.EnvironmentVariables["MAPIEX_MAILBOX_DIR"] = mailbox;
                start.EnvironmentVariables["WORK_SIGNIN_USER"] = "alice";
                start.EnvironmentVariables["WORK_SIGNIN_PASSWORD"] = "secret";
                wcs = Process.Start(start);

                JObject Read(string id) => JObject.Parse(File.ReadAllText(Path.Combine(inbox, id + ".msg.json")));
                for (int i = 0; i < 120 && new[] { "m1", "m2", "m3" }.Any(id => (string)Read(id)["Custom"]?["FilingStatus"] != "Filed"); i++)
                {
                    Thread.Sleep(1000);
                }

                Assert.Equal(new[] { email, email, tagged }, new[] { "m1", "m2", "m3" }.Select(id => (string)Read(id)["Custom"]?["FilingLocations"]));
                Assert.All(new[] { "m1", "m2", "m3" }, id => Assert.Equal(2, (int)Read(id)["Custom"]["FilingStatusCode"]));
                Assert.Equal("Filing Location not found", (string)Read("m4")["Custom"]?["FilingStatus"]);
            }
            finally
            {
                foreach (var p in new[] { wcs, outlook, server }.Where(p => p != null && !p.HasExited))
                {
                    p.Kill();
                }
            }
        }
    }
}
