/*
 * Extension helpers for the mail-filing service's MAPI message, store, folder, server and
 * filing-task types. Each helper is independent and shares no state. Some only combine property
 * checks into a yes/no answer. Others wrap a single MAPI call, log any exception, and return false
 * or null instead of throwing, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows.Forms;
using daldaTia; 
using daldaTia.IWInterfaces;
using Interop.MIVONOR;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using dalveMex;
using dalveMexObjects;
using seldeRel;

namespace iwWCS
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The class is changed only if the new value is non-empty, supported, and the message is
        /// not S/MIME. In every other case the message is left as it was without any signal, so
        /// callers cannot assume the assignment took place.
        /// </summary>
        public static void SetMessageClass(this IMAPIExMessage oMessage, string sMessageClass)
        {
            if (!string.IsNullOrEmpty(sMessageClass) &&
                EMMUtilities.IsMessageClassSupported(sMessageClass) &&
                !oMessage.IsContentTypeSMIME())
            {
                oMessage.MessageClass = sMessageClass;
            }
        }

        public static bool IsConnectedAndReachable(this IWDaldaTiaServer server)
        {
            return server.Connected && server.IsReachable;
        }

        public static bool IsExchangeStore(this MAPIExStore store)
        {
            try
            {
                // If reading the store type throws, the error is logged and the store counts as
                // non-Exchange.
                MXStoreTypes storeType = store.StoreType;
                return (storeType == MXStoreTypes.MXExchangeMailboxStore || storeType == MXStoreTypes.MXExchangeACPMailbox);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ErrorException, e, "Requesting MAPIExStore type threw exception: " + e.Message);
            }
            return false;
        }

        // return true if either all are expired or done; false otherwise
        public static bool AllTasksCompletedOrExpired(this IFilingTasks filingTasks)
        {
            // An empty task list returns true, because the loop never runs.
            foreach (IFilingTask task in filingTasks.GetTasks())
            {
                if (!task.IsExpired() && !task.IsDone())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when there are no tasks. Because the comparison is strict, a tie keeps the
        /// earlier task: request times 10, 30, 30 select the second task.
        /// </summary>
        public static IFilingTask GetLatestTaskByRequestTime(this IFilingTasks filingTasks)
        {
            IFilingTask oFilingTask = null;
            List<IFilingTask> tasks = filingTasks.GetTasks();

            if (tasks.Count > 0)
            {
                oFilingTask = tasks[0];
            }

            // The loop starts at 1 because index 0 seeded the result. With zero tasks it is
            // skipped, so the null seed is never dereferenced.
            for (int i = 1; i < tasks.Count; i ++)
            {
                IFilingTask task = tasks[i];
                if (task.RequestTime > oFilingTask.RequestTime )
                {
                    oFilingTask = task;
                }
            }

            return oFilingTask;
        }

        /// <summary>
        /// The "im.email.domain" setting is used first and "Email Domain" only when that is null or
        /// empty. A null server or configuration collection gives null instead of an exception.
        /// </summary>
        public static string SubDomain(this IWDaldaTiaServer server)
        {
            var configs = server?.SysConfigurations;
            var domain = configs?.ValueByName("im.email.domain")?.ToString();
            if (string.IsNullOrEmpty(domain))
            {
                domain = configs?.ValueByName("Email Domain")?.ToString();
            }
            return domain;
        }

        public static bool HasFilingInfo(this MAPIExMessage oMessage)
        {
            // All three conditions are required: a document ID, a folder, and at least one of the
            // plural or singular location values.
            return !string.IsNullOrEmpty(oMessage.FilingDocumentID) &&
                   !string.IsNullOrEmpty(oMessage.FilingFolder) &&
                   (!string.IsNullOrEmpty(oMessage.FilingLocations) || !string.IsNullOrEmpty(oMessage.FilingLocation));
        }

        public static string GetFolderPath(this IWFolder folder)
        {
            // Backslashes are removed from both ends only, so "\A\B\" becomes "A\B". A null path
            // stays null.
            return WObjectUtils.Folders.GetFolderPath(folder)?.Trim(@"\".ToCharArray());
        }

        public static bool ContainsFolder(this List<IWFolder> listFolders, IWFolder folder)
        {
            if (listFolders != null && folder != null)
            {
                foreach (IWFolder f in listFolders)
                {
                    // Folders match by ID ignoring case, not by reference. A null list or folder
                    // returns false.
                    if (string.Compare(f.ID, folder.ID, true) == 0)
                        return true;
                }
            }
            return false;
        }

        public static object SafeGetItemsForRetryFiling(this MAPIExFolder oFolder, int nItemsToFetch)
        {
            object oTable = null;
            try
            {
                // On failure the exception is logged and null is returned.
                oTable = oFolder.GetItemsForRetryFiling(nItemsToFetch);
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.ErrorException, exp, exp.Message);
            }
            return oTable;
        }

        public static MAPIExMessage SafeOpenMessageFromOnline(this IMAPIExStore oStore, string sEntryId)
        {
            MAPIExMessage oMessageFromOnline = null;
            try
            {
                // Returns null for a null store or when opening throws.
                oMessageFromOnline = oStore?.OpenMessageFromOnline(sEntryId);
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.ErrorException, exp, exp.Message);
            }
            return oMessageFromOnline;
        }
    }
}
