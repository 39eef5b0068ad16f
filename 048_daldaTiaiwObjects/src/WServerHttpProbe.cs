/*
 * Probes an absolute URL with a single HTTP request and reports whether any response came back.
 * The request races a default-gateway check so that an offline machine gets an answer quickly.
 * Instances are built through the replaceable CreateInstance delegate because the constructor is
 * protected.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;

namespace daldaTia.iwObjects
{
    public class WServerHttpProbe : WServerProbeBase, IWServerProbe
    {
        private const int DEFAULT_TIMEOUT = 30000;

        public IWOptions WOptions { protected get; set; }
        private string Url { get; set; }

        /// <summary>
        /// Returns true only if GetResponse completed without throwing. Redirects are not followed,
        /// so a 3xx answer still counts as reachable. A thrown error status such as 404, or any
        /// other failure, is logged and yields false.
        /// </summary>
        public bool Execute()
        {
            Log.TraceEnter();
            Stopwatch timer = new Stopwatch();
            timer.Start();
            bool ret = false;
            try
            {
                bool gatewayAvailable = true;
                var gatewayTask = Task.Run(() => 
                {
                    gatewayAvailable = IsGatewayAvailable();
                });

                var requestTask = Task.Run(() =>
                {
                    try
                    {
                        // ServicePointManager.SecurityProtocol is process-wide, so this assignment
                        // affects every later request in the process, not only this probe.
                        System.Net.ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
                        var req = (HttpWebRequest)WebRequest.Create(Url);
                        Log.Info("WebRequest is created, url is " + Url);
                        req.Proxy = imWebRequest.GetSystemWebProxy();
                        req.AllowAutoRedirect = false;

                        // Get the response.
                        req.Timeout = DEFAULT_TIMEOUT;
                        req.ServicePoint.Expect100Continue = false;
                        Log.Info("Before request getresponse");
                        using (var resp = (HttpWebResponse)req.GetResponse())
                        {
                            Log.Info(string.Format("After request getresponse:: reachable: {0}, status: {1}", Url, resp.StatusCode));
                            ret = true;
                        }
                    }
                    catch (WebException ex)
                    {
                        Log.Debug(ex.Message + ", status: " + ((ex.Response as HttpWebResponse)?.StatusCode.ToString() ?? ex.Status.ToString()));
                        // Closing the error response releases its connection.
                        ex.Response?.Close();
                    }
                    catch (Exception e)
                    {
                        Log.Debug(e.Message);
                    }
                });

                // WaitAny returns 0 when the gateway check finishes first. In that case the method
                // waits for the request's outcome if a gateway exists, and otherwise returns false
                // without waiting. If the request finishes first (index 1), ret already holds its
                // final value.
                if (Task.WaitAny(gatewayTask, requestTask) == 0 && gatewayAvailable)
                {
                    requestTask.Wait();
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "Execute");
            }

            timer.Stop();
            Log.Info($"operation completed in {timer.ElapsedMilliseconds} ms");

            Log.TraceExit(string.Empty + ret);

            return ret;
        }

        protected WServerHttpProbe(string url)
        {
            if (! Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("expect well formed absolute uri");
            }

            Url = url;
        }

        public static Func<string, IWServerProbe> CreateInstance = new Func<string, IWServerProbe>(url => 
        {
            return new WServerHttpProbe(url);
        });
    }
}
