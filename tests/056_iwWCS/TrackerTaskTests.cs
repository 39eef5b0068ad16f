using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using dalveMexObjects;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;

namespace Tests.P056
{
    /// <summary>029's tracker task client: the filing engine asks it for a task on a filed document (stand-in server, user alice).</summary>
    public class TrackerTaskTests : IDisposable
    {
        private readonly Process server;
        private readonly string url;

        public TrackerTaskTests()
        {
            (server, url) = ServerFixture.StartWorkServer("--user alice --password secret --workspace Matter");
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }

        private string SignIn()
        {
            using (var web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                return (string)JObject.Parse(web.UploadString(url + "work/api/v2/session/login", "{\"user_id\":\"alice\",\"password\":\"secret\"}"))["data"]["X-Auth-Token"];
            }
        }

        private static TrackerJob Job(string documentId) => new TrackerJob
        {
            CustomerId = "1", LibraryId = "Active", DocumentId = documentId, TrackerId = "MATTER-7", Umid = "u-1",
            Level = 1, ContextType = 2, ParentType = 1, CreateAt = "2026-12-13T10:00:00Z",
        };

        [Fact]
        public void CreateTask_PostsTheTaskForTheFiledDocument_AndFailsWithoutAValidToken()
        {
            var service = evlaZa.Create.NewTrackerService(url + "tracker/api", SignIn());
            Assert.True(service.CreateTask(Job("Active!1000.1"), "alice"));
            Assert.Equal(200, service.GetLastErrorCode());

            using (var web = new WebClient())
            {
                web.Headers["X-Auth-Token"] = service.AuthToken;
                var task = (JObject)JObject.Parse(web.DownloadString(url + "tracker/api/customers/1/libraries/Active/tasks"))["data"][0];
                Assert.Equal("Active!1000.1", (string)task["work_object"]["w_id"]);
                Assert.Equal("alice", (string)task["assignee"]["work_id"]);
                Assert.Equal("MATTER-7", (string)task["context_id"]);
                Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), task["create_at"].ToObject<DateTime>().ToUniversalTime());
            }

            var refused = evlaZa.Create.NewTrackerService(url + "tracker/api", "not-a-token");
            Assert.False(refused.CreateTask(Job("Active!1001.1"), "alice"));
            Assert.Equal(401, refused.GetLastErrorCode());
            Assert.False(service.CreateTask(Job("Active!1002.1"), ""));
        }
    }
}
