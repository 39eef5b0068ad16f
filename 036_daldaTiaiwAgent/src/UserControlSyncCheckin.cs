/*
 * Presents a sync/check-in notification whose content and behaviour come from a presenter chosen
 * by the CreateInstance factory; each factory case builds the control and attaches one of four
 * presenter types bound to it. User actions flow outward as events, both from button clicks and
 * from per-item open, upload and discard actions forwarded by child UserControlUploadItem
 * controls. The presenter drives the view back through the public methods, each of which
 * re-invokes itself on the UI thread when called from another thread. The control's Height tracks
 * the visible panels, so methods that show or hide a panel also adjust or recompute it.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]
    public class UserControlSyncCheckin : LocalizableUserControlSyncCheckin, IViewUserControlSyncCheckin
    {
        private bool disposedValue = false;

        /// <summary>
        /// Assigned only by the CreateInstance factory; a control built with the plain constructor
        /// has no presenter, so DataBinding cannot be used on it.
        /// </summary>
        private UserControlSyncCheckinPresenter Presenter { get; set; }

        public UserControlSyncCheckin()
        {
            RegisterEventHandlers();
        }

        public event EventHandler ViewLoad;
        public event EventHandler ToggleDetails;
        public event EventHandler UploadAllItems;
        /// <summary>
        /// The three item events carry SyncCheckinActionEventArgs from the child item and are
        /// re-raised with that item as sender, which lets a handler pass it back to
        /// DisableDetailItem.
        /// </summary>
        public event SyncCheckinActionEventHandler OpenItem;
        public event SyncCheckinActionEventHandler UploadItem;
        public event SyncCheckinActionEventHandler DiscardItem;
        public event EventHandler SnoozeReminder;
        public event EventHandler DismissReminder;

        /// <summary>
        /// Returns the control itself as object, so callers holding only the view interface can
        /// reach the underlying control.
        /// </summary>
        public object Object
        {
            get { return this; }
        }

        #region UI Setup

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
            base.Dispose(disposing);
        }

        private void RegisterEventHandlers()
        {
            Load += UserControl_Load;
            buttonViewAll.Click += ButtonDetails_Click;
            buttonUploadAll.Click += ButtonUploadAll_Click;
            buttonSnooze.Click += ButtonSnooze_Click;
            buttonDismiss.Click += ButtonDismiss_Click;
        }

        /// <summary>
        /// Exceptions thrown by subscribers are logged rather than propagated, so a failing handler
        /// does not escape into the Windows Forms event loop; the same pattern guards the other
        /// button handlers and the load handler.
        /// </summary>
        private void ButtonDismiss_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender is this control rather than the clicked button, unlike the item
                // events.
                DismissReminder?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Client, ex, nameof(ButtonDismiss_Click));
            }
        }

        private void ButtonSnooze_Click(object sender, EventArgs e)
        {
            try
            {
                SnoozeReminder?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Client, ex, nameof(ButtonSnooze_Click));
            }
        }

        private void ButtonUploadAll_Click(object sender, EventArgs e)
        {
            try
            {
                UploadAllItems?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Client, ex, nameof(ButtonUploadAll_Click));
            }
        }

        private void ButtonDetails_Click(object sender, EventArgs e)
        {
            try
            {
                ToggleDetails?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Client, ex, nameof(ButtonDetails_Click));
            }
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            try
            {
                pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Attention);
                buttonUploadAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Upload);

                labelText.Text = string.Empty;

                // Sets the initial collapsed layout: only the main and action panels are visible,
                // and the height below is their sum.
                panelToggleViewAll.Visible = false;
                panelDetails.Visible = false;

                panelAction.Visible = true;

                panelReminder.Visible = false;

                Height = panelMain.Height + panelAction.Height;

                // Raised last so that presenter calls such as SetMessage or ShowPartialDetails
                // start from the collapsed height set above.
                ViewLoad?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Client, ex, nameof(UserControl_Load));
            }
        }

        #endregion

        public bool DataBinding(WSyncCheckinDetails result)
        {
            // Binding is delegated entirely to the presenter, and the returned flag is whatever
            // the presenter reports.
            return Presenter.DataBinding(result);
        }

        /// <summary>
        /// Set notification message
        /// </summary>
        /// <param name="s">message content.</param>
        public void SetMessage(string s)
        {
            // A call from a worker thread is marshalled with a blocking Invoke that repeats this
            // method on the UI thread; every public method below follows the same pattern.
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetMessage(s)));
                return;
            }

            labelText.Text = s;

            // Runs after the text is assigned because the measurement uses the label's current
            // text.
            MakeTextVisible();
        }

        private void MakeTextVisible()
        {
            // Measures the text wrapped within the label's current size. If the result is taller
            // than the label, panelMain and the control both grow by the difference; for example,
            // a 40-pixel label whose text needs 58 pixels adds 18 pixels to each. The height only
            // ever grows here, and shorter text leaves it unchanged.
            var signSize = TextRenderer.MeasureText(labelText.Text,
                                                                 labelText.Font,
                                                                 labelText.Size,
                                                                 TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
            if (signSize.Height > labelText.Height)
            {
                var height = signSize.Height - labelText.Height;
                Log.Debug(string.Format("increase sync checkin panel height: {0}", height));

                panelMain.Height += height;
                Height += height;
            }
        }

        public void ShowPartialDetails(int threshold)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowPartialDetails(threshold)));
                return;
            }

            // The height is rebuilt from scratch from the panels currently visible, so repeated
            // calls do not accumulate.
            var height = panelMain.Height;

            if (panelAction.Visible)
            {
                height += panelAction.Height;
            }

            if (panelReminder.Visible)
            {
                height += panelReminder.Height;
            }

            if (panelDetails.Controls.Count > 0)
            {
                panelDetails.Visible = true;

                // Hides the items from index threshold onward and leaves earlier items as they
                // are. With 5 items and threshold 3, the fourth and fifth are hidden; a threshold
                // at or above the count hides nothing.
                for (var i = threshold; i < panelDetails.Controls.Count; i++)
                {
                    panelDetails.Controls[i].Visible = false;
                }

                height += panelDetails.Height;
            }

            if (panelToggleViewAll.Visible)
            {
                // While the toggle panel is shown, its button offers the more-information action,
                // matching the collapsed state.
                buttonViewAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.More);
                buttonViewAll.Text = daldaTia.Common.Properties.LocalizableResources.IDS_MOREINFORMATION;
                height += panelToggleViewAll.Height;
            }

            Height = height;
        }

        public void ShowAllDetails()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowAllDetails()));
                return;
            }

            var height = panelMain.Height;

            if (panelAction.Visible)
            {
                height += panelAction.Height;
            }
            if (panelReminder.Visible)
            {
                height += panelReminder.Height;
            }

            if (panelDetails.Controls.Count > 0)
            {
                panelDetails.Visible = true;

                // Unhides every item, undoing any hiding done by ShowPartialDetails.
                for (int i = 0; i < panelDetails.Controls.Count; i++)
                {
                    panelDetails.Controls[i].Visible = true;
                }

                height += panelDetails.Height;
            }

            if (panelToggleViewAll.Visible)
            {
                // In the expanded state, the toggle button switches to the hide-details caption
                // and image.
                buttonViewAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Less);
                buttonViewAll.Text = daldaTia.Common.Properties.LocalizableResources.IDS_HIDEDETAILS;
                height += panelToggleViewAll.Height;
            }

            Height = height;
        }

        public void AddDetailItem(DetailItemData data)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => AddDetailItem(data)));
                return;
            }
            // A null data argument throws at this first member access.
            Log.Debug(string.Format("show notification detail: {0}, {1}, {2}", data.Link, data.Text, data.Tooltip));

            var detailedItem = new UserControlUploadItem();
            // Names are numbered from the current item count, so the first item is
            // UserControlUploadItem1, and numbering restarts at 1 after ClearView empties the
            // panel.
            detailedItem.Name = string.Format("UserControlUploadItem{0}", panelDetails.Controls.Count + 1);
            detailedItem.SetDescription(data.Text);
            detailedItem.Link = data.Link;
            detailedItem.SetFileIcon(data.FilePath);
            detailedItem.SetTooltip(data.Tooltip);
            // Each Can flag is inverted into the matching Hide flag, so an item offers only the
            // actions its data allows; discard follows CanUnlock.
            detailedItem.HideOpen = !data.CanOpen;
            detailedItem.HideUpload = !data.CanUpload;
            detailedItem.HideDiscard = !data.CanUnlock;

            panelDetails.Controls.Add(detailedItem);
            // The width is set after the item joins the panel, matching it to the panel's width at
            // that moment.
            detailedItem.Width = panelDetails.Width;

            // These subscriptions forward each item's actions to this control's OpenItem,
            // UploadItem and DiscardItem events.
            detailedItem.Open += Item_Open;
            detailedItem.Upload += Item_Upload;
            detailedItem.Discard += Item_Discard;
        }

        private void Item_Discard(object sender, SyncCheckinActionEventArgs e)
        {
            DiscardItem?.Invoke(sender, e);
        }

        private void Item_Upload(object sender, SyncCheckinActionEventArgs e)
        {
            UploadItem?.Invoke(sender, e);
        }

        private void Item_Open(object sender, SyncCheckinActionEventArgs e)
        {
            OpenItem?.Invoke(sender, e);
        }

        public void EnableViewAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => EnableViewAll()));
                return;
            }

            panelToggleViewAll.Visible = true;
            buttonViewAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.More);
            buttonViewAll.Text = daldaTia.Common.Properties.LocalizableResources.IDS_MOREINFORMATION;
        }

        public void DisableViewAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisableViewAll()));
                return;
            }

            panelToggleViewAll.Visible = false;
        }

        public void DisableDetailItem(object item)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisableDetailItem(item)));
                return;
            }

            // Anything that is not a UserControlUploadItem, including null, is silently ignored.
            var detailedItem = item as UserControlUploadItem;
            detailedItem?.DisableControl();
        }

        public void DisableView()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisableView()));
                return;
            }

            // Disables every upload item and the three action buttons; the view-all toggle button
            // stays usable.
            foreach (var c in panelDetails.Controls)
            {
                var view = c as UserControlUploadItem;
                if (view != null)
                {
                    view.DisableControl();
                }
            }

            buttonUploadAll.Enabled = false;
            buttonSnooze.Enabled = false;
            buttonDismiss.Enabled = false;
        }

        public void ClearView()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ClearView()));
                return;
            }

            labelText.Text = string.Empty;

            // Removing the items also resets the count that AddDetailItem uses for naming.
            panelDetails.Controls.Clear();
            panelDetails.Visible = false;

            panelToggleViewAll.Visible = false;
        }

        public void EnableDetailItem(string link)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => EnableDetailItem(link)));
                return;
            }

            // A null or empty link returns before the upload-all button is re-enabled.
            if (string.IsNullOrEmpty(link))
            {
                return;
            }

            foreach (var c in panelDetails.Controls)
            {
                var view = c as UserControlUploadItem;
                // Only the first item whose Link matches exactly is enabled; the upload-all button
                // is re-enabled whether or not a match was found.
                if (view != null && view.Link == link)
                {
                    (c as UserControlUploadItem).EnableControl();
                    break;
                }
            }

            buttonUploadAll.Enabled = true;
        }

        public void HideUploadAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => HideUploadAll()));
                return;
            }

            // The visibility check keeps the height from being reduced twice when this method is
            // called repeatedly.
            if (panelAction.Visible)
            {
                panelAction.Visible = false;
                Height -= panelAction.Height;
            }
        }

        public void ShowAsUploadAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowAsUploadAll()));
                return;
            }

            // Differs from ShowAsUnlockAll only in the caption; both show the divider and use the
            // checkout image.
            panelAction.Visible = true;
            pictureBoxDivider.Visible = true;
            buttonUploadAll.Visible = true;
            buttonUploadAll.Text = daldaTia.Common.Properties.LocalizableResources.IDS_CAPTION_UPLOAD_ALL;
            buttonUploadAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Checkout);
        }

        public void ShowAsUnlockAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowAsUnlockAll()));
                return;
            }

            panelAction.Visible = true;
            pictureBoxDivider.Visible = true;
            buttonUploadAll.Visible = true;
            buttonUploadAll.Text = daldaTia.Common.Properties.LocalizableResources.IDS_CAPTION_RELEASE_ALL;
            buttonUploadAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Checkout);
        }

        public void ShowReminderControls()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowReminderControls()));
                return;
            }

            // Guarded like HideUploadAll, so the reminder panel's height is added only once.
            if (!panelReminder.Visible)
            {
                panelReminder.Visible = true;
                Height += panelReminder.Height;
            }
        }

        //-----------------------------------------------------------------
        // this is necessary for the abstract factory injection in unit-test
        //-----------------------------------------------------------------
        public static Func<SyncCheckinPresenterTypes, IViewUserControlSyncCheckin> CreateInstance { get; set; } =
               (presenterType) =>
               {
                   UserControlSyncCheckin control = null;
                   // Each case creates the control first and then the presenter around it, since
                   // each presenter constructor takes the view; an unrecognised type returns null.
                   switch (presenterType)
                   {
                       case SyncCheckinPresenterTypes.Upload:
                           control = new UserControlSyncCheckin();
                           control.Presenter = new UserControlSyncCheckinUploadPresenter(control);
                           break;
                       case SyncCheckinPresenterTypes.UnlockOverdue:
                           control = new UserControlSyncCheckin();
                           control.Presenter = new UserControlSyncCheckinUnlockOverduePresenter(control);
                           break;
                       case SyncCheckinPresenterTypes.OpenOverdue:
                           control = new UserControlSyncCheckin();
                           control.Presenter = new UserControlSyncCheckinOpenOverduePresenter(control);
                           break;
                       case SyncCheckinPresenterTypes.DocCloseReminder:
                           control = new UserControlSyncCheckin();
                           control.Presenter = new UserControlSyncCheckinDocCloseReminderPresenter(control);
                           break;
                       default:
                           break;
                   }
                   return control;
               };
    }
}
