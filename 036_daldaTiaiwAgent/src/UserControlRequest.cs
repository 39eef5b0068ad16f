using System;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// An activity in progress in the status list: its icon, its text and a counter
    /// ("3 / 10") updated by the counting messages.
    /// </summary>
    public class UserControlRequest : UserControl, IViewUserControlRequest
    {
        protected PictureBox pictureBoxIcon;
        protected CustomLabel labelText;
        protected CustomLabel labelCounter;

        public event EventHandler ViewLoad;

        public UserControlRequest()
        {
            pictureBoxIcon = new PictureBox { Name = "pictureBoxIcon", Location = new Point(10, 12), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelText = new CustomLabel { Name = "labelText", Location = new Point(34, 10), Size = new Size(220, 20), AutoEllipsis = true };
            labelCounter = new CustomLabel { Name = "labelCounter", Location = new Point(258, 10), Size = new Size(64, 20), TextAlign = ContentAlignment.MiddleRight, ForeColor = Color.FromArgb(102, 102, 102) };
            SuspendLayout();
            BackColor = Color.FromArgb(226, 240, 249);
            Size = new Size(330, 40);
            Margin = new Padding(3, 3, 3, 6);
            Controls.Add(pictureBoxIcon);
            Controls.Add(labelText);
            Controls.Add(labelCounter);
            ResumeLayout(false);
            Load += (s, e) => ViewLoad?.Invoke(this, EventArgs.Empty);
        }

        public object Object => this;

        public void SetMessage(string s)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetMessage(s)));
                return;
            }
            labelText.Text = s;
        }

        public void SetCounter(string s)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetCounter(s)));
                return;
            }
            labelCounter.Text = s;
        }

        public void SetImage(WIPCActivityType activity)
        {
            LoadedImages.EWorkImages image;
            switch (activity)
            {
                case WIPCActivityType.CHECKIN: image = LoadedImages.EWorkImages.Checkin; break;
                case WIPCActivityType.CHECKOUT: image = LoadedImages.EWorkImages.Checkout; break;
                case WIPCActivityType.DOWNLOAD: image = LoadedImages.EWorkImages.Download; break;
                case WIPCActivityType.PRINT: image = LoadedImages.EWorkImages.Print; break;
                case WIPCActivityType.WEBDOWNLOAD: image = LoadedImages.EWorkImages.Webdownload; break;
                default: image = LoadedImages.EWorkImages.Information; break;
            }
            pictureBoxIcon.Image = LoadedImages.GetImage(image);
        }
    }
}
