/*
 * Converts a location DataRow into the two forms used elsewhere. ToHashtable builds a string
 * hashtable keyed by a field map the caller supplies. ToProfile builds an IWProfile from fixed
 * column maps grouped by value type. Text, long, date and bool columns each have their own parsing
 * rule, and empty or unparseable values leave the attribute unset. Default security letters become
 * words through DefaultSecurityParser, and the DBName, OWNER and OWNER_DESC columns are copied
 * directly.
 */
using daldaTia.IWInterfaces;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using TORVARO.Common;
using daldaTia.iwObjects;

namespace TORVARO
{
    public static class LocationRow
    {
        // This dictionary contains mappings between an user profile field ID and a column name that store
        // corresponding value in the database.
        static readonly Dictionary<WSProfileAttributeID, string> ProfileFieldMap = new Dictionary<WSProfileAttributeID, string>()
        {
            {WSProfileAttributeID.WPROF_CUSTOM1ALIAS, "C1ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM1DESC, "C1DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM2ALIAS, "C2ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM2DESC, "C2DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM3ALIAS, "C3ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM3DESC, "C3DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM4ALIAS, "C4ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM4DESC, "C4DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM5ALIAS, "C5ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM5DESC, "C5DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM6ALIAS,  "C6ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM6DESC,   "C6DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM7ALIAS,  "C7ALIAS"}, 
            {WSProfileAttributeID.WPROF_CUSTOM7DESC,   "C7DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM8ALIAS,   "C8ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM8DESC,    "C8DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM9ALIAS,    "C9ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM9DESC,    "C9DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM10ALIAS,    "C10ALIAS"},   
            {WSProfileAttributeID.WPROF_CUSTOM10DESC,    "C10DESC"}, 
            {WSProfileAttributeID.WPROF_CUSTOM11ALIAS,  "C11ALIAS"}, 
            {WSProfileAttributeID.WPROF_CUSTOM11DESC,   "C11DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM12ALIAS,  "C12ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM12DESC,   "C12DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM13, "CDATA13"},
            {WSProfileAttributeID.WPROF_CUSTOM14, "CDATA14"},            
            {WSProfileAttributeID.WPROF_CUSTOM15, "CDATA15"},
            {WSProfileAttributeID.WPROF_CUSTOM16, "CDATA16"},
            {WSProfileAttributeID.WPROF_CUSTOM29ALIAS, "C29ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM29DESC,  "C29DESC"},
            {WSProfileAttributeID.WPROF_CUSTOM30ALIAS,  "C30ALIAS"},
            {WSProfileAttributeID.WPROF_CUSTOM30DESC,   "C30DESC"},        
            {WSProfileAttributeID.WPROF_SUBCLASS,  "SUBCLASS"}, 
            {WSProfileAttributeID.WPROF_SUBCLASS_DESCRIPTION, "SUBCLASS_DESC" },
        };

        // This dictionary contains mappings between an user profile bool field ID and a column name that store
        // corresponding value in the database. 
        static readonly Dictionary<WSProfileAttributeID, string> BoolFieldMap = new Dictionary<WSProfileAttributeID, string>()
        {
            {WSProfileAttributeID.WPROF_CUSTOM25, "CBOOL25"},            
            {WSProfileAttributeID.WPROF_CUSTOM26, "CBOOL26"},
            {WSProfileAttributeID.WPROF_CUSTOM27, "CBOOL27"},
            {WSProfileAttributeID.WPROF_CUSTOM28, "CBOOL28"},
        };

        // This dictionary contains mappings between an user profile Date field ID and a column name that store
        // corresponding value in the database. 
        static readonly Dictionary<WSProfileAttributeID, string> DateFieldMap = new Dictionary<WSProfileAttributeID, string>()
        {
            {WSProfileAttributeID.WPROF_CUSTOM21, "CDATE21"},            
            {WSProfileAttributeID.WPROF_CUSTOM22, "CDATE22"},
            {WSProfileAttributeID.WPROF_CUSTOM23, "CDATE23"},
            {WSProfileAttributeID.WPROF_CUSTOM24, "CDATE24"},
        };

        // This dictionary contains mappings between an user profile Long field ID and a column name that store
        // corresponding value in the database. 
        static readonly Dictionary<WSProfileAttributeID, string> LongFieldMap = new Dictionary<WSProfileAttributeID, string>()
        {
            {WSProfileAttributeID.WPROF_CUSTOM17, "CLONG17"},            
            {WSProfileAttributeID.WPROF_CUSTOM18, "CLONG18"},
            {WSProfileAttributeID.WPROF_CUSTOM19, "CLONG19"},
            {WSProfileAttributeID.WPROF_CUSTOM20, "CLONG20"},
         };

        /// <summary>
        /// Returns null, and logs nothing, when the row or the map is null. Otherwise each map
        /// entry reads the column named by its value and stores it under its key.
        /// </summary>
        public static Hashtable ToHashtable(DataRow row, Dictionary<string, string> FieldMap)
        {
            Hashtable result = null;

            if (row != null && FieldMap != null)
            {                
                result = new Hashtable();

                foreach(KeyValuePair<string, string> kv in FieldMap)                
                {
                    // Only these four keys get the "null"-text cleanup. Owner and OwnerDescription
                    // are handled whenever a map includes them.
                    if (kv.Key == "ClientDescription" || kv.Key == "MatterDescription" || kv.Key == "Owner" || kv.Key == "OwnerDescription")
                    {
                        // GetValueByName already turns a null reference into "". EmptyStringIfNull
                        // covers the case where the column holds the text "null".
                        result.Add(kv.Key, EmptyStringIfNull(GetValueByName(row,kv.Value) ));
                    }
                    else
                    {
                        result.Add(kv.Key, GetValueByName(row, kv.Value));
                    }
                }                
            }
            // Logged only when a row and a map were given.
            if (result != null)
            {
                // WriteToLog prints a fixed list of keys, whatever map was used.
                WriteToLog(result);
            }
            return result;
        }

        /// <summary>
        /// Each column named in the maps below must exist in the row's table, because the DataRow
        /// indexer throws for an unknown column name.
        /// </summary>
        public static IWProfile ToProfile(DataRow row)
        {
            // A profile is always returned; a null row gives one with no attributes set.
            IWProfile wp = new WProfile();

            if (row != null)
            {
                foreach(var kv in ProfileFieldMap)
                {
                    // SQL nulls come back as DBNull.Value, whose ToString is "". IsNullOrEmpty
                    // therefore skips them and the attribute stays unset.
                    var value = row[kv.Value]?.ToString();
                    if(!string.IsNullOrEmpty(value))
                    {
                        wp.SetAttributeByID(kv.Key, value);
                    }
                }

                foreach(var kv in LongFieldMap)
                {
                    var value = row[kv.Value]?.ToString();
                    long lValue;
                    // Parsed with the current culture. "42" sets 42, while "4.2" or "abc" fails
                    // and the attribute is left unset.
                    if(!string.IsNullOrEmpty(value) && long.TryParse(value, out lValue))
                    {
                        wp.SetAttributeByID(kv.Key, lValue);
                    }
                }

                foreach (var kv in DateFieldMap)
                {
                    var value = row[kv.Value]?.ToString();
                    System.DateTime dValue;
                    // Parsed with the current culture. Text it cannot parse leaves the attribute
                    // unset instead of failing.
                    if (!string.IsNullOrEmpty(value) && System.DateTime.TryParse(value, out dValue))
                    {
                        wp.SetAttributeByID(kv.Key, dValue);
                    }
                }

                foreach(var kv in BoolFieldMap)
                {
                    var value = row[kv.Value]?.ToString();
                    if(!string.IsNullOrEmpty(value))
                    {
                        // Only the exact text "1" gives true. Any other non-empty value, including
                        // "0" or "True", gives false.
                        wp.SetAttributeByID(kv.Key, value == "1");
                    }
                }

                //default security is different
                var defaultSecurity = DefaultSecurityParser.GetDefaultSecurityFromDbNVarChar(row["DefaultSecurity"]?.ToString());
                // Codes other than P, V, X and I, or a DBNull, give null and leave the attribute
                // unset. For example, "V" sets "view".
                if(defaultSecurity != null)
                {
                    wp.SetAttributeByID(WSProfileAttributeID.WPROF_DEFAULT_SECURITY, defaultSecurity);
                }

                // SetProfileProperty skips only a null reference. A DBNull column reads as "", so
                // these three attributes are set to "" rather than left unset.
                SetProfileProperty(row, wp, "DBName", WSProfileAttributeID.WPROF_DBNAME);
                SetProfileProperty(row, wp, "OWNER", WSProfileAttributeID.WPROF_OWNER);
                SetProfileProperty(row, wp, "OWNER_DESC", WSProfileAttributeID.WPROF_OWNER_DESCRIPTION);
            }

            return wp;
        }


        private static void SetProfileProperty(DataRow row, IWProfile wp, 
                                    string sRowPropertyName, WSProfileAttributeID attributeID)
        {
            string value = row[sRowPropertyName]?.ToString();
            if(null != value)
            {
                wp.SetAttributeByID(attributeID, value);
            }
        }

        private static string GetValueByName(DataRow row, string sColumnName)
        {
            // DBNull converts to "" through ToString, so this returns "" for SQL nulls too.
            return row[sColumnName]?.ToString() ?? string.Empty;
        }

        private static string EmptyStringIfNull(string value)
        {
            // Exact match only: "NULL" or "Null" is kept as it is.
            return (value == "null") ? string.Empty : value;
        }

        /// <summary>
        /// Logs ten fixed keys in a fixed order. Keys absent from ht log as empty because Log turns
        /// null into "".
        /// </summary>
        private static void WriteToLog(Hashtable ht)
        {
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "------- Return values -------");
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
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, propName + ": " + (propValue != null? propValue.ToString(): string.Empty));
        }
    }
}
