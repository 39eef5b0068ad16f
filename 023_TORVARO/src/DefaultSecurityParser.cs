/*
 * Converts default security between the word form kept on a profile and the one-letter code kept
 * in a database column. ConvertToNVarChar goes from word to letter and is used by
 * CLocation.DefaultSecurity. GetDefaultSecurityFromDbNVarChar goes back and is used by
 * LocationRow.ToProfile, and each of the four pairs round-trips.
 */
namespace TORVARO
{
    public static class DefaultSecurityParser
    {
        /// <summary>
        /// Matching is exact and case-sensitive. "Public", " public" and null match no case and
        /// return null.
        /// </summary>
        public static string ConvertToNVarChar(string sDefaultSecurityDBValue)
        {
            switch(sDefaultSecurityDBValue)
            {
                case "public":
                    return "P";
                case "private":
                    return "X";
                case "view":
                    return "V";
                case "inherit":
                    return "I";
                default:
                    return null;
            }
        }

        public static string GetDefaultSecurityFromDbNVarChar(string sValue)
        {
            // The reverse mapping is also case-sensitive: "p" returns null, not "public".
            switch(sValue)
            {
                case "P":
                    return "public";
                case "V":
                    return "view";
                case "X":
                    return "private";
                case "I":
                    return "inherit";
                default:
                    return null;
            }
        }        
    }
}
