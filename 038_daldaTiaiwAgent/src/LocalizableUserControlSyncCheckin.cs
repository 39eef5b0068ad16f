/*
 * Lays out a sync card made of a pale yellow main panel with an icon and text, a view-all strip, a
 * details flow panel, an upload-all strip and a reminder strip with dismiss and snooze buttons.
 * Resources size and place every part.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    public class LocalizableUserControlSyncCheckin : UserControl
    {
        private IContainer components = null;
        /// <summary>
        /// Default label.
        /// </summary>
        protected CustomLabel labelText;
        protected PictureBox pictureBoxIcon;
        protected Panel panelMain;
        protected Button buttonViewAll;
        protected Panel panelToggleViewAll;
        /// <summary>
        /// Has no children here, so content added later flows in the order it is added.
        /// </summary>
        protected FlowLayoutPanel panelDetails;
        protected Panel panelAction;
        protected Button buttonUploadAll;
        protected PictureBox pictureBoxDivider;
        protected Panel panelReminder;
        protected Button buttonDismiss;
        protected PictureBox pictureBox1;
        protected Button buttonSnooze;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalizableUserControlSyncCheckin()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Dispose control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The buttons share a light blue hover and pressed colour. The strips join Controls in a
        /// set order, which fixes their z-order and decides docking precedence whenever resources
        /// dock them.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableUserControlSyncCheckin));
            this.labelText = new CustomLabel();
            this.pictureBoxIcon = new PictureBox();
            this.panelMain = new Panel();
            this.buttonViewAll = new Button();
            this.panelToggleViewAll = new Panel();
            this.panelDetails = new FlowLayoutPanel();
            this.panelAction = new Panel();
            this.pictureBoxDivider = new PictureBox();
            this.buttonUploadAll = new Button();
            this.panelReminder = new Panel();
            this.buttonDismiss = new Button();
            this.pictureBox1 = new PictureBox();
            this.buttonSnooze = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.panelMain.SuspendLayout();
            this.panelToggleViewAll.SuspendLayout();
            this.panelAction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDivider)).BeginInit();
            this.panelReminder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelText
            // 
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.Name = "labelText";
            this.labelText.TabStop = true;
            // 
            // pictureBoxIcon
            // 
            resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.TabStop = false;
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.FromArgb(252, 247, 220);
            this.panelMain.Controls.Add(this.labelText);
            this.panelMain.Controls.Add(this.pictureBoxIcon);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // buttonViewAll
            // 
            this.buttonViewAll.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.buttonViewAll.FlatAppearance.BorderSize = 0;
            this.buttonViewAll.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonViewAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            resources.ApplyResources(this.buttonViewAll, "buttonViewAll");
            this.buttonViewAll.ForeColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonViewAll.Name = "buttonViewAll";
            this.buttonViewAll.UseVisualStyleBackColor = true;
            // 
            // panelToggleViewAll
            // 
            this.panelToggleViewAll.Controls.Add(this.buttonViewAll);
            resources.ApplyResources(this.panelToggleViewAll, "panelToggleViewAll");
            this.panelToggleViewAll.Name = "panelToggleViewAll";
            // 
            // panelDetails
            // 
            resources.ApplyResources(this.panelDetails, "panelDetails");
            this.panelDetails.Name = "panelDetails";
            // 
            // panelAction
            // 
            this.panelAction.Controls.Add(this.pictureBoxDivider);
            this.panelAction.Controls.Add(this.buttonUploadAll);
            resources.ApplyResources(this.panelAction, "panelAction");
            this.panelAction.Name = "panelAction";
            // 
            // pictureBoxDivider
            // 
            this.pictureBoxDivider.BackColor = System.Drawing.Color.FromArgb(239, 239, 239);
            resources.ApplyResources(this.pictureBoxDivider, "pictureBoxDivider");
            this.pictureBoxDivider.Name = "pictureBoxDivider";
            this.pictureBoxDivider.TabStop = false;
            // 
            // buttonUploadAll
            // 
            resources.ApplyResources(this.buttonUploadAll, "buttonUploadAll");
            this.buttonUploadAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonUploadAll.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonUploadAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonUploadAll.ForeColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonUploadAll.Name = "buttonUploadAll";
            this.buttonUploadAll.UseVisualStyleBackColor = true;
            // 
            // panelReminder
            // 
            this.panelReminder.Controls.Add(this.buttonDismiss);
            this.panelReminder.Controls.Add(this.pictureBox1);
            this.panelReminder.Controls.Add(this.buttonSnooze);
            resources.ApplyResources(this.panelReminder, "panelReminder");
            this.panelReminder.Name = "panelReminder";
            // 
            // buttonDismiss
            // 
            resources.ApplyResources(this.buttonDismiss, "buttonDismiss");
            this.buttonDismiss.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonDismiss.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonDismiss.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonDismiss.ForeColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonDismiss.Name = "buttonDismiss";
            this.buttonDismiss.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(239, 239, 239);
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // buttonSnooze
            // 
            resources.ApplyResources(this.buttonSnooze, "buttonSnooze");
            this.buttonSnooze.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonSnooze.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonSnooze.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(219, 225, 252);
            this.buttonSnooze.ForeColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonSnooze.Name = "buttonSnooze";
            this.buttonSnooze.UseVisualStyleBackColor = true;
            // 
            // LocalizableUserControlSyncCheckin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelDetails);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelToggleViewAll);
            this.Controls.Add(this.panelAction);
            this.Controls.Add(this.panelReminder);
            this.Name = "LocalizableUserControlSyncCheckin";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelToggleViewAll.ResumeLayout(false);
            this.panelAction.ResumeLayout(false);
            this.panelAction.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDivider)).EndInit();
            this.panelReminder.ResumeLayout(false);
            this.panelReminder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
