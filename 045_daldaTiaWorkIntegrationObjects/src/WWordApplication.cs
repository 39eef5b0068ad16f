using System;
using System.IO;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Microsoft.Office.Interop.Word;

using Com.daldaTia.iwCommandUtilities;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// The Word application wrapper: open documents and protected-view windows, compare, MRU.
    /// </summary>
    public class WWordApplication : WOfficeApplication, IWWordApplication
    {
        private bool disposedValue;
        private string compareOptions = string.Empty;

        protected Application NativeApplication { get; set; }
        protected override string ApplicationName => "Microsoft Word";

        protected override string ApplicationExePath => FileUtil.GetExecFileAssociatedToExtension(".docx", "open", true);

        private WWordApplication(Application app) : base()
        {
            NativeApplication = app ?? throw new ArgumentNullException(nameof(app));
        }

        public static IWWordApplication CreateInstance(Application app)
        {
            return new WWordApplication(app);
        }

        public static IWWordApplication CreateComReleaseInstance(Application app)
        {
            var ret = new WWordApplication(app) { ReleaseComObject = true };
            ret.OnCreateComInstance();
            return ret;
        }

        public override bool Visible => NativeApplication.Visible;

        public override bool CanSupportOleLinking()
        {
            return true;
        }

        public bool ConfirmConversionsOption
        {
            get { return NativeApplication.Options.ConfirmConversions; }
            set { NativeApplication.Options.ConfirmConversions = value; }
        }

        protected override bool OnOpenDocument(string fullName)
        {
            try
            {
                object fileName = fullName;
                return NativeApplication.Documents.Open(ref fileName) != null;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "OnOpenDocument");
            }
            return false;
        }

        public bool CanCompare(string filePathOriginal, string filePathRevised)
        {
            return CanCompareFiles(filePathOriginal, filePathRevised);
        }

        /// <summary>
        /// Keeps the compare options the next Compare hands to Word.
        /// </summary>
        public void ParseCompareOptions(string options)
        {
            compareOptions = options ?? string.Empty;
        }

        public bool Compare(string filePathOriginal, string filePathRevised)
        {
            try
            {
                OleMessageFilter.Register();
                object original = filePathOriginal, revised = filePathRevised;
                Document docOriginal = NativeApplication.Documents.Open(ref original);
                Document docRevised = NativeApplication.Documents.Open(ref revised);
                Log.Debug($"compare word documents ({compareOptions})");
                NativeApplication.CompareDocuments(docOriginal, docRevised);
                OleMessageFilter.Revoke();
                return true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "Compare");
            }
            return false;
        }

        public override bool IsFileOpened(string fileName, bool checkProtectedFile, out IWIntegratedDocument integratedDoc)
        {
            integratedDoc = GetOfficeDocument(fileName, checkProtectedFile);
            return integratedDoc != null;
        }

        public override bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc)
        {
            return IsFileOpened(fileName, true, out integratedDoc);
        }

        public override bool IsFileOpenedBySource(IWDriveDocument wSource, bool validateSourceFileOpened, out IWIntegratedDocument integratedDoc)
        {
            integratedDoc = null;
            if (wSource == null || string.IsNullOrEmpty(wSource.DocumentProfile.ID))
            {
                return false;
            }

            try
            {
                foreach (Document doc in OpenedDocuments(true))
                {
                    bool found = Array.Exists(wSource.Paths, p => p.Equals(doc.FullName, StringComparison.OrdinalIgnoreCase));
                    if (found && !validateSourceFileOpened)
                    {
                        continue;
                    }

                    if (found || (WDocumentManager.IsWorkSiteDocument(doc.FullName, out IWDocument wDoc) && wDoc.HasSameID(wSource.DocumentProfile)))
                    {
                        integratedDoc = WWordDocument.CreateInstance(doc, NativeApplication) as IWIntegratedDocument;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsFileOpenedBySource");
            }
            return false;
        }

        public override bool IsFileProtected(string fileName)
        {
            try
            {
                foreach (ProtectedViewWindow pv in NativeApplication.ProtectedViewWindows)
                {
                    if (string.Compare(pv?.Document?.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "IsFileProtected");
            }
            return false;
        }

        public override IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            try
            {
                foreach (Document doc in OpenedDocuments(includeProtectedFile))
                {
                    if (string.Compare(doc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return WWordDocument.CreateInstance(doc, NativeApplication) as IWOfficeDocument;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetOfficeDocument");
            }
            return null;
        }

        public override IWOfficeDocument ActiveDocument
        {
            get
            {
                try
                {
                    Document doc = NativeApplication.ActiveProtectedViewWindow?.Document ?? NativeApplication.ActiveDocument;
                    return doc == null ? null : WWordDocument.CreateInstance(doc, NativeApplication) as IWOfficeDocument;
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, "ActiveDocument");
                }
                return null;
            }
        }

        public override string GetOpenedFullNameByName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
            {
                return fileName;
            }

            try
            {
                foreach (Document doc in OpenedDocuments(true))
                {
                    if (string.Compare(doc.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return doc.FullName;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetOpenedFullNameByName");
            }
            return null;
        }

        public override bool CloseFile(string fileName)
        {
            try
            {
                foreach (ProtectedViewWindow pv in NativeApplication.ProtectedViewWindows)
                {
                    if (string.Compare(pv?.Document?.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        pv.Close();
                        return true;
                    }
                }

                foreach (Document doc in NativeApplication.Documents)
                {
                    if (string.Compare(doc?.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        doc.Close();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "CloseFile");
            }
            return false;
        }

        public override int GetFileCount(bool includeProtectedFile)
        {
            int iCount = 0;
            try
            {
                iCount = NativeApplication.Documents?.Count ?? 0;
                if (includeProtectedFile)
                {
                    iCount += NativeApplication.ProtectedViewWindows?.Count ?? 0;
                }
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetFileCount");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetFileCount");
            }
            return iCount;
        }

        public override IntPtr GetActiveWindowHandle()
        {
            try
            {
                return new IntPtr(NativeApplication.ActiveWindow.Hwnd);
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        public override bool RemoveFromFileMRU(string fileName, bool deleteLocal)
        {
            bool bRet = false;
            try
            {
                foreach (RecentFile rf in NativeApplication.RecentFiles)
                {
                    if (string.Compare(Path.Combine(rf.Path, rf.Name), fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        rf.Delete();
                        bRet = true;
                        break;
                    }
                }

                if (deleteLocal && FileUtil.FileExists(fileName) == FileUtil.FileExistResult.fileExisted)
                {
                    FileUtil.DeleteFile(fileName);
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "RemoveFromFileMRU");
            }
            return bRet;
        }

        /// <summary>
        /// The open documents, with the documents of the protected-view windows after them.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Document> OpenedDocuments(bool includeProtectedFile)
        {
            foreach (Document doc in NativeApplication.Documents)
            {
                if (doc != null) yield return doc;
            }

            if (includeProtectedFile)
            {
                foreach (ProtectedViewWindow pv in NativeApplication.ProtectedViewWindows)
                {
                    if (pv?.Document != null) yield return pv.Document;
                }
            }
        }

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
    }
}
