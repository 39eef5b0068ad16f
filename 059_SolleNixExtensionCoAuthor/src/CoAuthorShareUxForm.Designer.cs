// The share form's designer part, in its plainest working form: the people box with its
// autocomplete list, the edit-or-view choice, the message, the current sharings and Share / Cancel.
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    partial class CoAuthorShareUxForm
    {
        private CoAuthorRichTextBox richTextBoxPeople;
        private ListBox listBoxAutocomplete;
        private ComboBox comboBoxPermission;
        private Label labelMessage;
        private TextBox textBoxMessage;
        private Label labelSharings;
        private ListBox listBoxSharings;
        private Button buttonShare;
        private Button buttonCancel;

        private void InitializeComponent()
        {
            // People are kept as typed e-mail addresses (no embedded objects under Mono).
            richTextBoxPeople = new CoAuthorRichTextBox { Name = "richTextBoxPeople", Bounds = new Rectangle(12, 12, 300, 46), DisableOleObject = true, ScrollBars = RichTextBoxScrollBars.Vertical };
            richTextBoxPeople.Autocomplete += (s, e) => onAutoCompleteRequest(e.Text);
            richTextBoxPeople.UserValidation += (s, e) => ValidatePeople(e.Silent);
            // The cue stays while the box has the focus, until the first key.
            richTextBoxPeople.KeyDown += (s, e) => richTextBoxPeople.ShowCue(false);
            richTextBoxPeople.Leave += (s, e) => richTextBoxPeople.ShowCue(true);
            listBoxAutocomplete = new ListBox { Name = "listBoxAutocomplete" };
            comboBoxPermission = new ComboBox { Name = "comboBoxPermission", Bounds = new Rectangle(318, 12, 90, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxPermission.Items.AddRange(new object[] { LocalizableResources.IDS_PERMISSION_WRITE, LocalizableResources.IDS_PERMISSION_READ });
            comboBoxPermission.SelectedIndex = 0;
            labelMessage = new Label { Name = "labelMessage", Bounds = new Rectangle(12, 68, 396, 18), Text = LocalizableResources.IDS_CUEBANNER_MESSAGE };
            textBoxMessage = new TextBox { Name = "textBoxMessage", Bounds = new Rectangle(12, 88, 396, 60), Multiline = true, ScrollBars = ScrollBars.Vertical };
            labelSharings = new Label { Name = "labelSharings", Bounds = new Rectangle(12, 156, 396, 18), Text = "Shared with" };
            listBoxSharings = new ListBox { Name = "listBoxSharings", Bounds = new Rectangle(12, 176, 396, 72), IntegralHeight = false };
            buttonShare = new Button { Name = "buttonShare", Bounds = new Rectangle(252, 260, 75, 26), Text = "&Share" };
            buttonShare.Click += (s, e) => OnShare();
            buttonCancel = new Button { Name = "buttonCancel", Bounds = new Rectangle(333, 260, 75, 26), Text = "Cancel", DialogResult = DialogResult.Cancel };

            SuspendLayout();
            Controls.AddRange(new Control[] { listBoxAutocomplete, richTextBoxPeople, comboBoxPermission, labelMessage, textBoxMessage, labelSharings, listBoxSharings, buttonShare, buttonCancel });
            Text = LocalizableResources.IDS_COAUTHORSHARECMD;
            ClientSize = new Size(420, 298);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            AcceptButton = buttonShare;
            CancelButton = buttonCancel;
            Name = "CoAuthorShareUxForm";
            richTextBoxPeople.AttachAutocompleteBox(listBoxAutocomplete);
            ResumeLayout(false);
        }
    }
}
