using System.Drawing;
using System.Windows.Forms;

namespace norteNex
{
    /// <summary>
    /// Layout of the title pane: the product logo, its name and its version.
    /// </summary>
    public class LocalizableUserControlNameVersion : UserControl
    {
        protected CustomPictureBox pictureBoxLogo;
        protected CustomLabel lblAppName;
        protected CustomLabel lblAppVersion;

        public LocalizableUserControlNameVersion()
        {
            pictureBoxLogo = new CustomPictureBox { Name = "pictureBoxLogo", Location = new Point(20, 15), Size = new Size(80, 80), SizeMode = PictureBoxSizeMode.Zoom };
            lblAppName = new CustomLabel { Name = "lblAppName", AutoSize = true, Location = new Point(115, 30), Font = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Bold) };
            lblAppVersion = new CustomLabel { Name = "lblAppVersion", AutoSize = true, Location = new Point(117, 62) };
            SuspendLayout();
            Size = new Size(560, 110);
            Name = "LocalizableUserControlNameVersion";
            Controls.Add(pictureBoxLogo);
            Controls.Add(lblAppName);
            Controls.Add(lblAppVersion);
            ResumeLayout(false);
        }
    }
}
