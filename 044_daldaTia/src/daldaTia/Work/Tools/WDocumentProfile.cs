/*
 * Wraps a document object as a profile that answers attribute lookups and builds a JSON payload
 * from them. For virtual documents, the ID, library, number and version are parsed from the
 * virtual ID; otherwise they come from the document's own fields. GetAttributeValueByID converts
 * raw JSON values to .NET types, and DocumentProfileToJson reads most fields through it.
 * GetDocumentTrustees supplies the user and group trustee lists. The nested data-contract classes
 * give the JSON key names, and a serializing callback on the profile class turns its DateTime
 * values into UTC strings just before it is written out.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using IWInterfaces = daldaTia.IWInterfaces;
using CmdUtil = Com.daldaTia.iwCommandUtilities;
using Utilities = daldaTia.Utilities;
using Log = daldaTia.Utilities.Log;
using daldaTia.iwObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Instances come only from the static Parse delegate, because the constructor is private; all
    /// state lives in the wrapped WDocument.
    /// </summary>
    public class WDocumentProfile : IWDocumentProfile
    {
        private WDocumentProfile() { }

        /// <summary>
        /// Set once by Parse and never null afterwards, since Parse rejects a null document; every
        /// property below reads through it on each access, so nothing is cached.
        /// </summary>
        public IWInterfaces.IWDocument WDocument { get; protected set; }

        /// <summary>
        /// Each access re-checks IsVirtual, so a virtual document reports its VirtualID and every
        /// derived value below is parsed from that string again on each call.
        /// </summary>
        public string DocumentID => WDocument.IsVirtual ? WDocument.VirtualID : WDocument.ID;
        /// <summary>
        /// For a virtual document, the library name is the string returned by the shared ID parser,
        /// not WDocument.Database.
        /// </summary>
        public string DocumentLibrary => WDocument.IsVirtual ? this.GetDatabaseFromDocID(WDocument.VirtualID) : WDocument.Database;
        /// <summary>
        /// Convert.ToInt32 throws OverflowException when the long is outside int range, for example
        /// 3000000000. Callers that need the full range should use DocumentNumberLong.
        /// </summary>
        public int DocumentNumber => Convert.ToInt32(DocumentNumberLong);
        public int DocumentVersion => Convert.ToInt32(DocumentVersionLong);
        public long DocumentNumberLong => WDocument.IsVirtual ? this.GetDocNumberFromDocID(WDocument.VirtualID) : WDocument.DocNum;
        public long DocumentVersionLong => WDocument.IsVirtual ? this.GetDocVersionFromDocID(WDocument.VirtualID) : WDocument.VersionNumber;
        public IWInterfaces.WSAccessRights EffectiveRights => WDocument.EffectiveRights;
        public string IWL => WDocument.IWL;
        public string WorkspaceID => WDocument.workspace_id;
        public string WorkspaceName => WDocument.workspace_name;

        /// <summary>
        /// Returns a boxed .NET value, a JSON object or array, or null. Any exception, including
        /// conversion failures, is logged as fatal and yields null instead of propagating.
        /// </summary>
        public object GetAttributeValueByID(IWInterfaces.WSProfileAttributeID attrID)
        {
            Log.TraceEnter();

            object retValue = null;
            try
            {
                // Document number, version and library are answered from this class's own
                // virtual-aware properties, so a virtual document reports the values parsed from
                // its VirtualID. Number and version come back as int.
                if (attrID == IWInterfaces.WSProfileAttributeID.WSP_DOCNUM)
                    retValue = this.DocumentNumber;
                else if (attrID == IWInterfaces.WSProfileAttributeID.WSP_VERSION)
                    retValue = this.DocumentVersion;
                else if (attrID == IWInterfaces.WSProfileAttributeID.WSP_DATABASE)
                    retValue = this.DocumentLibrary;
                else
                {   // Get value from WDocument.
                    // Every other attribute is delegated to the wrapped document; a null result
                    // passes through as null.
                    var retV = WDocument.GetAttributeValueByID(attrID);
                    // A JValue is converted to the CLR type that WProfileUtil assigns to the
                    // attribute, through its IConvertible support. A JValue holding "42", for
                    // example, becomes int 42 if that type is int. If the conversion fails, the
                    // catch below returns null.
                    if (retV != null)
                    {
                        // Convert JValue to corresponding .NET data type.
                        if (retV is JValue jValue)
                            retValue = System.Convert.ChangeType(jValue, WProfileUtil.GetProfileAttributeDataType(attrID));
                        else
                            retValue = retV; // return JSON object or array.
                    }
                }
            }
            catch (Exception x)
            {
                // Only the declaring type and method name are added to the log entry; the
                // attribute ID appears only in the trace line below.
                Log.PublishException(daldaTia.Utilities.ExceptionType.Fatal, x, string.Format("{0}::{1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
            }

            // Traces the runtime type of the result, not the value itself, and prints an empty
            // type when the result is null.
            Log.TraceExit(string.Format("{0}: value is {1}", attrID, retValue?.GetType()));
            return retValue;
        }

        /// <summary>
        /// Writes straight to the wrapped document without the virtual-ID handling or JSON
        /// conversion used when reading.
        /// </summary>
        public void SetAttributeValueByID(IWInterfaces.WSProfileAttributeID attrID, object value) => WDocument.SetAttributeByID(attrID, value);

        /// <summary>
        /// Both trustee properties rebuild their JSON string on every access from the document's
        /// current security list.
        /// </summary>
        public string UserTrustees => GetDocumentTrustees("user");
        public string GroupTrustees => GetDocumentTrustees("group");

        /// <summary>
        /// Keeps the ACL entries whose type matches aclType, ignoring case, so "User" and "user"
        /// both match. Returns them as a JSON array string, for example
        /// [{"id":"u1","access":"read"}].
        /// </summary>
        protected string GetDocumentTrustees(string aclType)
        {
            // A missing security list and a list with no matching entries both give null rather
            // than "[]", so callers see no trustees either way.
            if (WDocument.documentSecurity == null) return null;

            var matched = new List<IWInterfaces.IWACL>();
            foreach (IWInterfaces.IWACL acl in WDocument.documentSecurity)
                if (string.Compare(acl.type, aclType, true) == 0)
                    matched.Add(acl);
            if (matched.Count == 0) return null;

            // The writer from CreateWriter appends each object directly into root. Property names
            // are fixed as "id" and "access" to match JsonPostTrustee.
            var root = new JArray();
            var aclWriter = root.CreateWriter();
            foreach (var m in matched)
            {
                aclWriter.WriteStartObject();
                aclWriter.WritePropertyName("id");
                aclWriter.WriteValue(m.id);
                aclWriter.WritePropertyName("access");
                aclWriter.WriteValue(m.access_level);
                aclWriter.WriteEndObject();
            }
            // JArray.ToString produces indented JSON, which DocumentProfileToJson reads back into
            // JsonTrustees.
            return root.ToString();
        }

        /// <summary>
        /// The two out values are discarded here; only the returned library name is used.
        /// </summary>
        private string GetDatabaseFromDocID(string docID)
        {
            return CmdUtil.WDocProfileManager.GetDBNumVerFromID(docID, out long dbNum, out long version); // returns dbname with case matching
        }
        /// <summary>
        /// All three parsers call the same helper and each keeps one output, so one virtual
        /// document can parse the same ID several times per profile build.
        /// </summary>
        private long GetDocNumberFromDocID (string docID)
        {   // docID is in format #dbname!docnum.version
            _ = CmdUtil.WDocProfileManager.GetDBNumVerFromID(docID, out long docNum, out long _);
            return docNum; 
        }
        private long GetDocVersionFromDocID(string docID)
        {   // docID is in format #dbname!docnum.version
            _ = CmdUtil.WDocProfileManager.GetDBNumVerFromID(docID, out long _, out long version);
            return version;
        }

        /// <summary>
        /// Serializes the result of DocumentProfileToJson, which can be null when the document has
        /// no name.
        /// </summary>
        public string ProfileAsJson => WJsonConvert.ToJsonString(DocumentProfileToJson());

        /// <summary>
        /// Builds the payload field by field through GetAttributeValueByID, so virtual-document
        /// number and library handling and JSON conversion apply to every field. An empty or
        /// missing name stops the build and returns null before any other attribute is read.
        /// </summary>
        protected JsonPostProfile DocumentProfileToJson()
        {
            var docProfile = new JsonPostDocProfile();
            docProfile.Name = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_NAME)?.ToString();
            if (string.IsNullOrEmpty(docProfile.Name)) return null;

            docProfile.Extension = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_TYPE)?.ToString();
            // Size and the typed custom fields go through the DataConvert helpers, so a value that
            // cannot be converted becomes null instead of throwing.
            docProfile.Size = DataConvertToLong(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SIZE));
            docProfile.Author = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_AUTHOR)?.ToString();
            docProfile.Operator = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_OPERATOR)?.ToString();
            docProfile.Class = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_CLASS)?.ToString();
            // The same WSP_SUBCLASS value fills both the "subclass" and "sub_class" keys.
            docProfile.SubClass = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SUBCLASS)?.ToString();
            docProfile.Sub_Class = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SUBCLASS)?.ToString();
            docProfile.Comment = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_COMMENT)?.ToString();
            // Database uses DocumentLibrary directly rather than an attribute lookup, so virtual
            // documents report the library parsed from their ID.
            docProfile.Database = DocumentLibrary;
            docProfile.DefaultSecurity = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SECURITY)?.ToString();
            // Dates are stored as DateTime? here; they are turned into UTC strings only when the
            // object is serialized.
            docProfile.FileCreateDate = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_CDATE));
            docProfile.FileEditDate = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_EDATE));
            docProfile.HasAttachment = DataConvertToBool(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_HASATTACHMENT));
            docProfile.MessageID = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_MESSAGEID)?.ToString();
            docProfile.SentDate = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SENTDATE));
            docProfile.Custom1 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR1)?.ToString();
            docProfile.Custom2 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR2)?.ToString();
            docProfile.Custom3 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR3)?.ToString();
            docProfile.Custom4 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR4)?.ToString();
            docProfile.Custom5 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR5)?.ToString();
            docProfile.Custom6 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR6)?.ToString();
            docProfile.Custom7 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR7)?.ToString();
            docProfile.Custom8 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR8)?.ToString();
            docProfile.Custom9 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR9)?.ToString();
            docProfile.Custom10 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR10)?.ToString();
            docProfile.Custom11 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR11)?.ToString();
            docProfile.Custom12 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR12)?.ToString();
            docProfile.Custom13 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR13)?.ToString();
            docProfile.Custom14 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR14)?.ToString();
            docProfile.Custom15 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR15)?.ToString();
            docProfile.Custom16 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR16)?.ToString();
            docProfile.Custom29 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR29)?.ToString();
            docProfile.Custom30 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR30)?.ToString();
            docProfile.Custom31 = GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHSTR31)?.ToString();
            // Custom17–20 take the double search fields, and Custom21–24 the date search fields.
            docProfile.Custom17 = DataConvertToDouble(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDBL1));
            docProfile.Custom18 = DataConvertToDouble(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDBL2));
            docProfile.Custom19 = DataConvertToDouble(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDBL3));
            docProfile.Custom20 = DataConvertToDouble(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDBL4));
            docProfile.Custom21 = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDATE1));
            docProfile.Custom22 = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDATE2));
            docProfile.Custom23 = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDATE3));
            docProfile.Custom24 = DataConvertToDateTime(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHDATE4));
            // The integer search fields are mapped to bool through Convert.ChangeType: an integer
            // 0 becomes false and any other integer true, while a value it cannot convert becomes
            // null.
            docProfile.Custom25 = DataConvertToBool(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHINT1));
            docProfile.Custom26 = DataConvertToBool(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHINT2));
            docProfile.Custom27 = DataConvertToBool(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHINT3));
            docProfile.Custom28 = DataConvertToBool(GetAttributeValueByID(IWInterfaces.WSProfileAttributeID.WSP_SEARCHINT4));

            // The trustee JSON built by GetDocumentTrustees is parsed back into typed lists; the
            // null-conditional ToArray leaves a trustee array null when its list is null.
            var userArray = WJsonConvert.FromJsonString<JsonTrustees>(this.UserTrustees);
            var groupArray = WJsonConvert.FromJsonString<JsonTrustees>(this.GroupTrustees);

            // Warnings is always true. Null trustee arrays are left out of the output because of
            // EmitDefaultValue = false on those members.
            var profile = new JsonPostProfile()
            {
                Warnings = true,
                DocProfile = docProfile,
                UserTrustees = userArray?.ToArray(),
                GroupTrustees = groupArray?.ToArray()
            };

            return profile;
        }

        /// <summary>
        /// The four converters share one pattern: null input gives null, and any exception from
        /// ChangeType gives null. For example, the string "12" gives 12, the double 3.7 rounds to
        /// 4, and "abc" gives null.
        /// </summary>
        protected long? DataConvertToLong(object o)
        {
            long? value = null;
            try
            {
                // ChangeType rounds fractional numbers to the nearest even integer rather than
                // truncating, so 2.5 becomes 2 and 3.5 becomes 4.
                if (o != null) value = (long)System.Convert.ChangeType(o, typeof(long));
            }
            catch
            {
                value = null;
            }
            return value;
        }

        protected double? DataConvertToDouble(object o)
        {
            double? value = null;
            try
            {
                // Strings are parsed with the current culture, so "1,5" may become 1.5 or 15
                // depending on the locale, or fail and give null.
                if (o != null) value = (double)System.Convert.ChangeType(o, typeof(double));
            }
            catch
            {
                value = null;
            }
            return value;
        }

        protected bool? DataConvertToBool(object o)
        {
            bool? value = null;
            try
            {
                // Strings convert only when they read "True" or "False" in any case; the string
                // "1" throws and gives null, while the number 1 gives true.
                if (o != null) value = (bool)System.Convert.ChangeType(o, typeof(bool));
            }
            catch
            {
                value = null;
            }
            return value;
        }

        protected DateTime? DataConvertToDateTime(object o)
        {
            DateTime? value = null;
            try
            {
                // A string is parsed as a date under the current culture. A number cannot be
                // converted to DateTime, so it throws and gives null.
                if (o != null) value = (DateTime)System.Convert.ChangeType(o, typeof(DateTime));
            }
            catch
            {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// Public static delegate acting as the factory. A null document throws
        /// ArgumentNullException at once rather than failing later inside a property getter.
        /// </summary>
        public static Func<IWInterfaces.IWDocument, IWDocumentProfile> Parse = (IWInterfaces.IWDocument wDoc) =>
        {
            if (wDoc == null) throw new ArgumentNullException(nameof(wDoc));

            return new WDocumentProfile() { WDocument = wDoc };
        };

        /// <summary>
        /// Top-level POST body. The DataMember names set the JSON keys, and IsRequired marks the
        /// warnings flag and the profile as mandatory members.
        /// </summary>
        [DataContract]
        public class JsonPostProfile
        {
            [DataMember(Name = "warnings_for_required_and_disabled_fields", IsRequired = true)]
            public bool Warnings { get; set; }

            [DataMember(Name = "doc_profile", IsRequired = true)]
            public JsonPostDocProfile DocProfile { get; set; }

            /// <summary>
            /// With EmitDefaultValue = false, a null trustee array is omitted from the JSON instead
            /// of being written as null.
            /// </summary>
            [DataMember(Name = "user_trustees", EmitDefaultValue = false)]
            public JsonPostTrustee[] UserTrustees { get; set; }

            [DataMember(Name = "group_trustees", EmitDefaultValue = false)]
            public JsonPostTrustee[] GroupTrustees { get; set; }

        }
        /// <summary>
        /// Document profile body. Members with EmitDefaultValue = false are dropped when null, so
        /// only attributes that have values appear in the output.
        /// </summary>
        [DataContract]
        public class JsonPostDocProfile
        {
            [DataMember(Name = "name", IsRequired = true)]
            public string Name { get; set; }

            [DataMember(Name = "extension", IsRequired = true)]
            public string Extension { get; set; }

            /// <summary>
            /// Size is required but nullable, so an unconvertible size is still written, as null.
            /// </summary>
            [DataMember(Name = "size", IsRequired = true)]
            public long? Size { get; set; }

            [DataMember(Name = "author", EmitDefaultValue = false)]
            public string Author { get; set; }

            [DataMember(Name = "operator", EmitDefaultValue = false)]
            public string Operator { get; set; }

            [DataMember(Name = "class", EmitDefaultValue = false)]
            public string Class { get; set; }

            [DataMember(Name = "subclass", EmitDefaultValue = false)]
            public string SubClass { get; set; }
            [DataMember(Name = "sub_class", EmitDefaultValue = false)]
            public string Sub_Class { get; set; } // in case "subclass" is not supported.

            [DataMember(Name = "comment", EmitDefaultValue = false)]
            public string Comment { get; set; }


            /// <summary>
            /// Custom1–16 and 29–31 are strings, 17–20 doubles, 21–24 dates and 25–28 booleans,
            /// matching the converters chosen in DocumentProfileToJson.
            /// </summary>
            [DataMember(Name = "custom1", EmitDefaultValue = false)]
            public string Custom1 { get; set; }

            [DataMember(Name = "custom2", EmitDefaultValue = false)]
            public string Custom2 { get; set; }

            [DataMember(Name = "custom3", EmitDefaultValue = false)]
            public string Custom3 { get; set; }

            [DataMember(Name = "custom4", EmitDefaultValue = false)]
            public string Custom4 { get; set; }

            [DataMember(Name = "custom5", EmitDefaultValue = false)]
            public string Custom5 { get; set; }

            [DataMember(Name = "custom6", EmitDefaultValue = false)]
            public string Custom6 { get; set; }

            [DataMember(Name = "custom7", EmitDefaultValue = false)]
            public string Custom7 { get; set; }

            [DataMember(Name = "custom8", EmitDefaultValue = false)]
            public string Custom8 { get; set; }

            [DataMember(Name = "custom9", EmitDefaultValue = false)]
            public string Custom9 { get; set; }

            [DataMember(Name = "custom10", EmitDefaultValue = false)]
            public string Custom10 { get; set; }

            [DataMember(Name = "custom11", EmitDefaultValue = false)]
            public string Custom11 { get; set; }

            [DataMember(Name = "custom12", EmitDefaultValue = false)]
            public string Custom12 { get; set; }

            [DataMember(Name = "custom13", EmitDefaultValue = false)]
            public string Custom13 { get; set; }

            [DataMember(Name = "custom14", EmitDefaultValue = false)]
            public string Custom14 { get; set; }

            [DataMember(Name = "custom15", EmitDefaultValue = false)]
            public string Custom15 { get; set; }

            [DataMember(Name = "custom16", EmitDefaultValue = false)]
            public string Custom16 { get; set; }

            [DataMember(Name = "custom17", EmitDefaultValue = false)]
            public double? Custom17 { get; set; }

            [DataMember(Name = "custom18", EmitDefaultValue = false)]
            public double? Custom18 { get; set; }

            [DataMember(Name = "custom19", EmitDefaultValue = false)]
            public double? Custom19 { get; set; }

            [DataMember(Name = "custom20", EmitDefaultValue = false)]
            public double? Custom20 { get; set; }


            /// <summary>
            /// Only the private string carries the "custom21" key; OnSerializing fills it from the
            /// public DateTime? below, which has no DataMember and so is never written itself.
            /// </summary>
            [DataMember(Name = "custom21", EmitDefaultValue = false)]
            private string custom21 { get; set; }
            /// <summary>
            /// Setting this property alone changes nothing in the output until a serialization pass
            /// copies it into the private string.
            /// </summary>
            public DateTime? Custom21 { get; set; }

            [DataMember(Name = "custom22", EmitDefaultValue = false)]
            private string custom22 { get; set; }
            public DateTime? Custom22 { get; set; }

            [DataMember(Name = "custom23", EmitDefaultValue = false)]
            private string custom23 { get; set; }
            public DateTime? Custom23 { get; set; }

            [DataMember(Name = "custom24", EmitDefaultValue = false)]
            private string custom24 { get; set; }
            public DateTime? Custom24 { get; set; }


            [DataMember(Name = "custom25", EmitDefaultValue = false)]
            public bool? Custom25 { get; set; }

            [DataMember(Name = "custom26", EmitDefaultValue = false)]
            public bool? Custom26 { get; set; }

            [DataMember(Name = "custom27", EmitDefaultValue = false)]
            public bool? Custom27 { get; set; }

            [DataMember(Name = "custom28", EmitDefaultValue = false)]
            public bool? Custom28 { get; set; }


            [DataMember(Name = "custom29", EmitDefaultValue = false)]
            public string Custom29 { get; set; }

            [DataMember(Name = "custom30", EmitDefaultValue = false)]
            public string Custom30 { get; set; }

            [DataMember(Name = "custom31", EmitDefaultValue = false)]
            public string Custom31 { get; set; }


            [DataMember(Name = "database", EmitDefaultValue = false)]
            public string Database { get; set; }

            [DataMember(Name = "default_security", EmitDefaultValue = false)]
            public string DefaultSecurity { get; set; }


            /// <summary>
            /// The file dates and sent date use the same private-string pattern, so their JSON keys
            /// hold UTC text rather than the serializer's default DateTime format.
            /// </summary>
            [DataMember(Name = "file_create_date", EmitDefaultValue = false)]
            private string file_create_date { get; set; }
            public DateTime? FileCreateDate { get; set; }

            [DataMember(Name = "file_edit_date", EmitDefaultValue = false)]
            private string file_edit_date { get; set; }
            public DateTime? FileEditDate { get; set; }


            /// <summary>
            /// Null unless the attribute converted cleanly to bool, in which case the key is
            /// omitted.
            /// </summary>
            [DataMember(Name = "has_attachment", EmitDefaultValue = false)]
            public bool? HasAttachment { get; set; }


            [DataMember(Name = "msg_id", EmitDefaultValue = false)]
            public string MessageID { get; set; }

            [DataMember(Name = "sent_date", EmitDefaultValue = false)]
            private string sent_date { get; set; }
            public DateTime? SentDate { get; set; }


            ///
            /// Convert DateTime to string before serializing to JSON.
            ///
            [OnSerializing]
            private void OnSerializing(StreamingContext ctx)
            {
                // Runs on every serialization, so the strings always reflect the current DateTime
                // values. A null or out-of-range date leaves its string null, and the key is then
                // omitted.
                this.custom21 = this.SerializeDateTime(this.Custom21);
                this.custom22 = this.SerializeDateTime(this.Custom22);
                this.custom23 = this.SerializeDateTime(this.Custom23);
                this.custom24 = this.SerializeDateTime(this.Custom24);

                this.file_create_date = this.SerializeDateTime(this.FileCreateDate);
                this.file_edit_date   = this.SerializeDateTime(this.FileEditDate);
                this.sent_date        = this.SerializeDateTime(this.SentDate);
            }

            /// <summary>
            /// Returns an ISO-8601 UTC string with milliseconds, or null.
            /// </summary>
            private string SerializeDateTime(DateTime? dt)
            {
                // A missing date stays null, so the matching key is omitted.
                if (!dt.HasValue) return null;
                // MinValue and MaxValue are treated as "no date" and are not emitted, which also
                // keeps the UTC conversion away from the ends of the DateTime range.
                if (dt.Value == DateTime.MinValue || dt.Value == DateTime.MaxValue) return null;

                // ToUniversalTime treats Local and Unspecified values as local time and leaves Utc
                // values as they are. For a Utc value of 2010-07-20 13:17:03.783, the format below
                // gives "2010-07-20T13:17:03.783Z".
                var utc = dt.Value.ToUniversalTime();
                // Format: 2007-10-14T08:00:00Z or 2010-07-20T13:17:03.783Z, etc.
                return string.Format(@"{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z", utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second, utc.Millisecond);
            }        
        }

        /// <summary>
        /// One trustee entry; its keys match the "id" and "access" names written by
        /// GetDocumentTrustees, so that JSON deserializes straight into this type.
        /// </summary>
        [DataContract]
        public class JsonPostTrustee
        {
            [DataMember(Name = "id", IsRequired = true)]
            public string ID { get; set; }

            [DataMember(Name = "access", IsRequired = true)]
            public string Access { get; set; }
        }
        /// <summary>
        /// A collection contract so that the JSON array string can be deserialized directly into a
        /// list of trustees.
        /// </summary>
        [CollectionDataContract]
        public class JsonTrustees : List<JsonPostTrustee> { }
    }
}
