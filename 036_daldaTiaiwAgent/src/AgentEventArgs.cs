using System;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// A notification option picked in the menu or on the update settings page; OptionValue holds
    /// the picked value where the option has one (auto download: bool, channel: description).
    /// </summary>
    public class DisplayedOptionChangedEventArgs : EventArgs
    {
        public EDisplayedOption OptionType { get; set; }
        public object OptionValue { get; set; }
    }

    /// <summary>
    /// A notification block that closed itself and must leave the status list.
    /// </summary>
    public class RemoveNotificationEventArgs : EventArgs
    {
        public object NotificationControl { get; set; }
    }
}
