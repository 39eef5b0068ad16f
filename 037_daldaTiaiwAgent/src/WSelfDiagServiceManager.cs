/*
 * Periodically checks two local HTTP servers and asks one to restart its server when its check
 * fails. A background loop started by Start probes the agent web service on port 17871 first; only
 * when that passes is the port it reports probed for the iwl-background server. A failed first
 * check sends a custom control command to a Windows service, and a failed second check sends an
 * IPC restart request. Start and Stop coordinate with the loop through two auto-reset events: one
 * asks it to stop, the other signals that it has exited.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;


using daldaTia.Common.Properties;
using daldaTia.Utilities;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwObjects;
using Microsoft.Win32;

using System.Runtime.Serialization;

namespace daldaTia.iwAgent
{
    public class WSelfDiagServiceManager : WServiceManager
    {
        public const string AGENT_WEB_SERVICE_PING_REQUEST_UNSECURED
             = "http://127.0.0.1:17871/ping";

        /// <summary>
        /// {0} is filled with the port the agent web service reports in its ping reply.
        /// </summary>
        public const string IWLBACKGROUND_PING_REQUEST_UNSECURED
             = "http://127.0.0.1:{0}/ping";

        /// <summary>
        /// Inclusive bounds for the reported port; 17871 fails the check, 18000 passes.
        /// </summary>
        private const int MIN_LISTENING_PORT = 17872;
        private const int MAX_LISTENING_PORT = 22871;

        // 127.0.0.1 in network byte order
        private const uint LOOPBACK_ADDRESS = 0x0100007F;

        /// <summary>
        /// Windows reserves service control codes below 128, so custom commands sent with
        /// ServiceController.ExecuteCommand start at 128.
        /// </summary>
        private enum AgentWebServiceCustomCommands
        {
            RestartHttpServer = 128 + 0x01, // 129
        }

        /// <summary>
        /// Ping reply JSON shape: {"data":{"response":...,"port":...,"scheme":...}}, filled by
        /// deserialization through the DataMember names.
        /// </summary>
        [DataContract]
        public class PingResponse
        {
            [DataMember(Name = "data")] public PingResponseData Data { get; protected set; }
        }

        [DataContract]
        public class PingResponseData
        {
            [DataMember(Name = "response")] public string Response { get; protected set; }
            [DataMember(Name = "port")] public int Port { get; protected set; }
            [DataMember(Name = "scheme")] public string Scheme { get; protected set; }
        }

        /// <summary>
        /// Set by Stop to end the loop; auto-reset, so one Set is consumed by the single
        /// WaitForStop call that sees it.
        /// </summary>
        protected AutoResetEvent _stopHandle = null;
        /// <summary>
        /// Set by MonitorProc on exit so Stop can wait for the loop to finish.
        /// </summary>
        protected AutoResetEvent _exitHandle = null;

        protected TcpPortSniffer PortSniffer { get; set; }
        /// <summary>
        /// Delay between checks, passed to WaitOne and so read as milliseconds.
        /// </summary>
        protected int SelfDiagInterval { get; set; }

        public WSelfDiagServiceManager()
        {
            Name = "self diagnosis service manager";

            _stopHandle = new AutoResetEvent(false);
            _exitHandle = new AutoResetEvent(false);

            PortSniffer = new TcpPortSniffer();
            SelfDiagInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.SelfDiagServiceManager);

            // SecurityProtocol is a process-wide static, so this also affects other HTTP
            // connections in the process.
            System.Net.ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
        }

        public override bool IsFeatureEnabled
        {
            get
            {
                // Read fresh from the current user's registry on every access; a missing value
                // falls back to "1".
                RegistryHandler.GetStringValue(Registry.CurrentUser, "Software\\daldaTia\\Work\\10.0\\Client\\", "EnableAgentSelfDiag", "1").ToBoolean(out bool enableAgentSelfDiag);
                return enableAgentSelfDiag;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Handles are released only on an explicit dispose; base.Dispose runs on every call,
        /// including repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _exitHandle.Dispose();
                    _stopHandle.Dispose();

                    _exitHandle = null;
                    _stopHandle = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Returns at once while the loop runs on a thread-pool task; Running becomes true even if
        /// the loop later fails, because StartMonitor swallows every exception.
        /// </summary>
        public override bool Start()
        {
            Log.TraceEnter();

            if (!Running)
            {
                // StartMonitor resets both events before its first await, so they are cleared
                // before Running is set; the task is discarded.
                _ = StartMonitor();
                Running = true;
            }

            Log.TraceExit(Running.ToString());

            return Running;
        }

        private async Task StartMonitor()
        {
            try
            {
                // Clears stop or exit signals left over from an earlier Stop, so the new loop does
                // not end on its first wait.
                _stopHandle.Reset();
                _exitHandle.Reset();

                await Task.Run(() => MonitorProc(SelfDiagInterval));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true once Running is cleared, even when the loop has not exited within the wait.
        /// </summary>
        public override bool Stop()
        {
            Log.TraceEnter();

            if (Running)
            {
                _stopHandle.Set();
                // The loop only notices the stop at a WaitForStop call, so a check in progress,
                // such as a ping that may take up to 100 seconds, can outlast this 5000 ms
                // timeout.
                _exitHandle.WaitOne(5000);
                Running = false;
            }

            Log.TraceExit((!Running).ToString());

            return !Running;
        }

        /// <summary>
        /// Each pass waits interval ms, checks the agent web service and, only if it passes, the
        /// iwl-background server on the reported port; a failed check triggers the matching restart
        /// request.
        /// </summary>
        protected virtual void MonitorProc(int interval)
        {
            Log.TraceEnter();

            try
            {
                while (!WaitForStop(interval))
                {
                    try
                    {
                        bool agentWebServiceStatus = AgentWebServiceDiag(out int portHttpServer);

                        // A 1 ms poll after the slow diagnostic lets a stop requested meanwhile
                        // skip the restart step.
                        if (WaitForStop(1))
                            break;

                        if (!agentWebServiceStatus)
                        {
                            AgentWebServiceHttpServerRestart();
                        }

                        else
                        {
                            // portHttpServer is valid only here, since AgentWebServiceDiag sets a
                            // range-checked port only when it returns true.
                            bool iwlBackgroundStatus = IwlBackgroundDiag(portHttpServer);

                            if (WaitForStop(1))
                                break;

                            if (!iwlBackgroundStatus)
                                IwlBackgroundHttpServerRestart();
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors in one pass are logged and the loop goes on with the next pass.
                        WProdCloudLog.PublishException(ExceptionType.Unexpected, e, nameof(MonitorProc));
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unexpected, e, nameof(MonitorProc));
            }
            finally
            {
                // Signals exit even after an exception, so the WaitOne in Stop is released.
                _exitHandle.Set();
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Send's outcome is not checked; exceptions are logged and swallowed.
        /// </summary>
        private void IwlBackgroundHttpServerRestart()
        {
            Log.TraceEnter();

            try
            {
                Log.Info("Notify iwl-bakcground to restart http server");

                var request = new WIPCRestartHttpServerRequest();

                WIPCClient<WIPCRestartHttpServerRequest>.Send("daldaTia Work background service pipe", request);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unexpected, e, nameof(IwlBackgroundHttpServerRestart));
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Only a running iwAgentWebService gets the custom command; otherwise an error is logged
        /// and nothing is restarted.
        /// </summary>
        private void AgentWebServiceHttpServerRestart()
        {
            Log.TraceEnter();

            try
            {
                var serviceName = "iwAgentWebService";

                var service = new System.ServiceProcess.ServiceController(serviceName);

                if (service.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    Log.Info("Notify work agent web service to restart http server");

                    service.ExecuteCommand((int)AgentWebServiceCustomCommands.RestartHttpServer);
                }
                else
                {
                    Log.Error("Work agent web service is not running");
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unexpected, e, nameof(AgentWebServiceHttpServerRestart));
            }

            Log.TraceExit();
        }

        protected virtual bool IwlBackgroundDiag(int portHttpServer)
        {
            Log.TraceEnter();

            bool retCode = false;

            try
            {
                int pidListeningProcess = PortSniffer.GetListeningProcOnPort(portHttpServer, LOOPBACK_ADDRESS);

                // A pid of 0 is taken as no listener on the port.
                if (pidListeningProcess == 0)
                {
                    Log.Error(string.Format("iwl-background http server error encountered (not listening on port {0})", portHttpServer));

                    Log.TraceExit();

                    return false;
                }

                var pid = IWorkProcess.GetProcessById(pidListeningProcess);

                Log.Debug(string.Format("detected listening process '{0}' [pid: {1}] on port {2}", pid.ProcessName, pidListeningProcess, portHttpServer));

                var pingResponseData = ExecPingRequest(string.Format(IWLBACKGROUND_PING_REQUEST_UNSECURED, portHttpServer));

                // A null result from ExecPingRequest, an empty Response or anything other than OK
                // fails the check.
                if (string.IsNullOrEmpty(pingResponseData?.Response) || !pingResponseData.Response.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
                {
                    Log.Error("iwl-background http server error encountered (ping request failed)");

                    Log.TraceExit();

                    return false;
                }

                retCode = true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unexpected, e, nameof(IwlBackgroundDiag));
            }

            Log.TraceExit();

            return retCode;
        }

        /// <summary>
        /// Validates the agent web service and extracts its reported port; portHttpServer stays 0
        /// on every failure path. Example: {"data":{"response":"ok","scheme":"HTTP","port":18000}}
        /// passes and yields 18000, while port 17871 or scheme https fails.
        /// </summary>
        protected virtual bool AgentWebServiceDiag(out int portHttpServer)
        {
            Log.TraceEnter();

            bool retCode = false;
            portHttpServer = 0;

            try
            {
                int pidListeningProcess = PortSniffer.GetListeningProcOnPort(17871, LOOPBACK_ADDRESS);

                if (pidListeningProcess == 0)
                {
                    Log.Error("Work agent web service error encountered (not listening on port 17871)");

                    Log.TraceExit();

                    return false;
                }

                var pid = IWorkProcess.GetProcessById(pidListeningProcess);

                Log.Debug(string.Format("detected listening process '{0}' [pid: {1}] on port 17871", pid.ProcessName, pidListeningProcess));

                var pingResponseData = ExecPingRequest(AGENT_WEB_SERVICE_PING_REQUEST_UNSECURED);

                if (string.IsNullOrEmpty(pingResponseData?.Response) || !pingResponseData.Response.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
                {
                    Log.Error("Work agent web service error encountered (ping request failed)");

                    Log.TraceExit();

                    return false;
                }

                // The reported scheme must be http, compared case-insensitively, matching the
                // unsecured URLs used for the pings.
                if (string.IsNullOrEmpty(pingResponseData.Scheme) || !pingResponseData.Scheme.Equals("http", StringComparison.InvariantCultureIgnoreCase))
                {
                    Log.Error("Work agent web service error encountered (mismatched scheme in ping response)");

                    Log.TraceExit();

                    return false;
                }

                if (pingResponseData.Port < MIN_LISTENING_PORT || pingResponseData.Port > MAX_LISTENING_PORT)
                {
                    Log.Error("Work agent web service error encountered (port in ping response is out of range)");

                    Log.TraceExit();

                    return false;
                }

                portHttpServer = pingResponseData.Port;

                Log.Debug(string.Format("detected Work agent http server listening port {0}", portHttpServer));

                retCode = true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unexpected, e, nameof(AgentWebServiceDiag));
            }

            Log.TraceExit();

            return retCode;
        }

        /// <summary>
        /// Returns the reply's data object, or null when no data could be obtained; request errors
        /// are logged inside the task and parse exceptions by the outer catch.
        /// </summary>
        protected virtual PingResponseData ExecPingRequest(string url)
        {
            string response;

            PingResponseData PingResponseData = null;

            try
            {
                Log.Debug("send out ping request - " + url);

                response = string.Empty;

                // Task.Run with an async lambda returns a task that completes with the HTTP call,
                // so Wait covers the whole request; the lambda catches its own errors and leaves
                // response empty.
                if (!Task.Run(async () =>
                {
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            response = await client.GetStringAsync(url);
                        }
                    }
                    catch (HttpRequestException httpEx)
                    {
                        Log.Info(httpEx?.InnerException?.Message);

                        WProdCloudLog.PublishException(ExceptionType.Unexpected, httpEx, "HttpRequestException HttpClient.GetStringAsync");
                    }
                    catch (Exception e)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Unexpected, e, "HttpClient.GetStringAsync");
                    }

                }).Wait(100 * 1000))
                {
                    // After the 100 s timeout the request keeps running, and parsing proceeds with
                    // whatever response holds then, normally still empty.
                    Log.Warn("Ping request timed out - " + url);
                }

                // Whether FromJsonString returns null or throws for an empty or bad body, this
                // method ends up returning null.
                PingResponse pingResponse = WJsonConvert.FromJsonString<PingResponse>(response);

                PingResponseData = pingResponse?.Data;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unexpected, e, "PingRequestDiag");
            }

            return PingResponseData;
        }

        /// <summary>
        /// Blocks up to interval ms; true means Stop signalled, and this wait clears the auto-reset
        /// event.
        /// </summary>
        protected virtual bool WaitForStop(int interval)
        {
            return _stopHandle.WaitOne(interval);
        }
    }

    
}
