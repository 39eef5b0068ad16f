// The sign-in token a login agent gets from the document server, and the REST calls of the sign-in
// (for the agents, WAuto2LoginAgent, WLoginSegmentAnalytics).
// Server: POST {host}/work/api/v2/session/login -> cookie X-Auth-Token; GET {host}/api tells the
// versions, capabilities and whether a token is still accepted; GET .../session/logout ends it.
// OAuth2: POST {host}/auth/oauth2/token (authorization_code or refresh_token grant) -> access_token.
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using daldaTia.Work.RestServices;
using Newtonsoft.Json.Linq;
using static daldaTia.Work.RestServices.WRestResponseContracts;

namespace daldaTia.Work.ADFS
{
    internal static class WRestLogin
    {
        [DataContract]
        public class JsonUserMeData
        {
            [DataMember(Name = "data")]
            public JsonUserMe Data { get; set; }
        }

        [DataContract]
        public class JsonUserMe
        {
            [DataMember(Name = "id")]
            public string UserId { get; set; }
        }

        internal static string Host(string hostUri) => hostUri.TrimEnd('/') + "/";

        /// <summary>
        /// Reads {host}/api before sign-in; returns the HTTP status (1 when the server can't be
        /// reached or answers no summary).
        /// </summary>
        internal static int PreLoginApi(string hostUri, out JsonApiOutput output)
        {
            output = null;
            int code = Send("GET", Host(hostUri) + "api", null, null, out string response, out _);
            if (code == 200)
            {
                try
                {
                    output = WRestJsonConvert.FromJsonString<JsonApiOutput>(response);
                }
                catch (Exception e)
                {
                    Logger.LogMessage("unreadable api summary: " + e.Message);
                    return 1;
                }
            }
            return code;
        }

        /// <summary>
        /// One request; returns the HTTP status (1 when no answer came), the body and the
        /// X-Auth-Token cookie the answer set, if any.
        /// </summary>
        internal static int Send(string method, string url, string json, string token, out string response, out string newToken, int timeOut = 60000)
        {
            newToken = null;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                request.Timeout = timeOut;
                request.CookieContainer = new CookieContainer();
                if (token != null)
                    request.CookieContainer.Add(new Uri(url), new Cookie("X-Auth-Token", token));
                if (json != null)
                {
                    byte[] body = Encoding.UTF8.GetBytes(json);
                    request.ContentType = "application/json; charset=utf-8";
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }
                using (var reply = (HttpWebResponse)request.GetResponse())
                {
                    newToken = reply.Cookies["X-Auth-Token"]?.Value;
                    response = Read(reply);
                    return (int)reply.StatusCode;
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse reply)
            {
                using (reply)
                    response = Read(reply);
                return (int)reply.StatusCode;
            }
            catch (Exception e)
            {
                response = e.Message;
                return 1;
            }
        }

        private static string Read(HttpWebResponse reply)
        {
            using (var reader = new StreamReader(reply.GetResponseStream()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The message of a server error answer ({"error":{"message"|"code_message":...}}), else the
        /// answer itself.
        /// </summary>
        internal static string ErrorMessage(string response)
        {
            try
            {
                var error = JObject.Parse(response)["error"];
                return (string)error?["message"] ?? (string)error?["code_message"] ?? response;
            }
            catch (Exception)
            {
                return response;
            }
        }
    }

    /// <summary>
    /// A sign-in at one server: the token it gave, and the status and answer of the last request.
    /// </summary>
    internal class RefreshToken
    {
        internal RefreshToken(string hostUri, string clientID = null)
        {
            HostUri = hostUri;
            ClientID = clientID;
        }

        internal string HostUri { get; }
        internal string ClientID { get; }
        internal string Token { get; private set; }
        internal int LastReturnCode { get; private set; }
        internal string LastRequestResponse { get; private set; } = string.Empty;
        internal int TimeOut { get; set; } = 60000;

        internal string OAuthRefreshToken { get; private set; }

        internal bool IsValid => !string.IsNullOrEmpty(Token);

        /// <summary>
        /// An OAuth2 grant ("authorization_code" or "refresh_token") at {host}/auth/oauth2/token; the
        /// access token is the sign-in token, the refresh token is kept for the next grant.
        /// </summary>
        internal bool FromOAuth2(string grantType, string value)
        {
            var body = new JObject { ["grant_type"] = grantType, [grantType == "refresh_token" ? "refresh_token" : "code"] = value, ["client_id"] = ClientID ?? string.Empty };
            LastReturnCode = WRestLogin.Send("POST", WRestLogin.Host(HostUri) + "auth/oauth2/token", body.ToString(), null, out string response, out _, TimeOut);
            LastRequestResponse = response;
            if (LastReturnCode != 200)
                return false;
            var reply = JObject.Parse(response);
            Token = (string)reply["access_token"];
            OAuthRefreshToken = (string)reply["refresh_token"];
            return IsValid;
        }

        internal bool FromCredentials(string user, string password, string appName = null)
        {
            return Login(new JObject { ["user_id"] = user, ["password"] = password ?? string.Empty, ["application_name"] = appName ?? ClientID ?? string.Empty });
        }

        internal bool FromKerberosToken(string kerberosToken)
        {
            return Login(new JObject { ["kerberos_token"] = kerberosToken, ["application_name"] = ClientID ?? string.Empty });
        }

        internal bool FromSaml(string saml)
        {
            return Login(new JObject { ["saml_token"] = saml, ["application_name"] = ClientID ?? string.Empty });
        }

        /// <summary>
        /// Whether the server still takes the token (the {host}/api summary says "authenticated").
        /// </summary>
        internal bool IsAccepted()
        {
            if (!IsValid)
                return false;
            LastReturnCode = WRestLogin.Send("GET", WRestLogin.Host(HostUri) + "api", null, Token, out string response, out _, TimeOut);
            LastRequestResponse = response;
            try
            {
                return LastReturnCode == 200 && (string)JObject.Parse(response)["data"]?["auth_status"] == "authenticated";
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal void Logout()
        {
            if (IsValid)
                WRestLogin.Send("GET", WRestLogin.Host(HostUri) + "work/api/v2/session/logout", null, Token, out _, out _, TimeOut);
            Token = null;
        }

        private bool Login(JObject body)
        {
            LastReturnCode = WRestLogin.Send("POST", WRestLogin.Host(HostUri) + "work/api/v2/session/login", body.ToString(), null, out string response, out string token, TimeOut);
            LastRequestResponse = response;
            if (LastReturnCode == 200 && !string.IsNullOrEmpty(token))
            {
                Token = token;
                return true;
            }
            if (LastReturnCode == 200)
                LastReturnCode = 401;
            return false;
        }
    }
}
