// The login agents' base, the auto and network agents and the factory that picks them (the agent
// classes in WLoginAgents.cs and WAuto2LoginAgent.cs derive from these).
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using static daldaTia.Work.RestServices.WRestResponseContracts;

namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// Values cross to LOGINTYPE (daldaTia.Work.RestServices) as integers: keep the numbers.
    /// </summary>
    public enum CommonLoginTypes
    {
        Undefined = 0,
        Virtual = 1,
        Network = 2,
        Kerberos = 3,
        Saml = 4,
        Trusted = 5,
        NonTrusted = 6,
        Auto = 7,
        OAuth2 = 8,
        Auto2 = 9,
    }

    /// <summary>
    /// An agent that signs in for a client registered with the server.
    /// </summary>
    internal interface IWRegisteredAgent
    {
        void UpdateRegisteredIDs(string client, string extension);
    }

    internal abstract class WLoginAgentBase
    {
        protected CommonLoginTypes _loginType;

        internal string HostUri { get; set; }
        internal int TimeOut { get; set; } = 60000;
        internal int LastErrorCode { get; set; }
        internal string LastError { get; set; } = string.Empty;
        internal bool LoginCancelled { get; set; }
        internal CommonLoginTypes LoginType => _loginType;

        /// <summary>
        /// A silent agent signs in without asking: no credentials dialog or login form.
        /// </summary>
        internal bool Silent { get; set; }

        /// <summary>
        /// The token this agent got; agents that sign in through another agent hand on its token.
        /// </summary>
        internal RefreshToken Token { get; set; }
        internal virtual RefreshToken CurrentToken => Token;

        /// <summary>
        /// Signs in (clearing the last error first) and keeps the token on success.
        /// </summary>
        internal bool GetRefreshToken()
        {
            LastErrorCode = 0;
            LastError = string.Empty;
            LoginCancelled = false;
            var rtoken = CreateRefreshToken();
            rtoken.TimeOut = TimeOut;
            if (!GetRefreshToken(rtoken))
                return false;
            if (rtoken.IsValid)
                Token = rtoken;
            return true;
        }

        protected abstract bool GetRefreshToken(RefreshToken rtoken);

        internal virtual RefreshToken CreateRefreshToken()
        {
            return new RefreshToken(HostUri);
        }

        protected int GetLoginTypePreference(CommonLoginTypes t)
        {
            return WLoginOptions.GetLoginTypePreference(HostUri, t);
        }

        /// <summary>
        /// A preference set for the server decides; else the server's capabilities before sign-in
        /// ("saml", "kerberos", "oauth"). Network login (user and password) is always offered.
        /// </summary>
        protected virtual bool IsLoginTypeSupported(CommonLoginTypes t)
        {
            int p = GetLoginTypePreference(t);
            if (p != -1)
                return p == 1;
            if (t == CommonLoginTypes.Network)
                return true;
            if (WRestLogin.PreLoginApi(HostUri, out JsonApiOutput output) != 200 || output?.Data == null)
                return false;
            string name = t == CommonLoginTypes.Saml ? "saml" : t == CommonLoginTypes.Kerberos ? "kerberos" : t == CommonLoginTypes.OAuth2 ? "oauth" : null;
            return name != null && output.Data.Capabilities != null && Array.IndexOf(output.Data.Capabilities, name) != -1;
        }

        /// <summary>
        /// The token for the application: the kept one while the server still takes it, else a new
        /// sign-in (revoked tells that the server refused the kept token). Null when sign-in fails.
        /// </summary>
        internal virtual string GetAppToken(string appName, out DateTime tokenExpiry, out bool revoked)
        {
            tokenExpiry = DateTime.MinValue;
            revoked = false;
            var rtoken = CurrentToken;
            int code = 0;
            string response = null;
            if (rtoken != null && new LoginFailureSimulation().SimulateTokenRevoked(HostUri, ref code, ref response))
            {
                revoked = true;
                LastErrorCode = code;
                LastError = response;
                rtoken.Logout();
                return null;
            }
            if (rtoken != null && !rtoken.IsAccepted())
            {
                revoked = rtoken.LastReturnCode == 200 || rtoken.LastReturnCode == 401;
                Logger.LogMessage(string.Format("token no longer accepted by {0}, signing in again", HostUri));
                rtoken = null;
            }
            if (rtoken == null)
            {
                if (!GetRefreshToken())
                    return null;
                rtoken = CurrentToken;
            }
            if (rtoken == null)
                return null;
            tokenExpiry = DateTime.MaxValue;
            return rtoken.Token;
        }
    }

    /// <summary>
    /// Signs in the way the server offers: SAML (ADFS) when offered, else network login; the agent
    /// that worked is kept as the inner agent.
    /// </summary>
    internal class WAutoLoginAgent : WLoginAgentBase
    {
        protected WLoginAgentBase InnerAgent { get; set; }

        internal WAutoLoginAgent()
        {
            _loginType = CommonLoginTypes.Auto;
        }

        internal WAutoLoginAgent(WLoginAgentBase innerAgent) : this()
        {
            InnerAgent = innerAgent;
            if (innerAgent != null)
                _loginType = innerAgent.LoginType;
        }

        internal override RefreshToken CurrentToken => InnerAgent?.CurrentToken ?? Token;

        protected void InitAgent(WLoginAgentBase agent)
        {
            agent.HostUri = this.HostUri;
            agent.TimeOut = this.TimeOut;
            agent.Silent = this.Silent;
        }

        protected override bool GetRefreshToken(RefreshToken rtoken)
        {
            var agent = WLoginAgentFactory.CreateAgent(IsLoginTypeSupported(CommonLoginTypes.Saml) ? CommonLoginTypes.Saml : CommonLoginTypes.Network);
            InitAgent(agent);
            if (agent.GetRefreshToken())
            {
                InnerAgent = agent;
                _loginType = agent.LoginType;
                return true;
            }
            LastErrorCode = agent.LastErrorCode;
            LastError = agent.LastError;
            LoginCancelled = agent.LoginCancelled;
            return false;
        }
    }

    /// <summary>
    /// Network login: the user name and password (set, or asked with the credentials dialog) are
    /// sent to the server. A refused password is asked again with the server's message, unless silent.
    /// </summary>
    internal class WNetworkLoginAgent : WLoginAgentBase
    {
        internal static Func<IfUserCredentialsDialog> CreateCredentialsDialog { get; set; } = () => new UserCredentialsDialog();

        internal string UserId { get; set; }
        internal string Password { get; set; }

        internal WNetworkLoginAgent()
        {
            _loginType = CommonLoginTypes.Network;
        }

        protected override bool GetRefreshToken(RefreshToken rtoken)
        {
            string message = null;
            while (true)
            {
                if (string.IsNullOrEmpty(UserId) || Password == null)
                {
                    if (Silent || !AskCredentials(message))
                    {
                        LoginCancelled = !Silent;
                        LastErrorCode = message == null ? 401 : LastErrorCode;
                        LastError = message ?? "no user name and password for network login";
                        return false;
                    }
                }
                if (rtoken.FromCredentials(UserId, Password))
                    return true;
                LastErrorCode = rtoken.LastReturnCode;
                LastError = rtoken.LastRequestResponse;
                Logger.LogMessage(string.Format("network login refused for {0} at {1}: {2}", UserId, HostUri, LastErrorCode));
                if (LastErrorCode != 401 || Silent)
                    return false;
                Password = null;
                message = WRestLogin.ErrorMessage(rtoken.LastRequestResponse);
            }
        }

        private bool AskCredentials(string message)
        {
            using (var dialog = CreateCredentialsDialog())
            {
                dialog.Caption = "Sign in";
                dialog.Target = HostUri;
                dialog.User = UserId;
                dialog.Message = message ?? string.Format("Enter your user name and password for {0}", HostUri);
                dialog.Flags = UserCredentialsDialogFlags.GenericCredentials | UserCredentialsDialogFlags.DoNotPersist
                    | (message != null ? UserCredentialsDialogFlags.IncorrectPassword : UserCredentialsDialogFlags.Default);
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                UserId = dialog.User;
                Password = dialog.PasswordToString();
                return !string.IsNullOrEmpty(UserId);
            }
        }
    }

    /// <summary>
    /// SAML (ADFS) login: the login form opens the server's address, which leads through the
    /// identity provider's page; the SAML response the page posts back is sent to the server.
    /// </summary>
    internal class WSamlLoginAgent : WLoginAgentBase
    {
        internal static Func<IViewADFSLoginForm> CreateLoginForm { get; set; } = () => ADFSLoginForm.CreateInstance();

        internal WSamlLoginAgent()
        {
            _loginType = CommonLoginTypes.Saml;
        }

        protected override bool GetRefreshToken(RefreshToken rtoken)
        {
            if (Silent)
            {
                LastErrorCode = 401;
                LastError = "SAML login needs the login form";
                return false;
            }
            var form = CreateLoginForm();
            form.LoginUrl = HostUri;
            form.Timeout = TimeOut;
            form.FormCaption = "Sign in";
            form.ShowDialog();
            var saml = new SamlToken();
            if (!saml.Save(form.SAML))
            {
                LoginCancelled = true;
                LastErrorCode = 1;
                LastError = "no SAML response from the login page";
                return false;
            }
            if (rtoken.FromSaml(saml.GetToken()))
                return true;
            LastErrorCode = rtoken.LastReturnCode;
            LastError = rtoken.LastRequestResponse;
            return false;
        }
    }

    /// <summary>
    /// OAuth2 login for a registered client: a silent refresh-token grant while a refresh token is
    /// held, else an authorization code from {host}/auth/oauth2/authorize exchanged at the token endpoint.
    /// </summary>
    internal class WOAuth2LoginAgent : WLoginAgentBase, IWRegisteredAgent
    {
        internal string ClientID { get; private set; }
        internal string ExtensionID { get; private set; }

        internal WOAuth2LoginAgent(string clientID, string extensionID)
        {
            _loginType = CommonLoginTypes.OAuth2;
            UpdateRegisteredIDs(clientID, extensionID);
        }

        public void UpdateRegisteredIDs(string client, string extension)
        {
            ClientID = client;
            ExtensionID = extension;
        }

        internal override RefreshToken CreateRefreshToken()
        {
            return new RefreshToken(HostUri, ClientID);
        }

        protected override bool GetRefreshToken(RefreshToken rtoken)
        {
            if (Token?.OAuthRefreshToken != null && rtoken.FromOAuth2("refresh_token", Token.OAuthRefreshToken))
                return true;
            int code = WRestLogin.Send("GET", WRestLogin.Host(HostUri) + "auth/oauth2/authorize?response_type=code&redirect_uri=urn:ietf:wg:oauth:2.0:oob&client_id="
                + Uri.EscapeDataString(ClientID ?? string.Empty), null, null, out string response, out _, TimeOut);
            string authCode = code == 200 ? (string)JObject.Parse(response)["data"]?["code"] : null;
            if (authCode != null && rtoken.FromOAuth2("authorization_code", authCode))
                return true;
            LastErrorCode = authCode == null ? code : rtoken.LastReturnCode;
            LastError = authCode == null ? response : rtoken.LastRequestResponse;
            return false;
        }
    }

    internal static class WLoginAgentFactory
    {
        /// <summary>
        /// The agent of a login type; null for a type no agent signs in with.
        /// </summary>
        internal static WLoginAgentBase CreateAgent(CommonLoginTypes t)
        {
            switch (t)
            {
                case CommonLoginTypes.Trusted: return new WTrustedLoginAgent();
                case CommonLoginTypes.Kerberos: return new WKerberosLoginAgent();
                case CommonLoginTypes.Network: return new WNetworkLoginAgent();
                case CommonLoginTypes.Saml: return new WSamlLoginAgent();
                case CommonLoginTypes.Auto: return new WAutoLoginAgent();
                case CommonLoginTypes.Auto2: return new WAuto2LoginAgent(null, null);
                case CommonLoginTypes.OAuth2: return new WOAuth2LoginAgent(null, null);
                default: return null;
            }
        }

        internal static WLoginAgentBase CreateAgentWithIDs(CommonLoginTypes t, string clientID, string extensionID)
        {
            return t == CommonLoginTypes.Auto2 ? new WAuto2LoginAgent(clientID, extensionID)
                : t == CommonLoginTypes.OAuth2 ? new WOAuth2LoginAgent(clientID, extensionID) : CreateAgent(t);
        }
    }
}
