// iClientV2's workspace and settings members of IiClientV2, over the endpoint constants of
// iClientV2.cs and the sibling calls (GetFolder, FolderSearch, CreateFolderInWorkspace,
// GetConfigurations).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Com.daldaTia.iwCommandUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
    {
        /// <summary>
        /// The /api JSON of the last sign-in.
        /// </summary>
        public string RestApiJsonData { get; private set; }

        /// <summary>
        /// The application settings (id -> value). Returns 0 whenever a token exists; settings
        /// stays null when nothing came back.
        /// </summary>
        public int GetSettings(out Dictionary<string, string> settings, out string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
            settings = null;
            strjson = string.Empty;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            string requestUrl = CustomerRestEndPoint + string.Format(REST_GET_APP_SETTINGS, "<SETTINGS_APP_CLIENT_ID>");
            JObject rootJ = ExecuteHttpGetRequest(requestUrl, ref strjson);
            JToken dataJ = rootJ?[JSON_FIELD_LABEL_DATA];
            if (dataJ != null && dataJ.HasValues)
            {
                settings = new Dictionary<string, string>();
                foreach (JToken item in dataJ is JArray ? (IEnumerable<JToken>)dataJ.Children() : new[] { dataJ })
                {
                    string id = item["id"]?.ToString();
                    if (!string.IsNullOrEmpty(id))
                    {
                        settings[id] = item["value"]?.ToString();
                    }
                }
            }

            Log.TraceExit($"requestUrl : {requestUrl}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return 0;
        }

        /// <summary>
        /// The document types of a library as a WAppTypes; a limit of 0 asks for MAX_LIMIT, an
        /// extension narrows the list to that application extension.
        /// </summary>
        public int GetAppTypes(string database, out object appTypeList, int offset, int limit, ref string strjson, string extension)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
            appTypeList = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            if (string.IsNullOrEmpty(database))
            {
                database = m_strPreferredDatabase;
            }
            string requestUrl = GetV2URL(database) + string.Format(REST_GET_TYPES, limit > 0 ? limit : MAX_LIMIT);
            if (offset > 0)
            {
                requestUrl += "&offset=" + offset;
            }
            if (!string.IsNullOrEmpty(extension))
            {
                requestUrl += "&app_extension=" + Uri.EscapeDataString(extension);
            }

            JObject rootJ = ExecuteHttpGetRequest(requestUrl, ref strjson);
            if (rootJ != null && rootJ.HasValues)
            {
                appTypeList = rootJ.ToObject<WAppTypes>();
            }

            Log.TraceExit($"requestUrl : {requestUrl}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return appTypeList != null ? 0 : -1;
        }

        /// <summary>
        /// Saves one page of the document's rendition into filename. previewToken, when given, is
        /// sent with the request and replaced by the one the server hands back.
        /// </summary>
        public int GetPreviewPage(IWObject docObj, int pageno, int iWidth, int iHeight, string filename, ref string previewToken, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;

            if (!TokenExists() || string.IsNullOrEmpty(filename))
            {
                Log.TraceExit("return : -1, reason: no connection or no file name");
                return -1;
            }
            string baseUrl = GetV2URL(docObj);
            if (string.IsNullOrEmpty(baseUrl))
            {
                return -1;
            }

            string requestUrl = baseUrl + string.Format(REST_DOCUMENT_RENDITION, docObj.ID)
                                + string.Format("?page={0}&width={1}&height={2}", pageno, iWidth, iHeight);
            if (!string.IsNullOrEmpty(previewToken))
            {
                requestUrl += "&preview_token=" + Uri.EscapeDataString(previewToken);
            }
            var request = createHttpWebRequest(requestUrl);
            request.Method = "GET";
            int ret = ExecuteHttpGetStreamRequest(request, filename) ? 0 : -1;

            Log.TraceExit($"requestUrl : {requestUrl}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return ret;
        }

        /// <summary>
        /// The users of a library whose email is the given SMTP address.
        /// </summary>
        public int SearchUserBySmtpAddress(string database, string userSmtpAddress, out List<IWUser> users, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
            users = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            string escaped = Uri.EscapeDataString(userSmtpAddress ?? string.Empty);
            string requestUrl = GetV2URL(string.IsNullOrEmpty(database) ? m_strPreferredDatabase : database) + string.Format(REST_SEARCH_USER_BY_EMAIL, escaped, escaped);
            JObject rootJ = ExecuteHttpGetRequest(requestUrl, ref strjson);
            JToken dataJ = rootJ?[JSON_FIELD_LABEL_DATA];
            if (dataJ != null && dataJ.HasValues)
            {
                users = new List<IWUser>();
                foreach (JToken item in dataJ.Children())
                {
                    users.Add(item.ToObject<WUser>());
                }
            }

            Log.TraceExit($"requestUrl : {requestUrl}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return 0;
        }

        /// <summary>
        /// Retrieve a workspace by its ID; wks stays null on any failure.
        /// </summary>
        public int GetWorkspace(IWObject idObj, out IWWorkspace wks, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
            wks = null;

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

            JObject JSON = ExecuteHttpGetRequest(strUrl + string.Format(REST_GET_WORKSPACE, idObj.ID), ref strjson);
            JToken data = JSON?[JSON_FIELD_LABEL_DATA];
            if (data != null && data.HasValues)
            {
                wks = WDocProfileManager.CreateWorkspaceObjectFromJToken(data, ServerUrl);
            }

            Log.TraceExit($"requestUrl : {strUrl + string.Format(REST_GET_WORKSPACE, idObj.ID)}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return 0;
        }

        /// <summary>
        /// Retrieve a workspace's children; a limit of 0 means no limit.
        /// </summary>
        public int GetWorkspaceChildren(IWObject idObj, uint limit, out IWObjects objlist, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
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

            string strSuffix = limit > 0 ? string.Format(REST_WORKSPACES_CHILD_WITH_LIMIT, idObj.ID, limit)
                                         : string.Format(REST_WORKSPACES_CHILD, idObj.ID);
            objlist = ConvertContainers(ExecuteHttpGetRequest(strUrl + strSuffix, ref strjson), out _);

            Log.TraceExit($"requestUrl : {strUrl + strSuffix}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return 0;
        }

        /// <summary>
        /// Search workspaces. As in FolderSearch, a single database goes into the path, none or a
        /// comma list goes into the libraries parameter.
        /// </summary>
        public int WorkspaceSearch(IWWorkspaceSearchParameters wsParams, string database, out IWObjects objlist, out int iTotalCount, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
            objlist = null;
            iTotalCount = 0;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason: no connection");
                return -1;
            }

            bool several = string.IsNullOrEmpty(database) || database.Contains(",");
            string strUrl = several ? CustomerRestEndPoint : GetV2URL(database);

            WQueryBuilder queryParams = new WQueryBuilder();
            foreach (IWWorkspaceSearchParameter val in wsParams)
            {
                string name = WorkspaceSearchParameterName(val.Attribute);
                if (name != null)
                {
                    queryParams[name] = val.Value;
                }
            }
            if (several)
            {
                queryParams[REST_LIBRARIES] = string.IsNullOrEmpty(database) ? m_strPreferredDatabase : database;
            }

            string requestUrl = strUrl + REST_WORKSPACES_SEARCH + queryParams.ToString();
            JObject JSON = ExecuteHttpGetRequest(requestUrl, ref strjson);
            objlist = ConvertContainers(JSON, out iTotalCount);

            Log.TraceExit($"requestUrl : {requestUrl}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return 0;
        }

        private static string WorkspaceSearchParameterName(WWorkspaceSearchAttributeID id)
        {
            if (id >= WWorkspaceSearchAttributeID.imCustom1 && id <= WWorkspaceSearchAttributeID.imCustom16)
            {
                return "custom" + (id - WWorkspaceSearchAttributeID.imCustom1 + 1);
            }
            switch (id)
            {
                case WWorkspaceSearchAttributeID.imCustom29: return "custom29";
                case WWorkspaceSearchAttributeID.imCustom30: return "custom30";
                case WWorkspaceSearchAttributeID.imAnywhere: return "anywhere";
                case WWorkspaceSearchAttributeID.imName: return "name";
                case WWorkspaceSearchAttributeID.imOwner: return "owner";
                case WWorkspaceSearchAttributeID.imAuthor: return "author";
                case WWorkspaceSearchAttributeID.imComments: return "comments";
                case WWorkspaceSearchAttributeID.imType: return "type";
                case WWorkspaceSearchAttributeID.imLimit: return "limit";
                case WWorkspaceSearchAttributeID.imOffset: return "offset";
                case WWorkspaceSearchAttributeID.imTotal: return "total";
                case WWorkspaceSearchAttributeID.imAdditionalFields: return "additional_fields";
            }
            return null;
        }

        /// <summary>
        /// Workspaces, folders and documents of a list reply ("data" or "data.results"); null when
        /// the reply holds none.
        /// </summary>
        private IWObjects ConvertContainers(JObject JSON, out int iTotalCount)
        {
            iTotalCount = JSON?["total_count"]?.Value<int>() ?? 0;
            JToken jtokens = JSON?[JSON_FIELD_LABEL_DATA];
            jtokens = jtokens?.SelectToken("results") ?? jtokens;
            if (jtokens == null || !jtokens.HasValues)
            {
                return null;
            }
            WObjects list = new WObjects();
            foreach (JToken item in jtokens.Children())
            {
                string wstype = item["wstype"]?.ToString();
                if (wstype == "workspace")
                {
                    list.AddItem(WDocProfileManager.CreateWorkspaceObjectFromJToken(item, ServerUrl));
                }
                else if (wstype == "folder")
                {
                    list.AddItem(CreateFolderObjectFromJToken(item));
                }
                else if (wstype == "folder_shortcut")
                {
                    list.AddItem(CreateFolderShortcutObjectFromJToken(item));
                }
                else if (wstype == "document")
                {
                    list.AddItem(WDocProfileManager.CreateDocumentObjectFromJToken(item.ToString(), m_strBaseUrl));
                }
                else if (wstype != null)
                {
                    list.AddItem(WDocProfileManager.CreateWObjectFromJToken(item, m_strBaseUrl));
                }
            }
            return list;
        }

        /// <summary>
        /// Create a sub folder in the target folder; newfldid gets the new folder's id.
        /// </summary>
        public int CreateSubFolder(IWObject fld, IWFolderProfile fldprof, ref string newfldid, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;
            newfldid = null;

            if (!TokenExists())
            {
                Log.TraceExit("return : -1, reason : no connection");
                return -1;
            }
            string requestUrl = GetV2URL(fld);
            if (string.IsNullOrEmpty(requestUrl))
            {
                return -1;
            }

            JObject body = new JObject();
            if (!string.IsNullOrEmpty(fldprof.Name)) body["name"] = fldprof.Name;
            if (!string.IsNullOrEmpty(fldprof.Description)) body["description"] = fldprof.Description;
            if (!string.IsNullOrEmpty(fldprof.Owner)) body["owner"] = fldprof.Owner;
            if (!string.IsNullOrEmpty(fldprof.DefaultSecurity)) body["default_security"] = fldprof.DefaultSecurity;
            body["edit_date"] = MiscUtility.ToUTCFormat(fldprof.EditDate);
            string sendJson = body.ToString(Formatting.None);

            JObject jsonresult = ExecuteHttpPostRequest(requestUrl + string.Format(REST_FOLDERS_OP, fld.ID), sendJson, ref strjson);
            newfldid = jsonresult?[JSON_FIELD_LABEL_DATA]?[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID]?.ToString();

            Log.TraceExit($"requestUrl : {requestUrl + string.Format(REST_FOLDERS_OP, fld.ID)}, folder profile : {sendJson}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return newfldid != null ? 0 : -1;
        }

        /// <summary>
        /// One filing request: the document profile, the email profile, the filters and the other
        /// properties ("NAME=value" strings as given).
        /// </summary>
        private JObject CreateJsonFromFilingRequest(IWEMFilingRequest item)
        {
            JObject json = new JObject();
            if (item.DocProfile != null)
            {
                string profile = CreateJsonFromDocObject(item.DocProfile, IWEnumSaveDisposition.IWSaveDispositionSaveProperties, IWEnumFileLockOption.IWFile_UNCHANGED, false, string.Empty);
                json["doc_profile"] = JObject.Parse(profile)["doc_profile"];
            }
            IWEmailFilingProfile email = item.EmailFilingProfile;
            if (email != null)
            {
                json["email_profile"] = new JObject
                {
                    ["client_type"] = (int)email.ClientType, ["document_number"] = email.DocumentNumber, ["email_guid"] = email.EmailGuid,
                    ["folder_id"] = email.FolderID, ["folder_path"] = email.FolderPath, ["locale"] = email.Locale,
                    ["mailbox_id"] = email.MailboxID, ["msg_id"] = email.MessageID,
                };
            }
            json["filters"] = new JArray(item.Filters?.Cast<object>().Select(f => f.ToString()) ?? Enumerable.Empty<string>());
            json["properties"] = new JArray(item.OtherProperties?.Cast<object>().Select(p => p.ToString()) ?? Enumerable.Empty<string>());
            return json;
        }

        /// <summary>
        /// Posts a batch of email filing requests to the library; strjson gets the reply.
        /// </summary>
        public int EmailFilingRequest(IWObjects request, string database, ref string strjson)
        {
            Log.TraceEnter();
            DateTime dt = DateTime.Now;

            if (!TokenExists() || request == null)
            {
                Log.TraceExit("return : -1, reason: no connection or no request");
                return -1;
            }

            if (string.IsNullOrEmpty(database))
            {
                database = m_strPreferredDatabase;
            }
            JArray requests = new JArray();
            foreach (IWEMFilingRequest item in request)
            {
                requests.Add(CreateJsonFromFilingRequest(item));
            }
            string requestUrl = GetV2URL(database) + REST_EMAIL_FILING_REQUEST;
            JObject jsonresult = ExecuteHttpPostRequest(requestUrl, new JObject { ["requests"] = requests }.ToString(Formatting.None), ref strjson);

            Log.TraceExit($"requestUrl : {requestUrl}, count : {requests.Count}, time : {(DateTime.Now - dt).TotalMilliseconds} ms, op-id : {m_strOpId}.");
            return jsonresult != null ? 0 : -1;
        }
    }
}
