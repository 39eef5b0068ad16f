// Stand-in for the Microsoft Graph 4 client (Microsoft.Graph.dll, over Microsoft.Graph.Core 2,
// which isn't served): the members the Graph connector calls, each a real HTTP call to the Graph
// REST service at BaseUrl. The setting MICROSOFT_GRAPH_STANDIN_URL (environment), when given,
// is the service root used in place of the base URL the caller names, e.g.
// http://127.0.0.1:PORT/graph/v1.0 for stubs/WorkServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.Graph
{
    /// <summary>Signs each request (Graph.Core's IAuthenticationProvider).</summary>
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class GraphServiceClient
    {
        private static readonly HttpClient http = new HttpClient();

        public GraphServiceClient(string baseUrl, IAuthenticationProvider authenticationProvider)
        {
            string standIn = Environment.GetEnvironmentVariable("MICROSOFT_GRAPH_STANDIN_URL");
            BaseUrl = (string.IsNullOrEmpty(standIn) ? baseUrl : standIn).TrimEnd('/');
            AuthenticationProvider = authenticationProvider;
        }

        public string BaseUrl { get; set; }

        public IAuthenticationProvider AuthenticationProvider { get; set; }

        public GraphServiceUsersCollectionRequestBuilder Users => new GraphServiceUsersCollectionRequestBuilder(BaseUrl + "/users", this);

        /// <summary>Sends a JSON request, signed by the provider; a failure throws ServiceException.</summary>
        internal async Task<JObject> SendAsync(HttpMethod method, string url, JObject body)
        {
            var request = new HttpRequestMessage(method, url);
            if (body != null)
            {
                request.Content = new StringContent(body.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json");
            }
            if (AuthenticationProvider != null)
            {
                await AuthenticationProvider.AuthenticateRequestAsync(request).ConfigureAwait(false);
            }
            using (HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false))
            {
                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new ServiceException((int)response.StatusCode, text);
                }
                return text.Length == 0 ? new JObject() : JObject.Parse(text);
            }
        }
    }

    public class GraphServiceUsersCollectionRequestBuilder
    {
        private readonly string url;
        private readonly GraphServiceClient client;

        internal GraphServiceUsersCollectionRequestBuilder(string url, GraphServiceClient client) { this.url = url; this.client = client; }

        /// <summary>A user (mailbox) by id or user principal name.</summary>
        public UserRequestBuilder this[string id] => new UserRequestBuilder(url + "/" + Uri.EscapeDataString(id), client);
    }

    public class UserRequestBuilder
    {
        private readonly string url;
        private readonly GraphServiceClient client;

        internal UserRequestBuilder(string url, GraphServiceClient client) { this.url = url; this.client = client; }

        /// <summary>Translates mailbox item ids from one format into another (action translateExchangeIds).</summary>
        public UserTranslateExchangeIdsRequestBuilder TranslateExchangeIds(IEnumerable<string> InputIds, ExchangeIdFormat? TargetIdType = null, ExchangeIdFormat? SourceIdType = null)
        {
            var body = new JObject { ["inputIds"] = new JArray(InputIds.ToArray()) };
            if (TargetIdType != null) body["targetIdType"] = Camel(TargetIdType.Value);
            if (SourceIdType != null) body["sourceIdType"] = Camel(SourceIdType.Value);
            return new UserTranslateExchangeIdsRequestBuilder(url + "/translateExchangeIds", client, body);
        }

        private static string Camel(ExchangeIdFormat format)
        {
            string name = format.ToString();
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }

    public class UserTranslateExchangeIdsRequestBuilder
    {
        private readonly string url;
        private readonly GraphServiceClient client;
        private readonly JObject body;

        internal UserTranslateExchangeIdsRequestBuilder(string url, GraphServiceClient client, JObject body) { this.url = url; this.client = client; this.body = body; }

        public UserTranslateExchangeIdsRequest Request() => new UserTranslateExchangeIdsRequest(url, client, body);
    }

    public class UserTranslateExchangeIdsRequest
    {
        private readonly string url;
        private readonly GraphServiceClient client;
        private readonly JObject body;

        internal UserTranslateExchangeIdsRequest(string url, GraphServiceClient client, JObject body) { this.url = url; this.client = client; this.body = body; }

        /// <summary>One result a given id, in their order.</summary>
        public async Task<UserTranslateExchangeIdsCollectionPage> PostAsync()
        {
            JObject reply = await client.SendAsync(HttpMethod.Post, url, body).ConfigureAwait(false);
            var page = new UserTranslateExchangeIdsCollectionPage();
            foreach (JObject item in (reply["value"] as JArray ?? new JArray()).OfType<JObject>())
            {
                page.Add(new ConvertIdResult
                {
                    SourceId = (string)item["sourceId"],
                    TargetId = (string)item["targetId"],
                    ErrorDetails = item["errorDetails"] is JObject e ? new GenericError { Code = (string)e["code"], Message = (string)e["message"] } : null,
                });
            }
            return page;
        }
    }

    public class UserTranslateExchangeIdsCollectionPage : List<ConvertIdResult> { }

    public class ConvertIdResult
    {
        public string SourceId { get; set; }
        public string TargetId { get; set; }
        public GenericError ErrorDetails { get; set; }
    }

    public class GenericError
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public enum ExchangeIdFormat
    {
        EntryId = 0,
        EwsId = 1,
        ImmutableEntryId = 2,
        RestId = 3,
        RestImmutableEntryId = 4,
    }

    /// <summary>A failed Graph call: its HTTP status and the service's reply.</summary>
    public class ServiceException : Exception
    {
        public ServiceException(int statusCode, string message) : base($"{statusCode}: {message}") { StatusCode = statusCode; }

        public int StatusCode { get; }
    }

    /// <summary>A drive item (named by the large-file upload seam, IWGraphLargeFileUploadTask).</summary>
    public class DriveItem
    {
    }

    /// <summary>The result of a large-file upload (named by IWGraphLargeFileUploadTask).</summary>
    public class UploadResult<T>
    {
    }
}
