/*
 * Declares the update workflow contract: handlers for the service's available, checked,
 * downloaded, installed and unattended-installed messages, user commands such as install, check,
 * cancel and restart, and two read-only state flags. It is disposable, so its owner must dispose
 * it.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// IWUpdateManager
    /// </summary>
    public interface IWUpdateManager : IDisposable
    {
        #region commands

        // commands
        void OnUpdateAvailable(WUpdateAvailableEventArgs e);
        void OnUpdateDownloaded(WUpdateDownloadedEventArgs e);
        void OnUpdateInstalled(WUpdateInstalledEventArgs e);
        void InstallUpdate();
        void ShowWhatIsNew();
        void CheckUpdates();                                   // from context menu
        void OnUpdateChannelSelectionChanged(string channelDescription);
        void OnDownloadingUpdate();
        void OnInstallingUpdate();

        void OnCancelUpdate();
        #endregion commands

        #region properties

        /// <summary>
        /// WViewManager.OnUpdateAvailable takes the previous checking and availability values. A
        /// changed availability, or a check that just finished with an update, redraws the update
        /// banner.
        /// </summary>
        bool IsUpdateAvailable { get; }

        bool IsCheckingUpdate { get; }

        #endregion properties

        void RestartMachine();     // from restart machine button

        void OnAutoDownloadOptionChanged(bool value);

        void OnUpdateChecked(WUpdateCheckedEventArgs e);

        void SilentCheckUpdates();

        void ShowAboutUpdate();

        void ShowUpdateSettings();

        bool ShouldHideAutoUpdateMenu();

        void OnUnattendedUpdateInstalled(WUnattendedUpdateInstalledEventArgs e);

        void ShowDismis();
    }
}
