using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the status list: a scrolling list panel holding the notification flow panel, and
    /// the empty-list panel shown when there is nothing to report.
    /// </summary>
    public class LocalizableUserControlStatusReport : UserControl
    {
        protected Panel panelList;
        protected FlowLayoutPanel panelNotificationList;
        protected Panel panelEmptyList;
        protected PictureBox pictureBoxEmptyList;
        protected CustomLabel labelEmptyList;

        public LocalizableUserControlStatusReport()
        {
            panelNotificationList = new FlowLayoutPanel { Name = "panelNotificationList", Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            panelList = new Panel { Name = "panelList", Dock = DockStyle.Fill, AutoScroll = true };
            panelList.Controls.Add(panelNotificationList);
            pictureBoxEmptyList = new PictureBox { Name = "pictureBoxEmptyList", Dock = DockStyle.Top, Height = 120, SizeMode = PictureBoxSizeMode.CenterImage };
            labelEmptyList = new CustomLabel { Name = "labelEmptyList", Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.FromArgb(102, 102, 102), Text = "No notifications" };
            panelEmptyList = new Panel { Name = "panelEmptyList", Dock = DockStyle.Fill };
            panelEmptyList.Controls.Add(labelEmptyList);
            panelEmptyList.Controls.Add(pictureBoxEmptyList);
            SuspendLayout();
            BackColor = Color.White;
            Size = new Size(360, 420);
            Name = "LocalizableUserControlStatusReport";
            Controls.Add(panelEmptyList);
            Controls.Add(panelList);
            ResumeLayout(false);
        }
    }
}
