using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P056
{
    /// <summary>
    /// iwWCS's mailbox sync marks the local copy of an e-mail already filed on the server (here by
    /// another user's client, to alice) as filed there; a message the server doesn't hold stays unmarked.
    /// </summary>
    public class MailboxSyncTests
    {
        [Fact]
        public void IwWCS_MarksLocalCopiesOfEmailsFiledOnTheServer()
        {
            using (var rig = new WcsRig("--feature email_client_mailbox_sync_support"))
            {
                string email = rig.Folder("Email");
                string boundary = "P056" + Guid.NewGuid().ToString("N");
                var profile = new JObject
                {
                    ["doc_profile"] = new JObject
                    {
                        ["name"] = "Kickoff", ["class"] = "EMAIL", ["type"] = "MSG", ["msg_id"] = "kickoff@example.com",
                        ["custom13"] = "bob@example.com", ["custom14"] = "alice@example.com", ["custom21"] = DateTime.UtcNow,
                    },
                };
                rig.Web.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                string doc = (string)JObject.Parse(rig.Web.UploadString(rig.Api + "folders/" + email + "/documents",
                    $"--{boundary}\r\nContent-Disposition: form-data; name=\"profile\"\r\n\r\n{profile}\r\n" +
                    $"--{boundary}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"Kickoff.msg\"\r\n\r\n{{\"Subject\":\"Kickoff\"}}\r\n--{boundary}--\r\n"))["data"]["id"];

                rig.Configure("{\"EnableInboxFiler\":\"false\",\"EnableMailboxSync\":\"true\",\"MailboxSyncInterval\":\"120\"}");
                rig.Message("Inbox", "s1", "Kickoff", "alice@example.com", "<kickoff@example.com>");
                rig.Message("Inbox", "s2", "Lunch", "alice@example.com");
                rig.StartWcs();

                rig.WaitFor(() => rig.Status("Inbox", "s1") == "Filed", 240);

                var marks = rig.Read("Inbox", "s1")["Custom"];
                Assert.Equal(email, (string)marks?["FilingLocations"]);
                Assert.Equal(doc, (string)marks["FilingDocumentID"]);
                Assert.Equal(@"Matter\Email", (string)marks["FilingFolder"]);
                Assert.Null(rig.Status("Inbox", "s2"));
            }
        }
    }
}
