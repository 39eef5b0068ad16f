using System.Drawing;
using System.Windows.Forms;

namespace norteNex
{
    /// <summary>
    /// Layout of the progress view: a title pane, and a detail pane with the step tag, the step
    /// text and the progress bar.
    /// </summary>
    public class LocalizableUserControlProgress : UserControl
    {
        protected Panel panelTitle;
        protected Panel panelDetail;
        protected CustomLabel lblTitle;
        protected CustomLabel lblDetailTag;
        protected CustomLabel lblDetailInfo;
        protected ProgressBar progressBar1;

        public LocalizableUserControlProgress()
        {
            lblTitle = new CustomLabel { Name = "lblTitle", AutoSize = true, Location = new Point(20, 16), Font = new Font(FontFamily.GenericSansSerif, 12F, FontStyle.Bold) };
            panelTitle = new Panel { Name = "panelTitle", Dock = DockStyle.Top, Height = 56 };
            panelTitle.Controls.Add(lblTitle);
            lblDetailTag = new CustomLabel { Name = "lblDetailTag", AutoSize = true, Location = new Point(20, 10) };
            lblDetailInfo = new CustomLabel { Name = "lblDetailInfo", AutoSize = true, Location = new Point(120, 10) };
            progressBar1 = new ProgressBar { Name = "progressBar1", Location = new Point(20, 40), Size = new Size(520, 22) };
            panelDetail = new Panel { Name = "panelDetail", Dock = DockStyle.Fill };
            panelDetail.Controls.AddRange(new Control[] { lblDetailTag, lblDetailInfo, progressBar1 });
            SuspendLayout();
            Size = new Size(560, 214);
            Name = "LocalizableUserControlProgress";
            Controls.Add(panelDetail);
            Controls.Add(panelTitle);
            ResumeLayout(false);
        }
    }
}
