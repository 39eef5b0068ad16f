/*
 * Event argument types for requests raised by the HTTP server: a base type carrying the request
 * kind and a settable Handled flag, one variant adding an IWL context, and one carrying a REST SDK
 * call's extension, endpoint, method, body and calling process, with settable ReturnCode and
 * Response fields for the reply.
 */
using daldaTia.IWInterfaces;
using System;
using System.Net;

namespace iwZipHttpServer
{
    public class WHttpServerRequestEventArgs : EventArgs
    {
        public EHttpServerRequest RequestType { get; set; }
        public bool Handled { get; set; }

        public WHttpServerRequestEventArgs()
            : base()
        { }
    }

    public class WHttpServerIwlRequestEventArgs : WHttpServerRequestEventArgs
    {
        public IWContextItems Context { get; set; }

        public WHttpServerIwlRequestEventArgs() { }
    }

    public class WHttpServerRestSdkRequestEventArgs : WHttpServerRequestEventArgs
    {
        public string ExtensionId { get; set; }
        public string HttpEndPoint { get; set; }
        public string HttpMethod { get; set; }
        public string HttpBody { get; set; }
        public int RemoteEndPointProcessId { get; set; }
        public string RemoteEndPointProcessName { get; set; }
        public HttpStatusCode ReturnCode { get; set; }
        public string Response { get; set; }

        public WHttpServerRestSdkRequestEventArgs() { }
    }
}
