/*
 * Turns database rows describing locations into Hashtables and profile objects. LocationResultSet
 * walks its DataRowCollection, keeps the first row for each Moniker, builds a Hashtable through
 * LocationRow.ToHashtable using FieldList, attaches an IWProfile from LocationRow.ToProfile under
 * the Profile key and, when RecipientSortOrder is set, sorts the list with LocationResultComparer.
 * The comparer orders rows by the rank its dictionary gives the Actor value and then by FiledTime,
 * latest first. LocationRow holds the fixed maps that decide which row columns feed which profile
 * attributes and how each value is typed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace TORDETOR
{
    /// <summary>
    /// Orders Hashtables by the rank of the lower-cased value under the user key, then by the value
    /// under the date key in descending order; null Hashtables sort after all others.
    /// </summary>
    public class LocationResultComparer : IComparer<Hashtable>
    {
        private readonly string user;
        private readonly string date;
        /// <summary>
        /// Rank per lower-cased user value; a lower rank sorts earlier.
        /// </summary>
        private readonly Dictionary<string, int> dict;

        public LocationResultComparer(string user_, string date_, Dictionary<string, int> dict_)
        {
            this.user = user_;
            this.date = date_;
            this.dict = dict_;
        }

        public int Compare(Hashtable x, Hashtable y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return 1;
            if (y == null) return -1;
            // A missing or null user value becomes the empty string, which is then looked up in
            // dict like any other key.
            string user1 = x[user]?.ToString().ToLowerInvariant() ?? string.Empty;
            string user2 = y[user]?.ToString().ToLowerInvariant() ?? string.Empty;

            // With ranks a=0 and b=1, comparing a row for b with a row for a returns 1, placing
            // the a row first.
            if (dict[user1] > dict[user2]) return 1;
            if (dict[user1] < dict[user2]) return -1;

            try
            {
                // The arguments are swapped so later dates come first: if x was filed later than y
                // the result is -1. A missing date converts to DateTime.MinValue and so sorts
                // after dated rows.
                DateTime x_filed = Convert.ToDateTime(x[date]?.ToString());
                return DateTime.Compare(Convert.ToDateTime(y[date]?.ToString()), x_filed);
            }
            catch
            { }

            // Reached when either date text cannot be converted; the rows are then treated as
            // equal.
            return 0;
        }
    }


    /// <summary>
    /// This class stands for the result set from the speciifed DB connection after executing 
    /// the sql statement.  
    /// </summary>
    public class LocationResultSet
    {
        /// <summary>
        /// Source rows, read again on every ToHashTableArray call.
        /// </summary>
        private readonly DataRowCollection m_rows;

        /// <summary>
        /// Keys are the names returned to callers and values are the row columns read, so Database
        /// comes from column DBName and WorkspaceName from WSName.
        /// </summary>
        public Dictionary<string, string> FieldList { get; } = new Dictionary<string, string>
        {
            {"FolderName", "FolderName"},
            {"Client", "Client"},
            {"Matter", "Matter"},
            {"Database", "DBName"},
            {"Moniker", "Moniker"},
            {"FolderPath", "FolderPath"},
            {"ClientDescription", "ClientDescription"},
            {"MatterDescription", "MatterDescription"},
            {"WorkspaceID", "WorkspaceID"},
            {"WorkspaceName", "WSName"}
        };

        public LocationResultSet(DataRowCollection rows)
        {
            m_rows = rows;
        }

        /// <summary>
        /// Delimited recipient list; when null or empty, ToHashTableArray keeps database row order.
        /// </summary>
        public string RecipientSortOrder { get; set; }


        // convert from Data Row Collection to list of Hashtable:
        // in this process, we elimate the duplicated rows and sort them based on recipient and filed date
        public Hashtable[] ToHashTableArray()
        {
            var toReturn = new List<Hashtable>();
            // Duplicates are detected by Moniker alone and the first row wins; a null Moniker
            // counts as one key like any other.
            var uniqueMonikers = new List<string>();
            foreach (DataRow row in m_rows)
            {
                string moniker = row["Moniker"]?.ToString();
                if (!uniqueMonikers.Contains(moniker))
                {
                    var htRows = LocationRow.ToHashtable(row, this.FieldList);
                    // Added after the mapped fields; Hashtable.Add would throw if FieldList ever
                    // gained a Profile key.
                    htRows.Add("Profile", LocationRow.ToProfile(row));

                    toReturn.Add(htRows);
                    uniqueMonikers.Add(moniker);
                }
            }

            // Sorting follows de-duplication, so which duplicate survives depends on row order,
            // not on the sort.
            if (!string.IsNullOrEmpty(RecipientSortOrder))
            {
                SortArrayByRecipients(toReturn);
            }

            return toReturn.ToArray();
        }

        private void SortArrayByRecipients(List<Hashtable> hts)
        {
            // Fewer than two rows need no sort.
            if (!string.IsNullOrEmpty(RecipientSortOrder) && hts.Count > 1)
            {
                // Splits on pipe, semicolon, comma or space and drops empty parts: "a; b" gives
                // the items "a" and "b", which ToDictionaryOfIndexes turns into the rank
                // dictionary.
                var dict = RecipientSortOrder.Split(new char[] { '|', ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToDictionaryOfIndexes();
                // List.Sort is not stable, so rows the comparer finds equal may change relative
                // order.
                hts.Sort(new LocationResultComparer("Actor", "FiledTime", dict));
            }

        }

    }

    /// <summary>
    /// Static helpers that copy DataRow columns into a Hashtable or an IWProfile according to fixed
    /// column maps.
    /// </summary>
    public static class LocationRow
    {
        /// <summary>
        /// Returns null when the row or the map is null; each mapped column is read through the row
        /// indexer, which throws for a column the row lacks.
        /// </summary>
        public static Hashtable ToHashtable(DataRow row, Dictionary<string, string> FieldMap)
        {
            Hashtable ht = null;

            if (row != null && FieldMap != null)
            {
                ht = new Hashtable();
                foreach (KeyValuePair<string, string> kvp in FieldMap)
                {
                    if (kvp.Key == "ClientDescription" || kvp.Key == "MatterDescription" ||
                        kvp.Key == "Owner" || kvp.Key == "OwnerDescription") //Only replace "null" as "" for these cases
                    {
                        // A DBNull column already reads as empty through ToString, so this extra
                        // step only changes the literal text "null".
                        ht.Add(kvp.Key, EmptyStringIfNull(GetValueByName(row, kvp.Value)));
                    }
                    else
                    {
                        ht.Add(kvp.Key, GetValueByName(row, kvp.Value));
                    }
                }
            }
            WriteToLog(ht);
            return ht;
        }

        /// <summary>
        /// Always returns a profile; a null row yields one with no attributes set. Blank columns
        /// are skipped, and long and date columns that fail to parse are left unset rather than
        /// raising.
        /// </summary>
        public static IWProfile ToProfile(DataRow row)
        {
            IWProfile wp = new WProfile();

            if (row != null)
            {
                foreach (var fieldPair in ProfileFieldMap)
                {
                    string fieldValue = row[fieldPair.Value]?.ToString();
                    if (!string.IsNullOrEmpty(fieldValue))
                    {
                        wp.SetAttributeByID(fieldPair.Key, fieldValue);
                    }
                }

                foreach (var fieldPair in LongFieldMap)
                {
                    string fieldValue = row[fieldPair.Value]?.ToString();
                    if (!string.IsNullOrEmpty(fieldValue) && long.TryParse(fieldValue, out long lValue))
                    {
                        wp.SetAttributeByID(fieldPair.Key, lValue);
                    }
                }

                foreach (var fieldPair in DateFieldMap)
                {
                    string fieldValue = row[fieldPair.Value]?.ToString();
                    if (!string.IsNullOrEmpty(fieldValue) && DateTime.TryParse(fieldValue, out var dtValue))
                    {
                        wp.SetAttributeByID(fieldPair.Key, dtValue);
                    }
                }

                foreach (var fieldPair in BoolFieldMap)
                {
                    string fieldValue = row[fieldPair.Value]?.ToString();
                    if (!string.IsNullOrEmpty(fieldValue))
                    {
                        // Only the exact text "1" sets true; "0", "True" or any other non-empty
                        // text sets false.
                        wp.SetAttributeByID(fieldPair.Key, fieldValue == "1");
                    }
                }

                string security = DefaultSecurityParser.GetDefaultSecurityFromDbNVarChar(row["DefaultSecurity"]?.ToString());
                if (security != null)
                {
                    wp.SetAttributeByID(WSProfileAttributeID.WSATTRID_DEFAULT_SECURITY, security);
                }
                // Unlike the map loops above, these set the attribute even when the column text is
                // empty, since SetProfileProperty skips only null.
                SetProfileProperty(row, wp, "DBName", WSProfileAttributeID.WSATTRID_DATABASE_NAME);
                SetProfileProperty(row, wp, "OWNER", WSProfileAttributeID.WSATTRID_OWNER);
                SetProfileProperty(row, wp, "OWNER_DESC", WSProfileAttributeID.WSATTRID_OWNER_DESC);
            }

            return wp;
        }

        private static
void SetProfileProperty(DataRow row,
            IWProfile wp,
                string sRowPropertyName,
                    WSProfileAttributeID attributeID)
        {
            string sValue = row[sRowPropertyName]?.ToString();
            if (sValue != null)
            {
                wp.SetAttributeByID(attributeID, sValue);
            }
        }

        private static string GetValueByName(DataRow row, string sColumnName)
        {
            // Null becomes empty, so ToHashtable stores no null values.
            return row[sColumnName]?.ToString() ?? string.Empty;
        }

        private static string EmptyStringIfNull(string value)
        {
            return value == "null" ? string.Empty : value;
        }

        /// <summary>
        /// Logs the ten FieldList keys at debug level; the library logger is named in full because
        /// the local Log helper below hides it.
        /// </summary>
        private static void WriteToLog(Hashtable ht)
        {
            daldaTia.Utilities.Log.Debug("------- Return values -------");

            Log("WorkspaceName", ht["WorkspaceName"]);
            Log("FolderName", ht["FolderName"]);
            Log("Client", ht["Client"]);
            Log("Matter", ht["Matter"]);
            Log("Database", ht["Database"]);
            Log("Moniker", ht["Moniker"]);
            Log("FolderPath", ht["FolderPath"]);
            Log("ClientDescription", ht["ClientDescription"]);
            Log("MatterDescription", ht["MatterDescription"]);
            Log("WorkspaceID", ht["WorkspaceID"]);
        }

        private static void Log(string propName, object propValue)
        {
            daldaTia.Utilities.Log.Debug(propName + ": " + (propValue != null ? propValue.ToString() : string.Empty));
        }

        /// <summary>
        /// Text attributes copied as is when non-empty; numbered custom slots 17 to 28 are absent
        /// here because the long, date and bool maps below cover them.
        /// </summary>
        private static readonly Dictionary<WSProfileAttributeID, string> ProfileFieldMap = new Dictionary<WSProfileAttributeID, string>
        {
            {WSProfileAttributeID.WSATTRID_CUSTOM1, "C1ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM1_DESCRIPTION, "C1DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM2, "C2ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM2_DESCRIPTION, "C2DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM3, "C3ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM3_DESCRIPTION, "C3DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM4, "C4ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM4_DESCRIPTION, "C4DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM5, "C5ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM5_DESCRIPTION, "C5DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM6, "C6ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM6_DESCRIPTION, "C6DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM7, "C7ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM7_DESCRIPTION, "C7DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM8, "C8ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM8_DESCRIPTION, "C8DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM9, "C9ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM9_DESCRIPTION, "C9DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM10, "C10ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM10_DESCRIPTION, "C10DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM11, "C11ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM11_DESCRIPTION, "C11DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM12, "C12ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM12_DESCRIPTION, "C12DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM13, "CDATA13"},
            {WSProfileAttributeID.WSATTRID_CUSTOM14, "CDATA14"},
            {WSProfileAttributeID.WSATTRID_CUSTOM15, "CDATA15"},
            {WSProfileAttributeID.WSATTRID_CUSTOM16, "CDATA16"},
            {WSProfileAttributeID.WSATTRID_CUSTOM29, "C29ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM29_DESCRIPTION, "C29DESC"},
            {WSProfileAttributeID.WSATTRID_CUSTOM30, "C30ALIAS"},
            {WSProfileAttributeID.WSATTRID_CUSTOM30_DESCRIPTION, "C30DESC"},
            {WSProfileAttributeID.WSATTRID_SUBCLASS, "SUBCLASS"},
            {WSProfileAttributeID.WSATTRID_SUBCLASS_DESC, "SUBCLASS_DESC"}
        };

        private static readonly Dictionary<WSProfileAttributeID, string> BoolFieldMap = new Dictionary<WSProfileAttributeID, string>
        {
            {WSProfileAttributeID.WSATTRID_CUSTOM_BOOL25, "CBOOL25"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_BOOL26, "CBOOL26"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_BOOL27, "CBOOL27"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_BOOL28, "CBOOL28"}
        };

        private static readonly Dictionary<WSProfileAttributeID, string> DateFieldMap = new Dictionary<WSProfileAttributeID, string>
        {
            {WSProfileAttributeID.WSATTRID_CUSTOM_DATE21, "CDATE21"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_DATE22, "CDATE22"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_DATE23, "CDATE23"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_DATE24, "CDATE24"}
        };

        /// <summary>
        /// Values must parse as long, otherwise the attribute stays unset.
        /// </summary>
        private static readonly Dictionary<WSProfileAttributeID, string> LongFieldMap = new Dictionary<WSProfileAttributeID, string>
        {
            {WSProfileAttributeID.WSATTRID_CUSTOM_LONG17, "CLONG17"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_LONG18, "CLONG18"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_LONG19, "CLONG19"},
            {WSProfileAttributeID.WSATTRID_CUSTOM_LONG20, "CLONG20"}
        };
    }
}
