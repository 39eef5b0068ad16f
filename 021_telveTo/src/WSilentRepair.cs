/*
 * Repairs the current InstallShield product silently and synchronously, returning a numeric result
 * instead of reporting progress. RunSilentRepair loads the product and sets the log, and Repair
 * checks the Guid and modify path. GetIssFiles then finds the response file and clears the result
 * file, and LaunchInstaller starts setup with both paths in its arguments. WaitForSetupExit blocks
 * until setup and its child processes are gone, then combines setup's exit code with the result
 * read from the output file. Errors are gathered in _errorData and exposed through ResultError.
 */
using mibeRex;
using jalvoTra;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace telveTo
{
    /// <inheritdoc />
    public class WSilentRepair : IWSilentRepair
    {
        /// <summary>
        /// Factory taking the product manager; the constructor is private, so this is the way in.
        /// </summary>
        public static Func<IWAppInfoManager, IWSilentRepair> CreateInstance { get; } = appInfoMgr => new WSilentRepair(appInfoMgr);
        private readonly StringBuilder _errorData;
        private WSilentRepair(IWAppInfoManager appInfoMgr)
        {
            AppInfoMgr = appInfoMgr ?? throw new ArgumentNullException(nameof(appInfoMgr));
            Status = EStatus.notStarted;
            IssRepairFile = string.Empty;
            IssOutputFile = string.Empty;
            _errorData = new StringBuilder();
        }

        public EStatus Status { get; set; }

        /// <summary>
        /// Holds stderr lines from setup and the stack traces of caught exceptions. It is reset at
        /// the start of each run.
        /// </summary>
        public string ResultError => _errorData?.ToString();
        private IWAppInfoManager AppInfoMgr { get; set; }
        private string IssRepairFile { get; set; }
        private string IssOutputFile { get; set; }
        protected IWAppInfo CurrentAppInfo { get; set; }

        /// <summary>
        /// Returns -1 when no product is found, when it is not InstallShield, or on any exception,
        /// including those thrown by the checks in Repair and GetIssFiles. Otherwise it returns
        /// WaitForSetupExit's value.
        /// </summary>
        public int RunSilentRepair()
        {
            try
            {
                _errorData.Clear();
                CurrentAppInfo = AppInfoMgr.GetCurrentProduct();
                if (CurrentAppInfo == null)
                {
                    WLogger.Info("Can't find installed product");
                    return -1;
                }

                if (!AppInfoMgr.CustomLog)
                {
                    WLogger.LogFile = WConfigure.GetRepairUinstallLog(CurrentAppInfo, 1);
                }

                // Only InstallShield products are repaired; others fall through to the log line
                // and return -1.
                if (CurrentAppInfo.IsInstallShield)
                {
                    Status = EStatus.repairStage0;
                    WLogger.Info(string.Format("Status: {0}", Status));
                    return Repair();
                }

                WLogger.Info("Unexpected error: " + CurrentAppInfo.ModifyPath + " does not support sxs. ");
            }
            catch (Exception ex)
            {
                Status = EStatus.failed;
                WLogger.Error(ex);
                _ = _errorData.Append(ex.StackTrace);
            }

            return -1;
        }

        //ISS use this API
        private int Repair()
        {
            if (string.IsNullOrEmpty(CurrentAppInfo.Guid))
            {
                throw new MissingMemberException(nameof(CurrentAppInfo), nameof(IWAppInfoInstallerBase.Guid));
            }

            if (string.IsNullOrEmpty(CurrentAppInfo.ModifyPath))
            {
                throw new MissingMemberException(nameof(CurrentAppInfo), nameof(IWAppInfoInstallerBase.ModifyPath));
            }
            GetIssFiles();
            return LaunchInstaller();
        }

        private void GetIssFiles()
        {
            // A missing response file throws, which RunSilentRepair turns into a failed status and
            // -1.
            if (!IssFileManager.GetRepairIssFile(CurrentAppInfo, out var issRepairFile))
            {
                throw new InvalidOperationException(issRepairFile + " cannot be found. ");
            }
            IssRepairFile = issRepairFile;
            GetIssOutputFile();
        }

        private void GetIssOutputFile()
        {
            IssOutputFile = WConfigure.GetISSOutputLog(CurrentAppInfo);
            // Deleting a stale result keeps WaitForSetupExit from reading the outcome of an
            // earlier run.
            _ = WUtility.DeleteFile(IssOutputFile);
        }

        private int LaunchInstaller()
        {
            // The return value is the executable, and the out value starts the arguments, ahead of
            // silent mode, the /f1 response file and the /f2 result file.
            var filePathName = WUtility.GetFilePathAndParameters(CurrentAppInfo.ModifyPath, out var param);
            WLogger.Info("Repair: " + "\"" + filePathName + "\" " + param + " /s /f1\"" + IssRepairFile + "\" /f2\"" + IssOutputFile + "\"");
            using (var repairProcess = new Process())
            {
                ProcessStartInfo repairProcessInfo = repairProcess.StartInfo;
                {
                    repairProcessInfo.FileName = filePathName;
                    repairProcessInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    repairProcessInfo.Arguments = " " + param + " /s /f1\"" + IssRepairFile + "\" /f2\"" + IssOutputFile + "\"";
                    repairProcessInfo.ErrorDialog = false;
                    repairProcessInfo.UseShellExecute = false;
                    repairProcessInfo.CreateNoWindow = true;
                    repairProcessInfo.RedirectStandardInput = true;
                    repairProcessInfo.RedirectStandardOutput = true;
                    // Standard output and error are read asynchronously once the process starts, and
                    // error lines go to RepairProcess_ErrorDataReceived.
                    repairProcessInfo.RedirectStandardError = true;
                    repairProcessInfo.Verb = "runas";
                    repairProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;
                }

                repairProcess.ErrorDataReceived += RepairProcess_ErrorDataReceived;
                WLogger.Info("working directory: " + repairProcessInfo.WorkingDirectory);
                repairProcess.Start();
                repairProcess.BeginOutputReadLine();
                repairProcess.BeginErrorReadLine();
                return WaitForSetupExit(repairProcess);
            }
        }

        private int WaitForSetupExit(Process repairProcess)
        {
            WLogger.Info(string.Format("Repair StartTime: {0}", repairProcess.StartTime));
            var secondsCounter = 1;
            Status = EStatus.started;
            var j = 0;
            // Same polling as the cleanup: 25 ms sleeps, with a 35 + j ms sleep at each counter
            // reset and no timeout. Status stays processing throughout.
            while (!repairProcess.HasExited || WProcessManager.AnyChildProcessRunning(repairProcess.Id))
            {
                var timeout = 25;
                if (secondsCounter++ >= 99)
                {
                    secondsCounter = 30;
                    j += 1;
                    timeout = 35 + j;
                }
                Status = EStatus.processing;
                System.Threading.Thread.Sleep(timeout);
            }
            repairProcess.ErrorDataReceived -= RepairProcess_ErrorDataReceived;
            WLogger.Info(string.Format("Repair EndTime: {0}", repairProcess.ExitTime));
            Status = EStatus.completed;
            // The result file is read after setup is gone and then deleted. A result of 0 means
            // success, and -1 means a reboot is needed.
            var result = IssFileManager.GetResponseResult(IssOutputFile);
            _ = WUtility.DeleteFile(IssOutputFile);
            // Worked outcomes: exit 0 with result 0 returns 0, and exit 0 with result -1 returns
            // 3010. Exit 0 with result 5 returns 5, and exit 2 with result 0 returns 2.
            if (repairProcess.ExitCode == 0 && result == 0)
            {
                Status = EStatus.succeeded;
                WLogger.Info(string.Format("ExitTime : {0}, succeeded!", repairProcess.ExitTime));
                return 0;
            }

            if (repairProcess.ExitCode == 0 && result == -1)
            {
                Status = EStatus.rebootRequired;
                WLogger.Info(string.Format("ExitTime : {0}: {1}", repairProcess.ExitTime, IssFileManager.GetRepairResponseString(result)));
                return 3010;
            }

            WLogger.Error(string.Format("Repair exitTime : {0}, Failed: {1}", repairProcess.ExitTime, IssFileManager.GetRepairResponseString(result)));
            Status = EStatus.failed;
            // Failures return the raw response result, or setup's exit code when the file reported 0;
            // a caller can confuse this with -1 only if setup exited non-zero while the file reported -1.
            return result == 0 ? repairProcess.ExitCode : result;
        }

        /// <summary>
        /// Appends and logs non-empty stderr lines; empty lines and the final null are ignored.
        /// </summary>
        private void RepairProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                _ = _errorData.AppendLine(e.Data);
                WLogger.Error(e.Data);
            }
        }
    }
}
