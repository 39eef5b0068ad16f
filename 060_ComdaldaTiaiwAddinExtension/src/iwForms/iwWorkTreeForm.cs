// The shell of the save and open forms: the server tree over OK and Cancel; OK closes the form only
// when the form takes the choice (Accept).
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;

namespace iwForms
{
    public abstract class iwWorkTreeForm : Form
    {
        protected iwWorkTreeForm(string title, IWDaldaTiaServer server, bool withDocuments)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Width = 480;
            Height = 420;
            Tree = new iwWorkTree(server, withDocuments);
            var ok = new Button { Text = LocalizableResources.IDS_OK };
            var cancel = new Button { Text = LocalizableResources.IDS_CANCEL, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                if (Accept())
                    DialogResult = DialogResult.OK;
            };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(Tree);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Load += (s, e) => Tree.Fill();
        }

        public iwWorkTree Tree { get; }

        /// <summary>Takes the user's choice when OK is pressed; false keeps the form open.</summary>
        protected abstract bool Accept();

        public DialogResult ShowForm() => ShowDialog();
        public DialogResult ShowForm(IWin32Window owner) => ShowDialog(owner);
        public void CloseForm() => Close();
        public void DisposeForm() => Dispose();
    }
}
