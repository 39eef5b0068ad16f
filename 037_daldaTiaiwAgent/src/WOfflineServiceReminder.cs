using System;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// The daily "close your documents before you leave" reminder: due from TimeOfDay (an hour of
    /// the day, 16.5 is 16:30) until dismissed for the day; a snooze holds it back for SnoozeMinutes.
    /// Refresh raises ReminderTriggered when it becomes due; Dismiss and Snooze raise their events
    /// only for a triggered reminder.
    /// </summary>
    public class WOfflineServiceReminder : IOfflineServiceReminder
    {
        public static Func<IOfflineServiceReminder> CreateInstance { get; set; } = () => new WOfflineServiceReminder();

        private readonly object _lock = new object();
        private DateTime _dismissedDay = DateTime.MinValue;
        private DateTime _snoozedUntil = DateTime.MinValue;
        private bool _triggered;

        public double TimeOfDay { get; set; } = 16.5;
        public int SnoozeMinutes { get; set; } = 30;
        public Func<DateTime> Now { get; set; } = () => DateTime.Now;

        public event EventHandler ReminderTriggered;
        public event EventHandler ReminderDismissed;
        public event EventHandler ReminderSnoozed;

        public bool ShouldRemind()
        {
            var now = Now();
            lock (_lock)
            {
                return now.TimeOfDay.TotalHours >= TimeOfDay && _dismissedDay != now.Date && now >= _snoozedUntil;
            }
        }

        public void Refresh()
        {
            var due = ShouldRemind();
            bool raise;
            lock (_lock)
            {
                raise = due && !_triggered;
                _triggered = due;
            }
            if (raise)
            {
                ReminderTriggered?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dismiss()
        {
            Hold(() => _dismissedDay = Now().Date, ReminderDismissed);
        }

        public void Snooze()
        {
            Hold(() => _snoozedUntil = Now().AddMinutes(SnoozeMinutes), ReminderSnoozed);
        }

        private void Hold(Action hold, EventHandler raised)
        {
            bool wasTriggered;
            lock (_lock)
            {
                hold();
                wasTriggered = _triggered;
                _triggered = false;
            }
            if (wasTriggered)
            {
                raised?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
