/*
 * Adapts an Excel workbook and its application, reached through COM interop, to the shared
 * document interface used for OLE link management. A wrapper is built by one of the two static
 * factories; it then answers state queries (name, visibility, protection, saved state, embedding)
 * by reading the workbook and application, and most of those reads catch and log their own
 * failures. Link work (insert, list, change, break, select) walks the workbook's link sources in
 * two passes, Excel links first and OLE links second, and matches them against an IWOleLink. The
 * link map is kept as JSON in a multi-part custom document property. Every COM object fetched
 * along the way is handed to ComUtil.ComRelease, and the workbook itself is released on dispose
 * only for wrappers made by CreateComReleaseInstance.
 */
extern alias vsole;
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using Com.daldaTia.iwCommandUtilities;

using daldaTia.IWInterfaces;

using daldaTia.iwObjects;
using daldaTia.Utilities;
using iM = daldaTia.Common.Properties.LocalizableResources;

using vsole::Microsoft.VisualStudio.OLE.Interop;

using Excel = Microsoft.Office.Interop.Excel;
using WOptionsManager = daldaTia.iwObjects.WOptionsManager;

namespace daldaTia.Work.Integration.Objects
{
    /// Changed class to public from sealed to enable simple inheritance for wdextw in Multi document save support
    public class WExcelDocument : WOleLinkDocument, IWExcelDocument
    {
        /// <summary>
        /// GetFullName compares a COMException's ErrorCode with this value and, on a match, returns
        /// quietly without publishing the error.
        /// </summary>
        const int RPC_E_SERVERCALL_RETRYLATER = -2147417846; // Call was rejected by callee.

        /// <summary>
        /// Lazily created wrapper around NativeApplication, built once by the OfficeApplication
        /// getter and reused afterwards.
        /// </summary>
        IWOfficeApplication _wOfficeApplication;

        /// <summary>
        /// The wrapped workbook; Dispose sets it to null after releasing it, so later calls that
        /// read it will fail.
        /// </summary>
        protected Excel.Workbook NativeDocument { get; set; }

        /// <summary>
        /// Application owning the workbook, either passed in or taken from the workbook in the
        /// constructor.
        /// </summary>
        protected Excel.Application NativeApplication { get; set; }

        /// <summary>
        /// When no application is passed, it falls back to the workbook's own Application; if both
        /// are null, NativeApplication stays null.
        /// </summary>
        protected WExcelDocument(Excel.Workbook o, Excel.Application app)
        {
            NativeDocument = o;
            NativeApplication = app;

            if (NativeApplication == null)
            {
                NativeApplication = (o != null) ? o.Application : null;
            }
        }

        /// <summary>
        /// Returns null for a null workbook; the wrapper it returns does not release the COM
        /// workbook on dispose.
        /// </summary>
        public static IWExcelDocument CreateInstance(Excel.Workbook o, Excel.Application app)
        {
            return (o != null) ? new WExcelDocument(o, app) : null;
        }

        /// <summary>
        /// Unlike CreateInstance, the wrapper built here owns the workbook:
        /// ReleaseComObjectOnDispose makes Dispose release it, and OnCreateComInstance runs once
        /// right after construction.
        /// </summary>
        public static IWExcelDocument CreateComReleaseInstance(Excel.Workbook o, Excel.Application app)
        {
            if (o == null)
            {
                Log.Warn("abort, reason: null native document object");
                return null;
            }

            WExcelDocument d = new WExcelDocument(o, app) { ReleaseComObjectOnDispose = true };

            d.OnCreateComInstance();

            return d;
        }

        /// <summary>
        /// Returns the workbook as a plain object; any exception while reading it is logged as a
        /// warning and yields null.
        /// </summary>
        public override object NativeObject
        {
            get
            {
                object o = null;

                try
                {
                    o = NativeDocument;
                }
                catch (Exception e)
                {
                    Log.Warn("cannot access native Office object", e);
                }

                return o;
            }
        }

        /// <summary>
        /// The application wrapper is created on first access and cached in _wOfficeApplication, so
        /// later changes to NativeApplication are not picked up.
        /// </summary>
        public override IWOfficeApplication OfficeApplication
        {
            get
            {
                if (_wOfficeApplication == null)
                {
                    _wOfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(NativeApplication);
                }

                return _wOfficeApplication;
            }
        }

        /// <summary>
        /// Returns an empty string unless the application reports at least one open file; COM
        /// errors other than RPC_E_SERVERCALL_RETRYLATER and all other exceptions are published as
        /// fatal, and an empty string is returned in those cases too.
        /// </summary>
        public override string GetFullName(bool nativeName)
        {
            Log.TraceEnter();

            string strFullName = string.Empty;

            try
            {
                //Check #of documents
                int iNumDocs = OfficeApplication.GetFileCount(true);

                if (iNumDocs > 0)
                {
                    strFullName = NativeDocument.FullName;
                }
            }
            catch (COMException comEx)
            {
                if (comEx.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.Fatal, comEx, "GetWorkbookFullName");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, ex, string.Empty); 
            }

            Log.TraceExit(string.Format("return : {0}", strFullName));

            return strFullName;
        }

        /// <summary>
        /// Handle of the application's active window, or 0 when it cannot be read.
        /// </summary>
        public override int ActiveWindowHwnd
        { 
           get{ return GetActiveWnd();} 
        }
        /// <summary>
        /// The application's active window object; see GetActiveWindow for the values returned when
        /// it is unavailable.
        /// </summary>
        public override object ActiveWindow
        { 
          get{ return GetActiveWindow();}
        }

        /// <summary>
        /// Only a workbook with a null or empty Path is checked, through IOleObject.GetClientSite,
        /// for an OLE client site. The method returns true only when a site exists; a saved
        /// workbook, a non-workbook argument or a failed query gives false.
        /// </summary>
        public static bool IsOLEClient(object excelWorkbook)
        {
            Excel.Workbook eb = excelWorkbook as Excel.Workbook;
            if (eb != null)
            {
                if (eb.Path == null || eb.Path.Length == 0)
                {
                    try
                    {
                        IOleClientSite clientSite;
                        (eb as IOleObject).GetClientSite(out clientSite);
                        return (clientSite != null) ? true : false;
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Fatal, ex, ex.Message);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the workbook is edited in place or is hosted as an OLE client; a null workbook
        /// or any exception gives false.
        /// </summary>
        public override bool IsOperatingInsideOtherContainer()
        {
            try
            {
                if (NativeDocument != null)
                {
                    return (NativeDocument.IsInplace || IsOLEClient(NativeDocument));
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Protected view is checked before sheet protection, so a workbook in protected view
        /// returns true without the active sheet being read.
        /// </summary>
        public bool IsProtected()
        {
            /*protected view mode state migrated to separate method so that 
               derived classes like wdexw can override the method for the 
               specific implementation.*/
            if (IsInProtectedViewMode) 
               return true;

            /*New method added to trim down the complexity of IsProtected()*/
            if (IsWorkSheetProtected())
               return true;

            return false;
        }

        //New method added to trim down the complexity of IsProtected()
        private bool IsWorkSheetProtected()
        {
            bool isWorksheetprotected = false;
            Log.TraceEnter();
            Excel.Worksheet worksheet = null;
            try
            {
                worksheet = (Excel.Worksheet) NativeDocument.ActiveSheet;
                if (worksheet != null && worksheet.ProtectContents)
                {
                    isWorksheetprotected = true;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex,"IsWorkSheetProtected");
            }
            finally
            {
                // The active sheet is released in every case, including when the cast failed and
                // worksheet is still null.
                ComUtil.ComRelease(worksheet);
            }

            Log.TraceExit(string.Format("IsWorkSheetProtected: return : {0}", isWorksheetprotected));

            return isWorksheetprotected;
        }

        /// <summary>
        /// Reads the mail file properties from the workbook's custom XML parts, using the shared
        /// implementation that takes the parts collection.
        /// </summary>
        public override string GetWMailFileProperties(string matchingEmail)
        {
            return GetWMailFileProperties(NativeDocument.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// Removes the mail file properties from the workbook's custom XML parts, using the shared
        /// implementation.
        /// </summary>
        public override string RemoveWMailFileProperties(string matchingEmail)
        {
            return RemoveWMailFileProperties(NativeDocument.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// The getter reads the workbook flag directly and is not guarded. The setter writes, and
        /// logs, only when the value actually changes, and publishes any failure instead of
        /// throwing.
        /// </summary>
        public override bool Saved
        {
            get
            {
                return NativeDocument.Saved;
            }
            set 
            {
                try
                {
                    if (NativeDocument.Saved != value)
                    {
                        Log.Debug(string.Format("saved: filename : {0}, pre-set saved : {1}, saved flag = {2}.",
                                                NativeDocument.FullName, NativeDocument.Saved, value));
                        NativeDocument.Saved = value;
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex,"Saved");
                }
            }
        }

        /// <summary>
        /// Read straight from the workbook; exceptions are not caught here.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return (NativeDocument.ReadOnly);
            }
        }

        // when a OLE link WORD is closed the activate EXCEL comes to front again.
        public override void Activate()
        {
            try
            {
                NativeDocument.Activate();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex,"Activate");
            }
        }
        /// <summary>
        /// Returns the application's ActiveWindow, a boxed 0 when NativeApplication is null, or
        /// null after a published exception.
        /// </summary>
        private object GetActiveWindow()
        {
           try
           {
              if (NativeApplication != null)
              {
                 return NativeApplication.ActiveWindow;
              }
          
               return 0;
           }
           catch (Exception ex)
           {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "GetActiveWindow");
           }
           return null;
        }
        /// <summary>
        /// The boxed 0 or null from GetActiveWindow fails the Window cast, so both cases return 0.
        /// The window is released after its Hwnd is read.
        /// </summary>
        private int GetActiveWnd()
        {
           try
           {
              Excel.Window ew = GetActiveWindow() as Excel.Window;
              if (ew != null)
              {
                  int iHwnd = ew.Hwnd;
                  ComUtil.ComRelease(ew);
                  return iHwnd;
              }
           }
           catch (Exception ex)
           {
                WProdCloudLog.PublishException(ExceptionType.Error, ex,"GetActiveWnd");
           }
           return 0;
        }
        /// <summary>
        /// True only for a saved workbook whose format is xlExcel5, xlXMLSpreadsheet or xlExcel8;
        /// an unsaved workbook, any other format or an exception returns false.
        /// </summary>
        public override bool ShouldHandleAfterClose()
        {
            bool bRet = false;
            try
            {
                if (NativeDocument.Saved)
                {
                    switch (NativeDocument.FileFormat)
                    {
                        case Excel.XlFileFormat.xlExcel5:
                        case Excel.XlFileFormat.xlXMLSpreadsheet:
                        case Excel.XlFileFormat.xlExcel8:
                            Log.Debug(string.Format("should handle workbook after close, file format: {0}", NativeDocument.FileFormat));
                            bRet = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "ShouldHandleAfterClose");
            }
            return bRet;
        }

        /// <summary>
        /// With closeHiddenFile set, a visible workbook is left open and false is returned.
        /// Otherwise Close is called with SaveChanges equal to !closeHiddenFile, so a hidden file
        /// is closed without saving and a normal close saves.
        /// </summary>
        public override bool Close(bool closeHiddenFile)
        {
            try
            {
                if (NativeDocument == null)
                {
                    return false;
                }

                if (closeHiddenFile && IsVisible)
                {
                    return false;
                }

               NativeDocument.Close(!closeHiddenFile, Type.Missing, Type.Missing);

                return true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, ex, "Close");
            }

            return false;
        }

        /// <summary>
        /// Checks only the first window (Excel collections start at 1). The result is false when
        /// that window's Visible is false, when the application is hidden, or when the workbook
        /// window handle is not visible while the application handle is visible. The result is true
        /// when the workbook handle is visible, when either handle cannot be read, or when both
        /// handles report not visible.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                try
                {
                    Excel.Windows wins = NativeDocument.Windows;

                    // workbook.Windows.Visible may be false while workbook.ActiveWindow.Visible is true
                    if (wins.Count > 0)
                    {
                        Excel.Window win = wins[1];

                        if (win.Visible)
                        {
                            if (!NativeApplication.Visible)
                            {
                                Log.Debug("Excel.Window.Vible is true but Application.Visible is false, assume Excel workbook is not visible");
                                return false;
                            }

                            try
                            {
                                if (StaticMethods.IsWindowVisible(new IntPtr(win.Hwnd)))
                                {
                                    return true;
                                }
                            }
                            catch
                            {
                                Log.Debug("Excel.Window.Vible is true but Excel.Window.Hwnd is not accessible, assume Excel workbook is visible");
                                return true;
                            }

                            try
                            {
                                if (!StaticMethods.IsWindowVisible(new IntPtr(NativeApplication.Hwnd)))
                                {
                                    Log.Debug("Excel.Window.Vible and Application.Visible are true but NativeMethods.IsWindowVisible() are false for both App and Workbook, assume Excel workbook is visible");
                                    return true;
                                }
                            }
                            catch
                            {
                                Log.Debug("Excel.Window.Vible and Application.Visible are true but Application.Hwnd is not accessible, assume Excel workbook is visible");
                                return true;
                            }

                            Log.Debug("Excel.Window.Vible is true but NativeMethods.IsWindowVisible() is false, assume Excel workbook is not visible");
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, "IsVisible");
                }

                return false;
            }
        }

        #region Method - AddOleLink(WDocumentName, bool) 
        /// <summary>
        /// Inserts a link to a managed source document; the path is taken from wSourceDoc.FilePath
        /// inside AddOleObject.
        /// </summary>
        public override bool AddOleLink(IWDocument wLinkSourceFile, bool displayAsIcon)
        {
            if (!AddOleObject(wLinkSourceFile, null, displayAsIcon))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts a link to a local file given only by its path.
        /// </summary>
        public override bool AddLocalLink(string linkSourceFile, bool displayAsIcon)
        {
            if (!AddOleObject(null, linkSourceFile, displayAsIcon))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add a link from the curernt Excel workbook to a daldaTia property enabled source document via native AddOLEObject method
        /// </summary>
        /// <param name="wSourceDoc">Source Document for the link</param>
        /// <param name="displayAsIcon">Display the link as an icon or a link</param>
        /// <returns>returns true if the link has been added</returns>
        private bool AddOleObject(IWDocument wSourceDoc, string sourceFileName, bool displayAsIcon)
        {
            // Both sources missing means there is nothing to link.
            if(wSourceDoc == null && string.IsNullOrEmpty(sourceFileName))
            {
                return false;
            }
            //Forcing to have an valid path
            if (string.IsNullOrEmpty(sourceFileName))
            {
                sourceFileName = (wSourceDoc != null) ? wSourceDoc.FilePath : null;
            }
            if (string.IsNullOrEmpty(sourceFileName) ||
                FileUtil.FileExists(sourceFileName) != FileUtil.FileExistResult.fileExisted)
            {
                Log.Info("Unable to add link to " + sourceFileName + ", file can't be found.");
                return false;
            }

            Excel.Worksheet xlActiveWorkSheet = null;
            Excel.Shapes    xlSheetShapes = null;
            bool bRet = false;

            try
            {
                int iIconNumber = 0;
                string iconLabel = string.Empty;
                string strClassType = string.Empty;
                if (displayAsIcon)
                {
                    strClassType = GetIconLabel(wSourceDoc, sourceFileName, out iconLabel, out iIconNumber);
                }
                bool bReleaseWordApp;
                bool isWdFile;
                // Need2ReleaseWord reports whether a Word application, or a hidden Word file, has
                // to be cleaned up after the insert; ReleaseWord acts on that answer below.
                bReleaseWordApp = Need2ReleaseWord(sourceFileName, out isWdFile);

                // The cast assumes the active sheet is a Worksheet; a chart sheet throws, and the
                // generic catch reports an insert-link error.
                xlActiveWorkSheet = (Excel.Worksheet)NativeDocument.ActiveSheet;
                xlSheetShapes = xlActiveWorkSheet.Shapes;

                Log.Debug("AddOLEObject '" + sourceFileName + "' to file '" + FullName + "' as " + ((displayAsIcon) ? "an icon" : "a link") + ".");

                Excel.Shape xlLinkShape = xlSheetShapes.AddOLEObject(Type.Missing,
                                                                   sourceFileName,
                                                                   true,
                                                                   displayAsIcon,
                                                                   iconLabel,
                                                                   iIconNumber,
                                                                   strClassType,
                                                                   Type.Missing,
                                                                   Type.Missing,
                                                                   Type.Missing,
                                                                   Type.Missing);
                Excel.Range xlTopLeft = xlLinkShape.TopLeftCell;
                Excel.Range xlBottomRight = xlLinkShape.BottomRightCell;

                // The icon flag is recomputed from the shape actually placed: a shape whose
                // bottom-right cell is exactly one column right of its top-left cell (for example
                // column 3 to column 4) is treated as an icon, and any other span as a visible
                // link.
                displayAsIcon = (xlBottomRight.Column - xlTopLeft.Column == 1);

                bRet = true;

                // Only visible links are refreshed, so their displayed content matches the source
                // right after insertion.
                if (!displayAsIcon)
                {
                    UpdateLinkPostInsertOleObject(sourceFileName);
                }

                Log.Debug(string.Format("AddOLEObject '{0}' as {1} succeeded. Returned shape: {2}.", sourceFileName, (displayAsIcon) ? "an icon" : "a link", xlLinkShape.ID));

                ComUtil.ComRelease(xlLinkShape);
                ComUtil.ComRelease(xlTopLeft);
                ComUtil.ComRelease(xlBottomRight);
                // Runs only after a successful insert, after the shape and its corner ranges have
                // been released.
                ReleaseWord(sourceFileName, bReleaseWordApp, isWdFile);
           }
            catch (COMException ce)
            // when copy -> paste speical EXCEL link to an EXCEL exsting shhet, could get "clipboard contains EXCEL link to data on the clipboard" error
            // handle it gracefully.
            {
                // This one COM error code gets a warning box with Excel's own message; every other
                // COMException gets the generic insert-link error box. Both cases are published as
                // fatal and return false.
                if (ce.ErrorCode == -2146827284)
                {
                    WProdCloudLog.PublishException(ExceptionType.Fatal, ce, string.Empty);
                    using (new EnableThemingInScope(true))
                    {
                        iwMessageBox.Show(ce.Message, iM._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.Fatal, ce, string.Empty);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(iM.ERROR_INSERTLINK, ce, ToString(), ExceptionHelper.GetCompleteStackTrace(ce));
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(iM.ERROR_INSERTLINK, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex));
                }
            }
            finally
            {
                // The sheet and its Shapes collection are released whether or not the insert
                // succeeded.
                ComUtil.ComRelease(xlActiveWorkSheet);
                ComUtil.ComRelease(xlSheetShapes);
            }

            return bRet;
        }
        /// <summary>
        /// A full Word release takes precedence over closing a single hidden Word file; at most one
        /// of the two runs.
        /// </summary>
        private static void ReleaseWord(string sourceFileName, bool bReleaseWordApp, bool isWdFile)
        {
            if (bReleaseWordApp)
            {
                WOleLinkDocument.ReleaseWord();
                return;
            }
            if (isWdFile)
            {
                WOleLinkDocument.CloseHiddenWordFile(sourceFileName);
            }
        }

        /// <summary>
        /// Places the source file name into the OLE link string if necessary.
        /// </summary>
        /// <param name="sourceFileName">The source file name.</param>
        private void UpdateLinkPostInsertOleObject(string sourceFileName)
        {
            if (string.IsNullOrEmpty(sourceFileName))
            {
                throw new ArgumentNullException("sourceFileName");
            }

            Array arSources = NativeDocument.LinkSources(Excel.XlLink.xlOLELinks) as Array;

            if (arSources != null && arSources.Length > 0)
            {
                foreach (object oSource in arSources)
                {
                    if (oSource.ToString().IndexOf(sourceFileName, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        NativeDocument.UpdateLink(oSource.ToString(), Excel.XlLink.xlOLELinks);
                    }
                }
            }
        }
        #endregion

        #region Method - GetOleLinkSource

        /// <summary>
        /// Legacy links for Excel come from the link manager's Excel-specific reader.
        /// </summary>
        protected override string GetLegacyLinksFromOpenedFile(WOLELinkManager linkManager)
        {
            return linkManager.GetLinksFromOpenedExcelFile();
        }

        /// <summary>
        /// Returns null only for a null document; otherwise it returns an array, possibly empty.
        /// Excel links are added without instance features. OLE links are marked CHANGEABLE when
        /// the EnableExcelChangeLinks option allows it. A link whose type is still UNKNOWN after
        /// being added is typed from the stored link map and the legacy links.
        /// </summary>
        public override IWOleLink[] ExtractOleLinksFromDocument(IWDocument wdoc)
        {
            if (wdoc == null)
            {
                return null;
            }

            IWOleLinks allOleLinks = WOleLinks.CreateInstance();

            try
            {
                // The map and the legacy links are read once, before either loop, and shared by
                // every link that needs typing.
                IWOleLinkMap map = ExtractLinkMapFromDocument();

                string legacyLinks = GetLegacyLinks(wdoc);

                Array arLinkSources = NativeDocument.LinkSources(Excel.XlLink.xlExcelLinks) as Array;

                if (arLinkSources != null)
                {
                    foreach (object o in arLinkSources)
                    {
                        // A failure on one link source is published and skipped, so the remaining
                        // sources are still collected.
                        try
                        {
                            IWOleLink oleLink = allOleLinks.AddLinkInstance(o.ToString());
                            
                            if (oleLink.LinkType == EnumOleLinkType.UNKNOWN)
                            {
                                SetOleLinkType(wdoc, oleLink, map, legacyLinks);
                            }
                        }
                        catch (Exception e1)
                        {
                            WProdCloudLog.PublishException(ExceptionType.Fatal, e1, "");
                        }
                    }
                }

                Array arOleLinks = NativeDocument.LinkSources(Excel.XlLink.xlOLELinks) as Array;

                if (arOleLinks != null)
                {
                    foreach (object o in arOleLinks)
                    {
                        try
                        {
                            IWOleLink oleLink = allOleLinks.AddLinkInstance(o.ToString(), CanChangeLink() ? EnumOleLinkInstanceFeatures.CHANGEABLE : EnumOleLinkInstanceFeatures.NONE);
                            
                            if (oleLink.LinkType == EnumOleLinkType.UNKNOWN)
                            {
                                SetOleLinkType(wdoc, oleLink, map, legacyLinks);
                            }
                        }
                        catch (Exception e1)
                        {
                            WProdCloudLog.PublishException(ExceptionType.Fatal, e1, "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, e, "");
            }

            return allOleLinks.ToArray();
        }
        #endregion

        #region Map Related

        /// <summary>
        /// Reads the link map as JSON from the multi-part custom property "daldaTiaOleLinkMap" and
        /// parses it.
        /// </summary>
        public override IWOleLinkMap ExtractLinkMapFromDocument()
        {
            return WOleLinkMap.Parse(ReadMultiPartDocumentProperty(NativeDocument.CustomDocumentProperties, "daldaTiaOleLinkMap"));
        }

        /// <summary>
        /// Writes the map as JSON into the same custom property that ExtractLinkMapFromDocument
        /// reads, then marks the map as saved.
        /// </summary>
        public override void WriteLinkMapToDocument(IWOleLinkMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            Log.TraceEnter(string.Format("saved: {0}", map.Saved));

            WriteMultiPartDocumentProperty(NativeDocument.CustomDocumentProperties,
                                           "daldaTiaOleLinkMap",
                                           map.ToJsonString());

            map.Saved = true;

            // A custom property change alone may not dirty the workbook, so Saved is cleared to
            // make the next save persist the map.
            if (NativeDocument.Saved)
            {
                NativeDocument.Saved = false;
            }

            Log.TraceExit(string.Format("saved: {0}", map.Saved));
        }
        #endregion

        #region Change links

        /// <summary>
        /// GetNeedUpdatedLinkSourcePath decides the target path; an empty result means nothing
        /// needs to change, so false is returned and newLinkId stays empty.
        /// </summary>
        public override bool UpdateOrChangeLinkSource(IWOleLink oleLink,
                                                      string linkId,
                                                      IWDocument newLinkSourceFile,
                                                      string newLinkSourcePath,
                                                      out string newLinkId)
        {
            newLinkId = string.Empty;

            string updatedLinkSourcePath = GetNeedUpdatedLinkSourcePath(oleLink, newLinkSourceFile, newLinkSourcePath);
            if (string.IsNullOrEmpty(updatedLinkSourcePath))
            {
                return false;
            }

            bool isChanged = ChangeLinkSource(oleLink, linkId, updatedLinkSourcePath, out newLinkId);

            Log.Debug(string.Format("link source {0} changed to {1}, and updated is {2}.",
                                    oleLink.SourceFullName, updatedLinkSourcePath, isChanged));

            return isChanged;
        }

        /// <summary>
        /// Excel links that match are repointed to newLinkPath with ChangeLink. Matching OLE links
        /// are rewritten only when their file type or source text would change and the option
        /// allows it, and are then refreshed with UpdateLink. newLinkId is filled in only when an
        /// oldLinkId was given, and holds the last path or source changed. Any exception shows an
        /// update-link error box and keeps whatever isChanged already was.
        /// </summary>
        private bool ChangeLinkSource(IWOleLink oldOL, string oldLinkId, string newLinkPath, out string newLinkId)
        {
            Log.TraceEnter();

            bool isChanged = false;
            newLinkId = string.Empty;

            if (oldOL == null || oldOL.LinkInstances == null || !oldOL.LinkInstances.Any())
            {
                return isChanged;
            }

            try
            {
                Array arLinkSources = NativeDocument.LinkSources(Excel.XlLink.xlExcelLinks) as Array;
                if (arLinkSources != null)
                {
                    foreach (object o in arLinkSources)
                    {
                        string linkSource = o.ToString();

                        if (WOleLinkDocument.FoundMatchedLink(oldOL, oldLinkId, linkSource))
                        {
                            Log.Debug(linkSource + " is xlExcelLinks, newLinkPath will be " + newLinkPath);

                            NativeDocument.ChangeLink(linkSource, newLinkPath, Excel.XlLinkType.xlLinkTypeExcelLinks);

                            newLinkId = string.IsNullOrEmpty(oldLinkId) ? string.Empty : newLinkPath;
                            isChanged = true;

                            Log.Debug(oldOL.SourceFullName + " has been changed from " + linkSource + " to a new path: " + newLinkPath);
                        }
                    }
                }

                Array arOLE2Links = NativeDocument.LinkSources(Excel.XlLink.xlOLELinks) as Array;
                if (arOLE2Links != null)
                {
                    string newLinkFileType = FileUtil.GetFileTypeByExt(newLinkPath);

                    foreach (object o in arOLE2Links)
                    {
                        string oleLinkSource = o.ToString();
                        
                        if (WOleLinkDocument.FoundMatchedLink(oldOL, oldLinkId, oleLinkSource))
                        {
                            // The OLE source text before the first '|' is taken as the file type;
                            // a source without '|' makes Substring throw, which the outer catch
                            // reports.
                            string oldLinkFileType = oleLinkSource.Substring(0, oleLinkSource.IndexOf('|'));

                            bool isSameLinkType = string.Compare(newLinkFileType, oldLinkFileType, StringComparison.OrdinalIgnoreCase) == 0;
                            // The whole source is lower-cased before the old path is replaced, so
                            // for a source "T|C:\Old\a.docx!x" whose link has SourceFullName
                            // "C:\Old\a.docx" and a new path "D:\b.docx", the result is
                            // "t|D:\b.docx!x" before the type swap. The comparison below therefore
                            // ignores case.
                            string newOleLinkSource = oleLinkSource.ToLowerInvariant().Replace(oldOL.SourceFullName.ToLowerInvariant(), newLinkPath);
                            newOleLinkSource = newOleLinkSource.Replace(oldLinkFileType.ToLowerInvariant(), newLinkFileType);
                            bool isSameOleLink = string.Compare(oleLinkSource, newOleLinkSource, StringComparison.OrdinalIgnoreCase) == 0;

                            // When both the type and the text are unchanged, ChangeLink is skipped
                            // and the link is only refreshed by UpdateLink below.
                            if (!isSameLinkType || !isSameOleLink)
                            {
                                if (CanChangeLink())
                                {
                                    NativeDocument.ChangeLink(oleLinkSource, newOleLinkSource, Excel.XlLinkType.xlLinkTypeOLELinks);
                                    oleLinkSource = newOleLinkSource;
                                    isChanged = true;
                                }
                                else
                                {
                                    Log.Info("Unable to update link source " + oleLinkSource +
                                              " to a different file name " + newLinkPath + " or type " + newLinkFileType + ".");
                                    using (new EnableThemingInScope(true))
                                    {
                                        iwMessageBox.Show(string.Format(iM.IDS_EXCEL_CANNOT_UPDATE_LINK, oleLinkSource, newLinkPath),
                                            iM._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    }

                                    // With changes disabled, the user is told and this link is
                                    // neither changed nor updated.
                                    continue;
                                }
                            }

                            Log.Debug(oleLinkSource + " is xlOLELinks type, pre updatelink");
                            NativeDocument.UpdateLink(oleLinkSource, Excel.XlLink.xlOLELinks);
                            isChanged = true;

                            newLinkId = string.IsNullOrEmpty(oldLinkId) ? string.Empty : oleLinkSource;

                            Log.Debug(string.Format("{0} has been updated to {1}", o, oleLinkSource));
                        }
                    }
                }
            }
            catch (COMException cex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, cex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(iM.ERROR_UPDATE_LINK, oldOL.SourceFullName), cex, ToString(),
                                   ExceptionHelper.GetCompleteStackTrace(cex));
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(iM.ERROR_UPDATE_LINK, oldOL.SourceFullName), ex, ToString(),
                                   ExceptionHelper.GetCompleteStackTrace(ex));
                }
            }

            Log.TraceExit();

            return isChanged;
        }
        #endregion

        #region Break some links
        /// <summary>
        /// Breaks matching Excel links first, then matching OLE links. With a linkId, a loop stops
        /// once a link has been broken; with an empty linkId, every match in both loops is broken.
        /// Errors show a break-link error box, and the method returns whether anything was broken
        /// before the failure.
        /// </summary>
        public override bool BreakOleLink(IWOleLink oleLink,  string linkId)
        {
            if (oleLink == null || oleLink.LinkInstances == null || !oleLink.LinkInstances.Any())
            {
                return false;
            }

            bool isLinkBroken = false;

            try
            {
                Array arLinkSources = NativeDocument.LinkSources(Excel.XlLink.xlExcelLinks) as Array;

                if (arLinkSources != null)
                {
                    foreach (object o in arLinkSources)
                    {
                        string linkSource = o.ToString();

                        if (WOleLinkDocument.FoundMatchedLink(oleLink, linkId, linkSource))
                        {
                            NativeDocument.BreakLink(linkSource, Excel.XlLinkType.xlLinkTypeExcelLinks);
                            isLinkBroken = true;
                        }

                        if (isLinkBroken && !string.IsNullOrEmpty(linkId))
                        {
                            break;
                        }
                    }
                }

                Array arOleLinks = NativeDocument.LinkSources(Excel.XlLink.xlOLELinks) as Array;
                
                if (arOleLinks != null)
                {
                    foreach (object o in arOleLinks)
                    {
                        string oleLinkSource = o.ToString();

                        if (WOleLinkDocument.FoundMatchedLink(oleLink, linkId, oleLinkSource))
                        {
                            NativeDocument.BreakLink(oleLinkSource, Excel.XlLinkType.xlLinkTypeOLELinks);
                            isLinkBroken = true;
                        }

                        if (isLinkBroken && !string.IsNullOrEmpty(linkId))
                        {
                            break;
                        }
                    }
                }
            }
            catch (COMException cex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, cex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(iM.ERROR_BREAK_LINKSOURCE, cex, ToString(), ExceptionHelper.GetCompleteStackTrace(cex));
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(iM.ERROR_BREAK_LINKSOURCE, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex));
                }
            }

            return isLinkBroken;
        }
        #endregion

        #region Method - Select linked Object in Document
        /// <summary>
        /// An empty linkId defaults to the link's SourceFullName. Only a linkId that exactly
        /// matches an Excel link source, ignoring case, leads to selecting a cell; OLE links always
        /// return false here. A COMException shows an error box, while other exceptions propagate
        /// after the active sheet is released.
        /// </summary>
        public override bool SelOleLinkObject(IWOleLink oleLink, string linkId)
        {
            if (oleLink == null)
            {
                return false;
            }

            Excel.Worksheet activeWS = null;
            try
            {
                activeWS = NativeDocument.ActiveSheet as Excel.Worksheet;
                
                if (string.IsNullOrEmpty(linkId))
                {
                    linkId = oleLink.SourceFullName;
                }

                if (ScanSelectableLinkType(oleLink, linkId))
                {
                    return SelectLinkedCell(oleLink, linkId, activeWS);
                }
            }
            catch (COMException ce)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, ce, "SelOleLinkObject");
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(iM.ERROR_SELECT_OLE_SOURCE, ce, ToString(),
                                       ExceptionHelper.GetCompleteStackTrace(ce));
                }
            }
            finally
            {
                ComUtil.ComRelease(activeWS);
            }

            return false;
        }

        /// <summary>
        /// Exact, case-insensitive match of linkId against the Excel link sources only.
        /// </summary>
        private bool ScanSelectableLinkType(IWOleLink oleLink, string linkId)
        {
            if (oleLink == null || string.IsNullOrEmpty(linkId))
            {
                return false;
            }

            Array arLinkSources = NativeDocument.LinkSources(Excel.XlLink.xlExcelLinks) as Array;

            if (arLinkSources != null)
            {
                foreach (object o in arLinkSources)
                {
                    if (string.Compare(linkId, o.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks every worksheet's used range and selects the first formula cell whose referenced
        /// file equals linkId, activating that sheet first when it is not the active one. Every
        /// sheet except the active one is released, because the caller releases the active sheet.
        /// </summary>
        private bool SelectLinkedCell(IWOleLink oleLink, string linkId, Excel.Worksheet activeWS)
        {
            foreach (object sheet in NativeDocument.Sheets)
            {
                Excel.Worksheet ws = sheet as Excel.Worksheet;
                if (ws == null)
                {
                    continue;
                }
                foreach (Excel.Range cell in ws.UsedRange)
                {
                    if ((bool)cell.HasFormula)
                    {
                        string formula = GetLinkFilePath((string)cell.Formula);
                        // A reference that carries only a file name equal to the source's file
                        // name is expanded to the full name of the matching open workbook before
                        // it is compared.
                        if (string.IsNullOrEmpty(Path.GetDirectoryName(formula)) && string.Compare(formula, Path.GetFileName(oleLink.SourceFullName), StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            formula = OfficeApplication.GetOpenedFullNameByName(formula);
                        }
                        if (string.Compare(formula, linkId, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (ws != activeWS)
                            {
                                ws.Activate();
                            }
                            cell.Select();
                            ComUtil.ComRelease(cell);

                            if (ws != activeWS)
                            {
                                ComUtil.ComRelease(ws);
                            }

                            return true;
                        }
                    }

                    ComUtil.ComRelease(cell);
                }

                if (ws != activeWS)
                {
                    ComUtil.ComRelease(ws);
                }
            }

            return false;
        }

        /// <summary>
        /// For "='C:\Docs\[Book.xlsx]Sheet1'!A1", the groups are "C:\Docs\", "Book.xlsx" and
        /// "Sheet1". The loop runs i = 1 to Groups.Count - 2, so only the folder and file name are
        /// joined, giving "C:\Docs\Book.xlsx". Doubled quotes are then collapsed to one. A formula
        /// without such a reference is returned unchanged.
        /// </summary>
        private static string GetLinkFilePath(string formula)
        {
            Match match = Regex.Match(formula, @"\='?(.+?)\[(.+?)\](.+?)'?!");
            if (match.Success)
            {
                StringBuilder path = new StringBuilder();
                for (int i = 1; i < match.Groups.Count - 1; i++)
                {
                    path.Append(match.Groups[i].Value.Trim('\''));
                }
                if (path.Length > 0)
                {
                    return path.ToString().Replace("''", "'");
                }
            }
            return formula;
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Reads the integration option EnableExcelChangeLinks, defaulting to true when it is not
        /// set.
        /// </summary>
        private static bool CanChangeLink()
        {
            return WOptionsManager.GetOptionValueAsBoolean(WGlobals.WOptions, "integration", "EnableExcelChangeLinks", true);
        }
        #endregion

        /// <summary>
        /// Asks the application wrapper whether the workbook's FullName is open in protected view.
        /// </summary>
        protected override bool IsInProtectedViewMode
        {
            get
            {
                return OfficeApplication.IsFileProtected(FullName);
            }
        }

        /// <summary>
        /// Reads Excel8CompatibilityMode, with any exception treated as false.
        /// </summary>
        public override bool IsCompatibilityMode
        {
            get
            {
                try
                {
                    return (NativeDocument.Excel8CompatibilityMode);
                }
                catch { }

                return false;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls
        /// <summary>
        /// Only a wrapper made by CreateComReleaseInstance releases the workbook, and only once;
        /// base.Dispose is called on every call, including repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (ReleaseComObjectOnDispose)
                {
                    DisposeComInstance(NativeObject);
                    NativeDocument = null;
                }

                disposedValue = true;
            }

            // call base class Dispose.
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// An already saved workbook returns true at once. With SaveAsUI, the user is asked: Yes
        /// saves, No marks the workbook saved without writing it, and Cancel sets Cancel and
        /// returns the unchanged, unsaved state. Without SaveAsUI, it saves directly.
        /// </summary>
        public bool Save(bool SaveAsUI, ref bool Cancel)
        {
            if (Saved)
            {
                return true;
            }

            DialogResult dr = DialogResult.Yes;

            if (SaveAsUI)
            {
                dr = iwMessageBox.Show(string.Format(iM.IDS_MSG_PROMPT_SAVE, NativeDocument.Name), iM._DALDATIA_NORMAL, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }

            if (dr == DialogResult.Yes)
            {
                NativeDocument.Save();
            }
            else if (dr == DialogResult.No)
            {
                Saved = true;
            }
            else if (dr == DialogResult.Cancel)
            {
                Cancel = true;
            }

            return Saved;
        }
        /// <summary>
        /// The workbook's XlFileFormat value cast to int.
        /// </summary>
        int IWExcelDocument.FileFormat
        {
            get
            {
                return (int)(NativeDocument.FileFormat);
            }
        }
    }
}
