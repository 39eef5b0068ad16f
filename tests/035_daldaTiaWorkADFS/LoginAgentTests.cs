using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using daldaTia.Work.ADFS;
using Tests.P051;
using Xunit;

namespace Tests.P035
{
    /// <summary>
    /// The stand-in document server (stubs/WorkServer) on a free loopback port with user alice.
    /// </summary>
    public sealed class LoginServer : IDisposable
    {
        public const string User = "alice";
        public const string Password = "s3cret";
        private readonly Process server;

        public string Url { get; }

        public LoginServer()
        {
            (server, Url) = ServerFixture.StartWorkServer($"--user {User} --password {Password} --workspace Matter");
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }

    /// <summary>
    /// Answers the credentials prompt with the next of the given passwords (cancels when none is
    /// left) and records the message and flags each prompt showed.
    /// </summary>
    internal sealed class ScriptedCredentials : IfUserCredentialsDialog
    {
        private readonly string[] passwords;
        public int Shown;
        public int Calls;
        public string LastMessage;
        public UserCredentialsDialogFlags LastFlags;

        public ScriptedCredentials(params string[] passwords) { this.passwords = passwords; }

        public string User { get; set; }
        public SecureString Password { get; set; }
        public string Domain { get; set; }
        public string Target { get; set; }
        public string Message { get; set; }
        public string Caption { get; set; }
        public System.Drawing.Image Banner { get; set; }
        public bool SaveChecked { get; set; }
        public UserCredentialsDialogFlags Flags { get; set; }
        private string plain;

        public DialogResult ShowDialog()
        {
            Calls++;
            LastMessage = Message;
            LastFlags = Flags;
            if (Shown >= passwords.Length)
                return DialogResult.Cancel;
            User = LoginServer.User;
            plain = passwords[Shown++];
            return DialogResult.OK;
        }

        public string PasswordToString() => plain;
        public void Dispose() { }
    }

    [CollectionDefinition("P035 login server")]
    public class LoginServerCollection : ICollectionFixture<LoginServer> { }

    [Collection("P035 login server")]
    public class LoginAgentTests
    {
        private readonly LoginServer server;

        public LoginAgentTests(LoginServer server) { this.server = server; }

        private WLoginAgentBase Agent(CommonLoginTypes t, ScriptedCredentials prompt)
        {
            WNetworkLoginAgent.CreateCredentialsDialog = () => prompt;
            var agent = WLoginAgentFactory.CreateAgent(t);
            agent.HostUri = server.Url;
            return agent;
        }

        [Fact]
        public void NetworkAgentSignsInWithUserAndPassword()
        {
            var agent = Agent(CommonLoginTypes.Network, new ScriptedCredentials(LoginServer.Password));
            Assert.True(agent.GetRefreshToken(), agent.LastError);
            Assert.True(agent.CurrentToken.IsAccepted());
        }

        [Fact]
        public void WrongPasswordIsAskedAgainWithTheServersMessage()
        {
            var prompt = new ScriptedCredentials("wrong");
            var agent = Agent(CommonLoginTypes.Network, prompt);
            Assert.False(agent.GetRefreshToken());
            Assert.Equal(2, prompt.Calls);
            Assert.Equal("invalid user name or password", prompt.LastMessage);
            Assert.True(prompt.LastFlags.HasFlag(UserCredentialsDialogFlags.IncorrectPassword));
            Assert.True(agent.LoginCancelled);
            Assert.Equal(401, agent.LastErrorCode);
            Assert.Null(agent.CurrentToken);
        }

        [Fact]
        public void EndedTokenIsRefreshedBySigningInAgain()
        {
            var agent = Agent(CommonLoginTypes.Network, new ScriptedCredentials(LoginServer.Password, LoginServer.Password));
            string first = agent.GetAppToken("test", out _, out bool revoked);
            Assert.NotNull(first);
            Assert.False(revoked);
            Assert.Equal(first, agent.GetAppToken("test", out _, out _));

            agent.CurrentToken.Logout(); // the server no longer takes it
            string second = agent.GetAppToken("test", out DateTime expiry, out revoked);
            Assert.NotNull(second);
            Assert.NotEqual(first, second);
            Assert.True(agent.CurrentToken.IsAccepted());
        }

        [Fact]
        public void LoginFormShowsTheRefusalAndTakesTheRightPassword()
        {
            var agent = Agent(CommonLoginTypes.Network, null);
            WNetworkLoginAgent.CreateCredentialsDialog = () => new UserCredentialsDialog();
            string shownAfterRefusal = AnswerCredentialsDialog(() => Assert.True(agent.GetRefreshToken(), agent.LastError));
            Assert.Equal("invalid user name or password", shownAfterRefusal);
            Assert.True(agent.CurrentToken.IsAccepted());
        }

        /// <summary>
        /// The user at the credentials dialog while the sign-in runs: a wrong password first, then the
        /// right one; gives the message the dialog showed after the refusal.
        /// </summary>
        internal static string AnswerCredentialsDialog(Action signIn)
        {
            string shownAfterRefusal = null;
            int round = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
                    if (form == null || !form.Visible)
                        return;
                    if (round++ == 1)
                        shownAfterRefusal = form.Controls["message"].Text;
                    form.Controls["user"].Text = LoginServer.User;
                    form.Controls["password"].Text = round == 1 ? "wrong" : LoginServer.Password;
                    ((Button)form.AcceptButton).PerformClick();
                };
                timer.Start();
                signIn();
            }
            return shownAfterRefusal;
        }

        [Fact]
        public void TrustedAgentFallsBackToNetworkLogin()
        {
            var agent = Agent(CommonLoginTypes.Trusted, new ScriptedCredentials(LoginServer.Password));
            Assert.True(agent.GetRefreshToken(), agent.LastError);
            Assert.Equal(CommonLoginTypes.Network, agent.LoginType);
            Assert.True(agent.CurrentToken.IsAccepted());
        }

        [Fact]
        public void AutoAgentPicksNetworkLoginWhenNoSamlIsOffered()
        {
            var agent = Agent(CommonLoginTypes.Auto, new ScriptedCredentials(LoginServer.Password));
            Assert.True(agent.GetRefreshToken(), agent.LastError);
            Assert.Equal(CommonLoginTypes.Network, agent.LoginType);
            Assert.True(agent.CurrentToken.IsAccepted());
        }

        [Fact]
        public void OAuth2AgentGetsANewTokenThroughItsRefreshToken()
        {
            var agent = WLoginAgentFactory.CreateAgentWithIDs(CommonLoginTypes.OAuth2, "client", "ext");
            agent.HostUri = server.Url;
            string first = agent.GetAppToken("test", out _, out _);
            Assert.NotNull(first);
            string refresh = agent.CurrentToken.OAuthRefreshToken;
            Assert.NotNull(refresh);

            agent.CurrentToken.Logout(); // the server no longer takes the access token
            string second = agent.GetAppToken("test", out _, out _);
            Assert.NotEqual(first, second);
            Assert.Equal(refresh, agent.CurrentToken.OAuthRefreshToken); // a refresh grant, not a new authorization
            Assert.True(agent.CurrentToken.IsAccepted());
        }

        [Fact]
        public void Auto2AgentNeedsARegisteredClientOnAV2OnlyServer()
        {
            WNetworkLoginAgent.CreateCredentialsDialog = () => new ScriptedCredentials(LoginServer.Password);
            var unregistered = WLoginAgentFactory.CreateAgentWithIDs(CommonLoginTypes.Auto2, null, null);
            unregistered.HostUri = server.Url;
            Assert.False(unregistered.GetRefreshToken());
            Assert.Equal(501, unregistered.LastErrorCode);

            var registered = WLoginAgentFactory.CreateAgentWithIDs(CommonLoginTypes.Auto2, "client", "ext");
            registered.HostUri = server.Url;
            Assert.True(registered.GetRefreshToken(), registered.LastError);
            Assert.Equal(CommonLoginTypes.Network, registered.LoginType);
        }
    }
}
