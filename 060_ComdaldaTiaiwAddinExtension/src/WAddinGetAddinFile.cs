/*
 * Builds, caches and classifies the add-in file object for a host document. GetAddinFile creates
 * the WAddinFile on first use and keeps it until a new FileName or IntegratedDocument invalidates
 * it. GetFileType probes the path through a fixed series of checks and records each result in
 * _inspectedFiles, which lasts as long as the command instance. When no name was given,
 * GetFileType may set FileName itself from the integrated document, and that assignment runs
 * through the same invalidation logic as an outside caller's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("7c1f70c9-b453-4c53-806d-fdcec5c6882b")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinGetAddinFile")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinGetAddinFile : WAddinBaseCommand, IWAddinGetAddinFile
    {
        #region Private Data Members        
        
        /// <summary>
        /// Full path of the file this command resolves. Assign it through FileName so that
        /// _wAddinFile stays consistent with it.
        /// </summary>
        private string _fileFullName = string.Empty;
        /// <summary>
        /// Cached result of GetAddinFile. Null means the next ActiveFile read builds a new object.
        /// </summary>
        private IWAddinFile _wAddinFile = null;
        private IWIntegratedDocument _igDoc = null;
        /// <summary>
        /// Maps a lower-cased full path to the file type already found for it, so paths that differ
        /// only in case share one entry.
        /// </summary>
        private readonly Dictionary<string, EnumFileType> _inspectedFiles;
        #endregion

        #region Constructors        
        
        public WAddinGetAddinFile()
        {
            _inspectedFiles = new Dictionary<string, EnumFileType>();
            //
            //Set command default values 
            //
            Name = "Com.daldaTia.iwAddinExtension.WAddinGetAddinFile";

            _wAddinFile = null;
            _igDoc = null;
        }
        #endregion

        #region IWAddinGetAddinFile Interface
        
        /// <summary>
        /// The getter builds or refreshes the object through GetAddinFile. The setter stores the
        /// given object as is, without checking it against FileName.
        /// </summary>
        public IWAddinFile ActiveFile
        {
            get { return GetAddinFile(); }
            set { _wAddinFile = value; }
        }
        
        public string FileName
        {
            get { return _fileFullName; }
            set 
            { 
                // The comparison below is ordinal and case-insensitive, so a cached file for
                // "C:\A.docx" survives setting "c:\a.DOCX", while any other path drops it.
                _fileFullName = value;
                //
                if (string.IsNullOrEmpty(_fileFullName))
                {
                    _wAddinFile = null;
                }

                // Make sure FullName matches file name
                if (_wAddinFile != null && 
                    string.Compare(_wAddinFile.FullName, _fileFullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _wAddinFile = null;
                }
            }
        }

        public bool ReadOnly
        {
            get;
            set;
        }
        
        public IWIntegratedDocument IntegratedDocument
        {
            get { return _igDoc; }
            
            set
            {
                // This is a reference comparison, so assigning the same document again keeps the
                // cached file.
                if (_igDoc != value)
                {
                    _igDoc = value;
                    // change doc, we need reset WAddinFile
                    _wAddinFile = null;
                }
            }
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Returns null when there is no name. Otherwise it builds the file once. On later calls it
        /// only repeats type inspection while the stored type is still INVALID or UNSPECIFIED, so a
        /// file found as FILE, PORTABLE, BLANK, DRIVE or WMAILFILE is not probed again.
        /// </summary>
        private IWAddinFile GetAddinFile()
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return null;
            }

            // return cached one
            if (_wAddinFile == null)
            {
                _wAddinFile = new WAddinFile
                {
                    FullName = FileName,
                    ReadOnly = ReadOnly,
                    FileType = GetFileType(out IWDriveDocument driveDoc),
                    DriveDocument = driveDoc
                };
            }
            else
            {
                // if file type inspection failed, try to check again
                if (_wAddinFile.FileType == EnumFileType.EFTINVALID || _wAddinFile.FileType == EnumFileType.EFTUNSPECIFIED)
                {
                    _wAddinFile.FileType = GetFileType(out IWDriveDocument driveDoc);
                }
            }

            return _wAddinFile;
        }

        /// <summary>
        /// The probes run in this order: temp-file test, cache, coauthoring check, on-disk profile,
        /// mail properties, drive lookup. Each later probe runs only while the type is still
        /// UNSPECIFIED or INVALID. The final type is added to the cache. driveDoc is filled only by
        /// the two drive lookups.
        /// </summary>
        private EnumFileType GetFileType(out IWDriveDocument driveDoc)
        {
            Log.TraceEnter();

            driveDoc = null;

            EnumFileType fileType = EnumFileType.EFTUNSPECIFIED;

            try
            {
                // Falling back to the integrated document's name goes through the FileName setter,
                // which clears _wAddinFile if its FullName differs.
                if (string.IsNullOrEmpty(FileName))
                {
                    // check out from daldaTia, FileName is empty (We assume open from daldaTia)
                    FileName = IntegratedDocument?.FullName;
                }

                if ( string.IsNullOrEmpty(FileName))
                {
                    Log.TraceExit("missing file name.");
                    return fileType;  // stop here
                }

                // The lower-cased copy serves as both the ".tmp" test and the cache key. Lookups
                // still receive the original-case FileName.
                var lowFileName = FileName.ToLowerInvariant();

                // check if tmp (like Viewer case)
                if (lowFileName.EndsWith(".tmp"))
                {
                    // A ".tmp" path returns INVALID before the cache is read and is never cached,
                    // so every call for it repeats this test.
                    Log.Debug("xxx.tmp file, ignored");
                    Log.TraceExit(EnumFileType.EFTINVALID.ToString());
                    return EnumFileType.EFTINVALID;
                }

                // check if in cache
                if (_inspectedFiles.ContainsKey(lowFileName))
                {
                    // A cached DRIVE or UNSPECIFIED entry re-queries the drive factory, so
                    // driveDoc is filled even on a cache hit. An UNSPECIFIED entry with a drive
                    // document is upgraded to DRIVE in the cache.
                    Log.Debug("found in cache");
                    fileType = _inspectedFiles[lowFileName];

                    if (fileType == EnumFileType.EFTDRIVE || fileType == EnumFileType.EFTUNSPECIFIED)
                    {
                        // Try inspect driveDoc
                        driveDoc = WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(FileName);
                        if (driveDoc != null && fileType == EnumFileType.EFTUNSPECIFIED)
                        {
                            fileType = EnumFileType.EFTDRIVE;
                            _inspectedFiles[lowFileName] = fileType; // update
                        }
                    }

                    // A cached INVALID entry for a document that is now in the recent list is
                    // dropped and inspected again. Every other hit returns here. On that
                    // re-inspection fileType enters the probes as INVALID rather than UNSPECIFIED.
                    if (fileType == EnumFileType.EFTINVALID && WDocumentManager.IsDocumentInRecent(null, FileName))
                    {
                        _inspectedFiles.Remove(lowFileName);
                    }
                    else
                    {
                        Log.TraceExit(fileType.ToString());
                        return fileType;
                    }
                }

                var coauthorDoc = new WCoauthoredDocument(FileName);
                if (coauthorDoc.IsValid)
                {
                    // BLANK is neither UNSPECIFIED nor INVALID, so a coauthored document skips the
                    // disk, mail and drive probes below.
                    fileType = EnumFileType.EFTBLANK; 
                }

                // inspect files file type

                if (fileType == EnumFileType.EFTUNSPECIFIED || fileType == EnumFileType.EFTINVALID)
                {
                    // For a file that exists, a found profile gives PORTABLE or FILE. Without a
                    // profile, only an UNSPECIFIED type with size above zero becomes INVALID. For
                    // example, a new 0-byte file stays UNSPECIFIED.
                    if (FileUtil.FileExists(FileName) == FileUtil.FileExistResult.fileExisted)
                    {
                        var wDoc = WDocProfileManager.GetWDocumentFromPath(FileName);
                        if (wDoc != null)
                        {
                            fileType = WPortableManager.IsPortableDocument(wDoc) ? EnumFileType.EFTPORTABLE : EnumFileType.EFTFILE;
                        }
                        else
                        {
                            // Treat file size greater than 0 as invalid and not blank
                            if (fileType == EnumFileType.EFTUNSPECIFIED && FileUtil.FileSize(FileName) > 0)
                            {
                                fileType = EnumFileType.EFTINVALID;
                            }
                        }
                    }
                }

                if (fileType == EnumFileType.EFTUNSPECIFIED || fileType == EnumFileType.EFTINVALID)
                {
                    // The null-conditional chain makes a non-Office document, or a missing server
                    // or user, yield null, which leaves the type unchanged.
                    string mailFileProp = (IntegratedDocument as IWOfficeDocument)?.GetWMailFileProperties(WServerMgr.Instance.PreferredServer?.LoginUser?.email);
                    if (!string.IsNullOrEmpty(mailFileProp))
                    {
                        fileType = EnumFileType.EFTWMAILFILE;
                    }
                }

                // Only INVALID gets this drive lookup. A type still UNSPECIFIED here is cached as
                // UNSPECIFIED, and a later cache hit then retries the drive lookup.
                if (fileType == EnumFileType.EFTINVALID)
                {
                    // Try inspect driveDoc
                    driveDoc = WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(FileName);
                    if (driveDoc != null)
                    {
                        fileType = EnumFileType.EFTDRIVE;
                    }
                }

                // Add would throw on an existing key. It is reached only when the key is absent,
                // because every cache hit either returns or removes its entry first.
                _inspectedFiles.Add(lowFileName, fileType);
            }
            catch (Exception ex)
            {
                // On an exception, the type reached so far is returned and nothing is cached, so
                // the next call inspects the file again.
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "unexpected error in WAddinGetAddinFile::GetFileType");
            }

            Log.TraceExit($"{fileType}");
            return fileType;
        }
        #endregion
    }
}
