/*
 * Converts default-security values in both directions between four lowercase words and their
 * one-letter codes. Any value outside the four pairs gives null.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace TORDETOR
{
    //----------------------------------------------------------------------------------------------
    // DefaultSecurity
    //----------------------------------------------------------------------------------------------
    public static class DefaultSecurityParser
    {
        //------------------------------------------------------------------------------------------
        public static string ConvertToNVarChar(string sDefaultSecurityDBValue)
        {
            // Matching is exact and case-sensitive, so "Public", " public" and null all fall
            // through to null.
            switch (sDefaultSecurityDBValue)
            {
                case "public":
                    return "P";
                case "private":
                    return "X";
                case "view":
                    return "V";
                case "inherit":
                    return "I";
            }

            return null;
        }

        //------------------------------------------------------------------------------------------
        public static string GetDefaultSecurityFromDbNVarChar(string sValue)
        {
            // This is the inverse of ConvertToNVarChar over the same four pairs, so a known word
            // survives a round trip, e.g. "view" to "V" and back to "view".
            switch (sValue)
            {
                case "P":
                    return "public";
                case "V":
                    return "view";
                case "X":
                    return "private";
                case "I":
                    return "inherit";
            }

            // Lowercase letters and other unknown codes give null rather than a default word.
            return null;
        }
    }
}
