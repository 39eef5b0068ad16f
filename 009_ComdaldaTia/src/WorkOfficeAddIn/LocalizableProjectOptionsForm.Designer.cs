namespace Com.daldaTia.WorkOfficeAddIn
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Com.daldaTia.WorkOfficeAddIn.Properties;

    using global::daldaTia.Utilities;

    public class LocalizableProjectOptionsForm : UserControl
    {
        private IContainer components = null;

        protected GroupBox groupBox1;

        protected RadioButton radioButtonAll;

        protected RadioButton radioButtonFrom;

        protected Label label1;

        protected DateTimePicker dtPickerToDate;

        protected DateTimePicker dtPickerFromDate;

        protected GroupBox groupBox2;

        protected CheckBox cbDocumentProperties;

        protected CheckBox cbDocumentShowingMarkup;

        protected GroupBox groupBoxPDF;

        protected CheckBox cbArchiveFormat;

        public LocalizableProjectOptionsForm()
        {
            FormUtils.InitializeComponent(Com.daldaTia.WorkOfficeAddIn.Properties.Resources.Culture, () =>
            {
                this.InitializeComponent();
            });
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableProjectOptionsForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dtPickerToDate = new System.Windows.Forms.DateTimePicker();
            this.dtPickerFromDate = new System.Windows.Forms.DateTimePicker();
            this.radioButtonAll = new System.Windows.Forms.RadioButton();
            this.radioButtonFrom = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbDocumentProperties = new System.Windows.Forms.CheckBox();
            this.cbDocumentShowingMarkup = new System.Windows.Forms.CheckBox();
            this.groupBoxPDF = new System.Windows.Forms.GroupBox();
            this.cbArchiveFormat = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxPDF.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dtPickerToDate);
            this.groupBox1.Controls.Add(this.dtPickerFromDate);
            this.groupBox1.Controls.Add(this.radioButtonAll);
            this.groupBox1.Controls.Add(this.radioButtonFrom);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // dtPickerToDate
            // 
            this.dtPickerToDate.Checked = false;
            resources.ApplyResources(this.dtPickerToDate, "dtPickerToDate");
            this.dtPickerToDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtPickerToDate.Name = "dtPickerToDate";
            // 
            // dtPickerFromDate
            // 
            this.dtPickerFromDate.Checked = false;
            resources.ApplyResources(this.dtPickerFromDate, "dtPickerFromDate");
            this.dtPickerFromDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtPickerFromDate.Name = "dtPickerFromDate";
            // 
            // radioButtonAll
            // 
            resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
            this.radioButtonAll.Checked = true;
            this.radioButtonAll.Name = "radioButtonAll";
            this.radioButtonAll.TabStop = true;
            this.radioButtonAll.UseVisualStyleBackColor = true;
            // 
            // radioButtonFrom
            // 
            resources.ApplyResources(this.radioButtonFrom, "radioButtonFrom");
            this.radioButtonFrom.Name = "radioButtonFrom";
            this.radioButtonFrom.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbDocumentProperties);
            this.groupBox2.Controls.Add(this.cbDocumentShowingMarkup);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cbDocumentProperties
            // 
            resources.ApplyResources(this.cbDocumentProperties, "cbDocumentProperties");
            this.cbDocumentProperties.Checked = true;
            this.cbDocumentProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDocumentProperties.Name = "cbDocumentProperties";
            this.cbDocumentProperties.UseVisualStyleBackColor = true;
            // 
            // cbDocumentShowingMarkup
            // 
            resources.ApplyResources(this.cbDocumentShowingMarkup, "cbDocumentShowingMarkup");
            this.cbDocumentShowingMarkup.Checked = true;
            this.cbDocumentShowingMarkup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDocumentShowingMarkup.Name = "cbDocumentShowingMarkup";
            this.cbDocumentShowingMarkup.UseVisualStyleBackColor = true;
            // 
            // groupBoxPDF
            // 
            this.groupBoxPDF.Controls.Add(this.cbArchiveFormat);
            this.groupBoxPDF.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            resources.ApplyResources(this.groupBoxPDF, "groupBoxPDF");
            this.groupBoxPDF.Name = "groupBoxPDF";
            this.groupBoxPDF.TabStop = false;
            // 
            // cbArchiveFormat
            // 
            resources.ApplyResources(this.cbArchiveFormat, "cbArchiveFormat");
            this.cbArchiveFormat.Name = "cbArchiveFormat";
            this.cbArchiveFormat.UseVisualStyleBackColor = true;
            // 
            // LocalizableProjectOptionsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxPDF);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "LocalizableProjectOptionsForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxPDF.ResumeLayout(false);
            this.groupBoxPDF.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
