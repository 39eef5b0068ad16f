using System.Drawing;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Layout of the updates banner: an icon, the details text and the "what's new" link.
    /// </summary>
    public class LocalizableUpdatesInfoControl : UserControl
    {
        protected PictureBox pictureBox;
        protected Label labelDetails;
        protected LinkLabel linkLabelFeatures;

        public LocalizableUpdatesInfoControl()
        {
            SuspendLayout();
            pictureBox = new PictureBox { Name = "pictureBox", Location = new Point(6, 6), Size = new Size(20, 20), SizeMode = PictureBoxSizeMode.CenterImage, TabStop = false };
            labelDetails = new Label { Name = "labelDetails", Location = new Point(32, 8), AutoSize = true };
            linkLabelFeatures = new LinkLabel { Name = "linkLabelFeatures", Location = new Point(32, 28), AutoSize = true, TabIndex = 0 };
            Controls.AddRange(new Control[] { pictureBox, labelDetails, linkLabelFeatures });
            Name = "WUpdatesInfoControl";
            Size = new Size(400, 50);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
