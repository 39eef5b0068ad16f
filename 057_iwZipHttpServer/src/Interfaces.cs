/*
 * Abstractions through which the server uses the listener, request, response and archive objects
 * instead of concrete framework types. The listener hands out contexts, each pairing a request
 * with its response. Response handlers are asked in turn whether they take a path, and the first
 * that does processes the request. Handlers that also expose a Request event can report requests
 * on to the server.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.IO;

namespace iwZipHttpServer
{

    public interface IFileSystem
    {
        bool FileExists(string filename);
    }

    public interface IFileInfo
    {
        DateTime LastWriteTime { get; }
    }

    public interface IWZipArchive
    {
        IWZipArchiveEntry GetEntry(string entryName);
    }

    public interface IWZipArchiveEntry
    {
        Stream Open();

        DateTimeOffset LastWriteTime { get; }
        long Length { get; }
    }

    public interface ICacheManager
    {
        Stream GetCachedData(string filename);
        bool IsCachedFile(string filename);
    }

    public interface IHttpServer: IDisposable
    {
        /// <summary>
        /// Is true while the server thread is running; set to false by Stop.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Can be used to stop Http Server thread.
        /// </summary>
        void Stop();

        string baseUrl { get; }
    }

    public interface IHttpListener
    {
        void PrefixesAdd(string value);

        void Start();
        /// <summary>
        /// The server calls this after clearing its running flag, so its listen loop ends instead
        /// of waiting for more requests.
        /// </summary>
        void Stop();

        bool IsListening { get; }

        /// <summary>
        /// The server takes one context per loop pass and processes it fully before asking for the
        /// next, so requests are handled one at a time.
        /// </summary>
        IHttpListenerContext GetContext();

        /// <summary>
        /// Called during the server's disposal; any exception from it is swallowed there.
        /// </summary>
        void Close();
    }

    public interface ISystemUri
    {
        /// <summary>
        /// The server drops the first character to get the name it gives to handlers, e.g. /a/b.iwl
        /// becomes a/b.iwl.
        /// </summary>
        string AbsolutePath { get; }
        string AbsoluteUri { get; }
    }

    public interface IHttpListenerRequest
    {
        ISystemUri Url { get; }
        NameValueCollection QueryString { get; }
        CookieCollection Cookies { get; }
        bool IsLocal { get;  } 
        string RemoteEndPointAddress { get; }

        NameValueCollection Headers { get; }

        Stream InputStream { get; }

        string HttpMethod { get; }
    }

    public interface IHttpListenerResponse
    {
        string ContentType { get; set; }
        long ContentLength64 { get; set; }
        void AddHeader(string name, string value);
        void AppendHeader(string name, string value);
        Stream OutputStream { get; }

        int StatusCode { get; set; }

        void Redirect(string url);
    }

    public interface IHttpListenerContext
    {
        IHttpListenerRequest Request { get; }
        IHttpListenerResponse Response { get; }
    }

    public interface IHttpListenerRequestEx
    {
        IPEndPoint LocalEndPoint { get; }
        IPEndPoint RemoteEndPoint { get; }
    }

    public interface IHttpListenerResponseEx
    {
        System.Text.Encoding ContentEncoding { get; set; }
    }


    public interface IResponseHandler : IDisposable
    {
        /// <summary>
        /// Receives the URL path without its leading slash; the first handler in the server's array
        /// that returns true gets the request.
        /// </summary>
        bool IsHandledCall(string filename);
        /// <summary>
        /// The server does not close the response for a handled call, so the handler has to write
        /// and complete it.
        /// </summary>
        bool ProcessRequest(string filename, IHttpListenerContext context);
    }

    public interface IResponseHandlerNotify
    {
        /// <summary>
        /// The server subscribes to this on every handler that implements it and re-raises it
        /// through its own Request event.
        /// </summary>
        event WHttpServerRequestEventHandler Request;
    }

    public interface IIWLProcessCache
    {
        /// <summary>
        /// Starts .iwl-file asynchronous and returns cookie which is actually processId of .iwl-file process.
        /// </summary>
        string Start(string iwl);

        bool IsProcessRunning(string cookie);

        bool ContainsProcess(string cookie);
    }

}
