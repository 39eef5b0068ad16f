/*
 * Works out the description and author values for an email being filed. The description is the
 * first non-empty value among the filing-task text, a Base64-encoded custom message property and
 * the subject, and it is then cut to CONSTANTS.MAX_SUBJECT_LENGTH. The author is the owner of the
 * message's store. If no owner is found, it falls back to the REST service login with everything
 * up to its last backslash removed.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using dalveMex;
using Interop.MIVONOR;
using System;
using System.Text;

namespace seldeRel
{
    public static class EmailProfileUtils
    {
        public static class EmailDescription
        {
            public static string GetEmailDescription(IMAPIExMessage oMessage, string sDescriptionFromFilingTask)
            {
                var sDescription = CalculateDescriptionValue(oMessage, sDescriptionFromFilingTask);
                if (!string.IsNullOrEmpty(sDescription) && (sDescription.Length > CONSTANTS.MAX_SUBJECT_LENGTH))
                {
                    // Keeps the total length at exactly MAX_SUBJECT_LENGTH. If that constant were
                    // 10, a 14-character description would become its first 7 characters plus
                    // three dots.
                    sDescription = sDescription.Substring(0, CONSTANTS.MAX_SUBJECT_LENGTH - 3) + "...";
                }
                return sDescription;
            }

            private static string CalculateDescriptionValue(IMAPIExMessage oMessage, string sDescriptionFromFilingTask)
            {
                if (!string.IsNullOrEmpty(sDescriptionFromFilingTask))
                {
                    return sDescriptionFromFilingTask;
                }

                string sEmailDescription = GetDescriptionFromMessage(oMessage);
                if (!string.IsNullOrEmpty(sEmailDescription))
                {
                    return sEmailDescription;
                }

                return oMessage?.Subject;
            }

            private static string GetDescriptionFromMessage(IMAPIExMessage oMessage)
            {
                object eval = null;
                try
                {
                    oMessage?.GetCustomProp("EmailDescription", PropertySetId.MAPI_EX_PS_MAPI, MAPIExDataType.PT_STRING8, ref eval);
                    if (eval != null)
                    {
                        // The property holds UTF-16 text encoded as Base64. A value that isn't
                        // valid Base64 throws, the exception is swallowed below, and the empty
                        // result makes the caller fall back to the subject.
                        byte[] encodedDataAsBytes = System.Convert.FromBase64String(eval.ToString());
                        return Encoding.Unicode.GetString(encodedDataAsBytes);
                    }
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        public static class EmailAuthor
        {
            public static string GetEmailAuthor(MAPIExMessage m, IWFolder destinationFolder)
            {
                var oServerCache = destinationFolder?.Server?.RestService;
                string sAuthorUserName = StoreOwnerCache.GetStoreOwner(m?.Store?.EntryId, oServerCache, m?.Session, destinationFolder?.Database);
                // This is computed even when a store owner is found. It is empty when there is no
                // REST service, and null when the service's UserID is empty.
                string userid = (oServerCache != null) ? GetUserIDFromLoginID(oServerCache.UserID) : string.Empty;
                if (string.IsNullOrEmpty(sAuthorUserName))
                    return userid;
                return sAuthorUserName;
            }

            private static string GetUserIDFromLoginID(string sLoginID)
            {
                if (string.IsNullOrEmpty(sLoginID)) return null;
                return System.Text.RegularExpressions.Regex.Replace(sLoginID, @".*\\(.*)", "$1");
            }
        }
    }
}
