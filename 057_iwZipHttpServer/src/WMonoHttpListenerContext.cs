/*
 * Adapts a System.Net.HttpListenerContext to IHttpListenerContext, wrapping its request and
 * response in the Mono-variant wrappers.
 */
using System.Diagnostics.CodeAnalysis;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class WMonoHttpListenerContext : IHttpListenerContext
    {
        private readonly System.Net.HttpListenerContext _httpListenerContext;
        
        public WMonoHttpListenerContext(System.Net.HttpListenerContext httpListenerContext)
        {
            _httpListenerContext = httpListenerContext;
        }
        
        /// <summary>
        /// Each read builds a fresh wrapper around the same underlying request, so two reads give
        /// two distinct objects.
        /// </summary>
        public IHttpListenerRequest Request => new WMonoHttpListenerRequest(_httpListenerContext.Request);

        public IHttpListenerResponse Response => new WMonoHttpListenerResponse(_httpListenerContext.Response);

    }
}
