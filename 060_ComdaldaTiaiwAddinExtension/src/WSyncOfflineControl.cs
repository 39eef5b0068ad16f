/*
 * Lists offline copies of documents in four date buckets (today, this week, last week, older) and
 * lets the user open, upload, delete or unlock one, or upload them all at once. Callers fill the
 * public dictionaries, each keyed by the offline document with the original document as the value,
 * and then call UpdateView, which turns each entry into an owner-drawn list box row. Every user
 * action looks its document up in the buckets in Today, ThisWeek, LastWeek, Older order. It then
 * raises the matching event with a SyncOfflineEventArgs and reads Handled back to decide whether
 * to drop the entry and raise RefreshView. Two hover fields feed both the tooltips and the
 * highlight that the draw handler paints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Com.daldaTia.iwCommandUtilities;

using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The four bucket list boxes share one set of handlers. Each handler tells them apart by
    /// sender, so a change to a handler affects every bucket at once.
    /// </summary>
    public class WSyncOfflineControl : LocalizableSyncOfflineControl, ISyncOfflineControl
    {
        /// <summary>
        /// Gap in pixels around the document icon and between the drawn parts of a row. It also
        /// sets the row height: a 32-pixel system icon gives 32 + 2 × 6 = 44-pixel rows.
        /// </summary>
        private const int MARGIN_LISTITEM = 6;

        /// <summary>
        /// One divider color shared by the row separators, the top and bottom borders of the date
        /// labels and the bottom line of the work panel.
        /// </summary>
        private Color _clrDivider = Color.FromArgb(0xD8, 0xD8, 0xD8);

        /// <summary>
        /// Row height fixed once in the constructor. FillBucketView uses it both as ItemHeight and
        /// to size each list box to its rows.
        /// </summary>
        private readonly int _hListItem;

        /// <summary>
        /// Large icon for the host's document type. It stays null until the first UpdateView that
        /// has documents picks it from ApplicationName; after that it is reused, so later changes
        /// to ApplicationName have no effect.
        /// </summary>
        private Icon _imgDocument = null;
        /// <summary>
        /// Status marks are loaded at the small system icon size and drawn unstretched, so their
        /// size sets the horizontal steps in OnDrawListItem.
        /// </summary>
        private readonly Icon _imgNewDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.newDocument, SystemInformation.SmallIconSize);
        private readonly Icon _imgNewVersion = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.newVersion, SystemInformation.SmallIconSize);
        private readonly Icon _imgInUse = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.inUse, SystemInformation.SmallIconSize);
        private readonly Icon _imgCheckedout = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.checkedout, SystemInformation.SmallIconSize);
        private readonly Icon _imgExpanded = new Icon(Properties.Resources.expanded, SystemInformation.SmallIconSize);
        private readonly Icon _imgInProgress = new Icon(Properties.Resources.syncPending, SystemInformation.SmallIconSize);
        /// <summary>
        /// Built from the same resource as _imgInUse, so a conflict mark and an in-use mark look
        /// alike.
        /// </summary>
        private readonly Icon _imgConflict = new Icon(Properties.Resources.inUse, SystemInformation.SmallIconSize);

        /// <summary>
        /// Smaller font for the "(#num vN)" detail text: 80% of the list font, so a 10-point list
        /// font gives 8 points.
        /// </summary>
        private readonly Font _fontDetails;

        /// <summary>
        /// Hover state shared by MouseMove, MouseLeave and OnDrawListItem. At most one list box
        /// holds the highlight at a time, and an index of -1 means no row is under the mouse.
        /// </summary>
        private ListBox _listboxHighlight = null;
        private int _indexHighlight = -1;

        /// <summary>
        /// Bucket dictionaries map the offline document (key) to its original document (value). The
        /// pair is handed to handlers as OfflineDocument and OriginalDocument, and list rows are
        /// built from the keys.
        /// </summary>
        public Dictionary<IWDocument, IWDocument> DocsToday { get; set; }
        public Dictionary<IWDocument, IWDocument> DocsThisWeek { get; set; }
        public Dictionary<IWDocument, IWDocument> DocsLastWeek { get; set; }
        public Dictionary<IWDocument, IWDocument> DocsOlder { get; set; }

        /// <summary>
        /// Documents currently in use. UpdateView strips them from every bucket and then empties
        /// this dictionary, and sync-all skips any row whose document is listed here.
        /// </summary>
        public Dictionary<IWDocument, IWDocument> DocsInUse { get; set; }
        /// <summary>
        /// Maps a document to the text shown as its conflict reason. FillBucketView copies both the
        /// flag and the text onto the row.
        /// </summary>
        public Dictionary<IWDocument, string> DocsHasConflict { get; set; }

        /// <summary>
        /// Must be set before the first UpdateView that has documents: it is lowercased to choose
        /// _imgDocument, so null throws there.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Passed to WPortableManager.IsDocumentModified when FillBucketView classifies checked-out
        /// entries.
        /// </summary>
        public IWOptions WOptions { get; set; }

        /// <summary>
        /// Handlers report success by setting Handled on the shared args, which the control reads
        /// after the event returns. With no subscriber the result is false and nothing is removed
        /// or refreshed.
        /// </summary>
        public event SyncOfflineEventHandler SyncOfflineDocument;
        public event SyncOfflineEventHandler DeleteOfflineDocument;
        public event SyncOfflineEventHandler OpenOfflineDocument;
        public event SyncOfflineEventHandler UnlockOfflineDocument;

        /// <summary>
        /// Raised after any action succeeds. Rebuilding the lists is left to the subscriber; this
        /// control only raises the event.
        /// </summary>
        public event EventHandler RefreshView;

        /// <summary>
        /// Creates empty buckets, wires handlers to the inherited designer controls and derives the
        /// sizes that the drawing code relies on.
        /// </summary>
        public WSyncOfflineControl()
        {
            // The dictionaries must exist before anything reads them; GetOfflineDocuments, Reset
            // and the handlers dereference them without null checks.
            DocsToday = new Dictionary<IWDocument, IWDocument>();
            DocsThisWeek = new Dictionary<IWDocument, IWDocument>();
            DocsLastWeek = new Dictionary<IWDocument, IWDocument>();
            DocsOlder = new Dictionary<IWDocument, IWDocument>();
            DocsInUse = new Dictionary<IWDocument, IWDocument>();
            DocsHasConflict = new Dictionary<IWDocument, string>();

            RegisterEventHandlers();

            // Menu item images are converted from icons at the small system size to match the
            // ImageScalingSize set just below.
            openToolStripMenuItem.Image = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.open, SystemInformation.SmallIconSize).ToBitmap();
            uploadToolStripMenuItem.Image = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.upload, SystemInformation.SmallIconSize).ToBitmap();
            deleteToolStripMenuItem.Image = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.delete, SystemInformation.SmallIconSize).ToBitmap();
            unlockToolStripMenuItem.Image = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.unlock, SystemInformation.SmallIconSize).ToBitmap();

            this.contextMenuStripUpload.ImageScalingSize = SystemInformation.SmallIconSize;

            // Uses the system hover time so the row tooltip appears with the same delay as other
            // hover tips.
            this.toolTipListItem.InitialDelay = SystemInformation.MouseHoverTime;

            // Example: IconSize.Height 32 gives 32 + 12 = 44 pixels per row.
            this._hListItem = SystemInformation.IconSize.Height + MARGIN_LISTITEM * 2;
            // Takes its family from the Today list box on the assumption that all four list boxes
            // share one font.
            this._fontDetails = new Font(this.listBoxToday.Font.FontFamily, this.listBoxToday.Font.Size * 0.8F, FontStyle.Regular);
        }

        /// <summary>
        /// Returns the offline keys of all four buckets, Today first and Older last. Documents only
        /// in DocsInUse are not included, and a document present in two buckets appears twice.
        /// </summary>
        public List<IWDocument> GetOfflineDocuments()
        {
            var results = new List<IWDocument>();

            var dictLists = new List<Dictionary<IWDocument, IWDocument>>();
            dictLists.Add(DocsToday);
            dictLists.Add(DocsThisWeek);
            dictLists.Add(DocsLastWeek);
            dictLists.Add(DocsOlder);

            foreach (var dictList in dictLists)
            {
                foreach (var pair in dictList) results.Add(pair.Key);
            }

            return results;
        }

        /// <summary>
        /// Attaches the same handler methods to each bucket's label and list box, plus the context
        /// menu and control-level events. The registration is additive, so calling it again would
        /// run every handler twice.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // register handler of the control itself
            this.buttonSyncAll.Click += ButtonSyncAll_Click;
            this.SizeChanged += WSyncOfflineControl_SizeChanged;
            this.panelWork.Paint += Panel_Paint;

            // today
            this.labelToday.Paint += DateLabel_Paint;
            // Each handler casts sender back to ListBox, which is what lets one method serve all
            // four buckets.
            this.listBoxToday.DrawItem += ListBox_DrawItem; ;
            this.listBoxToday.SelectedIndexChanged += ListBox_SelectedIndexChanged; ;
            this.listBoxToday.MouseDown += ListBox_MouseDown;
            this.listBoxToday.KeyDown += ListBox_KeyDown;
            this.listBoxToday.MouseDoubleClick += ListBox_MouseDoubleClick;
            this.listBoxToday.MouseMove += ListBox_MouseMove;
            this.listBoxToday.MouseLeave += ListBox_MouseLeave;

            // this week
            this.labelThisWeek.Paint += DateLabel_Paint;
            this.listBoxThisWeek.DrawItem += ListBox_DrawItem;
            this.listBoxThisWeek.SelectedIndexChanged += ListBox_SelectedIndexChanged; ;
            this.listBoxThisWeek.MouseDown += ListBox_MouseDown;
            this.listBoxThisWeek.KeyDown += ListBox_KeyDown;
            this.listBoxThisWeek.MouseDoubleClick += ListBox_MouseDoubleClick;
            this.listBoxThisWeek.MouseMove += ListBox_MouseMove;
            this.listBoxThisWeek.MouseLeave += ListBox_MouseLeave;

            // last eek
            this.labelLastWeek.Paint += DateLabel_Paint;
            this.listBoxLastWeek.DrawItem += ListBox_DrawItem;
            this.listBoxLastWeek.SelectedIndexChanged += ListBox_SelectedIndexChanged; ;
            this.listBoxLastWeek.MouseDown += ListBox_MouseDown;
            this.listBoxLastWeek.KeyDown += ListBox_KeyDown;
            this.listBoxLastWeek.MouseDoubleClick += ListBox_MouseDoubleClick;
            this.listBoxLastWeek.MouseMove += ListBox_MouseMove;
            this.listBoxLastWeek.MouseLeave += ListBox_MouseLeave;

            // older
            this.labelOlder.Paint += DateLabel_Paint;
            this.listBoxOlder.DrawItem += ListBox_DrawItem;
            this.listBoxOlder.SelectedIndexChanged += ListBox_SelectedIndexChanged; ;
            this.listBoxOlder.MouseDown += ListBox_MouseDown;
            this.listBoxOlder.KeyDown += ListBox_KeyDown;
            this.listBoxOlder.MouseDoubleClick += ListBox_MouseDoubleClick;
            this.listBoxOlder.MouseMove += ListBox_MouseMove;
            this.listBoxOlder.MouseLeave += ListBox_MouseLeave;

            // context menu handler
            this.openToolStripMenuItem.Click += OpenToolStripMenuItem_Click;
            this.uploadToolStripMenuItem.Click += UploadToolStripMenuItem_Click;
            this.deleteToolStripMenuItem.Click += DeleteToolStripMenuItem_Click;
            this.unlockToolStripMenuItem.Click += UnlockToolStripMenuItem_Click;
            // Opening can cancel the menu when nothing is selected or the selected row's status
            // allows no action.
            this.contextMenuStripUpload.Opening += ContextMenuStripUpload_Opening;

            // accessibility hot fix - auto focus on first label
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                // Hooked only if enhanced accessibility is on when the control is built; changing
                // the setting later neither adds nor removes the handler.
                this.labelBanner.GotFocus += LabelBanner_GotFocus;
            }

            // Tab patching waits for Load so that the full control tree exists when it is walked.
            this.Load += WSyncOfflineControl_Load;
        }

        /// <summary>
        /// Patches Tab handling only when the host process name equals a fixed name, compared
        /// case-insensitively; in every other host the default Tab handling is left alone.
        /// </summary>
        private void WSyncOfflineControl_Load(object sender, EventArgs e)
        {
            if (IWorkProcess.GetCurrentProcess().ProcessName.Equals("visio", StringComparison.OrdinalIgnoreCase))
            {
                // Starts from the top-level collection; the recursion reaches nested containers.
                PatchTabStopHandling(Controls);
            }
        }

        /// <summary>
        /// To work-around the issue that the Visio itself won't repond to the Tab key press.
        /// This function of reponding to the Tab/Shift-Tab is especially important for the UI accessibility.
        /// When tabbing, we should only step on TabStop controls, not all of them.
        /// </summary>
        /// <param name="controls"></param>
        private void PatchTabStopHandling(Control.ControlCollection controls)
        {
            // Stops the recursion at leaf controls and at empty containers.
            if (controls == null || controls.Count == 0) return;

            foreach(Control control in controls)
            {
                // Every TabStop control at any depth gets the handler. Running the walk twice
                // would attach it twice and move focus two steps per key press.
                if (control.TabStop) control.KeyDown += OnTabStoppableKeyDown;
                PatchTabStopHandling(control.Controls);
            }
        }

        /// <summary>
        /// Moves focus manually on Tab: forward normally, backward with Shift. Any exception is
        /// swallowed so that a key press can never surface an error.
        /// </summary>
        private void OnTabStoppableKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Tab)
                {
                    // Arguments: start from the sender, go forward unless Shift is held, only
                    // visit TabStop controls, include nested children and wrap around at the ends.
                    SelectNextControl(sender as Control, !e.Shift, true, true, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Waits one second on a background task, then raises a focus notification for the banner
        /// so accessibility clients announce it after the host has settled.
        /// </summary>
        private void LabelBanner_GotFocus(object sender, EventArgs e)
        {
            IWorkTask.Run_Async(() =>
            {
                // The sleep runs on the task thread, not the UI thread, so the control stays
                // responsive during the delay.
                IWorkThread.Sleep(1000);
                AccessibilityPatchFocus(this.labelBanner);
            });
        }

        /// <summary>
        /// Raises an accessibility focus event for the label. When called off the UI thread it
        /// re-enters itself through Invoke, so the notification is always sent from the thread that
        /// owns the control.
        /// </summary>
        private void AccessibilityPatchFocus(Com.daldaTia.iwAddinExtension.CustomLabel label)
        {
            // Invoke blocks the background task until the UI thread has run the nested call, then
            // the early return skips the duplicate work.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    AccessibilityPatchFocus(label);
                }));

                return;
            }

            try
            {
                // Failures are logged, not rethrown, because this runs from a delayed task and no
                // caller could handle them.
                label.AccessibilityNotifyClients(AccessibleEvents.Focus);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex);
            }
        }

        /// <summary>
        /// Clears the highlight only when the mouse leaves the list box that holds it; leaving
        /// other list boxes changes nothing.
        /// </summary>
        private void ListBox_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");

                if (listbox == _listboxHighlight)
                {
                    // The index is copied before the state is reset so that the old row can still
                    // be found and repainted afterward.
                    int indexHighlight = _indexHighlight;

                    // reset for next highlight
                    _listboxHighlight = null;
                    _indexHighlight = -1;

                    toolTipListItem.Hide(listbox);
                    // Skips the repaint when no row was hovered or the list is empty;
                    // GetItemRectangle throws for an index outside the items.
                    if (indexHighlight != -1 && listbox.Items.Count > 0)
                    {
                        var oldRect = listbox.GetItemRectangle(indexHighlight);
                        listbox.Invalidate(oldRect);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_MouseLeave");
            }
        }

        /// <summary>
        /// Keeps the hover state in step with the mouse across three cases: moving within the
        /// highlighted list box, entering one when none is highlighted, or arriving at another list
        /// box while an old one still holds the highlight.
        /// </summary>
        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");

                // Same list box: act only when the row under the mouse changed, so plain movement
                // within one row causes no repaint.
                if (listbox == _listboxHighlight)
                {
                    // IndexFromPoint returns -1 when the point lies below the last row, which ends
                    // the highlight without leaving the list box.
                    int indexOver = listbox.IndexFromPoint(e.Location);
                    if (indexOver != _indexHighlight)
                    {
                        // Both the old and the new row rectangles go into one region, so a single
                        // Invalidate repaints just those two rows.
                        Region invalidRegion = new Region();

                        // create invalidate region consists of two item rectangle
                        if (_indexHighlight != -1)
                        {
                            var oldRect = listbox.GetItemRectangle(_indexHighlight);
                            invalidRegion.Union(oldRect);
                        }
                        if (indexOver != -1)
                        {
                            var newRect = listbox.GetItemRectangle(indexOver);
                            invalidRegion.Union(newRect);
                        }

                        // update underline document
                        _indexHighlight = indexOver;

                        // update tooltip
                        if (_indexHighlight != -1)
                        {
                            // The tooltip text is rebuilt for every new row, so it always
                            // describes the row now under the mouse.
                            toolTipListItem.SetToolTip(listbox, GetListBoxItemTooltip(listbox.Items[_indexHighlight] as DrawItem));
                        }
                        else
                        {
                            toolTipListItem.Hide(listbox);
                        }

                        // do the invalidation
                        listbox.Invalidate(invalidRegion);
                    }
                }
                else if (_listboxHighlight == null)
                {
                    // No highlight anywhere: this list box takes it, and the row under the mouse,
                    // if any, gets a tooltip and a repaint.
                    _listboxHighlight = listbox;
                    _indexHighlight = listbox.IndexFromPoint(e.Location);

                    if (_indexHighlight != -1)
                    {
                        toolTipListItem.SetToolTip(listbox, GetListBoxItemTooltip(listbox.Items[_indexHighlight] as DrawItem));

                        var oldRect = listbox.GetItemRectangle(_indexHighlight);
                        listbox.Invalidate(oldRect);
                    }
                }
                else
                {
                    // remove highlight on  old listbox
                    ListBox oldListbox = _listboxHighlight;
                    // A different list box still held the highlight. It is cleared here; this list
                    // box takes over on the next MouseMove, once the state is null.
                    int oldIndex = _indexHighlight;

                    // reset for next highlight
                    _indexHighlight = -1;
                    _listboxHighlight = null;

                    toolTipListItem.Hide(oldListbox);
                    if (oldIndex != -1)
                    {
                        var oldRect = oldListbox.GetItemRectangle(oldIndex);
                        oldListbox.Invalidate(oldRect);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_MouseMove");
            }
        }
        /// <summary>
        /// Removes every in-use document from all four buckets and then empties DocsInUse.
        /// UpdateView calls this first, so in-use documents are filtered out before any rows are
        /// built.
        /// </summary>
        public void RemoveInUseDocument()
        {
            // With no in-use documents there is nothing to strip, and the bucket dictionaries are
            // left untouched.
            if (DocsInUse.Count == 0)
            {
                return;
            }

            RemoveInUseDocument(DocsToday);
            RemoveInUseDocument(DocsThisWeek);
            RemoveInUseDocument(DocsLastWeek);
            RemoveInUseDocument(DocsOlder);

            // Cleared only after all four buckets are processed, because each private pass reads
            // DocsInUse's keys.
            DocsInUse.Clear();
        }

        /// <summary>
        /// Reads DocsInUse and edits only the bucket passed in, so enumerating one dictionary while
        /// changing another does not break the enumeration.
        /// </summary>
        private void RemoveInUseDocument(Dictionary<IWDocument, IWDocument> docs)
        {
            foreach (IWDocument doc in DocsInUse.Keys)
            {
                if (docs.ContainsKey(doc))
                {
                    docs.Remove(doc);
                }
            }
        }

        /// <summary>
        /// Builds the multi-line hover text from the document's metadata, with times converted from
        /// UTC to local. Portable new documents and new versions are sent to
        /// GetOfflineDocumentTooltip, which reads the local file instead.
        /// </summary>
        private string GetListBoxItemTooltip(DrawItem item)
        {
            StringBuilder stb = new StringBuilder();

            WPortableManager.PortableDocumentType type = WPortableManager.GetPortableDocumentType(item.Document);
            // These two portable types take their dates and size from the file on disk rather than
            // from the document's fields.
            if (type == WPortableManager.PortableDocumentType.OfflineNewVersion ||
                type == WPortableManager.PortableDocumentType.OfflineNewDocument)
            {
                return GetOfflineDocumentTooltip(item);
            }

            stb.AppendLine(string.Format("{0}.{1}", item.Document.Description, item.Document.DocExtension));
            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_AUTHOR, item.Document.Author));
            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_DOCNUM, item.Document.DocNum));
            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_DOCVERSION, item.Document.VersionNumber));

            // CreateDate and EditDate are treated as UTC and shown as local date and time.
            DateTime createDate = FileUtil.LocalTimeFromUtc(item.Document.CreateDate);
            stb.AppendLine(string.Format("{0}: {1} {2}", LocalizableResources.TOOLTIP_CREATED, createDate.ToShortDateUIString(), createDate.ToShortTimeUIString()));

            DateTime modifiedDate = FileUtil.LocalTimeFromUtc(item.Document.EditDate);
            stb.AppendLine(string.Format("{0}: {1} {2}", LocalizableResources.TOOLTIP_MODIFIED, modifiedDate.ToShortDateUIString(), modifiedDate.ToShortTimeUIString()));

            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_EXTENSION, item.Document.DocExtension));

            double fileSize = item.Document.Size;

            if (fileSize < 1024)
            {
                stb.AppendLine(string.Format("{0}: {1} {2}", LocalizableResources.TOOLTIP_SIZE, fileSize, LocalizableResources.TOOLTIP_BYTES));
            }
            else
            {
                // Divides by 1024 until the value drops below 1024 or the unit array runs out.
                // Example: 1,572,864 bytes becomes 1536 after one step and 1.5 after two, giving
                // the label at index 2. The bound keeps the index inside the array.
                int loop = 0;
                while (fileSize >= 1024 && (loop + 1) < WConstants.Measurement.SIZES_STRING_REPRESENTATION.Length)
                {
                    loop++;
                    fileSize = fileSize / 1024;
                }
                string displaySize = WConstants.Measurement.SIZES_STRING_REPRESENTATION[loop];

                // Prints up to two decimals, then the exact byte count in brackets, e.g. "1.5
                // <unit> (1572864 <bytes>)".
                stb.AppendLine(string.Format("{0}: {1:0.##} {2} ({3} {4})", LocalizableResources.TOOLTIP_SIZE, fileSize, displaySize, item.Document.Size, LocalizableResources.TOOLTIP_BYTES));
            }

            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_DATABASE, item.Document.Database));
            // AppendFormat adds no line end, so the tooltip does not end with a blank line unless
            // a conflict reason follows.
            stb.AppendFormat("{0}: {1}", LocalizableResources.TOOLTIP_MATTER, item.Document.workspace_name);

            // Appends the conflict note, if any, after the last metadata line.
            FillinConflictReason(stb, item);

            return stb.ToString();
        }


        /// <summary>
        /// Adds the conflict reason after a blank line, marked with "* " and wrapped near 50
        /// characters. Lines break at the last whitespace seen when one exists in the current line;
        /// otherwise the text is cut hard.
        /// </summary>
        private void FillinConflictReason(StringBuilder sb, DrawItem item)
        {
            // Rows with no conflict, or a conflict with no reason text, leave the tooltip
            // unchanged.
            if (!item.HasConflict || string.IsNullOrEmpty(item.ConflictReason))
                return;

            // The first line end closes the last metadata line; the second leaves a blank line
            // before the reason.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("* ");

            int maxLineLen = 50;
            char[] charencount = item.ConflictReason.ToCharArray();

            int textLen = charencount.Length;
            int lineStart = 0;
            int posLastWhiteSpace = -1;
            int loop = 0;
            // Example: a 60-character reason with one space at index 40. At index 51, 51 - 0 > 50,
            // so characters 0–39 are emitted and lineStart becomes 41. After the loop, the
            // remaining 19 characters are appended.
            for (; loop < textLen; loop++)
            {
                // Whitespace only records a possible break point; the length check runs on
                // non-whitespace characters alone, so trailing spaces never force a break.
                if (char.IsWhiteSpace(charencount[loop]))
                {
                    posLastWhiteSpace = loop;
                    continue;
                }

                if ((loop - lineStart) > maxLineLen)
                {
                    // No whitespace since lineStart. Example: 120 characters with no spaces are
                    // cut into pieces of 51, 51 and 18.
                    if (posLastWhiteSpace < lineStart)
                    {
                        // no whitespace, break line without word preservation
                        sb.Append(charencount, lineStart, loop - lineStart);
                        sb.AppendLine();

                        lineStart = loop;
                    }
                    else
                    {
                        // The whitespace character itself is dropped; the next line starts just
                        // after it.
                        sb.Append(charencount, lineStart, posLastWhiteSpace - lineStart);
                        sb.AppendLine();

                        lineStart = posLastWhiteSpace + 1;
                    }
                }
            }

            // Emits whatever follows the last break; it stays on the current line with no trailing
            // line end.
            if (lineStart < textLen)
            {
                sb.Append(charencount, lineStart, loop - lineStart);
            }
        }

        /// <summary>
        /// Same layout as the metadata tooltip, minus the name line. Creation time, last write time
        /// and size are read from the local file at FilePath, so they reflect the offline copy
        /// rather than the server record.
        /// </summary>
        private string GetOfflineDocumentTooltip(DrawItem item)
        {
            StringBuilder stb = new StringBuilder();

            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_AUTHOR, item.Document.Author));
            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_DOCNUM, item.Document.DocNum));
            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_DOCVERSION, item.Document.VersionNumber));

            // FileInfo reads the file system lazily; Length throws FileNotFoundException if the
            // file is gone, and the MouseMove catch then logs the error and no tooltip is set.
            FileInfo fileInfo = new FileInfo(item.Document.FilePath);
            DateTime createDate = fileInfo.CreationTime;
            stb.AppendLine(string.Format("{0}: {1} {2}", LocalizableResources.TOOLTIP_CREATED, createDate.ToShortDateString(), createDate.ToShortTimeString()));

            DateTime modifiedDate = fileInfo.LastWriteTime;
            stb.AppendLine(string.Format("{0}: {1} {2}", LocalizableResources.TOOLTIP_MODIFIED, modifiedDate.ToShortDateString(), modifiedDate.ToShortTimeString()));

            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_EXTENSION, item.Document.DocExtension));

            double fileSize = fileInfo.Length;

            if (fileSize < 1024)
            {
                stb.AppendLine(string.Format("{0}: {1} {2}", LocalizableResources.TOOLTIP_SIZE, fileSize, LocalizableResources.TOOLTIP_BYTES));
            }
            else
            {
                int loop = 0;
                while (fileSize >= 1024 && (loop + 1) < WConstants.Measurement.SIZES_STRING_REPRESENTATION.Length)
                {
                    loop++;
                    fileSize = fileSize / 1024;
                }
                string displaySize = WConstants.Measurement.SIZES_STRING_REPRESENTATION[loop];

                stb.AppendLine(string.Format("{0}: {1:0.##} {2} ({3} {4})", LocalizableResources.TOOLTIP_SIZE, fileSize, displaySize, fileInfo.Length, LocalizableResources.TOOLTIP_BYTES));
            }

            stb.AppendLine(string.Format("{0}: {1}", LocalizableResources.TOOLTIP_DATABASE, item.Document.Database));
            stb.AppendFormat("{0}: {1}", LocalizableResources.TOOLTIP_MATTER, item.Document.workspace_name);

            FillinConflictReason(stb, item);

            return stb.ToString();
        }

        /// <summary>
        /// A double-click on a row opens its document. A double-click on empty space below the rows
        /// does nothing, because IndexFromPoint returns -1 there.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");

                if (FormUtils.IsMouseClick(e.Button))
                {
                    int item = listbox.IndexFromPoint(e.Location);
                    if (item != -1)
                    {
                        OnOpenOfflineDocument(listbox.Items[item] as DrawItem);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_MouseDoubleClick");
            }
        }

        private void UnlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListBox listbox;
                // Resolves the row from the list box that opened the context menu, not from the
                // sender, which is the menu item.
                DrawItem item = GetSelectedListboxAndItem(sender as ToolStripMenuItem, out listbox);

                if (item == null || listbox == null)
                {
                    // A missing row or list box becomes an exception only so that the catch below
                    // logs it.
                    throw new System.IO.InvalidDataException();
                }

                OnUnlockOfflineDocument(item);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::UnlockToolStripMenuItem_Click");
            }
        }

        /// <summary>
        /// Finds the list item that shows the given document, together with the list box that holds it.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="listBox"></param>
        /// <returns></returns>
        private DrawItem GetDrawItemAndListBox(IWDocument document, out ListBox listBox)
        {
            List<ListBox> listBoxes = new List<ListBox>();
            listBoxes.Add(this.listBoxToday);
            listBoxes.Add(this.listBoxThisWeek);
            listBoxes.Add(this.listBoxLastWeek);
            listBoxes.Add(this.listBoxOlder);

            foreach(ListBox lb in listBoxes)
            {
                foreach(DrawItem item in lb.Items)
                {
                    // IWDocument is an interface, so == compares references. The row must hold the
                    // same object that was passed in, and the first match in Today-to-Older order
                    // wins.
                    if (item.Document == document)
                    {
                        listBox = lb;
                        return item;
                    }
                }
            }

            // Not found: both outputs are null, and callers decide whether that is an error.
            listBox = null;
            return null;
        }

        /// <summary>
        /// Opens a document chosen outside the lists. Unlike DeleteDocumentFromMenu and
        /// UploadDocumentFromMenu, a document with no row is silently ignored rather than logged.
        /// </summary>
        public void OpenDocumentFromMenu(IWDocument document)
        {
            try
            {
                ListBox listBox = null;
                DrawItem item = GetDrawItemAndListBox(document, out listBox);
                if (item != null)
                {
                    OnOpenOfflineDocument(item);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "OpenDocumentFromMenu");
            }
        }

        /// <summary>
        /// Opens the row selected in the list box that owns the context menu.
        /// </summary>
        private void OpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListBox listbox;
                DrawItem item = GetSelectedListboxAndItem(sender as ToolStripMenuItem, out listbox);

                if (item == null || listbox == null)
                {
                    throw new System.IO.InvalidDataException();
                }

                OnOpenOfflineDocument(item);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::OpenToolStripMenuItem_Click");
            }
        }

        /// <summary>
        /// Delete removes and Return opens the selected row. With no selection, SelectedItem is
        /// null and the On* methods return at once.
        /// </summary>
        private void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");

                if (e.KeyCode == Keys.Delete)
                {
                    OnDeleteOfflineDocument(listbox.SelectedItem as DrawItem);
                }
                else if (e.KeyCode == Keys.Return)
                {
                    OnOpenOfflineDocument(listbox.SelectedItem as DrawItem);
                }

            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_KeyDown");
            }
        }

        /// <summary>
        /// A right-click selects the row under the mouse first, so the context menu's Opening
        /// handler and menu commands act on that row.
        /// </summary>
        private void ListBox_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");

                if (e.Button == MouseButtons.Right)
                {
                    int item = listbox.IndexFromPoint(e.Location);
                    if (item != -1)
                    {
                        // Focusing first matters for drawing: OnDrawListItem paints the selected
                        // color only while the list box contains focus.
                        if (!listbox.Focused)
                        {
                            // give control to raise the Focused event
                            listbox.Focus();
                        }
                        // Setting SelectedIndex raises SelectedIndexChanged, which repaints the
                        // list.
                        listbox.SelectedIndex = item;
                    }
                }

            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_MouseDown");
            }
        }

        /// <summary>
        /// Cancels the context menu when no row is selected or the selected row's status offers no
        /// action, so an empty menu never appears.
        /// </summary>
        private void ContextMenuStripUpload_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                ContextMenuStrip cms = sender as ContextMenuStrip;
                if ((sender is ContextMenuStrip) == false) throw new ArgumentOutOfRangeException("sender", "expect ContextMenuStrip");

                ListBox listbox = cms.SourceControl as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect SourceControl as ListBox control");

                // No selection means a right-click on empty space, which suppresses the menu.
                if (listbox.SelectedItem == null)
                {
                    e.Cancel = true;
                    return;
                }

                DrawItem item = listbox.SelectedItem as DrawItem;
                if (item == null) throw new System.IO.InvalidDataException();

                // EnableContextMenuItems both sets item visibility and reports whether any action
                // applies.
                if (this.EnableContextMenuItems(item) == false)
                {
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ContextMenuStripUpload_Opening");
            }
        }

        /// <summary>
        /// Chooses the visible menu items from the row status and returns false for Unknown and
        /// InUse. Checked-out rows show delete only when they also carry a conflict.
        /// </summary>
        private bool EnableContextMenuItems(DrawItem item)
        {
            bool enable = true;

            switch (item.Status)
            {
                case DrawItemType.Checkedout:
                    this.openToolStripMenuItem.Visible = true;
                    this.uploadToolStripMenuItem.Visible = true;
                    // Delete is offered for checked-out rows only when a conflict is recorded.
                    this.deleteToolStripMenuItem.Visible = item.HasConflict;
                    this.unlockToolStripMenuItem.Visible = false;
                    break;
                case DrawItemType.OfflineNewDocument:
                case DrawItemType.OfflineNewVersion:
                case DrawItemType.OfflineModified:
                    this.openToolStripMenuItem.Visible = true;
                    this.uploadToolStripMenuItem.Visible = true;
                    this.deleteToolStripMenuItem.Visible = true;
                    this.unlockToolStripMenuItem.Visible = false;
                    break;
                // Unknown and InUse fall here, and the menu is cancelled.
                default:
                    enable = false;
                    break;
            }

            return enable;
        }

        /// <summary>
        /// Deletes the row selected in the list box that owns the context menu.
        /// </summary>
        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListBox listbox;
                DrawItem item = GetSelectedListboxAndItem(sender as ToolStripMenuItem, out listbox);

                if (item == null || listbox == null)
                {
                    throw new System.IO.InvalidDataException();
                }

                OnDeleteOfflineDocument(item);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::DeleteToolStripMenuItem_Click");
            }
        }

        /// <summary>
        /// Deletes a document chosen outside the lists. A document with no matching row is logged
        /// as an error.
        /// </summary>
        public void DeleteDocumentFromMenu(IWDocument document)
        {
            try
            {
                ListBox listBox = null;
                DrawItem item = GetDrawItemAndListBox(document, out listBox);

                if (item == null)
                {
                    throw new System.IO.InvalidDataException();
                }

                OnDeleteOfflineDocument(item);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::DeleteDocumentFromMenu");
            }
        }

        /// <summary>
        /// Offers the delete to the first bucket holding the document, moving on only while no
        /// handler reports success. The entry itself is not removed here; a successful delete just
        /// raises RefreshView.
        /// </summary>
        private void OnDeleteOfflineDocument(DrawItem item)
        {
            if (item == null) return;
            // Unknown and InUse rows accept no action, which matches the context menu being
            // cancelled for them.
            if (item.Status == DrawItemType.Unknown || item.Status == DrawItemType.InUse) return;

            IWDocument wOffline = item.Document;
            bool handled = false;

            // Checking Handled before each later bucket stops a document in two buckets from being
            // handled twice.
            if (DocsToday.ContainsKey(wOffline))
            {
                handled = DeleteDocument(wOffline, DocsToday[wOffline]);
            }

            if (!handled && DocsThisWeek.ContainsKey(wOffline))
            {
                handled = DeleteDocument(wOffline, DocsThisWeek[wOffline]);
            }

            if (!handled && DocsLastWeek.ContainsKey(wOffline))
            {
                handled = DeleteDocument(wOffline, DocsLastWeek[wOffline]);
            }

            if (!handled && DocsOlder.ContainsKey(wOffline))
            {
                handled = DeleteDocument(wOffline, DocsOlder[wOffline]);
            }

            if (handled)
            {
                ClearAndUpdateView();
            }
        }

        /// <summary>
        /// Same bucket search as delete, but raises OpenOfflineDocument. Dictionaries are left
        /// unchanged, and RefreshView is raised on success.
        /// </summary>
        private void OnOpenOfflineDocument(DrawItem item)
        {
            if (item == null) return;
            if (item.Status == DrawItemType.Unknown || item.Status == DrawItemType.InUse) return;

            IWDocument wOffline = item.Document;
            bool handled = false;

            if (DocsToday.ContainsKey(wOffline))
            {
                handled = OpenDocument(wOffline, DocsToday[wOffline]);
            }

            if (!handled && DocsThisWeek.ContainsKey(wOffline))
            {
                handled = OpenDocument(wOffline, DocsThisWeek[wOffline]);
            }

            if (!handled && DocsLastWeek.ContainsKey(wOffline))
            {
                handled = OpenDocument(wOffline, DocsLastWeek[wOffline]);
            }

            if (!handled && DocsOlder.ContainsKey(wOffline))
            {
                handled = OpenDocument(wOffline, DocsOlder[wOffline]);
            }

            if (handled)
            {
                ClearAndUpdateView();
            }
        }

        /// <summary>
        /// Only checked-out rows can be unlocked. On success the document is removed from the
        /// bucket that handled it before the view refresh is requested.
        /// </summary>
        private void OnUnlockOfflineDocument(DrawItem item)
        {
            if (item == null) return;
            if (item.Status != DrawItemType.Checkedout) return;

            IWDocument wOffline = item.Document;
            bool handled = false;

            if (DocsToday.ContainsKey(wOffline))
            {
                handled = UnlockDocument(wOffline, DocsToday[wOffline]);
                // Removal happens only on success, so a failed unlock keeps the entry and the
                // later buckets are still tried.
                if (handled) DocsToday.Remove(wOffline);
            }

            if (!handled && DocsThisWeek.ContainsKey(wOffline))
            {
                handled = UnlockDocument(wOffline, DocsThisWeek[wOffline]);
                if (handled) DocsThisWeek.Remove(wOffline);
            }

            if (!handled && DocsLastWeek.ContainsKey(wOffline))
            {
                handled = UnlockDocument(wOffline, DocsLastWeek[wOffline]);
                if (handled) DocsLastWeek.Remove(wOffline);
            }

            if (!handled && DocsOlder.ContainsKey(wOffline))
            {
                handled = UnlockDocument(wOffline, DocsOlder[wOffline]);
                if (handled) DocsOlder.Remove(wOffline);
            }

            if (handled)
            {
                ClearAndUpdateView();
            }
        }

        /// <summary>
        /// Walks from the clicked menu item to its ContextMenuStrip and then to the list box that
        /// opened it. It returns that list box's selected row, which may be null, and throws if
        /// either link is missing.
        /// </summary>
        private DrawItem GetSelectedListboxAndItem(ToolStripMenuItem menuItem, out ListBox listbox)
        {
            if (menuItem == null) throw new ArgumentNullException("menuItem");

            // Owner is the strip the item sits in; SourceControl is the control the user
            // right-clicked.
            ContextMenuStrip cms = menuItem.Owner as ContextMenuStrip;
            if (cms == null) throw new ArgumentOutOfRangeException("menuItem", "expect menuItem.Owner as ContextMenuStip");

            listbox = cms.SourceControl as ListBox;
            if (listbox == null) throw new ArgumentOutOfRangeException("menuItem", "expect menuItem.Owner.SourceControl ListBox");

            return listbox.SelectedItem as DrawItem;
        }

        /// <summary>
        /// Uploads a document chosen outside the lists, using the same row lookup as the other menu
        /// entry points.
        /// </summary>
        public void UploadDocumentFromMenu(IWDocument document)
        {
            try
            {
                ListBox listBox = null;
                DrawItem item = GetDrawItemAndListBox(document, out listBox);

                if (item == null)
                {
                    throw new System.IO.InvalidDataException();
                }

                OnUploadDocument(item);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::DeleteDocumentFromMenu");
            }
        }

        /// <summary>
        /// Uploads the row selected in the list box that owns the context menu.
        /// </summary>
        private void UploadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListBox listbox;
                DrawItem item = GetSelectedListboxAndItem(sender as ToolStripMenuItem, out listbox);

                if (item == null || listbox == null)
                {
                    throw new System.IO.InvalidDataException();
                }

                OnUploadDocument(item);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::UploadToolStripMenuItem_Click");
            }
        }

        /// <summary>
        /// Raises SyncOfflineDocument for the first bucket holding the document and removes the
        /// entry from that bucket once a handler reports success, then asks for a refresh.
        /// </summary>
        private void OnUploadDocument(DrawItem item)
        {
            if (item == null) return;
            if (item.Status == DrawItemType.Unknown || item.Status == DrawItemType.InUse) return;

            IWDocument wOffline = item.Document;
            bool handled = false;

            if (DocsToday.ContainsKey(wOffline))
            {
                // SyncDocument catches handler exceptions and returns false, so a failing upload
                // leaves the entry and tries the next bucket.
                handled = SyncDocument(wOffline, DocsToday[wOffline]);

                if (handled == true)
                    DocsToday.Remove(wOffline);
            }

            if (!handled && DocsThisWeek.ContainsKey(wOffline))
            {
                handled = SyncDocument(wOffline, DocsThisWeek[wOffline]);

                if (handled == true)
                    DocsThisWeek.Remove(wOffline);
            }

            if (!handled && DocsLastWeek.ContainsKey(wOffline))
            {
                handled = SyncDocument(wOffline, DocsLastWeek[wOffline]);

                if (handled == true)
                    DocsLastWeek.Remove(wOffline);
            }

            if (!handled && DocsOlder.ContainsKey(wOffline))
            {
                handled = SyncDocument(wOffline, DocsOlder[wOffline]);

                if (handled == true)
                    DocsOlder.Remove(wOffline);
            }

            if (handled)
            {
                ClearAndUpdateView();
            }
        }

        /// <summary>
        /// Repaints the whole list box because both the newly selected row and the previously
        /// selected row change color.
        /// </summary>
        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if ((sender is ListBox) == false) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");
                listbox.Invalidate();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_DrawItem");
            }
        }

        /// <summary>
        /// Routes owner-draw requests from all four list boxes to OnDrawListItem; drawing errors
        /// are logged instead of escaping the paint cycle.
        /// </summary>
        private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                ListBox listbox = sender as ListBox;
                if (listbox == null) throw new ArgumentOutOfRangeException("sender", "expect ListBox control");

                OnDrawListItem(listbox, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControl::ListBox_DrawItem");
            }
        }

        /// <summary>
        /// Paints one row: background, document icon, status icon, optional conflict mark, name,
        /// detail text and a divider above every row but the first.
        /// </summary>
        private void OnDrawListItem(ListBox listbox, DrawItemEventArgs e)
        {
            // Ignores out-of-range indexes; owner-draw can ask with -1 while the list is empty.
            if (e.Index >= 0 && listbox.Items.Count > e.Index)
            {
                DrawItem item = listbox.Items[e.Index] as DrawItem;
                if (item == null) throw new ArgumentNullException("e", "draw item object is null");

                // The row top is computed from the index instead of e.Bounds. This matches the
                // bounds only while the list never scrolls, which FillBucketView ensures by sizing
                // the list box to all its rows.
                int y = e.Index * listbox.ItemHeight;

                // draw background
                Color clrBackground = listbox.BackColor;

                // Background priority: selected with focus, then hover, then upload in progress.
                // Hover and in-progress share one color.
                if (listbox.SelectedIndex == e.Index && listbox.ContainsFocus)
                {
                    clrBackground = Color.FromArgb(0xdb, 0xe4, 0xf5);
                }
                else if (listbox == _listboxHighlight && e.Index == _indexHighlight)
                {
                    clrBackground = Color.FromArgb(0xe0, 0xf7, 0xfa);
                }
                else if (item.InProgress == true)
                {
                    clrBackground = Color.FromArgb(0xe0, 0xf7, 0xfa);
                }

                using (Brush brBackground = new SolidBrush(clrBackground))
                {
                    e.Graphics.FillRectangle(brBackground, new Rectangle(0, y, listbox.Width, listbox.ItemHeight));
                }

                // draw icon
                int x = MARGIN_LISTITEM;
                // With 44-pixel rows and a 32-pixel icon, drawing at y + 6 leaves 6 pixels above
                // and below.
                e.Graphics.DrawIconUnstretched(_imgDocument, new Rectangle(x, y + MARGIN_LISTITEM, _imgDocument.Width, _imgDocument.Height));

                // Next column: 6 + 32 + 6 = 44 for 32-pixel icons.
                x += SystemInformation.IconSize.Width + MARGIN_LISTITEM;

                Icon imgStatus = null;
                switch (item.Status)
                {
                    case DrawItemType.Checkedout:
                        imgStatus = _imgCheckedout;
                        break;
                    case DrawItemType.InUse:
                        imgStatus = _imgInUse;
                        break;
                    case DrawItemType.OfflineNewDocument:
                        imgStatus = _imgNewDocument;
                        break;
                    case DrawItemType.OfflineNewVersion:
                        imgStatus = _imgNewVersion;
                        break;
                    default:
                        break;
                }

                // An in-progress upload replaces any status icon, so sync-all shows its progress
                // per row.
                if (item.InProgress == true)
                {
                    imgStatus = _imgInProgress;
                }

                if (imgStatus != null)
                {
                    // Centered vertically: a 16-pixel icon in a 44-pixel row is drawn at y + 14.
                    e.Graphics.DrawIconUnstretched(imgStatus, new Rectangle(x, y + ((listbox.ItemHeight - imgStatus.Height) / 2), imgStatus.Width, imgStatus.Height));
                }

                if (item.HasConflict)
                {
                    // The conflict mark sits one small-icon width further right, after the status
                    // slot, whether or not a status icon was drawn.
                    x += SystemInformation.SmallIconSize.Width;
                    e.Graphics.DrawIconUnstretched(_imgConflict, new Rectangle(x, y + ((listbox.ItemHeight - _imgConflict.Height) / 2), _imgConflict.Width, _imgConflict.Height));
                }

                // Name text starts after the status slot, or after the conflict slot when one is
                // drawn.
                x += SystemInformation.SmallIconSize.Width + MARGIN_LISTITEM;

                // No wrapping, vertically centered, with an ellipsis when the name is wider than
                // the space left.
                StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;

                // draw document name
                string nameDocument = item.Document.Description;
                // The name width is measured untrimmed, so a long name pushes the detail text past
                // the right edge, where it is clipped.
                SizeF sizeName = e.Graphics.MeasureString(nameDocument, listbox.Font);
                // In-use rows draw their name in the shadow color to look disabled.
                e.Graphics.DrawString(nameDocument, listbox.Font, item.Status == DrawItemType.InUse ? SystemBrushes.ButtonShadow : SystemBrushes.WindowText, new Rectangle(x, y, listbox.Width - x, listbox.ItemHeight), format);
                x += (int)sizeName.Width + 1 + MARGIN_LISTITEM;

                // draw document version string
                string detail = item.Details;
                // Details is empty for new documents, in-use rows and Unknown rows, so nothing is
                // drawn after the name.
                if (!string.IsNullOrEmpty(detail))
                {
                    e.Graphics.DrawString(detail, _fontDetails, SystemBrushes.ButtonShadow, new Rectangle(x, y, listbox.Width - x, listbox.ItemHeight), format);
                }

                // draw divider
                if (e.Index > 0)
                {
                    // Drawing along the top edge of every row but the first gives separators
                    // between rows without a line above the first.
                    using (Pen penLine = new Pen(_clrDivider))
                    {
                        e.Graphics.DrawLine(penLine, 0, y, listbox.Width, y);
                    }
                }
            }
        }

        /// <summary>
        /// Paints a date header: top and bottom border lines, the expand icon at the left edge and
        /// the label text after it.
        /// </summary>
        private void DateLabel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Label date = sender as Label;
            e.Graphics.Clear(date.BackColor);

            using (Pen penLine = new Pen(_clrDivider))
            {
                e.Graphics.DrawLine(penLine, 0, 0, date.Width, 0);
                e.Graphics.DrawLine(penLine, 0, date.Height - 1, date.Width, date.Height - 1);
            }

            int x = MARGIN_LISTITEM;
            // The icon is drawn at x = 0 and vertically centered; the margin only moves the text.
            e.Graphics.DrawIconUnstretched(_imgExpanded, new Rectangle(0, (date.Height - _imgExpanded.Height) / 2, _imgExpanded.Width, _imgExpanded.Height));

            // Text starts at 6 + icon width, e.g. 22 for a 16-pixel icon.
            x += _imgExpanded.Width;

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;

            using (Brush brText = new SolidBrush(date.ForeColor))
            {
                e.Graphics.DrawString(date.Text, date.Font, brText, new Rectangle(x, 0, date.Width - x, date.Height), format);
            }
        }

        /// <summary>
        /// Repaints the panel background and draws one divider along its bottom edge.
        /// </summary>
        private void Panel_Paint(object sender, PaintEventArgs e)
        {
            Panel panel = sender as Panel;
            e.Graphics.Clear(panel.BackColor);

            using (Pen penLine = new Pen(_clrDivider))
            {
                e.Graphics.DrawLine(penLine, 0, panel.Height - 1, panel.Width, panel.Height - 1);
            }
        }

        /// <summary>
        /// The banner's height depends on the wrap width, so every resize of the control recomputes
        /// it.
        /// </summary>
        private void WSyncOfflineControl_SizeChanged(object sender, EventArgs e)
        {
            AutoFitBannerText();
        }

        /// <summary>
        /// Sets the banner height to fit its wrapped text. Example: width 300 with 5-pixel padding
        /// on each side wraps at 290; a measured height of 30.4 gives (int)(30.4 + 10 + 1) = 41.
        /// </summary>
        private void AutoFitBannerText()
        {
            using (Graphics grfx = Graphics.FromHwnd(labelBanner.Handle))
            {
                // Padding.Size holds the horizontal and vertical padding sums, so the width passed
                // here is the inner text width.
                SizeF sizeText = grfx.MeasureString(labelBanner.Text, labelBanner.Font, labelBanner.Width - labelBanner.Padding.Size.Width);
                labelBanner.Height = (int)(sizeText.Height + labelBanner.Padding.Size.Height + 1);
            }
        }

        /// <summary>
        /// Uploads every listed document bucket by bucket on the UI thread, skipping in-use
        /// documents. It marks each row in progress while its upload runs, then drops the uploaded
        /// entries and asks for a refresh.
        /// </summary>
        private void ButtonSyncAll_Click(object sender, EventArgs e)
        {
            // The button stays disabled after the run; EnableControls turns it back on when the
            // view is rebuilt with documents.
            buttonSyncAll.Enabled = false;

            try
            {
                // The progress bar is only shown when enhanced accessibility is off.
                if (WOptionsSettings.Accessibility.Enhanced == false)
                {
                    progressBar1.Visible = true;
                }

                // start sync offline - all docs - today
                List<IWDocument> docDone = new List<IWDocument>();

                foreach (object item in listBoxToday.Items)
                {
                    DrawItem datum = item as DrawItem;
                    if (datum == null) continue; // collection of listbox.Items should never contain null item.

                    // In-use documents are left untouched, so sync-all never raises an upload for
                    // them.
                    if (DocsInUse.ContainsKey(datum.Document))
                        continue;

                    // Each row is repainted before and after its upload, so its in-progress
                    // background and icon appear while the handler runs.
                    datum.InProgress = true;
                    listBoxToday.Invalidate(listBoxToday.GetItemRectangle(listBoxToday.Items.IndexOf(item)));
                    // The indexer assumes the row's document is still a key in its bucket. A
                    // missing key throws, and the outer catch then stops the remaining uploads.
                    if (SyncDocument(datum.Document, DocsToday[datum.Document]))
                    {
                        docDone.Add(datum.Document);
                    }
                    datum.InProgress = false;
                    listBoxToday.Invalidate(listBoxToday.GetItemRectangle(listBoxToday.Items.IndexOf(item)));
                }

                // Uploaded entries are removed only after the whole bucket is processed; the rows
                // themselves stay until the refresh handler rebuilds the view.
                RemoveFromDocList(DocsToday, docDone);
                docDone.Clear();

                // start sync offline - all docs - this week
                foreach (object item in listBoxThisWeek.Items)
                {
                    DrawItem datum = item as DrawItem;
                    if (datum == null) continue; // collection of listbox.Items should never contain null item.

                    if (DocsInUse.ContainsKey(datum.Document))
                        continue;
                    
                    datum.InProgress = true;
                    listBoxThisWeek.Invalidate(listBoxThisWeek.GetItemRectangle(listBoxThisWeek.Items.IndexOf(item)));
                    if (SyncDocument(datum.Document, DocsThisWeek[datum.Document]))
                    {
                        docDone.Add(datum.Document);
                    }
                    datum.InProgress = false;
                    listBoxThisWeek.Invalidate(listBoxThisWeek.GetItemRectangle(listBoxThisWeek.Items.IndexOf(item)));
                }

                RemoveFromDocList(DocsThisWeek, docDone);
                docDone.Clear();

                // start sync offline - all docs - last week
                foreach (object item in listBoxLastWeek.Items)
                {
                    DrawItem datum = item as DrawItem;
                    if (datum == null) continue; // collection of listbox.Items should never contain null item.

                    if (DocsInUse.ContainsKey(datum.Document))
                        continue;

                    datum.InProgress = true;
                    listBoxLastWeek.Invalidate(listBoxLastWeek.GetItemRectangle(listBoxLastWeek.Items.IndexOf(item)));
                    if (SyncDocument(datum.Document, DocsLastWeek[datum.Document]))
                    {
                        docDone.Add(datum.Document);
                    }
                    datum.InProgress = false;
                    listBoxLastWeek.Invalidate(listBoxLastWeek.GetItemRectangle(listBoxLastWeek.Items.IndexOf(item)));
                }

                RemoveFromDocList(DocsLastWeek, docDone);
                docDone.Clear();

                // start sync offline - all docs - earlier
                foreach (object item in listBoxOlder.Items)
                {
                    DrawItem datum = item as DrawItem;
                    if (datum == null) continue; // collection of listbox.Items should never contain null item.
                    if (DocsInUse.ContainsKey(datum.Document))
                        continue;

                    datum.InProgress = true;
                    listBoxOlder.Invalidate(listBoxOlder.GetItemRectangle(listBoxOlder.Items.IndexOf(item)));
                    if (SyncDocument(datum.Document, DocsOlder[datum.Document]))
                    {
                        docDone.Add(datum.Document);
                    }
                    datum.InProgress = false;
                    listBoxOlder.Invalidate(listBoxOlder.GetItemRectangle(listBoxOlder.Items.IndexOf(item)));
                }

                RemoveFromDocList(DocsOlder, docDone);



                // Raised once after all four buckets, even when no upload succeeded.
                ClearAndUpdateView();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "WSyncOfflineControls::ButtonSyncAll_Click");
            }
            finally
            {
                // Hidden in finally so that the bar goes away even when a bucket throws partway
                // through.
                progressBar1.Visible = false;
            }
        }

        /// <summary>
        /// Removes each processed document from the bucket; a document that is not a key is skipped
        /// without error.
        /// </summary>
        private void RemoveFromDocList(Dictionary<IWDocument, IWDocument> docs, List<IWDocument> docsProcessed)
        {
            foreach (IWDocument processedDoc in docsProcessed)
            {
                docs.Remove(processedDoc);
            }
        }

        /// <summary>
        /// Raises RefreshView, and any exception from its subscribers is logged rather than passed
        /// to the action that succeeded.
        /// </summary>
        private void ClearAndUpdateView()
        {
            try
            {
                if(RefreshView!=null)
                {
                   RefreshView.Invoke(this, EventArgs.Empty);
                   Log.Debug("RefreshView event handled");
                }
            }
            catch(Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "RefreshView");
            }
        }

        /// <summary>
        /// Raises SyncOfflineDocument with the pair and returns the Handled flag. With several
        /// subscribers, the value left by the last one wins.
        /// </summary>
        private bool SyncDocument(IWDocument wOffline, IWDocument wOriginal)
        {
            bool handled = false;

            // Unlike delete, open and unlock, handler exceptions are caught here and count as not
            // handled, so sync-all can go on to the next document.
            try
            {
                if (SyncOfflineDocument != null)
                {
                    SyncOfflineEventArgs syncArg = new SyncOfflineEventArgs()
                    {
                        OfflineDocument = wOffline,
                        OriginalDocument = wOriginal,
                        Handled = false,
                    };

                    SyncOfflineDocument(this, syncArg);

                    handled = syncArg.Handled;
                    Log.Debug(string.Format("SyncOfflineDocument event handled, result: {0}", handled));
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IWException, ex, "SyncDocument");
            }

            return handled;
        }

        /// <summary>
        /// Raises DeleteOfflineDocument and returns Handled. Exceptions pass through to the
        /// caller's catch.
        /// </summary>
        private bool DeleteDocument(IWDocument wOffline, IWDocument wOriginal)
        {
            bool handled = false;

            if (DeleteOfflineDocument != null)
            {
                SyncOfflineEventArgs syncArg = new SyncOfflineEventArgs()
                {
                    OfflineDocument = wOffline,
                    OriginalDocument = wOriginal,
                    Handled = false,
                };

                DeleteOfflineDocument(this, syncArg);

                handled = syncArg.Handled;
                Log.Debug(string.Format("DeleteOfflineDocument event handled, result: {0}", handled));
            }

            return handled;
        }

        /// <summary>
        /// Raises OpenOfflineDocument and returns Handled. Exceptions pass through to the caller's
        /// catch.
        /// </summary>
        private bool OpenDocument(IWDocument wOffline, IWDocument wOriginal)
        {
            bool handled = false;

            if (OpenOfflineDocument != null)
            {
                SyncOfflineEventArgs syncArg = new SyncOfflineEventArgs()
                {
                    OfflineDocument = wOffline,
                    OriginalDocument = wOriginal,
                    Handled = false,
                };

                OpenOfflineDocument(this, syncArg);

                handled = syncArg.Handled;
                Log.Debug(string.Format("OpenOfflineDocument event handled, result: {0}", handled));
            }

            return handled;
        }

        /// <summary>
        /// Raises UnlockOfflineDocument and returns Handled. Exceptions pass through to the
        /// caller's catch.
        /// </summary>
        private bool UnlockDocument(IWDocument wOffline, IWDocument wOriginal)
        {
            bool handled = false;

            if (UnlockOfflineDocument != null)
            {
                SyncOfflineEventArgs syncArg = new SyncOfflineEventArgs()
                {
                    OfflineDocument = wOffline,
                    OriginalDocument = wOriginal,
                    Handled = false,
                };

                UnlockOfflineDocument(this, syncArg);

                handled = syncArg.Handled;
                Log.Debug(string.Format("UnlockOfflineDocument event handled, result: {0}", handled));
            }

            return handled;
        }

        /// <summary>
        /// Empties all six dictionaries and every list box, blanks the banner, hides all buckets
        /// and disables sync-all. Because FillBucketView only appends rows, this has to run before
        /// the buckets are refilled and UpdateView is called, or rows would repeat.
        /// </summary>
        public void Reset()
        {
            Log.TraceEnter();

            DocsToday.Clear();
            DocsThisWeek.Clear();
            DocsLastWeek.Clear();
            DocsOlder.Clear();

            DocsInUse.Clear();
            DocsHasConflict.Clear();

            // ClearView runs before EnableControls, which then sees empty dictionaries and hides
            // every bucket.
            ClearView();
            EnableControls();

            Log.TraceExit();
        }

        private void ClearView()
        {
            labelBanner.Text = string.Empty;

            listBoxToday.Items.Clear();

            listBoxThisWeek.Items.Clear();

            listBoxLastWeek.Items.Clear();

            listBoxOlder.Items.Clear();
        }

        /// <summary>
        /// Shows each bucket's panel and list box only when its dictionary has entries. Sync-all is
        /// enabled only when at least one of the four buckets is non-empty.
        /// </summary>
        private void EnableControls()
        {
            if (DocsToday.Count > 0)
            {
                panelToday.Visible = true;
                listBoxToday.Visible = true;
            }
            else
            {
                panelToday.Visible = false;
                listBoxToday.Visible = false;
            }

            if (DocsThisWeek.Count > 0)
            {
                panelThisWeek.Visible = true;
                listBoxThisWeek.Visible = true;
            }
            else
            {
                panelThisWeek.Visible = false;
                listBoxThisWeek.Visible = false;
            }

            if (DocsLastWeek.Count > 0)
            {
                panelLastWeek.Visible = true;
                listBoxLastWeek.Visible = true;
            }
            else
            {
                panelLastWeek.Visible = false;
                listBoxLastWeek.Visible = false;
            }

            if (DocsOlder.Count > 0)
            {
                panelOlder.Visible = true;
                listBoxOlder.Visible = true;
            }
            else
            {
                panelOlder.Visible = false;
                listBoxOlder.Visible = false;
            }

            if ((DocsToday.Count + DocsThisWeek.Count + DocsLastWeek.Count + DocsOlder.Count) == 0)
            {
                buttonSyncAll.Enabled = false;
            }
            else
            {
                buttonSyncAll.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the rows from the dictionaries with layout suspended. In-use documents are
        /// removed first; an empty result shows the "none" banner and hides everything.
        /// </summary>
        public void UpdateView()
        {
            Log.TraceEnter();

            // Layout is suspended while four list boxes change height, so the control lays out
            // once at ResumeLayout.
            this.SuspendLayout();

            // Runs before the count check, so documents that are only in use do not count as
            // pending.
            RemoveInUseDocument();

            if ((DocsToday.Count + DocsThisWeek.Count + DocsLastWeek.Count + DocsOlder.Count) == 0)
            {
                labelBanner.Text = LocalizableResources.IDS_SYNCOFFLINE_NONE;
                EnableControls();
                this.ResumeLayout(true);
                Log.TraceExit();
                return;
            }

            labelBanner.Text = LocalizableResources.IDS_SYNCOFFLINE_WARNING;

            // The document icon is chosen once, by substring match of the lowercased
            // ApplicationName against a fixed list of host names. The first match wins, and an
            // unmatched name throws MemberAccessException.
            if (_imgDocument == null)
            {
                string suffix = ApplicationName.ToLowerInvariant();

                if (suffix.Contains("word"))
                    _imgDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.word, SystemInformation.IconSize);
                else if (suffix.Contains("excel"))
                    _imgDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.xls, SystemInformation.IconSize);
                else if (suffix.Contains("powerpoint"))
                    _imgDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.ppt, SystemInformation.IconSize);
                else if (suffix.Contains("acrobat"))
                    _imgDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.pdf, SystemInformation.IconSize);
                else if (suffix.Contains("visio"))
                    _imgDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.vsd, SystemInformation.IconSize);
                else if (suffix.Contains("project"))
                    _imgDocument = new Icon(Com.daldaTia.iwAddinExtension.Properties.Resources.mpp, SystemInformation.IconSize);
                else
                    throw new System.MemberAccessException("not supported application name");
            }

            // Appends rows to each list box, so the list boxes must already be empty, as Reset
            // leaves them.
            FillBucketView(DocsToday, listBoxToday);
            FillBucketView(DocsThisWeek, listBoxThisWeek);
            FillBucketView(DocsLastWeek, listBoxLastWeek);
            FillBucketView(DocsOlder, listBoxOlder);
            EnableControls();

            this.ResumeLayout(true);

            Log.TraceExit();
        }

        /// <summary>
        /// Adds one row per bucket entry and sets the list box height to rows × row height, e.g. 3
        /// rows × 44 = 132. The list therefore never scrolls, which OnDrawListItem's index-based y
        /// depends on.
        /// </summary>
        private void FillBucketView(Dictionary<IWDocument, IWDocument> docs, ListBox listBox)
        {
            int listBoxHeight = 0;
            // ItemHeight is set before rows are added so the owner-draw layout uses the fixed row
            // height.
            listBox.ItemHeight = this._hListItem;
            foreach (var pair in docs)
            {
                DrawItem item = new DrawItem(listBox);
                item.Document = pair.Key;
                item.InProgress = false;
                item.Status = DrawItemType.Unknown;

                // The conflict flag and reason are independent of status, so any row type can
                // carry the conflict mark.
                if (DocsHasConflict.ContainsKey(pair.Key))
                {
                    item.HasConflict = true;
                    item.ConflictReason = DocsHasConflict[pair.Key];
                }

                // An in-use entry becomes InUse whatever its portable type, which blocks open,
                // delete and upload for it.
                if (DocsInUse.ContainsKey(pair.Key))
                {
                    item.Status = DrawItemType.InUse;
                }
                else
                {
                    // Portable new documents and new versions map directly. Any other portable
                    // type leaves the row as Unknown.
                    switch (Com.daldaTia.iwCommandUtilities.WPortableManager.GetPortableDocumentType(pair.Key))
                    {
                        case WPortableManager.PortableDocumentType.OfflineNewDocument:
                            item.Status = DrawItemType.OfflineNewDocument;
                            break;
                        case WPortableManager.PortableDocumentType.OfflineNewVersion:
                            item.Status = DrawItemType.OfflineNewVersion;
                            break;
                        // An online checked-out entry is Checkedout while its IsCheckedOut flag is
                        // set, otherwise OfflineModified if the file changed. If neither holds, it
                        // stays Unknown and offers no actions.
                        case WPortableManager.PortableDocumentType.OnlineCheckedOut:
                            if (pair.Key.IsCheckedOut)
                                item.Status = DrawItemType.Checkedout;
                            else if (WPortableManager.IsDocumentModified(pair.Key, WOptions))
                                item.Status = DrawItemType.OfflineModified;
                            break;
                        default:
                            break;
                    }
                }

                // Rows keep a reference to the bucket key, which later lookups match by reference.
                listBox.Items.Add(item);

                listBoxHeight += this._hListItem;
            }

            listBox.Height = listBoxHeight;
        }

        /// <summary>
        /// Keeps Tab focus cycling inside the control: Shift+Tab on the banner wraps backward to
        /// the last tab stop, and Tab on the sync-all button wraps forward to the first.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled here so the key is consumed before the host can move focus out of the
            // control.
            if (keyData == (Keys.Tab | Keys.Shift) && this.labelBanner.Focused)
            {
                SelectNextControl(labelBanner, false, true, true, true);
                return true;
            }

            if (keyData == Keys.Tab && this.buttonSyncAll.Focused)
            {
                SelectNextControl(buttonSyncAll, true, true, true, true);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        //////////////////////////////////////////////////////////////////////////
        private class DrawItem : CustomListItem
        {
            /// <summary>
            /// Row object for the bucket list boxes. The owner is passed to the base as
            /// CustomListBox, so a list box of any other type gives the base a null owner.
            /// </summary>
            public DrawItem(ListBox owner) : base(owner as CustomListBox)
            {
            }

            /// <summary>
            /// The bucket key this row shows; the lookups in the On* methods use it as the
            /// dictionary key.
            /// </summary>
            public IWDocument Document { get; set; }

            /// <summary>
            /// Set by FillBucketView. It decides the icon, the menu items and which actions are
            /// allowed.
            /// </summary>
            public DrawItemType Status { get; set; }

            /// <summary>
            /// True only while sync-all is uploading this row; it changes both the background and
            /// the status icon.
            /// </summary>
            public bool InProgress { get; set; }

            /// <summary>
            /// Filled from DocsHasConflict. It adds the conflict mark and, when ConflictReason has
            /// text, the wrapped reason in the tooltip.
            /// </summary>
            public bool HasConflict { get; set; }

            public string ConflictReason { get; set; }

            /// <summary>
            /// Suffix drawn after the name. Example: document 123 at version 4 gives " (#123 v4)"
            /// for checked-out or modified rows and " (#123 v4+)" for a new version; other statuses
            /// give an empty string.
            /// </summary>
            public string Details
            {
                get
                {
                    string details = string.Empty;

                    if (Status == DrawItemType.Checkedout || Status == DrawItemType.OfflineModified)
                    {
                        details = string.Format(" (#{0} v{1})", Document.DocNum, Document.VersionNumber);
                    }
                    else if (Status == DrawItemType.OfflineNewVersion)
                    {
                        details = string.Format(" (#{0} v{1}+)", Document.DocNum, Document.VersionNumber);
                    }

                    return details;
                }
            }

            /// <summary>
            /// Name followed by the same suffix that the row draws, e.g. "Report (#123 v4)".
            /// </summary>
            public override string ToString()
            {
                return (new StringBuilder()).Append(Document.Description).Append(Details).ToString();
            }
        }

        /// <summary>
        /// Row states. Unknown and InUse block open, delete and upload, only Checkedout permits
        /// unlock, and the context menu opens only for the other four.
        /// </summary>
        private enum DrawItemType
        {
            /// <summary>
            /// Zero, so a row that was never classified stays Unknown.
            /// </summary>
            Unknown = 0,

            // portable documents
            OfflineNewDocument,
            OfflineNewVersion,

            // online documents with additional states
            Checkedout,
            InUse,

            OfflineModified,
        }

        #region public static property

        /// <summary>
        /// Factory used to obtain the control. It prefers an implementation from the plug-in loader
        /// and falls back to a new WSyncOfflineControl when none is loaded; being settable, it can
        /// be replaced as a whole.
        /// </summary>
        public static Func<ISyncOfflineControl> CreateInstance { get; set; } = () =>
        {
            ISyncOfflineControl control = WUIPluginLoader.Load<ISyncOfflineControl>();
            // A null result from the loader falls back to this class, so the factory does not
            // return null.
            if (control == null) control = new WSyncOfflineControl();

            return control;
        };

        #endregion
    }
}
