using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using daldaTia.IWInterfaces;
using Newtonsoft.Json.Linq;
using seldeRel;
using Xunit;

namespace Tests.P056
{
    /// <summary>027's filing engine files a message saved on disk (a stand-in .msg file) to its locations on the server.</summary>
    public class LocalMessageTests : IClassFixture<FilingServerFixture>
    {
        private readonly FilingServerFixture fixture;

        public LocalMessageTests(FilingServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void ProcessLocalMessage_UploadsTheFileToEachLocationUnderItsDescription_ThenDeletesIt()
        {
            IWFolder folder = fixture.Server.RestAgency.FolderAgent.GetFolder("Active", fixture.EmailFolderId);
            string file = Path.Combine(Path.GetTempPath(), "P056 " + Guid.NewGuid().ToString("N") + ".msg");
            File.WriteAllText(file, new JObject
            {
                ["Subject"] = "Quarterly report", ["From"] = "bob@example.com", ["To"] = new JArray("alice@example.com"),
                ["Sent"] = DateTime.UtcNow, ["MessageClass"] = "IPM.Note", ["MessageId"] = "<local-1@example.com>",
            }.ToString());

            var filer = new BackgroundFilingThread();
            filer.AddLocations(new List<IWFolder> { folder });
            filer.ProcessLocalMessage(file, "Report, saved copy");

            Assert.False(File.Exists(file));
            using (var web = new WebClient())
            {
                web.Headers["X-Auth-Token"] = fixture.Server.Token?.ToString();
                var docs = (JArray)JObject.Parse(web.DownloadString(fixture.Server.CustomerRestEndPoint + "libraries/Active/folders/" + fixture.EmailFolderId + "/documents"))["data"];
                var doc = docs.Single(d => (string)d["name"] == "Report, saved copy");
                Assert.Equal("local-1@example.com", (string)doc["msg_id"]);
                Assert.Equal("EMAIL", (string)doc["class"]);
            }
        }
    }
}
