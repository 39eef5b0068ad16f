using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P048
{
    /// <summary>
    /// The connect job: a server object for the stand-in server's URL connects through the server
    /// manager (rest client, sign-in stand-in), then logs out; a wrong password is refused.
    /// </summary>
    public class ConnectTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public ConnectTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private IWDaldaTiaServer Server(string password)
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", password);
            IWDaldaTiaServer server = WDaldaTiaServer.Create(Guid.Empty.ToString());
            server.Url = fixture.Url;
            return server;
        }

        [Fact]
        public void ConnectLogsInAsTheSignedInUser_AWrongPasswordIsRefused()
        {
            IWDaldaTiaServer server = Server(ServerFixture.Password);
            Assert.True(server.IsReachable);
            // The server manager's connect runs the connect command, which logs in silently.
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));
            Assert.True(server.Connected);
            Assert.Equal("alice", server.LoginUserID);
            server.Logout();

            IWDaldaTiaServer refused = Server("wrong");
            Assert.Equal(-1, refused.AutoLogin(out _, out _, false));
            Assert.False(refused.Connected);
        }
    }
}
