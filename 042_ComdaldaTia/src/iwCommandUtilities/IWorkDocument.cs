/*
 * Wraps one server document record (IWDocument) and turns its fields and the REST document and
 * user agents of the inherited Server into checkout, check-in, unlock, security and
 * activity-history operations. Local checkout paths are built from the database, the login user
 * id, the document description and the document number. Co-authoring members find a user's
 * co-authored copy by querying documents in use by that user and matching their checkout paths
 * through WCoauthoredDocument. History entries queue in a per-instance list through
 * LoadModifyHistory or LoadViewHistory, and CommitLoadedHistories, which must be called after
 * them, sends the queued entries. New wrapper instances come from the replaceable CreateInstance
 * factory.
 */
using SolleNix.Extension.CoAuthor;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkDocument : IWorkObject, IfIWorkDocument, IfCoAuthoringHistory
    {
        /// <summary>
        /// The wrapped server record. Every property reads it on each access, and nothing in this
        /// class fetches it again, so after server-side changes it can hold stale values.
        /// </summary>
        readonly IWDocument _wdoc;

        /// <summary>
        /// The parameterless constructor leaves _wdoc null, so CanView and IsOK report false and
        /// most other members would dereference null.
        /// </summary>
        IWorkDocument() { }

        public IWorkDocument(IWDocument d, IWDaldaTiaServer s) : base(s) => _wdoc = d;
        #region IWorkDocument implementation
        /// <summary>
        /// Same answer as CanEdit: the record is asked whether the check_out operation is allowed.
        /// </summary>
        public bool CanCheckout => CanEdit; // just a wrapper

        public bool CanEdit => _wdoc.IsOperationAllowed(IWEnumFileOperation.check_out);

        /// <summary>
        /// CanView and IsOK only test that a record was supplied. They do not check rights.
        /// </summary>
        public bool CanView => _wdoc != null;

        /// <summary>
        /// Empty string when the document is not checked out. CheckoutPath returns the raw server
        /// field whatever the checkout state.
        /// </summary>
        public string CheckedoutPath => IsCheckedOut ? CheckoutPath : string.Empty;

        public string CheckoutPath => _wdoc.checkout_path;

        public DateTime CheckoutTime => _wdoc.checkout_date;
        public string CoAuthorCheckoutFileName => System.IO.Path.GetFileName(CoAuthorCheckoutPath);

        public string CoAuthorCheckoutPath
        {
            get
            {
                string title = _wdoc.Description;
                // The description is cut to its first 100 characters before cleanup, which bounds
                // the file-name part of the path.
                if (title.Length > 100)
                {
                    title = title.Substring(0, 100);
                }
                // The invalid file-name characters are escaped and placed in a character class
                // together with comma and underscore. Every match becomes a space, so the
                // underscore before the number remains the only one in the name.
                string invalidChars =
                    Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
                string invalidRegStr = String.Format(@"[{0},_]", invalidChars);
                Regex updatedName = new Regex(invalidRegStr);
                title = updatedName.Replace(title, " ");
                string path = string.Format(@"{0}\{1}\{2}_{3}.{4}",
                    _wdoc.Database, Server.LoginUser.id, title,
                    _wdoc.DocNum, _wdoc.DocExtension);
                Log.Debug("IWorkDocument.CoAuthorCheckoutPath = " + path);
                return path;

            }
        }

        string _partialCheckoutPath;
        /// <summary>
        /// Prefers a path taken from the current checkout URL. Otherwise it falls back to a
        /// generated, timestamped path. The result is stored in _partialCheckoutPath, and once set
        /// it is returned on later calls instead of being rebuilt.
        /// </summary>
        public string CoAuthorOneDriveCheckoutPath
        {
            get
            {
                // Only a non-empty checkout path that UrlUtil accepts as a URL is decoded and
                // searched.
                if (!string.IsNullOrEmpty(_wdoc.checkout_path) &&
                    UrlUtil.IsValidURL(_wdoc.checkout_path))
                {
                    string decodedPath = WebUtility.UrlDecode(_wdoc.checkout_path);

                    string databaseUserFolderSubstr = _wdoc.Database + "/" + Server.LoginUser.id + "/";
                    // The search for "Database/userId/" ignores case. An index of 0 or no match
                    // leaves any earlier cached value as it is.
                    var index = decodedPath?.IndexOf(databaseUserFolderSubstr, StringComparison.OrdinalIgnoreCase);
                    if (index != null && index.Value > 0)
                    {
                        // Normalize it as the absolute path to be used as checkout_path (This is as a hack. Without this hack the
                        // call to update the checkout path using the api returns an error (it fails to resolve the user's
                        // OneDrive mapped location).
                        _partialCheckoutPath = decodedPath.Substring(index.Value)?.Replace('/', '\\');
                    }
                }

                // This fallback runs only when neither the URL nor an earlier call produced a
                // path, so the timestamp is fixed at the first fallback.
                if(string.IsNullOrEmpty(_partialCheckoutPath))
                {
                    var title = _wdoc.Description;
                    // This path allows 88 characters of title rather than the 100 of
                    // CoAuthorCheckoutPath. The cleanup rule is the same.
                    if (title.Length > 88)
                    {
                        title = title.Substring(0, 88);
                    }
                    var invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
                    var invalidRegStr = $@"[{invalidChars},_]";
                    var updatedName = new Regex(invalidRegStr);
                    title = updatedName.Replace(title, " ");
                    _partialCheckoutPath = $@"{_wdoc.Database}\{Server.LoginUser.id}\{title}_{_wdoc.DocNum}" +
                            $"({MiscUtility.ToUnixTime(DateTime.Now)}).{_wdoc.DocExtension}";
                }

                Log.Debug("IWorkDocument.CoAuthorCheckoutPath = " + _partialCheckoutPath);
                return _partialCheckoutPath;
            }
        }

        /// <summary>
        /// Finds a document in the same database with this document number that is in use by the
        /// login user and whose checkout path resolves through WCoauthoredDocument. The first such
        /// match is wrapped and returned. The result is null when nothing matches or when any call
        /// throws, in which case the exception is only published.
        /// </summary>
        public IfIWorkDocument CoAuthoredVersion
        {
            get
            {
                IfIWorkDocument doc = null;
                try
                {
                    IWRestQuery restQuery = new WRestQuery()
                        .Add("document_number", _wdoc.DocNum.ToString())
                        .Add("in_use_by", Server.LoginUser.id);
                    var queryResult = Server.RestAgency.DocumentAgent
                        .GetDocuments(_wdoc.Database, restQuery);

                    if (queryResult != null && queryResult.Any())
                    {
                        foreach (IWDocument matchedDocument in queryResult)
                        {
                            IWCheckoutInfo checkoutInfo = Server.RestAgency.DocumentAgent
                                .GetDocumentCheckoutInfo(matchedDocument);
                            // Matches with no checkout info or an empty checkout path are skipped.
                            if (checkoutInfo?.checkout_path != null && !string.IsNullOrEmpty(checkoutInfo.checkout_path))
                            {
                                var obj = WCoauthoredDocument.GetWObjectFromPath(checkoutInfo.checkout_path);

                                // A null object from the path lookup moves on to the next match.
                                if (obj != null)
                                {
                                    var coauthoringDoc = WDocumentManager.GetPartialDocumentInfoFromID(obj.ID);
                                    // Only partial document info is loaded for the found object
                                    // before it is wrapped through the factory.
                                    doc = CreateInstance(coauthoringDoc, Server);
                                    break;
                                }
                            }
                        }
                    } // else no new version
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.Rest, e, nameof(CoAuthoredVersion));
                }

                return doc;
            }
        }

        /// <summary>
        /// Gets User who is currently shared on this document. Null if the file is in use by a user.
        /// </summary>
        public IfIWorkUser CoAuthoringOwner
        {
            get
            {
                // The result is null unless the document is checked out with a co-authoring
                // checkout path.
                if (!IsCoAuthorCheckedOut)
                    return null;

                // The user is resolved from in_use_by within the document's database. If the
                // lookup returns null, so does this property.
                var checkoutUser = Server.RestAgency.UserAgent.GetUser(_wdoc.in_use_by, _wdoc.Database);
                if (checkoutUser == null)
                    return null;

                return IWorkUser.CreateInstance(checkoutUser, Server);
            }
        }

        public string Description => _wdoc.Description;

        public IfIWorkDocumentLink DocumentLink => IWorkDocumentLink.CreateInstance(this);

        public object DocumentObject => _wdoc;

        public string FileExtension => _wdoc.DocExtension;

        public string IntegratedCheckoutFileName => Path.GetFileName(IntegratedCheckoutPath);

        public string IntegratedCheckoutPath
        {
            get
            {
                string path = string.Format(@"{0}\{1}\{2}_{3}.{4}", _wdoc.Database, Server.LoginUser.id,
                    _wdoc.DocNum, _wdoc.VersionNumber, _wdoc.DocExtension);
                Log.Debug(string.Format("IWorkDocument.IntegratedCheckoutPath = {0}",path));
                return path;
            }
        }

        public bool IsCheckedOut => _wdoc.IsCheckedOut;

        public bool IsCheckedOutByMe
        {
            get
            {
                // The in_use_by value is compared with the login user id ignoring case. The result
                // is false whenever the document is not checked out.
                return IsCheckedOut ? string.Compare(_wdoc.in_use_by, Server.LoginUser.id, true) == 0 : false;
            }
        }

        public bool IsCoAuthorCheckedOut
        {
            get
            {
                // A checkout counts as co-authoring only when WCoauthoredDocument recognizes the
                // checkout path.
                return IsCheckedOut ? WCoauthoredDocument.IsCoauthoredDocument(CheckoutPath) : false;
            }
        }

        public bool IsLatestVersion => _wdoc.IsLatest == 1;

        /// <summary>
        /// Resolves a co-authoring document URL to the server record that is really checked out for
        /// it. The URL must parse, its database must exist, and some document with the same number
        /// in use by the URL's user must have a checkout path pointing to the same object. Any
        /// failure returns null, and exceptions are published rather than thrown.
        /// </summary>
        public static IWDocument GetCoauthoredDocument(string docUrl, IWDaldaTiaServer server, string portableRoot)
        {
            IWDocument ret = null;

            try
            {
                WCoauthoredDocument coauthoringDoc = new WCoauthoredDocument(docUrl);
                if (!coauthoringDoc.IsValid)
                {
                    Log.TraceExit();
                    return null;
                }

                if (!server.DatabaseExists(coauthoringDoc.DatabaseName))
                {
                    Log.TraceExit();
                    return null;
                }

                IWRestQuery restQuery = new WRestQuery()
                    .Add("document_number", coauthoringDoc.DocNumber)
                    .Add("in_use_by", coauthoringDoc.UserId);
                var queryResult = server.RestAgency.DocumentAgent.GetDocuments(
                    coauthoringDoc.DatabaseName, restQuery);

                // The object named by the URL serves as the reference ID that each candidate's
                // checkout path must match.
                IWObject selectedObj = coauthoringDoc.GetWObject();

                bool bCoauthoredDocVerified = false;
                if (queryResult != null && queryResult.Any())
                {
                    foreach (IWDocument matchedDocument in queryResult)
                    {
                        IWCheckoutInfo checkoutInfo = server.RestAgency.DocumentAgent.GetDocumentCheckoutInfo(matchedDocument);
                        if (checkoutInfo?.checkout_path != null && !string.IsNullOrEmpty(checkoutInfo.checkout_path))
                        {
                            var obj = WCoauthoredDocument.GetWObjectFromPath(checkoutInfo.checkout_path);
                            // The IDs are compared ignoring case. A candidate whose path gives no
                            // object has a null ID and does not match a non-null reference.
                            if (string.Compare(obj?.ID, selectedObj.ID, true) == 0)
                            {
                                // On a match, the candidate's own database and ID replace the
                                // URL-derived object, so the document fetched next is the verified
                                // record.
                                selectedObj = new WObject(matchedDocument.Database, matchedDocument.ID);
                                bCoauthoredDocVerified = true;
                                break;
                            }
                        }
                    }
                }

                if (!bCoauthoredDocVerified)
                {
                    Log.TraceExit();
                    return null;
                }

                ret = server.RestAgency.DocumentAgent.GetDocument(selectedObj);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Rest, e, nameof(GetCoauthoredDocument));
            }

            Log.TraceExit();
            return ret;
        }

        public IfIWorkDocument LatestVersion
        {
            get
            {
                // When the record is already flagged latest, this wrapper itself is returned
                // without a server call.
                if (_wdoc.IsLatest == 1)
                    return this;

                // Otherwise the record is fetched again through the document agent and wrapped. If
                // the fetch returns null, so does this property.
                IWDocument d = Server.RestAgency.DocumentAgent.GetDocument(_wdoc);
                return d == null ? null : CreateInstance(d, Server);
            }
        }

        public IfIWorkLibrary Library => IWorkLibrary.CreateInstance(Server, _wdoc.Database);

        public long Number => _wdoc.DocNum;

        public long Size => _wdoc.Size;

        public long Version => _wdoc.VersionNumber;

        public object WhereUsed => _wdoc.Workspace;

        public string WhereUsedDescription => _wdoc.workspace_name;

        public override bool IsOK => _wdoc != null;

        /// <summary>
        /// Builds the object-ID string from the server display name, the database, the document
        /// number and the version. A newline character is part of the value at its end.
        /// </summary>
        public override string ObjectID => $@"!nrtdms:0:!session:{Server.Display_name}:!database:{_wdoc.Database}:!document:{_wdoc.DocNum},{_wdoc.VersionNumber}:{'\n'}";

        public IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath)
        {
            return CheckinAsNewVersionFrom(checkinFilePath, "");
        }

        public IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath, string checkinComment)
        {
            return CheckinAsNewVersionFrom(checkinFilePath, checkinComment, false);
        }

        /// <summary>
        /// The three checks run in order before any server call: the file must exist, it must not
        /// be locked by another handle, and the document must be checked out. Each failure throws.
        /// </summary>
        public IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath, string checkinComment, bool keepCheckedOut)
        {
            Log.TraceEnter();

            if (!IWorkFile.Exists(checkinFilePath))
                throw new ArgumentException("check-in file does not exist.");

            if (FileInUse(checkinFilePath))
                throw new ArgumentException("check-in file is in use.");

            if (!IsCheckedOut)
                throw new InvalidDataException("document not checked out");


            // save actual version and profile changes to Work server
            IWDocument newDoc = Server.RestAgency.DocumentAgent
                .CreateNewVersion(_wdoc, checkinFilePath, checkinComment, keepCheckedOut);
            // The old checkout is unlocked only when a new version came back. Unlock's result is
            // not checked, so the new version is still returned.
            if (newDoc != null) // success, unlock the checked out version
            {
                // Note: the document object _wdoc is a stale object,
                // since the Unlock call does not update Iwox's WObject
                // implementation, currently. re-create the doc object if any access 
                // to the above _wdoc data members occurs in the future 
                // after the check-in, e.g., to read the new version doc's 
                // checkout path property.
                Unlock();
            }

            Log.TraceExit();

            // The wrapper is built around the returned new record. This instance still wraps the
            // old one.
            return newDoc != null ? CreateInstance(newDoc, Server) : null;
        }

        /// <summary>
        /// Tries to open the file for read/write with no sharing. Only an IOException counts as "in
        /// use". Other exceptions propagate to the check-in caller. The probe stream is always
        /// closed, so the probe itself leaves no lock.
        /// </summary>
        private bool FileInUse(string filePath)
        {
            IfIWorkFileStream checkinFileStream = null;
            try
            {
                checkinFileStream = IWorkFileStream.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (checkinFileStream != null)
                    checkinFileStream.Close();
            }
        }

        public IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath)
        {
            return CheckinReplaceOriginalFrom(checkinFilePath, "");
        }

        public IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath, string checkinComment)
        {
            return CheckinReplaceOriginalFrom(checkinFilePath, checkinComment, false);
        }

        /// <summary>
        /// Has the same preconditions and order as CheckinAsNewVersionFrom, but calls
        /// CheckinDocument on the current record and performs no separate unlock afterwards.
        /// </summary>
        public IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath, string checkinComment, bool keepCheckedOut)
        {
            Log.TraceEnter();

            if (!IWorkFile.Exists(checkinFilePath))
                throw new ArgumentException("check-in file does not exist.");

            if (FileInUse(checkinFilePath))
                throw new ArgumentException("check-in file is in use.");

            if (!IsCheckedOut)
                throw new InvalidDataException("document not checked out");


            // save actual version and profile changes to Work server
            IWDocument iwDoc = Server.RestAgency.DocumentAgent
                .CheckinDocument(_wdoc, checkinFilePath, checkinComment, keepCheckedOut);

            Log.TraceExit();

            // Returns null when the server returned no record. Otherwise a new wrapper is returned
            // and this instance is left unchanged.
            return iwDoc != null ? CreateInstance(iwDoc, Server) : null;
        }

        public void CheckoutTo(string localCheckoutPath)
        {
            CheckoutTo(localCheckoutPath, "");
        }

        public void CheckoutTo(string localCheckoutPath, string checkoutComment)
        {
            // default(DateTime) is passed as the due date.
            CheckoutTo(localCheckoutPath, checkoutComment, new DateTime());
        }

        public void CheckoutTo(string localCheckoutPath, string checkoutComment, DateTime dueDate)
        {
            Log.TraceEnter();

            // If the document is already checked out, no server call is made. The existing
            // checkout file is copied to the requested location, and the copy fails if that file
            // is missing locally.
            if (IsCheckedOut)
            {
                if (!IWorkFile.Exists(CheckoutPath))
                    throw new InvalidDataException("checked out path does not exist");

                LocalCopy(CheckoutPath, localCheckoutPath);
            }
            else
            {
                // For a new checkout, the server first records the checkout with the requested
                // path and comment. The content is then downloaded to that same path, and either
                // step throws when it returns false.
                IWCheckoutInfo checkoutInfo = new WCheckoutInfo
                {
                    checkout_path = localCheckoutPath,
                    checkout_comment = checkoutComment,
                };

                if (!Server.RestAgency.DocumentAgent.CheckoutDocument(_wdoc, checkoutInfo))
                {
                    throw new InvalidDataException($"failed to check out document {_wdoc.ID}");
                }

                if (!Server.RestAgency.DocumentAgent.DownloadDocument(_wdoc, localCheckoutPath,
                    IWEnumAttemptFileOperation.download_from_cache))
                {
                    throw new InvalidDataException($"failed to download document {_wdoc.ID}");
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Creates the destination's parent folder if needed. Copy is called with overwrite
        /// allowed, so an existing destination file is replaced.
        /// </summary>
        void LocalCopy(string srcFilePath, string destFilePath)
        {
            if (!IWorkFile.Exists(srcFilePath))
                throw new ArgumentOutOfRangeException("srcFilePath", "source file does not exist");

            const bool bIsFolderPath = false;
            const bool bForceNewFolder = false;
            if (!EnsureFolderExistence(destFilePath, bIsFolderPath, bForceNewFolder))
                throw new ArgumentOutOfRangeException("destFilePath", "cannot create destination folder path");

            const bool bOverlapExisting = true;
            IWorkFile.Copy(srcFilePath, destFilePath, bOverlapExisting);
        }

        /// <summary>
        /// Resolves the folder from the path, or uses the path as given when isFolderPath is set.
        /// With forceRecreate, an existing folder is recursively deleted before it is created
        /// again. Returns true when the folder is in place and false after any exception, which is
        /// published and not rethrown.
        /// </summary>
        bool EnsureFolderExistence(string fullName, bool isFolderPath, bool forceRecreate)
        {
            const bool _b_folder_exists = true;
            try
            {
                string folderPath = isFolderPath ? fullName : Path.GetDirectoryName(fullName);
                bool bFolderExists = IWorkDirectory.Exists(folderPath);
                if (bFolderExists && forceRecreate)
                {
                    IWorkDirectory.RecursiveDelete(folderPath);
                    bFolderExists = !_b_folder_exists;
                }

                if (!bFolderExists)
                {
                    // create folder
                    IWorkDirectory.CreateDirectory(folderPath);
                }

                return _b_folder_exists;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Rest, e, nameof(EnsureFolderExistence));
            }

            return !_b_folder_exists;
        }

        public void CleanupPortable()
        { }

        public void CoAuthorAddVersionHistory(string comment)
        {
            // The pending list is cleared after each commit, so each entry is sent once.
            LoadModifyHistory(comment, null);
            CommitLoadedHistories();
        }

        public void CoAuthorAddViewHistory(string comment)
        {
            LoadViewHistory(comment);
            CommitLoadedHistories();
        }

        public void ConvertSecurityToPermissions(IfIWorkUserPermissions permissions)
        {
            Log.TraceEnter();

            // Permissions are cleared before the lookup, so if the security fetch fails or returns
            // no ACLs, the caller ends up with an empty table.
            permissions.Clear();

            // now fill the permission table
            IWDocumentSecurity dc = Server.RestAgency.DocumentAgent.GetDocumentSecurity(_wdoc);
            if (dc == null || !dc.ACLs.Any())
            {
                Log.Error(string.Format(@"failed to get document security, id: {0}", _wdoc.ID));
                Log.TraceExit();
                return;
            }

            // The default security sets only the Public or View flag. Any other type adds nothing.
            switch (dc.DefaultSecurity)
            {
                case WSecurityType.Public:
                    permissions.PublicPermission = true;
                    break;
                case WSecurityType.View:
                    permissions.ViewPermission = true;
                    break;
                default: // none, ignore
                    break;
            }

            foreach (IWACL acl in dc.ACLs)
            {
                // Only user ACLs become entries, keyed by the user's email. Group ACLs are skipped
                // without a log entry, and any other type is logged as unsupported.
                if (acl.type == "user")
                {
                    IWUser u = Server.RestAgency.UserAgent.GetUser(acl.id);
                    if (u == null)
                    {
                        Log.Error(string.Format(@"failed to resolve user {0}, ignored", acl.id));
                        // A user who cannot be resolved is logged and skipped, and the rest of the
                        // ACL list is still processed.
                        continue;
                    }
                    IWorkAccessRight right = ConvertAccessRights(acl.access);
                    permissions.Add(u.email, right);
                }
                else if (acl.type != "group")
                {
                    Log.Error(string.Format(@"unsupported document security type {0}", acl.type));
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Edit maps to ReadWrite, and both Download and View map to Read. Every other value keeps
        /// DenyAll.
        /// </summary>
        private IWorkAccessRight ConvertAccessRights(WSAccessRights access)
        {
            IWorkAccessRight right = IWorkAccessRight.DenyAll;

            switch (access)
            {
                case WSAccessRights.Edit:
                    right = IWorkAccessRight.ReadWrite;
                    break;
                case WSAccessRights.Download:
                    right = IWorkAccessRight.Read;
                    break;
                case WSAccessRights.View:
                    right = IWorkAccessRight.Read;
                    break;
                default: // default is none normally
                    break;
            }
            return right;
        }

        public object GetProfileValueByID(int profileID)
        {
            // The integer is cast to WSProfileAttributeID as it is, so the caller must pass a
            // value of that enum.
            return _wdoc.GetAttributeValueByID((WSProfileAttributeID)profileID);
        }

        public void Refresh()
        { }

        public bool Unlock()
        {
            Log.TraceEnter();

            // Returns false without a server call when the document is not checked out. Otherwise
            // the agent's result is returned.
            if (!IsCheckedOut)
                return false;

            bool bRet = Server.RestAgency.DocumentAgent.UnlockDocument(_wdoc);

            Log.TraceExit(bRet.ToString());
            return bRet;
        }

        public void UpdateCheckoutPath(string newCheckoutPath)
        {
            Log.TraceEnter();

            if (!IsCheckedOut)
                throw new InvalidDataException("document not checked out");

            // The dedicated API is tried first. The fallback below runs only when the agent
            // reports its last status code, so an agent that does not implement IWRestAgentStatus
            // just gets the error log.
            if (!Server.RestAgency.DocumentAgent.UpdateDocumentCheckoutPath(_wdoc, newCheckoutPath))
            {
                // fallback to unlock and checkout
                // This operation causes a new checkout activity history
                // which may affect server activity report operation name
                if (Server.RestAgency.DocumentAgent is IWRestAgentStatus agentStatus 
                    && agentStatus.LastReturnCode == 405) // 405 method not allowed
                {
                    Log.Debug("server does not support API to update checkout path, fallback");

                    // If the unlock fails, the method returns quietly and the old checkout path
                    // stays unchanged.
                    if (!Unlock())
                    {
                        Log.TraceExit("abort, unlock failed");
                        return;
                    }

                    IWCheckoutInfo info = new WCheckoutInfo
                    {
                        checkout_path = newCheckoutPath
                    };

                    // After a successful unlock, a failure here leaves the document unlocked and
                    // throws.
                    if (!Server.RestAgency.DocumentAgent.CheckoutDocument(_wdoc, info))
                    {
                        throw new InvalidDataException($"failed to update checkout path for document {_wdoc.ID}");
                    }
                }
                else
                {
                    // Any other failure is only logged, and the caller gets no signal.
                    Log.Error($@"failed to update document {_wdoc.ID} checkout path to {newCheckoutPath}");
                }
            }

            Log.TraceExit();
            return;
        }

        /// <summary>
        /// The pending history entries, created lazily by the Load methods and reset to null by
        /// CommitLoadedHistories. While it is non-null, it holds at least one entry.
        /// </summary>
        List<IWDocumentHistory> HistoryRequest { get; set; }
        public void LoadModifyHistory(string comments, string userEmail)
        {
            if (HistoryRequest == null)
            {
                HistoryRequest = new List<IWDocumentHistory>();
            }

            string userId = null;
            // An email is turned into a user id only when the lookup returns exactly one user. No
            // email, no match or several matches leave the user null.
            if (!string.IsNullOrWhiteSpace(userEmail))
            {
                var r = Server.RestAgency.UserAgent.LookupUsers(new WRestQuery().Add("email", userEmail));
                if (r != null && r.Length == 1)
                {
                    userId = r[0].id;
                }
            }

            HistoryRequest.Add(new WDocumentHistory
            {
                activity_code = IWDocumentHistoryType.document_desktop_modify,
                comments = comments,
                application = IWorkProcess.GetCurrentProcess().ProcessName,
                location = System.Environment.MachineName,
                user = userId,
                pages_printed = -1,   // default value chosen by work server
                duration = -1   // default value chosen by work server
            });
        }

        public void LoadViewHistory(string comments)
        {
            if (HistoryRequest == null)
            {
                HistoryRequest = new List<IWDocumentHistory>();
            }

            HistoryRequest.Add(new WDocumentHistory
            {
                activity_code = IWDocumentHistoryType.document_view,
                comments = comments,
                application = IWorkProcess.GetCurrentProcess().ProcessName,
                location = System.Environment.MachineName,
                pages_printed = -1,   // default value chosen by work server
                duration = -1   // default value chosen by work server
            });
        }

        /// <summary>
        /// Returns 0 when nothing is pending and makes no call. Otherwise it sends all pending
        /// entries in one request.
        /// </summary>
        public int CommitLoadedHistories()
        {
            if (HistoryRequest == null) // no requests
            {
                return 0;
            }

            if(!Server.RestAgency.DocumentAgent.UpdateDocumentHistory(_wdoc, HistoryRequest.ToArray()))
            {
                Log.Error($@"failed to log activities on document {_wdoc.ID}");
            }
            // The pending list is dropped even when the update failed, so failed entries are not
            // retried.
            HistoryRequest = null;

            // Returns the agent's last return code if the agent implements IWRestAgentStatus, and
            // -1 otherwise.
            return (!(Server.RestAgency.DocumentAgent is IWRestAgentStatus status)) ?
                -1 :
                status.LastReturnCode;
        }

        /// <summary>
        /// Every wrapper this class creates goes through this settable factory, so assigning a
        /// different delegate changes what CreateInstance, CoAuthoredVersion, LatestVersion and the
        /// check-in methods return.
        /// </summary>
        public static Func<IWDocument, IWDaldaTiaServer, IfIWorkDocument> CreateInstance { get; set; } =
            (d, s) => new IWorkDocument(d, s);
        #endregion
    }
}
