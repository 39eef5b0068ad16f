using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the update settings page: title bar with a back picture, the channel list and the
    /// automatic download option with its explanation.
    /// </summary>
    public class LocalizableUserControlUpdateSettings : UserControl
    {
        protected Panel panelTitle;
        protected CustomPictureBox pictureBoxBack;
        protected CustomLabel labelTitle;
        protected CustomLabel labelVersion;
        protected ComboBox comboBoxChannels;
        protected CheckBox checkBoxAutodownload;
        protected CustomLabel labelAutomaticallyDownloadInstall;
        protected RichTextBox richTextBoxAutoDownloadMessage;

        public LocalizableUserControlUpdateSettings()
        {
            pictureBoxBack = new CustomPictureBox { Name = "pictureBoxBack", Location = new Point(8, 8), Size = new Size(24, 24), SizeMode = PictureBoxSizeMode.CenterImage, Cursor = Cursors.Hand, TabStop = true, AccessibleName = Common.Properties.LocalizableResources.Back };
            labelTitle = new CustomLabel { Name = "labelTitle", Location = new Point(40, 8), Size = new Size(300, 24), TextAlign = ContentAlignment.MiddleLeft };
            panelTitle = new Panel { Name = "panelTitle", Dock = DockStyle.Top, Height = 40, BackColor = Color.FromArgb(224, 224, 224) };
            panelTitle.Controls.Add(pictureBoxBack);
            panelTitle.Controls.Add(labelTitle);
            labelVersion = new CustomLabel { Name = "labelVersion", Location = new Point(16, 56), Size = new Size(320, 18) };
            comboBoxChannels = new ComboBox { Name = "comboBoxChannels", Location = new Point(16, 78), Size = new Size(320, 24), DropDownStyle = ComboBoxStyle.DropDownList };
            checkBoxAutodownload = new CheckBox { Name = "checkBoxAutodownload", Location = new Point(16, 116), Size = new Size(20, 20) };
            labelAutomaticallyDownloadInstall = new CustomLabel { Name = "labelAutomaticallyDownloadInstall", Location = new Point(40, 116), Size = new Size(296, 20) };
            richTextBoxAutoDownloadMessage = new RichTextBox { Name = "richTextBoxAutoDownloadMessage", Location = new Point(40, 140), Size = new Size(296, 80), BorderStyle = BorderStyle.None, ReadOnly = true, BackColor = Color.White };
            SuspendLayout();
            BackColor = Color.White;
            Size = new Size(360, 420);
            Name = "LocalizableUserControlUpdateSettings";
            Controls.Add(labelVersion);
            Controls.Add(comboBoxChannels);
            Controls.Add(checkBoxAutodownload);
            Controls.Add(labelAutomaticallyDownloadInstall);
            Controls.Add(richTextBoxAutoDownloadMessage);
            Controls.Add(panelTitle);
            ResumeLayout(false);
        }
    }
}
