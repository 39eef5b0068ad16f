/*
 * Wraps a document-management object for co-authoring. The constructor stores the raw object, and
 * most members first call Resolve, which turns a content shortcut into its target document and
 * caches the result in _iDoc. On that cached document the class reports checkout state and access
 * rights, checks documents out to local paths and back in as a new version or a replacement,
 * writes history entries, builds three checkout-path schemes and maps security ACLs onto a
 * permissions list. The static FindCoAuthoredDocument works the other way: it parses a checkout
 * URL back into a database and a document number, then searches for the checked-out document.
 * Wrappers are built through the replaceable CreateInstance factory.
 */
using imAccessRight = daldaTia.IWInterfaces.WSAccessRights;
using imProfileAttributeID = daldaTia.IWInterfaces.WSProfileAttributeID;
using daldaTia.Utilities;
using System;
using System.IO;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// this class represents work content of unspecified type
    /// </summary>
    /// 
    public class IWorkDocument: IWorkObject, IfIWorkDocument
    {
        /// <summary>
        /// Upper bound for check-in comments. Both check-in methods cut longer comments to this
        /// many characters before calling CheckInEx.
        /// </summary>
        private const int MAX_COMMENT_LENGTH = 4000;

        /// <summary>
        /// Cache filled by Resolve: the document itself, or the target of a shortcut. It stays null
        /// until Resolve succeeds, and is never cleared afterwards.
        /// </summary>
        protected Com.Jaldenex.WorkSite.daldaTia.IManDocument _iDoc;
        /// <summary>
        /// Cached result of CoAuthorOneDriveCheckoutPath. Once it is non-empty, the timestamped
        /// fallback name is not rebuilt, so repeated calls return the same name.
        /// </summary>
        private string _partialCheckoutPath;

        /// <summary>
        /// inherit base class constructors
        /// </summary>
        /// <param name="o">object associated with solleNix content object</param>

        public IWorkDocument(object o): base(o)
        {
            // Resolution is deferred. The first member that needs the document calls Resolve.
            _iDoc = null;
        }

        /// <summary>
        /// specialized method for extra run-time early-bound type checking
        /// </summary>
        
        public override bool IsOK
        {
            // A shortcut is valid only while it is online and points at a document. Any other
            // object is valid only if its own type is document.
            get
            {
                if (!base.IsOK)
                    return false;

                /*
                 * content shortcut is allowed
                 */
                if(IsContentShortcut)
                {
                    // A content shortcut wraps another object, so the check must look at its
                    // target type rather than at the shortcut's own type.
                    Com.Jaldenex.WorkSite.daldaTia.IManContentShortcut iShortcut = _iObj as Com.Jaldenex.WorkSite.daldaTia.IManContentShortcut;
                    if(iShortcut.Offline || iShortcut.TargetType.ObjectType != Com.Jaldenex.WorkSite.daldaTia.imObjectType.imTypeDocument)
                        return false;
                    return true;
                }

                return _iObj.ObjectType.ObjectType == Com.Jaldenex.WorkSite.daldaTia.imObjectType.imTypeDocument;
            }
        }

        /// <summary>
        /// Exposes the resolved document as a plain object. It is null when resolution failed or
        /// the shortcut target is not a document.
        /// </summary>
        public object DocumentObject
        {
            get
            {
                Resolve();

                return _iDoc;
            }
        }

        /// <summary>
        /// verify if the document can be checked out based on user's privilege; a content shortcut is always allowed.
        /// </summary>
        public bool CanCheckout
        {
            get
            {
                // An invalid object can never be checked out, even if it is a shortcut.
                if(!IsOK)
                    return false;

                if (IsContentShortcut)
                    return true;

                // For a real document, the server decides whether the current session may perform
                // the checkout operation.
                return (_iObj as Com.Jaldenex.WorkSite.daldaTia.IManDocument).IsOperationAllowed(Com.Jaldenex.WorkSite.daldaTia.imDocumentOperation.imCheckOutDocumentOp);
            }
        }

        /// <summary>
        /// resolve the document pointer if it's a shortcut
        /// </summary>
        
        private void Resolve()
        {
            // Resolution runs at most once per wrapper after it succeeds. A failed attempt leaves
            // _iDoc null, so the next call tries again.
            if (_iDoc != null)
                return;
            
            try
            {
                /*
                 * if it's a shortcut, we resolve it into the associated object 
                 */
                if (IsContentShortcut)
                {
                    // The shortcut's Resolve returns its target content. The `as` cast leaves
                    // _iDoc null when that content is not a document.
                    Com.Jaldenex.WorkSite.daldaTia.IManContent iContent = (_iObj as Com.Jaldenex.WorkSite.daldaTia.IManContentShortcut).Resolve();
                    _iDoc = iContent as Com.Jaldenex.WorkSite.daldaTia.IManDocument;
                }
                else
                {
                    _iDoc = _iObj as Com.Jaldenex.WorkSite.daldaTia.IManDocument;
                }
            }
            catch(Exception ex)
            {
                // Failures are logged and swallowed. Callers see the outcome only as a null _iDoc.
                IWorkLogger.Error(ex);
            }

        }

        /// <summary>
        /// verify if the document has been checked out
        /// </summary>
        
        public bool IsCheckedOut
        {
            get
            {
                Resolve();

                // A document that cannot be resolved reports false rather than throwing.
                return (_iDoc != null && _iDoc.CheckedOut);
            }
        }

        public bool IsCoAuthorCheckedOut
        {
            get
            {
                if(IsCheckedOut)
                {
                    try
                    {
                        // Errors while reading the checkout path are logged, and the property
                        // falls through to false.
                        string checkoutPath = _iDoc.CheckoutPath;
                        if(!string.IsNullOrEmpty(checkoutPath))
                        {
                            // Lowercasing first makes both the scheme test and the "imPortable"
                            // test case-insensitive, since the search term is lowercased too.
                            checkoutPath = checkoutPath.ToLowerInvariant();

                            if(checkoutPath.StartsWith("http://") || checkoutPath.StartsWith("https://") )
                            {
                                /*
                                 * Office365 Co-Authoring?
                                 */
                                if(checkoutPath.Contains("imPortable".ToLowerInvariant()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        IWorkLogger.Error(ex);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Compares the name of the user holding the checkout with the session's user ID, ignoring
        /// case. Any error is logged and treated as not mine.
        /// </summary>
        public bool IsCheckedOutByMe
        {
            get
            {
                if(IsCheckedOut)
                {
                    /*
                     * check if the checkout user is the current user
                     */
                    try
                    {
                        string id1 = _iDoc.InUseBy.Name;
                        string id2 = _iDoc.Database.Session.UserID;

                        if(String.Compare(id1, id2, StringComparison.InvariantCultureIgnoreCase) == 0)
                            return true;
                    }
                    catch(Exception ex)
                    {
                        IWorkLogger.Error(ex);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Checkout a document to local path
        /// </summary>
        /// <param name="localCheckoutPath">The local checkout path.</param>
        public void CheckoutTo(string localCheckoutPath)
        {
            // The overloads pass an empty comment and default(DateTime) as the due date.
            CheckoutTo(localCheckoutPath, "", default(DateTime));
        }

        public void CheckoutTo(string localCheckoutPath, string checkoutComment)
        {
            CheckoutTo(localCheckoutPath, checkoutComment, default(DateTime));
        }

        /// <summary>
        /// Two paths. If the document is already checked out, a checkout history entry is added and
        /// the existing checkout file is copied to the new location, overwriting any file there.
        /// Otherwise a real server checkout writes straight to localCheckoutPath and replaces any
        /// existing file.
        /// </summary>
        public void CheckoutTo(string localCheckoutPath, string checkoutComment, DateTime dueDate)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => localCheckoutPath,
                () => checkoutComment,
                () => dueDate
            );

            // Throws MissingFieldException when the object cannot be resolved to a document.
            Resolve();

            if (_iDoc == null)
            {
                throw new MissingFieldException("daldaTia document object");
            }

            // An existing checkout is reused instead of checking out again.
            if (_iDoc.CheckedOut == true)
            {
                /*
                 * this may be because the user had previously checked it out, then copied
                 * it from the checkout path to elsewhere
                 */
                if (!IWorkFile.Exists(_iDoc.CheckoutPath))
                {
                    // Reusing the checkout needs its file. If that file is gone, the method stops
                    // before any history entry is added or any file is copied.
                    throw new InvalidOperationException("checked out path does not exist");
                }

                // Records the reuse as a checkout event, tagged with the application name, the
                // comment and the machine name.
                _iDoc.HistoryList.Add(Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryCheckout, 0, 0, IWorkConfigure.GetApplicationName(), checkoutComment, IWorkEnvironment.MachineName(), "", "", Type.Missing, Type.Missing, Type.Missing);

                /*
                 * notes copying a file will change its last write datetime which is unwanted
                 */
                IWorkFileOp.Copy(_iDoc.CheckoutPath, localCheckoutPath);
            }
            else
            {
                // With imReplaceExistingFile, an existing file at localCheckoutPath is replaced
                // instead of blocking the checkout.
                _iDoc.CheckOutEx(localCheckoutPath, Com.Jaldenex.WorkSite.daldaTia.imCheckOutOptions.imReplaceExistingFile, dueDate, checkoutComment, Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryCheckout, IWorkConfigure.GetApplicationName(), IWorkEnvironment.MachineName());
            }

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// generate a good-to-use checkout path, can be a mix of lowercase and uppercase, valid for regular checkout only.
        /// </summary>
        public string CoAuthorCheckoutPath
        {
            get
            {
                Resolve();

                string checkoutPath = string.Empty;

                string description = _iDoc.Description;
                // Long descriptions keep only their first 100 characters, so the file name stays
                // bounded.
                if (description.Length > 100)
                    description = description.Substring(0, 100);

                // The character class holds every invalid file-name character plus comma and
                // underscore.
                System.Text.RegularExpressions.Regex invalidFileNameChars = new System.Text.RegularExpressions.Regex(
                    string.Format("[{0},_]", System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()))));
                // Each such character becomes a space. After this, the only underscore in the file
                // name is the one placed before the document number.
                description = invalidFileNameChars.Replace(description, " ");

                checkoutPath = string.Format("{0}\\{1}\\{2}_{3}.{4}", 
                    _iDoc.Database.Name,
                    _iDoc.Database.Session.UserID,
                    description,
                    _iDoc.Number,
                    _iDoc.Extension);

                IWorkLogger.Debug("IWorkDocument.CoAuthorCheckoutPath = {0}", checkoutPath);
                
                return checkoutPath;
            }
        }

        /*
         * partial path:
         * Email_22\
         *      5FB71C9D\wip5FB71C9D.parentId71437
         *      72B3055D\wip72B3055D.parentId71437 -> Document: {text}-{docnum}_1-{subdocnum}
         *      F2EC4C44\wip-f2ec4c44.parentFileName&parentId71437
         * 
         * 
         * internal doc doc number scheme:
         * 7143.4.1
         * 
         *  7143 - doc number
         *  4    - version
         *  1    - sub doc number
         */
        public string CoAuthorOneDriveCheckoutPath
        {
            get
            {
                Resolve();

                // When the current checkout path is a valid URL, the relative part is taken from
                // it, so the name matches the file that is already checked out.
                if(!string.IsNullOrEmpty(_iDoc.CheckoutPath) && daldaTia.Utilities.UrlUtil.IsValidURL(_iDoc.CheckoutPath))
                {
                    // Decoding turns escapes such as %20 back into characters before the
                    // "database/user/" marker is searched for.
                    string urlDecodedCheckoutPath = System.Net.WebUtility.UrlDecode(_iDoc.CheckoutPath);

                    /*
                     * extract the relative checkout path from existing checkout path
                     */
                    string relPathKeyWord = $"{_iDoc.Database.Name}/{_iDoc.Database.Session.UserID}/";
                    int? idx = urlDecodedCheckoutPath?.IndexOf(relPathKeyWord);
                    // A marker found at index 0, or not found at all (-1), leaves the cached value
                    // unchanged.
                    if(idx != null && idx.Value > 0)
                    {
                        _partialCheckoutPath = urlDecodedCheckoutPath.Substring(idx.Value)?.Replace('/', '\\');
                    }
                }

                // The fallback runs only when neither the URL nor an earlier call has produced a
                // path.
                if(string.IsNullOrEmpty(_partialCheckoutPath))
                { 
                    // Same cleanup as CoAuthorCheckoutPath, but the description is cut at 88
                    // characters.
                    string description = _iDoc.Description;
                    if(description.Length > 88)
                        description = description.Substring(0, 88);

                    System.Text.RegularExpressions.Regex invalidFileNameChars = new System.Text.RegularExpressions.Regex(
                        string.Format("[{0},_]", System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()))));
                    description = invalidFileNameChars.Replace(description, " ");

                    // The parenthesised part is the Unix-time value of DateTime.Now. It is the
                    // part that FindCoAuthoredDocument's first pattern captures between
                    // parentheses.
                    _partialCheckoutPath = string.Format("{0}\\{1}\\{2}_{3}({4}).{5}",
                        _iDoc.Database.Name,
                        _iDoc.Database.Session.UserID,
                        description,
                        _iDoc.Number,
                        daldaTia.Utilities.MiscUtility.ToUnixTime(DateTime.Now),
                        _iDoc.Extension);
                }

                IWorkLogger.Debug($"IWorkDocument.CoAuthorCheckoutPath = {_partialCheckoutPath}");

                return _partialCheckoutPath;
            }
        }

        /// <summary>
        /// Takes only the last segment of CoAuthorCheckoutPath. The example there gives "Q3 Plan
        /// draft v2_7143.docx".
        /// </summary>
        public string CoAuthorCheckoutFileName
        {
            get
            {
                return Path.GetFileName(this.CoAuthorCheckoutPath);
            }
        }

        /*
         * SYD-21
         * the purpose of integrated is that the checkout path can be round-tripped
         * back to daldaTia for check-in, that is, sdkhost can locate the document
         * if specified with this path; it does not need to be unique either within
         * daldaTia or from other users, as long as the expected document version is
         * preserved, except for the fact that different versions of the same documents
         * cannot be checked out simultaneously by the same user.
         */
        public string IntegratedCheckoutPath
        {
            get
            {
                Resolve();

                string checkoutPath = string.Empty;

                // Example: number 7143, version 4, extension "docx" in DB1 for USER1 gives
                // "DB1\USER1\7143_4.docx". The same document version always produces the same
                // path.
                checkoutPath = string.Format("{0}\\{1}\\{2}_{3}.{4}", 
                                             _iDoc.Database.Name, 
                                             _iDoc.Database.Session.UserID, 
                                             _iDoc.Number, 
                                             _iDoc.Version, 
                                             _iDoc.Extension);

                IWorkLogger.Debug("IWorkDocument.IntegratedCheckoutPath = {0}", checkoutPath);

                return checkoutPath;
            }
        }

        public string IntegratedCheckoutFileName
        {
            get
            {
                return Path.GetFileName(this.IntegratedCheckoutPath);
            }
        }

        /// <summary>
        /// Points the existing checkout at a new path. It throws InvalidOperationException when the
        /// document is not checked out.
        /// </summary>
        public void UpdateCheckoutPath(string newCheckoutPath)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => newCheckoutPath
                );

            if (!this.IsCheckedOut)
                throw new InvalidOperationException("document not checked out");

            _iDoc.CheckoutPath = newCheckoutPath;

            IWorkLogger.CallReturn();
        }


        /// <summary>
        /// Returns null for an invalid object. Otherwise it wraps the database that holds the
        /// resolved document.
        /// </summary>
        public IfIWorkLibrary Library
        {
            get
            {
                if (!IsOK)
                    return null;

                Resolve();

                return IWorkLibrary.CreateInstance(_iDoc.Database);
            }
        }

        public IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath)
        {
            return CheckinAsNewVersionFrom(checkinFilePath, "");
        }

        public IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath, string checkinComment)
        {
            return CheckinAsNewVersionFrom(checkinFilePath, checkinComment, false);
        }

        /// <summary>
        /// Preconditions are checked in order. The file must exist, then it must not be locked by
        /// another process, then the document must be checked out. Each failure throws before the
        /// server is touched. The comment must be non-null, because its Length is read.
        /// </summary>
        public IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath, string checkinComment, bool keepCheckedOut)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => checkinFilePath,
                () => checkinComment,
                () => keepCheckedOut
                );

            if (!IWorkFile.Exists(checkinFilePath))
                throw new ArgumentException("check-in file does not exist.");

            if (IWorkFileOp.InUse(checkinFilePath))
                throw new ArgumentException("check-in file is in use.");

            if (!IsCheckedOut)
                throw new InvalidOperationException("document not checked out");

            /*
             * truncate check-in comment to avoid problems
             */
            if (checkinComment.Length > MAX_COMMENT_LENGTH)
                checkinComment = checkinComment.Substring(0, MAX_COMMENT_LENGTH);

            // Receives any error text from CheckInEx. The method does not read it.
            object strErrorMsg = null;
            // Checks the file in as a new version. keepCheckedOut maps to option flag 0x1, and
            // false passes no options.
            Com.Jaldenex.WorkSite.daldaTia.IManDocument iDocNew = _iDoc.CheckInEx(checkinFilePath,
                Com.Jaldenex.WorkSite.daldaTia.imCheckinDisposition.imCheckinNewVersion,
                (Com.Jaldenex.WorkSite.daldaTia.imCheckinOptions) (keepCheckedOut ? 0x1 : 0x0),
                Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryCheckin,
                IWorkConfigure.GetApplicationName(),
                checkinComment,
                IWorkEnvironment.MachineName(),
                ref strErrorMsg);

            /*
             * the original document which has been checked in might not be reachable any more after
             * checking in as a new version
             */
            IfIWorkDocument iNewDoc = IWorkDocument.CreateInstance(iDocNew);

            IWorkLogger.CallReturn(iNewDoc);

            return iNewDoc;
        }

        public IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath)
        {
            return CheckinReplaceOriginalFrom(checkinFilePath, "", false);
        }

        public IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath, string checkinComment)
        {
            return CheckinReplaceOriginalFrom(checkinFilePath, checkinComment, false);
        }

        /// <summary>
        /// Same preconditions and truncation as CheckinAsNewVersionFrom, but it overwrites the
        /// current version's content instead of adding a version.
        /// </summary>
        public IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath, string checkinComment, bool keepCheckedOut)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => checkinFilePath,
                () => checkinComment,
                () => keepCheckedOut
                );

            if (!IWorkFile.Exists(checkinFilePath))
                throw new ArgumentException("check-in file does not exist.");

            if (IWorkFileOp.InUse(checkinFilePath))
                throw new ArgumentException("check-in file is in use.");

            if (!IsCheckedOut)
                throw new InvalidOperationException("document not checked out");

            /*
             * truncate check-in comment to avoid problems
             */
            if (checkinComment.Length > MAX_COMMENT_LENGTH)
                checkinComment = checkinComment.Substring(0, MAX_COMMENT_LENGTH);

            object strErrorMsg = null;
            Com.Jaldenex.WorkSite.daldaTia.IManDocument iDocNew = _iDoc.CheckInEx(checkinFilePath,
                Com.Jaldenex.WorkSite.daldaTia.imCheckinDisposition.imCheckinReplaceDocumentOnly,
                (Com.Jaldenex.WorkSite.daldaTia.imCheckinOptions) (keepCheckedOut ? 0x1 : 0x0),
                Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryCheckin,
                IWorkConfigure.GetApplicationName(),
                checkinComment,
                IWorkEnvironment.MachineName(),
                ref strErrorMsg);

            if (iDocNew != null)
            {
                // Adds an explicit check-in history entry on the returned document. This step is
                // skipped when CheckInEx returns null.
                iDocNew.HistoryList.Add(Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryCheckin, 0, 0, IWorkConfigure.GetApplicationName(), checkinComment, IWorkEnvironment.MachineName(), "", "", Type.Missing, Type.Missing, Type.Missing);
            }

            // The result is wrapped through the replaceable factory, like every other wrapper in
            // this class.
            IfIWorkDocument iNewDoc = IWorkDocument.CreateInstance(iDocNew);

            IWorkLogger.CallReturn(iNewDoc);

            return iNewDoc;
        }

        /// <summary>
        /// retrieve the user who is currently checking out this document for co-authoring
        /// </summary>
        public IfIWorkUser CoAuthoringOwner
        {
            // Returns null when the document is not checked out. Otherwise it wraps the user
            // recorded as holding the checkout.
            get
            {
                if (!IsCheckedOut)
                    return null;

                return IWorkUser.CreateInstance(_iDoc.InUseBy);
            }
        }

        /// <summary>
        /// get document link info, return null if not valid
        /// </summary>
        public IfIWorkDocumentLink DocumentLink
        {
            get
            {
                return IWorkDocumentLink.CreateInstance(this);
            }
        }

        /// <summary>
        /// Returns false without any server call when the document is not checked out. Otherwise it
        /// returns the server's unlock result.
        /// </summary>
        public bool Unlock()
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod());

            if (!IsCheckedOut)
                return false;

            /*
             * notes: unlock only works with those checked out to the user
             */
            bool ret = _iDoc.UnlockContent();

            IWorkLogger.CallReturn(ret);

            return ret;
        }

        public bool IsLatestVersion
        {
            get
            {
                Resolve();

                return _iDoc.IsLatestVersion;
            }
        }

        public IfIWorkDocument LatestVersion
        {
            get
            {
                Resolve();

                return IWorkDocument.CreateInstance(_iDoc.LatestVersion);
            }
        }

        public string FileExtension
        {
            get
            {
                Resolve();

                return _iDoc.Extension;
            }
        }

        public void CoAuthorAddVersionHistory(string comment)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => comment
                );

            Resolve();

            _iDoc.HistoryList.Add(Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryModify, 0, 0, IWorkConfigure.GetApplicationName(), comment, IWorkEnvironment.MachineName(), "", "", Type.Missing, Type.Missing, Type.Missing);

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Describes the first folder holding the document as "FolderName &lt;WorkspaceName&gt;",
        /// for example "Letters &lt;Matter 100&gt;". The workspace part is empty when the folder
        /// has no workspace.
        /// </summary>
        public string WhereUsedDescription
        {
            get
            {
                Resolve();

                Com.Jaldenex.WorkSite.daldaTia.IManFolders iFolders = _iDoc.Folders;
                // A document filed in no folder yields an empty string.
                if (iFolders.Count == 0)
                    return string.Empty;

                /*
                 * return the first workspace
                 */
                Com.Jaldenex.WorkSite.daldaTia.IManFolder iFolder = iFolders.ItemByIndex(1);
                Com.Jaldenex.WorkSite.daldaTia.IManWorkspace iWS = iFolder.Workspace;
                return string.Format("{0} <{1}>", iFolder.Name, (iWS == null ? "" : iWS.Name));
            }
        }

        /// <summary>
        /// Same folder choice as WhereUsedDescription, but it returns the folder object itself, or
        /// null when there are no folders.
        /// </summary>
        public object WhereUsed
        {
            get
            {
                Resolve();

                Com.Jaldenex.WorkSite.daldaTia.IManFolders iFolders = _iDoc.Folders;
                if (iFolders.Count == 0)
                    return null;

                /*
                 * return the first workspace
                 */
                Com.Jaldenex.WorkSite.daldaTia.IManFolder iFolder = iFolders.ItemByIndex(1);
                return iFolder;
            }
        }

        /// <summary>
        /// Unlike CheckoutPath, this returns an empty string when the document is not checked out,
        /// instead of the raw stored value.
        /// </summary>
        public string CheckedoutPath
        {
            get
            {
                if (!IsCheckedOut)
                    return string.Empty;

                return _iDoc.CheckoutPath;
            }
        }

        /// <summary>
        /// Rebuilds permissions from the document's security. The list is cleared, the default
        /// visibility sets at most one of the public or view flags, and then each ACL entry is
        /// added under a user e-mail address. How repeated addresses combine is left to
        /// permissions.Add.
        /// </summary>
        public void ConvertSecurityToPermissions(IfIWorkUserPermissions permissions)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod());

            Resolve();
            permissions.Clear();

            Com.Jaldenex.WorkSite.daldaTia.IManSecurity iSecurity = _iDoc.Security;
            // Any visibility other than public or view leaves both flags unset.
            if (iSecurity.DefaultVisibility == Com.Jaldenex.WorkSite.daldaTia.imSecurityType.imPublic)
            {
                permissions.PublicPermission = true;
            }
            else if (iSecurity.DefaultVisibility == Com.Jaldenex.WorkSite.daldaTia.imSecurityType.imView)
            {
                permissions.ViewPermission = true;
            }

            foreach (Com.Jaldenex.WorkSite.daldaTia.IManUserACL userAcl in iSecurity.UserACLs)
            {
                IWorkAccessRight accessRight = ConvertDMSAccessRight(userAcl.Right);
                permissions.Add(userAcl.User.Email, accessRight);
            }

            // A group ACL is expanded so that each member user gets the group's right under their
            // own e-mail address.
            foreach (Com.Jaldenex.WorkSite.daldaTia.IManGroupACL groupAcl in iSecurity.GroupACLs)
            {
                IWorkAccessRight accessRight = ConvertDMSAccessRight(groupAcl.Right);
                foreach (Com.Jaldenex.WorkSite.daldaTia.IManUser iUser in groupAcl.Group.Users)
                {
                    permissions.Add(iUser.Email, accessRight);
                }
            }

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Maps server rights onto IWorkAccessRight. Read-write becomes imRightWrite, and any value
        /// not listed, including no access, becomes imNoAccess.
        /// </summary>
        protected IWorkAccessRight ConvertDMSAccessRight(imAccessRight imAccessRight)
        {
            IWorkAccessRight eAccessRight;

            switch (imAccessRight)
            {
                case imAccessRight.imRightAll:
                    eAccessRight = IWorkAccessRight.imRightAll;
                    break;
                case imAccessRight.imRightRead:
                    eAccessRight = IWorkAccessRight.imRightRead;
                    break;
                case imAccessRight.imRightReadWrite:
                    eAccessRight = IWorkAccessRight.imRightWrite;
                    break;
                default:
                    eAccessRight = IWorkAccessRight.imNoAccess;
                    break;
            }

            return eAccessRight;
        }

        public void CoAuthorAddViewHistory(string comment)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => comment
                );

            Resolve();

            _iDoc.HistoryList.Add(Com.Jaldenex.WorkSite.daldaTia.imHistEvent.imHistoryView, 0, 0, IWorkConfigure.GetApplicationName(), comment, IWorkEnvironment.MachineName(), "", "", Type.Missing, Type.Missing, Type.Missing);

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Scans every version of the document and returns the first one whose checkout is a
        /// co-authoring checkout. It returns null when the object is invalid or no version
        /// qualifies.
        /// </summary>
        public IfIWorkDocument CoAuthoredVersion
        {
            get 
            {
                Resolve();

                IfIWorkDocument iCoWorkDoc = null;
                if(IsOK)
                {
                    foreach(Com.Jaldenex.WorkSite.daldaTia.IManContent iContent in _iDoc.Versions)
                    {
                        // Each version gets its own wrapper, so IsCoAuthorCheckedOut is evaluated
                        // against that version's checkout path.
                        IfIWorkDocument iWorkDoc = IWorkDocument.CreateInstance(iContent as Com.Jaldenex.WorkSite.daldaTia.IManDocument);
                        if (iWorkDoc.IsCoAuthorCheckedOut)
                        {
                            iCoWorkDoc = iWorkDoc;
                            break;
                        }
                    }
                }
                return iCoWorkDoc;
            }
        }

        /// <summary>
        /// Deletes leftover files under the legacy portable root. These are the copy at the
        /// integrated checkout path and its sibling ".prf" file, for example
        /// root\DB1\USER1\7143_4.docx and root\DB1\USER1\7143_4.prf.
        /// </summary>
        public void CleanupPortable()
        {
            /*
             * we should delete the previous file copy if any
             */
            try
            {
                /*
                 * first clean up any legacy backup
                 */
                string fullName = System.IO.Path.Combine(IWorkConfigure.LegacyPortableRootPath(), IntegratedCheckoutPath);
                IfIWorkFileInfo iFileInfo = IWorkFileInfo.CreateInstance(fullName);
                if (iFileInfo.Exists)
                {
                    // The read-only flag is cleared first so that Delete can remove files marked
                    // read-only.
                    iFileInfo.IsReadOnly = false;
                    iFileInfo.Delete();
                }

                iFileInfo = IWorkFileInfo.CreateInstance(Path.ChangeExtension(fullName, ".prf"));
                if (iFileInfo.Exists)
                {
                    iFileInfo.IsReadOnly = false;
                    iFileInfo.Delete();
                }
            }
            catch(Exception ex)
            {
                // Cleanup failures are logged only. The caller never sees an exception from this
                // method.
                IWorkLogger.Error(ex);
            }
        }

        /// <summary>
        /// True for any effective access other than none.
        /// </summary>
        public bool CanView
        {
            get
            {
                bool ret = false;

                Resolve();

                /*
                 * the effective access right of the document is used
                 */
                if (_iDoc != null && _iDoc.EffectiveAccess != imAccessRight.imNoAccess)
                {
                    ret = true;
                }

                return ret;
            }
        }

        /// <summary>
        /// Only full or read-write access counts as editable. Read-only access returns false.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                bool ret = false;

                Resolve();

                if (_iDoc != null)
                {
                    imAccessRight eRight = _iDoc.EffectiveAccess;
                    if (eRight == imAccessRight.imRightAll 
                        || eRight == imAccessRight.imRightReadWrite)
                    {
                        ret = true;
                    }
                }

                return ret;
            }
        }

        public void Refresh()
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod());

            Resolve();

            _iDoc.Refresh();

            IWorkLogger.CallReturn();
        }

        public string Description
        {
            get
            {
                Resolve();

                return _iDoc.Description;
            }
        }

        public Int64 Version
        {
            get
            {
                Resolve();

                return _iDoc.Version;
            }
        }

        public Int64 Number
        {
            get
            {
                Resolve();

                return _iDoc.Number;
            }
        }

        public Int64 Size
        {
            get
            {
                Resolve();

                return _iDoc.Size;
            }
        }

        public DateTime CheckoutTime
        {
            get
            {
                Resolve();

                return _iDoc.CheckoutTime;
            }
        }

        public string CheckoutPath
        {
            get
            {
                Resolve();

                return _iDoc.CheckoutPath;
            }
        }

        public object GetProfileValueByID(int profileID)
        {
            Resolve();

            // The caller's integer is cast directly to the profile attribute enumeration, so it
            // must be a valid attribute ID.
            return _iDoc.GetAttributeValueByID((Com.Jaldenex.WorkSite.daldaTia.imProfileAttributeID) profileID);
        }

        /// <summary>
        /// Factory used for every wrapper this class creates. Assigning a different delegate
        /// changes what the check-in methods, LatestVersion, CoAuthoredVersion and
        /// FindCoAuthoredDocument return.
        /// </summary>
        public static Func<object, IfIWorkDocument> CreateInstance
        {
            get;
            set;
        } = (o) =>
        {
            return new IWorkDocument(o);
        };

        /// <summary>
        /// Maps a co-authoring checkout URL back to a document. It returns null for an empty URL,
        /// an unknown database, a malformed path or any caught error, and otherwise returns the
        /// matching checked-out document.
        /// </summary>
        public static Func<string, IfIWorkSession[], string, IfIWorkDocument> FindCoAuthoredDocument
        {
            get;
            set;
        } = (checkoutUrl, imSessions, portableRoot) =>
        {
            IWorkLogger.CallEnter(System.Reflection.MethodInfo.GetCurrentMethod(),
                () => checkoutUrl,
                () => imSessions,
                () => portableRoot
            );

            IfIWorkDocument ret = null;
            try
            {
                if (string.IsNullOrEmpty(checkoutUrl))
                {
                    return null;
                }

                // Both slash kinds split, so URL and file-system paths are handled alike.
                string[] urlParts = checkoutUrl.Split(new char[] { '/', '\\' });

                int idxUrlPart = 0;
                while (idxUrlPart < urlParts.Length)
                {
                    if (String.Compare(urlParts[idxUrlPart], portableRoot, StringComparison.InvariantCultureIgnoreCase) == 0)
                        break;

                    ++idxUrlPart;
                }

                /*
                 * currently we are using portable path format as:
                 * [TEMP_DIR]\[DB_NAME]\[USER_ID]\[DOC_NUM]([DOCVER]).DOCEXT
                 */
                if (idxUrlPart == urlParts.Length || ((idxUrlPart + 4) != urlParts.Length))
                {
                    // Reached when the root segment is absent or is not followed by exactly three
                    // segments: database, user and file name.
                    IWorkLogger.CallReturn(null);
                    return null;
                }

                Com.Jaldenex.WorkSite.daldaTia.IManDatabase iDatabase = null;
                // Pre-increment moves from the root segment to the database segment.
                string databaseName = urlParts[++idxUrlPart];
                /*
                 * check against each active session for the database name
                 */
                foreach (IfIWorkSession imSession in imSessions)
                {
                    // A session that throws while looking up the name is ignored. The first
                    // session that knows the database wins.
                    Com.Jaldenex.WorkSite.daldaTia.IManDatabase iDb = null;
                    try
                    {
                        iDb = (imSession.SessionObject as Com.Jaldenex.WorkSite.daldaTia.IManSession).Databases.ItemByName(databaseName);
                    }
                    catch
                    {
                    }
                    if (iDb != null)
                    {
                        iDatabase = iDb;
                        break;
                    }
                }

                if (iDatabase == null)
                {
                    IWorkLogger.CallReturn(null);
                    return null;
                }
                
                /*
                 * skip the 'user ID' part
                 */
                idxUrlPart++;

                /*
                 * extract doc number
                 */
                System.Text.RegularExpressions.Regex regExp = new System.Text.RegularExpressions.Regex(@"^(.+)_(\d+)\((.+)\)\.(\w+)$");
                // Example: "Memo_7143(1700000000).docx" matches with group 2 equal to "7143".
                System.Text.RegularExpressions.Match match = regExp.Match(urlParts[++idxUrlPart]);
                if (!match.Success && match.Groups.Count != 5)
                {
                    /*
                     * maybe it's an internally generated document number
                     */
                    regExp = new System.Text.RegularExpressions.Regex(@"^(.+)_(\d+)\.(\w+)$");
                    // The second pattern accepts names without a parenthesised part, such as
                    // "Memo_7143.docx". A name matching neither pattern throws, and the outer
                    // catch logs it and returns null.
                    match = regExp.Match(urlParts[idxUrlPart]);
                    if (!match.Success || match.Groups.Count != 4)
                        throw new InvalidOperationException("not a valid portable path");
                }

                // Group 2 is the document number in both patterns. A number too large for Int64
                // throws and ends in the same logged null.
                Int64 docNumber = Int64.Parse(match.Groups[2].Value);

                /*
                 * search database for the checked out document with the desired doc number
                 */
                Com.Jaldenex.WorkSite.daldaTia.IManProfileSearchParameters searchParams = iDatabase.Session.DMS.CreateProfileSearchParameters();
                searchParams.Add(Com.Jaldenex.WorkSite.daldaTia.imProfileAttributeID.imProfileDocNum, docNumber.ToString());

                // The search can return several documents. Each checked-out result overwrites ret,
                // so the last checked-out result decides the outcome, and it becomes null if that
                // checkout is not a co-authoring one.
                foreach (Com.Jaldenex.WorkSite.daldaTia.IManContent iContent in iDatabase.SearchDocuments(searchParams, true))
                {
                    Com.Jaldenex.WorkSite.daldaTia.IManDocument iDoc = iContent as Com.Jaldenex.WorkSite.daldaTia.IManDocument;
                    if (iDoc.CheckedOut)
                    {
                        ret = IWorkDocument.CreateInstance(iDoc);
                        if (!ret.IsCoAuthorCheckedOut)
                            ret = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error, including the invalid-path exception above, is logged and leaves ret
                // as it was.
                IWorkLogger.Error(ex);
            }

            IWorkLogger.CallReturn(ret);

            return ret;
        };
    }
}
