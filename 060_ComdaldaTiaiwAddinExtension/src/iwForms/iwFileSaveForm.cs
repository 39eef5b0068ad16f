// The save dialog (IfiwFileSaveForm) of the inner save command when the host is visible: the
// destination workspace or folder on the connected server, and the new document's name.
using System;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;

namespace iwForms
{
    public class iwFileSaveForm : Form, IfiwFileSaveForm
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Fill };

        public iwFileSaveForm(IWDaldaTiaServer server)
        {
            Text = LocalizableResources.IDS_SAVE_DIALOG_TITLE;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Width = 480;
            Height = 420;
            Tree = new iwWorkTree(server, false);
            var ok = new Button { Text = LocalizableResources.IDS_OK };
            var cancel = new Button { Text = LocalizableResources.IDS_CANCEL, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                Destination = Tree.SelectedNode?.Tag as IWFolder;
                if (Destination != null && !string.IsNullOrWhiteSpace(SavedFileName))
                    DialogResult = DialogResult.OK;
            };
            var name = new TableLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, ColumnCount = 2 };
            name.Controls.Add(new Label { Text = "Name:", AutoSize = true, Anchor = AnchorStyles.Left });
            name.Controls.Add(_name);
            name.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            name.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(Tree);
            Controls.Add(name);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Load += (s, e) => Tree.Fill();
        }

        /// <summary>Replaceable factory: the save dialog over the given server.</summary>
        public static Func<IWDaldaTiaServer, IfiwFileSaveForm> CreateInstance { get; set; } = server => new iwFileSaveForm(server);

        public iwWorkTree Tree { get; }

        /// <summary>The workspace or folder chosen when OK was pressed.</summary>
        public IWFolder Destination { get; private set; }

        /// <summary>The new document's name (its description).</summary>
        public string SavedFileName { get => _name.Text; set => _name.Text = value; }
        public string StartingDoc { get; set; }
        public string StartingProfile { get; set; }
        public string FolderType { get; set; }

        public DialogResult ShowForm() => ShowDialog();
        public DialogResult ShowForm(IWin32Window owner) => ShowDialog(owner);
        public void CloseForm() => Close();
        public void DisposeForm() => Dispose();
    }
}
