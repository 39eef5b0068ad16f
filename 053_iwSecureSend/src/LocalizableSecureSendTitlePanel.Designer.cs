namespace iwSecureSend
{
    partial class LocalizableSecureSendTitlePanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableSecureSendTitlePanel));
            this.pictureBoxCompanyLogo = new System.Windows.Forms.PictureBox();
            this.labelSecureSendTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompanyLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxCompanyLogo
            // 
            resources.ApplyResources(this.pictureBoxCompanyLogo, "pictureBoxCompanyLogo");
            this.pictureBoxCompanyLogo.Name = "pictureBoxCompanyLogo";
            this.pictureBoxCompanyLogo.TabStop = false;
            // 
            // labelSecureSendTitle
            // 
            resources.ApplyResources(this.labelSecureSendTitle, "labelSecureSendTitle");
            this.labelSecureSendTitle.Name = "labelSecureSendTitle";
            // 
            // LocalizableSecureSendTitlePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.labelSecureSendTitle);
            this.Controls.Add(this.pictureBoxCompanyLogo);
            this.Name = "LocalizableSecureSendTitlePanel";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompanyLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxCompanyLogo;
        private System.Windows.Forms.Label labelSecureSendTitle;
    }
}
