/*
 * Defines the contracts between the agent's presenters and its Windows Forms view: one interface
 * per notification control kind (service request, service result, sync check-in, message box) and
 * one for the main form that hosts them. Each control exposes its widget as an untyped object,
 * setters the presenter calls, and events it raises back. WViewManager drives the form: it
 * forwards each control to the matching Display method and redraws panels by passing a flag set of
 * visible blocks to UpdateDisplayedBlocks.
 */
using daldaTia.iwObjects;
using System;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Base interface for view control
    /// </summary>
    public interface IViewUserControlRequest
    {
        object Object { get; }
        void SetMessage(string s);
        void SetCounter(string s);
        /// <summary>
        /// Picks the icon from the kind of service activity, the same enumeration WViewManager uses
        /// to tag update status results.
        /// </summary>
        void SetImage(WIPCActivityType activity);
        event EventHandler ViewLoad;
    }

    /// <summary>
    /// Base interface for view control
    /// </summary>
    public interface IViewUserControlResult
    {
        object Object { get; }
        void DataBinding(WServiceResultEventArgs result);
        void SetMessage(string s);
        void ShowAsFailure();
        void ShowAsSucceeded();
        void ShowAsOffline();
        void ShowPartialDetails(int threshold);
        void ShowAllDetails();
        void SetImage(WIPCActivityType activity);
        void AddDetailItem(string url, string altText, string tooltip);
        void EnableViewAll();
        void DisableViewAll();
        event EventHandler ViewLoad;
        event EventHandler ToggleDetails;
        event ResultLinkEventHandler LinkClicked;
    }

    /// <summary>
    /// ResultLinkEventHandler
    /// </summary>
    public delegate void ResultLinkEventHandler(object sender, ResultLinkEventArgs e);

    /// <summary>
    /// Base interface for view control
    /// </summary>
    public interface IViewUserControlSyncCheckin
    {
        object Object { get; }
        bool DataBinding(WSyncCheckinDetails result);
        void SetMessage(string s);
        void ShowPartialDetails(int threshold);
        void ShowAllDetails();
        void AddDetailItem(DetailItemData data);
        void EnableViewAll();
        void DisableViewAll();
        void DisableDetailItem(object item);
        void DisableView();
        void ClearView();
        void EnableDetailItem(string link);
        void HideUploadAll();
        void ShowAsUploadAll();
        void ShowAsUnlockAll();
        void ShowReminderControls();
        event EventHandler ViewLoad;
        event EventHandler ToggleDetails;
        event EventHandler UploadAllItems;
        event SyncCheckinActionEventHandler OpenItem;
        event SyncCheckinActionEventHandler UploadItem;
        event SyncCheckinActionEventHandler DiscardItem;
        event EventHandler SnoozeReminder;
        event EventHandler DismissReminder;
    }

    /// <summary>
    /// SyncCheckinActionEventHandler
    /// </summary>
    public delegate void SyncCheckinActionEventHandler(object sender, SyncCheckinActionEventArgs e);

    /// <summary>
    /// Base interface for iwAgent view form 
    /// </summary>
    public interface IViewAgentForm
    {
        object Object { get; }
        void DisplayRequest(IViewUserControlRequest req);
        void DisplayResult(IViewUserControlResult res);
        void DisplaySyncCheckin(IViewUserControlSyncCheckin sync);
        /// <summary>
        /// Receives the whole set of panels to show, not a change. For example, when an update
        /// turns up, WViewManager saves StatusReport|InstallUpdate (0x3) as the previous set and
        /// passes UpdateAvailable (0x10) alone.
        /// </summary>
        void UpdateDisplayedBlocks(EAgentVisibleBlocks blocks);
        /// <summary>
        /// WViewManager.Hide calls this only while IsViewVisible is true, after popping its
        /// one-level page stack.
        /// </summary>
        void HideView();
        /// <summary>
        /// WViewManager uses this to choose between focusing an open view and redrawing a hidden
        /// one, and skips redrawing for new messages while it is true.
        /// </summary>
        bool IsViewVisible { get; }
        void ClearNotifications();
        /// <summary>
        /// Takes controls as untyped objects, matching the Object property each control interface
        /// exposes.
        /// </summary>
        void RemoveNotifications(object[] controls);
        void EnableViewAutoHide();
        void DisableViewAutoHide();
        void SetDisplayedOption(EDisplayedOption option, object value);
        /// <summary>
        /// WViewManager sets the error text before switching to the UpdateDownloadFailed panel, so
        /// the panel has the new message when drawn.
        /// </summary>
        void SetUpdateDownloadFailure(string error);
        void SetUpdateChannels(WUpdateChannels channels);
        /// <summary>
        /// WViewManager.UpdateInProgress sets this text first, then shows the UpdateInProgress
        /// banner.
        /// </summary>
        void SetUpdateInProgressText(string text);
        void HideAutoUpdateMenu();
        /// <summary>
        /// Reached through WViewManager.Restart, which passes selfOnly through unchanged.
        /// </summary>
        void RestartAgent(bool selfOnly);

        void DisplayMessageBox(IViewUserControlMessageBox msgbox);

        /// <summary>
        /// Called instead of redrawing when WViewManager.Show finds the view already visible.
        /// </summary>
        void FocusView();

        event EventHandler ViewLoad;
        event FormClosingEventHandler ViewClosing;
        event EventHandler HideViewClick;
        event EventHandler ShowViewClick;
        event EventHandler ClearAllNotificationsClick;
        event DisplayedOptionChangedEventHandler DisplayedOptionChanged;
        event EventHandler UpdateSettingsClick;
        event EventHandler AboutUpdateClick;
        event EventHandler ViewNavigateBack;
        event EventHandler WhatIsNewClick;
        event EventHandler InstallUpdateClick;
        event EventHandler CheckUpdatesClick;
        event EventHandler CancelUpdateClick;
        event EventHandler RestartMachineClick;
        event EventHandler<bool> BeforeRestart;
        event EventHandler DismissClick;
    }

    /// <summary>
    /// IViewUserControlMessageBox
    /// </summary>
    public interface IViewUserControlMessageBox
    {
        object Object { get; }
        void SetMessage(string s);
        void ShowYesNoButtons();
        void ShowRetryCancelButtons();

        event EventHandler ButtonOKClicked;

        event EventHandler ButtonCancelClicked;
    }
}
