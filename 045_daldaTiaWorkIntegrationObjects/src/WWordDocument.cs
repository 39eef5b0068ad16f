/*
 * Wraps a Word interop Document and its Application as the add-in's document object, covering
 * three jobs: writing a footer through a DOCPROPERTY field bound to the "daldaTiaFooter" custom
 * document property, copying profile attributes into custom properties named with a firm-ID
 * prefix, and finding, relinking, breaking or selecting OLE links held in shapes, inline shapes
 * and fields. Footer methods first call PrepareFooterInsertion to adjust the application's active
 * window, then write the property and add or refresh fields so Word shows the value. Link methods
 * wrap each native object through WWordOleLinkFactory, match it against an IWOleLink, push matches
 * on a stack and act on them after enumeration ends. COM references are released with ComRelease
 * once they are no longer kept, and the Document itself is released on Dispose only for instances
 * built by CreateComReleaseInstance.
 */
using Com.daldaTia.iwCommandUtilities;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using Microsoft.Office.Interop.Word;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Application = Microsoft.Office.Interop.Word.Application;
using Properties = daldaTia.Common.Properties;
using View = Microsoft.Office.Interop.Word.View;
using Range = Microsoft.Office.Interop.Word.Range;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Overrides WOleLinkDocument members for Word and adds the IWWordDocument members, two of
    /// which are implemented explicitly at the end of the class.
    /// </summary>
    public class WWordDocument : WOleLinkDocument, IWWordDocument
    {
        /// <summary>
        /// The wrapped Word document; almost every member reads it directly, and Dispose clears it
        /// when this instance owns the COM reference.
        /// </summary>
        protected Document NativeDocument { get; set; }

        /// <summary>
        /// The Word application used for the active window, selection and options; footer methods
        /// act on the application's active window, not necessarily on this document's window.
        /// </summary>
        protected Application NativeApplication { get; set; }

        /// <summary>
        /// When no application is passed, the document's own Application is used; if both arguments
        /// are null, both properties stay null.
        /// </summary>
        protected WWordDocument(Document o, Application app) : base()
        {
            NativeDocument = o;
            NativeApplication = app;

            if (NativeApplication == null)
            {
                // The null-conditional keeps construction from throwing when the document is null,
                // although the factory methods never pass a null document.
                NativeApplication = o?.Application;
            }
        }

        /// <summary>
        /// Returns null for a null document; the instance it returns leaves
        /// ReleaseComObjectOnDispose unset, so disposing it does not release the native document.
        /// </summary>
        public static IWWordDocument CreateInstance(Microsoft.Office.Interop.Word.Document o, Application app)
        {
            return o == null ? null : new WWordDocument(o, app);
        }

        /// <summary>
        /// Create an instance of the WWordDocument which the outside caller would be responsible for releasing
        /// </summary>
        public static IWWordDocument CreateComReleaseInstance(Microsoft.Office.Interop.Word.Document o, Application app)
        {
            if (o == null)
            {
                Log.Warn("abort, reason: null native document object");
                return null;
            }

            // Setting ReleaseComObjectOnDispose makes Dispose release the native document, so the
            // caller must dispose this wrapper; OnCreateComInstance runs only after the flag is
            // set.
            WWordDocument doc = new WWordDocument(o, app) { ReleaseComObjectOnDispose = true };
            doc.OnCreateComInstance();
            return doc;
        }

        #region IDisposable Support
        /// <summary>
        /// Guards the COM release so it happens at most once, however often Dispose is called.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.ReleaseComObjectOnDispose) // only release when it's explicitly requested and when the com object is created by my local code 
                {
                    // NativeObject returns NativeDocument, so the document is handed to
                    // DisposeComInstance before the property is cleared; after that, NativeObject
                    // returns null.
                    this.DisposeComInstance(this.NativeObject);
                    this.NativeDocument = null;
                }

                disposedValue = true;
            }

            // The base Dispose runs on every call, outside the disposedValue guard.
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Returns the wrapped document as an object, or null after logging when reading it throws.
        /// </summary>
        public override object NativeObject
        {
            get
            {
                object docObj = null;
                try
                {
                    docObj = this.NativeDocument;
                }
                catch (Exception ex)
                {
                    Log.Warn("cannot access native Office object", ex);
                }
                return docObj;
            }
        }

        /// <summary>
        /// Cache for the Office application wrapper, created on first access from NativeApplication
        /// and reused afterwards.
        /// </summary>
        private IWOfficeApplication _wOfficeApplication = null;
        public override IWOfficeApplication OfficeApplication
        {
            get
            {
                if (null == this._wOfficeApplication)
                {
                    this._wOfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(this.NativeApplication);
                }

                return this._wOfficeApplication;
            }
        }

        /// <summary>
        /// Activates the document first when it is not the active one, because InsertOrUpdateFooter
        /// works through the application's active window and selection. Passing updateOnly as false
        /// lets missing footer fields be inserted. Exceptions are published as suppressed and the
        /// method returns false.
        /// </summary>
        public override bool AutoFooter(string sFooter)
        {
            Log.TraceEnter();
            bool bSucceeded = false;
            try
            {
                if (!IsActive)
                {
                    NativeDocument.Activate();
                }

                bSucceeded = InsertOrUpdateFooter(sFooter, false);

                if (bSucceeded)
                {
                    Log.Info(string.Format("inserted/updated daldaTia footer in '{0}' to '{1}'",
                    NativeDocument.FullName, sFooter));
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "AutoFooter");
            }
            Log.TraceExit("return: " + bSucceeded);
            return bSucceeded;
        }

        /// <summary>
        /// Compares the wrapped document with the application's ActiveDocument by reference and
        /// then releases the ActiveDocument reference it obtained; it throws when there is no
        /// active document.
        /// </summary>
        private bool IsActive
        {
            get
            {
                Document activeDoc = NativeApplication.ActiveDocument;
                bool bIsActive = NativeDocument == activeDoc;
                activeDoc.ComRelease();
                return bIsActive;
            }
        }

        /// <summary>
        /// Access to the Word document's ActiveWindow object.
        /// </summary>
        public override object ActiveWindow
        {
            get
            {
                try
                {
                    return this.NativeDocument.ActiveWindow;
                }
                catch { }
                return null;
            }
        }

        /// <summary>
        /// Retrieve the underlying Word document's HWND for its window.
        /// </summary>
        public override int ActiveWindowHwnd
        {
            get
            {
                return ((dynamic)this.ActiveWindow)?.Hwnd ?? 0;
            }
        }

        /// <summary>
        /// Same flow as AutoFooter, but passes updateOnly as true so only existing daldaTia footer
        /// fields are refreshed and no field is inserted.
        /// </summary>
        public override bool UpdateFooter(string sFooter)
        {
            Log.TraceEnter();
            bool sucValue = false;
            try
            {
                if (!IsActive)
                {
                    NativeDocument.Activate();
                }

                sucValue = InsertOrUpdateFooter(sFooter, true);

                if (sucValue)
                {
                    Log.Info(string.Format("updated daldaTia footer in '{0}' to '{1}'",
            NativeDocument.FullName, sFooter));
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "WordO15Patcher::UpdateFooter");
            }
            Log.TraceExit("return: " + sucValue);
            return sucValue;
        }

        /// <summary>
        /// Switches the active pane to the seek view of hf's footer type, selects that footer's
        /// whole story and checks whether its text is exactly one carriage return, meaning the
        /// footer holds only an empty paragraph. The previous seek view is put back only when that
        /// check succeeds; otherwise the pane stays on the footer. Any exception is published as
        /// suppressed and gives false.
        /// </summary>
        protected bool IsFooterCROnly(HeaderFooter hf)
        {
            var CROnly = false;
            try
            {
                // The current seek view is read first so it can be put back after the footer has
                // been inspected.
                WdSeekView altView = (WdSeekView)((dynamic)ActiveWindow).ActivePane.View.SeekView;

                ((dynamic)ActiveWindow).ActivePane.View.SeekView = hf.Index.ToSeekView();

                ((dynamic)ActiveWindow).ActivePane.Selection.WholeStory();

                string str = ((dynamic)ActiveWindow).ActivePane.Selection.Text;

                // Example: a footer holding only its paragraph mark gives "\r" and true; a footer
                // holding "Page 1\r" gives false.
                CROnly = !string.IsNullOrEmpty(str) && str.Equals("\r", StringComparison.OrdinalIgnoreCase);

                if (CROnly)
                {
                    ((dynamic)ActiveWindow).ActivePane.View.SeekView = altView;
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, err.Message);
            }

            return CROnly;
        }

        /// <summary>
        /// Writes the footer value into the "daldaTiaFooter" property, then visits every footer
        /// type of every section. For each footer that exists and is not empty it updates only the
        /// daldaTia DOCPROPERTY fields, so other fields in the footer keep their results.
        /// Exceptions stop the loop and are published as suppressed.
        /// </summary>
        public void UpdatedaldaTiaFooterFields(string sFooterValue)
        {
            try
            {
                // update the docProperty
                CreateOrUpdateDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaFooter", sFooterValue, true);

                foreach (Section section in NativeDocument.Sections)
                {
                    foreach (HeaderFooter hfooter in section.Footers)
                    {
                        if (hfooter.Exists)
                        {
                            // The selection range is saved before IsFooterCROnly, because that
                            // call selects the footer's whole story; Select afterwards puts the
                            // user's selection back.
                            Range origialRang = NativeApplication.Selection.Range;

                            if (IsFooterCROnly(hfooter) == false)
                            {
                                UpdatedaldaTiaFieldsInFooter(hfooter);
                            }

                            origialRang.Select();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, err.Message);
            }
        }

        /// <summary>
        /// Check if the fieldText is for an daldaTia document property.
        /// </summary>
        protected bool IsDaldatiaFieldID(string sFieldCodeText)
        {
            var defaultFirmID = GetFirmID();

            return !string.IsNullOrEmpty(sFieldCodeText)
                && (sFieldCodeText.Contains("daldaTiaFooter")
                || !string.IsNullOrEmpty(defaultFirmID) && sFieldCodeText.StartsWith(defaultFirmID + ".", StringComparison.InvariantCultureIgnoreCase) && sFieldCodeText.Length > (defaultFirmID.Length + 1) // to avoid causing dead loop caused by daldaTia.doc-number-formatted
                );
        }

        /// <summary>
        /// Only DOCPROPERTY fields whose code passes IsDaldatiaFieldID count; any object that is
        /// not a Field gives false.
        /// </summary>
        protected bool IsDaldaTiaField(object wordField)
        {
            Field iField = wordField as Field;
            return iField != null && iField?.Type == WdFieldType.wdFieldDocProperty && IsDaldatiaFieldID(iField?.Code?.Text);
        }

        /// <summary>
        /// Refreshes the daldaTia DOCPROPERTY fields in one footer's range and leaves other fields
        /// alone. An exception stops the remaining fields and is published as suppressed. It is
        /// virtual, so a subclass can change how footer fields are refreshed.
        /// </summary>
        protected virtual void UpdatedaldaTiaFieldsInFooter(object wordFooter)
        {
            try
            {
                HeaderFooter footer = wordFooter as HeaderFooter;
                if (footer != null)
                {
                    Fields fs = footer.Range?.Fields;
                    if (fs != null)
                    {
                        foreach (Field iField in fs)
                        {
                            if (IsDaldaTiaField(iField))
                            {
                                iField.Update();
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, err.Message);
            }
        }

        /// <summary>
        /// Adds a DOCPROPERTY "daldaTiaFooter" field at the current selection with formatting
        /// preserved. A failure's HResult goes to errorCode instead of being thrown. With no
        /// selection, nothing is tried, errorCode stays 0 and the method returns false.
        /// </summary>
        protected bool TryAdddaldaTiaFooterField(out object wordField, out int errorCode)
        {
            wordField = null;
            errorCode = 0;

            Selection sel = NativeApplication?.Selection;
            if (sel != null)
            {
                Fields fs = sel.Fields;

                try
                {
                    wordField = fs.Add(sel.Range, WdFieldType.wdFieldDocProperty, "daldaTiaFooter", true);
                }
                catch (Exception err)
                {
                    errorCode = err.HResult;
                }
            }

            return wordField != null;
        }

        /// <summary>
        /// Tries once to add the footer field. If that fails with the specific HRESULT checked here
        /// and the selection range is collapsed, a single space is written into that range and the
        /// add is tried one more time. Returns null when the field could not be added.
        /// </summary>
        protected object AdddaldaTiaFooterField()
        {
            object wordField = null;

            Selection sel = NativeApplication?.Selection;
            if (sel != null && !TryAdddaldaTiaFooterField(out wordField, out int errorCode) && errorCode == -2146823683)
            {
                Range rg = sel.Range;
                if (rg != null && rg.Start == rg.End)
                {
                    rg.Text = " ";
                    TryAdddaldaTiaFooterField(out wordField, out errorCode);
                }
            }

            return wordField;
        }

        /// <summary>
        /// Returns false at once for a null or empty footer. After PrepareFooterInsertion it takes
        /// one of three paths: a user-started call while the pane shows a footer puts the field at
        /// the cursor; updateOnly refreshes existing fields in every section; otherwise it writes
        /// the property and appends a field to every existing footer that does not already have
        /// one. Unlike the other footer methods, an exception here is published as an application
        /// error and shown to the user.
        /// </summary>
        public override bool InsertOrUpdateFooter(string sFooter, bool updateOnly, bool byUser = false)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(sFooter))
            {
                Log.Debug("empty footer string, do nothing");

                Log.TraceExit(false.ToString());

                return false;
            }

            bool succeeded = false;
            try
            {
                Log.Debug(string.Format("insert footer : \"{0}\" in \"{1}\".", sFooter, NativeDocument.Name));

                if (!PrepareFooterInsertion())
                {
                    Log.TraceExit(false.ToString());
                    return false;
                }

                // This is the active pane of the application's active window, which is why
                // AutoFooter and UpdateFooter activate this document first.
                View currentView = NativeApplication.ActiveWindow.ActivePane.View;
                if ((currentView.SeekView == WdSeekView.wdSeekFirstPageFooter || currentView.SeekView == WdSeekView.wdSeekEvenPagesFooter || currentView.SeekView == WdSeekView.wdSeekPrimaryFooter) && byUser)
                {
                    Selection sel = NativeApplication.Selection;

                    if (sel != null && sel.Start != sel.End)
                    {
                        // A non-empty selection is deleted so the new field replaces the selected
                        // text instead of being placed next to it.
                        sel.Delete();
                    }

                    // If you are in header or footer, it will write to all 
                    // section headers/footers of that type.
                    CreateOrUpdateDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaFooter", sFooter);

                    // AdddaldaTiaFooterField may return null; SetFooterFontAndSize then does
                    // nothing.
                    var Wordfield = AdddaldaTiaFooterField();
                    SetFooterFontAndSize(Wordfield);

                    Log.Debug(string.Format("replace selected text in footer with [{0}]: \"{1}\"", "daldaTiaFooter", sFooter));

                    // Leaves footer editing and returns to the main text once the field is in
                    // place.
                    currentView.SeekView = WdSeekView.wdSeekMainDocument;

                    Log.TraceExit(true.ToString());
                    return true;
                }

                // Each section's primary, first-page and even-page footers are refreshed;
                // UpdateFooterField returns false when a footer has no daldaTia field, and that
                // result is ignored, so this path returns true even if nothing was updated.
                if (updateOnly)
                {
                    foreach (Section section in NativeDocument.Sections)
                    {
                        UpdateFooterField(section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary], sFooter);
                        UpdateFooterField(section.Footers[WdHeaderFooterIndex.wdHeaderFooterFirstPage], sFooter);
                        UpdateFooterField(section.Footers[WdHeaderFooterIndex.wdHeaderFooterEvenPages], sFooter);
                    }

                    Log.TraceExit(true.ToString());
                    return true;
                }

                // write to the source part (document, header or footer)
                CreateOrUpdateDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaFooter", sFooter);

                // add footer field in the footer. word does not replicate this kind of footer to
                // even pages and first page headers unless we modified them
                foreach (Section sect in NativeDocument.Sections)
                {
                    foreach (HeaderFooter iFooter in sect.Footers)
                    {
                        // Short-circuit order matters: UpdateFooterField runs only for footers
                        // that exist, and a new field is added only when no existing daldaTia
                        // field was found and updated, so repeated calls do not add duplicate
                        // fields.
                        if (iFooter.Exists && !UpdateFooterField(iFooter, sFooter))
                        {
                            // A new paragraph is added after the footer's last paragraph, and
                            // ps.Last is read again to get that new paragraph, so the field goes
                            // below the existing footer text.
                            Paragraphs ps = iFooter.Range.Paragraphs;
                            ps.Last.Range.InsertParagraphAfter();
                            Paragraph p = ps.Last;
                            Field iField = NativeDocument.Fields.Add(p.Range, WdFieldType.wdFieldDocProperty, "daldaTiaFooter", true);

                            Log.Debug(string.Format("inserted footer [{0}]: '{1}' for section [{2}] footer-value '{3}'", iFooter.Index, "daldaTiaFooter", sect.Index, sFooter));

                            // set the font and size of the footer in Word using the vals from options settings
                            SetFooterFontAndSize(iField);
                        }
                    }
                }

                succeeded = true;
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.APPLICATION, err, "InsertOrUpdateFooter");
                // The error box is shown inside a theming scope so it uses the themed look.
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(err, "InsertOrUpdateFooter");
                }
            }

            Log.TraceExit("return: " + succeeded);
            return succeeded;
        }

        /// <summary>
        /// Applies the footer font name, font size and alignment from the options settings to the
        /// field's result range. An empty font name, a size of zero or less, or an empty alignment
        /// leaves that attribute unchanged. A null or non-Field argument does nothing, and
        /// exceptions are published as suppressed.
        /// </summary>
        protected void SetFooterFontAndSize(object Wordfield)
        {
            try
            {
                Field iField = Wordfield as Field;

                if (iField != null)
                {
                    string iFontName = WOptionsSettings.Footer.FontName;
                    int iFontSize = WOptionsSettings.Footer.FontSize;
                    string sAlignment = WOptionsSettings.Footer.Alignment;

                    Range rg = iField.Result;
                    Microsoft.Office.Interop.Word.Font fnt = rg.Font;

                    if (!string.IsNullOrEmpty(iFontName))
                    {
                        fnt.Name = iFontName;
                    }

                    if (iFontSize > 0)
                    {
                        fnt.Size = iFontSize;
                    }

                    if (!string.IsNullOrEmpty(sAlignment))
                    {
                        // Alignment is a paragraph setting, so it applies to the whole paragraph
                        // that holds the field result, not only to the field.
                        rg.ParagraphFormat.Alignment = GetAlignment(sAlignment);
                    }
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, err.Message);
            }
        }

        /// <summary>
        /// Matches case-insensitively, so "Center" and "CENTER" both give centred alignment; any
        /// unlisted value falls back to left. Callers pass only non-empty strings, so
        /// ToLowerInvariant is never called on null here.
        /// </summary>
        private static WdParagraphAlignment GetAlignment(string sValue)
        {
            switch (sValue.ToLowerInvariant())
            {
                case "right":
                    return WdParagraphAlignment.wdAlignParagraphRight;
                case "left":
                    return WdParagraphAlignment.wdAlignParagraphLeft;
                case "center":
                    return WdParagraphAlignment.wdAlignParagraphCenter;
                case "distribute":
                    return WdParagraphAlignment.wdAlignParagraphDistribute;
                case "justify":
                    return WdParagraphAlignment.wdAlignParagraphJustify;
                case "justifyhi":
                    return WdParagraphAlignment.wdAlignParagraphJustifyHi;
                case "justifylow":
                    return WdParagraphAlignment.wdAlignParagraphJustifyLow;
                case "justifymed":
                    return WdParagraphAlignment.wdAlignParagraphJustifyMed;
                case "thaijustify":
                    return WdParagraphAlignment.wdAlignParagraphThaiJustify;
                default:
                    return WdParagraphAlignment.wdAlignParagraphLeft;
            }
        }

        /// <summary>
        /// Makes the application's active window ready for footer work. A split pane is closed when
        /// there are more than two panes, and reading, normal and outline views are switched to
        /// print layout so the later footer seek views have a page layout to work on. Returns false
        /// only when the document has no sections.
        /// </summary>
        private bool PrepareFooterInsertion()
        {
            Window currentWindow = this.NativeApplication.ActiveWindow;

            View currentView = currentWindow.View;
            Panes panes = currentWindow.Panes;
            if (currentView.SplitSpecial != WdSpecialPane.wdPaneNone && panes.Count > 2)
            {
                panes[2].Close();                    // close split pane created for find dialog
            }

            if (currentView.Type == WdViewType.wdReadingView || currentView.Type == WdViewType.wdNormalView
                || currentView.Type == WdViewType.wdOutlineView)
            {
                currentView.Type = WdViewType.wdPrintView;
            }

            if (NativeDocument.Sections.Count < 1)
            {
                Log.Warn("there is no section in document " + NativeDocument.Name + ", abort footer insertion operation");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks for the first DOCPROPERTY field in the footer whose code contains
        /// "daldaTiaFooter". For that field it writes the property and then updates the field, and
        /// it stops after that match even if the write or the update fails. Returns true only when
        /// both succeeded; a null footer, range or field collection, or no matching field, gives
        /// false.
        /// </summary>
        private bool UpdateFooterField(HeaderFooter footer, string sFooter)
        {
            if (footer?.Range?.Fields == null)
            {
                return false;
            }

            bool sucValue = false;
            foreach (Field field in footer.Range.Fields)
            {
                if (field.Type == WdFieldType.wdFieldDocProperty)
                {
                    if (!string.IsNullOrEmpty(field.Code?.Text) && field.Code.Text.Contains("daldaTiaFooter"))
                    {
                        // The property write comes before field.Update because the field shows
                        // whatever the property holds; the update runs only when the write did not
                        // return Failed.
                        if (CreateOrUpdateDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaFooter", sFooter) != WOfficeDocument.ECreateOrUpdateStatus.Failed
                            && field.Update())
                        {
                            Log.Debug(string.Format("updated footer in {0} with [{1}]: \"{2}\"", footer.Index, "daldaTiaFooter", sFooter));
                            sucValue = true;
                        }

                        break;
                    }
                }
            }

            return sucValue;
        }

        /// <summary>
        /// If the view already shows any footer, it is left there; otherwise it seeks to the footer
        /// of the page holding the cursor. This uses the window's View, not the active pane's view
        /// that InsertOrUpdateFooter reads.
        /// </summary>
        public override void EditFooter()
        {
            View currentView = NativeApplication.ActiveWindow.View;
            if (currentView.SeekView == WdSeekView.wdSeekFirstPageFooter || currentView.SeekView == WdSeekView.wdSeekEvenPagesFooter || currentView.SeekView == WdSeekView.wdSeekPrimaryFooter)
            {
                return;
            }

            currentView.SeekView = WdSeekView.wdSeekCurrentPageFooter;
        }

        /// <summary>
        /// Writes one profile attribute of wDoc into a custom property named with the firm-ID
        /// prefix and returns a description of it. Returns null when there is no firm ID, when the
        /// write fails, or when the write returns something other than a status value. Added and
        /// Updated mark the document unsaved so the change is saved; NoChange returns the
        /// description without touching the Saved flag. A failed value conversion is not caught
        /// here and reaches the caller.
        /// </summary>
        public IWCustomDocumentProperty AddOrUpdateCustomDocumentProperty(WSProfileAttributeID wAttrID, IWDocument wDoc)
        {
            Log.TraceEnter();
            IWCustomDocumentProperty customDocProperty = null;

            var sPropertyName = AttributeID2CustomDocumentPropertyName(wAttrID);
            if (!string.IsNullOrEmpty(sPropertyName))
            {
                // When wDoc is null the value passed is null, so the type default from
                // AttributeValue2CustomDocumentPropertyValue is written.
                var objValue = AttributeValue2CustomDocumentPropertyValue(wAttrID, wDoc?.GetAttributeValueByID(wAttrID));

                var returnVal = CreateOrUpdateDocumentProperty(NativeDocument.CustomDocumentProperties, sPropertyName, objValue);
                if (returnVal is WOfficeDocument.ECreateOrUpdateStatus)
                {
                    switch ((WOfficeDocument.ECreateOrUpdateStatus)returnVal)
                    {
                        case WOfficeDocument.ECreateOrUpdateStatus.Added:
                        case WOfficeDocument.ECreateOrUpdateStatus.Updated:
                            if (NativeDocument.Saved)
                            {
                                NativeDocument.Saved = false;
                            }
                            customDocProperty = new WCustomDocumentProperty { AttributeID = wAttrID, PropertyName = sPropertyName, PropertyValue = objValue };
                            break;
                        case WOfficeDocument.ECreateOrUpdateStatus.NoChange:
                            customDocProperty = new WCustomDocumentProperty { AttributeID = wAttrID, PropertyName = sPropertyName, PropertyValue = objValue };
                            break;
                        case WOfficeDocument.ECreateOrUpdateStatus.Failed:
                            Log.Error("failed to add or update custom document property " + sPropertyName + " in document");
                            break;
                    }
                }
            }

            Log.TraceExit(customDocProperty?.PropertyName ?? "");
            return customDocProperty;
        }

        /// <summary>
        /// Converts an attribute value to the data type of its profile attribute. Null becomes
        /// false, 0, 0.0, a default DateTime (midnight on 1 January of year 1) or, for any other
        /// type, MISSING_TEXT. Any other value goes through Convert.ChangeType, so "12" with an int
        /// attribute gives 12, and a value that cannot be converted throws.
        /// </summary>
        private dynamic AttributeValue2CustomDocumentPropertyValue(WSProfileAttributeID wAttrID, object v)
        {
            var dataType = WProfileUtil.GetProfileAttributeDataType(wAttrID);

            if (null == v)
            {
                if (dataType == typeof(bool))
                {
                    v = false;
                }
                else if (dataType == typeof(int))
                {
                    v = 0;
                }
                else if (dataType == typeof(double))
                {
                    v = 0.00;
                }
                else if (dataType == typeof(DateTime))
                {
                    v = new DateTime();
                }
                else
                {
                    // can't save empty string, so set to a single under-line when it's not available.
                    v = MISSING_TEXT;
                }
            }
            else
            {
                v = Convert.ChangeType(v, dataType);
            }

            return v;
        }

        /// <summary>
        /// Builds the property name as firm ID, a dot and the enum member name, for example "ABC.X"
        /// for firm "ABC" and member X. A firm ID that is null, empty or whitespace gives an empty
        /// string after a warning, and callers treat that as no property.
        /// </summary>
        private string AttributeID2CustomDocumentPropertyName(WSProfileAttributeID wAttrID)
        {
            var defaultFirmID = GetFirmID();

            if (string.IsNullOrWhiteSpace(defaultFirmID))
            {
                Log.Warn("No firm ID is specified in the option file.");
                return String.Empty;
            }

            return String.Format("{0}.{1}", defaultFirmID, wAttrID);
        }

        /// <summary>
        /// Written when an attribute that is not a bool, int, double or DateTime has no value.
        /// </summary>
        private const string MISSING_TEXT = "_";
        /// <summary>
        /// Longest firm ID kept by GetFirmID; longer IDs are cut to this many characters.
        /// </summary>
        private const int MAXLEN_FIRM_ID = 15;
        /// <summary>
        /// COMException error code compared in AddOleObject and AddOleObjectAsIcon to decide
        /// whether to show the missing-converter message.
        /// </summary>
        private const int ERR_COMMAND_FAILED = -2146824090;
        /// <summary>
        /// Reads the "iwFirmID" option, removes every space, trims leading and trailing dots and
        /// keeps at most 15 characters. Example: " A B.C. " becomes "AB.C." and then "AB.C"; a
        /// 17-character ID keeps its first 15 characters. A missing option gives null. It is
        /// virtual, so a subclass can supply the ID in another way.
        /// </summary>
        protected virtual string GetFirmID()
        {
            string firmID = WOfficeUtil.GetCommonOptionValue("iwFirmID")?.Replace(" ", "")?.Trim('.');
            if (!string.IsNullOrEmpty(firmID) && firmID.Length > MAXLEN_FIRM_ID)
            {
                firmID = firmID.Substring(0, MAXLEN_FIRM_ID);
            }
            return firmID;
        }

        /// <summary>
        /// Returns false without touching the document when there is no firm ID; otherwise returns
        /// the result of RemoveDocumentProperty.
        /// </summary>
        public bool RemoveCustomDocumentProperty(WSProfileAttributeID wAttrID)
        {
            var sPropertyName = AttributeID2CustomDocumentPropertyName(wAttrID);

            return !string.IsNullOrEmpty(sPropertyName) && RemoveDocumentProperty(NativeDocument.CustomDocumentProperties, sPropertyName);
        }

        /// <summary>
        /// Refreshes only the firm-prefixed properties already in the document, using values from
        /// wDoc; it never adds properties. Returns false when wDoc is null or no such property
        /// exists. A Failed write makes the result false, while an exception for one property is
        /// published and skipped without changing the result. Afterwards the fields in the main
        /// text and in every header and footer type are updated so they show the new property
        /// values.
        /// </summary>
        public bool UpdateCustomDocumentProperties(IWDocument wDoc)
        {
            Log.TraceEnter();

            if (null == wDoc)
            {
                Log.TraceExit("not an daldaTia document");
                return false;
            }

            IWCustomDocumentProperty[] props = GetExistingCustomDocumentProperties();
            if (null == props || !props.Any())
            {
                Log.TraceExit("custom document property not found");
                return false;
            }

            bool bSucceeded = true;
            foreach (IWCustomDocumentProperty prop in props)
            {
                try
                {
                    var v = AttributeValue2CustomDocumentPropertyValue(prop.AttributeID, wDoc.GetAttributeValueByID(prop.AttributeID));

                    // The final argument true is passed here and in UpdatedaldaTiaFooterFields,
                    // but not in the add or insert paths.
                    var returnVal = CreateOrUpdateDocumentProperty(NativeDocument.CustomDocumentProperties, prop.PropertyName, v, true);
                    if (returnVal is WOfficeDocument.ECreateOrUpdateStatus)
                    {
                        switch ((WOfficeDocument.ECreateOrUpdateStatus)returnVal)
                        {
                            case WOfficeDocument.ECreateOrUpdateStatus.Updated:
                                Log.Debug(string.Format("updated custom document property {0} with value {1}", prop.PropertyName, v));
                                break;
                            case WOfficeDocument.ECreateOrUpdateStatus.Failed:
                                Log.Error(string.Format("failed to updat custom document property {0} with value {1}", prop.PropertyName, v));
                                bSucceeded = false;
                                break;
                        }
                    }
                }
                catch (Exception err)
                {
                    WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "UpdateCustomDocumentProperties - " + prop.PropertyName);
                }
            }

            // after updating customDocProperties, the fields need to be updated as well.
            try
            {
                Log.Debug("update fields in Word document");
                NativeDocument.Fields?.Update();
                // Updating NativeDocument.Fields does not reach header and footer fields, so each
                // section's three header and three footer ranges are updated one by one; a null
                // link in any chain skips only that update.
                foreach (Section o in NativeDocument.Sections)
                {
                    o.Headers?[WdHeaderFooterIndex.wdHeaderFooterPrimary]?.Range?.Fields?.Update();
                    o.Headers?[WdHeaderFooterIndex.wdHeaderFooterFirstPage]?.Range?.Fields?.Update();
                    o.Headers?[WdHeaderFooterIndex.wdHeaderFooterEvenPages]?.Range?.Fields?.Update();
                    o.Footers?[WdHeaderFooterIndex.wdHeaderFooterPrimary]?.Range?.Fields?.Update();
                    o.Footers?[WdHeaderFooterIndex.wdHeaderFooterFirstPage]?.Range?.Fields?.Update();
                    o.Footers?[WdHeaderFooterIndex.wdHeaderFooterEvenPages]?.Range?.Fields?.Update();
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "fields update");
            }

            Log.TraceExit($"{bSucceeded}");
            return bSucceeded;
        }

        /// <summary>
        /// Returns null when there is no firm ID or when ReadDocumentProperty finds no value for
        /// the prefixed name.
        /// </summary>
        public IWCustomDocumentProperty GetExistingCustomDocumentProperty(WSProfileAttributeID wAttrID)
        {
            var sPropertyName = AttributeID2CustomDocumentPropertyName(wAttrID);

            if (string.IsNullOrEmpty(sPropertyName)) return null;

            var v = ReadDocumentProperty(NativeDocument.CustomDocumentProperties, sPropertyName);
            if (null == v) return null;

            return new WCustomDocumentProperty { AttributeID = wAttrID, PropertyName = sPropertyName, PropertyValue = v };
        }

        /// <summary>
        /// True only when the list is non-null and has at least one entry; both the null result and
        /// an empty array give false.
        /// </summary>
        public bool CustomDocumentPropertyExists => this.GetExistingCustomDocumentProperties()?.Any() == true;

        /// <summary>
        /// Reads every custom property and keeps those whose name starts with the firm ID plus a
        /// dot, ignoring case. The rest of the name is mapped to a profile attribute, and names
        /// that do not map are skipped. Example: firm "ABC" and property "abc.X" give key "X".
        /// Returns null when there is no firm ID or no custom property at all, and an empty array
        /// when properties exist but none match.
        /// </summary>
        public IWCustomDocumentProperty[] GetExistingCustomDocumentProperties()
        {
            var defaultFirmID = GetFirmID();
            if (string.IsNullOrEmpty(defaultFirmID))
            {
                Log.Warn("No firm ID is specified in the option file.");
                return null;
            }

            Tuple<string, object>[] existCDP = this.ReadDocumentProperties(NativeDocument.CustomDocumentProperties);
            if (null == existCDP || !existCDP.Any()) return null;

            List<IWCustomDocumentProperty> existProps = new List<IWCustomDocumentProperty>();

            // The dot is added before matching so firm "ABC" does not match a property named
            // "ABCD.X".
            defaultFirmID += ".";
            foreach (Tuple<string, object> kv in existCDP)
            {
                if (kv.Item1.StartsWith(defaultFirmID, StringComparison.InvariantCultureIgnoreCase))
                {
                    var k = kv.Item1.Remove(0, defaultFirmID.Length);
                    var attrID = WProfileUtil.GetProfileAttributeValueByName(k);
                    if (attrID != null)
                    {
                        existProps.Add(new WCustomDocumentProperty { AttributeID = (WSProfileAttributeID)attrID, PropertyName = kv.Item1, PropertyValue = kv.Item2 });
                    }
                }
            }

            return existProps.ToArray();
        }

        /// <summary>
        /// Writes the attribute's property first and returns null without touching the footer if
        /// that fails. It then prepares the window, enters footer editing through EditFooter,
        /// replaces any selected text and adds a DOCPROPERTY field naming the property at the
        /// cursor. It does not leave footer view afterwards. An exception gives null even though
        /// the property may already have been written.
        /// </summary>
        public IWCustomDocumentProperty InsertCustomDocumentPropertyInFooter(WSProfileAttributeID wAttrID, IWDocument wDoc)
        {
            Log.TraceEnter();

            IWCustomDocumentProperty newCustomDocProperty = AddOrUpdateCustomDocumentProperty(wAttrID, wDoc);

            if (null == newCustomDocProperty)
            {
                Log.TraceExit();
                return null;
            }

            try
            {
                Log.Debug(string.Format("insert custom document property in document footer - {0}, {1}, {2}", newCustomDocProperty.PropertyName, newCustomDocProperty.PropertyValue, newCustomDocProperty.AttributeID));

                if (!PrepareFooterInsertion())
                {
                    Log.TraceExit();
                    return null;
                }

                EditFooter();

                Selection sel = NativeApplication.Selection;
                // The field is added only when there is a selection with sections; otherwise the
                // property description is still returned without a field.
                if (sel != null && sel.Sections != null)
                {
                    if (sel.Start != sel.End) sel.Delete();

                    Field iField = sel.Fields.Add(sel.Range, WdFieldType.wdFieldDocProperty, newCustomDocProperty.PropertyName, true);
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "InsertCustomDocumentPropertyInFooter");
                newCustomDocProperty = null;
            }

            return newCustomDocProperty;
        }

        /// <summary>
        /// Returns an empty string when the Office application reports no open file. With
        /// nativeName true it returns FullName. Otherwise, for a document with no path or whose
        /// file does not exist, it builds a name from the first paragraph, falling back to a
        /// trimmed form of FullName and finally to "Doc". Exceptions are published and the name
        /// built so far is returned.
        /// </summary>
        public override string GetFullName(bool nativeName)
        {
            Log.TraceEnter();
            string fileName = string.Empty;

            if (this.OfficeApplication.GetFileCount(true) == 0)
            {
                return string.Empty;
            }

            try
            {
                fileName = NativeDocument.FullName;

                if (!nativeName)
                {
                    if (String.IsNullOrEmpty(NativeDocument.Path) || fileName.FileExists() == FileUtil.FileExistResult.fileNotExisted)
                    {
                        string temp = SysWorkFolder.DocumentRoot;

                        if (NativeDocument.Paragraphs.Count > 0)
                        {
                            Paragraph firstPara = NativeDocument.Paragraphs[1];
                            if (firstPara != null)
                            {
                                Range rang = firstPara.Range;
                                if (rang != null)
                                {
                                    string sTextContent = string.Empty;
                                    try
                                    {
                                        // Keeps the leading run of letters, digits, spaces,
                                        // brackets, braces and apostrophes, limited to 220
                                        // characters minus the length of the document root.
                                        // Example: "Meeting notes: Q3" stops at ':' and gives
                                        // "Meeting notes". When the root path is 220 characters or
                                        // longer, nothing is kept.
                                        sTextContent = rang.Text.Trim();

                                        int i = 0;
                                        for (i = 0; i < sTextContent.Length && i < (220 - temp.Length); i++)
                                        {
                                            if (sTextContent[i] != ' ' && sTextContent[i] != '(' && sTextContent[i] != ')' && sTextContent[i] != '[' && sTextContent[i] != ']'
                                                && sTextContent[i] != '{' && sTextContent[i] != '}' && sTextContent[i] != '\'' && !char.IsLetterOrDigit(sTextContent, i))
                                            {
                                                break;
                                            }
                                        }

                                        sTextContent = sTextContent.Substring(0, i).Trim();
                                    }
                                    catch { }

                                    if (String.IsNullOrEmpty(sTextContent))
                                    {
                                        // Fallback when the first paragraph gives nothing. The
                                        // scan stops at the first non-space character that is not
                                        // a letter. If the character at index 3 is a letter, the
                                        // first three characters are kept, and the text from the
                                        // stop point is appended. Example: "Document1" keeps
                                        // "Doc", stops at '1' and gives "Doc1"; "Document" gives
                                        // "Doc". Any exception gives the full FullName.
                                        int nNativeNameLen = fileName.Length;
                                        try
                                        {
                                            int i = 0;
                                            for (i = 0; i < nNativeNameLen; i++)
                                            {
                                                if (fileName[i] != ' ')
                                                {
                                                    if (!char.IsLetter(fileName, i))
                                                    {
                                                        break;
                                                    }

                                                    if (i == 3)
                                                    {
                                                        // match the leading three letters and any leading spaces in front of the 4th letter.
                                                        sTextContent = fileName.Substring(0, i);
                                                    }
                                                }
                                            }
                                            sTextContent += fileName.Substring(i, (nNativeNameLen - i));
                                        }
                                        catch
                                        {
                                            sTextContent = fileName;
                                        }
                                    }

                                    fileName = sTextContent;
                                }

                                // The first paragraph reference is released once its text has been
                                // read.
                                firstPara.ComRelease();
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = "Doc";
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.APPLICATION, err, string.Empty);
            }

            Log.TraceExit("return : " + fileName);
            return fileName;
        }

        /// <summary>
        /// Reads the properties through the document's CustomXMLParts using the helper of the same
        /// name that takes the parts collection.
        /// </summary>
        public override string GetWMailFileProperties(string matchingEmail)
        {
            //if o == null or no context object is associated with this document, return empty string.
            return NativeDocument == null ? string.Empty : GetWMailFileProperties(NativeDocument.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// Same null rule as GetWMailFileProperties, but calls the removal helper on the document's
        /// CustomXMLParts.
        /// </summary>
        public override string RemoveWMailFileProperties(string matchingEmail)
        {
            //if o == null or no context object is associated with this document, return empty string.
            return NativeDocument == null ? string.Empty : RemoveWMailFileProperties(NativeDocument.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// A non-null Container means another application's container holds the document. Any
        /// exception while reading it gives false.
        /// </summary>
        public override bool IsOperatingInsideOtherContainer()
        {
            try
            {
                object containerObj = NativeDocument.Container;
                if (containerObj != null)
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// The setter writes and logs only when the value actually changes, so setting the current
        /// value does nothing.
        /// </summary>
        public override bool Saved
        {
            get => NativeDocument.Saved;

            set
            {
                if (NativeDocument.Saved != value)
                {
                    Log.Debug(string.Format("Saved: filename : {0}, pre-set saved : {1}, saved flag = {2}.", NativeDocument.FullName, NativeDocument.Saved, value));
                    NativeDocument.Saved = value;
                }
                return;
            }
        }

        public override bool IsReadOnly => this.NativeDocument.ReadOnly;

        public override void Activate() => this.NativeDocument.Activate();

        /// <summary>
        /// Returns false when there is no document, or when a hidden file was to be closed but the
        /// document's window is visible. The SaveChanges argument is the opposite of
        /// closeHiddenFile: visible files are saved as they close and hidden ones are closed
        /// without saving. The cast to _Document selects the Close method rather than the event
        /// that has the same name.
        /// </summary>
        public override bool Close(bool closeHiddenFile)
        {
            try
            {
                if (NativeDocument == null) return false;

                if (closeHiddenFile && this.IsVisible) return false;

                object bClosingVisibleFile = !closeHiddenFile;
                ((_Document)NativeDocument).Close(ref bClosingVisibleFile, Type.Missing, Type.Missing);
                return true;
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "Close");
            }

            return false;
        }

        /// <summary>
        /// Reports the Visible flag of the document's active window and releases that window
        /// reference; no window, or any exception, gives false.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                try
                {
                    Window win = this.NativeDocument.ActiveWindow;
                    if (null == win) return false;

                    var visible = win.Visible;
                    win.ComRelease();
                    return visible;
                }
                catch { }

                return false;
            }
        }

        /// <summary>
        /// Delegates to IsInProtectedViewMode, which asks the Office application whether this
        /// document's full name is protected.
        /// </summary>
        public bool IsProtected()
        {
            return this.IsInProtectedViewMode;
        }

        /// <summary>
        /// True only for the Word 2003, 2007 and 2010 compatibility modes; any other mode gives
        /// false.
        /// </summary>
        public override bool IsCompatibilityMode
        {
            get
            {

                WdCompatibilityMode mode = (WdCompatibilityMode)NativeDocument.CompatibilityMode;

                switch (mode)
                {
                    case WdCompatibilityMode.wdWord2003:
                    case WdCompatibilityMode.wdWord2007:
                    case WdCompatibilityMode.wdWord2010:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Legacy links come from the link manager's query for the opened Word file.
        /// </summary>
        protected override string GetLegacyLinksFromOpenedFile(WOLELinkManager linkManager)
        {
            return linkManager.GetLinksFromOpenedWordFile();
        }

        /// <summary>
        /// Scans shapes, inline shapes and fields in that order. Each native object is wrapped by
        /// the factory, which gives null for objects that are not links. Matches are added to the
        /// collection by LinkId, and an entry whose type is still UNKNOWN gets its type from the
        /// stored link map and the legacy links. Each native object is released after it is
        /// handled; a failure on one object is published and the scan goes on, and an outer failure
        /// returns the links gathered so far.
        /// </summary>
        public override IWOleLink[] ExtractOleLinksFromDocument(IWDocument wdoc)
        {
            IWOleLinks links = WOleLinks.CreateInstance();
            try
            {
                IWOleLinkMap map = ExtractLinkMapFromDocument();

                var legacyLinks = this.GetLegacyLinks(wdoc);

                // shapes are containers of styled content such as textbox, and ole objects
                foreach (Shape shape in this.NativeDocument.Shapes)
                {
                    try
                    {
                        WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(shape);
                        if (null != newLink)
                        {
                            IWOleLink wlink = links.AddLinkInstance(newLink.LinkId);
                            if (wlink.LinkType == EnumOleLinkType.UNKNOWN)
                            {
                                SetOleLinkType(wdoc, wlink, map, legacyLinks);
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "scan shapes");
                    }

                    shape.ComRelease();
                }

                foreach (InlineShape inlineShape in this.NativeDocument.InlineShapes)
                {
                    try
                    {
                        WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(inlineShape);
                        if (null != newLink)
                        {
                            IWOleLink wlink = links.AddLinkInstance(newLink.LinkId);
                            if (wlink.LinkType == EnumOleLinkType.UNKNOWN)
                            {
                                SetOleLinkType(wdoc, wlink, map, legacyLinks);
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "scan inline shapes");
                    }

                    inlineShape.ComRelease();
                }

                foreach (Field pzField in this.NativeDocument.Fields)
                {
                    try
                    {
                        WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(pzField);
                        if (null != newLink)
                        {
                            IWOleLink wlink = links.AddLinkInstance(newLink.LinkId);
                            if (wlink.LinkType == EnumOleLinkType.UNKNOWN)
                            {
                                SetOleLinkType(wdoc, wlink, map, legacyLinks);
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "scan fields");
                    }

                    pzField.ComRelease();
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "");
            }

            return links.ToArray();
        }

        /// <summary>
        /// The link map is stored as a multi-part custom property named "daldaTiaOleLinkMap" and
        /// parsed back from there.
        /// </summary>
        public override IWOleLinkMap ExtractLinkMapFromDocument() => WOleLinkMap.Parse(this.ReadMultiPartDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaOleLinkMap"));

        /// <summary>
        /// Rejects a null map, stores its JSON form in the multi-part property, marks the map saved
        /// and marks the document unsaved so the new map is saved with the document.
        /// </summary>
        public override void WriteLinkMapToDocument(IWOleLinkMap map)
        {
            if (null == map) throw new ArgumentNullException(nameof(map));

            this.WriteMultiPartDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaOleLinkMap", map.ToJsonString());
            map.Saved = true;
            if (this.NativeDocument.Saved)
                this.NativeDocument.Saved = false;
        }

        /// <summary>
        /// The two checks are exclusive: displayAsIcon picks the icon insert, otherwise a normal
        /// linked object is inserted, and the result of that one insert is returned.
        /// </summary>
        public override bool AddOleLink(IWDocument wLinkSourceFile, bool displayAsIcon)
        {
            if (!displayAsIcon)
            {
                if (!AddOleObject(wLinkSourceFile, null, null))
                {
                    return false;
                }
            }
            if (displayAsIcon)
            {
                if (!AddOleObjectAsIcon(wLinkSourceFile, null, null))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same as AddOleLink, but the source is given as a file path instead of a document object.
        /// </summary>
        public override bool AddLocalLink(string linkSourceFile, bool displayAsIcon)
        {
            if (!displayAsIcon)
            {
                if (!AddOleObject(null, linkSourceFile, null))
                {
                    return false;
                }
            }
            if (displayAsIcon)
            {
                if (!AddOleObjectAsIcon(null, linkSourceFile, null))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Needs either a source document or a file name; a given file name is used ahead of the
        /// document's FilePath. Without a target collection it inserts at the active window's
        /// selection. The source file must exist. The object is inserted linked to the file and not
        /// as an icon, and true is returned. When a COMException carries ERR_COMMAND_FAILED, the
        /// missing-converter message is shown: as a detailed error box when ConfirmConversions is
        /// off, or as a plain warning when it is on. Any other COMException gives false with no
        /// message.
        /// </summary>
        private bool AddOleObject(IWDocument wSourceDoc, string sourceFileName, InlineShapes shapes)
        {
            if (null == wSourceDoc && String.IsNullOrEmpty(sourceFileName))
                return false;

            if (null == shapes)
                shapes = this.NativeDocument.ActiveWindow.Selection.InlineShapes;

            if (null == shapes)
            {
                Log.Warn("Unable to get the selected inlineShapes to add ole object.");
                return false;
            }

            if (String.IsNullOrEmpty(sourceFileName))
            {
                sourceFileName = wSourceDoc.FilePath;
            }

            if (String.IsNullOrEmpty(sourceFileName) || sourceFileName.FileExists() != FileUtil.FileExistResult.fileExisted)
            {
                Log.Info("Unable to add link to " + sourceFileName + ", file can't be found.");
                return false;
            }

            try
            {
                Log.Debug("AddOLEObject '" + sourceFileName + "' to file '" + this.FullName + "' as link.");

                shapes.AddOLEObject(Type.Missing, sourceFileName, true, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                Log.Debug("AddOLEObject '" + sourceFileName + "' as link succeeded.");
                return true;
            }
            catch (COMException cErr)
            {
                if (cErr.ErrorCode == ERR_COMMAND_FAILED)
                {
                    // don't suppress this exception. inform user that there's no valid ole link converter
                    if (!NativeApplication.Options.ConfirmConversions)
                    {
                        WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, cErr, string.Empty);
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(Properties.LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r\\n", Environment.NewLine), cErr, this.ToString(), cErr.GetCompleteStackTrace());
                        }
                    }
                    else
                    {
                        iwMessageBox.Show(Properties.LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r\\n", Environment.NewLine), Properties.LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(Properties.LocalizableResources.ERROR_INSERTLINK, err, this.ToString(), err.GetCompleteStackTrace());
                }
            }
            return false;
        }

        /// <summary>
        /// Same checks and error handling as AddOleObject. Here the icon file, icon index and label
        /// come from GetIconLabel, the object is inserted as a linked icon, and the returned inline
        /// shape is released.
        /// </summary>
        private bool AddOleObjectAsIcon(IWDocument wSourceDoc, string sourceFileName, InlineShapes shapes)
        {
            if (null == wSourceDoc && String.IsNullOrEmpty(sourceFileName))
                return false;

            // Unlike AddOleObject, the source path is resolved before the target collection is
            // chosen; the outcome is the same.
            if (string.IsNullOrEmpty(sourceFileName))
            {
                sourceFileName = wSourceDoc.FilePath;
            }
            if (null == shapes)
                shapes = this.NativeDocument.ActiveWindow.Selection.InlineShapes;

            if (null == shapes)
            {
                Log.Warn("Unable to get the selected inlineShapes to add ole object.");
                return false;
            }

            if (String.IsNullOrEmpty(sourceFileName) || sourceFileName.FileExists() != FileUtil.FileExistResult.fileExisted)
            {
                Log.Warn("Unable to add link to " + sourceFileName + ", file can't be found.");
                return false;
            }

            try
            {
                Log.Debug("AddOLEObject '" + sourceFileName + "' to word file " + this.FullName + " as icon.");

                string sIconLabel = GetIconLabel(wSourceDoc, sourceFileName, out string iconPath, out int iconIndex);
                InlineShape inlineShape = shapes.AddOLEObject(Type.Missing, sourceFileName, true, true, iconPath, iconIndex, sIconLabel, Type.Missing);

                Log.Debug("AddOLEObject '" + sourceFileName + "' as icon succeeded.");

                inlineShape.ComRelease();
                return true;
            }
            catch (COMException cErr)
            {
                // Same error-code split as in AddOleObject: ConfirmConversions decides between a
                // detailed error box and a plain warning.
                if (cErr.ErrorCode == ERR_COMMAND_FAILED)
                {
                    // don't suppress this exception. inform user that there's no valid ole link converter
                    if (!NativeApplication.Options.ConfirmConversions)
                    {
                        WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, cErr, string.Empty);
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(Properties.LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r\\n", Environment.NewLine), cErr, this.ToString(), cErr.GetCompleteStackTrace());
                        }
                    }
                    else
                    {
                        iwMessageBox.Show(Properties.LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r\\n", Environment.NewLine), Properties.LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(Properties.LocalizableResources.ERROR_INSERTLINK, err, this.ToString(), err.GetCompleteStackTrace());
                }
            }
            return false;
        }

        /// <summary>
        /// GetNeedUpdatedLinkSourcePath decides which path the link should point to; an empty
        /// result means there is nothing to change, and the method returns false without touching
        /// the document.
        /// </summary>
        public override bool UpdateOrChangeLinkSource(IWOleLink oleLink, string linkId, IWDocument newLinkSourceFile, string newLinkSourcePath, out string newLinkId)
        {
            newLinkId = string.Empty;
            var updatedlinkSourceFileName = GetNeedUpdatedLinkSourcePath(oleLink, newLinkSourceFile, newLinkSourcePath);
            if (string.IsNullOrEmpty(updatedlinkSourceFileName))
            {
                return false;
            }

            bool changed = ChangeLinkSource(oleLink, linkId, newLinkSourceFile, updatedlinkSourceFileName, out newLinkId);
            Log.Debug(string.Format("link source {0} changed to {1}, and updated is {2}.", oleLink?.SourceFullName, updatedlinkSourceFileName, changed));
            return changed;
        }

        /// <summary>
        /// Requires the old link to have at least one instance and a non-empty new path. It relinks
        /// matching shapes, then inline shapes, then LINK fields; each step may set changed and
        /// newLinkId through ref. Errors are shown to the user. Whatever the outcome, the hidden
        /// Word copy of the new source is closed afterwards.
        /// </summary>
        private bool ChangeLinkSource(IWOleLink oldLink, string oldLinkId, IWDocument newLinkSourceFile, string newLinkPath, out string newLinkId)
        {
            bool changed = false;
            newLinkId = string.Empty;
            if (null == oldLink?.LinkInstances) return false;

            if (!oldLink.LinkInstances.Any()) return false;

            if (string.IsNullOrEmpty(newLinkPath)) return false;

            try
            {
                this.UpdateShapes(oldLink, oldLinkId, newLinkPath, ref newLinkId, ref changed);
                this.UpdateInlineShapes(oldLink, oldLinkId, newLinkSourceFile, newLinkPath, ref newLinkId, ref changed);
                this.UpdateFields(oldLink, oldLinkId, newLinkSourceFile, ref newLinkId, ref changed);
            }
            catch (COMException cErr)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, cErr, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(Properties.LocalizableResources.ERROR_CHANGE_LINKSOURCE, oldLink.SourceFullName), cErr, ToString(), cErr.GetCompleteStackTrace());
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(Properties.LocalizableResources.ERROR_CHANGE_LINKSOURCE, oldLink.SourceFullName), err, ToString(), err.GetCompleteStackTrace());
                }
            }

            //close the hidden word.
            if (null != newLinkSourceFile)
            {
                WOleLinkDocument.CloseHiddenWordFile(newLinkSourceFile.FilePath);
            }

            return changed;
        }

        /// <summary>
        /// Matches are collected first and non-matching shapes released, so the shape collection is
        /// not changed while it is being enumerated. Each match is relinked from the old source to
        /// the new path. When a specific oldLinkId was given, newLinkId becomes the id of the last
        /// processed link; otherwise it stays empty.
        /// </summary>
        private void UpdateShapes(IWOleLink oldLink, string oldLinkId, string newLinkPath, ref string newLinkId, ref bool changed)
        {
            Stack<WWordOleLink> candidates = new Stack<WWordOleLink>();

            foreach (Shape shape in this.NativeDocument.Shapes)
            {
                WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(shape);
                if (null != newLink && WOleLinkDocument.FoundMatchedLink(oldLink, oldLinkId, newLink.LinkId))
                {
                    candidates.Push(newLink);
                }
                else
                {
                    shape.ComRelease();
                }
            }

            while (candidates.Any())
            {
                WWordOleLink inlineShapeLink = candidates.Pop();
                inlineShapeLink.Update(oldLink.SourceFullName, newLinkPath);
                newLinkId = !string.IsNullOrEmpty(oldLinkId) ? inlineShapeLink.LinkId : string.Empty;
                changed = true;
                inlineShapeLink.DisposeNativeObject();
            }
        }

        /// <summary>
        /// Inline shapes are deleted and inserted again instead of being relinked in place. For
        /// each match, its range and DisplayAsIcon flag are recorded before deletion; if the flag
        /// cannot be read, the shape is treated as not an icon. Each range then gets a new object
        /// in the same display form. When inserting the new source fails, the old source is
        /// inserted again so the object is not lost. newLinkId is set to the new path when a
        /// specific oldLinkId was given.
        /// </summary>
        private void UpdateInlineShapes(IWOleLink oldLink, string oldLinkId, IWDocument newLinkSourceFile, string newLinkPath, ref string newLinkId, ref bool changed)
        {
            Stack<InlineShape> candidates = new Stack<InlineShape>();

            foreach (InlineShape inlineShape in this.NativeDocument.InlineShapes)
            {
                WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(inlineShape);
                if (null != newLink && WOleLinkDocument.FoundMatchedLink(oldLink, oldLinkId, newLink.LinkId))
                {
                    candidates.Push(inlineShape);
                }
                else
                {
                    inlineShape.ComRelease();
                }
            }

            List<Range> ranges = new List<Range>();
            List<bool> isIcons = new List<bool>();
            while (candidates.Any())
            {
                InlineShape inlineShape = candidates.Pop();
                var isIcon = false;
                try
                {
                    isIcon = inlineShape.OLEFormat.DisplayAsIcon;
                }
                catch { }

                ranges.Add(inlineShape.Range);
                isIcons.Add(isIcon);
                inlineShape.Delete();

                inlineShape.ComRelease();
            }

            int nCount = ranges.Count;
            if (nCount > 0)
            {
                var index = 0;
                for (int i = 0; i < nCount; i++)
                {
                    var inlineShapeRange = ranges[i];
                    if (isIcons.Count > index && !isIcons[index++])
                    {
                        if (this.AddOleObject(newLinkSourceFile, newLinkPath, inlineShapeRange.InlineShapes))
                        {
                            changed = true;
                            newLinkId = !string.IsNullOrEmpty(oldLinkId) ? newLinkPath : string.Empty;
                        }
                        else
                        {
                            this.AddOleObject(null, oldLink.SourceFullName, inlineShapeRange.InlineShapes);
                        }
                    }
                    else
                    {
                        if (this.AddOleObjectAsIcon(newLinkSourceFile, newLinkPath, inlineShapeRange.InlineShapes))
                        {
                            changed = true;
                            newLinkId = !string.IsNullOrEmpty(oldLinkId) ? newLinkPath : string.Empty;
                        }
                        else
                        {
                            this.AddOleObjectAsIcon(null, oldLink.SourceFullName, inlineShapeRange.InlineShapes);
                        }
                    }

                    inlineShapeRange.ComRelease();
                }
            }
        }

        /// <summary>
        /// Relinks matching fields from the old source to the new source document's path. If a
        /// relink throws and the old local file is in use, a warning may be shown and the remaining
        /// candidates are skipped. Any other failure is rethrown to ChangeLinkSource's handlers.
        /// </summary>
        private void UpdateFields(IWOleLink oldLink, string oldLinkId, IWDocument newLinkSourceFile, ref string newLinkId, ref bool changed)
        {
            Stack<WWordOleLink> candidates = new Stack<WWordOleLink>();

            // older versions of WD tend to use LINK fields for OLE objects. make sure we cover those as well
            foreach (Field pzField in this.NativeDocument.Fields)
            {
                WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(pzField);
                if (null != newLink && WOleLinkDocument.FoundMatchedLink(oldLink, oldLinkId, newLink.LinkId))
                {
                    candidates.Push(newLink);
                }
                else
                {
                    pzField.ComRelease();
                }
            }

            while (candidates.Any())
            {
                WWordOleLink newLink = candidates.Pop();
                string oldLocalFile = newLink.SourceFullName;
                try
                {
                    newLink.Update(oldLink.SourceFullName, newLinkSourceFile.FilePath);
                }
                catch (Exception)
                {
                    Log.Debug("Cannot update link source " + oldLocalFile + ", due to it's currently in use. ");

                    if (FileUtil.IsInUse(oldLocalFile))
                    {
                        //only display this message when the file is in use.
                        CannotUpdateLinkWarning(oldLink, oldLocalFile);
                        break;
                    }
                    else
                    {
                        throw;
                    }
                }

                newLinkId = !string.IsNullOrEmpty(oldLinkId) ? newLink.LinkId : string.Empty;
                changed = true;
                newLink.DisposeNativeObject();
            }
        }

        /// <summary>
        /// The message box appears only when the link state is neither normal nor FILE_UNCHANGED;
        /// the debug line is written in every case.
        /// </summary>
        private static void CannotUpdateLinkWarning(IWOleLink oldLink, string sNewLinkSourceFileName)
        {
            if (!oldLink.LinkState.IsNormal && oldLink.LinkState.Value != EnumOleLinkState.FILE_UNCHANGED)
            {
                //Unknown is give if the target in word does not exist
                using (new EnableThemingInScope(true))
                {
                    iwMessageBox.Show(string.Format(Properties.LocalizableResources.IDS_WD_UPDATE_LINK_FAILED_FILEINUSE, sNewLinkSourceFileName), Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            Log.Debug("Cannot update link source " + sNewLinkSourceFileName + ", due to it's currently in use. ");
        }

        /// <summary>
        /// Returns false when the link has no instances. Shapes, inline shapes and fields are
        /// handled in three passes that share one stack; BreakLinks empties it after each pass.
        /// Returns true when at least one link was broken; errors outside BreakLinks are shown to
        /// the user.
        /// </summary>
        public override bool BreakOleLink(IWOleLink oleLink, string linkId)
        {
            //when the link sources were not decompressed and the file document was open, the link source will return empty.
            if (null == oleLink?.LinkInstances || !oleLink.LinkInstances.Any())
            {
                return false;
            }

            bool breaked = false;
            try
            {
                var candidates = new Stack<WWordOleLink>();

                foreach (Shape shape in this.NativeDocument.Shapes)
                {
                    WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(shape);
                    if (null != newLink && WOleLinkDocument.FoundMatchedLink(oleLink, linkId, newLink.LinkId))
                    {
                        candidates.Push(newLink);
                    }
                    else
                    {
                        shape.ComRelease();
                    }
                }

                if (this.BreakLinks(candidates))
                {
                    breaked = true;
                }

                foreach (InlineShape inlineShape in this.NativeDocument.InlineShapes)
                {
                    WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(inlineShape);
                    if (null != newLink && WOleLinkDocument.FoundMatchedLink(oleLink, linkId, newLink.LinkId))
                    {
                        candidates.Push(newLink);
                    }
                    else
                    {
                        inlineShape.ComRelease();
                    }
                }

                if (this.BreakLinks(candidates))
                {
                    breaked = true;
                }

                foreach (Field pzField in this.NativeDocument.Fields)
                {
                    WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(pzField);
                    if (null != newLink && WOleLinkDocument.FoundMatchedLink(oleLink, linkId, newLink.LinkId))
                    {
                        candidates.Push(newLink);
                    }
                    else
                    {
                        pzField.ComRelease();
                    }
                }

                if (this.BreakLinks(candidates))
                {
                    breaked = true;
                }
            }
            catch (COMException cErr)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, cErr, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(Properties.LocalizableResources.ERROR_BREAK_LINKSOURCE, cErr, this.ToString(), cErr.GetCompleteStackTrace());
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(Properties.LocalizableResources.ERROR_BREAK_LINKSOURCE, err, this.ToString(), err.GetCompleteStackTrace());
                }
            }

            return breaked;
        }

        /// <summary>
        /// Pops every candidate, breaks it and disposes its native object whether or not the break
        /// worked. Each failure is shown to the user, and the result is true when at least one
        /// break succeeded.
        /// </summary>
        private bool BreakLinks(Stack<WWordOleLink> candidates)
        {
            bool ok = false;
            while (candidates.Any())
            {
                WWordOleLink link = candidates.Pop();
                try
                {
                    link.Break();
                    ok = true;
                }
                catch (Exception err)
                {
                    WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "BreakOleLink");
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(Properties.LocalizableResources.ERROR_BREAK_LINKSOURCE, err, this.ToString(), err.GetCompleteStackTrace());
                    }
                }

                link.DisposeNativeObject();
            }

            return ok;
        }

        /// <summary>
        /// Returns false for a null link. A missing linkId defaults to the link's SourceFullName.
        /// Shapes, then inline shapes, then fields are searched for the first object whose LinkId
        /// matches, ignoring case. When one is found it is selected and disposed and true is
        /// returned, even if the selection itself failed and was reported. No match, or an error
        /// during the search, gives false.
        /// </summary>
        public override bool SelOleLinkObject(IWOleLink oleLink, string linkId)
        {
            if (null == oleLink)
            {
                return false;
            }

            try
            {
                // select ole object candidate in shapes
                if (string.IsNullOrEmpty(linkId))
                {
                    linkId = oleLink.SourceFullName;
                }

                WWordOleLink clonedLink = null;

                foreach (Shape shape in this.NativeDocument.Shapes)
                {
                    WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(shape);
                    if (null != newLink && newLink.LinkId.Equals(linkId, StringComparison.OrdinalIgnoreCase))
                    {
                        clonedLink = newLink;
                        break;
                    }
                    else
                    {
                        shape.ComRelease();
                    }
                }

                if (null == clonedLink)
                {
                    foreach (InlineShape inlineShape in this.NativeDocument.InlineShapes)
                    {
                        WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(inlineShape);
                        if (null != newLink && newLink.LinkId.Equals(linkId, StringComparison.OrdinalIgnoreCase))
                        {
                            clonedLink = newLink;
                            break;
                        }
                        else
                        {
                            inlineShape.ComRelease();
                        }
                    }
                }

                if (null == clonedLink)
                {
                    foreach (Field pzField in this.NativeDocument.Fields)
                    {
                        WWordOleLink newLink = WWordOleLinkFactory.CreateInstance(pzField);
                        if (null != newLink && newLink.LinkId.Equals(linkId, StringComparison.OrdinalIgnoreCase))
                        {
                            clonedLink = newLink;
                            break;
                        }
                        else
                        {
                            pzField.ComRelease();
                        }
                    }
                }

                if (null != clonedLink)
                {
                    try
                    {
                        clonedLink.Select();
                    }
                    catch (Exception err)
                    {
                        WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, "SelOleLinkObject");
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(Properties.LocalizableResources.IDS_SELECT_OLE_SOURCE, err, this.ToString(), err.GetCompleteStackTrace());
                        }
                    }

                    clonedLink.DisposeNativeObject();

                    return true;
                }
            }
            catch (COMException cErr)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, cErr, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(Properties.LocalizableResources.ERROR_SELECT_OLE_SOURCE, cErr, this.ToString(), cErr.GetCompleteStackTrace());
                }
            }
            catch (Exception err)
            {
                WProdCloudLog.PublishException(ExceptionType.SUPPRESSED, err, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(Properties.LocalizableResources.ERROR_SELECT_OLE_SOURCE, err, this.ToString(), err.GetCompleteStackTrace());
                }
            }

            return false;
        }

        /// <summary>
        /// Asks the Office application whether this document's full name is currently open in
        /// protected view.
        /// </summary>
        protected override bool IsInProtectedViewMode => this.OfficeApplication.IsFileProtected(this.FullName);

        /// <summary>
        /// Explicit interface member returning the folder path reported by Word for the document.
        /// </summary>
        string IWWordDocument.Path => this.NativeDocument.Path;

        /// <summary>
        /// Explicit interface member returning Word's SaveFormat value for the document unchanged.
        /// </summary>
        int IWWordDocument.SaveFormat => this.NativeDocument.SaveFormat;
    }
}
