// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>A category of the links pane: a banner (text and button) over the links.</summary>
    public class LocalizableCategorizedLinksToFilesControl : UserControl
    {
        private IContainer components;
        protected Panel panelBanner;
        protected Label labelBanner;
        protected Button buttonBanner;
        protected Panel panelLinks;

        public LocalizableCategorizedLinksToFilesControl()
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
            panelBanner = new Panel();
            labelBanner = new Label();
            buttonBanner = new Button();
            panelLinks = new Panel();
            SuspendLayout();
            panelBanner.Name = "panelBanner";
            panelBanner.Location = new Point(0, 0);
            panelBanner.Size = new Size(300, 40);
            panelBanner.Dock = DockStyle.Top;
            Controls.Add(panelBanner);
            labelBanner.Name = "labelBanner";
            labelBanner.Location = new Point(8, 4);
            labelBanner.Size = new Size(200, 32);
            panelBanner.Controls.Add(labelBanner);
            buttonBanner.Name = "buttonBanner";
            buttonBanner.Location = new Point(212, 8);
            buttonBanner.Size = new Size(84, 24);
            panelBanner.Controls.Add(buttonBanner);
            panelLinks.Name = "panelLinks";
            panelLinks.Location = new Point(0, 40);
            panelLinks.Size = new Size(300, 160);
            panelLinks.Dock = DockStyle.Fill;
            panelLinks.AutoScroll = true;
            Controls.Add(panelLinks);
            Name = "LocalizableCategorizedLinksToFilesControl";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(300, 200);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
