/*
 * Timer-driven agent for inbox filing. When the inbox filer or client-side send-and-file setting
 * is on, each tick only queues INBOX_FILER on the scheduler, and DoWork does the actual run.
 * DoWork needs Outlook logged on or available, a connected server, and a random 1 to 10 second gap
 * since the last run before it invokes the inbox filer. It then records the run time and draws a
 * new gap.
 */
using System;
using System.Timers;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace iwWCS
{
    public class InboxFilerAgent : BaseServiceAgent
    {
        public override void Start()
        {
            // With both settings off, no timer starts and nothing gets queued from here.
            if (dalveMex.ConfigFileReader.EnableInboxFiler || dalveMex.ConfigFileReader.ClientSideSendAndFile)
            {
                // The interval is configured in seconds; for example, 30 becomes 30000 ms.
                StartTimer(dalveMex.ConfigFileReader.InboxFilerInterval * 1000);
            }
        }

        public override void Stop()
        {
            StopTimer();
            Log.Info("Inbox Filer Timer disposed");
        }

        public override bool DoWork()
        {
            var bResult = true;
            // With both settings off, DoWork returns false without checking Outlook or servers.
            if (!dalveMex.ConfigFileReader.EnableInboxFiler && !dalveMex.ConfigFileReader.ClientSideSendAndFile)
            {
                Log.Warn("Both Inbox and Sent Filers are disabled");
                return false;
            }
            // When Outlook is unavailable, or the gap below has not yet passed, nothing runs and
            // true is returned.
            if (Scheduler.Instance.GetOutlookLogonStatus() || FilerMonitor.IsOutlookAvailable)
            {
                // Avoid processing inbox again and again in case of user is frequently sending messages
                if (DateTime.Compare(DateTime.Now, m_LastInboxProcessedTime.AddSeconds(m_iInboxFilerRandomSleepDuration)) > 0)
                {
                    // Returns false without updating the last-run time, so the next call tries
                    // again as soon as a server connects.
                    if (!FilerMonitor.IsAnyServerConnected())
                    {
                        Log.Debug("Could not find any active dms session to process Inbox Filer, Sent and File");
                        return false;
                    }
                    // A missing email domain is only reported; filing still runs.
                    if (!FilerMonitor.IsSubDomainAvailable()) { Log.Warn("Could not find email domain for all the connected servers"); } //informational and no impact to filing
                    bResult = InvokeInboxFiler();

                    // Drawn after every run, successful or not. Example: a run at 10:00:00
                    // followed by a gap of 4 skips calls until after 10:00:04.
                    m_iInboxFilerRandomSleepDuration = rnd.Next(1, 11);
                    m_LastInboxProcessedTime = DateTime.Now;
                }
            }
            return bResult;
        }

        protected override void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Ticks never file anything directly; they only add INBOX_FILER to the scheduler's
            // queue.
            var currTask = Scheduler.Instance;
            if (currTask != null)
                currTask.AddItemToFilerQueue(FILER_TYPE.INBOX_FILER);
            else
            {
                Log.Debug("Failed to create Scheduler");
            }
        }
        protected static bool InvokeInboxFiler()
        {
            var inProcess = false;
            Log.TraceEnter();
            try
            {
                Log.Debug("---------------- Begin Proessing Inbox Filer ----------------");
                InboxFiler.Instance.Invoke();
                Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);
                // False only when an ArgumentNullException or NullReferenceException was caught;
                // other exceptions propagate after the finally block.
                inProcess = true;
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(ex.Message);
            }
            catch (NullReferenceException ex)
            {
                Log.Error(ex.Message + " : " + ex.StackTrace + " : " + ex.GetType().ToString());
            }
            finally
            {
                Log.Debug("---------------- Finish Proessing Inbox Filer ----------------");
            }
            Log.TraceExit();
            return inProcess;
        }

        //Settings InboxFiler Processing timer to random value, so that multiple Inbox Filer started on multiple machine doesn't execute at same time later goes in loop.
        readonly Random rnd = new Random();
        /// <summary>
        /// Starts at construction time, so the first run happens once the clock has moved past it.
        /// </summary>
        protected DateTime m_LastInboxProcessedTime = DateTime.Now;
        /// <summary>
        /// Zero until the first run, so no extra gap applies before it.
        /// </summary>
        int m_iInboxFilerRandomSleepDuration = 0;
    }
}
