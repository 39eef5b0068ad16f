// Stand-in for MAPIEx's folder (MAPIExFolder): a folder of the mailbox folder. Search folders
// (created with FolderType 2) keep their criteria in criteria.json and give, each time they are
// read, the messages of their scope folder that match them, as Outlook's search folders do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Interop.MIVONOR;
using Newtonsoft.Json.Linq;

namespace MAPIEx
{
    public class Folder : MAPIExFolder
    {
        private const int SEARCH_FOLDER = 2;

        private readonly Store m_store;
        private readonly string m_dir;
        private int m_nextIndex;

        internal Folder(Store store, string dir)
        {
            m_store = store;
            m_dir = Path.GetFullPath(dir).TrimEnd('/', '\\');
        }

        private string CriteriaFile => Path.Combine(m_dir, "criteria.json");

        private JObject Criteria => Mailbox.ReadJson(CriteriaFile);

        private void SetCriteria(JObject criteria) => Mailbox.WriteJson(CriteriaFile, criteria);

        /// <summary>The messages of this folder, oldest first.</summary>
        private IEnumerable<Message> Messages(string dir, bool deep)
        {
            if (!Directory.Exists(dir))
                return Enumerable.Empty<Message>();
            var files = Directory.GetFiles(dir, "*" + Mailbox.MessageSuffix, deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + Mailbox.AssociatedFolder + Path.DirectorySeparatorChar)
                            && !f.Contains(Path.DirectorySeparatorChar + Mailbox.FinderFolder + Path.DirectorySeparatorChar));
            return files.Select(f => new Message(m_store, f)).OrderBy(m => m.ClientSubmitTime).ThenBy(m => m.FilePath, StringComparer.Ordinal).ToList();
        }

        private IEnumerable<Message> Scope()
        {
            string scope = Mailbox.FromEntryId("F", m_store.Root, (string)Criteria["scope"]) ?? m_store.Root;
            // The store's root folder holds the whole store: the mailbox folder sits below it.
            if (scope == Path.Combine(m_store.Root, Mailbox.StoreRootFolder))
                scope = m_store.Root;
            return Messages(scope, true);
        }

        /// <summary>The messages the search criteria select, or this folder's own when it has none.</summary>
        private IEnumerable<Message> SearchResults()
        {
            JObject c = Criteria;
            string kind = (string)c["kind"];
            if (kind == null)
                return Messages(m_dir, false);
            var found = Scope();
            int days = (int?)c["days"] ?? 0;
            if (days > 0)
                found = found.Where(m => m.ClientSubmitTime >= DateTime.UtcNow.AddDays(-days));
            switch (kind)
            {
                case "inboxfiler":
                    // The firm comes as the tag's start ("[IMAN-"), the email domains joined by ';'.
                    string firm = (string)c["firm"] ?? "";
                    var domains = ((string)c["subdomain"] ?? "").ToLowerInvariant().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    return found.Where(m => m.FilingStatusCode == (int)FilingStatusCodes.StatusCodeNone && m.ProcessInboxFiler != "FALSE"
                        && ((firm.Length > 0 && m.Subject.IndexOf(firm, StringComparison.OrdinalIgnoreCase) >= 0)
                            || ((object[])m.GetRecipients()).Cast<Recipient>().Any(r => domains.Any(d => r.SmtpAddress.ToLowerInvariant().Contains(d)))));
                case "queued":
                    string db = (string)c["dbguid"];
                    return found.Where(m => m.FilingStatusCode == (int)FilingStatusCodes.StatusCodeQueued && (db == null || m.FilingDatabaseGUID == db));
                case "retry":
                    return found.Where(MarkedForRetry);
                default:
                    return found;
            }
        }

        private static bool MarkedForRetry(Message m) => m.Json["Custom"]?["RetryFiling"] != null || m.Json["Custom"]?["RetryFilingMappedFolder"] != null;

        private static object Batch(IEnumerable<Message> messages) => messages.Cast<MAPIExMessage>().ToArray();

        public object Reserved1() => null;

        public void Reserved2(string ItemEntryId)
        {
        }

        public void Detach()
        {
        }

        public void RegisterForEvents()
        {
        }

        public void ParentMailboxType(bool bMailboxType)
        {
        }

        // ---- associated messages ----

        private string AssociatedFile(string messageClass) => Path.Combine(m_dir, Mailbox.AssociatedFolder, messageClass + Mailbox.MessageSuffix);

        public MAPIExMessage CreateAssociatedMessage(string MessageClass)
        {
            string file = AssociatedFile(MessageClass);
            if (!File.Exists(file))
                Mailbox.WriteJson(file, new JObject { ["MessageClass"] = MessageClass });
            return new Message(m_store, file);
        }

        public MAPIExMessage FindAssociatedMessage(string MessageClass, bool PurgeOldMessages)
        {
            string file = AssociatedFile(MessageClass);
            return File.Exists(file) ? new Message(m_store, file) : null;
        }

        public object GetAllAssociatedMessages(string MessageClass)
        {
            string dir = Path.Combine(m_dir, Mailbox.AssociatedFolder);
            return Batch(Messages(dir, false).Where(m => m.MessageClass == MessageClass));
        }

        // ---- contents ----

        public void DeleteMessage(string EntryId, bool Permanently)
        {
            (m_store.OpenMessage(EntryId) as Message)?.Delete(Permanently);
        }

        public object FindItemsByCutoffTime(DateTime CutoffTime) => Batch(Messages(m_dir, false).Where(m => m.ClientSubmitTime >= CutoffTime));

        /// <summary>The messages whose raw property FilterTag ("0x..." or a field name) equals FilterValue.</summary>
        public object GetItems(string FilterTag, object FilterValue, int ItemsToFetch)
        {
            var items = Messages(m_dir, false).Where(m => string.IsNullOrEmpty(FilterTag)
                || Equals((m.Json["Props"]?[FilterTag] ?? m.Json[FilterTag])?.ToObject<object>()?.ToString(), FilterValue?.ToString()));
            return Batch(ItemsToFetch > 0 ? items.Take(ItemsToFetch) : items);
        }

        public object GetUnfiledItems(string FilingFolderPath, string FilingFolderId, string FilingFolderMoniker, string ExcludedMessageClasses,
            int BatchSize, ref MAPIExCursor Cursor, bool bCacheMode)
        {
            var excluded = (ExcludedMessageClasses ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var cursor = Cursor as Cursor ?? new Cursor();
            var page = Messages(m_dir, false).Where(m => m.FilingStatusCode != (int)FilingStatusCodes.StatusCodeFiled && !excluded.Any(x => m.MessageClass.StartsWith(x.Trim(), StringComparison.OrdinalIgnoreCase)))
                .Skip(cursor.Position).Take(BatchSize).ToList();
            cursor.Position += page.Count;
            Cursor = cursor;
            return Batch(page);
        }

        public object GetEntryIds(int BatchSize, ref MAPIExCursor Cursor)
        {
            var cursor = Cursor as Cursor ?? new Cursor();
            var ids = Messages(m_dir, false).Skip(cursor.Position).Take(BatchSize).Select(m => m.EntryId).ToArray();
            cursor.Position += ids.Length;
            Cursor = cursor;
            return ids;
        }

        // ---- folders ----

        public MAPIExFolder CreateFolder(string FolderName, int FolderType)
        {
            string dir = FolderType == SEARCH_FOLDER ? Path.Combine(m_store.Root, Mailbox.FinderFolder, FolderName) : Path.Combine(m_dir, FolderName);
            Directory.CreateDirectory(dir);
            return new Folder(m_store, dir);
        }

        public MAPIExFolder GetParentFolder()
        {
            // The mailbox folder stands for the top of the message store; its parent is the store's
            // root folder (".root"), which has none.
            string storeRoot = Path.Combine(m_store.Root, Mailbox.StoreRootFolder);
            if (m_dir == storeRoot)
                return null;
            return new Folder(m_store, m_dir.Length > m_store.Root.Length ? Path.GetDirectoryName(m_dir) : storeRoot);
        }

        public void DeleteFolder()
        {
            if (m_dir.Length > m_store.Root.Length && Directory.Exists(m_dir))
                Directory.Delete(m_dir, true);
        }

        // ---- search folders ----

        public bool SetInboxFilerSearchCriteria(string FirmId, string SubDomain, int RegressNumDays, string ScopeFolderEntryId, bool ProcessInboxFiler, int EnableFiler)
        {
            SetCriteria(new JObject { ["kind"] = "inboxfiler", ["firm"] = FirmId, ["subdomain"] = SubDomain, ["days"] = RegressNumDays, ["scope"] = ScopeFolderEntryId });
            m_nextIndex = 0;
            return true;
        }

        public object GetItemsFromInboxFilerSearchFolder(int ItemsToFetch)
        {
            var items = SearchResults().Take(ItemsToFetch).ToList();
            m_nextIndex = items.Count;
            return Batch(items);
        }

        public object GetNextItemsFromInboxFilerSearchFolder(int ItemsToFetch)
        {
            var items = SearchResults().Skip(m_nextIndex).Take(ItemsToFetch).ToList();
            m_nextIndex += items.Count;
            return Batch(items);
        }

        public bool SetMailboxSyncSearchCriteria(int RegressNumDays, string ScopeFolderEntryId)
        {
            SetCriteria(new JObject { ["kind"] = "mailboxsync", ["days"] = RegressNumDays, ["scope"] = ScopeFolderEntryId });
            return true;
        }

        public object GetItemsFromMBSSearchFoldBasedOnMSGID(object vtMSGIdArray)
        {
            var ids = new HashSet<string>(((Array)vtMSGIdArray).Cast<object>().Select(o => o?.ToString()), StringComparer.OrdinalIgnoreCase);
            // The ids come in their header form, in angle brackets.
            return Batch(SearchResults().Where(m => ids.Contains("<" + m.MessageId + ">")));
        }

        /// <summary>Each entry is "subject" and "sender" joined by a tab, or a two-element array.</summary>
        public object GetItemsFromMBSSearchFoldBasedOnSubAndSender(object vtSubSenderArray)
        {
            var pairs = ((Array)vtSubSenderArray).Cast<object>().Select(o => o is Array a ? a.Cast<object>().Select(x => x?.ToString()).ToArray() : (o?.ToString() ?? "").Split('\t')).ToList();
            return Batch(SearchResults().Where(m => pairs.Any(p => p.Length > 1 && p[0] == m.Subject && string.Equals(p[1], m.SenderSMTPAddress, StringComparison.OrdinalIgnoreCase))));
        }

        public void SetQueuedMessageSearchCriteria(string ScopeFolderEntryId)
        {
            SetCriteria(new JObject { ["kind"] = "queued", ["scope"] = ScopeFolderEntryId });
        }

        public void SetQueuedMessageSearchCriteriaWithDbGuid(string ScopeFolderEntryId, string FilingDBGuid)
        {
            SetCriteria(new JObject { ["kind"] = "queued", ["scope"] = ScopeFolderEntryId, ["dbguid"] = FilingDBGuid });
        }

        public bool SetRetryFilingSearchCriteria(string ScopeFolderEntryId)
        {
            SetCriteria(new JObject { ["kind"] = "retry", ["scope"] = ScopeFolderEntryId });
            return true;
        }

        /// <summary>The messages marked for another filing try: a retry search folder's, else this folder's own.</summary>
        public object GetItemsForRetryFiling(int ItemsToFetch) =>
            Batch((IsSearchCriteriaEmpty ? Messages(m_dir, false).Where(MarkedForRetry) : SearchResults()).Take(ItemsToFetch));

        // ---- properties ----

        public string EntryId => Mailbox.ToEntryId("F", m_store.Root, m_dir);

        public bool IsSearchCriteriaEmpty => Criteria["kind"] == null;

        public string FullFolderPath => "\\" + (m_dir.Length > m_store.Root.Length ? m_dir.Substring(m_store.Root.Length + 1).Replace('/', '\\') : "");

        public MAPIExStore Store => m_store;

        public int ContentCountFromOnline => Messages(m_dir, false).Count();
    }
}
