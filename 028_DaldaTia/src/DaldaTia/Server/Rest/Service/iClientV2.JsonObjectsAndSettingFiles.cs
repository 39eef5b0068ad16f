/*
 * Converts JSON returned by the REST server into folder, folder shortcut, document and settings
 * file objects, and downloads settings files into a staging folder. Token parsers read optional
 * fields one at a time, so a missing key leaves the object's default value in place. The settings
 * flow runs GetSettingFiles, then GetSettingFilesInfo, which filters entries through
 * CreateSettingFileInfoFromToken, then GetSettingFile for each changed file, and finally writes a
 * manifest of local files the server no longer lists. Success codes come from
 * m_iLastHttpReturnCode, so they reflect the status left by the most recent request rather than
 * each file's download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NativeMethods = daldaTia.Utilities.NativeMethods;
using WServerUrlManager = Com.daldaTia.iwCommandUtilities.WServerUrlManager;

namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
    {
        #region Private methods
        /// <summary>
        /// Builds a folder from one JSON object, or returns null when the token is null or has no
        /// children. Boolean fields go through Convert.ToBoolean on the token's text, which accepts
        /// only "True" or "False" in any case and throws FormatException otherwise. An absent key
        /// simply skips its assignment.
        /// </summary>
        private IWFolder CreateFolderObjectFromJToken(JToken fldobj)
        {
            if (fldobj == null || !fldobj.HasValues)
            {
                return null;
            }

            WFolder fld = new WFolder();
            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_DB_NAME, fldobj["database"]);
            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_FOLDER_DEFAULT_SECURITY, fldobj["default_security"]);
            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_DATE_MODIFIED, fldobj["edit_date"]);
            // A present but empty effective_security leaves WS_NO_CHANGE. Any other text must be
            // an exact WSAccessRights member name, or Enum.Parse throws ArgumentException.
            if (fldobj["effective_security"] != null)
            {
                fld.EffectiveRights = WSAccessRights.WS_NO_CHANGE;
                string esr = fldobj["effective_security"].ToString();
                if (!string.IsNullOrEmpty(esr))
                {
                    fld.EffectiveRights = (WSAccessRights)Enum.Parse(typeof(WSAccessRights), esr);
                }
            }
            
            if (fldobj["is_external_as_normal"] != null)
            {
                fld.Is_External_as_normal = Convert.ToBoolean(fldobj["is_external_as_normal"].ToString());
            }

            if (fldobj["folder_type"] != null)
            {
                fld.Folder_Type = fldobj["folder_type"].ToString();
            }

            // has_subfolders is the one boolean here that is set explicitly to false when absent,
            // rather than keeping the object's default.
            fld.Has_SubFolders = (fldobj.SelectToken("has_subfolders") != null) ? Convert.ToBoolean(fldobj.SelectToken("has_subfolders").ToString()) : false;

            if (fldobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID] != null)
            {
                fld.ID = fldobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID].ToString();
                // The internal ID is derived from the server-wide ID using the stored base URL, so
                // both fields stay in step whenever the ID key is present.
                fld.InternalID = WServerUrlManager.GetInternalID(m_strBaseUrl, fld.ID);
            }

            if (fldobj["is_container_saved_search"] != null)
            {
                fld.Is_Container_Saved_Search = Convert.ToBoolean(fldobj["is_container_saved_search"].ToString());
            }

            if (fldobj["is_content_saved_search"] != null)
            {
                fld.Is_Content_Saved_Search = Convert.ToBoolean(fldobj["is_content_saved_search"].ToString());
            }

            if (fldobj["is_hidden"] != null)
            {
                fld.Is_Hidden = Convert.ToBoolean(fldobj["is_hidden"].ToString());
            }

            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_DESC_TEXT, fldobj["description"]);
            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_NAME, fldobj["name"]);
            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_AUTHOR, fldobj["owner"]);
            if (fldobj["profile"] != null && fldobj["profile"]["class"] != null)
            {
                fld.SetAttributeByID(WSProfileAttributeID.WSPROF_CLASS, fldobj["profile"]["class"]);
            }
            if (fldobj["profile"] != null && fldobj["profile"]["sub_class"] != null)
            {
                fld.SetAttributeByID(WSProfileAttributeID.WSPROP_SUBCLASS, fldobj["profile"]["sub_class"]);
            }
            // Both sub_class and subclass map to the same attribute. Because this check runs
            // second, subclass wins when the profile carries both keys.
            if (fldobj["profile"] != null && fldobj["profile"]["subclass"] != null)
            {
                fld.SetAttributeByID(WSProfileAttributeID.WSPROP_SUBCLASS, fldobj["profile"]["subclass"]);
            }
            if (fldobj["parent_id"] != null)
            {
                fld.Parent_ID = fldobj["parent_id"].ToString();
            }
            fld.SetAttributeByID(WSProfileAttributeID.WSPROF_PROFILE_SUBTYPE, fldobj["subtype"]);
            // The null-conditional operator stores null when the key is absent, rather than
            // throwing.
            fld.Workspace_ID = fldobj.SelectToken("workspace_id")?.ToString();
            fld.Workspace_Name = fldobj.SelectToken("workspace_name")?.ToString();
            // ServerName comes from the client's own ServerUrl, not from the JSON, so every folder
            // built by this instance carries the same value.
            fld.ServerName = UrlUtil.GetRelativeUrl(ServerUrl, true);
            fld.View_Type = fldobj.SelectToken("view_type")?.ToString();
            // The match is exact and case-sensitive. For example, "Folder" or "searchFolder" falls
            // through to WS_NONE, while an absent wstype leaves WSType at its default.
            if (fldobj["wstype"] != null)
            {
                if (fldobj["wstype"].ToString() == "folder")
                {
                    fld.WSType = WSTypes.WS_FOLDER;
                }
                else if (fldobj["wstype"].ToString() == "documentSearchFolder")
                {
                    fld.WSType = WSTypes.WS_SEARCH_FOLDER_DOCUMENT;
                }
                else if (fldobj["wstype"].ToString() == "workspace")
                {
                    fld.WSType = WSTypes.WS_WORKSPACE;
                }
                else if (fldobj["wstype"].ToString() == "workspace_shortcut")
                {
                    fld.WSType = WSTypes.WS_WORKSPACE_SHORTCUT;
                }
                else if (fldobj["wstype"].ToString() == "folder_shortcut")
                {
                    fld.WSType = WSTypes.WS_FOLDER_SHORTCUT;
                }
                else
                {
                    fld.WSType = WSTypes.WS_NONE;
                }
            }

            return fld;
        }

        /// <summary>
        /// Builds a shortcut from the same folder fields plus the nested target object that
        /// describes what it points to. Returns null for a null or childless token.
        /// </summary>
        private WFolderShortcut CreateFolderShortcutObjectFromJToken(JToken fldobj)
        {
            if (fldobj == null || !fldobj.HasValues)
            {
                return null;
            }

            WFolderShortcut fldShortcut = new WFolderShortcut();
            fldShortcut.ServerName = UrlUtil.GetRelativeUrl(ServerUrl, true);
            fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_DB_NAME, fldobj["database"]);
            fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_FOLDER_DEFAULT_SECURITY, fldobj["default_security"]);
            fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_DATE_MODIFIED, fldobj["edit_date"]);

            if (fldobj["is_external_as_normal"] != null)
            {
                fldShortcut.Is_External_as_normal = Convert.ToBoolean(fldobj["is_external_as_normal"].ToString());
            }

            if (fldobj["folder_type"] != null)
            {
                fldShortcut.Folder_Type = fldobj["folder_type"].ToString();
            }

            fldShortcut.Has_SubFolders = (fldobj.SelectToken("has_subfolders") != null) ? Convert.ToBoolean(fldobj.SelectToken("has_subfolders").ToString()) : false;

            if (fldobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID] != null)
            {
                fldShortcut.ID = fldobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID].ToString();
                fldShortcut.InternalID = WServerUrlManager.GetInternalID(m_strBaseUrl, fldShortcut.ID);
            }

            if (fldobj["is_container_saved_search"] != null)
            {
                fldShortcut.Is_Container_Saved_Search = Convert.ToBoolean(fldobj["is_container_saved_search"].ToString());
            }

            if (fldobj["is_content_saved_search"] != null)
            {
                fldShortcut.Is_Content_Saved_Search = Convert.ToBoolean(fldobj["is_content_saved_search"].ToString());
            }

            if (fldobj["is_hidden"] != null)
            {
                fldShortcut.Is_Hidden = Convert.ToBoolean(fldobj["is_hidden"].ToString());
            }

            fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_NAME, fldobj["name"]);
            fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_DESC_TEXT, fldobj["description"]);
            fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_AUTHOR, fldobj["owner"]);
            fldShortcut.Parent_ID = fldobj.SelectToken("parent_id")?.ToString();
            // Unlike the folder parser, subtype and view_type are only applied when present, so
            // absent keys do not reach SetAttributeByID or overwrite View_Type.
            if (fldobj["subtype"] != null)
            {
                fldShortcut.SetAttributeByID(WSProfileAttributeID.WSPROF_PROFILE_SUBTYPE, fldobj["subtype"]);
            }
            if (fldobj.SelectToken("view_type") != null)
            {
                fldShortcut.View_Type = fldobj.SelectToken("view_type").ToString();
            }

            if (fldobj["wstype"] != null)
            {
                // for folder_shortcut
                // {wstype":"folder_shortcut"} 
                if (string.Compare(fldobj["wstype"].ToString(), "folder_shortcut", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    fldShortcut.WSType = WSTypes.WS_FOLDER_SHORTCUT;
                }
                else if (string.Compare(fldobj["wstype"].ToString(), "folder", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    fldShortcut.WSType = WSTypes.WS_FOLDER;
                }
            }

            JToken targetJObject = fldobj["target"];
            if (targetJObject != null && targetJObject.HasValues)
            {
                fldShortcut.TargetDatabase = targetJObject.SelectToken("database")?.ToString();
                // The target's folder_type replaces the value read from the shortcut itself, and
                // becomes null when the target lacks that key.
                fldShortcut.Folder_Type = targetJObject.SelectToken("folder_type")?.ToString();
                if (targetJObject.SelectToken(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID) != null)
                {
                    fldShortcut.TargetID = targetJObject.SelectToken(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID).ToString();
                }
                fldShortcut.TargetSubType = targetJObject.SelectToken("subtype")?.ToString();
                string wsTypeJTokenString = targetJObject.SelectToken("wstype")?.ToString();
                // The target's wstype is compared case-sensitively. An unrecognised or missing
                // value leaves TargetWStype at its default.
                if (wsTypeJTokenString == "folder")
                {
                    fldShortcut.TargetWStype = WSTypes.WS_FOLDER;
                }
                else if (wsTypeJTokenString == "workspace")
                {
                    fldShortcut.TargetWStype = WSTypes.WS_WORKSPACE;
                }
                else if (wsTypeJTokenString == "tab")
                {
                    fldShortcut.TargetWStype = WSTypes.WS_TAB;
                }
                else if (wsTypeJTokenString == "documentSearchFolder")
                {
                    fldShortcut.TargetWStype = WSTypes.WS_SEARCH_FOLDER_DOCUMENT;
                }
            }

            return fldShortcut;
        }

        /// <summary>
        /// Parses a document by handing the token's JSON text to WDocProfileManager, then fills in
        /// workspace and checkout details the server response may lack. localDoc is the caller's
        /// known copy and may be null. The optional workspace values only fill fields that the
        /// parsed document left empty.
        /// </summary>
        private IWDocument CreateEnhancedDocumentObjectFromJToken(JToken docobj, IWDocument localDoc, string workspaceID = null, string workspaceName = null)
        {
            // A null token is passed on as null text, so whether doc comes back null depends on
            // the profile manager.
            IWDocument doc = WDocProfileManager.CreateDocumentObjectFromJToken(docobj != null ? docobj.ToString() : null, m_strBaseUrl);
            if (doc != null)
            {
                string errorInfo = string.Empty;
                if (string.IsNullOrEmpty(doc.workspace_id) && !string.IsNullOrEmpty(workspaceID))
                {
                    doc.workspace_id = workspaceID;
                }
                if (string.IsNullOrEmpty(doc.workspace_name) && !string.IsNullOrEmpty(workspaceName))
                {
                    doc.workspace_name = workspaceName;
                }
                doc.DocumentType = IWEnumDocumentType.DOCUMENT;
                // Checkout details are refreshed only when the in-use user is missing or matches
                // the logged-in user (compared ignoring case). A document checked out by someone
                // else is returned as parsed.
                if (doc.IsCheckedOut) // in_use_by exists mean it is checked out already
                {
                    // if no checkout info in the json, or the document is checked out by current user, then call back to GetSimpleProfile to get back
                    // the checkout information.
                    if (string.IsNullOrEmpty(doc.in_use_by) || string.Compare(LoginUser.id, doc.in_use_by, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // this is patch to fix a performance issue in server 9.3 sp4 which will be fixed in 10.
                        // it is possible that the doc is just checked out and server returned cached value of GetSimpleDocProfile.
                        // so if GetSimpleProfile came back and brings checkout information, and the information match
                        // current user and the checkout information current client known, then we use client's information.
                        if (localDoc != null && localDoc.DocNum == doc.DocNum
                            && string.Compare(LoginUser.id, localDoc.in_use_by, StringComparison.OrdinalIgnoreCase) == 0
                            && !string.IsNullOrEmpty(localDoc.checkout_location)
                            && !string.IsNullOrEmpty(localDoc.checkout_path))
                        {
                            // we copy these field from original docuemnt passed in
                            doc.checkout_path = localDoc.checkout_path;
                            doc.checkout_location = localDoc.checkout_location;
                            // The checkout time is stamped with the current UTC time rather than
                            // copied from localDoc. The in-use fields are rewritten with the login
                            // user's own ID and full name.
                            doc.checkout_date = DateTime.UtcNow;
                            doc.checkout_due_date = localDoc.checkout_due_date;
                            doc.checkout_comments = localDoc.checkout_comments;
                            doc.in_use_by = LoginUser.id;
                            doc.SetAttributeByID(WSProfileAttributeID.WSPROF_SECURITY_IN_USE_BY_DESC, LoginUser.full_name);
                        }
                        else
                        {
                            IWCheckoutInfo checkoutInfo;
                            // errorInfo is local, and the call's result code is not checked. When
                            // no checkout info comes back, the document keeps the values parsed
                            // from the JSON.
                            GetDocumentCheckoutInfo(doc, out checkoutInfo, ref errorInfo);
                            if (checkoutInfo != null)
                            {
                                doc.checkout_path = checkoutInfo.checkout_path;
                                doc.checkout_location = checkoutInfo.checkout_location;
                                doc.checkout_due_date = checkoutInfo.checkout_due_date;
                                doc.checkout_date = checkoutInfo.checkout_date;
                                doc.checkout_comments = checkoutInfo.checkout_comment;
                                doc.in_use_by = checkoutInfo.in_use_by;
                                doc.SetAttributeByID(WSProfileAttributeID.WSPROF_SECURITY_IN_USE_BY_DESC, checkoutInfo.in_use_by_description);
                            }
                        }
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Factory for an empty profile search parameter object. It, and the two below, return a
        /// new instance on each call.
        /// </summary>
        public IWProfileSearchParameters CreateProfileSearchParameters()
        {
            return new WProfileSearchParameters();
        }

        public IWWorkspaceSearchParameters CreateWorkspaceSearchParameters()
        {
            return new WWorkspaceSearchParameters();
        }
        public IWFolderSearchParameters CreateFolderSearchParameters()
        {
            return new WFolderSearchParameters();
        }

        private string GetUserIDWithoutDomain(string userId)
        {
            string strDomain = string.Empty;
            string user = userId;

            if (!string.IsNullOrEmpty(userId))
            {
                int indexOfDomain = userId.IndexOf('\\');
                if (indexOfDomain >= 0)
                {
                    strDomain = userId.Substring(0, indexOfDomain);
                    strDomain = string.IsNullOrEmpty(strDomain) ? "" : strDomain.Trim();
                    user = userId.Substring(indexOfDomain + 1);
                    user = string.IsNullOrEmpty(user) ? "" : user.Trim();
                }
            }

            return user;
        }

        /// <summary>
        /// Posts args to up to two top-level windows, found by window class, using a custom WM_USER
        /// + 1 message whose lParam is a global atom holding the string. A window that is not found
        /// is skipped.
        /// </summary>
        private void NotifyClient(string args)
        {
            IntPtr hHostAppWnd = IntPtr.Zero;
            hHostAppWnd = IWorkNativeMethods.FindWindow("NRTWindow", null);
            if (hHostAppWnd != IntPtr.Zero)
            {
                // Add the arguments string to an atom table
                short atom = NativeMethods.GlobalAddAtom(args);

                // When the post fails, no receiver will see the atom, so it is deleted here to
                // drop its reference. After a successful post the atom is left for the receiving
                // window.
                if (!NativeMethods.PostMessage(hHostAppWnd, NativeMethods.WM_USER + 1, IntPtr.Zero, (IntPtr)atom))
                {
                    NativeMethods.GlobalDeleteAtom(atom);
                }
            }

            // notifies Desktop
            hHostAppWnd = IWorkNativeMethods.FindWindow("DaldaTiaWndClass", null);
            // Each window gets its own GlobalAddAtom call. Adding the same string again raises the
            // atom's reference count, which keeps the two deletions balanced.
            if (hHostAppWnd != IntPtr.Zero)
            {
                // Add the arguments string to an atom table
                short atom = NativeMethods.GlobalAddAtom(args);

                if (!NativeMethods.PostMessage(hHostAppWnd, NativeMethods.WM_USER + 1, IntPtr.Zero, (IntPtr)atom))
                {
                    NativeMethods.GlobalDeleteAtom(atom);
                }
            }


        }

        /// <summary>
        /// Resets the error state to success: an empty message, HTTP 200 and error code 0. Later
        /// checks against m_iLastHttpReturnCode then treat the state as OK until a request records
        /// otherwise.
        /// </summary>
        private void ClearErrorInfo()
        {
            m_lastError = string.Empty;
            m_iLastHttpReturnCode = (int)System.Net.HttpStatusCode.OK;
            m_lastErrorCode = 0;
            _lastE = null;
        }

        /// <summary>
        /// Picks an extension ID from the current process name, but only when none is set yet. A
        /// value already present is never overwritten.
        /// </summary>
        private void VerifyExtensionID()
        {
            if (!string.IsNullOrEmpty(ExtensionID))
            {
                return;
            }

            // ProcessName has no file extension, and it is lowercased below, so the comparisons
            // are effectively case-insensitive.
            string clientName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            Log.Info("VerifyClientID: client process is " + clientName);
            if (!string.IsNullOrEmpty(clientName))
            {
                clientName = clientName.ToLowerInvariant();
                if (clientName == "outlook" || clientName == "iwwcs" || clientName == "imanpreviewhandler")
                {
                    _extensionID = "<OUTLOOK_EXTENSION_ID>";
                }
                else if (clientName == "winword")
                {
                    _extensionID = "<WORD_EXTENSION_ID>";
                }
                else if (clientName == "excel")
                {
                    _extensionID = "<EXCEL_EXTENSION_ID>";
                }
                else if (clientName == "powerpnt")
                {
                    _extensionID = "<POWERPOINT_EXTENSION_ID>";
                }
                else if (clientName == "visio")
                {
                    _extensionID = "<VISIO_EXTENSION_ID>";
                }
                else if (clientName.Contains("iwlnrl") || clientName == "iwagentbackground" || clientName == "iwlbackground")
                {
                    _extensionID = "<BACKGROUND_AGENT_EXTENSION_ID>";
                }
                else if (clientName == "acrord32")
                {
                    _extensionID = "<ACROBAT_READER_EXTENSION_ID>";
                }
                else if (clientName == "acrobat")
                {
                    _extensionID = "<ACROBAT_EXTENSION_ID>";
                }
                else if (clientName == "winproj")
                {
                    _extensionID = "<PROJECT_EXTENSION_ID>";
                }
                else if (clientName == "go_drive" || clientName == "python" || clientName == "daldatia_drive")
                {
                    _extensionID = "<DRIVE_EXTENSION_ID>";
                }
                else
                {
                    // For an unknown process, _extensionID keeps its previous, empty value, and
                    // only a log line records the miss.
                    Log.Info(string.Format("missing client id for {0}.", clientName));
                }
            }
        }
        #endregion

        #region Rest Get settings files
        /// <summary>
        /// Downloads settings of one category into stagingFolderPath, skipping files whose local
        /// copy already has the server's edit time. It then saves a manifest there listing local
        /// files the server no longer returns. Returns -1 with no token or when any of the three
        /// required strings is blank. Otherwise it returns 0 only if the last HTTP status recorded
        /// is 200.
        /// </summary>
        public int GetSettingFiles(string settingCategory, string defaultConfigurationFolderPath, Dictionary<string, string> specificConfigurationFolderPaths, string stagingFolderPath)
        {
            Log.TraceEnter();
            DateTime startTime = System.DateTime.Now;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection, detail : can't get files for field " + settingCategory + " to place at path " + stagingFolderPath + ".");
                return -1;
            }
            if (string.IsNullOrWhiteSpace(settingCategory))
            {
                Log.TraceExit(string.Format("return : -1, reason : {0} is either null or empty.", nameof(settingCategory)));
                return -1;
            }
            if (string.IsNullOrWhiteSpace(stagingFolderPath))
            {
                Log.TraceExit(string.Format("return : -1, reason : {0} is either null or empty.", nameof(stagingFolderPath)));
                return -1;
            }
            if (string.IsNullOrWhiteSpace(defaultConfigurationFolderPath))
            {
                Log.TraceExit(string.Format("return : -1, reason : {0} is either null or empty.", nameof(defaultConfigurationFolderPath)));
                return -1;
            }

            IWConfigFileInfos fileInfos = null;
            string strjson = string.Empty;
            int iResult;

            // When listing fails, nothing is downloaded and no manifest is written. The return
            // value still comes from the stored status code below.
            if (GetSettingFilesInfo(settingCategory, out fileInfos, ref strjson) == 0)
            {
                // need to trust configuration manifest built by local process
                HashSet<string> existingManifestEntriesPaths = new HashSet<string> { "typeMapping.config" };

                if (fileInfos != null)
                {
                    foreach (IWConfigFileInfo item in fileInfos)
                    {
                        string fileDestPath = string.Empty;
                        string fqfn = item.filename + "." + item.extension;
                        string stagingFileDestPath = Path.Combine(stagingFolderPath, fqfn);
                        string lastLocalFileDestPath;
                        // The local folder for a file is looked up by its full name, for example
                        // "update.ini", in the per-file map. Files without an entry use the
                        // default folder.
                        string lastLocalDestPathDir = specificConfigurationFolderPaths != null && specificConfigurationFolderPaths.TryGetValue(fqfn, out lastLocalFileDestPath) ? lastLocalFileDestPath : defaultConfigurationFolderPath;
                        
                        string lastLocalPath = Path.Combine(lastLocalDestPathDir, fqfn);
                        existingManifestEntriesPaths.Add(lastLocalPath);

                        // For a missing local file this returns a fixed sentinel time rather than
                        // throwing, so a file not yet on disk normally counts as changed and is
                        // downloaded.
                        var locallastmodified = File.GetLastWriteTimeUtc(lastLocalPath);
                        var serverlastmodified = DateTime.SpecifyKind(item.last_modified, DateTimeKind.Utc);

                        // Only exact equality skips a download, so any difference in either
                        // direction, including clock precision, triggers a fetch.
                        if (serverlastmodified != locallastmodified)
                        {
                            if (GetSettingFile(item.uri, stagingFileDestPath, ref fileDestPath) == 0)
                            {
                                // The staging copy is stamped with the server's edit time, which
                                // is the value the equality check above compares against.
                                File.SetLastWriteTimeUtc(stagingFileDestPath, serverlastmodified);
                            }
                            else
                            {
                                // On a failed download the partial staging file is removed so it
                                // cannot be mistaken for a valid copy.
                                FileUtil.DeleteFile(stagingFileDestPath);
                            }
                        }
                    }
                }

                // create incremental configuration manifest for the supplication process to compare
                var newmanifest = new WConfigurationManifest();
                // The set merges the default folder with every per-file folder, so a folder named
                // more than once is scanned once.
                var lastconfigfolders = new HashSet<string>();
                lastconfigfolders.Add(defaultConfigurationFolderPath);
                if (specificConfigurationFolderPaths?.Values != null)
                {
                    foreach (var cfgdir in specificConfigurationFolderPaths?.Values)
                    {
                        lastconfigfolders.Add(cfgdir);
                    }
                }
                foreach (var cfgfolder in lastconfigfolders)
                {
                    if (Directory.Exists(cfgfolder))
                    {
                        var existingFiles = Directory.GetFiles(cfgfolder);
                        foreach (var f in existingFiles)
                        {
                            // Matching uses exact, case-sensitive strings. It works because
                            // entries were built with Path.Combine from the same folder strings
                            // that GetFiles combines here. For example, if the default folder
                            // holds a.xml and b.xml but the server listed only a.xml, b.xml is
                            // recorded as Removed.
                            if (!existingManifestEntriesPaths.Contains(f) && !existingManifestEntriesPaths.Contains(Path.GetFileName(f)))
                            {
                                // When the server returned no data, fileInfos is null, so every
                                // scanned file except the trusted name above is recorded as
                                // Removed.
                                newmanifest.AddEntry(WConfigurationManifestEntryTypes.Removed, f);
                            }
                        }
                    }
                }

                newmanifest.SaveConfigurationManifest(stagingFolderPath);
            }

            // This reflects the status of the most recent request, which may be the last file
            // download rather than the listing call.
            iResult = (m_iLastHttpReturnCode == (int)HttpStatusCode.OK) ? 0 : -1;
            Log.TraceExit(string.Format("{0}", iResult));

            return iResult;
        }

        /// <summary>
        /// Fetches the app settings listing and keeps only the entries
        /// CreateSettingFileInfoFromToken accepts for settingCategory. fileInfos stays null when
        /// the response has no data array. Even so, a 200 status still yields 0, so callers must
        /// allow for a null collection on success.
        /// </summary>
        public int GetSettingFilesInfo(string settingCategory, out IWConfigFileInfos fileInfos, ref string strjson)
        {
            fileInfos = null;
            Log.TraceEnter();
            DateTime startTime = System.DateTime.Now;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            var url = CustomerRestEndPoint;

            url += string.Format(REST_GET_APP_SETTINGS, "<SETTINGS_APP_CLIENT_ID>");

            // strjson receives the raw response text through the ref parameter for the caller.
            var tokObj = ExecuteHttpGetRequest(url, ref strjson);
            if (tokObj != null && tokObj.HasValues)
            {
                JToken tokData = tokObj[JSON_FIELD_LABEL_DATA];
                if (tokData != null && tokData.HasValues)
                {
                    fileInfos = new WConfigFileInfos();
                    IWConfigFileInfo fileinfo;
                    // Rejected entries return null and are skipped, so the collection can be empty
                    // while still non-null.
                    foreach (JToken o in tokData.Children())
                    {
                        fileinfo = CreateSettingFileInfoFromToken(o, settingCategory);
                        if (fileinfo != null)
                        {
                            fileInfos.AddItem(fileinfo);
                        }
                    }
                }
            }

            int iResult = (m_iLastHttpReturnCode == (int)HttpStatusCode.OK) ? 0 : -1;
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, return: {2}, op-id : {3}", url, (DateTime.Now - startTime).TotalMilliseconds, iResult, m_strOpId));
            return iResult;
        }

        /// <summary>
        /// Returns the first known prefix, trailing dot included, that the ID starts with. For
        /// example, "office.config.update" gives "office.config.", while a null or unmatched ID
        /// gives null. StartsWith here is case-sensitive.
        /// </summary>
        private string GetCategoryFromId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            var possibleCategories = new string[] { "email.template.", "office.config." };
            foreach (var category in possibleCategories)
            {
                if (id.StartsWith(category))
                {
                    return category;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns one listing entry into a file descriptor, or returns null when it does not belong
        /// to the category or lacks a name, absolute link, edit date or resolvable extension. The
        /// category is the ID prefix. The file name is the rest of the ID. The extension comes from
        /// the filename field or a per-category default.
        /// </summary>
        protected IWConfigFileInfo CreateSettingFileInfoFromToken(JToken tokInfo, string settingCategory)
        {
            if (tokInfo == null || !tokInfo.HasValues)
            {
                Log.Warn("null JToken object passed to CreateSettingFileInfoFromToken");
                return null;
            }

            var id = tokInfo.SelectToken(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID)?.ToString();

            // use same setting category for all when category is not provided from caller
            if (string.IsNullOrEmpty(settingCategory))
            {
                // With no category from the caller, each entry's own ID decides its category, so a
                // mixed listing can yield entries of several categories.
                settingCategory = GetCategoryFromId(id);
            }

            if (string.IsNullOrEmpty(settingCategory))
            {
                Log.Debug("null category. ");
                return null;
            }

            // Normalises the category to end in exactly one dot. "office.config", "office.config."
            // and "office.config.." all become "office.config.". The comparison below then ignores
            // case.
            var expectedPrefix = settingCategory.TrimEnd('.') + ".";
            if (string.IsNullOrEmpty(id) || !id.StartsWith(expectedPrefix, StringComparison.InvariantCultureIgnoreCase))
            {
                // ignore the ones that we don't know what to do with it
                // this also helps us focus on one category at a time, 
                // which is useful when we want to enabled adding it back to the client code gradually
                return null;
            }

            var result = new WConfigFileInfo();
            // For example, ID "office.config.update" gives filename "update" and category
            // "office.config". An ID equal to the prefix leaves an empty name and is rejected
            // next.
            result.filename = id.Substring(expectedPrefix.Length);
            result.category = expectedPrefix.TrimEnd('.');
            if (string.IsNullOrWhiteSpace(result.filename))
            {
                Log.Error("returned setting ignored, missing name part in id: " + id);
                return null;
            }

            JToken tokenpart;
            if ((tokenpart = tokInfo.SelectToken("_links")) != null)
            {
                if ((tokenpart = tokenpart.SelectToken("file")) != null)
                {
                    if ((tokenpart = tokenpart.SelectToken("href")) != null)
                    {
                        result.uri = tokenpart.ToString();
                    }
                }
            }
            // The download link must be an absolute, well-formed URI, because GetSettingFile
            // requests it directly.
            if (string.IsNullOrEmpty(result.uri) || !Uri.IsWellFormedUriString(result.uri, UriKind.Absolute))
            {
                Log.Error("returned setting ignored, empty or invalid link url: " + result.uri);
                return null;
            }

            if ((tokenpart = tokInfo.SelectToken("edit_date")) == null)
            {
                Log.Error("returned setting ignored, missing edit_date value");
                return null;
            }
            // The edit date later decides whether a file is re-downloaded. Text that
            // Convert.ToDateTime cannot parse throws FormatException instead of returning null.
            result.last_modified = Convert.ToDateTime(tokenpart.ToString());

            result.type = tokInfo.SelectToken("type")?.ToString();

            string filename = RemoveDupExtension(tokInfo.SelectToken("filename")?.ToString());
            if (!string.IsNullOrWhiteSpace(filename))
            {
                // The extension is taken without its dot. A filename with no extension leaves it
                // empty, which falls through to the defaults below.
                result.extension = Path.GetExtension(filename).TrimStart('.');
            }

            if (string.IsNullOrWhiteSpace(result.extension))
            {
                // this is to deal with cases that some property in a settings id is optional, 
                // with this logic the resulting object won't have blank extension filed,
                // so it will be 100% fulfill requirement of WconfigFileInfo object
                // so it becomes easier to compare this one with another one constructed from disk info, 
                // when doing local consistence check later

                string defaultExtension = string.Empty;
                // Defaults apply only to the two known categories. Any other category keeps an
                // empty extension and is rejected at the next check.
                if (expectedPrefix.ToLowerInvariant() == "email.template.")
                {
                    defaultExtension = "oft";
                }
                else if (expectedPrefix.ToLowerInvariant() == "office.config.")
                {
                    string simplifiedFileName = result.filename.ToLowerInvariant();
                    string[] noExtensionKnownFileNames = new string[] { "imanwork", "imemm" };
                    string[] iniExtensionKnownFileNames = new string[] { "update" };
                    string[] jsonExtensionKnownFileNames = new string[] { "updateinfo" };
                    // In the config category, listed names map to config, ini or json. Any other
                    // name, for example "layout", becomes "layout.xml".
                    if (Array.IndexOf(noExtensionKnownFileNames, simplifiedFileName) >= 0)
                    {
                        defaultExtension = "config";
                    }
                    else if (Array.IndexOf(iniExtensionKnownFileNames, simplifiedFileName) >= 0)
                    {
                        defaultExtension = "ini";
                    }
                    else if (Array.IndexOf(jsonExtensionKnownFileNames, simplifiedFileName) >= 0)
                    {
                        defaultExtension = "json";
                    }
                    else
                    {
                        defaultExtension = "xml";

                        // don't allow something with name like xxx.xml
                        if (simplifiedFileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        {
                            result.filename = result.filename.Substring(0, result.filename.Length - 4);
                        }
                    }
                }

                result.extension = defaultExtension;

                Log.Warn("missing filename value, use pre-defined extension: " + defaultExtension);
            }

            if (string.IsNullOrWhiteSpace(result.extension))
            {
                Log.Error("returned setting ignored, missing filename value");
                return null;
            }

            // don't allow something with name like xxx.docx.docx
            if (result.filename.EndsWith("." + result.extension, StringComparison.InvariantCultureIgnoreCase))
            {
                result.filename = Path.GetFileNameWithoutExtension(result.filename);
            }

            return result;
        }

        /// <summary>
        /// Downloads one settings file to filePath, creating its parent folder first. Returns 0
        /// when the stream request reports success and -1 otherwise, including when no token exists
        /// or the path is blank.
        /// </summary>
        public int GetSettingFile(string configFileURL, string filePath, ref string strJson)
        {
            Log.TraceEnter();
            System.DateTime startTime = System.DateTime.Now;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection, detail : can't get document " + configFileURL + ".");
                return -1;
            }
            if (string.IsNullOrWhiteSpace(filePath))
            {
                Log.TraceExit("return : -1, reason : path for " + configFileURL + " is either null or empty.");
                return -1;
            }
            // The parent must exist before the response stream can be written to the file.
            var dir = Directory.GetParent(filePath).FullName;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Resetting attributes clears flags such as read-only, so an existing copy can be
            // overwritten.
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
            }

            // A fresh request is built from the absolute link taken from the listing.
            HttpWebRequest request = createHttpWebRequest(configFileURL);
            request.Method = "GET";

            int iResult = ExecuteHttpGetStreamRequest(request, filePath) ? 0 : -1;
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms. Return: {2}, op-id : {3}", configFileURL, (DateTime.Now - startTime).TotalMilliseconds, iResult, m_strOpId));
            return iResult;
        }

        // create a new operation id to track operations end-to-end

        private string CreateOpId()
        {
            // use base64 and remove padding "==" at the end. this makes uuid created this way to be within 22 character and 128bit still.
            return Convert.ToBase64String(System.Guid.NewGuid().ToByteArray()).Substring(0, 22);
        }

        #endregion
    }
}
