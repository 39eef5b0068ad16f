// Stand-in for the server's OAuth2 sign-in service, which can't be had here: the calls of the
// client's OAuth2 login agent, under "{host}/auth/oauth2/":
//   auth/oauth2/authorize?response_type=code&client_id=..   code for the configured user ({"data":{"code"}})
//   auth/oauth2/token  {"grant_type":"authorization_code","code"} | {"grant_type":"refresh_token","refresh_token"}
//                      -> {"access_token" (an X-Auth-Token), "refresh_token", "token_type", "expires_in"}
// A refresh token stays valid for further grants; each grant gives a new access token.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WorkServer
{
    public partial class Api
    {
        private readonly Dictionary<string, string> oauthCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> oauthRefreshTokens = new Dictionary<string, string>();

        private Reply OAuth(Call c, string endpoint)
        {
            if (endpoint == "authorize" && c.Query["response_type"] == "code" && !string.IsNullOrEmpty(c.Query["client_id"]))
            {
                string code = Guid.NewGuid().ToString("N");
                oauthCodes[code] = user;
                return Data(new JObject { ["code"] = code });
            }
            if (endpoint != "token" || c.Method != "POST")
            {
                return Error(400, "invalid_request");
            }
            JObject body = c.Json;
            string grant = (string)body["grant_type"], who, refresh;
            if (grant == "authorization_code" && oauthCodes.TryGetValue((string)body["code"] ?? "", out who))
            {
                oauthCodes.Remove((string)body["code"]);
                refresh = Guid.NewGuid().ToString("N");
                oauthRefreshTokens[refresh] = who;
            }
            else if (grant == "refresh_token" && oauthRefreshTokens.TryGetValue((string)body["refresh_token"] ?? "", out who))
            {
                refresh = (string)body["refresh_token"];
            }
            else
            {
                return Error(400, "invalid_grant");
            }
            string token = Guid.NewGuid().ToString("N");
            store.Tokens[token] = who;
            var reply = new JObject { ["access_token"] = token, ["refresh_token"] = refresh, ["token_type"] = "Bearer", ["expires_in"] = 3600 };
            return new Reply { Body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None)) };
        }
    }
}
