/*
 * A rich text box that holds a list of co-author users separated by ';'. Each user is either an
 * embedded OLE object or, when DisableOleObject is set, the user's ID typed as text and remembered
 * in a dictionary keyed by the lowercased ID. Each text change raises Autocomplete with the
 * unvalidated entry at the caret, and handlers fill the attached ListBox. Picking a suggestion
 * re-parses the text with GetParsedEntries and rewrites entries through UpdateValidatedEntry,
 * which swaps typed text for an inserted user followed by "; ". Leaving the box or pressing F2
 * raises UserValidation. The two suppress flags are set around focus and text changes made by the
 * code, so that OnLeave and OnTextChanged do not react to them.
 */
using daldaTia.Utilities;
using SolleNix.Extension.CoAuthor.Properties;

using daldaTia.Work;

using System;


using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// The shared parsing model is a copy of Text in which each OLE object's character position
    /// holds TOKEN_OBJECT, so an object parses as a one-character entry.
    /// </summary>
    internal class CoAuthorRichTextBox : IWorkRichTextBox
    {
        public delegate void UserValidataionEventHandler(object sender, CoAuthorUserValidationEventArgs e);

        public delegate void AutocompleteEventHandler(object sender, CoAuthorAutocompleteEventArgs e);

        #region Fields

        /// <summary>
        /// Marker written only into char-array copies of Text, never into the control, so it lines
        /// up with each object's character position.
        /// </summary>
        private const char TOKEN_OBJECT = (char)0x09;
        private const char TOKEN_SEP = ';';
        /// <summary>
        /// Appended after every inserted user. The parser treats ';' plus at most one following
        /// space as the end of an entry.
        /// </summary>
        private const string TOKEN_ENTRYEND = "; ";
        /// <summary>
        /// Upper bound on list rows. AttachAutocompleteBox shows fewer when the parent has less
        /// room below the box.
        /// </summary>
        private const int VISIBLE_AUTOCOMPLETE_ITEMS = 6;

        private ListBox _boxAutocomplete;
        /// <summary>
        /// Index of the list row under the mouse, or -1 when the mouse is outside every row.
        /// </summary>
        private int _hotIndex = -1;

        /// <summary>
        /// While true, OnLeave skips validation. It is set around focus moves that the code itself
        /// triggers.
        /// </summary>
        private bool _surpressValidation;
        /// <summary>
        /// While true, OnTextChanged raises InputChanged but skips the autocomplete round, so text
        /// edits made by the code do not reopen the list.
        /// </summary>
        private bool _surpressAutocomplete;

        #endregion Fields

        #region Constructors

        public CoAuthorRichTextBox()
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// When true, users are stored as plain ID text and matched through ValidatedUserObjects.
        /// Counting and lookup then work on parsed text instead of OLE objects.
        /// </summary>
        public bool DisableOleObject { get; set; } = false;

        public event UserValidataionEventHandler UserValidation;

        public event AutocompleteEventHandler Autocomplete;

        public event EventHandler InputChanged;

        /// <summary>
        /// Key is the lowercased ID. The dictionary is created on first use in InsertObject, and a
        /// later insert with the same key replaces the stored user.
        /// </summary>
        private Dictionary<string, CoAuthorValidatedUserObject> ValidatedUserObjects { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Skips the insert when an object with the user's ObjectID is already found. Otherwise it
        /// inserts at the selection and types "; " so the entry is terminated and parses as
        /// complete.
        /// </summary>
        public void AddUser(IfIWorkUser user)
        {
            ShowCue(false);
            // check if user already added
            if (GetObjectByID(((IfIWorkObject)user).ObjectID) == null)
            {
                InsertObject(user.Email, user.FullName, "", true, false, false, false);
                SelectedText = TOKEN_ENTRYEND;
            }
        }

        /// <summary>
        /// In text mode it counts the parsed entries whose text matched a stored user. Unmatched
        /// text entries are not counted.
        /// </summary>
        public int GetValidatedUserCount()
        {
            if (DisableOleObject)
            {
                var valideUserCount = 0;

                var entries = GetParsedEntries();
                foreach (var entry in entries)
                {
                    if (entry.ValidatedUser is CoAuthorValidatedUserObject)
                    {
                        valideUserCount++;
                    }
                }

                return valideUserCount;
            }
            else
            {
                return GetOleObjectCount();
            }
        }

        public CoAuthorValidatedUserObject GetValidatedUser(int index)
        {
            if (index < 0)
            {
                return null;
            }
            CoAuthorValidatedUserObject validUser = null;

            if (DisableOleObject)
            {
                var validateUserIndex = 0;

                var entries = GetParsedEntries();
                foreach (var entry in entries)
                {
                    var entryUser = entry.ValidatedUser as CoAuthorValidatedUserObject;
                    if (entryUser is CoAuthorValidatedUserObject)
                    {
                        if (index == validateUserIndex)
                        {
                            validUser = entryUser;

                            break;
                        }
                        else
                        {
                            validateUserIndex++;
                        }
                    }
                }

                return validUser;
            }
            else
            {
                var oleObj = GetObjectByIndex(index);
                if (oleObj != null)
                {
                    validUser = new CoAuthorValidatedUserObject() { ID = oleObj.ID, Name = oleObj.Name };
                }
            }

            return validUser;
        }

        /// <summary>
        /// Returns null for unvalidated entries. It prefers a user already attached by text
        /// matching and otherwise looks up the OLE object through the entry's ObjectIndex.
        /// </summary>
        public CoAuthorValidatedUserObject GetValidatedUser(Entry entry)
        {
            if (!entry.IsValidated)
            {
                return null;
            }

            var validUser = entry.ValidatedUser as CoAuthorValidatedUserObject;
            if (validUser is not null)
            {
                return validUser;
            }
            else
            {
                return GetValidatedUser(entry.ObjectIndex);
            }
        }

        /// <summary>
        /// F2 forces a non-silent validation with the list hidden. The flags keep those steps from
        /// starting another autocomplete round or a leave-validation.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
            {
                _surpressValidation = true;
                _surpressAutocomplete = true;

                ShowAutocompleteBox(false);
                RaiseUserValidationEvent(false);

                _surpressValidation = false;
                _surpressAutocomplete = false;
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                // Down moves into the open list and selects its first row. The flags make the
                // OnLeave triggered by this focus move do nothing.
                if (_boxAutocomplete is not null && _boxAutocomplete.Visible)
                {
                    _surpressValidation = true;
                    _surpressAutocomplete = true;

                    // move focus from rich text box to select the first item in the list box
                    _boxAutocomplete.Focus();
                    _boxAutocomplete.SelectedIndex = 0;

                    _surpressValidation = false;
                    _surpressAutocomplete = false;
                    e.Handled = true;
                }
            }
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
        }

        /// <summary>
        /// Validation is skipped when focus went into the suggestion list, so picking a suggestion
        /// does not validate the half-typed entry. A real leave validates silently.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (!_surpressValidation)
            {
                if (_boxAutocomplete is null || !_boxAutocomplete.Focused)
                {
                    _surpressAutocomplete = true;

                    ShowAutocompleteBox(false);
                    RaiseUserValidationEvent(true);

                    _surpressAutocomplete = false;
                }
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// Passes silent through to handlers: true from OnLeave, false from F2.
        /// </summary>
        private void RaiseUserValidationEvent(bool silent)
        {
            if (UserValidation != null)
            {
                var args = new CoAuthorUserValidationEventArgs(silent);
                UserValidation.Invoke(this, args);
            }
        }

        /// <summary>
        /// Splits the text into consecutive entries whose inclusive StartPos/EndPos cover every
        /// character. For example, "ab; c" gives "ab; " at 0..3, because the ';' and one space join
        /// the entry, and then "c" at 4..4. An object character, or a lone ';', starts an entry
        /// that takes only itself plus any "; " right after it.
        /// </summary>
        public List<Entry> GetParsedEntries()
        {
            var entries = new List<Entry>();

            // check cue state
            if (Text == Cue)
            {
                return entries;
            }

            // copy all chars to new array
            var chars = Text.ToCharArray();
            if (chars.Length == 0)
            {
                return entries;
            }

            // Maps each object's character position to its OLE index, so an entry starting on a
            // marker gets that index and every other entry gets -1.
            var dictOleObjectCPToObjectIndex = new Dictionary<int, int>();
            try
            {
                var oleObjectCount = GetOleObjectCount();
                for (var oleObjectIndex = 0; oleObjectIndex < oleObjectCount; oleObjectIndex++)
                {
                    var oleObject = new NativeMethods.REOBJECT();
                    _IRichEditOleValue.GetObject(oleObjectIndex, oleObject, NativeMethods.GetObjectOptions.REO_GETOBJ_POLEOBJ);

                    chars[oleObject.cp] = TOKEN_OBJECT;

                    // add index
                    dictOleObjectCPToObjectIndex.Add(oleObject.cp, oleObjectIndex);
                }
            }
            catch (Exception e)
            {
                // If reading objects fails, the error is logged and parsing goes on. Objects not
                // yet marked are then parsed as ordinary text.
                IWorkLogger.Error(e);
            }

            // parse entries
            var i = 0;
            while (i < chars.Length)
            {
                var entryChars = new System.Text.StringBuilder();
                entryChars.Append(chars[i]);

                var j = i + 1;

                // no token
                if (chars[i] != TOKEN_OBJECT && chars[i] != TOKEN_SEP)
                {
                    for (; j < chars.Length; j++)
                    {
                        if (chars[j] == TOKEN_OBJECT)
                        {
                            break;
                        }
                        else if (chars[j] == TOKEN_SEP)
                        {
                            break;
                        }
                        entryChars.Append(chars[j]);
                    }
                }

                // check for entry ending
                if (j < chars.Length && chars[j] == TOKEN_SEP)
                {
                    entryChars.Append(chars[j++]);
                    if (j < chars.Length && chars[j] == ' ')
                    {
                        entryChars.Append(chars[j++]);
                    }
                }

                entries.Add(new Entry()
                {
                    ObjectIndex = chars[i] == TOKEN_OBJECT && dictOleObjectCPToObjectIndex.ContainsKey(i) ? dictOleObjectCPToObjectIndex[i] : -1,
                    StartPos = i,
                    EndPos = j - 1,
                    Text = entryChars.ToString(),
                    ValidatedUser = default(object)
                });

                if (j == chars.Length)
                {
                    // end reached
                    break;
                }

                i = j;
            }

            if (DisableOleObject)
            {
                if (entries.Count > 0)
                {
                    if (ValidatedUserObjects?.Count > 0)
                    {
                        foreach (var entry in entries)
                        {
                            var entryText = entry.Text?.Trim();
                            if (true != entryText?.EndsWith(TOKEN_SEP.ToString()))
                            {
                                continue;
                            }

                            entryText = entryText.TrimEnd(TOKEN_SEP).ToLowerInvariant();
                            if (ValidatedUserObjects.ContainsKey(entryText))
                            {
                                entry.ValidatedUser = ValidatedUserObjects[entryText];
                            }
                        }
                    }
                }
            }

            return entries;
        }

        /// <summary>
        /// Rewrites one parsed entry in place, so callers must pass positions from a fresh parse
        /// and process later entries first.
        /// </summary>
        public void UpdateValidatedEntry(Entry entry)
        {
            // update missing colon character
            if (entry.ObjectIndex >= 0)
            {
                // For an object entry that lacks the "; " ending, it replaces everything after the
                // object with "; " and then restores the caret. An entry that is only the object
                // gets a zero-length selection, so "; " is inserted.
                if (false == entry.Text.EndsWith(TOKEN_ENTRYEND))
                {
                    var pos = SelectionStart;
                    // check for validated entry has to kill the colon character
                    Select(entry.StartPos + 1, entry.EndPos - entry.StartPos);
                    SelectedText = TOKEN_ENTRYEND;
                    SelectionStart = pos;
                }
            }
            // clean invalid entry
            else
            {
                // Unmatched text that is blank or only spaces is deleted. Non-blank unmatched text
                // is kept.
                if (entry.ValidatedUser == null)
                {
                    if (string.IsNullOrEmpty(entry.Text.Trim()))
                    {
                        Select(entry.StartPos, entry.EndPos - entry.StartPos + 1);
                        SelectedText = "";
                    }
                }
                else
                {
                    // Text already matched to a stored user stays as typed.
                    if (entry.ValidatedUser is CoAuthorValidatedUserObject)
                    {
                        // do nothing
                    }
                    else
                    {
                        // A user picked from the list replaces the typed text: the entry is
                        // removed and the user is inserted at that spot, followed by "; ". The
                        // label is FullName for an IfIWorkUser and DisplayName for a OneDriveUser.
                        Select(entry.StartPos, entry.EndPos - entry.StartPos + 1);
                        SelectedText = "";

                        if (entry.ValidatedUser is IfIWorkUser)
                        {
                            var user = entry.ValidatedUser as IfIWorkUser;
                            InsertObject(user.Email, user.FullName, "", true, false, false, false);
                            SelectedText = TOKEN_ENTRYEND;
                        }
                        else if (entry.ValidatedUser is OneDriveUser)
                        {
                            var user = entry.ValidatedUser as OneDriveUser;
                            InsertObject(user.Email, user.DisplayName, "", true, false, false, false);
                            SelectedText = TOKEN_ENTRYEND;
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The box must already have a parent, because its height comes from the parent's client
        /// area. For example, with a client height of 200, a box top at 140 and an ItemHeight of
        /// 15, the box gets min(6, 60/15) = 4 rows and is 60 px tall. IntegralHeight is off so that
        /// height is kept.
        /// </summary>
        public void AttachAutocompleteBox(ListBox box)
        {
            _boxAutocomplete = box;
            _boxAutocomplete.Visible = false;
            _boxAutocomplete.Items.Clear();
            _boxAutocomplete.IntegralHeight = false;
            _boxAutocomplete.Location = new Point(this.Location.X, this.Location.Y + this.Height);
            var numVisible = Math.Min(VISIBLE_AUTOCOMPLETE_ITEMS, (_boxAutocomplete.Parent.ClientSize.Height - _boxAutocomplete.Location.Y) / _boxAutocomplete.ItemHeight);
            _boxAutocomplete.Size = new Size(this.Width, _boxAutocomplete.ItemHeight * numVisible);

            _boxAutocomplete.MouseMove += Autocomplete_MouseMove;
            _boxAutocomplete.MouseLeave += Autocomplete_MouseLeave;
            _boxAutocomplete.MouseClick += Autocomplete_MouseClick;
            _boxAutocomplete.KeyUp += Autocomplete_KeyUp;
        }

        /// <summary>
        /// Space takes the selected row. A row that is not a OneDriveUser becomes null, which the
        /// private overload ignores. Up on the first row returns focus to the text box.
        /// </summary>
        private void Autocomplete_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {

                _surpressAutocomplete = true;

                ShowAutocompleteBox(false);
                this.Focus();
                AutocompleteEntryAtCursor(_boxAutocomplete.SelectedItem as OneDriveUser);

                _surpressAutocomplete = false;

                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (_boxAutocomplete.SelectedIndex == 0)
                {
                    this.Focus();
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// A click below the last row maps to no index and is ignored.
        /// </summary>
        private void Autocomplete_MouseClick(object sender, MouseEventArgs e)
        {
            if (_boxAutocomplete.IndexFromPoint(e.Location) < 0)
            {
                return;
            }

            AutocompleteEntryAtCursor();
        }

        /// <summary>
        /// Both flags are held so that focusing the text box and the edits that follow neither
        /// validate nor reopen the list. With nothing selected but exactly one suggestion, that
        /// suggestion is used.
        /// </summary>
        public void AutocompleteEntryAtCursor()
        {
            _surpressAutocomplete = true;
            _surpressValidation = true;

            ShowAutocompleteBox(false);
            this.Focus();

            var selItem = _boxAutocomplete.SelectedItem;

            if (selItem is null && _boxAutocomplete.Items.Count == 1)
            {
                selItem = _boxAutocomplete.Items[0];
            }

            if (selItem is not null)
            {
                AutocompleteEntryAtCursor(selItem as OneDriveUser);
            }

            _surpressAutocomplete = false;
            _surpressValidation = false;
        }

        /// <summary>
        /// The caret is taken one character back, at the last typed character. Entries are walked
        /// from last to first so that rewriting a later entry does not shift the positions of
        /// earlier ones. Every entry is passed to UpdateValidatedEntry, so blank entries are
        /// removed and missing separators are restored along the way.
        /// </summary>
        private void AutocompleteEntryAtCursor(OneDriveUser user)
        {
            if (user is null)
            {
                return;
            }

            var entries = GetParsedEntries();
            if (entries.Count == 0)
            {
                return;
            }

            var cursorPosition = SelectionStart - 1;
            for (var i = entries.Count - 1; i >= 0; --i)
            {
                var entry = entries[i];
                if (cursorPosition >= entry.StartPos && cursorPosition <= entry.EndPos)
                {
                    entry.ValidatedUser = user;
                }

                UpdateValidatedEntry(entry);
            }
        }

        /// <summary>
        /// Clears the hover row and repaints the list.
        /// </summary>
        private void Autocomplete_MouseLeave(object sender, EventArgs e)
        {
            if (_hotIndex != -1)
            {
                _hotIndex = -1;
                _boxAutocomplete.Invalidate();
            }
        }

        /// <summary>
        /// Hovering selects the row under the mouse, so a following click or Space takes that row.
        /// </summary>
        private void Autocomplete_MouseMove(object sender, MouseEventArgs e)
        {
            var index = _boxAutocomplete.IndexFromPoint(e.Location);
            if (index != _hotIndex)
            {
                _hotIndex = index;
                _boxAutocomplete.SelectedIndex = index;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// InputChanged fires on every change, including suppressed ones. Autocomplete needs at
        /// least 3 trimmed characters: "jo" hides the list, while "joh" raises the event with
        /// "joh".
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (InputChanged != null)
            {
                InputChanged(this, EventArgs.Empty);
            }

            if (_surpressAutocomplete)
            {
                return;
            }

            var entry = GetNonValidatedEntryAtCursor();
            if (entry is null || Text == Cue)
            {
                ShowAutocompleteBox(false);
                return;
            }

            var validateText = entry.Text.Trim();
            if (string.IsNullOrEmpty(validateText) || validateText.Length < 3)
            {
                ShowAutocompleteBox(false);
                return;
            }

            if (Autocomplete is null)
            {
                ShowAutocompleteBox(false);
                return;
            }

            // Handlers fill the list synchronously, so its item count is checked right after the
            // call. With no box attached, ShowAutocompleteBox ignores the request.
            Autocomplete(this, new CoAuthorAutocompleteEventArgs(validateText));

            // TRICKY: Autocomplete event add items inside list box
            // ShowAutocompleteBox will also bring autocomplete panel to front
            if (_boxAutocomplete is not null && _boxAutocomplete.Items.Count == 0)
            {
                ShowAutocompleteBox(false);
                return;
            }

            ShowAutocompleteBox(true);
        }


        #region Others
        /// <summary>
        /// Unlike GetParsedEntries, this looks only around the caret. From the character before the
        /// caret it scans left to the previous marker or ';', and from the caret it scans right to
        /// the next one. For example, with "a; bob" and the caret at 6, the scan finds ';' at 1, so
        /// the entry is " bob" at 2..5. The result always has ObjectIndex -1 and no user.
        /// </summary>
        private Entry GetNonValidatedEntryAtCursor()
        {
            /*
             * Untrust TextLength property when checking for validated entry. 
             * rich text box 
             */
            // copy all chars to new array
            var chars = Text.ToCharArray();
            if (chars.Length == 0 || chars.Length != TextLength)
            {
                return null;
            }

            try
            {
                var oleObjectCount = GetOleObjectCount();
                for (var i = 0; i < oleObjectCount; i++)
                {
                    var oleObject = new NativeMethods.REOBJECT();
                    _IRichEditOleValue.GetObject(i, oleObject, NativeMethods.GetObjectOptions.REO_GETOBJ_POLEOBJ);

                    chars[oleObject.cp] = TOKEN_OBJECT;
                }
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
            }

            var startPos = SelectionStart - 1;
            while (startPos >= 0)
            {
                if (chars[startPos] == TOKEN_OBJECT || chars[startPos] == TOKEN_SEP)
                {
                    break;
                }
                startPos--;
            }
            startPos++;

            var endPos = SelectionStart;
            while (endPos < chars.Length)
            {
                if (chars[endPos] == TOKEN_OBJECT || chars[endPos] == TOKEN_SEP)
                {
                    break;
                }
                endPos++;
            }

            var entryChars = new System.Text.StringBuilder();
            for (var i = startPos; i < endPos; i++)
            {
                entryChars.Append(chars[i]);
            }

            return new Entry()
            {
                ObjectIndex = -1,
                StartPos = startPos,
                EndPos = endPos - 1,
                Text = entryChars.ToString(),
                ValidatedUser = default(object)
            };
        }

        /// <summary>
        /// Does nothing when no box is attached, its handle is not created yet, or it is already in
        /// the requested state. Showing it also raises it above sibling controls.
        /// </summary>
        private void ShowAutocompleteBox(bool show)
        {
            if (_boxAutocomplete is null)
            {
                return;
            }

            if (!_boxAutocomplete.IsHandleCreated)
            {
                return;
            }

            if (_boxAutocomplete.Visible == show)
            {
                return;
            }

            _boxAutocomplete.Visible = show;
            if (show)
            {
                _boxAutocomplete.BringToFront();
            }
        }

        #endregion


        protected override bool InsertObject(string ID, string name, string description, bool showAlias, bool showDescription, bool ambiguous, bool showAmbiguousDefaultItem)
        {
            if (DisableOleObject)
            {
                var email = ID.ToLowerInvariant();
                var user = new CoAuthorValidatedUserObject() { ID = ID, Name = name };

                if (ValidatedUserObjects is null)
                {
                    ValidatedUserObjects = new Dictionary<string, CoAuthorValidatedUserObject>();
                }

                if (ValidatedUserObjects.ContainsKey(email))
                {
                    ValidatedUserObjects[email] = user;
                }
                else
                {
                    ValidatedUserObjects.Add(email, user);
                }

                SelectedText = ID;
                return true;
            }

            return base.InsertObject(ID, name, description, showAlias, showDescription, ambiguous, showAmbiguousDefaultItem);
        }

        #endregion Protected Methods

        /// <summary>
        /// StartPos and EndPos are inclusive positions in Text. ObjectIndex is the OLE index or -1.
        /// ValidatedUser holds either a matched CoAuthorValidatedUserObject or a picked user
        /// waiting for UpdateValidatedEntry. Only OLE entries and matched text count as validated.
        /// </summary>
        public class Entry
        {
            public int StartPos;
            public int EndPos;
            public int ObjectIndex;
            public string Text;
            public object ValidatedUser;
            public bool IsValidated
            {
                get
                {
                    return (ObjectIndex >= 0 || ValidatedUser is CoAuthorValidatedUserObject);
                }
            }
        }
    }

    /// <summary>
    /// Silent is true when raised by leaving the box and false when raised by F2.
    /// </summary>
    public class CoAuthorUserValidationEventArgs : EventArgs
    {
        public bool Silent { get; set; } = false;

        public CoAuthorUserValidationEventArgs(bool silent = false)
        {
            Silent = silent;
        }
    }

    /// <summary>
    /// Text is the trimmed entry at the caret and is at least 3 characters long.
    /// </summary>
    public class CoAuthorAutocompleteEventArgs : EventArgs
    {
        public string Text { get; set; } = "";

        public CoAuthorAutocompleteEventArgs(string text = "")
        {
            Text = text;
        }
    }

    /// <summary>
    /// ID is the text inserted for the user, which AddUser takes from the user's Email. Name is the
    /// display label.
    /// </summary>
    public class CoAuthorValidatedUserObject
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
