/*
 * Hosts a loopback HTTP server for link and REST SDK requests and keeps it alive with a background
 * monitor. Start brings up the HTTP server on a free port from the configured range, runs
 * MonitorProc on a pool thread and starts the IPC pipe server. Stop reverses this and waits up to
 * five seconds for the monitor to exit. The monitor wakes on a timer, or early when an IPC restart
 * request sets _queuedHandle. It restarts the server when options changed, the port is no longer
 * held, or an external request arrives outside the cooldown.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.iwObjects;
using iwZipHttpServer;
using daldaTia.Utilities;

namespace daldaTia.iwlBackground
{
	public interface ILinkService
	{
		bool ExecuteLink(EWorkLinkType linkType, IWInterfaces.IWContextItems context);

		bool CheckExecutionStatus(IWInterfaces.IWContextItems context);
	}
	
	public enum EWorkLinkType
	{
		None,
		Iwl,
		PostIwl
	}

	public class WWebClientServiceManager : WServiceManager
	{
		/// <summary>
		/// The monitor starts with the 5-second quick interval and switches to this one after the
		/// first check that needs no restart.
		/// </summary>
		private const int PROBE_INTERVAL_IN_SECONDS = 300;
		private const int QUICK_PROBE_INTERVAL_IN_SECONDS = 5;
		private const string LISTENING_ADDRESS_UNSECURED = "http://127.0.0.1";
		/// <summary>
		/// Minimum number of seconds between the last restart and one triggered over IPC; option
		/// changes and a lost port ignore this limit.
		/// </summary>
		private const int HTTP_SERVER_RESTART_THRESHOLD = 600;

		protected IHttpServer HttpServer { get; set; }

		/// <summary>
		/// _stopHandle ends the monitor loop, _exitHandle is set by the monitor as it leaves, and
		/// _queuedHandle wakes the loop early for an IPC restart request.
		/// </summary>
		protected AutoResetEvent _stopHandle;
		protected AutoResetEvent _exitHandle;
		protected AutoResetEvent _queuedHandle;
		protected TcpPortSniffer PortSniffer { get; set; }
		protected int ListeningPort { get; set; }
		/// <summary>
		/// Guards HttpServerRestartRequired and LastHttpServerRestart, which both the IPC thread
		/// and the monitor thread touch.
		/// </summary>
		private readonly object _lock = new object();
		private WWebClientServiceOptions ServiceOptions { get; set; }
		private ILinkService LinkService { get; set; }
		private IRestSdkService RestSdkService { get; set; }
		private WIPCServer Server { get; set; }
		protected DateTime LastHttpServerRestart { get; set; }= DateTime.MinValue;
		protected bool HttpServerRestartRequired { get; set; } = false;

		public WWebClientServiceManager()
		{
			Name = "web client service manager";
			Server = new WIPCServer("daldaTia Work background service pipe");
			Server.ReceivedMessage += Server_ReceivedMessage;
			_stopHandle = new AutoResetEvent(false);
			_exitHandle = new AutoResetEvent(false);
			_queuedHandle = new AutoResetEvent(false);
			PortSniffer = new TcpPortSniffer();
			ListeningPort = 0;
			ServiceOptions = new WWebClientServiceOptions();
			LinkService = WLinkService.CreateInstance();
			RestSdkService = WRestSdkService.CreateInstance();
			System.Net.ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
		}

		#region IDisposable Support
		private bool disposedValue = false;

		protected override void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (HttpServer != null)
					{
						HttpServer.Dispose();
						HttpServer = null;
					}

					_queuedHandle.Dispose();
					_exitHandle.Dispose();
					_stopHandle.Dispose();
					_queuedHandle = null;
					_exitHandle = null;
					_stopHandle = null;
				}
				disposedValue = true;
			}
			base.Dispose(disposing);
		}
		#endregion

		protected void Server_ReceivedMessage(WIPCMessageBase message)
		{
			// Only restart requests are acted on; any other IPC message type is logged as an error
			// and dropped.
			if (message is WIPCRestartHttpServerRequest)
			{
				OnReceivedMessage(message as WIPCRestartHttpServerRequest);
			}
			else
			{
				Log.Error(string.Format("received un-supported message: {0}", message.TypeFullName));
			}
		}

		private void OnReceivedMessage(WIPCRestartHttpServerRequest message)
		{
			Log.Info("Received " + message.TypeFullName + " request to restart http server");
			lock (_lock)
			{
				HttpServerRestartRequired = true;
			}
			// The flag is set under the lock before signalling, so the woken monitor sees it; the
			// restart itself runs on the monitor thread.
			_queuedHandle.Set();
		}

		public override bool Start()
		{
			Log.TraceEnter();
			if (!Running)
			{
				StartHttpServer();
				//http server first. In case of reg option change, http server will be restarted during monitoring, while browser is waiting for response. And we don't want to show error to browser.
				StartMonitor();
				Server.Start();
				Running = true;
			}
			Log.TraceExit($"{Running}");
			return Running;
		}

		/// <summary>
		/// Resets all three handles so signals left over from an earlier run neither stop nor wake
		/// the new loop. Start does not await this method, so it continues once MonitorProc is
		/// queued.
		/// </summary>
		private async Task StartMonitor()
		{
			try
			{
				_stopHandle.Reset();
				_exitHandle.Reset();
				_queuedHandle.Reset();
				await Task.Run(() => MonitorProc(PROBE_INTERVAL_IN_SECONDS));
			}
			catch
			{
			}
		}

		protected virtual void StartHttpServer()
		{
			PrepareRunningContext();

			HttpServer = HttpServerFactory.GetInstance(HttpServerType.Zip, ListeningAddress, ListeningPort);
			Log.Debug($"started iwZipHttpServer on port {ListeningPort}", 0);
			// Requests reach this class only through IHttpServerNotify; StopHttpServer detaches
			// the handler, so a replaced server stops calling in.
			if (HttpServer is IHttpServerNotify httpServerNotify)
			{
				httpServerNotify.Request += HttpServerNotify_Request;
			}
			RestrictHttpServerOrigins();
		}

		private void HttpServerNotify_Request(object sender, WHttpServerRequestEventArgs e)
		{
			// Each case sets Handled from the service result, and unknown request types leave
			// Handled unchanged. An args object of the wrong type casts to null, which Execute
			// rejects with ArgumentNullException.
			switch (e.RequestType)
			{
				case EHttpServerRequest.Iwl:
					e.Handled = LinkService.ExecuteLink(EWorkLinkType.Iwl, (e as WHttpServerIwlRequestEventArgs)?.Context);
					return;
				case EHttpServerRequest.PostIwl:
					e.Handled = LinkService.ExecuteLink(EWorkLinkType.PostIwl, (e as WHttpServerIwlRequestEventArgs)?.Context);
					return;
				case EHttpServerRequest.IwlIsRun:
					e.Handled = LinkService.CheckExecutionStatus((e as WHttpServerIwlRequestEventArgs)?.Context);
					return;
				case EHttpServerRequest.RestSdk:
					e.Handled = RestSdkService.Execute(e as WHttpServerRestSdkRequestEventArgs);
					return;
				default:
					return;
			}
		}

		private void StopHttpServer()
		{
			// Stop errors are swallowed and HttpServer is cleared regardless, so StartHttpServer
			// always begins with no server.
			try
			{
				if (HttpServer != null)
				{
					if (HttpServer is IHttpServerNotify httpServerNotify)
					{
						httpServerNotify.Request -= HttpServerNotify_Request;
					}
					HttpServer.Stop();
					HttpServer.Dispose();
				}
			}
			catch
			{
			}
			finally
			{
				HttpServer = null;
			}
		}

		protected string ListeningAddress { get { return LISTENING_ADDRESS_UNSECURED; } }

		protected virtual void RestrictHttpServerOrigins()
		{
			// Reading these option properties also refreshes the remembered values used for change
			// detection. The list is cleared and refilled, so origins removed from the options
			// stop being allowed.
			ConfigParameters.RestrictOriginsToRegisteredServers = ServiceOptions.RestrictOriginsToRegisteredServers;
			Log.Debug($"RestrictOriginsToRegisteredServers: {ConfigParameters.RestrictOriginsToRegisteredServers}", 0);
			ConfigParameters.AllowedOrigins?.Clear();

			foreach (string a in ServiceOptions.AllowedOrigins)
			{
				ConfigParameters.AllowedOrigins?.Add(a);
				Log.Debug($"allow origin: " + a, 0);
			}
		}

		protected virtual void RestartHttpServer()
		{
			StopHttpServer();
			// A failed start is published instead of thrown so the monitor loop keeps running; the
			// timestamp is recorded either way, which starts the IPC restart cooldown.
			try
			{
				StartHttpServer();
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.HttpRequestException, e, "restart iwZipHttpServer failed");
			}
			finally
			{
				lock (_lock)
				{
					LastHttpServerRestart = DateTime.Now;
				}
			}
		}

		private void PrepareRunningContext() // make sure port is available before using it
		{
			WWebClientServiceOptions.PortRange r = ServiceOptions.ListeningPortRange;
			// The range defaults to 17872-22871 when the option is absent or invalid.
			ListeningPort = PortSniffer.GetAvailablePort(r.Min, r.Max, 0x0100007F);
		}

		public override bool Stop()
		{
			Log.TraceEnter();
			if (Running)
			{
				//stop http server first. We want to let browser know the status. If stop monitor first, http server may get restart.
				StopHttpServer();
				_stopHandle.Set();
				// Waits at most 5000 ms for MonitorProc to set _exitHandle; Stop carries on even
				// if the wait times out.
				_exitHandle.WaitOne(5000);
				Server.Stop();
				Running = false;
			}
			Log.TraceExit($"{!Running}");
			return !Running;
		}

		protected void MonitorProc(int intervalInSeconds)
		{
			Log.TraceEnter();

			// With the default argument, waits are 5 s until the first check that needs no
			// restart, then 300 s.
			int interval = QUICK_PROBE_INTERVAL_IN_SECONDS * 1000;
			bool expectStablePeriod = true;
			try
			{
				// Only _stopHandle ends the loop; a timeout or a queued request runs another
				// check.
				while (!WaitForStop(interval))
				{
					try
					{
						if (ShouldRestartHttpServer())
						{
							// A 1 ms stop check just before restarting gives a pending Stop
							// priority over a fresh restart.
							if (WaitForStop(1))
							{
								break;
							}
							RestartHttpServer();
						}
						else if (expectStablePeriod)
						{
							expectStablePeriod = false;
							interval = intervalInSeconds * 1000;
							Log.Debug($"adjusted monitoring interval in service {Name} to {intervalInSeconds} seconds", 0);
						}
					}
					catch (Exception e)
					{
						WProdCloudLog.PublishException(ExceptionType.HttpRequestException, e, "MonitorProc");
					}
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.HttpRequestException, e, "MonitorProc");
			}
			finally
			{
				_exitHandle.Set();
			}
			Log.TraceExit();
		}

		protected virtual bool ShouldRestartHttpServer()
		{
			#region changes in registry settings
			// Checks run in order: option change, lost listening port, then a queued IPC request.
			if (ServiceOptions.IsThereAnyOptionChanged())
			{
				Log.Warn($"Restart http server in service {Name}, reason: setting changed");
				return true;
			}
			#endregion

			#region error encountered during last request
			if (!IsServerListening())
			{
				Log.Warn($"Restart http server in service {Name}, reason: not listening");
				return true;
			};
			#endregion

			bool restart = false;
			lock (_lock)
			{
				// The flag is cleared even when the cooldown blocks the restart, so the request is
				// dropped rather than deferred. For example, a last restart 200 s ago gives 200 >
				// 600, which is false, so no restart happens. The MinValue default lets the first
				// request through.
				if (HttpServerRestartRequired)
				{
					restart = true;
					HttpServerRestartRequired = false;
				}
			}
			if (restart)
			{
				if ((DateTime.Now - LastHttpServerRestart).TotalSeconds > HTTP_SERVER_RESTART_THRESHOLD)
				{
					Log.Warn($"Restart http server in service {Name}, reason: external request");
					return true;
				}
			}
			return false;
		}

		protected virtual bool IsServerListening()
		{
			var process = IWorkProcess.GetCurrentProcess();
			bool listening = PortSniffer.IsPortInUseByProc(process.Id, ListeningPort, 0x100007F);
			Log.Debug($"{Name} is{(listening ? "" : " not")} listening to port {ListeningPort}", 0);
			return listening;
		}

		protected virtual bool WaitForStop(int interval)
		{
			WaitHandle[] events = new WaitHandle[]
			{
				_stopHandle,
				_queuedHandle
			};
			// WaitAny returns the index of the signalled handle, so only index 0 (_stopHandle)
			// gives true; because the handles are auto-reset, this wait consumes a signalled
			// _queuedHandle.
			return (WaitHandle.WaitAny(events, interval) == 0);
		}
	}

	public class WWebClientServiceOptions
	{
		public class PortRange
		{
			public int Min { get; set; } = MIN_LISTENING_PORT;
			public int Max { get; set; } = MAX_LISTENING_PORT;

			/// <summary>
			/// Value equality on Min and Max lets a freshly read range be compared with the last
			/// one.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj == null || GetType() != obj.GetType())
				{
					return false;
				}
				PortRange range = (PortRange)obj;
				return Min == range.Min && Max == range.Max;
			}

			public override int GetHashCode()
			{
				return Min.GetHashCode() ^ Max.GetHashCode();
			}
		}

		private const int MIN_LISTENING_PORT = 17872;
		private const int MAX_LISTENING_PORT = 22871;

		private IWInterfaces.IWOptions Options { get { return WServerMgr.InstanceEx.Options; } }

		/// <summary>
		/// Each public property getter also stores its value here, so values read during
		/// StartHttpServer become the baseline for the monitor's comparison.
		/// </summary>
		private bool LastRestrictOriginsToRegisteredServers { get; set; }
		private string[] LastAllowedOrigins { get; set; } = new string[0];
		private PortRange LastListeningPortRange { get; set; } = new PortRange();

		private void Refresh()
		{
			try
			{
				LastRestrictOriginsToRegisteredServers = GetRestrictOriginsToRegisteredServers();
				LastAllowedOrigins = GetAllowedOrigins();
				LastListeningPortRange = GetListeningPortRange();
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.RegistryException, e, "Refresh");
			}
		}

		public bool RestrictOriginsToRegisteredServers
		{
			get { return LastRestrictOriginsToRegisteredServers = GetRestrictOriginsToRegisteredServers(); }
		}

		public string[] AllowedOrigins
		{
			get { return LastAllowedOrigins = GetAllowedOrigins(); }
		}

		public PortRange ListeningPortRange
		{
			get { return LastListeningPortRange = GetListeningPortRange(); }
		}

		/// <summary>
		/// Takes a snapshot of the last values, rereads all three, and returns true if any differ.
		/// Origins are compared in order, so a reordered list counts as a change.
		/// </summary>
		public bool IsThereAnyOptionChanged()
		{
			// save settings
			bool oldRestrict = LastRestrictOriginsToRegisteredServers;
			string[] oldAllowedOrigins = LastAllowedOrigins;
			PortRange oldPortRange = LastListeningPortRange;
			// fetch changes
			Refresh();
			// compare
			return (oldRestrict != LastRestrictOriginsToRegisteredServers) ||
				(!oldAllowedOrigins.SequenceEqual(LastAllowedOrigins)) ||
				!oldPortRange.Equals(LastListeningPortRange);
		}

		private bool GetRestrictOriginsToRegisteredServers()
		{
			// Only "Y", in any case, enables the restriction; the default "N" or any other value
			// disables it.
			return string.Equals(StaticMethods.WOptionsManager_GetOptionValue(Options, "workagent", "RestrictOriginsToRegisteredServers", "N"), "Y", StringComparison.InvariantCultureIgnoreCase);
		}

		private string[] GetAllowedOrigins()
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

			string strAllowedOrigins = StaticMethods.WOptionsManager_GetOptionValue(Options, "workagent", "AllowedOrigins", "");
			if (!string.IsNullOrWhiteSpace(strAllowedOrigins))
			{
				// Entries are split on commas and trimmed, and any entry that is not a well-formed
				// absolute URI is dropped.
				string[] urls = strAllowedOrigins.Split(',');
				foreach (string url in urls)
				{
					strAllowedOrigins = url.Trim();
					if (!String.IsNullOrEmpty(strAllowedOrigins) && Uri.IsWellFormedUriString(strAllowedOrigins, UriKind.Absolute))
					{
						list.Add(strAllowedOrigins);
					}
				}
			}
			return list.ToArray();
		}

		private PortRange GetListeningPortRange()
		{
			var range = new PortRange();
			string v = StaticMethods.WOptionsManager_GetOptionValue(Options, "workagent", "ListeningPortRange", "");
			if (!string.IsNullOrWhiteSpace(v))
			{
				// Expects "min-max": "18000-18010" gives Min 18000 and Max 18010. A wrong part
				// count, a non-number, a min of zero or less, or a max below min keeps the
				// defaults and logs a warning.
				string[] ports = v.Split('-');
				if (ports != null && ports.Length == 2 &&
					Int32.TryParse(ports[0].Trim(), out int min) &&
					Int32.TryParse(ports[1].Trim(), out int max) &&
					(min > 0) && (max >= min))
				{
					range.Min = min;
					range.Max = max;
				}
				else
				{
					Log.Warn($"ignored invalid ListeningPortRange option value: {v}");
				}
			}
			return range;
		}
	}
}
