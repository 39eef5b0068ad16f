/*
 * Shows a result or error panel with a title pane and a detail pane. The detail pane holds two
 * message lines, a detail text and a clickable log link. The constructor fills in default
 * localized texts, turns off enhanced accessibility on the labels when that is not wanted, and
 * attaches the Load and link-click handlers. ShowMessage picks the title from a display-type
 * value. The ShowErrorMessage overloads fill in the messages too. The Load handler applies the
 * title font and places the link right after the second message line. Clicking the link only
 * raises ShowLogFileClicked; opening the file is left to the subscriber.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using norteNex;

namespace telveTo
{
    [ExcludeFromCodeCoverage]
    public class UserControlError : LocalizableUserControlError, IWUserControlError
    {
        public bool TitlePaneVisible
        {
            get { return panelTitle.Visible; }
            set { panelTitle.Visible = value; }
        }

        public bool DetailPaneVisible
        {
            get { return panelDetail.Visible; }
            set { panelDetail.Visible = value; }
        }

        public string ErrorTitle
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// Applied only in the Load handler, so a font set after Load does not reach the title
        /// label.
        /// </summary>
        public Font TitleFont { get; set; }

        public string ErrorMessage
        {
            get { return lblErrorMessage.Text; }
            set { lblErrorMessage.Text = value; }
        }

        public string ErrorMessage2
        {
            get { return lblErrorMessage2.Text; }
            set { lblErrorMessage2.Text = value; }
        }

        public string ErrorDetail
        {
            get { return lblErrorDetail.Text; }
            set { lblErrorDetail.Text = value; }
        }

        public string LinkText
        {
            get { return lblLinkLabel.Text; }
            set { lblLinkLabel.Text = value; }
        }

        /// <summary>
        /// Read only by UpdateAccessibility, which runs once in the constructor, so changing this
        /// later has no effect on the labels.
        /// </summary>
        public bool EnableAccessibility { get; set; }

        public string LogFile { get; set; }

        public event EventHandler ShowLogFileClicked;

        public UserControlError(bool enableAccessibility)
        {
            EnableAccessibility = enableAccessibility;
            InitProperties();
            UpdateAccessibility();
            RegisterEventHandlers();
        }

        private void UpdateAccessibility()
        {
            if (!EnableAccessibility)
            {
                lblTitle.DisableEnhancedAccessibility();
                lblErrorMessage.DisableEnhancedAccessibility();
                lblErrorMessage2.DisableEnhancedAccessibility();
                lblErrorDetail.DisableEnhancedAccessibility();
            }
        }

        private void InitProperties()
        {
            ErrorTitle = LocalizableResources.IDS_MODIFY_SETUP;
            ErrorMessage = LocalizableResources.IDS_SETUP_FAILED;
            ErrorMessage2 = LocalizableResources.IDS_ERROR_DETAIL;
            LinkText = LocalizableResources.IDS_LOG_FILE;
            // Puts the link label at the right edge of the second message line so the two read as
            // one sentence.
            lblLinkLabel.Left = lblErrorMessage2.Left + lblErrorMessage2.Width;
        }

        private void RegisterEventHandlers()
        {
            Load += UserControlError_Load;
            lblLinkLabel.Click += LblLinkLabel_Click;
        }

        private void LblLinkLabel_Click(object sender, EventArgs e)
        {
            ShowLogFileClicked?.Invoke(sender, e);
        }

        private void UserControlError_Load(object sender, EventArgs e)
        {
            InitialProperties();
        }

        /// <summary>
        /// Runs on Load, after the caller has had time to set texts and fonts that the
        /// constructor's defaults would otherwise decide.
        /// </summary>
        private void InitialProperties()
        {
            if (TitleFont != null)
            {
                lblTitle.Font = TitleFont;
            }

            if (DetailPaneVisible)
            {
                // The link label falls back to "Log file" when no log path is given
                if (!string.IsNullOrEmpty(ErrorMessage2) && string.IsNullOrEmpty(LinkText))
                {
                    lblLinkLabel.Text = LocalizableResources.IDS_LOG_FILE;
                }
                // The link's position is worked out again here because ErrorMessage2 may have
                // changed since construction, and the link must follow the label's current right
                // edge.
                lblLinkLabel.Left = lblErrorMessage2.Left + lblErrorMessage2.Width;
            }
        }

        /// <summary>
        /// Only the title changes here. The two cleanup types reuse the uninstall success and
        /// failure titles, and any value not listed keeps the current title. Every call makes the
        /// title pane visible.
        /// </summary>
        public void ShowMessage(ETitileDisplayType msgTitleType)
        {
            switch (msgTitleType)
            {
                case ETitileDisplayType.MODIFY_SETUP_MSG:
                    ErrorTitle = LocalizableResources.IDS_MODIFY_SETUP;
                    break;
                case ETitileDisplayType.REPAIR_SUCCESSFUL_MSG:
                    ErrorTitle = LocalizableResources.IDS_REPAIR_SUCCESSFUL;
                    break;
                case ETitileDisplayType.INSTALL_SUCCESSFUL_MSG:
                    ErrorTitle = LocalizableResources.IDS_INSTALL_SUCCESSFUL;
                    break;
                case ETitileDisplayType.UNINSTALL_SUCCESSFUL_MSG:
                    ErrorTitle = LocalizableResources.IDS_UNINSTALL_SUCCESSFUL;
                    break;
                case ETitileDisplayType.REPAIR_FAILED_MSG:
                    ErrorTitle = LocalizableResources.IDS_REPAIR_FAILED;
                    break;
                case ETitileDisplayType.UNINSTALL_FAILED_MSG:
                    ErrorTitle = LocalizableResources.IDS_UNINSTALL_FAILED;
                    break;
                case ETitileDisplayType.REPAIR_CANCELLED_MSG:
                    ErrorTitle = LocalizableResources.IDS_REPAIR_CANCELLED;
                    break;
                case ETitileDisplayType.UNINSTALL_CANCELLED_MSG:
                    ErrorTitle = LocalizableResources.IDS_UNINSTALL_CANCELLED;
                    break;
                case ETitileDisplayType.CLEANUP_SUCCESSFUL_MSG:
                    ErrorTitle = LocalizableResources.IDS_UNINSTALL_SUCCESSFUL;
                    break;
                case ETitileDisplayType.CLEANUP_FAILED_MSG:
                    ErrorTitle = LocalizableResources.IDS_UNINSTALL_FAILED;
                    break;
            }

            panelTitle.Visible = true;
        }

        /// <summary>
        /// LinkText gets the log path, so the link shows the path itself. For example, msg1 = ""
        /// and msg2 = "See" still show the detail pane because msg2 is not empty.
        /// </summary>
        public void ShowErrorMessage(ETitileDisplayType msgTitleType, string msg1, string msg2, string errorDetail, string logPath)
        {
            ShowMessage(msgTitleType);
            ErrorMessage = msg1;
            ErrorMessage2 = msg2;
            ErrorDetail = errorDetail;
            LinkText = logPath;

            // The detail pane is only ever turned on here and never hidden, so a pane shown by an
            // earlier call stays visible even when both messages are now empty.
            if (!string.IsNullOrEmpty(msg1) || !string.IsNullOrEmpty(msg2))
            {
                panelDetail.Visible = true;
            }
        }

        /// <summary>
        /// Takes a free-text title and leaves the visibility of both panes unchanged, unlike the
        /// overload that takes a display type.
        /// </summary>
        public void ShowErrorMessage(string msgTitle, string msg1, string msg2, string errorDetail, string logPath)
        {
            lblTitle.Text = msgTitle;
            ErrorMessage = msg1;
            ErrorMessage2 = msg2;
            ErrorDetail = errorDetail;
            LinkText = logPath;
        }

        /// <summary>
        /// Detaches the handlers that RegisterEventHandlers attached.
        /// </summary>
        public void Release()
        {
            lblLinkLabel.Click -= LblLinkLabel_Click;
            Load -= UserControlError_Load;
        }
    }
}
