/*
 * Enumerations for progress views, run statuses and result-title message kinds. In the code shown,
 * the uninstall handler uses only EStatus: it sets these values on its Status property and on the
 * reports it sends.
 */
using mibeRex;

namespace telveTo
{
    public enum EProgressView
    {
        NoProgress,
        RepairInitializing,
        RepairStarted,
        RepairProgressing,
        RepairFinal,
        RepairCompleted,
        RepairRootRequired,
        UninstallInitializing,
        UninstallStarted,
        UninstallProgressing,
        UninstCompleted,

        CleanupStarted,
        CleanupProgressing,
        CleanupCompleted,

        /// <summary>
        /// These two aliases share their underlying values with RepairInitializing and
        /// UninstallInitializing. Using either name together with its counterpart as a switch case
        /// label would be a duplicate case.
        /// </summary>
        RepairStarting = RepairInitializing,
        UninstallStarting = UninstallInitializing
    }

    /// <summary>
    /// The uninstall path moves from started to processing and completed, then to succeeded, failed
    /// or rebootRequired. Cleanup runs use the clean* values in the same order.
    /// </summary>
    public enum EStatus
    {
        notStarted,
        canRepair,
        canUninstall,
        starting,
        started,
        processing,
        completed,
        rebootRequired,
        succeeded,
        canceled,
        failed,
        repairStage0,
        repairStage1,
        repairStage2,
        repairStageFinal,
        cleanStarted,
        cleanProcessing,
        cleanCompleted,
        cleanSucceeded,
        cleanFailed
    }

    public enum ETitileDisplayType
    {
        MODIFY_SETUP_MSG,
        REPAIR_SUCCESSFUL_MSG,
        INSTALL_SUCCESSFUL_MSG,
        UNINSTALL_SUCCESSFUL_MSG,
        REPAIR_FAILED_MSG,
        UNINSTALL_FAILED_MSG,
        REPAIR_CANCELLED_MSG,
        UNINSTALL_CANCELLED_MSG,
        CLEANUP_SUCCESSFUL_MSG,
        CLEANUP_FAILED_MSG
    }
}
