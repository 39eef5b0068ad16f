using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IWDocument = daldaTia.IWInterfaces.IWDocument;
using IWObject = daldaTia.IWInterfaces.IWObject;
using IWEmail = daldaTia.IWInterfaces.IWEmail;
using IWFolder = daldaTia.IWInterfaces.IWFolder;
using IWWorkspace = daldaTia.IWInterfaces.IWWorkspace;

namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
    {
        private string GetV2URL(IWObject wObj)
        {
            // With no object or ID there is nothing to address, and an empty string tells every
            // caller to return -1.
            if (wObj == null || string.IsNullOrEmpty(wObj.ID))
            {
                Log.Info("return: empty, reason: missing IWObject.");
                return string.Empty;
            }

            string database = string.Empty;

            if (wObj is IWDocument doc)
            {
                database = doc.Database;
            }
            else if (wObj is IWFolder folder)
            {
                database = folder.Database;
            }
            else if (wObj is IWEmail email)
            {
                database = email.Database;
            }

            // Documents, folders and emails can carry their own database. Other object types, or
            // objects with an empty database, get it filled in from the ID through WIDManager.
            // wObj is passed by ref, so the caller's reference may be replaced.
            if (string.IsNullOrEmpty(database))
            {
                WIDManager.GetPartialObjectInfoFromID(ref wObj);
                database = wObj.Database;
            }
            return GetV2URL(database);

        }

        private string GetV2URL(string database)
        {
            // An empty database gives an empty URL instead of one with an empty "libraries//"
            // segment. Callers check for this empty result.
            if (string.IsNullOrEmpty(database))
            {
                return string.Empty;
            }
            // The result always ends in "/", so endpoint constants are appended directly. For
            // example, database "DB1" gives "{CustomerRestEndPoint}libraries/DB1/".
            return $"{CustomerRestEndPoint}libraries/{database}/";

        }

        /// <summary>
        /// Uses the preferred database. The result is empty when none is set.
        /// </summary>
        private string GetV2URL()
        {
            return GetV2URL(m_strPreferredDatabase);

        }

        private string GetV2UserURL(string database)
        {
            if (string.IsNullOrEmpty(database))
            {
                return string.Empty;
            }
            // This builds a per-user base on top of the library URL, as
            // "{endpoint}libraries/{database}/users/{UserID}/", ending in "/".
            return CustomerRestEndPoint + "libraries/" + database + "/users/" + UserID + "/";
        }

        #region Folder Operations
        /// <summary>
        /// Retrieve a folder by ID.
        /// <br />Input: ID
        /// <br />Output: a folder object
        /// </summary>
        /// <param name="wObj">input IWObject, with database, id</param>
        /// <param name="fld">output a folder object</param>
        /// <param name="strjson">output the json received</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public int GetFolder(IWObject wObj, out IWFolder fld, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;
            fld = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            // GetV2URL returns empty for a missing object or ID, or when no database can be
            // resolved.
            string strUrl = GetV2URL(wObj);
            if (string.IsNullOrEmpty(strUrl))
            {
                return -1;
            }
            JObject JSON = null;
            try
            {
                JSON = ExecuteHttpGetRequest(strUrl + string.Format(REST_GET_FOLDER, wObj.ID), ref strjson);
                if (JSON != null && JSON.HasValues)
                {
                    // The folder is built from the "data" member of the response, not from the
                    // root object.
                    var data = JSON[JSON_FIELD_LABEL_DATA];
                    fld = CreateFolderObjectFromJToken(data);
                }
            }
            catch (Exception)
            {
                // exceptions are not rethrown; fld stays null on any kind of failure.
                Log.TraceExit("return : -1, reason : folder request failed");
                return -1;
            }
            Log.TraceExit($"requestUrl : {strUrl + string.Format(REST_GET_FOLDER, wObj.ID)}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            return 0;
        }


        /// <summary>
        /// Retrieve a folder's children by folder ID.
        /// </summary>
        public Int32 GetFolderChildren(IWObject idObj, UInt32 limit, out IWObjects objlist, ref string strjson,
                        bool exclude_docs = false)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;
            objlist = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            string strUrl = GetV2URL(idObj);
            if (string.IsNullOrEmpty(strUrl))
            {
                return -1;
            }
            if (0 > limit)
            {
                Log.TraceExit("return : -1, reason: invalid limit");
                return -1;
            }
            // A limit of 0 means no limit, so the format without a limit parameter is used.
            // exclude_docs is lowercased because bool.ToString gives "True" or "False".
            string strSuffix = string.Empty;
            if (limit > 0)
            {
                strSuffix = string.Format(REST_FOLDERS_CHILDREN_WITH_LIMIT, idObj.ID, limit, exclude_docs.ToString().ToLowerInvariant());
            }
            else
            {
                strSuffix = string.Format(REST_FOLDERS_CHILDREN, idObj.ID, exclude_docs.ToString().ToLowerInvariant());
            }
            JObject JSON = ExecuteHttpGetRequest(strUrl + strSuffix, ref strjson);
            // objlist takes whatever Convert2IWObjects returns for the response, including when
            // the request failed.
            objlist = Convert2IWObjects(JSON);
            Log.TraceExit($"requestUrl : {strUrl + strSuffix}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return 0;
        }


        public Int32 GetVisibleFields(out string json)
        {
            Log.TraceEnter();
            json = string.Empty;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            string url = GetV2URL();
            // The form name "edit_document" is fixed. Only the raw JSON is returned, through the
            // json out parameter.
            ExecuteHttpGetRequest(url + string.Format(REST_GET_VISIBLE_FIELDS, "edit_document"),
                ref json);

            Log.TraceExit();
            // Success depends only on whether any response text came back. The parsed result is
            // not used.
            return (json != string.Empty) ? 0 : -1;
        }


        /// <summary>
        /// Search folders in a database.
        /// </summary>
        /// <returns>0 if successful, -1 if fails</returns>
        public Int32 FolderSearch(IWFolderSearchParameters wsParams, string database, out IWObjects objlist, out Int32 iTotalCount
                                    , ref string strjson)
        {
            objlist = null;
            iTotalCount = 0;
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            bool bTotal = false;

            objlist = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }
            string strUrl = string.Empty;
            // With no database, or with a comma-separated list, the search goes to the endpoint
            // root, and the libraries are passed as a query parameter below instead of in the
            // path. A single database goes into the path, and no libraries parameter is added.
            if (string.IsNullOrEmpty(database) || (database.Contains(",")))
            {
                strUrl = CustomerRestEndPoint;
            }
            else
            {
                strUrl = GetV2URL(database);
            }

            // Each known search attribute maps to one query key. Unknown attributes are dropped,
            // and a repeated attribute overwrites the earlier value for the same key.
            WQueryBuilder queryParams = new WQueryBuilder();
            foreach (IWFolderSearchParameter val in wsParams)
            {
                switch (val.Attribute)
                {
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDSearchAnywhere:
                        queryParams["anywhere"] = val.Value;
                        break;

                    case WFolderSearchAttributeID.kWFolderSearchAttribIDSearchEmail:
                        queryParams["email"] = val.Value;
                        break;
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDLimit:
                        queryParams["limit"] = val.Value;
                        break;
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDFolderName:
                        queryParams["name"] = val.Value;
                        break;
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDOffset:
                        queryParams["offset"] = val.Value;
                        break;
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDFolderSubtype:
                        queryParams["subtype"] = val.Value;
                        break;
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDTotal:
                        queryParams["total"] = val.Value;
                        // total_count is read from the response only when the parameter is exactly
                        // "true". Any other spelling still sends the parameter, but iTotalCount
                        // stays 0.
                        if (val.Value == "true")
                        {
                            bTotal = true;
                        }
                        break;
                    case WFolderSearchAttributeID.kWFolderSearchAttribIDFolderType:
                        queryParams["type"] = val.Value;
                        break;
                    default:
                        break;
                }
            }

            // This must match the URL choice above. The preferred database is sent for an empty
            // argument, and the whole comma list is passed through unchanged for several
            // databases.
            if (string.IsNullOrEmpty(database))
            {
                queryParams[REST_LIBRARIES] = m_strPreferredDatabase;
            }
            else if (database.Contains(","))
            {
                queryParams[REST_LIBRARIES] = database;
            }

            JObject JSON = ExecuteHttpGetRequest(strUrl + REST_FOLDERS_SEARCH + queryParams.ToString(), ref strjson);
            JToken jtokens = null;
            if (JSON != null && JSON.HasValues)
            {
                jtokens = JSON[JSON_FIELD_LABEL_DATA];
                // As in Convert2IWObjects, the items may come wrapped in "results".
                jtokens = jtokens?.SelectToken("results") ?? jtokens;
            }
            // objlist stays null when the response has no data items, not an empty collection.
            // Callers must check for null.
            if (jtokens != null && jtokens.HasValues)
            {
                WObjects temlist = new WObjects();
                if (bTotal)
                {
                    iTotalCount = JSON.Value<Int32>("total_count");
                }
                // Only items whose wstype is "folder" or "folder_shortcut" are kept. Other wstype
                // values are skipped, and items whose factory returns null are skipped too.
                foreach (var item in jtokens.Children())
                {
                    if (item["wstype"].ToString() == "folder")
                    {
                        IWFolder folder = CreateFolderObjectFromJToken(item);
                        if (folder != null)
                        {
                            temlist.AddItem(folder);
                        }
                    }
                    else if (item["wstype"].ToString() == "folder_shortcut")
                    {
                        WFolder folder = CreateFolderShortcutObjectFromJToken(item);
                        if (folder != null)
                        {
                            temlist.AddItem(folder);
                        }
                    }
                }
                objlist = temlist;
            }

            Log.TraceExit($"requestUrl : {strUrl + REST_FOLDERS_SEARCH + queryParams.ToString()}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;
            }

            return 0;
        }


        /// <summary>
        /// Retrieve a folder path.
        /// <br />Input: ID
        /// <br />Output: folder path 
        /// </summary>
        /// <param name="idObj">input IWObject, with database, id</param>
        /// <param name="strPath">Folder path</param>
        /// <param name="strjson">the json received (optional)</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetFolderPath(IWObject idObj, out string strPath, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            strPath = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }
            string strUrl = GetV2URL(idObj);
            if (string.IsNullOrEmpty(strUrl))
            {
                return -1;
            }
            JObject JSON = ExecuteHttpGetRequest(strUrl + string.Format(REST_GET_FOLDER_PATH, idObj.ID), ref strjson);

            if (JSON != null && JSON.HasValues)
            {
                var data = JSON[JSON_FIELD_LABEL_DATA];
                if (data != null && data.HasValues)
                {
                    // Each path element adds a leading backslash, so the path starts with "\". For
                    // example, elements A and B give "\A\B". An element without a name still adds
                    // the separator.
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in data.Children())
                    {
                        sb.Append(@"\");
                        sb.Append(item["name"]?.ToString());
                    }
                    // strPath stays null when the response has no data items, even though the
                    // method returns 0.
                    strPath = sb.ToString();
                }
            }

            Log.TraceExit($"requestUrl : {strUrl + string.Format(REST_GET_FOLDER_PATH, idObj.ID)}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            return 0;
        }

        /// <summary>
        /// Retrieve a folder path, along with root workspace.
        /// <br />Input: Folder ID
        /// <br />Output: folder path 
        /// </summary>
        /// <param name="idObj">input IWObject, with database, id</param>
        /// <param name="strPath">output the path</param>
        /// <param name="rootWorkspace">output the root workspace</param>
        /// <param name="strjson">the json received (optional)</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetFolderPath(IWObject idObj, out string strPath, out IWWorkspace rootWorkspace, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            strPath = null;
            rootWorkspace = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }
            string strUrl = GetV2URL(idObj);
            if (string.IsNullOrEmpty(strUrl))
            {
                return -1;
            }
            JObject JSON = ExecuteHttpGetRequest(strUrl + string.Format(REST_GET_FOLDER_PATH, idObj.ID), ref strjson);

            if (JSON != null && JSON.HasValues)
            {
                var data = JSON[JSON_FIELD_LABEL_DATA];
                if (data != null && data.HasValues)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in data.Children())
                    {
                        // If more than one element has wstype "workspace", the last one wins. The
                        // path is built the same way as in the other overload.
                        if (item["wstype"]?.ToString() == "workspace")
                        {
                            // The workspace is built from the raw JSON text of the path element.
                            rootWorkspace = new WWorkspace(item.ToString(), ServerUrl);
                        }
                        sb.Append(@"\");
                        sb.Append(item["name"]?.ToString());
                    }
                    strPath = sb.ToString();
                }
            }

            Log.TraceExit($"requestUrl : {strUrl + string.Format(REST_GET_FOLDER_PATH, idObj.ID)}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            return 0;
        }


        /// <summary>
        /// Get folder name-value pair data.
        /// </summary>
        public Int32 GetFolderNameValuePairs(IWObject idObj, out Dictionary<string, string> namevalues, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            // The dictionary is created before any check, so callers get an empty, non-null
            // dictionary even on an early -1 return.
            namevalues = new Dictionary<string, string>();

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }
            string strUrl = GetV2URL(idObj);
            if (string.IsNullOrEmpty(strUrl))
            {
                return -1;
            }
            JObject JSON = ExecuteHttpGetRequest(strUrl + string.Format(REST_GET_FOLDER_NAME_VALUE_PAIRS, idObj.ID), ref strjson);

            if (JSON != null && JSON.HasValues)
            {
                var data = JSON[JSON_FIELD_LABEL_DATA];
                if (data != null && data.HasValues)
                {
                    // Each property of "data" becomes one entry, and nested values are stored as
                    // their JSON text.
                    foreach (JProperty property in data)
                    {
                        namevalues.Add(property.Name, property.Value.ToString());
                    }
                }
            }

            Log.TraceExit($"requestUrl : {strUrl + string.Format(REST_GET_FOLDER_NAME_VALUE_PAIRS, idObj.ID)}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            return 0;
        }

        /// <summary>
        /// Retrieve recent folders.
        /// <br />since_days: since X days. recent folders/documents since N number of days, default 90 days       
        /// <br />limit: limit(max number of results to return), default 500       
        /// <br />offset: offset(used with limit for paging the results)      
        /// <hr />Output: WObjects collections of folder objects
        /// </summary>
        /// <param name="since_days">input 64-bit signed integer, Since days</param>
        /// <param name="limit">input 64-bit signed integer, Query limit</param>
        /// <param name="offset">input 64-bit signed integer, Query offset</param>
        /// <param name="bTotal">input boolean, Whether total is requested</param>
        /// <param name="fls">output WObjects, a collection of folder objects</param>
        /// <param name="iTotalCount">output 32-bit signed integer, total count of actual results</param>
        /// <param name="strjson">input string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetRecentFolders(Int64 since_days, Int64 limit, Int64 offset, bool bTotal, string database, out IWObjects fls
                    , out Int32 iTotalCount, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            fls = null;
            iTotalCount = 0;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }
            // Zero or negative limits default to 500.
            if (limit <= 0)
            {
                limit = MAX_LIMIT;
            }
            string strTail = "";
            bool first = true;

            // The libraries parameter lists every database in _aDatabases, joined with commas. The
            // database argument does not change it.
            AddQueryStringItemString(ref strTail, ref first, REST_LIBRARIES, string.Join(",", _aDatabases.ToArray()));
            AddQueryStringItemLong(ref strTail, ref first, "since_days", since_days);
            AddQueryStringItemLong(ref strTail, ref first, "limit", limit);
            AddQueryStringItemLong(ref strTail, ref first, "offset", offset);
            AddQueryStringItemBool(ref strTail, ref first, "total", bTotal);

            JObject JSON = ExecuteHttpGetRequest(CustomerRestEndPoint + REST_FOLDERS_RECENT + strTail, ref strjson);

            fls = Convert2IWObjects(JSON);
            if (bTotal)
            {
                // With bTotal set, the count is the server's total_count, or 0 when there is no
                // response. Without it, the count is the number of objects returned on this page.
                iTotalCount = JSON?.Value<Int32>("total_count") ?? 0;
            }
            else
            {
                iTotalCount = fls?.Count ?? 0;
            }

            Log.TraceExit($"requestUrl : {CustomerRestEndPoint + REST_FOLDERS_RECENT + strTail}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            // The objects and count are filled in before this check, so callers may receive
            // partial output along with a -1 return.
            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;
            }

            return 0;
        }

        #endregion

        #region Recent

        /// <summary>
        /// Retrieve recent documents.
        /// <br />Input: DocActivities. 
        /// <br />since_days: since X days.recent folders / documents since N number of days, default 90 days        
        /// <br />limit: limit(max number of results to return), default 500       
        /// <br />offset: offset(used with limit for paging the results)      
        /// <br />file_types: An array of file types with corresponding file extensions - e.g.WORD, EXCEL, PDF, POWERPOINT, IMAGE, TEXT        
        /// <br />total: true, the requested total_count
        /// <hr />Output: WObjects collections of document objects
        /// </summary>
        /// <param name="types">input 64-bit signed integer, DocActivities</param>
        /// <param name="since_days">input 64-bit signed integer, Since days</param>
        /// <param name="limit">input 64-bit signed integer, Query limit</param>
        /// <param name="offset">input 64-bit signed integer, Query offset</param>
        /// <param name="bTotal">input boolean, Whether total is requested</param>
        /// <param name="fileTypes">input list of strings, file types</param>
        /// <param name="database">input string, the database</param>
        /// <param name="docs">output WObjects, a collection of document objects</param>
        /// <param name="iTotal">output 32-bit signed integer, total count of returned results</param>
        /// <param name="strjson">output string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetRecentDocuments(Int64 types, Int64 since_days, Int64 limit, Int64 offset, bool bTotal, List<string> fileTypes, string database, out IWObjects docs
                    , out Int32 iTotal, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            docs = null;
            iTotal = 0;

            // The database is required here, unlike the overload that queries across libraries. An
            // empty value returns -1 before the token check and sets the last error.
            if (string.IsNullOrEmpty(database))
            {
                m_lastErrorCode = -1;
                m_lastError = (new ArgumentException("the datbase cannot be null or empty", "database")).Message;
                Log.TraceExit("return : -1, reason : " + m_lastError);

                return -1;
            }

            // The value is treated as a bit set of activity flags, and anything above 0x7F is
            // rejected before the token check. For example, 0x80 returns -1 and records an
            // ArgumentOutOfRangeException message in m_lastError without making any request.
            if (0x7F < types)
            {
                m_lastErrorCode = -1;
                m_lastError = (new ArgumentOutOfRangeException("types")).Message;
                Log.TraceExit("return : -1, reason : " + m_lastError);

                return -1;
            }

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }

            if (limit <= 0)
            {
                limit = MAX_LIMIT;
            }

            string strUrl = GetV2URL(database);

            // The cast relies on the range check above, so only the seven low bits can reach the
            // query builder.
            string strTail = BuildRecentDocumentsQueryString((WSRecentDocumentTypes)types, since_days, limit, offset, bTotal, fileTypes);
            JObject JSON = ExecuteHttpGetRequest(strUrl + "recent-documents" + strTail, ref strjson);

            docs = Convert2IWObjects(JSON);
            if (bTotal)
            {
                iTotal = JSON?.Value<Int32>("total_count") ?? 0;
            }
            else
            {
                iTotal = docs?.Count ?? 0;
            }

            Log.TraceExit($"requestUrl : {strUrl + "recent-documents" + strTail}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;

            }

            return 0;
        }

        /// <summary>
        /// Retrieve recent documents.
        /// <br />Input: DocActivities. 
        /// <br />since_days: since X days.recent folders / documents since N number of days, default 90 days        
        /// <br />limit: limit(max number of results to return), default 500       
        /// <br />offset: offset(used with limit for paging the results)      
        /// <br />file_types: An array of file types with corresponding file extensions - e.g.WORD, EXCEL, PDF, POWERPOINT, IMAGE, TEXT        
        /// <br />total: true, the requested total_count
        /// <hr />Output: WObjects collections of document objects
        /// </summary>
        /// <param name="types">input WSRecentDocumentTypes, DocActivities</param>
        /// <param name="since_days">input 64-bit signed integer, Since days</param>
        /// <param name="limit">input 64-bit signed integer, Query limit</param>
        /// <param name="offset">input 64-bit signed integer, Query offset</param>
        /// <param name="bTotal">input boolean, Whether total is requested</param>
        /// <param name="fileTypes">input list of strings, file types</param>
        /// <param name="docs">output WObjects, a collection of document objects</param>
        /// <param name="iTotalCount">output 32-bit signed integer, total count of returned results</param>
        /// <param name="strjson">output string, the result json---please keep it empty string as is</param>
        public void GetRecentDocuments(WSRecentDocumentTypes types, Int64 since_days, Int64 limit, Int64 offset, bool bTotal, List<string> fileTypes, out IWObjects docs
                    , out Int32 iTotalCount, ref string strjson)
        {
            Log.TraceEnter();

            docs = null;
            iTotalCount = 0;

            if (!TokenExists())
            {
                m_lastErrorCode = -1;
                m_lastError = "Missing Token";
                Log.TraceExit("return : -1, reason : missing token");
                return;
            }

            if (limit <= 0)
            {
                limit = MAX_LIMIT;
            }

            // As in the other overload, zero or negative limits become 500 before the query string
            // is built.
            string strTail = BuildRecentDocumentsQueryString(types, since_days, limit, offset, bTotal, fileTypes);
            JObject JSON = ExecuteHttpGetRequest(CustomerRestEndPoint + "recent-documents" + strTail, ref strjson);

            docs = Convert2IWObjects(JSON);
            if (bTotal)
            {
                iTotalCount = JSON?.Value<Int32>("total_count") ?? 0;
            }
            else
            {
                iTotalCount = docs?.Count ?? 0;
            }
            Log.TraceExit();
        }


        private string BuildRecentDocumentsQueryString(WSRecentDocumentTypes types, Int64 since_days, Int64 limit, Int64 offset, bool bTotal, List<string> fileTypes)
        {
            Log.TraceEnter();

            // Returns a query string that starts with "?" when at least one item is added, so
            // callers append it directly after the endpoint path.
            string strTail = string.Empty;
            bool isFirst = true;
            // When ALL is passed, it is replaced by the seven individual flags ORed together, so
            // the tests below emit every activity by name instead of sending a single "all" value.
            if (WSRecentDocumentTypes.DOC_TYPE_ALL == types)
            {
                types = WSRecentDocumentTypes.DOC_TYPE_EDIT | WSRecentDocumentTypes.DOC_TYPE_VIEW | WSRecentDocumentTypes.DOC_TYPE_DOWNLOAD
                        | WSRecentDocumentTypes.DOC_TYPE_EMAIL | WSRecentDocumentTypes.DOC_TYPE_VERSION | WSRecentDocumentTypes.DOC_TYPE_PRINT
                        | WSRecentDocumentTypes.DOC_TYPE_COPY;
            }
            // Each flag that is set adds its name to one comma-separated activity parameter,
            // always in the fixed order edit, view, download, email, version, print, copy. For
            // example, VIEW|PRINT gives "?activity=view,print". The first flag found opens the
            // query string with "?", and later flags only append ",name".
            if ((WSRecentDocumentTypes.DOC_TYPE_EDIT & types) > 0)
            {
                strTail = "?activity=edit";
                isFirst = false;
            }
            if ((WSRecentDocumentTypes.DOC_TYPE_VIEW & types) > 0)
            {
                if (isFirst)
                {
                    strTail = "?activity=view";
                    isFirst = false;
                }
                else
                {
                    strTail += ",view";
                }

            }
            if ((WSRecentDocumentTypes.DOC_TYPE_DOWNLOAD & types) > 0)
            {
                if (isFirst)
                {
                    strTail = "?activity=download";
                    isFirst = false;
                }
                else
                {
                    strTail += ",download";
                }

            }
            if ((WSRecentDocumentTypes.DOC_TYPE_EMAIL & types) > 0)
            {
                if (isFirst)
                {
                    strTail = "?activity=email";
                    isFirst = false;
                }
                else
                {
                    strTail += ",email";
                }

            }
            if ((WSRecentDocumentTypes.DOC_TYPE_VERSION & types) > 0)
            {
                if (isFirst)
                {
                    strTail = "?activity=version";
                    isFirst = false;
                }
                else
                {
                    strTail += ",version";
                }

            }
            if ((WSRecentDocumentTypes.DOC_TYPE_PRINT & types) > 0)
            {
                if (isFirst)
                {
                    strTail = "?activity=print";
                    isFirst = false;
                }
                else
                {
                    strTail += ",print";
                }
            }
            if ((WSRecentDocumentTypes.DOC_TYPE_COPY & types) > 0)
            {
                if (isFirst)
                {
                    strTail = "?activity=copy";
                    isFirst = false;
                }
                else
                {
                    strTail += ",copy";
                }
            }

            // isFirst is shared with the activity block above, so these items are joined with the
            // right separator. If no activity flag was set, since_days becomes the first parameter
            // and starts the query string.
            AddQueryStringItemLong(ref strTail, ref isFirst, "since_days", since_days);
            AddQueryStringItemLong(ref strTail, ref isFirst, "limit", limit);
            AddQueryStringItemLong(ref strTail, ref isFirst, "offset", offset);
            AddQueryStringItemBool(ref strTail, ref isFirst, "total", bTotal);
            AddQueryStringItem(ref strTail, ref isFirst, "type", fileTypes);

            Log.TraceExit();
            return strTail;
        }

        #endregion

        #region Email
        /// <summary>
        /// Retrieve recent emails.
        /// <hr />Output: WObjects collections of email objects
        /// </summary>
        /// <param name="since_days">input 32-bit signed integer, since days (logged only)</param>
        /// <param name="docs">output WObjects, a collection of email objects</param>
        /// <param name="strjson">output string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetRecentEmails(Int32 since_days, out IWObjects docs, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            docs = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }

            string strTail = "";
            bool first = true;
            // Only the libraries parameter is sent. since_days is written to the log but is not
            // part of the request.
            AddQueryStringItemString(ref strTail, ref first, REST_LIBRARIES, string.Join(",", _aDatabases.ToArray()));

            JObject JSON = ExecuteHttpGetRequest(CustomerRestEndPoint + REST_EMAIL_RECENT + strTail, ref strjson);
            JToken jtokens = null;
            if (JSON != null && JSON.HasValues)
            {
                jtokens = JSON[JSON_FIELD_LABEL_DATA];
            }
            // docs stays null when no data items come back. Email objects that the factory returns
            // as null are skipped.
            if (jtokens != null && jtokens.HasValues)
            {
                WObjects temlist = new WObjects();
                foreach (var item in jtokens.Children())
                {
                    WEmail email = CreateEmailObjectFromJToken(item);
                    if (email != null)
                    {
                        temlist.AddItem(email);
                    }
                }
                docs = temlist;
            }
            Log.TraceExit($"requestUrl : {CustomerRestEndPoint + REST_EMAIL_RECENT}, since-day : {since_days}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            return 0;

        }

        #endregion

        #region My Documents [9.5]

        /// <summary>
        /// Retrieve recent viewed documents.                     
        /// <hr />Output: WObjects collections of document objects
        /// </summary>
        /// <param name="docs">output WObjects, a collection of document objects</param>
        /// <param name="strjson">output string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetRecentViewedDocuments(String database, out IWObjects docs, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            docs = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection.");
                return -1;

            }
            // The preferred database is used for the path. The request asks only for the view
            // activity, with no limit or offset.
            string strUrl = GetV2URL();
            JObject JSON = ExecuteHttpGetRequest(strUrl + "recent-documents?activity=view", ref strjson);

            docs = Convert2IWObjects(JSON);
            Log.TraceExit($"requestUrl : {strUrl + "recent-documents"}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;

            }

            return 0;

        }

        /// <summary>
        /// Retrieve recent workspaces.
        /// <br />since_days: since X days. recent folders/documents since N number of days, default 90 days        
        /// <br />limit: limit(max number of results to return), default 500       
        /// <br />offset: offset(used with limit for paging the results)      
        /// <hr />Output: WObjects collections of workspace objects
        /// </summary>
        /// <param name="since_days">input 64-bit signed integer, Since days</param>
        /// <param name="limit">input 64-bit signed integer, Query limit</param>
        /// <param name="offset">input 64-bit signed integer, Query offset</param>
        /// <param name="bTotal">input boolean, Whether total is requested</param>
        /// <param name="wks">output WObjects, a collection of workspace objects</param>
        /// <param name="iTotalCount">output 32-bit signed integer, total count of actual results</param>
        /// <param name="strjson">input string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetRecentWorkspaces(Int64 since_days, Int64 limit, Int64 offset, bool bTotal, string database, out IWObjects wks
                            , out Int32 iTotalCount, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            iTotalCount = 0;
            wks = null;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }
            string strTail = "";
            bool first = true;

            if (limit <= 0)
            {
                limit = MAX_LIMIT;
            }
            // The query shape matches the one used for recent folders: every known database plus
            // paging and total.
            AddQueryStringItemString(ref strTail, ref first, REST_LIBRARIES, string.Join(",", _aDatabases.ToArray()));
            AddQueryStringItemLong(ref strTail, ref first, "since_days", since_days);
            AddQueryStringItemLong(ref strTail, ref first, "limit", limit);
            AddQueryStringItemLong(ref strTail, ref first, "offset", offset);
            AddQueryStringItemBool(ref strTail, ref first, "total", bTotal);

            JObject JSON = ExecuteHttpGetRequest(CustomerRestEndPoint + REST_WORKSPACES_RECENT + strTail, ref strjson);

            wks = Convert2IWObjects(JSON);
            if (bTotal)
            {
                iTotalCount = JSON?.Value<Int32>("total_count") ?? 0;
            }
            else
            {
                iTotalCount = wks?.Count ?? 0;
            }

            Log.TraceExit($"requestUrl : {CustomerRestEndPoint + REST_WORKSPACES_RECENT + strTail}, return status code: {LastHttpStatusCode}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;

            }

            return 0;
        }

        /// <summary>
        /// Retrieve my favorites.
        /// <br />limit: limit(max number of results to return), default 500       
        /// <br />offset: offset(used with limit for paging the results)      
        /// <br />file_types: An array of file types with corresponding file extensions - e.g.WORD, EXCEL, PDF, POWERPOINT, IMAGE, TEXT        
        /// <hr />Output: WObjects collections of document objects
        /// </summary>
        /// <param name="limit">input 64-bit signed integer, Query limit</param>
        /// <param name="offset">input 64-bit signed integer, Query offset</param>
        /// <param name="bTotal">input boolean, Whether total is requested</param>
        /// <param name="fileTypes">input list of strings, file types</param>
        /// <param name="favs">output WObjects, a collection of document  objects</param>
        /// <param name="iTotalCount">output 32-bit signed integer, total count</param>
        /// <param name="strjson">input string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetMyFavorites(Int64 limit, Int64 offset, bool bTotal, List<string> fileTypes, string database, out IWObjects favs
                            , out Int32 iTotalCount, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            favs = null;
            iTotalCount = 0;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }

            // An empty database falls back to the preferred database.
            if (string.IsNullOrEmpty(database))
            {
                database = m_strPreferredDatabase;
            }

            string strUrl = GetV2URL(database);

            if (limit <= 0)
            {// If limit is not specified, default to 500.
                limit = MAX_LIMIT;
            }
            bool first = true;
            string strTail = "";
            AddQueryStringItemLong(ref strTail, ref first, "limit", limit);
            AddQueryStringItemLong(ref strTail, ref first, "offset", offset);
            AddQueryStringItemBool(ref strTail, ref first, "total", bTotal);

            JObject JSON = ExecuteHttpGetRequest(strUrl + REST_GET_MYFAVORITES + strTail, ref strjson);
            if (JSON != null && JSON.HasValues)
            {
                // total_count is read only when the response has values, so iTotalCount stays 0
                // otherwise. Here it is never set to the page size.
                if (bTotal)
                {
                    iTotalCount = JSON.Value<Int32>("total_count");
                }
                var data = JSON[JSON_FIELD_LABEL_DATA];
                if (data != null && data.HasValues)
                {
                    WObjects temlist = new WObjects();
                    foreach (var item in data.Children())
                    {
                        var json = WDocProfileManager.CreateWObjectFromJToken(item, ServerUrl);
                        if (json != null)
                        {
                            // File types filter only document shortcuts that have a target type.
                            // The target type is uppercased before the lookup, so the list must
                            // hold uppercase names such as "PDF". Other objects, and shortcuts
                            // without a target type, are always kept.
                            if (json is IWDocumentShortcut shortcut && (null != fileTypes) && (!String.IsNullOrEmpty(shortcut.TargetType)))
                            {
                                if (!fileTypes.Contains(shortcut.TargetType.ToUpperInvariant()))
                                    continue;
                            }
                            temlist.AddItem(json);
                        }
                    }
                    // favs stays null, not empty, when the response has no data items.
                    favs = temlist;
                }
            }

            Log.TraceExit($"requestUrl : {strUrl + REST_GET_MYFAVORITES}, return status code{LastHttpStatusCode}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}.");

            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;

            }

            return 0;
        }

        /// <summary>
        /// Retrieve user's My Matters.
        /// <br />limit: limit(max number of results to return), default 500       
        /// <br />offset: offset(used with limit for paging the results)      
        /// <hr />Output: WObjects collections of workspace objects
        /// </summary>
        /// <param name="limit">input 64-bit signed integer, Query limit</param>
        /// <param name="offset">input 64-bit signed integer, Query offset</param>
        /// <param name="bTotal">input boolean, Whether total is requested</param>
        /// <param name="wks">output WObjects, a collection of workspace objects</param>
        /// <param name="iTotalCount">output 32-bit signed integer, total count</param>
        /// <param name="strjson">input string, the result json---please keep it empty string as is</param>
        /// <returns>
        /// Returns 0 on success or -1 on failure.
        /// </returns>
        public Int32 GetMyMatters(Int64 limit, Int64 offset, bool bTotal, string database, out IWObjects wks
                            , out Int32 iTotalCount, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtStart = DateTime.Now;

            wks = null;
            iTotalCount = 0;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;

            }

            // An empty database falls back to the preferred database, and the request then goes
            // under the user's own path, from GetV2UserURL.
            if (string.IsNullOrEmpty(database))
            {
                database = m_strPreferredDatabase;
            }

            string strUrl = GetV2UserURL(database);

            if (limit <= 0)
            {// If limit is not specified, default to 500.
                limit = MAX_LIMIT;
            }
            bool first = true;
            string strTail = "";
            AddQueryStringItemLong(ref strTail, ref first, "limit", limit);
            AddQueryStringItemLong(ref strTail, ref first, "offset", offset);
            AddQueryStringItemBool(ref strTail, ref first, "total", bTotal);

            JObject JSON = ExecuteHttpGetRequest(strUrl + REST_GET_MYMATTERS + strTail, ref strjson);

            // As with recent workspaces, iTotalCount is the server total when bTotal is set, and
            // otherwise the number of objects on this page.
            wks = Convert2IWObjects(JSON);
            if (bTotal)
            {
                iTotalCount = JSON?.Value<Int32>("total_count") ?? 0;
            }
            else
            {
                iTotalCount = wks?.Count ?? 0;
            }

            Log.TraceExit($"requestUrl : {strUrl + REST_GET_MYMATTERS}, return status code: {LastHttpStatusCode}, time : {(DateTime.Now - dtStart).TotalMilliseconds} ms, op-id : {m_strOpId}. ");

            // Any recorded error code or any status other than 200 gives -1, even though wks may
            // already be filled in.
            if ((0 != LastErrorCode) ||
                (LastHttpStatusCode != (int)HttpStatusCode.OK))
            {
                return -1;

            }

            return 0;
        }

        #endregion


    }

}
