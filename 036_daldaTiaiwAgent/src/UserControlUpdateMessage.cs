/*
 * A banner that reports the outcome of an update check. Each Display* method sets a status icon, a
 * background color and the label text, then resizes the control around the label. Short messages
 * restore the label's design-time height. The long message is measured with wrapping and can grow
 * the label. The close button is forwarded as the ButtonCloseClicked event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]
    public class UserControlUpdateMessage : LocalizableUserControlUpdateMessage
    {
        /// <summary>
        /// Label height captured in the constructor before any text is set, used as the minimum and
        /// as the reset value.
        /// </summary>
        private int LabelDesignTimeHeight { get; set; }
        public UserControlUpdateMessage()
        {
            RegisterEventHandlers();
            // * for clear the control display when moused over
            labelUpdate.Text = "";
            LabelDesignTimeHeight = labelUpdate.Height;
        }

        public event EventHandler ButtonCloseClicked;
        private bool disposedValue;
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
            buttonClose.Click += ButtonClose_Click;
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // The sender passed to subscribers is the close button, not this control.
            ButtonCloseClicked?.Invoke(sender, e);
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            SetImages();
        }

        private void SetImages()
        {
            buttonClose.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Close);
        }

        /// <summary>
        /// The success and up-to-date displays share the success icon and background color; only
        /// the check-failure display uses the information icon and a different color.
        /// </summary>
        internal void DisplayUpdateSucceeded()
        {
            pictureBoxStatus.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Succeeded);
            BackColor = Color.FromArgb(237, 252, 245);

            ShowShortLabel(LocalizableResources.MESSAGE_UPDATE_SUCCEDDED);
        }

        /// <summary>
        /// This is the only message laid out as a long, top-aligned, wrapped label.
        /// </summary>
        internal void DisplayWdwUpdateSucceeded()
        {
            pictureBoxStatus.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Succeeded);
            BackColor = Color.FromArgb(237, 252, 245);

            ShowLongLabel(LocalizableResources.MESSAGE_WDW_UPDATE_SUCCEDDED);
        }

        internal void DisplayUpToDate()
        {
            pictureBoxStatus.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Succeeded);
            BackColor = Color.FromArgb(237, 252, 245);

            ShowShortLabel(LocalizableResources.MESSAGE_UPTODATE);
        }

        internal void DisplayCheckUpdatesFailed()
        {
            pictureBoxStatus.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Information);
            BackColor = Color.FromArgb(226, 240, 249);

            ShowShortLabel(LocalizableResources.MESSAGE_CHECKUPDATES_FAILED);
        }

        /// <summary>
        /// The control height is the label bottom plus its top, giving the same margin below as
        /// above. For example, a top of 10 and a height of 30 give 50.
        /// </summary>
        private void ShowShortLabel(string text)
        {
            labelUpdate.Text = text;
            labelUpdate.TextAlign = ContentAlignment.MiddleLeft;
            labelUpdate.Height = LabelDesignTimeHeight;
            // * adjust containing user control height
            Height = labelUpdate.Bottom + labelUpdate.Top;
        }

        /// <summary>
        /// Measures the text wrapped to the label width and adds half a font height. The result is
        /// rounded to the nearest pixel but never goes below the design height. For example, 47.3
        /// plus 8 is 55.3, which becomes 55, or stays at 60 if the design height is 60.
        /// </summary>
        private void ShowLongLabel(string text)
        {
            labelUpdate.Text = text;
            labelUpdate.TextAlign = ContentAlignment.TopLeft;
            using (Graphics graphics = labelUpdate.CreateGraphics())
            {
                SizeF size = graphics.MeasureString(labelUpdate.Text, labelUpdate.Font, labelUpdate.Width);
                size.Height += (labelUpdate.Font.Height / 2f);
                labelUpdate.Height = size.Height > LabelDesignTimeHeight ? (int)(size.Height + 0.5) : LabelDesignTimeHeight;
            }
            // * adjust containing user control height
            Height = labelUpdate.Bottom + labelUpdate.Top;
        }
    }
}
