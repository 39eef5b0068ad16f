/*
 * Wraps one MAPI message together with the ID of its store for the filing pipeline. The Mark
 * methods record a filing outcome by writing filing properties and then calling SaveChanges. The
 * error variants first copy the original icon and class so they are kept, then switch the message
 * to the error class. Other members add a time gate based on client submit time, recipient and
 * subject access, and reopening the message from the online store. Disposal detaches the wrapped
 * message once.
 */
using daldaTia.Utilities;
using dalveMex;
using dalveMexObjects;
using System;
using System.Collections.Generic;
using Interop.MIVONOR;
using daldaTia.iwObjects;

namespace iwWCS
{
    public class MapiMessageWrapper : BaseDisposable, IMapiMessageWrapper
    {
        /// <summary>
        /// Property tag read by SentTimeAsLocalTime through GetTimeProp.
        /// </summary>
        const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;

        private MAPIExMessage m_oMapiMessage;
        private readonly string m_sStoreId;
        private string m_sSubject;

        public MapiMessageWrapper(MAPIExMessage message, string sStoreId)
        {
            m_oMapiMessage = message;
            m_sStoreId = sStoreId;
        }

        public static IMapiMessageWrapper GetInstance(MAPIExMessage message, string sStoreId)
        {
            return new MapiMessageWrapper(message, sStoreId);
        }

        /// <summary>
        /// Returns true when the sent time cannot be read. Otherwise it returns true only if the
        /// message was sent at least OutlookSyncWaitInterval minutes ago. With an interval of 15 at
        /// 10:30, the cutoff is 10:15: a message sent at 10:10 is processed and one sent at 10:20
        /// is not.
        /// </summary>
        public bool ShouldProcessBasedOnSentTime()
        {
            DateTime? sentTime = SentTimeAsLocalTime;
            if (sentTime != null)
            {
                DateTime timeToCompare = (DateTime)sentTime;
                bool bProcess = DateTime.Compare(DateTime.Now.AddMinutes(ConfigFileReader.OutlookSyncWaitInterval * -1), timeToCompare ) >= 0;
                if (bProcess)
                {
                    Log.Debug("Email is not synched from last 15 mins, it will be processed :  " + Subject);
                }
                return bProcess;
            }
            return true;
        }

        #region EMM IMapiMessageWrapper implementation
        public MAPIExMessage MXMessage
        {
            get { return m_oMapiMessage; }
            set { m_oMapiMessage = value; }
        }

        public ItemFilingInfo GetItemFilingInfo()
        {
            return new ItemFilingInfo
            {
                m_strEntryid = m_oMapiMessage.EntryId,
                m_strStoreId = m_sStoreId,
                m_sFolderID = m_oMapiMessage.Parent.EntryId
            };
        }

        public void MarkAsError(string sError)
        {
            Log.Info(string.Format("MarkAsError: Marked as Error {0}: EntryID: {1}",
                m_oMapiMessage.Subject, m_oMapiMessage.EntryId));

            m_oMapiMessage.FilingStatusCode = -1;
            // The original icon and class are captured before they are overwritten.
            // SetMessageClass may leave the class unchanged for S/MIME or unsupported classes,
            // while the icon is still set to -1.
            m_oMapiMessage.FilingOriginalIcon = m_oMapiMessage.IconIndex;
            m_oMapiMessage.FilingOriginalClass = m_oMapiMessage.MessageClass;
            m_oMapiMessage.SetMessageClass("IPM.Note.WorkSite.Ems.Error");
            m_oMapiMessage.IconIndex = -1;
            m_oMapiMessage.FilingStatus = sError;
            m_oMapiMessage.ProcessInboxFiler = "FALSE";

            m_oMapiMessage.SaveChanges();
        }

        public void MarkAsErrorInsufficientPrivilege()
        {
            // For mail-in messages - don't mark with Error message class
            if (!m_oMapiMessage.IsTransportHeaderExist())
            {
                Log.Info(string.Format("MarkAsErrorInsufficientPrivilege: Marked as Error {0}: ",
                    m_oMapiMessage.Subject));
                m_oMapiMessage.FilingStatusCode = -1;
                m_oMapiMessage.FilingOriginalIcon = m_oMapiMessage.IconIndex;
                m_oMapiMessage.FilingOriginalClass = m_oMapiMessage.MessageClass;
                m_oMapiMessage.SetMessageClass("IPM.Note.WorkSite.Ems.Error");
                m_oMapiMessage.IconIndex = -1;
            }
            else
            {
                m_oMapiMessage.ProcessInboxFiler = "FALSE";
            }
            m_oMapiMessage.FilingStatus = "Insufficient Permission";

            m_oMapiMessage.SaveChanges();
        }

        public void MarkAsLocationNotFound()
        {
            // The status is saved together with the flag by MarkAsDoNotProcess. If that save
            // fails, the status is silently not persisted.
            m_oMapiMessage.FilingStatus = "Filing Location not found";
            MarkAsDoNotProcess();
        }

        /// <summary>
        /// This method is used to skip unnecesary processing when filer work
        /// will result in error due to some condition. The message is marked with DoNotProcess = true,
        /// as a result of which this message will not be picked up for filing ever again. 
        /// </summary>
        public void MarkAsDoNotProcess()
        {
            // No Error message class, just set this in case it is moved
            // and all properties are reset
            try
            {
                // Exceptions are swallowed, so a failed save leaves the message unmarked without
                // any indication.
                m_oMapiMessage.ProcessInboxFiler = "FALSE";
                m_oMapiMessage.SaveChanges();
            }
            catch
            {
            }
        }

        private DateTime? SentTimeAsLocalTime
        {
            get
            {
                //Message Sent Time
                DateTime? dtConvertedSendTime = null;
                try
                {
                    // The stored time is UTC and converted to local time. Null is returned when
                    // reading the property throws.
                    DateTime dtUTCSendTime = m_oMapiMessage.GetTimeProp(PR_CLIENT_SUBMIT_TIME);
                    dtConvertedSendTime = dtUTCSendTime.ToLocalTime();
                }
                catch
                {
                    // in case of emails without Client Submit Time
                }
                return dtConvertedSendTime;
            }
        }

        public IRecipients Recipients
        {
            // A new Recipients object is built on every access. The list passed to it is null when
            // the recipients cannot be read.
            get { return new Recipients(GetRecipientsAsList()); }
        }

        private List<MAPIExRecipient> GetRecipientsAsList()
        {
            List<MAPIExRecipient> list = null;
            object recipientObj = null;

            try
            {
                recipientObj = m_oMapiMessage.GetRecipients();
            }
            catch
            {
            }

            if (recipientObj != null)
            {
                var recipients = recipientObj as Array;
                list = new List<MAPIExRecipient>();

                foreach (MAPIExRecipient recipient in recipients)
                {
                    list.Add(recipient);
                }
            }
            else
            {
                Log.Debug("Could not retrieve recipients from " + Subject);
            }

            return list;
        }

        public string Subject
        {
            get
            {
                // The subject is cached after the first read that returns a non-null value. A null
                // read or a thrown read is retried on the next access. Callers always receive a
                // string, never null.
                if (m_sSubject == null)
                {
                    try
                    {
                        m_sSubject = m_oMapiMessage?.Subject;
                    }
                    catch (Exception exp)
                    {
                        WProdCloudLog.PublishException(ExceptionType.ErrorException, exp, exp.Message);
                    }
                }

                return m_sSubject ?? "";
            }
        }

        public string StoreId
        {
            get { return m_sStoreId; }
        }

        public void Upload(List<string> listSubdomains, out bool bNetWorkError)
        {
            MessageUploader.DoMessageUpload(this, listSubdomains, out bNetWorkError);
        }

        public MAPIExMessage OpenMessageUsingOnline()
        {
            MAPIExMessage mapiMessage = null;

            try
            {
                // The message is reopened by entry ID through the store of the Scheduler's inbox
                // filer folder.
                MAPIExMessage oMessageFromOnline = Scheduler.Instance?.m_MXInboxFilerFolder?.Store.SafeOpenMessageFromOnline(MXMessage.EntryId);
                mapiMessage = oMessageFromOnline;
                // The online copy replaces the wrapped message only when it opened and read all
                // properties. It is then reparented to the inbox filer folder. Otherwise the
                // online copy is detached and the current message is returned.
                if (oMessageFromOnline != null && oMessageFromOnline.HasReadAllProperties)
                {
                    Log.Debug("TryGetMessage - Got this Email from online. MsgID = " + oMessageFromOnline.MessageId);
                        oMessageFromOnline.Parent = Scheduler.Instance?.m_MXInboxFilerFolder;
                    MXMessage = mapiMessage;
                }
                else
                {
                        oMessageFromOnline?.Detach();
                    mapiMessage = MXMessage;
                    Log.Debug("TryGetMessage - failed to get this Email from online");
                }
            }
            catch (Exception exp)
            {
                // After an exception, whatever value was assigned so far is returned, which may be
                // null.
                WProdCloudLog.PublishException(ExceptionType.ErrorException, exp, "TryGetMessage");
            }

            return mapiMessage;
        }

        public virtual bool FileAsPrivate
        {
            get
            {
                // A null wrapped message gives false.
                return m_oMapiMessage?.FileAsPrivate ?? false;
            }
        }

        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {

            // The message is detached at most once, and only on the disposing path. Detach errors
            // are ignored by SafeMessageDetach.
            if (disposing && !bDisposed)
            {
                SafeMessageDetach(m_oMapiMessage);
                bDisposed = true;
            }
        }

        private void SafeMessageDetach(MAPIExMessage oMessage)
        {
            try
            {
                oMessage?.Detach();
            }
            catch
            {
            }
        }

        #endregion

        #endregion 
    }
}
