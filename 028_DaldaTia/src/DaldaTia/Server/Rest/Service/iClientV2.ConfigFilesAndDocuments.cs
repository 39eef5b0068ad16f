/*
 * Fetches configuration files and document data from the REST server for the partial iClientV2
 * client. Config file listings are synced into a staging folder along with a manifest of stale
 * files. Other methods list checked-out documents and libraries, read checkout info, operations,
 * path and the default email folder, and download or check out document content. Most methods
 * first check TokenExists, resolve a base URL through GetV2URL, send a request through
 * ExecuteHttpGetRequest or ExecuteHttpGetStreamRequest, then unwrap the JSON under
 * JSON_FIELD_LABEL_DATA. Results come back through out or ref parameters, with 0 for success and
 * -1 for failure, and most calls log the URL, elapsed milliseconds and m_strOpId on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using daldaTia.IWInterfaces;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Net.Sockets;
using System.Security.Authentication;
using daldaTia.iwObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
    {
        /// <summary>
        /// Downloads one config file from configFileURL into filepath by streaming a GET response.
        /// Returns 0 on success and -1 when there is no token, filepath is blank, no base URL
        /// resolves or the stream request fails. The strJson ref argument is neither read nor
        /// written here.
        /// </summary>
        public int GetConfigFile(string configFileURL, string filepath, string database, ref string strJson)
        {
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            
            // Both failures share one early exit, and the inner check only picks which reason goes
            // into the trace log.
            if (!TokenExists() || string.IsNullOrWhiteSpace(filepath))
            {
                if (!TokenExists())
                {
                    Log.TraceExit(string.Format("return : -1, reason : no connection, detail : can't get document {0}.", configFileURL));
                }
                else
                {
                    Log.TraceExit(string.Format("return : -1, reason : path for {0} is either null or empty.", configFileURL));
                }
                return -1;
            }
            // The parent folder is created first so the streamed download has a place to land;
            // Directory.GetParent works on the path string, so the folder need not exist yet.
            string parentDir = Directory.GetParent(filepath).FullName;
            if (!Directory.Exists(parentDir))
            {
                Directory.CreateDirectory(parentDir);
            }
            // Clearing attributes such as read-only on an existing file lets the download
            // overwrite it.
            if (File.Exists(filepath))
            {
                File.SetAttributes(filepath, FileAttributes.Normal);
            }
            // An empty database name falls back to m_strPreferredDatabase, which decides which
            // base URL GetV2URL returns.
            if (string.IsNullOrEmpty(database))
            {
                database = m_strPreferredDatabase;
            }

            // baseUrl only gates the call and appears in the exit log; the request below is built
            // from configFileURL alone, so configFileURL must already be absolute.
            // CreateConfigFileInfoFromToken keeps only entries whose uri is a well-formed absolute
            // URI.
            var baseUrl = GetV2URL(database);
            if (string.IsNullOrEmpty(baseUrl))
            {
                return -1;
            }

            var request = createHttpWebRequest(configFileURL);
            request.Method = "GET";

            // ExecuteHttpGetStreamRequest reports success as a bool, which is mapped here to 0 or
            // -1.
            int dlRet = ExecuteHttpGetStreamRequest(request, filepath) ? 0 : -1;

            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", baseUrl + configFileURL,
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));

            return dlRet;
        }

        /// <summary>
        /// Syncs the config files listed for fieldName. Each file whose server time differs from
        /// the target copy is downloaded into stagingFilePath, and every other file found in the
        /// target folders becomes a delete entry in a manifest saved with stagingFilePath. Nothing
        /// is written to the target folders here. Returns -1 only for a missing token or a blank
        /// staging or default folder path; after those checks it returns 0, even when the listing
        /// yields nothing or a download fails.
        /// </summary>
        public int GetConfigFieldFiles(
            string fieldName, string defaultConfigurationFolderPath, Dictionary<string, string> specificConfigurationFolderPaths, string stagingFilePath, string database)
        {
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;

            if (!TokenExists())
            {
                Log.TraceExit(string.Format("return : -1, reason : no connection, detail : can't get files for field {0} to place at path {1}.", fieldName, stagingFilePath));
                return -1;
            }
            if (string.IsNullOrWhiteSpace(stagingFilePath))
            {
                Log.TraceExit(string.Format("return : -1, reason : path {0} is either null or empty.", stagingFilePath));
                return -1;
            }
            if (string.IsNullOrWhiteSpace(defaultConfigurationFolderPath))
            {
                Log.TraceExit(string.Format("return : -1, reason : path {0} is either null or empty.", defaultConfigurationFolderPath));
                return -1;
            }

            IWConfigFileInfos configFiles = null;
            string strJson = string.Empty;

            // The listing call's return code is not checked. A null configFiles skips both the
            // download and the manifest steps, so no manifest is saved in that case.
            GetConfigFilesInfo(fieldName, database, out configFiles, ref strJson);

            if (configFiles != null)
            {
                // create a complete path list to examine and delete for all detected folders
                var knownFilePathSet = new HashSet<string> { "typeMapping.config" };

                foreach (IWConfigFileInfo configFile in configFiles)
                {
                    string configFileStrJson = string.Empty;
                    // The name is rebuilt from filename and extension; for example, filename "app"
                    // and extension "config" give "app.config". That same string is the lookup key
                    // into specificConfigurationFolderPaths.
                    var specificConfigFilePath = configFile.filename + "." + configFile.extension;
                    // A name from the response that carries directory parts or invalid characters
                    // is logged and skipped, so neither the staging path nor the target path can
                    // point outside its folder.
                    if (!IsPlainFileName(specificConfigFilePath))
                    {
                        Log.Error(string.Format("invalid config file name {0} in response, ignored", specificConfigFilePath));
                        continue;
                    }
                    var stagingConfigFilePath = Path.Combine(stagingFilePath, specificConfigFilePath);
                    // A folder mapped to this exact file name wins, otherwise the default folder
                    // is used. The lookup follows whatever key comparer the caller's dictionary
                    // was built with.
                    var targetFolderPath = specificConfigurationFolderPaths != null && specificConfigurationFolderPaths.TryGetValue(specificConfigFilePath, out var tempPath) ? tempPath : defaultConfigurationFolderPath;

                    var targetConfigFilePath = Path.Combine(targetFolderPath, specificConfigFilePath);
                    // Every expected target path is recorded here so the cleanup pass below leaves
                    // it alone; the set also holds the bare name "typeMapping.config", which that
                    // pass matches by file name in every folder.
                    knownFilePathSet.Add(targetConfigFilePath);
                    // For a target file that does not exist, File.GetLastWriteTimeUtc returns a
                    // fixed placeholder time rather than throwing. That value differs from any
                    // real server time, so a missing target is downloaded.
                    var targetConfigFileWriteTimeUtc = File.GetLastWriteTimeUtc(targetConfigFilePath);

                    // last_modified is relabeled as UTC without conversion, and the comparison is
                    // exact. Any difference in either direction triggers a download, not only a
                    // newer server copy.
                    var configFileWriteTimeUtc = DateTime.SpecifyKind(configFile.last_modified, DateTimeKind.Utc);
                    if (configFileWriteTimeUtc != targetConfigFileWriteTimeUtc)
                    {
                        // On success the staging copy is stamped with the server time. On failure
                        // any partial staging file is deleted, so no half-written file is left
                        // behind.
                        if (GetConfigFile(configFile.uri, stagingConfigFilePath, database, ref configFileStrJson) == 0)
                        {
                            File.SetLastWriteTimeUtc(stagingConfigFilePath, configFileWriteTimeUtc);
                        }
                        else
                        {
                            FileUtil.DeleteFile(stagingConfigFilePath);
                        }
                    }                    
                }

                var manifest = new WConfigurationManifest();
                // pathHashes holds the default folder plus every distinct mapped folder, so each
                // folder is scanned once even when several files map to it.
                var pathHashes = new HashSet<string> { defaultConfigurationFolderPath };
                if (specificConfigurationFolderPaths?.Values != null)
                {
                    foreach (var path in specificConfigurationFolderPaths.Values)
                    {
                        pathHashes.Add(path);
                    }
                }
                // Folders that do not exist are skipped without error.
                foreach (var folderPath in pathHashes)
                {
                    if (Directory.Exists(folderPath))
                    {
                        var allPaths = Directory.GetFiles(folderPath);
                        foreach (var path in allPaths)
                        {
                            // A file is kept when its full path was recorded as an expected target
                            // or its bare name is in the set. The bare-name check is what spares
                            // "typeMapping.config" in every scanned folder. The set uses the
                            // default case-sensitive string comparer.
                            if (!knownFilePathSet.Contains(path) && !knownFilePathSet.Contains(Path.GetFileName(path)))
                            {
                                // Files are not deleted here; they are only listed in the
                                // manifest.
                                manifest.AddEntry(WConfigurationManifestEntryTypes.cmetDelete, path);
                            }
                        }
                    }
                }

                // The manifest is saved even if the loops above added no entries.
                manifest.SaveConfigurationManifest(stagingFilePath);
            }

            Log.TraceExit();

            return 0;                        
        }
        /// <summary>
        /// Accepts a name only if it is non-blank, has no invalid file-name characters, is not made
        /// of dots alone, and equals its own Path.GetFileName. For example, "a.config" passes,
        /// while "..", "." and "sub\a.config" fail.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.Trim('.').Length > 0
                && string.Equals(Path.GetFileName(name), name, StringComparison.Ordinal);
        }

        /// <summary>
        /// Builds a WConfigFileInfo from one JSON entry. Returns null for a null or empty token,
        /// and logs and returns null when filename, extension or an absolute uri is missing.
        /// </summary>
        private IWConfigFileInfo CreateConfigFileInfoFromToken(JToken tok)
        {
            if (tok == null || !tok.HasValues)
            {
                return null;
            }

            var cfi = new WConfigFileInfo();
            cfi.content = tok.SelectToken("content")?.ToString();
            // RemoveDupExtension runs before the checks below; for example, "app.config.config"
            // becomes "app.config".
            cfi.filename = RemoveDupExtension(tok.SelectToken("filename")?.ToString());
            cfi.type = tok.SelectToken("type")?.ToString();
            cfi.uri = tok.SelectToken("uri")?.ToString();
            cfi.extension = tok.SelectToken("extension")?.ToString();
            if (tok.SelectToken("lastupdated") != null)
            {
                // lastupdated is parsed with Convert.ToDateTime under the current culture, and a
                // string it cannot parse throws a FormatException instead of leading to a null
                // return.
                cfi.last_modified = Convert.ToDateTime(tok.SelectToken("lastupdated").ToString());
            }
            else
            {
                // A missing timestamp becomes DateTime.MinValue, which GetConfigFieldFiles then
                // compares against the local file's write time.
                cfi.last_modified = DateTime.MinValue;
            }

            if (string.IsNullOrWhiteSpace(cfi.filename))
            {
                Log.Error("missing filename field in response, ignored");
                return null;
            }

            if (string.IsNullOrWhiteSpace(cfi.extension))
            {
                Log.Error("missing extension field in response, ignored");
                return null;
            }

            // Uri.IsWellFormedUriString returns false for null, so this check also covers a
            // missing uri field.
            if (!Uri.IsWellFormedUriString(cfi.uri, UriKind.Absolute))
            {
                Log.Error("missing uri field in response, ignored");
                return null;
            }

            // A filename that still ends with its extension has it stripped once, ignoring case.
            // For example, filename "app.config" with extension "config" becomes "app", so
            // GetConfigFieldFiles rebuilds "app.config" rather than "app.config.config".
            if (cfi.filename.EndsWith("." + cfi.extension, StringComparison.InvariantCultureIgnoreCase))
            {
                cfi.filename = Path.GetFileNameWithoutExtension(cfi.filename);
            }

            return cfi;
        }

        /// <summary>
        /// Drops a repeated trailing extension when it is one of the listed types. For example,
        /// "Settings.XML.xml" gives "Settings.XML", while "a.txt.txt" and "a.config" come back
        /// unchanged. Comparisons use lowercased copies, but the returned string keeps the caller's
        /// casing.
        /// </summary>
        protected string RemoveDupExtension(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return fileName;
            }

            // ext includes its leading dot, so the check below needs the remaining name to end
            // with the dot as well. "a.config.config" matches, but "aconfig.config" does not.
            var ext = Path.GetExtension(fileName).ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(ext))
            {
                return fileName;
            }

            var actualFileName = Path.GetFileNameWithoutExtension(fileName).ToLowerInvariant();
            if (!actualFileName.EndsWith(ext))
            {
                return fileName;
            }

            var dupExts = new string[] { ".xml", ".config", ".ini", ".json", ".oft" };
            if (Array.IndexOf(dupExts, ext) == -1)
            {
                return fileName;
            }

            // Cutting ext.Length characters from the original string works because the lowercased
            // extension has the same length as the original for these ASCII extensions.
            return fileName.Substring(0, fileName.Length - ext.Length);
        }

        /// <summary>
        /// Get documents which have been checkout out by user from the user's all workspace
        /// </summary>
        /// <param name="limit">the maximum count of documents</param>
        /// <param name="bTotal">Request the total count of documents</param>
        /// <param name="fileTypes">A list of file types used to filter the documents</param>
        /// <param name="docs">A WObjects object containing the documents meet the condition</param>
        /// <param name="iTotalCount">the actual count of documents, when WObjects is null, it's 0</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result : 0 ok.  -1: some error</returns>
        public int GetAllCheckoutDocuments(long limit, bool bTotal, List<string> fileTypes,
            out IWObjects docs, out int iTotalCount, ref string strjson)
        {
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            
            // The out values are set before any check, so even a -1 return leaves docs null and
            // the count 0.
            docs = null;
            iTotalCount = 0;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            // A zero or negative limit falls back to MAX_LIMIT.
            if (limit <= 0)
            {
                limit = MAX_LIMIT;//default 
            }

            // bNeedAmpSign starts true and is passed by ref through each AddQueryStringItem
            // helper, which append the parameters in the order limit, total and type.
            var queryStringParam = string.Empty;
            bool bNeedAmpSign = true;
            AddQueryStringItemLong(ref queryStringParam, ref bNeedAmpSign, "limit", limit);
            AddQueryStringItemBool(ref queryStringParam, ref bNeedAmpSign, "total", bTotal);
            AddQueryStringItem(ref queryStringParam, ref bNeedAmpSign, "type", fileTypes);
            var requestUrl = CustomerRestEndPoint + REST_DOCUMENTS_MY_CHECKOUT + queryStringParam;
            var jResponseObjects = ExecuteHttpGetRequest(requestUrl, ref strjson);
            docs = Convert2IWObjects(jResponseObjects);
            // With bTotal set, the count comes from the response's total_count field. Otherwise it
            // is the number of converted items, or 0 when none were converted.
            if (bTotal && jResponseObjects != null)
            {
                iTotalCount = jResponseObjects.Value<int>("total_count");
            }
            else
            {
                iTotalCount = docs?.Count ?? 0;
            }

            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", requestUrl,
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));

            // Success is judged by the last error code and HTTP status recorded during the
            // request, after docs and the count are filled. A -1 return can therefore still come
            // with partial output.
            if (LastErrorCode != 0 || LastHttpStatusCode != (int)HttpStatusCode.OK)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// convert json object to IWObjects
        /// </summary>
        /// <param name="jObj">response from server</param>
        /// <returns>IWObjects</returns>
        private IWObjects Convert2IWObjects(JObject jObj)
        {
            Log.TraceEnter();
            WObjects iwObjects = null;
            JToken jToken = null;
            // An empty or null response leaves jToken null, so the method returns null rather than
            // an empty collection.
            if ((jObj != null) && jObj.HasValues)
            {
                jToken = jObj[JSON_FIELD_LABEL_DATA];//[]
            }

            if ((jToken != null) && jToken.HasValues)
            {
                iwObjects = new WObjects();
                // The data field may be an array of items or an object whose results member holds
                // them; both shapes are walked the same way once jToken is switched.
                var results = jToken.SelectToken("results");
                if (results != null)
                {
                    jToken = results;
                }
                foreach (JToken tok in jToken.Children())
                {
                    // Each item's wstype picks the factory. Documents are parsed from their JSON
                    // text, emails go through CreateEmailObjectFromJToken, and anything else
                    // becomes a generic object. All three get m_strBaseUrl where the factory takes
                    // it.
                    if (tok["wstype"].ToString() == "document")
                    {
                        iwObjects.AddItem(WDocProfileManager.CreateDocumentObjectFromJToken(tok.ToString(), m_strBaseUrl));
                    }
                    else if (tok["wstype"].ToString() == "email")
                    {
                        iwObjects.AddItem(CreateEmailObjectFromJToken(tok));
                    }
                    else
                    {
                        iwObjects.AddItem(WDocProfileManager.CreateWObjectFromJToken(tok, m_strBaseUrl));
                    }                    
                }
            }
            Log.TraceExit();
            return iwObjects;
        }
        /// <summary>
        /// get database ids, either document or email database
        /// </summary>
        /// <param name="dbs">database id array</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result : 0 - ok.  -1: some error</returns>
        public int GetDatabases(out System.Collections.ArrayList dbs, out string strjson)
        {
            strjson = string.Empty;
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            
            // dbs is created before the token check, so callers always receive a list, and it is
            // empty on a -1 return.
            dbs = new System.Collections.ArrayList();
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            var jResponseObjects = ExecuteHttpGetRequest(CustomerRestEndPoint + REST_LIBRARIES, ref strjson);
            // A response with no content falls back to the single preferred database and still
            // returns 0. A response whose data field is empty leaves dbs empty instead, because
            // this else belongs to the outer check.
            if ((jResponseObjects != null) && jResponseObjects.HasValues)
            {
                var jToken = jResponseObjects[JSON_FIELD_LABEL_DATA];//[]
                if ((jToken != null) && jToken.HasValues)
                {
                    foreach (JToken tok in jToken.Children())//json array
                    {
                        // Each array element is mapped to WDatabase, and only its ID is kept.
                        // Entries that fail to map to an object are skipped.
                        var db = tok.ToObject<WDatabase>();
                        if (db != null)
                        {
                            dbs.Add(db.ID);
                        }
                    }
                }
            }
            //just use the preferred database in the config file
            else
            {
                dbs.Add(m_strPreferredDatabase);
            }
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", CustomerRestEndPoint + REST_LIBRARIES,
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));

            // Once the token check passes, 0 is returned whatever the request outcome was.
            return 0;
        }

        /// <summary>
        /// get database ids, either document or email database, and if they are "FAR"
        /// </summary>
        /// <param name="dbs">document database ids with far and near</param>
        /// <param name="farDbs">document database id with far only</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result :0 - ok.  -1: some error</returns>
        public int GetDatabasesWithRegion(out System.Collections.ArrayList dbs, out System.Collections.ArrayList farDbs, out string strjson)
        {
            strjson = string.Empty;
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            // Both lists are created before the token check, so callers get empty lists on a -1
            // return.
            dbs = new System.Collections.ArrayList();
            farDbs = new System.Collections.ArrayList();

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            var jResponseObjects = ExecuteHttpGetRequest(CustomerRestEndPoint + REST_LIBRARIES, ref strjson);
            if ((jResponseObjects != null) && jResponseObjects.HasValues)
            {
                var jToken = jResponseObjects[JSON_FIELD_LABEL_DATA];//[]
                if ((jToken != null) && jToken.HasValues)
                {
                    foreach (JToken tok in jToken.Children())//array
                    {
                        var db = tok.ToObject<WDatabase>();
                        if (db != null)
                        {
                            dbs.Add(db.ID);
                            // Every database goes into dbs, but only document databases whose raw
                            // region field equals "far" (ignoring case) also go into farDbs.
                            // Region is read from the JSON token, not from WDatabase.
                            if (db.Type == IEnumDBType.enumDocumnetDB)
                            {
                                if (String.Compare((tok["region"])?.ToString(), "far", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    farDbs.Add(db.ID);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // As in GetDatabases, a response with no content falls back to the preferred
                // database alone, and farDbs stays empty.
                dbs.Add(m_strPreferredDatabase);
            }
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", CustomerRestEndPoint + REST_LIBRARIES,
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// Get document's checkout info
        /// </summary>
        /// <param name="idObj">IWObject</param>
        /// <param name="checkoutInfo">check out info</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result : 0 ok.  -1: some error</returns>
        public int GetDocumentCheckoutInfo(IWObject idObj, out IWCheckoutInfo checkoutInfo, ref string strjson)
        {
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            checkoutInfo = null;
            // A null object or empty ID fails before the token check and before any logging of a
            // request.
            if ((idObj == null) || string.IsNullOrEmpty(idObj.ID))
            {
                Log.TraceExit("return : -1, reason: no id.");
                return -1;
            }

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            var baseUrl = GetV2URL(idObj);
            if (string.IsNullOrEmpty(baseUrl))
            {
                return -1;
            }

            var jResponseObjects = ExecuteHttpGetRequest(baseUrl + string.Format(REST_DOCUMENT_CHECKOUTINFO, idObj.ID), ref strjson);
            if ((jResponseObjects != null) && jResponseObjects.HasValues)
            {
                var jToken = jResponseObjects[JSON_FIELD_LABEL_DATA];//[]
                if ((jToken != null) && jToken.HasValues)
                {
                    // The id is copied from idObj, so the returned info names the requested
                    // document whatever the payload held.
                    checkoutInfo = jToken.ToObject<WCheckoutInfo>();
                    checkoutInfo.id = idObj.ID;
                }
            }
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", baseUrl + string.Format(REST_DOCUMENT_CHECKOUTINFO, idObj.ID),
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));
            // Success depends on m_iLastHttpReturnCode alone. An OK reply with an empty data field
            // returns 0 with checkoutInfo still null.
            if (m_iLastHttpReturnCode != (int)HttpStatusCode.OK)//http.statuscode
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// get document content so that it can be viewed in DaldaTia Work simulation after the function invoked.
        /// </summary>
        /// <param name="wDoc">IWDocument</param>
        /// <returns>http invoke return result : 0 ok.  -1: some error</returns>
        public int GetDocumentFile(IWDocument wDoc, string filePath = "", bool updateFilePath = false, IWDocumentHistoryType enumHistType = IWDocumentHistoryType.dhtViewed)
        {
            if (wDoc == null)
            {
                return -1;
            }

            Log.TraceEnter();
            var startTime = DateTime.Now;

            // The notification args carry the destination path: a mail document uses its
            // MailFilePath, otherwise a non-empty filePath argument is used. A plugin handling
            // BeforeFileDownloaded can still change args.FilePath before it is read below.
            var args = new WFileTransferNotificationArgs()
            {
                DocumentProfile = WDocumentProfile.Parse(wDoc),
                ServerName = wDoc.Server?.Display_name
            };
            var mailDoc = wDoc as WMailDocument;
            if (mailDoc != null)
            {
                args.FilePath = mailDoc.MailFilePath;
            }
            else if (!string.IsNullOrEmpty(filePath))
            {
                args.FilePath = filePath;
            }
            WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.BeforeFileDownloaded, args);

            // When the destination folder ends in work\recent, only a warning is logged and the
            // download still goes ahead. args.FilePath must be set by this point for
            // Path.GetDirectoryName to return a folder.
            if (Path.GetDirectoryName(args.FilePath).EndsWith(@"work\recent", StringComparison.OrdinalIgnoreCase))
            {
                Log.Warn(string.Format("!!! download document to the root of work recent, doc id: {0}, workspace id: {1}, workspace name: {2}", wDoc.ID, wDoc.workspace_id, wDoc.workspace_name));
            }

            // The content goes to a temporary file first, so a failed or size-mismatched download
            // never overwrites the destination.
            string tempPath = FileUtil.GetTempFileName();
            var retCode = GetDocumentFile(wDoc, tempPath, enumHistType);
            // Besides the overload's return code, LastErrorCode must be 0 and LastHttpStatusCode
            // must be 0 or 200 before the file is checked and copied.
            if (retCode == 0 && LastErrorCode == 0 && (LastHttpStatusCode == 0 || LastHttpStatusCode == (int)HttpStatusCode.OK))
            {
                if (FileUtil.FileExists(tempPath) == FileUtil.FileExistResult.fileExisted)
                {
                    var localFileSize = FileUtil.FileSize(tempPath);
                    // Sizes are compared only when both are positive. For example, a profile size
                    // of 1024 with a 1000-byte file deletes the temp file and returns -1, while a
                    // 0 size on either side skips the check.
                    if (localFileSize != wDoc.Size && localFileSize > 0 && wDoc.Size > 0)//If the size in the profile is 0, the actual file size also would be 0 on V2 Backend.
                    {
                        Log.Error(string.Format("{0}'s actual size at {1} is {2} byte, it does not match the size ({3}) in its profile!", wDoc.ID, tempPath, localFileSize, wDoc.Size));
                        FileUtil.DeleteFile(tempPath);
                        return -1;
                    }
                    // The copy overwrites any existing file at the destination.
                    FileUtil.FileCopy(tempPath, args.FilePath, true);
                    if (updateFilePath)
                    {
                        // This sets the path the file was actually copied to, including a
                        // destination chosen by a plugin or the mail path.
                        wDoc.FilePath = args.FilePath;
                    }

                    var afterDownloadArgs = new WFileTransferNotificationArgs()
                    {
                        DocumentProfile = WDocumentProfile.Parse(wDoc),
                        ServerName = WServerMgr.Instance.GetServer(wDoc)?.Display_name,
                        FilePath = wDoc.FilePath
                    };
                    // The after-download notification resolves the server through WServerMgr and
                    // reports wDoc.FilePath. Without updateFilePath, that path can differ from
                    // where the file was copied.
                    WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.AfterFileDownloaded, afterDownloadArgs);
                }
            }
            // The temp file is removed after the copy as well as after a failed download.
            FileUtil.DeleteFile(tempPath);
            Log.TraceExit();
            // The returned code comes from the download alone, so it does not reflect the status
            // checks above.
            return retCode;
        }
        /// <summary>
        /// get document content so that it can be viewed in DaldaTia Work simulation after the function invoked.
        /// </summary>
        /// <param name="wDoc">IWDocment object</param>
        /// <param name="path">file path to save the fetch document content</param>
        /// <returns>http invoke return result : 0 ok.  -1: some error</returns>
        public int GetDocumentFile(IWObject wDoc, string path, IWDocumentHistoryType hisoryType = IWDocumentHistoryType.dhtViewed)
        {
            Log.TraceEnter();
            var startTime = DateTime.Now;
            // wDoc.ID is read in both failure logs, so wDoc must not be null here.
            if (!TokenExists() || string.IsNullOrWhiteSpace(path))
            {
                if (!TokenExists())
                {
                    Log.TraceExit(string.Format("return : -1, reason : no connection, detail : can't get document {0}.", wDoc.ID));
                }
                else
                {
                    Log.TraceExit(string.Format("return : -1, reason : path for {0} is either null or empty.", wDoc.ID));
                }
                return -1;
            }

            var baseUrl = GetV2URL(wDoc);
            if (string.IsNullOrEmpty(baseUrl))
            {
                return -1;
            }
            // As in GetConfigFile, the parent folder is created and any read-only attribute
            // cleared so the streamed file can be written.
            string parentDir = Directory.GetParent(path).FullName;
            if (!Directory.Exists(parentDir))
            {
                Directory.CreateDirectory(parentDir);
            }
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
            }

            // Only the viewed history type adds activity=export to the URL; other types send a
            // plain download request. The exit log leaves that query part out.
            var activity = hisoryType == IWDocumentHistoryType.dhtViewed ? "?activity=export" : "";
            var request = createHttpWebRequest(baseUrl + string.Format(REST_DOCUMENT_DOWNLOAD, wDoc.ID) + activity);
            request.Method = "GET";

            int dlRet = ExecuteHttpGetStreamRequest(request, path) ? 0 : -1;

            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", baseUrl + string.Format(REST_DOCUMENT_DOWNLOAD, wDoc.ID),
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));

            return dlRet;
        }

        /// <summary>
        /// get Document Operations
        /// </summary>
        /// <param name="wDoc">IWDocument, receives the operation list</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result : 0 ok.  -1: some error</returns>
        public int GetDocumentOperations(ref IWDocument wDoc, out string strjson)
        {
            strjson = string.Empty;
            // The null and ID checks run before TraceEnter, so this early exit leaves no trace
            // entry.
            if ((wDoc == null) || (string.IsNullOrEmpty(wDoc.ID)))
            {
                return -1;
            }
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            // retCode stays -1 unless the data field has content, so an empty reply fails even
            // with HTTP OK.
            int retCode = -1;
            var baseUrl = GetV2URL(wDoc);
            if (string.IsNullOrEmpty(baseUrl))
            {
                return retCode;
            }
            var jResponseObjects = ExecuteHttpGetRequest(baseUrl + string.Format(REST_DOCUMENT_OPERATIONS,
                wDoc.ID), ref strjson);
            if ((jResponseObjects != null) && jResponseObjects.HasValues)
            {
                var jToken = jResponseObjects[JSON_FIELD_LABEL_DATA];//[]
                if ((jToken != null) && jToken.HasValues)
                {
                    retCode = 0;
                    IWOptionKeys optKeys = new WOptionKeys();
                    // Each property of the data object becomes one option keyed by its lowercased
                    // name; for example, {"Checkout": "true"} yields the key "checkout" with the
                    // value "true". The cast expects the data field to be an object.
                    foreach (var prop in jToken)
                    {
                        JProperty jProp = (JProperty)prop;
                        if (jProp != null)
                        {
                            optKeys.Add(jProp.Name.ToLowerInvariant(), jProp.Value.ToString());
                        }
                    }
                    // Operations is replaced as a whole rather than merged with earlier entries.
                    wDoc.Operations = optKeys;
                }
            }
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", baseUrl + string.Format(REST_DOCUMENT_OPERATIONS,
                wDoc.ID), (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));

            return retCode;
        }

        /// <summary>
        /// get document path
        /// </summary>
        /// <param name="docIdObj">IWObject</param>
        /// <param name="rootWorkspace">return value : workspace of this documnet</param>
        /// <param name="parentFld">return value : parent folder of this document</param>
        /// <param name="path">return value : folder path string</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result : 0-ok.  -1: some error</returns>
        public int GetDocumentPath(IWObject docIdObj,
            out IWWorkspace rootWorkspace, out IWFolder parentFld, out string path, ref string strjson)
        {
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            rootWorkspace = null;
            parentFld = null;
            // All outputs start null, so a failed request leaves rootWorkspace, parentFld and path
            // null.
            path = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            var baseUrl = GetV2URL(docIdObj);
            WFolder subFld = null;
            var jResponseObjects = ExecuteHttpGetRequest(baseUrl + string.Format(REST_DOCUMENT_GETPATH,
                docIdObj.ID), ref strjson);
            // path becomes an empty string when the response has content but no usable array, and
            // stays null when the response is empty.
            if ((jResponseObjects != null) && jResponseObjects.HasValues)
            {
                var jToken = jResponseObjects[JSON_FIELD_LABEL_DATA];//[]
                var tmpPath = "";
                if ((jToken != null) && jToken.HasValues &&
                    (jToken.Type == JTokenType.Array))
                {
                    // below for loop will always be only one, as this iteration comes from an API designed 
                    // to give segments of potential path.
                    foreach (var part in jToken.Children())
                    {
                        if ((part != null) && part.HasValues &&
                            (part.Type == JTokenType.Array))
                        {
                            foreach (JToken tok in part.Children())//array
                            {
                                // The walk stops at the first entry that is not a JSON object.
                                if (tok.Type != JTokenType.Object)
                                {//workspace->foldr->shortcuts   
                                    break;
                                }
                                if (tok["wstype"] != null)
                                {
                                    // Workspace entries set rootWorkspace. Folder and
                                    // folder_shortcut entries each overwrite parentFld, so after
                                    // the loop it holds the last folder in the chain.
                                    if (tok["wstype"].ToString() == "workspace")
                                    {
                                        rootWorkspace = WDocProfileManager.CreateWorkspaceObjectFromJToken(tok != null ? tok.ToString() : null, ServerUrl);
                            }
                                    else if (
                                                (tok["wstype"].ToString() == "folder") ||
                                                (tok["wstype"].ToString() == "folder_shortcut")
                                            )
                                    {
                                        parentFld = CreateFolderObjectFromJToken(tok);
                                        if (rootWorkspace != null)
                                        {
                                            // The first folder after a workspace is added to the
                                            // workspace's SubFolders and kept in subFld. A later
                                            // folder is added under subFld only while subFld has
                                            // no SubFolders yet, and subFld itself does not move
                                            // down the chain.
                                            if (subFld == null)
                                            {
                                                if (rootWorkspace.SubFolders == null)
                                                {
                                                    (rootWorkspace as WWorkspace).SubFolders = new WObjects();
                                                }
                                                rootWorkspace.SubFolders.AddItem(parentFld);
                                                subFld = parentFld as WFolder;
                                            }
                                            else if (subFld.SubFolders == null)
                                            {
                                                subFld.SubFolders = new WObjects();
                                                subFld.SubFolders.AddItem(parentFld);
                                            }
                                        }            
                                    }
                                }
                                // Every object entry, with or without wstype, adds a backslash and
                                // its name, so the path starts with a separator. For example,
                                // workspace "WS" followed by folder "Docs" gives "\WS\Docs".
                                tmpPath = string.Format("{0}\\{1}", tmpPath, tok["name"]?.ToString());
                            }
                        }
                    }
                }
                path = tmpPath;
            }
            Log.TraceExit(string.Format("requestUrl : {0}, path, : {1}, parentID : {2}, time : {3} ms, op-id : {4}.", baseUrl + string.Format(REST_DOCUMENT_GETPATH,
                docIdObj.ID), string.IsNullOrEmpty(path) ? "" : path,
                parentFld != null ? parentFld.ID : "",
                (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));
            // Returns 0 once the token check passes, whatever the request outcome was.
            return 0;
        }

        /// <summary>
        /// For REST interface, get the default email folder from the workspace
        /// </summary>
        /// <param name="ws">IWObject</param>
        /// <param name="fld">IWFolder</param>
        /// <param name="strjson">the response json string from daldaTia work simulation server</param>
        /// <returns>http invoke return result : 0 : ok.  other: some error</returns>
        public int GetDefaultEmailFolderFromWorkspace(IWObject ws, out IWFolder fld, ref string strjson)
        {
            Log.TraceEnter();
            DateTime startTime = DateTime.Now;
            fld = null;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            var baseUrl = GetV2URL(ws);
            if (string.IsNullOrEmpty(baseUrl))
            {
                return -1;
            }

            var jResponseObjects = ExecuteHttpGetRequest(baseUrl + string.Format(REST_GET_DEFAULT_EMAIL_FOLDER,
                                        ws.ID), ref strjson);
            if ((jResponseObjects != null) && jResponseObjects.HasValues)
            {
                var jToken = jResponseObjects[JSON_FIELD_LABEL_DATA];//[]
                // The folder is built from whatever sits under the data field.
                fld = CreateFolderObjectFromJToken(jToken);
            }
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", baseUrl + string.Format(REST_GET_DEFAULT_EMAIL_FOLDER,
                ws.ID), (DateTime.Now - startTime).TotalMilliseconds, m_strOpId));

            // Returns 0 after the request even when fld stays null, so callers need to test fld.
            return 0;
        }

        /// <summary>
        /// Check out a native document
        /// </summary>
        public void CheckoutDocument(string customerId, string libraryId, string documentId, string jsonPost, string path)
        {
            // An Unauthorized WebException triggers one Relogin and a single retry. A second
            // failure, or any other exception, reaches the caller.
            try
            {
                InternalCheckoutDocument(customerId, libraryId, documentId, jsonPost, path);
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                Relogin();
                InternalCheckoutDocument(customerId, libraryId, documentId, jsonPost, path);
            }
        }

        /// <summary>
        /// Posts jsonPost to the checkout endpoint and streams the response body into path. A null
        /// argument, token or base URL throws ArgumentNullException before any request is sent, and
        /// HTTP errors surface as WebException from GetResponse.
        /// </summary>
        private void InternalCheckoutDocument(string customerId, string libraryId, string documentId, string jsonPost, string path)
        {
            Log.TraceEnter();
            string remoteUrl = string.Empty;

            try
            {
                if (customerId == null)
                {
                    throw new ArgumentNullException("customerId");
                }

                if (libraryId == null)
                {
                    throw new ArgumentNullException("libraryId");
                }

                if (documentId == null)
                {
                    throw new ArgumentNullException("documentId");
                }

                if (jsonPost == null)
                {
                    throw new ArgumentNullException("jsonPost");
                }

                if (path == null)
                {
                    throw new ArgumentNullException("path");
                }

                if (m_strToken == null)
                {
                    throw new ArgumentNullException("m_strToken");
                }

                if (m_strBaseUrl == null)
                {
                    throw new ArgumentNullException("m_strBaseUrl");
                }

                // Error state is cleared only after every argument check has passed.
                ClearErrorInfo();

                // The URL is built from m_strBaseUrl rather than GetV2URL, with the customer,
                // library and document ids filled into REST_DOCUMENT_CHECKOUT.
                remoteUrl = m_strBaseUrl + string.Format(REST_DOCUMENT_CHECKOUT, customerId, libraryId, documentId);

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(remoteUrl);

                // The token travels as a cookie named by REST_X_AUTH_TOKEN, and the OP-ID header
                // carries the same m_strOpId that the trace logs record.
                AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken.ToString()));
                request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                request.Method = "POST";
                request.Proxy = imWebRequest.GetSystemWebProxy();
                request.Headers.Add("OP-ID: " + m_strOpId);

                UTF8Encoding encoding = new UTF8Encoding();
                var data = encoding.GetBytes(jsonPost);

                // ContentLength is the UTF-8 byte count rather than the string length, so
                // multibyte characters are counted correctly.
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The file is opened only after GetResponse returns, so an HTTP error
                        // leaves any existing file at path untouched. FileMode.Create truncates an
                        // existing file once the response arrives.
                        using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            byte[] buffer = new byte[BUFFER_SIZE];
                            int bytesRead;
                            // The body is copied in BUFFER_SIZE chunks until Read returns 0 at the
                            // end of the stream.
                            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                fs.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The trace exit runs on success and on exception alike; remoteUrl is still empty
                // if an argument check threw.
                Log.TraceExit("url : " + remoteUrl + ", op-id : " + m_strOpId);
            }
        }
    }
}
