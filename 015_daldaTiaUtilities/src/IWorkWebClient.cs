/*
 * Wraps a WebClient and owns it, so downloads and credentials go through IfIWorkWebClient and
 * Dispose releases the client. CreateInstance builds a fresh WebClient for each wrapper.
 * DownloadFile waits until the file at address is saved to fileName and uses whatever Credentials
 * were set beforehand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkWebClient : IfIWorkWebClient, IDisposable
    {
        public WebClient WebClient { get; set; }

        public IWorkWebClient( WebClient o )
        {
            this.WebClient = o;
        }

        public WebClient Object
        {
            get
            {
                return this.WebClient;
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The null check lets Dispose run even after WebClient was set to null through its
                // public setter.
                WebClient?.Dispose();
            }
        }

        public ICredentials Credentials
        {
            get
            {
                return WebClient.Credentials;
            }
            set
            {
                WebClient.Credentials = value;
            }
        }

        public void DownloadFile( string address, string fileName )
        {
            WebClient.DownloadFile( address, fileName );
        }

        public static readonly System.Func<IfIWorkWebClient> CreateInstance = () => new IWorkWebClient( new WebClient() );
    }
}
