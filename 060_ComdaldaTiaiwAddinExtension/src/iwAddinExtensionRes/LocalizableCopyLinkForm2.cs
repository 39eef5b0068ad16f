// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>The popup that tells a link was copied: icon, text and a close picture or button.</summary>
    public class LocalizableCopyLinkForm2 : Form
    {
        private IContainer components;
        protected PictureBox pictureBox;
        protected CustomLabel lblLinkInfo;
        protected PictureBox pbClose;
        protected Button btnClose;
        protected ToolTip lfToolTip;

        public LocalizableCopyLinkForm2()
        {
            FormUtils.InitializeComponent(LocalizableResources.Culture, InitializeComponent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            pictureBox = new PictureBox();
            lblLinkInfo = new CustomLabel();
            pbClose = new PictureBox();
            btnClose = new Button();
            lfToolTip = new ToolTip(components);
            SuspendLayout();
            pictureBox.Name = "pictureBox";
            pictureBox.Location = new Point(10, 12);
            pictureBox.Size = new Size(32, 32);
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBox);
            lblLinkInfo.Name = "lblLinkInfo";
            lblLinkInfo.Location = new Point(50, 12);
            lblLinkInfo.Size = new Size(262, 32);
            Controls.Add(lblLinkInfo);
            pbClose.Name = "pbClose";
            pbClose.Location = new Point(322, 6);
            pbClose.Size = new Size(20, 20);
            pbClose.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pbClose);
            btnClose.Name = "btnClose";
            btnClose.Location = new Point(318, 4);
            btnClose.Size = new Size(26, 26);
            Controls.Add(btnClose);
            Name = "LocalizableCopyLinkForm2";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(350, 56);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
