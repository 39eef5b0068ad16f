using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace daldaTia.iwObjects
{
    using daldaTia.IWInterfaces;
    using System;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using daldaTia.Utilities;

    /// <summary>
    /// Class representing a co-authored document
    /// </summary>
    public class WCoauthoredDocument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="docUrl">co-authored document URL</param>
        public WCoauthoredDocument(string docUrl)
        {
            // Co-authored documents on local machines are named docname_id.ext. This class will check
            // and validate if the file is indeed a co-authored document.
            if (!UrlUtil.IsValidURL(docUrl)) return;

            // The URL is decoded before it is parsed, so encoded characters such as %20 in the
            // description match the regexes. A trailing slash is trimmed so that Split does not
            // produce an empty final segment. When IsValidURL fails, every property stays null and
            // IsValid stays false.
            DocumentUrl = WebUtility.UrlDecode(docUrl)?.TrimEnd('/');
            this.IsValid = ParseCoauthoredUrl(DocumentUrl);
        }


        /********** PUBLIC READONLY PROPERTIES **********/
        #region PROPERTIES
        /// <summary>
        /// Document URL
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string DocumentUrl { get; private set; }

        /// <summary>
        /// Database name
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string DatabaseName { get; private set; }

        /// <summary>
        /// Document description
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string Description { get; private set; }

        /// <summary>
        /// Document number
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string DocNumber { get; private set; }

        /// <summary>
        /// Document extension
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string DocExt { get; private set; }

        /// <summary>
        /// User ID of the user who created the document
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string UserId { get; private set; }

        /// <summary>
        /// Describes if the URL passed in constructor is a valid co-authored document URL
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool IsValid { get; private set; }

        /// <summary>
        /// Only these Office Open XML extensions are recognised. They are compared in lowercase
        /// with exact equality, so each entry here must be lowercase.
        /// </summary>
        protected static string[] SupportedWordExt = { "docx", "dotx" };
        protected static string[] SupportedExcelExt = { "xlsx", "xlsm", "xlsb" };
        protected static string[] SupportedPptExt = { "pptx", "ppsx", "potx", "pptm", "potm", "ppsm" };
        #endregion PROPERTIES
        /********** PUBLIC READONLY PROPERTIES **********/


        /********** STATIC METHODS **********/
        #region STATIC METHODS
        /// <summary>
        /// Checks if a document is a co-authored document
        /// </summary>
        /// <param name="fullName">Full path of the document</param>
        public static bool IsCoauthoredDocument(string fullName)
        {
            // Null or empty input returns false before the constructor runs.
            if (string.IsNullOrEmpty(fullName)) return false;

            var coauthDoc = new WCoauthoredDocument(fullName);
            return coauthDoc.IsValid;
        }


        /// <summary>
        /// Checks if the coauthored document passed in the full URL is owned by the ownerId
        /// </summary>
        /// <param name="fullName">Full URL of the document being tested</param>
        /// <param name="ownerId">Owner's ID</param>
        public static bool IsOwnedCoauthoredDocument(string fullName, string ownerId)
        {
            if (string.IsNullOrEmpty(fullName) || string.IsNullOrEmpty(ownerId)) return false;

            var coauthDoc = new WCoauthoredDocument(fullName);
            if (!coauthDoc.IsValid) return false;

            // The user ID comparison ignores case. UserId is stored lowercased by the parse, so an
            // ownerId like "User1" still matches.
            if (string.Compare(coauthDoc.UserId, ownerId, true) != 0) return false;

            return true;
        }


        /// <summary>
        /// Parse the full URL and find if it is a co-authored document URL
        /// </summary>
        /// <param name="url">URL to be parsed</param>
        private bool ParseCoauthoredUrl(string url)
        {
            // Everything after this point works on the lowercased copy, so DatabaseName, UserId,
            // Description, DocNumber and DocExt all come out lowercase.
            string lowerInvariant = url.ToLowerInvariant();

            // only http:// or https:// values must be used
            if (!lowerInvariant.StartsWith("http:") && !lowerInvariant.StartsWith("https:")) return false;

            //portable order is 0: DocUrl, 1: DBName, 2: UserId, 3: Description_DocNumberVersionOrExtension
            var fileNameSegments = lowerInvariant.Split('/');
            var strIndex = 0;
            // Looks for the "imPortable" marker segment while ignoring case, because the segments
            // were already lowercased.
            for (; strIndex < fileNameSegments.Length && string.Compare(fileNameSegments[strIndex], "imPortable", true) != 0; strIndex++)
            { }
            if (strIndex == fileNameSegments.Length || strIndex + 4 != fileNameSegments.Length) return false;

            DatabaseName = fileNameSegments[++strIndex];
            UserId = fileNameSegments[++strIndex];

            // Matches the versioned form description_number(version).ext, such as
            // "plan_42(3).docx", which gives description plan, number 42 and extension docx. The
            // greedy first group takes up to the last "_digits(" that fits.
            Regex extensionRegex = new Regex(@"^(.+)_(\d+)\((.+)\)\.(\w+)$");
            Match m = extensionRegex.Match(fileNameSegments[++strIndex]);
            if (m.Success && m.Groups.Count == 5)
            {
                // the document is a version controlled document, visit the docnum.version
                Description = m.Groups[1].Value;
                DocNumber = m.Groups[2].Value;
                DocExt = m.Groups[4].Value;
            }
            else
            {
                // check if the string is description_number.ext
                extensionRegex = new Regex(@"^(.+)_(\d+)\.(\w+)$");
                // strIndex already points at the file name segment, so it is not advanced again
                // here. The unversioned form "plan_42.docx" gives plan, 42 and docx.
                m = extensionRegex.Match(fileNameSegments[strIndex]);
                if (!m.Success || m.Groups.Count != 4) return false;

                Description = m.Groups[1].Value;
                DocNumber = m.Groups[2].Value;
                DocExt = m.Groups[3].Value;
            }
            return true;
        }


        /// <summary>
        /// Get the corresponding WObject from the full URL of a co-authored document
        /// </summary>
        /// <param name="fullName">Full path of the co-authored locally saved document</param>
        public static IWObject GetWObjectFromPath(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;

            return new WCoauthoredDocument(fullName).GetWObject();
        }


        /// <summary>
        /// Get the corresponding WObject for the named co-authored document
        /// </summary>
        public IWObject GetWObject()
        {
            // The version is always fixed at 0 here, so "lib1" with number 42 becomes "lib1!42.0".
            // An invalid URL yields null.
            return this.IsValid ? new WObject(DatabaseName, $"{DatabaseName}!{DocNumber}.0") : null;
        }


        /// <summary>
        /// Check if this is a type of document that has to be opened on either Word, Excel or PowerPoint
        /// </summary>
        /// <param name="fullName">Location of the coauthored document</param>
        public static bool IsSupportedFormat(string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName)) return false;

            //get the extension from the full file name
            string fileExt = Path.GetExtension(fullName).TrimStart('.').ToLower();
            if (string.IsNullOrWhiteSpace(fileExt)) return false;

            string ext = string.Empty;

            try
            {
                // First throws when there is no match, and the empty catch turns that into "not
                // found", leaving ext empty. The three lists are checked in the order Word, Excel,
                // PowerPoint, but the order does not change the result.
                ext = SupportedWordExt.First(p => p.Equals(fileExt));
            }
            catch (Exception) { }

            if (!string.IsNullOrEmpty(ext)) return true;

            //if user did not provide word supported value then 
            // search in excel supported extensions
            try
            {
                ext = SupportedExcelExt.First(p => p.Equals(fileExt));
            }
            catch (Exception) { }

            if (!string.IsNullOrEmpty(ext)) return true;

            //if user did not provide word and excel supported value then 
            // search in PowerPoint supported extensions
            try
            {
                ext = SupportedPptExt.First(p => p.Equals(fileExt));
            }
            catch (Exception) { }

            if (!string.IsNullOrEmpty(ext)) return true;

            return false;
        }
        #endregion STATIC METHODS
        /********** STATIC METHODS **********/
    }
}
