using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Layout of the offline documents pane: a banner with "Sync all" and a progress bar above
    /// four date groups (today, this week, last week, older), each a heading and an owner-drawn
    /// list, and the upload context menu (open, upload, delete, unlock) of the list items.
    /// </summary>
    public class LocalizableSyncOfflineControl : UserControl
    {
        private IContainer components;
        protected CustomLabel labelBanner;
        protected Button buttonSyncAll;
        protected ProgressBar progressBar1;
        protected Panel panelWork;
        protected Panel panelToday, panelThisWeek, panelLastWeek, panelOlder;
        protected Label labelToday, labelThisWeek, labelLastWeek, labelOlder;
        protected CustomListBox listBoxToday, listBoxThisWeek, listBoxLastWeek, listBoxOlder;
        protected ToolTip toolTipListItem;
        protected ContextMenuStrip contextMenuStripUpload;
        protected ToolStripMenuItem openToolStripMenuItem, uploadToolStripMenuItem, deleteToolStripMenuItem, unlockToolStripMenuItem;

        public LocalizableSyncOfflineControl()
        {
            components = new Container();
            SuspendLayout();
            toolTipListItem = new ToolTip(components);
            openToolStripMenuItem = new ToolStripMenuItem("Open") { Name = "openToolStripMenuItem" };
            uploadToolStripMenuItem = new ToolStripMenuItem("Upload") { Name = "uploadToolStripMenuItem" };
            deleteToolStripMenuItem = new ToolStripMenuItem("Delete") { Name = "deleteToolStripMenuItem" };
            unlockToolStripMenuItem = new ToolStripMenuItem("Unlock") { Name = "unlockToolStripMenuItem" };
            contextMenuStripUpload = new ContextMenuStrip(components) { Name = "contextMenuStripUpload" };
            contextMenuStripUpload.Items.AddRange(new ToolStripItem[] { openToolStripMenuItem, uploadToolStripMenuItem, deleteToolStripMenuItem, unlockToolStripMenuItem });

            panelWork = new Panel { Name = "panelWork", Dock = DockStyle.Fill, AutoScroll = true };
            Group("Older", out panelOlder, out labelOlder, out listBoxOlder);
            Group("Last week", out panelLastWeek, out labelLastWeek, out listBoxLastWeek);
            Group("This week", out panelThisWeek, out labelThisWeek, out listBoxThisWeek);
            Group("Today", out panelToday, out labelToday, out listBoxToday);

            labelBanner = new CustomLabel { Name = "labelBanner", Dock = DockStyle.Top, Height = 40, Padding = new Padding(6), TabIndex = 0 };
            buttonSyncAll = new Button { Name = "buttonSyncAll", Text = "Sync all", Dock = DockStyle.Top, Height = 28, TabIndex = 1 };
            progressBar1 = new ProgressBar { Name = "progressBar1", Dock = DockStyle.Top, Height = 8, Style = ProgressBarStyle.Marquee, Visible = false };
            Controls.Add(panelWork);
            Controls.Add(progressBar1);
            Controls.Add(buttonSyncAll);
            Controls.Add(labelBanner);
            Name = "WSyncOfflineControl";
            Size = new Size(320, 480);
            ResumeLayout(false);
        }

        private void Group(string title, out Panel panel, out Label label, out CustomListBox listBox)
        {
            label = new Label { Text = title, Dock = DockStyle.Top, Height = 22, Font = new Font(Font, FontStyle.Bold) };
            listBox = new CustomListBox { Dock = DockStyle.Top, DrawMode = DrawMode.OwnerDrawFixed, Height = 120, IntegralHeight = false, BorderStyle = BorderStyle.None, ContextMenuStrip = contextMenuStripUpload };
            panel = new Panel { Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            panel.Controls.Add(listBox);
            panel.Controls.Add(label);
            panelWork.Controls.Add(panel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }
    }
}
