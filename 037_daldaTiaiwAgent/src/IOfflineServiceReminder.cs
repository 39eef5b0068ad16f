/*
 * Reminder contract: poll ShouldRemind, dismiss, snooze or refresh it, and subscribe to its
 * triggered, dismissed and snoozed events.
 */
using System;

namespace daldaTia.iwAgent
{
    public interface IOfflineServiceReminder
    {
        double TimeOfDay { get; }

        void Dismiss();
        void Snooze();
        bool ShouldRemind();

        event EventHandler ReminderTriggered;
        event EventHandler ReminderDismissed;
        event EventHandler ReminderSnoozed;
        void Refresh();
    }
}
