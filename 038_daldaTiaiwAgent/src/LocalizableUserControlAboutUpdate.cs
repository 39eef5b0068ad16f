/*
 * Lays out a white view with a grey title strip above a sorted product list. The strip holds a
 * back picture, a title label and a check-updates button. Text and geometry come from the type's
 * resources.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Requires the complete set of CONTROL_* definitions from LocalizableUserControlAboutUpdate.resx, since both files contains a form with
    /// same name.
    /// </summary>
    public class LocalizableUserControlAboutUpdate : UserControl
    {
        private IContainer components = null;
        protected Panel panelTitle;
        /// <summary>
        /// Custom label.
        /// </summary>
        protected CustomLabel labelTitle;
        /// <summary>
        /// Custom picture box.
        /// </summary>
        protected CustomPictureBox pictureBoxBack;
        protected Button buttonCheckUpdates;
        /// <summary>
        /// List box control to list all the products.
        /// </summary>
        protected ListBox listBoxProducts;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalizableUserControlAboutUpdate()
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
        /// The accessible name of pictureBoxBack comes from a shared string resource instead of
        /// this type's resource file. listBoxProducts uses OwnerDrawFixed, so its items appear only
        /// when a DrawItem handler paints them. Sorted keeps the items in alphabetical order.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableUserControlAboutUpdate));
            this.panelTitle = new Panel();
            this.buttonCheckUpdates = new Button();
            this.labelTitle = new CustomLabel();
            this.pictureBoxBack = new CustomPictureBox();
            this.listBoxProducts = new ListBox();
            this.panelTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBack)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTitle
            // 
            resources.ApplyResources(this.panelTitle, "panelTitle");
            this.panelTitle.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.panelTitle.Controls.Add(this.buttonCheckUpdates);
            this.panelTitle.Controls.Add(this.labelTitle);
            this.panelTitle.Controls.Add(this.pictureBoxBack);
            this.panelTitle.Name = "panelTitle";
            // 
            // buttonCheckUpdates
            // 
            resources.ApplyResources(this.buttonCheckUpdates, "buttonCheckUpdates");
            this.buttonCheckUpdates.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.buttonCheckUpdates.FlatAppearance.BorderSize = 0;
            this.buttonCheckUpdates.ForeColor = System.Drawing.Color.FromArgb(59, 105, 242);
            this.buttonCheckUpdates.Name = "buttonCheckUpdates";
            this.buttonCheckUpdates.UseVisualStyleBackColor = true;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.labelTitle.Name = "labelTitle";
            // 
            // pictureBoxBack
            // 
            resources.ApplyResources(this.pictureBoxBack, "pictureBoxBack");
            this.pictureBoxBack.Name = "pictureBoxBack";
            this.pictureBoxBack.AccessibleName = Common.Properties.LocalizableResources.Back;
            // 
            // listBoxProducts
            // 
            resources.ApplyResources(this.listBoxProducts, "listBoxProducts");
            this.listBoxProducts.BorderStyle = BorderStyle.None;
            this.listBoxProducts.DrawMode = DrawMode.OwnerDrawFixed;
            this.listBoxProducts.FormattingEnabled = true;
            this.listBoxProducts.Name = "listBoxProducts";
            this.listBoxProducts.Sorted = true;
            // 
            // LocalizableUserControlAboutUpdate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.listBoxProducts);
            this.Controls.Add(this.panelTitle);
            this.Name = "LocalizableUserControlAboutUpdate";
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBack)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
