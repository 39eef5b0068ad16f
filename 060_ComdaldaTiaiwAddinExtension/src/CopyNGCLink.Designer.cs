namespace Com.daldaTia.iwAddinExtension
{
    partial class CopyNGCLink
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.pbCheckmark = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnToggleCopyLink = new System.Windows.Forms.Button();
            this.lblCopyLinkInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbCheckmark)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbCheckmark
            // 
            this.pbCheckmark.Location = new System.Drawing.Point(8, 8);
            this.pbCheckmark.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.pbCheckmark.Name = "pbCheckmark";
            this.pbCheckmark.Size = new System.Drawing.Size(27, 26);
            this.pbCheckmark.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbCheckmark.TabIndex = 0;
            this.pbCheckmark.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnToggleCopyLink);
            this.panel1.Controls.Add(this.lblCopyLinkInfo);
            this.panel1.Controls.Add(this.pbCheckmark);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(511, 77);
            this.panel1.TabIndex = 1;
            // 
            // btnToggleCopyLink
            // 
            this.btnToggleCopyLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnToggleCopyLink.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnToggleCopyLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnToggleCopyLink.FlatAppearance.BorderSize = 0;
            this.btnToggleCopyLink.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnToggleCopyLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnToggleCopyLink.ForeColor = System.Drawing.Color.Blue;
            this.btnToggleCopyLink.Location = new System.Drawing.Point(8, 43);
            this.btnToggleCopyLink.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnToggleCopyLink.Name = "btnToggleCopyLink";
            this.btnToggleCopyLink.Size = new System.Drawing.Size(501, 26);
            this.btnToggleCopyLink.TabIndex = 3;
            this.btnToggleCopyLink.Text = "{btnToggleCopyLink}";
            this.btnToggleCopyLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnToggleCopyLink.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnToggleCopyLink.UseVisualStyleBackColor = false;
            // 
            // lblCopyLinkInfo
            // 
            this.lblCopyLinkInfo.AutoEllipsis = true;
            this.lblCopyLinkInfo.Location = new System.Drawing.Point(41, 13);
            this.lblCopyLinkInfo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCopyLinkInfo.Name = "lblCopyLinkInfo";
            this.lblCopyLinkInfo.Size = new System.Drawing.Size(467, 26);
            this.lblCopyLinkInfo.TabIndex = 1;
            this.lblCopyLinkInfo.Text = "{copyLinkInfo}";
            // 
            // CopyNGCLink
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(511, 77);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyNGCLink";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Copy co-authoring link";
            ((System.ComponentModel.ISupportInitialize)(this.pbCheckmark)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pbCheckmark;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblCopyLinkInfo;
        private System.Windows.Forms.Button btnToggleCopyLink;
    }
}
