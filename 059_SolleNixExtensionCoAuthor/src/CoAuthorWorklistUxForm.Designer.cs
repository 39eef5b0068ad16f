// The worklist form's designer part, in its plainest working form: the title, the document row
// (its context menu runs the document actions), the revision list and the revision buttons.
using System;
using System.Linq;
using System.Windows.Forms;
using Com.Jaldenex.Worksite.Extensions;

namespace SolleNix.Extension.CoAuthor
{
    partial class CoAuthorWorklistUxForm
    {
        private Label m_TitleLabel;
        private ListView m_documentListView;
        private ContextMenuStrip m_ContextMenuStrip;
        private CoAuthorCheckoutHistoryUx m_checkoutHistoryUx;
        private Button m_openRevisionButton;
        private Button m_compareButton;
        private Button m_closeButton;

        private void InitializeComponent()
        {
            m_TitleLabel = new Label { Name = "m_TitleLabel", Dock = DockStyle.Top, Height = 24 };
            m_ContextMenuStrip = new ContextMenuStrip { Name = "m_ContextMenuStrip" };
            AddActionItem("Open", "&Open", Action.Open);
            AddActionItem("Sync", "S&ync", Action.Sync);
            AddActionItem("ShareDocument", "S&hare", Action.ShareDocument);
            AddActionItem("Finish", "&Finish", Action.Finish);
            AddActionItem("Unlock", "&Unlock", Action.Unlock);
            m_documentListView = new ListView
            {
                Name = "m_documentListView",
                Dock = DockStyle.Top,
                Height = 48,
                View = View.List,
                ContextMenuStrip = m_ContextMenuStrip
            };
            m_checkoutHistoryUx = new CoAuthorCheckoutHistoryUx { Name = "m_checkoutHistoryUx", Dock = DockStyle.Fill };
            m_checkoutHistoryUx.RevisionActivated += (s, e) => OnRevisionButton(Action.OpenRevision);

            m_openRevisionButton = new Button { Name = "m_openRevisionButton", Text = "&Open revision", AutoSize = true };
            m_openRevisionButton.Click += (s, e) => OnRevisionButton(Action.OpenRevision);
            m_compareButton = new Button { Name = "m_compareButton", Text = "&Compare", AutoSize = true };
            m_compareButton.Click += (s, e) => OnRevisionButton(Action.CompareRevision);
            m_closeButton = new Button { Name = "m_closeButton", Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { m_closeButton, m_compareButton, m_openRevisionButton });

            SuspendLayout();
            Controls.Add(m_checkoutHistoryUx);
            Controls.Add(m_documentListView);
            Controls.Add(m_TitleLabel);
            Controls.Add(buttons);
            CancelButton = m_closeButton;
            ClientSize = new System.Drawing.Size(480, 360);
            StartPosition = FormStartPosition.CenterParent;
            Name = "CoAuthorWorklistUxForm";
            ResumeLayout(false);
        }

        private void AddActionItem(string name, string text, Action action)
        {
            var item = new ToolStripMenuItem(text) { Name = name };
            item.Click += (s, e) => { SelectedAction = action; DialogResult = DialogResult.OK; Close(); };
            m_ContextMenuStrip.Items.Add(item);
        }

        /// <summary>Open takes one selected revision, compare two (the older is the original).</summary>
        private void OnRevisionButton(Action action)
        {
            OneDriveFileVersion[] selected = m_checkoutHistoryUx.SelectedRevisions.OrderBy(v => v.Created).ToArray();
            if (action == Action.OpenRevision && selected.Length != 1)
                return;
            if (action == Action.CompareRevision)
            {
                if (selected.Length != 2)
                    return;
                OriginalRevision = selected[0];
                RevisedRevision = selected[1];
            }
            SelectedAction = action;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
