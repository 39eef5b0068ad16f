/*
 * Coordinates a Windows Forms setup window with repair and uninstall handlers: form events start
 * the async operations, progress reports are mapped to view states, and handler events record
 * error logs and switch views. The flags ShowCancelMsg, ShowRebootMsg, RequestClose and
 * Need2ReleaseItself are shared between the Close button handler and the form-closing handler, so
 * together they decide whether a confirmation, a reboot prompt or neither is shown when the window
 * closes. The constructor attaches every handler, and ReleaseEventHandlers detaches them and
 * releases the repair handler. After an uninstall returns 0, closing the window triggers
 * self-release of the bundle.
 */
using mibeRex;
using System;
using System.Windows.Forms;
using jalvoTra;
using daldaTia.Utilities;
using norteNex;

namespace telveTo
{
    public class MainFormPresenter
    {
        #region Member
        /// <summary>
        /// Created lazily on the first Repair click and reused afterwards, so the view only ever
        /// has one repair progress source.
        /// </summary>
        private Progress<ProgressReport> _repairProgress;

        /// <summary>
        /// Created lazily on the first Uninstall click and reused afterwards.
        /// </summary>
        private Progress<ProgressReport> _uninstallProgress;
        #endregion

        #region Properties
        /// <summary>
        /// Main form of Work Desktop setup
        /// </summary>
        protected IWMainForm MainForm { get; set; }

        /// <summary>
        /// Application info manager
        /// </summary>
        protected IWAppInfoManager AppInfoManager { get; set; }

        /// <summary>
        /// Repair handler
        /// </summary>
        protected IWRepairHandler RepairHandler { get; set; }

        /// <summary>
        /// Uninstall handler
        /// </summary>
        protected IWUninstallHandler UninstallHandler { get; set; }

        /// <summary>
        /// Error Log path after repair or uninstall failed
        /// </summary>
        protected string ErrorLog { get; set; }

        /// <summary>
        /// Set only when StartUninstallAsync returns 0; ReleaseSelf checks it before releasing the
        /// bundle.
        /// </summary>
        private bool Need2ReleaseItself { get; set; }

        /// <summary>
        /// Cleared once the user has already agreed to close, so the closing handler does not ask a
        /// second time.
        /// </summary>
        private bool ShowCancelMsg { get; set; } = true;

        /// <summary>
        /// Cleared once the reboot prompt has been dismissed or a repair failed without needing a
        /// reboot; while it is false, a rebootRequired repair no longer blocks closing.
        /// </summary>
        private bool ShowRebootMsg { get; set; } = true;

        #endregion Properties

        #region Constructor
        /// <summary>
        /// The form is required, but appInfoMgr is not checked before both handler factories
        /// receive it.
        /// </summary>
        public MainFormPresenter(IWMainForm mainForm, IWAppInfoManager appInfoMgr)
        {
            MainForm = mainForm ?? throw new ArgumentNullException(nameof(mainForm));
            AppInfoManager = appInfoMgr;
            RepairHandler = WRepairHandler.CreateInstance(AppInfoManager);
            UninstallHandler = WUninstallHandler.CreateInstance(AppInfoManager);
            RegisterEventHandlers();
        }
        #endregion Constructor

        #region Event handlers

        /// <summary>
        /// Every subscription here has a matching removal in ReleaseEventHandlers; keep the two
        /// lists in step.
        /// </summary>
        private void RegisterEventHandlers()
        {
            MainForm.FormLoad += MainForm_FormLoad;
            MainForm.RepairClicked += MainForm_RepairClicked;
            MainForm.UninstallClicked += MainForm_UninstallClicked;
            MainForm.CloseClicked += MainForm_CloseClicked;
            MainForm.ViewLogClicked += MainForm_ViewLogClicked;
            MainForm.ViewClosing += MainForm_ViewClosing;
            RepairHandler.RepairCancelled += RepairHandler_RepairCancelled;

            UninstallHandler.UninstallCancelled += UninstallHandler_UninstallCancelled;
            UninstallHandler.UninstallFailed += UninstallHandler_UninstallFailed;
            UninstallHandler.CleanupFailed += UninstallHandler_CleanupFailed;
        }

        /// <summary>
        /// Set by the Close button path so that a close with a reason other than UserClosing still
        /// disposes the form.
        /// </summary>
        private bool RequestClose { get; set; }
        private void MainForm_ViewClosing(object sender, FormClosingEventArgs e)
        {
            // User-initiated closes are filtered through the reboot and cancel prompts, while any
            // other close reason only disposes the form when RequestClose was set.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (CanClose())
                {
                    ReleaseSelf();

                    MainForm.DisposeForm();
                    return;
                }

                // Cancelling the reboot prompt keeps the window open; this runs only when CanClose
                // failed, so an operation is still in a non-final state or a reboot is pending.
                if (HandleRebootCanceled())
                {
                    RequestClose = false;
                    e.Cancel = true;
                    return;
                }

                // Reached only after the user accepted the reboot: with ShowRebootMsg false,
                // CanClose would already have returned true, so the form is left to close while
                // the reboot starts.
                if (RepairHandler.Status == EStatus.rebootRequired)
                {
                    return;
                }

                // Answering No to the cancel question keeps the window open; ShowCancelMsg stays
                // true so the next close attempt asks again.
                if (ShowCancelMsg && HandleCancelMsgCanceled())
                {
                    RequestClose = false;
                    e.Cancel = true;
                    return;
                }

                ReleaseSelf();
                MainForm.DisposeForm();
            }
            else if (RequestClose)
            {
                MainForm.DisposeForm();
            }
        }

        /// <summary>
        /// Reboot failures are logged and swallowed so the closing sequence can continue.
        /// </summary>
        private void RebootComputer()
        {
            try
            {
                WRebootPC.StartReboot();
            }
            catch (Exception ex)
            {
                WLogger.Error(ex);
            }
        }

        private void MainForm_ViewLogClicked(object sender, EventArgs e)
        {
            // Does nothing when no failure has recorded a log path or the file no longer exists.
            if (string.IsNullOrEmpty(ErrorLog) || !IWorkFile.Exists(ErrorLog))
            {
                return;
            }

            // The using block disposes only the Process object, not the program that opens the
            // log.
            using (var process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = ErrorLog;
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                process.Start();
            }
        }

        /// <summary>
        /// Bundle resolved on form load; ReleaseSelf also reads it.
        /// </summary>
        protected IWAppInfo AppSxsBundle { get; set; }

        #region Set form view according to current run mode
        /// <summary>
        /// Resolves what to display: the running bundle, otherwise the installed product plus its
        /// dependent package.
        /// </summary>
        private void MainForm_FormLoad(object sender, EventArgs e)
        {
            AppSxsBundle = AppInfoManager.GetCurrentBundle();
            var sxsInstaller = AppInfoManager.GetCurrentProduct();

            // With neither found there is nothing to repair or uninstall, so the cancel prompt is
            // suppressed and the form closes right away.
            if (AppSxsBundle == null && sxsInstaller == null)
            {
                ShowCancelMsg = false;
                WMessageBoxEx.Show(LocalizableResources.FAIL_LOCATE_INSTALLATION_PACKAGE, "daldaTia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MainForm.CloseForm();
                return;
            }

            if (AppSxsBundle == null)
            {
                AppSxsBundle = AppInfoManager.GetDependentPackage(sxsInstaller);
            }

            // Falls back to the manager's ProductName when no bundle could be resolved.
            MainForm.FormTitle = string.Format(LocalizableResources.IDS_SETUP_TITLE,
                AppSxsBundle != null ? AppSxsBundle.DisplayName : AppInfoManager.ProductName);
            // sxsInstaller is dereferenced only when AppSxsBundle is null, and that can only
            // happen if sxsInstaller was non-null at the check above.
            MainForm.UpdateAppNameVersion(AppSxsBundle != null
                ? AppSxsBundle.DisplayName
                : AppInfoManager.ProductName, AppSxsBundle != null
                ? AppSxsBundle.DisplayVersion
                : sxsInstaller.DisplayVersion);
            MainForm.ChangeView(EMainDisplayType.MainForm);
        }
        #endregion

        /// <summary>
        /// Order matters: a pending reboot prompt is handled first, then a finished operation
        /// closes without questions, and otherwise the user is asked to confirm cancelling.
        /// </summary>
        private void MainForm_CloseClicked(object sender, EventArgs e)
        {
            if (HandleRebootCanceled()) return;

            if (CanClose())
            {
                // All three flags are set before CloseForm so the resulting ViewClosing disposes
                // the form without prompting again.
                RequestClose = true;
                ShowCancelMsg = false;
                ShowRebootMsg = false;

                MainForm.CloseForm();
            }
            else
            {
                if (HandleCancelMsgCanceled())
                {
                    ShowCancelMsg = true;
                    return;
                }
                // The user confirmed cancelling, so the confirmation is not shown again during the
                // close.
                RequestClose = true;
                ShowCancelMsg = false;
                MainForm.CloseForm();
            }
        }

        /// <summary>
        /// Returns true only when a repair needs a reboot, the prompt is still enabled, and the
        /// user picks Cancel; the prompt is then disabled. Choosing OK starts the reboot and
        /// returns false.
        /// </summary>
        private bool HandleRebootCanceled()
        {
            if (RepairHandler.Status == EStatus.rebootRequired && ShowRebootMsg)
            {
                if (WMessageBoxEx.Show(LocalizableResources.W_REPAIR_REBOOT_REQUIRED,
                        MainForm.FormTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    RebootComputer();
                }
                else
                {
                    ShowRebootMsg = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false when the user answers Yes to cancelling; otherwise ShowCancelMsg is kept
        /// on and true is returned so the caller aborts the close.
        /// </summary>
        private bool HandleCancelMsgCanceled()
        {
            if (WMessageBoxEx.Show(LocalizableResources.Q_CANCEL, MainForm.FormTitle, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.Yes) return false;
            ShowCancelMsg = true;
            return true;
        }

        /// <summary>
        /// Exceptions are caught and logged here because this async void handler has no caller that
        /// could observe them.
        /// </summary>
        private async void MainForm_UninstallClicked(object sender, EventArgs e)
        {
            try
            {
                // Setting starting before the operation makes CanClose false until the handler
                // reports a final status.
                UninstallHandler.Status = EStatus.starting;
                MainForm.ChangeView(EMainDisplayType.Confirm2UninstallForm);
                if (_uninstallProgress == null)
                {
                    _uninstallProgress = new Progress<ProgressReport>();
                }

                // Removing the handler before adding it prevents a second subscription on repeated
                // clicks, which would switch the view twice per report.
                _uninstallProgress.ProgressChanged -= UninstallProgress_ProgressChanged;
                _uninstallProgress.ProgressChanged += UninstallProgress_ProgressChanged;
                var ret = await UninstallHandler.StartUninstallAsync(_uninstallProgress);
                // Only an exit code of 0 arms self-release; any other value, including a later
                // failure, leaves it off.
                Need2ReleaseItself = (ret == 0);
            }
            catch (Exception ex)
            {
                WLogger.Error(ex);
            }
        }

        private async void MainForm_RepairClicked(object sender, EventArgs e)
        {
            try
            {
                RepairHandler.Status = EStatus.starting;
                MainForm.ChangeView(EMainDisplayType.Confirm2RepairForm);

                if (_repairProgress == null)
                {
                    _repairProgress = new Progress<ProgressReport>();
                }

                _repairProgress.ProgressChanged -= RepairProgress_ProgressChanged;
                _repairProgress.ProgressChanged += RepairProgress_ProgressChanged;

                // A failed repair that does not need a reboot disables the reboot prompt; a repair
                // that needs a reboot keeps the prompt for the next close.
                if (!await RepairHandler.StartRepairAsync(_repairProgress) &&
                    RepairHandler.Status != EStatus.rebootRequired)
                {
                    ShowRebootMsg = false;
                }
            }
            catch (Exception ex)
            {
                WLogger.Error(ex);
            }
        }

        /// <summary>
        /// Statuses not listed here, such as starting or canceled, fall back to UninstallingForm.
        /// </summary>
        private void UninstallProgress_ProgressChanged(object sender, ProgressReport e)
        {
            EMainDisplayType mainDisplayType = EMainDisplayType.UninstallingForm;
            switch (e.Status)
            {
                case EStatus.started:
                    mainDisplayType = EMainDisplayType.PrepareUninstallForm;
                    break;

                case EStatus.processing:
                    mainDisplayType = EMainDisplayType.UninstallingForm;
                    break;

                case EStatus.completed:
                    mainDisplayType = EMainDisplayType.UninstallFinishForm;
                    break;

                case EStatus.succeeded:
                    mainDisplayType = EMainDisplayType.UninstallSucceedForm;
                    break;

                case EStatus.failed:
                    mainDisplayType = EMainDisplayType.UninstallFailedForm;
                    break;

                case EStatus.cleanStarted:
                    mainDisplayType = EMainDisplayType.PrepareCleanupForm;
                    break;

                case EStatus.cleanProcessing:
                    mainDisplayType = EMainDisplayType.CleaningForm;
                    break;

                case EStatus.cleanCompleted:
                    mainDisplayType = EMainDisplayType.CleanFinishForm;
                    break;

                case EStatus.cleanSucceeded:
                    mainDisplayType = EMainDisplayType.CleanSucceedForm;
                    break;

                case EStatus.cleanFailed:
                    mainDisplayType = EMainDisplayType.CleanFailedForm;
                    break;
            }
            // The percentage and output text from the report are passed through unchanged with the
            // chosen view.
            MainForm.ChangeView(mainDisplayType, e.PercentComplete, e.Output);
        }

        /// <summary>
        /// Statuses not listed here fall back to RepairingForm; the generic started and processing
        /// statuses share views with repair stages 1 and 2.
        /// </summary>
        private void RepairProgress_ProgressChanged(object sender, ProgressReport e)
        {
            var mainDisplayType = EMainDisplayType.RepairingForm;

            switch (e.Status)
            {
                case EStatus.repairStage0:
                    mainDisplayType = EMainDisplayType.RepairStage0StartForm;
                    break;

                case EStatus.started:
                case EStatus.repairStage1: // Stage 1
                    mainDisplayType = EMainDisplayType.RepairStage1StartForm;
                    break;

                case EStatus.processing:
                case EStatus.repairStage2: // Stage 2
                    mainDisplayType = EMainDisplayType.RepairingForm;
                    break;

                case EStatus.completed:
                    mainDisplayType = EMainDisplayType.RepairCompletedForm;
                    break;

                case EStatus.succeeded:
                    mainDisplayType = EMainDisplayType.RepairSucceedForm;
                    break;

                case EStatus.failed:
                    // Stores the logger's current file so View Log can open it after a repair
                    // failure.
                    ErrorLog = WLogger.LogFile;
                    mainDisplayType = EMainDisplayType.RepairFailedForm;
                    break;

                case EStatus.rebootRequired:
                    mainDisplayType = EMainDisplayType.RepairStage0RebootForm;
                    break;
            }

            MainForm.ChangeView(mainDisplayType, e.PercentComplete, e.Output);
        }

        private void RepairHandler_RepairCancelled(object sender, EventArgs e)
        {
            MainForm.ChangeView(EMainDisplayType.RepairCancelledForm);
        }

        /// <summary>
        /// Uses the log file carried by the event args rather than the logger's own file.
        /// </summary>
        private void UninstallHandler_UninstallFailed(object sender, ActionEventArgs e)
        {
            ErrorLog = e.LogFile;
            MainForm.ChangeView(EMainDisplayType.UninstallFailedForm);
        }

        private void UninstallHandler_UninstallCancelled(object sender, EventArgs e)
        {
            MainForm.ChangeView(EMainDisplayType.UninstallCancelledForm);
        }

        private void UninstallHandler_CleanupFailed(object sender, ActionEventArgs e)
        {
            ErrorLog = e.LogFile;
            MainForm.ChangeView(EMainDisplayType.CleanFailedForm);
        }
        #endregion Event handlers

        #region Basic functions
        /// <summary>
        /// True when either handler is in a final state; rebootRequired counts as final only after
        /// the reboot prompt has been turned off. starting and the in-progress statuses keep it
        /// false.
        /// </summary>
        private bool CanClose()
        {
            if (RepairHandler.Status == EStatus.canceled ||
                RepairHandler.Status == EStatus.completed ||
                RepairHandler.Status == EStatus.succeeded ||
                RepairHandler.Status == EStatus.failed ||
                RepairHandler.Status == EStatus.rebootRequired && !ShowRebootMsg ||
                UninstallHandler.Status == EStatus.canceled ||
                UninstallHandler.Status == EStatus.completed ||
                UninstallHandler.Status == EStatus.succeeded ||
                UninstallHandler.Status == EStatus.failed ||
                UninstallHandler.Status == EStatus.cleanCompleted ||
                UninstallHandler.Status == EStatus.cleanFailed ||
                UninstallHandler.Status == EStatus.cleanSucceeded)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Errors are logged and swallowed so that disposing the form still happens afterwards.
        /// </summary>
        private void ReleaseSelf()
        {
            try
            {
                if (Need2ReleaseItself)
                {
                    WSelfRelease.CreateInstance(AppSxsBundle).ReleaseSelf();
                }
            }
            catch (Exception ex)
            {
                WLogger.Error(ex);
            }
        }

        /// <summary>
        /// RepairHandler is null afterwards, so this has to run only after the form can no longer
        /// raise events; any exception during cleanup is ignored.
        /// </summary>
        public void ReleaseEventHandlers()
        {
            try
            {
                MainForm.FormLoad -= MainForm_FormLoad;
                MainForm.RepairClicked -= MainForm_RepairClicked;
                MainForm.UninstallClicked -= MainForm_UninstallClicked;
                MainForm.CloseClicked -= MainForm_CloseClicked;
                MainForm.ViewLogClicked -= MainForm_ViewLogClicked;
                MainForm.ViewClosing -= MainForm_ViewClosing;
                RepairHandler.RepairCancelled -= RepairHandler_RepairCancelled;

                UninstallHandler.UninstallCancelled -= UninstallHandler_UninstallCancelled;
                UninstallHandler.UninstallFailed -= UninstallHandler_UninstallFailed;
                UninstallHandler.CleanupFailed -= UninstallHandler_CleanupFailed;
                // The progress objects exist only if Repair or Uninstall was clicked, hence the
                // null checks.
                if (_repairProgress != null)
                    _repairProgress.ProgressChanged -= RepairProgress_ProgressChanged;
                if (_uninstallProgress != null)
                    _uninstallProgress.ProgressChanged -= UninstallProgress_ProgressChanged;

                RepairHandler.Release();
                RepairHandler = null;
            }
            catch
            {
            }
        }
        #endregion Basic functions
    }
}
