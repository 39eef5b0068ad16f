/*
 * Wraps a running Microsoft Visio COM Application for the shared Office integration layer, in the
 * same way as the Project wrapper. It reports which drawings are open, returns them as
 * WVisioDocument wrappers, closes and prints them, and cleans Visio's recent-file registry list.
 * Lookups scan NativeApplication.Documents and compare FullName ordinal and ignoring case. Most
 * failures are logged or swallowed and reported as not found, zero or false. Unlike Project, Visio
 * supplies a main window handle and printing, and its Version string is normalised before registry
 * paths are built.
 */
using System;
using System.Text.RegularExpressions;

using daldaTia.IWInterfaces;
using Microsoft.Office.Interop.Visio;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Com.daldaTia.iwCommandUtilities;

namespace daldaTia.Work.Integration.Objects
{

    public class WVisioApplication : WOfficeApplication, IWVisioApplication
    {
        #region Def

        /// <summary>
        /// Live Visio Application, non-null from construction until Dispose clears it for an owning
        /// wrapper.
        /// </summary>
        protected Application NativeApplication { get; set; }
        protected override string ApplicationName { get { return "Microsoft Visio"; } }
        /// <summary>
        /// Executable registered for opening .vsdx files, resolved on each read.
        /// </summary>
        protected override string ApplicationExePath { get { return FileUtil.GetExecFileAssociatedToExtension(".vsdx", "open", true); } }

        #endregion Def

        #region Constructor

        /// <summary>
        /// Private constructor. A null app throws immediately, so later members can assume an
        /// Application exists.
        /// </summary>
        private WVisioApplication(Application app)
        {
            NativeApplication = app ?? throw new ArgumentNullException("app");
        }

        public static IWVisioApplication CreateInstance(Application app)
        {
            return new WVisioApplication(app);
        }

      
        /// <summary>
        /// Sets ReleaseComObject before OnCreateComInstance, which makes this wrapper responsible
        /// for releasing the Application in Dispose.
        /// </summary>
        public static IWVisioApplication CreateComReleaseInstance(Application app)
        {
            WVisioApplication inst = new WVisioApplication(app) { ReleaseComObject = true };

            inst.OnCreateComInstance();

            return inst;
        }

        #endregion Constructor

        #region Public method

        public override bool Visible
        {
            get
            {
                return NativeApplication.Visible;
            }
        }

        /// <summary>
        /// Visio is reported as not supporting OLE linking.
        /// </summary>
        public override bool CanSupportOleLinking()
        {
            return false;
        }

        /// <summary>
        /// FullName scan ignoring case that stops at the first match. A COM error is logged and
        /// reported as not open.
        /// </summary>
        public override bool IsFileOpened(string fileName)
        {
            bool bOpened = false;

            try
            {
                foreach (Document doc in NativeApplication.Documents)
                {
                    if (doc != null && string.Compare(doc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bOpened = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"IsFileOpened");
            }

            return bOpened;
        }
        /// <summary>
        /// Returns false for an empty name before any COM call. A match is wrapped by
        /// WVisioDocument.CreateInstance.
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
                foreach (Document doc in NativeApplication.Documents)
                {
                    if (doc != null && string.Compare(doc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        integratedDoc = WVisioDocument.CreateInstance(doc, NativeApplication) as IWIntegratedDocument;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"IsFileOpened");
            }

            return false;
        }
        /// <summary>
        /// Forwards with checkProtectedFile set to true.
        /// </summary>
        public override bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc)
        {
            return this.IsFileOpened(fileName, true, out integratedDoc);
        }
        /// <summary>
        /// Matches an open drawing to a drive document by any local path in wSource.Paths. Failing
        /// that, it uses the WorkSite profile ID that WDocumentManager finds for the drawing's
        /// path. An absent source or empty profile ID returns false at once.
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
                foreach (Document doc in NativeApplication.Documents)
                {
                    if (doc == null)
                    {
                        // A null entry stops the scan entirely.
                        break;
                    }
                    else if (FoundOpenedDriveFile(wSource, doc))
                    {
                        // With validateSourceFileOpened false, a drawing whose path matches is
                        // skipped without the profile-ID check, and scanning moves on to the next
                        // drawing.
                        if (!validateSourceFileOpened)
                        {
                            continue;
                        }
                        integratedDoc = WVisioDocument.CreateInstance(doc, NativeApplication) as IWIntegratedDocument;

                        return true;
                    }
                    else
                    {
                        if (WDocumentManager.IsWorkSiteDocument(doc.FullName, out IWDocument wProfile) && wProfile.HasSameID(wSource.DocumentProfile))
                        {
                            integratedDoc = WVisioDocument.CreateInstance(doc, NativeApplication) as IWIntegratedDocument;

                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"IsFileOpenedBySource");
            }

            return false;
        }
        /// <summary>
        /// True if any source path equals the drawing's FullName, ignoring case.
        /// </summary>
        private static bool FoundOpenedDriveFile(IWDriveDocument wSource, Document doc)
        {
            bool found = false;

            foreach (string path in wSource.Paths)
            {
                if (string.Compare(path, doc.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Expands a bare name such as "plan.vsdx" to the FullName of the open drawing with that
        /// Name, skipping null entries. Empty input, or a name with a directory part, comes back
        /// unchanged. Null means no match or a COM failure.
        /// </summary>
        public override string GetOpenedFullNameByName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            else if (!string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(fileName)))
            {
                return fileName;
            }

            try
            {
                foreach (Document doc in NativeApplication.Documents)
                {
                    if (doc != null && string.Compare(doc.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return doc.FullName;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"GetOpenedFullNameByName");
            }

            return null;
        }

        /// <summary>
        /// Prints the first drawing whose FullName matches and reports true; false when none
        /// matches.
        /// </summary>
        public override bool PrintoutOpenedFile(string fileName)
        {
            bool printed = false;

            try
            {
                foreach (Document doc in NativeApplication.Documents)
                {
                    if (doc != null && string.Compare(doc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        doc.Print();
                        printed = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // This one HResult from Print is counted as printed and not logged. Every other
                // exception is logged and leaves the result false.
                if (ex.HResult == -2032466955)
                {
                    printed = true;
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"PrintoutOpenedFile");
                }
            }

            return printed;
        }

        /// <summary>
        /// Null when Visio reports no open documents or a COM call throws; otherwise Visio's
        /// ActiveDocument is wrapped.
        /// </summary>
        public override IWOfficeDocument ActiveDocument
        {
            get
            {
                try
                {
                    if (NativeApplication.Documents?.Count == 0)
                    {
                        return null;
                    }

                    return WVisioDocument.CreateInstance(NativeApplication.ActiveDocument, NativeApplication) as IWOfficeDocument;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Visio's 32-bit main window handle. Any failure is swallowed and IntPtr.Zero is returned.
        /// </summary>
        public override IntPtr GetActiveWindowHandle()
        {
            IntPtr hwnd = IntPtr.Zero;

            try
            {
                hwnd = new IntPtr(NativeApplication.WindowHandle32);
            }
            catch
            {

            }

            return hwnd;
        }

        /// <summary>
        /// Count check, then the same FullName scan as IsFileOpened. Returns a non-owning
        /// WVisioDocument wrapper, or null on no match or a logged error.
        /// </summary>
        public override IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile)
        {
            try
            {
                if (GetFileCount(includeProtectedFile) == 0)
                {
                    return null;
                }

                foreach (Document doc in NativeApplication.Documents)
                {
                    if (doc != null && string.Compare(doc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return WVisioDocument.CreateInstance(doc, NativeApplication) as IWOfficeDocument;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"GetOfficeDocument");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Closes the Document returned by GetDocumentByName, then hands it to ComUtil.ComRelease.
        /// The result is true only if a document matched and neither call threw.
        /// </summary>
        public override bool CloseFile(string fileName)
        {
            Log.TraceEnter();

            bool bSuccess = false;

            try
            {
                if (NativeApplication == null || string.IsNullOrEmpty(fileName))
                {
                    return bSuccess;
                }

                Document doc = GetDocumentByName(fileName);

                if (doc != null)
                {
                    doc.Close();
                    ComUtil.ComRelease(doc);
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceFatal, ex, @"CloseFile");
            }

            Log.TraceExit();
            return bSuccess;
        }

        /// <summary>
        /// Number of open Visio documents. It is 0 when the collection is null or any exception
        /// occurs, and such exceptions are swallowed without logging.
        /// </summary>
        public override int GetFileCount(bool includeProtectedFile)
        {
            int docCount = 0;

            try
            {
                Documents docs = NativeApplication.Documents;

                if (docs != null)
                {
                    docCount = docs.Count;
                }
            }
            catch
            {

            }

            return docCount;
        }

        /// <summary>
        /// Removes fileName from Visio's User MRU registry list through the base helper and can
        /// also delete the local file. The result reflects only the MRU removal, and any exception
        /// resets it to false.
        /// </summary>
        public override bool RemoveFromFileMRU(string fileName, bool deleteLocal)
        {
            bool bDeleted = false;

            Log.TraceEnter();

            try
            {
                // Every non-digit in the Version string becomes a dot, for example "16,0" becomes
                // "16.0", so the registry path uses a dotted version.
                string verNum = Regex.Replace(NativeApplication.Version, @"[^0-9]", @".");
                string mruSubKey = @"Software\Microsoft\Office\" + verNum + @"\Visio\User MRU";
                bDeleted = BaseRemoveFileMRU(fileName, mruSubKey, GetMaxRecentDisplay());

                if (deleteLocal && FileUtil.FileExists(fileName) == FileUtil.FileExistResult.fileExisted)
                {
                    Log.Debug(string.Format("Attempt to delete local file: {0}.", fileName));
                    FileUtil.DeleteFile(fileName);
                }
            }
            catch (Exception ex)
            {
                bDeleted = false;
                WProdCloudLog.PublishException(ExceptionType.iTraceWarn, ex, @"RemoveFromFileMRU");
            }

            Log.TraceExit(string.Format("{0}", bDeleted));
            return bDeleted;
        }

        #endregion Public method

        #region Helpers

        /// <summary>
        /// Returns the live Visio Document whose FullName matches. It returns null for a missing
        /// application, an empty name, no documents, no match, or a COM error, which is logged as
        /// fatal.
        /// </summary>
        private Document GetDocumentByName(string fileName)
        {
            if (NativeApplication != null && !string.IsNullOrEmpty(fileName))
            {
                try
                {
                    if (NativeApplication.Documents?.Count > 0)
                    {
                        foreach (Document doc in NativeApplication.Documents)
                        {
                            if (string.Compare(doc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                return doc;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.iTraceFatal, ex, @"GetDocumentByName");
                }
            }
            return null;
        }

        /// <summary>
        /// Max Display value from Visio's File MRU key, using the same normalised version. It is 50
        /// when the key is missing or the value does not parse.
        /// </summary>
        private int GetMaxRecentDisplay()
        {
            string verNum = Regex.Replace(NativeApplication.Version, @"[^0-9]", @".");
            string mruSubKey = @"Software\Microsoft\Office\" + verNum + @"\Visio\File MRU";
            using (IfIWorkRegistryKey mruKey = IWorkRegistry.CurrentUser().OpenSubKey(mruSubKey, false))
            {
                if (mruKey != null)
                {
                    if (int.TryParse(mruKey.GetValue(@"Max Display", 50).ToString(), out int maxNum))
                    {
                        return maxNum;
                    }
                }
            }

            return 50;
        }

        #endregion Helpers

        #region Dispose

        /// <summary>
        /// Makes the COM release run at most once across repeated Dispose calls.
        /// </summary>
        private bool disposedValue; 
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only an owning wrapper releases the Application and clears the reference.
                if (this.ReleaseComObject)
                {
                    this.DisposeComInstance(NativeApplication);
                    NativeApplication = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion Dispose
    }
   
}
