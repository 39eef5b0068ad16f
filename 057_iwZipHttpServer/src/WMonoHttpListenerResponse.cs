/*
 * Forwards the IHttpListenerResponse and IHttpListenerResponseEx members to a
 * System.Net.HttpListenerResponse; beyond the Net-variant response wrapper it also exposes
 * ContentEncoding.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class WMonoHttpListenerResponse : IHttpListenerResponse, IHttpListenerResponseEx
    {
        private readonly System.Net.HttpListenerResponse _httpListenerResponse;

        public WMonoHttpListenerResponse(System.Net.HttpListenerResponse httpListenerResponse)
        {
            _httpListenerResponse = httpListenerResponse;
        }

        public string ContentType
        {
            get => _httpListenerResponse.ContentType;
            set => _httpListenerResponse.ContentType = value;
        }

        /// <summary>
        /// Declares the body size in bytes; HttpListener fixes headers once body bytes are written,
        /// so this and ContentType must be set before writing to OutputStream.
        /// </summary>
        public long ContentLength64
        {
            get => _httpListenerResponse.ContentLength64;
            set => _httpListenerResponse.ContentLength64 = value;
        }

        /// <summary>
        /// AddHeader sets the named header, replacing any earlier value, while AppendHeader below
        /// adds the value to the existing header.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            _httpListenerResponse.AddHeader(name, value);
        }

        public void AppendHeader(string name, string value)
        {
            _httpListenerResponse.AppendHeader(name, value);
        }

        public Stream OutputStream => _httpListenerResponse.OutputStream;

        public int StatusCode
        {
            get => _httpListenerResponse.StatusCode;
            set => _httpListenerResponse.StatusCode = value;
        }

        /// <summary>
        /// The underlying call sets the Location header to url and the status to 302.
        /// </summary>
        public void Redirect(string url)
        {
            _httpListenerResponse.Redirect(url);
        }

        public Encoding ContentEncoding
        {
            get => _httpListenerResponse.ContentEncoding;
            set => _httpListenerResponse.ContentEncoding = value;
        }
    }
}
