/*
 * Copies a link to the active file's document to the clipboard and then shows a modeless popup
 * naming the copied document. The document is taken from a cached file's document, the file's own
 * document or its co-authoring file, in that order. Subclasses can override NgcFileLink and
 * NgcLinkInfo to copy and describe a co-authoring link instead of the usual one. The popup
 * instance is kept so it can be disposed when the command finds no active file.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using iwForms;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true)]
    [Guid("B677B5C0-129B-40D9-8875-6388DA9DB785")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCopyLink")]
    [ClassInterface(ClassInterfaceType.None)]

    [DefaultMember("Name")]
    public class WAddinCopyLink : WAddinBaseCommand, IWAddinFileHandler
    {

        #region Private Variables
        /// <summary>
        /// Popup from the last Execute; CloseForm disposes it and clears it.
        /// </summary>
        private IFIwCopyLink _copyLink = null;
        /// <summary>
        /// Longest display name the popup text shows before it is cut and "..." is appended.
        /// </summary>
        private const int MAX_LENGTH = 120;
        #endregion
        public WAddinCopyLink()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinCopyLink";
            Label = LocalizableResources.LABEL_COPY_LINK;
            Description = Supertip = LocalizableResources.SUPERTIP_COPY_LINK;
            IsUIVisible = true;
        }

        public override bool Enabled
        {
            get
            {
                // Losing the active file also closes any open popup, so querying Enabled with no
                // file doubles as cleanup.
                if (this.ActiveFile == null)
                {
                    CloseForm();
                    return false;
                }
                var fileCache = this.ActiveFile as IWAddinFileCache;
                // Files that are not caches are always enabled; a cache file is enabled only when
                // its cached document exists and is not offline virtual.
                if (this.ActiveFile != null &&
                    !(fileCache == null || (fileCache.CachedWDocument != null && !fileCache.CachedWDocument.IsOfflineVirtual)))
                {
                    return false;
                }
                return true;
            }
        }
        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        private void CloseForm()
        {
            (_copyLink as IfiwForm)?.DisposeForm();
            this._copyLink = null;
        }

        public override long Execute()
        {
            Log.TraceEnter();
            // Only a cache file can reach the co-authoring fallback below; a plain file with no
            // document returns -1 at once.
            if (!(this.ActiveFile is IWAddinFileCache) && this.ActiveFile.WDocument == null)
            {
                Log.TraceExit();
                return (-1);
            }
            IWDocument wDoc = (this.ActiveFile as IWAddinFileCache)?.CachedWDocument ?? this.ActiveFile.WDocument ?? this.ActiveFile.NgcFile?.GetWDocument();
            if (wDoc == null)
            {
                Log.TraceExit();
                return (-1);
            }
            // The link is copied before the popup is created, so the clipboard is set even when
            // the popup fails and Execute returns -1.
            CopyLink(wDoc);
            long lRes = ShowCopyLinkForm(wDoc) ? 0 : -1;
            // Releases the COM reference to the active file after use and clears ActiveFile
            // until the host assigns a new one.
            if (this.ActiveFile != null && IWorkMarshal.IsComObject(this.ActiveFile))
            {
                IWorkMarshal.ReleaseComObject(this.ActiveFile);
                this.ActiveFile = null;
            }
            Log.TraceExit();
            return lRes;
        }


        private bool ShowCopyLinkForm(IWDocument wDoc)
        {
            IWin32Window dialogOwnerHandle = null;
            // The owner window item may be either a window object or a raw handle; a handle is
            // cast to IntPtr and wrapped, and a failed cast is logged with the owner left null.
            object imWindow = (this.ContextItems != null ? this.ContextItems.ObjectByName("ActiveWindowHWnd") : null);
            try
            {
                if (imWindow is IWin32Window)
                {
                    dialogOwnerHandle = (IWin32Window)imWindow; 
                }
                else
                {
                    dialogOwnerHandle = imWindow != null ? new WindowToken((IntPtr)imWindow) : null;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.GENERAL, ex, "ShowCopyLinkForm");
            }
            try
            {
                // A subclass's NgcLinkInfo replaces the default popup text; a null instance or any
                // exception in creating or showing the popup yields false.
                _copyLink = CopyLinkForm2.CreateInstance(NgcLinkInfo ?? GetLinkInfo(wDoc), WOptionsSettings.Accessibility.Enhanced);
                if (_copyLink == null)
                {
                    return false;
                }
                return _copyLink.ShowModelessForm(dialogOwnerHandle);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.GENERAL, e, "ShowCopyLinkForm");
            }
            return (false);
        }
        private void CopyLink(IWDocument wDoc)
        {
            Clipboard.SetText(NgcFileLink ?? WDocProfileManager.GetHttpLinkFromWDocument(wDoc, false));
        }

        /// <summary>
        /// The link of the file's co-authoring copy that a co-authoring command copies in place of
        /// the document's link; null: the document's link.
        /// </summary>
        public virtual string NgcFileLink => null;

        /// <summary>The text the popup shows for the co-authoring link; null: the usual one.</summary>
        public virtual string NgcLinkInfo => null;

        /// <summary>The popup text for the co-authoring copy's document, from the given format.</summary>
        protected string GetNgcLinkInfo(string format)
        {
            return GetLinkInfo(this.ActiveFile?.NgcFile?.GetWDocument(), format);
        }

        private string GetLinkInfo(IWDocument wDoc)
        {
            return GetLinkInfo(wDoc, LocalizableResources.LINK_COPIED_TO_CLIPBOARD);
        }

        private string GetLinkInfo(IWDocument wDoc, string format)
        {
            // A missing document yields an empty string without applying the format.
            if (wDoc == null)
            {
                return string.Empty;
            }
            string displayName = WDocumentManager.GetFormattedFileName(wDoc, this.Options,
                IWEnumCaptionFormatType.IWENUM_CAPTION_FORMAT_FULL_EXTENSION);
            // For example, a 150-character name keeps its first 120 characters plus "...", giving
            // 123, which is inserted into the format's first placeholder.
            return string.Format(format, $"{(displayName.Length > MAX_LENGTH ? displayName.Substring(0, MAX_LENGTH) + "..." : displayName)}");
        }
    }
}
