/*
 * Receives update-lifecycle messages through an IPC server and turns each one into an event-args
 * object that is handed to InvokeDisplayMessage. Server_ReceivedMessage picks a private
 * OnReceivedMessage overload by the message's runtime type. The available, installed and
 * unattended-installed overloads first resolve update channels, preferring the message's JSON text
 * and falling back to its structured data. Start and Stop set Running from what the server
 * reports, and Dispose releases the server.
 */
namespace daldaTia.iwAgent {
	using System;
	using daldaTia.iwObjects;
	using daldaTia.Utilities;

	public class WAutoupdateServiceManager : WServiceManager {
		/// <summary>
		/// Created in the constructor and owned by this manager, which disposes it in Dispose.
		/// </summary>
		private WIPCServer Server { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="WAutoupdateServiceManager" /> class.
		/// </summary>
		public WAutoupdateServiceManager() {
			this.Name = "autoupdate service manager";
			this.Server = new WIPCServer("daldaTia Work autoupdate service pipe");
			this.Server.ReceivedMessage += this.Server_ReceivedMessage;
		}

		private bool disposedValue = false; // To detect redundant calls

		/// <summary>
		/// Releases the IPC server when disposing.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			// The flag makes repeated Dispose calls release the server only once, while the base
			// Dispose still runs on every call.
			if (!this.disposedValue) {
				if (disposing) {
					// here clean-up
					this.Server.Dispose();
				}

				this.disposedValue = true;
			}

			base.Dispose(disposing); // do clean-up at base class
		}

		/// <summary>
		/// <para>Callback function of WIPCServer class.</para>
		/// <para> IMPORTANT: runs in a worker thread.</para>
		/// </summary>
		/// <param name="message"></param>
		protected void Server_ReceivedMessage(WIPCMessageBase message) {
			if (message == null) {
				throw new ArgumentNullException(nameof(message));
			}

			// The checks run in order and the first match wins, so if one message type derives
			// from another listed later, the earlier branch takes it.
			if (message is WIPCUpdateAvailable) {
				this.OnReceivedMessage(message as WIPCUpdateAvailable);
			} else if (message is WIPCUpdateDownloaded) {
				this.OnReceivedMessage(message as WIPCUpdateDownloaded);
			} else if (message is WIPCUpdateInstalled) {
				this.OnReceivedMessage(message as WIPCUpdateInstalled);
			} else if (message is WIPCUpdateChecked) {
				this.OnReceivedMessage(message as WIPCUpdateChecked);
			} else if (message is WIPCDownloadingUpdate) {
				this.OnReceivedMessage(message as WIPCDownloadingUpdate);
			} else if (message is WIPCInstallingUpdate) {
				this.OnReceivedMessage(message as WIPCInstallingUpdate);
			} else if (message is WIPCUnattendedUpdateInstalled) {
				this.OnReceivedMessage(message as WIPCUnattendedUpdateInstalled);
			} else {
				// Unknown message types are only logged, so one bad message does not throw back
				// into the server's callback.
				Log.Error($"received un-supported message: {message.TypeFullName}");
			}
		}

		/// <summary>
		/// Returns channels parsed from updateInfoJsonData when that text is non-empty and parses
		/// to a non-null result; otherwise it parses data. The JSON is deserialized into the same
		/// WIPCUpdateAvailableData type as data, so both sources go through the same
		/// WUpdateChannels.Parse. Any exception in the JSON branch forces the fallback, including a
		/// failure to create the folder or write the copy after a good parse.
		/// </summary>
		private WUpdateChannels GetUpdateChannelsInMessage(WIPCUpdateAvailableData data, string updateInfoJsonData) {
			WUpdateChannels wUpdateChannels = null;
			if (!string.IsNullOrEmpty(updateInfoJsonData)) {
				try {
					wUpdateChannels = WUpdateChannels.Parse(WJsonConvert.FromJsonString<WIPCUpdateAvailableData>(updateInfoJsonData));
					Log.Debug("updateinfo.json data is " + (wUpdateChannels == null ? "invalid, ignored" : "valid"));
					if (wUpdateChannels != null) {
						var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"daldaTia\Work\AutoUpdate");
						if (!IWorkDirectory.Exists(path)) {
							IWorkDirectory.CreateDirectory(path);
						}
						var filePath = System.IO.Path.Combine(path, "updateinfo.json");
						Log.Debug($"save a local copy to '{filePath}'");
						IWorkFile.WriteAllText(filePath, updateInfoJsonData);
					}
				} catch (Exception ex) {
					Log.Error("failed to get update channels from updateinfo.json", ex);
					wUpdateChannels = null;
				}
			}

			// The fallback can also return null, and callers then drop the message without raising
			// an event.
			if (wUpdateChannels == null) {
				wUpdateChannels = WUpdateChannels.Parse(data);
			}

			return wUpdateChannels;
		}

		private void OnReceivedMessage(WIPCUpdateAvailable message) {
			var updateChannel = this.GetUpdateChannelsInMessage(message.Data, message.UpdateInfoJsonData);
			// With no usable channels no event is raised.
			if (updateChannel == null) {
				return;
			}

			var e = new WUpdateAvailableEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				UpdateChannels = updateChannel,
			};

			this.InvokeDisplayMessage(e);
		}

		private void OnReceivedMessage(WIPCUpdateDownloaded message) {
			// Result and Error are read from Data, so a message without Data is logged and
			// dropped.
			if (message.Data == null) {
				Log.Error("null data field in update-downloaded message, abort");
				return;
			}

			var e = new WUpdateDownloadedEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				Result = message.Data.Result,
				Error = message.Data.Error,
			};

			this.InvokeDisplayMessage(e);
		}

		private void OnReceivedMessage(WIPCUpdateChecked message) {
			if (message.Data == null) {
				Log.Error("null data field in update-checked message, abort");
				return;
			}

			var e = new WUpdateCheckedEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				Result = message.Data.Result,
				Error = message.Data.Error,
			};

			this.InvokeDisplayMessage(e);
		}

		private void OnReceivedMessage(WIPCUpdateInstalled message) {
			var updateChannels = GetUpdateChannelsInMessage(message.Data, message.UpdateInfoJsonData);
			if (updateChannels == null) {
				return;
			}

			var e = new WUpdateInstalledEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				RestartMachine = message.RestartMachine,
				UpdateChannels = updateChannels,
			};

			this.InvokeDisplayMessage(e);
		}

		/// <summary>
		/// Progress messages carry only the common fields, so the plain WUpdateEventArgs is enough.
		/// </summary>
		private void OnReceivedMessage(WIPCDownloadingUpdate message) {
			var e = new WUpdateEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
			};

			this.InvokeDisplayMessage(e);
		}

		private void OnReceivedMessage(WIPCInstallingUpdate message) {
			var e = new WUpdateEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
			};

			this.InvokeDisplayMessage(e);
		}

		private void OnReceivedMessage(WIPCUnattendedUpdateInstalled message) {
			var updateChannels = GetUpdateChannelsInMessage(message.Data, message.UpdateInfoJsonData);
			if (updateChannels == null) {
				return;
			}

			var e = new WUnattendedUpdateInstalledEventArgs {
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				RestartMachine = message.RestartMachine,
				UserRequested = message.UserRequested,
				UpdateChannels= updateChannels,
			};

			this.InvokeDisplayMessage(e);
		}

		/// <summary>
		/// Start does nothing when Running is already true and returns true. If the server fails to
		/// start, Running stays false and false is returned.
		/// </summary>
		public override bool Start() {
			Log.TraceEnter();
			if (!this.Running) {
				if (this.Server.Start()) {
					this.Running = true;
				}
			}

			Log.TraceExit(this.Running.ToString());
			return this.Running;
		}

		/// <summary>
		/// Returns true when stopped, including when the manager was never running. If the server's
		/// Stop returns false, Running stays true and the call reports failure.
		/// </summary>
		public override bool Stop() {
			Log.TraceEnter();
			if (this.Running) {
				this.Running = !this.Server.Stop();
			}

			Log.TraceExit((!this.Running).ToString());
			return !this.Running;
		}
	}
}
