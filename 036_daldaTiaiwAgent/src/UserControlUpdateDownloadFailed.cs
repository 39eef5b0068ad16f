/*
 * Shows a download-failed banner with an error icon, a Retry button that raises
 * ButtonRetryClicked, and an optional error text. On Load it records the design-time positions of
 * the banner and error labels. If SetError has not run by then, it clears the error and centres
 * the banner vertically beside the status picture. A later SetError restores the recorded
 * positions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using static daldaTia.iwAgent.LoadedImages;
using System.Windows.Forms;
 
using System.Drawing;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]  // This class has UI logic only    
    public class UserControlUpdateDownloadFailed : LocalizableUserControlUpdateDownloadFailed
    {
        private bool disposedValue = false; // To detect redundant calls
        #region Properties
        /// <summary>
        /// Stays true until SetError runs, and tells Load to clear the error text and re-centre the
        /// banner.
        /// </summary>
        private Boolean ResetErrorOnLoad { get; set; }
        private Point DesignTimeErrorLocation { get; set; }
        private Point DesignTimeBannerLocation { get; set; }
        #endregion

        #region Delegates and Events

        public event EventHandler ButtonRetryClicked;

        #endregion
        public UserControlUpdateDownloadFailed()
        {
            RegisterEventHandlers();
            ResetErrorOnLoad = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #region Private Functions
        private void RegisterEventHandlers()
        {
            Load += UserControl_Load;
            buttonRetry.Click += ButtonRetry_Click;
        }

        #endregion

        #region Event Handlers

        private void ButtonRetry_Click(object sender, EventArgs e)
        {
            ButtonRetryClicked?.Invoke(sender, e);
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            // The positions are captured here so that AdjustTextLocations can return to them
            // later.
            this.DesignTimeBannerLocation = this.labelUpdate.Location;
            this.DesignTimeErrorLocation = this.labelInfo.Location;

            if (ResetErrorOnLoad)
            {
                this.labelInfo.Text = "";
                AdjustTextLocations();
            }

            SetImages();
        }

        private void AdjustTextLocations()
        {
            if (String.IsNullOrEmpty(this.labelInfo.Text))
            {
                // With no error text the banner is centred on the status picture. A picture at Y
                // 10 with height 32 and a label 16 high give Y 10 + (32 - 16) / 2 = 18, while X
                // keeps its design-time value.
                this.labelUpdate.Location = new Point(this.DesignTimeBannerLocation.X, this.pictureBoxStatus.Location.Y + (this.pictureBoxStatus.Height - this.labelUpdate.Height) / 2);
            }
            else
            {
                this.labelUpdate.Location = this.DesignTimeBannerLocation;
                this.labelInfo.Location = this.DesignTimeErrorLocation;
            }
        }

        private void SetImages()
        {
            pictureBoxStatus.Image = GetImage(EWorkImages.Error);
            buttonRetry.Image = GetImage(EWorkImages.Retry);
        }

        #endregion

        #region Public functions

        public void SetError(string error)
        {
            this.labelInfo.Text = error;
            ResetErrorOnLoad = false;

            // If control is made visible after setting an error, the control is painted twice. 
            // First it displays the default text positions and at the next instance reposition's the text accordingly. 
            // This results in some flicker during every control display.
            if (this.IsHandleCreated)
            {
                // Before the handle exists the layout is left to Load, which keeps the design-time
                // positions because ResetErrorOnLoad is now false.
                AdjustTextLocations();
            }
        }

        #endregion
    }
}
