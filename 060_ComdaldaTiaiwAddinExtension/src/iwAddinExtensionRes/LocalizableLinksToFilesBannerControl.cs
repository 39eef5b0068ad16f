// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>The banner that tells the document holds links to files, with open and help.</summary>
    public class LocalizableLinksToFilesBannerControl : UserControl
    {
        private IContainer components;
        protected PictureBox pictureBoxLink;
        protected Label labelLinkInfo;
        protected Button buttonClose;
        protected Button buttonOpen;
        protected LinkLabel linkLabelHelp;

        public LocalizableLinksToFilesBannerControl()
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
            pictureBoxLink = new PictureBox();
            labelLinkInfo = new Label();
            buttonClose = new Button();
            buttonOpen = new Button();
            linkLabelHelp = new LinkLabel();
            SuspendLayout();
            pictureBoxLink.Name = "pictureBoxLink";
            pictureBoxLink.Location = new Point(8, 8);
            pictureBoxLink.Size = new Size(16, 16);
            pictureBoxLink.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBoxLink);
            labelLinkInfo.Name = "labelLinkInfo";
            labelLinkInfo.Location = new Point(30, 6);
            labelLinkInfo.Size = new Size(240, 34);
            Controls.Add(labelLinkInfo);
            buttonClose.Name = "buttonClose";
            buttonClose.Location = new Point(274, 4);
            buttonClose.Size = new Size(22, 22);
            Controls.Add(buttonClose);
            buttonOpen.Name = "buttonOpen";
            buttonOpen.Location = new Point(30, 40);
            buttonOpen.Size = new Size(120, 22);
            buttonOpen.Text = "Show links";
            Controls.Add(buttonOpen);
            linkLabelHelp.Name = "linkLabelHelp";
            linkLabelHelp.Location = new Point(160, 44);
            linkLabelHelp.Size = new Size(120, 18);
            linkLabelHelp.Text = "Learn more";
            Controls.Add(linkLabelHelp);
            Name = "LocalizableLinksToFilesBannerControl";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(300, 64);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
