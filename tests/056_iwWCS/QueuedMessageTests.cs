using System;
using System.IO;
using daldaTia.iwObjects;
using iwWCS;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using seldeRel;
using TORVARO.Common;
using Xunit;

namespace Tests.P056
{
    /// <summary>
    /// iwWCS's services over queued messages (marked for filing, not confirmed yet), run as their
    /// agents run them: a stand-in mailbox per test, the suggestion database in a temporary folder,
    /// the signed-in stand-in server of the fixture.
    /// </summary>
    public class QueuedMessageTests : IClassFixture<FilingServerFixture>, IDisposable
    {
        private static readonly string root = Path.Combine(Path.GetTempPath(), "P056 queued " + Guid.NewGuid().ToString("N"));
        private readonly FilingServerFixture fixture;
        private readonly string mailbox = Path.Combine(root, Guid.NewGuid().ToString("N"));

        public QueuedMessageTests(FilingServerFixture fixture)
        {
            this.fixture = fixture;
            Directory.CreateDirectory(Path.Combine(mailbox, "Inbox"));
            File.WriteAllText(Path.Combine(mailbox, "mailbox.json"), "{\"owner\":\"alice@example.com\"}");
            Environment.SetEnvironmentVariable("MAPIEX_MAILBOX_DIR", mailbox);
            Environment.SetEnvironmentVariable("CREDENTIAL_STORE_DIR", Path.Combine(root, "cred"));
            using (var key = Registry.CurrentUser.CreateSubKey(Preferences.PREFERENCES_KEY))
            {
                key.SetValue("CustomSuggestionDBPath", Path.Combine(root, "sugg"));
            }
            Scheduler.ResetForUnitTest();
            Scheduler.Instance.SetOutlookLogon(true);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MAPIEX_MAILBOX_DIR", null);
            using (var key = Registry.CurrentUser.CreateSubKey(Preferences.PREFERENCES_KEY))
            {
                key.DeleteValue("CustomSuggestionDBPath", false);
            }
        }

        /// <summary>A message queued for filing to the fixture's Email folder as document docId, by this machine's suggestion database.</summary>
        private string Queued(string id, string docId, string dbGuid)
        {
            File.WriteAllText(Path.Combine(mailbox, "Inbox", id + ".msg.json"), new JObject
            {
                ["Subject"] = id, ["From"] = "bob@example.com", ["To"] = new JArray("alice@example.com"), ["Sent"] = DateTime.UtcNow,
                ["MessageClass"] = "IPM.Note.WorkSite.Ems.Queued", ["MessageId"] = $"<{id}@example.com>", ["SearchKey"] = "KEY-" + id,
                ["Custom"] = new JObject
                {
                    ["FilingStatus"] = "Queued", ["FilingStatusCode"] = 1, ["FilingDatabaseGUID"] = dbGuid, ["FilingDocumentID"] = docId,
                    ["FilingFolder"] = @"Matter\Email", ["FilingLocations"] = fixture.EmailFolderId,
                },
            }.ToString());
            return WcsRig.EntryId("M", "Inbox/" + id + ".msg.json");
        }

        private JObject Custom(string id) => (JObject)JObject.Parse(File.ReadAllText(Path.Combine(mailbox, "Inbox", id + ".msg.json")))["Custom"];

        [Fact]
        public void Reconciliation_MarksQueuedMessagesFiledWhenTheServerHasTheDocument_ElseError_AndLeavesOtherDatabasesQueued()
        {
            string file = Path.Combine(root, "filed.msg");
            File.WriteAllText(file, "{\"Subject\":\"filed\"}");
            var folder = fixture.Server.RestAgency.FolderAgent.GetFolder("Active", fixture.EmailFolderId);
            var doc = fixture.Server.RestAgency.EmailAgent.UploadEmail(folder, new WDocument { Database = "Active", Class = "EMAIL", Type = "MSG" }, file);
            string guid = SuggestionDb.DatabaseGUID;
            Assert.False(string.IsNullOrEmpty(guid));
            Queued("q-filed", doc.ID, guid);
            Queued("q-lost", "Active!99999.1", guid);
            Queued("q-other", "Active!99999.1", "another-machine");

            Assert.True(ReconciliationService.Invoke());

            Assert.Equal(2, (int)Custom("q-filed")["FilingStatusCode"]);
            Assert.Equal(-1, (int)Custom("q-lost")["FilingStatusCode"]);
            Assert.Equal(1, (int)Custom("q-other")["FilingStatusCode"]);
        }

        [Fact]
        public void SearchKeyIndexBuilder_WritesTheSearchKeyMapOfQueuedMessages()
        {
            string first = Queued("k1", "", "any"), second = Queued("k2", "", "any");
            File.WriteAllText(Path.Combine(mailbox, "Inbox", "k3.msg.json"), "{\"Subject\":\"not queued\",\"SearchKey\":\"KEY-k3\"}");

            Assert.True(SearchKeyIndexBuilder.Invoke());

            var map = SearchKeyMap.ReadFromDisk();
            string store = WcsRig.EntryId("S", "");
            Assert.Equal(first, map.GetEntryIdFromSearchKey(store, "KEY-k1"));
            Assert.Equal(second, map.GetEntryIdFromSearchKey(store, "KEY-k2"));
            Assert.True(string.IsNullOrEmpty(map.GetEntryIdFromSearchKey(store, "KEY-k3")));
        }
    }
}
