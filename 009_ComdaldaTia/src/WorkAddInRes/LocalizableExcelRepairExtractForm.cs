using System.ComponentModel;
using System.Windows.Forms;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Properties;

namespace Com.daldaTia.WorkAddInRes
{
    /// <summary>
    /// Prompt for a damaged workbook: Repair, Extract Data or Cancel.
    /// Texts, sizes and positions come from resources through ApplyResources, so localized
    /// resource files can override them.
    /// </summary>
    public class LocalizableExcelRepairExtractForm : Form
    {
        private IContainer components;
        protected PictureBox pictureBox1;
        protected Label labelMessage;
        protected Button buttonRepair;
        protected Button buttonExtract;
        protected Button buttonCancel;

        public LocalizableExcelRepairExtractForm()
        {
            FormUtils.InitializeComponent(Resources.Culture, InitializeComponent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizableExcelRepairExtractForm));
            this.pictureBox1 = new PictureBox { Name = "pictureBox1" };
            this.labelMessage = new Label { Name = "labelMessage" };
            this.buttonRepair = new Button { Name = "buttonRepair" };
            this.buttonExtract = new Button { Name = "buttonExtract" };
            this.buttonCancel = new Button { Name = "buttonCancel" };
            this.SuspendLayout();
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonRepair);
            this.Controls.Add(this.buttonExtract);
            this.Controls.Add(this.buttonCancel);
            foreach (Control control in new Control[] { this.pictureBox1, this.labelMessage, this.buttonRepair, this.buttonExtract, this.buttonCancel })
            {
                resources.ApplyResources(control, control.Name);
            }
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = this.buttonRepair;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.Name = "LocalizableExcelRepairExtractForm";
            this.ResumeLayout(false);
        }
    }
}
