// Stand-in for the COM sign-in component CommonAuth2 (ICommonAuth2), which is not in the tree and
// has no COM under Mono. Like the component, it derives from 035's CommonLoginAuthBase and hands each
// sign-in at the server HostUri names to the 035 login agent that LOGINTYPE selects (kept per host),
// silent for SilentExecute, asking through the agent's own dialog or form for Execute. A user in the
// environment (WORK_SIGNIN_USER, WORK_SIGNIN_PASSWORD) signs in by network login without a window
// (headless runs, CI). It then reads the "/api" summary and "users/me", and hands back what
// WAppToken.GetToken reads.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;
using daldaTia.Work.ADFS;
using RS = daldaTia.Work.RestServices;

namespace Com.daldaTia.iwSingleton
{
    [Guid("400B4A08-30FA-4D1D-8458-FD4321D91366")]
    [ProgId("Com.daldaTia.iwSingleton.CommonAuth2")]
    public class CommonAuth2 : CommonLoginAuthBase, RS.ICommonAuth2
    {
        public string HostUri { get; set; }
        public string Reserved { set { } }
        public string RegisteredExtensionID { set; private get; }
        public RS.LOGINTYPE LOGINTYPE { get; set; }
        public string AppCookie { set { } }
        public string RestApiBaseUri { get; private set; }
        public string CustomerRestEndPoint { get; private set; }
        public string UserId { get; private set; }
        public string UserEmail { get; private set; }
        public string PreferredLibrary { get; private set; }
        public int LastErrorCode { get; private set; }
        public string LastError { get; private set; } = string.Empty;
        public bool LoginCancelled { get; private set; }
        public string AppBaseUri { get; private set; }
        public string RestApiVersion { get; private set; }
        public string RestApiJsonData { get; private set; }
        public string RestUserMeJsonData { get; private set; }

        public string Execute(int callingProcId)
        {
            return SignIn(false);
        }

        public string SilentExecute(int callingProcId)
        {
            return SignIn(true);
        }

        public void LogoutApplicationAsync(int callingProcId, string appToken)
        {
            Send("GET", Host + "work/api/v2/session/logout", null, appToken);
        }

        private string Host => HostUri.TrimEnd('/') + "/";

        // The component's own client id, under which it signs in for OAuth2.
        private const string ClientID = "400B4A08-30FA-4D1D-8458-FD4321D91366";

        private string SignIn(bool silent)
        {
            _hostUri = HostUri;
            _silentLogin = silent;
            _loginType = (CommonLoginTypes)LOGINTYPE;
            var agent = SelectAgent();
            string token = agent.GetAppToken(RegisteredExtensionID ?? "", out _, out _);
            if (token == null)
            {
                LoginCancelled = agent.LoginCancelled;
                return Fail(agent.LastErrorCode, WRestLogin.ErrorMessage(agent.LastError));
            }

            string api = Send("GET", Host + "api", null, token);
            var data = api == null ? null : JObject.Parse(api)["data"];
            if (data == null || (string)data["auth_status"] != "authenticated")
            {
                return Fail(LastErrorCode != 0 ? LastErrorCode : 401, "the server did not accept the token");
            }
            var version = data["versions"]?[0];
            RestApiJsonData = api;
            RestApiBaseUri = Host + "api";
            RestApiVersion = (string)version?["version"];
            CustomerRestEndPoint = $"{(string)version?["url"]}customers/{(string)data["user"]["customer_id"]}/";
            AppBaseUri = Host + "work/";
            UserId = (string)data["user"]["id"];
            UserEmail = (string)data["user"]["email"];
            PreferredLibrary = (string)data["work"]?["preferred_library"];
            RestUserMeJsonData = Send("GET", $"{CustomerRestEndPoint}libraries/{PreferredLibrary}/users/me", null, token);
            // The login type that worked (the auto agents report the one they picked).
            LOGINTYPE = Enum.IsDefined(typeof(RS.LOGINTYPE), (int)agent.LoginType) ? (RS.LOGINTYPE)agent.LoginType : RS.LOGINTYPE.Virtual;
            LastErrorCode = 0;
            LastError = string.Empty;
            return token;
        }

        // The host's kept agent when it serves the login type, else a new one from 035's factory: the
        // agent of the login type; for auto, or a type that leaves the choice (undefined, virtual), the
        // auto agent of a registered client (Auto2: OAuth2 when offered or chosen for the server);
        // network login for the user in the environment.
        private WLoginAgentBase SelectAgent()
        {
            string user = Environment.GetEnvironmentVariable("WORK_SIGNIN_USER");
            string password = Environment.GetEnvironmentVariable("WORK_SIGNIN_PASSWORD") ?? "";
            var kept = LoginAgent;
            if (!string.IsNullOrEmpty(user))
            {
                if (!(kept is WNetworkLoginAgent network) || network.UserId != user || network.Password != password)
                {
                    network = (WNetworkLoginAgent)WLoginAgentFactory.CreateAgent(CommonLoginTypes.Network);
                    network.HostUri = HostUri;
                    network.UserId = user;
                    network.Password = password;
                    LoginAgent = network;
                }
                network.Silent = true;
                return network;
            }

            var agent = (_loginType == CommonLoginTypes.Auto ? null : WLoginAgentFactory.CreateAgentWithIDs(_loginType, ClientID, RegisteredExtensionID))
                ?? WLoginAgentFactory.CreateAgentWithIDs(CommonLoginTypes.Auto2, ClientID, RegisteredExtensionID);
            if (kept != null && (kept.LoginType == _loginType || kept.GetType() == agent.GetType()))
            {
                agent = kept;
            }
            agent.HostUri = HostUri;
            agent.Silent = _silentLogin;
            return LoginAgent = agent;
        }

        private string Fail(int code, string message)
        {
            LastErrorCode = code;
            LastError = message;
            return null;
        }

        // The reply body, or null with LastErrorCode/LastError set.
        private string Send(string method, string url, string json, string token, Action<string> onToken = null)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                request.CookieContainer = new CookieContainer();
                if (token != null)
                {
                    request.CookieContainer.Add(new Uri(url), new Cookie("X-Auth-Token", token));
                }
                if (json != null)
                {
                    byte[] body = Encoding.UTF8.GetBytes(json);
                    request.ContentType = "application/json; charset=utf-8";
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    string cookie = response.Cookies["X-Auth-Token"]?.Value;
                    if (cookie != null)
                    {
                        onToken?.Invoke(cookie);
                    }
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                string detail = null;
                if (response != null)
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        detail = (string)JObject.Parse(reader.ReadToEnd())["error"]?["message"];
                    }
                }
                return Fail(response != null ? (int)response.StatusCode : 1, detail ?? ex.Message);
            }
        }
    }
}
