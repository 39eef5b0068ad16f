/*
 * Presents a document-close reminder in a sync-check-in view. DataBinding renders only when the
 * message, the item count or any file path differs from the last bound result. Paths are compared
 * case-insensitively. Snooze and dismiss each disable the view and send a
 * WIPCOfflineListingReminder over a named pipe on a background task. Upload and unlock are turned
 * off, the open link comes from each item's OpenIWL, and the reminder controls are shown after the
 * base rendering.
 */
using System;
using System.Threading.Tasks;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    public class UserControlSyncCheckinDocCloseReminderPresenter : UserControlSyncCheckinPresenter
    {
        /// <summary>
        /// Last bound result; Message and Details read from it, so both are null before the first
        /// DataBinding.
        /// </summary>
        protected WSyncCheckinDocCloseReminderDetails Result { get; set; }

        public UserControlSyncCheckinDocCloseReminderPresenter(IViewUserControlSyncCheckin v)
            : base(v)
        {
        }

        protected override string Message => Result?.Message;
        protected override WSyncCheckinDetail[] Details => Result?.Items;

        /// <summary>
        /// Returns true when the view was re-rendered. The first call always renders because Result
        /// is null. Two results with the same message and the same paths in the same order,
        /// differing only in case, leave the view untouched and return false.
        /// </summary>
        public override bool DataBinding(WSyncCheckinDetails result)
        {
            var couldUpdate = false;

            if (!(result is WSyncCheckinDocCloseReminderDetails r))
            {
                throw new ArgumentOutOfRangeException("expect WSyncCheckinDocCloseReminderDetails result");
            }

            if (Result != null && Result.Message == r.Message && Result.Items.Length == r.Items.Length)
            {
                couldUpdate = true;
                // same number of items, check if all item paths are the same
                for (int i = 0; i < r.Items.Length; i++)
                {
                    if (string.Compare(Result.Items[i].FilePath, r.Items[i].FilePath, true) != 0)
                    {
                        couldUpdate = false;
                        break;
                    }
                }
            }

            if (!couldUpdate)
            {
                Result = r;
                ShowResult();
            }

            Log.Debug($"UserControlSyncCheckinDocCloseReminderPresenter::DataBinding result: {!couldUpdate}");
            return !couldUpdate;
        }

        protected override void RegisterEventHandlers()
        {
            View.ToggleDetails += View_ToggleDetails;
            View.SnoozeReminder += View_SnoozeReminder;
            View.DismissReminder += View_DismissReminder;
        }

        /// <summary>
        /// The view is disabled at once, and the pipe message is sent on a thread-pool task so the
        /// UI thread does not wait on it.
        /// </summary>
        private void View_DismissReminder(object sender, EventArgs e)
        {
            View.DisableView();
            Task.Run(() => {
                WIPCClient<WIPCOfflineListingReminder>.Send(
                    "daldaTia Work offline service pipe",
                    new WIPCOfflineListingReminder { Dismiss = true, Snooze = false });
            });
        }

        /// <summary>
        /// Same flow as dismiss, with Snooze set instead of Dismiss.
        /// </summary>
        private void View_SnoozeReminder(object sender, EventArgs e)
        {
            View.DisableView();
            Task.Run(() => {
                WIPCClient<WIPCOfflineListingReminder>.Send(
                    "daldaTia Work offline service pipe",
                    new WIPCOfflineListingReminder { Dismiss = false, Snooze = true });
            });
        }

        protected override bool CanUpload(WSyncCheckinDetail detail)
        {
            return false;
        }

        protected override bool CanUnlock(WSyncCheckinDetail detail)
        {
            return false;
        }

        /// <summary>
        /// Expects each detail to be a WSyncCheckinDocCloseReminderDetail; the cast yields null for
        /// any other type.
        /// </summary>
        protected override IWLink GetOpenIWL(WSyncCheckinDetail detail)
        {
            return IWLink.FromIWL((detail as WSyncCheckinDocCloseReminderDetail).OpenIWL);
        }

        /// <summary>
        /// The reminder controls are shown only after the base presenter has rendered the result.
        /// </summary>
        protected override void ShowResult()
        {
            base.ShowResult();
            View.ShowReminderControls();
        }
    }
}
