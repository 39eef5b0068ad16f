/*
 * Models a workspace, and a shortcut to one, as COM-visible objects whose profile values live in
 * the attribute store inherited from WProfiledContainer. The file also holds a small list type for
 * workspace search parameters. A JSON profile enters through the constructor and is parsed by the
 * string overload of CreateWorkspaceObjectFromJToken. The JToken overload then copies it key by
 * key into attributes and plain properties, and the typed getters read those attributes back,
 * substituting an empty string, zero, false or DateTime.MinValue when a value is absent. The
 * server is looked up lazily and cached in _server, which also changes what ServerName reports,
 * while a shortcut additionally records its target, which Resolve turns into a cached WWorkspace.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
	/// <summary>
	/// Workspace object exposed to COM; most properties are thin typed views over attribute IDs, so
	/// a getter and its setter always share one attribute slot.
	/// </summary>
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("057727A0-0EAC-4D9A-8C80-C77D05F448A0")]
	[ProgId("daldaTia.iwObjects.WWorkspace")] 
	[ComVisible(true)]

	public class WWorkspace : WProfiledContainer, IWWorkspace
	{
		/// <summary>
		/// Server found by the Server getter and reused afterwards; while it is null, ServerName
		/// falls back to the base value.
		/// </summary>
		private IWDaldaTiaServer _server;

        /// <summary>
        /// Accepted wstype values in a JSON profile; the parser compares them ignoring case, but
        /// the shortcut constructor matches the target's wstype against TYPE_WORKSPACE with exact
        /// case.
        /// </summary>
        protected const string TYPE_WORKSPACE = "workspace";
        protected const string TYPE_WORKSPACE_SHORTCUT = "workspace_shortcut";
        /// <summary>
        /// Format for HttpLink, where {0} is the server's REST host and {1} the object ID, so host
        /// H and ID 7 give H/work/link/w/7.
        /// </summary>
        private const string HTTP_LINK_FORMAT_WORKSPACE = "{0}/work/link/w/{1}";

        /// <summary>
        /// Helper used to derive InternalID from the source url; being NonSerialized, it is not
        /// written when the object is serialized.
        /// </summary>
        [NonSerialized]
        protected InternalUtil _util;

        /// <summary>
        /// Raw IWL text; its setter also extracts a server name from it.
        /// </summary>
        private string _iwl;
        
        #region Constructors
        
        /// <summary>
        /// Creates an empty workspace with no rights and type WS_WORKSPACE; every attribute reads
        /// back as its default until set.
        /// </summary>
        public WWorkspace()
		{
            InitializeMembers();
        }

        /// <summary>
        /// Members must be initialised first because parsing writes into m_Fields and uses _util;
        /// invalid or non-workspace JSON leaves those defaults in place.
        /// </summary>
        public WWorkspace(string json, string url = null)
        {
            InitializeMembers();
            CreateWorkspaceObjectFromJToken(json, url);
		}

        /// <summary>
        /// Shared setup for every constructor, including the shortcut's: a fresh attribute table,
        /// no rights, workspace type, and no cached server or IWL.
        /// </summary>
        void InitializeMembers()
		{
			m_Fields = new Hashtable();
            EffectiveRights = WSAccessRights.WSACCESS_NONE;
			WSType = WSTypes.WS_WORKSPACE;
            _server = null;
            _util = new InternalUtil();
            _iwl = null;
		}     
        #endregion

        /////////////////////////////////////////////////////////
        // Object

        /// <summary>
        /// Unique id assigned by Worksite to a Worksite object
        /// </summary>
        public string ObjectID
        {
            // ID belongs to the base container; the JSON parser fills it from the "id" key.
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// Type (e.g., WS_DOCUMENT) of a Worksite object instance.
        /// </summary>
        public WSTypes ObjectType
        {
            get
            {
                return WSType;
            }
        }

        /////////////////////////////////////////////////////////
        // IWObject
        /// <summary>
        /// Logged-in user's effective rights on this object 
        /// </summary>
        public WSAccessRights EffectiveRights
        {
            get; set;
        }

        /// <summary>
        /// Last activity date of the Worksite object.
        /// </summary>
        public DateTime ActivityDate
        {
            get
            {
                // The stored value may be a date or a Unix time number;
                // GetDataTimeValueByAttribute handles both and yields DateTime.MinValue when
                // neither fits.
                return GetDataTimeValueByAttribute(WSProfileAttributeID.WSP_ACTIVITY_DATE);
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_ACTIVITY_DATE, value);
            }
        }

        #region Subfolders/Contents
        /// <summary>
        /// Subfolders of a folder object
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IWObjects SubFolders
        {
            get; set;
        }

        /// <summary>
        /// Contents of a folder object
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IWObjects Contents
        {
            get; 
        }

        /// <summary>
        /// Populate object property values 
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void Refresh()
        {
        }

        /// <summary>
        /// Update the object; does nothing
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void Update()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Name of workspace author
        /// </summary>
        public string Author
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_AUTHOR);
                // A missing attribute reads as an empty string rather than null; the other
                // string-valued attribute properties follow the same pattern.
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_AUTHOR, value);
            }
        }

        /// <summary>
        /// Class of the workspace
        /// </summary>
        public string Class
        {

            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_CLASS);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_CLASS, value);
            }
        }

        /// <summary>
        /// Create date of the workspace
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.WSP_CREATE_DATE);
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_CREATE_DATE, value);
            }
        }

        /// <summary>
        /// Last edit date of the workspace
        /// </summary>
        public DateTime EditDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.WSP_EDIT_DATE);
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_EDIT_DATE, value);
            }
        }
        
        /// <summary>
        /// Custom defined field 1 
        /// </summary>
        public string Custom1
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_CUSTOM1);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_CUSTOM1, value);
            }
        }

        /// <summary>
        /// Custom defiend field 2 
        /// </summary>
        public string Custom2
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_CUSTOM2);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_CUSTOM2, value);
            }
        }

        /// <summary>
        /// Custom defined field 3  
        /// </summary>
        public string Custom3
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_CUSTOM3);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_CUSTOM3, value);
            }
        }

        /// <summary>
        /// Default security setting level 
        /// </summary>
        public string DefaultSecurity
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_DEFAULT_SECURITY);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_DEFAULT_SECURITY, value);
            }
        }

		/// <summary>
		/// Document type of the workspace 
		/// </summary>
		[ExcludeFromCodeCoverage]
		public string DocType { get; set; }
		
        /// <summary>
        /// Unique number for a newly created workspace 
        /// </summary>
        public long DocNum
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_DOCUMENT_NUMBER);
                // A missing number reads as 0, while a stored value that cannot become a long
                // makes Convert.ChangeType throw.
                return v == null ? 0 : (long)Convert.ChangeType(v, typeof(long));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_DOCUMENT_NUMBER, value);
            }
        }
        
        /// <summary>
        /// Last profile edit date 
        /// </summary>
        public DateTime EditProfileDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.WSP_EDIT_PROFILE_DATE);
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_EDIT_PROFILE_DATE, value);
            }
        }
        
        /// <summary>
        /// Flag if to search for external object as normal. 
        /// </summary>
        public Boolean Is_External_as_normal
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_IS_EXTERNAL_AS_NORMAL);
                // A missing flag reads as false; the other Boolean attribute properties use the
                // same rule.
                return v == null ? false : (Boolean)Convert.ChangeType(v, typeof(Boolean));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_IS_EXTERNAL_AS_NORMAL, value);
            }
        }
        
        /// <summary>
        /// File created date of workspace
        /// </summary>
        public DateTime FileCreateDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.WSP_FILE_CREATE_DATE);
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_FILE_CREATE_DATE, value);
            }
        }

        /// <summary>
        /// File last edit date of workspace
        /// </summary>
        public DateTime FileEditDate
        {
            get
            {
                return GetDataTimeValueByAttribute(WSProfileAttributeID.WSP_FILE_EDIT_DATE);
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_FILE_EDIT_DATE, value);
            }
        }
        
        /// <summary>
        /// Flag if a container object has attachment  
        /// </summary>
        public Boolean HasAttachment
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_HAS_ATTACHMENT);
                return v == null ? false : (Boolean)Convert.ChangeType(v, typeof(Boolean));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_HAS_ATTACHMENT, value);
            }
        }
        
        /// <summary>
        /// Is there sub folders in a folder 
        /// </summary>
        [ExcludeFromCodeCoverage]
        public Boolean Has_SubFolders
        { get; set; }

        /// <summary>
        /// Is there documents in a folder 
        /// </summary>
        [ExcludeFromCodeCoverage]
        public Boolean Has_Documents
        { get; set; }

        /// <summary>
        /// Flag to indicate if the workspace is in use 
        /// </summary>
        public Boolean InUse
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_IN_USE);
                return v == null ? false : (Boolean)Convert.ChangeType(v, typeof(Boolean));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_IN_USE, value);
            }
        }
        
        /// <summary>
        /// Flag to indicate if the workspace is checked out 
        /// </summary>
        public Boolean IsCheckedOut
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_IS_CHECKED_OUT);
                return v == null ? false : (Boolean)Convert.ChangeType(v, typeof(Boolean));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_IS_CHECKED_OUT, value);
            }
        }

        /// <summary>
        /// Is the checked out workspace a saved search work pace 
        /// </summary>
        [ExcludeFromCodeCoverage]
        public Boolean Is_Container_Saved_Search
        { get;  set; }

        /// <summary>
        /// Is the checked out workspace contents a saved workspace? 
        /// </summary>
        [ExcludeFromCodeCoverage]
        public Boolean Is_Content_Saved_Search
        { get; set; }

        /// <summary>
        ///  Whether this workspace exist in external library path 
        /// </summary>
        public Boolean IsExternal
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_IS_EXTERNAL);
                return v == null ? false : (Boolean)Convert.ChangeType(v, typeof(Boolean));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_IS_EXTERNAL, value);
            }
        }

        /// <summary>
        /// Return the user hidden status either true or false 
        /// </summary>
        public Boolean Is_Hidden
        { get; set; }
        
        /// <summary>
        /// Is Hipaa status for the given object is true or false.
        /// </summary>
        public bool IsHiPaa
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_IS_HIPAA);
                return v == null ? false : (Boolean)Convert.ChangeType(v, typeof(Boolean));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_IS_HIPAA, value);
            }
        }

        /// <summary>
        /// The IWL
        /// </summary>
        public string IWL
        {
            get { return _iwl; }
            set
            {
                _iwl = value;

                // A null or empty IWL is stored but leaves ServerName untouched.
                if (!String.IsNullOrEmpty(_iwl))
                {
                    // The lazy capture stops at the first '&' after ':dms=', so x:dms=abc&lib=d
                    // sets ServerName to abc; without a following '&' nothing matches and
                    // ServerName keeps its previous value.
                    var m = Regex.Match(_iwl, @":dms=(.+?)\&");
                    if (m.Success)
                    {
                        // Goes through the ServerName setter below, which writes the base
                        // property.
                        ServerName = m.Groups[1].Value;
                    }
                }
            }
        }

        /// <summary>
        /// The login name of the Worksite user who last modified the class.
        /// </summary>
        public string LastUser
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_LAST_USER);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_LAST_USER, value);
            }
        }

        /// <summary>
        /// Where the workspace resides. For locations in the current Worksite
        /// library, the ID is returned. For document locations on a file system, 
        /// the path to the document is returned 
        /// </summary>
        public string Location
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_LOCATION);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_LOCATION, value);
            }
        }

        /// <summary>
        /// Name of the workspace   
        /// </summary>
        public string Name
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_NAME);

                // Falls back to the description when no name is stored, so a profile carrying only
                // "description" still shows a name.
                if (v == null)
                {
                    v = GetAttributeValueByID(WSProfileAttributeID.WSP_DESCRIPTION);
                }

                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_NAME, value);
            }
        }

        /// <summary>
        /// Description of the workspace
        /// </summary>
        public string Description
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_DESCRIPTION);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_DESCRIPTION, value);
            }
        }

        /// <summary>
        /// The login name of the Worksite user who last edited the document.
        /// </summary>
        public string Operator
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_OPERATOR);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_OPERATOR, value);
            }
        }

        /// <summary>
        /// Name of workspace author
        /// </summary>
        public override string Owner
        {
            get
            {
                // Reads and writes the same WSP_AUTHOR attribute as Author, so the two properties
                // always show one value.
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_AUTHOR);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_AUTHOR, value);
            }
        }
        
		/// <summary>
		/// Author description
		/// </summary>
		public override string Owner_Description
		{
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_AUTHOR_DESCRIPTION);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_AUTHOR_DESCRIPTION, value);
            }
		}

        /// <summary>
        /// Size of a document in kilobytes (0, if not a default document)
        /// </summary>
        public long Size
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_SIZE);
                return v == null ? 0 : (long)Convert.ChangeType(v, typeof(long));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_SIZE, value);
            }
        }

        /// <summary>
        /// Searchable Subtype of Workspace 
        /// </summary>
        public string SubType
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_SUBTYPE);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_SUBTYPE, value);
            }
        }

        /// <summary>
        /// Doctype of workspace 
        /// </summary>
        public string Type
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_TYPE);
                return v == null ? string.Empty : (string)Convert.ChangeType(v, typeof(string));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_TYPE, value);
            }
        }

        /// <summary>
        /// Version number of workpace 
        /// </summary>
        public long VersionNumber
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_VERSION);
                return v == null ? 0 : (long)Convert.ChangeType(v, typeof(long));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_VERSION, value);
            }
        } 

        /// <summary>
        /// Return the "WS Type" of the workspace
        /// </summary>
        public WSTypes WSType { get; set; }

        /// <summary>
        /// Typically formated as "domain/name" 
        /// </summary>
        public string FullEmail { get; set; }

        /// <summary>
        /// Folder type
        /// </summary>
        public string Folder_Type { get; set; }

        /// <summary>
        /// Parent folder object of a given object
        /// 
        /// Not used.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IWFolder Parent
        {
            // Always null; no parent is kept for a workspace.
            get { return null; }
        }

        /// <summary>
        /// Folder view type, default to empty string
        /// 
        /// Not used.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string View_Type
        {
            get { return ""; }
        }

        /// <summary>
        /// Containing workspace
        /// 
        /// Not used
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IWWorkspace Workspace
        {
            get { return null; }
        }

        /// <summary>
        /// Retain days property of a document.
        /// </summary>
        public long RetainDays
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_RETAIN_DAYS);
                return v == null ? 0 : (long)Convert.ChangeType(v, typeof(long));
            }
        
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_RETAIN_DAYS, value);
            }
        }

        /// <summary>
        /// The link of the object
        /// </summary>
        public string HttpLink
        {
            get
            {
                // Reading Server may start the lazy server lookup; without a server the link is an
                // empty string.
                if (Server != null)
                {
                    return string.Format(HTTP_LINK_FORMAT_WORKSPACE, Server.RestHostUrl, ID);
                }
                return "";
            }
        }

        /// <summary>
        /// Parent folder id
        /// </summary>
        public string Parent_ID { get; set; }
        #endregion

        #region Helper functions
        private DateTime GetDataTimeValueByAttribute(WSProfileAttributeID attribute)
		{
			// A null attribute skips both conversions and returns DateTime.MinValue.
			var v = GetAttributeValueByID(attribute);

            if (v != null)
            {
                try
                {
                    // First attempt: the stored value converts directly to a DateTime.
                    return (DateTime)Convert.ChangeType(v, typeof(DateTime));
                }
                catch
                {
                    try
                    {
                        // Second attempt: the value is taken as a Unix time number and converted
                        // by MiscUtility.FromUnixTime; a failure here is swallowed as well.
                        return MiscUtility.FromUnixTime((long)Convert.ChangeType(v, typeof(long)));
                    }
                    catch
                    {
                    }
                }
            }

            // Reached when the attribute is missing or neither conversion worked, so
            // DateTime.MinValue stands for no date.
            return DateTime.MinValue;
		}        
		#endregion
		/////////////////////////////////////////////////////////
		// IWFolder

		/// <summary>
		/// More properties ...
		/// </summary>
		public IWAdditionalProperties AdditionalProperties {get; set;}

        /// <summary>The Server</summary>
		public IWDaldaTiaServer Server
		{
			get
			{
				// The lookup runs on first access and again on every access while earlier lookups
				// returned null; a server once found is reused.
				if (null == _server)
				{
					_server = WServerMgr.Instance.GetServer(this);
				}

				return _server;
			}
		}

        /// <summary>
        /// Display name of the server (replacing ServerName)
        /// </summary>
        public new string ServerName
        {
            get
            {
                // Reads the field, not Server, so asking for the name never starts a lookup; once
                // a server is cached, its display name replaces any value set here.
                if (_server != null)
                {
                    return _server.Display_name;
                }
                return base.ServerName;
            }
            set
            {
                // Only the base value changes, and it is shown only while no server is cached.
                base.ServerName = value;
            }
        }

        /// <summary>
        /// Database of document
        /// </summary>        
        public string Database
        {
            get
            {
                object v = GetAttributeValueByID(WSProfileAttributeID.WSP_DATABASE);
                if (v != null)
                {
                    return (string)Convert.ChangeType(v, typeof(string));
                }
                else
                {
                    // With no stored database, the name is recovered from the object ID through a
                    // new InternalUtil instance; an ID it cannot resolve yields an empty string.
                    InternalUtil util = new InternalUtil();
                    IWObject info = util.GetPartialObjectInfoFromID(ID);
                    if (info != null)
                    {
                        return info.Database;
                    }

                    return string.Empty;
                }
            }      
            set
            {
                SetAttributeByID(WSProfileAttributeID.WSP_DATABASE, value);
            }
        }        

        /// <summary>
        /// Create a workspace from javascript format 
        /// </summary>
        /// <param name="wsProfile"> A json representation of a workspace object</param>
        /// <param name="url"> The url the workspace was read from</param>
        /// <returns></returns>
        protected JToken CreateWorkspaceObjectFromJToken(string wsProfile, string url = null)
		{
			// Null or empty JSON returns null without logging.
			if (string.IsNullOrEmpty(wsProfile)) return null;

            JToken o = null;
            try
            {
                // A parse failure throws before o is assigned, so o stays null and callers such as
                // the shortcut constructor can tell that nothing was loaded.
                o = JObject.Parse(wsProfile);
                // An exception while populating, for example from Convert.ToBoolean on flag text
                // other than true or false, lands in the same catch; o is then already set and is
                // still returned, with only part of the profile copied.
                CreateWorkspaceObjectFromJToken(o, url);
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", wsProfile));
            }

			return o;
		}

        private void CreateWorkspaceObjectFromJToken(JToken obj, string url = null)
        {
            // Only profiles whose wstype is workspace or workspace_shortcut, in any letter case,
            // are copied; anything else leaves the object unchanged.
            if (obj == null || obj.SelectToken("wstype") == null ||
                (!string.Equals(obj.SelectToken("wstype").ToString(), TYPE_WORKSPACE, StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(obj.SelectToken("wstype").ToString(), TYPE_WORKSPACE_SHORTCUT, StringComparison.OrdinalIgnoreCase)))
                return;

            // Each SetAttributeByID receives the raw JToken, which is null when the key is absent
            // from the profile.
            SetAttributeByID(WSProfileAttributeID.WSP_ACTIVITY_DATE, obj["activity_date"]);
            SetAttributeByID(WSProfileAttributeID.WSP_AUTHOR, obj["author"]);
            SetAttributeByID(WSProfileAttributeID.WSP_CLASS, obj["class"]);
            SetAttributeByID(WSProfileAttributeID.WSP_CREATE_DATE, obj["create_date"]);

            int i = 1;
            const int attributeBaseNumber_custom = (int)WSProfileAttributeID.WSP_CUSTOM1;

            // Pairs consecutive IDs from WSP_CUSTOM1 with keys custom1, custom2 and so on: pass
            // one uses WSP_CUSTOM1 with custom1, then the update step sets id_c to base+1 and i to
            // 2, so pass k pairs base+k-1 with customk until id_c passes the bound in the
            // condition.
            for (WSProfileAttributeID id_c = (WSProfileAttributeID)attributeBaseNumber_custom; id_c <= (WSProfileAttributeID)54; id_c = ((WSProfileAttributeID)(attributeBaseNumber_custom + (i++))))
            {
                var key = string.Format("custom{0}", i);
                SetAttributeByID(id_c, obj[key]);
            }

            i = 1;
            var attributeBaseNumber_custom_description = (int)WSProfileAttributeID.WSP_CUSTOM1_DESCRIPTION;
            // Description IDs are consecutive from WSP_CUSTOM1_DESCRIPTION but the JSON keys are
            // not: after custom12_description the counter jumps, so the next ID pairs with
            // custom29_description, and the loop runs until the bound in its condition.
            for (WSProfileAttributeID d_c = (WSProfileAttributeID)attributeBaseNumber_custom_description; d_c <= (WSProfileAttributeID)73; d_c++)
            {
                var key = string.Format("custom{0}_description", i++);
                SetAttributeByID(d_c, obj[key]);

                // i equals 13 right after custom12_description has been read, which is the point
                // where the key numbering jumps.
                if (i==13)
                {
                    //jump from 12 to 29
                    i = 29;
                }
            }

            SetAttributeByID(WSProfileAttributeID.WSP_AUTHOR_DESCRIPTION, obj["author_description"]);
            SetAttributeByID(WSProfileAttributeID.WSP_OPERATOR_DESCRIPTION, obj["operator_description"]);
            SetAttributeByID(WSProfileAttributeID.WSP_CLASS_DESCRIPTION, obj["class_description"]);
            SetAttributeByID(WSProfileAttributeID.WSP_SUB_CLASS, obj["sub_class"]);
            SetAttributeByID(WSProfileAttributeID.WSP_SUB_CLASS_DESCRIPTION, obj["sub_class_description"]);
            SetAttributeByID(WSProfileAttributeID.WSP_TYPE_DESCRIPTION, obj["type_description"]);
            SetAttributeByID(WSProfileAttributeID.WSP_DATABASE, obj["database"]);

            SetAttributeByID(WSProfileAttributeID.WSP_DEFAULT_SECURITY, obj["default_security"]);
            SetAttributeByID(WSProfileAttributeID.WSP_DOCUMENT_NUMBER, obj["document_number"]);

            SetAttributeByID(WSProfileAttributeID.WSP_EDIT_DATE, obj["edit_date"]);
            SetAttributeByID(WSProfileAttributeID.WSP_EDIT_PROFILE_DATE,  obj["edit_profile_date"]);

            SetAttributeByID(WSProfileAttributeID.WSP_HAS_ATTACHMENT, obj["has_attachment"]);
            SetAttributeByID(WSProfileAttributeID.WSP_IS_EXTERNAL_AS_NORMAL, obj["is_external_as_normal"]);

            SetAttributeByID(WSProfileAttributeID.WSP_FILE_CREATE_DATE, obj["file_create_date"]);
            SetAttributeByID(WSProfileAttributeID.WSP_FILE_EDIT_DATE, obj["file_edit_date"]);
            
            // These flags use Convert.ToBoolean on the token text: an absent key gives false, true
            // or false in any letter case converts, and any other text throws and stops the rest
            // of the copy.
            Has_SubFolders = (obj.SelectToken("has_subfolders") != null && Convert.ToBoolean(obj.SelectToken("has_subfolders").ToString())) ? true : false;
            // ID has to be set before InternalID, which is computed from it.
            ID = (obj.SelectToken("id"))?.ToString();
            // InternalID is derived only when the source url is known; otherwise it is set to
            // null.
            InternalID = (!string.IsNullOrEmpty(url)) ? _util.GetInternalID(url, ID) : null;

            SetAttributeByID(WSProfileAttributeID.WSP_IN_USE, obj.SelectToken("is_in_use"));
            SetAttributeByID(WSProfileAttributeID.WSP_IN_USE_BY, obj.SelectToken("in_use_by"));
            SetAttributeByID(WSProfileAttributeID.WSP_INDEXABLE, obj.SelectToken("indexable"));

            SetAttributeByID(WSProfileAttributeID.WSP_IS_CHECKED_OUT, obj.SelectToken("is_checked_out"));
            Is_Container_Saved_Search = (obj.SelectToken("is_container_saved_search") != null && Convert.ToBoolean(obj.SelectToken("is_container_saved_search").ToString())) ? true : false;
            Is_Content_Saved_Search = (obj.SelectToken("is_content_saved_search") != null && Convert.ToBoolean(obj.SelectToken("is_content_saved_search").ToString())) ? true : false;

            SetAttributeByID(WSProfileAttributeID.WSP_IS_EXTERNAL, obj.SelectToken("is_external"));
            // Writes the same attribute as the earlier is_external_as_normal line, now through the
            // property setter as a Boolean rather than the raw token.
            Is_External_as_normal = (obj.SelectToken("is_external_as_normal") != null && Convert.ToBoolean(obj.SelectToken("is_external_as_normal").ToString())) ? true : false;
            Is_Hidden = (obj.SelectToken("is_hidden") != null && Convert.ToBoolean(obj.SelectToken("is_hidden").ToString())) ? true : false;
            SetAttributeByID(WSProfileAttributeID.WSP_IS_HIPAA, obj["is_hipaa"]);

            // Setting IWL here also fills ServerName when the text contains a :dms= segment
            // followed by '&'.
            IWL = (obj.SelectToken("iwl"))?.ToString();
           
            SetAttributeByID(WSProfileAttributeID.WSP_LAST_USER, obj.SelectToken("last_user"));
            SetAttributeByID(WSProfileAttributeID.WSP_LOCATION, obj.SelectToken("location"));
			
            SetAttributeByID(WSProfileAttributeID.WSP_DESCRIPTION, obj.SelectToken("description"));
            SetAttributeByID(WSProfileAttributeID.WSP_NAME, obj.SelectToken("name"));
            SetAttributeByID(WSProfileAttributeID.WSP_OPERATOR, obj.SelectToken("operator"));
            SetAttributeByID(WSProfileAttributeID.WSP_RETAIN_DAYS, obj.SelectToken("retain_days"));
            // Owner writes WSP_AUTHOR, so this replaces the value copied from "author" above with
            // the "owner" text, passing null when that key is absent.
            Owner = obj.SelectToken("owner")?.ToString();
            // Owner_Description writes WSP_AUTHOR_DESCRIPTION again from the same key used
            // earlier, this time as a string.
            Owner_Description = (obj.SelectToken("author_description"))?.ToString();
            SetAttributeByID(WSProfileAttributeID.WSP_SIZE, obj.SelectToken("size"));
            SetAttributeByID(WSProfileAttributeID.WSP_SUBTYPE, obj.SelectToken("subtype"));
            SetAttributeByID(WSProfileAttributeID.WSP_TYPE, obj.SelectToken("type"));
            SetAttributeByID(WSProfileAttributeID.WSP_VERSION, obj.SelectToken("version"));

            // The guard at the top ensures that exactly one of these two branches runs.
            if (string.Compare(obj.SelectToken("wstype").ToString(), TYPE_WORKSPACE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                WSType = WSTypes.WS_WORKSPACE;
            }
            else if (string.Compare(obj.SelectToken("wstype").ToString(), TYPE_WORKSPACE_SHORTCUT, StringComparison.OrdinalIgnoreCase) == 0)
            {
                WSType = WSTypes.WS_WORKSPACE_SHORTCUT;
            }
        }
    }

    /// <summary>WWorkspaceShortcut class</summary>
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8A2A56DE-FCFA-4DCF-8BB6-DCB4C527025C")] 
	[ComVisible(true)]
    [ExcludeFromCodeCoverage]
    public class WWorkspaceShortcut : WWorkspace, IWWorkspaceShortcut
	{
		/// <summary>
		/// base() has already set WS_WORKSPACE; this replaces it with the shortcut type.
		/// </summary>
		public  WWorkspaceShortcut() : base()
		{ 
			WSType = WSTypes.WS_WORKSPACE_SHORTCUT;
		}


        /// <summary>
        /// Implicitly runs the parameterless base constructor, so members are initialised before
        /// parsing; the shared parser sets WSType to the shortcut type when the profile's wstype
        /// says so.
        /// </summary>
        public WWorkspaceShortcut(string json, string url = null)
        {
            JToken o = null;
            o = CreateWorkspaceObjectFromJToken(json, url);
            // Nothing more is read when the JSON was empty or could not be parsed.
            if (o == null)
                return;

            // The target is optional; without it every Target property keeps its default and
            // Resolve returns null.
            JToken pT = o.SelectToken("target");
            if (pT != null)
            {
                TargetDatabase = (pT.SelectToken("database"))?.ToString();
                TargetID = (pT.SelectToken("id"))?.ToString();
                TargetSubType = (pT.SelectToken("subtype"))?.ToString();
                // Any target wstype other than an exact, case-sensitive workspace leaves
                // TargetWStype at its default value.
                if (pT.SelectToken("wstype") != null && (pT.SelectToken("wstype")).ToString() == TYPE_WORKSPACE)
                {
                    TargetWStype = WSTypes.WS_WORKSPACE;
                }
            }
        }

        /// <summary>
        /// Workspace built by the first successful Resolve and returned unchanged on later calls.
        /// </summary>
        private WWorkspace _targetWS;
		/// <summary>
		/// Builds a lightweight WWorkspace only from the target fields, without loading it from a
		/// server; Target values changed after the first successful call are not reflected, because
		/// the cached instance is returned.
		/// </summary>
		public IWWorkspace Resolve()
        {
            if (_targetWS != null)
            {
                return _targetWS;
            }

            if (!string.IsNullOrEmpty(TargetID))
            {
                _targetWS = new WWorkspace();
                _targetWS.ID = TargetID;
                // Database goes through the attribute setter, so when TargetDatabase is set the
                // new object's Database getter returns it without an ID lookup.
                _targetWS.Database = TargetDatabase;
                _targetWS.WSType = TargetWStype;
                _targetWS.SubType = TargetSubType;
                return _targetWS;
            }

            return null;
        }

#region IWWorkspaceShortcut
		public string TargetDatabase { get; set; }

		public string TargetID { get; set; }

		public string TargetSubType { get; set; }

		public WSTypes TargetWStype { get; set; }
#endregion
	}

    /// <summary>WWorkspaceSearchParameter class</summary>
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("9DB1CF55-71BB-4B35-BBBF-5B1C0D636C98")] 
	[ComVisible(true)]
	public class WWorkspaceSearchParameter : IWWorkspaceSearchParameter
	{
		public WWorkspaceSearchAttributeID Attribute {get;set;}
		public string Value{get;set;}
	}

	/// <summary>WWorkspaceSearchParameters class</summary>
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("98628004-07AD-418B-99F8-996C4DF9D031")] 
	[ComVisible(true)]
	public class WWorkspaceSearchParameters : IWWorkspaceSearchParameters
	{
		/// <summary>
		/// Holds WWorkspaceSearchParameter items in insertion order; the field is private, so only
		/// Add puts items here.
		/// </summary>
		ArrayList m_arr = new ArrayList();
		/// <summary>
		/// Enumerates parameters in the order they were added.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_arr.GetEnumerator();
		}

		/// <summary>
		/// Appends even when the attribute is already present, so one attribute can appear several
		/// times; the new parameter is returned for the caller to adjust.
		/// </summary>
		public IWWorkspaceSearchParameter Add(WWorkspaceSearchAttributeID AttributeToAdd, string ValueToAdd)
		{
			WWorkspaceSearchParameter par = new WWorkspaceSearchParameter();
			par.Attribute = AttributeToAdd;
			par.Value = ValueToAdd;
			m_arr.Add(par);
			return par;
		}

		public void Clear()
		{
			// Removes every parameter; an enumerator obtained earlier throws on its next MoveNext
			// because the ArrayList has changed.
			m_arr.Clear();
		}

		/// <summary>
		/// A linear scan that returns true at the first parameter with a matching attribute; an
		/// empty list yields false.
		/// </summary>
		public bool Contains(WWorkspaceSearchAttributeID AttributeToTestFor)
		{
			foreach(WWorkspaceSearchParameter p in m_arr)
			{
				if(p.Attribute == AttributeToTestFor)
					return true;
			}
			return false;
		}
	}
}//eon
