/*
 * Gathers offline-file listings that arrive over IPC as a begin message, item messages and an end
 * message. At the end it raises one sync-checkin event that sorts the files into upload,
 * unlock-overdue, open-overdue and close-reminder sections, each with a localized message and
 * per-file tooltips. ReceivedFiles is the batch shared between these worker-thread callbacks and
 * is guarded by _sync. A begin message starts a fresh batch. Item messages add files that exist on
 * disk. A successful end message dispatches the event and clears the batch. Start, Stop and
 * Dispose manage the IPC server in the same way as the other service managers.
 */
namespace daldaTia.iwAgent {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using daldaTia.iwObjects;
	using daldaTia.Utilities;
	using Lnp = daldaTia.Common.Properties.LocalizableResources;

	public class WSyncCheckinServiceManager : WServiceManager {
		/// <summary>
		/// Lock that guards every read and write of ReceivedFiles across server callbacks.
		/// </summary>
		private readonly object _sync;

		private WIPCServer Server { get; set; }

		/// <summary>
		/// Null before the first begin message and after a successful end message. Keys are
		/// lowercased paths, so paths that differ only in case share one key, and Values enumerate
		/// in key order.
		/// </summary>
		protected SortedList<string, WIPCOfflineFile> ReceivedFiles { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="WSyncCheckinServiceManager" /> class.
		/// </summary>
		public WSyncCheckinServiceManager() {
			this.Name = "sync checkin service manager";
			this._sync = new object();
			this.Server = new WIPCServer("daldaTia Work sync checkin service pipe");
			this.Server.ReceivedMessage += this.Server_ReceivedMessage;
		}

		private bool disposedValue = false; // To detect redundant calls

		/// <summary>
		/// Releases the IPC server when disposing.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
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

			if (message is WIPCOfflineListingBegin) {
				this.OnReceivedMessage(message as WIPCOfflineListingBegin);
			} else if (message is WIPCOfflineUploadListing) {
				this.OnReceivedMessage(message as WIPCOfflineUploadListing);
			} else if (message is WIPCOfflineCheckoutOverdueListing) {
				this.OnReceivedMessage(message as WIPCOfflineCheckoutOverdueListing);
			} else if (message is WIPCOfflineDocCloseReminderListing) {
				this.OnReceivedMessage(message as WIPCOfflineDocCloseReminderListing);
			} else if (message is WIPCOfflineListingEnd) {
				this.OnReceivedMessage(message as WIPCOfflineListingEnd);
			} else {
				Log.Error($"received un-supported message: {message.TypeFullName}");
			}
		}

		private void OnReceivedMessage(WIPCOfflineListingBegin message) {
			Log.Debug($"received {message.TypeFullName} message");
			lock (this._sync) {
				// A new begin message drops any unfinished batch.
				this.ReceivedFiles = new SortedList<string, WIPCOfflineFile>();
			}
		}

		private void OnReceivedMessage(WIPCOfflineUploadListing message) {
			Log.Debug($"received {message.TypeFullName} message");
			Log.Debug($"upload file: {message.File.FilePath}");
			lock (this._sync) {
				if (this.ReceivedFiles == null) {
					Log.Error("missing WIPCOfflineListingBegin message, abort");
				}

				// Files are checked for existence here and again at the end message, and a file
				// missing at either time is left out. SortedList.Add throws ArgumentException if
				// the same lowercased path arrives twice.
				if (System.IO.File.Exists(message.File.FilePath)) {
					// The null-conditional call means an item that arrives without a prior begin
					// message is dropped after the error is logged.
					this.ReceivedFiles?.Add(message.File.FilePath.ToLowerInvariant(), message.File);
				}
			}
		}

		private void OnReceivedMessage(WIPCOfflineCheckoutOverdueListing message) {
			Log.Debug($"received {message.TypeFullName} message");
			Log.Debug($"checkout-overdue file: {message.File.FilePath}");
			lock (this._sync) {
				if (this.ReceivedFiles == null) {
					Log.Error("missing WIPCOfflineListingBegin message, abort");
				}

				if (System.IO.File.Exists(message.File.FilePath)) {
					this.ReceivedFiles?.Add(message.File.FilePath.ToLowerInvariant(), message.File);
				}
			}
		}

		private void OnReceivedMessage(WIPCOfflineDocCloseReminderListing message) {
			Log.Debug($"received {message.TypeFullName} message");
			Log.Debug($"close-before-leave file: {message.File.FilePath}");
			lock (this._sync) {
				if (this.ReceivedFiles == null) {
					Log.Error("missing WIPCOfflineListingBegin message, abort");
				}

				if (System.IO.File.Exists(message.File.FilePath)) {
					this.ReceivedFiles?.Add(message.File.FilePath.ToLowerInvariant(), message.File);
				}
			}
		}

		private void OnReceivedMessage(WIPCOfflineListingEnd message) {
			Log.Debug($"received {message.TypeFullName} message");
			lock (this._sync) {
				// An end message without a batch logs an error and raises no event.
				if (this.ReceivedFiles == null) {
					Log.Error("missing WIPCOfflineListingBegin message, abort");
					return;
				}
			}

			lock (this._sync) {
				try {
					var e = new WSyncCheckinEventArgs {
						Timestamp = message.SentTime,
						MessageId = WServiceEventArgs.IdFromMessage(message),
						ActivityType = message.ActivityType,
						UploadDetails = new WSyncCheckinUploadDetails(),
						UnlockOverdueDetails = new WSyncCheckinUnlockOverdueDetails(),
						OpenOverdueDetails = new WSyncCheckinOpenOverdueDetails(),
						DocCloseReminderDetails = new WSyncCheckinDocCloseReminderDetails(),
					};

					var uploadFiles = new SortedList<string, WSyncCheckinUploadDetail>();
					var unlockFiles = new SortedList<string, WSyncCheckinUnlockOverdueDetail>();
					var openFiles = new SortedList<string, WSyncCheckinOpenOverdueDetail>();
					var closeRemindFiles = new SortedList<string, WSyncCheckinDocCloseReminderDetail>();
					// These defaults apply only when no checkout-overdue or close-reminder file
					// supplies its own value. Otherwise the last such file processed sets the
					// value.
					var checkoutOverdueDuration = 6.0;
					var docCloseReminderInHour = 16.5;

					// The ordinal is appended to each sort key so that two files with the same
					// display text stay distinct. For example, two "report.docx" items get the
					// keys "report.docx0" and "report.docx1". Keys compare as strings, so "x10"
					// sorts before "x2".
					var ordinal = 0;
					foreach (var file in this.ReceivedFiles.Values) {
						if (System.IO.File.Exists(file.FilePath)) {
							if (file is WIPCOfflineUploadFile) {
								var f = file as WIPCOfflineUploadFile;
								var item = new WSyncCheckinUploadDetail {
									FilePath = f.FilePath,
									Text = $"{f.DocDescription}{System.IO.Path.GetExtension(f.FilePath)}",
									IWLBase = f.BaseIWL,
									Disabled = false,
									OpenIWL = f.OpenIWL,
									CheckinIWL = f.CheckinIWL,
									UnlockIWL = f.UnlockIWL,
								};

								// The tooltip overload is chosen at compile time from the declared
								// type of item.
								BuildDetailTooltip(item);
								uploadFiles.Add($"{item.Text.ToLowerInvariant()}{ordinal}", item);
							} else if (file is WIPCOfflineCheckoutOverdueFile) {
								var f = file as WIPCOfflineCheckoutOverdueFile;
								// One threshold, taken from the last overdue file seen, is used in
								// both the unlock and the open section messages.
								checkoutOverdueDuration = f.AgeThreshold;
								// Files that are in use go to the open-overdue section, and the
								// others go to the unlock-overdue section.
								if (f.FileInUse) {
									var item = new WSyncCheckinOpenOverdueDetail {
										FilePath = f.FilePath,
										Text = $"{f.DocDescription}{System.IO.Path.GetExtension(f.FilePath)}",
										IWLBase = f.BaseIWL,
										Disabled = false,
										CheckedoutDuration = f.CheckedoutDuration,
										OpenIWL = f.OpenIWL,
									};

									BuildDetailTooltip(item);
									openFiles.Add($"{item.Text.ToLowerInvariant()}{ordinal}", item);
								} else {
									var item = new WSyncCheckinUnlockOverdueDetail {
										FilePath = f.FilePath,
										Text = $"{f.DocDescription}{System.IO.Path.GetExtension(f.FilePath)}",
										IWLBase = f.BaseIWL,
										Disabled = false,
										CheckedoutDuration = f.CheckedoutDuration,
										OpenIWL = f.OpenIWL,
										UnlockIWL = f.UnlockIWL,
									};

									BuildDetailTooltip(item);
									unlockFiles.Add($"{item.Text.ToLowerInvariant()}{ordinal}", item);
								}
							} else if (file is WIPCOfflineDocCloseReminderFile) {
								var f = file as WIPCOfflineDocCloseReminderFile;
								docCloseReminderInHour = f.ReminderHour;
								var item = new WSyncCheckinDocCloseReminderDetail {
									FilePath = f.FilePath,
									Text = $"{f.DocDescription}{System.IO.Path.GetExtension(f.FilePath)}",
									IWLBase = f.BaseIWL,
									Disabled = false,
									CheckedoutDuration = f.CheckedoutDuration,
									OpenIWL = f.OpenIWL,
								};

								this.BuildDetailTooltip(item);
								closeRemindFiles.Add($"{item.Text.ToLowerInvariant()}{ordinal}", item);
							}

							++ordinal;
						}
					}

					if (uploadFiles.Any()) {
						// The count is format argument 0. The plural resource is used only when
						// the count is above 1.
						e.UploadDetails.Message = string.Format(uploadFiles.Count > 1 ? Lnp.IDS_SYNC_CHECKIN_UPLOAD : Lnp.IDS_SYNC_CHECKIN_UPLOAD_SINGLE, uploadFiles.Count);
						e.UploadDetails.Items = uploadFiles.Values.ToArray();
					}

					if (unlockFiles.Any()) {
						// A threshold below 1 is shown with four decimals, so 0.5 becomes
						// "0.5000". Otherwise it is truncated to an integer, so 6.9 becomes "6".
						e.UnlockOverdueDetails.Message = string.Format(unlockFiles.Count > 1 ? Lnp.IDS_SYNC_CHECKIN_UNLOCKOVERDUE : Lnp.IDS_SYNC_CHECKIN_UNLOCKOVERDUE_SINGLE,
							unlockFiles.Count,
							checkoutOverdueDuration < 1 ? $"{checkoutOverdueDuration:0.0000}" : $"{(int)checkoutOverdueDuration}");
						e.UnlockOverdueDetails.Items = unlockFiles.Values.ToArray();
					}

					if (openFiles.Any()) {
						e.OpenOverdueDetails.Message = string.Format(openFiles.Count > 1 ? Lnp.IDS_SYNC_CHECKIN_OPENOVERDUE : Lnp.IDS_SYNC_CHECKIN_OPENOVERDUE_SINGLE,
							openFiles.Count,
							checkoutOverdueDuration < 1 ? $"{checkoutOverdueDuration:0.0000}" : $"{(int)checkoutOverdueDuration}");
						e.OpenOverdueDetails.Items = openFiles.Values.ToArray();
					}

					if (closeRemindFiles.Any()) {
						// Here the formatted time is argument 0 and the count is argument 1, the
						// reverse of the other sections.
						e.DocCloseReminderDetails.Message = string.Format(closeRemindFiles.Count > 1 ? Lnp.IDS_SYNC_CHECKIN_DOCCLOSEREMINDER : Lnp.IDS_SYNC_CHECKIN_DOCCLOSEREMINDER_SINGLE,
							this.BeautifyTimestamp(docCloseReminderInHour),
							closeRemindFiles.Count);
						e.DocCloseReminderDetails.Items = closeRemindFiles.Values.ToArray();
					}

					this.InvokeDisplayMessage(e);
					// The batch is cleared only after a successful dispatch. After an exception it
					// stays, and later items and an end message without a new begin build on it.
					this.ReceivedFiles = null;
				} catch (Exception exception) {
					// Exceptions are published and not rethrown, so the server callback returns
					// normally.
					WProdCloudLog.PublishException(ExceptionType.Unknown, exception, nameof(OnReceivedMessage));
				}
			}
		}

		/// <summary>
		/// Converts an hour of the day with a fraction into a short time string, rounding to the
		/// nearest minute. For example, 16.5 gives h 16 and m (0.5*60+0.5) truncated to 30, which
		/// is 16:30.
		/// </summary>
		private string BeautifyTimestamp(double hourInDay) {
			var h = (int)hourInDay;
			var m = (int)((hourInDay - h) * 60 + 0.5);
			return new DateTime(1, 1, 1, h, m, 0).ToShortTimeUIString();
		}

		/// <summary>
		/// Tooltip layout is the display text, a blank line, then the formatted directory of the
		/// file.
		/// </summary>
		private void BuildDetailTooltip(WSyncCheckinDetail detail) {
			var tooltip = new StringBuilder();
			tooltip.AppendLine(detail.Text);
			tooltip.AppendLine();
			tooltip.AppendFormat(Lnp.IDS_FILE_LOCATION, System.IO.Path.GetDirectoryName(detail.FilePath));
			detail.Tooltip = tooltip.ToString();
		}

		private void BuildDetailTooltip(WSyncCheckinCheckoutOverdueDetail detail) {
			var tooltip = new StringBuilder();
			tooltip.AppendLine(detail.Text);
			tooltip.AppendLine();
			tooltip.AppendFormat(Lnp.IDS_FILE_LOCATION, System.IO.Path.GetDirectoryName(detail.FilePath));
			// The first AppendLine ends the location line and the second adds a blank line before
			// the checked-out duration.
			tooltip.AppendLine();
			tooltip.AppendLine();
			tooltip.AppendFormat(Lnp.IDS_CHECKEDOUT_DURATION, this.BeautifyTimeDuration(detail.CheckedoutDuration));
			detail.Tooltip = tooltip.ToString();
		}

		private void BuildDetailTooltip(WSyncCheckinDocCloseReminderDetail detail) {
			var tooltip = new StringBuilder();
			tooltip.AppendLine(detail.Text);
			tooltip.AppendLine();
			tooltip.AppendFormat(Lnp.IDS_FILE_LOCATION, System.IO.Path.GetDirectoryName(detail.FilePath));
			tooltip.AppendLine();
			tooltip.AppendLine();
			tooltip.AppendFormat(Lnp.IDS_CHECKEDOUT_DURATION, this.BeautifyTimeDuration(detail.CheckedoutDuration));
			detail.Tooltip = tooltip.ToString();
		}

		/// <summary>
		/// Formats a duration in hours as h:mm:ss, dropping the sign and truncating minutes and
		/// seconds. For example, 1.75 gives "1:45:00", and -1.5 gives "1:30:00".
		/// </summary>
		private string BeautifyTimeDuration(double duration) {
			var t = duration < 0 ? -duration : duration;
			int h = (int)t;
			var m = (t - h) * 60;
			int mi = (int)m;
			int s = (int)((m - mi) * 60);
			return $"{h}:{mi:00}:{s:00}";
		}

		/// <summary>
		/// Does nothing when Running is already true and returns true. If the server fails to
		/// start, Running stays false.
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
		/// Stop returns false, Running stays true.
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
