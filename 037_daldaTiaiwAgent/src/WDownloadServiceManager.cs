/*
 * Runs a background loop that downloads configuration data for servers that are queued either by
 * IPC download requests or from the server manager's list. Requests from other processes put a
 * host URL into a shared dictionary that maps each host to its last processed time, and then
 * signal a wait handle. Start only launches the monitor task after the IPC server has started. The
 * monitor seeds the queue once, then wakes on that signal or every DownloadInterval milliseconds,
 * takes an access lock, logs in to the hosts that are due, runs several independent downloads and
 * logs out. Stop signals the loop and waits up to ExitInterval for it to end before stopping the
 * server, and all dictionary access goes through _sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using iwZipHttpServer;
using daldaTia.Utilities;
using daldaTia.Work.Link;

namespace daldaTia.iwAgent
{
	public class WDownloadServiceManager : WServiceManager
	{
		private WIPCServer Server { get; set; }
		protected object _sync;
		protected AutoResetEvent _stopMonitorHandle;
		protected AutoResetEvent _exitMonitorHandle;
		protected AutoResetEvent _hostQueuedHandle;
		/// <summary>
		/// Milliseconds that Stop waits for the monitor to exit. The server is stopped after this
		/// wait even if the loop is still busy.
		/// </summary>
		protected int ExitInterval { get; set; } = 5000;
		protected Dictionary<string, DateTime> DownloadQueue { get; set; }
		/// <summary>
		/// Used both as the minimum age before a host is processed again and as the timeout in
		/// WaitForStop. The loop therefore runs a round at least this often even without signals.
		/// </summary>
		protected int DownloadInterval { get; set; }

		public WDownloadServiceManager()
		{
			Name = "configuration download service manager";
			Server = new WIPCServer("daldaTia Work download service pipe");
			Server.ReceivedMessage += Server_ReceivedMessage;
			_sync = new object();
			DownloadQueue = new Dictionary<string, DateTime>();
			DownloadInterval = WSettings.DownloadConfigsInterval;
			_stopMonitorHandle = new AutoResetEvent(false);
			_exitMonitorHandle = new AutoResetEvent(false);
			_hostQueuedHandle = new AutoResetEvent(false);
		}
		#region IDisposable Support
		private bool disposedValue = false;

		protected override void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					_stopMonitorHandle.Dispose();
					_exitMonitorHandle.Dispose();
					_hostQueuedHandle.Dispose();
					Server.Dispose();
					_stopMonitorHandle = null;
					_exitMonitorHandle = null;
					_hostQueuedHandle = null;
					Server = null;
				}

				disposedValue = true;
			}

			base.Dispose(disposing);
		}

		#endregion

		protected void Server_ReceivedMessage(WIPCMessageBase message)
		{
			Log.Info(@"received download request");
			var dnMessage = message as WIPCDownloadRequest;
			if (dnMessage != null)
			{
				OnReceivedMessage(dnMessage);
			}
			else
			{
				Log.Error(string.Format("received un-supported message: {0}", message.TypeFullName));
			}
		}

		private void OnReceivedMessage(WIPCDownloadRequest message)
		{
			// Requests sent by this same process are ignored, so downloads it triggers itself do
			// not requeue hosts.
			if (message.SenderProcId == IWorkProcess.GetCurrentProcess().Id) { return; }
			var BHostQueued = AddToDownloadQueue(message);
			// Wakes the loop when the host was added or reset, or when it is still unprocessed. A
			// host processed earlier, sent again without DownloadNow, does not wake the loop.
			if (BHostQueued || !IsDownloadProcessed(message.HostUrl))
			{
				_hostQueuedHandle.Set();
			}
		}

		/// <summary>
		/// Returns true only when the host was added or DownloadNow reset its timestamp. A
		/// duplicate request without DownloadNow leaves the entry unchanged and returns false.
		/// </summary>
		private bool AddToDownloadQueue(WIPCDownloadRequest message)
		{
			Log.TraceEnter();
			var result = false;
			lock (_sync)
			{
				if (!IsInDownloadQueue(message.HostUrl))
				{
					Log.Debug($"added server '{message.HostUrl}' to the download queue");
					AddToDownloadQueue(message.HostUrl, DateTime.MinValue);
					result = true;
				}
				else
				{
					if (message.DownloadNow)
					{
						Log.Debug(string.Format("reset server '{0}' download timestamp", message.HostUrl));
						UpdateDownloadQueue(message.HostUrl, DateTime.MinValue);
						result = true;
					}
				}
			}
			Log.TraceExit(result.ToString());
			return result;
		}

		private void AddToDownloadQueue(string url, DateTime dt)
		{
			DownloadQueue.Add(url.TrimEnd('/').ToLowerInvariant(), dt);
		}

		private bool IsInDownloadQueue(string url)
		{
			return DownloadQueue.ContainsKey(url.TrimEnd('/').ToLowerInvariant());
		}

		private void UpdateDownloadQueue(string url, DateTime dt)
		{
			DownloadQueue[url.TrimEnd('/').ToLowerInvariant()] = dt;
		}

		private bool IsDownloadProcessed(string url)
		{
			var v = url.TrimEnd('/').ToLowerInvariant();
			if (DownloadQueue.ContainsKey(v))
			{
				var dt = DownloadQueue[url.TrimEnd('/').ToLowerInvariant()];
				Log.Debug(string.Format("the server '{0}' existed in the download queue, download last processed : {1}.", url, dt));
				// MinValue marks a host that has not yet had a successful login.
				return dt != DateTime.MinValue;
			}
			return false;
		}

		public override bool Start()
		{
			Log.TraceEnter();

			// Calling Start on a running manager changes nothing and just returns true.
			if(!Running)
			{
				// Clears signals left from a previous run so the new loop does not stop or wake at
				// once.
				_stopMonitorHandle.Reset();
				_exitMonitorHandle.Reset();
				_hostQueuedHandle.Reset();
				Running = Server.Start();
				if(Running)
				{
					StartMonitor();
				}
			}

			Log.TraceExit(Running.ToString());
			return Running;
		}

		public override bool Stop()
		{
			Log.TraceEnter();
			if(Running)
			{
				_stopMonitorHandle.Set();
				_exitMonitorHandle.WaitOne(ExitInterval);
				// Running becomes false only when Server.Stop reports success.
				Running = !Server.Stop();
			}
			Log.TraceExit((!Running).ToString());
			return !Running;
		}

		private void StartMonitor()
		{
			IWorkTask.Run_Async(() =>
			{
				MonitorProc();
			});
		}
		protected void MonitorProc()
		{
			Log.TraceEnter();
			try
			{
				// Seeds the queue once before the loop, so known servers are processed on the
				// first wake-up.
				CheckServerList();
				while(!WaitForStop())
				{
					using(var x = new WAgentServerAccessLock())
					{
						try
						{
							try
							{
								// Waits up to 600000 ms for the access lock. If the lock is not
								// acquired, this round is skipped and the loop waits again.
								if(x.Lock(600000))
								{
									ProcessDownloadQueue();
								}
							}
							catch (Exception e)
							{
								WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(ProcessDownloadQueue));
							}
						}
						finally
						{
							x.Release();
						}
					}
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(MonitorProc));
			}
			finally
			{
				// Set in finally so that Stop's wait returns as soon as the loop ends, even after
				// an exception.
				_exitMonitorHandle.Set();
			}
			Log.TraceExit();
		}

		protected virtual void CheckServerList()
		{
			Log.TraceEnter();
			try
			{
				// With no servers known, an interactive connect command runs with the popup
				// monitor active around it, and then the first server found is queued.
				if (WServerMgr.Instance.AllServers == null)
				{
					var Bfound = false;
					var procs = IWorkProcess.GetProcessesByName("iwsingleton");
					if (procs != null && procs.Any())
					{
						var SessionId = IWorkProcess.GetCurrentProcess().SessionId;
						foreach (var item in procs)
						{
							if (item.SessionId == SessionId)
							{
								Bfound = true;
								break;
							}
						}
					}
					// The interactive connect is skipped when an "iwsingleton" process exists in
					// the current session. In that case nothing is queued here.
					if (Bfound)
					{
						Log.TraceExit();
						return;
					}

					var cmd = new WConnectCmd();
					cmd.Initialize(new WContextItems());
					cmd.IsUIVisible = true;
					using (var p = WPopupMonitor.CreateInstance())
					{
						p.Start();
						cmd.Execute();
						p.Stop();
					}
					if (WServerMgr.Instance.AllServers != null)
					{
						lock (_sync)
						{
							// Only the first server is queued on this path.
							AddToDownloadQueue(WServerMgr.Instance.AllServers.Item(0).RestHostUrl, DateTime.MinValue);
						}
						_hostQueuedHandle.Set();
					}
				}
				else
				{
					foreach (IWDaldaTiaServer s in WServerMgr.Instance.AllServers)
					{
						lock (_sync)
						{
							if (!IsInDownloadQueue(s.RestHostUrl))
							{
								AddToDownloadQueue(s.RestHostUrl, DateTime.MinValue);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(CheckServerList));
			}
			Log.TraceExit();
		}

		protected virtual void ProcessDownloadQueue()
		{
			Log.TraceEnter();

			var hosts = new List<string>();
			lock(_sync)
			{
				var dnnow = DateTime.Now;
				// Checks two seconds ahead so a host whose interval has nearly elapsed counts as
				// due. For example, with DownloadInterval 60000 and a host processed 59 s ago,
				// check minus the value is 61 s, which is at least 60 s, so the host is processed
				// now. MinValue hosts are always due.
				var check = dnnow.AddSeconds(2);
				foreach(var host in DownloadQueue)
				{
					var ts = check - host.Value;
					if(ts.TotalMilliseconds >= DownloadInterval)
					{
						hosts.Add(host.Key);
					}
				}
			}
			if(!hosts.Any())
			{
				Log.TraceExit("no server to check, done");
				return;
			}

			var servers = new List<IWDaldaTiaServer>();
			foreach(var h in hosts)
			{
				// If the manager does not know the URL yet, it is looked up once more after 3 s.
				var s = WServerMgr.Instance.GetServerByUrl(h);
				if(s == null)
				{
					IWorkThread.Sleep(3000);
					s = WServerMgr.Instance.GetServerByUrl(h);
				}
				if(s != null && s.IsReachable)
				{
					// Only servers whose AutoLogin returns 0 are downloaded and get a new
					// timestamp. Failed hosts keep their old time and are due again next round.
					var rv = s.AutoLogin(out int code, out string error, true);
					if(rv == 0)
					{
						servers.Add(s);
						lock (_sync)
						{
							UpdateDownloadQueue(h, DateTime.Now);
						}
					}
				}
			}

			if(!servers.Any())
			{
				Log.Error("failed to connect any server, abort the operation");
				Log.TraceExit();
				return;
			}

			foreach(var s in servers)
			{
				Log.Debug($"update downloads from server {s.Display_name}");
				UpdateServerDownloads(s);
			}
			// Logout runs only after every logged-in server has finished its downloads.
			foreach(var s in servers)
			{
				Log.Debug(@"Logout server " + s.Display_name);
				s.Logout();
			}

			Log.TraceExit();
		}

		protected virtual void UpdateServerDownloads(IWDaldaTiaServer wServer)
		{
			Log.TraceEnter();
			try
			{
				// Each download step has its own try, so one failing step does not skip the later
				// ones. The steps run in order: plugins, config, captions, system config, type
				// mappings, file cache.
				var pid = IWorkProcess.GetCurrentProcess().Id;
				var ck = new WAdministrativeDownloadCookie() { Server = wServer };
				try
				{
					var admDwn = new WPluginDownload() { IgnoreTimeThreshold = true };
					admDwn.ExecuteDownload(pid, ck);
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(WPluginDownload));
				}
				try
				{
					var cdn = new WConfigDownloader(wServer.RestService, wServer.Display_name);
					cdn.ExecuteDownload();
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(WConfigDownloader));
				}
				try
				{
					var admDwn = new WCaptionConfig(wServer.RestService, wServer.Display_name) { IgnoreTimeThreshold = true };
					admDwn.ExecuteDownload(pid, ck);
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(WCaptionConfig));
				}
				try
				{
					var admDwn = new WSysConfig(wServer.RestService, wServer.Display_name) { IgnoreTimeThreshold = true };
					admDwn.ExecuteDownload(pid, ck);
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(WSysConfig));
				}
				try
				{
					var admDwn = new WTypesMapping(wServer.RestService, wServer.Display_name) { IgnoreTimeThreshold = true };
					admDwn.ExecuteDownload(pid, ck);
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(WTypesMapping));
				}
				try
				{
					CacheManager.CacheFiles(wServer.RestService);
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.Loose, e, "iwZipHttpServer.CacheManager");
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.Loose, e, nameof(UpdateServerDownloads));
			}
			Log.TraceExit();
		}

		protected virtual bool WaitForStop()
		{
			var hdns = new AutoResetEvent[]{ _stopMonitorHandle, _hostQueuedHandle };
			// WaitAny returns 0 for the stop handle, 1 for a queued host, or WaitTimeout after
			// DownloadInterval. Only 0 ends the loop, and when both handles are set the lower
			// index wins, so a stop takes priority.
			var index = WaitHandle.WaitAny(hdns, DownloadInterval);
			if(index != 0)
			{
				return false;
			}
			else
			{	// stop
				return true;
			}
		}
	}
}
