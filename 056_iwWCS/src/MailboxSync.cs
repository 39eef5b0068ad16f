/*
 * Matches messages in the logged-on user's mailbox against email records filed on connected
 * servers, and marks each matched message as filed with its document path. Invoke drives one run:
 * once the MAPI logon, folder setup and recipient list all succeed, it queries each database of
 * every connected, enabled server for candidates in a time window built from a per-server registry
 * timestamp. Those candidates are recorded in a backlog, and a catchup range is recorded when a
 * query reports more results than it returned. Candidates are matched first by message id in
 * chunks of 100, then by subject, sender, attachment flag and send time, and the filed ones leave
 * the backlog. After any server was visited, pending catchup ranges are queried into the backlog
 * and the backlog is retried, with the singleton holding the sync folder, distribution lists and
 * primary address across runs until Dispose clears them.
 */
using Interop.MIVONOR;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using daldaTia.iwObjects;
using dalveMex;
using seldeRel;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Linq;

namespace iwWCS
{
    /// <summary>
    /// The main class to handle the whole Mailbox Sync process
    /// </summary>
    public class MailboxSync : IDisposable
    {
        /// <summary>
        /// The registry key to save last sync time
        /// </summary>
        private const string KEY_WCS_CONFIG = @"SOFTWARE\daldaTia\Work\10.0\WCS\Config";

        /// <summary>
        /// The registry entry name to save last sync time
        /// </summary>
        private const string KEY_MBS_LAST_SYNC = "MailboxLastSync";

        /// <summary>
        /// The count to fetch from DB, fetch one and process one(500?)
        /// </summary>
        private const int BATCH_SIZE = 500;

        /// <summary>
        /// The mailbox sync folder object to handle processes related to the mailbox sync folder
        /// </summary>
        private MailboxSyncFolder MailboxSyncFolder
        {
            // Created once by InitializeMapiEx after every scheduler folder resolves, used by both
            // matching passes to look up messages, and disposed in Dispose.
            get;
            set;
        }

        /// <summary>
        /// The primary user address
        /// </summary>
        private string PrimaryUserAddress
        {
            // Set together with DistLists from the session's current user and placed first in the
            // recipient string built by GetDLists.
            get;
            set;
        }

        /// <summary>
        /// Get the distribution lists
        /// </summary>
        private DistLists DistLists
        {
            // Null until the first InitializeMapiEx call that finds a session, so GetDLists
            // depends on that call having run first, which the condition order in Invoke ensures.
            get;
            set;
        }

        /// <summary>
        /// The singleton instance
        /// </summary>
        private static MailboxSync _Instance
        {
            // Backing field for Instance; Dispose resets it to null so the next Instance access
            // builds a fresh object with no cached folder, lists or address.
            get;
            set;
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        protected MailboxSync()
        {
        }

        /// <summary>
        /// The singleton instance
        /// </summary>
        public static MailboxSync Instance
        {
            get
            {
                // Created lazily on first access; with a protected constructor, other instances
                // can only come from subclasses.
                if (_Instance == null)
                {
                    _Instance = new MailboxSync();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Invoke mailbox sync
        /// </summary>
        public virtual void Invoke()
        {
            Log.TraceEnter();

            try
            {
                string dLists;

                // The conditions short-circuit in order, so the session is set up only after a
                // logon succeeds, and the recipient list is built only after InitializeMapiEx has
                // created DistLists and PrimaryUserAddress.
                if (MailboxSyncEnabled
                    && MAPILogon(Scheduler.Instance)
                    && InitializeMapiEx(Scheduler.Instance)
                    && TryGetDLists(out dLists))
                {
                    // Both stores are fetched once per run and shared by the per-database loop,
                    // ProcessCatchup and ProcessBacklog.
                    var backlog = GetMailboxSyncBacklog();

                    var catchup = GetMailboxSyncCatchUp();

                    bool anyServer = false;

                    // The five-minute offset shifts the window back. Example: last sync saved at
                    // 10:30 and now 11:00 give after 10:25 and before 10:55; since 11:00 is saved,
                    // the next run starts at 10:55, so consecutive windows join without a gap.
                    TimeSpan offset = new TimeSpan(0, 5, 0);

                    foreach (IWDaldaTiaServer server in WServerMgr.Instance.AllServers)
                    {
                        if (server.Connected && GetMailboxSyncServerFlag(server))
                        {
                            // A missing or empty registry value gives null, which leaves after
                            // open and makes before the current time rather than now minus the
                            // offset.
                            var last = GetLastMailboxSyncTime(server.Display_name);

                            var now = DateTime.Now;

                            // synced stays true only if every database query and every backlog
                            // insert for this server succeeds; a failed catchup insert also clears
                            // it.
                            bool synced = true;

                            var after = last == null ? last : last.GetValueOrDefault().Subtract(offset);

                            var before = after.HasValue ? now.Subtract(offset) : now;

                            Log.Info($"{server.Display_name}: Mailbox sync request (UTC) {after?.ToUniversalTime().ToString("s")}-{before.ToUniversalTime().ToString("s")}");

                            // A saved time at least five minutes in the future makes after reach
                            // now; the warning is logged and break leaves the server loop, so no
                            // later server is visited in this run. A null after never satisfies
                            // this test.
                            if (after >= now)
                            {
                                Log.Warn("invalid time range!");
                                break;
                            }

                            foreach (var database in server.Databases)
                            {
                                var result = GetMailboxSyncCandidates(server, database, dLists, after, before, BATCH_SIZE);

                                if (result.Item2) // success
                                {
                                    var candidates = result.Item1;
                                    var overflow = result.Item3; // true if it's more candidates than the query result limit

                                    Log.Info($"{database}: {candidates.Length} Mailbox sync candidates found, overflow: {overflow}");

                                    // Candidates enter the backlog before processing, so any not
                                    // filed below remain there for ProcessBacklog and later runs.
                                    if (!backlog.Add(server.Display_name, candidates))
                                    {
                                        synced = false;
                                    }

                                    // When the query hit its limit, the earliest CreateDate in the
                                    // batch marks where the returned results begin, and the span
                                    // from after up to it is recorded for ProcessCatchup. Example:
                                    // window 10:25–10:55 with an overflowing batch whose oldest
                                    // item was created at 10:40 records 10:25–10:40. An open
                                    // window records no range.
                                    if (overflow && after != null && candidates.Length > 0)
                                    {
                                        // Sorting newest first and taking the last element yields
                                        // the candidate with the smallest CreateDate.
                                        var c = candidates.OrderByDescending(x => x.CreateDate).Last();

                                        if (c.CreateDate > after)
                                        {
                                            if (!catchup.Add(server.Display_name, database, after.Value, c.CreateDate))
                                            {
                                                synced = false;
                                            }
                                        }
                                    }

                                    var processed = ProcessCandidates(server, database, candidates);

                                    Log.Info($"{database}: {processed.Length} of {candidates.Length} Mailbox sync candidates processed");

                                    // Only candidates that were filed leave the backlog; the rest
                                    // stay for retries.
                                    backlog.Remove(server.Display_name, processed);
                                }
                                else
                                {
                                    // On a failed query nothing is added for this database and the
                                    // saved time is not advanced, so the same window is requested
                                    // again next run.
                                    synced = false;
                                }
                            }

                            if (synced)
                            {
                                // The unshifted now is saved because the next run subtracts the
                                // offset again when building its window.
                                SaveLastMailboxSyncTime(server.Display_name, now);
                            }

                            anyServer = true;
                        }
                    }

                    // Catchup runs before the backlog pass because it adds newly found candidates
                    // to the backlog, which ProcessBacklog can pick up in the same run.
                    if (anyServer)
                    {
                        ProcessCatchup(dLists, catchup, backlog);

                        ProcessBacklog(backlog);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the run after publishing it; the server being handled keeps
                // its old saved time, while servers finished earlier keep their new one.
                WProdCloudLog.PublishException(ExceptionType.General, e);
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Initialize Mapix extended session, get distribution list info
        /// </summary>
        /// <param name="scheduler"></param>
        /// <returns></returns>
        private bool InitializeMapiEx(Scheduler scheduler)
        {
            Log.TraceEnter();

            var success = true;

            try
            {
                // Below initialization is required to use the MailboxSyncFolder APIs

                if (scheduler?.m_MXSession != null)
                {
                    // Each folder is resolved from the previous one and cached on the scheduler,
                    // so a call fills only what is still null: default store, its inbox, the
                    // inbox's parent as message root, then that folder's parent as root.
                    if (scheduler.m_MXDefaultStore == null)
                    {
                        scheduler.m_MXDefaultStore = scheduler.m_MXSession.DefaultStore;
                    }

                    if (scheduler.m_MXDefaultStore != null && scheduler.m_foldInbox == null)
                    {
                        scheduler.m_foldInbox = scheduler.m_MXDefaultStore.GetDefaultFolder(MAPIExDefaultFolders.Inbox);
                    }

                    if (scheduler.m_foldInbox != null && scheduler.m_MsgFolderRoot == null)
                    {
                        scheduler.m_MsgFolderRoot = scheduler.m_foldInbox.GetParentFolder();
                    }

                    if (scheduler.m_MsgFolderRoot != null && scheduler.m_Root == null)
                    {
                        scheduler.m_Root = scheduler.m_MsgFolderRoot.GetParentFolder();
                    }

                    // DistLists and PrimaryUserAddress come from the session's current user on the
                    // first call only; later runs reuse them.
                    if (DistLists == null) // only need to create once
                    {
                        var user = scheduler.m_MXSession.CurrentUser;

                        this.DistLists = new DistLists(user);

                        PrimaryUserAddress = user.SmtpAddress; // including exchange email address
                    }
                }

                // The checks follow the same order as the resolution chain and report only the
                // first missing piece, each setting success to false.
                if (scheduler?.m_MXSession == null) // MAPIInitialize was not called.
                {
                    success = false;

                    Log.Error("Missing Mapi session!");
                }
                else if (scheduler.m_MXDefaultStore == null)
                {
                    success = false;

                    Log.Error("Failed to open default store!");
                }
                else if (String.IsNullOrEmpty(scheduler.m_MXDefaultStore.EntryId))
                {
                    success = false;

                    Log.Error("Empty store id!");
                }
                else if (scheduler.m_foldInbox == null)
                {
                    success = false;

                    Log.Error("Inbox not found!");
                }
                else if (scheduler.m_MsgFolderRoot == null)
                {
                    success = false;

                    Log.Error("Message root folder not found");
                }
                else if (scheduler.m_Root == null)
                {
                    success = false;

                    Log.Error("Root folder not found");
                }

                // The sync folder is created once, only when all scheduler folders are present; a
                // null result from Create fails this call and is retried on later calls.
                if (MailboxSyncFolder == null && success)
                {
                    MailboxSyncFolder = MailboxSyncFolder.Create(Scheduler.Instance.m_Root, Scheduler.Instance.m_MsgFolderRoot);

                    if (MailboxSyncFolder == null)
                    {
                        success = false;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception in any step is published and reported as failure, so Invoke skips
                // the run.
                Log.PublishException(ExceptionType.General, e, e.Message);

                success = false;
            }

            Log.TraceExit();

            return success;
        }

        /// <summary>
        /// Gets if mailbox sync is enabled by configuration (iWCS.Plugins.config)
        /// </summary>
        private bool MailboxSyncEnabled
        {
            get
            {
                // Read from the plugin configuration on every access.
                return ConfigFileReader.EnableMailboxSync;
            }
        }

        /// <summary>
        /// Gets if mailbox sync is enabled for the server (WNRS setting).
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        private bool GetMailboxSyncServerFlag(IWDaldaTiaServer server)
        {
            Log.TraceEnter();

            // Queried through the server's REST settings agent on each call, so Invoke,
            // ProcessCatchup and ProcessBacklog each see the current setting.
            var value = server.RestAgency.SettingAgent.GetMailboxSyncSetting();

            Log.TraceExit($"result: {value}");

            return value;
        }

        /// <summary>
        /// Gets the mailbox sync candidates by the tuple of values
        /// - date range
        /// - recipients            
        /// </summary>
        /// <param name="server"></param>
        /// <param name="database"></param>
        /// <param name="recipients"></param>        
        /// <returns></returns>
        private Tuple<IWEmailProfile[], bool, bool> GetMailboxSyncCandidates(IWDaldaTiaServer server, string database, string recipients, DateTime? after, DateTime before, int batchSize)
        {
            Log.TraceEnter();            

            // after may be null for an open start, before closes the window, and batchSize caps
            // how many are returned, with overflow reporting that more matched.
            var agent = server.RestAgency.EmailAgent;

            bool overflow;

            // Get Mailbox Sync  candidates from WSAPI database              
            var result = agent.GetMailboxSyncCandidates(database, after, before, recipients.ToString(), batchSize, out overflow);

            // Each candidate is tagged with the server's display name, one of the keys
            // ProcessBacklog groups duplicates by.
            Array.ForEach(result, e => e.ServerName = server.Display_name);

            // The agent's status after the call tells whether this query succeeded; the tuple
            // holds the candidates, that success flag and the overflow flag in that order.
            var status = (agent as IWRestAgentStatus);

            Log.TraceExit();

            return new Tuple<IWEmailProfile[], bool, bool>(result, status.Succeeded, overflow);
        }

        /// <summary>
        /// Process candidates
        /// </summary>
        /// <param name="server"></param>
        /// <param name="database"></param>
        /// <param name="candidates"></param>
        /// <returns></returns>
        private IWEmailProfile[] ProcessCandidates(IWDaldaTiaServer server, string database, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();

            // Candidates are walked in chunks; each chunk is matched by message id first, then
            // what is left of that chunk goes to the subject and sender pass.
            var processedCandidates = new List<IWEmailProfile>();

            // EWS might throw exception when there are too many ids specifiled, thus we don't query all of them in one go. 
            int maxRestrictionCount = 100;

            try
            {
                if (candidates != null && candidates.Length > 0)
                {
                    // Example: 250 candidates give chunks at positions 0, 100 and 200 with counts
                    // 100, 100 and 50, the last count clipped to what remains.
                    for (int pos = 0; pos < candidates.Length; pos += maxRestrictionCount)
                    {
                        int count = candidates.Length - pos; // table length                    
                        if (count > maxRestrictionCount)
                            count = maxRestrictionCount;

                        var partCandidates = new IWEmailProfile[count];
                        Array.Copy(candidates, pos, partCandidates, 0, count);

                        // Candidates without a message id are left out here and can only match in
                        // the fallback pass; the ids are wrapped in angle brackets for the folder
                        // lookup.
                        var msgIds = partCandidates.Where(x => !string.IsNullOrEmpty(x.MsgId)).Select(x => $"<{x.MsgId}>").ToArray();
                        Log.Info($"{msgIds.Length} of {partCandidates.Length} candidates have message ids");

                        if (msgIds.Length > 0)
                        {
                            var messages = MailboxSyncFolder.GetMessages(msgIds) as object[];

                            if (messages != null)
                            {
                                Log.Info($"{messages.Length} of {msgIds.Length} messages with matched message ids found in mailbox");

                                if (messages.Length > 0)
                                {
                                    foreach (MAPIExMessage message in messages)
                                    {
                                        Log.Debug($" try to find the matched candidate for message: {message.MessageId}, \"{message.Subject}\"");

                                        // Several candidates may share a message id; all of them
                                        // count as processed once the first one is filed.
                                        var foundCandidate = partCandidates.Where(x => x.MsgId == message.MessageId).ToArray();

                                        if (foundCandidate != null && foundCandidate.Length > 0)
                                        {
                                            Log.Debug($"found the matched candidate for message: {message.MessageId}");

                                            if (ProcessCandidate(server, database, foundCandidate[0], message))
                                            {
                                                Array.ForEach(foundCandidate, x => processedCandidates.Add(x));
                                            }
                                        }
                                        else
                                        {
                                            Log.Debug($"no candidate found for the message: {message.MessageId}");
                                        }

                                        // Every message returned by the lookup is detached after
                                        // its check, whether or not it was filed.
                                        message.Detach();
                                    }
                                }
                            }
                        }

                        // Only this chunk's entries are filtered, so each candidate gets at most
                        // one fallback attempt even though processedCandidates also holds earlier
                        // chunks.
                        var unprocessedCandidates = partCandidates.Where(x => !processedCandidates.Contains(x)).ToArray();

                        processedCandidates.AddRange(ProcessCandidatesWithSubjectAndSender(server, database, unprocessedCandidates));
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops further chunks; candidates already filed are still returned
                // so the caller can remove them from the backlog.
                WProdCloudLog.PublishException(ExceptionType.General, e);
            }

            Log.TraceExit($"processed count: {processedCandidates.Count}");

            return processedCandidates.ToArray();
        }

        /// <summary>
        /// Process the candidates by subject and sender only
        /// </summary>
        /// <param name="server"></param>
        /// <param name="database"></param>
        /// <param name="candidates"></param>
        /// <returns></returns>
        private IWEmailProfile[] ProcessCandidatesWithSubjectAndSender(IWDaldaTiaServer server, string database, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();

            var processedCandidates = new List<IWEmailProfile>();

            // An empty array returns an empty result without touching the folder.
            if (candidates.Length > 0)
            {
                var messages = MailboxSyncFolder.GetMessages(candidates) as object[];

                if (messages != null)
                {
                    Log.Info($"{messages.Length} of {candidates.Length} messages with matched subjects and senders found in mailbox");

                    if (messages.Length > 0)
                    {
                        // Messages are kept in a list so each filed one can be removed and not
                        // reused for another candidate; the Where filter in the loop below is
                        // evaluated lazily, so it sees the list after earlier removals.
                        var messagesList = Array.ConvertAll(messages, x => x as MAPIExMessage).ToList();

                        // Need to Iterate candidates rather than messages because a candidate may be matched to 
                        // multiple identical email messages in the email box.
                        foreach (var candidate in candidates.Where(x => messagesList.Exists(y => IsMatch(x, y))))
                        {
                            var matchedMessages = messagesList.Where(x => IsMatch(candidate, x)).ToArray();

                            // A candidate with no message left is still returned as processed, so
                            // the caller removes it from the backlog.
                            if (matchedMessages.Length == 0)
                            {
                                processedCandidates.Add(candidate); // in this case, the candidate will be removed from the leap table
                            }
                            else if (ProcessCandidate(server, database, candidate, matchedMessages[0]))
                            {
                                // Only the first matching message is used; it is detached and
                                // removed so a second identical candidate pairs with another copy.
                                processedCandidates.Add(candidate);

                                matchedMessages[0].Detach(); // release the object.                                       
                                messagesList.Remove(matchedMessages[0]);
                            }
                        }

                        // Messages never filed, including those whose ProcessCandidate call
                        // failed, are detached here.
                        messagesList.ForEach(x => x.Detach()); // release the objects
                    }
                }
            }

            Log.TraceExit();

            return processedCandidates.ToArray();
        }

        /// <summary>
        /// Check if the two are matched
        /// </summary>
        /// <param name="candidate"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool IsMatch(IWEmailProfile candidate, MAPIExMessage message)
        {
            var result = false;

            if (candidate != null && message != null)
            {
                // Five seconds in ticks (50,000,000), the most the candidate's sent date may
                // differ from the message's submit time in either direction.
                long tolerance = new TimeSpan(0, 0, 5).Ticks; // allowed time difference

                // All conditions must hold: case-sensitive equal subjects, the first From address
                // equal to the sender's SMTP address ignoring case, the same attachment flag and
                // the time check. Example: sent 10:00:03 against submitted 10:00:07 differs by 4 s
                // and matches; 10:00:09 differs by 6 s and does not. A null or empty From list
                // never matches.
                if (candidate.Subject == message.Subject &&
                    candidate.From?.Length > 0 &&
                    string.Compare(candidate.From[0].Address, message.SenderSMTPAddress, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                    candidate.HasAttachment == message.HasAttachments &&
                    Math.Abs(candidate.SentDate.Subtract(message.ClientSubmitTime).Ticks) <= tolerance)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Process the items remaining in the backlog
        /// </summary>
        /// <param name="backlog"></param>
        private void ProcessBacklog(IWMailboxSyncBacklog backlog)
        {
            Log.TraceEnter();

            Log.Info("start Mailbox sync backlog processing ...");

            // Called with the configured retry count before any rows are selected for this run.
            backlog.Remove(ConfigFileReader.RetryCount);

            // Declared outside both loops, so it accumulates across all servers and databases; the
            // logged count, the array passed to Remove and the unprocessed filter include items
            // from databases handled earlier.
            var processedCandidates = new List<IWEmailProfile>();

            foreach (IWDaldaTiaServer server in WServerMgr.Instance.AllServers)
            {
                if (server.Connected && GetMailboxSyncServerFlag(server))
                {
                    foreach (var database in server.Databases)
                    {
                        // At most BATCH_SIZE backlog rows are taken per database per run.
                        var items = backlog.Select(server.Display_name, database, BATCH_SIZE);

                        // To handle duplicate items, because the backlog table is sorted by recipient, the same item may appear more than once.
                        var candidates = items
                            .GroupBy(x => new { ServerName = x.ServerName, Database = x.Database, Id = x.ID })
                            .Select(y => y.First())
                            .ToArray();

                        // Grouping by server, database and ID keeps the first row of each group.
                        // Example: three rows for one document, one per recipient, become a single
                        // candidate.
                        processedCandidates.AddRange(ProcessCandidates(server, database, candidates));

                        Log.Info($"{database}: {processedCandidates.Count} of {candidates.Length} Mailbox sync candidates processed");

                        backlog.Remove(server.Display_name, processedCandidates.ToArray());

                        // Unprocessed rows are taken from the raw selection, not the de-duplicated
                        // array, before being passed to UpdateRetryCount.
                        var unprocessedCandidates = items.Where(x => !processedCandidates.Contains(x));

                        backlog.UpdateRetryCount(server.Display_name, unprocessedCandidates.ToArray());
                    }
                }
            }

            Log.Info($"{backlog.Count} items remaining in Mailbox sync backlog");

            Log.TraceExit();
        }

        /// <summary>
        /// Process the items remaining in catchup
        /// </summary>
        /// <param name="recipients"></param>
        /// <param name="catchup"></param>
        /// <param name="backlog"></param>
        private void ProcessCatchup(string recipients, IWMailboxSyncCatchUp catchup, IWMailboxSyncBacklog backlog)
        {
            Log.TraceEnter();

            Log.Info($"start Mailbox sync catchup processing ...");

            foreach (IWDaldaTiaServer server in WServerMgr.Instance.AllServers)
            {
                if (server.Connected && GetMailboxSyncServerFlag(server))
                {
                    foreach (var database in server.Databases)
                    {
                        // One stored range per server and database is read per run; null means
                        // none is pending.
                        var result = catchup.Select(server.Display_name, database);

                        if (result != null)
                        {
                            int id = result.Item1;
                            var after = result.Item2;
                            var before = result.Item3;

                            // An empty or inverted range is dropped without querying.
                            if (after >= before)
                            {
                                catchup.Remove(id);
                                continue;
                            }

                            Log.Info($"{server.Display_name}: Mailbox sync request (UTC) {after.ToUniversalTime().ToString("s")}-{before.ToUniversalTime().ToString("s")}");

                            var candidates = GetMailboxSyncCandidates(server, database, recipients, after, before, BATCH_SIZE);

                            // On a failed query the range is left unchanged and tried again next
                            // run.
                            if (candidates.Item2)
                            {
                                var items = candidates.Item1;
                                bool overflow = candidates.Item3;

                                Log.Info($"{database}: {items.Length} Mailbox sync candidates found, overflow: {overflow}");

                                // Found candidates go to the backlog, which ProcessBacklog reads
                                // right after this pass in Invoke.
                                backlog.Add(server.Display_name, items);

                                // On overflow the range end moves back to the earliest CreateDate
                                // in the batch, so the next run asks only for older items.
                                // Example: range 09:00–10:00 with an overflowing batch whose
                                // oldest item is 09:40 becomes 09:00–09:40; a batch without
                                // overflow removes the range.
                                if (overflow)
                                {
                                    var item = items.OrderByDescending(x => x.CreateDate).Last();

                                    catchup.Update(id, after, item.CreateDate);
                                }
                                else
                                {
                                    catchup.Remove(id);
                                }
                            }
                        }
                    }
                }
            }

            Log.Info($"{catchup.Count} remaining in catchup");

            Log.TraceExit();
        }

        /// <summary>
        /// Process a candidate
        /// - get document path and id
        /// - set filing infomation
        /// - set read flag
        /// - mark the message as filed
        /// </summary>
        /// <param name="candidate"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool ProcessCandidate(IWDaldaTiaServer server, string database, IWEmailProfile candidate, MAPIExMessage message)
        {
            Log.TraceEnter($"sync { candidate.ID}, {message.Subject}");

            var success = false;            

            // An empty path means the message is not marked and false is returned, so the
            // candidate stays in the backlog.
            var filingPath = GetDocumentPathAndLocation(server, database, candidate.ID, out string filingLocation);

            if (!string.IsNullOrEmpty(filingPath))
            {
                success = MarkMessageFiled(message, candidate, filingLocation, filingPath);
            }

            Log.TraceExit($"return : {success}");

            return success;
        }

        /// <summary>
        /// Get the document path and location 
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="filingLocation">the folder id of most recent filing location</param>        
        private static string GetDocumentPathAndLocation(IWDaldaTiaServer server, string database, string docId, out string filingLocation)
        {
            Log.TraceEnter();

            var filingLocationPath = new System.Text.StringBuilder();

            var doc = new daldaTia.iwObjects.WObject(database, docId);

            // Each element of paths is one filing location, an array of folders whose last entry
            // is taken as the filing folder; only the first location is spelled out.
            var paths = server.RestAgency.DocumentAgent.GetDocumentPath(doc);

            string folderId = string.Empty;

            if (paths != null && paths.Length > 0)
            {
                var folders = (object[])paths[0];

                for (int i = 0; i < folders.Length; i++)
                {
                    var folder = folders[i] as IWFolder;

                    // Folder names are joined with backslashes, the last written without one.
                    // Example: folders A, B and C in the first of three paths give "A\B\C (+2)"
                    // and the folder id of C.
                    if (i == folders.Length - 1)
                    {
                        filingLocationPath.Append(folder.Name ?? "");
                    }
                    else
                    {
                        filingLocationPath.Append(folder.Name + "\\");
                    }

                    folderId = folder.ID; // last one will be the filing folder
                }

                if (paths.Length > 1)
                {
                    filingLocationPath.Append($" (+{paths.Length - 1})");
                }
            }

            // With no paths both the returned path and the folder id are empty strings.
            filingLocation = folderId;

            Log.TraceExit();

            return filingLocationPath.ToString();
        }

        /// <summary>
        /// Mark the message as filed
        /// </summary>
        /// <param name="message"></param>
        /// <param name="candidate"></param>
        /// <param name="sFilingLocationId"></param>
        /// <param name="sFilingPath"></param>
        /// <returns></returns>
        protected bool MarkMessageFiled(MAPIExMessage message, IWEmailProfile candidate, string sFilingLocationId, string sFilingPath)
        {
            Log.TraceEnter();

            try
            {
                // The handler's result is returned as is; a null argument or an exception gives
                // false.
                if (message != null && candidate != null)
                {
                    // The record carries the document id, the display path as filing folder, the
                    // candidate's CreateDate as filing date and a fixed status code; the folder id
                    // is passed to the handler separately.
                    ItemFiledInfo itemFiledInfo = new ItemFiledInfo();

                    itemFiledInfo.m_docid = candidate.ID;
                    itemFiledInfo.m_filingfolder = sFilingPath;
                    itemFiledInfo.m_filingDate = candidate.CreateDate;
                    itemFiledInfo.m_filingStatusCode = 2;

                    bool result = MarkAsFiledHandler.MarkMessageAsFiled(message, itemFiledInfo, sFilingLocationId);

                    Log.Info($"the message: \"{message.Subject}\" from {message.SenderSMTPAddress} synced.");

                    return result;
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.General, e, e.Message);
            }

            Log.TraceExit();

            return false;
        }

        /// <summary>
        /// Log on MAPI to retrieve access token        
        /// </summary>
        /// <param name="scheduler"></param>
        /// <returns>true if successful</returns>
        private bool MAPILogon(Scheduler scheduler)
        {
            Log.TraceEnter();

            // Delegates to the scheduler; a false result stops Invoke before any session setup.
            var result = scheduler.MAPILogon();

            Log.TraceExit($"result: {result}");

            return result;
        }

        /// <summary>
        /// Get the timestamp of last sync time
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        private DateTime? GetLastMailboxSyncTime(string server)
        {
            Log.TraceEnter();

            DateTime? time = null;

            // Each server has its own subkey under the current user's configuration key, named by
            // its display name, holding the time in the form written by SaveLastMailboxSyncTime.
            var dataStr = RegistryHandler.GetStringValue(Registry.CurrentUser, KEY_WCS_CONFIG + @"\" + server, KEY_MBS_LAST_SYNC, string.Empty);

            if (!string.IsNullOrEmpty(dataStr))
            {
                time = WRestJsonConvert.DeserializeDateTime(dataStr);
            }

            Log.TraceExit($"last sync : {time?.ToUniversalTime().ToString("s")}");

            return time;
        }

        /// <summary>
        /// Save the timestamp of last sync time
        /// </summary>
        /// <param name="server"></param>
        /// <param name="sync"></param>
        private void SaveLastMailboxSyncTime(string server, DateTime sync)
        {
            // Writes the value read back by GetLastMailboxSyncTime under the same per-server
            // subkey.
            RegistryHandler.SetStringValue(KEY_WCS_CONFIG + @"\" + server, KEY_MBS_LAST_SYNC, WRestJsonConvert.SerializeDateTime(sync));
        }

        /// <summary>
        /// Get the WCS repository instance
        /// </summary>
        /// <returns></returns>        
        private IWMailboxSyncBacklog GetMailboxSyncBacklog()
        {
            IWMailboxSyncBacklog result = null;

            // Each call creates and initializes its own wrapper; a failed creation, a failed
            // initialization or a wrapper that is not a repository yields null.
            IEFSWrapper wrapper = ObjectsCreator.CreateEFSWrapper();

            if (wrapper == null)
            {
                Log.Warn("Failed to create WCS repository");

                Log.TraceExit();

                return result;
            }

            if (!wrapper.Initialize())
            {
                Log.Debug("Failed to initialize WCS repository");

                Log.TraceExit();

                return result;
            }

            var repository = wrapper as IWWcsRepository;

            if (repository != null)
            {
                result = repository.GetBusinessObject(EFS_BUSINESSOBJECT.EFS_BUSINESSOBJECT_MBS) as IWMailboxSyncBacklog;
            }

            return result;
        }

        /// <summary>
        /// Get the WCS repository instance
        /// </summary>
        /// <returns></returns>        
        private IWMailboxSyncCatchUp GetMailboxSyncCatchUp()
        {
            IWMailboxSyncCatchUp result = null;

            // Same steps as GetMailboxSyncBacklog, asking the repository for the catchup object
            // instead.
            IEFSWrapper wrapper = ObjectsCreator.CreateEFSWrapper();

            if (wrapper == null)
            {
                Log.Warn("Failed to create WCS repository");

                Log.TraceExit();

                return result;
            }

            if (!wrapper.Initialize())
            {
                Log.Debug("Failed to initialize WCS repository");

                Log.TraceExit();

                return result;
            }

            var repository = wrapper as IWWcsRepository;

            if (repository != null)
            {
                result = repository.GetBusinessObject(EFS_BUSINESSOBJECT.EFS_BUSINESSOBJECT_MBSCATCHUP) as IWMailboxSyncCatchUp;
            }

            return result;
        }

        /// <summary>
        /// Try to get the distribution lists the primary user is a member of
        /// </summary>
        /// <param name="sDLists"></param>
        /// <returns></returns>
        protected bool TryGetDLists(out string sDLists)
        {
            // Starting from null means an exception in GetDLists leaves the result null and
            // reports false, which stops Invoke.
            sDLists = null;

            try
            {
                sDLists = GetDLists();
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.General, e, e.Message);
            }

            return sDLists != null;
        }

        /// <summary>
        /// Get the distribution lists the user is a member of
        /// </summary>
        /// <returns></returns>
        private string GetDLists()
        {
            string result = string.Empty;

            string lists = DistLists.ToString();

            // The primary address comes first, followed by a comma and the lists when DistLists
            // renders a non-empty string; with no lists the result is the address alone.
            if (string.IsNullOrEmpty(lists))
            {
                result = PrimaryUserAddress;
            }
            else
            {
                result = PrimaryUserAddress + "," + lists;
            }

            return result;
        }

        public void Dispose()
        {
            // Releasing the folder and clearing the singleton means the next Instance access
            // starts over, recreating the sync folder, lists and address on its first successful
            // run.
            MailboxSyncFolder?.Dispose();
            MailboxSyncFolder = null;

            _Instance = null;
        }
    }
}
