/*
 * Shows the banner that announces an available update and turns its clicks into public events. The
 * constructor records the design-time heights of the message panel, the warning picture and rows
 * 0, 4 and 6 of the top table. DisplayUpdateCountDown restores those heights when it shows the
 * countdown and collapses them when it hides it. On every visibility change the countdown is
 * hidden first, then shown again from the selected update channel's due date if the control is
 * visible. The install button's caption and position then follow the AutoDownload option.
 * SetControlsLocalizeText fills the captions once and turns a marked part of the settings text
 * into the link.
 */
using daldaTia.Common.Properties;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using static daldaTia.iwAgent.LoadedImages;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]  // This class has UI logic only    
    public class UserControlUpdateAvailable : LocalizableUserControlUpdateAvailable
    {
        /// <summary>
        /// Design-time height, kept so that the picture can be restored after hiding the countdown
        /// sets its height to 0.
        /// </summary>
        private readonly int pictureBoxWarningHeight;
        private readonly float topTablePanelFirstRowHeight;
        private readonly int tableLayoutPanelUpdateMessageHeight;
        private readonly float topTablePanelFourthRowHeight;
        private readonly float topTablePaenlSeventhRowHeight;
        private bool disposedValue = false; // To detect redundant calls

        #region Delegates and Events

        /// <summary>
        /// Raised with the original sender when the dismiss label is clicked, or with this control
        /// as sender and KeyEventArgs when the label has focus and Enter or Space is pressed.
        /// </summary>
        public event EventHandler ButtonCloseClicked;
        public event EventHandler WhatIsNewClicked;
        public event EventHandler ButtonInstallClicked;
        public event EventHandler LinkLabelUpdateSettingsClicked;

        #endregion

        public UserControlUpdateAvailable()
        {
            // These five values must be read before anything calls DisplayUpdateCountDown, because
            // that method overwrites the same heights and rows.
            this.pictureBoxWarningHeight = this.pictureBoxWarning.Height;
            this.tableLayoutPanelUpdateMessageHeight = this.tableLayoutPanelUpdateMessage.Height;
            this.topTablePanelFirstRowHeight = this.tableLayoutPanelTop.RowStyles[0].Height;
            this.topTablePanelFourthRowHeight = this.tableLayoutPanelTop.RowStyles[4].Height;
            this.topTablePaenlSeventhRowHeight = this.tableLayoutPanelTop.RowStyles[6].Height;
            SetControlsLocalizeText();
            this.RegisterEventHandlers();

            // Set accessibility properties for screen readers
            labelDismiss.AccessibleRole = AccessibleRole.PushButton;
            labelInfo.AccessibleRole = AccessibleRole.Link;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #region Private functions

        private void RegisterEventHandlers()
        {
            Load += UserControl_Load;
            VisibleChanged += UserControlUpdateAvailable_VisibleChanged;
            this.buttonUpdate.Click += ButtonUpdate_Click;
            this.labelInfo.Click += LabelInfo_Click;
            this.labelDismiss.Click += LabelDismiss_Click;
            this.linkLabelUpdateSettings.LinkClicked += LinkLableUpdateSettings_LinkClicked;
        }

        #endregion

        #region Event Handlers

        private void UserControlUpdateAvailable_VisibleChanged(object sender, EventArgs e)
        {
            // Collapses the countdown area first, so every visibility change starts from the
            // hidden layout, including when the method returns early below.
            this.DisplayUpdateCountDown(false, DateTime.Now, false);
            
            // Without update channels there is no due date, so the countdown stays hidden and the
            // button caption and position are left as they were.
            if(WAgentOptions.Instance.UpdateChannels == null)
            {
                return;
            }

            if (this.Visible)
            {
                DateTime currentDateandTime = DateTime.Now;
                // C# evaluates arguments left to right, so WUpdateCountDown.IsHourDifference is
                // read after WUpdateCountDown.DisplayUpdateCountDown has run; both countdown calls
                // get the same timestamp formatted with the invariant culture.
                this.DisplayUpdateCountDown(
                    WUpdateCountDown.DisplayUpdateCountDown(WUpdateCountDown.GetUpdateDueDate(
                        WAgentOptions.Instance.UpdateChannels.SelectedChannel), currentDateandTime.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture)),
                        currentDateandTime, WUpdateCountDown.IsHourDifference);
            }

            // With automatic download the caption offers install only, otherwise download and
            // install; the text is assigned only when it differs from the current one.
            if (WAgentOptions.Instance.UpdateChannels.AutoDownload)
            {
                if (this.buttonUpdate.Text != LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_INSTALL)
                {
                    this.buttonUpdate.Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_INSTALL;
                }
            }
            else if (this.buttonUpdate.Text != LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_DOWNLOADINSTANLL)
            {
                this.buttonUpdate.Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_DOWNLOADINSTANLL;
            }

            if (this.buttonUpdate.Parent != null)
            {
                // Centres the button in its parent; for example, a 200 by 40 parent and a 120 by
                // 30 button give Left 40 and Top 5.
                this.buttonUpdate.Left = (this.buttonUpdate.Parent.Width - this.buttonUpdate.Width) / 2;
                this.buttonUpdate.Top = (this.buttonUpdate.Parent.Height - this.buttonUpdate.Height) / 2;
            }
        }

        private void LinkLableUpdateSettings_LinkClicked(object sender, EventArgs e)
        {
            // These click handlers only re-raise the matching public event with the original
            // sender and arguments; nothing happens when there is no subscriber.
            LinkLabelUpdateSettingsClicked?.Invoke(sender, e);
        }

        private void LabelDismiss_Click(object sender, EventArgs e)
        {
            ButtonCloseClicked?.Invoke(sender, e);
        }

        private void LabelInfo_Click(object sender, EventArgs e)
        {
            WhatIsNewClicked?.Invoke(sender, e);
        }

        private void ButtonUpdate_Click(object sender, EventArgs e)
        {
            ButtonInstallClicked?.Invoke(sender, e);
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            this.SetImages();
        }

        private void SetImages()
        {
            pictureBoxUpdateAvailableInformation.Image = GetImage(EWorkImages.Information);
            pictureBoxWarning.Image = GetImage(EWorkImages.Attention);
        }

        // Enable keyboard navigation on the dismiss [X] button and update link
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter or Space on the focused dismiss or info label raises the same event a click
            // would. Returning true marks the key as handled so the base class does not process
            // it. Any other key, or neither label focused, falls through to the base.
            if (keyData == Keys.Enter || keyData == Keys.Space)
            {
                // Dismiss band
                if (labelDismiss.Focused)
                {
                    ButtonCloseClicked?.Invoke(this, new KeyEventArgs(keyData));
                    return true;
                }

                // Open What's New weblink
                if (labelInfo.Focused)
                {
                    WhatIsNewClicked?.Invoke(this, new KeyEventArgs(keyData));
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void SetControlsLocalizeText()
        {
            string localString = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LINKLABLEUPDATESETTINGS;
            var linkArea = new LinkArea(0, 0);
            int startPos = 0;
            int length = 0;
            this.linkLabelUpdateSettings.Text = "";
            // A missing resource string falls back to an empty caption.
            this.labelUpdate.Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABELUPDATE ?? "";
            this.labelInfo.Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABLEINFO ?? "";
            this.buttonUpdate.Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_BUTTONUPDATE_DOWNLOADINSTANLL ?? "";
            this.labelDismiss.Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_LABELDISMISS ?? "";

            // {1} and {2} mark where the link starts and ends. For "Change {1}update settings{2}
            // here" the markers become "1" and "2", and the "1" is found at index 7 and removed.
            // The "2" then sits at index 22, which gives a link of length 15 over "update
            // settings" in "Change update settings here". Any other '1' or '2' in the text is
            // removed as well.
            if (localString.Contains("{1}") && localString.Contains("{2}"))
            {
                localString = localString.Replace("{1}", "1").Replace("{2}", "2");
                startPos = localString.IndexOf("1");
                localString = localString.Replace("1", "");
                length = localString.IndexOf("2") - startPos;
                localString = localString.Replace("2", "");
                linkArea.Start = startPos;
                linkArea.Length = length;
            }
            else
            {
                // With only one marker or none, the markers are dropped and the LinkArea stays (0,
                // 0), so no part of the text acts as a link.
                localString = localString.Replace("{1}", "").Replace("{2}", "");
            }

            this.linkLabelUpdateSettings.Text = localString;
            this.linkLabelUpdateSettings.LinkArea = linkArea;
        }

        private void DisplayUpdateCountDown(bool display, DateTime currentDate, bool isHourDifference)
        {
            // True restores the recorded layout and fills the countdown text. False collapses the
            // message panel, the warning picture and row 4, and gives row 0 extra height.
            if (display)
            {
                this.tableLayoutPanelUpdateMessage.Height = this.tableLayoutPanelUpdateMessageHeight;
                this.pictureBoxWarning.Height = this.pictureBoxWarningHeight;
                string dayCountMessage = "";
                string updateCountMessage = WUpdateCountDown.GetCountDownMessage(WUpdateCountDown.GetUpdateDueDate(
                    WAgentOptions.Instance.UpdateChannels.SelectedChannel), currentDate.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture), LocalizableResources.Culture?.Name);
                string updateLocalString = isHourDifference ? LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_UPDATECOUNTDOWN_HOURS : LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLUPDATEAVAILABLE_UPDATECOUNTDOWN_DAYS;

                if(WUpdateCountDown.IsHourDifference)
                {
                    // In the hours case the message holds two parts separated by ';'. The first
                    // becomes dayCountMessage and the second the count, so at least one ';' is
                    // expected.
                    var updateMessageTabPos = updateCountMessage.Split(new char[] { ';' });
                    dayCountMessage = updateMessageTabPos[0];
                    updateCountMessage = updateMessageTabPos[1];
                }

                if (WUpdateCountDown.IsHourDifference)
                {
                    // The hours template puts the first part on a new line at {0} and the second
                    // at {1}, so "A;B" yields "\nA" and "B", and {2} is removed. The days template
                    // gets the whole message at {0} and drops {1}.
                    updateCountMessage = updateLocalString.Replace("{0}", "\n" + dayCountMessage).Replace("{1}", updateCountMessage).Replace("{2}", "");
                }
                else
                {
                    updateCountMessage = updateLocalString.Replace("{0}", updateCountMessage).Replace("{1}", "");
                }

                this.labelUpdateAvailableMessage.Text = updateCountMessage;
                this.tableLayoutPanelTop.RowStyles[0].Height = this.topTablePanelFirstRowHeight;
                this.tableLayoutPanelTop.RowStyles[4].Height = this.topTablePanelFourthRowHeight;
                // Row 6 is 13 taller than its recorded height while the countdown shows, and
                // returns to the recorded height when it is hidden.
                this.tableLayoutPanelTop.RowStyles[6].Height = this.topTablePaenlSeventhRowHeight + 13;

                // Side padding depends on the culture and the time unit. Without a culture it is
                // 24 for hours and 40 for days; with one it is 10 and 20.
                if (LocalizableResources.Culture == null)
                {
                    this.labelUpdateAvailableMessage.Padding = isHourDifference ? new Padding(24, 0, 24, 0) : new Padding(40, 0, 40, 0);
                }
                else
                {
                    this.labelUpdateAvailableMessage.Padding = isHourDifference ? new Padding(10, 0, 10, 0) : new Padding(20, 0, 20, 0);
                }
            }
            else
            {
                this.tableLayoutPanelUpdateMessage.Height = 0;
                // Row 0 is 10 taller than its recorded height while the countdown is hidden.
                this.tableLayoutPanelTop.RowStyles[0].Height = this.topTablePanelFirstRowHeight + 10;
                this.tableLayoutPanelTop.RowStyles[4].Height = 0;
                this.tableLayoutPanelTop.RowStyles[6].Height = this.topTablePaenlSeventhRowHeight;
                this.labelUpdateAvailableMessage.Text = "";
                this.pictureBoxWarning.Height = 0;
            }
        }

        #endregion
    }
}
