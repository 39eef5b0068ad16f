/*
 * Presents a System.Net.HttpListenerRequest as IHttpListenerRequest by forwarding each property;
 * compared with the Mono-variant request wrapper it omits the endpoint objects.
 */
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class WNetHttpListenerRequest : IHttpListenerRequest
    {
        private readonly System.Net.HttpListenerRequest _httpListenerRequest;
        
        public WNetHttpListenerRequest(System.Net.HttpListenerRequest httpListenerRequest)
        {
            _httpListenerRequest = httpListenerRequest;
        }
        
        public NameValueCollection Headers => _httpListenerRequest.Headers;
        
        public ISystemUri Url => new SystemUri(_httpListenerRequest.Url);

        public NameValueCollection QueryString => _httpListenerRequest.QueryString;

        public CookieCollection Cookies => _httpListenerRequest.Cookies;
        
        public bool IsLocal => _httpListenerRequest.IsLocal;

        /// <summary>
        /// Only the address text of the remote endpoint, without its port, e.g. "::1" for an IPv6
        /// loopback client.
        /// </summary>
        public string RemoteEndPointAddress => _httpListenerRequest.RemoteEndPoint.Address.ToString();

        /// <summary>
        /// Not seekable, so the body can be consumed only once per request.
        /// </summary>
        public Stream InputStream => _httpListenerRequest.InputStream;

        public string HttpMethod => _httpListenerRequest.HttpMethod;
    }
}
