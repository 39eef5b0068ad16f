/*
 * Wraps a running Excel Application COM object behind the integration's office-application
 * interface. It reports which workbooks are open, opens, prints, closes and forgets files, and
 * exposes the active workbook. Most lookups walk NativeApplication.Workbooks and, when asked,
 * ProtectedViewWindows, comparing FullName case-insensitively. They release each COM item that is
 * not handed to a WExcelDocument wrapper. Instances come only from the two factory methods, and
 * only the CreateComReleaseInstance one releases the Excel object on Dispose.
 * DisableUpdateLinksAtOpen and RestoreUpdateLinksAtOpen share _updateLinksAtOpen, so the setting
 * is restored only after a disable call has recorded it.
 */
using System;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Utilities;
using daldaTia.Common.Properties;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;
using daldaTia.iwObjects;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Adapter over one Excel Application object; every member reads or changes that live object,
    /// so results reflect Excel's state at the moment of the call.
    /// </summary>
    public class WExcelApplication : WOfficeApplication, IWExcelApplication
    {
        #region private fields
        private bool disposedValue; // 更改以檢查重疊呼叫
        /// <summary>
        /// The Excel COM object being wrapped; set once by the constructor and cleared only by
        /// Dispose when ReleaseComObject is on.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Application NativeApplication { get; set; }
        #endregion private fields

        // the constructor is private, we can only use factory method to create an instance
        #region constructors
        private WExcelApplication(Microsoft.Office.Interop.Excel.Application app)
        {
            // A null application is rejected here, so every member can dereference
            // NativeApplication until Dispose clears it.
            if (app == null) throw new ArgumentNullException("app");
            NativeApplication = app;
        }
        #endregion

        #region public factory method
        /// <summary>
        /// Leaves ReleaseComObject unset, so disposing the wrapper does not release the Excel
        /// object; the caller keeps ownership of it.
        /// </summary>
        public static IWExcelApplication CreateInstance(Microsoft.Office.Interop.Excel.Application app)
        {
            return new WExcelApplication(app);
        }

        /// <summary>
        /// Gives ownership of the Excel object to the wrapper: with ReleaseComObject set, Dispose
        /// passes it to DisposeComInstance.
        /// </summary>
        public static IWExcelApplication CreateComReleaseInstance(Microsoft.Office.Interop.Excel.Application app)
        {
            WExcelApplication wApp = new WExcelApplication(app);
            wApp.ReleaseComObject = true;

            // log COM instance creation
            wApp.OnCreateComInstance();

            return wApp;
        }
        #endregion public factory method

        #region WOfficeApplication Implementation

        protected override string ApplicationName
        {
            get { return "Microsoft Excel"; }
        }

        /// <summary>
        /// Resolves the executable from the program associated with the .xlsx extension for the
        /// "open" verb, rather than from a fixed path.
        /// </summary>
        protected override string ApplicationExePath
        {
            get
            {
                const string ExcelFileExtension = ".xlsx";
                return FileUtil.GetExecFileAssociatedToExtension(ExcelFileExtension, "open", true);
            }
        }

        /// <summary>
        /// Read straight from Excel on every call, so it changes as soon as the user shows or hides
        /// the application.
        /// </summary>
        public override bool Visible
        {
            get { return NativeApplication.Visible; }
        }

        public override bool CanSupportOleLinking()
        {
            return true;
        }

        /// <summary>
        /// Opens a file as a regular workbook unless it is already open, including in a protected
        /// view window. In that case it reports success without opening a second copy.
        /// </summary>
        protected override bool OnOpenDocument(string fullName)
        {
            Log.TraceEnter();
            IWIntegratedDocument opendDocInt;
            if (IsFileOpened(fullName, true, out opendDocInt))
            {
                Log.TraceExit("already opened");
                return true;
            }

            bool bReturn = false;

            Workbooks wbs = null;
            Workbook wb = null;

            try
            {
                wbs = NativeApplication.Workbooks;
                // Workbooks.Open is called with only the file name, so Excel's defaults apply for
                // read-only, links and recent-file handling.
                wb = wbs.Open(fullName);

                bReturn = (wb != null);
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as false; the finally block still releases
                // both COM objects.
                WProdCloudLog.PublishException(ExceptionType.Error, e);
            }
            finally
            {
                ComUtil.ComRelease(wb);
                ComUtil.ComRelease(wbs);
            }

            Log.TraceExit(string.Format("{0}", bReturn));

            return bReturn;
        }

        /// <summary>
        /// Searches only regular workbooks, not protected view windows, and returns no wrapper; a
        /// null workbook's FullName becomes null through ?. and simply does not match.
        /// </summary>
        public override bool IsFileOpened(string fileName)
        {
            bool result = false;

            try
            {
                foreach (Workbook wb in NativeApplication.Workbooks)
                {
                    if (string.Compare(wb?.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        result = true;
                        break;
                    }
                    ComUtil.ComRelease(wb);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "IsFileOpened");
            }

            return result;
        }

        /// <summary>
        /// Protected view windows are searched before regular workbooks when checkProtectedFile is
        /// set. The first case-insensitive FullName match is wrapped in a WExcelDocument and
        /// returned. An empty or null name returns false at once, and any COM error is logged and
        /// also yields false.
        /// </summary>
        public override bool IsFileOpened(string fileName, bool checkProtectedFile, out IWIntegratedDocument integratedDoc)
        {
            integratedDoc = null;

            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                if (checkProtectedFile)
                {
                    foreach (ProtectedViewWindow protectedViewWindow in NativeApplication.ProtectedViewWindows)
                    {
                        Workbook wb = (protectedViewWindow == null) ? null : protectedViewWindow.Workbook;
                        if (wb != null && string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // The matched workbook goes to the wrapper and is not released here;
                            // only the window that held it is.
                            integratedDoc = WExcelDocument.CreateInstance(wb, NativeApplication) as IWOfficeDocument;
                            ComUtil.ComRelease(protectedViewWindow);
                            return true;
                        }
                        ComUtil.ComRelease(wb);
                        ComUtil.ComRelease(protectedViewWindow);
                    }
                }

                foreach (Workbook wb in NativeApplication.Workbooks)
                {
                    if ((wb != null) && (string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        integratedDoc = WExcelDocument.CreateInstance(wb, NativeApplication) as IWOfficeDocument;
                        return true;
                    }
                    ComUtil.ComRelease(wb);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "IsFileOpened");
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that always includes protected view windows in the search.
        /// </summary>
        public override bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc)
        {
            return IsFileOpened(fileName, true, out integratedDoc);
        }

        /// <summary>
        /// Finds an open workbook for a drive document, matching either one of the source's local
        /// paths or, through WDocumentManager, the same document profile ID. Protected view windows
        /// are searched before regular workbooks. A source without a profile ID returns false at
        /// once.
        /// </summary>
        public override bool IsFileOpenedBySource(IWDriveDocument wSource, bool validateSourceFileOpened, out IWIntegratedDocument integratedDoc)
        {
            integratedDoc = null;

            if (wSource == null || string.IsNullOrEmpty(wSource.DocumentProfile.ID))
            {
                return false;
            }

            try
            {
                foreach (ProtectedViewWindow protectedViewWindow in NativeApplication.ProtectedViewWindows)
                {
                    Workbook wb = (protectedViewWindow == null) ? null : protectedViewWindow.Workbook;
                    if (wb == null)
                    {
                        // A null workbook ends the scan of protected view windows, and the search
                        // moves on to the regular workbooks.
                        break;
                    }

                    if (FoundOpenedDriveFile(wSource, wb))
                    {
                        // When validateSourceFileOpened is false, a path match is skipped, so only
                        // an ID match can report the file as open.
                        if (!validateSourceFileOpened)
                        {
                            continue;
                        }
                        integratedDoc = WExcelDocument.CreateInstance(wb, NativeApplication) as IWIntegratedDocument;
                        ComUtil.ComRelease(protectedViewWindow);
                        return true;
                    }

                    IWDocument iwDoc;
                    // Resolves the workbook's FullName to a managed document, if it is one, so it
                    // can be compared by profile ID rather than by path.
                    if (WDocumentManager.IsWorkSiteDocument(wb.FullName, out iwDoc))
                    {
                        if (iwDoc.HasSameID(wSource.DocumentProfile))
                        {
                            integratedDoc = WExcelDocument.CreateInstance(wb, NativeApplication) as IWIntegratedDocument;
                            ComUtil.ComRelease(protectedViewWindow);
                            return true;
                        }
                    }

                    ComUtil.ComRelease(wb);
                    ComUtil.ComRelease(protectedViewWindow);
                }

                // Same two tests as the protected view loop above, applied to regular workbooks; a
                // null workbook also ends this scan.
                foreach (Workbook wb in NativeApplication.Workbooks)
                {
                    if (wb == null)
                    {
                        break;
                    }

                    if (FoundOpenedDriveFile(wSource, wb))
                    {
                        if (!validateSourceFileOpened)
                        {
                            continue;
                        }
                        integratedDoc = WExcelDocument.CreateInstance(wb, NativeApplication) as IWIntegratedDocument;
                        return true;
                    }

                    IWDocument iwDoc;
                    if (WDocumentManager.IsWorkSiteDocument(wb.FullName, out iwDoc))
                    {
                        if (iwDoc.HasSameID(wSource.DocumentProfile))
                        {
                            integratedDoc = WExcelDocument.CreateInstance(wb, NativeApplication) as IWIntegratedDocument;
                            return true;
                        }
                    }

                    ComUtil.ComRelease(wb);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "IsFileOpenedBySource");
            }
            return false;
        }

        /// <summary>
        /// True only when the name matches a workbook shown in a protected view window. Regular
        /// workbooks are not consulted, and any COM error is logged and yields false.
        /// </summary>
        public override bool IsFileProtected (string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                foreach (ProtectedViewWindow protectedViewWindow in NativeApplication.ProtectedViewWindows)
                {
                    Workbook wb = (protectedViewWindow == null) ? null : protectedViewWindow.Workbook;
                    if (wb != null && string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ComUtil.ComRelease(wb);
                        ComUtil.ComRelease(protectedViewWindow);
                        return true;
                    }
                    ComUtil.ComRelease(wb);
                    ComUtil.ComRelease(protectedViewWindow);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "IsFileProtected");
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive comparison of every path the source document lists against the
        /// workbook's FullName; an empty Paths list yields false.
        /// </summary>
        private static bool FoundOpenedDriveFile(IWDriveDocument wSource, Workbook wb)
        {
            bool isFound = false;
            foreach (string path in wSource.Paths)
            {
                if (string.Compare(path, wb.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    isFound = true;
                    break;
                }
            }
            return isFound;
        }

        /// <summary>
        /// Turns a bare file name into the full path of the open workbook with that name. A null or
        /// empty name, or one that already has a directory part, is returned unchanged. For
        /// example, "Book1.xlsx" becomes "C:\Docs\Book1.xlsx" if such a workbook is open, while
        /// "C:\Docs\Book1.xlsx" is returned as given. With no match the result is string.Empty.
        /// </summary>
        public override string GetOpenedFullNameByName(string fileName)
        {
            string matchedFullName = string.Empty;
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            string directory = System.IO.Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory))
            {
                return fileName;
            }

            try
            {
                foreach (Workbook wb in NativeApplication.Workbooks)
                {
                    if (wb == null)
                    {
                        break;
                    }
                    // Compares against Name (the file name alone), not FullName, because the input
                    // carries no directory.
                    if (string.Compare(wb.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        matchedFullName = wb.FullName;
                        ComUtil.ComRelease(wb);
                        break;
                    }
                    ComUtil.ComRelease(wb);
                }

                // Protected view windows are searched even after a match among regular workbooks,
                // so a match here replaces the earlier result.
                foreach (ProtectedViewWindow protectedViewWindow in NativeApplication.ProtectedViewWindows)
                {
                    Workbook wb = protectedViewWindow?.Workbook ?? null;
                    if (wb == null)
                    {
                        break;
                    }

                    if (string.Compare(wb.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        matchedFullName = wb.FullName;
                        ComUtil.ComRelease(wb);
                        ComUtil.ComRelease(protectedViewWindow);
                        break;
                    }
                    ComUtil.ComRelease(wb);
                    ComUtil.ComRelease(protectedViewWindow);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "GetOpenedFullNameByName");
            }
            return matchedFullName;
        }

        /// <summary>
        /// Prepares Excel for a file open or insert by ending any cell edit in progress.
        /// </summary>
        public override void EnableFileOpenOrInsert()
        {
            RemoveCellFocus();
        }

        private void RemoveCellFocus()
        {
            if (IsFocusInCell())
            {
                // SendKeys sends Enter to whichever window has focus, which commits the cell edit
                // that IsFocusInCell detected.
                SendKeys.SendWait("{ENTER}");
            }
        }

        /// <summary>
        /// Asks the active workbook only when at least one regular workbook is open, since
        /// protected view windows are excluded from the count. The wrapper is disposed after use,
        /// and any exception leaves the result false without logging.
        /// </summary>
        public override bool IsOperatingInsideOtherContainer()
        {
            Log.TraceEnter();

            bool bResult = false;

            try
            {
                if (GetFileCount(false) > 0)
                {
                    using (IWOfficeDocument doc = ActiveDocument)
                    {
                        if (doc != null)
                        {
                            bResult = doc.IsOperatingInsideOtherContainer();
                        }
                    }
                }
            }
            catch { }

            Log.TraceExit(string.Format("return : {0}", bResult));

            return bResult;
        }

        /// <summary>
        /// Prints the first regular workbook whose FullName matches. Protected view windows are not
        /// searched, and an error is logged and reported as false.
        /// </summary>
        public override bool PrintoutOpenedFile(string fileName)
        {
            bool bPrinted = false;
            try
            {
                foreach (Workbook wb in NativeApplication.Workbooks)
                {
                    if (wb != null && string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        wb.PrintOutEx();
                        bPrinted = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "PrintoutOpenedFile");
            }
            return bPrinted;
        }

        /// <summary>The workbook in the active protected view window, else the active workbook; the caller disposes it.</summary>
        public override IWOfficeDocument ActiveDocument
        {
            get
            {
                try
                {
                    Workbook wb = NativeApplication.ActiveProtectedViewWindow?.Workbook ?? NativeApplication.ActiveWorkbook;
                    return WExcelDocument.CreateComReleaseInstance(wb, NativeApplication) as IWOfficeDocument;
                }
                catch (Exception ex)
                {
                    // Errors here are logged only at Debug level, and the property then returns
                    // null.
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, "ActiveDocument");
                }
                return null;
            }
        }

        /// <summary>
        /// Regular workbooks are checked first, and protected view windows only when
        /// includeProtectedFile is set. The first match is returned wrapped, and no match or an
        /// error gives null. The Workbooks and ProtectedViewWindows collections are released in
        /// finally even after an early return.
        /// </summary>
        public override IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile)
        {
            Log.TraceEnter();

            Workbooks wbs = null;
            ProtectedViewWindows pvs = null;
            try
            {
                wbs = NativeApplication.Workbooks;
                foreach (Workbook wb in wbs)
                {
                    if (string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Log.TraceExit("fileName : " + fileName + ", return : valid object");
                        // The matched workbook is passed to the wrapper and deliberately not
                        // released in this loop.
                        return WExcelDocument.CreateInstance(wb, NativeApplication) as IWOfficeDocument;
                    }
                    ComUtil.ComRelease(wb);
                }

                if (includeProtectedFile)
                {
                    pvs = NativeApplication.ProtectedViewWindows;
                    if (pvs != null)
                    {
                        foreach (ProtectedViewWindow protectedViewWindow in pvs)
                        {
                            Workbook wb = (protectedViewWindow == null) ? null : protectedViewWindow.Workbook;
                            if (wb != null && string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Log.TraceExit(string.Format("fileName : {0}, return : valid object", fileName));
                                return WExcelDocument.CreateInstance(wb, NativeApplication) as IWOfficeDocument;
                            }
                            ComUtil.ComRelease(wb);
                            ComUtil.ComRelease(protectedViewWindow);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "GetOfficeDocument");
                return null;
            }
            finally
            {
                ComUtil.ComRelease(wbs);
                ComUtil.ComRelease(pvs);
            }

            Log.TraceExit();
            return null;
        }

        /// <summary>
        /// Sums open regular workbooks and, if asked, protected view windows. For example, 2
        /// workbooks and 1 protected view window give 3 with includeProtectedFile, or 2 without it.
        /// </summary>
        public override int GetFileCount(bool includeProtectedFile)
        {
            Log.TraceEnter();

            int nCount = 0;
            Workbooks wbs = null;
            ProtectedViewWindows pvs = null;

            try
            {
                wbs = NativeApplication.Workbooks;
                if (wbs != null)
                {
                    nCount = wbs.Count;
                }

                if (includeProtectedFile)
                {
                    pvs = NativeApplication.ProtectedViewWindows;
                    if (pvs != null)
                    {
                        nCount += pvs.Count;
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException exCom)
            {
                // Errors with this code are not logged. The method then returns whatever count was
                // reached before the exception, which is 0 if Workbooks itself failed.
                if (exCom.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, exCom, "GetWorkbookCount");
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "GetWorkbookCount");
            }
            finally
            {
                ComUtil.ComRelease(pvs);
                ComUtil.ComRelease(wbs);
            }

            Log.TraceExit(string.Format("return : {0}", nCount));

            return nCount;
        }

        /// <summary>
        /// Converts Excel's main window handle to an IntPtr; any failure, such as a dead COM
        /// server, returns IntPtr.Zero.
        /// </summary>
        public override IntPtr GetActiveWindowHandle()
        {
            IntPtr hwnd = IntPtr.Zero;
            try
            {
                hwnd = new IntPtr(NativeApplication.Hwnd);
            }
            catch { }

            return hwnd;
        }

        /// <summary>
        /// Closes the named file, looking first in protected view windows and then among regular
        /// workbooks. Nothing is searched when Excel reports no open files of either kind. A
        /// protected view match returns the result of Close. A workbook match is saved through the
        /// document wrapper first, and returns false without closing if the save fails or is
        /// cancelled.
        /// </summary>
        public override bool CloseFile(string fileName)
        {
            Log.TraceEnter();

            bool bIsClosed = false;

            try
            {
                if (GetFileCount(true) > 0)
                {
                    foreach (ProtectedViewWindow protectedViewWindow in NativeApplication.ProtectedViewWindows)
                    {
                        Workbook wb = (protectedViewWindow == null) ? null : protectedViewWindow.Workbook;
                        bool bReturn = false;
                        if (wb != null && string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            bReturn = true;
                            // Closing a protected view window needs no save step, since it holds a
                            // view-only copy.
                            bIsClosed = protectedViewWindow.Close();
                        }
                        ComUtil.ComRelease(wb);
                        ComUtil.ComRelease(protectedViewWindow);

                        if (bReturn)
                        {
                            Log.TraceExit();
                            return bIsClosed;
                        }
                    }

                    Workbooks wbs = NativeApplication.Workbooks;
                    if (wbs != null)
                    {
                        foreach (Workbook wb in wbs)
                        {
                            bool bReturn = false;
                            if (wb != null && string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                bReturn = true;

                                // The factory wrapper supplies the integration's save logic,
                                // including any prompt, which can set cancel.
                                IWExcelDocument excelDoc = WOfficeDocumentFactory.CreateOfficeDocument(wb, NativeApplication) as IWExcelDocument;
                                if (excelDoc != null)
                                {
                                    bool cancel = false;
                                    if (!excelDoc.Save(true, ref cancel) || cancel)
                                    {
                                        Log.TraceExit();
                                        return false;
                                    }
                                    // Close runs only after a successful, uncancelled save, so
                                    // Excel is not expected to prompt again here.
                                    wb.Close();

                                    (excelDoc as IDisposable)?.Dispose();
                                }
                            }
                            ComUtil.ComRelease(wb);
                            if (bReturn)
                            {
                                Log.TraceExit();
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException exCom)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, exCom, "CloseFile");
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e, "CloseFile");
            }

            Log.TraceExit();
            return false;
        }

        /// <summary>
        /// Removes the first recent-files entry whose path matches, and optionally deletes the
        /// local file. The result is true only when an entry was removed and any requested deletion
        /// succeeded. For example, if no entry matches but the file is deleted, the result is still
        /// false.
        /// </summary>
        public override bool RemoveFromFileMRU(string fileName, bool deleteLocal)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            Log.TraceEnter();

            bool bReturn = false;
            RecentFiles mrus = null;
            try
            {
                mrus = NativeApplication.RecentFiles;
                if (mrus != null)
                {
                    // RecentFiles is a 1-based Excel collection, so the loop runs from 1 to Count
                    // inclusive.
                    for (int i = 1; i <= mrus.Count; ++i)
                    {
                        RecentFile mru = mrus[i];
                        if (string.Compare(mru.Path, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            mru.Delete();
                            bReturn = true;
                            ComUtil.ComRelease(mru);
                            break;
                        }
                        ComUtil.ComRelease(mru);
                    }
                }

                // Deletion is tried whether or not a recent-files entry matched, and only when the
                // file exists on disk.
                if (deleteLocal)
                {
                    if (FileUtil.FileExists(fileName) == FileUtil.FileExistResult.fileExisted)
                    {
                        try
                        {
                            Log.Debug("Attempt to delete local file: " + fileName + ".");
                            FileUtil.DeleteFile(fileName);
                        }
                        catch (Exception e)
                        {
                            WProdCloudLog.PublishException(ExceptionType.Warning, e, "RemoveFromFileMRU");
                            // A failed delete turns the result false even if the recent-files
                            // entry was already removed.
                            bReturn = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Warning, e, "RemoveFromFileMRU");
                bReturn = false;
            }
            finally
            {
                ComUtil.ComRelease(mrus);
            }

            Log.TraceExit(string.Format("return: {0}", bReturn));

            return bReturn;
        }

        /// <summary>
        /// Opens a file in the way wsOpenType asks: in a protected view window for preview,
        /// read-only for activity reads, or editable otherwise. It returns true only after a
        /// regular Workbooks.Open completes without Cancel being set. A preview therefore always
        /// returns false. Errors are logged and shown to the user in a message box.
        /// </summary>
        public bool OpenFile(string fileName, IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
        {
            Log.TraceEnter();
            bool bReturn = false;
            bool bProcessCompleted = false;
            Workbook wb = null;
            ProtectedViewWindows pvd = null;
            Workbooks wbs = null;
            Workbook dstctlWorkbook = null;
            IWIntegratedDocument opendDocInt;
            // An already open file is not reopened, and the call returns false with Cancel left
            // unchanged.
            if (IsFileOpened(fileName, out opendDocInt))
            {
                if (opendDocInt != null)
                {
                    Log.TraceExit();
                    (opendDocInt as IDisposable)?.Dispose();
                    return false;
                }
            }
            try
            {
                // bReturn is reused here as the read-only flag: true only for activity reads.
                if (wsOpenType == IWEnumAttemptFileOperation.ATTEMPT_FILE_OPERATION_OPEN_FOR_ACTIVITY_READ)
                {
                    bReturn = true;
                }

                // Boxed so it can be passed as the ReadOnly argument of Workbooks.Open.
                object oReadOnly = Convert.ChangeType(bReturn, typeof(object));
                object corruptLoad = XlCorruptLoad.xlNormalLoad;

                object missing = Type.Missing;

                if (wsOpenType == IWEnumAttemptFileOperation.ATTEMPT_FILE_OPERATION_PREVIEW)
                {
                    pvd = NativeApplication.ProtectedViewWindows;
                    if (pvd != null)
                    {
                        // Protected view open with the file name only and recent-files tracking
                        // turned on; no workbook object is kept from this path.
                        pvd.Open(fileName, Type.Missing, true, corruptLoad);
                    }
                }
                else
                {
                    // Editable is set to true only for a non-read-only open of a file that is not
                    // read-only on disk; otherwise the argument stays Type.Missing.
                    if (!bReturn && !FileUtil.IsReadOnly(fileName))
                    {
                        missing = true;
                    }

                    // A cell being edited would block Excel's open, so the edit is committed
                    // first.
                    if (IsFocusInCell())
                    {
                        SendKeys.SendWait("{ENTER}");
                    }

                    wbs = NativeApplication.Workbooks;
                    // Positional Workbooks.Open arguments: ReadOnly third, Editable tenth,
                    // AddToMru true thirteenth and the normal-load CorruptLoad fifteenth.
                    dstctlWorkbook = wbs?.Open(fileName, Type.Missing, oReadOnly, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, missing, Type.Missing, Type.Missing, true, Type.Missing, corruptLoad);

                    bProcessCompleted = true;

                    // A null workbook, or an editable open whose workbook has no Path, is treated
                    // as a cancelled open and reported back through Cancel.
                    if (dstctlWorkbook == null || (!bReturn && string.IsNullOrEmpty(dstctlWorkbook.Path)))
                    {
                        Cancel = true;
                    }
                }
                // Cancel is a ref argument, so a caller that passed it in as true also gets false
                // back.
                if (Cancel)
                {
                    bProcessCompleted = false;
                }
            }
            catch (System.Runtime.InteropServices.COMException ComEx)
            {
                // This particular COM error code gets a localized invalid-content warning instead
                // of being logged and shown as a general open error.
                if (ComEx.ErrorCode == -2146827284)
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.IDS_INVALID_CONTENT, System.IO.Path.GetFileName(fileName)), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ComEx);
                    // Theming is enabled only while the error box is shown.
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, fileName), ComEx);
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, e);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, fileName), e);
                }
            }
            finally
            {
                ComUtil.ComRelease(wb);
                ComUtil.ComRelease(pvd);
                ComUtil.ComRelease(dstctlWorkbook);
                ComUtil.ComRelease(wbs);
            }

            Log.TraceExit();
            return bProcessCompleted;
        }

        /// <summary>
        /// Remembers Excel's AskToUpdateLinks setting while it is switched off, so
        /// RestoreUpdateLinksAtOpen can put it back.
        /// </summary>
        private int _updateLinksAtOpen = -1; // -1: unknown, 0: false, 1:true

        /// <summary>
        /// Turns off Excel's update-links prompt only if it was on and nothing is already recorded.
        /// It then records 1 and returns true. A second call before a restore returns false and
        /// changes nothing, and the whole step is skipped when AllowBlockUpdateLinkAtOpen disallows
        /// it.
        /// </summary>
        public override bool DisableUpdateLinksAtOpen()
        {
            if (!AllowBlockUpdateLinkAtOpen())
            {
                return false;
            }

            if (_updateLinksAtOpen == -1 && NativeApplication.AskToUpdateLinks)
            {
                NativeApplication.AskToUpdateLinks = false;
                _updateLinksAtOpen = 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes back the recorded setting and resets the record to unknown. For example, after a
        /// disable has recorded 1, AskToUpdateLinks is set back to true and the state returns to
        /// -1. Without a prior disable, nothing is written and the result is false.
        /// </summary>
        public override bool RestoreUpdateLinksAtOpen()
        {
            if (!AllowBlockUpdateLinkAtOpen())
            {
                return false;
            }

            if (_updateLinksAtOpen != -1)
            {
                NativeApplication.AskToUpdateLinks = (_updateLinksAtOpen == 1);
                _updateLinksAtOpen = -1;
                return true;
            }
            return false;
        }
        #endregion WOfficeApplication Implementation

        #region private method
        /// <summary>
        /// Detects an ongoing cell edit. The result is false when there is no application,
        /// protected view is active, no Excel document is active, the active document is protected,
        /// or the selection is not an editable Range. Otherwise Excel's Interactive flag is toggled
        /// off and on, and only a failure of that toggle yields true.
        /// </summary>
        private bool IsFocusInCell()
        {
            bool bResult = false;
            Range activeCell = null;
            Log.TraceEnter();
            IWExcelDocument excelDoc =null;
            try
            {
                if (NativeApplication == null || IsProtectedViewActivated())
                {
                    Log.TraceExit();
                    return bResult;
                }

                // The wrapper from ActiveDocument is owned here and disposed in finally.
                excelDoc = ActiveDocument as IWExcelDocument;
                if (excelDoc == null)
                {
                    return bResult;
                }

                if (excelDoc.IsProtected())
                {
                    Log.TraceExit();
                    return bResult;
                }

                activeCell = NativeApplication.Selection as Range;
                if (activeCell != null && activeCell.AllowEdit)
                {
                    try
                    {
                        // The toggle runs only when Interactive is already true, so a
                        // non-interactive Excel is left as it was and reports false.
                        if (NativeApplication.Interactive == true)
                        {
                            NativeApplication.Interactive = false;
                            NativeApplication.Interactive = true;
                        }
                    }
                    catch
                    {
                        bResult = true;
                    }
                }
            }
            catch { }
            finally
            {
                ComUtil.ComRelease(activeCell);
                (excelDoc as WOfficeDocument)?.Dispose();
            }

            return bResult;
        }

        /// <summary>
        /// True when Excel has an active protected view window. A null application or any COM error
        /// gives false, the latter being logged as a warning.
        /// </summary>
        public bool IsProtectedViewActivated()
        {
            bool bResult = false;
            Log.TraceEnter();
            ProtectedViewWindow PV = null;
            try
            {
                PV = NativeApplication?.ActiveProtectedViewWindow;
                if (PV != null)
                {
                    bResult = true;
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Warning, e, "IsProtectedViewActivated");
            }
            finally
            {
                ComUtil.ComRelease(PV);
            }

            Log.TraceExit(string.Format("return : {0}", bResult));
            return bResult;
        }
        #endregion private method

        #region IDisposable Support

        /// <summary>
        /// Runs its release step once, guarded by disposedValue. The Excel object is released only
        /// for instances built by CreateComReleaseInstance, regardless of the disposing flag, and
        /// the base Dispose is always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (ReleaseComObject)
                {
                    DisposeComInstance(NativeApplication);
                    NativeApplication = null;
                }
                disposedValue = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
