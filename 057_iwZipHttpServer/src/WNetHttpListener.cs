/*
 * Adapter that exposes a System.Net.HttpListener through IHttpListener, wrapping each request in a
 * WNetHttpListenerContext. The constructor tries to set short server-side timeouts, and Dispose
 * closes the listener.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
	public class WNetHttpListener : IHttpListener, IDisposable
    {
		public WNetHttpListener()
        {
			_listener = new HttpListener();
            try
            {
                // A request may wait up to 10 seconds in the queue; header arrival, body arrival
                // and an idle connection get 3 seconds each. Where the timeout manager is not
                // implemented, the exception is caught and the listener's own defaults stay in
                // effect.
                _listener.TimeoutManager.RequestQueue = new TimeSpan(0, 0, 10);
                _listener.TimeoutManager.HeaderWait = new TimeSpan(0, 0, 3);
                _listener.TimeoutManager.EntityBody = new TimeSpan(0, 0, 3);
                _listener.TimeoutManager.IdleConnection = new TimeSpan(0, 0, 3);
            }
            catch (NotImplementedException)
            {
                // Mono's HttpListener has no timeout manager (an HTTP.sys feature): its defaults apply.
            }
        }

        public void PrefixesAdd(string value)
        {
			_listener.Prefixes.Add(value);
		}
        
        public void Start()
        {
			_listener.Start();
		}

        public void Stop()
        {
			_listener.Stop();
		}

        public void Close()
        {
			_listener.Close();
		}

        public void Dispose()
        {
			// Close releases the listener; the null check turns a second Dispose into a no-op.
			if (_listener != null)
				_listener.Close();
			_listener = null;
		}

    public IHttpListenerContext GetContext()
    {
      // Blocks until a request arrives and wraps the raw context for the handlers.
      return new WNetHttpListenerContext(_listener.GetContext());
    }

    public bool IsListening
        {
            get { return _listener.IsListening; }
        }

		private HttpListener	_listener;
	}
}
