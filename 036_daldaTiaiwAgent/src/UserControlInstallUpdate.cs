using System;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Banner over the status list while an update is available: the message, a what-is-new link
    /// and the Install button.
    /// </summary>
    public class UserControlInstallUpdate : UserControl
    {
        protected PictureBox pictureBoxStatus;
        protected CustomLabel labelUpdate;
        protected LinkLabel linkLabelInfo;
        protected Button buttonInstall;

        public event EventHandler ButtonInstallClicked;
        public event EventHandler WhatIsNewClicked;

        public UserControlInstallUpdate()
        {
            pictureBoxStatus = new PictureBox { Name = "pictureBoxStatus", Location = new Point(10, 12), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdate = new CustomLabel { Name = "labelUpdate", Location = new Point(34, 6), Size = new Size(220, 18), Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_UPDATEAVAILABLE };
            linkLabelInfo = new LinkLabel { Name = "linkLabelInfo", Location = new Point(34, 26), Size = new Size(220, 18), Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_LABELINFO };
            buttonInstall = new Button { Name = "buttonInstall", Location = new Point(262, 10), Size = new Size(86, 26), Text = LocalizableResources.IWAGENTRES_LOCALIZABLEUSERCONTROLINSTALLUPDATE_BUTTONINSTALL, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            SuspendLayout();
            BackColor = Color.FromArgb(226, 240, 249);
            Size = new Size(360, 48);
            Controls.Add(pictureBoxStatus);
            Controls.Add(labelUpdate);
            Controls.Add(linkLabelInfo);
            Controls.Add(buttonInstall);
            ResumeLayout(false);
            buttonInstall.Click += (s, e) => ButtonInstallClicked?.Invoke(this, e);
            linkLabelInfo.LinkClicked += (s, e) => WhatIsNewClicked?.Invoke(this, e);
            Load += (s, e) => pictureBoxStatus.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.UpdateAvailable);
        }
    }
}
