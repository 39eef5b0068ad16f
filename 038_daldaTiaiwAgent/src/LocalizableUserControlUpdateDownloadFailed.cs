using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the banner shown when an update download failed: status icon, banner text, the
    /// error text below it and a Retry button.
    /// </summary>
    public class LocalizableUserControlUpdateDownloadFailed : UserControl
    {
        protected PictureBox pictureBoxStatus;
        protected CustomLabel labelUpdate;
        protected CustomLabel labelInfo;
        protected Button buttonRetry;

        public LocalizableUserControlUpdateDownloadFailed()
        {
            pictureBoxStatus = new PictureBox { Name = "pictureBoxStatus", Location = new Point(10, 10), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdate = new CustomLabel { Name = "labelUpdate", Location = new Point(34, 8), Size = new Size(220, 18), Text = "The update could not be downloaded." };
            labelInfo = new CustomLabel { Name = "labelInfo", Location = new Point(34, 28), Size = new Size(220, 30), ForeColor = Color.FromArgb(102, 102, 102) };
            buttonRetry = new Button { Name = "buttonRetry", Location = new Point(262, 10), Size = new Size(86, 26), Text = Common.Properties.LocalizableResources.IDS_RETRY, TextImageRelation = TextImageRelation.ImageBeforeText, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            SuspendLayout();
            BackColor = Color.FromArgb(249, 233, 227);
            Size = new Size(360, 62);
            Name = "LocalizableUserControlUpdateDownloadFailed";
            Controls.Add(pictureBoxStatus);
            Controls.Add(labelUpdate);
            Controls.Add(labelInfo);
            Controls.Add(buttonRetry);
            ResumeLayout(false);
        }
    }
}
