/*
 * Holds one document's profile as a table of attribute values keyed by WSProfileAttributeID and
 * exposes typed properties over that table. The table is filled from a REST JSON response, from a
 * DocProfile object, or by copying another IWDocument. Property setters and the loaders write
 * through SetAttributeByID, which coerces the value by field type, keeps the base object's number,
 * version and database in step, and flags the change when tracking is on. Derived state such as
 * DocumentType, VirtualDocumentType, allowed operations and checkout location is computed on read,
 * partly through the lazily cached Server. Virtual IDs take the shape database!number.version,
 * with "offline" as the database part once offline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using static daldaTia.Work.RestServices.WRestRequestContracts;
using static daldaTia.Work.RestServices.WRestResponseContracts;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Net;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Summary description for WDocument.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.Guid("6D67F92B-2BA1-43B4-B0A4-41FAA55604B7"),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.ProgId("daldaTia.iwObjects.WDocument")]
    public class WDocument : WObjectBase, IWDocument
    {
        /// <summary>
        /// Type names matched case-insensitively against the JSON "wstype" token and
        /// DocProfile.WorkType to choose WSType; a value matching none of them leaves WSType as it
        /// was, which InitializeMembers sets to WSDOCUMENT.
        /// </summary>
        const string TYPE_DOCUMENT_SHORTCUT = "document_shortcut";
        const string TYPE_DOCUMENT = "document";
        const string TYPE_EMAIL = "email";

        /// <summary>
        /// Coercion class used by GetFieldType and ValidateValueByType. DateTime and
        /// DateTimeNullable differ on unusable input: a DateTime field still counts as valid and
        /// stores a DateTime, while a DateTimeNullable field rejects the value and yields null.
        /// </summary>
        private enum FieldType
        {
            DateTime = 0,
            Long,
            String,
            Boolean,
            Float,
            DateTimeNullable,
        };
        /// <summary>
        /// Surpress some virtual ID types if user want to.
        /// for example: A document may be online virtual document and I want to get it's virtual ID anyway.
        /// </summary>
        public enum WDocumentIdKind
        {
            /// <summary>
            /// Used by IsWellFormedIdString: OnlineOrOffline only checks the shape of the ID,
            /// Online rejects an "offline" database part, Offline requires it.
            /// </summary>
            OnlineOrOffline = 0,
            Online,
            Offline
        }
        /// <summary>
        /// Attribute values keyed by WSProfileAttributeID. Values are kept as returned by coercion,
        /// so string-type fields loaded from JSON hold the JToken itself, and the getters turn it
        /// into text with Convert.ChangeType.
        /// </summary>
        protected System.Collections.Hashtable m_Fields = null;
        /// <summary>
        /// Maps each attribute written while Track_Change is true to MODIFIED_FLAG; read by
        /// IsAttributeValueChanged and emptied by ResetTrackChanges.
        /// </summary>
        protected System.Collections.Hashtable m_changedFields;
        private string _iwl;
        /// <summary>
        /// Server found through WServerMgr on the first read of Server and kept for later reads;
        /// InitializeMembers resets it to null.
        /// </summary>
        private IWDaldaTiaServer _server;
        /// <summary>
        /// Creates an empty document whose attributes are filled later through setters or Clone.
        /// </summary>
        public WDocument()
        {
            // The date bounds must be set before InitializeMembers and before any attribute is
            // written, because ValidateDateValue compares against them. Left at their default of
            // 0, the upper bound would be 0 ticks and every date would be rejected, which is why
            // each constructor repeats these two lines first.
            SQLDATETIME_MINVALUE_TICKS = SqlDateTime.MinValue.Value.ToUniversalTime().Ticks;   // db minimum timestamp

            SQLDATETIME_MAXVALUE_TICKS = SqlDateTime.MaxValue.Value.ToUniversalTime().Ticks;   // db maximum timestamp
            InitializeMembers();
        }

        /// <summary>
        /// Builds the document from a REST JSON response. Empty input, or text that fails to parse,
        /// leaves a freshly initialized document with no attributes; parse errors are logged as
        /// warnings, not thrown.
        /// </summary>
        public WDocument(string json, string url = null, string filePath = null)
        {
            SQLDATETIME_MINVALUE_TICKS = SqlDateTime.MinValue.Value.ToUniversalTime().Ticks;   // db minimum timestamp

            SQLDATETIME_MAXVALUE_TICKS = SqlDateTime.MaxValue.Value.ToUniversalTime().Ticks;   // db maximum timestamp

            Log.TraceEnter();
            InitializeMembers();
            if (string.IsNullOrEmpty(json))
            {
                Log.TraceExit();
                return;
            }
            JObject jsonObject = null;
            try
            {
                 jsonObject= JObject.Parse(json);
            }
            catch
            {
                Log.Warn("Not valid json file: " + json);
            }
            if(jsonObject == null)
            {
                Log.TraceExit();
                return;
            }

            // The profile may sit under "data", directly at the root, or one level further down
            // under "doc_profile"; the deepest of these that exists is used, so
            // {"data":{"doc_profile":{...}}} ends at the inner object.
            var profileObject = jsonObject.SelectToken("data") ?? jsonObject;
            var docProfile = profileObject.SelectToken("doc_profile");

            if (docProfile != null)
                profileObject = docProfile;

            // Attributes are loaded before the trustee lists, so a documentSecurity list built
            // from the profile's own "documentSecurity" array exists first and UpdateAcls appends
            // to it.
            CreateDocumentObjectFromJToken(profileObject, url, filePath);

            // Trustee arrays are read from the root object, not from the selected profile, and
            // both lists go into the same documentSecurity collection, user entries first and
            // group entries after them.
            var permisions = jsonObject.SelectToken("user_trustees", false);
            UpdateAcls(ref permisions);


            var groupTrustees = jsonObject.SelectToken("group_trustees", false);
            UpdateAcls(ref groupTrustees);

            // Each property of "additionalProperties" that has a value is copied as its name and
            // string value, and properties with an empty name are skipped. For
            // {"ActualSize":"2048"} this adds ActualSize=2048, which Size then prefers over the
            // size attribute.
            docProfile = profileObject.SelectToken("additionalProperties");
            if (docProfile != null)
            {
                foreach (var ap in docProfile.Children())
                {
                    if(ap.HasValues)
                    {
                        JProperty jp = ap as JProperty;
                        if(jp != null) 
                        {
                            if(!string.IsNullOrEmpty(jp.Name))
                            {
                                AdditionalProperties.AddItem(jp.Name, jp.Value.ToString());
                            }
                        }
                    }
                }
            }
            //
            // Updating required fields
            //
            docProfile = profileObject.SelectToken("warnings");
            // Required fields come either as a comma-separated "requiredFields" string or as
            // children each carrying a "field" name. Each name loses its underscores and gets the
            // imProfile prefix, so "author,sub_class" becomes imProfileauthor and
            // imProfilesubclass. RequiredFields is replaced only when this section exists.
            if(docProfile != null)
            {
                var fields = docProfile.SelectToken("requiredFields")?.ToString();
                if (!string.IsNullOrEmpty(fields))
                {
                    var rfs = fields.Split(',');
                    var rfList = new List<WSProfileAttributeID>();
                    foreach (var item in rfs)
                    {
                        // Items are not trimmed, so a space after a comma stays in the name given
                        // to ToEnum. Any exception from ToEnum in this branch is not caught inside
                        // the constructor, unlike the branch below, which logs it and skips that
                        // name.
                        var enumItem = item.Replace("_", "");
                        var attr = MiscUtility.ToEnum<WSProfileAttributeID>("imProfile" + enumItem);
                        rfList.Add(attr);
                    }
                    RequiredFields = rfList.ToArray();
                }
                else if(docProfile.Children().Any())
                {
                    var rfList = new List<WSProfileAttributeID>();
                    // Used when "warnings" has children but no requiredFields string; children
                    // without a non-empty "field" value add nothing to the list.
                    foreach (var child in docProfile.Children())
                    {
                        var name = child.SelectToken("field")?.ToString();
                        if (!string.IsNullOrEmpty(name))
                        {
                            try
                            {
                                var enumItem = name.Replace("_", "");
                                var attr = MiscUtility.ToEnum<WSProfileAttributeID>("imProfile" + enumItem);
                                rfList.Add(attr);
                            }
                            catch(Exception ec)
                            {
                                Log.PublishException(ExceptionType.Caught, ec, $"Try to convert {name} to WSProfileAttributeID");
                            }
                        }
                    }
                    RequiredFields = rfList.ToArray();
                }
            }

            Log.TraceExit();
        }   

        /// <summary>
        /// Builds the document from a DocProfile through ConvertFrom; any other input type leaves
        /// an empty, initialized document.
        /// </summary>
        public WDocument(object input, string url = null)
        {
            SQLDATETIME_MINVALUE_TICKS = SqlDateTime.MinValue.Value.ToUniversalTime().Ticks;   // db minimum timestamp

            SQLDATETIME_MAXVALUE_TICKS = SqlDateTime.MaxValue.Value.ToUniversalTime().Ticks;   // db maximum timestamp

            InitializeMembers();
            ConvertFrom(input, url);
        }
        /// <summary>
        /// Copy constructor: starts from empty state and then copies the other document through
        /// Clone(IWDocument), which returns at once for null.
        /// </summary>
        public WDocument(IWDocument wCopy)
        {
            SQLDATETIME_MINVALUE_TICKS = SqlDateTime.MinValue.Value.ToUniversalTime().Ticks;   // db minimum timestamp

            SQLDATETIME_MAXVALUE_TICKS = SqlDateTime.MaxValue.Value.ToUniversalTime().Ticks;   // db maximum timestamp

            InitializeMembers();
            Clone(wCopy);
        }
        /// <summary>
        /// Initialize the members for the class.
        /// </summary>
        private void InitializeMembers()
        {
            // Resets every piece of per-instance state to its empty form. IsLatest of -1 means not
            // known, as opposed to the 0 and 1 set from is_latest; EffectiveRights starts at read
            // and WSType at document until a loader says otherwise.
            m_Fields = new Hashtable();
            m_changedFields = new Hashtable();
            AdditionalProperties = new WAdditionalProperties();
            _requiredFields = new List<WSProfileAttributeID>();
            IsLatest = -1;
            EffectiveRights = WSAccessRights.WSACCESS_READ;
            WSType = WSTypes.WSDOCUMENT;
            // The document owns its own workspace object, so workspace_id and workspace_name can
            // be set before any workspace is fetched; the Database setter and the Workspace getter
            // fill it further.
            _ws = new WWorkspace();
            _docType = 0;
            _server = null;
            _iwl = null;
        }
        #region Public Properties
        //
        // WSObject type
        //
        public virtual WSTypes ObjectType => WSType;

        /// <summary>
        /// get/set EffectiveRights
        /// </summary>
        public WSAccessRights EffectiveRights { get; set; }

        /// <summary>
        /// get/set author
        /// </summary>
        public string Author
        {
            get
            {
                // Attribute-backed string properties share this pattern: a missing attribute reads
                // as an empty string, and anything stored is converted with Convert.ChangeType,
                // which also handles the JToken values kept by the JSON loader.
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileauthor);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            // Writing an empty string to an attribute not yet stored adds nothing, because
            // SetValue only adds non-empty values; reading it back still gives an empty string.
            set { SetAttributeByID(WSProfileAttributeID.imProfileauthor, value); }
        }
        /// <summary></summary>
        public string Class
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileclass);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileclass, value); }
        }
        /// <summary></summary>
        public string SubClass
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilesubclass);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilesubclass, value); }
        }

        // temporary solution. For New document, EasySave saves documents that do have blank date/time fields.
        // and we shouldn't not call services which getting data based on wrong timestamp.
        long SQLDATETIME_MINVALUE_TICKS;
        /// <summary>
        /// Exclusive bounds in UTC ticks used by ValidateDateValue: a date counts as valid only
        /// when it is strictly later than the minimum and strictly earlier than the maximum.
        /// </summary>
        long SQLDATETIME_MAXVALUE_TICKS;

        /// <summary>
        /// Date properties read through GetDateTimeValueByAttribute, so an absent attribute reads
        /// as DateTime.MinValue. Writes go through the DateTime coercion, which stores the
        /// converted UTC value even outside the SQL range and stores DateTime.MinValue when the
        /// value cannot be converted.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return GetDateTimeValueByAttribute(WSProfileAttributeID.imProfilecreatedate);
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilecreatedate, value); }
        }
        public DateTime EditDate
        {
            get
            {
                return GetDateTimeValueByAttribute(WSProfileAttributeID.imProfileeditdate);
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileeditdate, value); }
        }

        /// <summary>
        /// Falls back to CreateDate when the file creation date is missing, unconvertible or
        /// outside the SQL range; for example a stored DateTime.MinValue fails ValidateDateValue,
        /// so CreateDate is returned. There is no setter, so the attribute is written only through
        /// SetAttributeByID.
        /// </summary>
        public DateTime FileCreateDate
        {
            get
            {
                DateTime fileCreateDate;
                if(!ValidateDateValue(GetDateTimeValueByAttribute(WSProfileAttributeID.imProfilefilecreatedate), out fileCreateDate))
                {
                    fileCreateDate = CreateDate;
                }
                return fileCreateDate;
            }
        }
        /// <summary>
        /// Same fallback as FileCreateDate but to EditDate; the setter writes only the file edit
        /// date attribute, so a value read back may still come from EditDate if the written date is
        /// out of range.
        /// </summary>
        public DateTime FileModifyDate
        {
            get
            {
                DateTime modifyDate;
                if (!ValidateDateValue(GetDateTimeValueByAttribute(WSProfileAttributeID.imProfilefileeditdate), out modifyDate))
                {
                    modifyDate = EditDate;
                }
                return modifyDate;
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilefileeditdate, value); }
        }
        public DateTime EditProfileTime
        {
            get
            {
                return GetDateTimeValueByAttribute(WSProfileAttributeID.imProfileeditprofiletime);
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileeditprofiletime, value); }
        }

        public string Custom1
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilecustom1);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilecustom1, value); }
        }
        public string Custom2
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilecustom2);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilecustom2, value); }
        }

        /// <summary>
        /// Reads fall back to the base object's database when the attribute is absent. Writes keep
        /// three copies in step: the profile attribute, base.Database and the owned workspace's
        /// Database, which the Workspace getter uses for its server lookup.
        /// </summary>
        public string Database
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfiledatabase);
                if (pVal == null) return base.Database;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.imProfiledatabase, value);
                base.Database = value;
                _ws.Database = value;
            }
        }
        public string DefaultSecurity
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfiledefaultsecurity);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfiledefaultsecurity, value); }
        }
        public IWACLs documentSecurity { get; set; }
        public virtual string Description
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilename);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilename, value); }
        }
        /// <summary>
        /// An absent attribute reads as base.BaseNumber. Setting it also updates BaseNumber through
        /// UpdateBaseProperties, and a value whose text does not parse as a long is dropped,
        /// leaving the old number.
        /// </summary>
        public long DocNum
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfiledocnumber);
                if (pVal == null) return base.BaseNumber;
                return ((long)Convert.ChangeType(pVal, typeof(long)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfiledocnumber, value); }
        }
        public virtual string DocExtension
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileextension);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileextension, value); }
        }

        /// <summary>
        /// Boolean attributes read as false when absent. On write the value is parsed from its
        /// text, so true and "True" are stored, while 1 or "yes" fail parsing and are dropped,
        /// leaving the previous value.
        /// </summary>
        public bool HasAttachment
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilehas_attachment);
                return pVal != null && (bool)(Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilehas_attachment, value); }
        }

        /// <summary>
        /// True only when AdditionalProperties holds a non-empty daldaTiaLink item; the
        /// null-conditional reads make a missing collection or item count as false.
        /// </summary>
        public bool HasWorkSiteLink
        {
            get
            {
                return !string.IsNullOrEmpty(AdditionalProperties?.ItemByName("daldaTiaLink")?.Value);
            }
        }

        /// <summary>
        /// Hash value from search result
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Reads fall back to VirtualID when the base ID is empty, so virtual documents still
        /// report an identifier. The setter assigns the base ID first and then copies
        /// base.Database, BaseNumber and BaseVersion into the profile attributes, overwriting
        /// database, number and version set earlier.
        /// </summary>
        public string ID
        {
            get
            {
                if (string.IsNullOrEmpty(base.ID))
                    return VirtualID;
                else
                    return base.ID;
            }

            set
            {
                base.ID = value;
                Database = base.Database;
                DocNum = this.BaseNumber;
                VersionNumber = this.BaseVersion;
            }
        }
        public bool Indexable
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileindexable);
                return pVal != null && (bool)(Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileindexable, value); }
        }
        public bool InUse
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileis_in_use);
                return pVal != null && ((bool)Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileis_in_use, value); }
        }
        public string in_use_by
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilein_use_by);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilein_use_by, value); }
        }
        public bool IsCheckedOut
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileis_checked_out);
                return pVal != null && ((bool)Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileis_checked_out, value); }
        }
        public bool Is_Archived
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileis_archived);
                return pVal != null && ((bool)Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileis_archived, value); }
        }

        public bool Is_Declared
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileis_declared);
                return pVal != null && ((bool)Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileis_declared, value); }
        }


        public bool IsHiPaa
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileis_hipaa);
                return pVal != null && ((bool)Convert.ChangeType(pVal, typeof(bool)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileis_hipaa, value); }
        }
        /// <summary>
        /// -1 means not known; the JSON loader sets 1 or 0 from is_latest, ConvertFrom casts
        /// DocProfile.IsLatest, and both copy paths take it unchanged.
        /// </summary>
        public int IsLatest { get; set; }
        /// <summary>
        /// Marker stored in m_changedFields; IsAttributeValueChanged compares each stored entry's
        /// text against it.
        /// </summary>
        private const string MODIFIED_FLAG = "m";
        public string IWL
        {
            get
            {
                return _iwl;
            }

            set
            {
                // The raw string is kept for the getter, and ParsingIWL receives every assigned
                // value, null included, as the JSON and DocProfile loaders assign it
                // unconditionally.
                _iwl = value;
                ParsingIWL(value);
            }
        }


        public string LastUser
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilelast_user);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilelast_user, value); }
        }
        public string Latest { get; set; }
        public string Operator
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileoperator);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileoperator, value); }
        }
        /// <summary>
        /// Returns 0 when the size attribute is absent, even if an ActualSize property exists. When
        /// the attribute is present, a numeric ActualSize additional property takes precedence:
        /// size 1024 with ActualSize "4096" reads as 4096, while a non-numeric ActualSize is
        /// ignored.
        /// </summary>
        public long Size
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilesize);
                if (pVal == null) return 0;
                IWAdditionalProperty actualSizeProperty = AdditionalProperties.ItemByName("ActualSize");
                if(actualSizeProperty != null && long.TryParse(actualSizeProperty.Value, out long actualSize))
                {
                    return actualSize;
                }
                return ((long)Convert.ChangeType(pVal, typeof(long)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfilesize, value); }
        }
        public string Type
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfiletype);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfiletype, value); }
        }
        public string content_type { get; set; }
        public string NativeType { get; set; }
        public int NativeTypeIndex { get; set; }

        /// <summary>
        /// An absent attribute reads as base.BaseVersion; setting it also updates BaseVersion, and
        /// text that is not a long is dropped.
        /// </summary>
        public long VersionNumber
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfileversion);
                if (pVal == null) return base.BaseVersion;
                return ((long)Convert.ChangeType(pVal, typeof(long)));
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileversion, value); }
        }
        /// <summary>
        /// Identifier for virtual documents shaped database!number.version, with "offline" as the
        /// database part when offline; parsed by VirtualDocumentType, used by ID as a fallback and
        /// rewritten by MakeOffline.
        /// </summary>
        public string VirtualID { get; set; }

        /// <summary>
        /// Document path on local disk.
        /// </summary>
        public virtual string FilePath { get; set; }
        /// <summary>
        /// return the WSType for derived classes.
        /// </summary>
        public WSTypes WSType { get; set; }
        public DateTime Activity_Date
        {
            get
            {
                return GetDateTimeValueByAttribute(WSProfileAttributeID.imProfileactivity_date);
            }
            set { SetAttributeByID(WSProfileAttributeID.imProfileactivity_date, value); }
        }

        /// <summary>
        /// Set from the JSON is_most_recent_activity text through Convert.ToBoolean, or copied from
        /// another document; it is not stored in the attribute table.
        /// </summary>
        public bool IsMostRecentActivity { get; set; }
        /// <summary>
        /// workspace_id and workspace_name read and write the current _ws object. The Workspace
        /// getter and setter can replace _ws, so values set here apply to whichever workspace
        /// object is held at that moment.
        /// </summary>
        public string workspace_id
        {
            get
            {
                return _ws.ID;
            }
            set
            {
                _ws.ID = value;
            }
        }
        public string workspace_name
        {
            get
            {
                return _ws.Name;
            }
            set
            {
                _ws.Name = value;
            }
        }

        /// <summary>
        /// VirtualDocumentType and HttpLink treat a document as virtual only when this flag is
        /// true, while DocumentType also counts a non-empty VirtualID as virtual.
        /// </summary>
        public bool IsVirtual { get; set; }

        public string Parent_ID { get; set; }

        public string checkout_path
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilecheckout_path);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.imProfilecheckout_path, value);
            }
        }
        /// <summary>
        /// Not stored in the attribute table, so change tracking never reports it;
        /// IsCheckedout2CurrentLocation compares it with the machine and host names.
        /// </summary>
        public string checkout_location
        {
            get; set;
        }
        public string checkout_comments
        {
            get
            {
                object pVal = GetAttributeValueByID(WSProfileAttributeID.imProfilecheckout_comments);
                if (pVal == null) return string.Empty;
                return ((string)Convert.ChangeType(pVal, typeof(string)));
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.imProfilecheckout_comments, value);
            }
        }
        public DateTime checkout_due_date
        {
            get
            {
                return GetDateTimeValueByAttribute(WSProfileAttributeID.imProfilecheckout_due_date);
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.imProfilecheckout_due_date, value);
            }
        }
        public DateTime checkout_date
        {
            get
            {
                return GetDateTimeValueByAttribute(WSProfileAttributeID.imProfilecheckout_date);
            }
            set
            {
                SetAttributeByID(WSProfileAttributeID.imProfilecheckout_date, value);
            }
        }

        /// <summary>
        /// Map from operation name to allowed flag. Null means not fetched: IsOperationAllowed
        /// fetches it from the server when online, and any write of is_checked_out clears it so the
        /// next check fetches fresh flags.
        /// </summary>
        public IWOptionKeys Operations { get; set; }
        #endregion properties

        /// <summary>
        /// To validate Attribute values by data type
        /// </summary>
        /// <param name="Attribute">
        /// WSProfile Attribute
        /// </param>
        /// <returns>FieldType</returns>
        #region Public/Private Methods

        FieldType GetFieldType(WSProfileAttributeID Attribute)
        {
            // Maps attributes to the coercion used by ValidateValueByType. Every attribute not
            // listed, including the description fields, custom1 to custom16 and custom29 onward,
            // is treated as a string and stored unchanged, so a typed attribute left out of this
            // switch bypasses parsing.
            FieldType type;
            switch (Attribute)
            {
                case WSProfileAttributeID.imProfileindexable:
                case WSProfileAttributeID.imProfileis_archived:
                case WSProfileAttributeID.imProfileis_in_use:
                case WSProfileAttributeID.imProfilehas_attachment:
                case WSProfileAttributeID.imProfilexdocshidden:
                case WSProfileAttributeID.imProfilexdocshidden2:
                case WSProfileAttributeID.imProfilehas_email:
                case WSProfileAttributeID.imProfilemessage_hasattachments:
                case WSProfileAttributeID.imProfilemessage_sent:
                case WSProfileAttributeID.imProfilemessage_read:
                case WSProfileAttributeID.imProfileis_restorable:
                case WSProfileAttributeID.imProfileis_hipaa:
                case WSProfileAttributeID.imProfileis_external:
                case WSProfileAttributeID.imProfileis_declared:
                case WSProfileAttributeID.imProfilecustom25:
                case WSProfileAttributeID.imProfilecustom26:
                case WSProfileAttributeID.imProfilecustom27:
                case WSProfileAttributeID.imProfilecustom28:
                    type = FieldType.Boolean;
                    break;

                case WSProfileAttributeID.imProfilecustom17:
                case WSProfileAttributeID.imProfilecustom18:
                case WSProfileAttributeID.imProfilecustom19:
                case WSProfileAttributeID.imProfilecustom20:
                    type = FieldType.Float;
                    break;

                case WSProfileAttributeID.imProfiledocnumber:
                case WSProfileAttributeID.imProfileversion:
                case WSProfileAttributeID.imProfilesize:
                case WSProfileAttributeID.imProfileretain_days:
                    type = FieldType.Long;
                    break;

                case WSProfileAttributeID.imProfilecustom21:
                case WSProfileAttributeID.imProfilecustom22:
                case WSProfileAttributeID.imProfilecustom23:
                case WSProfileAttributeID.imProfilecustom24:
                    type = FieldType.DateTimeNullable;
                    break;
                case WSProfileAttributeID.imProfileeditdate:
                case WSProfileAttributeID.imProfilecreatedate:
                case WSProfileAttributeID.imProfilecreateprofiletime:
                case WSProfileAttributeID.imProfileeditprofiletime:
                case WSProfileAttributeID.imProfileactivity_date:
                case WSProfileAttributeID.imProfilecheckout_due_date:
                case WSProfileAttributeID.imProfilecheckout_date:
                case WSProfileAttributeID.imProfilesendDate:
                case WSProfileAttributeID.imProfilefilecreatedate:
                case WSProfileAttributeID.imProfilefileeditdate:
                case WSProfileAttributeID.imProfilexdoc_linkmaterialization:
                case WSProfileAttributeID.imProfilexdoc_linkmaterializationreceiveddate:
                case WSProfileAttributeID.imProfilealtFCDate:
                    type = FieldType.DateTime;
                    break;

                default:    // String by default
                    type = FieldType.String;
                    break;
            }
            return type;
        }
        /// <summary>
        /// Converts the value to a UTC DateTime and reports whether it is usable. It tries a direct
        /// DateTime conversion first, then a long passed to MiscUtility.FromUnixTime, and gives
        /// DateTime.MinValue when both fail or the input is null. It returns true only for a
        /// non-minimum date strictly between the SQL bounds, but outValue keeps the converted date
        /// even when false is returned.
        /// </summary>
        bool ValidateDateValue(object pVal, out DateTime outValue)
        {
            outValue = DateTime.MinValue;
            if (pVal != null)
            {
                // convert date from string
                try
                {
                    // Text such as a JSON date string converts here; a plain long throws
                    // InvalidCastException on this path and falls through to the Unix-time
                    // attempt.
                    var dt = Convert.ChangeType(pVal, typeof(DateTime));
                    if (dt is DateTime)
                    {
                        DateTime DateTimeToken = (DateTime)dt;
                        outValue = DateTimeToken.ToUniversalTime();
                    }
                }
                catch
                {
                    try
                    {
                        DateTime DateTimeToken = MiscUtility.FromUnixTime((long)Convert.ChangeType(pVal, typeof(long)));
                        outValue = DateTimeToken.ToUniversalTime();
                    }
                    catch
                    {
                        outValue = DateTime.MinValue;
                    }
                }
            }
            return outValue != DateTime.MinValue && outValue.Ticks > SQLDATETIME_MINVALUE_TICKS && outValue.Ticks < SQLDATETIME_MAXVALUE_TICKS;
        }
        /// <summary>
        /// Coerces pVal to the attribute's storage type. DateTime fields always report success,
        /// storing DateTime.MinValue for null or unconvertible input and the converted UTC date
        /// otherwise, even when it lies outside the SQL range. Nullable dates, floats, longs and
        /// booleans report failure and yield null when the value is missing or does not parse.
        /// String fields pass the value through unchanged and always succeed.
        /// </summary>
        bool ValidateValueByType(WSProfileAttributeID Attribute, object pVal, out object outValue)
        {
            FieldType type = GetFieldType(Attribute);
            switch (type)
            {
                case FieldType.DateTime:
                    {
                        DateTime dateTimeValue;
                        ValidateDateValue(pVal, out dateTimeValue);
                        outValue = dateTimeValue;
                        return true;
                    }

                case FieldType.DateTimeNullable:
                    {
                        bool isValidVal = ValidateDateValue(pVal, out DateTime dateTimeValue);
                        // ValidateDateValue already returns a UTC value, so this second conversion
                        // leaves it unchanged.
                        outValue = isValidVal ? dateTimeValue.ToUniversalTime() : null;
                        return isValidVal;
                    }

                case FieldType.Float:
                    {
                        double doubleValue;
                        // Parsing works from the value's text with the current culture, so a
                        // JToken, a string and a boxed number all go through the same path; text
                        // such as "abc" is rejected and yields null.
                        bool isValidVal = double.TryParse(pVal?.ToString(), out doubleValue);
                        outValue = isValidVal ? doubleValue : null;
                        return isValidVal;
                    }

                case FieldType.Long:
                    {
                        long longValue;
                        bool isValidVal = long.TryParse(pVal?.ToString(), out longValue);
                        outValue = isValidVal ? longValue : null;
                        return isValidVal;
                    }

                case FieldType.Boolean:
                    {
                        bool boolValue;
                        bool isValidVal = bool.TryParse(pVal?.ToString(), out boolValue);
                        outValue = isValidVal ? boolValue : null;
                        return isValidVal;
                    }

                default:
                    outValue = pVal;
                    return true;
            }
        }

        /// <summary>
        /// Mirrors number, version and database writes onto the base object so BaseNumber,
        /// BaseVersion and base.Database agree with the profile; null clears them to 0 or an empty
        /// string. It runs before SetValue, so these base values change even when SetValue then
        /// fails and only logs.
        /// </summary>
        void UpdateBaseProperties(WSProfileAttributeID Attribute, object pVal)
        {
            switch (Attribute)
            {
                case WSProfileAttributeID.imProfiledocnumber:
                    BaseNumber = (pVal == null) ? 0 : (long)Convert.ChangeType(pVal, typeof(long));
                    break;

                case (WSProfileAttributeID.imProfileversion):
                    BaseVersion = (pVal == null) ? 0 : (long)Convert.ChangeType(pVal, typeof(long));
                    break;

                case (WSProfileAttributeID.imProfiledatabase):
                    base.Database = (pVal != null)
                        ? (string)Convert.ChangeType(pVal, typeof(string))
                        : string.Empty;
                    break;

                case (WSProfileAttributeID.imProfileis_checked_out):
                    // A change of checked-out state makes the cached operation flags stale, so
                    // they are dropped here and fetched again by the next IsOperationAllowed call.
                    Operations = null;
                    break;
            }
        }
        /// <summary>
        /// Stores the coerced value. An attribute already present is always overwritten, even with
        /// null or an empty string, and counts as a change. An absent attribute is added only when
        /// the value is non-null with non-empty text, except the comment, which is added as a
        /// string even when empty. Example: writing "" to an absent author stores nothing; writing
        /// "" to an existing author replaces it.
        /// </summary>
        void SetValue(WSProfileAttributeID Attribute, object pVal)
        {
            try
            {
                if (m_Fields.ContainsKey(Attribute))
                {
                    m_Fields[Attribute] = pVal;
                    AddChange(Attribute);
                }
                else
                    if ((pVal != null) && (Attribute == WSProfileAttributeID.imProfilecomment))
                {
                    string strPVal = (string)Convert.ChangeType(pVal, typeof(string));
                    m_Fields.Add(Attribute, strPVal);
                    AddChange(Attribute);
                }
                else
                    if ((pVal != null) && (!String.IsNullOrEmpty(pVal.ToString())))
                {
                    m_Fields.Add(Attribute, pVal);
                    AddChange(Attribute);
                }
            }
            catch (System.Exception e)
            {
                // Conversion or table errors are logged at info level and not rethrown, so the
                // caller carries on and the table keeps whatever state it had reached before the
                // failing step.
                Log.Info(String.Format("SetAttributeByID {0}: {1}.", Attribute, e.Message));
            }
        }
        /// <summary>
        /// Setting Attribute Value By Attribute Id
        /// </summary>
        /// <param name="Attribute">
        /// An Attribute ID
        /// </param>
        /// <param name="pVal"></param>
        /// <returns></returns>
        public void SetAttributeByID(WSProfileAttributeID Attribute, object pVal)
        {
            // Coerces the value first and then writes it. A non-null value that fails coercion,
            // such as "abc" for a long field, is dropped silently and the old value stays. Null
            // always passes on: it clears base number or version to 0 and overwrites an existing
            // attribute with null, except on DateTime fields, where null has already become
            // DateTime.MinValue.
            object newVal;
            var isValid = ValidateValueByType(Attribute, pVal, out newVal);
            if (isValid)
            {
                pVal = newVal;
            }

            if ((pVal == null) || isValid)
            {
                UpdateBaseProperties(Attribute, pVal);
                SetValue(Attribute, pVal);
            }
        }
        /// <summary>
        /// Getting Attribute value by Attribute id
        /// </summary>
        /// <param name="Attribute">
        /// An AttributeID
        /// </param>
        /// <returns>
        /// AttributeValue: 
        /// Supporting Boolean, Long, and DateTime data types for return value, otherwise DBNull will be returned.
        /// </returns>
        public object GetAttributeValueByID(WSProfileAttributeID Attribute)
        {
            // Returns the stored object as is, or null when the attribute was never stored;
            // callers convert it themselves, and a stored null cannot be told apart from absence.
            if (m_Fields.ContainsKey(Attribute))
            {
                return m_Fields[Attribute];
            }
            return null;
        }
        /// <summary>
        /// Getting the DateTime value by attribute.
        /// Returning DateTime.MinValue if not found.
        /// </summary>
        protected DateTime GetDateTimeValueByAttribute(WSProfileAttributeID attribute)
        {
            // Converts the stored value with Convert.ChangeType; an absent attribute gives
            // DateTime.MinValue, which the file date properties then treat as invalid and replace
            // with their fallback.
            object pVal = this.GetAttributeValueByID(attribute);

            if (pVal == null)
            {
                return DateTime.MinValue;
            }
            return (DateTime)Convert.ChangeType(pVal, typeof(DateTime));
        }

        #endregion Methods

        /// <summary>
        /// Name and value bag shared by several features: daldaTiaLink for HasWorkSiteLink,
        /// ActualSize for Size, new_checkout_path, FileType, OriginalDocumentID and content_type
        /// overrides.
        /// </summary>
        public IWAdditionalProperties AdditionalProperties { get; set; }

        /// <summary>
        ///  copy attribute values from wDoc to me
        /// </summary>
        /// <param name="wDoc"> document object with attribute values </param>
        public void Clone(IWDocument wDoc)
        {
            // Copies another document into this one, mostly through property setters, so coercion
            // and base syncing apply. Dates are copied only when the source holds them, so this
            // document's values stay where the source has none. ID is assigned first because its
            // setter overwrites database, number and version, which are then copied again from the
            // source further down.
            if (wDoc == null) return;

            ID = wDoc.ID;
            InternalID = wDoc.InternalID;

            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileactivity_date) != null) Activity_Date = wDoc.Activity_Date;

            // Takes the object returned by the source's AdditionalProperties rather than a copy of
            // it; with a WDocument source both documents then share one collection, so AddItem on
            // either is seen by both.
            AdditionalProperties = wDoc.AdditionalProperties;

            SetAttributeByID(WSProfileAttributeID.imProfileauthor, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileauthor));

            SetAttributeByID(WSProfileAttributeID.imProfileclass, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileclass));

            content_type = wDoc.content_type;
            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilecreatedate) != null) SetAttributeByID(WSProfileAttributeID.imProfilecreatedate, wDoc.CreateDate);

            // Relies on enum order: every WSProfileAttributeID value from custom1 to custom30
            // inclusive is visited, and only values the source holds are copied, so fields the
            // source lacks keep this document's values.
            for (WSProfileAttributeID pid = WSProfileAttributeID.imProfilecustom1; pid <= WSProfileAttributeID.imProfilecustom30; pid++)
            {
                object val = wDoc.GetAttributeValueByID(pid);
                if (val != null) SetAttributeByID(pid, val);
            }

            // Same pattern over the enum range from custom1_description up to
            // in_use_by_description, covering every member declared between those two.
            for (WSProfileAttributeID pid = WSProfileAttributeID.imProfilecustom1_description; pid <= WSProfileAttributeID.imProfilein_use_by_description; pid++)
            {
                object val = wDoc.GetAttributeValueByID(pid);
                if (val != null) SetAttributeByID(pid, val);
            }

            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilecustom31) != null) SetAttributeByID(WSProfileAttributeID.imProfilecustom31, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilecustom31));

            Database = wDoc.Database;
            DefaultSecurity = wDoc.DefaultSecurity;
            Description = wDoc.Description;
            DocExtension = wDoc.DocExtension;
            DocNum = wDoc.DocNum;
            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileeditdate) != null) EditDate = wDoc.EditDate;
            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileeditprofiletime) != null) EditProfileTime = wDoc.EditProfileTime;

            var val2 = wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilefilecreatedate);
            if (val2 != null)
                SetAttributeByID(WSProfileAttributeID.imProfilefilecreatedate, val2);

            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilefileeditdate) != null) FileModifyDate = wDoc.FileModifyDate;
            FilePath = wDoc.FilePath;
            HasAttachment = wDoc.HasAttachment;
            InUse = wDoc.InUse;
            in_use_by = wDoc.in_use_by;
            IsCheckedOut = wDoc.IsCheckedOut;
            IsHiPaa = wDoc.IsHiPaa;
            IsLatest = wDoc.IsLatest;
            IsMostRecentActivity = wDoc.IsMostRecentActivity;
            IWL = wDoc.IWL;
            SetAttributeByID(WSProfileAttributeID.imProfilelast_user, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilelast_user));
            Latest = wDoc.Latest;
            SetAttributeByID(WSProfileAttributeID.imProfileoperator, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfileoperator));
            Parent_ID = wDoc.Parent_ID;
            IsVirtual = wDoc.IsVirtual;
            // Size reads the ActualSize override when present, so the copy stores the effective
            // size as its size attribute.
            Size = wDoc.Size;
            SetAttributeByID(WSProfileAttributeID.imProfilesubclass, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilesubclass));
            SetAttributeByID(WSProfileAttributeID.imProfiletype, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfiletype));
            NativeType = wDoc.NativeType;
            NativeTypeIndex = wDoc.NativeTypeIndex;
            VersionNumber = wDoc.VersionNumber;
            workspace_id = wDoc.workspace_id;
            workspace_name = wDoc.workspace_name;
            Workspace = wDoc.Workspace;
            WSType = wDoc.WSType;

            SetAttributeByID(WSProfileAttributeID.imProfilecheckout_path, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilecheckout_path));
            checkout_location = wDoc.checkout_location;
            checkout_due_date = wDoc.checkout_due_date;
            checkout_date = wDoc.checkout_date;
            SetAttributeByID(WSProfileAttributeID.imProfilecheckout_comments, wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilecheckout_comments));
            Hash = wDoc.Hash;
            // ACL entries are added to any list this document already has rather than replacing
            // it.
            if (wDoc.documentSecurity != null)
            {
                if (this.documentSecurity == null)
                {
                    documentSecurity = new WACLs();
                }
                this.documentSecurity.AddRange(wDoc.documentSecurity);
            }
            if (wDoc.HasWorkSiteLink && !HasWorkSiteLink)
                AdditionalProperties.AddItem("daldaTiaLink", wDoc.AdditionalProperties.ItemByName("daldaTiaLink").Value);

            // The RequiredFields setter copies the array into a new list, so the two documents do
            // not share one list afterwards.
            RequiredFields = wDoc.RequiredFields;
        }

        /// <summary>
        ///  Creating a clone of this object.
        /// </summary>
        /// <returns>
		///  A cloned object.
		/// </returns> 
        public IWDocument Clone()
        {
            // Builds a new WDocument from this one's getters and then copies remaining attributes
            // directly. Initializers run in the listed order, so ID's setter runs before Database,
            // DocNum and VersionNumber overwrite what it derived. Getter fallbacks are stored as
            // real values: an absent date arrives as DateTime.MinValue and FileModifyDate may
            // arrive as EditDate. The workspace object and AdditionalProperties are shared with
            // this document, while documentSecurity is copied through its Clone.
            WDocument wDoc = new WDocument()
            {
                ID = ID,
                InternalID = InternalID,
                Activity_Date = Activity_Date,
                AdditionalProperties = AdditionalProperties,
                Author = Author,
                Class = Class,
                content_type = content_type,
                Database = Database,
                DefaultSecurity = DefaultSecurity,
                Description = Description,
                DocExtension = DocExtension,
                DocNum = DocNum,
                EditDate = EditDate,
                EditProfileTime = EditProfileTime,
                FileModifyDate = FileModifyDate,
                FilePath = FilePath,
                HasAttachment = HasAttachment,
                InUse = InUse,
                Indexable = Indexable,
                in_use_by = in_use_by,
                IsCheckedOut = IsCheckedOut,
                Is_Declared = Is_Declared,
                IsHiPaa = IsHiPaa,
                IsLatest = IsLatest,
                IsMostRecentActivity = IsMostRecentActivity,
                IWL = IWL,
                LastUser = LastUser,
                Latest = Latest,
                Operator = Operator,
                Parent_ID = Parent_ID,
                IsVirtual = IsVirtual,
                Size = Size,
                SubClass = SubClass,
                Type = Type,
                NativeType = NativeType,
                NativeTypeIndex = NativeTypeIndex,
                VersionNumber = VersionNumber,
                workspace_id = this.workspace_id,
                workspace_name = workspace_name,
                Workspace = _ws,
                WSType = WSType,
                checkout_path = this.checkout_path,
                checkout_location = this.checkout_location,
                checkout_due_date = this.checkout_due_date,
                checkout_date = this.checkout_date,
                checkout_comments = this.checkout_comments,
                documentSecurity = this.documentSecurity?.Clone(),
                VirtualID = this.VirtualID
            };
            // The custom loops copy only stored values, while the single calls below pass null on
            // too; on the fresh clone a null for an absent attribute stores nothing, except on
            // DateTime fields such as checkout_date, where it stores DateTime.MinValue.
            for (WSProfileAttributeID pid = WSProfileAttributeID.imProfilecustom1; pid <= WSProfileAttributeID.imProfilecustom30; pid++)
            {
                object val1 = GetAttributeValueByID(pid);
                if (val1 != null) wDoc.SetAttributeByID(pid, val1);
            }

            for (WSProfileAttributeID pid = WSProfileAttributeID.imProfilecustom1_description; pid <= WSProfileAttributeID.imProfilein_use_by_description; pid++)
            {
                object val1 = GetAttributeValueByID(pid);
                if (val1 != null) wDoc.SetAttributeByID(pid, val1);
            }
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilecustom31, GetAttributeValueByID(WSProfileAttributeID.imProfilecustom31));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileactivity_date, GetAttributeValueByID(WSProfileAttributeID.imProfileactivity_date));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileis_archived, GetAttributeValueByID(WSProfileAttributeID.imProfileis_archived));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileis_checked_out, GetAttributeValueByID(WSProfileAttributeID.imProfileis_checked_out));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilecheckout_date, GetAttributeValueByID(WSProfileAttributeID.imProfilecheckout_date));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilecomment, GetAttributeValueByID(WSProfileAttributeID.imProfilecomment));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilesendDate, GetAttributeValueByID(WSProfileAttributeID.imProfilesendDate));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileextension, GetAttributeValueByID(WSProfileAttributeID.imProfileextension));


            // Creation and file-creation dates are copied only when stored, because writing null
            // to a DateTime attribute would store DateTime.MinValue and make the field count as
            // present in DocumentType's shell check.
            var val2 = GetAttributeValueByID(WSProfileAttributeID.imProfilecreatedate);
            if (val2 != null) wDoc.SetAttributeByID(WSProfileAttributeID.imProfilecreatedate, val2);

            val2 = GetAttributeValueByID(WSProfileAttributeID.imProfilefilecreatedate);
            if (val2 != null) wDoc.SetAttributeByID(WSProfileAttributeID.imProfilefilecreatedate, val2);

            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilemessage_read, GetAttributeValueByID(WSProfileAttributeID.imProfilemessage_read));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilefileextended_size, GetAttributeValueByID(WSProfileAttributeID.imProfilefileextended_size));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilegroup, GetAttributeValueByID(WSProfileAttributeID.imProfilegroup));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilemessage_sent, GetAttributeValueByID(WSProfileAttributeID.imProfilemessage_sent));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilexdocshidden, GetAttributeValueByID(WSProfileAttributeID.imProfilexdocshidden));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilelocation, GetAttributeValueByID(WSProfileAttributeID.imProfilelocation));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilexdocmessageid, GetAttributeValueByID(WSProfileAttributeID.imProfilexdocmessageid));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilefilemodifyn, GetAttributeValueByID(WSProfileAttributeID.imProfilefilemodifyn));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilecontainer_id, GetAttributeValueByID(WSProfileAttributeID.imProfilecontainer_id));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilexdocshidden2, GetAttributeValueByID(WSProfileAttributeID.imProfilexdocshidden2));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilecompoundDocumentShortCutIDs, GetAttributeValueByID(WSProfileAttributeID.imProfilecompoundDocumentShortCutIDs));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilealias, GetAttributeValueByID(WSProfileAttributeID.imProfilealias));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilenetnode, GetAttributeValueByID(WSProfileAttributeID.imProfilenetnode));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileis_restorable, GetAttributeValueByID(WSProfileAttributeID.imProfileis_restorable));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileretain_days, GetAttributeValueByID(WSProfileAttributeID.imProfileretain_days));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfilesubclass, GetAttributeValueByID(WSProfileAttributeID.imProfilesubclass));
            wDoc.SetAttributeByID(WSProfileAttributeID.imProfileiManRelationships, GetAttributeValueByID(WSProfileAttributeID.imProfileiManRelationships));
            return wDoc;
        }

        //
        // Document Type
        //

        public IWEnumVirtualDocumentType VirtualDocumentType
        {
            // Classifies VirtualID after splitting it on '!' and '.'; anything other than exactly
            // three parts is invalid. "offline!0.0" gives OFFLINE_NEW_VIRTUAL_DOCUMENT,
            // "offline!42.0" gives PHYSICAL_EXIST_OFFLINE_VIRTUAL_DOCUMENT, "db!42.1" gives
            // ONLINE_NEW_VIRTUAL_DOCUMENT because the last part is 1, and "db!42.3" gives
            // ONLINE_NORMAL_VIRTUAL_DOCUMENT.
            get
            {
                if (!IsVirtual || string.IsNullOrEmpty(this.VirtualID))
                    return IWEnumVirtualDocumentType.INVALID_VIRTUAL_DOCUMENT;   // not a virtual document

                // A database part containing '.' or '!' yields more than three parts, so such an
                // ID reads as invalid.
                var parts = VirtualID.Split(new[] { '!', '.' });

                if (parts.Length != 3)
                    return IWEnumVirtualDocumentType.INVALID_VIRTUAL_DOCUMENT;

                if (parts[0] == "offline")
                {
                    if (parts[1] == "0")
                        return IWEnumVirtualDocumentType.OFFLINE_NEW_VIRTUAL_DOCUMENT;

                    return IWEnumVirtualDocumentType.PHYSICAL_EXIST_OFFLINE_VIRTUAL_DOCUMENT;
                }

                if (parts[2] == "1")
                    return IWEnumVirtualDocumentType.ONLINE_NEW_VIRTUAL_DOCUMENT;

                return IWEnumVirtualDocumentType.ONLINE_NORMAL_VIRTUAL_DOCUMENT;
            }
        }

        /// <summary>
        /// Holds the classification computed by DocumentType; it can also be set directly, and the
        /// getter then only replaces a set value with VIRTUAL when a VirtualID exists.
        /// </summary>
        private IWEnumDocumentType _docType;
        public IWEnumDocumentType DocumentType
        {
            get
            {
                // A stored non-UNDEFINED value is returned, switched to VIRTUAL once a VirtualID
                // appears. UNDEFINED is recomputed on every read until number, version and
                // database are all available, and full versus shell depends only on whether six
                // core attributes are stored at all, not on their values.
                if (_docType != IWEnumDocumentType.UNDEFINED)
                {
                    if (_docType != IWEnumDocumentType.VIRTUAL && !string.IsNullOrEmpty(VirtualID))
                        _docType = IWEnumDocumentType.VIRTUAL;

                    return _docType;
                }

                if (IsVirtual || !string.IsNullOrEmpty(VirtualID))
                {
                    _docType = IWEnumDocumentType.VIRTUAL;
                    return _docType;
                }

                // Number, version and database read through their getters, which fall back to the
                // base fields, so a document may leave UNDEFINED with no profile attributes
                // stored.
                if (DocNum == 0 || VersionNumber == 0 || string.IsNullOrEmpty(Database))
                {
                    _docType = IWEnumDocumentType.UNDEFINED;
                    return _docType;
                }

                // files for copyonly and triggerworkflow are shells documents (not full documents)
                if ((GetAttributeValueByID(WSProfileAttributeID.imProfiletype) == null) ||
                    (GetAttributeValueByID(WSProfileAttributeID.imProfileclass) == null) ||
                    (GetAttributeValueByID(WSProfileAttributeID.imProfileauthor) == null) ||
                    (GetAttributeValueByID(WSProfileAttributeID.imProfiledatabase) == null) ||
                    (GetAttributeValueByID(WSProfileAttributeID.imProfilefilecreatedate) == null) ||
                    (GetAttributeValueByID(WSProfileAttributeID.imProfilefileeditdate) == null))
                {
                    _docType = IWEnumDocumentType.SHELL;
                    return _docType;
                }

                _docType = IWEnumDocumentType.FULL;
                return _docType;
            }

            set
            {
                _docType = value;
            }
        }

        /// <summary>
        /// Identify if document is virtual document
        /// we provide the DocumentType property to identify
        /// all kind of virtual and non-virutal document
        /// but have to keep this one due to SDK had used it before
        /// </summary>
        public bool IsOnlineVirtual
        {
            // True for both online virtual kinds; a document whose IsVirtual flag is false reads
            // as not online virtual, whatever its VirtualID holds.
            get
            {
                IWEnumVirtualDocumentType type = VirtualDocumentType;
                return type == IWEnumVirtualDocumentType.ONLINE_NEW_VIRTUAL_DOCUMENT ||
                       type == IWEnumVirtualDocumentType.ONLINE_NORMAL_VIRTUAL_DOCUMENT;
            }
        }

        
        /// <summary>
        /// True for both offline virtual kinds, which MakeOffline produces from online virtual
        /// documents.
        /// </summary>
        public bool IsOfflineVirtual
        {
            get
            {
                IWEnumVirtualDocumentType type = VirtualDocumentType;
                return type == IWEnumVirtualDocumentType.OFFLINE_NEW_VIRTUAL_DOCUMENT ||
                       type == IWEnumVirtualDocumentType.PHYSICAL_EXIST_OFFLINE_VIRTUAL_DOCUMENT;
            }
        }
        
        /// <summary>
        /// Checks the file on disk for the structured-storage format. When FilePath is empty,
        /// checkout_path is copied into FilePath as a side effect, so later reads of FilePath
        /// return the checkout path. A missing file reads as false, and the result is true only
        /// when StgIsStorageFile returns 0.
        /// </summary>
        public bool IsCompoundFile
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath) && string.IsNullOrEmpty(checkout_path))
                {
                    return false;
                }
                else if (string.IsNullOrEmpty(FilePath))
                {
                    FilePath = checkout_path;
                }

                if (FileUtil.FileExists(FilePath) != FileUtil.FileExistResult.fileExisted)
                    return false;

                else if (NativeMethods.StgIsStorageFile(FilePath) == 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        ///  indicate if we need to track changes.
        /// </summary>
        public bool Track_Change { protected get; set; }

        /// <summary>
        ///  reset changes tracking status
        /// </summary>
        public void ResetTrackChanges()
        {
            // Turns tracking off as well as clearing the flags, so a caller that wants to keep
            // tracking must set Track_Change to true again afterwards.
            Track_Change = false;
            m_changedFields.Clear();
        }

        /// <summary>
        /// To check whether Attribute Value Changed
        /// </summary>
        /// <param name="Attribute">
        /// An Attribute id
        /// </param>
        /// <returns>
        /// Boolean
        /// </returns>
        public bool IsAttributeValueChanged(WSProfileAttributeID Attribute)
        {
            // Only attributes stored through SetValue while tracking was on are reported; plain
            // properties such as checkout_location or Hash never report, and writes dropped by
            // coercion are not flagged.
            if (m_changedFields.Count == 0)
                return false;

            if (m_changedFields.ContainsKey(Attribute) && (m_changedFields[Attribute].ToString() == MODIFIED_FLAG))
                return true;
            return false;
        }

        /// <summary>
        /// To Check whether operation in allow to perform
        /// </summary>
        /// <param name="op">
        /// An IWEnumFileOperation
        /// </param>
        /// <returns>
        /// Boolean
        /// </returns>
        public bool IsOperationAllowed(IWEnumFileOperation op)
        {
            // Keeps the declared check active: declaring is refused for an already declared
            // document when the operation flags list the declare operation.
            return this.IsOperationAllowed(op, false);
        }

        /// <summary>
        /// Unknown means allowed: with no flags available, or no entry for this operation, the
        /// answer is true. The flags are fetched once from the server when online and kept until
        /// is_checked_out is written. The flag name comes from the enum name: IMFileDeclare becomes
        /// "imfiledeclare" and then "filedeclare", with every occurrence of "im" removed, not just
        /// the prefix.
        /// </summary>
        public bool IsOperationAllowed(IWEnumFileOperation op, bool skipDeclaredCheck)
        {
            if (Operations == null)
            {
                IWDaldaTiaServer server = Server;
                if (server != null && server.IsConnected == IWEnumConnectionMode.ONLINE)
                {
                    Operations = server.RestAgency.DocumentAgent.GetDocumentOperations(this);
                }
            }

            if ((Operations != null) && Operations.Count > 0)
            {
                bool skipOperationCheck = false;
                if (op == IWEnumFileOperation.IMFileDeclare && !skipDeclaredCheck)
                {
                    skipOperationCheck = true;
                }
                var attribute = op.ToString().ToLowerInvariant().Replace("im", "");
                object o = Operations.ValueByName(attribute);
                if (o != null)
                {
                    // With the declared check active, a declared document is refused declaring
                    // whatever the server flag says; otherwise the stored flag decides, converted
                    // with Convert.ChangeType, so text such as "True" works.
                    if(skipOperationCheck && Is_Declared)
                        return false;

                    return (bool)Convert.ChangeType(o, typeof(bool));
                }
            }
            return true;
        }
        /// <summary>
        /// Turns an online virtual document into an offline one by rewriting VirtualID; any other
        /// document is left unchanged and false is returned. IsVirtual stays as it is, so the
        /// result classifies as an offline virtual type.
        /// </summary>
        public bool MakeOffline()
        {
            if (IsOnlineVirtual)
            {
                // store original online VirtualID in additional properties
                if (VirtualID != ID && !string.IsNullOrEmpty(VirtualID) && !string.IsNullOrEmpty(ID))
                {
                    // ID reads the base ID when one is set, so this records the server ID only
                    // when it differs from VirtualID, and it is recorded before VirtualID is
                    // rewritten below.
                    AdditionalProperties.AddItem("OriginalDocumentID", ID);
                }
                if (this.VirtualDocumentType == IWEnumVirtualDocumentType.ONLINE_NEW_VIRTUAL_DOCUMENT)
                {
                    VirtualID = "offline!0.0";
                    // An online new document becomes "offline!0.0"; DocNum is set to 0 first and
                    // then VersionNumber, and through UpdateBaseProperties BaseNumber and
                    // BaseVersion become 0 as well.
                    VersionNumber = DocNum = 0;
                }
                else if (this.VirtualDocumentType == IWEnumVirtualDocumentType.ONLINE_NORMAL_VIRTUAL_DOCUMENT)
                {
                    // An online normal document keeps its number and gets version 0: with DocNum
                    // 42 the result is "offline!42.0", which classifies as
                    // PHYSICAL_EXIST_OFFLINE_VIRTUAL_DOCUMENT.
                    VirtualID = "offline!#.0".Replace("#", this.DocNum.ToString());
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Track the edit change of an document field
        /// </summary>
        /// <param name="attributeID"> attribute ID of the field being modified</param>
        private void AddChange(WSProfileAttributeID attributeID)
        {
            // Nothing is recorded while tracking is off, and repeated writes to one attribute keep
            // a single entry.
            if (Track_Change)
            {
                if (m_changedFields.ContainsKey(attributeID))
                {
                    m_changedFields[attributeID] = MODIFIED_FLAG;
                }
                else
                {
                    m_changedFields.Add(attributeID, MODIFIED_FLAG);
                }
            }
        }
        #region IMPromptForProfile

        /// <summary>
        /// Backing list for RequiredFields: the getter returns a new array each time and the setter
        /// copies its input, so an array held by a caller never changes this list.
        /// </summary>
        private List<WSProfileAttributeID> _requiredFields;
        public WSProfileAttributeID[] RequiredFields
        {
            get
            {
                return _requiredFields.ToArray();
            }
            set
            {
                _requiredFields = new List<WSProfileAttributeID>(value);
            }
        }

        /// <summary>
        /// Take over the link of a link document from another document object.
        /// </summary>
        public void InheritiMangeLink(IWDocument wDoc)
        {
            // Only a source whose content_type is "5" and which carries a non-empty daldaTiaLink
            // passes, and nothing happens when this document already has a daldaTiaLink item, even
            // an empty one. A type 5 document just takes the link, a virtual document of another
            // type is switched to type 5 first, and any other document is left unchanged.
            if (wDoc == null || wDoc.content_type != "5" || !wDoc.HasWorkSiteLink || AdditionalProperties.ItemByName("daldaTiaLink") != null)
                return;

            if (content_type == "5" && !HasWorkSiteLink)
            {
                AdditionalProperties.AddItem("daldaTiaLink", wDoc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value);
                return;
            }

            if (IsVirtual && content_type != "5" && !HasWorkSiteLink)
            {
                content_type = "5";
                AdditionalProperties.AddItem("daldaTiaLink", wDoc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value);
            }
        }

        /// <summary>
        /// True as soon as one required field is absent or has empty text. A required DateTime
        /// field loaded through SetAttributeByID holds DateTime.MinValue rather than null, so it
        /// counts as filled.
        /// </summary>
        public bool MissedRequiredFields
        {
            get
            {
                if (RequiredFields.Length == 0)
                    return false;

                foreach (WSProfileAttributeID i in RequiredFields)
                {
                    object attVal = GetAttributeValueByID(i);
                    if (attVal == null || string.IsNullOrEmpty(attVal.ToString()))
                        return true;
                }
                return false;
            }
        }
        #endregion
        #region IWObject: Database, Server
        /// <summary>
        /// Found through WServerMgr on the first read and kept; a null result is not kept, so the
        /// lookup repeats on every read until a server is found. Derived classes may override this.
        /// </summary>
        public virtual IWDaldaTiaServer Server
        {
            get
            {
                if (_server == null)
                {
                    _server = WServerMgr.Instance.GetServer(this);
                }
                return _server;
            }
        }
        private IWWorkspace _ws;
        /// <summary>
        /// Set to true once the Workspace getter has finished an online query against the server.
        /// </summary>
        protected bool _getOnlineWSdata;
        /// <summary>
        /// This property will return a shallow copy of parent.
        /// </summary>
        /// <remarks>
        /// Since there's no way to get a full copy of IWWorkspace, and it is not good idea to return this,
        /// we will return a shallow copy of parent object.
        /// </remarks>
        public IWWorkspace Workspace
        {
            // Returns the owned workspace as is when it has no ID or already has a name.
            // Otherwise, when the server is online, it fills the workspace's database from this
            // document, asks the REST service for the workspace and replaces _ws with a non-null
            // result. Web errors are logged and the local object is returned; other exceptions
            // propagate. A workspace with an ID but no name is looked up again on each read while
            // online until a named one is obtained.
            get
            {
                // Return local object on those cases
                //          1. Workspace ID is not assigned.
                //          2. Name and other properties defined. 
                if (string.IsNullOrEmpty(_ws.ID))
                    return _ws;

                if (string.IsNullOrEmpty(_ws.Name))
                {
                    try
                    {
                        IWDaldaTiaServer server = Server;
                        if (server != null && server.IsConnected == IWEnumConnectionMode.ONLINE)
                        {
                            string checksum = string.Empty;

                            if (string.IsNullOrEmpty(_ws.Database))
                                _ws.Database = Database;

                            IWWorkspace wws;
                            Server.RestService.GetWorkspace(_ws, out wws, ref checksum);
                            if (wws != null)
                                _ws = wws;

                            _getOnlineWSdata = true;
                        }
                    }
                    catch (WebException ec)
                    {
                        Log.PublishException(ExceptionType.WebException, ec, $"Get Workspace : {this._ws.ID}");
                    }
                }

                return _ws;
            }

            set
            {
                this._ws = value;
            }
        }
        #endregion

        /// <summary>
        /// Set additional properties from another document object.
        /// </summary>  
        public void UpdatePropertyByProfile(IWDocument wDoc)
        {
            // Takes the hash, the link of a link document and the FileType property from another
            // document; all other fields stay as they are.
            if (wDoc == null) return;

            this.Hash = wDoc.Hash;
            InheritiMangeLink(wDoc);
            UpdateEnumFileType(wDoc);
        }

        /// <summary>
        /// Copies only the FileType additional property, and only when the source has one, passing
        /// the source item's name and value to AddItem.
        /// </summary>
        public void UpdateEnumFileType(IWDocument wDoc)
        {
            if (wDoc == null) return;
            // copy enum file type
            if (wDoc.AdditionalProperties?.Count > 0)
            {
                var item = wDoc.AdditionalProperties.ItemByName("FileType");
                if (item != null)
                    AdditionalProperties.AddItem(item.Name, item.Value);
            }
        }

        /// <summary>
        /// Stored as the new_checkout_path additional property. Assigning null or an empty string
        /// removes an existing non-empty entry, and assigning a value adds it through AddItem.
        /// </summary>
        public string New_CheckoutPath
        {
            get
            {
                return AdditionalProperties.ItemByName("new_checkout_path")?.Value;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                    if (!string.IsNullOrEmpty(AdditionalProperties.ItemByName("new_checkout_path")?.Value))
                        AdditionalProperties.RemoveByName("new_checkout_path");

                if (!string.IsNullOrEmpty(value))
                    AdditionalProperties.AddItem("new_checkout_path", value);
            }
        }
        
        /// <summary>
        /// True only when the document is checked out, a server is found and in_use_by equals the
        /// server's login user ID, ignoring case. A checked-out document with no in_use_by is
        /// logged as an error and reads as false.
        /// </summary>
        public bool IsDocumentCheckedOutByMe
        {
            get
            {
                if (IsCheckedOut && Server != null)
                {
                    string userID = Server.LoginUserID;
                    if (!string.IsNullOrEmpty(in_use_by))
                    {
                        return string.Compare(in_use_by, userID, StringComparison.OrdinalIgnoreCase) == 0;
                    }
                    else
                    {
                        Log.Error("Missing " + ID + "'s in_use_by field.");
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// IsDocumentCheckedOutByMeAtThisDevice only works with online mode document.
        /// The reason is we need to call REST apis to get checkout information.
        /// </summary>
        public bool IsDocumentCheckedOutByMeAtThisDevice
        {
            // Builds on IsDocumentCheckedOutByMe, which already requires a server, so Server is
            // non-null for the rest of this getter. Checkout details are fetched only when both
            // path and location are missing and the server is online, and they are stored on this
            // document as a side effect, so later reads skip the server call.
            get
            {
                Log.TraceEnter();
                if (IsDocumentCheckedOutByMe == false)
                {
                    Log.TraceExit();
                    return false;
                }

                // If we don't have checkout info from online search or getdocprofilebyid etc...
                if (string.IsNullOrEmpty(checkout_path) && string.IsNullOrEmpty(checkout_location) && Server.IsConnected == IWEnumConnectionMode.ONLINE)
                {
                    var checkoutInfo = Server.RestAgency.DocumentAgent.GetDocumentCheckoutInfo(this);

                    if (checkoutInfo != null)
                    {
                        checkout_path = checkoutInfo.checkout_path;
                        checkout_location = checkoutInfo.checkout_location;
                        checkout_due_date = checkoutInfo.checkout_due_date;
                        checkout_date = checkoutInfo.checkout_date;
                        checkout_comments = checkoutInfo.checkout_comment;
                        SetAttributeByID(WSProfileAttributeID.imProfilein_use_by_description, checkoutInfo.in_use_by_description);
                    }
                }

                // A checkout path that UrlUtil accepts as a URL counts as checked out here
                // regardless of location; a file path also needs the location to match this
                // machine and the file to exist on disk.
                if (string.IsNullOrEmpty(checkout_path))
                {
                    Log.TraceExit("return : false, document " + this.ID + " does not have checkout_path. ");
                    return false;
                }
                else if (UrlUtil.IsValidURL(checkout_path))
                {
                    Log.TraceExit("return : true, '" + checkout_path + "' was checked out by you at " + checkout_location + ". ");
                    return true;
                }
                else if (IsCheckedout2CurrentLocation && FileUtil.FileExists(checkout_path) == FileUtil.FileExistResult.fileExisted)
                {
                    Log.TraceExit("return : true, '" + checkout_path + "' was checked out by you at " + checkout_location + ". ");
                    return true;
                }

                Log.TraceExit();
                return false;
            }
        }

        /// <summary>
        /// Decides whether the checkout location is this machine. A location equal to the machine
        /// name or the DNS host name, ignoring case, matches directly. Otherwise the common
        /// ValidateCheckoutLocation option decides: "N" in any case or "0" accepts any location,
        /// "1" rejects it, and any other value, including the default "Y", falls back to the
        /// registry switch read by IsCheckoutLocationIgnored.
        /// </summary>
        public bool IsCheckedout2CurrentLocation
        {
            get
            {
                if (IsCheckedOut == false)
                {
                    return false;
                }
                Log.TraceEnter();
                string loc_validationOption;

                // If we don't have checkout info from online search or getdocprofilebyid etc...
                if (string.IsNullOrEmpty(checkout_location) && string.IsNullOrEmpty(checkout_path) && Server != null && Server.IsConnected == IWEnumConnectionMode.ONLINE)
                {
                    var checkoutInfo = Server.RestAgency.DocumentAgent.GetDocumentCheckoutInfo(this);

                    if (checkoutInfo != null)
                    {
                        checkout_path = checkoutInfo.checkout_path;
                        checkout_location = checkoutInfo.checkout_location;
                        checkout_due_date = checkoutInfo.checkout_due_date;
                        checkout_date = checkoutInfo.checkout_date;
                        checkout_comments = checkoutInfo.checkout_comment;
                        SetAttributeByID(WSProfileAttributeID.imProfilein_use_by_description, checkoutInfo.in_use_by_description);
                    }
                }

                // No recorded location means not at this machine, even when the option would
                // accept any location, because this return comes before the option is read.
                if (string.IsNullOrEmpty(checkout_location))
                {
                    Log.TraceExit();
                    return false;
                }
                else if (string.Compare(checkout_location, Environment.MachineName, StringComparison.OrdinalIgnoreCase) == 0)       // == 0: same
                {
                    Log.TraceExit();
                    return true;
                }
                else if (string.Compare(checkout_location, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase) == 0) // == 0 : same
                {
                    Log.TraceExit();
                    return true;
                }
                // Get validation option
                //
                loc_validationOption = WDocument.ValidateCheckoutLocation();

                if (!string.IsNullOrEmpty(loc_validationOption))
                {
                    if (string.Compare(loc_validationOption, "N", StringComparison.OrdinalIgnoreCase) == 0 ||
                        loc_validationOption == "0")
                    {
                        Log.TraceExit("file " + ID + "'s check out loc: " + checkout_location + ", current pc is " + Environment.MachineName + ", option is " + loc_validationOption);
                        return true;
                    }
                }
                if (!string.IsNullOrEmpty(loc_validationOption) && loc_validationOption == "1")
                {
                    Log.TraceExit("file " + ID + "'s check out loc: " + checkout_location + ", current pc is " + Environment.MachineName + ", option is " + loc_validationOption + ".");
                    return false;
                }
                else if (IsCheckoutLocationIgnored())
                {
                    Log.TraceExit("file " + ID + "'s check out loc: " + checkout_location + " will be ignored. The current pc is " + Environment.MachineName + ".");
                    return true;
                }
                Log.Info("file " + ID + "'s check out to: " + checkout_location + ", current pc is " + Environment.MachineName + ".");
                Log.TraceExit();
                return false;
            }
        }

        #region Profile Conversion Members
        /// <summary>
        /// Copies one JSON profile into attributes and plain properties. If the token is not an
        /// object, its first object child is used, and nothing is loaded when there is none.
        /// Missing keys are passed as null: string attributes stay absent, a missing
        /// document_number or version resets BaseNumber or BaseVersion to 0, and DateTime
        /// attributes end up holding DateTime.MinValue.
        /// </summary>
        private void CreateDocumentObjectFromJToken(JToken profileObject, string url = null, string filePath = null)
        {
            if (profileObject == null) return;

            var wDoc = profileObject;
            if (wDoc.Type != JTokenType.Object)
            {
                foreach (var profile in wDoc.Children())
                {
                    if (profile.Type == JTokenType.Object)
                    {
                        profileObject = profile;
                        break;
                    }
                }
            }
            if (profileObject == null || profileObject.Type != JTokenType.Object)
            {
                Log.TraceExit($"profileObject's type is {profileObject.Type}");
                return;
            }
            wDoc = profileObject;

            // The access text must match a WSAccessRights member name exactly; Enum.Parse throws
            // for any other text, and that exception is not caught here.
            var token = wDoc.SelectToken("access");
            if (token != null && token.Type == JTokenType.String)
                this.EffectiveRights = (WSAccessRights)Enum.Parse(typeof(WSAccessRights), token?.ToString());

            SetAttributeByID(WSProfileAttributeID.imProfileauthor, wDoc?.SelectToken("author"));
            SetAttributeByID(WSProfileAttributeID.imProfileauthor_description, wDoc?.SelectToken("author_description"));

            SetAttributeByID(WSProfileAttributeID.imProfileclass, wDoc?.SelectToken("class"));
            SetAttributeByID(WSProfileAttributeID.imProfileclass_description, wDoc?.SelectToken("class_description"));
            SetAttributeByID(WSProfileAttributeID.imProfilein_use_by_description, wDoc?.SelectToken("in_use_by_description"));

            SetAttributeByID(WSProfileAttributeID.imProfilecomment, wDoc?.SelectToken("comment"));

            this.content_type = wDoc?.SelectToken("content_type")?.ToString();

            SetAttributeByID(WSProfileAttributeID.imProfilecreatedate, wDoc?.SelectToken("create_date"));
            SetAttributeByID(WSProfileAttributeID.imProfiledatabase, wDoc?.SelectToken("database"));
            SetAttributeByID(WSProfileAttributeID.imProfiledefaultsecurity, wDoc?.SelectToken("default_security"));
            SetAttributeByID(WSProfileAttributeID.imProfiledocnumber, wDoc?.SelectToken("document_number"));
            SetAttributeByID(WSProfileAttributeID.imProfileeditdate, wDoc?.SelectToken("edit_date"));
            SetAttributeByID(WSProfileAttributeID.imProfileeditprofiletime, wDoc?.SelectToken("edit_profile_date"));
            SetAttributeByID(WSProfileAttributeID.imProfileextension, wDoc?.SelectToken("extension"));

            SetAttributeByID(WSProfileAttributeID.imProfileactivity_date, wDoc?.SelectToken("activity_date"));

            // When the profile has no extension, one is derived from filePath, or from the current
            // FilePath when none was passed; FilePath is only replaced from file_path further
            // down, so the fallback sees its earlier value. Example: "Report.DOCX" gives ".DOCX"
            // from GetExtension and "docx" after the dot is cut and the text lowercased.
            if (GetAttributeValueByID(WSProfileAttributeID.imProfileextension) == null)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    filePath = FilePath;
                }
                if (!string.IsNullOrEmpty(filePath))
                {
                    var filePathExt = System.IO.Path.GetExtension(filePath);
                    if (!string.IsNullOrEmpty(filePathExt))
                    {
                        var dotIndex = filePathExt.IndexOf('.');
                        if (dotIndex >= 0)
                        {
                            if (dotIndex + 1 < filePathExt.Length)
                            {
                                filePathExt = filePathExt.Substring(dotIndex + 1).ToLowerInvariant();
                            }
                        }
                        
                    }
                    // A path without an extension gives an empty string here, which SetValue does
                    // not store, so the extension stays absent.
                    SetAttributeByID(WSProfileAttributeID.imProfileextension, filePathExt);
                }
            }

            SetAttributeByID(WSProfileAttributeID.imProfilefilecreatedate, wDoc.SelectToken("file_create_date"));
            SetAttributeByID(WSProfileAttributeID.imProfilefileeditdate, wDoc.SelectToken("file_edit_date"));

            FilePath = wDoc.SelectToken("file_path")?.ToString();

            SetAttributeByID(WSProfileAttributeID.imProfilehas_attachment, wDoc.SelectToken("has_attachment"));
            // ID is assigned only when an id token exists. Its setter rewrites database, document
            // number and version from the base fields, and version is read again from its own
            // token below, so that token wins over the value derived here.
            if (wDoc.SelectToken("id")?.ToString() != null) this.ID = wDoc.SelectToken("id")?.ToString();
            this.InternalID = wDoc.SelectToken("internal_id")?.ToString();

            // ServerName is taken from the request URL only when not already set, reduced by
            // UrlUtil.GetRelativeUrl.
            if (!string.IsNullOrEmpty(url) && string.IsNullOrEmpty(ServerName))
            {
                ServerName = UrlUtil.GetRelativeUrl(url, true);
            }

            SetAttributeByID(WSProfileAttributeID.imProfileis_hipaa, wDoc.SelectToken("is_hipaa"));
            this.VirtualID = wDoc.SelectToken("VirtualID")?.ToString();

            token = wDoc.SelectToken("IsVirtual");
            // IsVirtual is false when the key is missing; a present token goes through
            // Convert.ChangeType, which throws for text that is not a boolean.
            this.IsVirtual = token != null && (bool)Convert.ChangeType(token, typeof(bool));

            SetAttributeByID(WSProfileAttributeID.imProfileindexable, wDoc.SelectToken("indexable"));
            SetAttributeByID(WSProfileAttributeID.imProfileis_in_use, wDoc.SelectToken("is_in_use"));
            SetAttributeByID(WSProfileAttributeID.imProfilein_use_by, wDoc.SelectToken("in_use_by"));
            SetAttributeByID(WSProfileAttributeID.imProfilein_use_by_description, wDoc?.SelectToken("in_use_by_description"));
            SetAttributeByID(WSProfileAttributeID.imProfileis_checked_out, wDoc.SelectToken("is_checked_out"));
            SetAttributeByID(WSProfileAttributeID.imProfilecheckout_path, wDoc.SelectToken("checkout_path"));
            SetAttributeByID(WSProfileAttributeID.imProfilecheckout_due_date, wDoc.SelectToken("checkout_due_date"));
            SetAttributeByID(WSProfileAttributeID.imProfilecheckout_date, wDoc.SelectToken("checkout_date"));
            this.checkout_location = wDoc.SelectToken("checkout_location")?.ToString();
            SetAttributeByID(WSProfileAttributeID.imProfilecheckout_comments, wDoc.SelectToken("checkout_comments"));
            SetAttributeByID(WSProfileAttributeID.imProfileis_archived, wDoc.SelectToken("is_archived"));
            SetAttributeByID(WSProfileAttributeID.imProfileis_declared, wDoc.SelectToken("is_declared"));
            if (wDoc.SelectToken("is_latest") != null)
            {
                // IsLatest becomes 1 or 0 only when the key exists; otherwise it keeps its earlier
                // value, -1 for a new document.
                IsLatest = (bool)Convert.ChangeType(wDoc.SelectToken("is_latest"), typeof(bool)) ? 1 : 0;
            }
            this.Latest = wDoc?.SelectToken("latest")?.ToString();
            this.IWL = wDoc?.SelectToken("iwl")?.ToString();
            SetAttributeByID(WSProfileAttributeID.imProfilelast_user, wDoc?.SelectToken("last_user"));
            SetAttributeByID(WSProfileAttributeID.imProfilename, wDoc?.SelectToken("name"));
            SetAttributeByID(WSProfileAttributeID.imProfileoperator, wDoc?.SelectToken("operator"));
            SetAttributeByID(WSProfileAttributeID.imProfileoperator_description, wDoc?.SelectToken("operator_description"));
            SetAttributeByID(WSProfileAttributeID.imProfileis_restorable, wDoc?.SelectToken("is_restorable"));
            SetAttributeByID(WSProfileAttributeID.imProfilesize, wDoc?.SelectToken("size"));
            // Both spellings are accepted; when both appear, the unseparated subclass key is
            // applied last and wins, and the description keys follow the same rule.
            if (wDoc?.SelectToken("sub_class") != null)
            {
                SetAttributeByID(WSProfileAttributeID.imProfilesubclass, wDoc.SelectToken("sub_class"));
            }
            if (wDoc?.SelectToken("subclass") != null)
            {
                SetAttributeByID(WSProfileAttributeID.imProfilesubclass, wDoc.SelectToken("subclass"));
            }
            if (wDoc?.SelectToken("sub_class_description") != null)
            {
                SetAttributeByID(WSProfileAttributeID.imProfilesubclass_description, wDoc.SelectToken("sub_class_description"));
            }
            if (wDoc?.SelectToken("subclass_description") != null)
            {
                SetAttributeByID(WSProfileAttributeID.imProfilesubclass_description, wDoc.SelectToken("subclass_description"));
            }
            if (wDoc.SelectToken("is_most_recent_activity") != null)
            {
                this.IsMostRecentActivity = Convert.ToBoolean(wDoc.SelectToken("is_most_recent_activity").ToString());
            }
            SetAttributeByID(WSProfileAttributeID.imProfiletype, wDoc?.SelectToken("type"));
            SetAttributeByID(WSProfileAttributeID.imProfiletype_description, wDoc?.SelectToken("type_description"));
            // Any exception from the version conversion is swallowed so the rest of the profile
            // still loads; the version then keeps whatever the ID setter derived.
            try
            {
                SetAttributeByID(WSProfileAttributeID.imProfileversion, wDoc?.SelectToken("version"));
            }
            catch
            { }

            if (wDoc.SelectToken("parent_id")?.ToString() != null) this.Parent_ID = wDoc.SelectToken("parent_id")?.ToString();

            // JSON keys custom1 to custom30 are read in step with the enum range, so the pairing
            // depends on those enum members being declared consecutively in that order.
            int num = 1;
            for (WSProfileAttributeID pid = WSProfileAttributeID.imProfilecustom1; pid <= WSProfileAttributeID.imProfilecustom30; pid++)
            {
                SetAttributeByID(pid, wDoc?.SelectToken(string.Format("custom{0}", num++)));
            }
            // Description keys are read for custom1 to custom12 and then custom29 and custom30:
            // after custom12_description the counter jumps from 13 to 29, so the enum members from
            // custom1_description to custom30_description are paired in order with those fourteen
            // keys.
            num = 1;
            for (WSProfileAttributeID pid = WSProfileAttributeID.imProfilecustom1_description; pid <= WSProfileAttributeID.imProfilecustom30_description; pid++)
            {
                SetAttributeByID(pid, wDoc?.SelectToken(string.Format("custom{0}_description", num++)));
                if (num == 13)
                {
                    num = 29;
                }
            }
            SetAttributeByID(WSProfileAttributeID.imProfilecustom31, wDoc?.SelectToken(string.Format("custom{0}", 31)));

            // workspace_id is assigned only when present, while workspace_name and Hash are always
            // assigned and become null when their keys are missing.
            if (wDoc.SelectToken("workspace_id")?.ToString() != null) this.workspace_id = wDoc.SelectToken("workspace_id")?.ToString();
            this.workspace_name = wDoc.SelectToken("workspace_name")?.ToString();
            Hash = wDoc.SelectToken("hash")?.ToString();
            // Rebuilt from the documentSecurity array, replacing any earlier list. Reading stops
            // at the first entry that is not an object, and an entry whose id repeats replaces the
            // earlier one, so the last occurrence wins.
            var ac = wDoc.SelectToken("documentSecurity");
            token = ac;
            if (ac != null && token.Type == JTokenType.Array)
            {
                var acls = new WACLs();
                foreach (var acl in token.Children())
                {
                    if (acl.Type != JTokenType.Object) break;
                    var an = acl.ToObject<WACL>();
                    if (an != null)
                    {
                        if (acls.ItemById(an.id) != null)
                        {
                            acls.RemoveById(an.id);
                        }
                        acls.Add(an);
                    }
                }
                documentSecurity = acls;
            }
            // typeIndex is stored together with the raw type text as NativeType; both are set only
            // when typeIndex is present.
            if ((token = wDoc.SelectToken("typeIndex")) != null)
            {
                var ret = Convert.ChangeType(token, typeof(int));
                NativeTypeIndex = (int)ret;
                NativeType = wDoc.SelectToken("type").ToString();
            }
            if ((token = wDoc.SelectToken("wstype")) != null)
            {
                if (string.Compare(token.ToString(), TYPE_DOCUMENT, true) == 0)
                {
                    this.WSType = WSTypes.WSDOCUMENT;
                }
                else if (string.Compare(token.ToString(), TYPE_EMAIL, true) == 0)
                {
                    this.WSType = WSTypes.WSEMAIL;
                }
                else if (string.Compare(token.ToString(), TYPE_DOCUMENT_SHORTCUT, true) == 0)
                {
                    this.WSType = WSTypes.WSDOCUMENT_SHORTCUT;
                }
            }
            // The operations object is turned into name and string-value pairs by
            // ConvertFromJtoken, which IsOperationAllowed then reads instead of fetching from the
            // server.
            if ((token = wDoc.SelectToken("operations")) != null)
            {
                Operations = ConvertFromJtoken(token);
            }
        }

        /// <summary>
        /// Appends trustee objects from a JSON array to documentSecurity, creating the list when
        /// needed; a non-array token and non-object entries are ignored. When one entry does not
        /// convert to a WACL, a warning is logged and the remaining entries are skipped, while
        /// entries already added stay.
        /// </summary>
        private void UpdateAcls(ref JToken trustees)
        {
            if (trustees == null) return;

            if (trustees.Type == JTokenType.Array)
            {
                if (documentSecurity == null)
                {
                    documentSecurity = new WACLs();
                }
                foreach (JObject t in trustees.Children().OfType<JObject>())
                {
                    var an = t.ToObject<WACL>();
                    if (an == null)
                    {
                        Log.Warn($"Invalid acl: {t.ToString()}");
                        return;
                    }
                    ValidateACL(an);

                    documentSecurity.Add(an);
                }
            }
        }

        /// <summary>
        /// Adjusts an entry whose access says read while its access_level text says otherwise:
        /// "read_write" raises it to WSACCESS_READ_WRITE and "full_access" to
        /// WSACCESS_FULL_CONTROL. Entries with any other access value, or with other level texts,
        /// are left as they are.
        /// </summary>
        private void ValidateACL(WACL acl)
        {
            if (acl == null)
                return;
            if ((acl.access == WSAccessRights.WSACCESS_READ && acl.access_level != "read") &&
                (acl.access == WSAccessRights.WSACCESS_READ && acl.access_level != "read"))
            {
                if (acl.access_level == "read_write")
                {
                    acl.access = WSAccessRights.WSACCESS_READ_WRITE;
                }
                else if(acl.access_level == "full_access")
                {
                    acl.access = WSAccessRights.WSACCESS_FULL_CONTROL;
                }
            }
        }

        /// <summary>
        /// Copies a DocProfile into this document; any other object type is ignored. Most fields go
        /// through setters, so coercion and base syncing apply, and nullable flags use
        /// GetValueOrDefault, so a missing flag is written as false rather than left unset. ID's
        /// setter rewrites database and number set just above, and the profile version, set later,
        /// is the final value.
        /// </summary>
        internal void ConvertFrom(object objInput, string url = null)
        {
            DocProfile profile = objInput as DocProfile;
            if (profile == null) return;

            // First copy from result
            this.EffectiveRights = profile.EffectiveRights;
            this.Activity_Date = profile.ActivityDate;
            this.Author = profile.Author;
            this.SetAttributeByID(WSProfileAttributeID.imProfileauthor_description, profile.Author_Description);
            this.Class = profile.Class;
            this.SetAttributeByID(WSProfileAttributeID.imProfileclass_description, profile.Class_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecomment, profile.Comment);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecreatedate, profile.CreateDate);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom1, profile.Custom1);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom1_description, profile.Custom1_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom2, profile.Custom2);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom2_description, profile.Custom2_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom3, profile.Custom3);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom3_description, profile.Custom3_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom4, profile.Custom4);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom4_description, profile.Custom4_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom5, profile.Custom5);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom5_description, profile.Custom5_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom6, profile.Custom6);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom6_description, profile.Custom6_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom7, profile.Custom7);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom7_description, profile.Custom7_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom8, profile.Custom8);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom8_description, profile.Custom8_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom9, profile.Custom9);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom9_description, profile.Custom9_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom10, profile.Custom10);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom10_description, profile.Custom10_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom11, profile.Custom11);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom11_description, profile.Custom11_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom12, profile.Custom12);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom12_description, profile.Custom12_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom13, profile.Custom13);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom14, profile.Custom14);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom15, profile.Custom15);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom16, profile.Custom16);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom17, profile.Custom17);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom18, profile.Custom18);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom19, profile.Custom19);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom20, profile.Custom20);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom21, profile.Custom21);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom22, profile.Custom22);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom23, profile.Custom23);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom24, profile.Custom24);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom25, profile.Custom25);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom26, profile.Custom26);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom27, profile.Custom27);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom28, profile.Custom28);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom29, profile.Custom29);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom29_description, profile.Custom29_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom30, profile.Custom30);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom30_description, profile.Custom30_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfilecustom31, profile.Custom31);
            this.SetAttributeByID(WSProfileAttributeID.imProfilefilecreatedate, profile.FileCreateDate);
            this.content_type = profile.Content_Type;
            this.Database = profile.Database;
            this.DefaultSecurity = profile.DefaultSecurity;
            this.DocExtension = profile.Extension;
            this.DocNum = profile.DocumentNumber;
            this.EditDate = profile.EditDate;
            this.EditProfileTime = profile.EditProfileDate;
            this.FileModifyDate = profile.FileEditDate;
            this.ID = profile.Id;
            this.InUse = profile.InUse;
            this.in_use_by = profile.InUseBy;
            this.SetAttributeByID(WSProfileAttributeID.imProfilein_use_by_description, profile.InUseBy_Description);
            this.Indexable = profile.Indexable.GetValueOrDefault();
            this.Is_Archived = profile.IsArchived.GetValueOrDefault();
            this.IsCheckedOut = profile.IsCheckedOut;
            this.Is_Declared = profile.IsDeclared.GetValueOrDefault();
            this.IsHiPaa = profile.IsHipaa.GetValueOrDefault();
            // IsLatest is cast from DocProfile.IsLatest when present and otherwise reset to -1,
            // while the JSON loader keeps the earlier value when is_latest is missing.
            this.IsLatest = (profile.IsLatest != null) ? (int)profile.IsLatest : -1;
            this.SetAttributeByID(WSProfileAttributeID.imProfilexdocshidden, profile.IsRelated.GetValueOrDefault());
            this.SetAttributeByID(WSProfileAttributeID.imProfileis_external, profile.IsExternal.GetValueOrDefault());
            this.IWL = profile.Iwl;
            this.Latest = profile.Latest;
            this.LastUser = profile.LastUser;
            this.SetAttributeByID(WSProfileAttributeID.imProfilelast_user_description, profile.LastUser_Description);
            this.Description = profile.Name;
            this.Operator = profile.Operator;
            this.SetAttributeByID(WSProfileAttributeID.imProfileoperator_description, profile.Operator_Description);
            this.SetAttributeByID(WSProfileAttributeID.imProfileretain_days, profile.RetainDays);
            this.Size = profile.Size;
            this.SubClass = profile.Subclass;
            this.SetAttributeByID(WSProfileAttributeID.imProfilesubclass_description, profile.Subclass_Description);
            this.Type = profile.Type;
            this.SetAttributeByID(WSProfileAttributeID.imProfiletype_description, profile.Type_Description);
            this.VersionNumber = profile.Version;
            this.workspace_id = profile.WorkspaceId;
            this.workspace_name = profile.WorkspaceName;
            // Only email and shortcut are mapped; "document" or any other text leaves WSType
            // unchanged, which is WSDOCUMENT for a new object.
            if (!string.IsNullOrEmpty(profile.WorkType))
            {
                if (string.Compare(profile.WorkType, TYPE_EMAIL, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.WSType = WSTypes.WSEMAIL;
                }
                else if (string.Compare(profile.WorkType, TYPE_DOCUMENT_SHORTCUT, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.WSType = WSTypes.WSDOCUMENT_SHORTCUT;
                }
            }
            // Operations are replaced unconditionally, so a profile with no Operations object sets
            // them to null and the next IsOperationAllowed fetches them from the server.
            this.Operations = ConvertFromDocOperations(profile.Operations);
            if (!string.IsNullOrEmpty(url) && string.IsNullOrEmpty(ServerName))
            {
                ServerName = UrlUtil.GetRelativeUrl(url, true);
            }


            // Each warning field is lowercased, "sub_class" is rewritten to "subclass", the result
            // gets the imProfile prefix, and duplicates are dropped. Example: "Sub_Class" becomes
            // "sub_class", then "subclass", then imProfilesubclass. Other underscores are kept,
            // while the JSON constructor removes them all.
            if (profile.Warnings != null)
            {
                var required = new List<WSProfileAttributeID>();
                foreach (var item in profile.Warnings)
                {
                    string requiredName = item.Field.ToLowerInvariant();
                    if(requiredName.Contains("sub_class"))
                    {
                        requiredName = requiredName.Replace("sub_class", "subclass");
                    }
                    var field = MiscUtility.ToEnum<WSProfileAttributeID>("imProfile" + requiredName);
                    if(!required.Contains(field))
                    {
                        required.Add(field);
                    }
                }
                RequiredFields = required.ToArray();
            }
        }

        /// <summary>
        /// Turns a JSON object's properties into option keys with string values; a non-JToken input
        /// gives null and a token without properties gives an empty collection. For
        /// {"checkout":true} this adds checkout="True", which IsOperationAllowed later converts
        /// back to a boolean.
        /// </summary>
        private IWOptionKeys ConvertFromJtoken(object oOperations)
        {
            IWOptionKeys ops = null;
            JToken token = oOperations as JToken;
            if (token != null)
            {
                ops = new WOptionKeys();
                foreach (var t in token.Children())
                {
                    if(t.HasValues){
                        JProperty jp = t as JProperty;
                        if(jp != null)
                        {
                            ops.Add(jp.Name, jp.Value.ToString());
                        }
                    }
                }
            }

            return ops;
        }
        /// <summary>
        /// Adds one entry per public property of the DocOperations object, named after the property
        /// and holding its boxed value; any other input type gives null.
        /// </summary>
        private IWOptionKeys ConvertFromDocOperations(object oOperations)
        {
            IWOptionKeys rOptions = null;
            DocOperations ops = oOperations as DocOperations;
            if (ops != null)
            {
                rOptions = new WOptionKeys();
                foreach (System.Reflection.PropertyInfo pinfo in ops.GetType().GetProperties())
                {
                    rOptions.Add(pinfo.Name, pinfo.GetValue(ops));
                }
            }
            return rOptions;
        }
        #endregion Profile Conversion Members
        #region Helper Methods


        /// <summary>
        /// Reads the ValidateCheckoutLocation key from the common option group of the server
        /// manager's options and returns its text. "Y" is returned when the options, the group or
        /// the key are missing or the group is empty, and a non-string value is returned through
        /// ToString.
        /// </summary>
        private static string ValidateCheckoutLocation()
        {
            Log.TraceEnter();
            IWOptions exOption = WServerMgr.Instance.Options;
            string optionName = "common";
            string optionKey = nameof(ValidateCheckoutLocation);
            string ret = "Y";

            if (exOption != null && !string.IsNullOrEmpty(optionName) && !string.IsNullOrEmpty(optionKey))
            {
                var exOptionItem = exOption.ItemByName(optionName);
                if (exOptionItem != null)
                {
                    var ops = exOptionItem.OptionNameValueCollection;
                    if (ops != null && ops.Count > 0)
                    {
                        IWContextItem value = null;
                        value = ops.ItemByName(optionKey);
                        if (value != null)
                        {
                            ret = value.Object as string;
                            if (ret == null)
                            {
                                ret = value.Object.ToString();
                            }
                        }
                    }
                }
            }
            Log.TraceExit($"return : {ret}, source : optionName : {optionName} and optionKey : {optionKey}");
            return ret;
        }

        private static bool IsCheckoutLocationIgnored()
        {
            bool ignored = false;
            // Checks the client registry key under the current user first and then under the local
            // machine; a ValidateCheckoutLocation value of 0 in either one marks the location as
            // ignored, while a missing key or value reads as -1 and does not count.
            using (var userKey = IWorkRegistry.CurrentUser.Invoke().OpenSubKey("Software\\daldaTia\\Work\\10.0\\Client\\", false))
            {
                if (userKey != null && (int)userKey.GetValue("ValidateCheckoutLocation", -1) == 0)
                {
                    ignored = true;
                }
            }
            if (!ignored)
            {
                using (var machineKey = IWorkRegistry.LocalMachine.Invoke().OpenSubKey("Software\\daldaTia\\Work\\10.0\\Client\\", false))
                {
                    if (machineKey != null && (int)machineKey.GetValue("ValidateCheckoutLocation", -1) == 0)
                    {
                        ignored = true;
                    }
                }
            }
            if (ignored)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records content_type "5" in AdditionalProperties when the content_type property is not
        /// already "5". The property itself is not changed, so a second call still returns true and
        /// adds the item again.
        /// </summary>
        public bool SetAsWorkOleLinkDocument()
        {
            if (this.content_type != "5")
            {
                this.AdditionalProperties.AddItem("content_type", "5");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Records content_type "D" in AdditionalProperties only when the content_type property is
        /// "5"; like SetAsWorkOleLinkDocument, it leaves the property itself unchanged.
        /// </summary>
        public bool SetAsNormalDocument()
        {
            if(this.content_type == "5")
            {
                this.AdditionalProperties.AddItem("content_type", "D");
                return true;
            }
            return false;
        }
        #endregion
        #region static methods

        /// <summary>
        /// Determine if an ID has a good format.
        /// </summary>
        /// <param name="id">input id string</param>
        /// <param name="kind">Online/Offline or Whatever</param>
        /// <returns>true: id is having good format; false in bad case</returns>
        public static bool IsWellFormedIdString(string id, WDocumentIdKind kind)
        {
            // Regular expression to check if id contains database and token string in good format.
            // more information please refer to WorkOnline SDK doc's doc_id.
            //
            const string WELL_FORMED_FILE_ID_REGEX = @"^(?<database>[^!]+)!\d+\.\d+$";

            // Requires the whole string to be a database part without '!' followed by '!', digits,
            // a dot and digits: "db!12.3" and "offline!0.0" match, while "db!12" and "db!a.1" do
            // not. The kind then checks the database part: Online rejects "offline" in any case,
            // Offline requires it, and OnlineOrOffline accepts either.
            if (String.IsNullOrEmpty(id))
            {
                return false;
            }

            Match m1 = Regex.Match(id, WELL_FORMED_FILE_ID_REGEX);
            if (!m1.Success)
            {
                return false;
            }

            bool result = true;
            switch (kind)
            {
                case WDocumentIdKind.Online:
                    result = !m1.Groups["database"].Value.Equals("offline", StringComparison.OrdinalIgnoreCase);
                    break;
                case WDocumentIdKind.Offline:
                    result = m1.Groups["database"].Value.Equals("offline", StringComparison.OrdinalIgnoreCase);
                    break;
            }
            return result;
        }
        #endregion
        #region Constant 

        /// <summary>
        /// Web link format built from the server's REST host URL, a fixed path and the document ID.
        /// </summary>
        private const string HTTP_LINK_FORMAT_DOCUMENT = "{0}/work/link/d/{1}";
        #endregion
        /// <summary>
        /// Get weblink for this document.
        /// </summary>
        public string HttpLink
        {
            // Empty for virtual documents and when no server is found; otherwise ID is used as is,
            // which for a document without a base ID is its VirtualID.
            get
            {
                if (!this.IsVirtual && this.Server != null)
                    return string.Format(HTTP_LINK_FORMAT_DOCUMENT, Server.RestHostUrl, this.ID);
                else
                    return string.Empty;
            }
        }
    }
}
