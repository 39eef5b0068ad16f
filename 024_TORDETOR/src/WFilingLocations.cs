using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    /// <summary>
    /// Pairs a stored location SID with the destination data it came from, which is needed later
    /// for tracker context.
    /// </summary>
    public class FilingLocation
    {
        public string SID { get; set; }
        public Hashtable DestinationInfo { get; set; }
    }

    public static class WFilingLocations
    {
        //  Insert an array of locations and return a list of SIDs for successful insertions.
        public static List<FilingLocation> InsertMultiple(IConnection connection, List<Hashtable> inputDestinations)
        {
            var filingLocations = new List<FilingLocation>();
            foreach (Hashtable destination in inputDestinations)
            {
                if (destination == null)
                {
                    continue;
                }

                string sMoniker = InputParser.GetValueByName(destination, "LocationId");
                string sDBName = GetDBNameFromMoniker(sMoniker);
                // Destinations with no LocationId or no "!" after a non-empty prefix are dropped
                // silently.
                if (!string.IsNullOrEmpty(sMoniker) && !string.IsNullOrEmpty(sDBName))
                {
                    string sSID = Table.FilingLocations.GetOrInsertRow(connection, sDBName, sMoniker);
                    if (!string.IsNullOrEmpty(sSID))
                    {
                        filingLocations.Add(new FilingLocation {SID = sSID, DestinationInfo = destination});
                    }
                }
            }
            return filingLocations;
        }

        //  Get the DB's name from the DB moniker.
        //  The input is expected to be in a certain format: daldaTia-ws://site/database!D123...
        private static string GetDBNameFromMoniker(string sMoniker)
        {
            // An index of 0 (a leading "!") is also rejected, since it would give an empty
            // database name.
            int nIndex = sMoniker?.IndexOf('!') ?? -1;
            if (nIndex <= 0)
            {
                return null;
            }

            return sMoniker?.Substring(0, nIndex);
        }
    }
}
