/*
 * Turns folder email addresses into a database name and a positive folder number, and builds the
 * identifier "database!number" from them. TryParse checks the whole shape with the regex first. It
 * then takes the database from between the first '.' and the first '@', and the number from
 * between the character after the first '{' and the first '}'.
 */
using System;
using System.Text.RegularExpressions;

namespace iwWCS
{
    public class FolderAddress
    {
        /// <summary>
        /// Matches an optional '&lt;', then '{', F or f, digits, '}', '.', word characters, '@' and
        /// at least one more character, then an optional '&gt;'.
        /// </summary>
        static Regex oRegEx = new Regex(@"^(<|)\{[fF]\d+\}\.\w+@.+(>|)$", RegexOptions.Compiled); //There is no backreferencing here
        public FolderAddress(string sDatabase, Int32 nFolderID)
        {
            Database = sDatabase;
            FolderSID = nFolderID;
        }
        public string Database { get; private set; }
        public Int32 FolderSID { get; private set; }
        public virtual string FolderID
        {
            get
            {
                // Example: database SALES with folder number 12 gives SALES!12.
                return (Database + '!' + FolderSID.ToString());
            }
        }
        public static bool TryParse(string sFolderEmailAddress, out FolderAddress oFolderAddress)
        {
            oFolderAddress = null;
            string sDatabase;
            Int32 nFolderSID;
            if (!string.IsNullOrEmpty(sFolderEmailAddress)
              && oRegEx.IsMatch(sFolderEmailAddress)
              && TryGetDatabaseFromFolderAddress(sFolderEmailAddress, out sDatabase)
              && TryGetFolderSIDFromFolderAddress(sFolderEmailAddress, out nFolderSID)
            )
                oFolderAddress = new FolderAddress(sDatabase, nFolderSID);
            return null != oFolderAddress;
        }
        
        static bool TryGetDatabaseFromFolderAddress(string sFolderEmailAddress, out string sDatabase)
        {
            sDatabase = null;
            try
            {
                // For "<{F12}.SALES@host>" the first '.' is at index 6 and '@' at 12, which gives
                // SALES.
                Int32 nDatabaseStart = sFolderEmailAddress.IndexOf('.') + 1; //Start after email prefix
                Int32 nDatabaseEnd = sFolderEmailAddress.IndexOf('@'); //go to the email domain
                sDatabase = sFolderEmailAddress.Substring(nDatabaseStart, nDatabaseEnd - nDatabaseStart);
            }
            catch { }
            return !string.IsNullOrEmpty(sDatabase);
        }

        static bool TryGetFolderSIDFromFolderAddress(string sFolderEmailAddress, out Int32 nFolderSID)
        {
            nFolderSID = 0;
            try
            {
                // Adds 2 to skip both '{' and the F after it; for "{F12}" this leaves "12".
                Int32 nFolderStart = sFolderEmailAddress.IndexOf('{') + 2;
                Int32 nFolderEnd = sFolderEmailAddress.IndexOf('}');
                string sFolderSID = sFolderEmailAddress.Substring(
                   nFolderStart, nFolderEnd - nFolderStart);
                nFolderSID = Int32.Parse(sFolderSID);
            }
            catch { }
            // Zero, parse failures and digit runs too long for Int32 all throw or stay 0, so each
            // of them counts as failure.
            return nFolderSID > 0;
        }
    }
}
