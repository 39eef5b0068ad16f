// The worklist form's revision list (m_checkoutHistoryUx): the earlier versions of a co-authored
// online file, newest first; a click on a column header sorts by it (RevisionListItemComparer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolleNix.Extension.CoAuthor;

namespace Com.Jaldenex.Worksite.Extensions
{
    public class CoAuthorCheckoutHistoryUx : UserControl
    {
        private readonly ListView m_revisionListView;
        private OneDriveFileVersion[] m_versions = new OneDriveFileVersion[0];
        private CoAuthorWorklistUxForm.SortBy m_sortBy = CoAuthorWorklistUxForm.SortBy.RevisionEditDate;
        private bool m_ascend = false;

        public CoAuthorCheckoutHistoryUx()
        {
            m_revisionListView = new ListView
            {
                Name = "m_revisionListView",
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = true
            };
            m_revisionListView.Columns.Add("Version", 80);
            m_revisionListView.Columns.Add("Modified by", 180);
            m_revisionListView.Columns.Add("Modified", 160);
            m_revisionListView.ColumnClick += (s, e) =>
            {
                var sortBy = e.Column == 1 ? CoAuthorWorklistUxForm.SortBy.RevisionEditor : CoAuthorWorklistUxForm.SortBy.RevisionEditDate;
                m_ascend = sortBy == m_sortBy ? !m_ascend : true;
                m_sortBy = sortBy;
                Fill();
            };
            m_revisionListView.DoubleClick += (s, e) => RevisionActivated?.Invoke(this, EventArgs.Empty);
            Controls.Add(m_revisionListView);
        }

        /// <summary>Raised on a double click on a revision.</summary>
        public event EventHandler RevisionActivated;

        public IfIWorkDocument Document { get; private set; }

        public OneDriveFileRevisions Revisions { get; private set; }

        public ListView RevisionListView { get { return m_revisionListView; } }

        public void AddDocument(IfIWorkDocument iwDoc, IfOneDriveDocument onlineDoc, OneDriveFileRevisions revisions)
        {
            Document = iwDoc;
            Revisions = revisions;
            m_versions = revisions?.Versions ?? new OneDriveFileVersion[0];
            Fill();
        }

        /// <summary>The selected revisions, in list order.</summary>
        public OneDriveFileVersion[] SelectedRevisions
        {
            get { return m_revisionListView.SelectedItems.Cast<ListViewItem>().Select(i => (OneDriveFileVersion)i.Tag).ToArray(); }
        }

        /// <summary>The one selected revision, else null.</summary>
        public OneDriveFileVersion SelectedRevision
        {
            get { return m_revisionListView.SelectedItems.Count == 1 ? (OneDriveFileVersion)m_revisionListView.SelectedItems[0].Tag : null; }
        }

        private void Fill()
        {
            var sorted = m_versions.ToArray();
            Array.Sort(sorted, new RevisionListItemComparer(m_sortBy, m_ascend));
            m_revisionListView.BeginUpdate();
            m_revisionListView.Items.Clear();
            foreach (var version in sorted)
            {
                var item = new ListViewItem(new[] { version.VersionLabel, version.Creator?.ToString() ?? string.Empty, version.Created.ToLocalTime().ToString("g") }) { Tag = version };
                m_revisionListView.Items.Add(item);
            }
            m_revisionListView.EndUpdate();
        }
    }
}
