/*
 * Shows one attachment as a row with a file icon, a file-name link, a size label, a status cell
 * and a menu button whose menu offers Copy link and Remove. The status cell can show one of four
 * views: a progress bar, an uploaded label, a failed message with a Try again link, or a pending
 * label. Progress, Uploaded, Failed and Pending each show one of these views and hide the other
 * three. Only Uploaded turns on the file-name link and the Copy link item; the constructor and the
 * other three states turn them off. Clicks on the menu items and links are raised as events that
 * carry the control's Key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Utilities;
using iwSecureSend.Properties;

namespace iwSecureSend
{
    public class LocalizableSecureSendItemControl : UserControl
    {
        private IContainer components;
        private PictureBox pictureBoxFileIcon;
        private TableLayoutPanel tableLayoutPanelMain;
        private Label labelFileSize;
        private ContextMenuStrip contextMenuSecureSend;
        private ToolStripMenuItem toolStripMenuItemCopyLink;
        private ToolStripMenuItem toolStripMenuItemRemove;
        private BlueBoxBar blueBoxBar;
        private Panel panelUploaded;
        private Label labelUploaded;
        private FlowLayoutPanel panelFail;
        private Label labelFailedToUpload;
        private Panel panelPending;
        private Label labelPending;
        private Panel panelStripe;
        private CustomLinkLabel linkLabelTryAgain;
        private CustomLinkLabel linklabelFileName;
        private CustomButton buttonKebab;

        public LocalizableSecureSendItemControl()
        {
            // The colours are set after the designer code runs, so they replace the designer
            // values, such as the file size colour Color.FromArgb(102, 0, 0, 0).
            FormUtils.InitializeComponent(Resources.Culture, InitializeComponent);

            this.linklabelFileName.ForeColor = ColorConstants.PrimaryText;
            this.labelFileSize.ForeColor = ColorConstants.SecondaryText;
            this.labelUploaded.ForeColor = ColorConstants.UploadedGreen;
            this.labelFailedToUpload.ForeColor = ColorConstants.FailedRed;
            this.labelPending.ForeColor = ColorConstants.SecondaryText;
            this.panelStripe.BackColor = ColorConstants.SecondaryText;

            // The menu icons are built at the system small-icon size, and the image scaling below
            // is set to the same size, which replaces the designer's 24 by 24.
            this.toolStripMenuItemCopyLink.Image = new Icon(Resources.ICON_COPY_LINK, SystemInformation.SmallIconSize).ToBitmap();
            this.toolStripMenuItemRemove.Image = new Icon(Resources.ICON_CLOSE, SystemInformation.SmallIconSize).ToBitmap();

            this.contextMenuSecureSend.ImageScalingSize = SystemInformation.SmallIconSize;

            // The control starts with the file link and Copy link turned off until Uploaded is
            // called.
            IndicateFileNotUploaded();
        }

        /// <summary>
        /// Each of these events is raised with this control as sender and its Key as the argument.
        /// </summary>
        public event RemoveAttachmentMenuEvent RemoveAttachment;

        public event CopyLinkMenuEvent CopyLink;

        public event TryAgainLinkEvent TryAgain;

        public event FileLabelClickedEvent FileClicked;

        protected string FileName
        {
            set { linklabelFileName.Text = value; }
            get { return linklabelFileName.Text; }
        }

        /// <summary>
        /// Shows the progress bar in the status cell and passes the value to it. The links are
        /// turned off again here, so calling this after Uploaded turns them off.
        /// </summary>
        protected void Progress(int value)
        {
            blueBoxBar.Visible = true;
            panelUploaded.Visible = false;
            panelFail.Visible = false;
            panelPending.Visible = false;
            blueBoxBar.Value(value);
            IndicateFileNotUploaded();
        }

        /// <summary>
        /// The key is kept in the control's Name. The designer sets Name to the class name, so Key
        /// holds that value until it is assigned.
        /// </summary>
        protected string Key
        {
            set { this.Name = value; }
            get { return this.Name; }
        }

        protected void FileSize(string value)
        {
            labelFileSize.Text = value;
        }

        /// <summary>
        /// Point (0, Height) is the button's bottom-left corner in its own coordinates. After
        /// converting it to screen coordinates, the menu opens just below the button.
        /// </summary>
        private void buttonKebab_Click(object sender, EventArgs e)
        {
            Control pressedButton = (Control)sender;
            Point pointToWindow = new Point(0, pressedButton.Height);
            pointToWindow = pressedButton.PointToScreen(pointToWindow);
            this.contextMenuSecureSend.Show(pointToWindow);
        }

        private void toolStripMenuItemRemove_Click(object sender, EventArgs e)
        {
            RemoveAttachment.Invoke(this, Key);
        }

        /// <summary>
        /// This is the only state that turns on the file-name link and Copy link.
        /// </summary>
        public void Uploaded()
        {
            blueBoxBar.Visible = false;
            panelUploaded.Visible = true;
            panelFail.Visible = false;
            panelPending.Visible = false;
            IndicateFileUploaded();
        }

        /// <summary>
        /// Shows panelFail, which holds the failure text and the Try again link that raises
        /// TryAgain.
        /// </summary>
        public void Failed()
        {
            blueBoxBar.Visible = false;
            panelUploaded.Visible = false;
            panelFail.Visible = true;
            panelPending.Visible = false;
            IndicateFileNotUploaded();
        }

        public void Pending()
        {
            blueBoxBar.Visible = false;
            panelUploaded.Visible = false;
            panelFail.Visible = false;
            panelPending.Visible = true;
            IndicateFileNotUploaded();
        }

        private void IndicateFileUploaded()
        {
            EnableFileLink();
            EnableCopyLink();
        }

        private void IndicateFileNotUploaded()
        {
            DisableFileLink();
            DisableCopyLink();
        }

        private void EnableFileLink()
        {
            linklabelFileName.Enabled = true;
        }

        /// <summary>
        /// A disabled link label is drawn in another colour, so the colour is set back by hand.
        /// </summary>
        private void DisableFileLink()
        {
            linklabelFileName.Enabled = false;
            // A disabled link label is drawn in another colour, so the colour is set back manually.
            linklabelFileName.ForeColor = ColorConstants.PrimaryText;
        }

        private void EnableCopyLink()
        {
            toolStripMenuItemCopyLink.Enabled = true;
        }

        private void DisableCopyLink()
        {
            toolStripMenuItemCopyLink.Enabled = false;
        }

        /// <summary>
        /// The bitmap is created from the icon's native handle.
        /// </summary>
        protected void FileIcon(Icon value)
        {
            pictureBoxFileIcon.Image = Bitmap.FromHicon(value.Handle);
        }

        private void linkLabelTryAgain_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TryAgain.Invoke(this, Key);
        }

        private void linklabelFileName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FileClicked?.Invoke(this, Key);
        }

        private void toolStripMenuItemCopyLink_Click(object sender, EventArgs e)
        {
            CopyLink?.Invoke(this, Key);
        }

        /// <summary>
        /// When the Try again link gets focus, its accessible name is built from the file name,
        /// size, failure text and link text. Clients are then told the name changed, so the whole
        /// row is read out together.
        /// </summary>
        private void LinkLabelTryAgain_Enter(object sender, EventArgs e)
        {
            linkLabelTryAgain.AccessibleName = linklabelFileName.Text + " " +
                                               labelFileSize.Text + " " +
                                               labelFailedToUpload.Text + " " +
                                               linkLabelTryAgain.Text + " ";
            if (linkLabelTryAgain.AccessibilityObject is Control.ControlAccessibleObject control)
            {
                control.NotifyClients(AccessibleEvents.NameChange);
            }
        }

        /// <summary>
        /// The file-name link's accessible name is built from the name, size and uploaded text,
        /// then announced as a name change.
        /// </summary>
        private void LinklabelFileName_Enter(object sender, EventArgs e)
        {

            linklabelFileName.AccessibleName = linklabelFileName.Text + " " +
                                               labelFileSize.Text + " " +
                                               labelUploaded.Text;
            if (linklabelFileName.AccessibilityObject is Control.ControlAccessibleObject control)
            {
                control.NotifyClients(AccessibleEvents.NameChange);
            }
        }

        /// <summary>
        /// components owns the context menu, so disposing it also disposes the menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All four status views are placed in table cell (2, 1), and their Visible flags decide
        /// which one shows. Layout stays suspended until every child is set up.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizableSecureSendItemControl));
            this.contextMenuSecureSend = new ContextMenuStrip(this.components);
            this.toolStripMenuItemCopyLink = new ToolStripMenuItem();
            this.toolStripMenuItemRemove = new ToolStripMenuItem();
            this.tableLayoutPanelMain = new TableLayoutPanel();
            this.pictureBoxFileIcon = new PictureBox();
            this.labelFileSize = new Label();
            this.blueBoxBar = new BlueBoxBar();
            this.panelUploaded = new Panel();
            this.labelUploaded = new Label();
            this.panelFail = new FlowLayoutPanel();
            this.linkLabelTryAgain = new CustomLinkLabel();
            this.labelFailedToUpload = new Label();
            this.panelPending = new Panel();
            this.labelPending = new Label();
            this.linklabelFileName = new CustomLinkLabel();
            this.panelStripe = new Panel();
            this.buttonKebab = new CustomButton();
            this.contextMenuSecureSend.SuspendLayout();
            this.tableLayoutPanelMain.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxFileIcon).BeginInit();
            this.panelUploaded.SuspendLayout();
            this.panelFail.SuspendLayout();
            this.panelPending.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuSecureSend
            // 
            this.contextMenuSecureSend.DropShadowEnabled = false;
            this.contextMenuSecureSend.ImageScalingSize = new Size(24, 24);
            this.contextMenuSecureSend.Items.AddRange(new ToolStripItem[] {
                this.toolStripMenuItemCopyLink,
                this.toolStripMenuItemRemove});
            this.contextMenuSecureSend.Name = "contextMenuSecureSend";
            resources.ApplyResources(this.contextMenuSecureSend, "contextMenuSecureSend");
            // 
            // toolStripMenuItemCopyLink
            // 
            this.toolStripMenuItemCopyLink.Name = "toolStripMenuItemCopyLink";
            resources.ApplyResources(this.toolStripMenuItemCopyLink, "toolStripMenuItemCopyLink");
            this.toolStripMenuItemCopyLink.Click += new EventHandler(this.toolStripMenuItemCopyLink_Click);
            // 
            // toolStripMenuItemRemove
            // 
            this.toolStripMenuItemRemove.Name = "toolStripMenuItemRemove";
            resources.ApplyResources(this.toolStripMenuItemRemove, "toolStripMenuItemRemove");
            this.toolStripMenuItemRemove.Click += new EventHandler(this.toolStripMenuItemRemove_Click);
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.pictureBoxFileIcon, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.labelFileSize, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.blueBoxBar, 2, 1);
            this.tableLayoutPanelMain.Controls.Add(this.panelUploaded, 2, 1);
            this.tableLayoutPanelMain.Controls.Add(this.panelFail, 2, 1);
            this.tableLayoutPanelMain.Controls.Add(this.panelPending, 2, 1);
            this.tableLayoutPanelMain.Controls.Add(this.linklabelFileName, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.panelStripe, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.buttonKebab, 3, 0);
            this.tableLayoutPanelMain.ForeColor = SystemColors.HotTrack;
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // pictureBoxFileIcon
            // 
            resources.ApplyResources(this.pictureBoxFileIcon, "pictureBoxFileIcon");
            this.pictureBoxFileIcon.Name = "pictureBoxFileIcon";
            this.tableLayoutPanelMain.SetRowSpan(this.pictureBoxFileIcon, 2);
            this.pictureBoxFileIcon.TabStop = false;
            // 
            // labelFileSize
            // 
            resources.ApplyResources(this.labelFileSize, "labelFileSize");
            this.labelFileSize.ForeColor = Color.FromArgb(102, 0, 0, 0);
            this.labelFileSize.Name = "labelFileSize";
            // 
            // blueBoxBar
            // 
            resources.ApplyResources(this.blueBoxBar, "blueBoxBar");
            this.blueBoxBar.Name = "blueBoxBar";
            // 
            // panelUploaded
            // 
            this.panelUploaded.BackColor = SystemColors.Window;
            this.panelUploaded.Controls.Add(this.labelUploaded);
            resources.ApplyResources(this.panelUploaded, "panelUploaded");
            this.panelUploaded.Name = "panelUploaded";
            // 
            // labelUploaded
            // 
            resources.ApplyResources(this.labelUploaded, "labelUploaded");
            this.labelUploaded.BackColor = SystemColors.Window;
            this.labelUploaded.Name = "labelUploaded";
            // 
            // panelFail
            // 
            this.panelFail.Controls.Add(this.linkLabelTryAgain);
            this.panelFail.Controls.Add(this.labelFailedToUpload);
            resources.ApplyResources(this.panelFail, "panelFail");
            this.panelFail.Name = "panelFail";
            // 
            // linkLabelTryAgain
            // 
            resources.ApplyResources(this.linkLabelTryAgain, "linkLabelTryAgain");
            this.linkLabelTryAgain.Name = "linkLabelTryAgain";
            this.linkLabelTryAgain.TabStop = true;
            this.linkLabelTryAgain.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.linkLabelTryAgain.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelTryAgain_LinkClicked);
            this.linkLabelTryAgain.Enter += new EventHandler(this.LinkLabelTryAgain_Enter);
            // 
            // labelFailedToUpload
            // 
            resources.ApplyResources(this.labelFailedToUpload, "labelFailedToUpload");
            this.labelFailedToUpload.Name = "labelFailedToUpload";
            // 
            // panelPending
            // 
            this.panelPending.BackColor = SystemColors.Window;
            this.panelPending.Controls.Add(this.labelPending);
            resources.ApplyResources(this.panelPending, "panelPending");
            this.panelPending.Name = "panelPending";
            // 
            // labelPending
            // 
            resources.ApplyResources(this.labelPending, "labelPending");
            this.labelPending.Name = "labelPending";
            // 
            // linklabelFileName
            // 
            this.linklabelFileName.AutoEllipsis = true;
            resources.ApplyResources(this.linklabelFileName, "linklabelFileName");
            this.linklabelFileName.BackColor = SystemColors.Window;
            this.tableLayoutPanelMain.SetColumnSpan(this.linklabelFileName, 2);
            this.linklabelFileName.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linklabelFileName.Name = "linklabelFileName";
            this.linklabelFileName.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linklabelFileName_LinkClicked);
            this.linklabelFileName.Enter += new EventHandler(this.LinklabelFileName_Enter);
            // 
            // panelStripe
            // 
            resources.ApplyResources(this.panelStripe, "panelStripe");
            this.panelStripe.BackColor = Color.LightGray;
            this.tableLayoutPanelMain.SetColumnSpan(this.panelStripe, 4);
            this.panelStripe.Name = "panelStripe";
            // 
            // buttonKebab
            // 
            this.buttonKebab.AccessibleRole = AccessibleRole.ButtonMenu;
            resources.ApplyResources(this.buttonKebab, "buttonKebab");
            this.buttonKebab.FlatAppearance.BorderSize = 0;
            this.buttonKebab.Image = Resources.Kebab;
            this.buttonKebab.Name = "buttonKebab";
            this.buttonKebab.UseVisualStyleBackColor = true;
            this.buttonKebab.Click += new EventHandler(this.buttonKebab_Click);
            // 
            // LocalizableSecureSendItemControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ContextMenuStrip = this.contextMenuSecureSend;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "LocalizableSecureSendItemControl";
            this.contextMenuSecureSend.ResumeLayout(false);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            ((ISupportInitialize)this.pictureBoxFileIcon).EndInit();
            this.panelUploaded.ResumeLayout(false);
            this.panelUploaded.PerformLayout();
            this.panelFail.ResumeLayout(false);
            this.panelFail.PerformLayout();
            this.panelPending.ResumeLayout(false);
            this.panelPending.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// ShowFocusCues returns true so a focus rectangle is always drawn when the control has
        /// focus, even when Windows would hide keyboard cues.
        /// </summary>
        private class CustomLinkLabel : LinkLabel
        {
            protected override bool ShowFocusCues
            {
                get { return true; }
            }
        }

        private class CustomButton : Button
        {
            protected override bool ShowFocusCues
            {
                get { return true; }
            }
        }
    }
}
