/*
 * Files one sent message into the DMS by running a background filing job for it, starting from
 * DoMessageUpload. The entry point first obtains the message and its recipients, turns the
 * recipients into folder addresses, resolves those addresses into filing locations and checks that
 * the server can be reached, and stops early when any of these steps fails. ProcessMessage then
 * either hands folders with enough rights to DoFiling or marks the message according to the last
 * HTTP status. Network failures are only reported through the out flag. After filing,
 * DoFilingPostProcess logs success or passes the error text to ProcessFailedMessage, which marks
 * the message and records it with Scheduler.Instance, whose retry count decides whether later
 * passes take it again. All methods are static and share no state of their own.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using Interop.MIVONOR;
using dalveMex;
using seldeRel;
using System.Collections;

namespace iwWCS
{
	/// <summary>
    /// This class is responsible for matching outgoing messages with filing locations and filing them into the DMS,
    /// preferably in the background.
	/// </summary>
	public class MessageUploader
	{
		/// <summary>
		/// Protected constructor - All functionality is in static methods
		/// </summary>
		protected MessageUploader()
		{
		}

		#region Background Filing
		
		/// <summary>
		/// Returns without marking when the message or its recipients cannot be obtained or the
		/// server is unreachable, and marks DoNotProcess when no filing location matches.
		/// bNetWorkError ends true only when ProcessMessage found no folders and the last status
		/// was a network error. Any exception is published to the cloud log.
		/// </summary>
		public static void DoMessageUpload(IMapiMessageWrapper msgWrapper, List<string> listSubdomain, out bool bNetWorkError)
		{
            // Assigned before the try block because an out parameter must be set on every path,
            // including the early returns and the catch.
            bNetWorkError = false;

            try
            {
                MAPIExMessage MXMessage;
                System.Collections.Generic.HashSet<string> folderAddressList;

                if (TryGetMessageAndAddresses(msgWrapper, listSubdomain, out MXMessage, out folderAddressList) == false)
                {
                    return;
                }

                Log.Debug($"Processing {MXMessage.Subject}, EntryId: [{MXMessage.EntryId}]");

                if (InboxFilerLocations.TryGetFilingLocations(MXMessage, folderAddressList, out InboxFilerLocations locations) == false)
                {
                    msgWrapper.MarkAsDoNotProcess();
                    return;
                }
                // This check runs after location lookup, so an unreachable server leaves the
                // message unmarked.
                if (locations.IsServerConnectedAndReachable() == false)
                {
                    return;
                }

                ProcessMessage(msgWrapper, locations, out bNetWorkError);
            }
            catch (Exception genEx)
            {
                WProdCloudLog.PublishException(ExceptionType.daldaTiaLogonError, genEx, genEx.Message);
            }
		}


        /// <summary>
        /// The &amp;&amp; short-circuits, so recipients are read, and possibly marked DoNotProcess,
        /// only after TryGetMessage succeeds. MXMessage keeps whatever TryGetMessage assigned even
        /// when false is returned.
        /// </summary>
        protected static bool TryGetMessageAndAddresses(IMapiMessageWrapper msgWrapper, List<string> listSubdomain, out MAPIExMessage MXMessage, out System.Collections.Generic.HashSet<string> folderAddressList)
        {
            if (TryGetMessage(msgWrapper, out MXMessage) && TryGetRecipients(msgWrapper, out IRecipients oRecipients))
            {
                folderAddressList = oRecipients.FindFolderAddresses(listSubdomain);
                return true;
            }

            folderAddressList = null;
            return false;
        }

        /// <summary>
        /// At least one folder with write or full rights starts filing; otherwise the message is
        /// marked as lacking privilege. With no folders, the last status code chooses between
        /// location-not-found, a generic error mark and the network flag. A null wrapper leaves
        /// everything untouched and the flag false.
        /// </summary>
        protected static void ProcessMessage(IMapiMessageWrapper msgWrapper, InboxFilerLocations locations, out bool bNetWorkError)
        {
            bNetWorkError = false;

            if (msgWrapper != null)
            {
                List<IWFolder> folders = locations.GetFolderObjects();
                if ((folders != null) && (folders.Count > 0))
                {
                    if (HasSufficientPermission(folders))
                    {
                        DoFiling(folders, msgWrapper);
                    }
                    else
                    {
                        msgWrapper.MarkAsErrorInsufficientPrivilege();
                    }
                }
                else if (!HttpStatusCodes.IsNetworkError(locations.LastStatusCode))
                {
                    switch (locations.LastStatusCode)
                    {
                        // 403 and 404 both map to location-not-found, so a folder the user may not
                        // see is handled like one that does not exist.
                        case 403: // Access Denied
                        case 404: // Not found
                            msgWrapper.MarkAsLocationNotFound();
                            break;
                        default:
                            // For example, status 500 gives "InternalServerError 500", and a code
                            // missing from the enum, such as 599, gives "Unknown Error 599".
                            string sMarkAs = GetErrorDescriptionFromStatusCode(locations.LastStatusCode) + " " + locations.LastStatusCode.ToString();
                            msgWrapper.MarkAsError(sMarkAs);
                            break;
                    }
                }
                else
                {
                    bNetWorkError = true;
                }
            }
        }

        /// <summary>
        /// Returns the name of the matching System.Net.HttpStatusCode member. 200 and any code the
        /// enum does not define (for example 0) give "Unknown Error", so a success code is never
        /// shown as the reason for a failure.
        /// </summary>
        protected static string GetErrorDescriptionFromStatusCode(int nStatusCode)
        {
            if ((200 == nStatusCode) ||
                (!Enum.IsDefined(typeof(System.Net.HttpStatusCode), nStatusCode)))
            {
                return "Unknown Error";
            }
            return ((System.Net.HttpStatusCode)nStatusCode).ToString();
        }

        /// <summary>
        /// Private filing is chosen either by the wrapper flag or by a luggage tag parsed from the
        /// subject whose FileAsPrivate equals 1. A null wrapper, or any exception while reading
        /// these, yields false, so errors fall back to non-private filing.
        /// </summary>
        protected static bool ShouldFileAsPrivate(IMapiMessageWrapper msgWrapper)
        {
            try
            {
                return ((null != msgWrapper) &&
                        (
                            msgWrapper.FileAsPrivate ||
                            (LuggageTag.TryParse(msgWrapper.Subject, out LuggageTag privateLugTag) && privateLugTag.FileAsPrivate == 1)
                        )
                    );
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a one-item BackgroundFilingThread job for this message, runs it synchronously
        /// through DoWork_WCS, then checks the request it left behind. An empty list does nothing.
        /// Exceptions are published, not rethrown, so the caller's network flag stays false.
        /// </summary>
        protected static void DoFiling(List<IWFolder> listFolders, IMapiMessageWrapper msgWrapper)
        {
            if (listFolders.Count > 0)
            {
                try
                {
                    BackgroundFilingThread bgThread = BackgroundFilingThread.CreateInstance();
                    var MXMessage = msgWrapper.MXMessage;
                    // The thread takes an ArrayList of filing-info entries; only this message's
                    // entry is added.
                    ArrayList itemFilingInfo = new ArrayList();
                    itemFilingInfo.Add(msgWrapper.GetItemFilingInfo());

                    bgThread.m_entryids = itemFilingInfo;
                    bgThread.m_storeid = msgWrapper.StoreId;
                    bgThread.m_parentFolderid = MXMessage.Parent.EntryId;
                    bgThread.m_bWCS = true;
                    bgThread.PrintBeforeFile = MXMessage.IsMessagePrinted();
                    bgThread.AddLocations(listFolders);
                    // The REST client comes from the first folder's server, so every folder in the
                    // list is filed through that one client; a null folder or server leaves it
                    // null.
                    bgThread.m_oClient = listFolders[0]?.Server?.RestService;
                    bgThread.SentItem = true;
                    bgThread.FileAsPrivate = ShouldFileAsPrivate(msgWrapper);
                    // The request is kept on the thread so its FilingResult can be read after
                    // DoWork_WCS returns.
                    bgThread.WCSFilingRequest = new WCSFilingRequest(MXMessage);
                    bgThread.DoWork_WCS();
                
                    // The subject is read only after DoWork_WCS has run, and DoFilingPostProcess
                    // treats the value "NoLugTagError" as a DoNotProcess case rather than an
                    // error.
                    DoFilingPostProcess(bgThread.WCSFilingRequest, bgThread.ErrorMessage, msgWrapper, MXMessage.Subject);
                }
                catch (Exception genEx)
                {
                    WProdCloudLog.PublishException(ExceptionType.daldaTiaLogonError, genEx, genEx.Message);
                }
            }
        }

        /// <summary>
        /// One writable folder is enough: returns true at the first folder with write or
        /// full-access rights, and false for an empty list or when every folder has lesser rights.
        /// </summary>
        protected static bool HasSufficientPermission(List<IWFolder> listFolders)
        {
            foreach (var folder in listFolders)
            {
                if (folder.EffectiveRights == WSAccessRights.wsaWrite ||
                    folder.EffectiveRights == WSAccessRights.wsaFullAccess)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false at once when the wrapper has no message. Otherwise each check runs even
        /// after an earlier one failed: a message the scheduler refuses is still examined for a
        /// missing MessageId.
        /// </summary>
        protected static bool TryGetMessage(IMapiMessageWrapper oMessageWrapper, out MAPIExMessage MXMessage)
        {
            bool isTryGetMessageSucceed = true;

            MXMessage = oMessageWrapper.MXMessage;
            if (MXMessage == null)
            {
                Log.Warn("ImportEmails: MXMessage is null");
                return false;
            }

            // CanIProcessEmail also increments the retry count of a known failure, so each pass
            // through here counts as an attempt.
            if (!Scheduler.Instance.CanIProcessEmail(MXMessage.EntryId))
            {
                Log.Debug("Skipping " + MXMessage.Subject);
                isTryGetMessageSucceed = false;
            }

            if (string.IsNullOrEmpty(MXMessage.MessageId))
            {
                Log.Debug("TryGetMessage - CreatorSID or MsgID is NULL or empty, subject = " + MXMessage.Subject);
                // A message without MessageId is reopened online only when its sent time allows;
                // on success the online copy replaces MXMessage, and on failure the original stays
                // assigned but false is returned.
                if (!oMessageWrapper.ShouldProcessBasedOnSentTime())
                {
                    isTryGetMessageSucceed = false;
                }
                else
                {
                    MAPIExMessage oMsg = oMessageWrapper.OpenMessageUsingOnline();
                    if (null != oMsg)
                    {
                        MXMessage = oMsg;
                    }
                    else
                    {
                        isTryGetMessageSucceed = false;
                    }
                }
            }

            return isTryGetMessageSucceed;
        }

        /// <summary>
        /// Marks DoNotProcess for a message with no recipients or more than
        /// ConfigFileReader.SyncRecipientsLimit of them; a count equal to the limit is accepted.
        /// </summary>
        protected static bool TryGetRecipients(IMapiMessageWrapper oMsgWrapper, out IRecipients oRecipients)
        {
            oRecipients = oMsgWrapper.Recipients;
            if (oRecipients.IsEmpty())
            {
                Log.Debug("Email doesn't have recipients");
                oMsgWrapper.MarkAsDoNotProcess();
                return false;
            }

            if (oRecipients.Count > ConfigFileReader.SyncRecipientsLimit)
            {
                oMsgWrapper.MarkAsDoNotProcess();
                Log.Info("ImportEmails: Exceeded recipients count, Inbox Filer will not process [" + oMsgWrapper.Subject + "]");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Success needs a request with a result, IsFiled true and a non-null FiledInfo. Only then
        /// is the document ID logged with the owner of Scheduler.Instance.m_MXDefaultStore, which
        /// must be set at that point. Every other case falls through to the failure handling below.
        /// </summary>
        protected static void DoFilingPostProcess(WCSFilingRequest oFilingRequest, string sFilingError, IMapiMessageWrapper oMsgWrapper, string sReturnedSubject)
        {
            // Verify the document was filed
            if ((null != oFilingRequest) &&
                (null != oFilingRequest.FilingResult) &&
                 oFilingRequest.FilingResult.IsFiled == true)
            {
                ItemFiledInfo itemInfo = oFilingRequest.FilingResult.FiledInfo;
                if (null != itemInfo)
                {
                    Log.Info("Filing Successful: " + oMsgWrapper.Subject + "DocID: " + itemInfo.m_docid + "Author: " + Scheduler.Instance.m_MXDefaultStore.OwnerSmtpAddress);
                    return;
                }
            }

            if (sReturnedSubject == "NoLugTagError")
            {
                if (oMsgWrapper != null)
                {
                    Log.Debug("No luggage tag or folder email address on [" + oMsgWrapper.Subject + "]");
                    oMsgWrapper.MarkAsDoNotProcess();
                }
            }
            else
            {
                // A missing request or result supplies return code 0 to the network-error test.
                ProcessFailedMessage(sFilingError, oMsgWrapper, oFilingRequest?.FilingResult?.LastReturnCode ?? 0);
            }
        }

        /// <summary>
        /// Marking is skipped for "MAPILogonError" and "WCSPlugin-CancelledByUser" (case ignored)
        /// and for network return codes, so those failures leave the message unmarked.
        /// </summary>
        protected static bool ShouldMarkAsError(string sErrorMessage, int nLastReturnCode)
        {
            return string.Compare(sErrorMessage, "MAPILogonError", StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(sErrorMessage, "WCSPlugin-CancelledByUser", StringComparison.OrdinalIgnoreCase) != 0
                && !HttpStatusCodes.IsNetworkError(nLastReturnCode);
        }

        /// <summary>
        /// The text "No record found" marks location-not-found, and any other non-empty text marks
        /// a generic error, both subject to ShouldMarkAsError. The log entry and AddErrorInfo
        /// happen even when nothing is marked, so CanIProcessEmail's retry limit still applies.
        /// </summary>
        protected static void ProcessFailedMessage(string sErrorMessage, IMapiMessageWrapper oMsgWrapper, int nLastReturnCode)
        {
            string sMarkAsErrorMessage = GetBackgroundFilingError(sErrorMessage);
            if (!string.IsNullOrEmpty(sMarkAsErrorMessage))
            {
                if (ShouldMarkAsError(sErrorMessage, nLastReturnCode))
                {
                    if (sMarkAsErrorMessage == "No record found")
                    {
                        oMsgWrapper.MarkAsLocationNotFound();
                    }
                    else
                    {
                        oMsgWrapper.MarkAsError(sMarkAsErrorMessage);
                    }
                }
            }

            Log.Error("Failed to File: " + oMsgWrapper.Subject + "Error: " + sErrorMessage);
            Scheduler.Instance.AddErrorInfo(oMsgWrapper.MXMessage.EntryId, sMarkAsErrorMessage);
        }

        /// <summary>
        /// Expects JSON such as {"error":{"code_message":"..."}} and returns the code_message
        /// value. Empty text, non-JSON text or a missing property (the lookup throws and is
        /// published) all leave "Unknown Error". The Length check needs a non-null string.
        /// </summary>
        protected static string GetBackgroundFilingError(string sErrorMessage)
        {
            string sMarkingErrorMsg = "Unknown Error";

            if (sErrorMessage.Length > 0)
            {
                Log.Info("Import failed " + sErrorMessage);
                try
                {
                    JObject j = JObject.Parse(sErrorMessage);
                    sMarkingErrorMsg = j["error"]["code_message"].ToString();
                }
                catch (Exception exParse)
                {
                    WProdCloudLog.PublishException(ExceptionType.daldaTiaLogonError, exParse, exParse.Message);
                }
            }

            return sMarkingErrorMsg;
        }

		#endregion
	}
}
