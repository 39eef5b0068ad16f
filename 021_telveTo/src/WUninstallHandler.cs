/*
 * Uninstalls the current product by running its InstallShield uninstall command silently with a
 * recorded response file, then runs a separate cleanup executable; the cleanup can also be run on
 * its own. StartUninstallAsync loads product and bundle data from the injected manager, checks
 * that running apps can be closed, resolves the response files and calls UninstallAsync, which
 * chains into PerformCleanupOlderBuildsAsync when the uninstaller returns 0. Both process runs
 * share one ProgressReport object, the Status property and the _errorData buffer, and each races a
 * polling wait against a 20-minute timeout. Failures surface as negative return codes, failed
 * progress reports and the UninstallCancelled, UninstallFailed and CleanupFailed events.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using jalvoTra;
using daldaTia.Utilities;
using mibeRex;

namespace telveTo
{
    /// <summary>
    /// Instances come only from CreateInstance, because the constructor is private. One instance
    /// keeps product, bundle and response-file state between calls until Release clears it.
    /// </summary>
    public class WUninstallHandler : IWUninstallHandler
    {
        #region Properties;

        #region Process Handler;

        /// <summary>
        /// Gets or sets the object to handle process.
        /// </summary>
        private IWProcessHandler ProcessHandler { get; set; }

        #endregion

        #region Uninstall Manager;

        /// <summary>
        /// Gets or sets the object to provide install manager.
        /// </summary>
        private IWAppInfoManager WUninstallManager { get; set; }

        #endregion

        #region Current Product Data;

        /// <summary>
        /// Gets or sets the WAppConfig object.
        /// </summary>
        protected IWAppInfo CurrentAppInfo { get; set; }

        #endregion
        #region Bundle Product Data;

        /// <summary>
        /// Gets or sets the Sxs WAppConfig object.
        /// </summary>
        protected IWAppInfo SxsBundleInfo { get; set; }

        #endregion

        /// <summary>
        /// Gets the status.
        /// </summary>
        public EStatus Status { get; set; }
        
        /// <summary>
        /// Gets the uninstall ISS file.
        /// </summary>
        private string IssUninstFile { get; set; }
        /// <summary>
        /// Gets the output ISS file.
        /// </summary>
        private string IssOutputFile { get; set; }

        /// <summary>
        /// Collects stderr lines, exceptions thrown inside output handlers, and response-file
        /// messages from both the uninstaller and the cleanup process. Its text becomes the failure
        /// event payload whenever it is non-empty; otherwise the payload is the exit code.
        /// </summary>
        private readonly StringBuilder _errorData;
       #endregion

        #region Ctor;

        /// <summary>
        /// Throws ArgumentNullException for a null manager. Status starts at notStarted, and both
        /// response-file paths stay empty until GetIssFiles runs.
        /// </summary>
        private WUninstallHandler(IWAppInfoManager uninstallManager)
        {
            WUninstallManager = uninstallManager ?? throw new ArgumentNullException(nameof(uninstallManager));

            ProcessHandler = WProcessHandler.CreateInstance.Invoke();
            Status = EStatus.notStarted;
            _errorData = new StringBuilder();
            IssUninstFile = string.Empty;
            IssOutputFile = string.Empty;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Uninstalls
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public async Task<int> StartUninstallAsync(IProgress<ProgressReport> progress) {
            try
            {
                // Marks the manager as serving an uninstall request before any product data is
                // read from it.
                if (!WUninstallManager.RequestUninstall)
                    WUninstallManager.RequestUninstall = true;

                // Clears errors from any earlier run on this instance. This way, failure text from
                // a previous uninstall or cleanup does not leak into this run's events.
                _errorData.Clear();

                // Product and bundle are re-read on every call, so data from a previous call on
                // the same instance is replaced.
                CurrentAppInfo = WUninstallManager.GetCurrentProduct();
                SxsBundleInfo = WUninstallManager.GetCurrentBundle();

                // The log path is swapped only when the manager has no custom log. It is based on
                // the bundle when present, else the product. Standalone cleanup passes 3 instead
                // of 2 here.
                if (!WUninstallManager.CustomLog)
                {
                    WLogger.LogFile = WConfigure.GetRepairUinstallLog(SxsBundleInfo ?? CurrentAppInfo, 2);
                }

                // A missing product means there is nothing to uninstall. The run skips straight to
                // cleanup in uninstall mode, which first reports completed and succeeded.
                if (CurrentAppInfo == null)
                {
                    return await HandleNoSxSCleanupAsync(progress);
                }

                // CanUninstall has already set Status to canceled and raised UninstallCancelled.
                // -101 lets callers tell a cancel apart from the -1 returned for exceptions.
                if (!CanUninstall())
                {
                    return -101;
                }

                var report = new ProgressReport { Status = EStatus.started };
                progress.Report(report);

                Status = EStatus.started;

                // When no bundle is registered, the dependent package of the product is used. It
                // may still be null, which the later code allows for.
                if (SxsBundleInfo == null)
                {
                    SxsBundleInfo = WUninstallManager.GetDependentPackage(CurrentAppInfo);
                }

                WLogger.Info("bundleAppInfo: " + SxsBundleInfo?.BundleCachePath);

                // Must run before UninstallAsync, because it fills the /f1 and /f2 paths placed on
                // the uninstaller command line. It throws when no uninstall response file exists,
                // ending in the catch below with -1.
                GetIssFiles();
                
                var rv = await UninstallAsync(report, progress);

                return rv;
            }
            catch (Exception e)
            {
                // Exceptions end here with -1. That includes the missing Guid or UninstallString
                // checks in UninstallAsync, which sit outside that method's try. On this path no
                // failed report is sent and no UninstallFailed event is raised.
                WLogger.Error(e);
            }
            return -1;
        }
        /// <summary>
        /// Reports completed at 100 percent and then succeeded on the same report object, so
        /// listeners see a finished uninstall before the cleanup reports begin.
        /// </summary>
        private async Task<int> HandleNoSxSCleanupAsync(IProgress<ProgressReport> progress)
        {
            ProgressReport progressReport;
            progressReport = new ProgressReport
            {
                Status = EStatus.completed,
                PercentComplete = 100
            };
            progress.Report(progressReport);

            progressReport.Status = EStatus.succeeded;
            progress.Report(progressReport);

            WLogger.Info("SXS already uninstalled.");
            // Passing true keeps _errorData and the log file unchanged, and makes the cleanup tool
            // run with its uninstall arguments.
            return await StartCleanupAsync(true, progress);
        }

        /// <summary>
        /// Clean up only.
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public async Task<int> StartCleanupAsync(IProgress<ProgressReport> progress)
        {
            // The public entry always runs cleanup in standalone mode (false): errors are cleared,
            // missing product data is loaded, and the /s /k arguments are used.
            return await StartCleanupAsync(false, progress);
        }
        /// <summary>
        /// The uninstall flag separates a cleanup chained after an uninstall from a standalone one.
        /// Only the standalone form resets state and picks its own log file.
        /// </summary>
        private async Task<int> StartCleanupAsync(bool uninstall, IProgress<ProgressReport> progress)
        {
            try
            {
                if (!uninstall)
                {
                    _errorData.Clear();
                }

                // In chained mode a null CurrentAppInfo stays null. The no-product path depends on
                // this and does not need the product afterwards.
                if (!uninstall && CurrentAppInfo == null)
                {
                    CurrentAppInfo = WUninstallManager.GetCurrentProduct();
                }

                if (SxsBundleInfo == null)
                {
                    SxsBundleInfo = WUninstallManager.GetCurrentBundle();
                }

                if (!WUninstallManager.CustomLog && !uninstall)
                {
                    WLogger.LogFile = WConfigure.GetRepairUinstallLog(SxsBundleInfo ?? CurrentAppInfo, 3);
                }

                // A fresh report is used here, so no exit code from an earlier run carries over
                // into this cleanup's return value.
                var report = new ProgressReport
                {
                    Status = EStatus.cleanStarted
                };
                progress.Report(report);

                Status = EStatus.cleanStarted;

                var rv = await PerformCleanupOlderBuildsAsync(uninstall, report, progress);

                return rv;
            }
            catch (Exception e)
            {
                WLogger.Error(e);
            }
            return -1;
        }

        private async Task<int> UninstallAsync(ProgressReport report, IProgress<ProgressReport> progress)
        {
            // Both checks throw outside the try below, so they reach the caller's catch and are
            // not reported as a failed uninstall.
            if (string.IsNullOrEmpty(CurrentAppInfo.Guid))
            {
                throw new MissingMemberException(nameof(CurrentAppInfo), nameof(CurrentAppInfo.Guid));
            }

            if (string.IsNullOrEmpty(CurrentAppInfo.UninstallString))
            {
                throw new MissingMemberException(nameof(CurrentAppInfo), nameof(CurrentAppInfo.UninstallString));
            }

            try
            {
                if (CurrentAppInfo.IsInstallShield) { 
                    var rc = await UninstallInstallShieldAsync(report, progress);
                    
                    // rc is the uninstaller's exit code, not the response-file result. For
                    // example, exit code 0 with response result 3010 reports rebootRequired and
                    // still goes on to cleanup, whose code then becomes the return value.
                    if (rc == 0)
                    {
                        var retVal2 = await PerformCleanupOlderBuildsAsync(true, report, progress);
                        return retVal2;
                    }
                 return rc;
                }    
            }
            catch (Exception e)
            {
                // An unexpected exception during the uninstall is reported as failed, and
                // UninstallFailed carries the log file and stack trace. The method then returns
                // -1.
                WLogger.Error(e);
                Status = EStatus.failed;
                report.Status = EStatus.failed;
                progress.Report(report);
                UninstallFailed?.Invoke(this, new ActionEventArgs(WLogger.LogFile, e.StackTrace));
            }
            return -1;
        }

        private async Task<int> UninstallInstallShieldAsync(ProgressReport report, IProgress<ProgressReport> progress)
        {
            // Splits the registered uninstall string into the executable path and any arguments
            // that follow it.
            var filePath = WUtility.GetFilePathAndParameters(CurrentAppInfo.UninstallString, out var arguments);

            // If the uninstaller executable is gone, only the product's uninstall registry key is
            // removed. Returning 0 counts this as a successful uninstall, so cleanup follows
            // without any process progress being reported.
            if (!IWorkFile.Exists(filePath))
            {
                WRegMgr.DeleteUninstallKey(CurrentAppInfo.Guid, false);
                return 0;
            }

            WLogger.Info(
                $"Uninstall: \"{filePath}\" {arguments} /s /f1\"{IssUninstFile}\" /f2\"{IssOutputFile}\"");

            
            using (var proc = new Process())
            {
                // /s runs silently, /f1 gives the recorded response file and /f2 the result log
                // that WaitForExitAsync reads.
                proc.StartInfo.FileName = filePath;
                proc.StartInfo.Arguments = $" {arguments} /s /f1\"{IssUninstFile}\" /f2\"{IssOutputFile}\"" ;
                proc.StartInfo.ErrorDialog = false;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.RedirectStandardOutput = true;

                proc.StartInfo.Verb = "runas";
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                var outputBuilder = new StringBuilder();
                // Each stream's completion source is set when a null Data line arrives, which
                // marks the end of that stream. Because the wait below joins both, it finishes
                // only after all output and error lines are captured.
                var outputCloseEvent = new TaskCompletionSource<int>();
                DataReceivedEventHandler onOutputDataReceived = (s, e) =>
                {
                    try
                    {
                        if (e.Data == null)
                        {
                            outputCloseEvent.SetResult(0);
                        }
                        else
                        {
                            outputBuilder.AppendLine(e.Data);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while handling a line faults the completion source with
                        // TrySetException. This does not throw again if the source was already
                        // set.
                        _errorData.AppendLine(ex.Message);
                        WLogger.Error(ex);
                        outputCloseEvent.TrySetException(ex);
                    }
                };
                proc.OutputDataReceived += onOutputDataReceived;

                var errorCloseEvent = new TaskCompletionSource<int>();
                DataReceivedEventHandler onErrorDataReceived = (s, e) =>
                {
                    try
                    {
                        if (e.Data == null)
                        {
                            errorCloseEvent.SetResult(0);
                        }
                        else
                        {
                            _errorData.AppendLine(e.Data);
                        }
                    }
                    catch (Exception ex)
                    {
                        _errorData.AppendLine(ex.Message);
                        WLogger.Error(ex);
                        errorCloseEvent.TrySetException(ex);
                    }
                };
                proc.ErrorDataReceived += onErrorDataReceived;

                bool rc;

                try
                {
                    // StartTime is read right after Start. If either call throws, the catch
                    // reports failure with ExitCode -1, which becomes this method's return value.
                    rc = proc.Start();
                    WLogger.Info($"Uninstall StartTime: {proc.StartTime}");
                }
                catch (Exception ex)
                {
                    WLogger.Error(ex);
                    Status = EStatus.failed;
                    report.Status = EStatus.failed;
                    report.PercentComplete = 0;
                    report.ExitCode = -1;
                    report.Output = ex.Message;
                    progress.Report(report);
                    rc = false;
                }

                if (rc)
                {
                    Task<int> waitForExit = null;
                    Task<int[]> processTask = null;
                    try
                    {
                        //send result output to OutputDataReceived.
                        proc.BeginOutputReadLine();
                        // The Begin*ReadLine calls must follow Start. Until they run, the handlers
                        // above receive no lines and the stream completion sources never get set.
                        proc.BeginErrorReadLine();

                        report.Status = EStatus.processing;
                        progress.Report(report);

                        Status = EStatus.processing;
                        // WaitForExitAsync polls until the process and its children are gone. It
                        // then reads the result from IssOutputFile and deletes that file.
                        waitForExit = WaitForExitAsync(proc, IssOutputFile, report, progress);
                        processTask = Task.WhenAll(waitForExit, outputCloseEvent.Task, errorCloseEvent.Task);

                        // The 20-minute timeout races the combined wait. Once the wait finished
                        // first, the response-file result decides success, reboot (3010) or failure.
                        if (await Task.WhenAny(processTask, Task.Delay(TimeSpan.FromMinutes(20))) == processTask)
                        {
                            WLogger.Info($"Uninstall EndTime: {proc.ExitTime}");
                            Status = EStatus.completed;
                            report.Status = EStatus.completed;
                            report.ExitCode = proc.ExitCode;
                            progress.Report(report);

                            // Worked cases: exit 0 with result 0 reports succeeded at 100 percent.
                            // Result 3010 reports rebootRequired whatever the exit code. Any other
                            // nonzero pair, such as exit 2 with result 0, reports failed with
                            // GetRepairResponseString appended to the error text.
                            if (proc.ExitCode != 0 || waitForExit.Result != 0)
                            {
                                if (waitForExit.Result != 3010)
                                {
                                    Status = EStatus.failed;
                                    report.Status = EStatus.failed;
                                    _errorData.Append(IssFileManager.GetRepairResponseString(waitForExit.Result));
                                    report.Output = $"{outputBuilder}{_errorData}";
                                    progress.Report(report);
                                    // The event payload is the collected error text, or the exit
                                    // code as text when nothing was collected.
                                    UninstallFailed?.Invoke(this,
                                        new ActionEventArgs(WLogger.LogFile,
                                            _errorData.Length > 0
                                                ? _errorData.ToString()
                                                : $"{proc.ExitCode}"));
                                }
                                else
                                {
                                    Status = EStatus.rebootRequired;
                                    report.Status = Status;
                                    report.Output = $"{IssFileManager.GetRepairResponseString(waitForExit.Result)}{outputBuilder}{_errorData}";                                    progress.Report(report);
                                }
                            }
                            else
                            {
                                Status = EStatus.succeeded;
                                report.Status = EStatus.succeeded;
                                report.PercentComplete = 100;
                                progress.Report(report);
                            }
                        }
                        else
                        {
                            // The uninstaller and its wait may still be running here, so only their
                            // states are logged: exit values would throw and Result would block.
                            WLogger.Error(
                                $"Uninstall ended unexpectedly. HasExited: {proc.HasExited}, waitStatus: {waitForExit.Status}");
                            // After a timeout the uninstaller is killed if still running. ExitCode
                            // stays unset here, so the method returns whatever ExitCode the report
                            // already held, or -1.
                            try
                            {
                                report.Status = EStatus.failed;
                                report.Output = "Time Out. Aborting Task";
                                progress.Report(report);

                                Status = EStatus.failed;
                                if (proc.HasExited)
                                {
                                    WLogger.Info("Repair process already exited.");
                                }
                                else
                                {
                                    proc.Kill();
                                }
                            }
                            catch (Exception ea)
                            {
                                report.Output = ea.StackTrace;
                                progress.Report(report);
                                _errorData.Append(ea.StackTrace);
                                WLogger.Error(ea);
                                // On the timeout path, UninstallFailed is raised only when
                                // reporting or killing throws.
                                UninstallFailed?.Invoke(this,
                                    new ActionEventArgs(WLogger.LogFile,
                                        _errorData.Length > 0
                                            ? _errorData.ToString()
                                            : $"{proc.ExitCode}"));
                            }
                        }


                    }
                    finally
                    {
                        outputCloseEvent.Task?.Dispose();
                        errorCloseEvent.Task?.Dispose();
                        waitForExit?.Dispose();
                        processTask?.Dispose();
                    }
                }
                // The handlers are detached before the using block disposes the process.
                proc.OutputDataReceived -= onOutputDataReceived;
                proc.ErrorDataReceived -= onErrorDataReceived;

                outputCloseEvent.Task?.Dispose();
                errorCloseEvent.Task?.Dispose();
            }

            // Returns the uninstaller's exit code, -1 when Start failed, or -1 when no exit code
            // was ever set on the report.
            return report.ExitCode ?? -1;
        }

        /// <summary>
        /// Resolves the recorded uninstall response file for the current product. If it is missing,
        /// throws with the looked-up name before any process starts.
        /// </summary>
        private void GetIssFiles()
        {
            if (!IssFileManager.GetUninstIssFile(CurrentAppInfo, out var filename))
            {
                throw new InvalidOperationException($"{filename} cannot be found. ");
            }

            IssUninstFile = filename;
            GetIssOutputFile();
        }

        private void GetIssOutputFile()
        {
            // The output log path follows the bundle when present, else the product. Any leftover
            // file at that path is removed before the uninstaller writes its result there.
            IssOutputFile = WConfigure.GetISSOutputLog(SxsBundleInfo ?? CurrentAppInfo);
           WUtility.DeleteFile(IssOutputFile);
        }

        /// <summary>
        /// The flag picks the cleanup arguments. For a product named App, true gives ` /x "App" /l
        /// "&lt;log&gt;" /uninstall`, and false gives `  /s /k "App" /l "&lt;log&gt;" ` with no
        /// trailing option. The current log file is passed in both cases.
        /// </summary>
        private async Task<int> PerformCleanupOlderBuildsAsync(bool bUninstal, ProgressReport report, IProgress<ProgressReport> progress)
        {
            var path = WUtility.GetCleanupExecutableFullName();
            var uninstOpt = bUninstal ? "/uninstall" : "";
            var agrm = bUninstal ? "/x \"" + WUninstallManager.ProductName + "\"" :
                               " /s /k \"" + WUninstallManager.ProductName + "\"";
            WLogger.Info($"Cleanup: \"{path}\" {agrm} /l \"{WLogger.LogFile}\" {uninstOpt}");

            using (var cleanProcess = new Process()) {
                cleanProcess.StartInfo.FileName = path;
                cleanProcess.StartInfo.Arguments =$" {agrm} /l \"{WLogger.LogFile}\" {uninstOpt}";
                cleanProcess.StartInfo.ErrorDialog = false;
                cleanProcess.StartInfo.UseShellExecute = false;
                cleanProcess.StartInfo.CreateNoWindow = true;
                cleanProcess.StartInfo.RedirectStandardInput = true;
                cleanProcess.StartInfo.RedirectStandardOutput = true;
                cleanProcess.StartInfo.RedirectStandardError = true;
                cleanProcess.StartInfo.Verb = "runas";
                cleanProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                var outputBuilder = new StringBuilder();
                var outputCloseEvent = new TaskCompletionSource<int>();
                // Unlike the uninstaller's handlers, these have no try/catch. Errors from cleanup
                // stderr are added to the shared _errorData.
                cleanProcess.OutputDataReceived += (s, e) =>
                {
                    if (e.Data == null)
                    {
                        outputCloseEvent.SetResult(0);
                    }
                    else
                    {
                        outputBuilder.AppendLine(e.Data);
                    }
                };

                var errorCloseEvent = new TaskCompletionSource<int>();
                cleanProcess.ErrorDataReceived += (s, e) =>
                {
                    if (e.Data == null)
                    {
                        errorCloseEvent.SetResult(0);
                    }
                    else
                    {
                        _errorData.AppendLine(e.Data);
                    }
                };

                bool rc;
                try
                {
                    // cleanStarted is reported again here, because the chained path from
                    // UninstallAsync arrives without a prior cleanStarted report.
                    Status = EStatus.cleanStarted;
                    report.Status = EStatus.cleanStarted;
                    progress.Report(report);
                    rc = cleanProcess.Start();
                    

                    WLogger.Info($"Cleanup StartTime: {cleanProcess.StartTime}");
                }
                catch (Exception ex)
                {
                    WLogger.Error(ex);
                    Status = EStatus.cleanFailed;
                    report.Status = EStatus.cleanFailed;
                    report.PercentComplete = 0;
                    report.ExitCode = -1;
                    report.Output = ex.Message;
                    progress.Report(report);
                    rc = false;
                }

                if (rc)
                {
                    Task<int> waitForExit = null;
                    Task<int[]> processTask = null;
                    try
                    {
                        cleanProcess.BeginOutputReadLine();
                        cleanProcess.BeginErrorReadLine();

                        report.Status = EStatus.cleanProcessing;
                        Status = EStatus.cleanProcessing;
                        progress.Report(report);

                        // With an empty log path, WaitForExitAsync skips reading a response file
                        // and yields 0. So the outcome here turns on the timeout and on the
                        // cleanup exit code.
                        waitForExit = WaitForExitAsync(cleanProcess, "", report, progress);
                        processTask = Task.WhenAll(waitForExit, outputCloseEvent.Task, errorCloseEvent.Task);

                        if (await Task.WhenAny(processTask, Task.Delay(TimeSpan.FromMinutes(20))) == processTask &&
                            waitForExit.Result == 0)
                        {
                            WLogger.Info($"Clean EndTime: {cleanProcess.ExitTime}");
                            Status = EStatus.cleanCompleted;
                            report.Status = EStatus.cleanCompleted;
                            report.ExitCode = cleanProcess.ExitCode;
                            progress.Report(report);

                            // A nonzero cleanup exit code, for example 1 with wait result 0, takes
                            // the cleanFailed branch and raises CleanupFailed. The payload is the
                            // error text, or the exit code when none was collected.
                            if (cleanProcess.ExitCode != 0 || waitForExit.Result != 0)
                            {
                                WLogger.Error(
                                    $"cleanup complete with error: exitcode: {cleanProcess.ExitCode}, waitResult: {waitForExit.Result}");
                                if (waitForExit.Result != -1)
                                {
                                    Status = EStatus.cleanFailed;
                                    report.Status = EStatus.cleanFailed;
                                    report.Output = $"{outputBuilder}{_errorData}";
                                    progress.Report(report);
                                    CleanupFailed?.Invoke(this,
                                            new ActionEventArgs(WLogger.LogFile,
                                                _errorData.Length > 0
                                                    ? _errorData.ToString()
                                                    : $"{cleanProcess.ExitCode}"));
                                }
                                else
                                {
                                    Status = EStatus.rebootRequired;
                                    report.Status = EStatus.rebootRequired;
                                    report.Output = $"{IssFileManager.GetRepairResponseString(waitForExit.Result)}{outputBuilder}{_errorData}";
                                    progress.Report(report);
                                }
                            }
                            else
                            {
                                WLogger.Info("cleanup successful!");
                                Status = EStatus.cleanSucceeded;
                                report.Status = EStatus.cleanSucceeded;
                                report.PercentComplete = 100;
                                progress.Report(report);
                                WLogger.Info($"found bundleInfo: {SxsBundleInfo != null}");
                                // Only after a successful cleanup, and only when bundle data
                                // exists, is the bundle's uninstall key under that registry path
                                // marked as cleaned up.
                                if (SxsBundleInfo != null)
                                {
                                    WRegMgr.SetCleanedupKey(
                                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + SxsBundleInfo.Guid);
                                }
                            }
                        }
                        else
                        {
                            // Reached on timeout. The cleanup process is killed if still running,
                            // and CleanupFailed is raised only when reporting or killing throws.
                            try
                            {
                                WLogger.Error(
                                    $"Cleanup ended unexpectedly. HasExited: {cleanProcess.HasExited}, waitStatus: {waitForExit.Status}");
                                Status = EStatus.cleanFailed;
                                report.Status = EStatus.cleanFailed;
                                report.Output = "Time Out. Aborting Task";
                                progress.Report(report);
                                if (cleanProcess.HasExited)
                                {
                                    WLogger.Info("Repair process already exited.");
                                }
                                else
                                {
                                    cleanProcess.Kill();
                                }
                            }
                            catch (Exception ea)
                            {
                                report.Output = ea.StackTrace;
                                progress.Report(report);
                                _errorData.Append(ea.StackTrace);
                                WLogger.Error(ea);
                                CleanupFailed?.Invoke(this,
                                    new ActionEventArgs(WLogger.LogFile,
                                        _errorData.Length > 0
                                            ? _errorData.ToString()
                                            : $"{cleanProcess.ExitCode}"));
                            }
                        }
                    }
                    finally
                    {
                        outputCloseEvent.Task?.Dispose();
                        errorCloseEvent.Task?.Dispose();
                        waitForExit?.Dispose();
                        processTask?.Dispose();
                    }
                }
            }
            
            // When cleanup is chained after an uninstall, the report object is shared. A cleanup
            // timeout therefore returns the exit code the uninstaller left on it; for example, a
            // successful uninstall followed by a timed-out cleanup returns 0.
            return report.ExitCode ?? -1;
        }

        /// <summary>
        /// Polls on a thread-pool thread rather than waiting on the process. This way it also waits
        /// out child processes the uninstaller starts, and it keeps sending progress on the
        /// caller's report object.
        /// </summary>
        private static Task<int> WaitForExitAsync(Process myProcess, string outputLog, ProgressReport report,
                            IProgress<ProgressReport> progress)
        {
            return Task.Run(() =>
            {
                var num = 0;
                var cloop = 0;
                while (!myProcess.HasExited || WProcessManager.AnyChildProcessRunning(myProcess.Id))
                {
                    int delay = 50;

                    // PercentComplete is a cycling indicator, not real progress. It climbs 1..99
                    // at 50 ms per step, drops to 30 with a delay of 101 ms, climbs 31..99 again,
                    // then drops to 30 with 102 ms, and so on.
                    if (num++ >= 99)
                    {
                        num = 30;
                        cloop ++;
                        delay = 100 + cloop;
                    }
                   

                    report.PercentComplete = num;
                    progress.Report(report);

                    Thread.Sleep(delay);
                }

                // An empty log path skips the read and gives 0; otherwise the response file's
                // result is used. The file is deleted either way.
                var rc = string.IsNullOrEmpty(outputLog) ? 0 : IssFileManager.GetResponseResult(outputLog);
               
                WUtility.DeleteFile(outputLog);

                // A response result of -1 is turned into 3010, which the uninstall path treats as
                // rebootRequired instead of failure.
                return rc == -1 ? 3010 : rc;
            });
        }
        /// <summary>
        /// Clean up
        /// </summary>
        public void Release()
        {
            // After Release, the manager is null. Later Start calls then fail inside their try
            // blocks and return -1.
            CurrentAppInfo = null;
            SxsBundleInfo = null;
            ProcessHandler = null;
            WUninstallManager = null;
            _errorData.Clear();
        }
        #region Static Members

        /// <summary>
        /// Gets the func object to create a new IWUninstall instance.
        /// </summary>
        public static Func<IWAppInfoManager, IWUninstallHandler> CreateInstance { get; } 
                       = uninstallManager => new WUninstallHandler(uninstallManager);

        #endregion

        #endregion

        #region IWUninstaller;

        /// <summary>
        /// Determines whether this instance can uninstall.
        /// </summary>
        /// <returns></returns>
        public bool CanUninstall()
        {
            // Asks the process handler to close running apps for the product. Status is set in
            // both cases, so calling this directly also changes the reported state.
            if (ProcessHandler.CloseAnyRunningApp(WUninstallManager.ProductName))
            {
                Status = EStatus.canUninstall;
                WLogger.Info($"Status: {Status}");
                return true;
            }
            // On refusal, the status becomes canceled and UninstallCancelled is raised with empty
            // EventArgs before false is returned.
            Status = EStatus.canceled;
            WLogger.Info($"Status: {Status}");
            UninstallCancelled?.Invoke(this,
                new System.EventArgs());
            return false;

        }
        #endregion

        /// <summary>
        /// Raised only by CanUninstall when running apps could not be closed.
        /// </summary>
        public event EventHandler UninstallCancelled;

        /// <summary>
        /// Raised for uninstaller failures with the log file and error text, and also for
        /// exceptions caught in UninstallAsync.
        /// </summary>
        public event RepairUninstallHandler UninstallFailed;

        /// <summary>
        /// Raised for a nonzero cleanup exit code, or when handling a cleanup timeout throws.
        /// </summary>
        public event RepairUninstallHandler CleanupFailed;
    }
}
