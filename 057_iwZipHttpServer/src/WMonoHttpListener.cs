/*
 * Adapter that exposes a System.Net.HttpListener through IHttpListener by passing each call
 * straight through. Each accepted request is wrapped in a WMonoHttpListenerContext, so handlers
 * only ever see the interface types.
 */
using System.Net;
using System;
using System.Diagnostics.CodeAnalysis;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
	public class WMonoHttpListener : IHttpListener, IDisposable
    {
		public WMonoHttpListener()
        {
			_listener = new HttpListener();
		}

        public void PrefixesAdd(string value)
        {
			_listener.Prefixes.Add(value);
		}
        
        public void Start()
        {
            daldaTia.Utilities.Log.TraceEnter();

            _listener.Start();

            daldaTia.Utilities.Log.TraceExit();
		}

        public void Stop()
        {
			_listener.Stop();
		}

        public void Close()
        {
			_listener.Close();
		}

        public IHttpListenerContext GetContext()
        {
            daldaTia.Utilities.Log.Debug("calling _listener.GetContext()");
            // Blocks until a request arrives, then wraps the raw listener context.
            return new WMonoHttpListenerContext(_listener.GetContext());
		}

        public bool IsListening
        {
            get { return _listener.IsListening; }
        }

        public void Dispose()
        {
            ((IDisposable)_listener)?.Dispose();
			// The field is cleared, so this instance must not be used after Dispose.
			_listener = null;
		}

		private HttpListener	_listener;
	}
}
