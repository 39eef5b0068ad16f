using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the banner shown when an installed update needs the machine restarted: a message
    /// and a Restart button.
    /// </summary>
    public class LocalizableUserControlRestartAfterUpdate : UserControl
    {
        protected PictureBox pictureBoxStatus;
        protected CustomLabel labelUpdate;
        protected Button buttonRestart;

        public LocalizableUserControlRestartAfterUpdate()
        {
            pictureBoxStatus = new PictureBox { Name = "pictureBoxStatus", Location = new Point(10, 14), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdate = new CustomLabel { Name = "labelUpdate", Location = new Point(34, 8), Size = new Size(220, 30), Text = "An update was installed. Restart your computer to finish it.", TextAlign = ContentAlignment.MiddleLeft };
            buttonRestart = new Button { Name = "buttonRestart", Location = new Point(262, 10), Size = new Size(86, 26), Text = "Restart", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            SuspendLayout();
            BackColor = Color.FromArgb(255, 244, 206);
            Size = new Size(360, 46);
            Name = "LocalizableUserControlRestartAfterUpdate";
            Controls.Add(pictureBoxStatus);
            Controls.Add(labelUpdate);
            Controls.Add(buttonRestart);
            ResumeLayout(false);
        }
    }
}
