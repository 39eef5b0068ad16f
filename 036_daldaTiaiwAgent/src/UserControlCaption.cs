using System;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Caption bar of the agent window: logo, title, the configure button (opens the options menu)
    /// and the close button (hides the window).
    /// </summary>
    public class UserControlCaption : UserControl
    {
        protected PictureBox pictureBoxLogo;
        protected CustomLabel labelTitle;
        protected Button buttonConfigure;
        protected Button buttonClose;

        public event EventHandler ButtonCloseClicked;
        public event EventHandler ButtonConfigureClicked;

        public UserControlCaption()
        {
            pictureBoxLogo = new PictureBox { Name = "pictureBoxLogo", Location = new Point(8, 8), Size = new Size(24, 24), SizeMode = PictureBoxSizeMode.CenterImage };
            labelTitle = new CustomLabel { Name = "labelTitle", Location = new Point(38, 8), Size = new Size(240, 24), TextAlign = ContentAlignment.MiddleLeft, Text = LocalizableResources.IDS_WORKAGENT };
            buttonConfigure = new Button { Name = "buttonConfigure", Size = new Size(28, 28), Location = new Point(292, 6), FlatStyle = FlatStyle.Flat, AccessibleName = "Options", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            buttonClose = new Button { Name = "buttonClose", Size = new Size(28, 28), Location = new Point(324, 6), FlatStyle = FlatStyle.Flat, AccessibleName = "Close", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            buttonConfigure.FlatAppearance.BorderSize = 0;
            buttonClose.FlatAppearance.BorderSize = 0;
            SuspendLayout();
            BackColor = Color.White;
            Size = new Size(360, 40);
            Controls.Add(pictureBoxLogo);
            Controls.Add(labelTitle);
            Controls.Add(buttonConfigure);
            Controls.Add(buttonClose);
            ResumeLayout(false);
            buttonClose.Click += (s, e) => ButtonCloseClicked?.Invoke(this, e);
            buttonConfigure.Click += (s, e) => ButtonConfigureClicked?.Invoke(this, e);
            Load += (s, e) =>
            {
                pictureBoxLogo.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.LogoWork);
                buttonConfigure.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Configure);
                buttonClose.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Close);
            };
        }
    }
}
