/*
 * Worklist dialog for one document. AddDocument stores the document, adds a row to the list view,
 * builds a co-authoring document from it and passes its versions to the revision-history control,
 * and removes the share entry from the context menu when sharing is disabled. SelectedItem prefers
 * a selected revision over a selected list row. The dialog is created through the replaceable
 * CreateInstance factory and shown modally, and CompareFile is raised through onFileComparison.
 */
using daldaTia.Utilities;
using CoAuthUMSWrapper;
using SolleNix.Extension.CoAuthor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Graph;
using Com.Jaldenex.Worksite.Extensions;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Contract the worklist dialog is used through, so CreateInstance can return a substitute.
    /// </summary>
    public interface IfCoAuthorWorklistUxForm
    {
        void AddDocument(IfIWorkDocument iwDoc);

        CoAuthorWorklistUxForm.Action SelectedAction { get; set; }

        string FormCaption { get; set; }

        bool ShowAsRevisionHistory { get; set; }

        Object SelectedItem { get; set; }

        System.Collections.Generic.List<CoAuthorWorklistUxForm.Action> DisabledActions { get; set; }
        bool CalledFromIntegration { get; set; }

        event WFileCompareNotificationHandler CompareFile;
        OneDriveFileVersion OriginalRevision { get; set; }
        OneDriveFileVersion RevisedRevision { get; set; }

        DialogResult ShowDialog(IWin32Window owner);
    }

    public partial class CoAuthorWorklistUxForm : Form, IfCoAuthorWorklistUxForm
    {

        /// <summary>
        /// Several names share a value (None with Cancelled, Share with ShareDocument, Finish with
        /// CheckIn, Unlock with DeleteOnlineDocument), so a switch cannot have a case for both
        /// names of a pair.
        /// </summary>
        public enum Action
        {
            Cancelled = 0,
            CheckOut = 1,
            CheckIn = 2,
            DeleteLocalCopy = 3,
            DeleteOnlineDocument = 4,
            ShareDocument = 5,
            AddDocument = 6,
            CheckRevisionHistory = 7,
            Open = 8,
            Sync = 9,
            OpenRevision = 10,
            CompareRevision = 11,
            None = Cancelled,
            Share = ShareDocument,
            Finish = CheckIn,
            Unlock = DeleteOnlineDocument
        };

        /// <summary>The keys the revision list sorts by.</summary>
        public enum SortBy
        {
            RevisionEditor,
            RevisionEditDate
        };

        /// <summary>
        /// A replaceable factory; assigning another function changes what every later call creates.
        /// </summary>
        public static Func<IfCoAuthorWorklistUxForm> CreateInstance { get; set; } = () => new CoAuthorWorklistUxForm();

        public event WFileCompareNotificationHandler CompareFile = null;

        void onFileComparison(object sender, WFileCompareNotificationArgs e)
        {
            // With no handler attached, the comparison request is dropped.
            if (CompareFile != null) CompareFile(sender, e);
        }

        public IfCoAuthorWorklistUxFormView FormView { get; set; } = null;

        IfIWorkDocument m_SelectedWorkDocument = null; // selected/highlighted document in the worksite worklist
        IfOneDriveDocument m_SelectedOneDriveDocument = null; // selected/highlighted document in the SharePoint/OneDrive worklist


        TextBox textBoxSelected = null; // Control of Double buffering listview

        IfIWorkDocument m_WorkDocument = null;
        List<OneDriveSharing> m_removedSharings = new List<OneDriveSharing>();




        /// <summary>
        /// This property shares its name with the inherited MouseMove event, which it hides, and
        /// holds a delegate.
        /// </summary>
        public Action<Object, MouseEventArgs> MouseMove { get; set; }

        public CoAuthorWorklistUxForm()
        {
            m_WorkDocument = null;
            InitializeComponent();
        }



        #region Public Methods

        public void AddDocument(IfIWorkDocument iwDoc)
        {
            m_WorkDocument = iwDoc;
            // An empty row is added on each call, so two calls leave two rows while m_WorkDocument
            // keeps only the last document.
            m_documentListView.Items.Add(new ListViewItem());
            // The as cast yields null when the factory returns something that is not an
            // IfOneDriveDocument; the ?. below then gives no versions and a null path.
            m_SelectedOneDriveDocument = CoauthorDocumentFactory.NewDocument(iwDoc) as IfOneDriveDocument;
            List<OneDriveFileVersion> versions = new List<OneDriveFileVersion>();
            foreach (OneDriveFileVersion version in m_SelectedOneDriveDocument?.Versions ?? new OneDriveFileVersion[0])
            {
                versions.Add(version);
            }
            OneDriveFileRevisions revList = new OneDriveFileRevisions(m_SelectedOneDriveDocument?.LocalCheckoutPath, versions.ToArray());
            m_checkoutHistoryUx.AddDocument(iwDoc, null, revList);

            // A null DisabledActions leaves the context menu untouched.
            if (DisabledActions != null)
            {
                if (DisabledActions.Contains(CoAuthorWorklistUxForm.Action.ShareDocument))
                {
                    // Find returns an empty array when the item was already removed.
                    ToolStripItem[] shareItems = m_ContextMenuStrip.Items.Find("ShareDocument", true);
                    if (shareItems.Length > 0)
                        m_ContextMenuStrip.Items.Remove(shareItems[0]);
                }
            }

        }


        public Action SelectedAction { get; set; } = Action.Cancelled;

        public string FormCaption
        {
            get
            {
                // Kept in the title label rather than in Text, so the window's caption bar is not
                // changed.
                return this.m_TitleLabel.Text;
            }

            set
            {
                this.m_TitleLabel.Text = value;
            }
        }

        public bool ShowAsRevisionHistory { get; set; } = false;

        public List<Action> DisabledActions { get; set; }

        public bool CalledFromIntegration { get; set; } = false;

        public OneDriveFileVersion OriginalRevision { get; set; }
        public OneDriveFileVersion RevisedRevision { get; set; }

        public object SelectedItem
        {
            get
            {
                // A revision selected in the history control wins; otherwise the first selected
                // row is returned, or null when nothing is selected. The setter does nothing.
                if (m_checkoutHistoryUx.SelectedRevision != null)
                    return m_checkoutHistoryUx.SelectedRevision;
                if (this.m_documentListView.SelectedItems.Count == 0)
                    return null;
                return this.m_documentListView.SelectedItems[0];
            }

            set
            {
            }
        }

        /// <summary>
        /// owner is not passed on; the parameterless ShowDialog is used.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner) { return ShowDialog(); }
        #endregion
    }
}
