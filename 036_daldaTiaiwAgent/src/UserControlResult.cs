/*
 * A WinForms control that shows one service result: a status icon, a message that wraps, a list of
 * detail labels or links, and a toggle that shows more or fewer of them. The constructor creates a
 * UserControlResultPresenter bound to this view. The presenter takes calls to DataBinding and
 * calls back into the public Show*, SetMessage, AddDetailItem and ViewAll methods. It handles the
 * ToggleDetails and LinkClicked events that this control raises. Each public view method marshals
 * itself onto the UI thread with Invoke first. The control's Height is recomputed from the main
 * panel, the details panel and the toggle panel.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]
    public class UserControlResult : LocalizableUserControlResult, IViewUserControlResult
    {
        /// <summary>
        /// Static factory for result views; the default builds a new UserControlResult, and
        /// assigning a different delegate changes what every caller of CreateInstance receives.
        /// </summary>
        public static Func<IViewUserControlResult> CreateInstance { get; set; } = () =>
        {
            return new UserControlResult();
        };

        private UserControlResultPresenter Presenter { get; set; }

        #region IView
        public event EventHandler ViewLoad;

        public event EventHandler ToggleDetails;
        public event ResultLinkEventHandler LinkClicked;

        /// <summary>
        /// Exposes the control itself so that UserControlStatusReport.DisplayResult can cast it to
        /// UserControl and add it to its list.
        /// </summary>
        public object Object => this;

        #endregion // IView

        /// <summary>
        /// Order matters: the presenter subscribes to ToggleDetails and LinkClicked in its own
        /// constructor, and the tooltip must exist before AddDetailItem calls SetToolTip on it.
        /// </summary>
        public UserControlResult()
        {
            Presenter = new UserControlResultPresenter(this);
            RegisterEventHandlers();
            PrepareResources();
        }

        private bool disposedValue;
        /// <summary>
        /// The disposedValue guard means the tooltip is disposed at most once, and only on the
        /// managed (disposing) path; base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _tooltip.Dispose();
                }
                disposedValue = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One tooltip instance is shared by every detail label this control adds.
        /// </summary>
        private OwnerDrawToolTip _tooltip;

        private void PrepareResources()
        {
            _tooltip = new OwnerDrawToolTip();
        }

        private void RegisterEventHandlers()
        {
            Load += UserControlResultUx_Load;
            buttonViewAll.Click += ButtonDetails_Click;
        }

        /// <summary>
        /// Exceptions thrown by ToggleDetails subscribers, such as the presenter's show or hide
        /// calls, are logged here instead of reaching the WinForms message loop.
        /// </summary>
        private void ButtonDetails_Click(object sender, EventArgs e)
        {
            try
            {
                ToggleDetails?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.CONFIG, ex, nameof(ButtonDetails_Click));
            }
        }

        /// <summary>
        /// Load resets the control to its collapsed state, with empty text and hidden details and
        /// toggle panels, then shrinks the control to the main panel before raising ViewLoad.
        /// </summary>
        private void UserControlResultUx_Load(object sender, EventArgs e)
        {
            try
            {
                labelText.Text = string.Empty;
                panelToggleViewAll.Visible = false;
                panelDetails.Visible = false;
                // * adjust containing user control height
                Height = panelMain.Height;

                ViewLoad?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.CONFIG, ex, nameof(UserControlResultUx_Load));
            }
        }

        /// <summary>
        /// When called from a non-UI thread, the call is re-entered on the UI thread through
        /// Invoke, and the original call returns without touching controls; every public view
        /// method below follows this pattern.
        /// </summary>
        public void SetMessage(string s)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { SetMessage(s); }));
                return;
            }

            labelText.Text = s;
            MakeTextVisible();
        }

        /// <summary>
        /// Grows the control, and never shrinks it, when the wrapped message is taller than the
        /// label. For example, a 40 px label whose text measures 58 px adds 18 px to both panelMain
        /// and the control.
        /// </summary>
        private void MakeTextVisible()
        {
            Size labelSize = TextRenderer.MeasureText(labelText.Text,
                 labelText.Font,
                 labelText.Size,
                 TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
            if (labelSize.Height > labelText.Height)
            {
                int exceeding = labelSize.Height - labelText.Height;
                Log.Debug($"increase result view height: {exceeding}");
                // * adjust containing panel height
                panelMain.Height += exceeding;
                // * adjust containing user control height
                Height += exceeding;
            }
        }

        public void ShowAsFailure()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowAsFailure(); }));
                return;
            }

            pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Error);
            panelMain.BackColor = Color.FromArgb(249, 233, 227);
        }

        /// <summary>
        /// Apart from marshalling, this changes nothing on the control; for a success result the
        /// presenter sets the activity icon afterwards through SetImage.
        /// </summary>
        public void ShowAsSucceeded()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowAsSucceeded(); }));
                return;
            }
        }
        /// <summary>
        /// Passes the result to the presenter, which sets icon, colors and message, then appends
        /// one detail item per entry. Earlier detail items are not removed, so a second call adds
        /// to the list.
        /// </summary>
        public void DataBinding(WServiceResultEventArgs result)
        {
            Presenter.DataBinding(result);
        }

        public void ShowAsOffline()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowAsOffline(); }));
                return;
            }

            pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Offline);
        }

        /// <summary>
        /// The presenter calls this only when there are more than three details. It shows the
        /// toggle panel in its collapsed "more information" state.
        /// </summary>
        public void EnableViewAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { EnableViewAll(); }));
                return;
            }

            panelToggleViewAll.Visible = true;
            buttonViewAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.More);
            buttonViewAll.Text = LocalizableResources.IDS_MOREINFORMATION;
        }

        public void DisableViewAll()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { DisableViewAll(); }));
                return;
            }

            panelToggleViewAll.Visible = false;
        }

        /// <summary>
        /// Hides every detail control from index threshold onward and leaves earlier ones as they
        /// are. With threshold 3 and five items, items 3 and 4 are hidden. The new height is
        /// panelMain plus the whole panelDetails.Height (when any item exists) plus the toggle
        /// panel (when visible). The button is reset to "more".
        /// </summary>
        public void ShowPartialDetails(int threshold)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowPartialDetails(threshold); }));
                return;
            }

            int newHeight = panelMain.Height;
            if (panelDetails.Controls.Count > 0)
            {
                panelDetails.Visible = true;
                for (int i = threshold; i < panelDetails.Controls.Count; i++)
                {
                    panelDetails.Controls[i].Visible = false;
                }
                newHeight += panelDetails.Height;
            }
            if (panelToggleViewAll.Visible)
            {
                buttonViewAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.More);
                buttonViewAll.Text = LocalizableResources.IDS_MOREINFORMATION;
                newHeight += panelToggleViewAll.Height;
            }
            Height = newHeight;
            return;
        }

        /// <summary>
        /// Shows every detail control and switches the toggle button to the "less" image and
        /// hide-details text; the height uses the same sum as ShowPartialDetails.
        /// </summary>
        public void ShowAllDetails()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowAllDetails(); }));
                return;
            }

            int newHeight = panelMain.Height;
            if (panelDetails.Controls.Count > 0)
            {
                panelDetails.Visible = true;
                for (int i = 0; i < panelDetails.Controls.Count; i++)
                {
                    panelDetails.Controls[i].Visible = true;
                }
                newHeight += panelDetails.Height;
            }
            if (panelToggleViewAll.Visible)
            {
                buttonViewAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Less);
                buttonViewAll.Text = LocalizableResources.IDS_HIDEDETAILS;
                newHeight += panelToggleViewAll.Height;
            }
            Height = newHeight;
            return;
        }

        /// <summary>
        /// A well-formed absolute URI becomes a LinkLabel. Otherwise, non-empty altText becomes a
        /// plain Label. Otherwise nothing is added. Names are numbered from the current child count
        /// plus one.
        /// </summary>
        public void AddDetailItem(string url, string altText, string tooltip)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { AddDetailItem(url, altText, tooltip); }));
                return;
            }

            Log.Debug($"show notification detail: {url}, {altText}, {tooltip}");
            Label l;
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                var ll = new LinkLabel
                {
                    Name = $"LinkLabel{panelDetails.Controls.Count + 1}",
                    Text = altText,
                    AccessibleName = altText
                };
                // The link spans the whole text, so a click anywhere on the label raises
                // LinkClicked with the URL stored in LinkData.
                var link = ll.Links.Add(0, altText.Length);
                link.LinkData = url;
                ll.LinkClicked += Link_LinkClicked;
                ll.LinkColor = Color.FromArgb(0x3B, 0x69, 0xF2);
                l = ll;
            }
            else if (!string.IsNullOrEmpty(altText))
            {
                l = new Label();
                l.Name = $"Label{panelDetails.Controls.Count + 1}";
                l.Text = altText;
                l.TextAlign = ContentAlignment.MiddleLeft;
            }
            else
            {
                return;
            }

            _tooltip.SetToolTip(l, tooltip);
            panelDetails.Controls.Add(l);
            // Scale factors are derived from AutoScaleDimensions. For example, dimensions of 12 x
            // 26 give factors 2 and 2, so the label is scaled by 2 and the first padding becomes
            // left 4, top 14.
            float scaleW = AutoScaleDimensions.Width / 6;
            float scaleH = AutoScaleDimensions.Height / 13;
            SizeF scaleSize = new SizeF(scaleW, scaleH);
            l.Scale(scaleSize);
            // Padding is set only when the first item is added, while the left padding is still 0;
            // later items keep it.
            if (panelDetails.Padding.Left == 0)
            {
                panelDetails.Padding = new Padding((int)(2 * scaleW), (int)(7 * scaleH), 0, 0);
            }
            // Each label fills the panel width minus the left padding so that long text stays
            // inside the panel.
            l.Width = panelDetails.Width - panelDetails.Padding.Left;
        }

        private void Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The sender passed on is the clicked LinkLabel.Link, not the label. Url is null
                // when LinkData is not a string.
                LinkClicked?.Invoke(e.Link, new ResultLinkEventArgs { Url = e.Link.LinkData as string });
            }
            catch (Exception linkEx)
            {
                WProdCloudLog.PublishException(ExceptionType.CONFIG, linkEx, nameof(Link_LinkClicked));
            }
        }

        /// <summary>
        /// Picks the icon for an activity. DOC_CLOSE and CHECKIN share the check-in image, and any
        /// other value gets the information image.
        /// </summary>
        public void SetImage(WIPCActivityType activity)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { SetImage(activity); }));
                return;
            }

            // Before the window handle exists, the call returns and leaves the current icon
            // unchanged.
            if (!IsHandleCreated)
            {
                return;
            }
            switch (activity)
            {
                case WIPCActivityType.CHECKOUT:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Checkout);
                    break;

                case WIPCActivityType.DOC_CLOSE:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Checkin);
                    break;

                case WIPCActivityType.CHECKIN:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Checkin);
                    break;

                case WIPCActivityType.DOWNLOAD:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Download);
                    break;

                case WIPCActivityType.PRINT:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Print);
                    break;

                case WIPCActivityType.WEBDOWNLOAD:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Webdownload);
                    break;

                default:
                    pictureBoxIcon.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Information);
                    break;
            }
        }
    }
}
