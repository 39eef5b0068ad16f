// Stand-in for the COM sign-in component CommonAuth2 (ICommonAuth2), which is not in the tree and
// has no COM under Mono. In place of its sign-in window it signs in at the server HostUri names for
// the user configured in the environment (WORK_SIGNIN_USER, WORK_SIGNIN_PASSWORD), then reads the
// "/api" summary and "users/me", and hands back what WAppToken.GetToken reads. The sign-in itself
// runs through 035's network login agent, as the component's base class does.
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

        private string SignIn(bool silent)
        {
            string user = Environment.GetEnvironmentVariable("WORK_SIGNIN_USER");
            string password = Environment.GetEnvironmentVariable("WORK_SIGNIN_PASSWORD");
            if (string.IsNullOrEmpty(user))
            {
                // Nobody to sign in: an interactive prompt would have been closed unanswered.
                LoginCancelled = !silent;
                return Fail(silent ? 401 : 0, "no user is configured for sign-in");
            }

            // The sign-in runs through the product's network login agent, one per server.
            _hostUri = HostUri;
            var agent = LoginAgent as WNetworkLoginAgent;
            if (agent == null || agent.UserId != user || agent.Password != (password ?? ""))
            {
                LoginAgent = agent = new WNetworkLoginAgent { HostUri = HostUri, Silent = true, UserId = user, Password = password ?? "" };
            }
            string token = agent.GetAppToken(RegisteredExtensionID ?? "", out _, out _);
            if (token == null)
            {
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
            if (LOGINTYPE == RS.LOGINTYPE.Undefined || LOGINTYPE == RS.LOGINTYPE.Auto)
            {
                LOGINTYPE = RS.LOGINTYPE.Virtual;
            }
            LastErrorCode = 0;
            LastError = string.Empty;
            return token;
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
