/*
 * Wraps a PowerPoint interop Application so the integration layer can open, compare, find, count
 * and close presentations and edit the recent-files list. Lookups usually scan both the normal
 * Presentations collection and ProtectedViewWindows, matching full paths with an ordinal
 * case-insensitive comparison. Matches are returned as new WPowerPointDocument wrappers. Most
 * methods catch exceptions, publish them to the cloud log and return false, null or a count, so
 * callers must treat those values as the failure signal; RPC_E_SERVERCALL_RETRYLATER rejections
 * are often dropped without logging. Instances are built only through the two static factories,
 * and the COM-release one makes Dispose release the native application.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using Com.daldaTia.iwCommandUtilities;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Adapts the shared office-application contract to PowerPoint; each query is answered live
    /// from NativeApplication's collections, so no document state is cached here.
    /// </summary>
    public class WPowerPointApplication : WOfficeApplication, IWPowerPointApplication
    {
        /// <summary>
        /// Set by the first Dispose call so the native application is released at most once per
        /// wrapper.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Non-null from construction until Dispose clears it, which happens only for wrappers made
        /// with ReleaseComObject set; every other member dereferences it directly.
        /// </summary>
        protected Application NativeApplication { get; set; }
        protected override string ApplicationName => "Microsoft PowerPoint";

        /// <summary>
        /// Resolves the executable from the program registered for the "open" verb on .pptx files,
        /// so the path follows the machine's file association rather than a fixed install location.
        /// </summary>
        protected override string ApplicationExePath => FileUtil.GetExecFileAssociatedToExtension(".pptx", "open", true);

        /// <summary>
        /// Private, so instances come only from the factories below; a null app throws
        /// ArgumentNullException through either factory.
        /// </summary>
        private WPowerPointApplication(Application app) : base()
        {
            NativeApplication = app ?? throw new ArgumentNullException(nameof(app));
        }

        /// <summary>
        /// Wraps the application without setting ReleaseComObject, so Dispose leaves
        /// NativeApplication untouched for this wrapper.
        /// </summary>
        public static IWPowerPointApplication CreateInstance(Application app)
        {
            return new WPowerPointApplication(app);
        }

        public static IWPowerPointApplication CreateComReleaseInstance(Application app)
        {
            // The flag is set in the object initializer, so it is already true when
            // OnCreateComInstance runs on the next line.
            var ret = new WPowerPointApplication(app) { ReleaseComObject = true };
            ret.OnCreateComInstance();
            return ret;
        }

        /// <summary>
        /// PowerPoint reports visibility as MsoTriState; only msoTrue maps to true, and every other
        /// state reads as not visible.
        /// </summary>
        public override bool Visible => NativeApplication.Visible == MsoTriState.msoTrue;

        /// <summary>
        /// The PowerPoint wrapper reports no OLE linking support, whatever the document.
        /// </summary>
        public override bool CanSupportOleLinking()
        {
            return false;
        }

        /// <summary>
        /// Opens the file through Presentations.Open and reports success when a Presentation object
        /// comes back; any exception is logged at Debug level and yields false.
        /// </summary>
        protected override bool OnOpenDocument(string fullName)
        {
            Log.TraceEnter();

            bool fret = false;
            Presentation doc = null;
            try
            {
                doc = NativeApplication.Presentations.Open(fullName);
                fret = (doc != null);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex);
            }
            finally
            {
                // Runs whether or not Open threw; when Open failed, doc is still null and the
                // null-conditional calls do nothing.
                doc?.ComRelease();
                doc?.ComRelease();
            }

            Log.TraceExit($"{fret}");
            return fret;
        }

        public bool CanCompare(string filePathOriginal, string filePathRevised)
        {
            // Delegates entirely to the base class check on the two paths.
            return CanCompareFiles(filePathOriginal, filePathRevised);
        }

        /// <summary>
        /// Opens the original, merges the revised file into it and brings PowerPoint forward; true
        /// only when every step finishes without an exception, and any exception is logged as
        /// "Compare" and yields false.
        /// </summary>
        public bool Compare(string filePathOriginal, string filePathRevised)
        {
            bool fret = false;

            try
            {
                // Register and the Revoke further down bracket the Open, Merge and foreground
                // calls made on the PowerPoint application.
                OleMessageFilter.Register();

                Log.Debug($"open (visible): {filePathOriginal}");
                var pptOriginal = NativeApplication.Presentations.Open(filePathOriginal);
                Log.Debug("compare powerpoint documents");
                // Merge folds the revised presentation into pptOriginal, so the result is shown in
                // the original's window rather than as a new file.
                pptOriginal.Merge(filePathRevised);

                Log.Debug("make powerpoint application foreground");
                SetWindowForeground(pptOriginal);

                OleMessageFilter.Revoke();
                fret = true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "Compare");
            }

            return fret;
        }

        /// <summary>
        /// Reads the process that owns the active PowerPoint window, grants that process permission
        /// to take the foreground, then activates the application; the grant has to come before
        /// Activate for the focus change to be allowed.
        /// </summary>
        protected void SetWindowForeground(Presentation pres)
        {
            // make the document foreground, if the document is opened from email client, wordApp is supposed to be invisible
            IWorkNativeMethods.GetWindowThreadProcessId(new IntPtr(pres.Application.ActiveWindow.HWND), out uint processId);
            IWorkNativeMethods.AllowSetForegroundWindow(processId);
            pres.Application.Activate();
        }

        #region Document operations
        /// <summary>
        /// Wheter specific file name opened in current application?
        /// </summary>
        /// <param name="fileName">Document to query.</param>
        /// <returns></returns>
        public override bool IsFileOpened(string fileName)
        {
            // Checks only the normal Presentations collection; protected-view documents are not
            // seen by this overload.
            bool fret = false;

            try
            {
                foreach (Presentation temp in NativeApplication.Presentations)
                {
                    if (temp != null)
                    {
                        // Full paths are compared ordinally ignoring case, so "C:\Docs\A.pptx"
                        // matches "c:\docs\a.pptx", but a relative path or a bare file name never
                        // matches.
                        if (temp.FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            fret = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsFileOpened");
            }
            return fret;
        }

        public override bool IsFileOpened(string fileName, bool checkProtectedFile, out IWIntegratedDocument integratedDoc)
        {
            // Cleared first so every false result, including the empty-name and exception paths,
            // leaves the out value null.
            integratedDoc = null;

            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                // Protected-view windows are searched before normal presentations, so a file open
                // in both ways resolves to its protected-view copy.
                if (checkProtectedFile)
                {
                    foreach (ProtectedViewWindow o in NativeApplication.ProtectedViewWindows)
                    {
                        Presentation pres = o?.Presentation;
                        if (pres != null)
                        {
                            if (pres.FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                            {
                                integratedDoc = WPowerPointDocument.CreateInstance(pres, NativeApplication) as IWIntegratedDocument;
                                return true;
                            }
                        }
                    }
                }

                foreach (Presentation temp in NativeApplication.Presentations)
                {
                    if (temp != null)
                    {
                        if (temp.FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            integratedDoc = WPowerPointDocument.CreateInstance(temp, NativeApplication) as IWIntegratedDocument;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsFileOpened");
            }

            return false;
        }

        public override bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc)
        {
            // Defaults to including protected-view documents in the search.
            return IsFileOpened(fileName, true, out integratedDoc);
        }

        /// <summary>
        /// Finds an open presentation belonging to a drive document, either by one of the
        /// document's local paths or by a work-site profile with the same ID, searching
        /// protected-view windows first and then normal presentations.
        /// </summary>
        public override bool IsFileOpenedBySource(IWDriveDocument wSource, bool validateSourceFileOpened, out IWIntegratedDocument integratedDoc)
        {
            integratedDoc = null;

            // A missing source or an empty profile ID gives false before any COM access.
            if (wSource == null || string.IsNullOrEmpty(wSource.DocumentProfile.ID))
            {
                return false;
            }

            // the WSource file could be opened and is protected (worksite file open in protected mode, mainly file from email)
            // or the wsource file could open in normal way (file open in normal mode);
            // or the file could be a non-work site file;
            try
            {
                foreach (ProtectedViewWindow obj in NativeApplication.ProtectedViewWindows)
                {
                    Presentation pres = obj?.Presentation;
                    if (pres == null)
                    {
                        // A window with no presentation ends the protected-view scan; the search
                        // then goes on to the normal presentations.
                        break;
                    }

                    if (FoundOpenedDriveFile(wSource, pres))
                    {
                        // A path match returns the document only when validateSourceFileOpened is
                        // true; otherwise the loop moves to the next item without trying the ID
                        // comparison for this one.
                        if (!validateSourceFileOpened)
                        {
                            continue;
                        }

                        integratedDoc = WPowerPointDocument.CreateInstance(pres, NativeApplication) as IWIntegratedDocument;
                        return true;
                    }
                    else
                    {
                        // When no path matches, the presentation's full path is resolved to a
                        // work-site document and its ID compared with the source profile, which
                        // catches copies opened from other locations such as mail attachments.
                        if (WDocumentManager.IsWorkSiteDocument(pres.FullName, out IWDocument doc))
                        {
                            if (doc.HasSameID(wSource.DocumentProfile))
                            {
                                integratedDoc = WPowerPointDocument.CreateInstance(pres, NativeApplication) as IWIntegratedDocument;
                                return true;
                            }
                        }
                    }
                }

                foreach (Presentation pres in NativeApplication.Presentations)
                {
                    // As above, a null presentation ends the scan, and the method then returns
                    // false.
                    if (pres == null)
                    {
                        break;
                    }

                    if (FoundOpenedDriveFile(wSource, pres))
                    {
                        if (!validateSourceFileOpened)
                        {
                            continue;
                        }

                        integratedDoc = WPowerPointDocument.CreateInstance(pres, NativeApplication) as IWIntegratedDocument;
                        return true;
                    }
                    else
                    {
                        if (WDocumentManager.IsWorkSiteDocument(pres.FullName, out IWDocument doc))
                        {
                            if (doc.HasSameID(wSource.DocumentProfile))
                            {
                                integratedDoc = WPowerPointDocument.CreateInstance(pres, NativeApplication) as IWIntegratedDocument;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsFileOpenedBySource");
            }

            return false;
        }

        /// <summary>
        /// detect whether the specified file is opened in protected mode
        /// </summary>
        /// <param name="fileName">Document to query.</param>
        /// <returns></returns>
        public override bool IsFileProtected(string fileName)
        {
            // Only protected-view windows are consulted, so a file open normally gives false; an
            // empty name gives false without COM access.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                foreach (ProtectedViewWindow obj in NativeApplication.ProtectedViewWindows)
                {
                    Presentation pres = obj?.Presentation;
                    if (pres != null)
                    {
                        if (pres.FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                // A busy PowerPoint rejecting the call is not logged, but the method still returns
                // false, so "not protected" can also mean "could not ask".
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    // skip repeatable Call was rejected by callee (0x8001010A (RPC_E_SERVERCALL_RETRYLATER))
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsPresentationProtected");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsPresentationProtected");
            }
            return false;
        }

        /// <summary>
        /// True when any of the source's paths equals the presentation's full path, ignoring case;
        /// an empty Paths array gives false.
        /// </summary>
        private static bool FoundOpenedDriveFile(IWDriveDocument wSource, Presentation pres)
        {
            bool found = false;
            string[] paths = wSource.Paths;
            foreach (var pt in paths)
            {
                if (pt.Equals(pres.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    // file is opened and outside iwork management, return it directly.
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Searches normal presentations first and protected-view windows only when
        /// includeProtectedFile is true, the reverse of the order used by IsFileOpened; an empty
        /// name, no match or an exception all yield null.
        /// </summary>
        public override IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    return null;
                }

                foreach (Presentation presen in NativeApplication.Presentations)
                {
                    if (presen != null)
                    {
                        if (presen.FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            return WPowerPointDocument.CreateInstance(presen, NativeApplication) as IWOfficeDocument;
                        }
                    }
                }

                if (includeProtectedFile)
                {
                    // worksite file could from email or browser cache, in protected mode
                    foreach (ProtectedViewWindow o in NativeApplication.ProtectedViewWindows)
                    {
                        Presentation pres = o?.Presentation;
                        if (pres != null)
                        {
                            if (pres.FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                            {
                                return WPowerPointDocument.CreateInstance(pres, NativeApplication) as IWOfficeDocument;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetOfficeDocument");
                return null;
            }
            return null;
        }

        /// <summary>
        /// Tries three sources in turn: the active protected-view window, then ActivePresentation,
        /// then the last item of Presentations; each of the first two stages can fail silently and
        /// fall through to the next.
        /// </summary>
        public override IWOfficeDocument ActiveDocument
        {
            get
            {
                try
                {
                    // if in protected and normal mode, prefer to get the protected mode first
                    if (NativeApplication.ProtectedViewWindows?.Count > 0)
                    {
                        foreach (ProtectedViewWindow pProtected in NativeApplication.ProtectedViewWindows)
                        {
                            // Only a protected-view window whose Active state is exactly msoTrue
                            // is chosen; the first such window wins.
                            if (pProtected.Active == MsoTriState.msoTrue)
                            {
                                // The active-document results use the COM-release factory, so the
                                // returned wrapper owns its presentation reference, unlike the
                                // fallback below.
                                return WPowerPointDocument.CreateComReleaseInstance(pProtected.Presentation, NativeApplication) as IWOfficeDocument;
                            }
                        }
                    }

                    if (NativeApplication.Presentations?.Count > 0)
                    {
                        // Get Active presentation would return error? skip.
                        // The information about private HWND property can be found in the VBA object
                        // browser, but usage of this property is not supported at this time.
                        // Or https://social.msdn.microsoft.com/Forums/office/en-US/74e5c1c0-5593-4a71-a53e-09ea89028c94/getting-the-iddispatch-left-hanging-powerpointapplicationactivepresentation?forum=vsto
                        if (NativeApplication?.Windows.Count > 0)
                        {
                            return WPowerPointDocument.CreateComReleaseInstance(NativeApplication.ActivePresentation, NativeApplication) as IWOfficeDocument;
                        }
                    }
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                    {
                        // skip repeatable Call was rejected by callee (0x8001010A (RPC_E_SERVERCALL_RETRYLATER))
                        WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetActivePresentation");
                    }
                }
                catch (Exception ex)
                {
                    // Non-COM failures in this first stage are logged at Error level, while the
                    // fallback stage below logs them only at Debug level.
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, "GetActivePresentation");
                }

                try
                {
                    // is not working always? this object is no access for drag drop from email client for example.
                    Presentations presentations = NativeApplication?.Presentations;
                    Microsoft.Office.Interop.PowerPoint.DocumentWindows windows = NativeApplication?.Windows;
                    if (presentations != null && presentations.Count > 0 && windows != null && windows.Count > 0)
                    {
                        // Interop collections are 1-based, so presentations[presentations.Count]
                        // is the last one; with three presentations this reads item 3.
                        return WPowerPointDocument.CreateInstance(presentations[presentations.Count], NativeApplication) as IWOfficeDocument;
                    }
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                    {
                        // skip repeatable Call was rejected by callee (0x8001010A (RPC_E_SERVERCALL_RETRYLATER))
                        WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetActivePresentation2");
                    }
                }
                catch (Exception ex)
                {
                    // 20141112: screen dump could stop here, do not know the exact reason.
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetActivePresentation from collection");
                }

                // Reached when every stage found nothing or threw.
                Log.Debug("Found no active presentation.");
                return null;
            }
        }

        /// <summary>
        /// Turns a bare file name into the full path of an open presentation; null or empty input
        /// is returned unchanged.
        /// </summary>
        public override string GetOpenedFullNameByName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            // a Autor/Word bug on slash conversion, which hide the file path , but only name in com method
            if (!string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
            {
                return fileName;
            }

            try
            {
                foreach (Presentation pres in NativeApplication.Presentations)
                {
                    if (pres != null)
                    {
                        // Compares against Name, the file name without its folder, and returns
                        // FullName from the first match; normal presentations are tried before
                        // protected-view windows.
                        if (string.Compare(pres.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return pres.FullName;
                        }
                    }
                }

                foreach (ProtectedViewWindow obj in NativeApplication.ProtectedViewWindows)
                {
                    Presentation pres = obj?.Presentation;
                    if (pres != null)
                    {
                        if (string.Compare(pres.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return pres.FullName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetOpenedFullNameByName");
                // Failure and no-match both return null, unlike the unchanged return for empty
                // input.
                return null;
            }

            return null;
        }

        /// <summary>
        /// Close specific file.
        /// </summary>
        /// <param name="fileName">Document to close.</param>
        /// <returns></returns>
        public override bool CloseFile(string fileName)
        {
            Log.TraceEnter($"Close file '{fileName}'.");

            try
            {
                // The combined count including protected-view windows is read first, so nothing is
                // scanned when PowerPoint has no documents at all.
                if (GetFileCount(true) > 0)
                {
                    // find protected mode file first
                    foreach (ProtectedViewWindow o in NativeApplication.ProtectedViewWindows)
                    {
                        if (o?.Presentation != null)
                        {
                            if (string.Compare(o.Presentation.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // Closing the protected-view window closes the document shown in
                                // it.
                                o.Close();
                                Log.TraceExit();
                                return true;
                            }
                        }
                    }

                    // else try another open mode file
                    foreach (Presentation temp in NativeApplication.Presentations)
                    {
                        if (temp != null)
                        {
                            if (string.Compare(temp.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                temp.Close();
                                Log.TraceExit();
                                return true;
                            }
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                // COM failures are logged at Debug level and other exceptions at Error level; both
                // end with false.
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "CloseFile");
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "CloseFile");
            }
            Log.TraceExit();
            return false;
        }

        /// <summary>
        /// Does any file opened in side current application?
        /// </summary>
        /// <returns></returns>
        public override int GetFileCount(bool includeProtectedFile)
        {
            Log.TraceEnter();
            int iCount = 0;

            try
            {
                var presens = NativeApplication.Presentations;
                if (presens != null)
                {
                    iCount = presens.Count;
                }

                if (includeProtectedFile)
                {
                    var pViews = NativeApplication.ProtectedViewWindows;
                    if (pViews != null)
                    {
                        iCount += pViews.Count;
                    }
                }
            }
            catch (COMException ex)
            {
                // On a failure the count gathered so far is returned, so an exception while
                // reading ProtectedViewWindows still yields the presentation count.
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    // skip repeatable Call was rejected by callee (0x8001010A (RPC_E_SERVERCALL_RETRYLATER))
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetFileCount");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetFileCount");
            }

            Log.TraceExit($"return : {iCount}");
            return iCount;
        }
        #endregion Document operations

        #region Application operations
        /// <summary>
        /// Returns the application's main window handle, or IntPtr.Zero if reading HWND throws.
        /// </summary>
        public override IntPtr GetActiveWindowHandle()
        {
            IntPtr hWnd = IntPtr.Zero;
            try
            {
                hWnd = new IntPtr(NativeApplication.HWND);
            }
            catch { }
            return hWnd;
        }

        /// <summary>
        /// Removes the file from PowerPoint's recent-files list and, when deleteLocal is set,
        /// deletes the local file if it exists; the result mirrors the MRU removal, and any
        /// exception, including a failed delete, turns it into false.
        /// </summary>
        public override bool RemoveFromFileMRU(string fileName, bool deleteLocal)
        {
            bool bRet = false;
            Log.TraceEnter();

            try
            {
                // remove from mru list
                string subKeyPath = @"Software\Microsoft\Office\" + NativeApplication.Version + @"\PowerPoint\User MRU";
                // The display limit comes from a separate "File MRU" key read by
                // GetMaxRecentDisplay.
                bRet = BaseRemoveFileMRU(fileName, subKeyPath, GetMaxRecentDisplay());

                // remove the released file
                if (deleteLocal)
                {
                    if (FileUtil.FileExists(fileName) == FileUtil.FileExistResult.fileExisted)
                    {
                        Log.Debug($"Attempt to delete local file: {fileName}.");
                        FileUtil.DeleteFile(fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "DeleteLocalFile");
            }
            Log.TraceExit($"{bRet}");
            return bRet;
        }

        /// <summary>
        ///  Retrieve from registry the max recent display option.
        /// </summary>
        private int GetMaxRecentDisplay()
        {
            // max recent
            string subKeyPath = @"Software\Microsoft\Office\" + NativeApplication.Version + @"\PowerPoint\File MRU";
            // Opened read-only; a missing key skips straight to the default of 50.
            using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(subKeyPath, false))
            {
                if (key != null)
                {
                    // The value is turned into text and parsed, so both string and numeric
                    // registry values work; a missing value also gives 50, and text that does not
                    // parse falls through to 50.
                    if (int.TryParse(key.GetValue("Max Display", 50).ToString(), out int maxRecent))
                    {
                        return maxRecent;
                    }
                }
            }
            return 50; // powerpoint default value
        }
        #endregion Application operations

        #region For IDisposable

        /// <summary>
        /// The native application is released only for wrappers made by CreateComReleaseInstance,
        /// and only on the first call; base.Dispose still runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (ReleaseComObject)
                {
                    // NativeApplication is nulled right after release, so any later member call on
                    // this wrapper fails instead of using a released object.
                    DisposeComInstance(NativeApplication);
                    NativeApplication = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion For IDisposable
    }
}
