/*
 * Runs an external cleanup executable silently for the current product, passing /x or /k depending
 * on the uninstall flag. It waits for the executable and its child processes to finish.
 * RunSilentCleanup loads the product and bundle info, picks the log file and hands off to
 * PerformCleanupOlderBuilds, which builds the command line and starts the process.
 * WaitForCleanupExit polls without a timeout, maps the exit code to 0 or -1 and raises
 * CleanupFailed on failure.
 */
using mibeRex;
using jalvoTra;
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace telveTo
{
    /// <inheritdoc />
    public class WSilentCleanup : IWSilentCleanup
    {
        /// <summary>
        /// Factory taking the product manager; the constructor is private, so this is the way in.
        /// </summary>
        public static Func<IWAppInfoManager, IWSilentCleanup> CreateInstance { get; } = appInfoMgr => new WSilentCleanup(appInfoMgr);

        /// <summary>
        /// Raised when the cleanup exits non-zero. It carries the log path and either the collected
        /// error text or the exit code.
        /// </summary>
        public event RepairUninstallHandler CleanupFailed;
        private readonly StringBuilder _errorData;
        private WSilentCleanup(IWAppInfoManager appInfoMgr)
        {
            AppInfoMgr = appInfoMgr ?? throw new ArgumentNullException(nameof(appInfoMgr));
            Status = EStatus.notStarted;
            IssOutputFile = string.Empty;
            _errorData = new StringBuilder();
        }


        private IWAppInfoManager AppInfoMgr { get; set; }

        public EStatus Status { get; set; }

        public string ResultError => _errorData?.ToString();

        private string IssOutputFile { get; set; }

        protected IWAppInfo CurrentAppInfo { get; set; }

        protected IWAppInfo SxsBundleInfo { get; set; }

        /// <summary>
        /// Returns 0 on success, -1 on failure or on any exception, and -100 when the cleanup
        /// executable is absent.
        /// </summary>
        public int RunSilentCleanup(bool uninstall)
        {
            try
            {
                _errorData.Clear();
                CurrentAppInfo = AppInfoMgr.GetCurrentProduct();
                // The bundle is fetched once per instance and reused on later calls. Its info is
                // preferred over the product's when naming the log.
                if (SxsBundleInfo == null)
                {
                    SxsBundleInfo = AppInfoMgr.GetCurrentBundle();
                }
                if (!AppInfoMgr.CustomLog)
                {
                    WLogger.LogFile = WConfigure.GetRepairUinstallLog(SxsBundleInfo ?? CurrentAppInfo, 3);
                }
                Status = EStatus.cleanStarted;
                WLogger.Info(string.Format("Status: {0}", Status));
                return PerformCleanupOlderBuilds(uninstall);
            }
            catch (Exception ex)
            {
                Status = EStatus.cleanFailed;
                WLogger.Error(ex);
            }

            return -1;
        }

        private int PerformCleanupOlderBuilds(bool bUninstal)
        {
            var cleanExeName = WUtility.GetCleanupExecutableFullName();
            if (!IWorkFile.Exists(cleanExeName))
                return -100;

            var uninstallParam = bUninstal ? "/uninstall" : "";
            // Quotes are stripped so the product name cannot close the quoted argument early. A
            // null name becomes an empty quoted string.
            var productName = (AppInfoMgr.ProductName ?? string.Empty).Replace("\"", string.Empty);
            // Example for a product Foo: with uninstall the arguments are /s /x "Foo" /l "<log>"
            // /uninstall. Without uninstall they are /s /k "Foo" /l "<log>" followed by an empty
            // value.
            var cleanParam = bUninstal ? "/s /x \"" + productName + "\""
                : " /s /k \"" + productName + "\"";
            WLogger.Info("Cleanup: " + cleanExeName + " " + cleanParam + " /l \"" + WLogger.LogFile + "\" " + uninstallParam);
            using (var cleanProcess = new Process())
            {
                cleanProcess.StartInfo.FileName = cleanExeName;
                // The working directory is the folder of the running assembly, not the folder of
                // the executable.
                cleanProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                cleanProcess.StartInfo.Arguments = " " + cleanParam + " /l \"" + WLogger.LogFile + "\" " + uninstallParam;
                cleanProcess.StartInfo.ErrorDialog = false;
                cleanProcess.StartInfo.UseShellExecute = false;
                cleanProcess.StartInfo.CreateNoWindow = true;
                cleanProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cleanProcess.StartInfo.RedirectStandardOutput = true;
                cleanProcess.StartInfo.Verb = "runas";
                cleanProcess.ErrorDataReceived += CleanupProcess_ErrorDataReceived;
                WLogger.Info("working directory: " + cleanProcess.StartInfo.WorkingDirectory);
                cleanProcess.Start();
                cleanProcess.BeginOutputReadLine();
                return WaitForCleanupExit(cleanProcess);
            }
        }

        private int WaitForCleanupExit(Process cleanProcess)
        {
            WLogger.Info(string.Format("Clean StartTime: {0}", cleanProcess.StartTime));
            Status = EStatus.cleanStarted;
            var secondsCounter = 1;
            var j = 0;
            // Sleeps 25 ms per pass. On the 99th pass and then every 70th pass, the counter resets
            // to 30 and that one sleep lasts 35 + j ms. There is no timeout: the call blocks until
            // the process and its children finish.
            while (!cleanProcess.HasExited || WProcessManager.AnyChildProcessRunning(cleanProcess.Id))
            {
                var timeout = 25;
                if (secondsCounter++ >= 99)
                {
                    secondsCounter = 30;
                    j += 1;
                    timeout = 35 + j;
                }
                Status = EStatus.cleanProcessing;
                Thread.Sleep(timeout);
            }

            WLogger.Info(string.Format("Clean EndTime: {0}", cleanProcess.ExitTime));
            cleanProcess.ErrorDataReceived -= CleanupProcess_ErrorDataReceived;
            if (cleanProcess.ExitCode == 0)
            {
                Status = EStatus.cleanSucceeded;
                return 0;
            }

            Status = EStatus.cleanFailed;
            // Collected error text is preferred; otherwise the exit code is sent as text.
            CleanupFailed?.Invoke(this, new ActionEventArgs(WLogger.LogFile, _errorData.Length > 0 ? _errorData.ToString() : string.Format("{0}", cleanProcess.ExitCode)));

            return -1;
        }

        /// <summary>
        /// Appends and logs non-empty error lines only; empty lines and the final null are ignored.
        /// </summary>
        private void CleanupProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                _ = _errorData.AppendLine(e.Data);
                WLogger.Error(e.Data);
            }
        }
    }
}
