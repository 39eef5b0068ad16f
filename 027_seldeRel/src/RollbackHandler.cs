/*
 * Restores the icon state of messages after filing, either for a batch described by ItemFilingInfo
 * entries or for a single message. The status to restore comes from the caller or from the
 * message's original class, which GetOriginalFilingStatus maps to a status.
 */
using daldaTia.iwObjects;
using dalveMex;
using Interop.MIVONOR;
using System;
using System.Collections.Generic;

namespace seldeRel
{
    public static class RollbackHandler
    {
        public static void RevertMessageIcons(IMAPIExSession oMXSession, List<ItemFilingInfo> listInfo)
        {
            using (var oRetriever = MapiMessageRetriever.GetInstance(oMXSession))
            {
                foreach (var item in listInfo)
                {
                    MapiMessageWrapper mapiMessage = null;
                    try
                    {
                        // A failure while opening or reverting one message is logged and the loop
                        // moves on. The finally block detaches whatever was opened before the next
                        // item is handled.
                        mapiMessage = oRetriever.OpenMessage(item.m_strEntryid, item.m_strStoreId);
                        mapiMessage?.RevertMessageIcon(item.OriginalFilingStatus);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.HANDLED, ex, ex.Message);
                    }
                    finally
                    {
                        if (mapiMessage != null)
                            mapiMessage.SafeDetach();
                    }
                }
                return;
            }
        }

        public static void RevertMessageIcon(MAPIExMessage oMessage, string sOriginalFilingStatus)
        {
            // Any exception, including one from GetInstance, is swallowed, so a failed revert goes
            // unreported.
            try
            {
                var msg = MapiMessageWrapper.GetInstance(oMessage);
                msg?.RevertMessageIcon(sOriginalFilingStatus);
            }
            catch { }
        }

        public static void RevertMessageIcon(MAPIExMessage oMessage)
        {
            // A null original class becomes empty, which maps to the not-filed status.
            string sMessageClass = oMessage.FilingOriginalClass ?? "";
            RevertMessageIcon(oMessage, GetOriginalFilingStatus(sMessageClass));
        }

        public static string GetOriginalFilingStatus(string sMessageClass)
        {
            if (sMessageClass == "IPM.Note" || string.IsNullOrEmpty(sMessageClass))
            {
                return FilingStatus.NotFiled();
            }

            if (sMessageClass.StartsWith("IPM.Note.WorkSite.Ems.Filed") ||
                sMessageClass.StartsWith("IPM.Note.WorkSite.Ems.Sent"))
            {
                return FilingStatus.Filed();
            }

            if (sMessageClass.StartsWith("IPM.Note.WorkSite.Ems.Queued"))
            {
                return FilingStatus.Queued();
            }

            // Unlike the Filed, Sent and Queued checks, Error needs an exact match, so an Error
            // class with a suffix falls through to not filed.
            if (sMessageClass == "IPM.Note.WorkSite.Ems.Error")
            {
                return FilingStatus.Error();
            }

            return FilingStatus.NotFiled();
        }
    }
}
