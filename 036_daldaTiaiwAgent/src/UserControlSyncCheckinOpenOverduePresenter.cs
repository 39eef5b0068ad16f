/*
 * Presents overdue open items in a sync-check-in view. It uses the same change test as the
 * document-close reminder: the same message, item count and case-insensitive paths in order. An
 * unchanged result is not re-rendered. Instead, every item still marked Disabled is re-enabled in
 * the view and its flag is cleared. Open, upload and unlock are all turned off for each item, and
 * only the toggle and open events are subscribed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    public class UserControlSyncCheckinOpenOverduePresenter : UserControlSyncCheckinPresenter
    {
        protected WSyncCheckinOpenOverdueDetails Result { get; set; }

        public UserControlSyncCheckinOpenOverduePresenter(IViewUserControlSyncCheckin v)
            : base(v)
        {
        }

        protected override string Message => Result?.Message;
        protected override WSyncCheckinDetail[] Details => Result?.Items;

        /// <summary>
        /// Returns true only when the result was re-rendered. On a matching result, the stored
        /// items, not the new ones, are the ones re-enabled.
        /// </summary>
        public override bool DataBinding(WSyncCheckinDetails result)
        {
            var couldUpdate = false;

            if (!(result is WSyncCheckinOpenOverdueDetails r))
            {
                throw new ArgumentOutOfRangeException("expect WSyncCheckinOpenOverdueDetails result");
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

            if (couldUpdate)
            {
                for (int i = 0; i < Result.Items.Length; i++)
                {
                    var item = Result.Items[i];
                    if (item.Disabled)
                    {
                        View.EnableDetailItem(item.IWLBase);
                        // Clearing the flag keeps a later matching bind from re-enabling the same
                        // item again.
                        item.Disabled = false;
                    }
                }
            }
            else
            {
                Result = r;
                ShowResult();
            }

            Log.Debug($"UserControlSyncCheckinOpenOverduePresenter::DataBinding result: {!couldUpdate}");
            return !couldUpdate;
        }

        /// <summary>
        /// Unlike the base set of actions, only ToggleDetails and OpenItem are wired here.
        /// </summary>
        protected override void RegisterEventHandlers()
        {
            View.ToggleDetails += View_ToggleDetails;
            View.OpenItem += View_Open;
        }

        protected override bool CanOpen(WSyncCheckinDetail detail)
        {
            return false;
        }

        protected override bool CanUpload(WSyncCheckinDetail detail)
        {
            return false;
        }

        protected override bool CanUnlock(WSyncCheckinDetail detail)
        {
            return false;
        }
    }
}
