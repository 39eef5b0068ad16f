using System.Timers;
using daldaTia.Utilities;

namespace iwWCS
{
    /// <summary>
    /// After the server refused with 429/502/504, queues the mapped folder filer once more after a
    /// pause, so the linked folders are filed again at a slower pace. One shot: stops after its tick.
    /// </summary>
    public class XRateLimitMappedFolderTimer : BaseWorkTimer
    {
        /// <summary>The pause before the mapped folders are tried again: five minutes.</summary>
        private const double RETRY_DELAY_MS = 5 * 60 * 1000;

        public bool IsStarted => m_oTimer != null;

        public override void Start()
        {
            Log.Info("Server rate limit reached: mapped folders are filed again in five minutes");
            StartTimer(RETRY_DELAY_MS);
        }

        public override void Stop()
        {
            StopTimer();
        }

        protected override void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            StopTimer();
            Scheduler.Instance?.AddItemToFilerQueue(FILER_TYPE.MAPPED_FOLDER);
        }
    }
}
