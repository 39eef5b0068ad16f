/*
 * Contract for a repair component that reports progress asynchronously, can refuse to repair, and
 * raises an event on cancellation.
 */
using System;
using System.Threading.Tasks;

namespace telveTo
{
    public delegate void RepairProcessHandler(object sender, ProgressEventArgs args);
    public interface IWRepairHandler
    {
        event EventHandler RepairCancelled;
        EStatus Status { get; set; }

        /// <summary>
        /// Progress flows through the supplied IProgress while the returned task runs.
        /// </summary>
        Task<bool> StartRepairAsync(IProgress<ProgressReport> progress);

        //Should we repair or not
        bool CanRepair();

        void Release();
    }
}
