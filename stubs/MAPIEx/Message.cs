// Stand-in for MAPIEx's message (MAPIExMessage): one "*.msg.json" file of the mailbox folder (or a
// file loaded with LoadFromFile). Its JSON: Subject, From, FromName, To/Cc/Bcc (address lists),
// Sent and Received (UTC), Sensitivity, MessageClass, MessageId, ConversationIndex, SearchKey,
// Body, Attachments (file names in the "<message file>.att" folder), Props (raw property tags,
// "0x..." keys) and Custom (named properties, the filing marks among them). Changes are written
// back by SaveChanges.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Interop.MIVONOR;
using Newtonsoft.Json.Linq;

namespace MAPIEx
{
    public class Message : MAPIExMessage
    {
        private const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
        private const uint PR_LAST_VERB_EXECUTED = 0x10810003;

        private JObject m_json = new JObject();
        private string m_file;
        private MAPIExFolder m_parent;

        internal Store OwnerStore { get; private set; }

        public Message()
        {
        }

        internal Message(Store store, string file)
        {
            OwnerStore = store;
            m_file = file;
            m_json = Mailbox.ReadJson(file);
            if (string.IsNullOrEmpty((string)m_json["SearchKey"]))
            {
                // A message gets its search key once, when first opened, as MAPI gives one on delivery.
                m_json["SearchKey"] = Guid.NewGuid().ToString("N").ToUpperInvariant();
                Mailbox.WriteJson(file, m_json);
            }
        }

        private JObject Section(string name) => (JObject)(m_json[name] as JObject ?? (m_json[name] = new JObject()));

        private string Text(string name) => (string)m_json[name] ?? string.Empty;

        private object Custom(string name) => Section("Custom")[name]?.ToObject<object>();

        private void SetCustom(string name, object value) => Section("Custom")[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);

        private static string Tag(uint tag) => "0x" + tag.ToString("X8");

        private IEnumerable<string> Addresses(string field) => (m_json[field] as JArray)?.Select(t => (string)t) ?? Enumerable.Empty<string>();

        // ---- file ----

        public void LoadFromFile(string sFileToLoad, bool bOpenReadWrite)
        {
            m_json = Mailbox.ReadJson(sFileToLoad);
            m_file = bOpenReadWrite ? sFileToLoad : null;
        }

        public void SaveAs(string FilePath)
        {
            Mailbox.WriteJson(FilePath, m_json);
        }

        public void SaveChanges()
        {
            if (m_file != null)
                Mailbox.WriteJson(m_file, m_json);
        }

        public void Detach()
        {
        }

        public bool Delete(bool Permanently)
        {
            if (m_file == null || !File.Exists(m_file))
                return false;
            if (Permanently || OwnerStore == null)
            {
                File.Delete(m_file);
            }
            else
            {
                string trash = Path.Combine(OwnerStore.Root, "Deleted Items");
                Directory.CreateDirectory(trash);
                File.Move(m_file, Path.Combine(trash, Path.GetFileName(m_file)));
            }
            return true;
        }

        public void PrintOut()
        {
            throw new NotSupportedException("no printer in the stand-in mailbox");
        }

        public object Reserved1() => null;

        // ---- raw properties ----

        public string GetStringProp(uint PropTag) => (string)Section("Props")[Tag(PropTag)] ?? string.Empty;

        public void SetStringProp(uint PropTag, string Value) => Section("Props")[Tag(PropTag)] = Value;

        public int GetLongProp(uint PropTag)
        {
            if (PropTag == PR_LAST_VERB_EXECUTED && Section("Props")[Tag(PropTag)] == null)
                return (int?)m_json["Verb"] ?? 0;
            return (int?)Section("Props")[Tag(PropTag)] ?? 0;
        }

        public void SetLongProp(uint PropTag, int Value) => Section("Props")[Tag(PropTag)] = Value;

        public DateTime GetTimeProp(uint PropTag)
        {
            if (PropTag == PR_CLIENT_SUBMIT_TIME)
                return ClientSubmitTime;
            return (DateTime?)Section("Props")[Tag(PropTag)] ?? DateTime.MinValue;
        }

        public void SetProperty(uint PropTag, object Value) => Section("Props")[Tag(PropTag)] = Value == null ? JValue.CreateNull() : JToken.FromObject(Value);

        public void SetBooleanProp(uint PropTag, bool Value) => Section("Props")[Tag(PropTag)] = Value;

        public void DeleteProp(uint PropTag) => Section("Props").Remove(Tag(PropTag));

        // ---- named properties ----

        public void GetCustomProp(string PropertyName, PropertySetId PropSetId, MAPIExDataType PropType, ref object Value)
        {
            Value = Custom(PropertyName);
        }

        public void SetCustomProp(string PropertyName, PropertySetId PropSetId, object Value) => SetCustom(PropertyName, Value);

        public void DeleteCustomProp(string PropertyName, PropertySetId PropSetId, MAPIExDataType PropType) => Section("Custom").Remove(PropertyName);

        public void GetCustomProps(ref MAPIExCustomProps CustomProps)
        {
            var props = new CustomProps();
            foreach (var p in Section("Custom").Properties())
                props.Add(p.Name, PropertySetId.PSETIDPublicStrings, MAPIExDataType.String, p.Value.ToObject<object>());
            CustomProps = props;
        }

        public void SetCustomProps(MAPIExCustomProps CustomProps)
        {
            foreach (var prop in ((CustomProps)CustomProps).Items)
                SetCustom(prop.Key, prop.Value);
        }

        // ---- recipients and attachments ----

        public object GetRecipients()
        {
            return Addresses("To").Select(a => new Recipient(a, MXMailRecipientType.mxTo))
                .Concat(Addresses("Cc").Select(a => new Recipient(a, MXMailRecipientType.mxCC)))
                .Concat(Addresses("Bcc").Select(a => new Recipient(a, MXMailRecipientType.mxBCC)))
                .Cast<MAPIExRecipient>().ToArray();
        }

        public void RemoveBCC() => m_json.Remove("Bcc");

        /// <summary>Every other party of the message (sender and recipients) outside the user and the sub-domains, ";"-separated.</summary>
        public string GetActors(int nMaxRecipientsToGet, string sLoggedInUserSMTPAdddress, string sSubDomains)
        {
            var subDomains = (sSubDomains ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim().ToLowerInvariant());
            var actors = new[] { Text("From") }.Concat(Addresses("To")).Concat(Addresses("Cc"))
                .Where(a => !string.IsNullOrEmpty(a) && !a.Equals(sLoggedInUserSMTPAdddress, StringComparison.OrdinalIgnoreCase)
                            && !subDomains.Any(d => a.ToLowerInvariant().Contains(d)))
                .Distinct(StringComparer.OrdinalIgnoreCase).Take(Math.Max(0, nMaxRecipientsToGet));
            return string.Join(";", actors);
        }

        private string AttachmentFolder => m_file == null ? null : m_file + ".att";

        public object GetAttachments()
        {
            return ((m_json["Attachments"] as JArray) ?? new JArray()).Select((t, i) => (MAPIExAttachment)new Attachment(AttachmentFolder, (string)t, (uint)i)).ToArray();
        }

        public MAPIExAttachment OpenAttach(uint AttachmentNum) => ((MAPIExAttachment[])GetAttachments()).ElementAtOrDefault((int)AttachmentNum);

        public bool GetFileAsPrivate(string FolderId) => FileAsPrivate;

        public bool IsTransportHeaderExist() => m_json["Sent"] != null && !string.IsNullOrEmpty(Text("From"));

        public bool IsCreatorSidExist() => false;

        // ---- properties ----

        public string EntryId => OwnerStore != null && m_file != null ? Mailbox.ToEntryId("M", OwnerStore.Root, m_file) : string.Empty;
        public string SearchKey => Text("SearchKey");
        public string Subject => Text("Subject");
        public string ConversationIndex => Text("ConversationIndex");
        /// <summary>The internet message id without its angle brackets (the header "MessageId" keeps them).</summary>
        public string MessageId => Text("MessageId").Trim('<', '>');
        public string SenderSMTPAddress { get => Text("From"); set => m_json["From"] = value; }
        public string SenderName => (string)m_json["FromName"] ?? Text("From");
        public string DisplayTo => string.Join("; ", Addresses("To"));
        public string DisplayCc => string.Join("; ", Addresses("Cc"));
        public string DisplayBcc => string.Join("; ", Addresses("Bcc"));
        public DateTime MessageDeliveryTime => (DateTime?)m_json["Received"] ?? ClientSubmitTime;
        public bool Sent => m_json["Sent"] != null;
        public int Sensitivity => (int?)m_json["Sensitivity"] ?? 0;
        public bool HasAttachments2 => HasAttachments;
        public DateTime ClientSubmitTime => (DateTime?)m_json["Sent"] ?? DateTime.MinValue;
        public bool HasAttachments => (m_json["Attachments"] as JArray)?.Count > 0;
        public bool HasReadAllProperties => true;
        public string MessageClass { get => (string)m_json["MessageClass"] ?? "IPM.Note"; set => m_json["MessageClass"] = value; }
        public int IconIndex { get => (int?)m_json["IconIndex"] ?? -1; set => m_json["IconIndex"] = value; }
        public MAPIExStore Store => OwnerStore;
        public MAPIExSession Session => OwnerStore?.Session;
        public MAPIExFolder Parent
        {
            get => m_parent ?? (OwnerStore != null && m_file != null ? new Folder(OwnerStore, Path.GetDirectoryName(m_file)) : null);
            set => m_parent = value;
        }
        public bool FileAsPrivate => Custom("FileAsPrivate") is bool b && b;
        public string ProcessInboxFiler { get => Custom("ProcessInboxFiler") as string; set => SetCustom("ProcessInboxFiler", value); }
        public string FilingLocation { get => Custom("FilingLocation") as string; set => SetCustom("FilingLocation", value); }
        public string FilingLocations { get => Custom("FilingLocations") as string; set => SetCustom("FilingLocations", value); }
        public string FilingFolder { get => Custom("FilingFolder") as string; set => SetCustom("FilingFolder", value); }
        public string FilingDocumentID { get => Custom("FilingDocumentID") as string; set => SetCustom("FilingDocumentID", value); }
        public string FilingStatus { get => Custom("FilingStatus") as string; set => SetCustom("FilingStatus", value); }
        public int FilingStatusCode { get => Convert.ToInt32(Custom("FilingStatusCode") ?? 0); set => SetCustom("FilingStatusCode", value); }
        public DateTime FilingDate { get => Convert.ToDateTime(Custom("FilingDate") ?? DateTime.MinValue); set => SetCustom("FilingDate", value); }
        public string FilingOriginalClass { get => Custom("FilingOriginalClass") as string; set => SetCustom("FilingOriginalClass", value); }
        public int FilingOriginalIcon { get => Convert.ToInt32(Custom("FilingOriginalIcon") ?? -1000); set => SetCustom("FilingOriginalIcon", value); }
        public string FilingDatabaseGUID { get => Custom("FilingDatabaseGUID") as string; set => SetCustom("FilingDatabaseGUID", value); }

        internal JObject Json => m_json;
        internal string FilePath => m_file;
    }
}
