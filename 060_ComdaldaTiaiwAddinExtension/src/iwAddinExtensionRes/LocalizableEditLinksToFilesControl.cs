// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>The links-to-files task pane: insert link (with its drop-down menu), refresh, message and the links.</summary>
    public class LocalizableEditLinksToFilesControl : UserControl
    {
        private IContainer components;
        protected Button buttonInsertLink;
        protected Button buttonInsertLinkDropdown;
        protected Button buttonRefresh;
        protected PictureBox pictureBoxInfo;
        protected CustomLabel labelMessage;
        protected Panel panelLinks;
        protected Panel panelBlank;
        protected ContextMenuStrip contextMenuStripInsertLink;
        protected ToolStripMenuItem insertIconLinkToolStripMenuItem;
        protected ToolStripMenuItem insertLocalLinkToolStripMenuItem;
        protected ToolStripMenuItem insertLocalIconLinkToolStripMenuItem;

        public LocalizableEditLinksToFilesControl()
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
            buttonInsertLink = new Button();
            buttonInsertLinkDropdown = new Button();
            buttonRefresh = new Button();
            pictureBoxInfo = new PictureBox();
            labelMessage = new CustomLabel();
            panelLinks = new Panel();
            panelBlank = new Panel();
            contextMenuStripInsertLink = new ContextMenuStrip(components);
            insertIconLinkToolStripMenuItem = new ToolStripMenuItem();
            insertLocalLinkToolStripMenuItem = new ToolStripMenuItem();
            insertLocalIconLinkToolStripMenuItem = new ToolStripMenuItem();
            SuspendLayout();
            buttonInsertLink.Name = "buttonInsertLink";
            buttonInsertLink.Location = new Point(8, 8);
            buttonInsertLink.Size = new Size(120, 26);
            buttonInsertLink.Text = LocalizableResources.LABEL_INSERTLINK;
            Controls.Add(buttonInsertLink);
            buttonInsertLinkDropdown.Name = "buttonInsertLinkDropdown";
            buttonInsertLinkDropdown.Location = new Point(128, 8);
            buttonInsertLinkDropdown.Size = new Size(20, 26);
            Controls.Add(buttonInsertLinkDropdown);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Location = new Point(156, 8);
            buttonRefresh.Size = new Size(26, 26);
            Controls.Add(buttonRefresh);
            pictureBoxInfo.Name = "pictureBoxInfo";
            pictureBoxInfo.Location = new Point(270, 12);
            pictureBoxInfo.Size = new Size(16, 16);
            pictureBoxInfo.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBoxInfo);
            labelMessage.Name = "labelMessage";
            labelMessage.Location = new Point(8, 40);
            labelMessage.Size = new Size(284, 34);
            Controls.Add(labelMessage);
            panelLinks.Name = "panelLinks";
            panelLinks.Location = new Point(0, 80);
            panelLinks.Size = new Size(300, 320);
            panelLinks.AutoScroll = true;
            panelLinks.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(panelLinks);
            panelBlank.Name = "panelBlank";
            panelBlank.Location = new Point(0, 80);
            panelBlank.Size = new Size(300, 320);
            panelBlank.Visible = false;
            Controls.Add(panelBlank);
            contextMenuStripInsertLink.Name = "contextMenuStripInsertLink";
            insertIconLinkToolStripMenuItem.Name = "insertIconLinkToolStripMenuItem";
            insertIconLinkToolStripMenuItem.Text = "Insert link as icon";
            contextMenuStripInsertLink.Items.Add(insertIconLinkToolStripMenuItem);
            insertLocalLinkToolStripMenuItem.Name = "insertLocalLinkToolStripMenuItem";
            insertLocalLinkToolStripMenuItem.Text = "Insert local link";
            contextMenuStripInsertLink.Items.Add(insertLocalLinkToolStripMenuItem);
            insertLocalIconLinkToolStripMenuItem.Name = "insertLocalIconLinkToolStripMenuItem";
            insertLocalIconLinkToolStripMenuItem.Text = "Insert local link as icon";
            contextMenuStripInsertLink.Items.Add(insertLocalIconLinkToolStripMenuItem);
            Name = "LocalizableEditLinksToFilesControl";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(300, 400);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
