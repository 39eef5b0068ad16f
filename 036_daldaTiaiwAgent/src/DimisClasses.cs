/*
 * Declares the options the agent view can toggle and the contract for reading and saving them. An
 * option kind plus a value travels between the form and its listeners through
 * IViewAgentForm.SetDisplayedOption and the DisplayedOptionChanged event, which uses the handler
 * type declared here.
 */
using Microsoft.Win32;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Displayed options that can be toggled through UI
    /// </summary>
    public enum EDisplayedOption
    {
        ShowAllNotifications,
        ShowAttentionsOnly,
        ShowNoNotifications,
        AutoDownloadUpdate,
        SelectedUpdateChannel
    }

    public delegate void DisplayedOptionChangedEventHandler(object sender, DisplayedOptionChangedEventArgs e);

    public interface IWAgentOptions
    {
        #region properties

        int NotificationCountThreshold { get; }

        int NotificationAgeThreshold { get; }

        /// <summary>
        /// WViewManager.MakeMessageVisible reads flags of these names on WAgentOptions.Instance:
        /// all notifications redraw a hidden view, while attentions only do so for failures.
        /// </summary>
        bool ShowAllNotifications { get; set; }

        bool ShowAttentionsOnly { get; set; }

        bool ShowNoNotifications { get; set; }

        WUpdateChannels UpdateChannels { get; set; }

        #endregion properties

        #region methods

        void Load();

        void Persist();

        #endregion methods

        bool HideAutoUpdateMenu { get; }

        string UserSelectedUpdateChannel { get; }
    }
}
