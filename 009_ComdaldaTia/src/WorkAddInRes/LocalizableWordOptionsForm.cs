/*
 * A UserControl of option controls in four group boxes: a page range with two numeric bounds, a
 * document or markup choice, bookmark and property options, and two PDF check boxes. Text and
 * layout come from localized resources, and the controls are protected so derived classes can
 * reach them.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Properties;

namespace Com.daldaTia.WorkAddInRes
{
    [ExcludeFromCodeCoverage]
    public class LocalizableWordOptionsForm : UserControl
    {
        #region [Controls]
        private IContainer components;
        protected RadioButton radioButtonAll;
        protected RadioButton radioButtonCurrent;
        protected RadioButton radioButtonDocument;
        protected RadioButton radioButtonSelection;
        protected RadioButton radioButtonPages;
        protected Label label3;
        protected Label label4;
        /// <summary>
        /// Both numeric boxes take 1 to 1000 and start at 1.
        /// </summary>
        protected NumericUpDown domainUpDown1;
        protected GroupBox groupBox1;
        protected NumericUpDown domainUpDown2;
        protected CheckBox checkBoxBookmarks;
        protected RadioButton radioButtonMarkup;
        protected RadioButton radioButtonHeadings;
        protected GroupBox groupBox3;
        protected RadioButton radioButtonWordBookmarks;
        protected CheckBox checkBoxDocumentProperties;
        protected CheckBox checkBoxDocumentStructureTags;
        protected GroupBox groupBox2;
        protected GroupBox groupBoxPDF;
        protected CheckBox checkBoxBitmapText;
        protected CheckBox checkBoxISO;

        #endregion [Controls]
        #region [Constructors]
        public LocalizableWordOptionsForm()
        {
            // Passes the resource culture and the builder method to FormUtils rather than calling
            // InitializeComponent directly.
            FormUtils.InitializeComponent(Resources.Culture, InitializeComponent);
        }
        #endregion [Constructors]
        #region Protected Sub Dispose(disposing As Boolean) Handles MyBase.Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

        }
        #endregion

        /// <summary>
        /// Applies each control's localized resources and nests the controls in their group boxes
        /// while layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizableWordOptionsForm));
            this.radioButtonAll = new RadioButton();
            this.radioButtonCurrent = new RadioButton();
            this.radioButtonDocument = new RadioButton();
            this.radioButtonSelection = new RadioButton();
            this.radioButtonPages = new RadioButton();
            this.label3 = new Label();
            this.label4 = new Label();
            this.domainUpDown1 = new NumericUpDown();
            this.groupBox1 = new GroupBox();
            this.domainUpDown2 = new NumericUpDown();
            this.checkBoxBookmarks = new CheckBox();
            this.radioButtonMarkup = new RadioButton();
            this.radioButtonHeadings = new RadioButton();
            this.groupBox3 = new GroupBox();
            this.radioButtonWordBookmarks = new RadioButton();
            this.checkBoxDocumentProperties = new CheckBox();
            this.checkBoxDocumentStructureTags = new CheckBox();
            this.groupBox2 = new GroupBox();
            this.groupBoxPDF = new GroupBox();
            this.checkBoxBitmapText = new CheckBox();
            this.checkBoxISO = new CheckBox();
            ((ISupportInitialize)(this.domainUpDown1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.domainUpDown2)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxPDF.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonAll
            // 
            resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
            this.radioButtonAll.Name = "radioButtonAll";
            this.radioButtonAll.TabStop = true;
            this.radioButtonAll.UseVisualStyleBackColor = true;
            // 
            // radioButtonCurrent
            // 
            resources.ApplyResources(this.radioButtonCurrent, "radioButtonCurrent");
            this.radioButtonCurrent.Name = "radioButtonCurrent";
            this.radioButtonCurrent.TabStop = true;
            this.radioButtonCurrent.UseVisualStyleBackColor = true;
            // 
            // radioButtonDocument
            // 
            resources.ApplyResources(this.radioButtonDocument, "radioButtonDocument");
            this.radioButtonDocument.Name = "radioButtonDocument";
            this.radioButtonDocument.TabStop = true;
            this.radioButtonDocument.UseVisualStyleBackColor = true;
            // 
            // radioButtonSelection
            // 
            resources.ApplyResources(this.radioButtonSelection, "radioButtonSelection");
            this.radioButtonSelection.Name = "radioButtonSelection";
            this.radioButtonSelection.TabStop = true;
            this.radioButtonSelection.UseVisualStyleBackColor = true;
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            this.radioButtonPages.Name = "radioButtonPages";
            this.radioButtonPages.TabStop = true;
            this.radioButtonPages.UseVisualStyleBackColor = true;
            this.radioButtonPages.Enabled = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // domainUpDown1
            // 
            resources.ApplyResources(this.domainUpDown1, "domainUpDown1");
            this.domainUpDown1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.domainUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.domainUpDown1.Name = "domainUpDown1";
            this.domainUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.radioButtonAll);
            this.groupBox1.Controls.Add(this.radioButtonCurrent);
            this.groupBox1.Controls.Add(this.radioButtonSelection);
            this.groupBox1.Controls.Add(this.radioButtonPages);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.domainUpDown1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.domainUpDown2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // domainUpDown2
            // 
            resources.ApplyResources(this.domainUpDown2, "domainUpDown2");
            this.domainUpDown2.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.domainUpDown2.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.domainUpDown2.Name = "domainUpDown2";
            this.domainUpDown2.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // checkBoxBookmarks
            // 
            resources.ApplyResources(this.checkBoxBookmarks, "checkBoxBookmarks");
            this.checkBoxBookmarks.Name = "checkBoxBookmarks";
            this.checkBoxBookmarks.UseVisualStyleBackColor = true;
            // 
            // radioButtonMarkup
            // 
            resources.ApplyResources(this.radioButtonMarkup, "radioButtonMarkup");
            this.radioButtonMarkup.Name = "radioButtonMarkup";
            this.radioButtonMarkup.TabStop = true;
            this.radioButtonMarkup.UseVisualStyleBackColor = true;
            // 
            // radioButtonHeadings
            // 
            resources.ApplyResources(this.radioButtonHeadings, "radioButtonHeadings");
            this.radioButtonHeadings.Name = "radioButtonHeadings";
            this.radioButtonHeadings.TabStop = true;
            this.radioButtonHeadings.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.checkBoxBookmarks);
            this.groupBox3.Controls.Add(this.radioButtonHeadings);
            this.groupBox3.Controls.Add(this.radioButtonWordBookmarks);
            this.groupBox3.Controls.Add(this.checkBoxDocumentProperties);
            this.groupBox3.Controls.Add(this.checkBoxDocumentStructureTags);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // radioButtonWordBookmarks
            // 
            resources.ApplyResources(this.radioButtonWordBookmarks, "radioButtonWordBookmarks");
            this.radioButtonWordBookmarks.Name = "radioButtonWordBookmarks";
            this.radioButtonWordBookmarks.TabStop = true;
            this.radioButtonWordBookmarks.UseVisualStyleBackColor = true;
            // 
            // checkBoxDocumentProperties
            // 
            resources.ApplyResources(this.checkBoxDocumentProperties, "checkBoxDocumentProperties");
            this.checkBoxDocumentProperties.Name = "checkBoxDocumentProperties";
            this.checkBoxDocumentProperties.UseVisualStyleBackColor = true;
            // 
            // checkBoxDocumentStructureTags
            // 
            resources.ApplyResources(this.checkBoxDocumentStructureTags, "checkBoxDocumentStructureTags");
            this.checkBoxDocumentStructureTags.Name = "checkBoxDocumentStructureTags";
            this.checkBoxDocumentStructureTags.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.radioButtonDocument);
            this.groupBox2.Controls.Add(this.radioButtonMarkup);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBoxPDF
            // 
            resources.ApplyResources(this.groupBoxPDF, "groupBoxPDF");
            this.groupBoxPDF.Controls.Add(this.checkBoxBitmapText);
            this.groupBoxPDF.Controls.Add(this.checkBoxISO);
            this.groupBoxPDF.FlatStyle = FlatStyle.Popup;
            this.groupBoxPDF.Name = "groupBoxPDF";
            this.groupBoxPDF.TabStop = false;
            // 
            // checkBoxBitmapText
            // 
            resources.ApplyResources(this.checkBoxBitmapText, "checkBoxBitmapText");
            this.checkBoxBitmapText.Name = "checkBoxBitmapText";
            this.checkBoxBitmapText.UseVisualStyleBackColor = true;
            // 
            // checkBoxISO
            // 
            resources.ApplyResources(this.checkBoxISO, "checkBoxISO");
            this.checkBoxISO.Name = "checkBoxISO";
            this.checkBoxISO.UseVisualStyleBackColor = true;
            // 
            // LocalizableWordOptionsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBoxPDF);
            this.Name = "LocalizableWordOptionsForm";
            ((ISupportInitialize)(this.domainUpDown1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.domainUpDown2)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxPDF.ResumeLayout(false);
            this.groupBoxPDF.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
