/*
 * Keeps a document's profile as JSON beside its local file, in named alternate streams handled by
 * WADSManager, and turns server JSON into document, workspace, folder and shortcut objects. To
 * write, GetSealizedProfileFromDoc serializes an IWDocument and WriteDocumentProfile stores the
 * profile and the comment under one shared lock. To read, the backup copy is tried first and then
 * the stream itself; GetWDocumentFromJson strips the envelope and hands the inner object to
 * CreateDocumentObjectFromJToken. The writer and the readers must use the same key names,
 * including the custom-field numbering, or values are lost on a round trip. Helpers also build
 * HTTP, icon and iwl links and split ids of the form "LIB!num.ver".
 */
using daldaTia.iwObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using daldaTia.IWInterfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// Manage document profile at local cache
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("69EF0285-0B91-4800-B15D-57826464095E")]
    [ProgId("Com.daldaTia.iwCommandUtilities.WDocProfileManager")]
    [ComVisible(true)]
    public class WDocProfileManager
    {
        /// <summary>
        /// One lock shared by profile and comment reads and writes. Monitor locks are re-entrant,
        /// so WriteDocumentProfile can call GetWDocumentFromPath and GetWDocumentFromPath can call
        /// ReadWDocumentProfile and ReadWDocumentComments while the lock is held, without deadlock.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Stream holding the serialized profile, {"doc_profile":{...}} plus top-level trustees,
        /// additionalProperties and warnings. RemoveDocumentProfile also deletes a sidecar file
        /// that has the same base name as the document and a ".prf" extension.
        /// </summary>
        private const string ADS_NAME = "daldatia.prf";
        /// <summary>
        /// Stream holding only {"comment": ...}. The comment is kept apart from the main profile
        /// and is read back by ReadWDocumentComments.
        /// </summary>
        private const string ADS_COMMENT_NAME = "daldatia.mhc";
        /// <summary>
        /// Stream holding the interop context written by WriteDocumentInteropContext and read by
        /// GetDocumentInteropContext.
        /// </summary>
        private const string ADS_CONTEXT_NAME = "daldatia.ctx";
        /// <summary>
        /// {0} is the server's RestHostUrl with trailing slashes trimmed and {1} is the document
        /// ID. For example, base "srv/" and ID "LIB!12.1" give "srv/work/link/d/LIB!12.1".
        /// </summary>
        private const string HTTP_LINK_FORMAT = "{0}/work/link/d/{1}";
        /// <summary>
        /// {0} is the trimmed RestHostUrl and {1} is an icon name taken from ImageMaps, or
        /// "generic" when the extension is not mapped.
        /// </summary>
        private const string FILETYE_IMAGE_LINK = "{0}/img/png/filetype-{1}.png";

        /// <summary>
        /// Values of the "wstype" JSON property. Most comparisons with them ignore case, but the
        /// target checks in the shortcut parsers and the final type assignment in
        /// CreateFolderObjectFromJToken use exact-case equality.
        /// </summary>
        private const string TYPE_FOLDER = "folder";
        private const string TYPE_FOLDER_SHORTCUT = "folder_shortcut";
        private const string TYPE_DOCUMENT_SEARCH_FOLDER = "documentSearchFolder";
        private const string TYPE_WORKSPACE = "workspace";
        private const string TYPE_WORKSPACE_SHORTCUT = "workspace_shortcut";
        private const string TYPE_DOCUMENT_SHORTCUT = "document_shortcut";
        private const string TYPE_DOCUMENT = "document";
        private const string TYPE_EMAIL = "email";
        /// <summary>
        /// Maps a file extension without its dot to an icon name for FILETYE_IMAGE_LINK. The
        /// dictionary uses the default comparer, so lookups are case-sensitive: "docx" maps to
        /// "doc", while "DOCX" falls back to "generic".
        /// </summary>
        private static Dictionary<string, string> ImageMaps = new Dictionary<string, string>()
        {
            {"3pg", "video"},
            {"3g2", "video"},
            {"m4p", "video"},
            {"7z", "compressed"},
            {"ai", "ai"},
            {"aiff", "audio"},
            {"ansi", "ansi"},
            {"asf", "video"},
            {"au", "audio"},
            {"avi", "video"},
            {"bmp", "bmp"},
            {"css", "css"},
            {"csv", "spreadsheet"},
            {"doc", "doc"},
            {"docb", "doc"},
            {"docm", "doc"},
            {"docx", "doc"},
            {"dot", "doc"},
            {"dotm", "doc"},
            {"dotx", "doc"},
            {"dxl", "email"},
            {"eml", "email"},
            {"flac", "audio"},
            {"flv", "video"},
            {"gif", "gif"},
            {"gz", "compressed"},
            {"html", "html"},
            {"jpeg", "jpeg"},
            {"jpg", "jpeg"},
            {"key", "key"},
            {"ldoc", "latest-doc"},
            {"leml", "latest-email"},
            {"lwsp", "latest-workspace"},
            {"m2v", "video"},
            {"m4a", "audio"},
            {"mkv", "video"},
            {"mov", "mov"},
            {"mp2", "video"},
            {"mp3", "mp3"},
            {"mp4", "video"},
            {"m4v", "video"},
            {"mpeg", "video"},
            {"mpg", "video"},
            {"mpp", "mpp"},
            {"mpt", "mpp"},
            {"msg", "email"},
            {"num", "num"},
            {"oga", "audio"},
            {"ogv", "video"},
            {"one", "onenote"},
            {"page", "page"},
            {"pdf", "pdf"},
            {"png", "png"},
            {"pot", "presentation"},
            {"potm", "presentation"},
            {"potx", "presentation"},
            {"ppam", "presentation"},
            {"pps", "presentation"},
            {"ppsm", "presentation"},
            {"ppsx", "presentation"},
            {"ppt", "presentation"},
            {"pptm", "presentation"},
            {"pptx", "presentation"},
            {"shw", "presentation"},
            {"psd", "psd"},
            {"qt", "video"},
            {"qpw", "spreadsheet"},
            {"rar", "rar"},
            {"rm", "video"},
            {"rtf", "rtf"},
            {"sldm", "text"},
            {"sldx", "text"},
            {"tar", "compressed"},
            {"tar.gz", "compressed"},
            {"text", "textdoc"},
            {"txt", "txt"},
            {"tif", "tif"},
            {"tiff", "image"},
            {"vdx", "visio"},
            {"vdw", "visio"},
            {"vsd", "visio"},
            {"vsdm", "visio"},
            {"vsdx", "visio"},
            {"vss", "visio"},
            {"vssm", "visio"},
            {"vssx", "visio"},
            {"vst", "visio"},
            {"vstm", "visio"},
            {"vstx", "visio"},
            {"vsw", "visio"},
            {"vsx", "visio"},
            {"vtx", "visio"},
            {"wav", "audio"},
            {"webm", "video"},
            {"wma", "audio"},
            {"wmv", "video"},
            {"word", "doc"},
            {"wpd", "wpd"},
            {"xlm", "spreadsheet"},
            {"xls", "spreadsheet"},
            {"xlsb", "spreadsheet"},
            {"xlsm", "spreadsheet"},
            {"xlsx", "spreadsheet"},
            {"xlt", "spreadsheet"},
            {"xltm", "spreadsheet"},
            {"xltx", "spreadsheet"},
            {"zip", "zip"},
            {"nrl", "nrl"},
            {"url", "html"}
        };

        /// <summary>
        /// Protected, so outside code cannot create an instance. Every member is static.
        /// </summary>
        protected WDocProfileManager()
        {
            // this is a static method factory, don't construct it.
        }

        /// <summary>
        /// Read document's profile from local env and write it to document alternative data stream(ADS)
        /// </summary>
        public static void WriteDocumentProfile(IWDocument wDoc, string filePath)
        {
            // Serializes wDoc into the profile stream and then the comment stream of the file,
            // after clearing any read-only attribute so the streams can be written. Errors are
            // logged and not returned to the caller.
            Log.TraceEnter();

            // Without a document there is nothing to serialize, so no stream is touched.
            if (wDoc == null)
            {
                Log.TraceExit();
                return;
            }

            // An empty path argument means "use the document's own FilePath".
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = wDoc.FilePath;
            }

            // Both the explicit path and the document path may be empty, and the target must exist
            // as a file. Otherwise nothing is written and only a trace entry explains why.
            if (string.IsNullOrEmpty(filePath) || FileUtil.FileExists(filePath) != FileUtil.FileExistResult.fileExisted)
            {
                Log.TraceExit(string.Format("{0} does not exist.", filePath));
                return;
            }

            // Holds the lock across the read of the old profile and both writes, so another thread
            // reading under the same lock never sees a new profile with an old comment.
            lock (_lock)
            {
                try
                {
                    // The read-only flag is cleared before writing and set back after the comment
                    // stream is written.
                    bool isfilereadonly = FileUtil.IsReadOnly(filePath);
                    if (isfilereadonly) File.SetAttributes(filePath, FileAttributes.Normal);

                    // Reads the profile already stored on the file. That read uses the
                    // Recent-folder restriction, so a file outside Recent gives null here and
                    // nothing is inherited.
                    IWDocument idoc = GetWDocumentFromPath(filePath);
                    wDoc.InheritiMangeLink(GetWDocumentFromPath(filePath));
                    // Copying the stored hash when the incoming document has none lets
                    // GetSealizedProfileFromDoc skip computing the file checksum again.
                    if (string.IsNullOrEmpty(wDoc.Hash) && idoc != null) wDoc.Hash = idoc.Hash;

                    // write profile ADS
                    string json = GetSealizedProfileFromDoc(wDoc);
                    // The profile is written before the comment.
                    WADSManager.WriteAlternateStream(filePath, ADS_NAME, json);

                    // write comment ADS
                    string jsonc = GetSealizedProfileFromDoc(wDoc, true);
                    if (string.IsNullOrEmpty(filePath))
                    {
                        filePath = wDoc.FilePath;
                    }
                    // jsonc is an empty string when the document has no comment, because
                    // GetSealizedProfileFromDoc returns empty in that case. The stream is written
                    // with that empty content.
                    WADSManager.WriteAlternateStream(filePath, ADS_COMMENT_NAME, jsonc);
                    if (isfilereadonly) File.SetAttributes(filePath, FileAttributes.ReadOnly);
                }
                catch (Exception ex)
                {
                    // Any failure in the sequence is only logged.
                    Log.Info("WriteDocumentProfile: " + filePath, ex);
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Try read document's profile from json formated ADS at path
        /// </summary>
        /// <param name="fileName">full path</param>
        /// <returns>null if failed.</returns>
        public static IWDocument GetWDocumentFromPath(string fileName)
        {
            // Same as the two-argument overload with ignoreCopy true, so only files in the Recent
            // folder return a profile.
            return GetWDocumentFromPath(fileName, true);
        }

        /// <summary>
        /// Try read document's profile from json formated ADS at path
        /// </summary>
        /// <param name="fileName">full path</param>
        /// <param name="ignoreCopy">when true, only documents in the Recent folder are read</param>
        /// <returns>null if failed.</returns>
        public static IWDocument GetWDocumentFromPath(string fileName, bool ignoreCopy)
        {
            // Empty names and missing files return null before any tracing or locking.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            if (FileUtil.FileExists(fileName) != FileUtil.FileExistResult.fileExisted)
            {
                return null;
            }

            Log.TraceEnter();

            // With ignoreCopy, a file must be one that WDocumentManager reports as in Recent. A
            // copy of a document stored elsewhere returns null even if it carries streams.
            if (ignoreCopy)
            {
                if (!WDocumentManager.IsDocumentInRecent(null, fileName))
                {
                    Log.TraceExit(string.Format("{0} does not exist in Recent folder.", fileName));
                    return null;
                }
            }

            IWDocument wDoc = null;

            lock (_lock)
            {
                try
                {
                    StringBuilder sb;
                    // Tries the backup profile, then the profile stream. The StringBuilder output
                    // is not used here.
                    wDoc = ReadWDocumentProfile(fileName, out sb);
                    if (wDoc != null)
                    {
                        // The stored file_path can be empty or point to where the file used to be.
                        // Both cases are replaced with the path actually read, compared without
                        // regard to case, so a moved file reports its current location.
                        if (string.IsNullOrEmpty(wDoc.FilePath)) wDoc.FilePath = fileName;
                        if (String.Compare(wDoc.FilePath, fileName, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            wDoc.FilePath = fileName;
                        }

                        // Comments are loaded only after a profile parsed successfully.
                        ReadWDocumentComments(wDoc, fileName, out sb);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are published and whatever wDoc was built before the failure is
                    // returned, possibly null.
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, string.Format("GetWDocumentFromPath: {0}", fileName));
                }
            }

            Log.TraceExit();
            return wDoc;
        }

        /// <summary>
        /// Parses the backup profile first and accepts it only if it yields a non-empty ID.
        /// Otherwise it discards it and parses the profile stream. On return, profile holds the
        /// last text read: the accepted backup text, or the stream text, or null.
        /// </summary>
        public static IWDocument ReadWDocumentProfile(string fileName, out StringBuilder profile)
        {
            lock (_lock)
            {
                profile = null;
                IWDocument wDoc = null;
                try
                {
                    profile = WADSManager.ReadBackupProfile(fileName, ADS_NAME);
                    // GetWDocumentFromJson can throw, for example on an unknown "access" value.
                    // The catch below then logs the error and returns null.
                    if (profile != null && profile.Length > 0) wDoc = GetWDocumentFromJson(profile.ToString(), fileName);
                    // A backup that parses but has no ID counts as missing, so the stream is
                    // consulted.
                    if (wDoc == null || string.IsNullOrEmpty(wDoc.ID))
                    {
                        wDoc = null;
                        profile = WADSManager.ReadAlternateStream(fileName, ADS_NAME);
                    }
                    // Parsed only when the backup gave nothing usable and the stream returned
                    // text.
                    if (wDoc == null && profile != null && profile.Length > 0)
                        wDoc = GetWDocumentFromJson(profile.ToString(), fileName);
                }
                catch (Exception ex)
                {
                    Log.Info(ex.Message + "ReadWDocumentProfile: " + fileName, ex);
                }
                return wDoc;
            }
        }

        /// <summary>
        /// Sets the document's comment attribute from the backup comment when it parses as JSON,
        /// and otherwise from the comment stream. commentProfile receives the text that was last
        /// read.
        /// </summary>
        private static void ReadWDocumentComments(IWDocument wDoc, string fileName, out StringBuilder commentProfile)
        {
            commentProfile = null;
            if (wDoc == null) return;
            lock (_lock)
            {
                try
                {
                    // Set once the backup comment parsed. After that the stream is not read, even
                    // if the backup's "comment" key was absent and set the comment to null.
                    bool unListedComment = false;
                    commentProfile = WADSManager.ReadBackupProfile(fileName, ADS_COMMENT_NAME);
                    if (commentProfile != null && commentProfile.Length > 0)
                    {
                        // A backup that is not valid JSON is ignored without logging, and the
                        // comment stream is used instead.
                        try
                        {
                            JObject jo = JObject.Parse(commentProfile.ToString());
                            if (jo != null)
                            {
                                wDoc.SetAttributeByID(WSProfileAttributeID.imProfileComment, jo.SelectToken("comment"));
                                unListedComment = true;
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (!unListedComment)
                    {
                        // Fallback read of the comment stream. A parse failure here is published
                        // as an error, unlike a failure of the backup.
                        commentProfile = WADSManager.ReadAlternateStream(fileName, ADS_COMMENT_NAME);
                        if (commentProfile != null && commentProfile.Length > 0)
                        {
                            try
                            {
                                JObject jo = JObject.Parse(commentProfile.ToString());
                                if (jo != null)
                                {
                                    wDoc.SetAttributeByID(WSProfileAttributeID.imProfileComment, jo.SelectToken("comment"));
                                }
                            }
                            catch(Exception ex)
                            {
                                // Errors parsing the stream are reported but do not clear the
                                // profile read earlier.
                                WProdCloudLog.PublishException(ExceptionType.Error, ex, "get " + fileName + "'s daldatia.mhc");
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Info("ReadWDocumentComments: " + fileName, ex);
                }
            }
        }

        /// <summary>
        /// create a document object from json formated profile
        /// </summary>
        /// <param name="jsonProfile">json profile string</param>
        /// <param name="fileName">full path (needed to generate daldaTia Alt Data Stream)</param>
        /// <returns>a IWDocument object</returns>
        public static IWDocument GetWDocumentFromJson(string jsonProfile, string fileName = null)
        {
            // Empty input returns null at once. The envelope key is chosen first, then the inner
            // profile is converted, and finally trustees, additional properties and required-field
            // warnings are applied from the outer object.
            if (string.IsNullOrEmpty(jsonProfile)) return null;
            Log.TraceEnter();
            IWDocument wDoc = null;
            JObject jo = null;

            try
            {
                // Invalid JSON is logged with its full text and leads to a null result, because jo
                // stays null.
                jo = JObject.Parse(jsonProfile);
            }
            catch(Exception ex)
            {
                Log.Warn(string.Format("Not valid json file: {0}, {1}", jsonProfile, ex.Message));
            }

            if (jo != null)
            {
                // Envelope keys are tried in order "profile", "doc_profile", "data". Streams
                // written by this class use "doc_profile".
                var profile = jo.SelectToken("profile");
                if (profile == null)
                {
                    profile = jo.SelectToken("doc_profile");
                }
                if (profile == null)
                {
                    profile = jo.SelectToken("data");
                }
                // caution
                if (profile == null)
                {
                    // When no envelope key exists, the whole object is treated as the profile.
                    // Outer keys such as "user_trustees" are then read from the same object.
                    profile = jo;
                }

                // No server URL is given, so InternalID and ServerName are not derived. fileName
                // is used only to infer a missing extension.
                wDoc = CreateDocumentObjectFromJToken(profile, string.Empty, fileName);
                if (wDoc == null)
                {
                    Log.TraceExit();
                    return null;
                }

                // Top-level trustees are applied only when the inner profile carried no
                // "documentSecurity" array, so a profile with inline ACLs is not merged with them.
                if (wDoc.documentSecurity == null)
                {
                    var jt = jo.SelectToken("user_trustees", false);
                    UpdateAcls(wDoc, ref jt);
                    var jg = jo.SelectToken("group_trustees", false);
                    UpdateAcls(wDoc, ref jg);
                }

                // get additionalProperties
                profile = jo.SelectToken("additionalProperties");
                if (profile != null)
                {
                    foreach (JToken property in profile.Children())
                    {
                        if (!property.HasValues) continue;
                        var p = property as JProperty;
                        if (p != null && !string.IsNullOrEmpty(p.Name)) wDoc.AdditionalProperties.AddItem(p.Name, p.Value.ToString());
                    }
                }

                profile = jo.SelectToken("warnings");
                if (profile != null)
                {
                    // The writer stores names such as "author,custom3" (the enum name without
                    // "imProfile", lower-cased). Here "custom3" becomes "imProfilecustom3", and
                    // underscores are removed first, before MiscUtility.ToEnum converts it.
                    string req = (profile.SelectToken("requiredFields"))?.ToString();
                    if (!string.IsNullOrEmpty(req))
                    {
                        string[] reqfields = req.Split(',');
                        if (reqfields.Length > 0)
                        {
                            var reqfieldlist = new List<WSProfileAttributeID>();
                            foreach (string fieldname in reqfields)
                            {
                                WSProfileAttributeID profid = MiscUtility.ToEnum<WSProfileAttributeID>("imProfile" + fieldname.Replace("_", ""));
                                reqfieldlist.Add(profid);
                            }
                            wDoc.RequiredFields = reqfieldlist.ToArray();
                        }
                    }
                }
            }

            Log.TraceExit();
            return wDoc;
        }

        /// <summary>
        /// Expects a service reply shaped like
        /// {"output_data":{"profile":{...},"user_trustees":[...],"group_trustees":[...]}}. Empty
        /// input returns null. profileData is always set to an empty string.
        /// </summary>
        public static IWDocument GetWDocumentFromOutputDataJson(string jsonProfile, string serverName, out string profileData)
        {
            Log.TraceEnter();
            profileData = string.Empty;
            if (string.IsNullOrEmpty(jsonProfile))
            {
                Log.TraceExit();
                return null;
            }

            IWDocument wDoc = null;
            JToken jo = null;

            try
            {
                // Any exception in this block, including parse errors and a missing "profile"
                // under "output_data", is caught below. It is logged as invalid JSON and the
                // result is null.
                jo = JToken.Parse(jsonProfile);
                if (jo != null)
                {
                    // If "output_data" is absent, jtoken is null and
                    // CreateDocumentObjectFromJToken returns null. If "output_data" is present
                    // without "profile", the throwing SelectToken raises an error that goes to the
                    // catch.
                    var jtoken = jo.SelectToken("output_data", false)?.SelectToken("profile", true);
                    // A "profile" that is present but not an object, such as an array or a string,
                    // is rejected.
                    if (jtoken != null && jtoken.Type != JTokenType.Object)
                    {
                        Log.TraceExit();
                        return null;
                    }

                    // serverName is used as the URL, which fills InternalID (when the profile
                    // lacks one) and ServerName.
                    wDoc = CreateDocumentObjectFromJToken(jtoken, serverName, string.Empty);
                    if (wDoc != null && wDoc.documentSecurity == null)
                    {
                        var jt = jo.SelectToken("output_data", false)?.SelectToken("user_trustees", false);
                        UpdateAcls(wDoc, ref jt);
                        var jg = jo.SelectToken("output_data", false)?.SelectToken("group_trustees", false);
                        UpdateAcls(wDoc, ref jg);
                    }
                    if (wDoc != null)
                    {
                        // set workspace
                        WFolderManager.GetWFolderFromOutputDataJson(jsonProfile, wDoc.ServerName, out IWWorkspace ws);
                        (wDoc as WDocument).Workspace = ws;
                    }
                }
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", jsonProfile));
            }

            Log.TraceExit();
            return wDoc;
        }

        /// <summary>
        /// update document's security with trustees
        /// </summary>
        private static void UpdateAcls(IWDocument wDoc, ref JToken trustees)
        {
            // Trustees that are missing or not a JSON array are ignored. The ref parameter is
            // never reassigned.
            if (wDoc == null || trustees == null) return;
            if (trustees.Type == JTokenType.Array)
            {
                // The ACL list is created on first use, so the group pass adds to the list the
                // user pass started.
                if (wDoc.documentSecurity == null)
                {
                    wDoc.documentSecurity = new WACLs();
                }
                foreach (JToken trustee in trustees.Children())
                {
                    // A trustee that converts to null, such as a JSON null element, stops
                    // processing. ACLs added before it stay on the document.
                    var acl = trustee.ToObject<WACL>();
                    if (acl == null)
                    {
                        Log.Warn(string.Format("Invalid acl: {0}", trustee.ToString()));
                        return;
                    }
                    // Entries rejected by ValidateACL are skipped silently, and the loop goes on.
                    if (ValidateACL(acl)) wDoc.documentSecurity.Add(acl);
                }
            }
        }

        /// <summary>
        /// Rejects ACLs with no access_level or with "remove" (any case). For the rest, a Read
        /// access right is raised to match the level. For example, access imRightsRead with level
        /// "full_access" becomes imRightsAll, and "read_write" becomes imRightsWrite. Those two
        /// level names must match exactly in case.
        /// </summary>
        private static bool ValidateACL(IWACL acl)
        {
            if (acl == null || string.IsNullOrEmpty(acl.access_level)) return false;
            if (string.Compare(acl.access_level, "remove", StringComparison.OrdinalIgnoreCase) == 0) return false;
            if (acl.access == WSAccessRights.imRightsRead && acl.access_level != "read")
            {
                if (acl.access_level == "read_write") acl.access = WSAccessRights.imRightsWrite;
                else if (acl.access_level == "full_access") acl.access = WSAccessRights.imRightsAll;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string when there is no document or the server has no RestHostUrl.
        /// Otherwise it fills HTTP_LINK_FORMAT with the trimmed host and the document ID.
        /// </summary>
        public static string GetHttpLinkFromWDocument(IWDocument wDoc, bool latestVersion)
        {
            Log.TraceEnter();
            string link = string.Empty;
            if (wDoc != null)
            {
                IWDaldaTiaServer server = wDoc.Server;
                if (!string.IsNullOrEmpty(server?.RestHostUrl))
                {
                    link = string.Format(HTTP_LINK_FORMAT,
                        server.RestHostUrl.TrimEnd('/'),
                        wDoc.ID);
                }
            }

            Log.TraceExit(string.Format("return : {0} for wDoc : {1}", link, wDoc != null ? wDoc.ID : ""));
            return link;
        }

        /// <summary>
        /// Builds the same document link as GetHttpLinkFromWDocument and also an icon URL. For
        /// example, DocExtension "xlsx" maps to "spreadsheet", giving
        /// ".../img/png/filetype-spreadsheet.png". Both outputs stay empty without a RestHostUrl.
        /// </summary>
        public static string GetTableLinksFromWDocument(IWDocument wDoc, out string imagelink, bool latestVersion)
        {
            Log.TraceEnter();
            string link = string.Empty;
            imagelink = string.Empty;
            if (wDoc != null)
            {
                IWDaldaTiaServer server = wDoc.Server;
                if (!string.IsNullOrEmpty(server?.RestHostUrl))
                {
                    link = string.Format(HTTP_LINK_FORMAT,
                        server.RestHostUrl.TrimEnd('/'),
                        wDoc.ID);

                    // The lookup needs a non-null DocExtension, because Dictionary.ContainsKey
                    // throws on a null key.
                    string type = ImageMaps.ContainsKey(wDoc.DocExtension)
                        ? ImageMaps[wDoc.DocExtension].ToString()
                        : "generic";
                    imagelink = string.Format(FILETYE_IMAGE_LINK,
                        server.RestHostUrl.TrimEnd('/'), type);
                }
            }

            Log.TraceExit(string.Format("return : {0} for wDoc : {1}", link, wDoc != null ? wDoc.ID : ""));
            return link;
        }

        /// <summary>
        /// Non-virtual documents reuse their stored IWL. Virtual documents get an iwl assembled
        /// from VirtualID, the DMS name and the library. An empty string comes back when a part is
        /// missing or the document or version number is not positive.
        /// </summary>
        public static string GetIWLFromWDocument(IWDocument wDoc, bool latestVersion)
        {
            if (wDoc == null) return string.Empty;
            Log.TraceEnter();
            string link = string.Empty;
            if (!wDoc.IsVirtual)
            {
                // "&&latest=1" is appended to ask for the newest version, giving for example
                // "<stored iwl>&&latest=1".
                if (!latestVersion)
                    link = wDoc.IWL;
                else
                    link = wDoc.IWL + "&&latest=1";
            }
            else
            {
                // Both VirtualID and ID must be present. Otherwise link stays empty.
                if(!string.IsNullOrEmpty(wDoc.VirtualID) && !string.IsNullOrEmpty(wDoc.ID))
                {
                    // The DMS comes from the stored IWL first and from the server's Domain second.
                    // Without either, no iwl can be built.
                    string dms = GetDMSFromIwl(wDoc.IWL);
                    if(string.IsNullOrEmpty(dms)) dms = wDoc.Server?.Domain;
                    if(string.IsNullOrEmpty(dms))
                    {
                        Log.TraceExit("return : empty iwl");
                        return string.Empty;
                    }

                    // temp, calculate manually
                    long docnum = wDoc.DocNum;
                    long vernum = wDoc.VersionNumber;
                    string lib = wDoc.Database;
                    // The lazy group captures the text before the first "!". For "LIB1!1234.2"
                    // that is "LIB1". Ids starting with "offline!" keep the profile's Database
                    // instead, because their prefix is not a library.
                    Match mlib = Regex.Match(wDoc.VirtualID, @"(.+?)\!", RegexOptions.IgnoreCase);
                    // Groups.Count - 1 is group 1 here, the captured library.
                    if (!wDoc.VirtualID.StartsWith("offline!", StringComparison.OrdinalIgnoreCase) && mlib.Success) lib = mlib.Groups[mlib.Groups.Count - 1].Value;
                    if(string.IsNullOrEmpty(lib))
                    {
                        Log.TraceExit("return : empty iwl");
                        return string.Empty;
                    }
                    
                    // Digits right after a "!" give the document number. For "LIB1!1234.2" this is
                    // 1234.
                    Match m = Regex.Match(wDoc.VirtualID, @"!([0-9]+)", RegexOptions.CultureInvariant);
                    if (m.Success)
                    {
                        docnum = Convert2Long(m, docnum);
                    }

                    // Digits after a "." give the version, here 2. With DMS "host" the result is
                    // "iwl:dms=HOST&&lib=LIB1&&num=1234&&ver=2", because the DMS is upper-cased.
                    vernum = Convert2Long(Regex.Match(wDoc.VirtualID, @"\.([0-9]+)", RegexOptions.CultureInvariant), vernum);

                    // A zero or negative number, for example from a failed conversion, leaves the
                    // link empty.
                    if (docnum > 0 && vernum > 0)
                    {
                        if (!latestVersion)
                            link = string.Format("iwl:dms={0}&&lib={1}&&num={2}&&ver={3}",
                            dms.ToUpperInvariant(), lib, docnum, vernum);
                        else
                            link = string.Format("iwl:dms={0}&&lib={1}&&num={2}&&ver={3}&&latest=1",
                            dms.ToUpperInvariant(), lib, docnum, vernum);
                    }
                }
            }

            Log.TraceExit("return : " + link);
            return link;
        }

        /// <summary>
        /// convert match to a long number, if convert failed, return default
        /// </summary>
        private static long Convert2Long(Match m, long defaultNum)
        {
            // Converts the last group of a successful match to a long. An unsuccessful match or an
            // empty group returns defaultNum. A conversion that throws (for example digits too
            // long for a long) is logged and yields 0, which makes GetIWLFromWDocument return an
            // empty link.
            if (!m.Success) return defaultNum;
            try
            {
                string num = m.Groups[m.Groups.Count - 1].Value;
                return !string.IsNullOrEmpty(num) ? (long)Convert.ChangeType(num, typeof(long)) : defaultNum;
            }
            catch (Exception ex)
            {
                Log.Error("Conver2Int", ex);
            }
            return 0;
        }

        public static string GetIWLFromPath(string fileName)
        {
            // Reads the profile from the file under the Recent-folder restriction. A null document
            // gives an empty iwl. The link never asks for the latest version.
            return GetIWLFromWDocument(GetWDocumentFromPath(fileName), false);
        }

        /// <summary>
        /// Extracts the text between "iwl:dms=" and the first following "&amp;&amp;". For example,
        /// "iwl:dms=HOST&amp;&amp;lib=L" gives "HOST". An iwl without a following "&amp;&amp;" logs
        /// an error and gives an empty string.
        /// </summary>
        public static string GetDMSFromIwl(string iwl)
        {
            Log.TraceEnter();
            string dms = string.Empty;
            if (!string.IsNullOrEmpty(iwl))
            {
                Match m = Regex.Match(iwl, @"iwl:dms=(.+?)\&\&");
                if (m.Success)
                {
                    dms = m.Groups[1].Value;
                }
                else
                {
                    Log.Error(string.Format("Unable to get DMS from {0}", iwl));
                }
            }

            Log.TraceExit("return : " + dms);
            return dms;
        }

        // convert iwl into virtual id format;
        public static string GetIDFromIwl(string iwl)
        {
            // Turns "iwl:dms=D&&lib=L&&num=12&&ver=3" into "L!12.3". The keys must appear in the
            // order lib, num, ver, because each search starts where the previous value ended. A
            // missing lib, num or ver key returns an empty string.
            Log.TraceEnter();
            string id = string.Empty;
            if (!string.IsNullOrEmpty(iwl))
            {
                string lib = "&&lib=";
                int idx = iwl.IndexOf(lib);
                if (idx < 0) return id;
                int end = iwl.IndexOf("&&", (idx + lib.Length));
                string library = end < 0 ? iwl.Substring(idx + lib.Length) : iwl.Substring(idx + lib.Length, end - idx - lib.Length);

                string sdocnum = "&&num=";
                idx = iwl.IndexOf(sdocnum, end);
                if (idx < 0) return id;
                end = iwl.IndexOf("&&", (idx + sdocnum.Length));
                string docnum = end < 0 ? iwl.Substring(idx + sdocnum.Length) : iwl.Substring(idx + sdocnum.Length, end - idx - sdocnum.Length);
                string sverion = "&&ver=";
                string version = string.Empty;
                idx = iwl.IndexOf(sverion, end);
                if (idx < 0) return id;
                end = iwl.IndexOf("&&", (idx + sverion.Length));
                if (end < 0) version = iwl.Substring(idx + sverion.Length);
                else version = iwl.Substring(idx + sverion.Length, end - idx - sverion.Length);
                // The result has the same "library!number.version" shape that GetDBNumVerFromID
                // and GetVersionFromID take apart.
                id = string.Format("{0}!{1}.{2}", library, docnum, version);
            }
            Log.TraceExit(string.Format("return : {0}", id));
            return id;
        }

        /// <summary>
        /// In comment mode it returns {"comment": value}, or an empty string when the comment is
        /// null or empty. Otherwise it returns the full stream JSON: a "doc_profile" object, then
        /// top-level trustees, "additionalProperties" and "warnings", which is the layout
        /// GetWDocumentFromJson reads.
        /// </summary>
        private static string GetSealizedProfileFromDoc(IWDocument docprofile, bool writeComment = false)
        {
            if (docprofile == null) return string.Empty;
            if (writeComment)
            {
                object oComment = docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileComment);
                if (oComment == null) return string.Empty;
                // The comment is converted to text only to test for emptiness. The original object
                // is what gets written.
                string sComment = Convert.ChangeType(oComment, typeof(string)) as string;
                if (string.IsNullOrEmpty(sComment)) return string.Empty;
            }

            Log.TraceEnter();
            if(!writeComment)
            {
                // A missing hash is computed from the file contents and stored back on the
                // document. The caller's object is changed, and later writes reuse the value.
                if(string.IsNullOrEmpty(docprofile.Hash)) docprofile.Hash = FileUtil.GetFileChecksum(docprofile.FilePath);
            }
            StringBuilder sb = new StringBuilder();
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(sb)))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartObject();

                if (writeComment)
                {
                    writer.WritePropertyName("comment");
                    writer.WriteValue(docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileComment));
                }
                else
                {
                    writer.WritePropertyName("doc_profile");
                    writer.WriteStartObject();

                    // imRightsNone is omitted. Other rights are written by enum name, which the
                    // reader turns back with Enum.Parse.
                    if (docprofile.EffectiveRights != WSAccessRights.imRightsNone)
                    {
                        writer.WritePropertyName("access");
                        writer.WriteValue(docprofile.EffectiveRights.ToString());
                    }

                    // Writes the custom fields, class, type and other fields shared with the
                    // new-version profile inside "doc_profile".
                    WriteCommonProfile2Json(docprofile, writer);

                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileCreateDate, "create_date", docprofile);
                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileEditDate, "edit_date", docprofile);
                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileEditProfileDate, "edit_profile_date", docprofile);

                    int custom = 1;
                    for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom1Description; propid <= WSProfileAttributeID.imProfileCustom30Description; propid++)
                    {
                        SetStringProp(writer, propid, string.Format("custom{0}_description", custom++), docprofile);
                        // The fourteen description attributes are custom1..12, 29 and 30: after
                        // custom12_description the counter jumps to 29. The reader and the
                        // workspace parser use the same jump, so all three must change together.
                        if (custom == 13) custom = 29;
                    }
                    //author operator class type in_use_by last_user
                    SetStringProp(writer, WSProfileAttributeID.imProfileAuthorDesc, "author_description", docprofile);
                    // The subclass description is written under both spellings, so a reader
                    // looking for either key finds it.
                    SetStringProp(writer, WSProfileAttributeID.imProfileOperatorDesc, "operator_description", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileClassDesc, "class_description", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileSubClassDesc, "sub_class_description", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileSubClassDesc, "subclass_description", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileTypeDesc, "type_description", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileInUseByDesc, "in_use_by_description", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileLastUserDesc, "last_user_description", docprofile);

                    // database and document_number are written as text through the attribute path.
                    SetStringProp(writer, WSProfileAttributeID.imProfileDatabase, "database", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileNumber, "document_number", docprofile);
                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileFileCreateDate, "file_create_date", docprofile);
                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileFileEditDate, "file_edit_date", docprofile);
                    // file_path records where the profile was written. Readers that go through
                    // GetWDocumentFromPath replace it with the file's actual path.
                    if (!string.IsNullOrEmpty(docprofile.FilePath))
                    {
                        writer.WritePropertyName("file_path");
                        writer.WriteValue(docprofile.FilePath);
                    }

                    if (!string.IsNullOrEmpty(docprofile.ID))
                    {
                        writer.WritePropertyName("id");
                        writer.WriteValue(docprofile.ID);
                    }

                    if (!string.IsNullOrEmpty(docprofile.InternalID))
                    {
                        writer.WritePropertyName("internal_id");
                        writer.WriteValue(docprofile.InternalID);
                    }

                    // "IsVirtual" and "VirtualID" keep their PascalCase names, because
                    // CreateDocumentObjectFromJToken looks them up exactly so. They are written
                    // only for virtual documents.
                    if (docprofile.IsVirtual)
                    {
                        writer.WritePropertyName("IsVirtual");
                        writer.WriteValue(true);
                        writer.WritePropertyName("VirtualID");
                        writer.WriteValue(docprofile.VirtualID);
                    }

                    if (!string.IsNullOrEmpty(docprofile.IWL))
                    {
                        writer.WritePropertyName("iwl");
                        writer.WriteValue(docprofile.IWL);
                    }

                    SetStringProp(writer, WSProfileAttributeID.imProfileVersion, "version", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileLastUser, "last_user", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileArchived, "is_archived", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileRelated, "is_related", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileDeclared, "is_declared", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileRestorable, "is_restorable", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileIndexable, "indexable", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileCheckedout, "is_checked_out", docprofile);
                    SetBoolProp(writer, WSProfileAttributeID.imProfileIsInUse, "is_in_use", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileInUseBy, "in_use_by", docprofile);
                    // These overloads skip null or empty strings, so an empty parent or workspace
                    // id produces no key.
                    SetStringProp(writer, docprofile.Parent_ID, "parent_id");
                    SetStringProp(writer, docprofile.workspace_id, "workspace_id");
                    SetStringProp(writer, docprofile.workspace_name, "workspace_name");

                    // check out properties
                    SetStringProp(writer, WSProfileAttributeID.imProfileCheckoutPath, "checkout_path", docprofile);
                    SetStringProp(writer, docprofile.checkout_location, "checkout_location");
                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileCheckoutDate, "checkout_date", docprofile);
                    SetDateTimeProp(writer, WSProfileAttributeID.imProfileCheckoutDueDate, "checkout_due_date", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileCheckoutComments, "checkout_comments", docprofile);

                    SetStringProp(writer, WSProfileAttributeID.imProfileOperator, "operator", docprofile);
                    SetStringProp(writer, WSProfileAttributeID.imProfileSize, "size", docprofile);

                    // The wstype value is written for documents, emails and document shortcuts,
                    // the three types the reader maps back.
                    if (docprofile.WSType != WSTypes.WSType_NONE)
                    {
                        writer.WritePropertyName("wstype");
                        if (docprofile.WSType == WSTypes.WSDocument) writer.WriteValue(TYPE_DOCUMENT);
                        else if (docprofile.WSType == WSTypes.WSEmail) writer.WriteValue(TYPE_EMAIL);
                        else if (docprofile.WSType == WSTypes.WSDocumentShortcut) writer.WriteValue(TYPE_DOCUMENT_SHORTCUT);
                    }

                    // The hash is kept so a later write can reuse it without recomputing the
                    // checksum.
                    if (!string.IsNullOrEmpty(docprofile.Hash))
                    {
                        writer.WritePropertyName("hash");
                        writer.WriteValue(docprofile.Hash);
                    }

                    // "doc_profile" is closed before the trustees, so user_trustees and
                    // group_trustees sit at the top level, where GetWDocumentFromJson looks for
                    // them.
                    writer.WriteEndObject();
                    AddUserGroupACLS(docprofile, writer);

                    // Written only when there is at least one additional property. Each one is a
                    // name/value pair.
                    if (docprofile.AdditionalProperties != null && docprofile.AdditionalProperties.Count > 0)
                    {
                        writer.WritePropertyName("additionalProperties");
                        writer.WriteStartObject();
                        foreach (IWAdditionalProperty prop in docprofile.AdditionalProperties)
                        {
                            writer.WritePropertyName(prop.Name);
                            writer.WriteValue(prop.Value);
                        }
                        writer.WriteEndObject();
                    }

                    // Required fields become one comma-separated string. For example,
                    // imProfileAuthor and imProfileCustom3 give "author,custom3".
                    if (docprofile.RequiredFields != null && docprofile.RequiredFields.Length > 0)
                    {
                        writer.WritePropertyName("warnings");
                        writer.WriteStartObject();
                        writer.WritePropertyName("requiredFields");
                        StringBuilder fields = new StringBuilder();
                        foreach (WSProfileAttributeID profid in docprofile.RequiredFields)
                        {
                            if (fields.Length > 0) fields.Append(",");
                            fields.Append(profid.ToString().Replace("imProfile", "").ToLowerInvariant());
                        }
                        writer.WriteValue(fields.ToString());
                        writer.WriteEndObject();
                    }
                }

                // Closes the root object in both comment and profile modes.
                writer.WriteEndObject();
            }
            Log.TraceExit();
            return sb.ToString();
        }

        /// <summary>
        /// write those common properties into json formated profile
        /// </summary>
        private static void WriteCommonProfile2Json(IWDocument docprofile, JsonWriter writer)
        {
            // Writes fields shared by the cached profile and the new-version profile. When the
            // type attribute is unset, it is first looked up from the server's type mapping by
            // extension. If no mapping is found, Type is set to null.
            if (docprofile == null || writer == null) return;
            if (docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileType) == null)
            {
                var apptype = docprofile.Server?.TypesMapping?.ItemByApp_Extension(docprofile.DocExtension);
                // This assignment changes the caller's document, so the type written below
                // reflects the lookup.
                docprofile.Type = apptype?.ID;
            }
            
            SetStringProp(writer, WSProfileAttributeID.imProfileAuthor, "author", docprofile);
            SetStringProp(writer, WSProfileAttributeID.imProfileClass, "class", docprofile);

            int custom = 1;
            // imProfileCustom1..20 become custom1..custom20 (strings). The loops below continue
            // the same counter: 21..24 are dates, 25..28 booleans, and 29..30 strings. This assumes
            // the enum values are contiguous.
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom1; propid <= WSProfileAttributeID.imProfileCustom20; propid++)
            {
                SetStringProp(writer, propid, string.Format("custom{0}", custom++), docprofile);
            }
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom21; propid <= WSProfileAttributeID.imProfileCustom24; propid++)
            {
                SetDateTimeProp(writer, propid, string.Format("custom{0}", custom++), docprofile);
            }
            //custom25, custom26, custom27, custom28
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom25; propid <= WSProfileAttributeID.imProfileCustom28; propid++)
            {
                SetBoolProp(writer, propid, string.Format("custom{0}", custom++), docprofile);
            }
            //custom29, custom30
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom29; propid <= WSProfileAttributeID.imProfileCustom30; propid++)
            {
                SetStringProp(writer, propid, string.Format("custom{0}", custom++), docprofile);
            }
            // Legal Hold
            SetStringProp(writer, WSProfileAttributeID.imProfileLegalHold, string.Format("custom{0}", 31), docprofile);

            SetStringProp(writer, WSProfileAttributeID.imProfileDefaultSecurity, "default_security", docprofile);
            // The description attribute is written as "name", and the reader maps "name" back to
            // it.
            SetStringProp(writer, WSProfileAttributeID.imProfileDescription, "name", docprofile);
            SetStringProp(writer, WSProfileAttributeID.imProfileExtension, "extension", docprofile);
            SetStringProp(writer, WSProfileAttributeID.imProfileType, "type", docprofile);
            // These flags are written only when true, so a false value produces no key.
            if (docprofile.HasAttachment)
            {
                writer.WritePropertyName("has_attachment");
                writer.WriteValue(true);
            }
            if (!string.IsNullOrEmpty(docprofile.content_type))
            {
                writer.WritePropertyName("content_type");
                writer.WriteValue(docprofile.content_type);
            }
            if (docprofile.IsHiPaa)
            {
                writer.WritePropertyName("is_hipaa");
                writer.WriteValue(true);
            }
            // Written under both spellings, matching the readers, which accept either.
            SetStringProp(writer, WSProfileAttributeID.imProfileSubClass, "sub_class", docprofile);
            SetStringProp(writer, WSProfileAttributeID.imProfileSubClass, "subclass", docprofile);
        }

        /// <summary>
        /// create the starting json profile for a newly imported document/email.
        /// </summary>
        public static string GetStartingProfileForNewDoc(IWDaldaTiaServer server, IWDocument docprofile,
            IWOptions wOptions, string strEmailComment)
        {
            // Builds the JSON for a new import. It returns an empty string when there is no class
            // option, no email comment and the document is not a compound document. The class
            // check is against null, so an empty class option is still written as "class": "".
            Log.TraceEnter();
            if (docprofile == null)
            {
                Log.TraceExit();
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            // The import class comes from the "daldaTia.Import.DocClass" option in the "common"
            // section, with null as the default.
            string strDocumentClass = WOptionsManager.GetOptionValue(wOptions, "common",
                "daldaTia.Import.DocClass", null);
            // msg files keep their own class
            if (String.Compare(docprofile.DocExtension, "msg", StringComparison.OrdinalIgnoreCase) == 0)
            {
                strDocumentClass = docprofile.Class;
            }

            // When none of these three sources applies, no JSON object is started and the empty
            // builder is returned.
            if (strDocumentClass != null || !string.IsNullOrEmpty(strEmailComment) ||
                docprofile.VirtualDocumentType == IWEnumVirtualDocumentType.evdtCompoundDocument)
            {
                using (JsonWriter writer = new JsonTextWriter(new StringWriter(sb)))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartObject();

                    if (strDocumentClass != null)
                    {
                        writer.WritePropertyName("class");
                        writer.WriteValue(strDocumentClass);
                    }

                    // we are creating a compound document
                    if (docprofile.VirtualDocumentType == IWEnumVirtualDocumentType.evdtCompoundDocument)
                    {
                        // Uses the comment attribute already set on the compound document.
                        SetStringProp(writer, WSProfileAttributeID.imProfileComment, "comment", docprofile);
                    }
                    // we are converting an email, so let comment to be same email subject
                    else if (!string.IsNullOrEmpty(strEmailComment))
                    {
                        // The email subject passed in becomes the comment.
                        SetStringProp(writer, strEmailComment, "comment");
                    }

                    // Adds email fields only when the document's extension is "msg".
                    SetEmailStartingProperties(writer, docprofile);

                    writer.WriteEndObject();
                }
            }
            Log.TraceExit();
            return sb.ToString();
        }

        // email item's extension is MSG
        private static void SetEmailStartingProperties(JsonWriter writer, IWDocument docprofile)
        {
            // Throws ArgumentNullException on a null document. For "msg" files it copies custom13
            // to custom16, the dates custom21 and custom22, the flag custom25, msg_id and
            // sent_date.
            Log.TraceEnter();
            if (docprofile == null) throw new ArgumentNullException("docprofile");
            // Compared without regard to case, so "MSG" also qualifies.
            if (!string.IsNullOrEmpty(docprofile.DocExtension) &&
                String.Compare(docprofile.DocExtension, "msg", StringComparison.OrdinalIgnoreCase) == 0)
            {
                //custom13 
                SetStringProp(writer, docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom13) as string, string.Format("custom{0}", 13));
                // custom14
                SetStringProp(writer, docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom14) as string, string.Format("custom{0}", 14));
                // custom15
                SetStringProp(writer, docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom15) as string, string.Format("custom{0}", 15));
                // custom16
                SetStringProp(writer, docprofile.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom16) as string, string.Format("custom{0}", 16));

                //custom21
                SetDateTimeProp(writer, WSProfileAttributeID.imProfileCustom21, string.Format("custom{0}", 21), docprofile);
                // custom22
                SetDateTimeProp(writer, WSProfileAttributeID.imProfileCustom22, string.Format("custom{0}", 22), docprofile);
                //custom25
                SetBoolProp(writer, WSProfileAttributeID.imProfileCustom25, string.Format("custom{0}", 25), docprofile);

                SetStringProp(writer, WSProfileAttributeID.imProfileMessageID, "msg_id", docprofile);
                SetDateTimeProp(writer, WSProfileAttributeID.imProfileSentDate, "sent_date", docprofile);
            }
            Log.TraceExit();
        }

        /// <summary>
        /// Throws on a null document. Unlike the cached profile, the object is flat, with no
        /// "doc_profile" envelope: comment, common fields, file dates, wstype and trustees all sit
        /// at the top level.
        /// </summary>
        public static string GetStartingProfile4NewVersion(IWDaldaTiaServer server, IWDocument docprofile,
            IWOptions wOptions)
        {
            Log.TraceEnter();
            if (docprofile == null) throw new ArgumentNullException("docprofile");

            StringBuilder sb = new StringBuilder();
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(sb)))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartObject();
                SetStringProp(writer, WSProfileAttributeID.imProfileComment, "comment", docprofile);
                WriteCommonProfile2Json(docprofile, writer);
                SetDateTimeProp(writer, WSProfileAttributeID.imProfileFileCreateDate, "file_create_date", docprofile);
                SetDateTimeProp(writer, WSProfileAttributeID.imProfileFileEditDate, "file_edit_date", docprofile);

                // Only the three wstype values that the reader recognises are written.
                if (docprofile.WSType != WSTypes.WSType_NONE)
                {
                    writer.WritePropertyName("wstype");
                    if (docprofile.WSType == WSTypes.WSDocument) writer.WriteValue(TYPE_DOCUMENT);
                    else if (docprofile.WSType == WSTypes.WSEmail) writer.WriteValue(TYPE_EMAIL);
                    else if (docprofile.WSType == WSTypes.WSDocumentShortcut) writer.WriteValue(TYPE_DOCUMENT_SHORTCUT);
                }

                // Trustees follow the profile keys in the same object.
                AddUserGroupACLS(docprofile, writer);

                writer.WriteEndObject();
            }
            Log.TraceExit();
            return sb.ToString();
        }

        /// <summary>
        /// Splits the document's ACLs into "user" entries (any case) and everything else, which
        /// includes a null type, treated as a group. Each list is written as an array only when it
        /// is non-empty.
        /// </summary>
        private static void AddUserGroupACLS(IWDocument docprofile, JsonWriter writer)
        {
            if (docprofile == null || writer == null) return;
            if (docprofile.documentSecurity != null && docprofile.documentSecurity.Count > 0)
            {
                var user = new WACLs();
                var group = new WACLs();
                foreach (WACL acl in docprofile.documentSecurity)
                {
                    if (String.Compare(acl.type, "user", StringComparison.OrdinalIgnoreCase) == 0)
                        user.Add(acl);
                    else
                        group.Add(acl);
                }
                if (user.Count > 0)
                {
                    writer.WritePropertyName("user_trustees");
                    writer.WriteStartArray();
                    foreach (WACL acl in user)
                    {
                        WriteACL(writer, acl);
                    }
                    writer.WriteEndArray();
                    // Only the temporary lists are cleared. documentSecurity itself is left
                    // unchanged.
                    user.Clear();
                }

                if (group.Count > 0)
                {
                    writer.WritePropertyName("group_trustees");
                    writer.WriteStartArray();
                    foreach (WACL acl in group)
                    {
                        WriteACL(writer, acl);
                    }
                    writer.WriteEndArray();
                    group.Clear();
                }
            }
        }

        /// <summary>
        /// Writes one trustee object with the six fields that ToObject&lt;WACL&gt; reads back in
        /// UpdateAcls and CreateDocumentObjectFromJToken.
        /// </summary>
        private static void WriteACL(JsonWriter writer, IWACL acl)
        {
            if (writer == null || acl == null) return;
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(acl.id);
                writer.WritePropertyName("access");
                writer.WriteValue(acl.access);
                writer.WritePropertyName("access_level");
                writer.WriteValue(acl.access_level);
                writer.WritePropertyName("name");
                writer.WriteValue(acl.name);
                writer.WritePropertyName("sid");
                writer.WriteValue(acl.sid);
                writer.WritePropertyName("type");
                writer.WriteValue(acl.type);
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Returns the numeric text after the last "." as an int. For example, "LIB!12.3" gives 3.
        /// The result is 0 when there is no ".", when it is the first character, or when the text
        /// after it is not numeric.
        /// </summary>
        public static int GetVersionFromID(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                int pos = id.LastIndexOf('.');
                if (pos > 0)
                {
                    string ver = id.Substring(pos + 1);
                    if (FileUtil.IsNumeric(ver)) return (int)Convert.ChangeType(ver, typeof(int));
                }
            }
            return 0;
        }

        /// <summary>
        /// parse the doc ext id like "iManDMS!123456.1"
        /// where 123456 is doc number, 1 is version number, iManDMS is database name.
        /// </summary>
        public static string GetDBNumVerFromID(string id, out long num, out long ver)
        {
            // Uses the last "." for the version and the last "!" for the split between database
            // and number. For example, "LIB!123456.1" returns "LIB" with num 123456 and ver 1.
            // Without a "!", the version is still parsed, while db stays empty and num stays 0.
            string db = string.Empty;
            num = ver = 0;
            if (!string.IsNullOrEmpty(id))
            {
                int pos = id.LastIndexOf('.');
                if (pos > 0)
                {
                    string sver = id.Substring(pos + 1);
                    if (FileUtil.IsNumeric(sver)) ver = (long)Convert.ChangeType(sver, typeof(long));
                    int pos2 = id.LastIndexOf('!');
                    if (pos2 > 0)
                    {
                        db = id.Substring(0, pos2);
                        string snum = id.Substring(pos2 + 1, pos - pos2 - 1);
                        if (FileUtil.IsNumeric(snum)) num = (long)Convert.ChangeType(snum, typeof(long));
                    }
                }
            }

            return db;
        }

        /// <summary>
        /// we got jsonprofile from a HTTP response, parse it and get the iWObject
        /// </summary>
        /// <param name="jsondata">json response from REST API, maybe a failure-response containing message and failure_data</param>
        /// <param name="action">action name</param>
        /// <param name="idObj">if null, get a failure-response, otherwise, it can contain only id, or id+database</param>
        public static void GetVersionIDFromJson(string jsondata, out string action, out IWObject idObj)
        {
            // action and idObj stay empty and null for empty input or a parse failure. For any
            // JSON object that parses, idObj is created, even when "versionId" and "database" are
            // missing and it holds nulls.
            action = string.Empty;
            idObj = null;
            if (string.IsNullOrEmpty(jsondata)) return;
            try
            {
                JObject jo = JObject.Parse(jsondata);
                if (jo != null)
                {
                    action = jo.SelectToken("message")?.ToString();
                    string id = jo.SelectToken("versionId")?.ToString();
                    string db = jo.SelectToken("database")?.ToString();
                    idObj = new WObject(db, id);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "GetVersionIDFromJson");
            }
        }

        /// <summary>
        /// Writes an attribute as a string when it has a value or has been marked changed. A
        /// changed attribute whose value is now null is written as "", so a cleared field still
        /// appears in the JSON.
        /// </summary>
        private static void SetStringProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wDoc)
        {
            if (writer != null && wDoc != null && (wDoc.IsAttributeValueChanged(profid) || wDoc.GetAttributeValueByID(profid) != null))
            {
                if (!string.IsNullOrEmpty(propname))
                {
                    string val = wDoc.GetAttributeValueByID(profid)?.ToString();
                    if (wDoc.IsAttributeValueChanged(profid) || (val != null && val.Length >= 0))
                    {
                        writer.WritePropertyName(propname);
                        writer.WriteValue(val ?? "");
                    }
                }
            }
        }

        /// <summary>
        /// Skips null or empty values. With this overload a field can only be sent with content,
        /// never cleared.
        /// </summary>
        private static void SetStringProp(JsonWriter writer, string properties, string propname)
        {
            if (writer != null && !string.IsNullOrEmpty(properties) && !string.IsNullOrEmpty(propname))
            {
                writer.WritePropertyName(propname);
                writer.WriteValue(properties);
            }
        }

        /// <summary>
        /// Writes a set attribute as a UTC ISO-8601 string such as "yyyy-MM-ddTHH:mm:ss.fffZ", with
        /// each part zero-padded. The stored value must be a DateTime, otherwise the cast throws.
        /// </summary>
        private static void SetDateTimeProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wdoc)
        {
            if (writer != null && wdoc != null && wdoc.GetAttributeValueByID(profid) != null && !string.IsNullOrEmpty(propname))
            {
                if (writer != null)
                {
                    writer.WritePropertyName(propname);
                }
                // ToUniversalTime converts Local values, treats Unspecified values as local, and
                // leaves Utc values as they are.
                DateTime propVal = ((DateTime)wdoc.GetAttributeValueByID(profid)).ToUniversalTime();
                if (writer != null)
                {
                    // prop value is in utc, so append 'z' to the end.
                    writer.WriteValue(string.Format("{0:00}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z",
                        propVal.Year,
                        propVal.Month,
                        propVal.Day,
                        propVal.Hour,
                        propVal.Minute,
                        propVal.Second,
                        propVal.Millisecond));
                }
            }
        }

        /// <summary>
        /// Writes the stored value of a set attribute under propname. Convert.ChangeType throws if
        /// the value cannot become a bool, for example the string "yes", and that ends the whole
        /// serialization.
        /// </summary>
        private static void SetBoolProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wDoc)
        {
            if (writer != null && wDoc != null && wDoc.GetAttributeValueByID(profid) != null && !string.IsNullOrEmpty(propname))
            {
                object bo = wDoc.GetAttributeValueByID(profid);
                if (bo != null)
                {
                    bool propVal = (bool)Convert.ChangeType(bo, typeof(bool));
                    if (writer != null)
                    {
                        writer.WritePropertyName(propname);
                    }
                    if (writer != null)
                    {
                        writer.WriteValue(bo);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a document from profile JSON and then applies checkout details and workspace id
        /// and name from two optional JSON strings. Invalid checkout JSON is ignored. Workspace
        /// JSON counts only when its wstype is "workspace". url is used only for the workspace's
        /// InternalID.
        /// </summary>
        public static IWDocument CreateEnhancedDocumentObjectFromJSON(string profile, string url = null, string checkout_info = null, string workspace_info = null)
        {
            IWDocument doc = null;
            if (!string.IsNullOrEmpty(profile))
            {
                // The profile is parsed with no URL or path, so InternalID and ServerName come
                // only from the profile itself.
                IWDocument baseDoc = CreateDocumentObjectFromJToken(profile, null, null);
                if (baseDoc != null && !string.IsNullOrEmpty(checkout_info))
                {
                    JToken jsoninfo = null;
                    try
                    {
                        jsoninfo = JToken.Parse(checkout_info);
                    }
                    catch
                    {

                    }
                    if (jsoninfo != null)
                    {
                        // Copies the five checkout fields from the WCheckoutInfo shape into the
                        // document's properties.
                        var info = jsoninfo.ToObject<WCheckoutInfo>();
                        baseDoc.checkout_location = info.checkout_location;
                        baseDoc.checkout_path = info.checkout_path;
                        baseDoc.checkout_comments = info.checkout_comment;
                        baseDoc.checkout_due_date = info.checkout_due_date;
                        baseDoc.checkout_date = info.checkout_date;
                    }
                }
                if (baseDoc != null && !string.IsNullOrEmpty(workspace_info))
                {
                    IWWorkspace ws = CreateWorkspaceObjectFromJToken(workspace_info, url);
                    if (ws != null)
                    {
                        baseDoc.workspace_id = ws.ID;
                        baseDoc.workspace_name = ws.Name;
                    }
                }
                doc = baseDoc;
            }
            return doc;
        }

        /// <summary>
        /// Parses the text and delegates. Any exception, whether a JSON parse error or an error
        /// raised while building the document, is logged as invalid JSON and gives null.
        /// </summary>
        public static IWDocument CreateDocumentObjectFromJToken(string profile, string url = null, string filePath = null)
        {
            if (string.IsNullOrEmpty(profile)) return null;
            try
            {
                return CreateDocumentObjectFromJToken(JObject.Parse(profile), url, filePath);
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", profile));
            }
            return null;
        }

        /// <summary>
        /// create a document object from json formatted profile string
        /// </summary>
        /// <param name="profileObject">contain properties like { ... }</param>
        /// <param name="url">the root server. Not required</param>
        /// <returns></returns>
        private static IWDocument CreateDocumentObjectFromJToken(JToken profileObject, string url = null, string filePath = null)
        {
            // Accepts an object, or a container whose first child is an object. For example,
            // [{"id":"LIB!1.1"}] uses that first element. An empty object, an empty array or an
            // array starting with a non-object gives null.
            if (profileObject == null || !profileObject.HasValues) return null;
            var profile = profileObject;
            if (profile.Type != JTokenType.Object)
            {
                foreach (var obj in profile.Children())
                {
                    if (obj.Type != JTokenType.Object) break;
                    profileObject = obj;
                    break;
                }
            }

            if (profileObject == null || !profileObject.HasValues || profileObject.Type != JTokenType.Object)
            {
                Log.TraceExit($"profileObject's type is {profileObject.Type}");
                return null;
            }
            profile = profileObject;

            // Every field below is read from the same profile object. Missing keys give null
            // tokens, which are passed on to SetAttributeByID.
            IWDocument wDoc = new WDocument();
            var access = profile.SelectToken("access");
            // "access" must be a WSAccessRights name or a numeric string. Other text makes
            // Enum.Parse throw, and the exception reaches the caller.
            if (access != null && access.Type == JTokenType.String)
            {
                (wDoc as WDocument).EffectiveRights = (WSAccessRights)Enum.Parse(typeof(WSAccessRights), access?.ToString());
            }
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileAuthor, profile?.SelectToken("author"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, profile?.SelectToken("author_description"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileClass, profile?.SelectToken("class"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileClassDesc, profile?.SelectToken("class_description"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileInUseByDesc, profile?.SelectToken("in_use_by_description"));

            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileComment, profile?.SelectToken("comment"));
            wDoc.content_type = (profile?.SelectToken("content_type"))?.ToString();
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileCreateDate, profile?.SelectToken("create_date"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileDatabase, profile?.SelectToken("database"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, profile?.SelectToken("default_security"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileNumber, profile?.SelectToken("document_number"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileEditDate, profile?.SelectToken("edit_date"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileEditProfileDate, profile?.SelectToken("edit_profile_date"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileExtension, profile?.SelectToken("extension"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileActivityDate, profile?.SelectToken("activity_date"));
            // When the JSON has no extension, it is taken from filePath. For example,
            // "Report.DOCX" gives ".DOCX" and then "docx". An extension of just "." is stored
            // unchanged.
            if(wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileExtension) == null)
            {
                if(string.IsNullOrEmpty(filePath)) filePath = wDoc.FilePath;
                if(!string.IsNullOrEmpty(filePath))
                {
                    string ext = Path.GetExtension(filePath);
                    if(!string.IsNullOrEmpty(ext))
                    {
                        int pos = ext.IndexOf('.');
                        if(pos >= 0 && pos + 1 < ext.Length) ext = ext.Substring(pos+1).ToLowerInvariant();
                    }
                    wDoc.SetAttributeByID(WSProfileAttributeID.imProfileExtension, ext);
                }
            }
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileFileCreateDate, profileObject.SelectToken("file_create_date"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileFileEditDate, profileObject.SelectToken("file_edit_date"));
            // The stored path is taken as is here. GetWDocumentFromPath later replaces it with the
            // path actually read.
            wDoc.FilePath = (profileObject.SelectToken("file_path"))?.ToString();
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileHasAttachment, profile?.SelectToken("has_attachment"));
            wDoc.ID = (profileObject.SelectToken("id"))?.ToString();
            (wDoc as WDocument).InternalID = (profileObject.SelectToken("internal_id"))?.ToString();
            // An InternalID from the JSON is kept. Only a missing one is derived from the server
            // URL and the ID.
            if (!string.IsNullOrEmpty(url) && string.IsNullOrEmpty(wDoc.InternalID))
            {
                (wDoc as WDocument).InternalID = WServerUrlManager.GetInternalID(url, wDoc.ID);
            }
            // ServerName is derived from the URL only when it is still empty.
            if(string.IsNullOrEmpty(wDoc.ServerName) && !string.IsNullOrEmpty(url))
            {
                wDoc.ServerName = UrlUtil.GetRelativeUrl(url, true);
            }
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileArchived, profile?.SelectToken("is_archived"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileHIPAA, profile?.SelectToken("is_hipaa"));
            var node = profileObject.SelectToken("VirtualID");
            wDoc.VirtualID = node != null ? node.ToString() : string.Empty;
            node = profileObject.SelectToken("IsVirtual");
            // IsVirtual is true only when the key exists and converts to true.
            wDoc.IsVirtual = node != null && (bool)Convert.ChangeType(node, typeof(bool));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileIndexable, profile?.SelectToken("indexable"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileIsInUse, profile?.SelectToken("is_in_use"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileInUseBy, profile?.SelectToken("in_use_by"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileInUseByDesc, profile?.SelectToken("in_use_by_description"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileCheckedout, profile?.SelectToken("is_checked_out"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileCheckoutPath, profile?.SelectToken("checkout_path"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileCheckoutDueDate, profile?.SelectToken("checkout_due_date"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileCheckoutDate, profile?.SelectToken("checkout_date"));
            wDoc.checkout_location = (profile?.SelectToken("checkout_location"))?.ToString();
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileCheckoutComments, profile?.SelectToken("checkout_comments"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileDeclared, profile?.SelectToken("is_declared"));
            node = profileObject.SelectToken("is_latest");
            // IsLatest is 1 when "is_latest" is true and -1 when it is false or missing.
            wDoc.IsLatest = node != null && (bool)Convert.ChangeType(node, typeof(bool)) ? 1 : -1;
            wDoc.Latest = (profile?.SelectToken("latest"))?.ToString();
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileRestorable, profile?.SelectToken("is_restorable"));
            wDoc.IWL = (profile?.SelectToken("iwl"))?.ToString();
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileLastUser, profile?.SelectToken("last_user"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileDescription, profile?.SelectToken("name"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileOperator, profile?.SelectToken("operator"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileOperatorDesc, profile?.SelectToken("operator_description"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileSize, profile?.SelectToken("size"));

            // When both spellings are present, "subclass" is applied after "sub_class" and wins.
            // The description pair works the same way.
            if (profile?.SelectToken("sub_class") != null)
            {
                wDoc.SetAttributeByID(WSProfileAttributeID.imProfileSubClass, profile.SelectToken("sub_class"));
            }

            if (profile?.SelectToken("subclass") != null)
            {
                wDoc.SetAttributeByID(WSProfileAttributeID.imProfileSubClass, profile.SelectToken("subclass"));
            }

            if (profile?.SelectToken("sub_class_description") != null)
            {
                wDoc.SetAttributeByID(WSProfileAttributeID.imProfileSubClassDesc, profile.SelectToken("sub_class_description"));
            }

            if (profile?.SelectToken("subclass_description") != null)
            {
                wDoc.SetAttributeByID(WSProfileAttributeID.imProfileSubClassDesc, profile.SelectToken("subclass_description"));
            }

            // The text is converted with Convert.ToBoolean, so "true" and "False" work, while
            // other text throws.
            if (profile.SelectToken("is_most_recent_activity") != null)
            {
                wDoc.IsMostRecentActivity = Convert.ToBoolean(profile.SelectToken("is_most_recent_activity").ToString());
            }

            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileType, profile?.SelectToken("type"));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileTypeDesc, profile?.SelectToken("type_description"));

            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileVersion, profile?.SelectToken("version"));
            wDoc.Parent_ID = (profileObject.SelectToken("parent_id"))?.ToString();
            int custom = 1;
            // Reads imProfileCustom1..30 from custom1..custom30, as the writer writes them.
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom1; propid <= WSProfileAttributeID.imProfileCustom30; propid++)
            {
                wDoc.SetAttributeByID(propid, profile?.SelectToken(string.Format("custom{0}", custom++)));
            }
            // The counter restarts at 1 for the description keys, which follow the same 1–12 then
            // 29–30 numbering that the writer uses.
            custom = 1;
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom1Description; propid <= WSProfileAttributeID.imProfileCustom30Description; propid++)
            {
                wDoc.SetAttributeByID(propid, profile?.SelectToken(string.Format("custom{0}_description", custom++)));
                // Mirrors the writer: imProfileCustom29Description and imProfileCustom30Description
                // come from custom29_description and custom30_description.
                if (custom == 13) custom = 29;
            }

            // Legal hold comes from "custom31", the key the writer uses.
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileLegalHold, profile?.SelectToken(string.Format("custom{0}", 31)));

            wDoc.workspace_id = (profileObject.SelectToken("workspace_id"))?.ToString();
            wDoc.workspace_name = (profileObject.SelectToken("workspace_name"))?.ToString();
            wDoc.Hash = (profileObject.SelectToken("hash"))?.ToString();

            // Inline ACLs are read until the first non-object element. Entries with an empty or
            // "remove" level are dropped. A later entry with the same id replaces the earlier one.
            var jsonACLs = profileObject.SelectToken("documentSecurity");
            if (jsonACLs != null && jsonACLs.Type == JTokenType.Array)
            {
                IWACLs acls = new WACLs();
                foreach (JToken acl in jsonACLs.Children())
                {
                    if (acl.Type != JTokenType.Object) break;
                    WACL a = acl.ToObject<WACL>();
                    if (a != null && !string.IsNullOrEmpty(a.access_level) && string.Compare(a.access_level, "remove", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        if (acls.ItemById(a.id) != null) acls.RemoveById(a.id);
                        acls.Add(a);
                    }
                }
                wDoc.documentSecurity = acls;
            }

            // native type
            if ((node = profileObject.SelectToken("typeIndex")) != null)
            {
                int nativetype = (int)Convert.ChangeType(node, typeof(int));
                wDoc.NativeTypeIndex = nativetype;
                wDoc.NativeType = (profileObject.SelectToken("type")).ToString();
            }

            // Only the three document wstype values are mapped (ignoring case). Other values leave
            // WSType as WDocument sets it.
            if ((node = profileObject?.SelectToken("wstype")) != null)
            {
                if (string.Compare(node.ToString(), TYPE_DOCUMENT, StringComparison.OrdinalIgnoreCase) == 0)
                    wDoc.WSType = WSTypes.WSDocument;
                else if (string.Compare(node.ToString(), TYPE_EMAIL, StringComparison.OrdinalIgnoreCase) == 0)
                    wDoc.WSType = WSTypes.WSEmail;
                else if (string.Compare(node.ToString(), TYPE_DOCUMENT_SHORTCUT, StringComparison.OrdinalIgnoreCase) == 0)
                    wDoc.WSType = WSTypes.WSDocumentShortcut;
            }
            // Operation names are lower-cased, so look-ups must use lower-case keys. Values are
            // stored as their JSON text.
            if ((node = profileObject.SelectToken("operations")) != null)
            {
                IWOptionKeys operations = new WOptionKeys();
                foreach (JToken property in node.Children())
                {
                    if (!property.HasValues) continue;
                    var p = property as JProperty;
                    if (p != null && !string.IsNullOrEmpty(p.Name)) operations.Add(p.Name.ToLowerInvariant(), p.Value.ToString());
                }
                wDoc.Operations = operations;
            }
            return wDoc;
        }

        /// <summary>
        /// Returns null unless wstype is "workspace" (any case), so CreateWObjectFromJToken can try
        /// the next kind. Each field is copied into a new WWorkspace, and WSType is always set to
        /// WSWorkspace.
        /// </summary>
        public static IWWorkspace CreateWorkspaceObjectFromJToken(JToken obj, string url = null)
        {
            if (obj == null || !obj.HasValues || obj.SelectToken("wstype") == null) return null;
            if (string.Compare(obj.SelectToken("wstype").ToString(), TYPE_WORKSPACE, StringComparison.OrdinalIgnoreCase) != 0) return null;
            IWWorkspace ws = new WWorkspace();
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileActivityDate, obj["activity_date"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileAuthor, obj["author"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileClass, obj["class"]);
            if (obj.SelectToken("sub_class") != null) (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileSubClass, obj.SelectToken("sub_class"));
            if (obj.SelectToken("subclass") != null) (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileSubClass, obj.SelectToken("subclass"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileCreateDate, obj["create_date"]);

            // Reads custom1 to custom30 in enum order, which requires imProfileCustom1 to
            // imProfileCustom30 to be contiguous.
            int custom = 1;
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom1;
                propid <= WSProfileAttributeID.imProfileCustom30;
                propid++)
            {
                string custname = string.Format("custom{0}", custom++);
                (ws as WWorkspace).SetAttributeByID(propid, obj[custname]);
            }
            custom = 1;
            for (WSProfileAttributeID propid = WSProfileAttributeID.imProfileCustom1Description;
                propid <= WSProfileAttributeID.imProfileCustom30Description;
                propid++)
            {
                (ws as WWorkspace).SetAttributeByID(propid, obj[string.Format("custom{0}_description", custom++)]);
                // Keeps the same jump from 12 to 29 as the document writer and reader, so
                // workspace descriptions use matching keys.
                if (custom == 13) custom = 29;
            }
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, obj["author_description"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileOperatorDesc, obj["operator_description"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileClassDesc, obj["class_description"]);
            if (obj["sub_class_description"] != null) (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileSubClassDesc, obj["sub_class_description"]);
            if (obj["subclass_description"] != null) (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileSubClassDesc, obj["subclass_description"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileTypeDesc, obj["type_description"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileDatabase, obj["database"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, obj["default_security"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileNumber, obj["document_number"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileEditDate, obj["edit_date"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileEditProfileDate, obj["edit_profile_date"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileHasAttachment, obj["has_attachment"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileIsExternalAsNormal, obj["is_external_as_normal"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileFileCreateDate, obj["file_create_date"]);
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileFileEditDate, obj["file_edit_date"]);
            (ws as WWorkspace).Has_SubFolders = obj.SelectToken("has_subfolders") != null && Convert.ToBoolean(obj.SelectToken("has_subfolders").ToString());
            (ws as WWorkspace).ID = (obj.SelectToken("id"))?.ToString();
            (ws as WWorkspace).InternalID = !string.IsNullOrEmpty(url) ? WServerUrlManager.GetInternalID(url, ws.ID) : null;
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileIsInUse, obj.SelectToken("is_in_use"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileInUseBy, obj.SelectToken("in_use_by"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileIndexable, obj.SelectToken("indexable"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileCheckedout, obj.SelectToken("is_checked_out"));
            (ws as WWorkspace).Is_Container_Saved_Search = obj.SelectToken("is_container_saved_search") != null && Convert.ToBoolean(obj.SelectToken("is_container_saved_search").ToString());
            (ws as WWorkspace).Is_Content_Saved_Search = obj.SelectToken("is_content_saved_search") != null && Convert.ToBoolean(obj.SelectToken("is_content_saved_search").ToString());
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileIsExternal, obj.SelectToken("is_external"));
            (ws as WWorkspace).Is_External_as_normal = obj.SelectToken("is_external_as_normal") != null && Convert.ToBoolean(obj.SelectToken("is_external_as_normal").ToString());
            (ws as WWorkspace).Is_Hidden = obj.SelectToken("is_hidden") != null && Convert.ToBoolean(obj.SelectToken("is_hidden").ToString());
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileHIPAA, obj["is_hipaa"]);
            (ws as WWorkspace).IWL = (obj.SelectToken("iwl"))?.ToString();
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileLastUser, obj.SelectToken("last_user"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileLocation, obj.SelectToken("location"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileDescription, obj.SelectToken("description"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileName, obj.SelectToken("name"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileOperator, obj.SelectToken("operator"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileRetainDays, obj.SelectToken("retain_days"));
            (ws as WWorkspace).Owner = (obj.SelectToken("owner"))?.ToString();
            (ws as WWorkspace).Owner_Description = (obj.SelectToken("author_description"))?.ToString();
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileSize, obj.SelectToken("size"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileSubType, obj.SelectToken("subtype"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileType, obj.SelectToken("type"));
            (ws as WWorkspace).SetAttributeByID(WSProfileAttributeID.imProfileVersion, obj.SelectToken("version"));
            (ws as WWorkspace).WSType = WSTypes.WSWorkspace;
            return ws;
        }

        /// <summary>
        /// Parses the text and delegates. Parse failures, and errors raised while building the
        /// workspace, are logged and give null.
        /// </summary>
        public static IWWorkspace CreateWorkspaceObjectFromJToken(string wsProfile, string url = null)
        {
            if (string.IsNullOrEmpty(wsProfile)) return null;
            try
            {
                return CreateWorkspaceObjectFromJToken(JObject.Parse(wsProfile), url);
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", wsProfile));
            }
            return null;
        }

        /// <summary>
        /// Requires wstype "workspace_shortcut" (any case). The shortcut's own fields are copied,
        /// and a "target" object supplies the target fields.
        /// </summary>
        public static IWWorkspaceShortcut CreateWorkspaceShortcutObjectFromJToken(JToken obj, string url = null)
        {
            if (obj == null || obj.SelectToken("wstype") == null) return null;
            if (string.Compare(obj.SelectToken("wstype").ToString(), TYPE_WORKSPACE_SHORTCUT,
                StringComparison.OrdinalIgnoreCase) != 0) return null;
            IWWorkspaceShortcut wsShortcut = new WWorkspaceShortcut();
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDatabase, obj.SelectToken("database"));
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, obj.SelectToken("default_security"));
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileCreateDate, obj.SelectToken("create_date"));
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileEditDate, obj["edit_date"]);
            var node = obj.SelectToken("has_subfolders");
            (wsShortcut as WWorkspaceShortcut).Has_SubFolders = node != null && Convert.ToBoolean(node.ToString());
            (wsShortcut as WWorkspaceShortcut).ID = (obj.SelectToken("id"))?.ToString();
            (wsShortcut as WWorkspaceShortcut).InternalID = !string.IsNullOrEmpty(url) ?
                WServerUrlManager.GetInternalID(url, (wsShortcut as WWorkspaceShortcut).ID) : null;
            node = obj.SelectToken("is_container_saved_search");
            (wsShortcut as WWorkspaceShortcut).Is_Container_Saved_Search = node != null && Convert.ToBoolean(node.ToString());
            node = obj.SelectToken("is_content_saved_search");
            (wsShortcut as WWorkspaceShortcut).Is_Content_Saved_Search = node != null && Convert.ToBoolean(node.ToString());
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileIsExternal, obj.SelectToken("is_external"));
            node = obj.SelectToken("is_external_as_normal");
            (wsShortcut as WWorkspaceShortcut).Is_External_as_normal = node != null && Convert.ToBoolean(node.ToString());
            node = obj.SelectToken("is_hidden");
            (wsShortcut as WWorkspaceShortcut).Is_Hidden = node != null && Convert.ToBoolean(node.ToString());
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileName, obj.SelectToken("name"));
            (wsShortcut as WWorkspaceShortcut).Owner = (obj.SelectToken("owner"))?.ToString();
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, obj.SelectToken("owner_description"));
            (wsShortcut as WWorkspaceShortcut).Parent_ID = obj.SelectToken("parent_id")?.ToString();
            var target = obj.SelectToken("target");
            if (target != null)
            {
                (wsShortcut as WWorkspaceShortcut).TargetDatabase = (target.SelectToken("database"))?.ToString();
                (wsShortcut as WWorkspaceShortcut).TargetID = (target.SelectToken("id"))?.ToString();
                (wsShortcut as WWorkspaceShortcut).TargetSubType = (target.SelectToken("subtype"))?.ToString();
                // The target is marked as a workspace only on an exact-case "workspace". Any other
                // value leaves TargetWStype unset.
                if (target.SelectToken("wstype") != null && target.SelectToken("wstype").ToString() == TYPE_WORKSPACE)
                    (wsShortcut as WWorkspaceShortcut).TargetWStype = WSTypes.WSWorkspace;
            }
            (wsShortcut as WWorkspaceShortcut).WSType = WSTypes.WSWorkspaceShortcut;
            (wsShortcut as WWorkspaceShortcut).IWL = (obj.SelectToken("iwl"))?.ToString();
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileLocation, obj.SelectToken("location"));
            (wsShortcut as WWorkspaceShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDescription, obj.SelectToken("description"));
            return wsShortcut;
        }

        /// <summary>
        /// Removes the profile, comment and context streams, then any sidecar files with the
        /// document's base name. For example, "Memo.docx" leads to deleting "Memo.prf", "Memo.mhc"
        /// and "Memo.ctx" in the same folder.
        /// </summary>
        public static void RemoveDocumentProfile(string filePath)
        {
            Log.TraceEnter();
            WADSManager.RemoveAlternateStream(filePath, ADS_NAME);
            WADSManager.RemoveAlternateStream(filePath, ADS_COMMENT_NAME);
            WADSManager.RemoveAlternateStream(filePath, ADS_CONTEXT_NAME);
            try
            {
                string dir = Path.GetDirectoryName(filePath);
                string name = Path.GetFileNameWithoutExtension(filePath);
                // prf ext filename or comment sidecar file, temporary fix.
                string localprf = Path.Combine(dir, (name + ".prf"));
                string localmhc = Path.Combine(dir, (name + ".mhc"));
                string localctx = Path.Combine(dir, (name + ".ctx"));
                // Delete errors are swallowed by the empty catch, so a locked sidecar file stays
                // without any report.
                if (FileUtil.FileExists(localprf) == FileUtil.FileExistResult.fileExisted) File.Delete(localprf);
                if (FileUtil.FileExists(localmhc) == FileUtil.FileExistResult.fileExisted) File.Delete(localmhc);
                if (FileUtil.FileExists(localctx) == FileUtil.FileExistResult.fileExisted) File.Delete(localctx);
            }
            catch
            {
            }
            Log.TraceExit();
        }

        /// <summary>
        /// Tries each container kind in turn: folder or document search folder, then folder
        /// shortcut, workspace, workspace shortcut and document shortcut. Each factory returns null
        /// for a wstype it does not own. Plain documents and emails get null here.
        /// </summary>
        public static IWObject CreateWObjectFromJToken(JToken obj, string url = null)
        {
            if (obj == null || obj.SelectToken("wstype") == null) return null;
            var folder = CreateFolderObjectFromJToken(obj, url);
            if(folder != null) return folder;
            var foldersc = CreateFolderShortcutObjectFromJToken(obj, url);
            if (foldersc != null) return foldersc;
            var workspace = CreateWorkspaceObjectFromJToken(obj, url);
            if (workspace != null) return workspace;
            var workspacesc = CreateWorkspaceShortcutObjectFromJToken(obj, url);
            if (workspacesc != null) return workspacesc;
            var docsc = CreateDocumentShortcutObjectFromJToken(obj, url);
            if (docsc != null) return docsc;
            return null;
        }

        /// <summary>
        /// Accepts "folder" or "documentSearchFolder" (any case). WSType is then set with
        /// exact-case checks, so a wstype of "Folder" passes the acceptance test but ends as
        /// WSType_NONE.
        /// </summary>
        public static IWFolder CreateFolderObjectFromJToken(JToken fldobj, string url = null)
        {
            if (fldobj == null || fldobj.SelectToken("wstype") == null) return null;
            if (string.Compare(fldobj.SelectToken("wstype").ToString(), TYPE_FOLDER, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(fldobj.SelectToken("wstype").ToString(), TYPE_DOCUMENT_SEARCH_FOLDER, StringComparison.OrdinalIgnoreCase) != 0) return null;
            IWFolder folder = new WFolder();
            
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileDatabase, fldobj.SelectToken("database"));
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, fldobj.SelectToken("default_security"));
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileEditDate, fldobj.SelectToken("edit_date"));
            (folder as WFolder).EffectiveRights = WSAccessRights.imRightsNone;
            // "effective_security" must be a WSAccessRights name. Unknown text makes Enum.Parse
            // throw to the caller.
            string right = fldobj.SelectToken("effective_security")?.ToString();
            if(!string.IsNullOrEmpty(right))
            {
                (folder as WFolder).EffectiveRights = (WSAccessRights)Enum.Parse(typeof(WSAccessRights), right);
            }
            (folder as WFolder).Folder_Type = fldobj.SelectToken("folder_type")?.ToString();
            (folder as WFolder).Has_SubFolders = fldobj.SelectToken("has_subfolders") != null && Convert.ToBoolean(fldobj.SelectToken("has_subfolders").ToString());
            (folder as WFolder).Has_Documents = fldobj.SelectToken("has_documents") != null && Convert.ToBoolean(fldobj.SelectToken("has_documents").ToString());
            (folder as WFolder).ID = (fldobj.SelectToken("id"))?.ToString();
            (folder as WFolder).InternalID = !string.IsNullOrEmpty(url) ? WServerUrlManager.GetInternalID(url, (folder as WFolder).ID) : null;
            (folder as WFolder).Is_Container_Saved_Search = fldobj.SelectToken("is_container_saved_search") != null && Convert.ToBoolean(fldobj.SelectToken("is_container_saved_search").ToString());
            (folder as WFolder).Is_Content_Saved_Search = fldobj.SelectToken("is_content_saved_search") != null && Convert.ToBoolean(fldobj.SelectToken("is_content_saved_search").ToString());
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileIsExternal, fldobj.SelectToken("is_external"));
            (folder as WFolder).Is_External_as_normal = fldobj.SelectToken("is_external_as_normal") != null && Convert.ToBoolean(fldobj.SelectToken("is_external_as_normal").ToString());
            (folder as WFolder).Is_Hidden = fldobj.SelectToken("is_hidden") != null && Convert.ToBoolean(fldobj.SelectToken("is_hidden").ToString());
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileDescription, fldobj.SelectToken("description"));
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileName, fldobj.SelectToken("name"));
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileAuthor, fldobj.SelectToken("author"));
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileAuthor, fldobj.SelectToken("owner"));

            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, fldobj.SelectToken("author_description"));
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, fldobj.SelectToken("owner_description"));

            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileClass, fldobj.SelectToken("class"));
            // Subclass values are applied only when present. The "subclass" and
            // "subclass_description" spellings are applied after the "sub_" ones.
            if (fldobj.SelectToken("sub_class") != null) (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileSubClass, fldobj.SelectToken("sub_class"));
            if (fldobj.SelectToken("sub_class_description") != null) (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileSubClassDesc, fldobj.SelectToken("sub_class_description"));
            if (fldobj.SelectToken("subclass") != null) (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileSubClass, fldobj.SelectToken("subclass"));
            if (fldobj.SelectToken("subclass_description") != null) (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileSubClassDesc, fldobj.SelectToken("subclass_description"));
            (folder as WFolder).Parent_ID = fldobj.SelectToken("parent_id")?.ToString();
            (folder as WFolder).SetAttributeByID(WSProfileAttributeID.imProfileSubType, fldobj.SelectToken("subtype"));
            (folder as WFolder).View_Type = (fldobj.SelectToken("view_type"))?.ToString();
            (folder as WFolder).Workspace_ID = (fldobj.SelectToken("workspace_id"))?.ToString();
            (folder as WFolder).Workspace_Name = (fldobj.SelectToken("workspace_name"))?.ToString();

            if (fldobj.SelectToken("wstype").ToString() == TYPE_FOLDER)
            {
                (folder as WFolder).WSType = WSTypes.WSFolder;
            }
            else if (fldobj["wstype"].ToString() == TYPE_DOCUMENT_SEARCH_FOLDER)
            {
                (folder as WFolder).WSType = WSTypes.WSDocSearchFolder;
            }
            else if (fldobj["wstype"].ToString() == TYPE_WORKSPACE)
            {
                (folder as WFolder).WSType = WSTypes.WSWorkspace;
            }
            else
            {
                (folder as WFolder).WSType = WSTypes.WSType_NONE;
            }

            return folder;
        }

        /// <summary>
        /// Accepts only "folder_shortcut" (any case), so the later branch that tests for "folder"
        /// never applies. Target fields come from an optional "target" object.
        /// </summary>
        public static IWFolderShortcut CreateFolderShortcutObjectFromJToken(JToken fldobj, string url = null)
        {
            if (fldobj == null || fldobj.SelectToken("wstype") == null) return null;
            if (string.Compare(fldobj.SelectToken("wstype").ToString(), TYPE_FOLDER_SHORTCUT, StringComparison.OrdinalIgnoreCase) != 0) return null;
            IWFolderShortcut folder = new WFolderShortcut();

            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDatabase, fldobj.SelectToken("database"));
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, fldobj.SelectToken("default_security"));
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileEditDate, fldobj.SelectToken("edit_date"));
            (folder as WFolderShortcut).Is_External_as_normal = fldobj.SelectToken("is_external_as_normal") != null && Convert.ToBoolean(fldobj.SelectToken("is_external_as_normal")?.ToString());
            (folder as WFolderShortcut).Folder_Type = fldobj.SelectToken("folder_type")?.ToString();
            (folder as WFolderShortcut).Has_SubFolders = fldobj.SelectToken("has_subfolders") != null && Convert.ToBoolean(fldobj.SelectToken("has_subfolders").ToString());
            (folder as WFolderShortcut).ID = (fldobj.SelectToken("id"))?.ToString();
            (folder as WFolderShortcut).InternalID = !string.IsNullOrEmpty(url) ? WServerUrlManager.GetInternalID(url, (folder as WFolderShortcut).ID) : null;
            (folder as WFolderShortcut).Is_Container_Saved_Search = fldobj.SelectToken("is_container_saved_search") != null && Convert.ToBoolean(fldobj.SelectToken("is_container_saved_search")?.ToString());
            (folder as WFolderShortcut).Is_Content_Saved_Search = fldobj.SelectToken("is_content_saved_search") != null && Convert.ToBoolean(fldobj.SelectToken("is_content_saved_search")?.ToString());
            (folder as WFolderShortcut).Is_Hidden = fldobj.SelectToken("is_hidden") != null && Convert.ToBoolean(fldobj.SelectToken("is_hidden")?.ToString());
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileName, fldobj.SelectToken("name"));
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDescription, fldobj.SelectToken("description"));
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileAuthor, fldobj.SelectToken("author"));
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileAuthor, fldobj.SelectToken("owner"));

            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, fldobj.SelectToken("author_description"));
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileAuthorDesc, fldobj.SelectToken("owner_description"));
            (folder as WFolderShortcut).Parent_ID = fldobj.SelectToken("parent_id")?.ToString();
            (folder as WFolderShortcut).SetAttributeByID(WSProfileAttributeID.imProfileSubType, fldobj.SelectToken("subtype"));
            (folder as WFolderShortcut).View_Type = (fldobj.SelectToken("view_type"))?.ToString();

            if (string.Compare(fldobj.SelectToken("wstype").ToString(), TYPE_FOLDER_SHORTCUT, StringComparison.OrdinalIgnoreCase) == 0)
            {
                (folder as WFolderShortcut).WSType = WSTypes.WSFolderShortcut;
            }
            else if (string.Compare(fldobj.SelectToken("wstype").ToString(), TYPE_FOLDER, StringComparison.OrdinalIgnoreCase) == 0)
            {
                (folder as WFolderShortcut).WSType = WSTypes.WSFolder;
            }

            JToken target = fldobj.SelectToken("target");
            if (target != null)
            {
                (folder as WFolderShortcut).TargetDatabase = (target.SelectToken("database"))?.ToString();
                (folder as WFolderShortcut).TargetFolder_Type = (target.SelectToken("folder_type"))?.ToString();
                (folder as WFolderShortcut).TargetID = (target.SelectToken("id"))?.ToString();
                (folder as WFolderShortcut).TargetSubType = (target.SelectToken("subtype"))?.ToString();
                string wstype = (target.SelectToken("wstype"))?.ToString();
                if (!string.IsNullOrEmpty(wstype))
                {
                    // Target kinds are matched with exact case. An unrecognised value leaves
                    // TargetWStype unset.
                    if (wstype == TYPE_FOLDER) (folder as WFolderShortcut).TargetWStype = WSTypes.WSFolder;
                    else if (wstype == TYPE_WORKSPACE) (folder as WFolderShortcut).TargetWStype = WSTypes.WSWorkspace;
                    else if (wstype == TYPE_DOCUMENT_SEARCH_FOLDER) (folder as WFolderShortcut).TargetWStype = WSTypes.WSDocSearchFolder;
                }
            }

            return folder;
        }

        /// <summary>
        /// Accepts only "document_shortcut" (any case). "shortcut_id" is preferred over "id" when
        /// present. InternalID is derived from the URL and the final ID.
        /// </summary>
        public static IWDocumentShortcut CreateDocumentShortcutObjectFromJToken(JToken docobj, string url = null)
        {
            if (docobj == null || docobj.SelectToken("wstype") == null) return null;
            if (string.Compare(docobj.SelectToken("wstype").ToString(), TYPE_DOCUMENT_SHORTCUT,
                StringComparison.OrdinalIgnoreCase) != 0) return null;
            
            IWDocumentShortcut wDocShortcut = new WDocumentShortcut();

            (wDocShortcut as WDocumentShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDatabase, docobj.SelectToken("database"));
            (wDocShortcut as WDocumentShortcut).SetAttributeByID(WSProfileAttributeID.imProfileNumber, docobj.SelectToken("document_number"));
            (wDocShortcut as WDocumentShortcut).ID = (docobj.SelectToken("id"))?.ToString();
            (wDocShortcut as WDocumentShortcut).ID = (docobj.SelectToken("shortcut_id"))?.ToString() ?? (wDocShortcut as WDocumentShortcut).ID;
            (wDocShortcut as WDocumentShortcut).IWL = (docobj?.SelectToken("iwl"))?.ToString();
            (wDocShortcut as WDocumentShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDescription, docobj?.SelectToken("name"));
            
            (wDocShortcut as WDocumentShortcut).SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, docobj.SelectToken("default_security"));
            (wDocShortcut as WDocumentShortcut).SetAttributeByID(WSProfileAttributeID.imProfileEditDate, docobj.SelectToken("edit_date"));
            (wDocShortcut as WDocumentShortcut).SetAttributeByID(WSProfileAttributeID.imProfileVersion, docobj.SelectToken("version"));

            (wDocShortcut as WDocumentShortcut).InternalID = !string.IsNullOrEmpty(url) ?
                WServerUrlManager.GetInternalID(url, (wDocShortcut as WDocumentShortcut).ID) : null;
            (wDocShortcut as WDocumentShortcut).WSType = WSTypes.WSDocumentShortcut;

            JToken target = docobj.SelectToken("target");
            if (target != null)
            {
                (wDocShortcut as WDocumentShortcut).TargetDatabase = (target.SelectToken("database"))?.ToString();
                (wDocShortcut as WDocumentShortcut).TargetDoc_Type = (target.SelectToken("doc_type"))?.ToString();
                (wDocShortcut as WDocumentShortcut).TargetDocument_Number = target.SelectToken("document_number") != null ? (long)Convert.ChangeType(target.SelectToken("document_number").ToString(), typeof(long)) : 0;
                (wDocShortcut as WDocumentShortcut).TargetID = (target.SelectToken("id"))?.ToString();
                (wDocShortcut as WDocumentShortcut).TargetName = (target.SelectToken("name"))?.ToString();
                (wDocShortcut as WDocumentShortcut).TargetType = (target.SelectToken("type"))?.ToString();
                string wstype = (target.SelectToken("wstype"))?.ToString();
                if (!string.IsNullOrEmpty(wstype) && wstype == TYPE_DOCUMENT) (wDocShortcut as WDocumentShortcut).TargetWSType = WSTypes.WSDocument;
            }

            return wDocShortcut;
        }

        /// <summary>
        /// a mirror method of RestoreDocumentProfile, but ONLY read and save profile from default ADS to an .daldatia Alternate Stream
        /// make a backup profile.
        /// </summary>
        public static void BackupDocumentProfile(string filePath)
        {
            // Copies the current profile stream and comment stream into the files named by
            // GetWritableAltStreamName, overwriting them. Streams that are empty or unreadable are
            // not backed up. Errors are published, not thrown.
            Log.TraceEnter();
            try
            {
                StringBuilder profile;
                IWDocument wDoc = ReadWDocumentProfile(filePath, out profile);
                profile = WADSManager.ReadAlternateStream(filePath, ADS_NAME);
                if (profile != null && profile.Length > 0)
                {
                    string backFile = WADSManager.GetWritableAltStreamName(filePath, ADS_NAME);
                    Log.Debug("backup ADS 'daldatia.prf' to " + backFile);
                    File.WriteAllText(backFile, profile.ToString());
                }

                StringBuilder commentProfile;
                ReadWDocumentComments(wDoc, filePath, out commentProfile);
                commentProfile = WADSManager.ReadAlternateStream(filePath, ADS_COMMENT_NAME);
                if (commentProfile != null && commentProfile.Length > 0)
                {
                    string backFile = WADSManager.GetWritableAltStreamName(filePath, ADS_COMMENT_NAME);
                    Log.Debug("backup ADS 'daldatia.mhc' to " + backFile);
                    File.WriteAllText(backFile, commentProfile.ToString());
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "BackupDocumentProfile");
            }
            Log.TraceExit();
        }

        /// <summary>
        /// write the document's profile and comment into the backup profiles of the file
        /// </summary>
        public static bool WriteBackupDocumentProfile(IWDocument wDoc, string filePath)
        {
            // Serializes the document straight into the backup profiles, so they match what
            // WriteDocumentProfile would put in the streams. Returns false for a null document, an
            // empty path or an exception.
            try
            {
                if (wDoc == null || string.IsNullOrEmpty(filePath)) return false;
                WADSManager.WriteBackupProfile(filePath, ADS_NAME, GetSealizedProfileFromDoc(wDoc), false);
                WADSManager.WriteBackupProfile(filePath, ADS_COMMENT_NAME, GetSealizedProfileFromDoc(wDoc, true), false);
                return true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "BackupDocumentProfile");
            }
            return false;
        }

        /// <summary>
        /// Restores each stream from its backup file only when the stream is missing. replaced
        /// stays true when the stream already exists; otherwise it is the negation of
        /// WriteAlternateStream's result. The backup is deleted only when deleteBackup is set and
        /// replaced is true.
        /// </summary>
        public static void RestoreDocumentProfile(string filePath, bool deleteBackup)
        {
            // restore profile ADS
            try
            {
                string backFile = WADSManager.GetWritableAltStreamName(filePath, ADS_NAME);
                if (FileUtil.FileExists(backFile) == FileUtil.FileExistResult.fileExisted)
                {
                    bool replaced = true;
                    if (!WADSManager.DefaultAlternateStreamExists(filePath, ADS_NAME))
                    {
                        replaced = !WADSManager.WriteAlternateStream(filePath, ADS_NAME, File.ReadAllText(backFile), true);
                    }
                    if (deleteBackup && replaced) File.Delete(backFile);
                }

                backFile = WADSManager.GetWritableAltStreamName(filePath, ADS_COMMENT_NAME);
                if (FileUtil.FileExists(backFile) == FileUtil.FileExistResult.fileExisted)
                {
                    bool replaced = true;
                    if (!WADSManager.DefaultAlternateStreamExists(filePath, ADS_COMMENT_NAME))
                    {
                        replaced = !WADSManager.WriteAlternateStream(filePath, ADS_COMMENT_NAME, File.ReadAllText(backFile), true);
                    }
                    if (deleteBackup && replaced) File.Delete(backFile);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "RestoreDocumentProfile");
            }
        }

        /// <summary>
        /// Stores the context's ToString text in the context stream, and only when the file exists.
        /// A null document or context raises an exception, which is published.
        /// </summary>
        public static void WriteDocumentInteropContext(IWDocument wdoc, IWDocumentInteropContext ctx)
        {
            try
            {
                if (FileUtil.FileExists(wdoc.FilePath) == FileUtil.FileExistResult.fileExisted)
                    WADSManager.WriteAlternateStream(wdoc.FilePath, ADS_CONTEXT_NAME, ctx.ToString());
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "WriteDocumentOpenContext");
            }
        }

        /// <summary>
        /// read the interop context stored with the document's file
        /// </summary>
        public static IWDocumentInteropContext GetDocumentInteropContext(IWDocument wdoc, bool deleteAfterGet = false)
        {
            // Returns null unless the file exists and is in Recent. The backup context is
            // preferred over the context stream. deleteAfterGet removes the stream but leaves the
            // backup.
            IWDocumentInteropContext ctx = null;
            try
            {
                if (FileUtil.FileExists(wdoc.FilePath) == FileUtil.FileExistResult.fileExisted && WDocumentManager.IsDocumentInRecent(null, wdoc.FilePath))
                {
                    StringBuilder sb = WADSManager.ReadBackupProfile(wdoc.FilePath, ADS_CONTEXT_NAME);
                    if (sb != null && sb.Length > 0)
                    {
                        ctx = WDocumentInteropContext.FromJson(sb.ToString());
                    }
                    if (ctx == null)
                    {
                        sb = WADSManager.ReadAlternateStream(wdoc.FilePath, ADS_CONTEXT_NAME);
                        ctx = WDocumentInteropContext.FromJson(sb.ToString());
                    }
                    if (deleteAfterGet) WADSManager.RemoveAlternateStream(wdoc.FilePath, ADS_CONTEXT_NAME);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "GetDocumentOpenContext");
            }

            return ctx;
        }

        /// <summary>
        /// Needs a document with a file path. When ctx is not supplied it is read from the file.
        /// The context stream is removed only when the context marks a requested profile, and true
        /// is returned in that case.
        /// </summary>
        public static bool RemoveRequestProfileCtx(IWDocument wDoc, IWDocumentInteropContext ctx)
        {
            if (wDoc == null || string.IsNullOrEmpty(wDoc.FilePath)) return false;
            if (ctx == null)
            {
                ctx = GetDocumentInteropContext(wDoc);
            }

            if (ctx != null && ctx.RequestedProfile)
            {
                WADSManager.RemoveAlternateStream(wDoc.FilePath, ADS_CONTEXT_NAME);
                return true;
            }

            return false;
        }

        /// <summary>
        /// If a doc's is checked out, or the profile is not consistent with the server's, re-write it.
        /// </summary>
        public static bool ReplaceLocalProfileIfMissing(IWDocument wServerDoc, IWOptions wOptions = null)
        {
            // Rewrites the file's profile from the server's copy when the local profile is missing
            // or differs in checked-out state, checkout path or file modify time. Returns true
            // when a rewrite was started.
            Log.TraceEnter();
            bool bRet = false;
            if (wServerDoc == null)
            {
                Log.TraceExit();
                return bRet;
            }
            if (string.IsNullOrEmpty(wServerDoc.FilePath))
            {
                // The file path is resolved in order: the existing FilePath, then checkout_path,
                // then the path WDocumentManager computes from the options. Whichever is used is
                // stored on wServerDoc.
                wServerDoc.FilePath = wServerDoc.checkout_path;
            }
            if (string.IsNullOrEmpty(wServerDoc.FilePath))
            {
                wServerDoc.FilePath = WDocumentManager.GetDocumentFullPath(wServerDoc, wOptions, false, true);
            }

            if (FileUtil.FileExists(wServerDoc.FilePath) == FileUtil.FileExistResult.fileExisted)
            {
                // A file outside Recent also reads as null here, so it is treated as missing and
                // rewritten.
                IWDocument wDoc = GetWDocumentFromPath(wServerDoc.FilePath);
                if ((wDoc == null))
                {
                    Log.Warn("Update " + wServerDoc.FilePath + "'s Prf due to it was missing. ");
                    WriteDocumentProfile(wServerDoc, wServerDoc.FilePath);
                    Log.TraceExit();
                    bRet = true;
                }
                else if (wServerDoc.IsCheckedOut != wDoc.IsCheckedOut ||
                    string.Compare(wServerDoc.checkout_path, wDoc.checkout_path, StringComparison.OrdinalIgnoreCase) != 0 ||
                    MiscUtility.IsSameTime(wServerDoc.FileModifyDate, wDoc.FileModifyDate) != 0)
                {
                    // IsSameTime returning non-zero counts as a difference in modify time. Any one
                    // of the three differences triggers the rewrite.
                    Log.Warn(string.Format("Update {0}'s Prf due to its profile was out of sync: local: {1}, {2} vs. server: checkedout={3} and {4}.",
                        wServerDoc.FilePath, wDoc.IsCheckedOut, wDoc.FileModifyDate, wServerDoc.IsCheckedOut, wServerDoc.FileModifyDate));
                    WriteDocumentProfile(wServerDoc, wServerDoc.FilePath);
                    Log.TraceExit();
                    bRet = true;
                }
            }

            Log.TraceExit();
            return bRet;
        }

        /// <summary>
        /// when operating offline, the node selected (included in WSelectedObjs) is a System.IO.File object.
        /// we replace it with an corresponding IWDocument find in local repository.
        /// </summary>
        public static void RepairOfflineDocumentSelections(IWObjects wSelectedObjs)
        {
            // Rebuilds the selection in place. Documents with well-formed online or offline IDs
            // are kept, and document IDs that are existing file paths are replaced by the profile
            // read from that file. Non-document items, and documents matching neither case, are
            // dropped.
            if (wSelectedObjs == null || wSelectedObjs.Count == 0) return;
            IWObjects tmp = new WObjects();
            foreach (IWObject item in wSelectedObjs)
            {
                var doc = item as IWDocument;
                if (doc == null) continue;
                string id = doc.ID;
                if (WDocument.IsWellFormedIdString(id, WDocument.WDocumentIdKind.OnlineOrOffline))
                {
                    tmp.AddItem(item);
                    continue;
                }
                if (FileUtil.FileExists(id) == FileUtil.FileExistResult.fileExisted)
                {
                    // GetWDocumentFromPath returns null when the file is outside Recent or has no
                    // readable profile, and that null is added as is.
                    tmp.AddItem(GetWDocumentFromPath(id));
                }
            }
            // The caller's collection is cleared and refilled, not replaced, so existing
            // references see the repaired list.
            wSelectedObjs.Clear();
            wSelectedObjs.AppendWObjects(tmp);
        }
    }
}
