// Base of the links/copy-link windows (the Localizable* pattern of Com.daldaTia.WorkAddInRes): the controls, laid out in code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>The dialog that shows a document link to copy.</summary>
    public class LocalizableCopyLinkForm : Form
    {
        private IContainer components;
        protected TextBox textBoxLink;
        protected Button buttonCopy;
        protected CustomLabel labelMsg;

        public LocalizableCopyLinkForm()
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
            textBoxLink = new TextBox();
            buttonCopy = new Button();
            labelMsg = new CustomLabel();
            SuspendLayout();
            textBoxLink.Name = "textBoxLink";
            textBoxLink.Location = new Point(12, 12);
            textBoxLink.Size = new Size(390, 22);
            textBoxLink.ReadOnly = true;
            Controls.Add(textBoxLink);
            buttonCopy.Name = "buttonCopy";
            buttonCopy.Location = new Point(12, 44);
            buttonCopy.Size = new Size(90, 26);
            buttonCopy.Text = LocalizableResources.LABEL_COPY_LINK;
            Controls.Add(buttonCopy);
            labelMsg.Name = "labelMsg";
            labelMsg.Location = new Point(110, 48);
            labelMsg.Size = new Size(290, 20);
            labelMsg.Visible = false;
            labelMsg.Text = "Link copied to clipboard.";
            Controls.Add(labelMsg);
            Name = "LocalizableCopyLinkForm";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(420, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
