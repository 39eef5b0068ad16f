/*
 * Contract for a non-interactive cleanup that returns an integer and exposes Status, ResultError
 * and a failure event.
 */
namespace telveTo
{
    public interface IWSilentCleanup
    {
        event RepairUninstallHandler CleanupFailed;

        //Do cleanup
        int RunSilentCleanup(bool uninstall);

        EStatus Status { get; set; }
        string ResultError { get; }
    }
}
