namespace iwSecureSend
{
    partial class LocalizableSecureAttachmentSettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableSecureAttachmentSettingsControl));
            this.labelExpiresOn = new System.Windows.Forms.Label();
            this.chkAccessRestricted = new System.Windows.Forms.CheckBox();
            this.labelRecipients = new System.Windows.Forms.Label();
            this.dateTimePickerExpires = new System.Windows.Forms.DateTimePicker();
            this.checkBoxAddWatermark = new System.Windows.Forms.CheckBox();
            this.labelDaysFromNow = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelExpiresOn
            // 
            resources.ApplyResources(this.labelExpiresOn, "labelExpiresOn");
            this.labelExpiresOn.Name = "labelExpiresOn";
            // 
            // chkAccessRestricted
            // 
            resources.ApplyResources(this.chkAccessRestricted, "chkAccessRestricted");
            this.chkAccessRestricted.Name = "chkAccessRestricted";
            this.chkAccessRestricted.UseVisualStyleBackColor = true;
            this.chkAccessRestricted.CheckedChanged += new System.EventHandler(this.chkAllowSharing_CheckedChanged);
            // 
            // labelRecipients
            // 
            resources.ApplyResources(this.labelRecipients, "labelRecipients");
            this.labelRecipients.Name = "labelRecipients";
            // 
            // dateTimePickerExpires
            // 
            resources.ApplyResources(this.dateTimePickerExpires, "dateTimePickerExpires");
            this.dateTimePickerExpires.Name = "dateTimePickerExpires";
            this.dateTimePickerExpires.ValueChanged += new System.EventHandler(this.dateTimePickerExpires_ValueChanged);
            // 
            // checkBoxAddWatermark
            // 
            resources.ApplyResources(this.checkBoxAddWatermark, "checkBoxAddWatermark");
            this.checkBoxAddWatermark.Name = "checkBoxAddWatermark";
            this.checkBoxAddWatermark.UseVisualStyleBackColor = true;
            // 
            // labelDaysFromNow
            // 
            resources.ApplyResources(this.labelDaysFromNow, "labelDaysFromNow");
            this.labelDaysFromNow.Name = "labelDaysFromNow";
            // 
            // LocalizableSecureAttachmentSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDaysFromNow);
            this.Controls.Add(this.checkBoxAddWatermark);
            this.Controls.Add(this.dateTimePickerExpires);
            this.Controls.Add(this.labelRecipients);
            this.Controls.Add(this.chkAccessRestricted);
            this.Controls.Add(this.labelExpiresOn);
            this.Name = "LocalizableSecureAttachmentSettingsControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label labelExpiresOn;
        private System.Windows.Forms.CheckBox chkAccessRestricted;
        private System.Windows.Forms.Label labelRecipients;
        private System.Windows.Forms.DateTimePicker dateTimePickerExpires;
        private System.Windows.Forms.CheckBox checkBoxAddWatermark;
        private System.Windows.Forms.Label labelDaysFromNow;
    }
}
