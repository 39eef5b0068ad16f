using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using iwZipHttpServer;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;

namespace Tests.P046
{
    /// <summary>
    /// 057's IWL server as iwlbackground creates it (HttpServerType.Zip on 127.0.0.1), with a
    /// subscriber standing where iwlbackground's link service stands.
    /// </summary>
    public sealed class IwlServerFixture : IDisposable
    {
        public IHttpServer Server { get; }
        public HttpClient Client { get; } = new HttpClient();
        public string LastIwl, LastBody;

        public IwlServerFixture()
        {
            int port = ServerFixture.FreePort();
            Server = HttpServerFactory.GetInstance(HttpServerType.Zip, "http://127.0.0.1", port);
            ((IHttpServerNotify)Server).Request += OnRequest;
            WaitUntilListening(port);
        }

        /// <summary>
        /// The server starts listening on its own thread.
        /// </summary>
        public static void WaitUntilListening(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        private void OnRequest(object sender, WHttpServerRequestEventArgs e)
        {
            IWContextItems ctx = (e as WHttpServerIwlRequestEventArgs)?.Context;
            switch (e.RequestType)
            {
                case EHttpServerRequest.Iwl:
                    LastIwl = ctx.ObjectByName("daldaTia.iwl") as string;
                    ctx.Add("daldaTia.TaskCookie", "get-task");
                    e.Handled = true;
                    break;
                case EHttpServerRequest.PostIwl:
                    LastBody = ctx.ObjectByName("daldaTia.iwl.Body") as string;
                    ctx.Add("daldaTia.TaskCookie", "post-task");
                    e.Handled = true;
                    break;
                case EHttpServerRequest.IwlIsRun:
                    ctx.Add("daldaTia.TaskStatus", (int)EIWLResult.eIWLResult_Succeeded);
                    e.Handled = "get-task".Equals(ctx.ObjectByName("daldaTia.TaskCookie"));
                    break;
            }
        }

        public HttpResponseMessage Send(HttpMethod method, string path, string body = null, string origin = null)
        {
            var request = new HttpRequestMessage(method, Server.baseUrl + "/" + path);
            if (body != null)
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            if (origin != null)
                request.Headers.Add("Origin", origin);
            return Client.SendAsync(request).Result;
        }

        public void Dispose()
        {
            Server.Dispose();
            Client.Dispose();
        }
    }

    [Collection("P046 local servers")]
    public class IwlServerTests : IClassFixture<IwlServerFixture>
    {
        private readonly IwlServerFixture fixture;

        public IwlServerTests(IwlServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private static JObject Json(HttpResponseMessage response) => JObject.Parse(response.Content.ReadAsStringAsync().Result);

        [Fact]
        public void Ping_AnswersOkWithTheActions()
        {
            var response = fixture.Send(HttpMethod.Get, "ping");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var data = Json(response)["data"];
            Assert.Equal("OK", (string)data["response"]);
            Assert.Equal("daldaTia.iwCommands.WShellFileOpenCmd", (string)data["actions"]["open"]["command"]);
        }

        [Fact]
        public void IwlLinks_GetAndPost_GoToTheSubscriber_AndTheTaskReportsItsState()
        {
            var get = fixture.Send(HttpMethod.Get, "iwl/iwl%3Adms%3Dsrv%26lib%3DActive%26num%3D1%26ver%3D1");
            Assert.Equal("get-task", (string)Json(get)["data"]["task_id"]);
            Assert.Equal("iwl:dms=srv&lib=Active&num=1&ver=1", fixture.LastIwl);

            var post = fixture.Send(HttpMethod.Post, "iwl", "iwl:dms=srv&doc=Active!2.1");
            Assert.Equal("post-task", (string)Json(post)["data"]["task_id"]);
            Assert.Equal("iwl:dms=srv&doc=Active!2.1", fixture.LastBody);

            var status = Json(fixture.Send(HttpMethod.Get, "task?id=get-task"))["data"]["status"];
            Assert.False((bool)status["is_running"]);
            Assert.Equal((int)EIWLResult.eIWLResult_Succeeded, (int)status["result"]);
            // A task nobody knows gets no answer.
            Assert.Equal(HttpStatusCode.NotFound, fixture.Send(HttpMethod.Get, "task?id=unknown").StatusCode);
        }

        [Fact]
        public void DocumentStatuses_AnswersEachDocument()
        {
            var response = fixture.Send(HttpMethod.Post, "document_statuses", "{\"documents\":[\"Active!99999.1\",{\"id\":\"Active!99998.2\"}]}");
            var data = (JArray)Json(response)["data"];
            Assert.Equal(new[] { "Active!99999.1", "Active!99998.2" }, new[] { (string)data[0]["id"], (string)data[1]["id"] });
            Assert.False((bool)data[0]["is_local"]);
        }

        [Fact]
        public void AuthComplete_ShowsTheSignedInPage()
        {
            var response = fixture.Send(HttpMethod.Get, "auth-complete");
            Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
            Assert.Contains("You are signed in.", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void CorsPreflight_AllowsTheMethods_AndRefusesAnOriginOutsideTheAllowedList()
        {
            var allowed = fixture.Send(HttpMethod.Options, "iwl", origin: "https://work.example");
            Assert.Equal(HttpStatusCode.OK, allowed.StatusCode);
            Assert.Contains("POST", string.Join(",", allowed.Headers.GetValues("Access-Control-Allow-Methods")));

            ConfigParameters.AllowedOrigins.Add("https://work.example");
            try
            {
                Assert.Equal(HttpStatusCode.OK, fixture.Send(HttpMethod.Options, "iwl", origin: "https://work.example").StatusCode);
                Assert.Equal(HttpStatusCode.Forbidden, fixture.Send(HttpMethod.Options, "iwl", origin: "https://evil.example").StatusCode);
                Assert.Equal(HttpStatusCode.NotFound, fixture.Send(HttpMethod.Get, "iwl/iwl:dms=srv&doc=Active!2.1", origin: "https://evil.example").StatusCode);
            }
            finally
            {
                ConfigParameters.AllowedOrigins.Clear();
            }
        }

        [Fact]
        public void ACallerFromAnotherMachine_IsRefused()
        {
            var context = new FakeContext(isLocal: false, remote: "192.0.2.7");
            new iwIWLResponseHandler().ProcessRequest("ping", context);
            Assert.Equal(404, context.Response.StatusCode);
            Assert.Equal(0, ((MemoryStream)context.Response.OutputStream).ToArray().Length);
        }

        private sealed class FakeContext : IHttpListenerContext, IHttpListenerRequest, IHttpListenerResponse, ISystemUri
        {
            private readonly bool isLocal;
            private readonly string remote;
            private readonly MemoryStream output = new MemoryStream();
            public FakeContext(bool isLocal, string remote) { this.isLocal = isLocal; this.remote = remote; }
            public IHttpListenerRequest Request => this;
            public IHttpListenerResponse Response => this;
            public ISystemUri Url => this;
            public string AbsolutePath => "/ping";
            public string AbsoluteUri => "http://127.0.0.1/ping";
            public NameValueCollection QueryString { get; } = new NameValueCollection();
            public CookieCollection Cookies { get; } = new CookieCollection();
            public bool IsLocal => isLocal;
            public string RemoteEndPointAddress => remote;
            public NameValueCollection Headers { get; } = new NameValueCollection();
            public Stream InputStream { get; } = new MemoryStream();
            public string HttpMethod => "GET";
            public string ContentType { get; set; }
            public long ContentLength64 { get; set; }
            public void AddHeader(string name, string value) { }
            public void AppendHeader(string name, string value) { }
            public Stream OutputStream => output;
            public int StatusCode { get; set; } = 200;
            public void Redirect(string url) { }
        }
    }
}
