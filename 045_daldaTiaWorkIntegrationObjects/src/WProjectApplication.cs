/*
 * Wraps a running Microsoft Project COM Application for the shared Office integration layer. It
 * reports which project files are open, returns the active or a named project as a
 * WProjectDocument, closes projects, and cleans Project's recent-file list. Lookups scan
 * NativeApplication.Projects and compare each project's FullName with the requested path, ordinal
 * and ignoring case. Most of them catch and log a COM failure and then report "not found" rather
 * than throwing. Instances come only from the two static factories. The COM-release factory makes
 * the wrapper own the Application reference, so Dispose releases it and clears NativeApplication.
 */
using System;
using System.IO;

using daldaTia.IWInterfaces;
using Microsoft.Office.Interop.MSProject;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System.Runtime.InteropServices;
using Com.daldaTia.iwCommandUtilities;

namespace daldaTia.Work.Integration.Objects
{
    public class WProjectApplication : WOfficeApplication, IWProjectApplication
    {
        #region Def

        /// <summary>
        /// Live COM Application that every member queries. The constructor sets it non-null, and
        /// only Dispose clears it, and only when this wrapper owns the reference.
        /// </summary>
        protected Application NativeApplication { get; set; }
        protected override string ApplicationName { get { return "Microsoft Project"; } }
        /// <summary>
        /// Resolved on each read from the executable registered for the "open" verb of the .mpp
        /// extension.
        /// </summary>
        protected override string ApplicationExePath { get { return FileUtil.GetExecFileAssociatedToExtension(".mpp", "open", true); } }

        #endregion Def

        #region Constructor

        /// <summary>
        /// Private, so instances come only from CreateInstance or CreateComReleaseInstance. A null
        /// app throws ArgumentNullException at once instead of failing later on the first COM call.
        /// </summary>
        private WProjectApplication(Application app)
        {
            this.NativeApplication = (app ?? throw new ArgumentNullException("app"));
        }
        public static IWProjectApplication CreateInstance(Application app)
        {
            return new WProjectApplication(app);
        } 
        /// <summary>
        /// Same as CreateInstance, but the wrapper takes ownership of the COM reference.
        /// ReleaseComObject is set before OnCreateComInstance runs, and Dispose later releases
        /// NativeApplication.
        /// </summary>
        public static IWProjectApplication CreateComReleaseInstance(Application app)
        {
            WProjectApplication inst = new WProjectApplication(app) { ReleaseComObject = true };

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
        /// Project is reported as not supporting OLE linking.
        /// </summary>
        public override bool CanSupportOleLinking()
        {
            return false;
        }
        /// <summary>
        /// Linear scan of open projects that stops at the first match. A COM failure is logged and
        /// the method returns false, so callers cannot tell an error from "not open".
        /// </summary>
        public override bool IsFileOpened(string fileName)
        {
            bool bOpened = false;

            try
            {
                foreach (Project pj in NativeApplication.Projects)
                {
                    if (pj != null && string.Compare(pj.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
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
        /// An empty name returns false without touching COM. A match is wrapped with
        /// WProjectDocument.CreateInstance, which does not flag the document to release the COM
        /// project on dispose.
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
                foreach (Project pj in NativeApplication.Projects)
                {
                    if (pj != null && string.Compare(pj.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        integratedDoc = WProjectDocument.CreateInstance(pj, NativeApplication) as IWIntegratedDocument;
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
        /// Convenience overload that forwards with checkProtectedFile set to true.
        /// </summary>
        public override bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc)
        {
            return this.IsFileOpened(fileName, true, out integratedDoc);
        }
        /// <summary>
        /// Finds the open project that belongs to a drive document. It first compares the project's
        /// path with every local path in wSource.Paths. If none matches, it asks WDocumentManager
        /// whether the path is a WorkSite document whose profile ID equals the source's. It returns
        /// false early when there is no source or its profile ID is empty.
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
                foreach (Project pj in NativeApplication.Projects)
                {
                    if (pj == null)
                    {
                        // A null entry ends the whole scan rather than skipping to the next
                        // project.
                        break;
                    }
                    else if (FoundOpenedDriveFile(wSource, pj))
                    {
                        // With validateSourceFileOpened false, a path match is passed over and the
                        // profile-ID check in the else branch is not tried for that project. Only
                        // other projects can then produce a result.
                        if (!validateSourceFileOpened)
                        {
                            continue;
                        }
                        integratedDoc = WProjectDocument.CreateInstance(pj, NativeApplication) as IWIntegratedDocument;
                        return true;
                    }
                    else
                    {
                        if (WDocumentManager.IsWorkSiteDocument(pj.FullName, out IWDocument wProfile) && wProfile.HasSameID(wSource.DocumentProfile))
                        {
                            integratedDoc = WProjectDocument.CreateInstance(pj, NativeApplication) as IWIntegratedDocument;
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
        /// True when any of the source's paths equals the project's FullName, ignoring case; an
        /// empty Paths collection gives false.
        /// </summary>
        private static bool FoundOpenedDriveFile(IWDriveDocument wSource, Project pj)
        {
            bool found = false;

            foreach (string path in wSource.Paths)
            {
                if (string.Compare(path, pj.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Turns a bare file name into the full path of the open project with that Name. Input that
        /// is empty or already has a directory part is returned unchanged. For example, "plan.mpp"
        /// returns the FullName of the open project named plan.mpp, and null comes back when none
        /// matches or COM fails.
        /// </summary>
        public override string GetOpenedFullNameByName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            else if (!string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
            {
                return fileName;
            }

            try
            {
                foreach (Project pj in NativeApplication.Projects)
                {
                    if (pj == null)
                    {
                        break;
                    }
                    else if (string.Compare(pj.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return pj.FullName;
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
        /// Returns the active project wrapped as a document, or null when a COM call throws.
        /// </summary>
        public override IWOfficeDocument ActiveDocument
        {
            get
            {
                // in case of NativeApplication=null, try catch catch exception
                Project pj = null;

                try
                {
                    if (GetFileCount(true) > 0)
                    {
                        pj = NativeApplication.ActiveProject;

                        if (pj == null)
                        {
                            // Falls back to the first project; Project's COM collections are
                            // 1-based, so index 1 is the first entry.
                            pj = NativeApplication.Projects[1];
                        }
                    }
                }
                catch
                {
                    return null;
                }

                // When no project is open, pj stays null and WProjectDocument.CreateInstance
                // returns null for it.
                return WProjectDocument.CreateInstance(pj, NativeApplication) as IWOfficeDocument;
            }
        }

        /// <summary>
        /// No window handle is obtained from Project here, so IntPtr.Zero is always returned.
        /// </summary>
        public override IntPtr GetActiveWindowHandle()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Exact FullName match, ignoring case. The count check first skips enumeration when
        /// nothing is open, and any exception is logged and gives null.
        /// </summary>
        public override IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile)
        {
            try
            {
                if (GetFileCount(includeProtectedFile) == 0)
                {
                    return null;
                }

                foreach (Project pj in NativeApplication.Projects)
                {
                    if (pj != null && string.Compare(pj.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return WProjectDocument.CreateInstance(pj, NativeApplication) as IWOfficeDocument;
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
        /// Returns false without action for a null application or an empty name, and also when no
        /// open project matches.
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

                // FileCloseEx acts on the active project, so the named project is activated first,
                // and pjPromptSave lets Project ask the user about unsaved changes. True means the
                // call returned, not that the file closed.
                foreach (Project pj in NativeApplication.Projects)
                {
                    if (pj != null && string.Compare(pj.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        pj.Activate();
                        NativeApplication.FileCloseEx(PjSaveType.pjPromptSave);
                        bSuccess = true;
                        break;
                    }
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
        /// Number of open projects; 0 when the collection is null or a COM call throws.
        /// </summary>
        public override int GetFileCount(bool includeProtectedFile)
        {
            int pjCount = 0;

            try
            {
                Projects pjs = NativeApplication.Projects;

                if (pjs != null)
                {
                    pjCount = pjs.Count;
                }
            }
            catch (COMException ex)
            {
                // A retry-later rejection from a busy server still yields 0 but is not logged,
                // while other COM errors are logged. Non-COM exceptions are not caught here.
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.iTraceError, ex, @"GetProjectCount");
                }
            }

            return pjCount;
        }

        /// <summary>
        /// Removes fileName from Project's per-user MRU registry list through the base helper,
        /// limited by GetMaxRecentDisplay, and can also delete the local copy. A successful local
        /// delete makes the result true even when no MRU entry was removed. Any exception resets
        /// the result to false.
        /// </summary>
        public override bool RemoveFromFileMRU(string fileName, bool deleteLocal)
        {
            bool bDeleted = false;

            Log.TraceEnter();

            try
            {
                // The registry path uses the Version string exactly as returned; for example,
                // "16.0" gives Software\Microsoft\Office\16.0\MS Project\User MRU.
                string mruSubKey = @"Software\Microsoft\Office\" + NativeApplication.Version + @"\MS Project\User MRU";
                bDeleted = BaseRemoveFileMRU(fileName, mruSubKey, GetMaxRecentDisplay());

                if (deleteLocal && FileUtil.FileExists(fileName) == FileUtil.FileExistResult.fileExisted)
                {
                    Log.Debug(string.Format("Attempt to delete local file: {0}.", fileName));
                    FileUtil.DeleteFile(fileName);
                    bDeleted = true;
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
        /// Reads Max Display from the File MRU key, not the User MRU key used for removal. A
        /// missing key or an unparseable value gives 50.
        /// </summary>
        private int GetMaxRecentDisplay()
        {
            string mruSubKey = @"Software\Microsoft\Office\" + NativeApplication.Version + @"\MS Project\File MRU";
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
        /// Guards so the COM release happens at most once even if Dispose runs repeatedly;
        /// base.Dispose is still called every time.
        /// </summary>
        private bool disposedValue;
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only wrappers made by CreateComReleaseInstance release the Application. Others
                // leave NativeApplication set because they do not own it.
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
