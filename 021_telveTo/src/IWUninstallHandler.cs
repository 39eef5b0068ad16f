/*
 * Contract for an asynchronous uninstall and cleanup pair that report progress and signal
 * cancellation or failure through events.
 */
using System;
using System.Threading.Tasks;

namespace telveTo
{
    /// <summary>
    /// The failure events here and in the silent cleanup and uninstall contracts all use this
    /// delegate, so details travel in ActionEventArgs.
    /// </summary>
    public delegate void RepairUninstallHandler(object sender, ActionEventArgs args);

    public interface IWUninstallHandler
    {
        event EventHandler UninstallCancelled;
        event RepairUninstallHandler UninstallFailed;
        event RepairUninstallHandler CleanupFailed;
        Task<int> StartUninstallAsync(IProgress<ProgressReport> progress);
        Task<int> StartCleanupAsync(IProgress<ProgressReport> progress);
        EStatus Status { get; set; }


        bool CanUninstall();
    }
}
