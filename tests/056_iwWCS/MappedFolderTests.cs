using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P056
{
    /// <summary>iwWCS files the messages of an Outlook folder linked to a server folder (a filing folder on the server).</summary>
    public class MappedFolderTests
    {
        private static string LinkProjects(WcsRig rig)
        {
            string mapped = rig.Folder("Mapped");
            rig.Post("filing-folders", $"{{\"folder_id\":\"{WcsRig.Number(mapped)}\",\"folder_name\":\"Mapped\",\"database\":\"Active\",\"enabled\":\"Y\"," +
                $"\"mailbox_folder_id\":\"{WcsRig.EntryId("F", "Projects")}\",\"mailbox_id\":\"{WcsRig.EntryId("S", "")}\"}}");
            rig.Configure("{\"EnableMappedFolder\":\"true\",\"MappedFolderInterval\":\"2\"}");
            rig.Message("Projects", "p1", "Design", "alice@example.com");
            rig.Message("Projects", "p2", "Review", "alice@example.com");
            return mapped;
        }

        [Fact]
        public void IwWCS_FilesMessagesOfLinkedOutlookFolder()
        {
            using (var rig = new WcsRig())
            {
                string mapped = LinkProjects(rig);
                rig.StartWcs();

                var ids = new[] { "p1", "p2" };
                rig.WaitFor(() => ids.All(id => rig.Status("Projects", id) == "Filed"));

                Assert.All(ids, id => Assert.Equal(mapped, (string)rig.Read("Projects", id)["Custom"]?["FilingLocations"]));
                Assert.Equal(2, ((JArray)JObject.Parse(rig.Web.DownloadString(rig.Api + "folders/" + mapped + "/documents"))["data"]).Count);
            }
        }

        /// <summary>
        /// The server refuses the first upload as rate-limited (429, wait a second), the next as a bad
        /// gateway (502): the same message is tried again after the wait, the 502 stops the pass and
        /// starts the rate-limit timer, and a later pass files both.
        /// </summary>
        [Fact]
        public void IwWCS_WaitsOutTheRateLimit_AndStartsTheRateLimitTimerOnABadGateway()
        {
            using (var rig = new WcsRig("--refuse-upload 429 --refuse-upload 502"))
            {
                string mapped = LinkProjects(rig);
                rig.StartWcs();

                var ids = new[] { "p1", "p2" };
                rig.WaitFor(() => ids.All(id => rig.Status("Projects", id) == "Filed"));

                Assert.All(ids, id => Assert.Equal(mapped, (string)rig.Read("Projects", id)["Custom"]?["FilingLocations"]));
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(rig.Home, ".local", "share", "daldaTia", "Work", "Logs"), "iwWCS*.log").Single());
                Assert.Contains("Sleeping mapped folder for:1 seconds", log);
                Assert.Contains("Server rate limit reached", log);
            }
        }
    }
}
