/*
 * Base for downloads that run on a worker task and are serialized across processes by a named
 * semaphore whose name each subclass supplies. Subclasses implement ExecuteDownload and can call
 * TimeToDownload to skip work that was done too recently.
 */
using System.Reflection;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace daldaTia.iwObjects
{
    public class WAdministrativeDownloadCookie
    {
        public IWDaldaTiaServer Server { get; set; } //To validate
        public string DestinationFolder { get; set; } //Insert here all the temporary files would be saved
    }

    public abstract class WAdministrativeDownload
    {
        private readonly int hoursToDownload;
        protected abstract string MutexName { get; }
        public abstract void ExecuteDownload(int clientProcId, WAdministrativeDownloadCookie cookie);
        protected WAdministrativeDownload(int hoursToDownload)
        {
            this.hoursToDownload = hoursToDownload;
            IgnoreTimeThreshold = false;
        }

        public bool IgnoreTimeThreshold { get; set; }

        /// <summary>
        /// Due only when strictly more hours than the threshold have passed: with 24, a download 25
        /// hours old is due and one exactly 24 hours old is not.
        /// </summary>
        protected bool TimeToDownload(DateTime timeLastDownloaded)
        {
            if (IgnoreTimeThreshold)
                return true;
            return (DateTime.Now - timeLastDownloaded).TotalHours > hoursToDownload;
        }

        public async Task DownloadAsync(int clientProcId, WAdministrativeDownloadCookie cookie)
        {
            await Task.Run(() =>
            {
                BlockedDownload(clientProcId, cookie);
            });
        }

        private void BlockedDownload(int clientProcId, WAdministrativeDownloadCookie cookie)
        {
            using (Semaphore mutex = new Semaphore(1, 1, MutexName))
            {
                // Takes the slot at once if it is free, otherwise waits up to 60 seconds; if both
                // attempts fail, the download is skipped without logging.
                if (mutex.WaitOne(0) || mutex.WaitOne(60*1000))
                {
                    try
                    {
                        ExecuteDownload(clientProcId, cookie);
                    }
                    catch (Exception e)
                    {
                        Log.PublishException(ExceptionType.EXCEPTION_NORMAL, e, string.Format("{0}::{1}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name));
                    }
                    // Release runs after the catch, so a failing download still frees the slot for
                    // other processes.
                    mutex.Release(1);
                }
            }
        }

    }
};
