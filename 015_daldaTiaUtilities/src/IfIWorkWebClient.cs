/*
 * Disposable wrapper over WebClient that downloads an address to a local file using credentials
 * the caller can set.
 */
using System;
using System.Net;

namespace daldaTia.Utilities
{
    public interface IfIWorkWebClient : IDisposable
    {
        WebClient Object { get; }
        ICredentials Credentials { get; set; }
        void DownloadFile(string address, string fileName);
    }
}
