namespace Com.daldaTia.iwAddinExtension
{
	using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Form containing the field element of WAddinCompareForm
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LocalizableWAddinCompareForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.ComboBox comboBoxOriginal;
        protected System.Windows.Forms.Button buttonBrowseOriginal;
        protected System.Windows.Forms.Label lblOriginal;
        protected System.Windows.Forms.GroupBox groupBox1;
        protected System.Windows.Forms.GroupBox groupBox2;
        protected System.Windows.Forms.ComboBox comboBoxRevised;
        protected System.Windows.Forms.Button buttonBrowseRevised;
        protected System.Windows.Forms.Label lblRevised;
        protected System.Windows.Forms.Button buttonSwap;
        protected System.Windows.Forms.GroupBox groupBox3;
        protected System.Windows.Forms.CheckBox chkignoreAllComparisonWarnings;
        protected System.Windows.Forms.CheckBox chkCompareFields;
        protected System.Windows.Forms.CheckBox chkCompareTextboxes;
        protected System.Windows.Forms.CheckBox chkCompareFootnotes;
        protected System.Windows.Forms.CheckBox chkCompareHeaders;
        protected System.Windows.Forms.CheckBox chkCompareTables;
        protected System.Windows.Forms.CheckBox chkCompareWhiteSpace;
        protected System.Windows.Forms.CheckBox chkCompareCaseChanges;
        protected System.Windows.Forms.CheckBox chkCompareFormatting;
        protected System.Windows.Forms.CheckBox chkCompareComments;
        protected System.Windows.Forms.CheckBox chkCompareMoves;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.RadioButton CharLevel;
        protected System.Windows.Forms.RadioButton WordLevel;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.RadioButton FormatFormOriginal;
        protected System.Windows.Forms.RadioButton FormatFromRevised;
        protected System.Windows.Forms.RadioButton FormatFromPrompt;
        protected System.Windows.Forms.Button buttonCancel;
        protected System.Windows.Forms.Button buttonHelp;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.Panel panel2;
        protected System.Windows.Forms.ToolTip toolTip1;
        protected System.Windows.Forms.Button buttonOK1;
        protected System.Windows.Forms.TextBox textBoxOriginal;
        protected System.Windows.Forms.TextBox textBoxRevised;
        protected System.Windows.Forms.HelpProvider helpProvider1;

        /// <summary>
        /// Default constructor for the LocalizableWAddinCompareForm class
        /// </summary>
        public LocalizableWAddinCompareForm()
        {
            global::daldaTia.Utilities.FormUtils.InitializeComponent(Com.daldaTia.iwAddinExtension.Properties.Resources.Culture
				,() => {
            InitializeComponent();
			});

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableWAddinCompareForm));
            this.comboBoxOriginal = new System.Windows.Forms.ComboBox();
            this.buttonBrowseOriginal = new System.Windows.Forms.Button();
            this.lblOriginal = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxOriginal = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBoxRevised = new System.Windows.Forms.TextBox();
            this.comboBoxRevised = new System.Windows.Forms.ComboBox();
            this.buttonBrowseRevised = new System.Windows.Forms.Button();
            this.lblRevised = new System.Windows.Forms.Label();
            this.buttonSwap = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkCompareFields = new System.Windows.Forms.CheckBox();
            this.chkCompareTextboxes = new System.Windows.Forms.CheckBox();
            this.chkCompareFootnotes = new System.Windows.Forms.CheckBox();
            this.chkCompareHeaders = new System.Windows.Forms.CheckBox();
            this.chkCompareTables = new System.Windows.Forms.CheckBox();
            this.chkCompareWhiteSpace = new System.Windows.Forms.CheckBox();
            this.chkCompareCaseChanges = new System.Windows.Forms.CheckBox();
            this.chkCompareFormatting = new System.Windows.Forms.CheckBox();
            this.chkCompareComments = new System.Windows.Forms.CheckBox();
            this.chkCompareMoves = new System.Windows.Forms.CheckBox();
            this.chkignoreAllComparisonWarnings = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.CharLevel = new System.Windows.Forms.RadioButton();
            this.WordLevel = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.FormatFormOriginal = new System.Windows.Forms.RadioButton();
            this.FormatFromRevised = new System.Windows.Forms.RadioButton();
            this.FormatFromPrompt = new System.Windows.Forms.RadioButton();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonOK1 = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxOriginal
            // 
            this.comboBoxOriginal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOriginal.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxOriginal, "comboBoxOriginal");
            this.comboBoxOriginal.Name = "comboBoxOriginal";
            // 
            // buttonBrowseOriginal
            // 
            resources.ApplyResources(this.buttonBrowseOriginal, "buttonBrowseOriginal");
            this.buttonBrowseOriginal.Name = "buttonBrowseOriginal";
            this.buttonBrowseOriginal.UseVisualStyleBackColor = true;
            // 
            // lblOriginal
            // 
            resources.ApplyResources(this.lblOriginal, "lblOriginal");
            this.lblOriginal.Name = "lblOriginal";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxOriginal);
            this.groupBox1.Controls.Add(this.comboBoxOriginal);
            this.groupBox1.Controls.Add(this.buttonBrowseOriginal);
            this.groupBox1.Controls.Add(this.lblOriginal);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // textBoxOriginal
            // 
            resources.ApplyResources(this.textBoxOriginal, "textBoxOriginal");
            this.textBoxOriginal.Name = "textBoxOriginal";
            this.textBoxOriginal.ReadOnly = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBoxRevised);
            this.groupBox2.Controls.Add(this.comboBoxRevised);
            this.groupBox2.Controls.Add(this.buttonBrowseRevised);
            this.groupBox2.Controls.Add(this.lblRevised);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // textBoxRevised
            // 
            resources.ApplyResources(this.textBoxRevised, "textBoxRevised");
            this.textBoxRevised.Name = "textBoxRevised";
            this.textBoxRevised.ReadOnly = true;
            // 
            // comboBoxRevised
            // 
            this.comboBoxRevised.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRevised.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRevised, "comboBoxRevised");
            this.comboBoxRevised.Name = "comboBoxRevised";
            // 
            // buttonBrowseRevised
            // 
            resources.ApplyResources(this.buttonBrowseRevised, "buttonBrowseRevised");
            this.buttonBrowseRevised.Name = "buttonBrowseRevised";
            this.buttonBrowseRevised.UseVisualStyleBackColor = true;
            // 
            // lblRevised
            // 
            resources.ApplyResources(this.lblRevised, "lblRevised");
            this.lblRevised.Name = "lblRevised";
            // 
            // buttonSwap
            // 
            this.buttonSwap.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.buttonSwap, "buttonSwap");
            this.buttonSwap.Name = "buttonSwap";
            this.buttonSwap.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chkCompareFields);
            this.groupBox3.Controls.Add(this.chkCompareTextboxes);
            this.groupBox3.Controls.Add(this.chkCompareFootnotes);
            this.groupBox3.Controls.Add(this.chkCompareHeaders);
            this.groupBox3.Controls.Add(this.chkCompareTables);
            this.groupBox3.Controls.Add(this.chkCompareWhiteSpace);
            this.groupBox3.Controls.Add(this.chkCompareCaseChanges);
            this.groupBox3.Controls.Add(this.chkCompareFormatting);
            this.groupBox3.Controls.Add(this.chkCompareComments);
            this.groupBox3.Controls.Add(this.chkCompareMoves);
            this.groupBox3.Controls.Add(this.chkignoreAllComparisonWarnings);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // chkCompareFields
            // 
            resources.ApplyResources(this.chkCompareFields, "chkCompareFields");
            this.chkCompareFields.Checked = true;
            this.chkCompareFields.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareFields.Name = "chkCompareFields";
            this.chkCompareFields.UseVisualStyleBackColor = true;
            // 
            // chkCompareTextboxes
            // 
            resources.ApplyResources(this.chkCompareTextboxes, "chkCompareTextboxes");
            this.chkCompareTextboxes.Checked = true;
            this.chkCompareTextboxes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareTextboxes.Name = "chkCompareTextboxes";
            this.chkCompareTextboxes.UseVisualStyleBackColor = true;
            // 
            // chkCompareFootnotes
            // 
            resources.ApplyResources(this.chkCompareFootnotes, "chkCompareFootnotes");
            this.chkCompareFootnotes.Checked = true;
            this.chkCompareFootnotes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareFootnotes.Name = "chkCompareFootnotes";
            this.chkCompareFootnotes.UseVisualStyleBackColor = true;
            // 
            // chkCompareHeaders
            // 
            resources.ApplyResources(this.chkCompareHeaders, "chkCompareHeaders");
            this.chkCompareHeaders.Checked = true;
            this.chkCompareHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareHeaders.Name = "chkCompareHeaders";
            this.chkCompareHeaders.UseVisualStyleBackColor = true;
            // 
            // chkCompareTables
            // 
            resources.ApplyResources(this.chkCompareTables, "chkCompareTables");
            this.chkCompareTables.Checked = true;
            this.chkCompareTables.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareTables.Name = "chkCompareTables";
            this.chkCompareTables.UseVisualStyleBackColor = true;
            // 
            // chkCompareWhiteSpace
            // 
            resources.ApplyResources(this.chkCompareWhiteSpace, "chkCompareWhiteSpace");
            this.chkCompareWhiteSpace.Checked = true;
            this.chkCompareWhiteSpace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareWhiteSpace.Name = "chkCompareWhiteSpace";
            this.chkCompareWhiteSpace.UseVisualStyleBackColor = true;
            // 
            // chkCompareCaseChanges
            // 
            resources.ApplyResources(this.chkCompareCaseChanges, "chkCompareCaseChanges");
            this.chkCompareCaseChanges.Checked = true;
            this.chkCompareCaseChanges.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareCaseChanges.Name = "chkCompareCaseChanges";
            this.chkCompareCaseChanges.UseVisualStyleBackColor = true;
            // 
            // chkCompareFormatting
            // 
            resources.ApplyResources(this.chkCompareFormatting, "chkCompareFormatting");
            this.chkCompareFormatting.Checked = true;
            this.chkCompareFormatting.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareFormatting.Name = "chkCompareFormatting";
            this.chkCompareFormatting.UseVisualStyleBackColor = true;
            // 
            // chkCompareComments
            // 
            resources.ApplyResources(this.chkCompareComments, "chkCompareComments");
            this.chkCompareComments.Checked = true;
            this.chkCompareComments.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareComments.Name = "chkCompareComments";
            this.chkCompareComments.UseVisualStyleBackColor = true;
            // 
            // chkCompareMoves
            // 
            resources.ApplyResources(this.chkCompareMoves, "chkCompareMoves");
            this.chkCompareMoves.Checked = true;
            this.chkCompareMoves.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCompareMoves.Name = "chkCompareMoves";
            this.chkCompareMoves.UseVisualStyleBackColor = true;
            // 
            // chkignoreAllComparisonWarnings
            // 
            resources.ApplyResources(this.chkignoreAllComparisonWarnings, "chkignoreAllComparisonWarnings");
            this.chkignoreAllComparisonWarnings.Checked = true;
            this.chkignoreAllComparisonWarnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkignoreAllComparisonWarnings.Name = "chkignoreAllComparisonWarnings";
            this.chkignoreAllComparisonWarnings.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // CharLevel
            // 
            resources.ApplyResources(this.CharLevel, "CharLevel");
            this.CharLevel.Name = "CharLevel";
            this.CharLevel.UseVisualStyleBackColor = true;
            // 
            // WordLevel
            // 
            resources.ApplyResources(this.WordLevel, "WordLevel");
            this.WordLevel.Checked = true;
            this.WordLevel.Name = "WordLevel";
            this.WordLevel.TabStop = true;
            this.WordLevel.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // FormatFormOriginal
            // 
            resources.ApplyResources(this.FormatFormOriginal, "FormatFormOriginal");
            this.FormatFormOriginal.Name = "FormatFormOriginal";
            this.FormatFormOriginal.UseVisualStyleBackColor = true;
            // 
            // FormatFromRevised
            // 
            resources.ApplyResources(this.FormatFromRevised, "FormatFromRevised");
            this.FormatFromRevised.Checked = true;
            this.FormatFromRevised.Name = "FormatFromRevised";
            this.FormatFromRevised.TabStop = true;
            this.FormatFromRevised.UseVisualStyleBackColor = true;
            // 
            // FormatFromPrompt
            // 
            resources.ApplyResources(this.FormatFromPrompt, "FormatFromPrompt");
            this.FormatFromPrompt.Name = "FormatFromPrompt";
            this.FormatFromPrompt.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.CharLevel);
            this.panel1.Controls.Add(this.WordLevel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.FormatFormOriginal);
            this.panel2.Controls.Add(this.FormatFromRevised);
            this.panel2.Controls.Add(this.FormatFromPrompt);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // buttonOK1
            // 
            this.buttonOK1.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK1, "buttonOK1");
            this.buttonOK1.Name = "buttonOK1";
            this.buttonOK1.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            this.AcceptButton = this.buttonOK1;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonOK1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.buttonSwap);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = nameof(LocalizableWAddinCompareForm);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
