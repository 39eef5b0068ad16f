using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of one result block of the status list: the main panel (icon and text), the detail
    /// links below it and the more/less toggle at the bottom.
    /// </summary>
    public class LocalizableUserControlResult : UserControl
    {
        protected Panel panelMain;
        protected PictureBox pictureBoxIcon;
        protected CustomLabel labelText;
        protected FlowLayoutPanel panelDetails;
        protected Panel panelToggleViewAll;
        protected Button buttonViewAll;

        public LocalizableUserControlResult()
        {
            pictureBoxIcon = new PictureBox { Name = "pictureBoxIcon", Location = new Point(10, 12), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.CenterImage };
            labelText = new CustomLabel { Name = "labelText", Location = new Point(34, 10), Size = new Size(290, 20) };
            panelMain = new Panel { Name = "panelMain", Dock = DockStyle.Top, Height = 40 };
            panelMain.Controls.Add(pictureBoxIcon);
            panelMain.Controls.Add(labelText);
            panelDetails = new FlowLayoutPanel { Name = "panelDetails", Dock = DockStyle.Top, Height = 66, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            buttonViewAll = new Button { Name = "buttonViewAll", Location = new Point(30, 2), Size = new Size(180, 22), FlatStyle = FlatStyle.Flat, TextImageRelation = TextImageRelation.TextBeforeImage, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(59, 105, 242) };
            buttonViewAll.FlatAppearance.BorderSize = 0;
            panelToggleViewAll = new Panel { Name = "panelToggleViewAll", Dock = DockStyle.Top, Height = 26 };
            panelToggleViewAll.Controls.Add(buttonViewAll);
            SuspendLayout();
            BackColor = Color.White;
            Size = new Size(330, 40);
            Margin = new Padding(3, 3, 3, 6);
            Name = "LocalizableUserControlResult";
            // docked Top: the last added stands highest
            Controls.Add(panelToggleViewAll);
            Controls.Add(panelDetails);
            Controls.Add(panelMain);
            ResumeLayout(false);
        }
    }
}
