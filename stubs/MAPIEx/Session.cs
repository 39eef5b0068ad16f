// Stand-in for MAPIEx's session (MAPIExSession): logs on to the mailbox folder (see Mailbox.cs)
// and hands out its one store, the address book and the current user.
using System;
using System.IO;
using Interop.MIVONOR;

namespace MAPIEx
{
    public class Session : MAPIExSession
    {
        internal Store Store { get; private set; }

        public void Logon(string ProfileName, string Password, bool CachedMode)
        {
            string root = Mailbox.DefaultRoot();
            Directory.CreateDirectory(root);
            Store = new Store(this, root);
        }

        public void Logoff()
        {
            Store = null;
        }

        private Store Need()
        {
            if (Store == null)
                Logon(null, null, true);
            return Store;
        }

        public MAPIExStore OpenStore(string EntryId)
        {
            return string.IsNullOrEmpty(EntryId) || EntryId == Need().EntryId ? Need() : null;
        }

        public object Reserved1() => null;

        public string GetStoreOwnerSmtpFromEntryId(string sStoreEntryId)
        {
            return OpenStore(sStoreEntryId)?.OwnerSmtpAddress ?? string.Empty;
        }

        public void RegisterMessageClassIcons()
        {
        }

        public MAPIExAddressBook AddressBook => new AddressBook(Need());

        public MAPIExStore DefaultStore => Need();

        public object Stores => new MAPIExStore[] { Need() };

        public MAPIExAddressEntry CurrentUser => new AddressEntry(Need().OwnerSmtpAddress, Need());
    }
}
