// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>The links pane's message box: title, up to three lines, an ask-again option, OK/Cancel.</summary>
    public class LocalizableEditLinksToFilesMessageBox : Form
    {
        private IContainer components;
        protected CustomLabel labelTitle;
        protected Button buttonClose;
        protected Panel panelMessage;
        protected CustomLabel labelLine1;
        protected Label labelLine2;
        protected Label labelLine3;
        protected CheckBox checkBoxAskOption;
        protected Button buttonOK;
        protected Button buttonCancel;

        public LocalizableEditLinksToFilesMessageBox()
        {
            FormUtils.InitializeComponent(LocalizableResources.Culture, InitializeComponent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            labelTitle = new CustomLabel();
            buttonClose = new Button();
            panelMessage = new Panel();
            labelLine1 = new CustomLabel();
            labelLine2 = new Label();
            labelLine3 = new Label();
            checkBoxAskOption = new CheckBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            labelTitle.Name = "labelTitle";
            labelTitle.Location = new Point(12, 8);
            labelTitle.Size = new Size(340, 22);
            Controls.Add(labelTitle);
            buttonClose.Name = "buttonClose";
            buttonClose.Location = new Point(366, 6);
            buttonClose.Size = new Size(24, 24);
            Controls.Add(buttonClose);
            panelMessage.Name = "panelMessage";
            panelMessage.Location = new Point(0, 36);
            panelMessage.Size = new Size(400, 100);
            Controls.Add(panelMessage);
            labelLine1.Name = "labelLine1";
            labelLine1.Location = new Point(12, 4);
            labelLine1.Size = new Size(376, 20);
            panelMessage.Controls.Add(labelLine1);
            labelLine2.Name = "labelLine2";
            labelLine2.Location = new Point(12, 28);
            labelLine2.Size = new Size(376, 20);
            panelMessage.Controls.Add(labelLine2);
            labelLine3.Name = "labelLine3";
            labelLine3.Location = new Point(12, 52);
            labelLine3.Size = new Size(376, 20);
            panelMessage.Controls.Add(labelLine3);
            checkBoxAskOption.Name = "checkBoxAskOption";
            checkBoxAskOption.Location = new Point(12, 76);
            checkBoxAskOption.Size = new Size(376, 20);
            checkBoxAskOption.Text = "Don't ask me again";
            panelMessage.Controls.Add(checkBoxAskOption);
            buttonOK.Name = "buttonOK";
            buttonOK.Location = new Point(220, 146);
            buttonOK.Size = new Size(80, 26);
            buttonOK.Text = "OK";
            Controls.Add(buttonOK);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Location = new Point(308, 146);
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.Text = "Cancel";
            Controls.Add(buttonCancel);
            Name = "LocalizableEditLinksToFilesMessageBox";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(400, 180);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
