using System;
using System.Timers;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using dalveMex;

namespace iwWCS
{
    /// <summary>Files the linked mail folders: every MappedFolderInterval seconds the whole set is queued.</summary>
    public class MappedFolderAgent : BaseServiceAgent
    {
        public override void Start()
        {
            if (ConfigFileReader.EnableMappedFolder)
                StartTimer(TimerIntervals.GetDefaultServiceInterval(FILER_TYPE.MAPPED_FOLDER));
        }

        public override void Stop()
        {
            StopTimer();
            Log.Info("MappedFolder Timer disposed");
        }

        public override bool DoWork()
        {
            if (Scheduler.Instance.GetOutlookLogonStatus() || FilerMonitor.IsOutlookAvailable)
            {
                if (!FilerMonitor.IsAnyServerConnected())
                {
                    Scheduler.Instance.AddItemToFilerBacklog(FILER_TYPE.MAPPED_FOLDER);
                    Log.Debug("Could not find any active dms session to process mapped folders");
                    return false;
                }
                return InvokeMappedFolderFiler();
            }
            return true;
        }

        protected override void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Scheduler.Instance != null)
                Scheduler.Instance.AddItemToFilerQueue(FILER_TYPE.MAPPED_FOLDER);
            else
                Log.Debug("Failed to create Scheduler");
        }

        protected static bool InvokeMappedFolderFiler()
        {
            bool bResult = false;
            Log.TraceEnter();
            try
            {
                Log.Debug("---------------- Begin Processing Mapped folders ----------------");
                MappedFolder.Instance.ProcessAllFolders = true;
                bResult = MappedFolder.Instance.Invoke();
                if (bResult)
                {
                    Scheduler.Instance.RemoveFromBackLog(FILER_TYPE.MAPPED_FOLDER);
                    RegistryOptions.SetLastSuccessfulCompletionTime(FILER_TYPE.MAPPED_FOLDER);
                }
                Scheduler.Instance.SetCurrentFilerInProcess(FILER_TYPE.NO_FILER);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ErrorException, ex, "InvokeMappedFolderFiler");
            }
            finally
            {
                Log.Debug("---------------- Finish Processing Mapped folders ----------------");
                Log.TraceExit();
            }
            return bResult;
        }
    }
}
