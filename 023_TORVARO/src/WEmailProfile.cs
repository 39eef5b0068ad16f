/*
 * Fills an email profile from database rows that hold attribute id and value pairs. Each row goes
 * through AddRow, which reads FIELD_ID and VALUE, converts the text by the value type that
 * Table.FilingProfile reports for that id, and stores it with SetAttributeByID. Rows that fail to
 * parse, are empty or fail conversion are skipped, and errors are logged, so a bad row never stops
 * the others.
 */
using System;
using System.Data;
using System.Globalization;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace TORVARO
{
    public class WEmailProfile : WProfile
    {
        public WEmailProfile() : base()
        {
        }

        /// <summary>
        /// A null collection yields a profile with no attributes set.
        /// </summary>
        public WEmailProfile(DataRowCollection rows)
        {
            try
            {
                if (rows != null)
                {
                    foreach (DataRow row in rows)
                    {
                        this.AddRow(row);
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "WEmailProfile Constructor from DataRowCollection: " + ex.Message);
            }
        }

        private void AddRow(DataRow row)
        {
            try
            {
                // parse out the ID
                int id;

                // DataRow returns DBNull rather than null for empty cells; its ToString gives "",
                // so TryParse fails and the row is skipped.
                if (Int32.TryParse((row["FIELD_ID"] == null) ? "" : (row["FIELD_ID"].ToString()), out id))
                {
                    // get the name of the profile attribute from the ID
                    WSProfileAttributeID field_ID = (WSProfileAttributeID)id;

                    // get the value
                    string sValue = (row["VALUE"] == null) ? null : row["VALUE"].ToString();

                    if (!String.IsNullOrEmpty(sValue))
                    {
                        object convertedValue = ConvertValue(field_ID, sValue);
                        if (convertedValue != null)
                        {
                            SetAttributeByID(field_ID, convertedValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Returns null when the text cannot be converted, which AddRow takes as a signal to leave
        /// the attribute unset.
        /// </summary>
        private object ConvertValue(WSProfileAttributeID field_ID, string sValue)
        {
            Table.ValueType type = Table.FilingProfile.GetValueType(field_ID);
            switch (type)
            {
                case Table.ValueType.Bool:
                    {
                        // Only the exact text "1" is true; "true" or "0" give false.
                        return (sValue == "1");
                    }
                case Table.ValueType.DefaultSecurity:
                    {
                        return ConvertDefaultSecurity(sValue);
                    }
                case Table.ValueType.DateTime:
                    {
                        DateTime result;
                        // Text without a time zone is read as UTC; the DateTime that TryParse
                        // returns is then given in local time.
                        if (DateTime.TryParse(sValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result))
                        {
                            return result;
                        }
                        break;
                    }
                case Table.ValueType.Long:
                    {
                        long result;
                        if (Int64.TryParse(sValue, out result))
                        {
                            return result;
                        }
                        break;
                    }
                default:
                    {
                        // Types with no special rule keep the raw text.
                        return sValue;
                    }
            }
            return null;
        }


        /// <summary>
        /// Maps the one-letter stored code to its name; any other code gives null, so that
        /// attribute is not set.
        /// </summary>
        private string ConvertDefaultSecurity(string sValue)
        {
            switch (sValue)
            {
                case "P":
                    return "public";
                case "V":
                    return "view";
                case "X":
                    return "private";
                default:
                    return null;
            }
        }
    }

}
