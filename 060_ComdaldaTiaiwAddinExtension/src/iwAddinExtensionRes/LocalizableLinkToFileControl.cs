// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>One link of the links pane: icons, name, state, progress and the menus of a work, classic and native link.</summary>
    public class LocalizableLinkToFileControl : UserControl
    {
        private IContainer components;
        protected PictureBox pictureBoxExtension;
        protected PictureBox pictureBoxBlueDot;
        protected PictureBox pictureBoxCheckedout;
        protected Label labelDisplayName;
        protected Label labelAdditionalInfo;
        protected PictureBox pictureBoxState;
        protected Button buttonMenu;
        protected ProgressBar progressBarLoading;
        protected ContextMenuStrip contextMenuStripWork;
        protected ToolStripMenuItem updateLinkToolStripMenuItem;
        protected ToolStripMenuItem breakLinkToolStripMenuItem;
        protected ToolStripMenuItem changeSourceToolStripMenuItem;
        protected ToolStripMenuItem previewToolStripMenuItem;
        protected ToolStripMenuItem propertiesToolStripMenuItem;
        protected ToolStripMenuItem timelineToolStripMenuItem;
        protected ToolStripMenuItem openLinkToolStripMenuItem;
        protected ToolStripMenuItem viewLinkToolStripMenuItem;
        protected ToolStripMenuItem gotoContentToolStripMenuItem;
        protected ContextMenuStrip contextMenuStripClassic;
        protected ToolStripMenuItem classicConvertToolStripMenuItem;
        protected ToolStripMenuItem classicUpdateLinkToolStripMenuItem;
        protected ToolStripMenuItem classicBreakLinkToolStripMenuItem;
        protected ToolStripMenuItem classicChangeSourceToolStripMenuItem;
        protected ToolStripMenuItem classicPreviewToolStripMenuItem;
        protected ToolStripMenuItem classicPropertiesToolStripMenuItem;
        protected ToolStripMenuItem classicTimelineToolStripMenuItem;
        protected ToolStripMenuItem classicOpenLinkToolStripMenuItem;
        protected ToolStripMenuItem classicViewLinkToolStripMenuItem;
        protected ToolStripMenuItem classicGotoContentToolStripMenuItem;
        protected ContextMenuStrip contextMenuStripNative;
        protected ToolStripMenuItem nativeSaveTodaldaTiaToolStripMenuItem;
        protected ToolStripMenuItem nativeChangeSourceToolStripMenuItem;
        protected ToolStripMenuItem nativeBreakLinkToolStripMenuItem;
        protected ToolStripMenuItem nativeGotoContentToolStripMenuItem;

        public LocalizableLinkToFileControl()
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
            pictureBoxExtension = new PictureBox();
            pictureBoxBlueDot = new PictureBox();
            pictureBoxCheckedout = new PictureBox();
            labelDisplayName = new Label();
            labelAdditionalInfo = new Label();
            pictureBoxState = new PictureBox();
            buttonMenu = new Button();
            progressBarLoading = new ProgressBar();
            contextMenuStripWork = new ContextMenuStrip(components);
            updateLinkToolStripMenuItem = new ToolStripMenuItem();
            breakLinkToolStripMenuItem = new ToolStripMenuItem();
            changeSourceToolStripMenuItem = new ToolStripMenuItem();
            previewToolStripMenuItem = new ToolStripMenuItem();
            propertiesToolStripMenuItem = new ToolStripMenuItem();
            timelineToolStripMenuItem = new ToolStripMenuItem();
            openLinkToolStripMenuItem = new ToolStripMenuItem();
            viewLinkToolStripMenuItem = new ToolStripMenuItem();
            gotoContentToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStripClassic = new ContextMenuStrip(components);
            classicConvertToolStripMenuItem = new ToolStripMenuItem();
            classicUpdateLinkToolStripMenuItem = new ToolStripMenuItem();
            classicBreakLinkToolStripMenuItem = new ToolStripMenuItem();
            classicChangeSourceToolStripMenuItem = new ToolStripMenuItem();
            classicPreviewToolStripMenuItem = new ToolStripMenuItem();
            classicPropertiesToolStripMenuItem = new ToolStripMenuItem();
            classicTimelineToolStripMenuItem = new ToolStripMenuItem();
            classicOpenLinkToolStripMenuItem = new ToolStripMenuItem();
            classicViewLinkToolStripMenuItem = new ToolStripMenuItem();
            classicGotoContentToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStripNative = new ContextMenuStrip(components);
            nativeSaveTodaldaTiaToolStripMenuItem = new ToolStripMenuItem();
            nativeChangeSourceToolStripMenuItem = new ToolStripMenuItem();
            nativeBreakLinkToolStripMenuItem = new ToolStripMenuItem();
            nativeGotoContentToolStripMenuItem = new ToolStripMenuItem();
            SuspendLayout();
            pictureBoxExtension.Name = "pictureBoxExtension";
            pictureBoxExtension.Location = new Point(4, 8);
            pictureBoxExtension.Size = new Size(16, 16);
            pictureBoxExtension.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBoxExtension);
            pictureBoxBlueDot.Name = "pictureBoxBlueDot";
            pictureBoxBlueDot.Location = new Point(22, 8);
            pictureBoxBlueDot.Size = new Size(8, 8);
            pictureBoxBlueDot.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBoxBlueDot);
            pictureBoxCheckedout.Name = "pictureBoxCheckedout";
            pictureBoxCheckedout.Location = new Point(22, 20);
            pictureBoxCheckedout.Size = new Size(16, 16);
            pictureBoxCheckedout.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBoxCheckedout);
            labelDisplayName.Name = "labelDisplayName";
            labelDisplayName.Location = new Point(42, 4);
            labelDisplayName.Size = new Size(210, 18);
            Controls.Add(labelDisplayName);
            labelAdditionalInfo.Name = "labelAdditionalInfo";
            labelAdditionalInfo.Location = new Point(42, 24);
            labelAdditionalInfo.Size = new Size(210, 18);
            Controls.Add(labelAdditionalInfo);
            pictureBoxState.Name = "pictureBoxState";
            pictureBoxState.Location = new Point(254, 8);
            pictureBoxState.Size = new Size(16, 16);
            pictureBoxState.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(pictureBoxState);
            buttonMenu.Name = "buttonMenu";
            buttonMenu.Location = new Point(274, 6);
            buttonMenu.Size = new Size(22, 22);
            Controls.Add(buttonMenu);
            progressBarLoading.Name = "progressBarLoading";
            progressBarLoading.Location = new Point(42, 42);
            progressBarLoading.Size = new Size(210, 4);
            progressBarLoading.Visible = false;
            Controls.Add(progressBarLoading);
            contextMenuStripWork.Name = "contextMenuStripWork";
            updateLinkToolStripMenuItem.Name = "updateLinkToolStripMenuItem";
            updateLinkToolStripMenuItem.Text = "Update link";
            contextMenuStripWork.Items.Add(updateLinkToolStripMenuItem);
            breakLinkToolStripMenuItem.Name = "breakLinkToolStripMenuItem";
            breakLinkToolStripMenuItem.Text = "Break link";
            contextMenuStripWork.Items.Add(breakLinkToolStripMenuItem);
            changeSourceToolStripMenuItem.Name = "changeSourceToolStripMenuItem";
            changeSourceToolStripMenuItem.Text = "Change source";
            contextMenuStripWork.Items.Add(changeSourceToolStripMenuItem);
            previewToolStripMenuItem.Name = "previewToolStripMenuItem";
            previewToolStripMenuItem.Text = "Preview";
            contextMenuStripWork.Items.Add(previewToolStripMenuItem);
            propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            propertiesToolStripMenuItem.Text = "Properties";
            contextMenuStripWork.Items.Add(propertiesToolStripMenuItem);
            timelineToolStripMenuItem.Name = "timelineToolStripMenuItem";
            timelineToolStripMenuItem.Text = "Timeline";
            contextMenuStripWork.Items.Add(timelineToolStripMenuItem);
            openLinkToolStripMenuItem.Name = "openLinkToolStripMenuItem";
            openLinkToolStripMenuItem.Text = "Open link";
            contextMenuStripWork.Items.Add(openLinkToolStripMenuItem);
            viewLinkToolStripMenuItem.Name = "viewLinkToolStripMenuItem";
            viewLinkToolStripMenuItem.Text = "View link";
            contextMenuStripWork.Items.Add(viewLinkToolStripMenuItem);
            gotoContentToolStripMenuItem.Name = "gotoContentToolStripMenuItem";
            gotoContentToolStripMenuItem.Text = "Go to content";
            contextMenuStripWork.Items.Add(gotoContentToolStripMenuItem);
            contextMenuStripClassic.Name = "contextMenuStripClassic";
            classicConvertToolStripMenuItem.Name = "classicConvertToolStripMenuItem";
            classicConvertToolStripMenuItem.Text = "Convert";
            contextMenuStripClassic.Items.Add(classicConvertToolStripMenuItem);
            classicUpdateLinkToolStripMenuItem.Name = "classicUpdateLinkToolStripMenuItem";
            classicUpdateLinkToolStripMenuItem.Text = "Update link";
            contextMenuStripClassic.Items.Add(classicUpdateLinkToolStripMenuItem);
            classicBreakLinkToolStripMenuItem.Name = "classicBreakLinkToolStripMenuItem";
            classicBreakLinkToolStripMenuItem.Text = "Break link";
            contextMenuStripClassic.Items.Add(classicBreakLinkToolStripMenuItem);
            classicChangeSourceToolStripMenuItem.Name = "classicChangeSourceToolStripMenuItem";
            classicChangeSourceToolStripMenuItem.Text = "Change source";
            contextMenuStripClassic.Items.Add(classicChangeSourceToolStripMenuItem);
            classicPreviewToolStripMenuItem.Name = "classicPreviewToolStripMenuItem";
            classicPreviewToolStripMenuItem.Text = "Preview";
            contextMenuStripClassic.Items.Add(classicPreviewToolStripMenuItem);
            classicPropertiesToolStripMenuItem.Name = "classicPropertiesToolStripMenuItem";
            classicPropertiesToolStripMenuItem.Text = "Properties";
            contextMenuStripClassic.Items.Add(classicPropertiesToolStripMenuItem);
            classicTimelineToolStripMenuItem.Name = "classicTimelineToolStripMenuItem";
            classicTimelineToolStripMenuItem.Text = "Timeline";
            contextMenuStripClassic.Items.Add(classicTimelineToolStripMenuItem);
            classicOpenLinkToolStripMenuItem.Name = "classicOpenLinkToolStripMenuItem";
            classicOpenLinkToolStripMenuItem.Text = "Open link";
            contextMenuStripClassic.Items.Add(classicOpenLinkToolStripMenuItem);
            classicViewLinkToolStripMenuItem.Name = "classicViewLinkToolStripMenuItem";
            classicViewLinkToolStripMenuItem.Text = "View link";
            contextMenuStripClassic.Items.Add(classicViewLinkToolStripMenuItem);
            classicGotoContentToolStripMenuItem.Name = "classicGotoContentToolStripMenuItem";
            classicGotoContentToolStripMenuItem.Text = "Go to content";
            contextMenuStripClassic.Items.Add(classicGotoContentToolStripMenuItem);
            contextMenuStripNative.Name = "contextMenuStripNative";
            nativeSaveTodaldaTiaToolStripMenuItem.Name = "nativeSaveTodaldaTiaToolStripMenuItem";
            nativeSaveTodaldaTiaToolStripMenuItem.Text = "Save to daldaTia";
            contextMenuStripNative.Items.Add(nativeSaveTodaldaTiaToolStripMenuItem);
            nativeChangeSourceToolStripMenuItem.Name = "nativeChangeSourceToolStripMenuItem";
            nativeChangeSourceToolStripMenuItem.Text = "Change source";
            contextMenuStripNative.Items.Add(nativeChangeSourceToolStripMenuItem);
            nativeBreakLinkToolStripMenuItem.Name = "nativeBreakLinkToolStripMenuItem";
            nativeBreakLinkToolStripMenuItem.Text = "Break link";
            contextMenuStripNative.Items.Add(nativeBreakLinkToolStripMenuItem);
            nativeGotoContentToolStripMenuItem.Name = "nativeGotoContentToolStripMenuItem";
            nativeGotoContentToolStripMenuItem.Text = "Go to content";
            contextMenuStripNative.Items.Add(nativeGotoContentToolStripMenuItem);
            Name = "LocalizableLinkToFileControl";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(300, 48);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
