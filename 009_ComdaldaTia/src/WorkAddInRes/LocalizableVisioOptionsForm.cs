using System.ComponentModel;
using System.Windows.Forms;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Properties;

namespace Com.daldaTia.WorkAddInRes
{
    /// <summary>
    /// Export options panel for Visio (page range, non-printing information, PDF/XPS options).
    /// Texts, sizes and positions come from resources through ApplyResources, so localized
    /// resource files can override them.
    /// </summary>
    public class LocalizableVisioOptionsForm : UserControl
    {
        private IContainer components;
        protected GroupBox groupBox1;
        protected RadioButton radioButtonAll;
        protected RadioButton radioButtonCurrent;
        protected RadioButton radioButtonView;
        protected RadioButton radioButtonSelection;
        protected RadioButton radioButtonPages;
        protected Label label3;
        protected NumericUpDown domainUpDown1;
        protected Label label4;
        protected NumericUpDown domainUpDown2;
        protected GroupBox groupBox3;
        protected CheckBox checkBoxDocumentProperties;
        protected CheckBox checkBoxDocumentStructureTags;
        protected CheckBox checkBoxBackground;
        protected CheckBox checkBoxColor;
        protected GroupBox groupBoxPDF;
        protected CheckBox checkBoxISO;
        protected CheckBox checkBoxBitmapText;
        protected GroupBox groupBoxXPS;
        protected CheckBox checkBoxPreserve;

        public LocalizableVisioOptionsForm()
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizableVisioOptionsForm));
            this.groupBox1 = new GroupBox { Name = "groupBox1" };
            this.radioButtonAll = new RadioButton { Name = "radioButtonAll" };
            this.radioButtonCurrent = new RadioButton { Name = "radioButtonCurrent" };
            this.radioButtonView = new RadioButton { Name = "radioButtonView" };
            this.radioButtonSelection = new RadioButton { Name = "radioButtonSelection" };
            this.radioButtonPages = new RadioButton { Name = "radioButtonPages" };
            this.label3 = new Label { Name = "label3" };
            this.domainUpDown1 = new NumericUpDown { Name = "domainUpDown1", Maximum = 1000, Minimum = 1 };
            this.label4 = new Label { Name = "label4" };
            this.domainUpDown2 = new NumericUpDown { Name = "domainUpDown2", Maximum = 1000, Minimum = 1 };
            this.groupBox3 = new GroupBox { Name = "groupBox3" };
            this.checkBoxDocumentProperties = new CheckBox { Name = "checkBoxDocumentProperties" };
            this.checkBoxDocumentStructureTags = new CheckBox { Name = "checkBoxDocumentStructureTags" };
            this.checkBoxBackground = new CheckBox { Name = "checkBoxBackground" };
            this.checkBoxColor = new CheckBox { Name = "checkBoxColor" };
            this.groupBoxPDF = new GroupBox { Name = "groupBoxPDF" };
            this.checkBoxISO = new CheckBox { Name = "checkBoxISO" };
            this.checkBoxBitmapText = new CheckBox { Name = "checkBoxBitmapText" };
            this.groupBoxXPS = new GroupBox { Name = "groupBoxXPS" };
            this.checkBoxPreserve = new CheckBox { Name = "checkBoxPreserve" };
            this.SuspendLayout();
            this.Controls.Add(this.groupBox1);
            this.groupBox1.Controls.Add(this.radioButtonAll);
            this.groupBox1.Controls.Add(this.radioButtonCurrent);
            this.groupBox1.Controls.Add(this.radioButtonView);
            this.groupBox1.Controls.Add(this.radioButtonSelection);
            this.groupBox1.Controls.Add(this.radioButtonPages);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.domainUpDown1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.domainUpDown2);
            this.Controls.Add(this.groupBox3);
            this.groupBox3.Controls.Add(this.checkBoxDocumentProperties);
            this.groupBox3.Controls.Add(this.checkBoxDocumentStructureTags);
            this.groupBox3.Controls.Add(this.checkBoxBackground);
            this.groupBox3.Controls.Add(this.checkBoxColor);
            this.Controls.Add(this.groupBoxPDF);
            this.groupBoxPDF.Controls.Add(this.checkBoxISO);
            this.groupBoxPDF.Controls.Add(this.checkBoxBitmapText);
            this.Controls.Add(this.groupBoxXPS);
            this.groupBoxXPS.Controls.Add(this.checkBoxPreserve);
            foreach (Control control in new Control[] { this.groupBox1, this.radioButtonAll, this.radioButtonCurrent, this.radioButtonView, this.radioButtonSelection, this.radioButtonPages, this.label3, this.domainUpDown1, this.label4, this.domainUpDown2, this.groupBox3, this.checkBoxDocumentProperties, this.checkBoxDocumentStructureTags, this.checkBoxBackground, this.checkBoxColor, this.groupBoxPDF, this.checkBoxISO, this.checkBoxBitmapText, this.groupBoxXPS, this.checkBoxPreserve })
            {
                resources.ApplyResources(control, control.Name);
            }
            resources.ApplyResources(this, "$this");
            this.Name = "LocalizableVisioOptionsForm";
            this.ResumeLayout(false);
        }
    }
}
