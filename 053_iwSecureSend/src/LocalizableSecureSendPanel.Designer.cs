namespace iwSecureSend
{
    partial class LocalizableSecureSendPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableSecureSendPanel));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelAttachmentsBar = new System.Windows.Forms.Panel();
            this.panelSettingsBar = new System.Windows.Forms.Panel();
            this.panelAttachments = new System.Windows.Forms.Panel();
            this.buttonAttachments = new LocalizableSecureSendPanel.CustomButton();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.buttonSettings = new LocalizableSecureSendPanel.CustomButton();
            this.localizableSecureSendItemListControl = new iwSecureSend.LocalizableSecureSendItemListControl();
            this.localizableSecureAttachmentSettingsControl = new iwSecureSend.LocalizableSecureAttachmentSettingsControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelAttachments.SuspendLayout();
            this.panelSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelAttachmentsBar, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panelSettingsBar, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panelAttachments, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelSettings, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel1_Paint);
            // 
            // panelAttachmentsBar
            // 
            resources.ApplyResources(this.panelAttachmentsBar, "panelAttachmentsBar");
            this.panelAttachmentsBar.BackColor = System.Drawing.Color.Blue;
            this.panelAttachmentsBar.Name = "panelAttachmentsBar";
            // 
            // panelSettingsBar
            // 
            this.panelSettingsBar.BackColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.panelSettingsBar, "panelSettingsBar");
            this.panelSettingsBar.Name = "panelSettingsBar";
            // 
            // panelAttachments
            // 
            this.panelAttachments.Controls.Add(this.buttonAttachments);
            resources.ApplyResources(this.panelAttachments, "panelAttachments");
            this.panelAttachments.Name = "panelAttachments";
            // 
            // buttonAttachments
            // 
            this.buttonAttachments.AccessibleRole = System.Windows.Forms.AccessibleRole.PageTabList;
            resources.ApplyResources(this.buttonAttachments, "buttonAttachments");
            this.buttonAttachments.FlatAppearance.BorderSize = 0;
            this.buttonAttachments.Name = "buttonAttachments";
            this.buttonAttachments.TabStop = true;
            this.buttonAttachments.UseVisualStyleBackColor = true;
            this.buttonAttachments.Click += new System.EventHandler(this.buttonlAttachments_Click);
            // 
            // panelSettings
            // 
            this.panelSettings.Controls.Add(this.buttonSettings);
            resources.ApplyResources(this.panelSettings, "panelSettings");
            this.panelSettings.Name = "panelSettings";
            // 
            // buttonSettings
            // 
            this.buttonSettings.AccessibleRole = System.Windows.Forms.AccessibleRole.PageTabList;
            resources.ApplyResources(this.buttonSettings, "buttonSettings");
            this.buttonSettings.FlatAppearance.BorderSize = 0;
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.TabStop = true;
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // localizableSecureSendItemListControl
            // 
            this.localizableSecureSendItemListControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.localizableSecureSendItemListControl, "localizableSecureSendItemListControl");
            this.localizableSecureSendItemListControl.Name = "localizableSecureSendItemListControl";
            this.localizableSecureSendItemListControl.Load += new System.EventHandler(this.LocalizableSecureSendPanel_Load);
            // 
            // localizableSecureAttachmentSettingsControl
            // 
            this.localizableSecureAttachmentSettingsControl.AllowAddWatermark = false;
            this.localizableSecureAttachmentSettingsControl.AllowSharingSetting = false;
            resources.ApplyResources(this.localizableSecureAttachmentSettingsControl, "localizableSecureAttachmentSettingsControl");
            this.localizableSecureAttachmentSettingsControl.ExpirationDate = new System.DateTime(2022, 4, 28, 0, 0, 0, 0);
            this.localizableSecureAttachmentSettingsControl.ExpiresSettingString = "";
            this.localizableSecureAttachmentSettingsControl.MaxShareExpiryTime = ((long)(0));
            this.localizableSecureAttachmentSettingsControl.Name = "localizableSecureAttachmentSettingsControl";
            // 
            // LocalizableSecureSendPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.localizableSecureSendItemListControl);
            this.Controls.Add(this.localizableSecureAttachmentSettingsControl);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "LocalizableSecureSendPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelAttachments.ResumeLayout(false);
            this.panelSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelAttachmentsBar;
        private System.Windows.Forms.Panel panelSettingsBar;
        private System.Windows.Forms.Panel panelAttachments;
        private System.Windows.Forms.Panel panelSettings;
        private LocalizableSecureAttachmentSettingsControl localizableSecureAttachmentSettingsControl;
        private LocalizableSecureSendItemListControl localizableSecureSendItemListControl;
        private System.Windows.Forms.Button buttonAttachments;
        private System.Windows.Forms.Button buttonSettings;
    }
}
