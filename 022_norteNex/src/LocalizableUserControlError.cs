using System.Drawing;
using System.Windows.Forms;

namespace norteNex
{
    /// <summary>
    /// Layout of the result/error view: a title pane, and a detail pane with two message lines, a
    /// log-file link after the second line and the error detail.
    /// </summary>
    public class LocalizableUserControlError : UserControl
    {
        protected Panel panelTitle;
        protected Panel panelDetail;
        protected CustomLabel lblTitle;
        protected CustomLabel lblErrorMessage;
        protected CustomLabel lblErrorMessage2;
        protected CustomLabel lblErrorDetail;
        protected Label lblLinkLabel;

        public LocalizableUserControlError()
        {
            lblTitle = new CustomLabel { Name = "lblTitle", AutoSize = true, Location = new Point(20, 16), Font = new Font(FontFamily.GenericSansSerif, 12F, FontStyle.Bold) };
            panelTitle = new Panel { Name = "panelTitle", Dock = DockStyle.Top, Height = 56 };
            panelTitle.Controls.Add(lblTitle);
            lblErrorMessage = new CustomLabel { Name = "lblErrorMessage", AutoSize = true, Location = new Point(20, 8) };
            lblErrorMessage2 = new CustomLabel { Name = "lblErrorMessage2", AutoSize = true, Location = new Point(20, 32) };
            lblLinkLabel = new Label { Name = "lblLinkLabel", AutoSize = true, Location = new Point(120, 32), ForeColor = Color.FromArgb(59, 105, 242), Cursor = Cursors.Hand };
            lblErrorDetail = new CustomLabel { Name = "lblErrorDetail", Location = new Point(20, 60), Size = new Size(520, 90) };
            panelDetail = new Panel { Name = "panelDetail", Dock = DockStyle.Fill };
            panelDetail.Controls.AddRange(new Control[] { lblErrorMessage, lblErrorMessage2, lblLinkLabel, lblErrorDetail });
            SuspendLayout();
            Size = new Size(560, 214);
            Name = "LocalizableUserControlError";
            Controls.Add(panelDetail);
            Controls.Add(panelTitle);
            ResumeLayout(false);
        }
    }
}
