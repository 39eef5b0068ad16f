using System;
using System.Net.Http;
using System.Text;
using DaldaTiaComponents.Utilities;
using Newtonsoft.Json.Linq;
using SolleNix.Extension.CoAuthor;
using Tests.P051;
using Xunit;

namespace Tests.P059
{
    /// <summary>
    /// The Graph connector's id lookup (CalleRel.OutlookGraphConnectorCmd): sign in, then translate an
    /// Outlook entry id through Graph's translateExchangeIds, here the stand-in in stubs/WorkServer.
    /// MSAL's interactive sign-in can't run here: the stand-in sign-in is the server's OAuth2 grant.
    /// </summary>
    public class GraphConnectorTests : IClassFixture<ServerFixture>, IDisposable
    {
        readonly ServerFixture server;
        readonly Func<Func<string>, string> previousGetAccessToken = OneDriveSyncTask.GetAccessToken;
        readonly Func<string> previousClientId = OutlookGraphConnectorCmd.OutlookClientID;
        readonly Func<string> previousRedirectUrl = OutlookGraphConnectorCmd.RedirectUrl;
        readonly Func<string> previousTenantId = OutlookGraphConnectorCmd.TenantId;
        string token;

        public GraphConnectorTests(ServerFixture server)
        {
            this.server = server;
            Environment.SetEnvironmentVariable("MICROSOFT_GRAPH_STANDIN_URL", server.Url + "graph/v1.0");
            OutlookGraphConnectorCmd.OutlookClientID = () => "outlook-client";
            OutlookGraphConnectorCmd.RedirectUrl = () => "http://localhost";
            OutlookGraphConnectorCmd.TenantId = () => "";
            OneDriveSyncTask.GetAccessToken = _ => token ?? (token = SignIn());
        }

        string SignIn()
        {
            using (var http = new HttpClient { BaseAddress = new Uri(server.Url) })
            {
                string code = (string)JObject.Parse(http.GetStringAsync("auth/oauth2/authorize?response_type=code&client_id=outlook-client").Result)["data"]["code"];
                var grant = new StringContent(new JObject { ["grant_type"] = "authorization_code", ["code"] = code }.ToString(), Encoding.UTF8, "application/json");
                return (string)JObject.Parse(http.PostAsync("auth/oauth2/token", grant).Result.Content.ReadAsStringAsync().Result)["access_token"];
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MICROSOFT_GRAPH_STANDIN_URL", null);
            OneDriveSyncTask.GetAccessToken = previousGetAccessToken;
            OutlookGraphConnectorCmd.OutlookClientID = previousClientId;
            OutlookGraphConnectorCmd.RedirectUrl = previousRedirectUrl;
            OutlookGraphConnectorCmd.TenantId = previousTenantId;
        }

        [Fact]
        public void LooksUpTheGraphIdOfAnEntryId()
        {
            // A MAPI entry id: flags, provider id, then the folder's own id; its Base64 has '+', '/' and '=' padding.
            byte[] entryId = new byte[] { 0, 0, 0, 0, 0xFB, 0xEF, 0xFF, 0x3E, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x01, 0x00, 0xFF, 0xF0, 0x3F };
            string hex = BitConverter.ToString(entryId).Replace("-", "");
            var cmd = new OutlookGraphConnectorCmd();

            Assert.Equal("", cmd.GetGraphID("alice", hex));   // not connected yet
            Assert.True(cmd.ConnectEx());
            Assert.Equal(token, cmd.GetAuthToken());

            Assert.Equal(Convert.ToBase64String(entryId).Replace('/', '-').Replace('+', '_'), cmd.GetGraphID("alice", hex));
            Assert.Equal("", cmd.GetGraphID("nobody", hex));   // the service refuses: logged, no id
        }
    }
}
