/*
 * Models a folder-like server object, which can be a folder, workspace, search folder or shortcut,
 * by keeping most of its values as profile attributes inherited from WProfiledContainer. Getters
 * read an attribute back through Convert.ChangeType and fall back to an empty string, false or a
 * zero DateTime when the attribute is absent. The JSON constructor parses one JSON object and
 * fills attributes and plain properties, mapping the "wstype" text to WSTypes. The owning
 * workspace's id, name and database live on a WWorkspace that is created on first write. Workspace
 * can fetch full data for it once from the server when online. Server is looked up through
 * WServerMgr on first use and cached.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;

// disable warning CS1591: missing XML comments
#pragma warning disable 1591

namespace daldaTia.iwObjects
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1F4598DB-442F-461F-8211-075F779F3581")]
    [ComVisible(true)]
    [Serializable]
    [ProgId("daldaTia.iwObjects.WFolder")]
    public class WFolder : WProfiledContainer, IWFolder, IWObject
    {
        /// <summary>
        /// Created on demand by the Database, Workspace_ID and Workspace_Name setters, and replaced
        /// by the server's copy when Workspace fetches data.
        /// </summary>
        private IWWorkspace m_ParentWorkspace;
        private readonly IWObjects m_contents;
        private IWDaldaTiaServer _server = null;
        /// <summary>
        /// Set after one online fetch so that Workspace does not ask the server again. It stays
        /// false while offline or after a WebException, so a later access retries.
        /// </summary>
        private Boolean _isWorkspaceDataFetched = false;
        protected const string TYPE_DOCUMENT_SEARCH_FOLDER = "documentSearchFolder";
        protected const string TYPE_FOLDER = "folder";
        protected const string TYPE_FOLDER_SHORTCUT = "folder_shortcut";
        protected const string TYPE_WORKSPACE = "workspace";
        protected const string TYPE_WORKSPACE_SHORTCUT = "workspace_shortcut";
        protected const string TYPE_TAB = "tab";
        /// <summary>
        /// Not serialized. It is created in InitializeMembers and turns the source url and ID into
        /// InternalID.
        /// </summary>
        [NonSerialized]protected InternalUtil _util = null;
        /// <summary>
        /// {0} is the server's RestHostUrl and {1} is the object ID. The "/f/" form is used for
        /// everything except workspaces.
        /// </summary>
        private const string HTTP_LINK_FORMAT_FOLDER = "{0}/work/link/f/{1}";
        private const string HTTP_LINK_FORMAT_WORKSPACE = "{0}/work/link/w/{1}";

        public WFolder()
        {
            InitializeMembers();
        }
        /// <summary>
        /// Invalid JSON is only logged, which leaves the defaults set by InitializeMembers in
        /// place.
        /// </summary>
        public WFolder(string json, string url = null)
        {
            InitializeMembers();
            CreateFolderObjectFromJToken(json, url);
        }

        /// <summary>
        /// Defaults are a folder type with read and write rights, later overwritten by JSON fields
        /// when present.
        /// </summary>
        private void InitializeMembers() {
            m_Fields = new Hashtable();
            WSType = WSTypes.wsTypeFolder;
            EffectiveRights = WSAccessRights.wsAccessRightRead | WSAccessRights.wsAccessRightWrite;
            _server = null;
            AdditionalProperties = new WAdditionalProperties();
            _util = new InternalUtil();
        }

        #region IWFolder Interface
        public WSTypes ObjectType { get { return WSType; } }

        public WSAccessRights EffectiveRights { get; set; }

        public IWObjects SubFolders { get; set; }

        public IWObjects Contents { get { return m_contents; } }

        public DateTime ActivityDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.wsActivityDate);
            }
            set           
            {
                SetAttributeByID(WSProfileAttributeID.wsActivityDate, value);
            }
        }

        public String Database
        {
            get
            {
                // Falls back to the base class's Database when no attribute has been stored.
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsDatabase);
                if (obj == null)
                    return base.Database;

                return (String)Convert.ChangeType(obj, typeof(String));
            }
            // One value is written to three places: the attribute, the base Database and the
            // parent workspace. The parent workspace is created if missing.
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsDatabase, value);
                base.Database = value;
                if (null == m_ParentWorkspace)
                    m_ParentWorkspace = new WWorkspace();
                m_ParentWorkspace.Database = value;
            }
        }

        public string DefaultSecurity
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsDefaultSecurity);
                if (obj != null)
                {
                    object converted = Convert.ChangeType(obj, typeof(string));
                    if (converted != null)
                        return (string)converted;
                }
                return string.Empty;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsDefaultSecurity, value);
            }
        }

        public DateTime EditDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.wsEditDate);
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsEditDate, value);
            }
        }

        public bool Is_External_as_normal
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsIsExternalAsNormal);
                if (obj != null)
                {
                    // A string attribute such as "True" converts here; text that is not a boolean
                    // makes Convert.ChangeType throw.
                    object converted = Convert.ChangeType(obj, typeof(bool));
                    if (converted != null)
                        return (bool)converted;
                }
                return false;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsIsExternalAsNormal, value);
            }
        }

        public string Folder_Type { get; set; }

        public bool Has_SubFolders { get; set; }

        public bool Has_Documents { get; set; }

        public bool Is_Container_Saved_Search { get; set; }

        public bool Is_Content_Saved_Search { get; set; }

        public bool Is_Hidden { get; set; }

        public String Name
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsName);
                if (obj != null)
                {
                    object converted = Convert.ChangeType(obj, typeof(string));
                    if (converted != null)
                        return (string)converted;
                }
                return string.Empty;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsName, value);
            }
        }

        public String Description
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsDescription);
                if (obj != null)
                {
                    object converted = Convert.ChangeType(obj, typeof(string));
                    if (converted != null)
                        return (string)converted;
                }
                return string.Empty;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsDescription, value);
            }
        }

        public override string Owner
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsOwner);
                if (obj != null)
                {
                    object converted = Convert.ChangeType(obj, typeof(string));
                    if (converted != null)
                        return (string)converted;
                }
                return string.Empty;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsOwner, value);
            }
        }

        public override string Owner_Description
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsOwnerDescription);
                if (obj != null)
                {
                    object converted = Convert.ChangeType(obj, typeof(string));
                    if (converted != null)
                        return (string)converted;
                }
                return string.Empty;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsOwnerDescription, value);
            }
        }

        public string Parent_ID { get; set; }
        /// <summary>
        /// The getter returns null until a workspace exists. The setter creates one even for a null
        /// value and copies this folder's ServerName to it when it has none.
        /// </summary>
        public string Workspace_ID
        {
            get { return m_ParentWorkspace?.ID; }
            set
            {
                if (null == m_ParentWorkspace)
                    m_ParentWorkspace = new WWorkspace();
                m_ParentWorkspace.ID = value;
                if (String.IsNullOrEmpty(m_ParentWorkspace.ServerName))
                    m_ParentWorkspace.ServerName = ServerName;
            }
        }
        
        public string Workspace_Name
      {
            get { return ((IWFolder)m_ParentWorkspace)?.Name; }
            set
            {
                if (null == m_ParentWorkspace)
                    m_ParentWorkspace = new WWorkspace();
                m_ParentWorkspace.Name = value;
            }
        }

        public IWFolder Parent { get; private set; }
        public string SubType
        {
            get
            {
                object obj = GetAttributeValueByID(WSProfileAttributeID.wsSubtype);
                if (obj != null)
                {
                    object converted = Convert.ChangeType(obj, typeof(string));
                    if (converted != null)
                        return (string)converted;
                }
                return string.Empty;
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsSubtype, value);
            }
        }
        public string View_Type { get; set; }

        public WSTypes WSType { get; set; }

        public String FullEmail { get; set; }

        /// <summary>
        /// Three paths: return the stored workspace once it has an ID; otherwise fetch it once from
        /// the server when online; otherwise return whatever is stored, which may be null.
        /// </summary>
        public IWWorkspace Workspace
        {
            get
            {
                if (!String.IsNullOrEmpty(m_ParentWorkspace?.ID))
                {
                    return m_ParentWorkspace;
                }
                else if (!_isWorkspaceDataFetched)
                {
                    try
                    {
                        // Reading Server here may resolve and cache _server, which the next line
                        // uses.
                        if (Server?.IsConnected == IWEnumConnectionMode.wsOnLineMode)
                        {
                            string additionalInfo = "";
                            // The out argument replaces m_ParentWorkspace with the server's
                            // result. Only a WebException is caught and logged; other exceptions
                            // propagate to the caller.
                            _server?.RestService.GetWorkspace(m_ParentWorkspace, out m_ParentWorkspace, ref additionalInfo);
                            _isWorkspaceDataFetched = true;
                        }
                    }
                    catch (WebException webProblem) { Log.PublishException(ExceptionType.ConnectServer, webProblem, string.Format("Get Workspace : {0}", m_ParentWorkspace.ID)); }
                }
                return m_ParentWorkspace;
            }
        }

        /// <summary>
        /// Returns an empty string when no server can be resolved. Workspaces use the "/w/" form
        /// and every other type uses "/f/".
        /// </summary>
        public string HttpLink
        {
            get {
                if (Server == null) return "";
                if (WSType == WSTypes.wsTypeWorkspace) {
                    return String.Format(HTTP_LINK_FORMAT_WORKSPACE, Server.RestHostUrl, ID);
                } else {
                    return String.Format(HTTP_LINK_FORMAT_FOLDER, Server.RestHostUrl, ID);
                }
            }
        }

        /// <summary>
        /// An absent attribute gives new DateTime(0), 1 January 0001. A value that converts
        /// directly, such as a DateTime or a date string, is returned as is. Otherwise the value is
        /// read as a long and passed to MiscUtility.FromUnixTime. If both conversions fail, the
        /// zero date is returned.
        /// </summary>
        private DateTime GetDataTimeValueByAttribute(WSProfileAttributeID attribute)
        {
            object obj = GetAttributeValueByID(attribute);
            if (obj == null)
                return new DateTime(0);

            try
            {
                return (DateTime)Convert.ChangeType(obj, typeof(DateTime));
            }
            catch
            {
                try
                {
                    return MiscUtility.FromUnixTime((long)Convert.ChangeType(obj, typeof(long)));
                }
                catch {}
            }

            return new DateTime(0);
        }
        #endregion

        #region IWObject Interface
        public IWAdditionalProperties AdditionalProperties { get; set; }

        /// <summary>
        /// The lookup is cached in _server once found, and ServerName is filled from the server's
        /// Display_name when it is empty.
        /// </summary>
        public IWDaldaTiaServer Server
        {
            get
            {
                if (_server == null)
                    _server = WServerMgr.Instance.GetServer(this);
                if (_server != null && String.IsNullOrEmpty(ServerName))
                    ServerName = _server.Display_name;

                return _server;
            }
        }
        #endregion

        /// <summary>
        /// Returns the parsed root so subclasses can read more fields, or null when parsing fails.
        /// An exception raised while filling fields is also caught and logged as invalid JSON, but
        /// the root is still returned and fields set before the failure stay set.
        /// </summary>
        protected JToken CreateFolderObjectFromJToken(string json, string url = null) {
            JToken root = null;
            try
            {
                root = JObject.Parse(json);
                CreateFolderObjectFromJToken(root, url);
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", json));
            }
            return root;
        }

        private void CreateFolderObjectFromJToken(JToken fldobj, string url = null)
        {
            // An object without a "wstype" token is ignored completely, leaving all defaults.
            if(fldobj == null || fldobj.SelectToken("wstype") == null)
                return;
            
            // The raw JToken, possibly null, is stored as the attribute value; getters convert it
            // later.
            SetAttributeByID(WSProfileAttributeID.wsDatabase, fldobj["database"]);
            SetAttributeByID(WSProfileAttributeID.wsDefaultSecurity, fldobj["default_security"]);
            SetAttributeByID(WSProfileAttributeID.wsEditDate, fldobj["edit_date"]);
            // Rights are reset to none first, so an empty value leaves no rights. Enum.Parse
            // accepts member names or comma-separated names, and an unknown name throws, which
            // ends the fill in the caller's catch.
            if (fldobj["effective_security"] != null)
            {
                EffectiveRights = 0;
                string strEffectiveSecurity = fldobj["effective_security"].ToString();
                if (!String.IsNullOrEmpty(strEffectiveSecurity))
                {
                    EffectiveRights = (WSAccessRights)Enum.Parse(typeof(WSAccessRights), strEffectiveSecurity);
                }
            }
            if (fldobj["is_external_as_normal"] != null) { Is_External_as_normal = Convert.ToBoolean(fldobj["is_external_as_normal"].ToString()); }
            if (fldobj["folder_type"] != null) { Folder_Type = fldobj["folder_type"].ToString(); }
            // A missing "has_subfolders" key gives false, not the previous value.
            Has_SubFolders = fldobj.SelectToken("has_subfolders") != null && Convert.ToBoolean(fldobj.SelectToken("has_subfolders").ToString());
            if (fldobj["id"] != null)
            {
                ID = fldobj["id"].ToString();
                // InternalID depends on both the source url and the id.
                InternalID = _util.GetInternalID(url, ID);
            }
            if (fldobj["is_container_saved_search"] != null) { Is_Container_Saved_Search = Convert.ToBoolean(fldobj["is_container_saved_search"].ToString()); }
            if (fldobj["is_content_saved_search"] != null) { Is_Content_Saved_Search = Convert.ToBoolean(fldobj["is_content_saved_search"].ToString()); }
            if (fldobj["is_hidden"] != null) { Is_Hidden = Convert.ToBoolean(fldobj["is_hidden"].ToString()); }
            SetAttributeByID(WSProfileAttributeID.wsDescription, fldobj["description"]);
            SetAttributeByID(WSProfileAttributeID.wsName, fldobj["name"]);
            SetAttributeByID(WSProfileAttributeID.wsOwner, fldobj["owner"]);
            if (fldobj["profile"] != null && fldobj["profile"]["class"] != null) { SetAttributeByID(WSProfileAttributeID.wsClass, fldobj["profile"]["class"]); }
            if (fldobj["profile"] != null && fldobj["profile"]["subclass"] != null) { SetAttributeByID(WSProfileAttributeID.wsSubclass, fldobj["profile"]["subclass"]); }
            if (fldobj["parent_id"] != null) { Parent_ID = fldobj["parent_id"].ToString(); }
            SetAttributeByID(WSProfileAttributeID.wsSubtype, fldobj["subtype"]);
            // Runs even when the key is missing, so the parent workspace is always created here.
            Workspace_ID = fldobj.SelectToken("workspace_id")?.ToString();
            Workspace_Name = fldobj.SelectToken("workspace_name")?.ToString();
            View_Type = fldobj.SelectToken("view_type")?.ToString();

            // Any other text, including "tab" and unknown values, maps to wsTypeUnknown.
            if (fldobj["wstype"] != null)
            {
                if (fldobj["wstype"].ToString() == TYPE_FOLDER) WSType = WSTypes.wsTypeFolder;
                else if (fldobj["wstype"].ToString() == TYPE_DOCUMENT_SEARCH_FOLDER) WSType = WSTypes.wsTypeSearchFolder;
                else if (fldobj["wstype"].ToString() == TYPE_WORKSPACE) WSType = WSTypes.wsTypeWorkspace;
                else if (fldobj["wstype"].ToString() == TYPE_WORKSPACE_SHORTCUT) WSType = WSTypes.wsTypeWorkspaceShortcut;
                else if (fldobj["wstype"].ToString() == TYPE_FOLDER_SHORTCUT) WSType = WSTypes.wsTypeFolderShortcut;
                else WSType = WSTypes.wsTypeUnknown;
            }
        }

        /// <summary>
        /// An id needs at least one non-'!' character, then '!', then digits to the end. "db!12"
        /// passes; "db!x", "!12" and "a!b!3" fail.
        /// </summary>
        public static bool IsWellFormedIdString(string id)
        {
            return !String.IsNullOrEmpty(id) && Regex.Match(id, @"^[^!]+!\d+$").Success;
        }
    }
}
