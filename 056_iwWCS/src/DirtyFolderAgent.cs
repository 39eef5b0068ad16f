/*
 * Runs dirty-folder filing when Outlook is logged on or available. If no server is connected, it
 * records the job in the scheduler backlog and reports failure; otherwise it invokes the
 * mapped-folder pass. A pass whose Invoke returns true removes the dirty-folder entry from the
 * backlog, and each completed pass resets the scheduler's current filer.
 */
using System;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace iwWCS
{
    public class DirtyFolderAgent : IServiceBroker
    {
        public bool DoWork()
        {
            var bResult = true;
            // When Outlook is neither logged on nor available, nothing runs and true is returned.
            if (Scheduler.Instance.GetOutlookLogonStatus() || FilerMonitor.IsOutlookAvailable)
            {
                if (!FilerMonitor.IsAnyServerConnected())
                {
                    Scheduler.Instance.AddItemToFilerBacklog(FILER_TYPE.DIRTY_FOLDER);
                    Log.Debug("Could not find any active dms session to process dirty folders");
                    return false;
                }
                bResult = InvokeDirtyFoldersFiler();
            }
            return bResult;
        }

        protected static bool InvokeDirtyFoldersFiler()
        {
            var inProcess = false;
            Log.TraceEnter();
            try
            {
                Log.Debug("---------------- Begin Proessing Dirty folders ----------------");
                // Clears the process-all flag before the pass starts.
                MappedFolder.Instance.ProcessAllFolders = false;
                if(MappedFolder.Instance.Invoke()) { Scheduler.Instance.RemoveFromBackLog(FILER_TYPE.DIRTY_FOLDER); }
                Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);
                // Set even when Invoke returned false and the backlog entry stayed. The result is
                // false only when one of the two caught exception types occurred; other exceptions
                // propagate.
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
                Log.Debug("---------------- Finish Processing Dirty folders ----------------");
            }
            Log.TraceExit();
            return inProcess;
        }
    }
}
