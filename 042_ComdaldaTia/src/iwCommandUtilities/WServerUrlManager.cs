using System;
using System.Runtime.InteropServices;

using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// A class encapsulating functions to extract information from Server Urls.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1B0ACA04-9705-4BA4-A344-C567797247F6")]
    [ProgId("Com.daldaTia.iwCommandUtilities.WServerUrlManager")]
    [ComVisible(true)]
    public class WServerUrlManager
    {
        /// <summary>
        /// Get the XML key for a server URL.
        /// </summary>
        /// <param name="serverName">The server URL.</param>
        /// <returns>Return the encoded server key.</returns>
        public static string GetServerXmlKey(string serverName)
        {
            // Note: this need be consistent with Settings for the key format.
            // The server key is defined by addressbase:
            // Get the relative URL like /worksite, and then EncodeName to avoid the invalid characters error while reading from the XML.
            // The key will be the encoded form of "S/WORKSITE".
            string skey = UrlUtil.GetRelativeUrl(serverName, true);
            // Null or empty relative URLs are returned unchanged rather than being prefixed, so
            // callers must handle an empty key.
            if (string.IsNullOrEmpty(skey))
            {
                return skey;
            }
            // The "S" prefix and upper-casing make the key a valid XML name start and
            // case-insensitive; for example "/worksite" becomes "S/WORKSITE", and EncodeName
            // escapes the slash as "_x002F_", giving "S_x002F_WORKSITE".
            return System.Xml.XmlConvert.EncodeName("S" + skey.ToUpper());
        }

        /// <summary>
        /// Get the combined internal id from rest address based url and its ID.
        /// </summary>
        /// <param name="restUrl">The REST URL.</param>
        /// <param name="objectID">The Object Id, usually of a folder or a document.</param>
        /// <returns>Returns the Internal Id.</returns>
        public static string GetInternalID(string restUrl, string objectID)
        {
            // If either input is null or empty the object ID is returned unchanged, possibly null.
            string result = objectID;
            if (string.IsNullOrEmpty(restUrl) || string.IsNullOrEmpty(objectID))
            {
                // return itself
                return result;
            }

            // Internal IDs are persisted.
            // the format is : <addressBaseExtension>:<docNum>
            string addressBaseExtension = UrlUtil.GetRelativeUrl(restUrl, true);
            // For example, the relative URL "/worksite" and the ID "1234" give "/worksite:1234";
            // this format is persisted, so changing it breaks IDs already stored.
            result = string.Format("{0}:{1}", addressBaseExtension, objectID);
            return result;
        }
    }
}
