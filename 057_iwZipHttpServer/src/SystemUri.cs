/*
 * Exposes a System.Uri through ISystemUri, passing through only its escaped path and its full
 * absolute string.
 */
using System;

namespace iwZipHttpServer
{
    public class SystemUri : ISystemUri
    {
        private readonly Uri _uri;
        
        public SystemUri(Uri uri)
        {
            _uri = uri;
        }
        
        public string AbsolutePath => _uri.AbsolutePath;

        public string AbsoluteUri => _uri.AbsoluteUri;
    }
}
