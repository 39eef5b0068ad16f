using System;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Keeps the update state told by the "autoupdate" pipe (channels, update available, check
    /// running), turns it into the update screens through the view manager, and sends the user's
    /// update requests (check, install, settings) to the update manager service's pipe.
    /// </summary>
    public class WUpdateManager : IWUpdateManager
    {
        public static Func<IWViewManager, IWUpdateManager> CreateInstance { get; set; } = (v) => new WUpdateManager(v);

        /// <summary>
        /// Sends one message to the update manager service (a local machine pipe) off the UI
        /// thread, since connecting waits for the service; onFailure runs when it can't be sent.
        /// </summary>
        private static void SendToUpdateManager<T>(T message, Action onFailure = null) where T : class
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                if (!WIPCLocalMachineClient<T>.Send(WConstants.WorkAgent.PIPENAME_UPDATEMANAGER, message))
                {
                    Log.Error($"failed to send {typeof(T).Name} to the update manager service");
                    onFailure?.Invoke();
                }
            });
        }

        public WUpdateManager(IWViewManager v)
        {
            View = v ?? throw new ArgumentNullException(nameof(v));
        }

        protected IWViewManager View { get; set; }

        protected WUpdateChannels UpdateChannels { get; set; }

        public bool IsUpdateAvailable { get; protected set; }

        public bool IsCheckingUpdate { get; protected set; }

        private static int SessionId => IWorkProcess.GetCurrentProcess().SessionId;

        private void SetUpdateChannels(WUpdateChannels channels)
        {
            UpdateChannels = channels;
            WAgentOptions.Instance.UpdateChannels = channels;
            IsUpdateAvailable = channels?.SelectedChannel?.IsUpdateAvailable == true;
            View.SetUpdateChannels(channels);
        }

        public void OnUpdateAvailable(WUpdateAvailableEventArgs e)
        {
            var prevIsCheckingUpdate = IsCheckingUpdate;
            var prevIsUpdateAvailable = IsUpdateAvailable;
            IsCheckingUpdate = false;
            SetUpdateChannels(e.UpdateChannels);
            View.OnUpdateAvailable(prevIsCheckingUpdate, prevIsUpdateAvailable, IsUpdateAvailable);
        }

        public void OnUpdateDownloaded(WUpdateDownloadedEventArgs e)
        {
            if (e.Result)
            {
                View.StopProgress();
            }
            else
            {
                View.OnUpdateDownloadFailed(e.Error);
            }
        }

        public void OnUpdateInstalled(WUpdateInstalledEventArgs e)
        {
            SetUpdateChannels(e.UpdateChannels);
            View.OnUpdateInstalled(e, IsUpdateAvailable);
        }

        public void OnUnattendedUpdateInstalled(WUnattendedUpdateInstalledEventArgs e)
        {
            SetUpdateChannels(e.UpdateChannels);
            // installed without the user asking: nothing to show for it but the reboot prompt
            View.OnUnattendedUpdateInstalled(e, !e.UserRequested);
        }

        public void OnUpdateChecked(WUpdateCheckedEventArgs e)
        {
            var wasChecking = IsCheckingUpdate;
            IsCheckingUpdate = false;
            if (!e.Result && wasChecking)
            {
                Log.Error($"update check failed: {e.Error}");
                View.OnUpdateCheckFailed();
            }
            else if (wasChecking)
            {
                View.OnUpdateAvailable(true, IsUpdateAvailable, IsUpdateAvailable);
            }
        }

        public void OnDownloadingUpdate()
        {
            View.UpdateInProgress(LocalizableResources.IDS_DOWNLOADING_UPDATE);
        }

        public void OnInstallingUpdate()
        {
            View.UpdateInProgress(LocalizableResources.IDS_INSTALLING_UPDATE);
        }

        public void InstallUpdate()
        {
            var autoDownload = UpdateChannels?.AutoDownload == true;
            View.InstallUpdate(autoDownload);
            if (!autoDownload)
            {
                View.SetUpdateInProgressText(LocalizableResources.IDS_DOWNLOADING_UPDATE);
            }
            SendToUpdateManager(new WIPCInstallUpdateMessage { SessionId = SessionId },
                () => View.OnUpdateDownloadFailed(LocalizableResources.MESSAGE_CHECKUPDATES_FAILED));
        }

        public void CheckUpdates()
        {
            IsCheckingUpdate = true;
            View.UpdateInProgress(LocalizableResources.IDS_CHECKING_UPDATE);
            SendToUpdateManager(new WIPCCheckForUpdateManualMessage { SessionId = SessionId }, () =>
            {
                IsCheckingUpdate = false;
                View.OnUpdateCheckFailed();
            });
        }

        public void SilentCheckUpdates()
        {
            SendToUpdateManager(new WIPCCheckForUpdateMessage { SessionId = SessionId });
        }

        public void OnCancelUpdate()
        {
            IsCheckingUpdate = false;
            View.CancelUpdate(IsUpdateAvailable);
        }

        public void ShowWhatIsNew()
        {
            var url = UpdateChannels?.SelectedChannel?.WhatIsNew;
            if (!string.IsNullOrEmpty(url))
            {
                IWorkProcess.Start(url);
            }
        }

        public void OnUpdateChannelSelectionChanged(string channelDescription)
        {
            var channel = UpdateChannels?.GetChannelByDescription(channelDescription);
            if (channel == null || channel.ID == UpdateChannels.SelectedChannelID)
            {
                return;
            }
            UpdateChannels.SelectedChannelID = channel.ID;
            SendSettings();
        }

        public void OnAutoDownloadOptionChanged(bool value)
        {
            if (UpdateChannels == null || UpdateChannels.AutoDownload == value)
            {
                return;
            }
            UpdateChannels.AutoDownload = value;
            SendSettings();
        }

        private void SendSettings()
        {
            SendToUpdateManager(new WIPCUpdateManagerSettingsChangedMessage
            {
                SessionId = SessionId,
                AutoDownloadUpdate = UpdateChannels.AutoDownload,
                UpdateChannelId = UpdateChannels.SelectedChannelID
            });
        }

        /// <summary>
        /// Restarts the machine after an update (Windows "shutdown /r"; not done under Mono).
        /// </summary>
        public void RestartMachine()
        {
            IWorkProcess.StartWithArguments("shutdown", "/r /t 0");
        }

        public void ShowAboutUpdate()
        {
            View.ShowAboutUpdate();
        }

        public void ShowUpdateSettings()
        {
            View.ShowUpdateSettings();
        }

        public void ShowDismis()
        {
            View.ShowDimis();
        }

        public bool ShouldHideAutoUpdateMenu()
        {
            return WAgentOptions.Instance.HideAutoUpdateMenu;
        }

        public void Dispose()
        {
        }
    }
}
