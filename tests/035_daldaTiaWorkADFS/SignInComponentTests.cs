using System;
using System.Windows.Forms;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Work.ADFS;
using Microsoft.Win32;
using Xunit;

namespace Tests.P035
{
    /// <summary>
    /// Sign-in as the programs reach it: the connect command (as the add-in's Connect click runs it,
    /// with no command UI) logs the server in through the rest client, WAppToken and the sign-in
    /// component, which hands the sign-in to the 035 agent of the login type. No user in the
    /// environment, so nothing signs in without asking.
    /// </summary>
    [Collection("P035 login server")]
    public class SignInComponentTests : IDisposable
    {
        private const string RegisteredServer = @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\127.0.0.1";
        private readonly LoginServer server;
        private readonly string user = Environment.GetEnvironmentVariable("WORK_SIGNIN_USER");
        private readonly string password = Environment.GetEnvironmentVariable("WORK_SIGNIN_PASSWORD");

        public SignInComponentTests(LoginServer server)
        {
            this.server = server;
            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", null);
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", null);
            CommonLoginAuthBase.LoginAgents.Clear(); // a new process: no agent signed in yet
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", user);
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", password);
            Registry.CurrentUser.OpenSubKey(RegisteredServer, true)?.DeleteValue("OAuth2", false);
        }

        private IWDaldaTiaServer NewServer()
        {
            IWDaldaTiaServer s = WDaldaTiaServer.Create(Guid.NewGuid().ToString());
            s.Url = server.Url;
            return s;
        }

        private static long Connect(IWDaldaTiaServer s)
        {
            var connect = new WConnectCmd { daldaTiaServer = s };
            connect.Initialize(new WContextItems());
            connect.IsUIVisible = false; // as CommandsManager runs it for a server picked from the list
            return connect.Execute();
        }

        [Fact]
        public void ConnectAsksThroughTheCredentialsDialog_AgainAfterAWrongPassword_SilentNever()
        {
            int shown = 0;
            WNetworkLoginAgent.CreateCredentialsDialog = () => { shown++; return new UserCredentialsDialog(); };
            IWDaldaTiaServer s = NewServer();
            Assert.Equal(-1, s.AutoLogin(out _, out _, true));
            Assert.Equal(0, shown);

            string shownAfterRefusal = LoginAgentTests.AnswerCredentialsDialog(() => Assert.Equal(0, Connect(s)));
            Assert.Equal(2, shown);
            Assert.Equal("invalid user name or password", shownAfterRefusal);
            Assert.True(s.Connected);
            Assert.Equal(LoginServer.User, s.LoginUserID);
            Assert.Equal(IWEnumLoginType.Network, s.LoginType);
        }

        [Fact]
        public void OAuth2ChosenForTheServerSignsInWithNoDialog()
        {
            Registry.CurrentUser.CreateSubKey(RegisteredServer).SetValue("OAuth2", 1, RegistryValueKind.DWord);
            var prompt = new ScriptedCredentials();
            WNetworkLoginAgent.CreateCredentialsDialog = () => prompt;
            IWDaldaTiaServer s = NewServer();
            Assert.Equal(0, Connect(s));
            Assert.Equal(0, prompt.Calls);
            Assert.True(s.Connected);
            Assert.Equal(LoginServer.User, s.LoginUserID);
            Assert.Equal(IWEnumLoginType.OAuth2, s.LoginType);
        }
    }
}
