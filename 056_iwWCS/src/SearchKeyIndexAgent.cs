/*
 * Schedules rebuilds of the search key index. When the feature is enabled a timer starts, and each
 * tick restores the default interval and only enqueues SEARCH_KEY_INDEX_BUILDER with the
 * scheduler. When the scheduler calls DoWork, the rebuild is skipped if one succeeded within the
 * last four hours; otherwise SearchKeyIndexBuilder.Invoke runs. A true result records the
 * completion time and removes the backlog entry, and a false result moves the next tick to one
 * hour. Either way the current filer is reset to NO_FILER so the scheduler can dequeue again.
 */
using System;
using daldaTia.Utilities;
using dalveMex;
using System.Timers;

namespace iwWCS
{
    /// <summary>
    /// This is the Template Method that does whatever is required for a valid
    /// service to have, in order to be invoked by the Scheduler.  The subclass implements
    /// Start(), Stop() and DoWork() by way of BaseServiceAgent
    /// </summary>
    public class SearchKeyIndexAgent : BaseServiceAgent
    {
        /// <summary>
        /// Compared with fractional elapsed hours, so a build 3.9 hours ago counts as recent and
        /// one 4.0 hours ago does not.
        /// </summary>
        private const int HOURS_TO_WAIT_BETWEEN_INDEX_REBUILDS = 4;

        public override void Start()
        {
            if (SearchKeyIndexBuilder.IsServiceEnabled())
            {
                StartTimer(TimerIntervals.GetStartInterval(FILER_TYPE.SEARCH_KEY_INDEX_BUILDER));
            }
        }

        public override void Stop()
        {
            StopTimer();
            Log.Info("SearchKeyIndexBuilder Timer disposed");
        }

        /// <summary>
        /// Repopulates the searchkeyindex
        /// </summary>
        public override bool DoWork()
        {
            // Stays true when Outlook is neither logged on nor available, so the work is reported
            // done without running.
            var returnValue = true;

            if (Scheduler.Instance.GetOutlookLogonStatus() ||
                FilerMonitor.IsOutlookAvailable)
            {
                // Returns false here, while the path below returns true even when the builder
                // found nothing new.
                if (AlreadyRanRecently())
                {
                    Log.Debug("SearchKeyIndex already rebuilt recently");
                    Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);
                    return false;
                }

                returnValue = InvokeSearchKeyIndexBuilder();
            }

            return returnValue;
        }

        /// <summary>
        /// Return true if the search key index was successfully updated recently
        /// </summary>
        /// <returns></returns>
        protected bool AlreadyRanRecently()
        {
            var lastCompletionTime = RegistryOptions.GetLastSuccessfulCompletionTime(FILER_TYPE.SEARCH_KEY_INDEX_BUILDER);
            if (null != lastCompletionTime)
            {
                // No recorded completion gives false, so the first run always builds.
                return ((DateTime.Now - (DateTime)lastCompletionTime).TotalHours < HOURS_TO_WAIT_BETWEEN_INDEX_REBUILDS);
            }

            return false;
        }

        protected override void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (null != m_oTimer)
            {
                // Restores the regular interval on each tick, replacing the one-hour interval set
                // after a false build result.
                m_oTimer.Interval = TimerIntervals.GetDefaultServiceInterval(FILER_TYPE.SEARCH_KEY_INDEX_BUILDER);
            }

            var oScheduler = Scheduler.Instance;
            if (null != oScheduler)
            {
                oScheduler.AddItemToFilerQueue(FILER_TYPE.SEARCH_KEY_INDEX_BUILDER);
            }
            else
            {
                Log.Debug("Failed to create Scheduler");
            }
        }

        protected bool InvokeSearchKeyIndexBuilder()
        {
            var bReturn = false;
            Log.TraceEnter(0);
            try
            {
                Log.Debug("---------------- Begin Processing SearchKeyIndexBuilder ----------------");
                if (SearchKeyIndexBuilder.Invoke())
                {
                    RegistryOptions.SetLastSuccessfulCompletionTime(FILER_TYPE.SEARCH_KEY_INDEX_BUILDER);
                    Scheduler.Instance.RemoveFromBackLog(FILER_TYPE.SEARCH_KEY_INDEX_BUILDER);
                }
                else
                {
                    if (null != m_oTimer)
                    {
                        // 3,600,000 ms is one hour; the next tick sets the default interval again.
                        m_oTimer.Interval = 3600000;
                    }
                }
                // Reached only without exception. An ArgumentNullException or
                // NullReferenceException leaves the current filer set and returns false, and other
                // exceptions propagate.
                Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);
                bReturn = true;
            }
            catch (ArgumentNullException argNullEx)
            {
                Log.Error(argNullEx.Message);
            }
            catch (NullReferenceException nullEx)
            {
                Log.Error(nullEx.Message + " : " + nullEx.StackTrace + " : " + nullEx.GetType().ToString());
            }
            finally
            {
                Log.Debug("---------------- Finish Proessing SearchKeyIndexBuilder ----------------");
            }
            Log.TraceExit(0);
            return bReturn;
        }
    }
}
