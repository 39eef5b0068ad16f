/*
 * Exposes a System.Net.HttpListenerRequest through IHttpListenerRequest and IHttpListenerRequestEx
 * by forwarding each property; unlike the Net-variant request wrapper it also gives the local and
 * remote endpoint objects.
 */
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class WMonoHttpListenerRequest : IHttpListenerRequest, IHttpListenerRequestEx
    {
        private readonly System.Net.HttpListenerRequest _httpListenerRequest;
        
        public WMonoHttpListenerRequest(System.Net.HttpListenerRequest httpListenerRequest)
        {
            _httpListenerRequest = httpListenerRequest;
        }
        
        public NameValueCollection Headers => _httpListenerRequest.Headers;
        
        /// <summary>
        /// A new SystemUri is built on each read.
        /// </summary>
        public ISystemUri Url => new SystemUri(_httpListenerRequest.Url);

        public NameValueCollection QueryString => _httpListenerRequest.QueryString;

        public CookieCollection Cookies => _httpListenerRequest.Cookies;
    
        public bool IsLocal => _httpListenerRequest.IsLocal;

        public string RemoteEndPointAddress => _httpListenerRequest.RemoteEndPoint.Address.ToString();

        public IPEndPoint LocalEndPoint => _httpListenerRequest.LocalEndPoint;
        public IPEndPoint RemoteEndPoint => _httpListenerRequest.RemoteEndPoint;

        /// <summary>
        /// The listener's body stream is not seekable, so once a handler reads it the body is gone
        /// for later readers.
        /// </summary>
        public Stream InputStream => _httpListenerRequest.InputStream;

        public string HttpMethod => _httpListenerRequest.HttpMethod;
    }
}
