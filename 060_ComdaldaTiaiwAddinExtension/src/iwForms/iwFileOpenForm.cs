// The open picker (IfiwFileOpenForm) of the inner open commands when the host is visible: the
// connected server's workspaces, folders and documents; OK gives the picked documents.
using System;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace iwForms
{
    public class iwFileOpenForm : Form, IfiwFileOpenForm
    {
        public iwFileOpenForm(IWDaldaTiaServer server)
        {
            Text = LocalizableResources.IDS_OPEN;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Width = 480;
            Height = 420;
            Tree = new iwWorkTree(server, true);
            var ok = new Button { Text = LocalizableResources.IDS_OK };
            var cancel = new Button { Text = LocalizableResources.IDS_CANCEL, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                var picked = new WObjects();
                if (Multiselect)
                    AddChecked(Tree.Nodes, picked);
                else if (Tree.SelectedNode?.Tag is IWDocument doc)
                    picked.AddItem(doc);
                SelectedDocuments = picked;
                if (picked.Count > 0)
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

        /// <summary>Replaceable factory: the picker over the given server.</summary>
        public static Func<IWDaldaTiaServer, IfiwFileOpenForm> CreateInstance { get; set; } = server => new iwFileOpenForm(server);

        public iwWorkTree Tree { get; }

        /// <summary>The documents picked when OK closed the form.</summary>
        public IWObjects SelectedDocuments { get; private set; }

        /// <summary>Several documents are picked by their check boxes.</summary>
        public bool Multiselect { get => Tree.CheckBoxes; set => Tree.CheckBoxes = value; }
        public bool MultiVersionSelect { get; set; }
        public OpenFormCallerType OpenCaller { get; set; }

        private static void AddChecked(TreeNodeCollection nodes, WObjects picked)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked && node.Tag is IWDocument doc)
                    picked.AddItem(doc);
                AddChecked(node.Nodes, picked);
            }
        }

        public DialogResult ShowForm() => ShowDialog();
        public DialogResult ShowForm(IWin32Window owner) => ShowDialog(owner);
        public void CloseForm() => Close();
        public void DisposeForm() => Dispose();
    }
}
