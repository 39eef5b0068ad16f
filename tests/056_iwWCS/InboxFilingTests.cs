using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;

namespace Tests.P056
{
    /// <summary>
    /// The iwWCS program, started as a new user would, files a stand-in mailbox's inbox to the stand-in
    /// server: messages to a folder's email address and one with a luggage tag go to their folders and
    /// are marked filed; one for an unknown folder is left unfiled with its error.
    /// </summary>
    public class InboxFilingTests
    {
        [Fact]
        public void IwWCS_FilesInboxMessagesByFolderAddressAndLuggageTag()
        {
            using (var rig = new WcsRig())
            {
                string email = rig.Folder("Email"), tagged = rig.Folder("Tagged");
                rig.Configure("{\"EnableInboxFiler\":\"true\",\"InboxFilerInterval\":\"2\"}");
                rig.Message("Inbox", "m1", "Budget", $"{{F{WcsRig.Number(email)}}}.Active@mail.example.com");
                rig.Message("Inbox", "m2", "Minutes", $"{{F{WcsRig.Number(email)}}}.Active@mail.example.com");
                rig.Message("Inbox", "m3", $"Plan [IMAN-ACTIVE.FID{WcsRig.Number(tagged)}]", "alice@example.com");
                rig.Message("Inbox", "m4", "Lost", "{F99999}.Active@mail.example.com");
                rig.StartWcs();

                var ids = new[] { "m1", "m2", "m3" };
                rig.WaitFor(() => ids.All(id => rig.Status("Inbox", id) == "Filed") && rig.Status("Inbox", "m4") != null);

                Assert.Equal(new[] { email, email, tagged }, ids.Select(id => (string)rig.Read("Inbox", id)["Custom"]?["FilingLocations"]));
                Assert.All(ids, id => Assert.Equal(2, (int)rig.Read("Inbox", id)["Custom"]["FilingStatusCode"]));
                Assert.Equal("Filing Location not found", rig.Status("Inbox", "m4"));
            }
        }
    }

    /// <summary>
    /// Shared setup of the iwWCS runs: the stand-in server with user alice and a workspace, the cached
    /// server configs, a stand-in mailbox (message files per folder), Outlook's stand-in process and iwWCS.
    /// </summary>
    internal sealed class WcsRig : IDisposable
    {
        public readonly string Root, Home, Mailbox, Url, Api, Workspace;
        public readonly WebClient Web = new WebClient();
        private Process server, outlook, wcs;

        public WcsRig(string serverOptions = "")
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Root = Path.Combine(Path.GetTempPath(), "P056 filing " + Guid.NewGuid().ToString("N"));
            Home = Path.Combine(Root, "home");
            Mailbox = Path.Combine(Root, "mbx");
            Directory.CreateDirectory(Path.Combine(Mailbox, "Inbox"));
            File.WriteAllText(Path.Combine(Mailbox, "mailbox.json"), "{\"owner\":\"alice@example.com\"}");
            (server, Url) = ServerFixture.StartWorkServer($"--user alice --password secret --workspace Matter --config im.email.domain=mail.example.com {serverOptions}");
            Api = Url + "work/api/v2/customers/1/libraries/Active/";

            Web.Headers[HttpRequestHeader.ContentType] = "application/json";
            Web.UploadString(Url + "work/api/v2/session/login", "{\"user_id\":\"alice\",\"password\":\"secret\"}");
            Web.Headers["X-Auth-Token"] = Web.ResponseHeaders[HttpResponseHeader.SetCookie].Split(';')[0].Split('=')[1];
            Workspace = (string)JObject.Parse(Web.DownloadString(Api + "workspaces"))["data"]["results"][0]["id"];
        }

        public static string Number(string id) => id.Substring(id.IndexOf('!') + 1);

        /// <summary>The stand-in mailbox's entry id of a path under the mailbox folder ("F" folder, "S" store).</summary>
        public static string EntryId(string kind, string path) => string.Concat(Encoding.UTF8.GetBytes(kind + "|" + path).Select(b => b.ToString("X2")));

        public string Post(string path, string json)
        {
            Web.Headers[HttpRequestHeader.ContentType] = "application/json";
            return Web.UploadString(Api + path, json);
        }

        public string Folder(string name) => (string)JObject.Parse(Post("workspaces/" + Workspace + "/subfolders", "{\"name\":\"" + name + "\"}"))["data"]["id"];

        /// <summary>The server's system config, cached per server as the download service keeps it, and imEMM.config's wcs_config.</summary>
        public void Configure(string wcsConfig)
        {
            string configs = Path.Combine(Home, ".config", "daldaTia", "Work", "Configs");
            Directory.CreateDirectory(Path.Combine(configs, @"user\127.0.0.1"));
            File.WriteAllText(Path.Combine(configs, @"user\127.0.0.1", "imSysConfigs.json"), Web.DownloadString(Url + "work/api/v2/customers/1/system/config"));
            string servers = Path.Combine(Home, ".config", "daldaTia", "Work", @"Configs\user\");
            Directory.CreateDirectory(servers);
            File.WriteAllText(Path.Combine(servers, "iManWork.config"), $"<configuration><Local><url>{Url}</url></Local></configuration>");
            File.WriteAllText(Path.Combine(configs, "imEMM.config"), "{\"wcs_config\":" + wcsConfig + "}");
        }

        public JObject Message(string folder, string id, string subject, string to, string messageId = null, DateTime? sent = null)
        {
            var json = new JObject
            {
                ["Subject"] = subject, ["From"] = "bob@example.com", ["To"] = new JArray(to.Split(',')), ["Sent"] = sent ?? DateTime.UtcNow, ["Received"] = DateTime.UtcNow,
                ["MessageClass"] = "IPM.Note", ["MessageId"] = messageId ?? "<" + id + "@example.com>", ["SearchKey"] = Guid.NewGuid().ToString("N"),
            };
            Directory.CreateDirectory(Path.Combine(Mailbox, folder));
            File.WriteAllText(Path.Combine(Mailbox, folder, id + ".msg.json"), json.ToString());
            return json;
        }

        public JObject Read(string folder, string id) => JObject.Parse(File.ReadAllText(Path.Combine(Mailbox, folder, id + ".msg.json")));

        public string Status(string folder, string id) => (string)Read(folder, id)["Custom"]?["FilingStatus"];

        /// <summary>Starts Outlook's stand-in (iwWCS only files while a process named OUTLOOK runs), then iwWCS as a new user.</summary>
        public void StartWcs()
        {
            string outlookExe = Path.Combine(Root, "OUTLOOK");
            File.Copy("/bin/sleep", outlookExe);
            Process.Start("chmod", $"+x \"{outlookExe}\"").WaitForExit();
            outlook = Process.Start(outlookExe, "300");

            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iwWCS.exe")}\"") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = Home;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Home, ".local", "share");
            start.EnvironmentVariables["MAPIEX_MAILBOX_DIR"] = Mailbox;
            start.EnvironmentVariables["WORK_SIGNIN_USER"] = "alice";
            start.EnvironmentVariables["WORK_SIGNIN_PASSWORD"] = "secret";
            wcs = Process.Start(start);
        }

        public void WaitFor(Func<bool> done, int seconds = 120)
        {
            for (int i = 0; i < seconds && !done(); i++)
            {
                Thread.Sleep(1000);
            }
        }

        public void Dispose()
        {
            foreach (var p in new[] { wcs, outlook, server }.Where(p => p != null && !p.HasExited))
            {
                p.Kill();
            }
            Web.Dispose();
        }
    }
}
