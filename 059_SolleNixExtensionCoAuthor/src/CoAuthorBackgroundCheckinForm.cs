/*
 * Shows a modal list of OneDrive co-authoring documents and works through them in the background,
 * either checking each back in or deleting its online copy. Callers queue documents with
 * AddDocument under a lock. The Load handler and every timer tick move that queue into list box
 * items with status Queued. Each tick marks the first Queued or Retry item Working and starts a
 * thread-pool task for it. The task reports its outcome through UpdateDocumentStatus, which runs
 * on the UI thread, and items are owner-drawn using icons, fonts and a DPI scale cached at Load.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorBackgroundCheckinForm : LocalizableCoAuthorBackgroundCheckinForm, IfCoAuthorBackgroundCheckinForm
    {
        /// <summary>
        /// Row model for the owner-drawn list. Object holds the IfOneDriveDocument that
        /// UpdateDocumentStatus matches by reference, and the text fields are formatted once in
        /// AddToCheckinList rather than on every paint.
        /// </summary>
        public class ListBoxItem
        {
            public object Object
            {
                get;
                set;
            }
            public Icon Picture
            {
                get;
                set;
            }
            public string Description
            {
                get;
                set;
            }
            public string Number
            {
                get;
                set;
            }
            public string Version
            {
                get;
                set;
            }
            public string Size
            {
                get;
                set;
            }
            public string CoauthorInitBy
            {
                get;
                set;
            }
            public string WhereUsed
            {
                get;
                set;
            }
            public CoAuthorBackgroundOperation Operation
            {
                get;
                set;
            }
            public CheckinStatus Status
            {
                get;
                set;
            }
        }

        /// <summary>
        /// ProcessDocuments restarts only Queued and Retry items, so Complete and Disconnected are
        /// final for an item.
        /// </summary>
        public enum CheckinStatus
        {
            Queued = 0, // queued for check-in
            Working = 1, // working on it
            Retry = 2, // unable to complete check-in, will retry 
            Complete = 3, // check-in is complete
            Disconnected = 4, // no longer a valid co-authoring document
        }

        // instance factory
        public static Func<IfCoAuthorBackgroundCheckinForm> CreateInstance { get; set; } =
            () => { return new CoAuthorBackgroundCheckinForm(); };

        // queued check-in items
        private readonly List<Tuple<IfOneDriveDocument, CoAuthorBackgroundOperation>> _queuedDocuments;
        /// <summary>
        /// Guards _queuedDocuments. AddDocument and ProcessDocumentQueue both take it, so a
        /// document added from another thread is not lost while the queue is being drained.
        /// </summary>
        private readonly object _lock;

        // rendering
        private double _dpiScale = 0;
        /// <summary>
        /// Created in CacheResources during Load and used by every DrawItem call.
        /// </summary>
        private Icon _icoWorkspace;
        private Font _largeFont;
        private Font _smallFont;
        /// <summary>
        /// Keyed by file extension, so GetShellIcon is called once per extension no matter how many
        /// documents share it.
        /// </summary>
        private readonly Dictionary<string, Icon> _shellIcons; // shell icon cache

        /// <summary>
        /// Attaching the Load handler here means the queue is first drained when the form is shown.
        /// _lock and the queue are created in this constructor, so they exist before any caller can
        /// reach AddDocument.
        /// </summary>
        public CoAuthorBackgroundCheckinForm()
        {
            RegisterEventHandlers();

            _queuedDocuments = new List<Tuple<IfOneDriveDocument, CoAuthorBackgroundOperation>>();
            _lock = new object();

            _shellIcons = new Dictionary<string, Icon>();
        }

        private void RegisterEventHandlers()
        {
            listBoxCheckin.DrawItem += listBoxCheckin_DrawItem;
            listBoxCheckin.SelectedIndexChanged += listBoxCheckin_SelectedIndexChanged;
            listBoxCheckin.SizeChanged += listBoxCheckin_SizeChanged;
            listBoxCheckin.KeyDown += listBoxCheckin_KeyDown;
            listBoxCheckin.MouseDown += listBoxCheckin_MouseDown;
            listBoxCheckin.MouseLeave += listBoxCheckin_MouseLeave;
            listBoxCheckin.MouseMove += listBoxCheckin_MouseMove;
            timer1.Tick += timer1_Tick;
            Load += CoAuthorBackgroundCheckinForm_Load;
        }

        #region IfAuthor methods

        /// <summary>
        /// Exposes the form itself to callers that only hold the interface.
        /// </summary>
        public Form Object => this;

        /// <summary>
        /// Explicit interface method that shows the form modally with no owner window.
        /// </summary>
        DialogResult IfCoAuthorBackgroundCheckinForm.ShowDialog()
        {
            return Object.ShowDialog(null);
        }

        /// <summary>
        /// Only queues the pair. The list box is not touched here, and the document appears at Load
        /// or on the next timer tick, whichever comes first.
        /// </summary>
        public void AddDocument(IfOneDriveDocument odDoc, CoAuthorBackgroundOperation op)
        {
            lock (_lock)
            {
                _queuedDocuments.Add(new Tuple<IfOneDriveDocument, CoAuthorBackgroundOperation>(odDoc, op));
            }
        }

        #endregion

        /// <summary>
        /// Order matters here. _dpiScale must be set before ItemHeight and before any drawing, and
        /// the queue is drained before the timer starts so the first tick already has items.
        /// Example: with 16 px small icons the scale is 1.0 and items are 52 px high; with 24 px
        /// small icons it is 1.5 and items are 78 px high.
        /// </summary>
        private void CoAuthorBackgroundCheckinForm_Load(object sender, EventArgs e)
        {
            SuspendLayout();

            // calculate the dpi scaling
            _dpiScale = (SystemInformation.SmallIconSize.Height / 16.0);

            // adjust item height to accommodate larger display
            listBoxCheckin.ItemHeight = (int)(52 * _dpiScale);

            // load fonts etc.
            CacheResources();

            // process queue
            ProcessDocumentQueue();

            // start timer
            timer1.Enabled = true;

            ResumeLayout();
        }

        /// <summary>
        /// Drains the queue in FIFO order while holding the lock. AddToCheckinList catches its own
        /// exceptions, so each pass removes the head and the loop always ends, even when a document
        /// cannot be shown.
        /// </summary>
        private void ProcessDocumentQueue()
        {
            lock (_lock)
            {
                while (_queuedDocuments.Count > 0)
                {
                    // add document to checkin list
                    AddToCheckinList(_queuedDocuments[0].Item1, _queuedDocuments[0].Item2);

                    // remove this one from the queue
                    _queuedDocuments.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// If reading any document property throws, the error is logged and no item is added, so
        /// that document is never processed.
        /// </summary>
        private void AddToCheckinList(IfOneDriveDocument odDoc, CoAuthorBackgroundOperation op)
        { 
            try
            {
                string fileExt = odDoc.WorkDocument.FileExtension;
                // Fills the icon cache on first sight of an extension.
                if (!_shellIcons.ContainsKey(fileExt))
                {
                    // add this to the icon cache
                    _shellIcons[fileExt] = IWorkFileOp.GetShellIcon(fileExt, false).Object;
                }

                // add this item to the check-in list
                listBoxCheckin.Items.Add(new ListBoxItem()
                {
                    Object = odDoc,
                    Picture = _shellIcons[fileExt],
                    Description = odDoc.WorkDocument.Description,
                    Number = $"#{odDoc.WorkDocument.Number}",
                    Version = $"v{odDoc.WorkDocument.Version}",
                    Size = IWorkFileOp.GetFormattedFileLength(odDoc.WorkDocument.Size),
                    CoauthorInitBy = LocalizableResources.IDS_EDITBY.Replace("%1", odDoc.WorkDocument.CheckoutTime.ToShortDateString()).Replace("%2", odDoc.WorkDocument.CoAuthoringOwner.ID),
                    WhereUsed = odDoc.WorkDocument.WhereUsedDescription,
                    Operation = op,
                    Status = CheckinStatus.Queued
                });
            }
            catch (Exception ex)
            {
                // The queue entry has already been taken, so this document is dropped from the
                // run.
                IWorkLogger.Error(ex);
            }
        }

        /// <summary>
        /// Fonts are built from the list box font. Example: a 9 pt base gives an 11 pt description
        /// font and an 8 pt detail font.
        /// </summary>
        private void CacheResources()
        {
            // cache some icons
            _icoWorkspace = new Icon(Properties.Resources.Workspace, SystemInformation.SmallIconSize);

            // cache some fonts
            _largeFont = new Font(listBoxCheckin.Font.FontFamily, listBoxCheckin.Font.Size + 2);
            _smallFont = new Font(listBoxCheckin.Font.FontFamily, listBoxCheckin.Font.Size - 1);
        }

        #region listBox event handlers

        /// <summary>
        /// Looks up the row for the index being painted and passes it to OnDrawDocumentItem. Any
        /// exception while painting is logged rather than thrown.
        /// </summary>
        private void listBoxCheckin_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                ListBoxItem item = listBoxCheckin.Items[e.Index] as ListBoxItem;
                OnDrawDocumentItem(item, e);
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
        }

        /// <summary>
        /// Paints two lines centred on ymid. The upper line has the description on the left and the
        /// status on the right. The lower line shows number, initiator, an optional workspace icon
        /// with where-used text, then size, with the version at the right. All of it is drawn into
        /// an off-screen buffer and copied to the screen at once.
        /// </summary>
        private void OnDrawDocumentItem(ListBoxItem item, DrawItemEventArgs e)
        {
            // draws the document item

            #region layout calculations

            // use double buffering to reduce repainting effect
            BufferedGraphics graphicsBuffer = BufferedGraphicsManager.Current.Allocate(e.Graphics, e.Bounds);

            // Clears the item to the window colour first, so text from the previous paint does not
            // show through.
            graphicsBuffer.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            // Insets the content by 1 px so the separator lines at the item edges are not painted
            // over.
            Rectangle itemRect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);

            // center everything
            int ymid = itemRect.Y + itemRect.Height / 2;

            // Icon height is used as width, which assumes square system icons.
            int iconWidth = SystemInformation.IconSize.Height;
            int smIconWidth = SystemInformation.SmallIconSize.Height;
            // Margins scale with DPI. Example: at 1.5, lmargin is 3, iconMargin is 12 and
            // iconLeftMargin is 18.
            int lmargin = (int)(2 * _dpiScale);
            int iconMargin = (int)(8 * _dpiScale);
            int vmargin = (int)(2 * _dpiScale);
            int iconLeftMargin = (int)(12 * _dpiScale);
            int lineSpacing = (int)(2 * _dpiScale);

            #endregion

            #region selection redraw

            // The selected item gets a light blue fill over the window background.
            if ((e.State & DrawItemState.Selected) != 0)
            {
                using (SolidBrush backBg = new SolidBrush(Color.FromArgb(255, 216, 225, 252)))
                {
                    graphicsBuffer.Graphics.FillRectangle(backBg, new Rectangle(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height));
                }
            }

            #endregion

            #region text layout and positioning

            // position for item icon
            int rectPos_X = itemRect.X + lmargin;
            // Centres the large icon vertically on ymid.
            graphicsBuffer.Graphics.DrawIcon(item.Picture, rectPos_X, ymid - iconWidth / 2);

            // position for document description and current status
            rectPos_X += (iconWidth + iconMargin);
            // rectPos_X advances along the lower line, so the version label needs this copy of the
            // text column start.
            int rectPos_X2 = rectPos_X; // save the original
            // A single StringFormat is shared by all text calls. Its Alignment and Trimming are
            // switched between draws, so the order of the calls below depends on it.
            StringFormat sfLeftTrimEllipsis = new StringFormat();
            sfLeftTrimEllipsis.Alignment = StringAlignment.Near;
            sfLeftTrimEllipsis.LineAlignment = StringAlignment.Center;
            sfLeftTrimEllipsis.Trimming = StringTrimming.EllipsisCharacter;
            sfLeftTrimEllipsis.FormatFlags = StringFormatFlags.NoWrap;

            // The description sits in a box whose bottom edge is ymid, filling the width right of
            // the icon and ending in an ellipsis when too long.
            var sizeDesc = graphicsBuffer.Graphics.MeasureString(item.Description, _largeFont);
            graphicsBuffer.Graphics.DrawString(item.Description, _largeFont, SystemBrushes.WindowText,
                new RectangleF(rectPos_X, ymid - sizeDesc.Height, itemRect.Width - rectPos_X + itemRect.X, sizeDesc.Height + 1), sfLeftTrimEllipsis);

            using (SolidBrush statusBrush = new SolidBrush(GetStatusColor(item.Status)))
            {
                // The status is drawn in the same rectangle as the description but aligned right,
                // so it lands at the item's right edge on the same line.
                sfLeftTrimEllipsis.Alignment = StringAlignment.Far;
                graphicsBuffer.Graphics.DrawString(GetStatusText(item.Status, item.Operation), _smallFont, statusBrush,
                    new RectangleF(rectPos_X, ymid - sizeDesc.Height, itemRect.Width - rectPos_X + itemRect.X, sizeDesc.Height + 1), sfLeftTrimEllipsis);
                // Restores near alignment for the lower line.
                sfLeftTrimEllipsis.Alignment = StringAlignment.Near;
            }

            // position for document size and number
            int rectPos_Y = ymid + lineSpacing;

            // try to align lower text with the descovery icons if any
            if (_smallFont.Height < smIconWidth)
            {
                // Pushes the lower text down to centre it against a small icon. Example: a 16 px
                // icon and a 13 px font give (16 - 13) / 2 = 1 px.
                rectPos_Y += (smIconWidth - (_smallFont.Height)) / 2;
            }

            // The lower line is cut at a character boundary with no ellipsis.
            sfLeftTrimEllipsis.Trimming = StringTrimming.Character;

            using (SolidBrush docProfBrush = new SolidBrush(Color.FromArgb(102, 102, 102)))
            {
                // always ensure that the version number is displayed
                string versionText = $"    {item.Version}";
                // The four leading spaces widen the measured version so a gap is kept. Text on the
                // lower line is limited to itemRect.Right minus that width minus iconLeftMargin,
                // so the right-aligned version is never overdrawn.
                SizeF versionSize = graphicsBuffer.Graphics.MeasureString(versionText, _smallFont);

                // calculate bound for trimming text
                int desTrimMaxRegionWidth = itemRect.Right - (int)versionSize.Width - iconLeftMargin;

                // Trailing separator text so the next part can follow straight after it.
                string docProfText = $"{item.Number} | {item.CoauthorInitBy} | ";
                SizeF docProfTextSize = graphicsBuffer.Graphics.MeasureString(docProfText, _smallFont);

                // first draw the doc number, if any
                graphicsBuffer.Graphics.DrawString(docProfText, _smallFont, docProfBrush,
                    new RectangleF(rectPos_X, rectPos_Y, desTrimMaxRegionWidth - rectPos_X, docProfTextSize.Height + 1), sfLeftTrimEllipsis);

                // Moves the x position past the measured width of the first part.
                rectPos_X += (int)docProfTextSize.Width;
                // then any discovery icon and doc size
                if (!string.IsNullOrEmpty(item.WhereUsed))
                {
                    // The icon's y position undoes the earlier centring shift, so its top edge
                    // sits at ymid + lineSpacing while the text is centred beside it.
                    rectPos_X += lineSpacing + lineSpacing;
                    graphicsBuffer.Graphics.DrawIcon(_icoWorkspace, rectPos_X, rectPos_Y - (smIconWidth - (_smallFont.Height)) / 2);
                    rectPos_X += smIconWidth + lineSpacing;

                    docProfText = $"{item.WhereUsed} | {item.Size}";
                }
                else
                {
                    // Without where-used text, only the size follows the first part.
                    docProfText = item.Size;
                }

                // measure trim region width
                docProfTextSize = graphicsBuffer.Graphics.MeasureString(docProfText, _smallFont);
                graphicsBuffer.Graphics.DrawString(docProfText, _smallFont, docProfBrush,
                    new RectangleF(rectPos_X, rectPos_Y, desTrimMaxRegionWidth - rectPos_X, docProfTextSize.Height + 1), sfLeftTrimEllipsis);

                // draw the version label now
                sfLeftTrimEllipsis.Alignment = StringAlignment.Far;
                // Right-aligns the version from the saved text column start to the right edge,
                // minus lmargin.
                graphicsBuffer.Graphics.DrawString(item.Version, _smallFont, docProfBrush,
                            new RectangleF(rectPos_X2, rectPos_Y, itemRect.Right - rectPos_X2 - lmargin, docProfTextSize.Height + 1), sfLeftTrimEllipsis);
            }


            #endregion

            #region draw focus, borders and anything extra

            // we only draw the rectangle around highlighted area
            if ((e.State & DrawItemState.Focus) != 0)
            {
                // draw the focus indicator but only around the document description and status label
                int docDescMarginLeftD = lmargin + iconWidth + iconMargin;
                // Focus rectangle around the description text only. Its width is clamped to the
                // space right of the icon, so a long description does not draw it past the item.
                ControlPaint.DrawFocusRectangle(graphicsBuffer.Graphics, new Rectangle(itemRect.X + docDescMarginLeftD - 1, (int)(ymid - sizeDesc.Height - 1), (int)Math.Min(sizeDesc.Width, itemRect.Width - docDescMarginLeftD) + 2, (int)(sizeDesc.Height + 1)));
            }

            // draws the top border and bottom if this is the last item
            using (SolidBrush blackBrush = new SolidBrush(Color.FromArgb(255, 204, 204, 204)))
            {
                // Every item draws its own top border, so neighbouring items share a single line.
                graphicsBuffer.Graphics.DrawLine(new Pen(blackBrush), new Point(e.Bounds.Left, e.Bounds.Top), new Point(e.Bounds.Right, e.Bounds.Top));

                // Only the last item also draws a bottom border, one pixel inside its bounds.
                if (e.Index + 1 == listBoxCheckin.Items.Count)
                {
                    graphicsBuffer.Graphics.DrawLine(new Pen(blackBrush), new Point(e.Bounds.Left, e.Bounds.Bottom - 1), new Point(e.Bounds.Right, e.Bounds.Bottom - 1));
                }
            }

            #endregion

            // render double-buffered graphics for the document item
            graphicsBuffer.Render();
            // Rendering copies the buffer to the list box, after which the buffer is released.
            graphicsBuffer.Dispose();
        }

        /// <summary>
        /// Unmatched statuses fall back to the lowercase enum name. Example: Queued shows "queued"
        /// and Disconnected shows "disconnected".
        /// </summary>
        private string GetStatusText(CheckinStatus status, CoAuthorBackgroundOperation op)
        {
            // turn the status enumeration into display text
            string displayText = status.ToString().ToLowerInvariant();
            switch (status)
            {
                case CheckinStatus.Working:
                    displayText = "in progress";
                    break;
                case CheckinStatus.Retry:
                    displayText = "in progress (retry)";
                    break;
                case CheckinStatus.Complete:
                    // The completed text depends on the operation: a delete shows "Deleted", any
                    // other operation shows "Checked-in".
                    displayText = (op == CoAuthorBackgroundOperation.DeleteOnline) ? "Deleted" : "Checked-in";
                    break;
            }
            return displayText;
        }

        private Color GetStatusColor(CheckinStatus status)
        {
            // choose the display color for the status text
            Color displayColor = Color.Black;

            // Maps each status to its text colour. Working and Retry share orange; black is kept
            // only for values outside the enum.
            switch (status)
            {
                case CheckinStatus.Queued:
                    displayColor = Color.Blue;
                    break;
                case CheckinStatus.Working:
                case CheckinStatus.Retry:
                    displayColor = Color.Orange;
                    break;
                case CheckinStatus.Complete:
                    displayColor = Color.Green;
                    break;
                case CheckinStatus.Disconnected:
                    displayColor = Color.Red;
                    break;
            }
            return displayColor;
        }

        private void listBoxCheckin_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void listBoxCheckin_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void listBoxCheckin_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void listBoxCheckin_MouseLeave(object sender, EventArgs e)
        {

        }

        private void listBoxCheckin_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void listBoxCheckin_SizeChanged(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Runs on the UI thread. It first moves newly queued documents into the list, then starts
        /// work on at most one item.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            ProcessDocumentQueue();
            ProcessDocuments();
        }

        /// <summary>
        /// Starts at most one item per tick. Items already Working are skipped, so a later tick can
        /// start the next Queued item while an earlier one is still running.
        /// </summary>
        private void ProcessDocuments()
        {
            foreach (ListBoxItem item in listBoxCheckin.Items)
            {
                if (item.Status == CheckinStatus.Queued || item.Status == CheckinStatus.Retry)
                {
                    // change the status to working
                    item.Status = CheckinStatus.Working;
                    // Repaints so the new Working status shows at once.
                    listBoxCheckin.Invalidate();

                    switch (item.Operation)
                    {
                        case CoAuthorBackgroundOperation.CheckinAsNewVersion:
                        case CoAuthorBackgroundOperation.CheckinReplaceOriginal:
                            // The returned task is not awaited. Control returns to the timer while
                            // the work runs on the thread pool and reports back through
                            // UpdateDocumentStatus.
                            CheckinDocumentAsync(item);
                            break;
                        case CoAuthorBackgroundOperation.DeleteOnline:
                            DeleteDocumentOnlineAsync(item);
                            break;
                    }

                    // only process one document at a time
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the delete on a thread pool thread. DeleteDocumentOnline handles its own failures
        /// and sets the item status itself.
        /// </summary>
        private async System.Threading.Tasks.Task DeleteDocumentOnlineAsync(ListBoxItem item)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    DeleteDocumentOnline(item.Object as IfOneDriveDocument);
                }
                catch
                {

                }
            });
        }

        /// <summary>
        /// Outcome to status: a document that is no longer OK becomes Disconnected. A false from
        /// Delete or any exception becomes Retry, which a later tick picks up again. Otherwise it
        /// becomes Complete.
        /// </summary>
        private void DeleteDocumentOnline(IfOneDriveDocument odDoc)
        {
            try
            {
                if (!(odDoc as CoauthorDocument).IsOK)
                {
                    UpdateDocumentStatus(odDoc, CheckinStatus.Disconnected);
                    return;
                }

                // delete the document
                if (!odDoc.Delete())
                {
                    UpdateDocumentStatus(odDoc, CheckinStatus.Retry);
                    return;
                }
                UpdateDocumentStatus(odDoc, CheckinStatus.Complete);
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                UpdateDocumentStatus(odDoc, CheckinStatus.Retry);
            }
        }

        /// <summary>
        /// Same pattern as DeleteDocumentOnlineAsync. The item's operation picks new version (true)
        /// or replace original (false).
        /// </summary>
        private async System.Threading.Tasks.Task CheckinDocumentAsync(ListBoxItem item)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    CheckinDocument(item.Object as IfOneDriveDocument, (item.Operation == CoAuthorBackgroundOperation.CheckinAsNewVersion));
                }
                catch
                {
                    
                }
            });
        }

        /// <summary>
        /// Steps, in order: make sure the local file exists, download the latest content and read
        /// versions and sharings, check in, record who modified it, copy to the legacy echo folder,
        /// delete the online and local copies, and mark Complete. A null check-in result or any
        /// exception gives Retry. A document that is not OK or no longer co-author checked out
        /// gives Disconnected.
        /// </summary>
        private void CheckinDocument(IfOneDriveDocument odDoc, bool asNewVersion)
        {
            // checkin the document
            try
            {
                if ((odDoc as CoauthorDocument).IsOK && odDoc.WorkDocument.IsCoAuthorCheckedOut)
                {
                    var document = odDoc.WorkDocument;

                    // first ensure that the local file exists
                    var localFilePath = odDoc.LocalCheckoutPath;
                    // Downloads the file if it is missing locally. If it is still absent
                    // afterwards, the item goes to Retry.
                    if (!System.IO.File.Exists(localFilePath))
                    {
                        odDoc.Download(localFilePath);
                        if (!System.IO.File.Exists(localFilePath))
                        {
                            IWorkLogger.Debug(LocalizableResources.IDS_ERROR_LOCALFILEMISSING);
                            this.UpdateDocumentStatus(odDoc, CheckinStatus.Retry);
                            return;
                        }
                    }

                    // download the latest version first to retrieve the document version history
                    OneDriveFileVersion[] documentVersions = odDoc.Versions;
                    // Reads the same LocalCheckoutPath property as localFilePath, and the download
                    // writes the latest online content there before check-in.
                    var onlineFilePath = odDoc.LocalCheckoutPath;
                    odDoc.Download(onlineFilePath);

                    // retrieve this file's permissions
                    OneDriveSharing[] sharingInfo = odDoc.Sharings;

                    // check in the document
                    IfIWorkDocument newDocument = null;
                    // The check-in comment is built from the sharings read above.
                    if (asNewVersion)
                    {
                        // check-in original file as a new version
                        newDocument = odDoc.WorkDocument.CheckinAsNewVersionFrom(onlineFilePath, this.GetCheckinComment(sharingInfo));
                    }
                    else
                    {
                        // check-in original file as replacement
                        newDocument = odDoc.WorkDocument.CheckinReplaceOriginalFrom(onlineFilePath, this.GetCheckinComment(sharingInfo));

                    }

                    // Nothing has been deleted yet at this point, so a retry starts from the same
                    // online file.
                    if (newDocument == null)
                    {
                        this.UpdateDocumentStatus(odDoc, CheckinStatus.Retry);
                        return;
                    }

                    // Walks versions from last to first and adds one history entry per distinct
                    // creator display name, with the entry text built from the email. Example:
                    // creators [A, B, A] give entries A, then B.
                    if (documentVersions != null)
                    {
                        var historyIface = (newDocument as IfCoAuthoringHistory);

                        var histories = new List<string>();
                        for (int i = documentVersions.Length - 1; i >= 0; i--)
                        {
                            var version = documentVersions[i];

                            if (!histories.Contains(version.Creator.DisplayName))
                            {
                                // Uses the batched history interface when the new document offers
                                // it, otherwise adds each entry directly.
                                if (historyIface != null)
                                {
                                    historyIface.LoadModifyHistory(LocalizableResources.IDS_MODIFIED_BY.Replace("%1", version.Creator.Email), version.Creator.Email);
                                }
                                else
                                {
                                    // old way: use notepad only
                                    newDocument.CoAuthorAddVersionHistory(LocalizableResources.IDS_MODIFIED_BY.Replace("%1", version.Creator.Email));
                                }

                                histories.Add(version.Creator.DisplayName);
                            }
                        }

                        if (historyIface != null)
                        {
                            // Batched entries are only committed after the whole loop has
                            // finished.
                            historyIface.CommitLoadedHistories();
                        }
                    }

                    // Copy the updated file to the legacy echo folder explicitly
                    var legacyLocalCheckoutPath = System.IO.Path.Combine(
                        IWorkConfigure.LegacyEchoRootPath(),
                        document.CoAuthorCheckoutPath.TrimStart('\\', '/'));
                    // TrimStart removes leading slashes so Path.Combine treats the checkout path
                    // as relative to the legacy root instead of as rooted.
                    IWorkFileOp.Copy(localFilePath, legacyLocalCheckoutPath);

                    // delete the online working file
                    if (!odDoc.Delete())
                    {
                        // A failed online delete is only logged, and the item still ends as
                        // Complete.
                        IWorkLogger.Debug(LocalizableResources.IDS_ERROR_DELETE_ONEDRIVEFILE.Replace("%1", odDoc.OnlineCheckoutRelativePath));
                    }

                    try
                    {
                        // remove local copy
                        System.IO.File.Delete(localFilePath);
                    }
                    catch (Exception ex)
                    {
                        // A failed local delete is logged and does not change the outcome.
                        IWorkLogger.Error(ex);
                    }

                    this.UpdateDocumentStatus(odDoc, CheckinStatus.Complete);
                }
                else
                {
                    // not a valid IWL-Coauthoring document any longer
                    this.UpdateDocumentStatus(odDoc, CheckinStatus.Disconnected);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above sends the item to Retry, even if some steps had
                // already finished.
                IWorkLogger.Error(ex);
                this.UpdateDocumentStatus(odDoc, CheckinStatus.Retry);
            }
        }

        /// <summary>
        /// Example: with sharings for users U1 and U2 the result is the base comment, then ", " and
        /// the shared-to text, then "U1, U2". With no sharings only the base comment is returned.
        /// </summary>
        private string GetCheckinComment(OneDriveSharing[] sharings)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LocalizableResources.IDS_COAUTHORCHECKIN_COMMENT);
            if (sharings.Length == 0)
            {
                return sb.ToString();
            }

            sb.Append($", {LocalizableResources.IDS_SHAREDTO}");
            bool isFirstRecipient = true;
            foreach (OneDriveSharing sharing in sharings)
            {
                if (isFirstRecipient)
                {
                    sb.Append(sharing.UserDisplayName);
                    isFirstRecipient = false;
                }
                else
                {
                    sb.Append($", {sharing.UserDisplayName}");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Can be called from a worker task. In that case Invoke runs the same method again on the
        /// UI thread, and the worker waits until it finishes. Only the first item holding this
        /// exact document reference is updated.
        /// </summary>
        private void UpdateDocumentStatus(IfOneDriveDocument odDoc, CheckinStatus newStatus)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    UpdateDocumentStatus(odDoc, newStatus);
                }));
                return;
            }

            foreach (ListBoxItem item in listBoxCheckin.Items)
            {
                if (item.Object == odDoc)
                {
                    item.Status = newStatus;
                    break;
                }
            }
            listBoxCheckin.Invalidate();
        }
    }
}
