// The save dialog (IfiwFileSaveForm) of the inner save command when the host is visible: the
// destination workspace or folder on the connected server, and the new document's name.
using System;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;

namespace iwForms
{
    public class iwFileSaveForm : iwWorkTreeForm, IfiwFileSaveForm
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Fill };

        public iwFileSaveForm(IWDaldaTiaServer server) : base(LocalizableResources.IDS_SAVE_DIALOG_TITLE, server, false)
        {
            var name = new TableLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, ColumnCount = 2 };
            name.Controls.Add(new Label { Text = "Name:", AutoSize = true, Anchor = AnchorStyles.Left });
            name.Controls.Add(_name);
            name.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            name.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(name);
            Controls.SetChildIndex(name, 1); // between the tree and the buttons
        }

        protected override bool Accept()
        {
            Destination = Tree.SelectedNode?.Tag as IWFolder;
            return Destination != null && !string.IsNullOrWhiteSpace(SavedFileName);
        }

        /// <summary>Replaceable factory: the save dialog over the given server.</summary>
        public static Func<IWDaldaTiaServer, IfiwFileSaveForm> CreateInstance { get; set; } = server => new iwFileSaveForm(server);

        /// <summary>The workspace or folder chosen when OK was pressed.</summary>
        public IWFolder Destination { get; private set; }

        /// <summary>The new document's name (its description).</summary>
        public string SavedFileName { get => _name.Text; set => _name.Text = value; }
        public string StartingDoc { get; set; }
        public string StartingProfile { get; set; }
        public string FolderType { get; set; }
    }
}
