/*
 * Turns server and REST addresses into keys: an XML-safe element name for a server, and a
 * "relativeUrl:objectID" string for an object.
 */
using daldaTia.Utilities;
using System;
using System.Security.Cryptography;
using System.Xml;

namespace daldaTia.iwObjects
{
    public static class WServerUrlManager
    {
        /// <summary>
        /// The "S" prefix makes the name start with a letter. `EncodeName` then escapes characters
        /// not allowed in XML names. An empty or null relative URL is returned unchanged.
        /// </summary>
        public static string GetServerXmlKey(string serverName)
        {
            string relUrl = UrlUtil.GetRelativeUrl(serverName, true);
            if (string.IsNullOrEmpty(relUrl))
                return relUrl;

            return XmlConvert.EncodeName("S" + relUrl.ToUpper());
        }

        /// <summary>
        /// For example, relative URL "a/b" with ID "42" gives "a/b:42". If either input is empty,
        /// the object ID is returned as given.
        /// </summary>
        public static string GetInternalID(string restUrl, string objectID)
        {
            string ret = objectID;
            if (string.IsNullOrEmpty(restUrl) || string.IsNullOrEmpty(objectID))
                return ret;

            string relativeUrl = UrlUtil.GetRelativeUrl(restUrl, true);

            return string.Format("{0}:{1}", relativeUrl, objectID);
        }
    }
}
