using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Linq;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// EAgentVisibleBlocks: a flag indicating current visible panels in the view.
    /// These controls need to be initialized in the derived form class.
    /// </summary>
    [Flags]
    public enum EAgentVisibleBlocks
    {
        StatusReport = 0x1,
        InstallUpdate = 0x2,
        UpdateSucceeded = 0x4,
        UpdateDownloadFailed = 0x8,
        UpdateAvailable = 0x10,
        AboutUpdate = 0x20,
        UpdateSettings = 0x40,
        UpdateInProgress = 0x80,
        UpToDate = 0x100,
        UpdateFailed = 0x200,
        RestartAfterUpdate = 0x400,
        CheckUpdatesFailed = 0x800,
        WdwUpdateSucceeded = 0x1000
    }

    /// <summary>
    /// Event delegate for displaying windows service notification objects
    /// sent from NotificationManager
    /// </summary>
    public delegate void DisplayNotificationEventHandler(object sender, WServiceEventArgs e);

    /// <summary>
    /// WServiceResultColorCode
    /// </summary>
    public enum WServiceResultColorCode
    {
        Success,
        Failure,
        Offline
    }

    /// <summary>
    /// Concrete view manager implementing IVewManager
    /// </summary>
    public class WViewManager : IWViewManager
    {
        // currently visible blocks
        protected EAgentVisibleBlocks VisibleBlocks { get; set; }
        protected EAgentVisibleBlocks PreviousVisibleBlocks { get; set; }
        protected DateTime UpdateAvailableSince { get; set; }

        // by default status report is visible
        private readonly EAgentVisibleBlocks DEFAULT_VISIBLE_BLOCKS = EAgentVisibleBlocks.StatusReport;

        /// <summary>
        /// Constructor
        /// </summary>
        public WViewManager(IViewAgentForm v)
        {
            if (v == null)
                throw new ArgumentNullException("v", "null IViewAgentForm object");

            View = v;

            VisibleBlocks = DEFAULT_VISIBLE_BLOCKS;
            PreviousVisibleBlocks = 0;
            // MaxValue means no update is pending, which keeps the twice-a-day re-show inactive.
            UpdateAvailableSince = DateTime.MaxValue;
        }

        /// <summary>
        /// Return the interface to the view (iwAgtForm)
        /// </summary>
        private IViewAgentForm View { get; set; }

        // events
        public event DisplayNotificationEventHandler DisplayNotification;

        /// <summary>
        /// Display user control for windows service request
        /// </summary>
        /// <param name="req"></param>
        public void DisplayRequest(IViewUserControlRequest req)
        {
            View.DisplayRequest(req);
        }

        /// <summary>
        /// Clear displayed windows service notifications
        /// </summary>
        public void ClearNotifications()
        {
            View.ClearNotifications();
        }

        /// <summary>
        /// Display user control for windows service result
        /// </summary>
        /// <param name="res"></param>
        public void DisplayResult(IViewUserControlResult res)
        {
            View.DisplayResult(res);
        }

        /// <summary>
        /// Remove notification objects
        /// </summary>
        /// <param name="controls"></param>
        public void RemoveNotifications(object[] controls)
        {
            View.RemoveNotifications(controls);
        }

        /// <summary>
        /// Display user control for sync checkin result
        /// </summary>
        /// <param name="sync"></param>
        public void DisplaySyncCheckin(IViewUserControlSyncCheckin sync)
        {
            View.DisplaySyncCheckin(sync);
        }

        /// <summary>
        /// Set update channel descriptions.
        /// </summary>
        /// <param name="channels"></param>
        public void SetUpdateChannels(WUpdateChannels channels)
        {
            View.SetUpdateChannels(channels);
        }

        /// <summary>
        /// Set error message when update download failed.
        /// </summary>
        /// <param name="error"></param>
        public void SetUpdateDownloadFailure(string error)
        {
            View.SetUpdateDownloadFailure(error);
        }

        /// <summary>
        /// Set the text shown in the update in progress view
        /// </summary>
        public void SetUpdateInProgressText(string text)
        {
            View.SetUpdateInProgressText(text);
        }

        /// <summary>
        /// Cancel current view and revert back to previous state.
        /// </summary>
        public void CancelUpdate(bool isUpdateAvailable)
        {
            // The pop has to happen before the banners are cleared. Popping restores the saved
            // flags, and those may still contain banner bits that then need clearing.
            VisibleBlocksPopStatck();

            // banner blocks are not on stack
            // hide current visible banner blocks
            HideBannerBlocks();

            if (isUpdateAvailable)
                VisibleBlocks |= EAgentVisibleBlocks.InstallUpdate;      // banner

            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        // setup view stack
        private void VisibleBlocksPushStack(EAgentVisibleBlocks blocks)
        {
            // Pushing overwrites any saved state instead of stacking it. Callers pop first so that
            // a second push does not lose the bottom view.
            PreviousVisibleBlocks = VisibleBlocks;
            VisibleBlocks = blocks;
        }

        // pop view stack: 0 means we are at the bottom
        private void VisibleBlocksPopStatck()
        {
            // The view stack is one level deep. Zero in PreviousVisibleBlocks marks it as empty,
            // so popping twice in a row leaves VisibleBlocks unchanged the second time.
            if (PreviousVisibleBlocks == 0)
                return;

            VisibleBlocks = PreviousVisibleBlocks;
            PreviousVisibleBlocks = 0;
        }

        // hide all update information banners: they are not on stack
        private void HideBannerBlocks()
        {
            VisibleBlocks &= ~EAgentVisibleBlocks.InstallUpdate;
            VisibleBlocks &= ~EAgentVisibleBlocks.CheckUpdatesFailed;
            VisibleBlocks &= ~EAgentVisibleBlocks.WdwUpdateSucceeded;
            VisibleBlocks &= ~EAgentVisibleBlocks.UpToDate;
            VisibleBlocks &= ~EAgentVisibleBlocks.UpdateFailed;
            VisibleBlocks &= ~EAgentVisibleBlocks.UpdateSucceeded;
            VisibleBlocks &= ~EAgentVisibleBlocks.UpdateInProgress;
            VisibleBlocks &= ~EAgentVisibleBlocks.UpdateDownloadFailed;
            VisibleBlocks &= ~EAgentVisibleBlocks.RestartAfterUpdate;
        }

        /// <summary>
        /// Show update download in progress view
        /// </summary>
        public void UpdateInProgress(string message)
        {
            View.SetUpdateInProgressText(message);

            VisibleBlocksPopStatck();
            HideBannerBlocks();

            VisibleBlocks |= EAgentVisibleBlocks.UpdateInProgress;
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Called from Install Now button clicked/auto downloading.
        /// </summary>
        /// <param name="isAutoDownload"> if not auto, show update download in progress </param>
        public void InstallUpdate(bool isAutoDownload)
        {
            VisibleBlocksPopStatck();
            HideBannerBlocks();

            if (!isAutoDownload)
                VisibleBlocks |= EAgentVisibleBlocks.UpdateInProgress;        // there is no view on stack

            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Navigate back.
        /// </summary>
        public void NavigateBack()
        {
            VisibleBlocksPopStatck();
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Dismiss the current view
        /// </summary>
        public void ShowDimis()
        {
            VisibleBlocksPopStatck();
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Show About Update
        /// </summary>
        public void ShowAboutUpdate()
        {
            VisibleBlocksPopStatck();
            VisibleBlocksPushStack(EAgentVisibleBlocks.AboutUpdate);
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Show Update settings
        /// </summary>
        public void ShowUpdateSettings()
        {
            VisibleBlocksPopStatck();
            VisibleBlocksPushStack(EAgentVisibleBlocks.UpdateSettings);
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Called from background update check timer.
        /// </summary>
        public void OnUpdateAvailableChanged(bool isUpdateAvailable)
        {
            VisibleBlocksPopStatck();
            HideBannerBlocks();

            // push only when we have new update
            if (isUpdateAvailable)
            {
                VisibleBlocks |= EAgentVisibleBlocks.InstallUpdate;      // banner
                VisibleBlocksPushStack(EAgentVisibleBlocks.UpdateAvailable); // view
            }

            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Show displayed blocks by current stack and current visible blocks.
        /// </summary>
        public void Show()
        {
            // user started the view while view is visible.
            if (View.IsViewVisible)
            {
                View.FocusView();
                return;
            }

            VisibleBlocksPopStatck();

            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Hide displayed view
        /// </summary>
        public void Hide()
        {
            if (View.IsViewVisible)
            {
                // Hiding pops the stack, so the next Show opens the base view instead of the page
                // that was open.
                VisibleBlocksPopStatck();
                View.HideView();
            }
        }

        /// <summary>
        /// Make any command visible when we show the view.
        /// </summary>
        /// <param name="isFailure"></param>
        public void MakeMessageVisible(bool isFailure)
        {
            // This only opens a hidden view. If the view is already visible, it is left as it is.
            if (View.IsViewVisible)
                return;

            // show events from windows service
            if (WAgentOptions.Instance.ShowAllNotifications
                || (WAgentOptions.Instance.ShowAttentionsOnly && isFailure))
            {
                View.UpdateDisplayedBlocks(VisibleBlocks);
            }
        }

        /// <summary>
        /// Method called on update availability change.
        /// </summary>
        public void OnUpdateAvailable(bool prevIsCheckingUpdate, bool prevIsUpdateAvailable, bool isUpdateAvailable)
        {
            Log.TraceEnter(string.Format("prevIsCheckingUpdate: {0}, prevIsUpdateAvailable: {1}, isUpdateAvailable: {2}, UpdateAvailableSince: {3:G}", 
                prevIsCheckingUpdate, prevIsUpdateAvailable, isUpdateAvailable, UpdateAvailableSince));

            // The popup is reshown when availability flips, when a check that was running finds an
            // update, or when an update has stayed available for 720 minutes or more since it was
            // last shown. UpdateAvailableSince is DateTime.MaxValue whenever nothing is pending,
            // which makes the elapsed time negative so that the third test never fires.
            if (prevIsUpdateAvailable != isUpdateAvailable 
                || (prevIsCheckingUpdate == true && isUpdateAvailable == true)
                || (isUpdateAvailable && (DateTime.Now - UpdateAvailableSince).TotalMinutes >= 720))    // twice a day
            {
                VisibleBlocksPopStatck();
                HideBannerBlocks();

                // push only when we have new update
                if (isUpdateAvailable)
                {
                    Log.Debug("make update available view visible");
                    VisibleBlocks |= EAgentVisibleBlocks.InstallUpdate;      // banner
                    VisibleBlocksPushStack(EAgentVisibleBlocks.UpdateAvailable); // view
                }

                View.UpdateDisplayedBlocks(VisibleBlocks);

                // if an update is available, reset time checker
                if (isUpdateAvailable)
                {
                    // Restarts the 720-minute window from the moment the popup was last shown.
                    UpdateAvailableSince = DateTime.Now;
                }
                else
                {
                    UpdateAvailableSince = DateTime.MaxValue;
                }
            }
            else if (prevIsCheckingUpdate == true && isUpdateAvailable == false)
            {
                VisibleBlocksPopStatck();
                HideBannerBlocks();
                // The saved state has no banners. The pushed view adds UpToDate on top of it, so a
                // later pop drops the banner without any extra work.
                VisibleBlocksPushStack(VisibleBlocks | EAgentVisibleBlocks.UpToDate);
                View.UpdateDisplayedBlocks(VisibleBlocks);
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Method called on update download failure
        /// </summary>
        public void OnUpdateDownloadFailed(string error)
        {
            // pass error message to the view.
            View.SetUpdateDownloadFailure(error);

            // clear all paged view
            VisibleBlocksPopStatck();
            HideBannerBlocks();

            VisibleBlocks |= EAgentVisibleBlocks.InstallUpdate;
            // Operator precedence makes this (VisibleBlocks & ~InstallUpdate) |
            // UpdateDownloadFailed. The pushed view drops the install banner and shows the failure
            // instead, while the saved previous state keeps InstallUpdate, so popping restores the
            // banner.
            VisibleBlocksPushStack(VisibleBlocks & ~EAgentVisibleBlocks.InstallUpdate | EAgentVisibleBlocks.UpdateDownloadFailed);
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Method called on update check failed.
        /// </summary>
        public void OnUpdateCheckFailed()
        {
            VisibleBlocksPopStatck();
            HideBannerBlocks();

            VisibleBlocksPushStack(VisibleBlocks | EAgentVisibleBlocks.CheckUpdatesFailed);
            View.UpdateDisplayedBlocks(VisibleBlocks);
        }

        /// <summary>
        /// Method called on update installation
        /// </summary>
        public void OnUpdateInstalled(WUpdateInstalledEventArgs e, bool isUpdateAvailable)
        {
            OnUpdateInstalled(e, isUpdateAvailable, false);
        }

        public void OnWdwUpdateInstalled(WUpdateInstalledEventArgs e, bool isUpdateAvailable)
        {
            OnUpdateInstalled(e, isUpdateAvailable, true);
        }

        public void OnUnattendedUpdateInstalled(WUnattendedUpdateInstalledEventArgs e, bool isWdwInstalled)
        {
            OnUpdateInstalled(new WUpdateInstalledEventArgs {
                RestartMachine = e.RestartMachine,
                UpdateChannels = e.UpdateChannels
            }, false, isWdwInstalled);
        }

        private void OnUpdateInstalled(WUpdateInstalledEventArgs e, bool isUpdateAvailable,
            bool isWdwInstalled)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            // Each of these checks throws ArgumentNullException with parameter "e", even when e
            // itself is present and only the channel data is empty.
            if (e.UpdateChannels?.Channels == null || !e.UpdateChannels.Channels.Any())
                throw new ArgumentNullException("e", "empty update channel list in update installed message");
            if(String.IsNullOrEmpty(e.UpdateChannels.SelectedChannelID))
                throw new ArgumentNullException("e", "empty selected channel in update installed message");

            VisibleBlocksPopStatck();
            HideBannerBlocks();

            // not installed
            if (isUpdateAvailable)
            {
                // One failure notification is raised for each product in the selected channel that
                // is not up to date. If every product is up to date, only the UpdateFailed banner
                // shows.
                foreach (var channel in e.UpdateChannels.SelectedChannel.Products)
                {
                    if (!channel.UpToDate)
                    {
                        // capture the message at presenter level and display it in the session summary in agent log. We do not need
                        // a top level view to display it.
                        DisplayNotification?.Invoke(null, new WServiceResultEventArgs() {
                            Timestamp = DateTime.Now,
                            MessageId = WServiceEventArgs.IdFromMessage(
                                new WIPCActivity() { ActivityType = WIPCActivityType.UpdateStatus}),
                            ActivityType = WIPCActivityType.UpdateStatus,
                            Message = String.Format(daldaTia.Common.Properties.LocalizableResources.IDS_UPDATE_FAILED, channel.Description),
                            ColorCode = WServiceResultColorCode.Failure
                        });
                    }
                }

                VisibleBlocks |= EAgentVisibleBlocks.UpdateFailed;   // banner
                // The state is pushed with the banner already set, so both the saved and the
                // current flags carry UpdateFailed, and it stays visible after a pop until
                // HideBannerBlocks runs.
                VisibleBlocksPushStack(VisibleBlocks);
            }
            else  // installed
            {
                if (e.RestartMachine)
                {
                    // machine needs a reboot
                    VisibleBlocks |= EAgentVisibleBlocks.RestartAfterUpdate;    // banner
                    // As with UpdateFailed, RestartAfterUpdate is in both the saved and the
                    // current flags, so a pop does not hide the reboot prompt.
                    VisibleBlocksPushStack(VisibleBlocks);
                }
                else if (isWdwInstalled)
                {
                    // wdw is installed only in the background which does not require UI
                    VisibleBlocksPushStack(VisibleBlocks | EAgentVisibleBlocks.WdwUpdateSucceeded);
                }
                else
                {
                    // updated previous version, no reboot
                    VisibleBlocksPushStack(VisibleBlocks | EAgentVisibleBlocks.UpdateSucceeded); // banner
                }
            }

            View.UpdateDisplayedBlocks(VisibleBlocks);

            // reset background timer
            UpdateAvailableSince = DateTime.MaxValue;
        }

        /// <summary>
        /// Called from MSI download timeout, or install update in progress
        /// </summary>
        public void StopProgress()
        {
            // update could have timed out or we were installing update.
            if ((VisibleBlocks & EAgentVisibleBlocks.UpdateInProgress) != 0)
            {
                VisibleBlocksPopStatck();
                HideBannerBlocks();

                View.UpdateDisplayedBlocks(VisibleBlocks);
            }
        }

        /// <summary>
        /// Restart from UI button
        /// </summary>
        /// <param name="selfOnly"></param>
        public void Restart(bool selfOnly)
        {
            View.RestartAgent(selfOnly);
        }

        /// <summary>
        /// Display message box UI
        /// </summary>
        /// <param name="msgbox"></param>
        public void DisplayMessageBox(IViewUserControlMessageBox msgbox)
        {
            View.DisplayMessageBox(msgbox);
        }

        /// <summary>
        /// Functor for unit testing
        /// </summary>
        static public Func<IViewAgentForm, IWViewManager> CreateInstance { get; set; } = (v) => { return new WViewManager(v); };
    }

    /// <summary>
    /// RemoveViewNotificationEventHandler
    /// </summary>
    public delegate void RemoveViewNotificationEventHandler(object sender, RemoveNotificationEventArgs e);

    /// <summary>
    /// IMessageBoxViewManager
    /// </summary>
    public interface IMessageBoxViewManager
    {
        // Add event notification and create image control
        IViewUserControlMessageBox Add(WMessageBoxEventArgs e);

        // Clear all current UI image controls
        void Clear();

        // Event notifications and images.
        WServiceEventArgs[] Messages { get; }

        // cleanup child images.
        object[] RemoveMessages(WServiceEventArgs[] messages);

        // remove notification event
        event RemoveViewNotificationEventHandler RemoveNotification;
    }

    /// <summary>
    /// IRequestViewManager
    /// </summary>
    public interface IRequestViewManager
    {
        // Add event notification and create image control
        IViewUserControlRequest Add(WServiceRequestEventArgs e);

        // update notification with doc lock/mail attachment request
        void Update(WServiceCountingEventArgs e);

        // Clear all current UI controls
        void Clear();

        // Event notifications and images.
        WServiceEventArgs[] Messages { get; }

        // Re-assoicate Notifications with controls
        object[] RemoveMessages(WServiceEventArgs[] messages);
    }

    /// <summary>
    /// IResultViewManager
    /// </summary>
    public interface IResultViewManager
    {
        // Add event notification and create image control
        IViewUserControlResult Add(WServiceResultEventArgs e);

        // Clear all current UI controls
        void Clear();

        // Event notifications and images.
        WServiceEventArgs[] Messages { get; }

        // Re-assoicate Notifications with controls
        object[] RemoveMessages(WServiceEventArgs[] messages, out int cFailures);
    }

    /// <summary>
    /// ISyncCheckinViewManager
    /// </summary>
    public interface ISyncCheckinViewManager
    {
        // Add sync checkin events and create image controls
        IViewUserControlSyncCheckin[] Update(WSyncCheckinEventArgs e, out IViewUserControlSyncCheckin[] emptyViews);

        // Remove all current sync checkin user control objects
        IViewUserControlSyncCheckin[] Clear();
    }

    /// <summary>
    /// SyncCheckinPresenterTypes
    /// </summary>
    public enum SyncCheckinPresenterTypes
    {
        /// <summary>
        /// The explicit values keep the numbering fixed, so reordering the names does not change
        /// them.
        /// </summary>
        Upload = 0, UnlockOverdue = 1, OpenOverdue = 2, DocCloseReminder = 3
    }

    /// <summary>
    /// IWViewManager
    /// </summary>
    public interface IWViewManager
    {
        // notification event: show balloon
        event DisplayNotificationEventHandler DisplayNotification;

        // user controls
        void DisplayRequest(IViewUserControlRequest req);
        void ClearNotifications();
        void DisplayResult(IViewUserControlResult res);
        void RemoveNotifications(object[] controls);
        void DisplaySyncCheckin(IViewUserControlSyncCheckin sync);

        // update channels
        void SetUpdateChannels(WUpdateChannels channels);

        // error message when update download failed
        void SetUpdateDownloadFailure(string error);

        void SetUpdateInProgressText(string text);

        // message box
        void DisplayMessageBox(IViewUserControlMessageBox msgbox);

        // navigate
        void CancelUpdate(bool isUpdateAvailable);
        void UpdateInProgress(string message);
        void InstallUpdate(bool isAutoDownload);
        void NavigateBack();
        void ShowAboutUpdate();
        void ShowUpdateSettings();
        void OnUpdateAvailableChanged(bool isUpdateAvailable);
        void Show();
        void Hide();

        // updates
        void MakeMessageVisible(bool isFailure);
        void OnUpdateAvailable(bool prevIsCheckingUpdate, bool prevIsUpdateAvailable, bool isUpdateAvailable);
        void OnUpdateDownloadFailed(string error);    // when update download fails
        void OnUpdateCheckFailed();                   // when update check fails
        void OnUpdateInstalled(WUpdateInstalledEventArgs e, bool isUpdateAvailable); // when update is installed
        void OnWdwUpdateInstalled(WUpdateInstalledEventArgs e, bool isUpdateAvailable); // when update is installed
        void OnUnattendedUpdateInstalled(WUnattendedUpdateInstalledEventArgs e, bool isWdwInstalled); // when unattended update is installed

        // install update in progress
        void StopProgress();

        // restart from ui button
        void Restart(bool selfOnly);
        void ShowDimis();
    }
}
