/*
 * Contract for a non-interactive uninstall that returns an integer and raises cancellation and
 * failure events for the uninstall and cleanup stages.
 */
using System;

namespace telveTo
{
    public interface IWSilentUninstall
    {
        event EventHandler UninstallCancelled;
        event RepairUninstallHandler UninstallFailed;
        event RepairUninstallHandler CleanupFailed;

        //Do uninstall
        int RunSilentUninstall();

        bool CanUninstall();

        EStatus Status { get; set; }
        string ResultError { get; }
    }
}
