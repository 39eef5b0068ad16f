/*
 * Holds one email's profile as a table of attribute values keyed by WSProfileAttributeID, filled
 * either through the typed properties or from JSON by the string constructor. Most properties are
 * thin wrappers: setters store through SetAttributeByID, and getters read through
 * GetAttributeValueByID and convert the stored object to string, long, bool or DateTime. Date
 * attributes are turned into DateTime as they are stored. Subject, the conversation values, IWL
 * and ID live outside the table, and the IWL link also supplies the server name and the composite
 * InternalID.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

namespace daldaTia.iwObjects
{
    [ComVisible(true)]
    [Guid("F095A71F-3A6B-4884-BBB0-AFC68D4037A7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WEmail")]
    public class WEmail : WObjectBase, IWEmail
    {
        /// <summary>
        /// Attribute store keyed by boxed WSProfileAttributeID. Values may be null, JSON tokens
        /// from the constructor, or plain values from the setters, so every getter converts the
        /// value rather than casting it.
        /// </summary>
        readonly Hashtable m_Fields;
        private string _internalID;
        private IWDaldaTiaServer _server;
        /// <summary>
        /// Raw IWL link text. The IWL property returns it as is, while IWL's setter and InternalID
        /// search it for a :dms= segment.
        /// </summary>
        private string _iwl;

        /// <summary>
        /// Starts with an empty attribute table, no access rights, the email type, and no server,
        /// workspace, link or server name. Assigning ServerName here goes through to the base
        /// setter.
        /// </summary>
        public WEmail()
        {
            m_Fields = new Hashtable();
            EffectiveRights = WSAccessRights.wsNoAccess;
            WSType = WSTypes.wsDocument_Email;
            _server = null;
            Workspace = null;
            _iwl = null;
            ServerName = null;
        }

        /// <summary>
        /// Applies the same defaults as the parameterless constructor first, so an object that
        /// stops early is still usable. It returns early, keeping only those defaults, for a null
        /// or empty string, for text that JObject.Parse rejects (logged as a warning), and when no
        /// token is found. Every exit path calls Log.TraceExit to pair the TraceEnter.
        /// </summary>
        public WEmail(string json)
        {
            Log.TraceEnter();

            m_Fields = new Hashtable();

            EffectiveRights = WSAccessRights.wsNoAccess;
            WSType = WSTypes.wsDocument_Email;

            _server = null;
            Workspace = null;
            _iwl = null;
            ServerName = null;

            if (string.IsNullOrEmpty(json))
            {
                Log.TraceExit();
                return;
            }

            // jObj stays null when parsing throws, and the check below turns that into an early
            // return.
            JObject jObj = null;
            try
            {
                jObj = JObject.Parse(json);
            }
            catch
            {
                // The whole input text goes into the log, so a large body produces a large
                // warning.
                Log.Warn(string.Format("Not valid json file: {0}", json));
            }

            if (jObj == null)
            {
                Log.TraceExit();
                return;
            }

            // A nested data object is preferred; otherwise the empty-path lookup on the parsed
            // object is used.
            var jToken = jObj.SelectToken("data") ?? jObj.SelectToken("");
            if (jToken == null)
            {
                Log.TraceExit();
                return;
            }

            // Indexing a missing key yields null, and SetAttributeByID still stores that null, so
            // each attribute set below gets a table entry whether or not the JSON had the key.
            SetAttributeByID(WSProfileAttributeID.wsAuthor, jToken["author"]);
            if (jToken["conversation_count"] != null)
            {
                // The count is converted only when the key is present. A value that is not numeric
                // makes Convert.ChangeType throw, and this constructor does not catch it.
                ConversationCount = (long)Convert.ChangeType(jToken["conversation_count"], typeof(long));
            }
            SetAttributeByID(WSProfileAttributeID.wsClass, jToken["class"]);
            SetAttributeByID(WSProfileAttributeID.wsCreateDate, jToken["create_date"]);
            // n runs alongside the enum, so wsCustom1 reads custom1, the next ID reads custom2,
            // and so on. This relies on the IDs from wsCustom1 to wsCustom30 being consecutive in
            // the enum; otherwise keys and attributes drift apart.
            int n = 1;
            for (var attr = WSProfileAttributeID.wsCustom1; attr <= WSProfileAttributeID.wsCustom30; attr++)
            {
                string custom = string.Format("custom{0}", n++);
                SetAttributeByID(attr, jToken[custom]);
            }
            // The value goes straight into the table, so unlike the Database setter this neither
            // creates nor updates Workspace.
            SetAttributeByID(WSProfileAttributeID.wsDatabase, jToken["database"]);
            SetAttributeByID(WSProfileAttributeID.wsDefaultSecurity, jToken["default_security"]);
            SetAttributeByID(WSProfileAttributeID.wsDocNum, jToken["document_number"]);
            SetAttributeByID(WSProfileAttributeID.wsEditDate, jToken.SelectToken("edit_date"));
            SetAttributeByID(WSProfileAttributeID.wsDocExtension, jToken["extension"]);
            SetAttributeByID(WSProfileAttributeID.wsHasAttachment, jToken["has_attachment"]);
            // ID, IWL, Subject and the conversation values are assigned only when their key
            // exists, so a missing key leaves them null.
            if (jToken["id"] != null)
            {
                ID = jToken["id"].ToString();
            }
            SetAttributeByID(WSProfileAttributeID.wsInUse, jToken["is_in_use"]);
            SetAttributeByID(WSProfileAttributeID.wsInUseBy, jToken["in_use_by"]);
            SetAttributeByID(WSProfileAttributeID.wsIsCheckedOut, jToken["is_checked_out"]);
            SetAttributeByID(WSProfileAttributeID.wsIsHIPAA, jToken["is_hipaa"]);
            if (jToken["iwl"] != null)
            {
                // Going through the IWL setter also sets ServerName from the link's :dms= segment
                // when one is found.
                IWL = jToken["iwl"].ToString();
            }
            SetAttributeByID(WSProfileAttributeID.wsLastUser, jToken["last_user"]);
            SetAttributeByID(WSProfileAttributeID.wsDescription, jToken["name"]);
            SetAttributeByID(WSProfileAttributeID.wsOperator, jToken["operator"]);
            SetAttributeByID(WSProfileAttributeID.wsType, jToken["type"]);
            SetAttributeByID(WSProfileAttributeID.wsSize, jToken["size"]);
            SetAttributeByID(WSProfileAttributeID.wsVersion, jToken["version"]);
            SetAttributeByID(WSProfileAttributeID.wsCC, jToken["cc"]);
            SetAttributeByID(WSProfileAttributeID.wsTo, jToken["to"]);
            SetAttributeByID(WSProfileAttributeID.wsFrom, jToken["from"]);
            if (jToken["subject"] != null)
            {
                Subject = jToken["subject"].ToString();
            }
            if (jToken["conversation_id"] != null)
            {
                ConversationID = jToken["conversation_id"].ToString();
            }
            if (jToken["conversation_name"] != null)
            {
                ConversationName = jToken["conversation_name"].ToString();
            }
            // received_date fills the wsEmailSent slot that ReceiveDate reads, and sent_date fills
            // the wsMessageDate slot that SentDate reads.
            SetAttributeByID(WSProfileAttributeID.wsEmailSent, jToken["received_date"]);
            SetAttributeByID(WSProfileAttributeID.wsMessageDate, jToken["sent_date"]);

            Log.TraceExit();
        }
        /// <summary>
        /// The plain ID, not the composite InternalID.
        /// </summary>
        public string ObjectID => ID;

        public WSTypes ObjectType => WSType;

        public WSAccessRights EffectiveRights { get; set; }

        /// <summary>
        /// The string properties share one pattern. A missing or null entry gives String.Empty, and
        /// anything else goes through Convert.ChangeType, which turns a JSON token or other
        /// convertible value into its string form.
        /// </summary>
        public string Author
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsAuthor);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsAuthor, value); }
        }
        /// <summary>
        /// Held outside the attribute table. The JSON constructor sets it only when
        /// conversation_count is present.
        /// </summary>
        public long ConversationCount { get; set; }

        public string CC
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsCC);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsCC, value); }
        }

        public string Class
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsClass);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsClass, value); }
        }

        public string ConversationID { get; set; }

        public string ConversationName { get; set; }

        /// <summary>
        /// Dates stored through SetAttributeByID are already DateTime, so this normally just
        /// unboxes the stored value. A missing entry gives the default DateTime, and a conversion
        /// that throws is caught and also gives the default. A value stored as DateTime.MinValue
        /// after a failed parse therefore reads back the same as no value.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsCreateDate);
                if (vResult == null)
                {
                    return new DateTime();
                }

                try
                {
                    object converted = Convert.ChangeType(vResult, typeof(DateTime));
                    if (converted != null)
                    {
                        return (DateTime)converted;
                    }
                    long unixTime = (long)Convert.ChangeType(vResult, typeof(long));
                    if (unixTime == 0)
                    {
                        return new DateTime();
                    }
                    else
                    {
                        return MiscUtility.FromUnixTime(unixTime);
                    }
                }
                catch
                {
                }

                return new DateTime();
            }
            set { SetAttributeByID(WSProfileAttributeID.wsCreateDate, value); }
        }

        public DateTime EditDate
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsEditDate);
                if (vResult == null)
                {
                    return new DateTime();
                }

                try
                {
                    object converted = Convert.ChangeType(vResult, typeof(DateTime));
                    if (converted != null)
                    {
                        return (DateTime)converted;
                    }
                    long unixTime = (long)Convert.ChangeType(vResult, typeof(long));
                    if (unixTime == 0)
                    {
                        return new DateTime();
                    }
                    else
                    {
                        return MiscUtility.FromUnixTime(unixTime);
                    }
                }
                catch { }

                return new DateTime();
            }
            set { SetAttributeByID(WSProfileAttributeID.wsEditDate, value); }
        }

        /// <summary>
        /// Only the first two custom attributes have properties in this class. The rest that the
        /// constructor stores are reachable only through GetAttributeValueByID.
        /// </summary>
        public string Custom1
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsCustom1);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsCustom1, value); }
        }

        public string Custom2
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsCustom2);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsCustom2, value); }
        }

        public string Database
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsDatabase);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            // Besides storing the attribute, the setter copies the name into Workspace, creating a
            // WWorkspace on first use so there is always one to assign to.
            set
            {
                SetAttributeByID(WSProfileAttributeID.wsDatabase, value);
                if (Workspace == null)
                    Workspace = new WWorkspace();
                Workspace.Database = value;
            }
        }

        public string DefaultSecurity
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsDefaultSecurity);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsDefaultSecurity, value); }
        }

        /// <summary>
        /// A plain auto-property that the JSON constructor never fills.
        /// </summary>
        public string DocType { get; set; }

        /// <summary>
        /// Unlike the date getters, this has no catch. A stored value that cannot become a long,
        /// such as non-numeric text, makes the getter throw.
        /// </summary>
        public long DocNum
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsDocNum);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(long));
                    if (pVal != null)
                        return (long)pVal;
                }
                return 0;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsDocNum, value); }
        }

        public string DocExtension
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsDocExtension);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsDocExtension, value); }
        }

        public string From
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsFrom);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsFrom, value); }
        }

        /// <summary>
        /// Booleans convert through Convert.ChangeType, so JSON true/false and the strings
        /// "True"/"False" both work. A missing entry reads as false.
        /// </summary>
        public bool HasAttachment
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsHasAttachment);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(bool));
                    if (pVal != null)
                        return (bool)pVal;
                }
                return false;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsHasAttachment, value); }
        }

        public bool InUse
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsInUse);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(bool));
                    if (pVal != null)
                        return (bool)pVal;
                }
                return false;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsInUse, value); }
        }

        public bool IsCheckedOut
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsIsCheckedOut);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(bool));
                    if (pVal != null)
                        return (bool)pVal;
                }
                return false;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsIsCheckedOut, value); }
        }

        public bool IsHiPaa
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsIsHIPAA);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(bool));
                    if (pVal != null)
                        return (bool)pVal;
                }
                return false;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsIsHIPAA, value); }
        }

        /// <summary>
        /// The setter keeps the raw link. When the link contains :dms= followed later by an
        /// ampersand, the shortest text between them is copied into ServerName; for example, a link
        /// containing :dms=SRV&amp;lib=1 sets ServerName to SRV. A link without a match leaves
        /// ServerName unchanged.
        /// </summary>
        public string IWL
        {
            get
            {
                return _iwl;
            }
            set
            {
                _iwl = value;

                if (!string.IsNullOrEmpty(_iwl))
                {
                    var match = Regex.Match(_iwl, ":dms=(.+?)\\&");
                    if (match.Success)
                    {
                        ServerName = match.Groups[1].Value;
                    }
                }
            }
        }

        public string LastUser
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsLastUser);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsLastUser, value); }
        }

        public string Description
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsDescription);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsDescription, value); }
        }

        public string Operator
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsOperator);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsOperator, value); }
        }

        /// <summary>
        /// Reads the wsEmailSent slot, which the JSON constructor fills from received_date, and
        /// follows the same fallback rules as CreateDate.
        /// </summary>
        public DateTime ReceiveDate
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsEmailSent);
                if (vResult == null)
                {
                    return new DateTime();
                }

                try
                {
                    object converted = Convert.ChangeType(vResult, typeof(DateTime));
                    if (converted != null)
                    {
                        return (DateTime)converted;
                    }
                    long unixTime = (long)Convert.ChangeType(vResult, typeof(long));
                    if (unixTime == 0)
                    {
                        return new DateTime();
                    }
                    else
                    {
                        return MiscUtility.FromUnixTime(unixTime);
                    }
                }
                catch { }

                return new DateTime();
            }
            set { SetAttributeByID(WSProfileAttributeID.wsEmailSent, value); }
        }

        /// <summary>
        /// Reads wsMessageDate, which is filled from sent_date. The range check in SetAttributeByID
        /// starts at this ID, so values stored here become DateTime when stored.
        /// </summary>
        public DateTime SentDate
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsMessageDate);
                if (vResult == null)
                {
                    return new DateTime();
                }

                try
                {
                    object converted = Convert.ChangeType(vResult, typeof(DateTime));
                    if (converted != null)
                    {
                        return (DateTime)converted;
                    }
                    long unixTime = (long)Convert.ChangeType(vResult, typeof(long));
                    if (unixTime == 0)
                    {
                        return new DateTime();
                    }
                    else
                    {
                        return MiscUtility.FromUnixTime(unixTime);
                    }
                }
                catch { }

                return new DateTime();
            }
            set { SetAttributeByID(WSProfileAttributeID.wsMessageDate, value); }
        }

        public long Size
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsSize);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(long));
                    if (pVal != null)
                        return (long)pVal;
                }
                return 0;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsSize, value); }
        }

        /// <summary>
        /// Kept outside the table, so SetAttributeByID and GetAttributeValueByID never see it.
        /// </summary>
        public string Subject { get; set; }

        public string To
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsTo);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsTo, value); }
        }

        public string Type
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsType);
                if (vResult != null)
                {
                    var pVal = Convert.ChangeType(vResult, typeof(string));
                    if (pVal != null)
                        return (string)pVal;
                }
                return System.String.Empty;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsType, value); }
        }

        /// <summary>
        /// Uses the same conversion as DocNum. A missing version reads as 0, which InternalID then
        /// prints as .0.
        /// </summary>
        public long VersionNumber
        {
            get
            {
                object vResult = GetAttributeValueByID(WSProfileAttributeID.wsVersion);
                if (vResult == null)
                {
                    return 0;
                }

                var pVal = Convert.ChangeType(vResult, typeof(long));
                if (pVal != null)
                    return (long)pVal;

                return 0;
            }
            set { SetAttributeByID(WSProfileAttributeID.wsVersion, value); }
        }

        /// <summary>
        /// Both constructors set this to wsDocument_Email, and ObjectType returns it.
        /// </summary>
        public WSTypes WSType { get; set; }

        /// <summary>
        /// An explicitly assigned value always wins. Otherwise, when both ID and IWL are set and
        /// IWL has a :dms= segment, the result is server:database!docnum.version; for example SRV,
        /// LIB, 123 and 2 give SRV:LIB!123.2. In every other case the plain ID is returned, which
        /// may be null.
        /// </summary>
        public string InternalID
        {
            get
            {
                if (!string.IsNullOrEmpty(_internalID))
                {
                    return _internalID;
                }

                if (!string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(IWL))
                {
                    string serverId = string.Empty;
                    // Uses the same pattern as the IWL setter, applied to the current IWL on each
                    // read.
                    var match = Regex.Match(IWL, ":dms=(.+?)\\&");
                    if (match.Success)
                    {
                        serverId = match.Groups[1].Value;
                    }
                    if (!string.IsNullOrEmpty(serverId))
                    {
                        return string.Format("{0}:{1}!{2}.{3}", serverId, Database, DocNum, VersionNumber);
                    }
                }

                return ID;
            }
            set
            {
                _internalID = value;
            }
        }

        /// <summary>
        /// Resolved lazily from WServerMgr on first access and cached. A null result is not cached,
        /// so the lookup repeats on the next access.
        /// </summary>
        public IWDaldaTiaServer Server
        {
            get
            {
                if (_server == null)
                {
                    _server = WServerMgr.Instance.GetServer(this as IWDocument);
                }

                return _server;
            }
        }

        /// <summary>
        /// Once Server has been resolved, its Display_name overrides any name that was set,
        /// including one taken from IWL; before that, the base value is returned. Because it is
        /// declared new, it is bypassed when the object is used as WObjectBase.
        /// </summary>
        public new string ServerName
        {
            get
            {
                if (_server != null)
                {
                    return _server.Display_name;
                }

                return base.ServerName;
            }
            set { base.ServerName = value; }
        }

        /// <summary>
        /// Null until assigned or until the Database setter creates one.
        /// </summary>
        public IWWorkspace Workspace { get; set; }

        /// <summary>
        /// Date attributes are the listed IDs plus every ID from wsMessageDate to wsSharedDate.
        /// Each is converted before storage: first directly to DateTime, then, if that throws, as a
        /// Unix time through MiscUtility.FromUnixTime, and finally to DateTime.MinValue when both
        /// fail. A null date goes through the other branch and is stored as null. All other
        /// attributes keep the object as passed, replacing any earlier entry.
        /// </summary>
        public void SetAttributeByID(WSProfileAttributeID Attribute, object pVal)
        {
            var isDateTimeType = false;
            if (Attribute == WSProfileAttributeID.wsAuthorizationTime
                || Attribute == WSProfileAttributeID.wsCreateDate
                || Attribute == WSProfileAttributeID.wsEditDate
                || Attribute == WSProfileAttributeID.wsLastEditDate
                || Attribute == WSProfileAttributeID.wsLastNDate
                || Attribute == WSProfileAttributeID.wsLastSecurityAccessDate
                || Attribute == WSProfileAttributeID.wsLastUpdateOnMobile
                || Attribute == WSProfileAttributeID.wsLastViewDate
                || Attribute == WSProfileAttributeID.wsEditProfileDate
                || (Attribute >= WSProfileAttributeID.wsMessageDate && Attribute <= WSProfileAttributeID.wsSharedDate))
            {
                isDateTimeType = true;
            }

            if (isDateTimeType && pVal != null)
            {
                DateTime dt;
                try
                {
                    // This works when pVal is already a DateTime or a parsable date string. A
                    // numeric value throws here and falls through to the Unix-time path.
                    dt = (DateTime)Convert.ChangeType(pVal, typeof(DateTime));
                }
                catch
                {
                    try
                    {
                        dt = MiscUtility.FromUnixTime((long)Convert.ChangeType(pVal, typeof(long)));
                    }
                    catch
                    {
                        // MinValue equals new DateTime(), so the date getters later read this the
                        // same as a missing value.
                        dt = DateTime.MinValue;
                    }
                }
                // Hashtable compares boxed enum keys by value, so a second call for the same
                // attribute replaces the stored entry instead of adding another.
                if (m_Fields.ContainsKey(Attribute))
                    m_Fields[Attribute] = dt;
                else
                    m_Fields.Add(Attribute, dt);
            }
            else
            {
                if (m_Fields.ContainsKey(Attribute))
                    m_Fields[Attribute] = pVal;
                else
                    m_Fields.Add(Attribute, pVal);
            }
        }

        /// <summary>
        /// Returns null both for an attribute never set and for one stored as null, so callers
        /// cannot tell the two apart.
        /// </summary>
        public object GetAttributeValueByID(WSProfileAttributeID Attribute)
        {
            if (m_Fields.ContainsKey(Attribute))
                return m_Fields[Attribute];

            return null;
        }

        private DateTime GetDataTimeValueByAttribute(WSProfileAttributeID attribute)
        {
            var val = GetAttributeValueByID(attribute);
            if (val == null)
            {
                return new DateTime();
            }

            try
            {
                return (DateTime)Convert.ChangeType(val, typeof(DateTime));
            }
            catch
            {
                try
                {
                    return MiscUtility.FromUnixTime((long)Convert.ChangeType(val, typeof(long)));
                }
                catch
                { }
            }

            return new DateTime();
        }
    }
}
