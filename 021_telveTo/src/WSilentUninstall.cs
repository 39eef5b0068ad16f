/*
 * Silently uninstalls the current product through its InstallShield uninstaller, driven by a
 * response file, then hands off to WSilentCleanup. RunSilentUninstall resolves the current product
 * and bundle from the app info manager and chooses the log file. When no product remains, it runs
 * only the cleanup; otherwise it first asks running copies of the app to close. LaunchInstaller
 * starts the uninstaller with redirected output. WaitForInstallShieldExit then polls until the
 * uninstaller and its child processes finish, and maps the exit and response codes to a result. A
 * zero result triggers cleanup. Status and the error buffer change along the way and are read
 * through Status and ResultError.
 */
namespace telveTo
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;

    using mibeRex;
    using jalvoTra;

    public class WSilentUninstall : IWSilentUninstall
    {
        /// <summary>
        /// Collects uninstaller stderr lines and cleanup errors. It is cleared at the start of each
        /// RunSilentUninstall and exposed through ResultError.
        /// </summary>
        private readonly StringBuilder _errorData;

        // ***************************************************************************
        // Constructor
        // ***************************************************************************
        private WSilentUninstall(IWAppInfoManager appInfoMgr)
        {
            // Rejecting null here lets every later method dereference AppInfoMgr without checks.
            AppInfoMgr = appInfoMgr ?? throw new ArgumentNullException(nameof(appInfoMgr));

            ProcessHandler = WProcessHandler.CreateInstance();
            Status = EStatus.notStarted;
            IssUninstallFile = string.Empty;
            IssOutputFile = string.Empty;
            _errorData = new StringBuilder();
        }

        // ***************************************************************************
        // Properties
        // ***************************************************************************
        public EStatus Status { get; set; }

        public string ResultError => _errorData?.ToString();

        private IWProcessHandler ProcessHandler { get; set; }

        // ***************************************************************************
        // Events
        // ***************************************************************************
        public event EventHandler UninstallCancelled;
        public event RepairUninstallHandler UninstallFailed;
        public event RepairUninstallHandler CleanupFailed;
        private IWAppInfoManager AppInfoMgr { get; set; }
        /// <summary>
        /// Set by GetIssFiles before launch: the response file passed with /f1.
        /// </summary>
        private string IssUninstallFile { get; set; }
        /// <summary>
        /// Output file passed with /f2. The response result is parsed from it after the uninstaller
        /// exits.
        /// </summary>
        private string IssOutputFile { get; set; }
        protected IWAppInfo CurrentAppInfo { get; set; }

        protected IWAppInfo SxsBundleInfo { get; set; }

        // ***************************************************************************
        // CanUninstall
        // ***************************************************************************
        public bool CanUninstall()
        {
            var productName = AppInfoMgr.ProductName;

            // CloseAnyRunningApp decides whether the uninstall may go on. On false, Status becomes
            // canceled and UninstallCancelled fires before false is returned.
            if (ProcessHandler.CloseAnyRunningApp(productName))
            {
                Status = EStatus.canUninstall;
                WLogger.Info($"Status: {Status}");
                return true;
            }

            Status = EStatus.canceled;
            WLogger.Info($"Status: {Status}");
            UninstallCancelled?.Invoke(this, new EventArgs());
            return false;
        }

        public static Func<IWAppInfoManager, IWSilentUninstall> CreateInstance { get; }
            = appInfoMgr => new WSilentUninstall(appInfoMgr);

        // ***************************************************************************
        // Run
        // ***************************************************************************
        public int RunSilentUninstall()
        {
            try
            {
                if (!AppInfoMgr.RequestUninstall)
                {
                    AppInfoMgr.RequestUninstall = true;
                }

                // Clearing here keeps errors from an earlier run out of ResultError.
                _errorData.Clear();

                CurrentAppInfo = AppInfoMgr.GetCurrentProduct();
                SxsBundleInfo = AppInfoMgr.GetCurrentBundle();
                if (!AppInfoMgr.CustomLog)
                {
                    // The bundle is preferred over the product when naming the log. With CustomLog
                    // set, the current log file is left as it is.
                    WLogger.LogFile = WConfigure.GetRepairUinstallLog(SxsBundleInfo ?? CurrentAppInfo, 2);

                }
                // The AppSxsBundle is already uninstalled silently.
                if (CurrentAppInfo == null)
                {
                    return HandleNoSxSCleanup();
                }

                // Check if we can uninstall?
                if (!CanUninstall())
                {
                    // -101 marks a canceled uninstall. HandleNoSxSCleanup also treats this code
                    // from cleanup as not a failure.
                    return -101;
                }

                if (SxsBundleInfo == null)
                {
                    // With no current bundle, the product's dependent package takes its place.
                    // That choice also decides the ISS output log path later.
                    SxsBundleInfo = AppInfoMgr.GetDependentPackage(CurrentAppInfo);
                }

                if (CurrentAppInfo.IsInstallShield)
                {
                    Status = EStatus.started;
                    WLogger.Info($"Status: {Status}"); 

                    return Uninstall();
                }
                // Non-InstallShield products only log this message and fall through to return -1.
                WLogger.Info("Unexpected error: " + CurrentAppInfo.UninstallString + " does not support sxs. ");

            }
            catch (Exception e)
            {
                // Any exception lands here, including the missing-member and missing-ISS-file
                // exceptions thrown below. Status becomes failed, UninstallFailed gets the log
                // path and stack trace, and -1 is returned.
                Status = EStatus.failed;
                WLogger.Error(e);
                UninstallFailed?.Invoke(this, new ActionEventArgs(WLogger.LogFile, e.StackTrace));
            }

            return -1;
        }


        // ***************************************************************************
        // PRIVATE METHODS
        // ***************************************************************************
        private int Uninstall()
        {
            if (string.IsNullOrEmpty(CurrentAppInfo.Guid))
            {
                // Guid and UninstallString are required; without them the installer cannot be
                // launched or cleaned up after.
                throw new MissingMemberException(nameof(CurrentAppInfo), nameof(CurrentAppInfo.Guid));
            }

            if (string.IsNullOrEmpty(CurrentAppInfo.UninstallString))
            {
                throw new MissingMemberException(nameof(CurrentAppInfo), nameof(CurrentAppInfo.UninstallString));
            }

            GetIssFiles();

            // Cleanup runs only when the installer result is 0. A reboot result of 3010, or any
            // failure code, becomes -1 here and cleanup is skipped.
            return (LaunchInstaller() == 0) ? WSilentCleanup.CreateInstance(AppInfoMgr).RunSilentCleanup(true) : -1;
        }

        private int LaunchInstaller()
        {
            // Splits the uninstall string into an executable and its own arguments. It then
            // appends /s for silent mode, /f1 for the response file and /f2 for the output file.
            var filePath = WUtility.GetFilePathAndParameters(CurrentAppInfo.UninstallString, out var parameters);
            WLogger.Info(filePath + " " + parameters + " /s /f1\"" + IssUninstallFile + "\" /f2\"" + IssOutputFile +
                "\"");

            using (var proc = new Process())
            {
                proc.StartInfo.FileName = filePath;
                // Working directory is the folder of this assembly, not the uninstaller's own
                // folder.
                proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                proc.StartInfo.Arguments = " " + parameters + " /s /f1\"" + IssUninstallFile + "\" /f2\"" +
                    IssOutputFile + "\"";
                proc.StartInfo.ErrorDialog = false;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                // Output streams are redirected and read asynchronously once the process starts,
                // and error lines go to UninstallProcess_ErrorDataReceived.
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.Verb = "runas";
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.ErrorDataReceived += UninstallProcess_ErrorDataReceived;

                WLogger.Info("working directory: " + proc.StartInfo.WorkingDirectory);
                proc.Start();
                // Both redirected streams are read asynchronously so neither buffer fills and
                // stalls the child. Output lines have no handler and are dropped, while error
                // lines reach UninstallProcess_ErrorDataReceived.
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                return WaitForInstallShieldExit(proc);
            }
        }

        /// <summary>
        /// Returns 0 on success, 3010 when a reboot is needed, or the response result code on
        /// failure (the engine exit code when that result is zero).
        /// </summary>
        private int WaitForInstallShieldExit(Process uiProcess)
        {
            WLogger.Info($"Uninstall StartTime: {uiProcess.StartTime}");

            Status = EStatus.started;

            var i = 1;
            var j = 0;

            // The loop runs while the process or any child of its id is still running, so
            // completion also covers processes it spawned.
            while (!uiProcess.HasExited || WProcessManager.AnyChildProcessRunning(uiProcess.Id))
            {
                // Most passes sleep 25 ms. Pass 99 resets i to 30 and sleeps 36 ms. After that,
                // every 70th pass sleeps one ms more than the last such pass (37, 38, and so on).
                var sleepTime = 25;
                if (i++ >= 99)
                {
                    i = 30;
                    j++;
                    sleepTime = 35 + j;
                }

                Status = EStatus.processing;
                Thread.Sleep(sleepTime);
            }

            // Unhooked before reading results, so no further stderr lines are added to _errorData.
            uiProcess.ErrorDataReceived -= UninstallProcess_ErrorDataReceived;

            WLogger.Info($"Uninstall EndTime: {uiProcess.ExitTime}");

            Status = EStatus.completed;

            // The result is read before the output file is deleted on the next line, so the order
            // matters.
            var rresult = IssFileManager.GetResponseResult(IssOutputFile);

            WUtility.DeleteFile(IssOutputFile);

            // Traced cases: exit 0 with result 0 returns 0 after folder cleanup. Exit 0 with
            // result -1 returns 3010. Exit 0 with result -3 returns -3. Exit 5 with result 0
            // returns 5.
            if (uiProcess.ExitCode == 0 && rresult == 0)
            {
                Status = EStatus.succeeded;
                WLogger.Info($"ExitTime : {uiProcess.ExitTime}, succeeded!");

                CleanupLeftoutFoldersandFiles();

                return 0;
            }

            if (uiProcess.ExitCode == 0 && rresult == -1)
            {
                Status = EStatus.rebootRequired;
                WLogger.Info($"ExitTime : {uiProcess.ExitTime}: {IssFileManager.GetRepairResponseString(rresult)}");

                return 3010;
            }

            WLogger.Error($"Repair exitTime : {uiProcess.ExitTime}, Failed: {IssFileManager.GetRepairResponseString(rresult)}");

            Status = EStatus.failed;

            return rresult != 0 ? rresult : uiProcess.ExitCode;
        }

        /// <summary>
        /// Called on a background thread for each stderr line. Null or empty data, which also
        /// signals end of stream, is skipped.
        /// </summary>
        private void UninstallProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                _errorData.AppendLine(e.Data);
                WLogger.Error(e.Data);
            }
        }

        private int HandleNoSxSCleanup()
        {
            // Status is set to succeeded before cleanup runs and keeps that value whatever cleanup
            // returns.
            Status = EStatus.succeeded;

            WLogger.Info("SXS already uninstalled.");

            var cleanup = WSilentCleanup.CreateInstance(AppInfoMgr);

            var result = cleanup.RunSilentCleanup(true);

            // Codes 0 and -101 raise no event. Any other code raises CleanupFailed with the
            // collected errors, or with the code as text such as "-1" when there are none.
            if (result != 0 && (result != -101))
            {
                _errorData.Append(cleanup.ResultError);
                CleanupFailed?.Invoke(this,
                    new ActionEventArgs(WLogger.LogFile,
                        _errorData.Length > 0 ? _errorData.ToString() : $"{result}"));
            }

            return result;
        }

        private void GetIssFiles()
        {
            if (!IssFileManager.GetUninstIssFile(CurrentAppInfo, out var issfile))
            {
                // Aborts the uninstall before launch. The exception reaches RunSilentUninstall,
                // which reports the failure.
                throw new InvalidOperationException(issfile + " cannot be found. ");
            }

            IssUninstallFile = issfile;
            
            GetIssOutputFile();
        }

        private void GetIssOutputFile()
        {
            IssOutputFile = WConfigure.GetISSOutputLog(SxsBundleInfo ?? CurrentAppInfo);
            // Removing a stale output file keeps a previous run's response result from being read
            // as this run's.
            WUtility.DeleteFile(IssOutputFile);
        }

        private void CleanupLeftoutFoldersandFiles()
        {
            try
            {
                // Deletes the install location and then the folder of the ModifyPath executable,
                // each only if it exists. Any error is logged and does not change the 0 result
                // already decided.
                if (Directory.Exists(CurrentAppInfo.InstallLocation))
                {
                    WLogger.Info($"Attempt to delete {CurrentAppInfo.InstallLocation}");
                    var dp = new FileIOPermission(PermissionState.Unrestricted);
                    dp.AddPathList(FileIOPermissionAccess.AllAccess, CurrentAppInfo.InstallLocation);
                    dp.AllFiles = FileIOPermissionAccess.AllAccess;

                    Directory.Delete(CurrentAppInfo.InstallLocation, true);
                }
                // Parameters are stripped from ModifyPath first, and the directory of the
                // remaining executable path is the folder removed below.
                var maintainenceAPP = WUtility.GetFilePathWithoutParameter(CurrentAppInfo.ModifyPath);
                if (!string.IsNullOrEmpty(maintainenceAPP))
                {
                    var sxsFolder = Path.GetDirectoryName(maintainenceAPP);
                    if (!string.IsNullOrEmpty(sxsFolder) && Directory.Exists(sxsFolder))
                    {
                        WLogger.Info($"Attempt to delete {sxsFolder}");
                        var dp = new FileIOPermission(PermissionState.Unrestricted);
                        dp.AddPathList(FileIOPermissionAccess.AllAccess, sxsFolder);
                        dp.AllFiles = FileIOPermissionAccess.AllAccess;

                        Directory.Delete(sxsFolder, true);
                    }
                }
            }
            catch (Exception e)
            {
                WLogger.Error(e);
            }
        }
    }
}
