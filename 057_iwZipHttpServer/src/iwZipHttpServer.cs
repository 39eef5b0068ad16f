/*
 * Runs a local HTTP server on its own thread. Construction fixes the port and starts a thread that
 * registers the listener prefix and then loops, taking one request at a time. Each request path,
 * minus its leading slash, goes to the first response handler that claims it; if none does, the
 * request gets a 404. Handlers that raise Request events are wired to the server's own Request
 * event at construction and unwired on dispose. A server built for a single call ends its loop
 * after the first processed request.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.Threading;

namespace iwZipHttpServer
{
    public class iwZipHttpServer: IHttpServer, IHttpServerNotify
    {

        #region Members
        /// <summary>
        /// Order matters: Process asks the handlers in array order, and the first to claim a path
        /// wins; the default constructor puts the REST or drive handler first and the cache handler
        /// last.
        /// </summary>
        private readonly IResponseHandler[] ResponseHandlers;
        private Thread _serverThread;
        private IHttpListener _listener;

        /// <summary>
        /// Combined with the port to form both baseUrl and the listener prefix; only the
        /// constructor that takes an address replaces it.
        /// </summary>
        private readonly string _address = @"http://localhost";

        private int _port;
        
        public int Port
        {
            get
            {
                return _port;
            }
            private set 
            {
                _port = value;
            }
        }

        public string baseUrl => _address + ":" + _port.ToString();

        /// <summary>
        /// Volatile because Stop and Dispose write it on caller threads, the listen thread writes
        /// it after a single call, and the loop reads it on the listen thread.
        /// </summary>
        private volatile bool running;

        #endregion
        #region Constructor / Destructor

        public iwZipHttpServer()
        {
            // The handler array has to exist before notifications are wired, and the listener has
            // to exist before Initialize starts the thread that uses it.
            ResponseHandlers = new IResponseHandler[]{ GetRestResponseHandler(), new iwZipResponseHandler(), new iwUserPhotoHandler(), new iwCacheResponseHandler() };
            InitializeNotification();

            _listener = new WNetHttpListener();
            InitializeAnyPort();
        }


        public iwZipHttpServer(IResponseHandler[] handlers, int port, bool shut_down_after_call = false)
        {
            ResponseHandlers = handlers;
            InitializeNotification();

            _listener = new WNetHttpListener();
            // Set before Initialize, because the thread started there reads it after each request.
            shut_down_after_one_call = shut_down_after_call;
            Initialize(port);
        }

        /// <param name="address">It is supposed to be in form: http://host.example or http://203.0.113.23 </param>
        /// <param name="port">It is supposed to be in range 1...65535. In current method there is no control of port range.</param>
        public iwZipHttpServer(IResponseHandler[] handlers, IHttpListener listener, string address, int port, bool shut_down_after_call = false)
        {
            ResponseHandlers = handlers;
            InitializeNotification();

            // A null listener falls back to the default implementation.
            _listener = listener ?? new WNetHttpListener();
            shut_down_after_one_call = shut_down_after_call;
            _address = address;
            Initialize(port);
        }

        IResponseHandler GetRestResponseHandler()
        {
            // Options is read only here, at construction, so the chosen handler stays in place for
            // the server's whole life.
            if (Options.UsedaldaTiaDriveForStorage)
                return new iwDriveResponseHandler();

            return new iwRESTResponseHandlerV2();
        }

        void InitializeAnyPort()
        {
            // Binding port 0 on loopback lets the operating system pick a free port; the socket is
            // stopped right away, and only the port number is kept and passed to Initialize.
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            var p = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            Initialize(p);
        }

        ~iwZipHttpServer()
        {
            if (running)
            {
                Stop();
            }
            Dispose(!_disposed);
        }

        #endregion
        #region Client API
        /// <summary>
        /// Clearing the flag first means the listen loop ends at its next check instead of
        /// continuing to take requests.
        /// </summary>
        public void Stop()
        {
            running = false;
            _listener.Stop();
        }

        #endregion


        private void Listen()
        {
            Log.TraceEnter();

            _listener.PrefixesAdd(string.Format(_address + ":{0}/", _port.ToString()));

            try
            {
                // A failed start is logged and ends the thread without entering the loop.
                _listener.Start();
            }
            catch (Exception e)
            {
                Log.Error("iwZipHttpServer listener start failure", e);
                Log.TraceExit();
                return;
            }

            // Exceptions from getting or processing a request are logged, and the loop keeps going
            // for as long as running stays set.
            while (running)
            {
                try
                {
                    if (_listener.IsListening)
                    {
                        var context = _listener.GetContext();

                        Log.Debug("Request: " + context.Request.Url.AbsoluteUri);

                        Process(context);

                        // A single-use server ends after the first request that Process completes
                        // without an exception, whether or not a handler claimed it.
                        if (shut_down_after_one_call)
                        {
                            running = false;
                        }
                    }
                }
                catch (ThreadAbortException ae)
                {
                    Log.Error("ThreadAbortException", ae);
                }
                catch (Exception e)
                {
                    Log.Error("iwZipHttpServer.HttpListener Error", e);
                }
            }
            Log.TraceExit();
        }

        private void Process(IHttpListenerContext context)
        {
            string file = context.Request.Url.AbsolutePath;
            bool handeled = false;

            // AbsolutePath starts with '/', so /photo/1 becomes photo/1, and the root path becomes
            // an empty string.
            file = file.Substring(1);

            foreach (var h in ResponseHandlers)
            {
                if (h.IsHandledCall(file))
                {
                    h.ProcessRequest(file, context);
                    handeled = true;
                    break;
                }
            }

            if (!handeled)
            {
                Log.Debug("Unhandled http call: " + file);
                // Closing the output stream sends the 404 with an empty body.
                context.Response.StatusCode = 404;
                context.Response.OutputStream.Close();
            }
        }

        private void Initialize(int port)
        {
            // Stored before the thread starts, because Listen reads it to build the prefix.
            _port = port;
            
            // Each constructor runs this once on a fresh instance, so a new thread is created here
            // and started.
            _serverThread = GetNewThread(new ThreadStart(Listen));
            if (_serverThread != null)
            {
                // Set before the thread starts so that the loop sees it as true on its first
                // check.
                running = true;
                _serverThread.Start();
            }
        }

        public bool IsRunning => running;

        private Thread GetNewThread(ThreadStart c)
        {
            if (_serverThread != null)
            {
                return _serverThread;
            }

            return new Thread(c);
        }

        #region IDispose

        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each handler is unsubscribed from Notify_Request before it is disposed; unsubscribe and
        /// close failures are swallowed, so every remaining handler and the listener still get
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed & disposing)
            {
                if (running)
                {
                    Stop();
                }

                foreach (IResponseHandler h in ResponseHandlers)
                {
                    try
                    {
                        if (h is IResponseHandlerNotify)
                            ((IResponseHandlerNotify)h).Request -= Notify_Request;
                    }
                    catch
                    {
                        // we don't realy wants to have exception in dispose
                    }

                    TryDispose(h);
                }

                try
                {
                    _listener?.Close();
                }
                catch
                {
                    // we don't realy wants to have exception in dispose
                }
                TryDispose(_listener);
                _listener = null;


                _serverThread = null;

                _disposed = true;
            }
        }

        /// <summary>
        /// Objects that do not implement IDisposable are skipped; a failing Dispose is logged and
        /// not rethrown.
        /// </summary>
        private void TryDispose(Object obj)
        {
            try
            {
                if (obj != null)
                {
                    (obj as IDisposable)?.Dispose();
                    obj = null;
                }
            }
            catch (Exception ex)
            {
                daldaTia.iwObjects.WProdCloudLog.PublishException(ExceptionType.Error, ex, "iwZipHttpServer::TryDispose");
            }
        }

        #endregion

        #region Notify
        public event WHttpServerRequestEventHandler Request;

        /// <summary>
        /// Only handlers that implement IResponseHandlerNotify are subscribed, and Dispose
        /// unsubscribes the same set.
        /// </summary>
        private void InitializeNotification()
        {
            foreach (IResponseHandler h in ResponseHandlers)
            {
                var notify = h as IResponseHandlerNotify;
                if (notify != null)
                {
                    notify.Request += Notify_Request;
                }
            }
        }

        private void Notify_Request(object sender, WHttpServerRequestEventArgs e)
        {
            // Passes the original sender along, so subscribers see the handler, not the server, as
            // the source.
            Request?.Invoke(sender, e);
        }

        #endregion
        /// <summary>
        /// Read by the listen loop after each request; it is false for the default constructor,
        /// which never sets it.
        /// </summary>
        private readonly bool shut_down_after_one_call;
    }

    /// <summary>
    /// Implemented by the server so that outside subscribers can receive the requests its handlers
    /// report.
    /// </summary>
    public interface IHttpServerNotify
    {
        event WHttpServerRequestEventHandler Request;
    }
}
