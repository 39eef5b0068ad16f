/*
 * Helpers for MAPI messages, stores, sessions and filing tasks, used to open, release and tag
 * items during filing. Detach, open and property calls are wrapped so that a failure gives null,
 * false or no change instead of an exception. The printed and retry flags are string custom
 * properties in the PSETID_ArtifactStore set. They are read through SafeGetCustomProp and written
 * through SafeSetCustomProp, so each Is/Set/Clear group shares one property name and its text
 * values. A task counts as expired once its RetryCount reaches the configured FilingRetryCount.
 */
using System;
using Interop.MIVONOR;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using dalveMex;
using dalveMexObjects;

namespace seldeRel
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Release that tolerates null: a null store is skipped and any exception from Detach is
        /// discarded, so the caller never sees a failure here.
        /// </summary>
        public static void SafeDetach(this IMAPIExStore store)
        {
            try
            {
                if (store != null)
                {
                    store.Detach();
                }
            }
            catch { }
        }

        public static void SafeDetach(this MAPIExMessage oMessage)
        {
            try
            {
                if (oMessage != null)
                {
                    oMessage.Detach();
                }
            }
            catch { }
        }

        public static bool IsOriginallySMIME(this MAPIExMessage oMessage)
        {
            // This is an exact, case-sensitive comparison against one queued S/MIME class, so any
            // other value, including null, gives false.
            return oMessage.MessageClass == "IPM.Note.WorkSite.Ems.Queued.SMIME";
        }

        public static bool AnyTasksExceededRetryCount(this FilingTasks filingTasks)
        {
            // Returns true at the first task whose retry count reaches the limit. An empty task
            // list gives false.
            foreach (IFilingTask task in filingTasks.GetTasks())
            {
                if (task.IsExpired())
                    return true;
            }
            return false;
        }

        public static bool IsExpired(this IFilingTask filingTask)
        {
            // A task is expired at the limit itself: with FilingRetryCount 3, RetryCount 3 is
            // expired and RetryCount 2 is not.
            return filingTask.RetryCount >= ConfigFileReader.FilingRetryCount;
        }

        /// <summary>A task is done once filed: its status is 1 (UpdateEMFilingTaskStatus(task, 1)).</summary>
        public static bool IsDone(this IFilingTask filingTask)
        {
            return filingTask.TaskStatus == 1;
        }

        public static string GetFiledMessageClassFromVerb(this MAPIExMessage oMessage)
        {
            // Verbs 102 and 103 map to the Filed.Re class and 104 to Filed.Fw. Any other verb maps
            // to the plain Filed class.
            int nVerb = oMessage.GetVerb();
            switch (nVerb)
            {
                case 102:
                case 103:
                    return "IPM.Note.WorkSite.Ems.Filed.Re";
                case 104:
                    return "IPM.Note.WorkSite.Ems.Filed.Fw";
                default:
                    return "IPM.Note.WorkSite.Ems.Filed";
            }
        }

        public static IMAPIExFolder GetRootFolder(this IMAPIExStore store)
        {
            // Walks two levels up from the Inbox (Inbox, then its parent, then that folder's
            // parent) and returns the last one. A null at any step carries through the ?. chain,
            // so a missing store or folder gives null.
            IMAPIExFolder oRootFolder = null;

            try
            {
                var inboxFolder = store?.GetDefaultFolder(MAPIExDefaultFolders.olFolderInbox);
                var parentFolder = inboxFolder?.GetParentFolder();
                oRootFolder = parentFolder?.GetParentFolder();

                // Only the two intermediate folders are released here. The returned root folder
                // stays attached and belongs to the caller.
                inboxFolder?.Detach();
                parentFolder?.Detach();
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ERR_CATCH, e, e.Message);
            }

            return oRootFolder;
        }

        public static string[] GetFilingLocations(this IMAPIExMessage oMsg)
        {
            return EmailPropertiesUtils.FilingLocationBuilder.GetFilingLocations(oMsg);
        }

        public static string[] GetFilingLocations(this IMAPIExMessage oMsg, int nMaxCount)
        {
            return EmailPropertiesUtils.FilingLocationBuilder.GetFilingLocations(oMsg, nMaxCount);
        }

        public static void AddFilingLocations(this IMAPIExMessage oMsg, string[] sArrMonikers)
        {
            EmailPropertiesUtils.FilingLocationBuilder.SetFilingLocations(oMsg, sArrMonikers);
        }

        public static void SetFolderPath(this MAPIExMessage oMsg, string sFolderPath)
        {
            oMsg.FilingFolder = EmailPropertiesUtils.FolderPathFormatter.GetFolderPath(oMsg, sFolderPath);
        }

        public static void ClearMessagePrintedFlag(this MAPIExMessage oMessage)
        {
            if (oMessage.IsMessagePrinted())
            {
                SafeSetCustomProp(oMessage, "MessagePrintedOnSend", "0");
            }
        }

        public static void SetMessagePrintedFlag(this MAPIExMessage oMessage)
        {
            SafeSetCustomProp(oMessage, "MessagePrintedOnSend", "1");
        }

        public static bool IsMessagePrinted(this IMAPIExMessage oMessage)
        {
            string outputVal = SafeGetCustomProp(oMessage, "MessagePrintedOnSend") as string;
            // Only the exact string "1" counts as printed. A missing property, a failed read
            // (null) or "0" all give false.
            return (outputVal != null && outputVal == "1");
        }

        private static void SafeSetCustomProp(IMAPIExMessage oMessage, string sPropertyName, string sValue)
        {
            try
            {
                oMessage.SetCustomProp(sPropertyName, PropertySetId.PSETID_ArtifactStore, sValue);
            }
            catch { }
        }

        private static object SafeGetCustomProp(IMAPIExMessage oMessage, string sPropertyName)
        {
            try
            {
                object propertyOutput = null;
                // Reads the value as a MAPI string. If the call throws, null is returned, so
                // callers cannot tell a missing property from a failed read.
                oMessage.GetCustomProp(sPropertyName, PropertySetId.PSETID_ArtifactStore, MAPIExDataType.mapiString, ref propertyOutput);
                return propertyOutput;
            }
            catch { }
            return null;
        }

        public static IMAPIExStore SafeOpenStore(this IMAPIExSession oSession, string sStoreEntryId)
        {
            IMAPIExStore oStore = null;
            try
            {
                oStore = oSession.OpenStore(sStoreEntryId);
            }
            catch { }
            return oStore;
        }

        public static void ClearRetryFilingProperty(this MAPIExMessage oMessage)
        {
            string outputVal = SafeGetCustomProp(oMessage, CONSTANTS.sRetryFilingProperty) as string;
            // The retry flags use "TRUE"/"FALSE" rather than the "1"/"0" of the printed flag. Only
            // an exact "TRUE" is rewritten to "FALSE".
            if ((outputVal != null) && (outputVal == "TRUE"))
            {
                SafeSetCustomProp(oMessage, CONSTANTS.sRetryFilingProperty, "FALSE");
            }
        }

        public static void ClearRetryFilingMappedFolderProperty(this MAPIExMessage oMessage)
        {
            string outputVal = SafeGetCustomProp(oMessage, CONSTANTS.sRetryFilingMappedFolderProperty) as string;
            if ((outputVal != null) && (outputVal == "TRUE"))
            {
                SafeSetCustomProp(oMessage, CONSTANTS.sRetryFilingMappedFolderProperty, "FALSE");
            }
        }
    }
}
