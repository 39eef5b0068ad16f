using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of the update-available page: a seven-row table (icon, title, what is new link, the
    /// count-down message, the update button, dismiss, update settings link).
    /// </summary>
    public class LocalizableUserControlUpdateAvailable : UserControl
    {
        protected TableLayoutPanel tableLayoutPanelTop;
        protected TableLayoutPanel tableLayoutPanelUpdateMessage;
        protected PictureBox pictureBoxUpdateAvailableInformation;
        protected PictureBox pictureBoxWarning;
        protected CustomLabel labelUpdate;
        protected CustomLabel labelInfo;
        protected CustomLabel labelUpdateAvailableMessage;
        protected CustomLabel labelDismiss;
        protected Button buttonUpdate;
        protected Panel panelButton;
        protected LinkLabel linkLabelUpdateSettings;

        public LocalizableUserControlUpdateAvailable()
        {
            pictureBoxUpdateAvailableInformation = new PictureBox { Name = "pictureBoxUpdateAvailableInformation", Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdate = new CustomLabel { Name = "labelUpdate", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(SystemFonts.DefaultFont.FontFamily, 11F, FontStyle.Bold) };
            labelInfo = new CustomLabel { Name = "labelInfo", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.FromArgb(59, 105, 242), Cursor = Cursors.Hand, TabStop = true };
            pictureBoxWarning = new PictureBox { Name = "pictureBoxWarning", Location = new Point(3, 3), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelUpdateAvailableMessage = new CustomLabel { Name = "labelUpdateAvailableMessage", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            tableLayoutPanelUpdateMessage = new TableLayoutPanel { Name = "tableLayoutPanelUpdateMessage", Dock = DockStyle.Top, Height = 40, ColumnCount = 2, RowCount = 1 };
            tableLayoutPanelUpdateMessage.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24F));
            tableLayoutPanelUpdateMessage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelUpdateMessage.Controls.Add(pictureBoxWarning, 0, 0);
            tableLayoutPanelUpdateMessage.Controls.Add(labelUpdateAvailableMessage, 1, 0);
            buttonUpdate = new Button { Name = "buttonUpdate", Size = new Size(180, 32), BackColor = Color.FromArgb(59, 105, 242), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            panelButton = new Panel { Name = "panelButton", Dock = DockStyle.Fill };
            panelButton.Controls.Add(buttonUpdate);
            labelDismiss = new CustomLabel { Name = "labelDismiss", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.FromArgb(59, 105, 242), Cursor = Cursors.Hand, TabStop = true };
            linkLabelUpdateSettings = new LinkLabel { Name = "linkLabelUpdateSettings", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            tableLayoutPanelTop = new TableLayoutPanel { Name = "tableLayoutPanelTop", Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 8 };
            tableLayoutPanelTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            foreach (var h in new float[] { 60F, 40F, 30F, 10F, 44F, 50F, 30F, 30F })
            {
                tableLayoutPanelTop.RowStyles.Add(new RowStyle(SizeType.Absolute, h));
            }
            tableLayoutPanelTop.Controls.Add(pictureBoxUpdateAvailableInformation, 0, 0);
            tableLayoutPanelTop.Controls.Add(labelUpdate, 0, 1);
            tableLayoutPanelTop.Controls.Add(labelInfo, 0, 2);
            tableLayoutPanelTop.Controls.Add(tableLayoutPanelUpdateMessage, 0, 4);
            tableLayoutPanelTop.Controls.Add(panelButton, 0, 5);
            tableLayoutPanelTop.Controls.Add(labelDismiss, 0, 6);
            tableLayoutPanelTop.Controls.Add(linkLabelUpdateSettings, 0, 7);
            SuspendLayout();
            BackColor = Color.White;
            Size = new Size(360, 420);
            Name = "LocalizableUserControlUpdateAvailable";
            Controls.Add(tableLayoutPanelTop);
            ResumeLayout(false);
        }
    }
}
