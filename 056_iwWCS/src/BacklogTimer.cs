/*
 * Every two minutes, asks the scheduler for the next backlogged filer and queues it on the filer
 * queue. Start and Stop run the timer that BaseWorkTimer provides, and each tick queues at most
 * one backlog entry.
 */
using System.Timers;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace iwWCS
{
    public class BacklogTimer : BaseWorkTimer
    {
        public override void Start()
        {
            StartTimer(BACKLOG_TIMER_INTERVAL);
        }

        public override void Stop()
        {
            StopTimer();
            Log.Info("BacklogTimer disposed");
        }

        protected override void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var currTask = Scheduler.Instance.GetNextBackLogProcess();
            // NO_FILER means nothing is waiting, so the tick ends without queuing.
            if (currTask == FILER_TYPE.NO_FILER)
                return;
            Scheduler.Instance.AddItemToFilerQueue(currTask);
        }

        private readonly double BACKLOG_TIMER_INTERVAL = 120 * 1000; // 2 Minutes interval
    }
}
