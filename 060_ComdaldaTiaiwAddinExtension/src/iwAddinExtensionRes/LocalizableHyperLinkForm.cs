// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>The dialog that asks for a hyperlink's text.</summary>
    public class LocalizableHyperLinkForm : Form
    {
        private IContainer components;
        protected Label lblHyperlink;
        protected TextBox txtHyperlinkText;
        protected Button buttonOK;
        protected Button buttonCancel;

        public LocalizableHyperLinkForm()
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
            lblHyperlink = new Label();
            txtHyperlinkText = new TextBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            lblHyperlink.Name = "lblHyperlink";
            lblHyperlink.Location = new Point(12, 12);
            lblHyperlink.Size = new Size(390, 18);
            Controls.Add(lblHyperlink);
            txtHyperlinkText.Name = "txtHyperlinkText";
            txtHyperlinkText.Location = new Point(12, 34);
            txtHyperlinkText.Size = new Size(390, 22);
            Controls.Add(txtHyperlinkText);
            buttonOK.Name = "buttonOK";
            buttonOK.Location = new Point(236, 68);
            buttonOK.Size = new Size(80, 26);
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Text = "OK";
            Controls.Add(buttonOK);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Location = new Point(322, 68);
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Text = "Cancel";
            Controls.Add(buttonCancel);
            Name = "LocalizableHyperLinkForm";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(420, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
