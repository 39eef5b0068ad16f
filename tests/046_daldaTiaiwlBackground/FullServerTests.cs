using System;
using System.IO;
using System.Net;
using System.Net.Http;
using daldaTia.Utilities;
using iwZipHttpServer;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P046
{
    /// <summary>
    /// 057's full server (HttpServerType.FullServer): offline answers from iwPortable, the user
    /// photo and favicon, and the cached startup files.
    /// </summary>
    public sealed class FullServerFixture : IDisposable
    {
        public IHttpServer Server { get; } = HttpServerFactory.GetInstance(HttpServerType.FullServer);
        public HttpClient Client { get; } = new HttpClient();

        public FullServerFixture()
        {
            IwlServerFixture.WaitUntilListening(new Uri(Server.baseUrl).Port);
        }

        public HttpResponseMessage Get(string path) => Client.GetAsync(Server.baseUrl + "/" + path).Result;

        public void Dispose()
        {
            Server.Dispose();
            Client.Dispose();
        }
    }

    [Collection("P046 local servers")]
    public class FullServerTests : IClassFixture<FullServerFixture>
    {
        private readonly FullServerFixture fixture;

        public FullServerTests(FullServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void OfflineFolder_IsAnsweredFromTheLocalFolder_AndAMissingOneIsABadRequest()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "P046 offline " + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var response = fixture.Get("work/api/v2/customers/1/libraries/offline/folders/offline!" + WebUtility.UrlEncode(dir));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal(Path.GetFileName(dir), (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["data"]["name"]);
            }
            finally
            {
                Directory.Delete(dir);
            }
            Assert.Equal(HttpStatusCode.BadRequest, fixture.Get("work/api/v2/customers/1/libraries/offline/folders/offline!" + WebUtility.UrlEncode(dir)).StatusCode);
        }

        [Fact]
        public void PhotoAndFavicon_AreServed()
        {
            Assert.Equal("image/png", fixture.Get("api/v1/users/alice/photo").Content.Headers.ContentType.MediaType);
            Assert.Equal(HttpStatusCode.OK, fixture.Get("favicon.ico").StatusCode);
        }

        [Fact]
        public void StartupData_ComesFromTheCache_ElseFromTheDefaults()
        {
            string server;
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\daldaTia\Work\10.0\Client\Office\WebCache"))
                server = key?.GetValue("LastServerSynched") as string ?? string.Empty;
            string cached = Path.Combine(SysWorkFolder.Root, "WebCache", "work.web.startup.session-info." + server + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(cached));
            File.WriteAllText(cached, "{\"data\":{\"customer_id\":\"7\"}}");
            try
            {
                Assert.Equal("7", (string)JObject.Parse(fixture.Get("work/web/startup/session-info").Content.ReadAsStringAsync().Result)["data"]["customer_id"]);
            }
            finally
            {
                File.Delete(cached);
            }
            Assert.Equal(JTokenType.Null, JObject.Parse(fixture.Get("work/web/startup/session-info").Content.ReadAsStringAsync().Result)["data"]["customer_id"].Type);
        }
    }
}
