/*
 * Runs the silent command-line actions without a UI and turns their results into integer exit
 * codes. WAppInfolManager parses the arguments, IsCommandNoUI tells the caller whether a silent
 * request exists, and PerformSilentAction runs exactly one of them, checking cleanup first, then
 * repair, then uninstall.
 */
using mibeRex;

namespace telveTo
{
    public class WHandleCmdlineRequests : IWHandleCmdlineRequest
    {
        public IWAppInfoManager AppInfoManager { get; set; }

        public EStatus Status { get; private set; }

        public WHandleCmdlineRequests(string[] args)
        {
            AppInfoManager = WAppInfolManager.CreateInstance(args);
        }

        /// <summary>
        /// Callers should check this first, since PerformSilentAction throws when no silent request
        /// is present.
        /// </summary>
        public bool IsCommandNoUI => AppInfoManager.RequestSilentCleanup || AppInfoManager.RequestSilentUninstall ||
                                     AppInfoManager.RequestSilentRepair;

        public int PerformSilentAction()
        {
            if (AppInfoManager.RequestSilentCleanup)
            {
                return SilentCleanup();
            }

            if (AppInfoManager.RequestSilentRepair)
            {
                return SilentRepair();
            }

            if (AppInfoManager.RequestSilentUninstall)
            {
                return SilentUninstall();
            }

            throw new System.NotSupportedException();
        }

        private int SilentCleanup()
        {
            var cleanupHandler = WSilentCleanup.CreateInstance(AppInfoManager);
            // 0 cleaned, -1 failed, -100 the cleanup program is missing.
            var result = cleanupHandler.RunSilentCleanup(false);
            Status = cleanupHandler.Status;
            return result;
        }

        private int SilentRepair()
        {
            var repairHandler = WSilentRepair.CreateInstance(AppInfoManager);
            var exitStatus = repairHandler.RunSilentRepair();
            Status = repairHandler.Status;
            // A canceled repair is reported as -101; otherwise the repair handler's own exit
            // status is passed through.
            return Status == EStatus.canceled ? -101 : exitStatus;
        }

        private int SilentUninstall()
        {
            var uninstallHandler = WSilentUninstall.CreateInstance(AppInfoManager);
            var exitStatus = uninstallHandler.RunSilentUninstall();
            Status = uninstallHandler.Status;

            // -101 for cancellation; the bundle is released whenever the raw exit status is 0,
            // even if the status check below then yields -1.
            if (Status == EStatus.canceled) return -101;
            if (exitStatus == 0)
            {
                StartSelfRelease();
            }

            // Only completed, succeeded and cleanSucceeded map to 0; every other status maps to
            // -1.
            return Status == EStatus.completed || Status == EStatus.succeeded || Status == EStatus.cleanSucceeded
                ? 0
                : -1;
        }

        /// <summary>
        /// When no bundle matches the running assembly, falls back to the installed product's
        /// dependent package; GetDependentPackage throws if the product lookup also returns null.
        /// </summary>
        private void StartSelfRelease()
        {
            var bundle = AppInfoManager.GetCurrentBundle();
            if (bundle == null)
            {
                var sxsInstaller = AppInfoManager.GetCurrentProduct();
                bundle = AppInfoManager.GetDependentPackage(sxsInstaller);
            }

            WSelfRelease.CreateInstance(bundle).ReleaseSelf();
        }
    }
}
