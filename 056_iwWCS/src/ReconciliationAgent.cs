/*
 * Drives reconciliation from a timer. Start arms the timer only when the service is enabled. Each
 * elapse restores the default interval and queues a RECONCILIATION item with the Scheduler. DoWork
 * runs the scan when Outlook is logged on or available and some server is connected, and sends the
 * item to the backlog otherwise. A completed scan records the success time and clears the backlog
 * entry; an interrupted one shortens the next interval to an hour.
 */
using System;
using daldaTia.Utilities;
using dalveMex;
using System.Timers;

namespace iwWCS
{
    public class ReconciliationAgent : BaseServiceAgent
    {
        public override void Start() 
        {
            if (ReconciliationService.IsServiceEnabled())
            {
                // Only the first interval comes from the start interval. Every later one is set in
                // Timer_Elapsed or InvokeReconciliation.
                StartTimer(TimerIntervals.GetStartInterval(FILER_TYPE.RECONCILIATION));
            }
        }

        public override void Stop()
        {
            StopTimer();
            Log.Info("Reconciliation Timer disposed");
        }

        public override bool DoWork()
        {
            bool isCompleted = false;

            // When Outlook is neither logged on nor available, DoWork returns false without adding
            // anything to the backlog.
            if ((Scheduler.Instance.GetOutlookLogonStatus()) || FilerMonitor.IsOutlookAvailable)
            {
                if (!FilerMonitor.IsAnyServerConnected())
                {
                    Log.Debug("Could not find any active dms session to process reconciliation");
                    // The item goes back to the backlog so it can run once a server connection
                    // exists.
                    Scheduler.Instance.AddItemToFilerBacklog(FILER_TYPE.RECONCILIATION);
                    return false;
                }
                
                isCompleted = InvokeReconciliation();
            }

            return isCompleted;
        }

        protected override void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_oTimer != null)
            {
                // Resetting the interval on every elapse limits the one-hour retry set by
                // InvokeReconciliation to a single cycle.
                m_oTimer.Interval = TimerIntervals.GetDefaultServiceInterval(FILER_TYPE.RECONCILIATION);
            }

            Scheduler objScheduler = Scheduler.Instance;

            if (null != objScheduler)
            {
                objScheduler.AddItemToFilerQueue(FILER_TYPE.RECONCILIATION);
            }
            else
            {
                Log.Debug("Failed to create Scheduler");
            }
        }

        /// <summary>
        /// Returns true whenever no exception is caught, even when the scan stopped early. It
        /// returns false only on ArgumentNullException or NullReferenceException, and other
        /// exceptions pass up to the caller. After a caught exception the current filer is not
        /// reset to NO_FILER.
        /// </summary>
        protected bool InvokeReconciliation()
        {
            bool isCompleted = false;

            Log.TraceEnter();

            try
            {
                Log.Debug("---------------- Begin Proessing Reconciliation ----------------");

                if(ReconciliationService.Invoke())
                {
                    RegistryOptions.SetLastSuccessfulCompletionTime(FILER_TYPE.RECONCILIATION);

                    Scheduler.Instance.RemoveFromBackLog(FILER_TYPE.RECONCILIATION);
                }
                else if (m_oTimer != null)
                {
                    //If the scan did not complete, retry after one hour
                    m_oTimer.Interval = 60.0 * 60.0 * 1000.0;
                }

                // Reached for both a complete and an incomplete scan, and skipped when an
                // exception is caught.
                Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);

                isCompleted = true;
            }
            catch (ArgumentNullException rcException)
            {
                Log.Error(rcException.Message);
            }
            catch (NullReferenceException rcException)
            {
                Log.Error(rcException.Message + " : " + rcException.StackTrace + " : " + rcException.GetType().ToString());
            }
            finally
            {
                Log.Debug("---------------- Finish Proessing Reconciliation ----------------");
            }

            Log.TraceExit();

            return isCompleted;
        }    // InvokeReconciliation()
    }
}
