/*
 * Builds the folder path text for a filed message. It adds a configured leading double backslash
 * and, when the message has more than one filing location, a (+N) suffix that counts the extra
 * locations.
 */
using dalveMex;
using Interop.MIVONOR;
using System.Text;
using System.Text.RegularExpressions;

namespace seldeRel
{
    public static partial class EmailPropertiesUtils
    {
        public static class FolderPathFormatter
        {
            static Regex rx = new Regex(@"^.+ \(\+\d+\)$", RegexOptions.Compiled);

            public static string GetFolderPath(MAPIExMessage oMessage, string sNewFolderPath)
            {
                // The message's own FilingFolder takes priority over sNewFolderPath, but only in
                // the multi-location branch. With one location or none, the code below always uses
                // sNewFolderPath.
                string sPath = !string.IsNullOrEmpty(oMessage?.FilingFolder) ? oMessage.FilingFolder : sNewFolderPath;
                if (!string.IsNullOrEmpty(sPath))
                {
                    int nLocationCount = GetLocationCount(oMessage);
                    if (nLocationCount > 1)
                    {
                        // Strips an earlier count so the suffix isn't doubled. For example, A\B
                        // (+2) on a message with four locations becomes A\B (+3).
                        if (rx.IsMatch(sPath)) sPath = TrimExistingPath(sPath);
                        return new StringBuilder(GetFilingLocationPrefix(sPath))
                                    .Append(sPath)
                                    .Append(" (+")
                                    .Append(nLocationCount - 1)
                                    .Append(")")
                                    .ToString();
                    }
                }

                sNewFolderPath = sNewFolderPath?.TrimStart('\\') ?? "";
                return new StringBuilder(GetFilingLocationPrefix(sNewFolderPath)).Append(sNewFolderPath).ToString();
            }

            private static int GetLocationCount(IMAPIExMessage oMsg)
            {
                return oMsg?.GetFilingLocations()?.Length ?? 0;
            }

            private static string TrimExistingPath(string sPath)
            {
                return sPath.Substring(0, sPath.LastIndexOf('(')).Trim().TrimStart('\\');
            }

            private static string GetFilingLocationPrefix(string sPath)
            {
                // Adds the prefix only when the setting is on and the path doesn't already start
                // with two backslashes.
                return ConfigFileReader.UseFilingLocationPrefix && !(!string.IsNullOrEmpty(sPath) && sPath.StartsWith(@"\\")) ? @"\\" : "";
            }
        }
    }
}
