using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using dalveMex;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;

namespace Tests.P056
{
    /// <summary>
    /// The stand-in server (user alice, library Active, workspace Matter with an Email folder),
    /// signed in to as the server WServerMgr lists: 025's folder email address lookup reaches it.
    /// </summary>
    public sealed class FilingServerFixture : IDisposable
    {
        private readonly Process process;
        public string Url { get; }
        public IWDaldaTiaServer Server { get; }
        public string EmailFolderId { get; }

        public FilingServerFixture()
        {
            (process, Url) = ServerFixture.StartWorkServer("--user alice --password secret --workspace Matter");
            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", "alice");
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", "secret");
            IWorkNativeMethods.AllowSetForegroundWindow = _ => true;

            string config = Path.Combine(Path.GetTempPath(), "P056 " + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, $"<configuration><P056Server><url>{Url}</url></P056Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            Server = WServerMgr.Instance.GetServerByUrl(Url);
            ((WDaldaTiaServer)Server).AutoLogin(out _, out _, true);

            // An "Email" folder in the workspace, made the way a user would (REST, signed in).
            using (var web = new WebClient())
            {
                web.Headers["X-Auth-Token"] = Server.Token?.ToString();
                web.Headers[HttpRequestHeader.Cookie] = "X-Auth-Token=" + Server.Token;
                string api = Server.CustomerRestEndPoint + "libraries/Active/";
                var workspaces = JObject.Parse(web.DownloadString(api + "workspaces"));
                string wsId = (string)workspaces["data"]["results"][0]["id"];
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                var made = JObject.Parse(web.UploadString(api + "workspaces/" + wsId + "/subfolders", "{\"name\":\"Email\"}"));
                EmailFolderId = (string)made["data"]["id"];
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    public class FolderAddressTests : IClassFixture<FilingServerFixture>
    {
        private readonly FilingServerFixture fixture;

        public FolderAddressTests(FilingServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void FolderEmailAddress_FindsTheFolderOnTheServer_AndAnUnknownFolderIsNull()
        {
            Assert.True(fixture.Server.Connected);
            string number = fixture.EmailFolderId.Substring(fixture.EmailFolderId.IndexOf('!') + 1);

            IWFolder folder = EMMUtilities.GetFolderFromEmailAddress($"{{F{number}}}.Active@mail.example.com");
            Assert.NotNull(folder);
            Assert.Equal("Email", folder.Name);

            Assert.Null(EMMUtilities.GetFolderFromEmailAddress("{F99999}.Active@mail.example.com"));
            Assert.Null(EMMUtilities.GetFolderFromEmailAddress("not-a-folder-address"));
        }
    }
}
