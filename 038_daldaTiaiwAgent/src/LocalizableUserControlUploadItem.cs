using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Layout of one file row of a sync check-in block: file icon, the file name as a link (or a
    /// plain label when it can't be opened) and an action button opening the row's menu.
    /// </summary>
    public class LocalizableUserControlUploadItem : UserControl
    {
        protected PictureBox pictureBoxFile;
        protected LinkLabel linkLabelFile;
        protected CustomLabel labelFile;
        protected Button buttonAction;
        protected ContextMenuStrip contextMenuStripAction;
        protected ToolStripMenuItem toolStripMenuItemOpen;
        protected ToolStripMenuItem toolStripMenuItemUpload;
        protected ToolStripSeparator toolStripSeparatorUnlock;
        protected ToolStripMenuItem toolStripMenuItemDiscard;
        protected ToolStripMenuItem toolStripMenuItemUnlock;

        public LocalizableUserControlUploadItem()
        {
            pictureBoxFile = new PictureBox { Name = "pictureBoxFile", Location = new Point(4, 4), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.StretchImage };
            linkLabelFile = new LinkLabel { Name = "linkLabelFile", Location = new Point(26, 4), Size = new Size(250, 18), AutoSize = true };
            labelFile = new CustomLabel { Name = "labelFile", Location = new Point(26, 4), Size = new Size(250, 18), Visible = false };
            buttonAction = new Button { Name = "buttonAction", Location = new Point(292, 1), Size = new Size(24, 22), FlatStyle = FlatStyle.Flat, AccessibleName = "Actions", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            buttonAction.FlatAppearance.BorderSize = 0;
            toolStripMenuItemOpen = new ToolStripMenuItem { Name = "toolStripMenuItemOpen", Text = "Open" };
            toolStripMenuItemUpload = new ToolStripMenuItem { Name = "toolStripMenuItemUpload", Text = "Check in" };
            toolStripSeparatorUnlock = new ToolStripSeparator { Name = "toolStripSeparatorUnlock" };
            toolStripMenuItemDiscard = new ToolStripMenuItem { Name = "toolStripMenuItemDiscard", Text = "Discard changes" };
            toolStripMenuItemUnlock = new ToolStripMenuItem { Name = "toolStripMenuItemUnlock", Text = "Release" };
            contextMenuStripAction = new ContextMenuStrip { Name = "contextMenuStripAction" };
            contextMenuStripAction.Items.AddRange(new ToolStripItem[] { toolStripMenuItemOpen, toolStripMenuItemUpload, toolStripSeparatorUnlock, toolStripMenuItemDiscard, toolStripMenuItemUnlock });
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Size = new Size(320, 24);
            Name = "LocalizableUserControlUploadItem";
            Controls.Add(pictureBoxFile);
            Controls.Add(linkLabelFile);
            Controls.Add(labelFile);
            Controls.Add(buttonAction);
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                contextMenuStripAction.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
