using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the banner shown while an update is checked, downloaded or installed: the
    /// progress text, a running bar painted by the subclass and a Cancel button.
    /// </summary>
    public class LocalizableUserControlUpdateInProgress : UserControl
    {
        protected CustomLabel labelProgress;
        protected PictureBox pictureBoxProgress;
        protected Button buttonCancel;
        protected Timer timerProgress;

        public LocalizableUserControlUpdateInProgress()
        {
            labelProgress = new CustomLabel { Name = "labelProgress", Location = new Point(10, 6), Size = new Size(338, 18) };
            pictureBoxProgress = new PictureBox { Name = "pictureBoxProgress", Location = new Point(10, 28), Size = new Size(246, 12), BackColor = Color.FromArgb(224, 224, 224) };
            buttonCancel = new Button { Name = "buttonCancel", Location = new Point(262, 22), Size = new Size(86, 24), Text = Common.Properties.LocalizableResources.IDS_CANCEL, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            timerProgress = new Timer { Interval = 50 };
            SuspendLayout();
            Size = new Size(360, 50);
            Name = "LocalizableUserControlUpdateInProgress";
            Controls.Add(labelProgress);
            Controls.Add(pictureBoxProgress);
            Controls.Add(buttonCancel);
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timerProgress.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
