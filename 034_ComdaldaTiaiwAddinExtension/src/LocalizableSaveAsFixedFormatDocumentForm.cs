/*
 * Builds a fixed-border dialog whose controls take their text, layout and help settings from
 * localized resources. The constructor passes the designer setup to FormUtils.InitializeComponent
 * along with the resource culture. The fields are protected, so derived forms can fill the
 * read-only document fields and read the user's choices.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Drawing;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [ExcludeFromCodeCoverage]
    public class LocalizableSaveAsFixedFormatDocumentForm : Form
    {
        public LocalizableSaveAsFixedFormatDocumentForm()
        {
            FormUtils.InitializeComponent(Properties.Resources.Culture, () =>
            {
                InitializeComponent();
            });
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this check keeps Dispose
            // from throwing on null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form dispose also releases the child controls added in InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizableSaveAsFixedFormatDocumentForm));
            this.textBoxDatabase = new TextBox();
            this.label1 = new CustomLabel();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.textBoxNumber = new TextBox();
            this.textBoxVersion = new TextBox();
            this.textBoxDescription = new TextBox();
            this.groupBoxDocumentInformation = new GroupBox();
            this.radioBtnNewVersion = new RadioButton();
            this.radioBtnNewDocument = new RadioButton();
            this.groupBoxDocumentOptions = new GroupBox();
            this.checkBoxRelate = new CheckBox();
            this.chkBxViewDocAfterPublish = new CheckBox();
            this.btnnOk = new Button();
            this.btnCancel = new Button();
            this.btnHelp = new Button();
            this.radioBtnStandard = new RadioButton();
            this.radioBtnMinimumSize = new RadioButton();
            this.label5 = new CustomLabel();
            this.groupBoxPublishingOptions = new GroupBox();
            this.panelExportOptions = new Panel();
            this.helpSaveAsPDFProvider = new HelpProvider();
            this.groupBoxEmailOptions = new GroupBox();
            this.radioButtonSendCopy = new RadioButton();
            this.radioButtonSendLink = new RadioButton();
            this.groupBoxDocumentInformation.SuspendLayout();
            this.groupBoxDocumentOptions.SuspendLayout();
            this.groupBoxPublishingOptions.SuspendLayout();
            this.groupBoxEmailOptions.SuspendLayout();
            SuspendLayout();
            // 
            // textBoxDatabase
            // 
            resources.ApplyResources(this.textBoxDatabase, "textBoxDatabase");
            this.textBoxDatabase.BorderStyle = BorderStyle.None;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.textBoxDatabase, resources.GetString("textBoxDatabase.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.textBoxDatabase, ((HelpNavigator) (resources.GetObject("textBoxDatabase.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.textBoxDatabase, resources.GetString("textBoxDatabase.HelpString"));
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.ReadOnly = true;
            this.helpSaveAsPDFProvider.SetShowHelp(this.textBoxDatabase, ((bool) (resources.GetObject("textBoxDatabase.ShowHelp"))));
            this.textBoxDatabase.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.label1, resources.GetString("label1.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.label1, ((HelpNavigator) (resources.GetObject("label1.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.label1, resources.GetString("label1.HelpString"));
            this.label1.Name = "label1";
            this.helpSaveAsPDFProvider.SetShowHelp(this.label1, ((bool) (resources.GetObject("label1.ShowHelp"))));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.label2, resources.GetString("label2.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.label2, ((HelpNavigator) (resources.GetObject("label2.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.label2, resources.GetString("label2.HelpString"));
            this.label2.Name = "label2";
            this.helpSaveAsPDFProvider.SetShowHelp(this.label2, ((bool) (resources.GetObject("label2.ShowHelp"))));
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.label3, resources.GetString("label3.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.label3, ((HelpNavigator) (resources.GetObject("label3.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.label3, resources.GetString("label3.HelpString"));
            this.label3.Name = "label3";
            this.helpSaveAsPDFProvider.SetShowHelp(this.label3, ((bool) (resources.GetObject("label3.ShowHelp"))));
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.label4, resources.GetString("label4.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.label4, ((HelpNavigator) (resources.GetObject("label4.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.label4, resources.GetString("label4.HelpString"));
            this.label4.Name = "label4";
            this.helpSaveAsPDFProvider.SetShowHelp(this.label4, ((bool) (resources.GetObject("label4.ShowHelp"))));
            // 
            // textBoxNumber
            // 
            resources.ApplyResources(this.textBoxNumber, "textBoxNumber");
            this.textBoxNumber.BorderStyle = BorderStyle.None;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.textBoxNumber, resources.GetString("textBoxNumber.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.textBoxNumber, ((HelpNavigator) (resources.GetObject("textBoxNumber.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.textBoxNumber, resources.GetString("textBoxNumber.HelpString"));
            this.textBoxNumber.Name = "textBoxNumber";
            this.textBoxNumber.ReadOnly = true;
            this.helpSaveAsPDFProvider.SetShowHelp(this.textBoxNumber, ((bool) (resources.GetObject("textBoxNumber.ShowHelp"))));
            this.textBoxNumber.TabStop = false;
            // 
            // textBoxVersion
            // 
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.BorderStyle = BorderStyle.None;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.textBoxVersion, resources.GetString("textBoxVersion.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.textBoxVersion, ((HelpNavigator) (resources.GetObject("textBoxVersion.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.textBoxVersion, resources.GetString("textBoxVersion.HelpString"));
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            this.helpSaveAsPDFProvider.SetShowHelp(this.textBoxVersion, ((bool) (resources.GetObject("textBoxVersion.ShowHelp"))));
            this.textBoxVersion.TabStop = false;
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.BorderStyle = BorderStyle.None;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.textBoxDescription, resources.GetString("textBoxDescription.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.textBoxDescription, ((HelpNavigator) (resources.GetObject("textBoxDescription.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.textBoxDescription, resources.GetString("textBoxDescription.HelpString"));
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ReadOnly = true;
            this.helpSaveAsPDFProvider.SetShowHelp(this.textBoxDescription, ((bool) (resources.GetObject("textBoxDescription.ShowHelp"))));
            this.textBoxDescription.TabStop = false;
            // 
            // groupBoxDocumentInformation
            // 
            resources.ApplyResources(this.groupBoxDocumentInformation, "groupBoxDocumentInformation");
            this.groupBoxDocumentInformation.Controls.Add(this.textBoxDescription);
            this.groupBoxDocumentInformation.Controls.Add(this.textBoxVersion);
            this.groupBoxDocumentInformation.Controls.Add(this.textBoxNumber);
            this.groupBoxDocumentInformation.Controls.Add(this.label4);
            this.groupBoxDocumentInformation.Controls.Add(this.label3);
            this.groupBoxDocumentInformation.Controls.Add(this.label2);
            this.groupBoxDocumentInformation.Controls.Add(this.label1);
            this.groupBoxDocumentInformation.Controls.Add(this.textBoxDatabase);
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.groupBoxDocumentInformation, resources.GetString("groupBoxDocumentInformation.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.groupBoxDocumentInformation, ((HelpNavigator) (resources.GetObject("groupBoxDocumentInformation.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.groupBoxDocumentInformation, resources.GetString("groupBoxDocumentInformation.HelpString"));
            this.groupBoxDocumentInformation.Name = "groupBoxDocumentInformation";
            this.helpSaveAsPDFProvider.SetShowHelp(this.groupBoxDocumentInformation, ((bool) (resources.GetObject("groupBoxDocumentInformation.ShowHelp"))));
            this.groupBoxDocumentInformation.TabStop = true;
            // 
            // radioBtnNewVersion
            // 
            resources.ApplyResources(this.radioBtnNewVersion, "radioBtnNewVersion");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.radioBtnNewVersion, resources.GetString("radioBtnNewVersion.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.radioBtnNewVersion, ((HelpNavigator) (resources.GetObject("radioBtnNewVersion.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.radioBtnNewVersion, resources.GetString("radioBtnNewVersion.HelpString"));
            this.radioBtnNewVersion.Name = "radioBtnNewVersion";
            this.helpSaveAsPDFProvider.SetShowHelp(this.radioBtnNewVersion, ((bool) (resources.GetObject("radioBtnNewVersion.ShowHelp"))));
            this.radioBtnNewVersion.TabStop = true;
            this.radioBtnNewVersion.UseVisualStyleBackColor = true;
            // 
            // radioBtnNewDocument
            // 
            resources.ApplyResources(this.radioBtnNewDocument, "radioBtnNewDocument");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.radioBtnNewDocument, resources.GetString("radioBtnNewDocument.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.radioBtnNewDocument, ((HelpNavigator) (resources.GetObject("radioBtnNewDocument.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.radioBtnNewDocument, resources.GetString("radioBtnNewDocument.HelpString"));
            this.radioBtnNewDocument.Name = "radioBtnNewDocument";
            this.helpSaveAsPDFProvider.SetShowHelp(this.radioBtnNewDocument, ((bool) (resources.GetObject("radioBtnNewDocument.ShowHelp"))));
            this.radioBtnNewDocument.TabStop = true;
            this.radioBtnNewDocument.UseVisualStyleBackColor = true;
            // 
            // groupBoxDocumentOptions
            // 
            resources.ApplyResources(this.groupBoxDocumentOptions, "groupBoxDocumentOptions");
            this.groupBoxDocumentOptions.BackColor = SystemColors.Control;
            this.groupBoxDocumentOptions.Controls.Add(this.checkBoxRelate);
            this.groupBoxDocumentOptions.Controls.Add(this.radioBtnNewDocument);
            this.groupBoxDocumentOptions.Controls.Add(this.radioBtnNewVersion);
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.groupBoxDocumentOptions, resources.GetString("groupBoxDocumentOptions.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.groupBoxDocumentOptions, ((HelpNavigator) (resources.GetObject("groupBoxDocumentOptions.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.groupBoxDocumentOptions, resources.GetString("groupBoxDocumentOptions.HelpString"));
            this.groupBoxDocumentOptions.Name = "groupBoxDocumentOptions";
            this.helpSaveAsPDFProvider.SetShowHelp(this.groupBoxDocumentOptions, ((bool) (resources.GetObject("groupBoxDocumentOptions.ShowHelp"))));
            this.groupBoxDocumentOptions.TabStop = false;
            // 
            // checkBoxRelate
            // 
            resources.ApplyResources(this.checkBoxRelate, "checkBoxRelate");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.checkBoxRelate, resources.GetString("checkBoxRelate.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.checkBoxRelate, ((HelpNavigator) (resources.GetObject("checkBoxRelate.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.checkBoxRelate, resources.GetString("checkBoxRelate.HelpString"));
            this.checkBoxRelate.Name = "checkBoxRelate";
            this.helpSaveAsPDFProvider.SetShowHelp(this.checkBoxRelate, ((bool) (resources.GetObject("checkBoxRelate.ShowHelp"))));
            this.checkBoxRelate.UseVisualStyleBackColor = true;
            // 
            // chkBxViewDocAfterPublish
            // 
            resources.ApplyResources(this.chkBxViewDocAfterPublish, "chkBxViewDocAfterPublish");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.chkBxViewDocAfterPublish, resources.GetString("chkBxViewDocAfterPublish.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.chkBxViewDocAfterPublish, ((HelpNavigator) (resources.GetObject("chkBxViewDocAfterPublish.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.chkBxViewDocAfterPublish, resources.GetString("chkBxViewDocAfterPublish.HelpString"));
            this.chkBxViewDocAfterPublish.Name = "chkBxViewDocAfterPublish";
            this.helpSaveAsPDFProvider.SetShowHelp(this.chkBxViewDocAfterPublish, ((bool) (resources.GetObject("chkBxViewDocAfterPublish.ShowHelp"))));
            this.chkBxViewDocAfterPublish.UseVisualStyleBackColor = true;
            // 
            // btnnOk
            // 
            resources.ApplyResources(this.btnnOk, "btnnOk");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.btnnOk, resources.GetString("btnnOk.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.btnnOk, ((HelpNavigator) (resources.GetObject("btnnOk.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.btnnOk, resources.GetString("btnnOk.HelpString"));
            this.btnnOk.Name = "btnnOk";
            this.helpSaveAsPDFProvider.SetShowHelp(this.btnnOk, ((bool) (resources.GetObject("btnnOk.ShowHelp"))));
            this.btnnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.btnCancel, resources.GetString("btnCancel.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.btnCancel, ((HelpNavigator) (resources.GetObject("btnCancel.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.btnCancel, resources.GetString("btnCancel.HelpString"));
            this.btnCancel.Name = "btnCancel";
            this.helpSaveAsPDFProvider.SetShowHelp(this.btnCancel, ((bool) (resources.GetObject("btnCancel.ShowHelp"))));
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.btnHelp, resources.GetString("btnHelp.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.btnHelp, ((HelpNavigator) (resources.GetObject("btnHelp.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.btnHelp, resources.GetString("btnHelp.HelpString"));
            this.btnHelp.Name = "btnHelp";
            this.helpSaveAsPDFProvider.SetShowHelp(this.btnHelp, ((bool) (resources.GetObject("btnHelp.ShowHelp"))));
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // radioBtnStandard
            // 
            resources.ApplyResources(this.radioBtnStandard, "radioBtnStandard");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.radioBtnStandard, resources.GetString("radioBtnStandard.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.radioBtnStandard, ((HelpNavigator) (resources.GetObject("radioBtnStandard.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.radioBtnStandard, resources.GetString("radioBtnStandard.HelpString"));
            this.radioBtnStandard.Name = "radioBtnStandard";
            this.helpSaveAsPDFProvider.SetShowHelp(this.radioBtnStandard, ((bool) (resources.GetObject("radioBtnStandard.ShowHelp"))));
            this.radioBtnStandard.TabStop = true;
            this.radioBtnStandard.UseVisualStyleBackColor = true;
            // 
            // radioBtnMinimumSize
            // 
            resources.ApplyResources(this.radioBtnMinimumSize, "radioBtnMinimumSize");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.radioBtnMinimumSize, resources.GetString("radioBtnMinimumSize.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.radioBtnMinimumSize, ((HelpNavigator) (resources.GetObject("radioBtnMinimumSize.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.radioBtnMinimumSize, resources.GetString("radioBtnMinimumSize.HelpString"));
            this.radioBtnMinimumSize.Name = "radioBtnMinimumSize";
            this.helpSaveAsPDFProvider.SetShowHelp(this.radioBtnMinimumSize, ((bool) (resources.GetObject("radioBtnMinimumSize.ShowHelp"))));
            this.radioBtnMinimumSize.TabStop = true;
            this.radioBtnMinimumSize.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.label5, resources.GetString("label5.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.label5, ((HelpNavigator) (resources.GetObject("label5.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.label5, resources.GetString("label5.HelpString"));
            this.label5.Name = "label5";
            this.helpSaveAsPDFProvider.SetShowHelp(this.label5, ((bool) (resources.GetObject("label5.ShowHelp"))));
            // 
            // groupBoxPublishingOptions
            // 
            resources.ApplyResources(this.groupBoxPublishingOptions, "groupBoxPublishingOptions");
            this.groupBoxPublishingOptions.Controls.Add(this.label5);
            this.groupBoxPublishingOptions.Controls.Add(this.radioBtnMinimumSize);
            this.groupBoxPublishingOptions.Controls.Add(this.radioBtnStandard);
            this.groupBoxPublishingOptions.Controls.Add(this.chkBxViewDocAfterPublish);
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.groupBoxPublishingOptions, resources.GetString("groupBoxPublishingOptions.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.groupBoxPublishingOptions, ((HelpNavigator) (resources.GetObject("groupBoxPublishingOptions.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.groupBoxPublishingOptions, resources.GetString("groupBoxPublishingOptions.HelpString"));
            this.groupBoxPublishingOptions.Name = "groupBoxPublishingOptions";
            this.helpSaveAsPDFProvider.SetShowHelp(this.groupBoxPublishingOptions, ((bool) (resources.GetObject("groupBoxPublishingOptions.ShowHelp"))));
            this.groupBoxPublishingOptions.TabStop = false;
            // 
            // panelExportOptions
            // 
            resources.ApplyResources(this.panelExportOptions, "panelExportOptions");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.panelExportOptions, resources.GetString("panelExportOptions.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.panelExportOptions, ((HelpNavigator) (resources.GetObject("panelExportOptions.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.panelExportOptions, resources.GetString("panelExportOptions.HelpString"));
            this.panelExportOptions.Name = "panelExportOptions";
            this.panelExportOptions.TabStop = true;
            this.helpSaveAsPDFProvider.SetShowHelp(this.panelExportOptions, ((bool) (resources.GetObject("panelExportOptions.ShowHelp"))));
            // 
            // helpSaveAsPDFProvider
            // 
            resources.ApplyResources(this.helpSaveAsPDFProvider, "helpSaveAsPDFProvider");
            // 
            // groupBoxEmailOptions
            // 
            resources.ApplyResources(this.groupBoxEmailOptions, "groupBoxEmailOptions");
            this.groupBoxEmailOptions.Controls.Add(this.radioButtonSendCopy);
            this.groupBoxEmailOptions.Controls.Add(this.radioButtonSendLink);
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.groupBoxEmailOptions, resources.GetString("groupBoxEmailOptions.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.groupBoxEmailOptions, ((HelpNavigator) (resources.GetObject("groupBoxEmailOptions.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.groupBoxEmailOptions, resources.GetString("groupBoxEmailOptions.HelpString"));
            this.groupBoxEmailOptions.Name = "groupBoxEmailOptions";
            this.helpSaveAsPDFProvider.SetShowHelp(this.groupBoxEmailOptions, ((bool) (resources.GetObject("groupBoxEmailOptions.ShowHelp"))));
            this.groupBoxEmailOptions.TabStop = false;
            // 
            // radioButtonSendCopy
            // 
            resources.ApplyResources(this.radioButtonSendCopy, "radioButtonSendCopy");
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.radioButtonSendCopy, resources.GetString("radioButtonSendCopy.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.radioButtonSendCopy, ((HelpNavigator) (resources.GetObject("radioButtonSendCopy.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.radioButtonSendCopy, resources.GetString("radioButtonSendCopy.HelpString"));
            this.radioButtonSendCopy.Name = "radioButtonSendCopy";
            this.helpSaveAsPDFProvider.SetShowHelp(this.radioButtonSendCopy, ((bool) (resources.GetObject("radioButtonSendCopy.ShowHelp"))));
            this.radioButtonSendCopy.UseVisualStyleBackColor = true;
            // 
            // radioButtonSendLink
            // 
            resources.ApplyResources(this.radioButtonSendLink, "radioButtonSendLink");
            this.radioButtonSendLink.Checked = true;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this.radioButtonSendLink, resources.GetString("radioButtonSendLink.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this.radioButtonSendLink, ((HelpNavigator) (resources.GetObject("radioButtonSendLink.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this.radioButtonSendLink, resources.GetString("radioButtonSendLink.HelpString"));
            this.radioButtonSendLink.Name = "radioButtonSendLink";
            this.helpSaveAsPDFProvider.SetShowHelp(this.radioButtonSendLink, ((bool) (resources.GetObject("radioButtonSendLink.ShowHelp"))));
            this.radioButtonSendLink.TabStop = true;
            this.radioButtonSendLink.UseVisualStyleBackColor = true;
            // 
            // LocalizableSaveAsFixedFormatDocumentForm
            // 
            AcceptButton = btnnOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            CancelButton = btnCancel;
            Controls.Add(this.groupBoxEmailOptions);
            Controls.Add(this.panelExportOptions);
            Controls.Add(this.groupBoxPublishingOptions);
            Controls.Add(this.btnHelp);
            Controls.Add(this.btnCancel);
            Controls.Add(this.btnnOk);
            Controls.Add(this.groupBoxDocumentOptions);
            Controls.Add(this.groupBoxDocumentInformation);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            this.helpSaveAsPDFProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpSaveAsPDFProvider.SetHelpNavigator(this, ((HelpNavigator) (resources.GetObject("$this.HelpNavigator"))));
            this.helpSaveAsPDFProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LocalizableSaveAsFixedFormatDocumentForm";
            this.helpSaveAsPDFProvider.SetShowHelp(this, ((bool) (resources.GetObject("$this.ShowHelp"))));
            this.groupBoxDocumentInformation.ResumeLayout(false);
            this.groupBoxDocumentInformation.PerformLayout();
            this.groupBoxDocumentOptions.ResumeLayout(false);
            this.groupBoxDocumentOptions.PerformLayout();
            this.groupBoxPublishingOptions.ResumeLayout(false);
            this.groupBoxPublishingOptions.PerformLayout();
            this.groupBoxEmailOptions.ResumeLayout(false);
            this.groupBoxEmailOptions.PerformLayout();
            ResumeLayout(false);
        }

        IContainer components;
        /// <summary>
        /// This and the other document text boxes are read-only, borderless and skipped by Tab, so
        /// they only display values.
        /// </summary>
        protected TextBox textBoxDatabase;
        protected CustomLabel label1;
        protected Label label2;
        protected Label label3;
        protected Label label4;
        protected TextBox textBoxNumber;
        protected TextBox textBoxVersion;
        protected TextBox textBoxDescription;
        protected GroupBox groupBoxDocumentInformation;
        protected RadioButton radioBtnNewVersion;
        protected RadioButton radioBtnNewDocument;
        protected GroupBox groupBoxDocumentOptions;
        protected CheckBox chkBxViewDocAfterPublish;
        protected Button btnnOk;
        /// <summary>
        /// Because btnCancel is both CancelButton and DialogResult.Cancel, Esc or a click closes a
        /// modal dialog with Cancel.
        /// </summary>
        protected Button btnCancel;
        protected Button btnHelp;
        protected RadioButton radioBtnStandard;
        protected RadioButton radioBtnMinimumSize;
        protected CustomLabel label5;
        protected GroupBox groupBoxPublishingOptions;
        protected Panel panelExportOptions;
        protected HelpProvider helpSaveAsPDFProvider;
        protected CheckBox checkBoxRelate;
        protected GroupBox groupBoxEmailOptions;
        protected RadioButton radioButtonSendCopy;
        /// <summary>
        /// This option starts checked, so link is the default email choice.
        /// </summary>
        protected RadioButton radioButtonSendLink;
    }
}
