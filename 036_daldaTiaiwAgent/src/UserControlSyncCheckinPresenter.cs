using System;
using System.Linq;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Presenter of one sync check-in block: fills the view from a listing (message and one row a
    /// file) and runs the file's link for the row actions. The subclasses choose which actions a
    /// row offers and which events they answer.
    /// </summary>
    public abstract class UserControlSyncCheckinPresenter
    {
        protected const int PARTIAL_VIEW_ITEM_COUNT = 3;

        protected IViewUserControlSyncCheckin View { get; set; }
        protected bool DetailsShown { get; set; }

        protected UserControlSyncCheckinPresenter(IViewUserControlSyncCheckin v)
        {
            View = v ?? throw new ArgumentNullException(nameof(v));
            RegisterEventHandlers();
        }

        protected abstract string Message { get; }
        protected abstract WSyncCheckinDetail[] Details { get; }

        /// <summary>
        /// Binds a listing; true when the view was rebuilt (new or changed listing).
        /// </summary>
        public abstract bool DataBinding(WSyncCheckinDetails result);

        protected abstract void RegisterEventHandlers();

        protected virtual bool CanOpen(WSyncCheckinDetail detail) => !string.IsNullOrEmpty(GetOpenIWL(detail)?.ToString());
        protected virtual bool CanUpload(WSyncCheckinDetail detail) => true;
        protected virtual bool CanUnlock(WSyncCheckinDetail detail) => true;
        protected virtual string GetUnlockCaption(WSyncCheckinDetail detail) => null;

        protected virtual IWLink GetOpenIWL(WSyncCheckinDetail detail)
        {
            switch (detail)
            {
                case WSyncCheckinUploadDetail u: return string.IsNullOrEmpty(u.OpenIWL) ? null : new IWLink(u.OpenIWL);
                case WSyncCheckinUnlockOverdueDetail l: return string.IsNullOrEmpty(l.OpenIWL) ? null : new IWLink(l.OpenIWL);
                case WSyncCheckinOpenOverdueDetail o: return string.IsNullOrEmpty(o.OpenIWL) ? null : new IWLink(o.OpenIWL);
                default: return null;
            }
        }

        protected WSyncCheckinDetail FindDetail(string link) =>
            Details?.FirstOrDefault(d => string.Compare(d.IWLBase, link, true) == 0);

        /// <summary>
        /// Rebuilds the view: message, one row a file, the first rows only when there are more than
        /// the partial count.
        /// </summary>
        protected virtual void ShowResult()
        {
            View.ClearView();
            View.SetMessage(Message);
            var details = Details ?? new WSyncCheckinDetail[0];
            foreach (var detail in details)
            {
                View.AddDetailItem(new DetailItemData
                {
                    Link = detail.IWLBase,
                    Text = detail.Text,
                    Tooltip = detail.Tooltip,
                    FilePath = detail.FilePath,
                    CanOpen = CanOpen(detail),
                    CanUpload = CanUpload(detail),
                    CanUnlock = CanUnlock(detail),
                    UnlockCaption = GetUnlockCaption(detail)
                });
            }
            if (details.Length > PARTIAL_VIEW_ITEM_COUNT)
            {
                View.EnableViewAll();
            }
            else
            {
                View.DisableViewAll();
            }
            DetailsShown = false;
            View.ShowPartialDetails(PARTIAL_VIEW_ITEM_COUNT);
        }

        protected void View_ToggleDetails(object sender, EventArgs e)
        {
            if (DetailsShown)
            {
                View.ShowPartialDetails(PARTIAL_VIEW_ITEM_COUNT);
            }
            else
            {
                View.ShowAllDetails();
            }
            DetailsShown = !DetailsShown;
        }

        protected void View_Open(object sender, SyncCheckinActionEventArgs e)
        {
            RunLink(sender, FindDetail(e?.ItemLink), GetOpenIWL);
        }

        /// <summary>
        /// Runs the link chosen for the row's file; the row stays disabled until the next listing
        /// re-enables it.
        /// </summary>
        protected void RunLink(object row, WSyncCheckinDetail detail, Func<WSyncCheckinDetail, IWLink> link)
        {
            var iwl = detail == null ? null : link(detail);
            if (iwl == null)
            {
                return;
            }
            Log.Debug($"sync checkin action: {iwl}");
            detail.Disabled = true;
            View.DisableDetailItem(row);
            iwl.Start();
        }
    }

    /// <summary>
    /// Files changed while offline: each can be opened, checked in (uploaded) or discarded; all can
    /// be checked in at once.
    /// </summary>
    public class UserControlSyncCheckinUploadPresenter : UserControlSyncCheckinPresenter
    {
        protected WSyncCheckinUploadDetails Result { get; set; }

        public UserControlSyncCheckinUploadPresenter(IViewUserControlSyncCheckin v) : base(v)
        {
        }

        protected override string Message => Result?.Message;
        protected override WSyncCheckinDetail[] Details => Result?.Items;

        public override bool DataBinding(WSyncCheckinDetails result)
        {
            if (!(result is WSyncCheckinUploadDetails r))
            {
                throw new ArgumentOutOfRangeException("expect WSyncCheckinUploadDetails result");
            }
            Result = r;
            ShowResult();
            return true;
        }

        protected override void ShowResult()
        {
            base.ShowResult();
            View.ShowAsUploadAll();
        }

        protected override void RegisterEventHandlers()
        {
            View.ToggleDetails += View_ToggleDetails;
            View.OpenItem += View_Open;
            View.UploadItem += (s, e) => RunLink(s, FindDetail(e?.ItemLink), Checkin);
            View.DiscardItem += (s, e) => RunLink(s, FindDetail(e?.ItemLink), Unlock);
            View.UploadAllItems += View_UploadAllItems;
        }

        private static IWLink Checkin(WSyncCheckinDetail d) =>
            string.IsNullOrEmpty((d as WSyncCheckinUploadDetail)?.CheckinIWL) ? null : new IWLink(((WSyncCheckinUploadDetail)d).CheckinIWL);

        private static IWLink Unlock(WSyncCheckinDetail d) =>
            string.IsNullOrEmpty((d as WSyncCheckinUploadDetail)?.UnlockIWL) ? null : new IWLink(((WSyncCheckinUploadDetail)d).UnlockIWL);

        protected override bool CanUpload(WSyncCheckinDetail detail) => Checkin(detail) != null;
        protected override bool CanUnlock(WSyncCheckinDetail detail) => Unlock(detail) != null;

        private void View_UploadAllItems(object sender, EventArgs e)
        {
            View.DisableView();
            foreach (var detail in Details ?? new WSyncCheckinDetail[0])
            {
                if (!detail.Disabled)
                {
                    detail.Disabled = true;
                    Checkin(detail)?.Start();
                }
            }
        }
    }

    /// <summary>
    /// Files checked out too long and unchanged: each can be opened or released; all can be
    /// released at once.
    /// </summary>
    public class UserControlSyncCheckinUnlockOverduePresenter : UserControlSyncCheckinPresenter
    {
        protected WSyncCheckinUnlockOverdueDetails Result { get; set; }

        public UserControlSyncCheckinUnlockOverduePresenter(IViewUserControlSyncCheckin v) : base(v)
        {
        }

        protected override string Message => Result?.Message;
        protected override WSyncCheckinDetail[] Details => Result?.Items;

        public override bool DataBinding(WSyncCheckinDetails result)
        {
            if (!(result is WSyncCheckinUnlockOverdueDetails r))
            {
                throw new ArgumentOutOfRangeException("expect WSyncCheckinUnlockOverdueDetails result");
            }
            Result = r;
            ShowResult();
            return true;
        }

        protected override void ShowResult()
        {
            base.ShowResult();
            View.ShowAsUnlockAll();
        }

        protected override void RegisterEventHandlers()
        {
            View.ToggleDetails += View_ToggleDetails;
            View.OpenItem += View_Open;
            View.DiscardItem += (s, e) => RunLink(s, FindDetail(e?.ItemLink), Unlock);
            View.UploadAllItems += View_UnlockAllItems;
        }

        private static IWLink Unlock(WSyncCheckinDetail d) =>
            string.IsNullOrEmpty((d as WSyncCheckinUnlockOverdueDetail)?.UnlockIWL) ? null : new IWLink(((WSyncCheckinUnlockOverdueDetail)d).UnlockIWL);

        protected override bool CanUpload(WSyncCheckinDetail detail) => false;
        protected override bool CanUnlock(WSyncCheckinDetail detail) => Unlock(detail) != null;
        protected override string GetUnlockCaption(WSyncCheckinDetail detail) => daldaTia.Common.Properties.LocalizableResources.IDS_CAPTION_RELEASE;

        private void View_UnlockAllItems(object sender, EventArgs e)
        {
            View.DisableView();
            foreach (var detail in Details ?? new WSyncCheckinDetail[0])
            {
                if (!detail.Disabled)
                {
                    detail.Disabled = true;
                    Unlock(detail)?.Start();
                }
            }
        }
    }
}
