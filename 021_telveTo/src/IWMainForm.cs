using System;
using System.Windows.Forms;

namespace telveTo
{
    /// <summary>
    /// The setup maintenance window as its presenter sees it.
    /// </summary>
    public interface IWMainForm
    {
        string FormTitle { get; set; }

        event EventHandler RepairClicked;
        event EventHandler UninstallClicked;
        event EventHandler CloseClicked;
        event EventHandler FormLoad;
        event FormClosingEventHandler ViewClosing;
        event EventHandler ViewLogClicked;

        void UpdateAppNameVersion(string appName, string version);
        void ChangeView(EMainDisplayType viewType);
        void ChangeView(EMainDisplayType viewType, int percentageComplete, string output);
        void CloseForm();
        void DisposeForm();
    }

    /// <summary>
    /// The views of the main window. The form names them by step (RepairStarted...), the presenter
    /// by screen (RepairStage1StartForm...): each screen name is the step it shows.
    /// </summary>
    public enum EMainDisplayType
    {
        SetupStartup,
        SetupProcessing,
        RepairStarting,
        RepairStarted,
        RepairProgressing,
        RepairComplete,
        RepairRebootRequired,
        RepairSucceeded,
        RepairFailed,
        RepairCanceled,
        UninstallStarting,
        UninstallStarted,
        UninstallProgressing,
        UninstallComplete,
        UninstallSucceeded,
        UninstallFailed,
        UninstallCanceled,
        MsiCleanupStarted,
        MsiCleanupProcessing,
        MsiCleanupComplete,
        MsiCleanupSucceeded,
        MsiCleanupFailed,

        MainForm = SetupStartup,
        Confirm2RepairForm = RepairStarting,
        RepairStage0StartForm = RepairStarting,
        RepairStage1StartForm = RepairStarted,
        RepairingForm = RepairProgressing,
        RepairCompletedForm = RepairComplete,
        RepairStage0RebootForm = RepairRebootRequired,
        RepairSucceedForm = RepairSucceeded,
        RepairFailedForm = RepairFailed,
        RepairCancelledForm = RepairCanceled,
        Confirm2UninstallForm = UninstallStarting,
        PrepareUninstallForm = UninstallStarted,
        UninstallingForm = UninstallProgressing,
        UninstallFinishForm = UninstallComplete,
        UninstallSucceedForm = UninstallSucceeded,
        UninstallFailedForm = UninstallFailed,
        UninstallCancelledForm = UninstallCanceled,
        PrepareCleanupForm = MsiCleanupStarted,
        CleaningForm = MsiCleanupProcessing,
        CleanFinishForm = MsiCleanupComplete,
        CleanSucceedForm = MsiCleanupSucceeded,
        CleanFailedForm = MsiCleanupFailed
    }
}
