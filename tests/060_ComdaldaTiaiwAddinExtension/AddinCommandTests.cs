using System;
using System.IO;
using System.Net;
using Com.daldaTia.iwAddinExtension;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// Add-in commands run through their own classes: logout of the connected servers against the
    /// stand-in server, and the add-in file the open/save commands work on.
    /// </summary>
    public class AddinCommandTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public AddinCommandTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Logout_LogsOutEachConnectedServer()
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
            IWDaldaTiaServer server = WDaldaTiaServer.Create(Guid.Empty.ToString());
            server.Url = fixture.Url;
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));
            Assert.True(server.Connected);

            string token = server.Token.ToString();
            Assert.NotEqual(401, Status(token));

            var servers = new WDaldaTiaServers();
            servers.Add(server);
            new WAddinLogout().LogoutServers(servers);

            // The logout is sent without waiting: the server drops the token shortly after.
            for (int i = 0; i < 50 && Status(token) != 401; i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal(401, Status(token));
        }

        private int Status(string token)
        {
            var request = (HttpWebRequest)WebRequest.Create(fixture.Url + "work/api/v2/customers/1/users/me");
            request.Headers.Add(HttpRequestHeader.Cookie, "X-Auth-Token=" + token);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    return (int)response.StatusCode;
            }
            catch (WebException e) when (e.Response is HttpWebResponse r)
            {
                return (int)r.StatusCode;
            }
        }

        [Fact]
        public void GetAddinFile_NamesTheFile_AndRejectsTempFiles()
        {
            string path = Path.Combine(Path.GetTempPath(), "p060-" + Guid.NewGuid() + ".tmp");
            File.WriteAllText(path, "x");
            try
            {
                var cmd = new WAddinGetAddinFile { FileName = path };
                var file = cmd.ActiveFile;
                Assert.Equal(Path.GetFileName(path), file.Name);
                Assert.Equal(".tmp", file.Extension);
                Assert.Equal(EnumFileType.EFTINVALID, file.FileType);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
