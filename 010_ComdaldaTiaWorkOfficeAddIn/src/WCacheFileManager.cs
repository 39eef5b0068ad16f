/*
 * Keeps a cache of IWAddinFile objects keyed by lower-cased full path and builds new ones for
 * Office documents on demand. GetOrAddWAddinFile works out a file name and Office object from
 * whichever of the two is given, or from the active document when neither is. It then reuses the
 * cached entry or creates one through the "daldaTia.GetAddinFile" command, falling back to a plain
 * WAddinFile. WLastActiveAddinFile reads the entry named by CommandsManager.LastActiveFileName,
 * and each removal by name clears that last-active state so the next read rebuilds it. The cache
 * is a plain Dictionary with no locking.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
    internal class WCacheFileManager : IDisposable
    {
        #region Member Data
        /// <summary>
        /// Keyed by ToLowerInvariant of the full name, so paths that differ only in case share one
        /// entry.
        /// </summary>
        private readonly Dictionary<string, IWAddinFile> _cdCachedFiles;
        private readonly CommandsManager _cmdMgr;
        private bool disposedValue;
        #endregion
        #region Lifecycle

        // Prevent default instantiation
        private WCacheFileManager() { }

        public WCacheFileManager(CommandsManager cmdMgr)
        {
            _cmdMgr = cmdMgr;
            _cdCachedFiles = new Dictionary<string, IWAddinFile>();
        }
        #endregion

        #region Public Methods
        public IWAddinFile WLastActiveAddinFile
        {
            get
            {
                IWAddinFile lastWAddinFile;
                // Fast path: the last active file already has a cache entry.
                if (_cmdMgr.LastActiveFile != null && !string.IsNullOrEmpty(_cmdMgr.LastActiveFileName))
                {
                    string key = _cmdMgr.LastActiveFileName.ToLowerInvariant();
                    if (!string.IsNullOrEmpty(key) && _cdCachedFiles.TryGetValue(key, out IWAddinFile wAddinFile))
                    {
                        return wAddinFile;
                    }
                }
                Log.Debug("Get_WLastActiveAddinFile: GetNewAddinFile.");
                // With neither a name nor an object, GetOrAddWAddinFile uses the Office
                // application's active document and caches the result, which then becomes the last
                // active file.
                lastWAddinFile = GetOrAddWAddinFile(null, string.Empty, true);
                if (lastWAddinFile != null)
                {
                    _cmdMgr.LastActiveFile = lastWAddinFile.Object;
                    _cmdMgr.LastActiveFileName = lastWAddinFile.FullName;
                }
                return lastWAddinFile;
            }
        }
        public void AddOrUpdateFile2Cache(IWAddinFile addinFile)
        {
            if (addinFile != null)
            {
                var key = addinFile.FullName?.ToLowerInvariant();
                if (!string.IsNullOrEmpty(key))
                {
                    // Insert or replace: an existing entry for the same name is overwritten by the
                    // newer object.
                    if (!_cdCachedFiles.TryGetValue(key, out var _))
                    {
                        _cdCachedFiles.Add(key, addinFile);
                    }
                    else
                    {
                        _cdCachedFiles[key] = addinFile;
                    }
                }
            }
        }
        public IWAddinFile GetAddinFileCache(IWAddinFile addinFile)
        {
            if (addinFile != null)
            {
                var key = addinFile.FullName?.ToLowerInvariant();
                // Lookup only; a miss returns null and nothing is created.
                if (!string.IsNullOrEmpty(key) && _cdCachedFiles.TryGetValue(key, out var cachedAddinFile))
                {
                    return cachedAddinFile;
                }
            }
            return null;
        }

        public bool RemoveFromCache(IWAddinFile addinFile, out IWAddinFile removed)
        {
            removed = null;
            if (addinFile == null)
            {
                return false;
            }
            // Falls back to the document's FilePath when the add-in file has no FullName.
            var key = addinFile.FullName;
            if (string.IsNullOrEmpty(key))
            {
                key = addinFile.WDocument?.FilePath;
            }
            return RemoveFromCache(key, out removed);
        }
        public bool RemoveFromCache(string fileNameKey, out IWAddinFile removed)
        {
            removed = null;
            bool result = false;
            if (string.IsNullOrEmpty(fileNameKey))
            {
                return false;
            }
            var filenameLower = fileNameKey.ToLowerInvariant();
            if (_cdCachedFiles.TryGetValue(filenameLower, out removed))
            {
                result = _cdCachedFiles.Remove(filenameLower);
            }
            // Clears the last active file whenever the key is non-empty, even if nothing was
            // removed, so WLastActiveAddinFile rebuilds it on its next read.
            _cmdMgr.LastActiveFileName = string.Empty;
            _cmdMgr.LastActiveFile = null;
            return result;
        }
        public IWAddinFile GetOrAddWAddinFile(object officeFileObject, string fileName, bool getCache)
        {
            bool readOnly = false;
            bool isReleasedFile = false;
            IWOfficeDocument wOfficeDoc = null;
            // Both are missing, so the active document supplies the name and the wrapper.
            if (string.IsNullOrEmpty(fileName) && officeFileObject == null)
            {
                wOfficeDoc = _cmdMgr.OfficeApplication.ActiveDocument;
                fileName = wOfficeDoc?.FullName;
                isReleasedFile = (wOfficeDoc != null);
            }
            else if (string.IsNullOrEmpty(fileName))
            {
                // Only an object was given, so its name is read from Office.
                fileName = BaseOfficeAppPatcher.GetDocumentFullName(_cmdMgr.Application, _cmdMgr.WOptions, officeFileObject);
            }

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // Only a name was given, so the open Office object for it is looked up and then
            // wrapped below.
            if (wOfficeDoc == null && officeFileObject == null)
            {
                officeFileObject = BaseOfficeAppPatcher.GetOfficeObjectByFileName(_cmdMgr.Application, fileName);
            }

            // Wraps the Office object in an IWOfficeDocument when none came from the active
            // document.
            if (wOfficeDoc == null && officeFileObject != null)
            {
                wOfficeDoc = isReleasedFile ?
                    global::daldaTia.Work.Integration.Objects.WOfficeDocumentFactory.CreateComReleaseOfficeDocument(officeFileObject, _cmdMgr.Application) :
                    global::daldaTia.Work.Integration.Objects.WOfficeDocumentFactory.CreateOfficeDocument(officeFileObject, _cmdMgr.Application);
            }

            var key = fileName.ToLowerInvariant();
            IWAddinFile wAddinFile = null;

            #region Cache Management
            // getCache true reuses a cached entry. getCache false evicts any entry for this name
            // and clears the last active file, so a fresh object is built.
            if (getCache)
            {
                if (!_cdCachedFiles.TryGetValue(key, out wAddinFile))
                {
                    // File not in cache.  Create new WAddinFile Object.
                }
                else
                {
                    // Hackfix to remove cached office com object that is being accessed by cached WAddinFile
                    var cachedFileObj = wAddinFile as IWAddinFileCache;
                    if (cachedFileObj != null)
                    {
                        if (wAddinFile.Object == null)
                        {
                            Log.Debug("null wAddinFile.Object");
                        }
                        else if (wOfficeDoc == null || wOfficeDoc.NativeObject == null)
                        {
                            Log.Debug("null wOfficeDoc.NativeObject");
                        }
                        else if (wAddinFile.Object.GetHashCode() == wOfficeDoc.NativeObject.GetHashCode())
                        {
                            Log.Debug("same as cached office object, skip dispose");
                        }
                        else
                        {
                            Log.Debug("dispose cached office object in wAddinFile, will replace later");
                            cachedFileObj.CreatedFromCache = false;
                            cachedFileObj.DisposeCachedOfficeDocument();
                            cachedFileObj.CreatedFromCache = true;
                        }
                    }
                }
            }
            else
            {
                RemoveFromCache(key, out _);
            }
            #endregion

            // The file counts as read-only if Office reports it or the file on disk is read-only.
            readOnly = wOfficeDoc != null && wOfficeDoc.IsReadOnly;
            if (!readOnly)
            {
                readOnly = FileUtil.IsReadOnly(fileName);
            }
            if (wAddinFile == null)
            {
                // The command receives its inputs through properties. ActiveFile is cleared first
                // and read back afterwards as the result.
                IWAddinGetAddinFile getAddinFileCmd = _cmdMgr.GetCommandByID("daldaTia.GetAddinFile", false) as IWAddinGetAddinFile;
                if (getAddinFileCmd != null)
                {
                    getAddinFileCmd.FileName = fileName;
                    getAddinFileCmd.ReadOnly = readOnly;
                    getAddinFileCmd.ActiveFile = null;
                    getAddinFileCmd.IntegratedDocument = wOfficeDoc;
                    wAddinFile = getAddinFileCmd.ActiveFile;
                }
                else
                {
                    // With no command registered, a plain WAddinFile is built, and its type and
                    // documents are detected from the file.
                    wAddinFile = new WAddinFile
                        {
                            FullName = fileName,
                            ReadOnly = readOnly,
                            FileType = OfficeFileInspector.GetFileType(_cmdMgr.Application, officeFileObject, fileName, out IWDocument wDocument, out IWDriveDocument wDriveDocument),
                            WDocument = wDocument,
                            DriveDocument = wDriveDocument
                        };
                }
            }
            else
            {
                // A cached closed-bucket entry that lacks a drive document has its type and drive
                // document detected again.
                if (wAddinFile.FileType == EnumFileType.BucketClosed && wAddinFile.DriveDocument == null)
                {
                    wAddinFile.FileType = OfficeFileInspector.GetFileType(_cmdMgr.Application, officeFileObject, fileName, out IWDocument _, out IWDriveDocument wDriveDocument);
                    wAddinFile.DriveDocument = wDriveDocument;
                }
            }
            if (wAddinFile.ReadOnly != readOnly)
            {
                wAddinFile.ReadOnly = readOnly;
            }
            // Undefined and NotDMS types are always detected again, for new and cached entries
            // alike.
            if(wAddinFile.FileType == EnumFileType.Undefined || wAddinFile.FileType == EnumFileType.NotDMS)
            {
                wAddinFile.FileType = OfficeFileInspector.GetFileType(_cmdMgr.Application, officeFileObject, fileName, out _, out IWDriveDocument wDriveDocument);
                wAddinFile.DriveDocument = wDriveDocument;
            }
            // Entries are stored only when getCache is true. After that, CachedOfficeDocument is
            // set to this call's document, even when it is null.
            if (getCache)
            {
                AddOrUpdateFile2Cache(wAddinFile);
            }

            (wAddinFile as IWAddinFileCache).CachedOfficeDocument = wOfficeDoc;
            return wAddinFile;
        }

        #endregion

        #region Dispose
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only the dictionary is cleared; the cached IWAddinFile objects are not disposed
                // here.
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    _cdCachedFiles.Clear();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean up code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
