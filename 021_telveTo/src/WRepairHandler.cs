/*
 * Runs an interactive repair of the current product and reports each stage through an IProgress of
 * ProgressReport. StartRepairAsync loads the product, picks the log file and asks CanRepair to
 * close the running app. RepairAsync then checks the product's fields and, for an InstallShield
 * product, finds the repair response file, clears the old output file and launches setup silently.
 * A background poll waits for setup and its child processes and reads the result from the output
 * file, racing a 20-minute timeout. One ProgressReport object is updated in place and re-sent at
 * every step, and its final ExitCode decides the returned bool.
 */
using mibeRex;
using jalvoTra;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace telveTo
{
    /// <inheritdoc />
    public class WRepairHandler : IWRepairHandler
    {
        /// <summary>
        /// Factory for the handler, taking the product manager. The constructor is protected, so
        /// code outside derived types builds instances through this delegate.
        /// </summary>
        public static Func<IWAppInfoManager, IWRepairHandler> CreateInstance { get; } = uninstallMgr => new WRepairHandler(uninstallMgr);
        /// <summary>
        /// Last stage reached. CanRepair, the launch steps and the failure handling set it, and it
        /// can be read while a repair runs.
        /// </summary>
        public EStatus Status { get; set; }
        /// <summary>
        /// Collects stderr lines, handler exceptions and failure text for the final report Output.
        /// It is cleared at the start of each StartRepairAsync and by Release.
        /// </summary>
        private readonly StringBuilder _errorData;
        /// <summary>
        /// Product being repaired. StartRepairAsync or CanRepair fills it, and RepairAsync requires
        /// it.
        /// </summary>
        private IWAppInfo _appInfo;

        /// <summary>
        /// Raised by CanRepair after Status becomes canceled, when the running app could not be
        /// closed.
        /// </summary>
        public event EventHandler RepairCancelled;


        #region private properties

        /// <summary>
        /// Created in the constructor and used only to close the running app before a repair.
        /// </summary>
        private IWProcessHandler ProcessHandler { get; set; }
        private IWAppInfoManager WUninstallManager { get; set; }
        /// <summary>
        /// Path of the response file found by IssFileManager. It is set just before launch and
        /// passed to setup after /f1.
        /// </summary>
        private string IssRepairFile { get; set; }
        /// <summary>
        /// Path that setup writes its result to after /f2. It is deleted before launch and deleted
        /// again by WaitForExitAsync once it has been read.
        /// </summary>
        private string IssOutputFile { get; set; }
        #endregion

        protected WRepairHandler(IWAppInfoManager wUninstallManager)
        {
            // A null manager fails here rather than on first use in StartRepairAsync or CanRepair.
            WUninstallManager = wUninstallManager ?? throw new ArgumentNullException(nameof(wUninstallManager));
            ProcessHandler = WProcessHandler.CreateInstance();
            Status = EStatus.notStarted;
            _errorData = new StringBuilder();
            IssRepairFile = string.Empty;
            IssOutputFile = string.Empty;
        }

        public async Task<bool> StartRepairAsync(IProgress<ProgressReport> progress)
        {
            // Clears errors left from an earlier run, since the same instance can be started
            // again.
            _errorData.Clear();
            _appInfo = WUninstallManager.GetCurrentProduct();
            if (!WUninstallManager.CustomLog)
            {
                 // Without a custom log, logging moves to a repair log derived from the product,
                 // so the rest of the run is written there.
                 WLogger.LogFile = WConfigure.GetRepairUinstallLog(_appInfo, 1);
            } 
            // CanRepair tries to close the running app. If that fails, the repair stops here with
            // false, and RepairCancelled has already fired.
            if (!CanRepair())
            {
                return false;
            }

            Status = EStatus.repairStage0;
            var report = new ProgressReport { Status = Status };
            // The first report goes out before any check in RepairAsync, so listeners see
            // repairStage0 even when the repair then fails.
            progress.Report(report);
            // The dependent package is looked up only for the log. A null result logs an empty
            // path.
            var bundleAppInfo = WUninstallManager.GetDependentPackage(_appInfo);
            WLogger.Info("bundleAppInfo: " + bundleAppInfo?.BundleCachePath);
            return await RepairAsync(report, progress);

        }

        /// <summary>
        /// Explicit Repair Call.
        /// </summary>
        /// <param name="report"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public async Task<bool> RepairAsync(ProgressReport report, IProgress<ProgressReport> progress)
        {
            // _appInfo must have been loaded by StartRepairAsync or CanRepair. These checks run
            // before the try block, so their exceptions reach the caller instead of becoming a
            // failed report.
            if (_appInfo == null)
            {
                throw new MissingMemberException(nameof(_appInfo));
            }

            if (string.IsNullOrEmpty(_appInfo.Guid))
            {
                throw new MissingMemberException(nameof(_appInfo), nameof(IWAppInfoInstallerBase.Guid));
            }

            if (string.IsNullOrEmpty(_appInfo.ModifyPath))
            {
                throw new MissingMemberException(nameof(_appInfo), nameof(IWAppInfoInstallerBase.ModifyPath));
            }
            try
            {
                // Products that are not InstallShield return true without launching anything.
                // Otherwise the result is whatever LaunchInstallerAsync returns.
                var result = !_appInfo.IsInstallShield || await RepairInstallerAsync(report, progress);
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions from finding the response file or launching setup land here. The
                // report is set to failed, with exit code -1 and the stack trace as output.
                WLogger.Error(ex);
                Status = EStatus.failed;
                ReportStatus(EStatus.failed, -1, -1, ex.StackTrace, report, progress);
                return false;
            }
        }

        //ISS use this API
        private async Task<bool> RepairInstallerAsync(ProgressReport report, IProgress<ProgressReport> progress)
        {
            // The out value is used in the message even when the lookup fails, so the exception
            // names the path that was looked for.
            if (!IssFileManager.GetRepairIssFile(_appInfo, out var issRepairFile))
            {
                throw new InvalidOperationException(issRepairFile + " cannot be found. ");
            }
            IssRepairFile = issRepairFile;
            // The output path must be known and cleared before launch, because it is embedded in
            // setup's arguments.
            GetIssOutputFile();
            return await LaunchInstallerAsync(report, progress);
        }

        private void GetIssOutputFile()
        {
            IssOutputFile = WConfigure.GetISSOutputLog(_appInfo);
            // Deleting a leftover file keeps WaitForExitAsync from reading a result from an
            // earlier run. The delete result is discarded.
            _ = WUtility.DeleteFile(IssOutputFile);
        }

        private async Task<bool> LaunchInstallerAsync(ProgressReport report, IProgress<ProgressReport> progress)
        {
            // The method's return value becomes the executable, and its out value leads the
            // argument list. After it come silent mode, the response file after /f1 and the result
            // file after /f2.
            var parameters = WUtility.GetFilePathAndParameters(_appInfo.ModifyPath, out var exeFile);
            WLogger.Info("Repair: " + "\"" + parameters + "\" " + exeFile + " /s /f1\"" + IssRepairFile + "\" /f2\"" + IssOutputFile + "\"");
            using (var repairProcess = new Process())
            {
                repairProcess.StartInfo.FileName = parameters;
                repairProcess.StartInfo.Arguments = " " + exeFile + " /s /f1\"" + IssRepairFile + "\" /f2\"" + IssOutputFile + "\"";
                repairProcess.StartInfo.ErrorDialog = false;
                repairProcess.StartInfo.UseShellExecute = false;
                repairProcess.StartInfo.CreateNoWindow = true;
                repairProcess.StartInfo.RedirectStandardInput = true;
                repairProcess.StartInfo.RedirectStandardOutput = true;
                repairProcess.StartInfo.RedirectStandardError = true;
                repairProcess.StartInfo.Verb = "runas";
                repairProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;


                // Create Stdout and stderr event loopers
                var output = new StringBuilder();
                var outputCloseEvent = new TaskCompletionSource<int>();
                // Standard output is gathered here. A null Data marks end of stream and completes
                // outputCloseEvent, which the timeout race waits on.
                DataReceivedEventHandler outputHandler = (s, e) =>
                {
                    try
                    {
                        if (e.Data == null)
                        {
                            outputCloseEvent.SetResult(0);
                        }
                        else
                        {
                            _ = output.AppendLine(e.Data);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure inside the handler is logged and added to the errors. If the
                        // completion source is still open, faulting it lets compositTask end
                        // instead of waiting for the timeout.
                        _ = _errorData.AppendLine(ex.Message);
                        WLogger.Error(ex);
                        _ = outputCloseEvent.TrySetException(ex);
                    }
                };
                repairProcess.OutputDataReceived += outputHandler;

                var errorCloseEvent = new TaskCompletionSource<int>();
                // Same pattern for stderr, except that lines go into _errorData, so they follow
                // the captured stdout in the final Output.
                DataReceivedEventHandler errorHandler = (s, e) =>
                {
                    try
                    {
                        if (e.Data == null)
                        {
                            errorCloseEvent.SetResult(0);
                        }
                        else
                        {
                            _ = _errorData.AppendLine(e.Data);
                        }
                    }
                    catch (Exception ex)
                    {
                        _ = _errorData.AppendLine(ex.Message);
                        WLogger.Error(ex);
                        _ = errorCloseEvent.TrySetException(ex);
                    }
                };
                repairProcess.ErrorDataReceived += errorHandler;
                // Holds the return value of Process.Start, so it is true only when a new process
                // began. If Start throws, it stays false and the wait block is skipped.
                var hasExited = false;
                try
                {
                    // Value 0 lies outside 1..100 and no exit code is passed, so only the status
                    // is re-sent here.
                    ReportStatus(EStatus.repairStage0, 0, report, progress);
                    hasExited = repairProcess.Start();
                    WLogger.Info(string.Format("Repair StartTime: {0}", repairProcess.StartTime));
                }
                catch (Exception ex)
                {
                    WLogger.Error(ex);
                    Status = EStatus.failed;
                    // Percent stays unchanged and ExitCode becomes -1, so the method returns false
                    // after skipping the wait.
                    ReportStatus(Status, 0, -1, ex.Message, report, progress);
                    _ = _errorData.Append(ex.StackTrace);
                }

                //get output and error strings
                if (hasExited)
                {
                    Task<int> waitTask = null;
                    Task<int[]> compositTask = null;
                    try
                    {
                        // Status Changed <1>
                        repairProcess.BeginOutputReadLine();
                        // Reading begins only after Start succeeded. Both streams must reach end
                        // of stream for compositTask to finish.
                        repairProcess.BeginErrorReadLine();
                        Status = EStatus.repairStage1;
                        ReportStatus(Status, 1, report, progress);
                        // Polling runs on a pool thread and reports repairStage2 progress while
                        // this method awaits.
                        waitTask = WaitForExitAsync(repairProcess, IssOutputFile, report, progress);
                        // compositTask finishes only when setup and its children are gone and both
                        // pipes have closed.
                        compositTask = Task.WhenAll(waitTask, outputCloseEvent.Task, errorCloseEvent.Task);

                        // Timeout in 20 mins.
                        var winTask = await Task.WhenAny(compositTask, Task.Delay(TimeSpan.FromMinutes(20)));

                        // Any finished wait enters this branch; the result decides success, reboot or
                        // failure inside it.
                        if (winTask == compositTask)
                        {
                            WLogger.Info(string.Format("Repair EndTime: {0}", repairProcess.ExitTime));
                            // Status Changed <2>
                            ReportStatus(EStatus.completed, -1, waitTask.Result, IssFileManager.GetRepairResponseString(waitTask.Result), report, progress);
                            Status = EStatus.completed;

                            // A reboot result is signalled by -1 from the response file, mapped to
                            // 3010 in WaitForExitAsync.
                            if (repairProcess.ExitCode != 0 || waitTask.Result != 0)
                            {
                                WLogger.Error(string.Format("ExitCode: {0}, waitResult: {1}", repairProcess.ExitCode, waitTask.Result));
                                // Only 3010 counts as a reboot. Any other non-zero result marks
                                // failure, with the result as ExitCode and captured stdout plus
                                // errors as Output.
                                if (waitTask.Result != 3010)
                                {
                                    Status = EStatus.failed;
                                    _ = _errorData.Append(IssFileManager.GetRepairResponseString(waitTask.Result));
                                    ReportStatus(EStatus.failed, -1, waitTask.Result, string.Format("{0}{1}", output, _errorData), report, progress);
                                }
                                else
                                {
                                    // A reboot sets ExitCode to 3010 and percent to 100, so the
                                    // method still returns false.
                                    Status = EStatus.rebootRequired;
                                    ReportStatus(EStatus.rebootRequired, 100, waitTask.Result,
                                        string.Format("{0}{1}{2}", IssFileManager.GetRepairResponseString(waitTask.Result), output, _errorData),
                                        report, progress);
                                }
                            }
                            else
                            {
                                // Both codes are zero here, so ExitCode becomes 0 and the method
                                // returns true.
                                Status = EStatus.succeeded;
                                ReportStatus(EStatus.succeeded, 100, repairProcess.ExitCode, string.Format("{0}{1}", output, _errorData),
                                    report, progress);
                            }
                        }
                        else
                        {
                            // On timeout the setup and waitTask may still be running, so only their
                            // states are logged: exit values would throw and Result would block.
                            WLogger.Error(string.Format("Repair ended unexpectedly. HasExited: {0}, waitStatus: {1}",
                                repairProcess.HasExited, waitTask.Status));

                            //timeout or repair processID unexpectedely missing
                            try
                            {
                                // ExitCode -1 makes the method return false, whether or not the
                                // steps below succeed.
                                ReportStatus(EStatus.failed, -1, -1, "Time Out. Aborting Task!", report, progress);
                                Status = EStatus.failed;
                                if (repairProcess.HasExited)
                                {
                                    WLogger.Info("Repair process already exited.");
                                }
                                else
                                {
                                    repairProcess.Kill();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any error from checking HasExited or from Kill is reported and
                                // logged here, and its stack trace is kept in the errors.
                                ReportStatus(EStatus.failed, -1, -1, ex.StackTrace, report, progress);
                                Status = EStatus.failed;
                                _ = _errorData.Append(ex.StackTrace);
                                WLogger.Error(ex);
                            }

                        }
                    }
                    finally
                    {
                        outputCloseEvent.Task?.Dispose();
                        errorCloseEvent.Task?.Dispose();
                        waitTask?.Dispose();
                        compositTask?.Dispose();
                    }
                }
                // Handlers are detached before the using block disposes the process object.
                repairProcess.OutputDataReceived -= outputHandler;
                repairProcess.ErrorDataReceived -= errorHandler;
                outputCloseEvent.Task?.Dispose();
                errorCloseEvent.Task?.Dispose();
                // The bool result comes from the report alone. True needs ExitCode 0, as set by
                // the success branch; a reboot (3010) or a failure or timeout (-1) gives false.
                return report.ExitCode == 0;
            }
        }

        /// <summary>
        /// Hook ProcessWaitForExit and IssFileManager.GetResponseResult callback
        /// </summary>
        /// <param name="repairProcess"></param>
        /// <param name="outputLog"></param>
        /// <param name="report"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        private static Task<int> WaitForExitAsync(Process repairProcess, string outputLog, ProgressReport report, IProgress<ProgressReport> progress)
        {
            // The loop runs on a thread-pool thread so the 20-minute race can proceed. It ends
            // once setup has exited and AnyChildProcessRunning reports no children for its id.
            return Task.Run(() =>
            {
                var i = 0;
                var j = 0;
                while (!repairProcess.HasExited || WProcessManager.AnyChildProcessRunning(repairProcess.Id))
                {
                    // Worked sequence: i reports 1 through 99 with 50 ms sleeps. On the next pass
                    // i is reset to 30, j grows by one and that one sleep lasts 100 + j ms. After
                    // the first cycle the percent loops 30..99 and never reaches 100 here.
                    var timeout = 50;
                    if (i++ >= 99)
                    {
                        i = 30;
                        j += 1;
                        timeout = 100 + j;
                    }
                    ReportStatus(EStatus.repairStage2, i, report, progress);
                    Thread.Sleep(timeout);
                }
                // A response of -1 becomes 3010 so the caller can treat it as a reboot; other
                // values pass through unchanged. The file is deleted after reading so it cannot be
                // read again.
                var result = IssFileManager.GetResponseResult(outputLog);
                _ = WUtility.DeleteFile(outputLog);
                return result == -1 ? 3010 : result;
            });
        }

        #region Status Logic Delegate

        /// <summary>
        /// Loads the product if it is not loaded yet, then asks the process handler to close the
        /// running app by product name. Success sets canRepair; failure sets canceled and raises
        /// RepairCancelled before returning false.
        /// </summary>
        public bool CanRepair()
        {
            if (_appInfo == null)
            {
                _appInfo = WUninstallManager.GetCurrentProduct();
            }
            if (ProcessHandler.CloseAnyRunningApp(WUninstallManager.ProductName))
            {
                Status = EStatus.canRepair;
                WLogger.Info(string.Format("Status: {0}", Status));
                return true;
            }

            Status = EStatus.canceled;
            WLogger.Info(string.Format("Status: {0}", Status));
            RepairCancelled?.Invoke(this, new EventArgs());
            return false;
        }

        #endregion

        #region Monitor and Status Update Delegate

        /// <summary>
        /// Wrap ReportStatus to report repair progress to callers
        /// </summary>
        /// <param name="status">Completed Percent </param>
        /// <param name="report"></param>
        /// <param name="progress"></param>
        private static void ReportStatus(EStatus status, int value, ProgressReport report, IProgress<ProgressReport> progress)
        {
            // Passing -100 and an empty string tells the full overload to leave ExitCode and
            // Output as they are.
            ReportStatus(status, value, -100, string.Empty, report, progress);
        }

        /// <summary>
        /// Wrap ReportStatus to report repair progress to callers
        /// </summary>
        /// <param name="status"></param>
        /// <param name="value"></param>
        /// <param name="exitCode"></param>
        /// <param name="output"></param>
        /// <param name="report"></param>
        /// <param name="progress"></param>
        private static void ReportStatus(EStatus status, int value, int exitCode, string output, ProgressReport report, IProgress<ProgressReport> progress)
        {
            // Without a report or progress sink nothing is recorded or sent. Callers still update
            // their own Status.
            if (report == null || progress == null)
            {
                return;
            }
            report.Status = status;
            // Only values 1..100 change PercentComplete, so callers pass 0 or -1 to keep the last
            // percent. For example, ReportStatus(failed, -1, -1, ...) keeps the percent and sets
            // ExitCode to -1.
            if (value > 0 && value <= 100)
            {
                report.PercentComplete = value;
            }

            if (exitCode != -100)
            {
                report.ExitCode = exitCode;
            }

            if (!string.IsNullOrEmpty(output))
            {
                report.Output = output;
            }
            // The same object is sent each time, so a listener that keeps a reference to it sees
            // later changes.
            progress.Report(report);
        }

        #endregion
        /// <summary>
        /// Dispose is aggregating the release of resources in
        /// case it was not done automatically.
        /// </summary>
        public void Release()
        {
            // After Release the manager and process handler are null, so StartRepairAsync or
            // CanRepair on this instance throw. Create a new instance through CreateInstance
            // instead.
            _appInfo = null;
            WUninstallManager = null;
            ProcessHandler = null;
            _errorData.Clear();
        }

    }
}
