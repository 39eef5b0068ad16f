/*
 * Lays out a pale yellow message strip with an icon, a text label, a blue OK button and a
 * blue-text labelCancel, all positioned and worded by the type's resources.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Requires the complete set of CONTROL_* definitions from LocalizableUserControlMessageBox.resx, since both files contains a form with
    /// same name.
    /// </summary>
    public class LocalizableUserControlMessageBox : UserControl
    {
        private IContainer components = null;
        /// <summary>
        /// Default label.
        /// </summary>
        protected CustomLabel labelText;
        protected PictureBox pictureBoxIcon;
        protected Button buttonOK;
        protected CustomLabel labelCancel;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalizableUserControlMessageBox()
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
        /// buttonOK sets UseVisualStyleBackColor to false so that its blue BackColor is painted
        /// instead of the visual-style background. The picture box is wrapped in BeginInit and
        /// EndInit so its properties apply as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableUserControlMessageBox));
            this.labelText = new CustomLabel();
            this.pictureBoxIcon = new PictureBox();
            this.buttonOK = new Button();
            this.labelCancel = new CustomLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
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
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonOK.FlatAppearance.BorderSize = 0;
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // labelCancel
            // 
            resources.ApplyResources(this.labelCancel, "labelCancel");
            this.labelCancel.ForeColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.labelCancel.Name = "labelCancel";
            this.labelCancel.TabStop = true;
            // 
            // LocalizableUserControlMessageBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(253, 247, 221);
            this.Controls.Add(this.labelCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.pictureBoxIcon);
            this.Name = "LocalizableUserControlMessageBox";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
