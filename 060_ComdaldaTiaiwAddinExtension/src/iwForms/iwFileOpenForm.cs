// The open picker (IfiwFileOpenForm) of the inner open commands when the host is visible: the
// connected server's workspaces, folders and documents; OK gives the picked documents.
using System;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace iwForms
{
    public class iwFileOpenForm : iwWorkTreeForm, IfiwFileOpenForm
    {
        public iwFileOpenForm(IWDaldaTiaServer server) : base(LocalizableResources.IDS_OPEN, server, true) { }

        protected override bool Accept()
        {
            var picked = new WObjects();
            if (Multiselect)
                AddChecked(Tree.Nodes, picked);
            else if (Tree.SelectedNode?.Tag is IWDocument doc)
                picked.AddItem(doc);
            SelectedDocuments = picked;
            return picked.Count > 0;
        }

        /// <summary>Replaceable factory: the picker over the given server.</summary>
        public static Func<IWDaldaTiaServer, IfiwFileOpenForm> CreateInstance { get; set; } = server => new iwFileOpenForm(server);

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
    }
}
