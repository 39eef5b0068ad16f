// Stand-in for MAPIEx's message store (MAPIExStore): the mailbox folder, its default folders by
// name, and messages and folders opened by entry id.
using System;
using System.Collections.Generic;
using System.IO;
using Interop.MIVONOR;

namespace MAPIEx
{
    public class Store : MAPIExStore
    {
        private static readonly Dictionary<MAPIExDefaultFolders, string> s_defaultFolders = new Dictionary<MAPIExDefaultFolders, string>
        {
            { MAPIExDefaultFolders.DeletedItems, "Deleted Items" }, { MAPIExDefaultFolders.Outbox, "Outbox" },
            { MAPIExDefaultFolders.SentMail, "Sent Items" }, { MAPIExDefaultFolders.Inbox, "Inbox" },
            { MAPIExDefaultFolders.Calendar, "Calendar" }, { MAPIExDefaultFolders.Contacts, "Contacts" },
            { MAPIExDefaultFolders.Journal, "Journal" }, { MAPIExDefaultFolders.Notes, "Notes" },
            { MAPIExDefaultFolders.Tasks, "Tasks" }, { MAPIExDefaultFolders.Drafts, "Drafts" },
        };

        internal Session Session { get; }
        internal string Root { get; }

        internal Store(Session session, string root)
        {
            Session = session;
            Root = Path.GetFullPath(root).TrimEnd('/', '\\');
        }

        public string EntryId => Mailbox.ToEntryId("S", Root, Root);

        public MXStoreTypes StoreType => MXStoreTypes.mxPrimaryExchangeMailbox;

        /// <summary>The owner named in mailbox.json ("owner"), else the user's name at localhost.</summary>
        public string OwnerSmtpAddress =>
            (string)Mailbox.ReadJson(Path.Combine(Root, "mailbox.json"))["owner"] ?? Environment.UserName + "@localhost";

        public object Reserved1() => null;

        public MAPIExMessage OpenMessage(string EntryId)
        {
            string file = Mailbox.FromEntryId("M", Root, EntryId);
            return file != null && File.Exists(file) ? new Message(this, file) : null;
        }

        public MAPIExFolder OpenFolder(string EntryId)
        {
            string dir = Mailbox.FromEntryId("F", Root, EntryId);
            return dir != null && Directory.Exists(dir) ? new Folder(this, dir) : null;
        }

        public MAPIExFolder GetDefaultFolder(MAPIExDefaultFolders DefaultFolderType)
        {
            if (!s_defaultFolders.TryGetValue(DefaultFolderType, out string name))
                return new Folder(this, Root);
            string dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            return new Folder(this, dir);
        }

        public void Detach()
        {
        }

        public MAPIExMessage OpenMessageFromOnline(string sEntryID) => OpenMessage(sEntryID);

        public MAPIExFolder OpenFolderFromOnline(string EntryId) => OpenFolder(EntryId);
    }
}
