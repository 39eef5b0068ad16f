/*
 * Abstract base for the Office application wrappers: it declares the file queries each application
 * implements, gives do-nothing defaults for optional operations, and holds shared helpers.
 * OpenDocument activates an already open document or else defers to OnOpenDocument.
 * CanOpenDocument and CanCompareFiles compare the executable associated with a file extension to
 * ApplicationExePath, whose base getter throws, so subclasses that use them must override it. A
 * static counter gives each COM-release instance an id for debug logging, and BaseRemoveFileMRU
 * edits recent-file lists in the current user's registry.
 */
using System;
using System.Diagnostics;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

// ReSharper disable once CheckNamespace
namespace daldaTia.Work.Integration.Objects
{
    public abstract class WOfficeApplication : WIntegratedApplication, IWOfficeApplication, IWIntegratedApplication, IDisposable
    {
        #region Static methods

        /// <summary>
        /// Static, so the count is shared by every subclass instance; it starts at 0, making the
        /// first id 1.
        /// </summary>
        private static int _comInstance;

        /// <summary>
        /// Returns the incremented value: the first call turns 0 into 1 and returns 1.
        /// </summary>
        private static int IncComInstance()
        {
            return _comInstance += 1;
        }

        #endregion

        #region Properties

        public abstract bool Visible { get; }
        

        #endregion

        #region IWOfficeApplication implementation

        public abstract  bool IsFileOpened(string fileName, bool checkProtectedFile, out IWIntegratedDocument integratedDoc);

        public abstract bool CloseFile(string fileName);

        public abstract int GetFileCount(bool includeProtectedFile);

        public abstract bool RemoveFromFileMRU(string fileName, bool deleteLocal);

        public abstract IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile);

        public abstract IntPtr GetActiveWindowHandle();

        public abstract string GetOpenedFullNameByName(string fileName);

        public abstract bool CanSupportOleLinking();

        #endregion

        #region Protected

        protected const int RPC_E_SERVERCALL_RETRYLATER = -2147417846;

        #region ICom Instance management

        protected int ComInstanceId { get; set; }

        /// <summary>
        /// Gives this instance the next shared id and logs it; the same id appears again in
        /// DisposeComInstance's log line, pairing creation with release.
        /// </summary>
        protected void OnCreateComInstance()
        {
            ComInstanceId = IncComInstance();
            Log.Debug(
                $"created com releasible instance, id: {ComInstanceId}");
        }

        /// <summary>
        /// The id is only used for logging; the release itself is done by ComUtil.ComRelease on the
        /// object passed in.
        /// </summary>
        protected void DisposeComInstance(object o)
        {
            Log.Debug($"dispose com instance, id: {ComInstanceId}");
            ComUtil.ComRelease(o);
        }

        #endregion
        
        /// <summary>
        /// The base getter throws NotImplementedException, so CanOpenDocument and CanCompareFiles
        /// throw for any subclass that does not override it.
        /// </summary>
        protected virtual string ApplicationExePath
        {
            get { throw new NotImplementedException(); }
        }

        protected virtual string ApplicationName
        {
            get { throw new NotImplementedException(); }
        }

        #region File operations

        /// <summary>
        /// Single-argument overload separate from the abstract three-argument IsFileOpened; the
        /// base always answers false.
        /// </summary>
        public virtual bool IsFileOpened(string fileName)
        {
            return false;
        }

        public virtual bool IsFileProtected(string fileName)
        {
            return false;
        }

        #endregion
        
        public override bool ReleaseComObject { get; set; }

        #endregion

        #region OutOfSpec IntegratedApp implementation.*

        public virtual void EnableFileOpenOrInsert()
        {
        }

        /// <summary>
        /// Returns false early when no files, protected ones excluded, are open, before
        /// ActiveDocument is read; the document is disposed after the check, and a null document
        /// also gives false.
        /// </summary>
        public virtual bool IsOperatingInsideOtherContainer()
        {
            if (GetFileCount(false) == 0)
                return false;

            var ret = false;

            using (var wDoc = ActiveDocument)
                if (wDoc?.IsOperatingInsideOtherContainer() == true)
                    ret = true;
            return ret;
        }

        public virtual bool PrintoutOpenedFile(string fileName)
        {
            return false; //Application-specific
        }

        /// <summary>
        /// The base has no active document; subclasses override to return one.
        /// </summary>
        public virtual IWOfficeDocument ActiveDocument => null;

        public virtual bool DisableUpdateLinksAtOpen()
        {
            return false;
        }

        public virtual bool RestoreUpdateLinksAtOpen()
        {
            return false;
        }
        #endregion

        #region IWIntegratedApplication implementation

        /// <summary>
        /// Looks up the "open" verb executable for the file's extension, e.g. ".docx" for
        /// "C:\a\report.docx", and accepts it only if it equals ApplicationExePath ignoring case;
        /// no association gives false.
        /// </summary>
        public bool CanOpenDocument(string fullName)
        {
            var param = Path.GetExtension(fullName);
            var path = FileUtil.GetExecFileAssociatedToExtension(param, "open", true);
            return !string.IsNullOrEmpty(path) && 
                path.Equals(ApplicationExePath, StringComparison.OrdinalIgnoreCase);
        }

        public bool OpenDocument(string fullName)
        {
            Log.TraceEnter();

            bool ret;
            // The assignment inside the condition is intended: ret keeps IsFileOpened's result,
            // and protected files count as open.
            if (ret = IsFileOpened(fullName, true, out var integratedDoc))
            {
                // An already open file is activated rather than reopened, and true is returned.
                integratedDoc.Activate();
            }
            else
            {
                ret = OnOpenDocument(fullName);
            }
            Log.TraceExit(ret+"");

            return ret;
        }

        /// <summary>
        /// Called by OpenDocument only for files that are not already open; the base throws, so
        /// each application that supports opening must override it.
        /// </summary>
        protected virtual bool OnOpenDocument(string fullName)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Utilities

        /// <returns>false if check fails</returns>
        protected bool CanCompareFiles(string filePathOriginal, string filePathRevised)
        {
            // Both files must exist according to the IWorkFile.Exists delegate before any
            // association lookup is done.
            if (! IWorkFile.Exists.Invoke(filePathOriginal) || !IWorkFile.Exists.Invoke(filePathRevised))
            {
                return false;
            }

            // Both extensions must map to the same executable, and that executable must be
            // ApplicationExePath; unlike CanOpenDocument, these comparisons are ordinal and
            // case-sensitive.
            var leftAssoc = FileUtil.GetExecFileAssociatedToExtension(Path.GetExtension(filePathOriginal), "open", true);
            var rightAssoc = FileUtil.GetExecFileAssociatedToExtension(Path.GetExtension(filePathRevised), "open", true);
            if (leftAssoc != rightAssoc)
            {
                return false;
            }

            if (leftAssoc != ApplicationExePath)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empty as well as null arguments throw ArgumentNullException, and a limit of zero or less
        /// becomes 50. The key under the current user is opened read-only, while each subkey's
        /// "File MRU" child is opened writable. The scan stops after the first subkey in which an
        /// entry was removed.
        /// </summary>
        protected bool BaseRemoveFileMRU(string fileName, string fileMruKeyName, int maxRecentDisplayLimit)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            if (string.IsNullOrEmpty(fileMruKeyName))
            {
                throw new ArgumentNullException(nameof(fileMruKeyName));
            }

            var removed = false;

            if (maxRecentDisplayLimit <= 0)
            {
                maxRecentDisplayLimit = 50;
            }

            using (var optionMruKey = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(fileMruKeyName, false))
            {
                if (optionMruKey == null)
                {
                    // A missing MRU key means nothing could be removed, so false is returned.
                    Log.TraceExit("{ret}");
                    return removed;
                }

                var subKeyNames = optionMruKey.GetSubKeyNames();
                foreach (var subKeyName in subKeyNames)
                {
                    var fileMruKeyPath = subKeyName + @"\File MRU";
                    using (var fileMruKey = optionMruKey.OpenSubKey(fileMruKeyPath, true))
                    {
                        if (fileMruKey == null)
                        {
                            continue;
                        }

                        var bMovingUp = false;
                        // Slots "item 1" up to the limit are walked. The first value containing
                        // fileName (a case-sensitive substring test) is deleted, and each later
                        // value is copied down one slot. At the first empty slot, the last slot
                        // copied from is deleted. Example: 1=A, 2=B (match), 3=C, 4 empty gives a
                        // deleted item 2, item 2=C, and a deleted item 3, leaving 1=A and 2=C.
                        for (var iMRU = 1; iMRU <= maxRecentDisplayLimit; iMRU++)
                        {
                            var regValue = fileMruKey.GetValue($"item {iMRU}") as string;
                            if (string.IsNullOrEmpty(regValue))
                            {
                                if (bMovingUp)
                                {
                                    fileMruKey.DeleteValue($"item {iMRU - 1}");
                                }

                                break;
                            }
                            else if (!removed && regValue.Contains(fileName))
                            {
                                Log.Debug($"item {iMRU} has {regValue} under {fileMruKeyPath}.");
                                fileMruKey.DeleteValue($"item {iMRU}"); // bye
                                Log.Debug($"item {iMRU} removed.");
                                removed = true;
                            }
                            else if (removed)
                            {
                                if (!bMovingUp)
                                {
                                    bMovingUp = true;
                                }

                                fileMruKey.SetValue($"item {iMRU - 1}", regValue);
                            }
                        }
                    }

                    // Only the first subkey holding a match is changed; later subkeys are not
                    // scanned.
                    if (removed)
                    {
                        break;
                    }
                }
            }

            return removed;
        }

        #endregion

        #region Integration options

        /// <summary>
        /// Reads the integration option "iManBlockUpdateLinkAtOpen" from the server options,
        /// defaulting to false when it is unset.
        /// </summary>
        internal bool AllowBlockUpdateLinkAtOpen() 
        {
            return WOptionsManager.GetOptionValueAsBoolean(WServerMgr.InstanceEx.Options, "integration", "iManBlockUpdateLinkAtOpen", false);
        }

        #endregion

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// The base only records that disposal happened, so a repeated call does nothing here;
        /// overrides add their own cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the managed disposal path, then suppresses finalization for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
