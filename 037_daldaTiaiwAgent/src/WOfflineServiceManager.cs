/*
 * Watches the local recent-documents folder on a background loop. On each pass it sends
 * checked-out documents that need attention to the sync checkin service pipe, and it moves old,
 * unused documents to the recycle bin. Start brings up the IPC server and runs MonitorProc on a
 * task. Each pass refreshes the folder index, processes offline files, purges, refreshes the index
 * again, and then waits on the stop or awake events for OfflineScanInterval. RecentFiles,
 * OfflineFiles and NonPurgeableFiles carry state between passes: files the purge refuses are fed
 * back into the next offline scan. Pipe messages and reminder events wake the loop early or change
 * its interval, and Stop signals the loop and waits up to ExitInterval for it to end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.VisualBasic.FileIO;
using IOPath = System.IO.Path;

namespace daldaTia.iwAgent
{
	public class WOfflineServiceManager : WServiceManager
	{
		/// <summary>
		/// Default purge age in days. It is used when the option is empty, not numeric or not
		/// positive, and it also bounds the offline scan through GetFilesNewerThan.
		/// </summary>
		private const int PURGE_RECENT_AGE_THRESHOLD = 30;
		/// <summary>
		/// Default checkout-overdue age in hours, since it is compared against TimeSpan.TotalHours
		/// in ValidateCheckedoutDocument.
		/// </summary>
		private const int CHECKOUT_OVERDUE_AGE_THRESHOLD = 6;

		/// <summary>
		/// Milliseconds Stop waits for MonitorProc to set _exitHandle before it carries on
		/// regardless.
		/// </summary>
		protected int ExitInterval { get; set; } = 5000;
		/// <summary>
		/// Wait timeout in milliseconds between passes. The reminder events switch it between the
		/// Background and DocCloseReminder values.
		/// </summary>
		private int OfflineScanInterval { get; set; }
		/// <summary>
		/// Minimum milliseconds between two purges, measured from LastPurgeRecentTime.
		/// </summary>
		private int RecentPurgeInterval { get; set; }
		private WIPCServer Server { get; set; }
		private IWOptions Options { get { return WServerMgr.Instance.Options; } }

		/// <summary>
		/// Index 0 in WaitForStop's wait array, so a stop wins over a simultaneous awake signal.
		/// </summary>
		protected AutoResetEvent _stopHandle;
		/// <summary>
		/// Set in MonitorProc's finally block so Stop's wait can return.
		/// </summary>
		protected AutoResetEvent _exitHandle;
		/// <summary>
		/// Index 1 in WaitForStop's wait array. Setting it starts a pass early without ending the
		/// loop.
		/// </summary>
		protected AutoResetEvent _awakeHandle;
		protected IWRecentFolderIndexer RecentFolderIndexer { get; set; }
		/// <summary>
		/// Files seen in the last scan, keyed by path. The sorted keys are what
		/// CompareWithRecentFiles merge-walks against the new scan.
		/// </summary>
		protected SortedList<string, IfIWorkFileInfo> RecentFiles { get; set; }
		/// <summary>
		/// Files that got an entry from ValidateCheckedoutDocument last pass. They are offered as
		/// candidates again even when unchanged on disk.
		/// </summary>
		protected SortedList<string, IfIWorkFileInfo> OfflineFiles { get; set; }
		/// <summary>
		/// Lower-cased paths the last purge refused. They are rebuilt on every purge and merged
		/// into the next offline scan if they still exist.
		/// </summary>
		protected List<string> NonPurgeableFiles { get; set; }
		/// <summary>
		/// MinValue makes the first purge check pass the interval test.
		/// </summary>
		protected DateTime LastPurgeRecentTime { get; set; }
		protected IOfflineServiceReminder DocCloseReminder { get; set; }
		/// <summary>
		/// Serialises the reminder event handlers and the reminder pipe message, which change
		/// OfflineScanInterval or call DocCloseReminder.
		/// </summary>
		protected object _lock = new object();

		public WOfflineServiceManager()
		{
			Name = "offline service manager";
			Server = new WIPCServer("daldaTia Work offline service pipe");
			Server.ReceivedMessage += Server_ReceivedMessage;
			_stopHandle = new AutoResetEvent(false);
			_exitHandle = new AutoResetEvent(false);
			_awakeHandle = new AutoResetEvent(false);
			OfflineScanInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.Background);
			RecentPurgeInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.PurgeRecent);
			RecentFiles = new SortedList<string, IfIWorkFileInfo>();
			OfflineFiles = new SortedList<string, IfIWorkFileInfo>();
			NonPurgeableFiles = new List<string>();
			LastPurgeRecentTime = DateTime.MinValue;
			DocCloseReminder = WOfflineServiceReminder.CreateInstance();
			DocCloseReminder.ReminderTriggered += DocCloseReminder_ReminderTriggered;
			DocCloseReminder.ReminderDismissed += DocCloseReminder_ReminderDismissed;
			DocCloseReminder.ReminderSnoozed += DocCloseReminder_ReminderSnoozed;
		}

		/// <summary>
		/// A snooze leaves the interval unchanged and only wakes the loop.
		/// </summary>
		private void DocCloseReminder_ReminderSnoozed(object sender, System.EventArgs e)
		{
			lock (_lock)
			{
				_awakeHandle.Set();
			}
		}

		/// <summary>
		/// Restores the background interval and wakes the loop, so the next wait already uses the
		/// longer timeout.
		/// </summary>
		private void DocCloseReminder_ReminderDismissed(object sender, System.EventArgs e)
		{
			lock (_lock)
			{
				OfflineScanInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.Background);
				_awakeHandle.Set();
			}
		}

		/// <summary>
		/// Switches to the doc-close reminder interval and wakes the loop, so the next wait uses
		/// that timeout.
		/// </summary>
		private void DocCloseReminder_ReminderTriggered(object sender, System.EventArgs e)
		{
			lock (_lock)
			{
				OfflineScanInterval = WAgentServiceIntervals.GetValue(WAgentServiceIntervalType.DocCloseReminder);
				_awakeHandle.Set();
			}
		}

		#region "IDisposable Support"
		private bool disposedValue = false;

		/// <summary>
		/// The reminder is dismissed before the handles and server are released. disposedValue
		/// makes a second call reach only the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					DocCloseReminder.Dismiss();
					_exitHandle.Dispose();
					_stopHandle.Dispose();
					_awakeHandle.Dispose();
					Server.Dispose();
					_exitHandle = null;
					_stopHandle = null;
					_awakeHandle = null;
					Server = null;
					DocCloseReminder = null;
				}
				disposedValue = true;
			}

			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Dispatches on the message's runtime type; any other type is only logged as an error.
		/// </summary>
		protected void Server_ReceivedMessage(WIPCMessageBase message)
		{
			if (message is WIPCOfflineListingRequest)
				OnReceivedMessage(message as WIPCOfflineListingRequest);
			else if (message is WIPCOfflineListingReminder)
				OnReceivedMessage(message as WIPCOfflineListingReminder);
			else
				Log.Error(string.Format("received un-supported message: {0}", message.TypeFullName));
		}

		/// <summary>
		/// A listing request only wakes the loop for an immediate pass.
		/// </summary>
		private void OnReceivedMessage(WIPCOfflineListingRequest message)
		{
			Log.Debug(string.Format("recevied {0} message", message.GetType()), LogSettingsType.Debug);
			_awakeHandle.Set();
		}

		/// <summary>
		/// Dismiss is checked first, so a message with both Dismiss and Snooze set only dismisses.
		/// </summary>
		private void OnReceivedMessage(WIPCOfflineListingReminder message)
		{
			Log.Debug(string.Format("recevied {0} message", message.GetType()), LogSettingsType.Debug);
			lock (_lock)
			{
				if (message.Dismiss)
				{
					DocCloseReminder.Dismiss();
					return;
				}

				if (message.Snooze)
				{
					DocCloseReminder.Snooze();
				}
			}
		}

		/// <summary>
		/// The monitor starts only if not already running and the pipe server starts. If
		/// Server.Start fails, Running stays false and false is returned.
		/// </summary>
		public override bool Start()
		{
			Log.TraceEnter(LogSettingsType.Debug);

			if (!Running && Server.Start())
			{
				StartMonitor();
				Running = true;
			}

			Log.TraceExit(Running.ToString(), LogSettingsType.Debug);
			return Running;
		}

		/// <summary>
		/// Resets the events and clears all per-pass state, so after a restart the first pass
		/// treats every scanned file as new. The indexer is created here because Stop disposes it
		/// and sets it to null.
		/// </summary>
		private void StartMonitor()
		{
			_stopHandle.Reset();
			_exitHandle.Reset();
			_awakeHandle.Reset();
			RecentFiles.Clear();
			OfflineFiles.Clear();
			NonPurgeableFiles.Clear();

			if (RecentFolderIndexer == null)
				RecentFolderIndexer = WRecentFolderIndexer.CreateInstance();

			IWorkTask.Run_Async(() => MonitorProc());
		}

		/// <summary>
		/// Running becomes false only when Server.Stop reports success, and the return value is
		/// true when stopped.
		/// </summary>
		public override bool Stop()
		{
			Log.TraceEnter(LogSettingsType.Debug);

			if (Running)
			{
				_stopHandle.Set();
				_exitHandle.WaitOne(ExitInterval);

				if (RecentFolderIndexer != null)
				{
					RecentFolderIndexer.Dispose();
					RecentFolderIndexer = null;
				}

				Running = !Server.Stop();
			}

			Log.TraceExit((!Running).ToString(), LogSettingsType.Debug);
			return !Running;
		}

		/// <summary>
		/// Each step is caught on its own, so one failing step does not skip the others or end the
		/// loop. The second index refresh makes the index reflect the purge's deletions before the
		/// next pass.
		/// </summary>
		protected void MonitorProc()
		{
			Log.TraceEnter(LogSettingsType.Debug);

			try
			{
				// The wait comes first, so the first pass runs only after one interval or an awake
				// signal.
				while (!WaitForStop())
				{
					try
					{
						UpdateRecentFolderIndexer();
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "RecentFolderIndexer.Refresh() before processing");
					}

					try
					{
						ProcessOfflineFiles();
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "ProcessOfflineFiles");
					}

					try
					{
						PurgeRecentFolder();
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "PurgeRecentFolder");
					}

					try
					{
						UpdateRecentFolderIndexer();
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "RecentFolderIndexer.Refresh() after processing");
					}
				}
			}
			catch (System.Exception ex)
			{
				// Only an exception escaping WaitForStop itself reaches here, and it ends the
				// loop.
				WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "MonitorProc");
			}
			finally
			{
				_exitHandle.Set();
			}

			Log.TraceExit(LogSettingsType.Debug);
		}

		protected virtual void UpdateRecentFolderIndexer()
		{
			RecentFolderIndexer.Refresh();
		}

		protected virtual void PurgeRecentFolder()
		{
			// Throttles purging. For example, if the interval were 3600000 ms and the last purge
			// was 10 minutes ago, 600000 < 3600000 and the method returns.
			if ((DateTime.Now - LastPurgeRecentTime).TotalMilliseconds < RecentPurgeInterval)
			{
				return;
			}

			var sw = new Stopwatch();
			sw.Start();

			var recentRootDir = StaticMethods.WDocumentManager_GetRecentDocumentDirectory();
			var ageThreshold = GetPurgeRecentAgeThreshold();
			var candidates = RecentFolderIndexer.GetFilesOlderThan(ageThreshold, false);
			Log.Debug(string.Format("found {0} file(s) older than {1} day(s)", candidates.Count, ageThreshold), LogSettingsType.Debug);
			NonPurgeableFiles.Clear();
			var purgeables = new List<IfIWorkFileInfo>();

			foreach (var fi in candidates.Values)
			{
				var accept = true;

				try
				{
					// Files that are in use, or whose document profile CanPurgeDocument rejects,
					// are kept. A file with no profile (null wDoc) is accepted.
					if (FileUtil.IsInUse(fi.FullName))
					{
						Log.Debug("file cannot be purged (reason: in use) - " + fi.FullName, LogSettingsType.Debug);
						accept = false;
					}
					else
					{
						var wDoc = StaticMethods.WDocProfileManager_GetWDocumentFromPath(fi.FullName);

						if (wDoc != null && !CanPurgeDocument(wDoc))
						{
							Log.Debug("file cannot be purged - " + fi.FullName, LogSettingsType.Debug);
							accept = false;
						}
					}
				}
				catch (System.Exception ex)
				{
					WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "PurgeRecentFolder");
					// Any failure while checking a file counts as not purgeable.
					accept = false;
				}

				if (accept)
					purgeables.Add(fi);
				else
				{
					// Stored lower-case so the check against sibling paths below ignores case.
					var s = fi.FullName.ToLowerInvariant();

					if (!NonPurgeableFiles.Contains(s))
						NonPurgeableFiles.Add(s);
				}
			}

			if (purgeables.Any())
			{
				var sbLog = new System.Text.StringBuilder();
				sbLog.Append("moved the following files to recycle bin");

				foreach (var fi in purgeables)
				{
					try
					{
						var dir = fi.Directory;

						// Deletes every file in the document's folder tree with the same base name
						// and any extension. For example, report.docx also takes report.pdf and
						// sub/report.tmp. Each sibling is rechecked against NonPurgeableFiles and
						// CanPurgeDocument first.
						foreach (var fi2 in dir.GetFiles(IOPath.GetFileNameWithoutExtension(fi.Name) + ".*", System.IO.SearchOption.AllDirectories))
						{
							var wDoc2 = StaticMethods.WDocProfileManager_GetWDocumentFromPath(fi2.FullName);

							if (NonPurgeableFiles.Contains(fi2.FullName.ToLowerInvariant()) || (wDoc2 != null && !CanPurgeDocument(wDoc2)))
								continue;

							sbLog.AppendLine();
							sbLog.Append(fi2.FullName);

							if (fi2.IsReadOnly)
								fi2.IsReadOnly = false;

							// OnlyErrorDialogs means a failing delete can still show a dialog, and
							// SendToRecycleBin keeps the file recoverable.
							StaticMethods.Microsoft_VisualBasic_FileIO_FileSystem_DeleteFile(fi2.FullName, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
						}
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "PurgeRecentFolder");
					}
				}

				Log.Info(sbLog.ToString());
			}

			sw.Stop();
			Log.Debug(string.Format("purged {0} documents (including auxiliary files) in {1} ms", purgeables.Count, sw.ElapsedMilliseconds), LogSettingsType.Debug);
			// Empty folders are purged with the same day threshold. LastPurgeRecentTime is updated
			// only after this, so a purge that throws earlier is retried on the next pass.
			PurgeEmptyFolders(recentRootDir, ageThreshold);
			LastPurgeRecentTime = DateTime.Now;
		}

		/// <summary>
		/// Delete(true) is recursive, so anything inside a folder the indexer reports as empty is
		/// removed too. Failures are logged and skipped, and count includes only successful
		/// deletes.
		/// </summary>
		protected virtual void PurgeEmptyFolders(string root, double threshold)
		{
			var sw = new Stopwatch();
			sw.Start();
			var folders = RecentFolderIndexer.GetEmptyFoldersOlderThan(threshold);
			int count = 0;

			foreach (var folder in folders)
			{
				try
				{
					Log.Debug("purge 'empty' folder - " + folder.FullName, LogSettingsType.Debug);
					folder.Delete(true);
					count++;
				}
				catch (System.Exception ex)
				{
					WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "PurgeEmptyFolders");
				}
			}

			sw.Stop();
			Log.Debug(string.Format("purged {0} empty folders in {1} ms", count, sw.ElapsedMilliseconds), LogSettingsType.Debug);
		}

		/// <summary>
		/// Scans files newer than the purge threshold and re-adds still-existing non-purgeable
		/// files. ProcessScannedFiles then narrows these to new, changed or previously listed
		/// files. Each candidate with a document profile is classified, and only upload, overdue
		/// and close-reminder entries are sent, bracketed by Begin and End messages.
		/// </summary>
		protected virtual void ProcessOfflineFiles()
		{
			var sw = new Stopwatch();
			sw.Start();
			var diffs = RecentFolderIndexer.GetFilesNewerThan(GetPurgeRecentAgeThreshold(), true);

			// sync case where user declines file checkin to fall back the file into non-purgeable file list
			// must verify this non-purgeable file still exists on disk, can not simply put into the list result,
			// diffs normally shall contain those do not sync with one another, for example, a file may had had been
			// recoverd into recent folder, non-sync

			foreach (var filePath in NonPurgeableFiles)
			{
				if (!diffs.ContainsKey(filePath))
				{
					var fileInfo2 = IWorkFileInfo.CreateInstance(filePath);
					
					if (fileInfo2.Exists)
						diffs.Add(filePath, fileInfo2);
				}
			}

			ProcessScannedFiles(diffs, out var candidates);
			Log.Debug(string.Format("found {0} files for offline processing", candidates.Count), LogSettingsType.Debug);
			var fidl = new List<WIPCOfflineFile>();
			// Cleared only after ProcessScannedFiles has read it, then rebuilt from this pass's
			// results.
			OfflineFiles.Clear();
			// Refreshed before the loop so the ShouldRemind calls in ValidateCheckedoutDocument
			// see current reminder state.
			DocCloseReminder.Refresh();

			foreach (var kvp in candidates)
			{
				var wDoc = StaticMethods.WDocProfileManager_GetWDocumentFromPath(kvp.Key);

				if (wDoc != null)
				{
					var fid = ValidateCheckedoutDocument(kvp.Value, wDoc);

					if (fid != null)
					{
						if (fid is WIPCOfflineUploadFile || fid is WIPCOfflineCheckoutOverdueFile || fid is WIPCOfflineDocCloseReminderFile)
						{
							fidl.Add(fid);
						}

						// Plain WIPCOfflineFile results are not sent but are still tracked, so the
						// document is re-evaluated next pass even if its file is unchanged.
						OfflineFiles.Add(kvp.Key, kvp.Value);
					}
				}
			}

			var sbLog = new System.Text.StringBuilder();
			sbLog.Append(string.Format("offline listing files (total: {0})", fidl.Count));
			// Begin and End are sent on every pass, even when fidl is empty.
			WIPCClient<WIPCOfflineListingBegin>.Send("daldaTia Work sync checkin service pipe", new WIPCOfflineListingBegin());

			foreach (var fid in fidl)
			{
				sbLog.AppendLine();
				sbLog.Append(fid.FilePath);

				if (fid is WIPCOfflineUploadFile)
				{
					sbLog.Append(", category: upload");

					WIPCClient<WIPCOfflineUploadListing>.Send("daldaTia Work sync checkin service pipe", new WIPCOfflineUploadListing() {
						File = fid as WIPCOfflineUploadFile
					});

					continue;
				}

				if (fid is WIPCOfflineCheckoutOverdueFile)
				{
					sbLog.Append(", category: checkout overdue");

					WIPCClient<WIPCOfflineCheckoutOverdueListing>.Send("daldaTia Work sync checkin service pipe", new WIPCOfflineCheckoutOverdueListing() {
						File = fid as WIPCOfflineCheckoutOverdueFile
					});

					continue;
				}

				if (fid is WIPCOfflineDocCloseReminderFile)
				{
					sbLog.Append(", category: close before leave");

					WIPCClient<WIPCOfflineDocCloseReminderListing>.Send("daldaTia Work sync checkin service pipe", new WIPCOfflineDocCloseReminderListing() {
						File = fid as WIPCOfflineDocCloseReminderFile
					});

					continue;
				}

				sbLog.Append(", category: unknown, ignored");
			}

			WIPCClient<WIPCOfflineListingEnd>.Send("daldaTia Work sync checkin service pipe", new WIPCOfflineListingEnd());
			Log.Debug(sbLog.ToString(), LogSettingsType.Debug);
			sw.Stop();
			Log.Debug(string.Format("processed {0} files in {1} ms, listed {2} in work agent", diffs.Count, sw.ElapsedMilliseconds, fidl.Count), LogSettingsType.Debug);
		}

		/// <summary>
		/// Candidates are changed files, new files and still-present OfflineFiles entries. Example:
		/// RecentFiles {a,b}, scan {b (new write time), c}, OfflineFiles {a}. The result is
		/// candidates {b,c}, RecentFiles {b,c}, and a dropped from OfflineFiles. An empty scan
		/// clears RecentFiles, leaves OfflineFiles as it is, and returns no candidates.
		/// </summary>
		protected void ProcessScannedFiles(SortedList<string, IfIWorkFileInfo> scannedFiles, out SortedList<string, IfIWorkFileInfo> candidates)
		{
			candidates = new SortedList<string, IfIWorkFileInfo>();

			if (scannedFiles.Any())
			{
				List<string> newFiles, removedFiles;
				CompareWithRecentFiles(scannedFiles, candidates, out newFiles, out removedFiles);
						
				foreach (var filePath in removedFiles)
				{
					RecentFiles.Remove(filePath);
				}

				foreach (var filePath in newFiles)
				{
					var fi = scannedFiles[filePath];
					
					try
					{
						RecentFiles.Add(filePath, fi);
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "RecentFiles.Add");
					}

					try
					{
						candidates.Add(filePath, fi);
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "candidates.Add");
					}
				}

				removedFiles.Clear();

				foreach (var filePath in OfflineFiles.Keys)
				{
					try
					{
						if (!scannedFiles.ContainsKey(filePath))
							removedFiles.Add(filePath);
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "removedFiles.Add");
					}
				}

				foreach (var filePath in removedFiles)
				{
					OfflineFiles.Remove(filePath);
				}

				foreach (var kvp in OfflineFiles)
				{
					try
					{
						if (!candidates.ContainsKey(kvp.Key))
							candidates.Add(kvp.Key, RecentFiles[kvp.Key]);
					}
					catch (System.Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "candidates.Add 2");
					}
				}
			}
			else
			{
				RecentFiles.Clear();
			}
		}

		/// <summary>
		/// Merge-walks two sorted key lists in one pass, so both must be ordered like
		/// string.Compare, which matches SortedList's default comparer. Example: scan [a,c] and
		/// recent [b,c] give a as new and b as removed. For c, a differing write or creation time
		/// makes it a candidate.
		/// </summary>
		private void CompareWithRecentFiles(SortedList<string, IfIWorkFileInfo> scannedFiles, SortedList<string, IfIWorkFileInfo> candidates, out List<string> newFiles, out List<string> removedFiles)
		{
			newFiles = new List<string>();
			removedFiles = new List<string>();
			int i = 0, j = 0;

			while (i < scannedFiles.Count && j < RecentFiles.Count)
			{
				var a = scannedFiles.Keys[i];
				var b = RecentFiles.Keys[j];
				var result = string.Compare(a, b);

				if (result == 0)
				{
					var fi1 = RecentFiles[b];
					var fi2 = scannedFiles[a];

					if (fi1.LastWriteTime != fi2.LastWriteTime || fi1.CreationTime != fi2.CreationTime)
						candidates.Add(a, fi2);

					// Replacing the value of an existing key leaves Keys unchanged, so the indices
					// stay valid during the walk.
					RecentFiles[b] = scannedFiles[a];
					i++;
					j++;
				}
				else if (result > 0)
				{
					removedFiles.Add(b);
					j++;
				}
				else
				{
					newFiles.Add(a);
					i++;
				}
			}

			while (i < scannedFiles.Count)
			{
				newFiles.Add(scannedFiles.Keys[i]);
				i++;
			}

			while (j < RecentFiles.Count)
			{
				removedFiles.Add(RecentFiles.Keys[j]);
				j++;
			}
		}

		/// <summary>
		/// The option value must parse as a positive number. For example, "14" gives 14 days, while
		/// "0" or "abc" fall back to 30.
		/// </summary>
		protected double GetPurgeRecentAgeThreshold()
		{
			double ageThreshold = PURGE_RECENT_AGE_THRESHOLD;
			var val = StaticMethods.WOptionsManager_GetOptionValue(Options, "common", "iwPurgeRecentAgeThreshold", string.Empty);
			double val2;

			if (!string.IsNullOrEmpty(val) && double.TryParse(val, out val2) && val2 > 0)
				ageThreshold = val2;

			return ageThreshold;
		}

		/// <summary>
		/// Returns false for documents created offline, checked out by this user on this device, or
		/// modified locally. Otherwise it logs the details and returns true; a logging failure does
		/// not change the result.
		/// </summary>
		protected bool CanPurgeDocument(IWDocument wDoc)
		{
			var accept = true;

			if (wDoc.IsVirtual ||
				StaticMethods.WDocumentManager_IsDocumentCheckedOutByMeAtThisDevice(wDoc) ||
				StaticMethods.WDocumentManager_IsWorkSiteFileModified(wDoc, Options, false))
			{
				return false;
			}

			try
			{
				var sb = new System.Text.StringBuilder();
				sb.AppendLine("document " + wDoc.ID + " can be purged >>>");
				sb.AppendLine(string.Format(">>> created offline: {0}", wDoc.IsVirtual));
				sb.AppendLine(">>> checkout loc: " + wDoc.checkout_location);
				sb.AppendLine(">>> server file edit date: " + wDoc.EditDate.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff") + " (UTC)");
				sb.AppendLine(">>> server file modified date: " + wDoc.FileModifyDate.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff") + " (UTC)");
				sb.Append(">>> local file modified date: " + IWorkFile.GetLastWriteTimeUtc(wDoc.FilePath).ToString("yyyy-MM-dd HH:mm:ss.fff") + " (UTC)");
				Log.Info(sb.ToString());
			}
			catch (System.Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.SendToEnabled, ex, "CanPurgeDocument");
			}

			return accept;
		}

		/// <summary>
		/// Returns int.MaxValue when the reminder option is off, so no checkout age reaches it in
		/// practice. Zero is accepted, so "0" makes every checkout overdue, while "-1" falls back
		/// to 6.
		/// </summary>
		protected double GetCheckoutOverdueAgeThreshold()
		{
			if (!StaticMethods.WOptionsManager_GetOptionValueAsBoolean(Options, "common", "iwUseCheckoutOverdueReminder", true))
				return int.MaxValue;

			double ageThreshold = CHECKOUT_OVERDUE_AGE_THRESHOLD;
			var val = StaticMethods.WOptionsManager_GetOptionValue(Options, "common", "iwCheckoutOverdueAgeThreshold", string.Empty);
			double val2;

			if (!string.IsNullOrEmpty(val) && double.TryParse(val, out val2) && val2 >= 0)
				ageThreshold = val2;

			return ageThreshold;
		}

		/// <summary>
		/// Returns null unless the document is checked out here and has an IWL. The checks run in
		/// priority order: upload (file not in use and modified locally or check-in not allowed),
		/// then overdue, then close reminder (file in use and reminder due), then a plain entry. An
		/// in-use file therefore never becomes an upload.
		/// </summary>
		protected WIPCOfflineFile ValidateCheckedoutDocument(IfIWorkFileInfo fi, IWDocument wDoc)
		{
			if (!StaticMethods.WDocumentManager_IsDocumentCheckedOutByMeAtThisDevice(wDoc))
				return null;

			if (string.IsNullOrEmpty(wDoc.IWL))
			{
				Log.Debug("ignore document with empty IWL link, id: " + wDoc.ID, LogSettingsType.Debug);
				return null;
			}

			var fileInUse = FileUtil.IsInUse(fi.FullName);
			var fileInUse2 = false;
			var explicitCheckout = wDoc.AdditionalProperties.ItemByName("ExplicitCheckout")?.Value;

			// An ExplicitCheckout value of "2" counts as in use even when the file itself is not
			// locked.
			if (!string.IsNullOrEmpty(explicitCheckout) && explicitCheckout == "2")
				fileInUse2 = true;

			if (!fileInUse2 && !fileInUse && (StaticMethods.WDocumentManager_IsWorkSiteFileModified(wDoc, Options, false) || !wDoc.IsOperationAllowed(IWEnumFileOperation.enumFileOpCheckIn)))
			{
				return new WIPCOfflineUploadFile() {
					FilePath = fi.FullName,
					BaseIWL = wDoc.IWL,
					DocDescription = wDoc.Description,
					OpenIWL = IWLink.FromIWL(wDoc.IWL).AppendVerb("WShellFileOpenCmd").ToString(),
					CheckinIWL = IWLink.FromIWL(wDoc.IWL).AppendVerb("WFileCheckinCmd").ToString(),
					UnlockIWL = IWLink.FromIWL(wDoc.IWL).AppendVerb("WFileDiscardCmd").ToString()
				};
			}

			// Local checkout time is compared with now. For example, a checkout 8 hours ago
			// against a 6-hour threshold is overdue.
			var checkOutDate = wDoc.checkout_date.ToLocalTime();
			var ts = DateTime.Now - checkOutDate;
			var ageThreshold = GetCheckoutOverdueAgeThreshold();

			if (ts.TotalHours >= ageThreshold)
			{
				// A checkout_date of MinValue reports the duration as the negative threshold, for
				// example -6, instead of the huge elapsed span.
				return new WIPCOfflineCheckoutOverdueFile() {
					FilePath = fi.FullName,
					BaseIWL = wDoc.IWL,
					DocDescription = wDoc.Description,
					AgeThreshold = ageThreshold,
					CheckedoutDuration = (wDoc.checkout_date == DateTime.MinValue) ? -ageThreshold : ts.TotalHours,
					FileInUse = (fileInUse | fileInUse2),
					OpenIWL = IWLink.FromIWL(wDoc.IWL).AppendVerb("WShellFileOpenCmd").ToString(),
					UnlockIWL = IWLink.FromIWL(wDoc.IWL).AppendVerb("WFileDiscardCmd").ToString()
				};
			}

			// Only reached for documents that are not overdue, and only while the file is in use
			// and the reminder says to remind.
			if ((fileInUse | fileInUse2) && DocCloseReminder.ShouldRemind())
			{
				return new WIPCOfflineDocCloseReminderFile() {
					FilePath = fi.FullName,
					BaseIWL = wDoc.IWL,
					DocDescription = wDoc.Description,
					ReminderHour = DocCloseReminder.TimeOfDay,
					CheckedoutDuration = ts.TotalHours,
					OpenIWL = IWLink.FromIWL(wDoc.IWL).AppendVerb("WShellFileOpenCmd").ToString()
				};
			}

			// The plain entry is never sent, but it keeps the file in OfflineFiles.
			return new WIPCOfflineFile() {
				FilePath = fi.FullName,
				BaseIWL = wDoc.IWL,
				DocDescription = wDoc.Description
			};
		}

		/// <summary>
		/// Returns true only when the stop event fired. An awake signal or a timeout returns false
		/// and runs a pass, and the signalled AutoResetEvent resets itself on release.
		/// </summary>
		protected virtual bool WaitForStop()
		{
			var events = new AutoResetEvent[] { _stopHandle, _awakeHandle };
			var index = WaitHandle.WaitAny(events, OfflineScanInterval);
			return index == 0;
		}
	}
}
