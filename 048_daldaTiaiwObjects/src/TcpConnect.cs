using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace daldaTia.iwObjects {

    /// <summary>
    /// Tests reachability with one HTTP request and signals m_waitEvent when done, whether the
    /// request succeeded or failed.
    /// </summary>
    public class TcpConnect : IDisposable {

        public AutoResetEvent m_waitEvent; // a timer event
        public bool m_connected { get; private set; } // holds the result

        public string m_url { get; set; }

        private const int DEFAULT_TIMEOUT = 30000;
        public int m_port { get; set; } = 80;
        public int Timeout { get; set; } = DEFAULT_TIMEOUT;

        public TimeSpan CallElapsedTime { get; private set; } = new TimeSpan(0);

        public TcpConnect() {
            m_waitEvent = new AutoResetEvent(false);
        }
        public bool TimedOut { get; private set; }
        /// Attempt to connect to the url
        public void DoConnectionTest() {
            // Reset first so a failed or skipped attempt reports not connected.
            m_connected = false;

            // IMPORTANT NOTE: When this function is incomplete the caller could
            // dispose this object and m_waitEvent could be null by the time
            // SetEvent is called.  That is why we dispose in Dispose(bool)
            // using m_lock, and SetEvent also locks around the call to Set.
            Log.Info("use webrequest to test network");
            try {
                if(!String.IsNullOrEmpty(m_url)) {
                    // A 1-second DNS refresh lets an address that failed earlier resolve again
                    // after network changes.
                    ServicePointManager.DnsRefreshTimeout = 1000; // Attempt to fix an issue where a previously unavailable address would remain unavailable in the event of network adapter changes.
                    ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();

                    string url = GetPingUrl(m_url);
                    HttpWebRequest objWebReq;
                    objWebReq = (HttpWebRequest)WebRequest.Create(url);
                    Log.Info("WebRequest is created. url is " + m_url);
                    objWebReq.Proxy = imWebRequest.GetSystemWebProxy();

                    // Redirects are not followed. Any non-error response counts as reachable.
                    objWebReq.AllowAutoRedirect = false;
                    objWebReq.Timeout = Timeout;
                    try {
                        objWebReq.ServicePoint.Expect100Continue = false;
                    }
                    catch {
                        // May appear? Anyway HttpWebRequest.ServicePoint.Expect100Continue false in the code above is meant to improve performance and avoid extra call
                    }

                    TimedOut = false;

                    DateTime startTime = System.DateTime.Now;
                    // GetResponse throws on 4xx and 5xx status codes, so those count as
                    // unreachable.
                    using(HttpWebResponse objHwRes = (HttpWebResponse)objWebReq.GetResponse()) {
                        CallElapsedTime = System.DateTime.Now - startTime;

                        Log.Info($"After request getresponse:: reachable: {url}, status: {objHwRes.StatusCode}");
                        m_connected = true;
                    }
                    
                }
            }
            catch(Exception ex) {
                WebException we = ex as WebException;
                if(we != null && we.Response != null) {
                    we.Response.Close();
                }
                // Only a WebException with Timeout status sets TimedOut. Other failures leave it
                // false.
                if(we != null && we.Status == System.Net.WebExceptionStatus.Timeout) {
                    TimedOut = true;
                }
            }

            // Signals even after failure so a waiting caller is never left blocked.
            SetEvent();

            if (!m_connected)
                Log.Info("not reachable: " + m_url);

}

        private string GetPingUrl(string m_url) {

            if(String.IsNullOrEmpty(m_url)) {
                Debug.Assert(false);
            }

            return m_url;
        }

        /// <summary>
        /// Locked against Dispose so Set is never called on a disposed event.
        /// </summary>
        public void SetEvent() {
            lock(m_lock) {
                if(m_waitEvent != null) {
                    m_waitEvent.Set();
                }
            }
        }

        public object m_lock = new object();

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool bDisposed = false;

        protected virtual void Dispose(bool bDisposing) {
            if(!bDisposed & bDisposing) {
                lock(m_lock) {
                    m_waitEvent.Dispose();
                    m_waitEvent = null;
                }

                bDisposed = true;
            }
        }
    }


}
