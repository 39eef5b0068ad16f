/*
 * Shows an update-failure panel whose try-again button clicks are re-raised as
 * ButtonTryAgainClicked, with the button as sender. On load it sets the status picture to the
 * attention image, and disposal only records a flag before deferring to the base control.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]
    public class UserControlUpdateFailed : LocalizableUserControlUpdateFailed
    {
        private bool disposedValue = false;        // To detect redundant calls

        /// <summary>
        /// constructor
        /// </summary>
        public UserControlUpdateFailed()
        {
            RegisterEventHandlers();
        }

        public event EventHandler ButtonTryAgainClicked = null;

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
            buttonTryAgain.Click += ButtonTryAgain_Click;
        }

        private void ButtonTryAgain_Click(object sender, EventArgs e)
        {
            ButtonTryAgainClicked?.Invoke(sender, e);
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            // The image is assigned when Load fires rather than at construction.
            SetImages();
        }

        private void SetImages()
        {
            pictureBoxStatus.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Attention);
        }
    }
}
