using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the banner shown when an update failed to install: status icon, message and a
    /// Try again button.
    /// </summary>
    public class LocalizableUserControlUpdateFailed : UserControl
    {
        protected PictureBox pictureBoxStatus;
        protected CustomLabel labelUpdate;
        protected Button buttonTryAgain;

        public LocalizableUserControlUpdateFailed()
        {
            pictureBoxStatus = new PictureBox { Name = "pictureBoxStatus", Location = new Point(10, 14), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdate = new CustomLabel { Name = "labelUpdate", Location = new Point(34, 8), Size = new Size(220, 30), Text = "The update could not be installed.", TextAlign = ContentAlignment.MiddleLeft };
            buttonTryAgain = new Button { Name = "buttonTryAgain", Location = new Point(262, 10), Size = new Size(86, 26), Text = "Try again", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            SuspendLayout();
            BackColor = Color.FromArgb(249, 233, 227);
            Size = new Size(360, 46);
            Name = "LocalizableUserControlUpdateFailed";
            Controls.Add(pictureBoxStatus);
            Controls.Add(labelUpdate);
            Controls.Add(buttonTryAgain);
            ResumeLayout(false);
        }
    }
}
