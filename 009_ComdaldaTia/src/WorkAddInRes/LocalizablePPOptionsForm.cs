using System.ComponentModel;
using System.Windows.Forms;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Properties;

namespace Com.daldaTia.WorkAddInRes
{
    /// <summary>
    /// Export options panel for PowerPoint (range, publish what, PDF/XPS options).
    /// Texts, sizes and positions come from resources through ApplyResources, so localized
    /// resource files can override them.
    /// </summary>
    public class LocalizablePPOptionsForm : UserControl
    {
        private IContainer components;
        protected GroupBox groupBox1;
        protected RadioButton radioButtonAll;
        protected RadioButton radioButtonCurrent;
        protected RadioButton radioButtonSelection;
        protected RadioButton radioButtonCustom;
        protected ComboBox comboBoxCustom;
        protected RadioButton radioButtonPages;
        protected Label label3;
        protected NumericUpDown domainUpDown1;
        protected Label label4;
        protected NumericUpDown domainUpDown2;
        protected GroupBox groupBox2;
        protected Label label1;
        protected ComboBox comboBoxPublishWhat;
        protected Label label2;
        protected ComboBox comboBoxSlidesPerPage;
        protected Label label5;
        protected RadioButton radioButtonHorizontal;
        protected RadioButton radioButtonVertical;
        protected CheckBox checkBoxFrame;
        protected CheckBox checkBoxHidden;
        protected GroupBox groupBox3;
        protected CheckBox checkBoxDocumentProperties;
        protected CheckBox checkBoxDocumentStructureTags;
        protected GroupBox groupBoxPDF;
        protected CheckBox checkBoxISO;
        protected CheckBox checkBoxBitmapText;
        protected GroupBox groupBoxXPS;
        protected CheckBox checkBoxPreserve;

        public LocalizablePPOptionsForm()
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizablePPOptionsForm));
            this.groupBox1 = new GroupBox { Name = "groupBox1" };
            this.radioButtonAll = new RadioButton { Name = "radioButtonAll" };
            this.radioButtonCurrent = new RadioButton { Name = "radioButtonCurrent" };
            this.radioButtonSelection = new RadioButton { Name = "radioButtonSelection" };
            this.radioButtonCustom = new RadioButton { Name = "radioButtonCustom" };
            this.comboBoxCustom = new ComboBox { Name = "comboBoxCustom" };
            this.radioButtonPages = new RadioButton { Name = "radioButtonPages" };
            this.label3 = new Label { Name = "label3" };
            this.domainUpDown1 = new NumericUpDown { Name = "domainUpDown1", Maximum = 1000, Minimum = 1 };
            this.label4 = new Label { Name = "label4" };
            this.domainUpDown2 = new NumericUpDown { Name = "domainUpDown2", Maximum = 1000, Minimum = 1 };
            this.groupBox2 = new GroupBox { Name = "groupBox2" };
            this.label1 = new Label { Name = "label1" };
            this.comboBoxPublishWhat = new ComboBox { Name = "comboBoxPublishWhat" };
            this.label2 = new Label { Name = "label2" };
            this.comboBoxSlidesPerPage = new ComboBox { Name = "comboBoxSlidesPerPage" };
            this.label5 = new Label { Name = "label5" };
            this.radioButtonHorizontal = new RadioButton { Name = "radioButtonHorizontal" };
            this.radioButtonVertical = new RadioButton { Name = "radioButtonVertical" };
            this.checkBoxFrame = new CheckBox { Name = "checkBoxFrame" };
            this.checkBoxHidden = new CheckBox { Name = "checkBoxHidden" };
            this.groupBox3 = new GroupBox { Name = "groupBox3" };
            this.checkBoxDocumentProperties = new CheckBox { Name = "checkBoxDocumentProperties" };
            this.checkBoxDocumentStructureTags = new CheckBox { Name = "checkBoxDocumentStructureTags" };
            this.groupBoxPDF = new GroupBox { Name = "groupBoxPDF" };
            this.checkBoxISO = new CheckBox { Name = "checkBoxISO" };
            this.checkBoxBitmapText = new CheckBox { Name = "checkBoxBitmapText" };
            this.groupBoxXPS = new GroupBox { Name = "groupBoxXPS" };
            this.checkBoxPreserve = new CheckBox { Name = "checkBoxPreserve" };
            this.SuspendLayout();
            this.Controls.Add(this.groupBox1);
            this.groupBox1.Controls.Add(this.radioButtonAll);
            this.groupBox1.Controls.Add(this.radioButtonCurrent);
            this.groupBox1.Controls.Add(this.radioButtonSelection);
            this.groupBox1.Controls.Add(this.radioButtonCustom);
            this.groupBox1.Controls.Add(this.comboBoxCustom);
            this.groupBox1.Controls.Add(this.radioButtonPages);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.domainUpDown1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.domainUpDown2);
            this.Controls.Add(this.groupBox2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.comboBoxPublishWhat);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.comboBoxSlidesPerPage);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.radioButtonHorizontal);
            this.groupBox2.Controls.Add(this.radioButtonVertical);
            this.groupBox2.Controls.Add(this.checkBoxFrame);
            this.groupBox2.Controls.Add(this.checkBoxHidden);
            this.Controls.Add(this.groupBox3);
            this.groupBox3.Controls.Add(this.checkBoxDocumentProperties);
            this.groupBox3.Controls.Add(this.checkBoxDocumentStructureTags);
            this.Controls.Add(this.groupBoxPDF);
            this.groupBoxPDF.Controls.Add(this.checkBoxISO);
            this.groupBoxPDF.Controls.Add(this.checkBoxBitmapText);
            this.Controls.Add(this.groupBoxXPS);
            this.groupBoxXPS.Controls.Add(this.checkBoxPreserve);
            foreach (Control control in new Control[] { this.groupBox1, this.radioButtonAll, this.radioButtonCurrent, this.radioButtonSelection, this.radioButtonCustom, this.comboBoxCustom, this.radioButtonPages, this.label3, this.domainUpDown1, this.label4, this.domainUpDown2, this.groupBox2, this.label1, this.comboBoxPublishWhat, this.label2, this.comboBoxSlidesPerPage, this.label5, this.radioButtonHorizontal, this.radioButtonVertical, this.checkBoxFrame, this.checkBoxHidden, this.groupBox3, this.checkBoxDocumentProperties, this.checkBoxDocumentStructureTags, this.groupBoxPDF, this.checkBoxISO, this.checkBoxBitmapText, this.groupBoxXPS, this.checkBoxPreserve })
            {
                resources.ApplyResources(control, control.Name);
            }
            resources.ApplyResources(this, "$this");
            this.Name = "LocalizablePPOptionsForm";
            this.ResumeLayout(false);
        }
    }
}
