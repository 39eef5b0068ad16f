/*
 * Methods of the REST client partial class that call the server's v2 API for filing folders,
 * custom table entries, localized captions and folders inside a workspace. Each public method
 * first checks TokenExists, then builds a URL from GetV2URL plus a path and query string, makes
 * one HTTP call (Delete may make two) through the shared Execute helpers, and passes the reply
 * back through out and ref parameters. Entries under the reply's data field are turned into custom
 * attribute objects by one shared private parser. The methods share the instance fields
 * m_strPreferredDatabase (the fallback database), m_strOpId (for trace logging), m_lastError and
 * m_bNewAPISupported. DeleteFilingFolder can clear m_bNewAPISupported, which changes the path
 * later deletes use.
 */
using System;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
    {
        // Update filing folder to server, either add it or update it.
        /// <summary>
        /// This method updates the Server. the Filing Folders.
        /// </summary>
        public int UpdateFilingFolder(string strDatabase, IWFilingFolder filingfolder, ref string strjson)
        {
            Log.TraceEnter();
            // The start time is used only to report elapsed seconds in the exit trace.
            DateTime dtimeBgn = DateTime.Now;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            // This null check runs before any property is read, so a null folder returns -1
            // instead of throwing while the body is built.
            if (filingfolder == null)
            {
                Log.TraceExit("return : -1, reason: missing filingfolder;");
                return -1;
            }

            string requestUrl = GetV2URL(strDatabase);
            string sendJson = "";

            // The request body is written by hand with a JsonTextWriter into sb, with no
            // indentation, so the fields go out in exactly this order.
            StringBuilder sb = new StringBuilder();
            StringWriter textWriter = new StringWriter(sb);
            JsonWriter jwriter = new JsonTextWriter(textWriter);
            jwriter.Formatting = Newtonsoft.Json.Formatting.None;
            jwriter.WriteStartObject();
            jwriter.WritePropertyName("client_type");
            // The first three fields are copied unchanged from the folder object; no value is
            // checked or defaulted here.
            jwriter.WriteValue(filingfolder.client_type);
            jwriter.WritePropertyName("request_type");
            jwriter.WriteValue(filingfolder.request_type);
            jwriter.WritePropertyName("filing_option");
            jwriter.WriteValue(filingfolder.filing_option);
            jwriter.WritePropertyName("folder_id");
            jwriter.WriteValue(filingfolder.folder_id);
            jwriter.WritePropertyName("enabled");
            // "enabled" is always sent as the string "Y", whatever state the folder object holds.
            jwriter.WriteValue("Y");
            // The JSON names differ from the property names: mailbox_folder_id carries
            // folder_entryid and mailbox_id carries store_entryid.
            jwriter.WritePropertyName("mailbox_folder_id");
            jwriter.WriteValue(filingfolder.folder_entryid);
            jwriter.WritePropertyName("mailbox_id");
            jwriter.WriteValue(filingfolder.store_entryid);
            // When mailbox_owner is null or empty the property is left out of the body altogether
            // rather than sent as an empty value.
            if (!string.IsNullOrEmpty(filingfolder.mailbox_owner))
            {
                jwriter.WritePropertyName("mailbox_owner");
                jwriter.WriteValue(filingfolder.mailbox_owner);
            }
            jwriter.WritePropertyName("properties");
            jwriter.WriteStartObject();
            // Each other_properties entry is cast to string and split on '=', giving one nested
            // property. For example, "color=red" becomes "color": "red", and for "a=b=c" only "b"
            // is sent as the value of "a".
            foreach (var prop in filingfolder.other_properties)
            {
                var vals = ((string)prop).Split('=');
                jwriter.WritePropertyName(vals[0]);
                jwriter.WriteValue(vals[1]);
            }
            jwriter.WriteEndObject(); // properties
            jwriter.WritePropertyName("filters");
            jwriter.WriteStartArray();
            jwriter.WriteValue(1); // lets use OUTLOOK filter for now, no reason to choose other filter as they are just place holders.
            jwriter.WriteValue(2);
            jwriter.WriteEndArray(); // filters
            jwriter.WriteEndObject(); // end for object
            // The JSON text is read from the StringWriter before the writer is closed; it is the
            // same text that sb holds.
            sendJson = textWriter.ToString();
            jwriter.Close();

            // The subscription is addressed by its sid in the path, so the same PUT both creates
            // and replaces it. The method returns -1 when the request failed, else 0; the body of
            // the server's reply is not looked at.
            HttpWebRequest request = createHttpWebRequest(requestUrl + $"filing-folders/{filingfolder.sid}");
            // createHttpWebRequest returns null when the URL cannot be parsed into a Uri, and that
            // ends the call with -1 before any request is sent.
            if (request == null)
            {
                Log.TraceExit("return : -1, reason: invalid request url;");
                return -1;
            }
            // The third argument to ExecuteHttpPutRequest is passed as true, and its return value
            // is not used here.
            request.Method = "PUT";
            request.KeepAlive = true;
            ExecuteHttpPutRequest(request, sendJson, true);
            Log.TraceExit(string.Format("requestUrl : {0}, sendJson : {1}, time : {2}, op-id : {3}", requestUrl + $"filing-folders/{filingfolder.sid}", sendJson, (DateTime.Now - dtimeBgn).TotalSeconds, m_strOpId));
            // The outcome is read only from m_lastError after the PUT: a non-empty value gives -1
            // and an empty one gives 0.
            if (!string.IsNullOrEmpty(m_lastError))
            {
                return -1;
            }
            return 0;
        }

        // Delete filing folder on the server.
        public int DeleteFilingFolder(string strDatabase, long sid, ref string strjson)
        {
            // Deletes by sid alone. The plural "filing-folders" path is tried first while
            // m_bNewAPISupported is set, and the singular "filing-folder" path is used otherwise
            // or as a fallback.
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            string requestUrl = GetV2URL(strDatabase);
            JObject jsonresult = null;
            // While the flag is set, the plural path is tried first, and strjson receives that
            // reply.
            if (m_bNewAPISupported)
            {
                jsonresult = ExecuteHttpDeleteRequest(requestUrl + $"filing-folders/{sid}", "", ref strjson);
            }

            // The singular path is used when the plural attempt returned null or when the flag was
            // already cleared. strjson is reset first so the second reply does not sit on top of
            // the first.
            if ((jsonresult == null) || (!m_bNewAPISupported))
            {
                strjson = "";
                jsonresult = ExecuteHttpDeleteRequest(requestUrl + $"filing-folder/{sid}", "", ref strjson);
                if (jsonresult != null)
                {
                    // The flag is cleared only when the singular path answered. For example, if
                    // the first call gets null on the plural path and a result on the singular
                    // one, the flag becomes false and every later call on this instance goes
                    // straight to the singular path.
                    m_bNewAPISupported = false; // if fail, then servers is running older build, need to use old API path, set a flag to indicate that.
                }
            }
            // Both conditions must hold for -1: a null result with an empty m_lastError still
            // falls through to return 0.
            if (jsonresult == null && !string.IsNullOrEmpty(m_lastError))
            {
                Log.TraceExit("return : -1, reason : " + m_lastError);
                return -1;
            }
            Log.TraceExit(string.Format("requestUrl : {0}, time : {1}, op-id : {2}", requestUrl + $"filing-folders/{sid}", (DateTime.Now - dtimeBgn).TotalSeconds, m_strOpId));
            // The result is 0 once a delete was answered without error.
            return 0;
        }

        //--------------------------------
        // Custom Table APIs for v4.4
        //--------------------------------

        /// <summary>
        /// This method gets a Custom Attribute by Alias
        /// </summary>
        public int GetCustomTableEntry(WCustomAttributType customType, string alias, string database,
            out IWCustomAttribute customAtti, ref string strjson)
        {
            // The out parameter is set before the token check, so every exit, including -1, leaves
            // customAtti null unless an entry was parsed.
            customAtti = null;
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            // A null or empty database name falls back to m_strPreferredDatabase, the same rule
            // the other lookup methods here follow.
            if (String.IsNullOrEmpty(database))
                database = m_strPreferredDatabase;

            string requestUrl = GetV2URL(database);
            // REST_GET_CUSTOM_TABLE_ENTRY is filled with the numeric value of the type and the
            // alias exactly as passed.
            JObject jsonresult = ExecuteHttpGetRequest(
                requestUrl + String.Format(REST_GET_CUSTOM_TABLE_ENTRY, (int)customType, alias), ref strjson);
            // The return value is 0 whether or not an entry was found; a caller must test
            // customAtti for null to tell a hit from an empty or missing reply.
            if ((jsonresult != null) && (jsonresult.HasValues))
            {
                // If the data field is missing, the indexer yields null and the parser returns
                // null, so customAtti stays null.
                customAtti = CreateCustomAttributeObjectFromJToken(jsonresult[JSON_FIELD_LABEL_DATA]);
            }

            Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.",
                requestUrl + String.Format(REST_GET_CUSTOM_TABLE_ENTRY, (int)customType, alias),
                (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            return 0;
        }

        // Get Matter or Task Card custom data for the child based on the parent alias.
        public int GetChildCustomTableEntry(WCustomAttributType customType, string parentAlias, string childAlias,
            string database, out IWCustomAttribute customAtti, ref string strjson)
        {
            // Only two child types are handled. A matter is looked up beneath a TOC parent and a
            // task card beneath a category parent, and each builds its path from parent type,
            // parent alias, child type and child alias.
            customAtti = null;
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            JObject jsonresult = null;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            if (String.IsNullOrEmpty(database))
                database = m_strPreferredDatabase;

            string requestUrl = GetV2URL(database);
            if (customType == WCustomAttributType.wcMatter) // get a matter data
            {
                // Since this is a child type belonging to TOC, Base Type is of cutom1. We need to pass the parent and child type while invoking the GET REST API to get the child's CUSTOM data (matter in this case)
                jsonresult = ExecuteHttpGetRequest(requestUrl + String.Format(
                                                       REST_GET_CHILD_CUSTOM_TABLE_ENTRY, (int)WCustomAttributType.wcTOC,
                                                       parentAlias, (int)WCustomAttributType.wcMatter, childAlias),
                    ref strjson);
            }
            else if (customType == WCustomAttributType.wcTaskCard) // get a task card
            {
                // Task cards are found under a category parent in the same way matters are found
                // under a TOC parent; only the two type values in the path differ.
                jsonresult = ExecuteHttpGetRequest(requestUrl + String.Format(
                                                       REST_GET_CHILD_CUSTOM_TABLE_ENTRY,
                                                       (int)WCustomAttributType.wcCategory, parentAlias,
                                                       (int)WCustomAttributType.wcTaskCard, childAlias), ref strjson);
            }
            else
            {
                // Any other type returns -1 without a request and without an exit trace, leaving
                // customAtti null.
                return -1;
            }

            // As in GetCustomTableEntry, a null or empty reply still returns 0, with customAtti
            // left null.
            if ((jsonresult != null) && (jsonresult.HasValues))
            {
                customAtti = CreateCustomAttributeObjectFromJToken(jsonresult[JSON_FIELD_LABEL_DATA]);
            }

            if (customType == WCustomAttributType.wcMatter)
            {
                // The trace shows only the relative path, without the base URL, rebuilt from the
                // same arguments used for the request.
                Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", String.Format(
                        REST_GET_CHILD_CUSTOM_TABLE_ENTRY, (int)WCustomAttributType.wcTOC, parentAlias,
                        (int)WCustomAttributType.wcMatter, childAlias), (DateTime.Now - dtimeBgn).TotalMilliseconds,
                    m_strOpId));
            }
            else if (customType == WCustomAttributType.wcTaskCard)
            {
                Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", String.Format(
                        REST_GET_CHILD_CUSTOM_TABLE_ENTRY, (int)WCustomAttributType.wcCategory, parentAlias,
                        (int)WCustomAttributType.wcTaskCard, childAlias), (DateTime.Now - dtimeBgn).TotalMilliseconds,
                    m_strOpId));
            }

            return 0;
        }

        // Get localized string based on locale currently set.
        /// <summary>
        /// This method gets a localized string based on the locale currently set
        /// </summary>
        public int GetCaptionsByIDs(string database, out string strjson, string ids = null, int limit = MAX_LIMIT)
        {
            Log.TraceEnter();
            // strjson is an out parameter here, so it is cleared before the token check and is
            // empty on the no-connection exit.
            strjson = String.Empty;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            if (String.IsNullOrEmpty(database))
                database = m_strPreferredDatabase;

            string requestUrl = GetV2URL(database);
            // Locale.EffectiveLocale is used when set, otherwise the current UI culture; its LCID
            // then goes through RemapLocales.
            CultureInfo cultureApp = Locale.EffectiveLocale ?? CultureInfo.CurrentUICulture;
            int iAppLocale = RemapLocales(cultureApp.LCID);

            JObject jsonresult = null;
            DateTime dtimeBgn = DateTime.Now;

            // TrimEnd removes every trailing comma, not only the last one: "a,b," and "a,b,," both
            // become "a,b".
            if (!String.IsNullOrEmpty(ids))
                ids = ids.TrimEnd(new[] { ',' }); // just trim last ',' if any
            // Only a limit of 0 is replaced by MAX_LIMIT; a negative limit is sent as given.
            if (limit == 0)
                limit = MAX_LIMIT;
            string query = "";
            bool bFirstInQS = true;
            int retVal = -1;
            // The query string and the first-item flag are passed by ref through each helper, so
            // the items are appended in this order with the flag carried from call to call.
            AddQueryStringItemString(ref query, ref bFirstInQS, "alias", ids);
            AddQueryStringItemLong(ref query, ref bFirstInQS, "locale", iAppLocale);
            AddQueryStringItemLong(ref query, ref bFirstInQS, "limit", limit);
            // The same remapped locale is sent as both locale and preferred_locale.
            AddQueryStringItemLong(ref query, ref bFirstInQS, "preferred_locale", iAppLocale);
            jsonresult = ExecuteHttpGetRequest(requestUrl + REST_GET_CAPTIONS + query, ref strjson);
            // Unlike the lookup methods, success here needs a non-empty JSON object and non-empty
            // raw text. The captions are returned only as the raw strjson, and any other outcome
            // gives -1.
            if ((jsonresult != null) && (jsonresult.HasValues) && !(String.IsNullOrEmpty(strjson)))
            {
                retVal = 0;
            }

            Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.",
                requestUrl + REST_GET_CAPTIONS + query, (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            return retVal;
        }

        /// <summary>
        /// Only 3082 is mapped, to 1034; every other LCID is returned unchanged, so 3082 yields
        /// 1034 and 1031 yields 1031.
        /// </summary>
        protected int RemapLocales(int nLocale)
        {
            if (nLocale == 3082)
            {
                return 1034; // Spanish (Spain, traditional sort)
            }

            return nLocale;
        }

        /// <summary>
        ///  Method to search custom table entries using REST API
        /// </summary>
        /// <param name="customType"> Custom Type </param>
        /// <param name="iLimit">The query results page size.</param>
        /// <param name="query"> the query string </param>
        /// <param name="database"> Database name </param>
        /// <param name="begins_with">The query_match_type.</param>
        /// <returns> 0 if success, else an error code</returns>
        public int SearchCustomTableEntries(WCustomAttributType customType, int iLimit, int iOffset, string query,
            bool bTotalFlag,
            string database, out IWCustomAttributes cusAttrs, out int iTotalCount, ref string strjson,
            bool begins_with = true)
        {
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            // Both out values are set before the token check, so a failed call leaves them at null
            // and 0.
            iTotalCount = 0;
            cusAttrs = null;
            if (!TokenExists())
            {
                Log.TraceExit(String.Format(
                    "no token found : wctype : {0}, limit : {1}, offset : {2}, bTotal : {3}, query : {4}",
                    customType, iLimit, iOffset, bTotalFlag, query));
                return -1;
            }

            if (String.IsNullOrEmpty(database))
                database = m_strPreferredDatabase;

            string requestUrl = GetV2URL(database);
            string query_qs = "";
            bool bFirstInQS = true;
            // Paging and matching options go into the query string in a fixed order. begins_with
            // true sends query_match_type=starts_with and false sends contains.
            AddQueryStringItemLong(ref query_qs, ref bFirstInQS, "limit", iLimit);
            AddQueryStringItemLong(ref query_qs, ref bFirstInQS, "offset", iOffset);
            AddQueryStringItemBool(ref query_qs, ref bFirstInQS, "total", bTotalFlag);
            AddQueryStringItemString(ref query_qs, ref bFirstInQS, "query", query);
            AddQueryStringItemString(ref query_qs, ref bFirstInQS, "query_match_type",
                begins_with ? "starts_with" : "contains");
            // REST_SEARCH_CUSTOM_TABLE_ENTRIES is filled with the numeric value of customType, and
            // the query string is appended after it.
            JObject jsonresult =
                ExecuteHttpGetRequest(
                    requestUrl + String.Format(REST_SEARCH_CUSTOM_TABLE_ENTRIES, (int)customType) + query_qs, ref strjson);
            JToken data = null;
            // The data field is read only from a non-empty reply; otherwise data stays null and
            // the out values keep their defaults.
            if ((jsonresult != null) && (jsonresult.HasValues))
                data = jsonresult[JSON_FIELD_LABEL_DATA];
            if ((data != null) && data.HasValues)
            {
                // total_count is read only when the caller asked for a total; otherwise
                // iTotalCount stays 0 even when items come back.
                if (bTotalFlag)
                    iTotalCount = jsonresult.Value<int>("total_count");
                var retItems = new WCustomAttributes();
                // Each child of data is parsed on its own; children that parse to null, such as
                // empty objects, are skipped, so cusAttrs can hold fewer items than the reply
                // listed.
                foreach (var docobj in data.Children())
                {
                    IWCustomAttribute cusAttr = CreateCustomAttributeObjectFromJToken(docobj);
                    if (cusAttr != null)
                        retItems.AddItem(cusAttr);
                }

                // cusAttrs is set only when data has values; an empty result leaves it null and
                // the method still returns 0.
                cusAttrs = retItems;
            }

            Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.",
                requestUrl + String.Format(REST_SEARCH_CUSTOM_TABLE_ENTRIES, (int)customType) + query_qs,
                (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// This method searches the child custom table entries
        /// </summary>
        public int SearchChildCustomTableEntries(WCustomAttributType customType, string parentAlias, int iLimit,
            int iOffset, string query,
            bool bTotalFlag, string database, out IWCustomAttributes cusAttrs, out int iTotalCount,
            ref string strjson, bool begins_with = true)
        {
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            iTotalCount = 0;
            cusAttrs = null;
            if (!TokenExists())
            {
                Log.TraceExit(String.Format(
                    "no token found : wctype : {0}, limit : {1}, offset : {2}, bTotal : {3}, query : {4}",
                    customType, iLimit, iOffset, bTotalFlag, query));
                return -1;
            }

            if (String.IsNullOrEmpty(database))
                database = m_strPreferredDatabase;

            string requestUrl = GetV2URL(database);
            // An empty base URL ends the search with -1 before any query string is built.
            if (String.IsNullOrEmpty(requestUrl))
                return -1;

            string query_qs = "";
            bool bFirstInQS = true;
            AddQueryStringItemLong(ref query_qs, ref bFirstInQS, "limit", iLimit);
            AddQueryStringItemLong(ref query_qs, ref bFirstInQS, "offset", iOffset);
            AddQueryStringItemBool(ref query_qs, ref bFirstInQS, "total", bTotalFlag);
            AddQueryStringItemString(ref query_qs, ref bFirstInQS, "query", query);
            AddQueryStringItemString(ref query_qs, ref bFirstInQS, "query_match_type",
                begins_with ? "starts_with" : "contains");
            JObject jsonresult = null;
            // Without a parent alias a plain, non-child search is made. A matter type searches
            // matters, and every other type searches task cards: for example, wcTOC with an empty
            // parent searches task cards.
            if (String.IsNullOrEmpty(parentAlias))
            {
                int baseType = (customType == WCustomAttributType.wcMatter) ? (int)WCustomAttributType.wcMatter : (int)WCustomAttributType.wcTaskCard;
                string requestString = String.Format(REST_SEARCH_CUSTOM_TABLE_ENTRIES, baseType);

                jsonresult = ExecuteHttpGetRequest(requestUrl + requestString + query_qs, ref strjson);
            }
   
            else if (customType == WCustomAttributType.wcMatter)
            {
                // With a parent alias, matters are searched beneath the TOC entry named by
                // parentAlias.
                jsonresult = ExecuteHttpGetRequest(
                    requestUrl + String.Format(REST_SEARCH_CHILD_CUSTOM_TABLE_ENTRIES, (int)WCustomAttributType.wcTOC,
                        parentAlias, (int)WCustomAttributType.wcMatter) + query_qs, ref strjson);
            }

            else if (customType == WCustomAttributType.wcTaskCard)
            {
                // Task cards are searched beneath the category entry named by parentAlias.
                jsonresult = ExecuteHttpGetRequest(requestUrl + String.Format(
                                                       REST_SEARCH_CHILD_CUSTOM_TABLE_ENTRIES,
                                                       (int)WCustomAttributType.wcCategory, parentAlias,
                                                       (int)WCustomAttributType.wcTaskCard) + query_qs, ref strjson);
            }
            else
            {
                // Any other type with a non-empty parent alias returns -1 without a request,
                // leaving the out values at null and 0.
                return -1;
            }

            // The reply is unpacked exactly as in SearchCustomTableEntries: total only on request,
            // and null parses skipped.
            JToken data = null;
            if ((jsonresult != null) && (jsonresult.HasValues))
                data = jsonresult[JSON_FIELD_LABEL_DATA];
            if ((data != null) && data.HasValues)
            {
                if (bTotalFlag)
                    iTotalCount = jsonresult.Value<int>("total_count");
                var retItems = new WCustomAttributes();
                foreach (var docobj in data.Children())
                {
                    IWCustomAttribute cusAttr = CreateCustomAttributeObjectFromJToken(docobj);
                    if (cusAttr != null)
                        retItems.AddItem(cusAttr);
                }

                cusAttrs = retItems;
            }

            // The exit trace is written only for matter and task card types and shows the child
            // path even when the parent alias was empty.
            if (customType == WCustomAttributType.wcMatter)
            {
                Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", String.Format(
                        REST_SEARCH_CHILD_CUSTOM_TABLE_ENTRIES, (int)WCustomAttributType.wcTOC, parentAlias,
                        (int)WCustomAttributType.wcMatter),
                    (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            }
            else if (customType == WCustomAttributType.wcTaskCard)
            {
                Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.", String.Format(
                        REST_SEARCH_CHILD_CUSTOM_TABLE_ENTRIES, (int)WCustomAttributType.wcCategory, parentAlias,
                        (int)WCustomAttributType.wcTaskCard),
                    (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            }

            return 0;
        }


        /// <summary>
        /// Method to get Recent Custom Table entries using REST API
        /// </summary>
        /// <param name="wctype"> Custom Type </param>
        /// <param name="database"> Database name </param>
        /// <param name="cusAttrs"> out object with parsed custom attributes </param>
        /// <param name="iTotal"> Total Count of Custom Attributes </param>
        /// <returns> 0 if success else corresponding error code is returned </returns>
        public int GetRecentCustomAttibutes(WCustomAttributType wctype, long since_days, long limit, long offset,
            bool bTotal, string database, out IWCustomAttributes cusAttrs, out int iTotal,
            ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            cusAttrs = null;
            iTotal = 0;

            if (!TokenExists())
            {
                Log.TraceExit(String.Format(
                    "no token found : wctype : {0}, since_days : {1}, limit : {2}, offset : {3}, bTotal : {4}", wctype,
                    since_days, limit, offset, bTotal));
                return -1;
            }

            // The query string is built before the database is resolved; the order does not
            // matter, because the two values are only joined when the request URL is formed.
            string query = "";
            bool bFirstInQS = true;
            AddQueryStringItemLong(ref query, ref bFirstInQS, "since_days", since_days);
            AddQueryStringItemLong(ref query, ref bFirstInQS, "limit", limit);
            AddQueryStringItemLong(ref query, ref bFirstInQS, "offset", offset);
            AddQueryStringItemBool(ref query, ref bFirstInQS, "total", bTotal);
            if (String.IsNullOrEmpty(database))
                database = m_strPreferredDatabase;

            string requestUrl = GetV2URL(database);
            JObject jsonresult;
            // Only matters and task cards have a recent list here; any other type returns -1
            // without a request, leaving cusAttrs null and iTotal 0.
            if (wctype == WCustomAttributType.wcMatter)
            {
                jsonresult = ExecuteHttpGetRequest(
                    requestUrl + String.Format(REST_CUSTOM_RECENT, (int)WCustomAttributType.wcMatter) + query,
                    ref strjson);
            }
            else if (wctype == WCustomAttributType.wcTaskCard)
            {
                jsonresult = ExecuteHttpGetRequest(
                    requestUrl + String.Format(REST_CUSTOM_RECENT, (int)WCustomAttributType.wcTaskCard) + query,
                    ref strjson);
            }
            else
            {
                return -1;
            }

            JToken cusattrs = null;
            if ((jsonresult != null) && (jsonresult.HasValues))
                cusattrs = jsonresult[JSON_FIELD_LABEL_DATA];
            if ((cusattrs != null) && cusattrs.HasValues)
            {
                // The total is read only when bTotal is set, and entries that parse to null are
                // skipped, as in the search methods.
                if (bTotal)
                    iTotal = jsonresult.Value<int>("total_count");
                var retAttrs = new WCustomAttributes();
                foreach (var docobj in cusattrs.Children())
                {
                    IWCustomAttribute cusAttr = CreateCustomAttributeObjectFromJToken(docobj);
                    if (cusAttr != null)
                        retAttrs.AddItem(cusAttr);
                }

                cusAttrs = retAttrs;
            }

            // The else branch can only be reached by task cards, because other types returned
            // earlier.
            if (wctype == WCustomAttributType.wcMatter)
                Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.",
                    requestUrl + String.Format(REST_CUSTOM_RECENT, (int)WCustomAttributType.wcMatter) + query,
                    (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            else
                Log.TraceExit(String.Format("requestUrl : {0}, time : {1} ms, op-id : {2}.",
                    requestUrl + String.Format(REST_CUSTOM_RECENT, (int)WCustomAttributType.wcTaskCard) + query,
                    (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// This method creates a Folder in a Workspace
        /// </summary>
        public int CreateFolderInWorkspace(IWObject fld, IWFolderProfile fldprof, ref string newfldid, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dtimeBgn = DateTime.Now;
            // newfldid is cleared first, so it is null on every early exit and whenever the reply
            // carries no id.
            newfldid = null;
            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }

            // The base URL comes from the folder object rather than a database name; an empty
            // result gives -1 with no trace exit.
            string requestUrl = GetV2URL(fld);
            if (String.IsNullOrEmpty(requestUrl))
                return -1;

            string sendJson = "";

            StringBuilder sb = new StringBuilder();
            StringWriter textWriter = new StringWriter(sb);
            JsonWriter jwriter = new JsonTextWriter(textWriter);
            jwriter.Formatting = Newtonsoft.Json.Formatting.None;
            jwriter.WriteStartObject();
            // Name, description, owner and default security are each left out of the body when
            // null or empty, so only the given fields are sent.
            if (!String.IsNullOrEmpty(fldprof.Name))
            {
                jwriter.WritePropertyName("name");
                jwriter.WriteValue(fldprof.Name);
            }

            if (!String.IsNullOrEmpty(fldprof.Description))
            {
                jwriter.WritePropertyName("description");
                jwriter.WriteValue(fldprof.Description);
            }

            if (!String.IsNullOrEmpty(fldprof.Owner))
            {
                jwriter.WritePropertyName("owner");
                jwriter.WriteValue(fldprof.Owner);
            }

            if (!String.IsNullOrEmpty(fldprof.DefaultSecurity))
            {
                jwriter.WritePropertyName("default_security");
                jwriter.WriteValue(fldprof.DefaultSecurity);
            }

            // edit_date is always sent, converted by MiscUtility.ToUTCFormat from the profile's
            // EditDate.
            jwriter.WritePropertyName("edit_date");
            jwriter.WriteValue(MiscUtility.ToUTCFormat(fldprof.EditDate));

            jwriter.WriteEndObject();
            sendJson = textWriter.ToString();
            jwriter.Close();
            // The builder is cleared only after its text has been copied into sendJson.
            sb.Clear();

            // The new folder is posted under the workspace whose ID fills
            // REST_CREATE_FOLDER_IN_WORKSPACE.
            JObject jsonresult = ExecuteHttpPostRequest(requestUrl + String.Format(REST_CREATE_FOLDER_IN_WORKSPACE, fld.ID), sendJson, ref strjson);
            // The id is read only when data and its id field both exist. The method returns 0
            // either way, so a caller must check newfldid to know whether a folder was created.
            if ((jsonresult != null) && (jsonresult.HasValues) && (jsonresult[JSON_FIELD_LABEL_DATA] != null) &&
                (jsonresult[JSON_FIELD_LABEL_DATA][JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID] != null))
            {
                // Folder Created, get the id and return
                newfldid = jsonresult[JSON_FIELD_LABEL_DATA][JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID].ToString();
            }
            Log.TraceExit(string.Format("requestUrl : {0}, folder profile : {1}, time : {2} ms, op-id : {3}.", requestUrl + String.Format(REST_CREATE_FOLDER_IN_WORKSPACE, fld.ID), sendJson, (DateTime.Now - dtimeBgn).TotalMilliseconds, m_strOpId));
            return 0;
        }

        /// <summary>
        /// Splits an id at its first '!': "db!42" gives database "db" and sid "42", and "db!a!b"
        /// gives "db" and "a!b". A missing '!' or one at position 0 leaves both results empty.
        /// </summary>
        private string ParseDatabaseNameFromID(string id, out string sid)
        {
            sid = string.Empty;
            string databaseName = string.Empty;
            if (string.IsNullOrEmpty(id))
                return databaseName;

            int seperatorPos = id.IndexOf("!");
            if (seperatorPos <= 0)
                return databaseName;

            databaseName = id.Substring(0, seperatorPos);
            sid = id.Substring(seperatorPos + 1);
            return databaseName;
        }

        /// <summary>
        /// Any exception from the Uri constructor is caught, so an unparsable string returns null
        /// instead of throwing. A parsed URI gets a request with the proxy from
        /// imWebRequest.GetSystemWebProxy.
        /// </summary>
        protected virtual HttpWebRequest createHttpWebRequest(string requestString)
        {
            Uri requestUri = null;
            try
            {
                requestUri = new Uri(requestString);
            }
            catch
            {
            }

            if (requestUri != null)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUri);
                request.Proxy = imWebRequest.GetSystemWebProxy();
                return request;
            }

            return null;
        }

        /// <summary>
        /// Method to create a Custom Attribute object from JTOKEN
        /// </summary>
        /// <param name="docobj"> JToken </param>
        /// <returns> IWCustomAttribute </returns>
        private IWCustomAttribute CreateCustomAttributeObjectFromJToken(JToken docobj)
        {
            Log.TraceEnter();
            if (docobj == null || !docobj.HasValues)
                return null;

            DateTime dtimeBegin = DateTime.Now;
            WCustomAttribute tmpDoc = new WCustomAttribute();

            // The entry's id field becomes the attribute Name.
            if (docobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID] != null)
                tmpDoc.Name = docobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID].ToString();
            if (docobj["description"] != null)
                tmpDoc.Description = docobj["description"].ToString();

            if (docobj["wstype"] != null)
            {
                String sWsType = docobj["wstype"].ToString();

                // The server's wstype text maps onto the enum: custom1 to TOC, custom2 to matter,
                // custom3 to custom12 to the attribute values of the same number, custom29 to
                // category and custom30 to task card. For example, "custom7" gives wcAttribute7.
                // Any other text leaves WSType unchanged.
                switch (sWsType)
                {
                    case "custom1":
                        tmpDoc.WSType = WCustomAttributType.wcTOC;
                        break;
                    case "custom2":
                        tmpDoc.WSType = WCustomAttributType.wcMatter;
                        break;
                    case "custom3":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute3;
                        break;
                    case "custom4":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute4;
                        break;
                    case "custom5":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute5;
                        break;
                    case "custom6":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute6;
                        break;
                    case "custom7":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute7;
                        break;
                    case "custom8":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute8;
                        break;
                    case "custom9":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute9;
                        break;
                    case "custom10":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute10;
                        break;
                    case "custom11":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute11;
                        break;
                    case "custom12":
                        tmpDoc.WSType = WCustomAttributType.wcAttribute12;
                        break;
                    case "custom29":
                        tmpDoc.WSType = WCustomAttributType.wcCategory;
                        break;
                    case "custom30":
                        tmpDoc.WSType = WCustomAttributType.wcTaskCard;
                        break;
                }
            }

            // Convert.ToBoolean on text accepts only "true" or "false" in any letter case; other
            // text throws a FormatException, which this method does not catch.
            if (docobj["enabled"] != null)
                tmpDoc.Enabled = Convert.ToBoolean(docobj["enabled"].ToString());
            Log.TraceExit(String.Format("time : {0} ms.", (DateTime.Now - dtimeBegin).TotalMilliseconds));
            return tmpDoc;
        }
    }
}
