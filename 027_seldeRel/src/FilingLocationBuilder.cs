/*
 * Reads and writes a message's list of filing locations, merging the older FilingLocation property
 * with the newer FilingLocations property. Both are split on semicolons and commas, trimmed, and
 * passed through TryAdd. TryAdd keeps only unique entries that end in an exclamation mark followed
 * by digits and that still fit under a 255-character limit. SetFilingLocations saves the merged
 * list into FilingLocations and empties FilingLocation. GetFilingLocations only reads, and it can
 * stop at a maximum count.
 */
using System;
using System.Linq;
using Interop.MIVONOR;

namespace seldeRel
{
    public static partial class EmailPropertiesUtils
    {
        public static class FilingLocationBuilder
        {
            private static System.Text.RegularExpressions.Regex regExIsMoniker =
                new System.Text.RegularExpressions.Regex(@"^.+!\d+$", System.Text.RegularExpressions.RegexOptions.Compiled);
            private static readonly int MAX_LENGTH = 255;

            public static void SetFilingLocations(IMAPIExMessage oMsg, string[] sNewLocations)
            {
                if (oMsg == null)
                    return;

                var listLocations = new StringBuilderList();

                if (!string.IsNullOrEmpty(oMsg.FilingLocation))
                {
                    // Old-scheme entries go in first, so when the length limit cuts the list they
                    // keep their place ahead of newer ones.
                    var locationsFromOldScheme = oMsg.FilingLocation.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    AddUniqueLocations(listLocations, locationsFromOldScheme);
                }

                if (!string.IsNullOrEmpty(oMsg.FilingLocations))
                {
                    var locationsFromNewScheme = oMsg.FilingLocations.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    AddUniqueLocations(listLocations, locationsFromNewScheme);
                }

                if (sNewLocations != null && sNewLocations.Length > 0)
                {
                    // The result of TryAdd is ignored here, so a new location too long to fit
                    // doesn't stop shorter ones after it from being tried.
                    foreach (var location in sNewLocations)
                    {
                        if (!string.IsNullOrEmpty(location))
                        {
                            TryAdd(listLocations, location);
                        }
                    }
                }

                // Because FilingLocation is cleared after the merge, the next read finds every
                // location in FilingLocations alone.
                oMsg.FilingLocations = listLocations.ToString(',');
                oMsg.FilingLocation = string.Empty;
            }

            public static string[] GetFilingLocations(IMAPIExMessage oMsg)
            {
                return GetFilingLocations(oMsg, null);
            }

            public static string[] GetFilingLocations(IMAPIExMessage oMsg, int? nMaxCount)
            {
                StringBuilderList listLocations = new StringBuilderList();

                if (oMsg != null)
                {
                    if (!string.IsNullOrEmpty(oMsg.FilingLocation))
                    {
                        var locationsFromOldScheme = oMsg.FilingLocation.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        AddUniqueLocations(listLocations, locationsFromOldScheme, nMaxCount);
                    }

                    if (!string.IsNullOrEmpty(oMsg.FilingLocations))
                    {
                        // Skips the new-scheme list when the old one already reached nMaxCount.
                        // For example, with nMaxCount 2 and two old locations, FilingLocations is
                        // never read.
                        if (!nMaxCount.HasValue || (nMaxCount.HasValue && (listLocations.Count < nMaxCount)))
                        {
                            var locationsFromNewScheme = oMsg.FilingLocations.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                            AddUniqueLocations(listLocations, locationsFromNewScheme, nMaxCount);
                        }
                    }
                }

                return listLocations.ToArray();
            }

            private static void AddUniqueLocations(StringBuilderList listLocations, string[] sArrLocations)
            {
                AddUniqueLocations(listLocations, sArrLocations, null);
            }
            private static void AddUniqueLocations(StringBuilderList listLocations, string[] sArrLocations, int? nMaxCount)
            {
                foreach (var location in sArrLocations)
                {
                    // Stops the whole batch at the first location that doesn't fit, so later and
                    // possibly shorter entries in the same array are dropped.
                    if (!TryAdd(listLocations, location.Trim())) break;
                    if (nMaxCount.HasValue && (listLocations.Count >= nMaxCount)) break;
                }
            }

            private static bool TryAdd(StringBuilderList listLocations, string sLocationMoniker)
            {
                var sLocation = sLocationMoniker?.Trim();

                // Entries that are empty, don't have the name!digits form, or are already present
                // are skipped. They still return true, so the caller keeps going.
                if (!string.IsNullOrEmpty(sLocation) && regExIsMoniker.IsMatch(sLocation) && !listLocations.Contains(sLocation))
                {
                    var nSeparator = listLocations.Length > 0 && sLocation.Length > 0 ? 1 : 0;
                    
                    // With Length 250, a 4-character location and one separator, the sum is 255,
                    // which is not below MAX_LENGTH. The location is rejected and false is
                    // returned.
                    if (listLocations.Length + sLocation.Length + nSeparator < MAX_LENGTH)
                    {
                        listLocations.Add(sLocation);
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
