/*
 * Data contracts that map JSON from a REST document service onto C# objects for the data contract
 * JSON serializer, all nested inside one static class. JsonApiOutput is the root of a discovery
 * reply, and its data branch leads to versions, the user, work libraries and a feature dictionary.
 * DocProfile is the central document record, used by the file picker output, by Iwl links and by
 * two email subclasses. Dates, some numbers and some flags travel as raw strings in hidden
 * members, and OnDeserialized callbacks turn them into typed properties through WRestJsonConvert
 * once the serializer has filled every member. Many of the contracts implement
 * IExtensibleDataObject, so JSON members they do not declare survive a read and are written back.
 */
#region Using directives

using daldaTia.IWInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Linq;


#endregion

namespace daldaTia.Work.RestServices {
    /// <summary>
    /// Declares no members of its own, so every contract is reached through this class, as in
    /// WRestResponseContracts.DocProfile.
    /// </summary>
    public static class WRestResponseContracts {
        /// <summary>
        /// Root envelope: the object under the JSON key data is read into Data. Setters here are
        /// protected, which keeps outside code from changing values, yet the data contract
        /// serializer can still assign them because it sets non-public members marked DataMember.
        /// </summary>
        [DataContract]
        public class JsonApiOutput {
            [DataMember(Name = "data")]
            public JsonApiData Data { get; protected set; }
        }

        /// <summary>
        /// Body under data. Every member is optional, so an absent key leaves its property null.
        /// ServerVersion is bound to the key dms_version, so a search of a payload for the property
        /// name will not find it.
        /// </summary>
        [DataContract]
        public class JsonApiData {
            [DataMember(Name = "versions")]
            public JsonApiVersion[] Versions { get; protected set; }

            [DataMember(Name = "auth_status")]
            public string AuthStatus { get; protected set; }

            [DataMember(Name = "dms_version")]
            public string ServerVersion { get; protected set; }

            [DataMember(Name = "user")]
            public JsonApiUser User { get; protected set; }

            [DataMember(Name = "work")]
            public JsonApiWork Work { get; protected set; }

            /// <summary>
            /// Capabilities stay raw strings with no mapping to an enum; an unfamiliar value is
            /// kept as its text.
            /// </summary>
            [DataMember(Name = "capabilities")]
            public string[] Capabilities { get; protected set; }

            [DataMember(Name = "features")]
            public JsonApiFeatures Features { get; protected set; }
        }

        /// <summary>
        /// A collection contract derived from Dictionary&lt;string, bool&gt;, so feature flags
        /// arrive as key and value pairs rather than as fixed properties. A key the server omits is
        /// simply absent, and the dictionary indexer throws KeyNotFoundException for it, so
        /// TryGetValue or ContainsKey is needed before reading a flag.
        /// </summary>
        [CollectionDataContractAttribute]
        public class JsonApiFeatures : Dictionary<string, bool> {

        }

        /// <summary>
        /// One entry of the versions array. Version is text, so any numeric comparison between
        /// versions needs parsing first.
        /// </summary>
        [DataContract]
        public class JsonApiVersion {
            [DataMember(Name = "name")]
            public string Name { get; protected set; }

            [DataMember(Name = "url")]
            public string Url { get; protected set; }

            [DataMember(Name = "version")]
            public string Version { get; protected set; }
        }

        /// <summary>
        /// All three identifiers are strings, including customer_id, so no numeric range or format
        /// is enforced here.
        /// </summary>
        [DataContract]
        public class JsonApiUser {
            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "customer_id")]
            public string CustomerId { get; protected set; }

            [DataMember(Name = "email")]
            public string Email { get; protected set; }
        }

        /// <summary>
        /// PreferredLibrary is a separate string, not a reference into Libraries, and nothing here
        /// checks that it matches one of the listed aliases.
        /// </summary>
        [DataContract]
        public class JsonApiWork {
            [DataMember(Name = "preferred_library")]
            public string PreferredLibrary { get; protected set; }

            [DataMember(Name = "libraries")]
            public JsonApiLibrary[] Libraries { get; protected set; }
        }

        /// <summary>
        /// A library is identified by Alias; Region and Type are free text as received.
        /// </summary>
        [DataContract]
        public class JsonApiLibrary {
            [DataMember(Name = "alias")]
            public string Alias { get; protected set; }

            [DataMember(Name = "region")]
            public string Region { get; protected set; }

            [DataMember(Name = "type")]
            public string Type { get; protected set; }
        }


        /// <summary>
        /// Extends DocProfile with message fields, so one JSON object carries both the document
        /// profile and the email data. During a read the serializer runs DocProfile's own
        /// OnDeserialized for the base members as well as the callback declared in this class.
        /// </summary>
        [DataContract]
        public class EmailProfile : DocProfile {
            [DataMember(Name = "msg_id")]
            public string MsgId { get; set; }

            [DataMember(Name = "subject")]
            public string Subject { get; set; }

            /// <summary>
            /// Raw sent date text as received. Unlike the protected raw dates in DocProfile it is
            /// public, but no callback copies SentDate back into it, so the JSON written out
            /// repeats this string, not the typed value.
            /// </summary>
            [DataMember(Name = "sent_date")]
            public string sent_date { get; set; }

            /// <summary>
            /// IgnoreDataMember keeps the typed value out of the JSON. Only OnDeserialized fills
            /// it, so an instance created with new holds DateTime.MinValue until something sets it.
            /// </summary>
            [IgnoreDataMember]
            public DateTime SentDate { get; set; }

            [DataMember(Name = "received_date")]
            public string received_date { get; set; }

            [IgnoreDataMember]
            public DateTime ReceivedDate { get; set; }

            /// <summary>
            /// Addresses here arrive as JSON arrays of objects with address and name, so no string
            /// splitting is needed, unlike in MailboxSyncCandidate.
            /// </summary>
            [DataMember(Name = "from")]
            public WRestEmailAddress[] From { get; set; }

            [DataMember(Name = "to")]
            public WRestEmailAddress[] To { get; set; }

            [DataMember(Name = "cc")]
            public WRestEmailAddress[] CC { get; set; }

            /// <summary>
            /// Each attachment carries its own id, name and a 64-bit size.
            /// </summary>
            [DataMember(Name = "attachments")]
            public WRestEmailAttachment[] Attachments { get; set; }

            /// <summary>
            /// Runs after every member, including those of the base DocProfile, has been read. A
            /// date key missing from the JSON leaves its raw string null, and that null is what is
            /// passed to the converter.
            /// </summary>
            [OnDeserialized]
            void OnDeserialized(StreamingContext ctx) {
                this.SentDate = WRestJsonConvert.DeserializeDateTime(this.sent_date);
                this.ReceivedDate = WRestJsonConvert.DeserializeDateTime(this.received_date);
            }
        }

        /// <summary>
        /// Pairs an email address with a display name. MailboxSyncCandidate fills both fields with
        /// the same text.
        /// </summary>
        [DataContract]
        public class WRestEmailAddress {
            [DataMember(Name = "address")]
            public string Address { get; set; }

            [DataMember(Name = "name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Size is Int64 and has no EmitDefaultValue flag, so a size of 0 is still written on
        /// output.
        /// </summary>
        [DataContract]
        public class WRestEmailAttachment {
            [DataMember(Name = "id")]
            public string Id { get; set; }

            [DataMember(Name = "name")]
            public string Name { get; set; }

            [DataMember(Name = "size")]
            public Int64 Size { get; set; }
        }

        /// <summary>
        /// Result of a file open picker: a message, an action and the output data. ExtensionData
        /// holds any JSON members not declared here, so they are written back unchanged if the
        /// object is serialized again.
        /// </summary>
        [DataContract]
        public class FileOpenPickerOutputParameters : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }


            [DataMember(Name = "message")]
            public string Message { get; set; }


            [DataMember(Name = "action")]
            public string Action { get; set; }


            /// <summary>
            /// Null when the reply has no output_data key. The selected documents live one level
            /// down.
            /// </summary>
            [DataMember(Name = "output_data")]
            public FileOpenPickerOutputData OutputData { get; set; }
        }

        /// <summary>
        /// Wraps the picked documents. Each entry is read as a DocProfile, so its date strings are
        /// converted by DocProfile's callback.
        /// </summary>
        [DataContract]
        public class FileOpenPickerOutputData : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }


            [DataMember(Name = "selected")]
            public DocProfile[] Selected { get; set; }
        }

        /// <summary>
        /// Protected setters mean only the serializer or a subclass can fill these fields, and
        /// ExtensionData keeps any undeclared members. Enabled is a real bool here, so a missing
        /// key reads as false.
        /// </summary>
        [DataContract]
        public class CustomAttribute : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "description")]
            public string Description { get; protected set; }

            [DataMember(Name = "wstype")]
            public string WsType { get; protected set; }

            [DataMember(Name = "enabled")]
            public bool Enabled { get; protected set; }
        }

        /// <summary>
        /// Link contract naming a server, an optional verb, the selected documents and a user. dms
        /// and selected are IsRequired, so reading JSON that lacks either key throws a
        /// SerializationException rather than leaving the property null.
        /// </summary>
        [DataContract]
        public class Iwl {
            [DataMember(Name = "dms", IsRequired = true)]
            public string Server { get; set; }

            [DataMember(Name = "verb")]
            public string Verb { get; set; }

            [DataMember(Name = "selected", IsRequired = true)]
            public DocProfile[] Selected { get; set; }


            /// <summary>
            /// Raw form of latest that shares the JSON key with the typed Latest. The two callbacks
            /// below keep the pair in step, so any value assigned directly to this string is
            /// replaced from Latest before serialization.
            /// </summary>
            [DataMember(Name = "latest")]
            public string latest { get; set; }

            [IgnoreDataMember]
            public int? Latest { get; set; }

            [DataMember(Name = "user_id")]
            public string UserId { get; set; }


            /// <summary>
            /// Turns the raw string into the nullable int after reading. What a missing or
            /// unparsable value yields is decided inside WRestJsonConvert.DeserializeInt.
            /// </summary>
            [OnDeserialized]
            void OnDeserialized(StreamingContext ctx) {
                this.Latest = WRestJsonConvert.DeserializeInt(this.latest);
            }

            /// <summary>
            /// Runs before members are written. Setting Latest to 3 on a new Iwl and then
            /// serializing sends latest as the text that SerializeInt makes of 3. Without this step
            /// the output would carry whatever raw string the object last held, or null.
            /// </summary>
            [OnSerializing]
            void OnSerializing(StreamingContext ctx) {
                this.latest = WRestJsonConvert.SerializeInt(this.Latest);
            }
        }

        /// <summary>
        /// Fixed set of boolean feature flags with protected setters. Any flag missing from the
        /// JSON reads as false, with the exception noted for linksite.
        /// </summary>
        [DataContract]
        public class AppFeature {
            [DataMember(Name = "app_store")]
            public bool AppStore { get; protected set; }

            [DataMember(Name = "email_conversations")]
            public bool EmailConversations { get; protected set; }

            [DataMember(Name = "email_reply")]
            public bool EmailReply { get; protected set; }

            [DataMember(Name = "forms")]
            public bool Forms { get; protected set; }

            [DataMember(Name = "global_users")]
            public bool GlobalUsers { get; protected set; }

            /// <summary>
            /// The true initializer only applies to objects created with new. The data contract
            /// serializer builds instances without running constructors or property initializers,
            /// so a payload that omits linksite still leaves LinkSite false.
            /// </summary>
            [DataMember(Name = "linksite")]
            public bool LinkSite { get; protected set; } = true;

            [DataMember(Name = "spm")]
            public bool Spm { get; protected set; }

            [DataMember(Name = "subclass_normalization")]
            public bool SubclassNormalization { get; protected set; }

            [DataMember(Name = "app_auth_info")]
            public bool AppAuthInfo { get; protected set; }

            [DataMember(Name = "app_auth_info_v2")]
            public bool AppAuthInfoV2 { get; protected set; }

            /// <summary>
            /// The property name MailboxSync is bound to the longer key
            /// email_client_mailbox_sync_support.
            /// </summary>
            [DataMember(Name = "email_client_mailbox_sync_support")]
            public bool MailboxSync { get; protected set; }

            [DataMember(Name = "document_bulk_import_support")]
            public bool DocumentBulkImportSupport { get; protected set; }

            [DataMember(Name = "custom_domains")]
            public bool CustomDomains { get; protected set; }

            [DataMember(Name = "ip_address_authorization")]
            public bool IpAddressAuthorization { get; protected set; }
        }

        /// <summary>
        /// Main document record. Raw strings bound to the JSON are protected: the dates, custom21
        /// to custom24, is_latest and access. Outside code sees only their typed IgnoreDataMember
        /// twins, which OnDeserialized fills. There is no OnSerializing here, so a serialized
        /// DocProfile writes the raw strings as last read, and changes to CreateDate or
        /// EffectiveRights do not reach the JSON.
        /// </summary>
        [DataContract]
        public class DocProfile : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }

            /// <summary>
            /// With EmitDefaultValue = false, a null Access is left out of the output instead of
            /// being written as null. Being protected, it can be set only by the serializer or a
            /// subclass.
            /// </summary>
            [DataMember(Name = "access", EmitDefaultValue = false)]
            protected string Access { get; set; }

            /// <summary>
            /// Computed from Access during deserialization. It is never serialized, and assigning
            /// it does not change Access.
            /// </summary>
            [IgnoreDataMember]
            public WSAccessRights EffectiveRights { get; set; }

            [DataMember(Name = "activity_date", EmitDefaultValue = false)]
            protected string activity_date { get; set; }

            [IgnoreDataMember]
            public DateTime ActivityDate { get; set; }

            [DataMember(Name = "author")]
            public string Author { get; set; }

            /// <summary>
            /// The description fields carry EmitDefaultValue = false and are dropped from output
            /// when null, while Author, without that flag, is written as null.
            /// </summary>
            [DataMember(Name = "author_description", EmitDefaultValue = false)]
            public string Author_Description { get; set; }

            [DataMember(Name = "class")]
            public string Class { get; set; }

            [DataMember(Name = "class_description", EmitDefaultValue = false)]
            public string Class_Description { get; set; }

            [DataMember(Name = "comment", EmitDefaultValue = false)]
            public string Comment { get; set; }

            [DataMember(Name = "content_type", EmitDefaultValue = false)]
            public string Content_Type { get; set; }

            /// <summary>
            /// Unlike activity_date, create_date has no EmitDefaultValue flag, so a profile that
            /// never read one writes create_date as null.
            /// </summary>
            [DataMember(Name = "create_date")]
            protected string create_date { get; set; }

            [IgnoreDataMember]
            public DateTime CreateDate { get; set; }

            /// <summary>
            /// custom1 to custom16 are string codes, each paired with an optional description; all
            /// of them are omitted on output when null.
            /// </summary>
            [DataMember(Name = "custom1", EmitDefaultValue = false)]
            public string Custom1 { get; set; }

            [DataMember(Name = "custom1_description", EmitDefaultValue = false)]
            public string Custom1_Description { get; set; }

            [DataMember(Name = "custom2", EmitDefaultValue = false)]
            public string Custom2 { get; set; }

            [DataMember(Name = "custom2_description", EmitDefaultValue = false)]
            public string Custom2_Description { get; set; }

            [DataMember(Name = "custom3", EmitDefaultValue = false)]
            public string Custom3 { get; set; }

            [DataMember(Name = "custom3_description", EmitDefaultValue = false)]
            public string Custom3_Description { get; set; }

            [DataMember(Name = "custom4", EmitDefaultValue = false)]
            public string Custom4 { get; set; }

            [DataMember(Name = "custom4_description", EmitDefaultValue = false)]
            public string Custom4_Description { get; set; }

            [DataMember(Name = "custom5", EmitDefaultValue = false)]
            public string Custom5 { get; set; }

            [DataMember(Name = "custom5_description", EmitDefaultValue = false)]
            public string Custom5_Description { get; set; }

            [DataMember(Name = "custom6", EmitDefaultValue = false)]
            public string Custom6 { get; set; }

            [DataMember(Name = "custom6_description", EmitDefaultValue = false)]
            public string Custom6_Description { get; set; }

            [DataMember(Name = "custom7", EmitDefaultValue = false)]
            public string Custom7 { get; set; }

            [DataMember(Name = "custom7_description", EmitDefaultValue = false)]
            public string Custom7_Description { get; set; }

            [DataMember(Name = "custom8", EmitDefaultValue = false)]
            public string Custom8 { get; set; }

            [DataMember(Name = "custom8_description", EmitDefaultValue = false)]
            public string Custom8_Description { get; set; }

            [DataMember(Name = "custom9", EmitDefaultValue = false)]
            public string Custom9 { get; set; }

            [DataMember(Name = "custom9_description", EmitDefaultValue = false)]
            public string Custom9_Description { get; set; }

            [DataMember(Name = "custom10", EmitDefaultValue = false)]
            public string Custom10 { get; set; }

            [DataMember(Name = "custom10_description", EmitDefaultValue = false)]
            public string Custom10_Description { get; set; }

            [DataMember(Name = "custom11", EmitDefaultValue = false)]
            public string Custom11 { get; set; }

            [DataMember(Name = "custom11_description", EmitDefaultValue = false)]
            public string Custom11_Description { get; set; }

            [DataMember(Name = "custom12", EmitDefaultValue = false)]
            public string Custom12 { get; set; }

            [DataMember(Name = "custom12_description", EmitDefaultValue = false)]
            public string Custom12_Description { get; set; }

            [DataMember(Name = "custom13", EmitDefaultValue = false)]
            public string Custom13 { get; set; }

            [DataMember(Name = "custom13_description", EmitDefaultValue = false)]
            public string Custom13_Description { get; set; }

            [DataMember(Name = "custom14", EmitDefaultValue = false)]
            public string Custom14 { get; set; }

            [DataMember(Name = "custom14_description", EmitDefaultValue = false)]
            public string Custom14_Description { get; set; }

            [DataMember(Name = "custom15", EmitDefaultValue = false)]
            public string Custom15 { get; set; }

            [DataMember(Name = "custom15_description", EmitDefaultValue = false)]
            public string Custom15_Description { get; set; }

            [DataMember(Name = "custom16", EmitDefaultValue = false)]
            public string Custom16 { get; set; }

            [DataMember(Name = "custom16_description", EmitDefaultValue = false)]
            public string Custom16_Description { get; set; }

            /// <summary>
            /// custom17 to custom20 are nullable doubles. Null is omitted on output, while a value
            /// such as 2.5 is written as a JSON number.
            /// </summary>
            [DataMember(Name = "custom17", EmitDefaultValue = false)]
            public double? Custom17 { get; set; }

            [DataMember(Name = "custom17_description", EmitDefaultValue = false)]
            public string Custom17_Description { get; set; }

            [DataMember(Name = "custom18", EmitDefaultValue = false)]
            public double? Custom18 { get; set; }

            [DataMember(Name = "custom18_description", EmitDefaultValue = false)]
            public string Custom18_Description { get; set; }

            [DataMember(Name = "custom19", EmitDefaultValue = false)]
            public double? Custom19 { get; set; }

            [DataMember(Name = "custom19_description", EmitDefaultValue = false)]
            public string Custom19_Description { get; set; }

            [DataMember(Name = "custom20", EmitDefaultValue = false)]
            public double? Custom20 { get; set; }

            [DataMember(Name = "custom20_description", EmitDefaultValue = false)]
            public string Custom20_Description { get; set; }

            /// <summary>
            /// custom21 to custom24 hold dates as text under the protected names custom_21 to
            /// custom_24. The public DateTime? properties Custom21 to Custom24 receive the
            /// converted values in OnDeserialized.
            /// </summary>
            [DataMember(Name = "custom21", EmitDefaultValue = false)]
            protected string custom_21 { get; set; }

            [IgnoreDataMember]
            public DateTime? Custom21 { get; set; }

            [DataMember(Name = "custom22", EmitDefaultValue = false)]
            protected string custom_22 { get; set; }

            [IgnoreDataMember]
            public DateTime? Custom22 { get; set; }

            [DataMember(Name = "custom23", EmitDefaultValue = false)]
            protected string custom_23 { get; set; }

            [IgnoreDataMember]
            public DateTime? Custom23 { get; set; }

            [DataMember(Name = "custom24", EmitDefaultValue = false)]
            protected string custom_24 { get; set; }

            [IgnoreDataMember]
            public DateTime? Custom24 { get; set; }

            /// <summary>
            /// custom25 to custom28 are three-state flags: true, false, or null, and null is
            /// omitted on output.
            /// </summary>
            [DataMember(Name = "custom25", EmitDefaultValue = false)]
            public bool? Custom25 { get; set; }

            [DataMember(Name = "custom26", EmitDefaultValue = false)]
            public bool? Custom26 { get; set; }

            [DataMember(Name = "custom27", EmitDefaultValue = false)]
            public bool? Custom27 { get; set; }

            [DataMember(Name = "custom28", EmitDefaultValue = false)]
            public bool? Custom28 { get; set; }

            /// <summary>
            /// custom29 and custom30 have descriptions, but custom31 has none.
            /// </summary>
            [DataMember(Name = "custom29", EmitDefaultValue = false)]
            public string Custom29 { get; set; }

            [DataMember(Name = "custom29_description", EmitDefaultValue = false)]
            public string Custom29_Description { get; set; }

            [DataMember(Name = "custom30", EmitDefaultValue = false)]
            public string Custom30 { get; set; }

            [DataMember(Name = "custom30_description", EmitDefaultValue = false)]
            public string Custom30_Description { get; set; }

            [DataMember(Name = "custom31", EmitDefaultValue = false)]
            public string Custom31 { get; set; }

            [DataMember(Name = "database")]
            public string Database { get; set; }

            [DataMember(Name = "default_security")]
            public string DefaultSecurity { get; set; }

            /// <summary>
            /// DocumentNumber has no EmitDefaultValue flag, so an unset profile still writes
            /// document_number as 0; Version and Size behave the same way.
            /// </summary>
            [DataMember(Name = "document_number")]
            public Int64 DocumentNumber { get; set; }

            [DataMember(Name = "edit_date")]
            protected string edit_date { get; set; }

            [IgnoreDataMember]
            public DateTime EditDate { get; set; }

            [DataMember(Name = "edit_profile_date")]
            protected string edit_profile_date { get; set; }

            [IgnoreDataMember]
            public DateTime EditProfileDate { get; set; }

            [DataMember(Name = "extension")]
            public string Extension { get; set; }

            [DataMember(Name = "file_create_date", EmitDefaultValue = false)]
            protected string file_create_date { get; set; }

            [IgnoreDataMember]
            public DateTime FileCreateDate { get; set; }

            [DataMember(Name = "file_edit_date", EmitDefaultValue = false)]
            protected string file_edit_date { get; set; }

            [IgnoreDataMember]
            public DateTime FileEditDate { get; set; }

            /// <summary>
            /// Nullable and omitted when null, so the output can tell an unknown attachment state
            /// from false.
            /// </summary>
            [DataMember(Name = "has_attachment", EmitDefaultValue = false)]
            public bool? HasAttachment { get; set; }

            [DataMember(Name = "id")]
            public string Id { get; set; }

            /// <summary>
            /// The JSON key is_in_use maps to InUse. As a plain bool it defaults to false and is
            /// always written.
            /// </summary>
            [DataMember(Name = "is_in_use")]
            public bool InUse { get; set; }

            [DataMember(Name = "in_use_by", EmitDefaultValue = false)]
            public string InUseBy { get; set; }

            [DataMember(Name = "in_use_by_description", EmitDefaultValue = false)]
            public string InUseBy_Description { get; set; }

            /// <summary>
            /// Nullable, but without EmitDefaultValue = false, so a null Indexable is written as an
            /// explicit null.
            /// </summary>
            [DataMember(Name = "indexable")]
            public bool? Indexable { get; set; }

            [DataMember(Name = "is_archived", EmitDefaultValue = false)]
            public bool? IsArchived { get; set; }

            [DataMember(Name = "is_checked_out")]
            public bool IsCheckedOut { get; set; }

            [DataMember(Name = "is_declared", EmitDefaultValue = false)]
            public bool? IsDeclared { get; set; }

            [DataMember(Name = "is_external", EmitDefaultValue = false)]
            public bool? IsExternal { get; set; }

            [DataMember(Name = "is_hipaa", EmitDefaultValue = false)]
            public bool? IsHipaa { get; set; }

            [DataMember(Name = "is_latest", EmitDefaultValue = false)]
            protected string is_latest { get; set; }

            [IgnoreDataMember]
            public int? IsLatest { get; set; }

            [DataMember(Name = "is_related", EmitDefaultValue = false)]
            public bool? IsRelated { get; set; }

            /// <summary>
            /// Inside DocProfile, the simple name Iwl resolves to this string property, not to the
            /// Iwl contract class; outside it, the class is reached as WRestResponseContracts.Iwl.
            /// </summary>
            [DataMember(Name = "iwl", EmitDefaultValue = false)]
            public string Iwl { get; set; }

            [DataMember(Name = "last_user")]
            public string LastUser { get; set; }

            [DataMember(Name = "last_user_description", EmitDefaultValue = false)]
            public string LastUser_Description { get; set; }

            /// <summary>
            /// Kept as plain text here, while in the Iwl contract the same key feeds a nullable int
            /// through callbacks.
            /// </summary>
            [DataMember(Name = "latest", EmitDefaultValue = false)]
            public string Latest { get; set; }

            [DataMember(Name = "name")]
            public string Name { get; set; }

            [DataMember(Name = "operator", EmitDefaultValue = false)]
            public string Operator { get; set; }

            [DataMember(Name = "operator_description", EmitDefaultValue = false)]
            public string Operator_Description { get; set; }

            /// <summary>
            /// 0 is the Int64 default, so a profile with RetainDays 0 leaves retain_days out
            /// entirely, while 30 is written as retain_days: 30.
            /// </summary>
            [DataMember(Name = "retain_days", EmitDefaultValue = false)]
            public Int64 RetainDays { get; set; }

            [DataMember(Name = "size")]
            public Int64 Size { get; set; }

            [DataMember(Name = "subclass", EmitDefaultValue = false)]
            public string Subclass { get; set; }

            [DataMember(Name = "subclass_description", EmitDefaultValue = false)]
            public string Subclass_Description { get; set; }

            [DataMember(Name = "type")]
            public string Type { get; set; }

            [DataMember(Name = "type_description", EmitDefaultValue = false)]
            public string Type_Description { get; set; }

            [DataMember(Name = "version")]
            public Int64 Version { get; set; }

            [DataMember(Name = "workspace_id")]
            public string WorkspaceId { get; set; }

            [DataMember(Name = "workspace_name")]
            public string WorkspaceName { get; set; }

            /// <summary>
            /// The property name WorkType is bound to the key wstype.
            /// </summary>
            [DataMember(Name = "wstype")]
            public string WorkType { get; set; }

            /// <summary>
            /// Each RequiredField names a code and a field. A null array is written as null because
            /// EmitDefaultValue is left on.
            /// </summary>
            [DataMember(Name = "warnings")]
            public RequiredField[] Warnings { get; set; }

            /// <summary>
            /// Omitted from output when null. When present, each operation flag is a plain bool
            /// that reads as false if the key is missing.
            /// </summary>
            [DataMember(Name = "operations", EmitDefaultValue = false)]
            public DocOperations Operations { get; set; }

            /// <summary>
            /// Runs once after every member has been read and converts each raw string into its
            /// typed twin. Members absent from the JSON are still null here and are passed to the
            /// converters as null. The access text becomes a WSAccessRights value, with
            /// WSAccessRights.Browse passed as the second argument to DeserializeEnum.
            /// </summary>
            [OnDeserialized]
            private void OnDeserialized(StreamingContext ctx) {
                this.ActivityDate = WRestJsonConvert.DeserializeDateTime(this.activity_date);
                this.CreateDate = WRestJsonConvert.DeserializeDateTime(this.create_date);
                this.EditDate = WRestJsonConvert.DeserializeDateTime(this.edit_date);
                this.EditProfileDate = WRestJsonConvert.DeserializeDateTime(this.edit_profile_date);
                this.FileCreateDate = WRestJsonConvert.DeserializeDateTime(this.file_create_date);
                this.FileEditDate = WRestJsonConvert.DeserializeDateTime(this.file_edit_date);
                this.Custom21 = WRestJsonConvert.DeserializeDateTime(this.custom_21);
                this.Custom22 = WRestJsonConvert.DeserializeDateTime(this.custom_22);
                this.Custom23 = WRestJsonConvert.DeserializeDateTime(this.custom_23);
                this.Custom24 = WRestJsonConvert.DeserializeDateTime(this.custom_24);
                this.IsLatest = WRestJsonConvert.DeserializeBool(this.is_latest);
                this.EffectiveRights = WRestJsonConvert.DeserializeEnum<WSAccessRights>(this.Access, WSAccessRights.Browse);
            }
        }

        /// <summary>
        /// Checkout record with public raw date strings and typed twins. There is no OnSerializing,
        /// so CheckoutDate and CheckoutDueDate are never written back into the raw strings;
        /// ExtensionData keeps any undeclared members.
        /// </summary>
        [DataContract]
        public class CheckoutInfo : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }

            [DataMember(Name = "alias")]
            public string Alias { get; set; }

            [DataMember(Name = "app_name")]
            public string AppName { get; set; }

            [DataMember(Name = "author")]
            public string Author { get; set; }

            [DataMember(Name = "checkout_comment")]
            public string CheckoutComment { get; set; }

            [DataMember(Name = "checkout_date")]
            public string checkout_date { get; set; }

            [IgnoreDataMember]
            public DateTime CheckoutDate { get; set; }

            [DataMember(Name = "checkout_description")]
            public string CheckoutDescription { get; set; }

            [DataMember(Name = "checkout_due_date")]
            public string checkout_due_date { get; set; }

            [IgnoreDataMember]
            public DateTime CheckoutDueDate { get; set; }

            [DataMember(Name = "checkout_location")]
            public string CheckoutLocation { get; set; }

            [DataMember(Name = "checkout_path")]
            public string CheckoutPath { get; set; }

            /// <summary>
            /// A plain bool that reads as false when checkout_portable is missing.
            /// </summary>
            [DataMember(Name = "checkout_portable")]
            public bool CheckoutPortable { get; set; }

            [DataMember(Name = "database")]
            public string Database { get; set; }

            /// <summary>
            /// DocumentNumber and Version together identify the checked-out document version, both
            /// as Int64.
            /// </summary>
            [DataMember(Name = "document_number")]
            public Int64 DocumentNumber { get; set; }

            [DataMember(Name = "version")]
            public Int64 Version { get; set; }

            [DataMember(Name = "in_use_by")]
            public string InUseBy { get; set; }

            [DataMember(Name = "in_use_by_description")]
            public string InUseByDescription { get; set; }

            /// <summary>
            /// Converts both checkout dates once all members are set; a missing key passes null to
            /// the converter.
            /// </summary>
            [OnDeserialized]
            void OnDeserialized(StreamingContext ctx) {
                this.CheckoutDate = WRestJsonConvert.DeserializeDateTime(this.checkout_date);
                this.CheckoutDueDate = WRestJsonConvert.DeserializeDateTime(this.checkout_due_date);
            }
        }

        /// <summary>
        /// Flags for which operations apply to a document. Each is a non-nullable bool, so a key
        /// missing from the JSON reads as false, and every flag is written on output.
        /// </summary>
        [DataContract]
        public class DocOperations {
            [DataMember(Name = "copy")]
            public bool Copy { get; set; }

            [DataMember(Name = "create_new_version")]
            public bool CreateNewVesion { get; set; }

            [DataMember(Name = "freeze")]
            public bool Freeze { get; set; }

            [DataMember(Name = "replace")]
            public bool Replace { get; set; }

            [DataMember(Name = "declare")]
            public bool Declare { get; set; }

            [DataMember(Name = "restore")]
            public bool Restore { get; set; }

            [DataMember(Name = "undeclare")]
            public bool Undeclare { get; set; }

            [DataMember(Name = "move")]
            public bool Move { get; set; }

            [DataMember(Name = "update")]
            public bool Update { get; set; }

            [DataMember(Name = "delete")]
            public bool Delete { get; set; }

            [DataMember(Name = "unfreeze")]
            public bool Unfreeze { get; set; }

            [DataMember(Name = "unlock")]
            public bool Unlock { get; set; }

            [DataMember(Name = "archive")]
            public bool Archive { get; set; }

            [DataMember(Name = "set_security")]
            public bool SetSecurity { get; set; }

            [DataMember(Name = "lock")]
            public bool Lock { get; set; }

            [DataMember(Name = "relate")]
            public bool Relate { get; set; }
        }

        /// <summary>
        /// Pairs a code with the name of the field it refers to, as used by DocProfile.Warnings.
        /// </summary>
        [DataContract]
        public class RequiredField {
            [DataMember(Name = "code")]
            public string Code { get; set; }

            [DataMember(Name = "field")]
            public string Field { get; set; }
        }

        /// <summary>
        /// Unlike EmailProfile, from, to and cc arrive as single comma-separated strings and are
        /// split into WRestEmailAddress arrays in OnDeserialized. The raw strings stay public and
        /// are the members written on serialization, while the arrays are ignored.
        /// </summary>
        [DataContract]
        public class MailboxSyncCandidate : DocProfile {
            [DataMember(Name = "msg_id")]
            public string MsgId { get; set; }

            [DataMember(Name = "subject")]
            public string Subject { get; set; }

            [DataMember(Name = "sent_date")]
            public string sent_date { get; set; }

            [IgnoreDataMember]
            public DateTime SentDate { get; set; }

            [DataMember(Name = "received_date")]
            public string received_date { get; set; }

            [IgnoreDataMember]
            public DateTime ReceivedDate { get; set; }

            /// <summary>
            /// Raw sender list as one string. It is the only form serialized, so edits to From are
            /// not sent.
            /// </summary>
            [DataMember(Name = "from")]
            public string from { get; set; }

            [IgnoreDataMember]
            public WRestEmailAddress[] From { get; set; }

            [DataMember(Name = "to")]
            public string to { get; set; }

            [IgnoreDataMember]
            public WRestEmailAddress[] To { get; set; }

            [DataMember(Name = "cc")]
            public string cc { get; set; }

            [IgnoreDataMember]
            public WRestEmailAddress[] CC { get; set; }

            /// <summary>
            /// Converts both dates first, then splits each address string independently, so one of
            /// the three being empty does not affect the others.
            /// </summary>
            [OnDeserialized]
            void OnDeserialized(StreamingContext ctx) {
                this.SentDate = WRestJsonConvert.DeserializeDateTime(this.sent_date);
                this.ReceivedDate = WRestJsonConvert.DeserializeDateTime(this.received_date);


                if (!String.IsNullOrEmpty(this.from)) {
                    string[] fromArray = this.from.Replace(" ", "").Split(',');
                    this.From = new WRestEmailAddress[fromArray.Length];

                    for (int i = 0; i < fromArray.Length; i++) {
                        this.From[i] = new WRestEmailAddress { Name = fromArray[i], Address = fromArray[i] };
                    }
                }

                // Same splitting for the to list; the local fromArray here holds the to pieces.
                if (!String.IsNullOrEmpty(this.to)) {
                    string[] fromArray = this.to.Replace(" ", "").Split(',');
                    this.To = new WRestEmailAddress[fromArray.Length];

                    for (int i = 0; i < fromArray.Length; i++) {
                        this.To[i] = new WRestEmailAddress { Name = fromArray[i], Address = fromArray[i] };
                    }
                }

                // Same splitting for the cc list, with the same null-or-empty rule leaving CC
                // null.
                if (!String.IsNullOrEmpty(this.cc)) {
                    string[] fromArray = this.cc.Replace(" ", "").Split(',');
                    this.CC = new WRestEmailAddress[fromArray.Length];

                    for (int i = 0; i < fromArray.Length; i++) {
                        this.CC[i] = new WRestEmailAddress { Name = fromArray[i], Address = fromArray[i] };
                    }
                }
            }

        }

        /// <summary>
        /// id and wstype are IsRequired, so a folder object lacking either fails deserialization
        /// with a SerializationException. The other members may be absent and stay null.
        /// </summary>
        [DataContract]
        public class FolderNode : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }

            [DataMember(Name = "database")]
            public string Database { get; set; }

            [DataMember(Name = "folder_type")]
            public string FolderType { get; set; }

            [DataMember(Name = "id", IsRequired = true)]
            public string Id { get; set; }

            [DataMember(Name = "name")]
            public string Name { get; set; }

            [DataMember(Name = "wstype", IsRequired = true)]
            public string WsType { get; set; }
        }

        /// <summary>
        /// Filing folder settings with protected setters. ClientType, FilingOption, FolderId,
        /// RequestType and Sid are ints, while Enabled is text rather than a bool.
        /// </summary>
        [DataContract]
        public class FilingFolder : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }

            [DataMember(Name = "client_type")]
            public int ClientType { get; protected set; }

            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "enabled")]
            public string Enabled { get; protected set; }

            [DataMember(Name = "filing_option")]
            public int FilingOption { get; protected set; }

            [DataMember(Name = "folder_id")]
            public int FolderId { get; protected set; }

            [DataMember(Name = "folder_name")]
            public string FolderName { get; protected set; }

            [DataMember(Name = "mailbox_folder_id")]
            public string MailboxFolderId { get; protected set; }

            [DataMember(Name = "mailbox_id")]
            public string MailboxId { get; protected set; }

            /// <summary>
            /// Each element is a FilingFolderProperty, a string-to-string dictionary, so property
            /// names are not fixed by this contract.
            /// </summary>
            [DataMember(Name = "properties")]
            public FilingFolderProperty[] Properties { get; protected set; }

            [DataMember(Name = "request_type")]
            public int RequestType { get; protected set; }

            [DataMember(Name = "sid")]
            public int Sid { get; protected set; }

            [DataMember(Name = "mailbox_owner")]
            public string MailboxOwner { get; protected set; }
        }

        /// <summary>
        /// Collection contract over Dictionary&lt;string, string&gt;; looking up a missing key with
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        [CollectionDataContractAttribute]
        public class FilingFolderProperty : Dictionary<string, string> {

        }

        /// <summary>
        /// User record with protected setters, filled only by the serializer. ExtensionData keeps
        /// undeclared members so they are written back if the object is serialized again.
        /// </summary>
        [DataContract]
        public class UserDetails : IExtensibleDataObject {
            public ExtensionDataObject ExtensionData { get; set; }

            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "distinguished_name")]
            public string DistinguishedName { get; protected set; }
            [DataMember(Name = "email")]
            public string Email { get; protected set; }

            [DataMember(Name = "full_name")]
            public string FullName { get; protected set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "is_external")]
            public bool IsExternal { get; protected set; }

            /// <summary>
            /// Login is a bool here, so a missing key reads as false.
            /// </summary>
            [DataMember(Name = "login")]
            public bool Login { get; protected set; }

            [DataMember(Name = "preferred_database")]
            public string PreferredDatabase { get; protected set; }

            [DataMember(Name = "sync_id")]
            public string SyncId { get; protected set; }

            [DataMember(Name = "user_domain")]
            public string UserDomain { get; protected set; }

            /// <summary>
            /// UserNos is an int and reads as 0 when absent.
            /// </summary>
            [DataMember(Name = "user_nos")]
            public int UserNos { get; protected set; }

            [DataMember(Name = "location")]
            public string Location { get; protected set; }

            [DataMember(Name = "phone")]
            public string Phone { get; protected set; }

            [DataMember(Name = "user_id")]
            public string UserId { get; protected set; }

            [DataMember(Name = "ssid")]
            public string Ssid { get; protected set; }
        }

        /// <summary>
        /// Shares most fields with UserDetails but adds share_jwt and lacks database and login.
        /// Because it does not implement IExtensibleDataObject, JSON members it does not declare
        /// are dropped when read and are not written back.
        /// </summary>
        [DataContract]
        public class UserMeDetails {

            [DataMember(Name = "distinguished_name")]
            public string DistinguishedName { get; protected set; }
            [DataMember(Name = "email")]
            public string Email { get; protected set; }

            [DataMember(Name = "full_name")]
            public string FullName { get; protected set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "is_external")]
            public bool IsExternal { get; protected set; }

            [DataMember(Name = "location")]
            public string Location { get; protected set; }

            [DataMember(Name = "phone")]
            public string Phone { get; protected set; }

            [DataMember(Name = "preferred_database")]
            public string PreferredDatabase { get; protected set; }

            [DataMember(Name = "sync_id")]
            public string SyncId { get; protected set; }

            [DataMember(Name = "user_domain")]
            public string UserDomain { get; protected set; }


            [DataMember(Name = "user_id")]
            public string UserId { get; protected set; }

            [DataMember(Name = "user_nos")]
            public int UserNos { get; protected set; }

            /// <summary>
            /// Held as the raw text received; nothing here parses or checks it.
            /// </summary>
            [DataMember(Name = "share_jwt")]
            public string ShareJwt { get; protected set; }

            [DataMember(Name = "ssid")]
            public string Ssid { get; protected set; }
        }

        /// <summary>
        /// A field name paired with an error text. Setters are protected, so instances come only
        /// from deserialization or a subclass.
        /// </summary>
        [DataContract]
        public class Warning {
            [DataMember(Name = "field")]
            public string Field { get; protected set; }

            [DataMember(Name = "error")]
            public string Error { get; protected set; }
        }
    }
}
