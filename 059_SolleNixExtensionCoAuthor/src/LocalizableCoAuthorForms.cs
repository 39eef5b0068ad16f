// The designer bases of the co-authoring dialogs: their controls and layout, texts from the
// extension's LocalizableResources. The dialogs themselves (CoAuthor*Form.cs) add the behaviour.
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>A message label screen readers can reach (selectable, a tab stop).</summary>
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        /// <summary>Puts a CustomLabel in the place of a plain label (same bounds, text, font) and returns it.</summary>
        public static Label Replace(Label label)
        {
            if (label == null || label is CustomLabel)
                return label;
            CustomLabel custom = new CustomLabel { Name = label.Name, Bounds = label.Bounds, Text = label.Text, Font = label.Font, AutoSize = label.AutoSize, Anchor = label.Anchor, TabIndex = label.TabIndex };
            Control parent = label.Parent;
            if (parent != null)
            {
                int index = parent.Controls.GetChildIndex(label);
                parent.Controls.Remove(label);
                parent.Controls.Add(custom);
                parent.Controls.SetChildIndex(custom, index);
            }
            label.Dispose();
            return custom;
        }
    }

    [ExcludeFromCodeCoverage]
    public class LocalizableCoAuthorPromptForm : Form
    {
        protected Label labelMessage;
        protected Button buttonYes;
        protected Button buttonNo;
        protected CheckBox checkBoxReviewInOutlook;

        public LocalizableCoAuthorPromptForm()
        {
            labelMessage = new Label { Name = "labelMessage", Bounds = new Rectangle(12, 12, 396, 40) };
            checkBoxReviewInOutlook = new CheckBox { Name = "checkBoxReviewInOutlook", Bounds = new Rectangle(12, 60, 396, 20), Text = "Review the e-mail before it is sent" };
            buttonYes = new Button { Name = "buttonYes", Bounds = new Rectangle(252, 92, 75, 26), Text = "&Yes" };
            buttonNo = new Button { Name = "buttonNo", Bounds = new Rectangle(333, 92, 75, 26), Text = "&No" };
            Controls.AddRange(new Control[] { labelMessage, checkBoxReviewInOutlook, buttonYes, buttonNo });
            Text = LocalizableResources.IDS_PRODUCT;
            ClientSize = new Size(420, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            AcceptButton = buttonYes;
            CancelButton = buttonNo;
        }
    }

    [ExcludeFromCodeCoverage]
    public class LocalizableCoAuthorCheckinForm : Form
    {
        protected Label labelMessage;
        protected GroupBox groupBoxOptions;
        protected RadioButton radioButtonReplaceOriginal;
        protected RadioButton radioButtonNewVersion;
        protected RadioButton radioButtonNewDocument;
        protected CheckBox checkBoxReviewInOutlook;
        protected Button buttonYes;
        protected Button buttonNo;

        public LocalizableCoAuthorCheckinForm()
        {
            labelMessage = new Label { Name = "labelMessage", Bounds = new Rectangle(12, 12, 396, 40) };
            radioButtonReplaceOriginal = new RadioButton { Name = "radioButtonReplaceOriginal", Bounds = new Rectangle(12, 20, 370, 20), Text = "Replace the original document" };
            radioButtonNewVersion = new RadioButton { Name = "radioButtonNewVersion", Bounds = new Rectangle(12, 44, 370, 20), Text = "Save as a new version" };
            radioButtonNewDocument = new RadioButton { Name = "radioButtonNewDocument", Bounds = new Rectangle(12, 68, 370, 20), Text = "Save as a new document" };
            groupBoxOptions = new GroupBox { Name = "groupBoxOptions", Bounds = new Rectangle(12, 58, 396, 96), Text = LocalizableResources.IDS_COAUTHORCHECKINCMD };
            groupBoxOptions.Controls.AddRange(new Control[] { radioButtonReplaceOriginal, radioButtonNewVersion, radioButtonNewDocument });
            checkBoxReviewInOutlook = new CheckBox { Name = "checkBoxReviewInOutlook", Bounds = new Rectangle(12, 160, 396, 20), Text = "Review the e-mail before it is sent" };
            buttonYes = new Button { Name = "buttonYes", Bounds = new Rectangle(252, 190, 75, 26), Text = "OK" };
            buttonNo = new Button { Name = "buttonNo", Bounds = new Rectangle(333, 190, 75, 26), Text = "Cancel" };
            Controls.AddRange(new Control[] { labelMessage, groupBoxOptions, checkBoxReviewInOutlook, buttonYes, buttonNo });
            Text = LocalizableResources.IDS_PRODUCT;
            ClientSize = new Size(420, 228);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            AcceptButton = buttonYes;
            CancelButton = buttonNo;
        }
    }

    [ExcludeFromCodeCoverage]
    public class LocalizableCoAuthorProgressForm : Form
    {
        protected PictureBox pictureBoxCursor;
        protected Label labelMessage;

        public LocalizableCoAuthorProgressForm()
        {
            pictureBoxCursor = new PictureBox { Name = "pictureBoxCursor", Bounds = new Rectangle(12, 12, 32, 32), SizeMode = PictureBoxSizeMode.Zoom };
            labelMessage = new Label { Name = "labelMessage", Bounds = new Rectangle(56, 20, 300, 20) };
            Controls.AddRange(new Control[] { pictureBoxCursor, labelMessage });
            Text = LocalizableResources.IDS_PRODUCT;
            ClientSize = new Size(370, 56);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }
    }

    [ExcludeFromCodeCoverage]
    public class LocalizableCoAuthorBackgroundCheckinForm : Form
    {
        protected ListBox listBoxCheckin;
        protected Timer timer1;
        private IContainer components;

        public LocalizableCoAuthorBackgroundCheckinForm()
        {
            components = new Container();
            timer1 = new Timer(components) { Interval = 1000 };
            listBoxCheckin = new ListBox { Name = "listBoxCheckin", Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, IntegralHeight = false };
            Controls.Add(listBoxCheckin);
            Text = LocalizableResources.IDS_PROGRESS_CHECKINDOCUMENT;
            ClientSize = new Size(420, 240);
            StartPosition = FormStartPosition.CenterScreen;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }
    }
}
