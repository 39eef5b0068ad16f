/*
 * Removes an installed product found by GUID under the Uninstall registry keys. Cleanup loads its
 * entry through ProcessRequest and skips SxS bundles and GUIDs already in CleanedGuids. With
 * remove type Uninstall, it runs the product's own uninstaller, trying InstallShield, then bundle,
 * then MSI. Otherwise it deletes install folders and registry keys. The caller's CleanedGuids list
 * is shared and gains every GUID removed here, so later handlers skip it. Each uninstaller runs
 * hidden: the code waits up to ten minutes, then for child processes, then for the process to
 * exit.
 */
using mibeRex;
using jalvoTra;
using daldaTia.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

namespace imInstallerCleanup
{
	public class GuidHandler
	{
		/// <summary>
		/// The constructor is protected, so instances are created through this delegate.
		/// </summary>
		public static Func<string, ERemoveType, bool, GuidHandler> CreateInstance { get; } = (a, b, c) => new GuidHandler(a, b, c);

		protected readonly string _currGuid;
		protected IWAppInfo _wAppInfo;
		protected readonly bool _silent;
		protected ERemoveType _eRemoveType;
		protected List<IWRunningApp> _wRunningApps;

		/// <summary>
		/// A null or empty guid throws. _wAppInfo stays null until ProcessRequest runs.
		/// </summary>
		protected GuidHandler(string guid, ERemoveType removeType, bool silent)
		{
			if (string.IsNullOrEmpty(guid))
			{
				throw new ArgumentOutOfRangeException(nameof(guid));
			}

			_currGuid = guid;
			_silent = silent;
			_eRemoveType = removeType;
		}

		public List<string> CleanedGuids { get; set; }

		/// <summary>
		/// Returns true when the entry is missing, is an SxS bundle or was already handled.
		/// Otherwise it returns the uninstall or cleanup result. Any exception, including those
		/// from the InstallShield path, is logged and gives false. A non-null cleanedGuids list is
		/// modified in place.
		/// </summary>
		public bool Cleanup(List<string> cleanedGuids, List<IWRunningApp> wRunningApps)
		{
			try
			{
				CleanedGuids = cleanedGuids;
				if (CleanedGuids == null)
				{
					CleanedGuids = new List<string>();
				}

				if (!ProcessRequest())
				{
					return true;
				}

				// Compares the GUID stored in the registry entry, not the requested _currGuid.
				if (CleanedGuids.Contains(_wAppInfo.Guid))
				{
					WLogger.Info("Ignored, reason: already handled");
					return true;
				}

				_wRunningApps = wRunningApps;

				// HandleUninstall returns false only when the remove type is not Uninstall, so the
				// folder and registry cleanup below runs only for other remove types.
				if (HandleUninstall(out var result))
				{
					return result;
				}

				return HandleCleanupPreviousBuilds();

			}
			catch (Exception ex)
			{
				WLogger.Error(ex);
				Console.WriteLine(ex.Message);
			}

			return false;
		}

		/// <summary>
		/// Registry keys are touched only after folder removal succeeds, so a failed deletion
		/// leaves the entry visible.
		/// </summary>
		private bool HandleCleanupPreviousBuilds()
		{
			if (!RemoveFoldersAndFiles())
			{
				return false;
			}

			if (!RemoveOrHideRegistryKeys())
			{
				return false;
			}

			WLogger.Info($"{_wAppInfo.Guid} has been removed successfully. ");
			return true;
		}

		protected bool ProcessRequest()
		{
			// Every later step reads _wAppInfo and assumes this lookup found an entry. The native
			// view is tried before WOW6432Node.
			_wAppInfo = WRegMgr.GetRegBaseKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", _currGuid, RegistryHive.LocalMachine);
			if (_wAppInfo == null)
			{
				_wAppInfo = WRegMgr.GetRegWoW6432ProcInfo("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall", _currGuid);
			}

			WLogger.Info($"Found to be clean up item {_currGuid}: \"{_wAppInfo?.DisplayName}\", \"{_wAppInfo?.DisplayVersion}\", \"{_wAppInfo?.InstallLocation}\"");

			if (_wAppInfo != null && _wAppInfo.IsSxSBundle)
			{
				WLogger.Info("Ignored, reason: sxs bundle");
				return false;
			}

			// False both when no entry exists and when it is an SxS bundle, so Cleanup treats both
			// as "nothing to do".
			return _wAppInfo != null;
		}

		/// <summary>
		/// The return value says whether this path took the request, and result says whether
		/// removal succeeded. The first matching kind wins. An entry matching no kind still returns
		/// true with result false.
		/// </summary>
		protected bool HandleUninstall(out bool result)
		{
			result = false;

			if (_eRemoveType != ERemoveType.Uninstall)
			{
				WLogger.Info($"Abort HandleUninstall, reason: expect 'uninstall' remove type, actual: {_eRemoveType}, result: false");
				return false;
			}

			if (CleanedGuids.Contains(_wAppInfo.Guid))
			{
				WLogger.Info("Abort HandleUninstall, reason: already cleaned up, result: true");
				result = true;
				return true;
			}

			if (HandleUninstallInstallShield(out result))
			{
				WLogger.Info($"HandleUninstallInstallShield result: {result}");
				return true;
			}

			if (HandleUninstallMsiBundle(out result))
			{
				WLogger.Info($"HandleUninstallMsiBundle result: {result}");
				return true;
			}

			if (HandleUninstallMsi(out result))
			{
				WLogger.Info($"HandleUninstallMsi result: {result}");
				return true;
			}

			// SxS bundles are only recorded as cleaned; nothing is run.
			if (_wAppInfo.IsSxSBundle)
			{
				result = true;
				CleanedGuids.Add(_wAppInfo.Guid);
				WLogger.Info("Clean up " + _wAppInfo.Guid + " will be handled by daldaTiaWorkDesktopforWindows. ");
				return true;
			}

			WLogger.Info("HandleUninstall result: false");
			return true;
		}

		/// <summary>
		/// Returns true for every InstallShield entry. A failed uninstall is logged and result
		/// stays false, so the bundle and MSI paths are never tried.
		/// </summary>
		protected bool HandleUninstallInstallShield(out bool result)
		{
			result = false;

			if (_wAppInfo.IsInstallShield)
			{

				if (UninstallInstallShield())
				{
					result = true;
					CleanedGuids.Add(_wAppInfo.Guid);
					return true;
				}
				else
				{
					WLogger.Error("Failed to uninstall InstallShield build: " + _wAppInfo.Guid + " at " + _wAppInfo.InstallLocation + ". ");
				}

				return true;
			}

			return false;
		}

		protected bool HandleUninstallMsiBundle(out bool result)
		{
			result = false;

			if (_wAppInfo.IsBundle)
			{
				if (UninstallMsiBundle(_wAppInfo))
				{
					result = true;
					CleanedGuids.Add(_wAppInfo.Guid);
					return true;
				}
				else
				{
					WLogger.Error("Failed to uninstall bundle " + _wAppInfo.BundleCachePath + " id: " + _wAppInfo.Guid + ". ");
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// With no dependents, the MSI itself is uninstalled. With dependents, each one other than
		/// this GUID is uninstalled as a bundle instead, and one success is enough: two dependents
		/// where only the second succeeds still give true. If the only dependent is this GUID,
		/// result stays false.
		/// </summary>
		protected bool HandleUninstallMsi(out bool result)
		{
			result = false;

			if (!_wAppInfo.IsMsi)
			{
				return false;
			}

			// Read before uninstalling; the folder is deleted only after a successful removal.
			var installLocation = _wAppInfo.InstallLocation;

			var dependents = WRegMgr.GetDependents(_wAppInfo.Guid);
			result = dependents.Length == 0;
			if (!result)
			{
				foreach (var guid in dependents)
				{
					if (string.Compare(_wAppInfo.Guid, guid, StringComparison.Ordinal) != 0)
					{
						var dependentsAppInfo = WRegMgr.GetProcInfoByGuid(guid);
						if (UninstallMsiBundle(dependentsAppInfo))
						{
							result = true;
							CleanedGuids.Add(guid);
						}
					}
				}
			}
			else if (!UninstallMsi(_wAppInfo))
			{
				result = false;
			}

			if (result)
			{
				CleanedGuids.Add(_wAppInfo.Guid);

				if (!string.IsNullOrEmpty(installLocation))
				{
					DeleteFolderAndFiles(installLocation);
				}
			}

			return true;
		}

		private bool UninstallInstallShield()
		{
			// Splits UninstallString into the executable path and its arguments.
			var setupPath = WUtility.GetFilePathAndParameters(
				_wAppInfo.UninstallString, out string cmdParameters);

			// A missing setup executable counts as success once the uninstall key is deleted.
			if (!IWorkFile.Exists(setupPath))
			{
				WLogger.Info("Setup path does not exist, clean up uninstall reg key only - path: '" + setupPath + "'");
				WCleanReg.CreateInstance(_wAppInfo.Guid, true).DeleteUninstallRegkey();
				return true;
			}

			// Thrown out to Cleanup, which logs it and returns false.
			if (!IssFileManager.GetUninstIssFile(_wAppInfo, out var issFile))
			{
				throw new InvalidOperationException(issFile + " cannot be found. ");
			}

			var issOutputLog = WConfigure.GetISSOutputLog(_wAppInfo);

			WLogger.Info("\"" + setupPath + "\" " + cmdParameters + " /s /f1\"" + issFile + "\"");
			using (var uninstallProcess = new Process())
			{
				uninstallProcess.StartInfo.FileName = setupPath;
				// /s runs InstallShield silently, and /f1 names the response file that answers its
				// prompts.
				uninstallProcess.StartInfo.Arguments = " " + cmdParameters + " /s /f1\"" + issFile + "\"";
				uninstallProcess.StartInfo.ErrorDialog = true;
				uninstallProcess.StartInfo.UseShellExecute = false;
				uninstallProcess.StartInfo.CreateNoWindow = true;
				uninstallProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				uninstallProcess.StartInfo.RedirectStandardOutput = true;
				// run as Administrator
				uninstallProcess.StartInfo.Verb = "runas";

				uninstallProcess.ErrorDataReceived += UninstallProcess_ErrorDataReceived;

				WLogger.Info(uninstallProcess.StartInfo.FileName + " " + uninstallProcess.StartInfo.Arguments);
				uninstallProcess.Start();
				// Drains the redirected standard output so the child cannot block on a full pipe.
				uninstallProcess.BeginOutputReadLine();

				return WaitForInstallShieldExit(uninstallProcess, issOutputLog);
			}
		}

		private bool WaitForInstallShieldExit(Process uninstallProcess, string issOutputLog)
		{
			WLogger.Info($"SingleItemUninstall StartTime: {uninstallProcess.StartTime}");
			// 10 minutes is 600000 ms. This is not a hard limit: child processes are then polled
			// every 300 ms, and the final WaitForExit has no timeout.
			uninstallProcess.WaitForExit((int)TimeSpan.FromMinutes(10).TotalMilliseconds);
			while (WProcessManager.AnyChildProcessRunning(uninstallProcess.Id))
			{
				Thread.Sleep(300);
			}

			WLogger.Info($"SingleItemUninstall EndTime: {(uninstallProcess.HasExited ? uninstallProcess.ExitTime.ToString() : "running")}, Exited: {uninstallProcess.HasExited}");

			uninstallProcess.WaitForExit();
			uninstallProcess.ErrorDataReceived -= UninstallProcess_ErrorDataReceived;

			// The install folder and uninstall key are removed only on success.
			bool result = GetPostProcessStatus(uninstallProcess, issOutputLog);
			if (result)
			{
				CleanupInstallLocationFiles();
				WCleanReg.CreateInstance(_wAppInfo.Guid, true).DeleteUninstallRegkey();
			}

			return result;
		}

		/// <summary>
		/// Success is decided in one of two ways. With no output log, exit code 0 means success.
		/// Otherwise the log's response result must be 0, and the log is deleted after reading.
		/// </summary>
		private bool GetPostProcessStatus(Process uninstallProcess, string issOutputLog)
		{
			if (!CheckForInstallShieldOutputFile(uninstallProcess, issOutputLog, out var Result))
			{
				return Result;
			}

			var responseResult = IssFileManager.GetResponseResult(issOutputLog);
			if (IWorkFile.Exists(issOutputLog))
			{
				IWorkFile.Delete(issOutputLog);
			}

			if (responseResult == 0)
			{
				WLogger.Info($"Uninstall ExitTime : {uninstallProcess.ExitTime}, succeeded!");
				return true;
			}
			else
			{
				WLogger.Error($"Uninstall exitTime : {uninstallProcess.ExitTime}, Failed! GetPostProcessStatus: result: {responseResult}");
				return false;
			}
		}

		/// <summary>
		/// Returns true only when the log exists and must be parsed. Otherwise Result already holds
		/// the final answer.
		/// </summary>
		private bool CheckForInstallShieldOutputFile(Process uninstallProcess, string issOutputLog, out bool Result)
		{
			Result = false;

			if (!IWorkFile.Exists(issOutputLog))
			{
				if (uninstallProcess.ExitCode == 0)
				{
					WLogger.Info($"Uninstall exitTime: {uninstallProcess.ExitTime}; ExitCode: 0; succeeded!");
					Result = true;
					return false;
				}

				WLogger.Error($"ExitTime: {uninstallProcess.ExitTime}; exitCode: {uninstallProcess.ExitCode}");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Throws when ProcessRequest found nothing. Deletion is skipped without error when there
		/// is no install location or it is in use. The value returned is result from
		/// HandlePurgingInstallShieldFolder, which that method sets to true and never changes.
		/// </summary>
		protected bool RemoveFoldersAndFiles()
		{
			if (_wAppInfo == null)
			{
				throw new MissingMemberException("Missing installer " + _currGuid + "'s information");
			}

			if (CanDeleteFolderAndFiles() && !DeleteFolderAndFiles(_wAppInfo.InstallLocation))
			{
				WLogger.Error("Can't delete " + _wAppInfo.DisplayName + " (" + _wAppInfo.Guid + ")'s installLocation: " + _wAppInfo.InstallLocation);
				return false;
			}

			WLogger.Info($"Try to RemoveFoldersAndFiles {_wAppInfo.Guid}: {_wAppInfo.DisplayName} v: {_wAppInfo.DisplayVersion}, loc: {_wAppInfo.InstallLocation}, source: {_wAppInfo.InstallSource}, installShield: {_wAppInfo.IsInstallShield}.");

			HandlePurgingInstallShieldFolder(out bool result);
			return result;
		}

		/// <summary>
		/// Paths are compared after trimming trailing separators and ignoring case, so "C:\App\"
		/// matches "c:\app". Only an exact folder match blocks deletion; a subfolder does not.
		/// </summary>
		protected bool CanDeleteFolderAndFiles()
		{
			if (string.IsNullOrEmpty(_wAppInfo.InstallLocation))
			{
				// no install location
				return false;
			}

			if (_wRunningApps?.Count > 0)
			{
				var noTrailInstallLocation = _wAppInfo.InstallLocation.TrimEnd(Path.DirectorySeparatorChar);
				foreach (var runningApp in _wRunningApps)
				{
					var runningLocation = runningApp.RunningLocation;
					if (string.IsNullOrEmpty(runningLocation))
					{
						continue;
					}

					var noTrailRunningLocation = runningLocation.TrimEnd(Path.DirectorySeparatorChar);
					if (string.Compare(noTrailInstallLocation, noTrailRunningLocation, StringComparison.OrdinalIgnoreCase) == 0)
					{
						WLogger.Error($"Unable to clean up {noTrailInstallLocation}, due to it's in used by {runningApp.Name}.");
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Deletes the install folder, then the folder holding the executable from ModifyPath. The
		/// first error stops both steps and is only logged.
		/// </summary>
		protected void CleanupInstallLocationFiles()
		{
			try
			{
				if (Directory.Exists(_wAppInfo.InstallLocation))
				{
					WLogger.Info("Attempt to delete " + _wAppInfo.InstallLocation);
					var _FoldersBelow = new FileIOPermission(PermissionState.Unrestricted);
					_FoldersBelow.AddPathList(FileIOPermissionAccess.AllAccess, _wAppInfo.InstallLocation);
					_FoldersBelow.AllFiles = FileIOPermissionAccess.AllAccess;
					Directory.Delete(_wAppInfo.InstallLocation, recursive: true);
				}

				var installLocation = WUtility.GetFilePathWithoutParameter(_wAppInfo.ModifyPath);
				if (!string.IsNullOrEmpty(installLocation))
				{
					var parentFolder = Path.GetDirectoryName(installLocation);
					if (!string.IsNullOrEmpty(parentFolder) && IWorkDirectory.Exists(parentFolder))
					{
						WLogger.Info("Attempt to delete " + parentFolder);
						var _FoldersBelow = new FileIOPermission(PermissionState.Unrestricted);
						_FoldersBelow.AddPathList(FileIOPermissionAccess.AllAccess, parentFolder);
						_FoldersBelow.AllFiles = FileIOPermissionAccess.AllAccess;

						Directory.Delete(parentFolder, recursive: true);
					}
				}
			}
			catch (Exception ex)
			{
				WLogger.Error(ex);
			}

		}

		/// <summary>
		/// A null app gives false. QuietUninstallString is preferred over UninstallString. Only
		/// exit code 0 counts as success.
		/// </summary>
		private bool UninstallMsiBundle(IWAppInfo bundleApp)
		{
			if (bundleApp == null)
			{
				return false;
			}

			var quietUninstString = bundleApp.QuietUninstallString;
			if (string.IsNullOrEmpty(quietUninstString))
			{
				quietUninstString = bundleApp.UninstallString;
			}

			var setupPath = WUtility.GetFilePathAndParameters(
				quietUninstString, out string cmdParameters);

			// if log parameter not exist in uninstall string, then forcely log it to uninstall directory.
			var lowerParam = cmdParameters.ToLowerInvariant();
			// Adds a log file when no log switch is present: "/uninstall /quiet" becomes
			// "/uninstall /quiet /l \"<log>\"".
			if (!lowerParam.Contains("/l") && !lowerParam.Contains("/log"))
			{
				cmdParameters += " /l \"" + WConfigure.GetRepairUinstallLog(bundleApp) + "\"";
			}

			using (var uninstallProcess = new Process())
			{
				uninstallProcess.StartInfo.FileName = setupPath;
				uninstallProcess.StartInfo.Arguments = cmdParameters;
				uninstallProcess.StartInfo.ErrorDialog = true;
				uninstallProcess.StartInfo.UseShellExecute = false;
				uninstallProcess.StartInfo.CreateNoWindow = true;
				uninstallProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				uninstallProcess.StartInfo.RedirectStandardOutput = true;
				// run as Administrator
				uninstallProcess.StartInfo.Verb = "runas";

				uninstallProcess.ErrorDataReceived += UninstallProcess_ErrorDataReceived;

				WLogger.Info(uninstallProcess.StartInfo.FileName + " " + uninstallProcess.StartInfo.Arguments);
				uninstallProcess.Start();
				uninstallProcess.BeginOutputReadLine();
				WLogger.Info($"UninstallMsiBundle StartTime: {uninstallProcess.StartTime}");
				uninstallProcess.WaitForExit((int)TimeSpan.FromMinutes(10).TotalMilliseconds);
				WLogger.Info($"UninstallMsiBundle EndTime: {(uninstallProcess.HasExited ? uninstallProcess.ExitTime.ToString() : "running")}, Exited: {uninstallProcess.HasExited}");
				while (WProcessManager.AnyChildProcessRunning(uninstallProcess.Id))
				{
					Thread.Sleep(300);
				}

				uninstallProcess.WaitForExit();
				uninstallProcess.ErrorDataReceived -= UninstallProcess_ErrorDataReceived;

				if (uninstallProcess.ExitCode == 0)
				{
					WLogger.Info(bundleApp.DisplayName + " (" + bundleApp.Guid + ") uninstalled successfully!");
					return true;
				}
			}

			return false;
		}

		protected virtual bool UninstallMsi(IWAppInfo msiApp)
		{
			if (msiApp == null)
			{
				return false;
			}

			try
			{
				using (var uninstallProcess = new Process())
				{
					uninstallProcess.StartInfo.FileName = "msiexec.exe";
					// /x removes the product by GUID. REBOOT="R" suppresses a restart, /qn shows
					// no UI, and /l*v writes a verbose log.
					uninstallProcess.StartInfo.Arguments = " /x " + msiApp.Guid + " REBOOT=\"R\" /qn /l*v \"" + WConfigure.GetRepairUinstallLog(msiApp) + "\"";
					uninstallProcess.StartInfo.ErrorDialog = true;
					uninstallProcess.StartInfo.UseShellExecute = false;
					uninstallProcess.StartInfo.CreateNoWindow = true;
					uninstallProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					uninstallProcess.StartInfo.RedirectStandardOutput = true;
					// run as Administrator
					uninstallProcess.StartInfo.Verb = "runas";

					uninstallProcess.ErrorDataReceived += UninstallProcess_ErrorDataReceived;

					WLogger.Info(uninstallProcess.StartInfo.FileName + " " + uninstallProcess.StartInfo.Arguments);
					uninstallProcess.Start();
					uninstallProcess.BeginOutputReadLine();
					WLogger.Info($"UninstallMsi StartTime: {uninstallProcess.StartTime}");
					uninstallProcess.WaitForExit((int)TimeSpan.FromMinutes(10).TotalMilliseconds);
					WLogger.Info($"UninstallMsi EndTime: {(uninstallProcess.HasExited ? uninstallProcess.ExitTime.ToString() : "running")}, Exited: {uninstallProcess.HasExited}");
					while (WProcessManager.AnyChildProcessRunning(uninstallProcess.Id))
					{
						Thread.Sleep(300);
					}

					uninstallProcess.WaitForExit();
					uninstallProcess.ErrorDataReceived -= UninstallProcess_ErrorDataReceived;

					if (uninstallProcess.ExitCode == 0)
					{
						WLogger.Info(msiApp.DisplayName + " (" + msiApp.Guid + ") uninstalled successfully!");
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				WLogger.Error(ex);
			}

			return false;
		}

		/// <summary>
		/// Exceptions are logged, shown in a message box unless silent, and turned into false.
		/// </summary>
		private bool DeleteFolderAndFiles(string path)
		{
			try
			{
				return WUtility.DeleteFolderAndFiles(path);
			}
			catch (Exception ex)
			{
				WLogger.Error(ex);
				if (!_silent)
				{
					WMessageBoxEx.Show(ex.Message, "daldaTia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return false;
			}
		}

		/// <summary>
		/// result is always true. The return value is false for non-InstallShield entries;
		/// otherwise it tells whether the setup cache folder is gone.
		/// </summary>
		protected bool HandlePurgingInstallShieldFolder(out bool result)
		{
			result = true;

			if (!_wAppInfo.IsInstallShield)
			{
				return false;
			}

			var setupCacheFolder = GetSetupCacheFolder();
			return !IWorkDirectory.Exists(setupCacheFolder)
				|| DeleteFolderAndFiles(setupCacheFolder);
		}

		/// <summary>
		/// Returns the folder of the uninstall executable, falling back to ModifyPath:
		/// "C:\Cache\Setup\setup.exe -x" gives "C:\Cache\Setup". It returns empty when neither
		/// value is set.
		/// </summary>
		protected string GetSetupCacheFolder()
		{
			var setupCacheFolder = WUtility.GetFilePathWithoutParameter(
(!string.IsNullOrEmpty(_wAppInfo.UninstallString) ? _wAppInfo.UninstallString : _wAppInfo.ModifyPath));
			if (string.IsNullOrEmpty(setupCacheFolder))
			{
				return string.Empty;
			}

			return Path.GetDirectoryName(setupCacheFolder);
		}

		/// <summary>
		/// MSI and bundle entries are left alone here. Only other entries have their uninstall key
		/// deleted, honouring _silent.
		/// </summary>
		protected bool RemoveOrHideRegistryKeys()
		{
			if (_wAppInfo.IsMsi)
			{
				return true;
			}

			if (_wAppInfo.IsBundle)
			{
				return true;
			}

			return WCleanReg.CreateInstance(_wAppInfo.Guid, _silent).DeleteUninstallRegkey();
		}

		/// <summary>
		/// Empty and null lines are skipped; null arrives when the stream closes.
		/// </summary>
		private void UninstallProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Data))
			{
				WLogger.Error(e.Data);
			}
		}
	}
}
