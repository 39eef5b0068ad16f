using System;
using System.Collections.Generic;

using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// This class is responsible for inspecting the files. All the file types are Cached in a dictionary so that
    /// inspecting the same file again returns from cache if it's valid. This dictionary is used for the reason that
    /// we don't want to cache the file inspecting again. One file could be inspected again and again by 
    /// such as sharepoint,printing,exporting to pdf etc.
    /// </summary>
    public static class OfficeFileInspector
    {
        /// <summary>
        /// Cache keyed by the lower-cased full path, so paths differing only in case share one
        /// entry. It is a plain Dictionary with no locking, and entries are only removed for
        /// external files found in the recent list.
        /// </summary>
        private static Dictionary<string, EnumFileType> _inspectedFiles = new Dictionary<string, EnumFileType>();

 
        /// <summary>
        /// This method determines the type of a document object in a given Office application.
        /// </summary>
        /// <param name="oApp">the given Office application object, for either Microsoft Office or LibreOffice</param>
        /// <param name="oDocument">the given Office document object, for either Microsoft Office or LibreOffice</param>
        /// <param name="fullFileName">the full path of the document.
        /// </param>
        /// <returns>the Work file type of the given document</returns>
        public static EnumFileType GetFileType(object oApp, object oDocument, string fullFileName)
        {   

           IWDocument wDoc;
           IWDriveDocument driveDoc;

           // Passing false for getDatabase lets this call return from the cache; the database
           // output is discarded.
           return GetFileType(oApp, oDocument, fullFileName, false, out _, out wDoc, out driveDoc);
        }

        /// <summary>
        /// This method determines the type, database and WDocument PendingDocQueue.Add if internal document of
        /// a document object in a given Office application.
        /// </summary>
        /// <param name="oApp">the given Office application object, for either Microsoft Office or LibreOffice</param>
        /// <param name="oDocument">the given Office document object, for either Microsoft Office or LibreOffice</param>
        /// <param name="fullFileName">the full path of the document</param>
        /// <param name="database">the database in case WDocument PendingDocQueue.Add internal document</param>
        /// <param name="wdoc">the WDocument object in case internal document</param>
        /// <param name="driveDoc">the driveDocument object in case drive doucment</param>
        /// <returns>the Work file type of the given document</returns>
        public static EnumFileType GetFileType(object oApp, object oDocument, string fullFileName, out string database, out IWDocument wdoc, out IWDriveDocument driveDoc)
        {
          // Passing true skips the cache read so the database and WDocument are always looked up
          // again, though the result is still written back to the cache.
          return GetFileType(oApp, oDocument, fullFileName, true,  out database, out wdoc, out driveDoc);
        }

        /// <summary>
        /// This method determines the type of a document only object in a given Office application.
        /// </summary>
        /// <param name="oApp">the given Office application object, for either Microsoft Office or LibreOffice</param>
        /// <param name="oDocument">the given Office document object, for either Microsoft Office or LibreOffice</param>
        /// <param name="fullFileName">the full path of the document.
        /// </param>
        /// <returns>the Work file type of the given document</returns>
        public static EnumFileType GetFileType(object oApp, object oDocument, string fullFileName, out IWDocument wDoc, out IWDriveDocument driveDoc)
        {
            string database;
            return GetFileType(oApp, oDocument, fullFileName, false, out database, out wDoc, out driveDoc);
        }

        /// <summary>
        /// This method determines the type of a document object in a given Office application.
        /// </summary>
        /// <param name="oApp">the given Office application object, for either Microsoft Office or LibreOffice</param>
        /// <param name="oDocument">the given Office document object, for either Microsoft Office or LibreOffice</param>
        /// <param name="fullFileName">the full path of the document.
        /// </param>
        /// <param name="getDatabase">need database along with file type</param>
        /// /// <param name="database">database</param>
        /// <returns>the Work file type of the given document</returns>
        private static EnumFileType GetFileType(object oApp, object oDocument, string fullFileName, bool getDatabase,
          out string database, out IWDocument wDoc, out IWDriveDocument driveDoc)
        {
           // Every output is reset first, so early returns and the exception path leave database
           // empty and both objects null.
           Log.TraceEnter();
           database = string.Empty;
           wDoc = null;
           driveDoc = null;

           EnumFileType fileType = EnumFileType.NOT_A_WORKFILE;
           try
            {

                // Missing arguments return NOT_A_WORKFILE without touching the cache.
                if (oApp == null || oDocument == null ||  string.IsNullOrWhiteSpace(fullFileName))
                {
                    Log.Debug("null argument, abort");
                    Log.TraceExit(fileType.ToString());
                    return fileType;
                }

                string fileName = fullFileName.ToLowerInvariant();

                // Temporary files are reported as EXTERNAL_FILE and are never cached, so they
                // never reach the later checks.
                if (fileName.EndsWith(".tmp"))
                {
                    Log.Debug("xxx.tmp file, ignored");
                    Log.TraceExit(fileType.ToString());
                    return EnumFileType.EXTERNAL_FILE;
                }

                // A cached entry for a drive document or non-work file still rebuilds driveDoc, so
                // callers get the drive object even on a cache hit.
                if (!getDatabase && _inspectedFiles.ContainsKey(fileName))
                {
                    Log.Debug("found in cache");

                    fileType = _inspectedFiles[fileName];
                    // drivedocs and extenal files are cached as alwyas so that the DriveDocumentId can be got from addins.
                    // driveDocID is needed in case of  macro events such as IMAfterSave, otherwise files are opened again
                    // by different office threads and hence API will be very slow.
                    if (fileType == EnumFileType.DRIVE_DOCUMENT || fileType == EnumFileType.NOT_A_WORKFILE)
                    {
                        driveDoc = WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(fullFileName);
                        // A file cached as NOT_A_WORKFILE that now resolves as a drive file is
                        // upgraded in the cache, so later hits return DRIVE_DOCUMENT directly.
                        if (driveDoc != null && fileType == EnumFileType.NOT_A_WORKFILE)
                        {
                            fileType = EnumFileType.DRIVE_DOCUMENT;
                            _inspectedFiles[fileName] = fileType;
                        }
                    }


                    // A cached external file that now appears in the recent documents list is
                    // dropped from the cache and fully inspected again, because it may have become
                    // a managed document.
                    if (fileType == EnumFileType.EXTERNAL_FILE && WDocumentManager.IsDocumentInRecent(null, fullFileName))
                    {
                        _inspectedFiles.Remove(fileName);
                    }
                    else
                    {
                        Log.TraceExit(fileType.ToString());
                        return fileType;
                    }

               }

               // The checks run in priority order: co-authored, then internal or portable, then
               // mail attachment, then drive. Each later step runs only while the type is still
               // NOT_A_WORKFILE or EXTERNAL_FILE, so an earlier match always wins.
               WCoauthoredDocument coDoc = new WCoauthoredDocument(fullFileName);
                if (coDoc.IsValid)
                {
                    if (getDatabase)
                    {
                        database = coDoc.DatabaseName;
                    }

                    fileType = EnumFileType.COAUTHORED_DOCUMENT;
                }

                if (fileType == EnumFileType.NOT_A_WORKFILE || fileType == EnumFileType.EXTERNAL_FILE)
                {
                    // The profile lookup runs only when FileExists returns 1. Any other return
                    // value skips both the profile and the file-size checks.
                    if (FileUtil.FileExists(fullFileName) == FileUtil.FileExistResult.fileExisted)
                    {
                        wDoc = WDocProfileManager.GetWDocumentFromPath(fullFileName);
                        if (wDoc != null)
                        {
                            if (getDatabase)
                            {
                                database = wDoc.Database;
                            }

                            // Portable copies are also profiled documents, so the portable test
                            // has to come before falling back to INTERNAL_DOCUMENT.
                            fileType =  WPortableManager.IsPortableDocument(wDoc) ? EnumFileType.PORTABLE : EnumFileType.INTERNAL_DOCUMENT;
                        }
                        else if (fileType == EnumFileType.NOT_A_WORKFILE && FileUtil.FileSize(fullFileName) > 0)
                        {
                            fileType = EnumFileType.EXTERNAL_FILE;
                        }
                    }
                }

                if (fileType == EnumFileType.NOT_A_WORKFILE || fileType == EnumFileType.EXTERNAL_FILE)
                {
                    // The mail properties are read through the preferred server's login email. A
                    // null server or user passes null instead of throwing.
                    string mailFileName = BaseOfficeAppPatcher.GetWMailFileProperties(oApp, oDocument, WServerMgr.Instance.PreferredServer?.LoginUser?.email);
                    if (!string.IsNullOrEmpty(mailFileName))
                    {
                        if (getDatabase)
                        {
                            IWMailFileProperties mailProp = WMailFileProperties.FromXml(mailFileName);
                            database = mailProp.Database;
                        }

                        fileType = EnumFileType.MAIL_ATTACHMENT;
                    }
                }

                // Only files already judged external are checked against the drive, so internal,
                // co-authored and mail files never get a driveDoc here.
                if (fileType == EnumFileType.EXTERNAL_FILE)
                {
                    driveDoc = WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(fullFileName);
                    if (driveDoc != null)
                    {
                        fileType = EnumFileType.DRIVE_DOCUMENT;
                    }
                }

                // The cache is written only after the full check succeeds. If an exception occurs,
                // the type found so far is returned but not cached.
                _inspectedFiles[fileName] = fileType;
            }
            catch(Exception ex)
            {
                // Errors are published and swallowed, so callers always get a file type and never
                // an exception.
                WProdCloudLog.PublishException(ExceptionType.IndeterminateError, ex, $"unexpected error in OfficeFileInspector::GetFileType");
            }

            Log.TraceExit(fileType.ToString());
            return fileType;
        }

        /// <summary>
        /// Returns the online record for a co-authored document, an internal document, or a mail
        /// attachment, tried in that order. It returns null if nothing matches or if an error
        /// occurs.
        /// </summary>
        public static IWObject GetDocumentOnlineObject(object oApp, object oDocument, string fullFileName, CommandsManager cmdMgr)
        {
            Log.TraceEnter();

            IWObject res = null;
            try
            {

                if (oApp == null || oDocument == null || string.IsNullOrWhiteSpace(fullFileName) || cmdMgr == null)
                {
                    Log.Debug("null argument, abort");
                    Log.TraceExit();
                    return res;
                }

                bool found = false;

                if (WCoauthoredDocument.IsCoauthoredDocument(fullFileName))
                {
                    // If the server can't be resolved, found is still set to true, so a
                    // co-authored file returns null rather than falling through to the other
                    // lookups.
                    IWDaldaTiaServer server = WDocumentManager.GetPartialDocumentInfoFromID(new WCoauthoredDocument(fullFileName).GetWObject().ID)?.Server;
                    if (server != null)
                    {
                        res = IWorkDocument.GetCoauthoredDocument(fullFileName, server, "imPortable");
                    }
                    
                    found = true;
                }

                if (!found)
                {
                    IWDocument wDoc = cmdMgr.GetWDocumentByPath(fullFileName, true);
                    // Virtual documents are not accepted as the online record, so the
                    // mail-attachment lookup still gets a chance.
                    if (wDoc != null && !wDoc.IsVirtual)
                    {
                        found = true;
                        res = wDoc;
                    }
                }

                if (!found)
                {
                    string mailfile = BaseOfficeAppPatcher.GetWMailFileProperties(oApp, oDocument, WServerMgr.Instance.PreferredServer?.LoginUser?.email);
                    if (!string.IsNullOrEmpty(mailfile))
                    {
                        IWMailFileProperties mailProp = WMailFileProperties.FromXml(mailfile);
                        if (mailProp != null)
                        {
                            // The mail attachment is represented only by its database and document
                            // id.
                            res = new WObject(mailProp.Database, mailProp.DocumentId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.IndeterminateError, ex, $"unexpected error in OfficeFileInspector::GetDocumentID");
            }

            Log.TraceExit(res?.ID);
            return res;
        }
    }
} // namespace
