/*
 * Builds, from database rows that describe filing locations, an array of hashtables with one entry
 * per distinct Moniker. Each entry holds string fields picked by FieldList and an IWProfile under
 * "Profile", the shape CLocation reads. Setting RecipientSortOrder before calling ToHashTableArray
 * sorts the result with MyComparer, using the positions of the listed recipients.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TORVARO.Common;

namespace TORVARO
{
    public class LocationResultSet
    {
        /// <summary>
        /// Held by reference and read only when ToHashTableArray runs.
        /// </summary>
        private readonly DataRowCollection m_rows;

        /// <summary>
        /// Map each key in the Hashtable to the corresponding field value in DataRow
        /// </summary>
        public Dictionary<string, string> FieldList { get; } = new Dictionary<string, string>()
        {
            { "FolderName", "FolderName" },
            { "Client", "Client" },
            { "Matter", "Matter" },
            { "Database", "DBName" },
            { "Moniker", "Moniker" },
            { "FolderPath", "FolderPath" },
            { "ClientDescription", "ClientDescription" },
            { "MatterDescription", "MatterDescription" },
            { "WorkspaceID", "WorkspaceID" },
            { "WorkspaceName", "WSName" }
        };

        public LocationResultSet(DataRowCollection rows)
        {
            m_rows = rows;
        }

        /// <summary>
        /// Recipients may be separated by '|', ';', ',' or spaces. Empty or null means the result
        /// keeps row order.
        /// </summary>
        public string RecipientSortOrder
        {
            get; set;
        }

        public Hashtable[] ToHashTableArray()
        {            
            var hts = new List<Hashtable>();            
            // The first row for each moniker wins and later rows with the same moniker are
            // dropped, so row order decides which one stays. A DBNull moniker reads as "", so all
            // such rows count as one.
            var dupChecker = new List<string>();

            foreach(DataRow row in m_rows)
            {
                var moniker = row["Moniker"]?.ToString();
                if(!dupChecker.Contains(moniker))
                {
                    var ht = LocationRow.ToHashtable(row, FieldList);
                    // If FieldList ever gained a "Profile" key, this Add would throw for a
                    // duplicate key.
                    ht.Add("Profile", LocationRow.ToProfile(row));
                    hts.Add(ht);
                    dupChecker.Add(moniker);
                }
            }

            if(!string.IsNullOrEmpty(RecipientSortOrder))
            {
                // Sorts the list in place before it is copied to the array.
                SortArrayByRecipients(hts);
            }            
            return hts.ToArray();
        }

        private void SortArrayByRecipients(List<Hashtable> hts)
        {
            // With fewer than two entries there is nothing to order.
            if (!string.IsNullOrEmpty(RecipientSortOrder) && hts.Count > 1)
            {
                var recipients = RecipientSortOrder.Split(new char[] { '|', ';', ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, int> indexing = recipients.ToDictionaryOfIndexes();
                // List.Sort is not stable, so entries the comparer ranks equal may swap their
                // relative order.
                hts.Sort(new MyComparer("Actor", "FiledTime", indexing));
            }
        }


    }
}
