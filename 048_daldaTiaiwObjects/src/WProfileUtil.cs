/*
 * Provides two stateless static lookups over profile attribute IDs. One maps an ID to the CLR type
 * its values are expected to hold, and the other finds an ID from its enum member name.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WProfileUtil
    {
        /// <summary>
        /// Falls through grouped cases: date and timestamp attributes, including the profile
        /// checked-out attribute, give DateTime; size and age attributes give int; version and
        /// number give double; flag attributes give bool. Every other ID, including any enum value
        /// not listed here, gives string.
        /// </summary>
        public static Type GetProfileAttributeDataType(WSProfileAttributeID wAttrID)
        {
            switch (wAttrID)
            {
                case WSProfileAttributeID.WSProfileAttrIDModifyDate:
                case WSProfileAttributeID.WSProfileAttrIDCreationDate:
                case WSProfileAttributeID.WSProfileAttrIDCreationLocalDate:
                case WSProfileAttributeID.WSProfileAttrIDCreationUTCDate:
                case WSProfileAttributeID.WSProfileAttrIDLastModifyDate:
                case WSProfileAttributeID.WSProfileAttrIDModifiedLocalDate:
                case WSProfileAttributeID.WSProfileAttrIDModifiedUTCDate:
                case WSProfileAttributeID.WSProfileAttrIDProfileLastModifiedDate:
                case WSProfileAttributeID.WSProfileAttrIDActivityDate:
                case WSProfileAttributeID.WSProfileAttrIDReceivedDate:
                case WSProfileAttributeID.WSProfileAttrIDProfileCheckedOut:
                case WSProfileAttributeID.WSProfileAttrIDAccessLocalDate:
                case WSProfileAttributeID.WSProfileAttrIDAccessUTCDate:
                case WSProfileAttributeID.WSProfileAttrIDVersionLocalDate:
                case WSProfileAttributeID.WSProfileAttrIDVersionUTCDate:
                case WSProfileAttributeID.WSProfileAttrIDOriginalLocalDate:
                case WSProfileAttributeID.WSProfileAttrIDOriginalModLocalDate:
                case WSProfileAttributeID.WSProfileAttrIDRetentionDate:
                    return typeof(DateTime);

                case WSProfileAttributeID.WSProfileAttrIDSize:
                case WSProfileAttributeID.WSProfileAttrIDDocumentSize:
                case WSProfileAttributeID.WSProfileAttrIDAge:
                case WSProfileAttributeID.WSProfileAttrIDAuthorAge:
                    return typeof(int);

                case WSProfileAttributeID.WSProfileAttrIDVersion:
                case WSProfileAttributeID.WSProfileAttrIDNumber:
                    return typeof(double);

                case WSProfileAttributeID.WSProfileAttrIDSelect:
                case WSProfileAttributeID.WSProfileAttrIDDeleteProfile:
                case WSProfileAttributeID.WSProfileAttrIDCheckOutIfOpen:
                case WSProfileAttributeID.WSProfileAttrIDPrivateVersion:
                case WSProfileAttributeID.WSProfileAttrIDIsDaldaTia:
                case WSProfileAttributeID.WSProfileAttrIDHasVersions:
                case WSProfileAttributeID.WSProfileAttrIDIsVersion:
                case WSProfileAttributeID.WSProfileAttrIDIsAttachment:
                case WSProfileAttributeID.WSProfileAttrIDDocWillSave:
                case WSProfileAttributeID.WSProfileAttrIDDocWillSaveAlways:
                case WSProfileAttributeID.WSProfileAttrIDDocWillSaveAs:
                case WSProfileAttributeID.WSProfileAttrIDDocWillSaveAsAlways:
                case WSProfileAttributeID.WSProfileAttrIDHasPhysicalLocation:
                case WSProfileAttributeID.WSProfileAttrIDSystemWideRestrictRead:
                case WSProfileAttributeID.WSProfileAttrIDSystemWideRestrictWrite:
                case WSProfileAttributeID.WSProfileAttrIDOutdatedVersion:
                case WSProfileAttributeID.WSProfileAttrIDHasProperties:
                case WSProfileAttributeID.WSProfileAttrIDMetadataUpdated:
                    return typeof(bool);
            }

            return typeof(string);
        }

        /// <summary>
        /// Scans every enum member on each call and returns the first whose name matches, ignoring
        /// case; for example, "wsprofileattriddatabase" returns WSProfileAttrIDDatabase. Null,
        /// empty or unmatched names return null rather than throwing.
        /// </summary>
        public static WSProfileAttributeID? GetProfileAttributeValueByName(string sAttrID)
        {
            if (string.IsNullOrEmpty(sAttrID))
            {
                return null;
            }

            foreach (WSProfileAttributeID iwAttr in Enum.GetValues(typeof(WSProfileAttributeID)))
            {
                // With ignoreCase true, string.Compare uses the current culture's casing rules.
                if (string.Compare(iwAttr.ToString(), sAttrID, true) == 0)
                {
                    return iwAttr;
                }
            }

            return null;
        }
    }
}
