using System.ComponentModel;
using System.Windows.Forms;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Properties;

namespace Com.daldaTia.WorkAddInRes
{
    /// <summary>
    /// Export options panel for Excel (page range, publish what, PDF/XPS options).
    /// Texts, sizes and positions come from resources through ApplyResources, so localized
    /// resource files can override them.
    /// </summary>
    public class LocalizableExcelOptionsForm : UserControl
    {
        private IContainer components;
        protected GroupBox groupBox1;
        protected RadioButton radioButtonAll;
        protected RadioButton radioButtonPages;
        protected Label label3;
        protected NumericUpDown domainUpDown1;
        protected Label label4;
        protected NumericUpDown domainUpDown2;
        protected GroupBox groupBox2;
        protected RadioButton radioButtonSelection;
        protected RadioButton radioButtonActiveSheet;
        protected RadioButton radioButtonWorkbook;
        protected RadioButton radioButtonTable;
        protected CheckBox checkBoxIgnorePrintAreas;
        protected GroupBox groupBox3;
        protected CheckBox checkBoxDocumentProperties;
        protected GroupBox groupBoxPDF;
        protected CheckBox checkBoxISO;
        protected GroupBox groupBoxXPS;
        protected CheckBox checkBoxPreserve;

        public LocalizableExcelOptionsForm()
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizableExcelOptionsForm));
            this.groupBox1 = new GroupBox { Name = "groupBox1" };
            this.radioButtonAll = new RadioButton { Name = "radioButtonAll" };
            this.radioButtonPages = new RadioButton { Name = "radioButtonPages" };
            this.label3 = new Label { Name = "label3" };
            this.domainUpDown1 = new NumericUpDown { Name = "domainUpDown1", Maximum = 1000, Minimum = 1 };
            this.label4 = new Label { Name = "label4" };
            this.domainUpDown2 = new NumericUpDown { Name = "domainUpDown2", Maximum = 1000, Minimum = 1 };
            this.groupBox2 = new GroupBox { Name = "groupBox2" };
            this.radioButtonSelection = new RadioButton { Name = "radioButtonSelection" };
            this.radioButtonActiveSheet = new RadioButton { Name = "radioButtonActiveSheet" };
            this.radioButtonWorkbook = new RadioButton { Name = "radioButtonWorkbook" };
            this.radioButtonTable = new RadioButton { Name = "radioButtonTable" };
            this.checkBoxIgnorePrintAreas = new CheckBox { Name = "checkBoxIgnorePrintAreas" };
            this.groupBox3 = new GroupBox { Name = "groupBox3" };
            this.checkBoxDocumentProperties = new CheckBox { Name = "checkBoxDocumentProperties" };
            this.groupBoxPDF = new GroupBox { Name = "groupBoxPDF" };
            this.checkBoxISO = new CheckBox { Name = "checkBoxISO" };
            this.groupBoxXPS = new GroupBox { Name = "groupBoxXPS" };
            this.checkBoxPreserve = new CheckBox { Name = "checkBoxPreserve" };
            this.SuspendLayout();
            this.Controls.Add(this.groupBox1);
            this.groupBox1.Controls.Add(this.radioButtonAll);
            this.groupBox1.Controls.Add(this.radioButtonPages);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.domainUpDown1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.domainUpDown2);
            this.Controls.Add(this.groupBox2);
            this.groupBox2.Controls.Add(this.radioButtonSelection);
            this.groupBox2.Controls.Add(this.radioButtonActiveSheet);
            this.groupBox2.Controls.Add(this.radioButtonWorkbook);
            this.groupBox2.Controls.Add(this.radioButtonTable);
            this.groupBox2.Controls.Add(this.checkBoxIgnorePrintAreas);
            this.Controls.Add(this.groupBox3);
            this.groupBox3.Controls.Add(this.checkBoxDocumentProperties);
            this.Controls.Add(this.groupBoxPDF);
            this.groupBoxPDF.Controls.Add(this.checkBoxISO);
            this.Controls.Add(this.groupBoxXPS);
            this.groupBoxXPS.Controls.Add(this.checkBoxPreserve);
            foreach (Control control in new Control[] { this.groupBox1, this.radioButtonAll, this.radioButtonPages, this.label3, this.domainUpDown1, this.label4, this.domainUpDown2, this.groupBox2, this.radioButtonSelection, this.radioButtonActiveSheet, this.radioButtonWorkbook, this.radioButtonTable, this.checkBoxIgnorePrintAreas, this.groupBox3, this.checkBoxDocumentProperties, this.groupBoxPDF, this.checkBoxISO, this.groupBoxXPS, this.checkBoxPreserve })
            {
                resources.ApplyResources(control, control.Name);
            }
            resources.ApplyResources(this, "$this");
            this.Name = "LocalizableExcelOptionsForm";
            this.ResumeLayout(false);
        }
    }
}
