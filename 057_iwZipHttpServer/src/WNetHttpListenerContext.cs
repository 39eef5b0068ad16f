/*
 * Adapts a System.Net.HttpListenerContext to IHttpListenerContext using the Net-variant request
 * and response wrappers.
 */
using System.Diagnostics.CodeAnalysis;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class WNetHttpListenerContext : IHttpListenerContext
    {
        private readonly System.Net.HttpListenerContext _httpListenerContext;
        
        public WNetHttpListenerContext(System.Net.HttpListenerContext httpListenerContext)
        {
            _httpListenerContext = httpListenerContext;
        }
        
        /// <summary>
        /// A new wrapper object is made on every read of Request or Response, each over the same
        /// listener objects.
        /// </summary>
        public IHttpListenerRequest Request => new WNetHttpListenerRequest(_httpListenerContext.Request);

        public IHttpListenerResponse Response => new WNetHttpListenerResponse(_httpListenerContext.Response);
    }
}
