/*
 * Runs mailbox sync on a timer. Each tick only queues a MAILBOX_SYNC request with the Scheduler.
 * DoWork does the sync only when Outlook is logged on or available. If no server session is
 * connected, it parks the request in the backlog and returns false. A sync clears the backlog
 * entry, runs MailboxSync, then sets the current filer back to NO_FILER.
 */
using System;
using daldaTia.Utilities;
using dalveMex;

using daldaTia.iwObjects;


namespace iwWCS
{
    public class MailboxSyncAgent : BaseServiceAgent
    {
        public override void Start()
        {
           // When sync is disabled no timer starts, so Timer_Elapsed never fires. An interval of
           // 60 seconds becomes 60000 ms.
           if (ConfigFileReader.EnableMailboxSync)
                StartTimer(ConfigFileReader.MailboxSyncInterval * 1000); //Convert seconds to milliseconds
        }

        public override void Stop()
        {
            StopTimer();
            Log.Info("MailboxSync Timer disposed");
        }

        public override bool DoWork()
        {
            // If Outlook is neither logged on nor available, nothing happens and true is returned.
            if (Scheduler.Instance.GetOutlookLogonStatus() || FilerMonitor.IsOutlookAvailable)
            {
                if (!FilerMonitor.IsAnyServerConnected())
                {
                    Scheduler.Instance.AddItemToFilerBacklog(FILER_TYPE.MAILBOX_SYNC);
                    Log.Debug("Could not find any active dms session to process Mailbox sync", 0);
                    return false;
                }
                InvokeMailboxSyncFiler();
            }
            return true;
        }

        protected override void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var filerInstance = Scheduler.Instance;
            if (filerInstance != null)
                filerInstance.AddItemToFilerQueue(FILER_TYPE.MAILBOX_SYNC);
            else
                Log.Debug("Failed to create Scheduler", 0);
        }

        protected static void InvokeMailboxSyncFiler()
        {
            Log.TraceEnter(0);
            try
            {
                Log.Debug("---------------- Begin Mailbox sync ----------------", 0);
                // Any pending backlog entry for this filer type is removed before the sync runs.
                Scheduler.Instance.RemoveFromBackLog(FILER_TYPE.MAILBOX_SYNC);
                MailboxSync.Instance.Invoke();
                // This is reached only if Invoke does not throw. When it throws, the current filer
                // is left unchanged and the exception is only logged.
                Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ErrorException, e, string.Empty);
            }
            finally
            {
                Log.Debug("---------------- Finish Mailbox sync ----------------", 0);
                Log.TraceExit(0);
            }
        }

    }
}
