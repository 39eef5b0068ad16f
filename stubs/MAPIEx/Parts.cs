// Stand-ins for MAPIEx's small objects: recipient, attachment (a file beside the message file),
// address book and address entry (SMTP addresses; distribution lists from mailbox.json
// "distlists": {"list@x": ["member@x", ...]}), custom property bags, cursor, and utilities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Interop.MIVONOR;
using Newtonsoft.Json.Linq;

namespace MAPIEx
{
    public class Recipient : MAPIExRecipient
    {
        internal Recipient(string address, MXMailRecipientType type)
        {
            SmtpAddress = address ?? string.Empty;
            Type = type;
        }

        public string SmtpAddress { get; }

        public MXMailRecipientType Type { get; }
    }

    public class Attachment : MAPIExAttachment
    {
        private readonly string m_folder;

        internal Attachment(string folder, string fileName, uint number)
        {
            m_folder = folder;
            FileName = fileName;
            Number = number;
        }

        public string FileName { get; }

        public uint Number { get; }

        public void SaveAs(string FilePath)
        {
            File.Copy(Path.Combine(m_folder ?? "", FileName), FilePath, true);
        }

        public void Detach()
        {
        }
    }

    public class AddressEntry : MAPIExAddressEntry
    {
        private readonly Store m_store;

        internal AddressEntry(string smtp, Store store)
        {
            SmtpAddress = smtp ?? string.Empty;
            m_store = store;
        }

        public string SmtpAddress { get; }

        public object DistListsOfMember
        {
            get
            {
                var lists = Mailbox.ReadJson(Path.Combine(m_store.Root, "mailbox.json"))["distlists"] as JObject ?? new JObject();
                return lists.Properties()
                    .Where(p => (p.Value as JArray)?.Any(m => string.Equals((string)m, SmtpAddress, StringComparison.OrdinalIgnoreCase)) == true)
                    .Select(p => (object)new DistListEntry(p.Name)).ToArray();
            }
        }
    }

    public class DistListEntry : MAPIExDistListEntry
    {
        internal DistListEntry(string smtp) => SmtpAddress = smtp;

        public string SmtpAddress { get; }
    }

    /// <summary>Entry ids of address entries are the hex of "A|" and the SMTP address.</summary>
    public class AddressBook : MAPIExAddressBook
    {
        private readonly Store m_store;

        internal AddressBook(Store store) => m_store = store;

        public object Reserved1() => null;

        public void Detach()
        {
        }

        public MAPIExAddressEntry GetAddressEntryFromID(string EntryId)
        {
            string smtp = Mailbox.FromEntryId("A", "", EntryId);
            return smtp == null ? null : new AddressEntry(smtp, m_store);
        }

        public void GetSmtpAddressFromID(string EntryId, ref string SmtpAddress)
        {
            SmtpAddress = Mailbox.FromEntryId("A", "", EntryId) ?? string.Empty;
        }

        public MAPIExAddressEntry ResolveName(string sDisplayName)
        {
            return sDisplayName != null && sDisplayName.Contains("@") ? new AddressEntry(sDisplayName.Trim(), m_store) : null;
        }
    }

    public class CustomProp : MAPIExCustomProp
    {
        internal CustomProp(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; internal set; }
    }

    public class CustomProps : MAPIExCustomProps
    {
        internal readonly List<KeyValuePair<string, object>> Items = new List<KeyValuePair<string, object>>();

        public void Add(string PropName, PropertySetId PropSet, MAPIExDataType PropType, object Value)
        {
            Remove(PropName);
            Items.Add(new KeyValuePair<string, object>(PropName, Value));
        }

        public void Remove(string PropName) => Items.RemoveAll(i => i.Key == PropName);

        public object GetValue(string PropName) => Items.FirstOrDefault(i => i.Key == PropName).Value;

        public MAPIExCustomProp ItemByIndex(uint nIndex) => nIndex < Items.Count ? new CustomProp(Items[(int)nIndex].Key, Items[(int)nIndex].Value) : null;

        public void SetValueByName(string PropName, object PropValue) => Add(PropName, PropertySetId.PSETIDPublicStrings, MAPIExDataType.String, PropValue);

        public void SetValueByIndex(int nIndex, object PropValue) => Items[nIndex] = new KeyValuePair<string, object>(Items[nIndex].Key, PropValue);
    }

    /// <summary>How far a paged read of a folder has got.</summary>
    public class Cursor : MAPIExCursor
    {
        internal int Position { get; set; }

        public void Detach()
        {
        }
    }
}
