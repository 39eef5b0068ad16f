/*
 * Reconciles Exchange messages that are queued for filing against filing tasks and server state.
 * Invoke logs on and walks every store, and ProcessMessages pulls a batch from each Exchange
 * store's queued search folder. For each message ProcessItem looks up its tasks in SuggestionDb,
 * leaves it alone while tasks are pending, and asks the server whether its document exists. It
 * then marks the message filed or error through MarkOrphanMessage or MarkMessageBasedOnTasks. The
 * shutdown event is checked between stores and between messages.
 */
using Interop.MIVONOR;
using daldaTia.Utilities;
using dalveMex;
using dalveMexObjects;
using seldeRel;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using System;

namespace iwWCS
{
    public class ReconciliationService
    {
        /// <summary>
        /// Used when the configured batch size is zero or negative.
        /// </summary>
        private const int DEFAULT_BATCH_SIZE = 200;

        /// <summary>
        /// Every member is static, and the protected constructor keeps callers outside derived
        /// types from creating instances.
        /// </summary>
        protected ReconciliationService()
        {
        }

        /// <summary>
        /// Returns false only when the shutdown event stops the store loop. A failed logon, a null
        /// session or a caught exception all still return true, and the caller treats true as a
        /// complete scan.
        /// </summary>
        public static bool Invoke()
        {
            bool isEntireScanDone = true;
            try
            {
                if (Scheduler.Instance.MAPILogon())
                {
                    IMAPIExSession mapiSession = Scheduler.Instance.m_MXSession;

                    if (mapiSession != null)
                    {
                        foreach (MAPIExStore store in MAPICollection<MAPIExStore>.Create(mapiSession.Stores))
                        {
                            // Dont continue the scanning if shutdown signal is raised
                            if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                            {
                                isEntireScanDone = false;
                                break;
                            }

                            // Stores that are not Exchange stores are skipped.
                            if (store.IsExchangeStore())
                            {
                                ProcessMessages(store);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.FilerService, ex, ex.Message);
            }

            return isEntireScanDone;
        }

        protected static void ProcessMessages(MAPIExStore store)
        {
            Log.Debug("Reconciliation processing store " + store.EntryId);

            IMAPIExFolder searchFoldeer = SearchFolderHandler.GetQueuedSearchFolderWithDatabaseGUID(store, SuggestionDb.DatabaseGUID);
            // A store with no queued search folder for the current database GUID is skipped.
            if (null != searchFoldeer)
            {
                Log.Debug("Reconciliation got search folder");

                // The item request is bounded by ReconciliationBatchSize, so one run reaches at
                // most one batch per store, and the rest wait for later runs.
                IMAPICollection<MAPIExMessage> orphanMessages = MAPICollection<MAPIExMessage>.Create(searchFoldeer.GetItemsFromInboxFilerSearchFolder(ReconciliationBatchSize));

                Log.Debug("Reconciliation - messages found = " + orphanMessages.Count);

                foreach (MAPIExMessage currMessage in orphanMessages)
                {
                    if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                    {
                        break;
                    }

                    ProcessItem(currMessage);
                    // Each message is detached once it has been processed, and the search folder
                    // is detached after the loop.
                    currMessage.Detach();
                }

                searchFoldeer.Detach();
            }
        }

        protected static int ReconciliationBatchSize
        {
            get
            {
                // A configured value of 50 gives 50; a value of 0 or -5 gives 200.
                return (ConfigFileReader.ReconciliationBatchSize > 0) ? ConfigFileReader.ReconciliationBatchSize : DEFAULT_BATCH_SIZE;
            }
        }

        // Marks the input message as filed or as error based on the status of the input tasks.
        protected static void MarkMessageBasedOnTasks(MAPIExMessage oMessage, IFilingTasks tasks, bool isFiled)
        {
            Log.Debug("Reconciliation - Mark Message based on tasks");

            try
            {
                // The message is marked filed with task details only when the server confirmed it,
                // the latest task is done and has a moniker, the message has a document ID and a
                // folder path can be found. Any failing condition or any exception here falls
                // through to MarkOrphanMessage.
                IFilingTask lastTask = tasks.GetLatestTaskByRequestTime();
                string sFolderPath;

                if (isFiled && (null != lastTask) && lastTask.IsDone() && !string.IsNullOrEmpty(lastTask.LocationMoniker) &&
                     !string.IsNullOrEmpty(oMessage.FilingDocumentID) && TryGetFolderPathFromTaskOrMessage(lastTask, oMessage, out sFolderPath))
                {
                    Log.Debug("Reconciliation - marking message as failed");

                    // job is done
                    MarkAsFiledHandler.MarkMessageAsFiled(oMessage,
                        oMessage.FilingDocumentID,
                        lastTask.LocationMoniker,
                        sFolderPath);
                    // Returning here skips the orphan marking below.
                    return;
                }
            }
            catch
            {
                
            }

            MarkOrphanMessage(oMessage, isFiled);
        }

        protected static bool TryGetFolderPathFromTaskOrMessage(IFilingTask task, MAPIExMessage oMessage, out string sFolderPath)
        {
            // The folder path comes from the message's FilingFolder first, then from SuggestionDb
            // by moniker, and last from the server, which also needs the task's Database. A null
            // message gives false.
            sFolderPath = null;

            if (null != oMessage)
                 if (!string.IsNullOrEmpty(oMessage?.FilingFolder))
                 {
                    sFolderPath = oMessage.FilingFolder;
                 }
                 else if (!string.IsNullOrEmpty(task?.LocationMoniker))
                 {
                    if (!TryGetFolderPathFromSuggestionDB(task.LocationMoniker, out sFolderPath))
                    {
                        if (!string.IsNullOrEmpty(task?.Database))
                        {
                            sFolderPath = GetFolderPathFromServer(task.Database, task.LocationMoniker);
                        }
                    }
                 }

            return !string.IsNullOrEmpty(sFolderPath);
        }

        protected static bool TryGetFolderPathFromSuggestionDB(string sMoniker, out string sFolderPath)
        {
            // A null or empty moniker skips the database lookup and yields false.
            sFolderPath = string.IsNullOrEmpty(sMoniker) ? null : SuggestionDb.GetFolderPath(sMoniker);

            return !string.IsNullOrEmpty(sFolderPath);
        }

        protected static string GetFolderPathFromServer(string sDatabase, string sMoniker)
        {
            string sFolderPath = null;

            IWFolder folder;
            if (!string.IsNullOrEmpty(sDatabase) && !string.IsNullOrEmpty(sMoniker) && TryGetFolderFromServer(sDatabase, sMoniker, out folder))
            {
                sFolderPath = folder.GetFolderPath();
            }

            return sFolderPath;
        }
        
        protected static bool TryGetFolderFromServer(string sDatabase, string sMoniker, out IWFolder folder)
        {
            folder = null;

            try
            {
                IWDaldaTiaServer server;
                // The server is found from the moniker, and the folder is then requested by
                // database and moniker.
                if (!string.IsNullOrEmpty(sDatabase) && !string.IsNullOrEmpty(sMoniker) && TryGetAssociatedServer(sMoniker, out server))
                {
                    // A missing agency or folder agent leaves folder null, so the method returns
                    // false.
                    folder = server.RestAgency?.FolderAgent?.GetFolder(sDatabase, sMoniker);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.FilerService, ex, ex.Message);
            }

            return null != folder;
        }

        /// <summary>
        /// The return value says whether the answer can be used; bFound says whether the document
        /// came back. A null agent, or an agent whose last return code is 504, gives false. With a
        /// 504, a missing document is therefore not taken as proof that the message was never
        /// filed. An empty ID gives false for both.
        /// </summary>
        protected static bool TryGetDocument(IWDaldaTiaServer server, string sDocId, out bool bFound)
        {
            bool bValid = false;
            bFound = false;
            if (!string.IsNullOrEmpty(sDocId))
            {
                IWRestDocumentAgent agent = server?.RestAgency?.DocumentAgent;

                IWDocument doc = agent?.GetDocument(WObject.FromID(sDocId));
                bFound = (null != doc);

                bValid = ((null != agent) && ((!(agent is IWRestAgentStatus agentStatus)) || (agentStatus.LastReturnCode != 504)));               
            }

            return bValid;
        }

        /// <summary>
        /// True means isFiled can be used. With no document ID or no matching server it returns
        /// true with isFiled false. With an unreachable server, or an invalid lookup, it returns
        /// false, and ProcessItem leaves the message unmarked.
        /// </summary>
        protected static bool TryCheckIfFiled(MAPIExMessage oMessage, out bool isFiled)
        {
            bool isValid = false;
            isFiled = false;
            string sDocId = oMessage?.FilingDocumentID;

            if (string.IsNullOrEmpty(sDocId))
            {
                // no document id in metadata - simply return that the document is not filed
                return true;
            }

            IWDaldaTiaServer server;
            if (!TryGetAssociatedServer(sDocId, out server))
            {
                // There is no server information
                return true;
            }

            if (server.IsConnectedAndReachable())
            {
                bool bIsFiled;
                isValid = TryGetDocument(server, sDocId, out bIsFiled);

                if (isValid)
                {
                    isFiled = bIsFiled;
                }
            }

            return isValid;
        }

        protected static bool TryGetAssociatedServer(string sObjectId, out IWDaldaTiaServer server)
        {
            // Server lookup is by object ID. An empty ID gives null without calling ConnectionMgr.
            server = string.IsNullOrEmpty(sObjectId) ? null : ConnectionMgr.GetServerByID(sObjectId);

            return (null != server);
        }

        protected static void ProcessItem(MAPIExMessage oMessage)
        {
            Log.Debug("Reconciliation - ProcessItem " + oMessage?.Subject);

            IFilingTasks tasks = null;
            if (null != oMessage)
            {
                // Tasks are queried only when both EntryId and SearchKey are present, with at most
                // 100 rows. Otherwise tasks stays null and the message is treated as having no
                // tasks.
                if (!(string.IsNullOrEmpty(oMessage.EntryId) || string.IsNullOrEmpty(oMessage.SearchKey)))
                {
                    tasks = SuggestionDb.SelectTasksByEntryIdOrSearchKey(oMessage.EntryId, oMessage.SearchKey, 100);
                }
                
                // While any task is pending the message is left untouched for a later run.
                if ((null != tasks) && (!tasks.AllTasksCompletedOrExpired()))
                {
                    // jobs are still in progress, do nothing.
                    return;
                }

                // Check whether the message is filed now
                bool isFiled = false;
                
                if (!TryCheckIfFiled(oMessage, out isFiled))
                {
                    // work offline or other unknown exception happened
                    return;
                }
                else if ((null == tasks) || (0 == tasks.Count))
                {
                    Log.Debug("Reconciliation - No tasks found, mark message as orphan");

                    // No tasks found. This mail message is just an orphan - just mark it
                    MarkOrphanMessage(oMessage, isFiled);
                }
                else
                {
                    Log.Debug("Reconciliation - All tasks completed or expired");

                    // all tasks are done
                    MarkMessageBasedOnTasks(oMessage, tasks, isFiled);
                }
            }
        }

        protected static void MarkOrphanMessage(MAPIExMessage oMessage, bool isFiled)
        {
            if(null != oMessage)
            {
                // A message is marked filed only with both server confirmation and filing info on
                // the message. Every other case marks it as error.
                if (isFiled && oMessage.HasFilingInfo())
                {
                    Log.Debug("Reconciliation - Message is confirmed filed - marking as filed.");

                    MarkAsFiledHandler.MarkMessageAsFiled(oMessage);
                }
                else
                {
                    Log.Debug("Reconciliation - Message could not be confirmed filed - marking as error");

                    MarkAsErrorHandler.MarkMessageAsError(oMessage);
                }
            }
        }

        public static bool IsServiceEnabled()
        {
            // Both flags must be set. This check is also used by IsWCSEnabled and by
            // ReconciliationAgent.Start.
            return ConfigFileReader.EnableReconciliation && ConfigFileReader.UseClientSideFiling;
        }
    }   // ReconciliationService
}
