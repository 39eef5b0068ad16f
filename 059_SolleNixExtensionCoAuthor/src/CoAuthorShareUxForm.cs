using daldaTia.Utilities;
using CoAuthUMSWrapper;
using SolleNix.Extension.CoAuthor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Graph;

namespace SolleNix.Extension.CoAuthor
{
    public delegate void AutoCompletePersistHandler(object sender, AutoCompletePersistEventArgs e);

    public delegate void AutoCompleteRequestHandler(object sender, AutoCompleteRequestEventArgs e);

    public interface IfCoAuthorShareUxForm
    {
        // Event for User (name/email) looking ups
        event WUserLookupNotificationHandler UserLookup;

        event AutoCompletePersistHandler AutoCompletePersist;

        event AutoCompleteRequestHandler AutoCompleteRequest;

        // Action selected by the user
        CoAuthorShareUxForm.Action SelectedAction { get; }

        // Message
        string Message { get; }

        void AddSharing(OneDriveSharing sharing);

        OneDriveSharing[] Sharings { get; }


        IfIWorkDocument WorkDocument { get; set; }

        Boolean NoUI { get; set; }
        string[] Editors { get; set; }
        string[] Viewers { get; set; }

        System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner);


        void SetTopMost(bool value);
        void SetShowInTaskbar(bool value);
        string TextboxCueBanner { get; set; }
    }

    public partial class CoAuthorShareUxForm : Form, IfCoAuthorShareUxForm
    {
        #region fields
        /// <summary>
        /// Used to stop item selection while the editor and viewer lists are intersected.
        /// </summary>
        bool _DisableSelect_in_IntersectLists = false;
        #endregion

        #region properties
        // OneDrive 'Share' link
        string _ShareUrl = null;
        #endregion
        #region Members

        public System.Windows.Forms.Form Object { get { return this; } }

        public enum Action
        {
            Cancelled = 0,
            Share = 1,
            Save = 2
        };

        // User input: any email address or a username
        public string _NameOrEmail = null;
        #endregion
        #region Public Methods

        public CoAuthorShareUxForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposed so a host without a Form reference can set window behaviour through the
        /// interface.
        /// </summary>
        public void SetTopMost(bool value) { TopMost = value; } 

        public void SetShowInTaskbar(bool value) { ShowInTaskbar = value; }
        #endregion

        #region IfCoAuthorShareUxForm
        // Event for User (name/email) looking ups
        public new event WUserLookupNotificationHandler UserLookup = null;

        public event AutoCompletePersistHandler AutoCompletePersist = null;

        public new event AutoCompleteRequestHandler AutoCompleteRequest = null;

        // Action selected by the user
        public Action SelectedAction { get; private set; } = Action.Cancelled;

        // Message
        public string Message { get; set; } = "";

        // Sharings,aka recipients
        public OneDriveSharing[] Sharings { get; set; }


        public IfIWorkDocument WorkDocument { get; set; } = null;
        public Boolean NoUI { get; set; } = false;
        public string[] Editors { get; set; } = null;
        public string[] Viewers { get; set; } = null;
        /// <summary>
        /// The owner argument is ignored; the dialog is shown without an owner window.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            // Without UI the editors and viewers given by the caller are shared at once.
            if (NoUI)
            {
                foreach (string editor in Editors ?? new string[0])
                    AddSharing(new OneDriveSharing { UserEmail = editor, UserDisplayName = editor, ReadOnly = false });
                foreach (string viewer in Viewers ?? new string[0])
                    AddSharing(new OneDriveSharing { UserEmail = viewer, UserDisplayName = viewer, ReadOnly = true });
                SelectedAction = Action.Share;
                return DialogResult.OK;
            }
            return ShowDialog();
        }

        /// <summary>Adds a recipient, replacing an earlier one with the same e-mail address.</summary>
        public void AddSharing(OneDriveSharing sharing)
        {
            var list = new System.Collections.Generic.List<OneDriveSharing>(Sharings ?? new OneDriveSharing[0]);
            list.RemoveAll(s => string.Equals(s.UserEmail, sharing.UserEmail, StringComparison.OrdinalIgnoreCase));
            list.Add(sharing);
            Sharings = list.ToArray();
        }

        public static Func<IfCoAuthorShareUxForm> CreateInstance { get; set; } = () => new CoAuthorShareUxForm();
        #endregion
        #region IfAutoCompleteUxHost
        // Used by the AC agent to determine if its controls have been loaded/closed
        public bool AutoCompleteHostIsLoaded { get; set; } = false; // Returns True when the UX panel has been loaded

        // Either Callout or Button, Button: resemble the AC panel will popup below the host control; Callout: resemble the AC panel will popup adjacently to a callout
        public string HostMode { get; set; } = "Callout"; // Button or Callout, defaults to Callout


        // Center the AC popup horizontally with the refrence to the end of host control.
        public bool CenterAlign { get; set; } = false;

        // Width of the UI
        public int Width2 { get; set; } = 320;

        // Text beside the ellipsis
        public string TextboxCueBanner { get; set; } = Literal.ResolveEmailAddressHelpText;

        // 'ellipsis' button < icon
        public string ButtonIcon { get; set; } = "".ToString();

        #endregion
        #region Events

        void onUserLookup(object sender, WUserLookupNotificationArgs e)
        {
            // Copy to a local before invoking if the handler can be removed on another thread.
            if (UserLookup != null) UserLookup(sender, e);
        }

        void onAutoCompleteRequest(string pattern)
        {
            if (AutoCompleteRequest != null) AutoCompleteRequest(this, new AutoCompleteRequestEventArgs { ListBox = IWorkListBox.CreateInstance(listBoxAutocomplete), Pattern = pattern });
        }

        /// <summary>Shows the cue, the message and the current sharings (those added before the dialog is shown).</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            richTextBoxPeople.Cue = TextboxCueBanner;
            richTextBoxPeople.ShowCue(true);
            textBoxMessage.Text = Message;
            foreach (OneDriveSharing sharing in Sharings ?? new OneDriveSharing[0])
                listBoxSharings.Items.Add((sharing.ReadOnly ? LocalizableResources.IDS_VIEWERS_MESSAGE_ONE : LocalizableResources.IDS_EDITORS_MESSAGE_ONE).Replace("%1", sharing.UserDisplayName));
            // The people box shows its suggestions only once their list has a window.
            _ = listBoxAutocomplete.Handle;
            AutoCompleteHostIsLoaded = true;
        }

        /// <summary>
        /// Turns each typed entry of the people box into a person: an e-mail address as it is, a name
        /// through the user lookup (not while validating silently). False when an entry stays unknown.
        /// </summary>
        bool ValidatePeople(bool silent)
        {
            bool valid = true;
            List<CoAuthorRichTextBox.Entry> entries = richTextBoxPeople.GetParsedEntries();
            // Backwards, so replacing an entry keeps the places of the ones before it.
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                CoAuthorRichTextBox.Entry entry = entries[i];
                string text = entry.Text.Trim().TrimEnd(';').Trim();
                if (!entry.IsValidated && text.Length > 0)
                {
                    entry.ValidatedUser = LookupPerson(text, silent);
                    valid &= entry.ValidatedUser != null;
                }
                richTextBoxPeople.UpdateValidatedEntry(entry);
            }
            if (!valid && !silent)
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_INVALIDINVITEENTRY, LocalizableResources.IDS_PRODUCT);
            return valid;
        }

        object LookupPerson(string text, bool silent)
        {
            if (Regex.IsMatch(text, @"^[^@\s;]+@[^@\s;]+$"))
                return new OneDriveUser { Email = text, DisplayName = text };
            if (silent || UserLookup == null)
                return null;
            var args = new WUserLookupNotificationArgs { ParentWindow = Handle, Library = WorkDocument?.Library, FormCaption = LocalizableResources.IDS_FORMCAPTION_USERLOOKUP, LookupString = text };
            onUserLookup(this, args);
            return args.Selections?.OfType<IfIWorkUser>().FirstOrDefault();
        }

        /// <summary>Share: the people of the box, with the chosen permission, become the sharings; their names are kept for autocomplete.</summary>
        void OnShare()
        {
            if (!ValidatePeople(false))
                return;
            bool readOnly = comboBoxPermission.SelectedIndex == 1;
            var recipients = new List<OneDriveSharing>();
            for (int i = 0; i < richTextBoxPeople.GetValidatedUserCount(); i++)
            {
                CoAuthorValidatedUserObject user = richTextBoxPeople.GetValidatedUser(i);
                if (recipients.Exists(r => string.Equals(r.UserEmail, user.ID, StringComparison.OrdinalIgnoreCase)))
                    continue;
                string name = string.IsNullOrEmpty(user.Name) ? user.ID : user.Name;
                recipients.Add(new OneDriveSharing { UserEmail = user.ID, UserDisplayName = name, ReadOnly = readOnly });
                if (AutoCompletePersist != null) AutoCompletePersist(this, new AutoCompletePersistEventArgs { EntryName = user.ID, EntryValue = name });
            }
            if (recipients.Count == 0)
            {
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_INVALIDINVITEENTRY, LocalizableResources.IDS_PRODUCT);
                return;
            }
            Sharings = recipients.ToArray();
            Message = textBoxMessage.Text;
            SelectedAction = Action.Share;
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
