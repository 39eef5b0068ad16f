using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using Xunit;

namespace Tests.P051
{
    /// <summary>
    /// The stand-in document server (stubs/WorkServer) on a free loopback port, with user alice and
    /// a workspace; sign-in goes through the stand-in sign-in component for the configured user.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Password = "s3cret";
        private readonly Process server;

        public string Url { get; }

        public ServerFixture()
        {
            (server, Url) = StartWorkServer($"--user alice --password {Password} --workspace Matter");

            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", "alice");
            // No window to bring forward here (and no user32 under Mono).
            IWorkNativeMethods.AllowSetForegroundWindow = _ => true;
        }

        /// <summary>
        /// Starts the stand-in server on a free loopback port with these arguments; gives it, once it
        /// listens, and its address.
        /// </summary>
        internal static (Process Server, string Url) StartWorkServer(string arguments)
        {
            int port = FreePort();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkServer.exe");
            var server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {port} {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            server.StandardOutput.ReadLine(); // "WorkServer listening on ..."
            return (server, $"http://127.0.0.1:{port}/");
        }

        /// <summary>A loopback port that nothing listens on now.</summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public WRestOnlineConnector Connect(string password = Password)
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", password);
            var connector = new WRestOnlineConnector();
            connector.Initialize(Url);
            return connector;
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }

    public class RestServicesTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public RestServicesTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AutoLogin_TakesTheServersUserAndLibraries_AndAWrongPasswordIsRefused()
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            Assert.Equal("alice", connector.LoginUser.id);
            Assert.Equal(new[] { "Active" }, connector.Databases);
            Assert.Equal(fixture.Url + "work/api/v2/customers/1/", connector.CustomerRestEndPoint);
            Assert.Equal("alice", new WRestUserMe("Active") { Connector = connector }.Get().Item.UserId);

            var refused = fixture.Connect("wrong");
            Assert.Equal(-1, refused.AutoLogin());
            Assert.Null(refused.Token);
            Assert.Equal(401, refused.LastErrorCode);
        }

        [Fact]
        public void ARequestRejectedWith401_SignsInAgainAndIsRetried()
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            string first = (string)connector.Token;
            connector.Logout(); // the server forgets the token

            var me = new WRestUserMe("Active") { Connector = connector }.Get();

            Assert.Equal("alice", me?.Item.UserId);
            Assert.NotEqual(first, connector.Token);
        }

        [Fact]
        public void UploadedDocument_GetsVersionsAndLocks_AndReadsBack()
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            var folder = new WRestFolderSubfolders("Active", workspace.Id) { Connector = connector }
                .Post(new WRestFolderSubfolders.PostData { Name = "Letters" });

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "first draft");
            var created = new WRestFolderDocuments("Active", folder.Id) { Connector = connector }.Post(file,
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = "Letter", Extension = "txt" } }).Profile;
            Assert.Equal(1, created.Version);

            File.WriteAllText(file, "second draft");
            var second = new WRestDocumentVersions("Active", created.Id) { Connector = connector }.Post(
                new WRestRequestContracts.NewVersionUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewVersion() }, file).Profile;
            Assert.Equal(2, second.Version);
            Assert.Equal(2, new WRestDocumentVersions("Active", created.Id) { Connector = connector }.Get().Items.Length);

            var lockApi = new WRestDocumentLock("Active", second.Id) { Connector = connector };
            Assert.Equal(200, lockApi.Post(file));
            Assert.True(new WRestDocument("Active", second.Id) { Connector = connector }.Get().Profile.IsCheckedOut);
            Assert.Equal(200, lockApi.Delete());
            Assert.False(new WRestDocument("Active", second.Id) { Connector = connector }.Get().Profile.IsCheckedOut);

            string back = Path.GetTempFileName();
            Assert.Equal(200, new WRestDocumentDownload("Active", created.Id) { Connector = connector }.Get(back));
            Assert.Equal("first draft", File.ReadAllText(back));
            File.Delete(file);
            File.Delete(back);
        }

        [Fact]
        public void RenditionInfo_IsReadFromTheServersDataObject()
        {
            int port = ServerFixture.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var served = listener.GetContextAsync().ContinueWith(t =>
            {
                byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"data\":{\"identifier\":\"r1\",\"status\":\"ready\",\"readyPages\":[1,2],\"totalPages\":2}}");
                t.Result.Response.ContentType = "application/json";
                t.Result.Response.OutputStream.Write(body, 0, body.Length);
                t.Result.Response.Close();
            });

            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            connector.CustomerRestEndPoint = $"http://127.0.0.1:{port}/";
            var info = new WRestDocumentRendition("Active", "Active!1.1") { Connector = connector }.Get();
            served.Wait(5000);
            listener.Stop();

            Assert.Equal("ready", info.Status);
            Assert.Equal(2, info.TotalPages);
        }

        private class ShortWait : WAppToken
        {
            public static int AuthWait { get => _authWaitInterval; set => _authWaitInterval = value; }
        }

        [Fact]
        public void SignOutThatCannotTakeTheSignInLock_ReportsAnError()
        {
            int wait = ShortWait.AuthWait;
            using (var held = new Semaphore(1, 5, "5DEB0A5C-E230-478C-B90D-2899D1A18CC0"))
            {
                Assert.True(held.WaitOne(0));
                ShortWait.AuthWait = 100;
                try
                {
                    Assert.NotEqual(0, WAppToken.LogoutAppAsync(new LogoutInput { HostUrl = fixture.Url, AppToken = "t" }).LastErrorCode);
                }
                finally
                {
                    ShortWait.AuthWait = wait;
                    held.Release();
                }
            }
        }
    }
}
