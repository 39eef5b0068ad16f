using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the one-line update banner (succeeded, up to date, check failed): status icon,
    /// text and a close button.
    /// </summary>
    public class LocalizableUserControlUpdateMessage : UserControl
    {
        protected PictureBox pictureBoxStatus;
        protected CustomLabel labelUpdate;
        protected Button buttonClose;

        public LocalizableUserControlUpdateMessage()
        {
            pictureBoxStatus = new PictureBox { Name = "pictureBoxStatus", Location = new Point(10, 14), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdate = new CustomLabel { Name = "labelUpdate", Location = new Point(34, 10), Size = new Size(280, 24), TextAlign = ContentAlignment.MiddleLeft };
            buttonClose = new Button { Name = "buttonClose", Location = new Point(326, 12), Size = new Size(20, 20), FlatStyle = FlatStyle.Flat, AccessibleName = "Close", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            buttonClose.FlatAppearance.BorderSize = 0;
            SuspendLayout();
            Size = new Size(360, 44);
            Name = "LocalizableUserControlUpdateMessage";
            Controls.Add(pictureBoxStatus);
            Controls.Add(labelUpdate);
            Controls.Add(buttonClose);
            ResumeLayout(false);
        }
    }
}
