/*
 * Builds an email profile from data rows holding FIELD_ID and VALUE pairs. Each value is converted
 * to the type that the filing profile table declares for its field, then set by field ID. Rows
 * with a non-numeric ID, an empty value or a value that cannot be converted are skipped. An
 * exception in one row is logged and the following rows are still processed.
 */
using System;
using System.Data;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System.Globalization;

namespace TORDETOR {
	public class WEmailProfile : WProfile
    {
        public WEmailProfile()
            : base()
        {
        }

        /// <summary>
        /// The outer catch covers failures while enumerating rows; failures inside a single row are
        /// caught in AddRow.
        /// </summary>
        public WEmailProfile(DataRowCollection rows)
            : this()
        {
            try
            {
                if (rows != null)
                {
                    foreach (DataRow row in rows)
                    {
                        AddRow(row);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, ex.Message);
            }
        }

        private void AddRow(DataRow row)
        {
            try
            {
                // Any integer that parses is cast to the attribute enum as it stands.
                if (int.TryParse(row["FIELD_ID"]?.ToString(), out int nFieldID))
                {
                    WSProfileAttributeID eFieldID = (WSProfileAttributeID)nFieldID;
                    string sValue = row["VALUE"]?.ToString();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        object value = ConvertValue(eFieldID, sValue);
                        if (value != null)
                        {
                            SetAttributeByID(eFieldID, value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, ex.Message);
            }
        }

        private object ConvertValue(WSProfileAttributeID field_ID, string sValue)
        {
            switch (Table.FilingProfile.GetValueType(field_ID))
            {
                case Table.ValueType.Bool:
                    // Only the exact string "1" is true; "true", "0" or any other text gives
                    // false.
                    return sValue == "1";
                case Table.ValueType.DefaultSecurity:
                    return ConvertDefaultSecurity(sValue);
                case Table.ValueType.DateTime:
                    // With AssumeUniversal, a string with no zone is read as UTC, and the result
                    // comes back converted to local time; a string that does not parse drops the
                    // attribute.
                    if (!DateTime.TryParse(sValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime dt))
                    {
                        return null;
                    }
                    return dt;
                case Table.ValueType.Long:
                    // Parsed with the current culture; for example, "42" gives 42L, and "4.2"
                    // gives null so the attribute is not set.
                    if (!long.TryParse(sValue, out long n))
                    {
                        return null;
                    }
                    return n;
            }
            // Any value type that is not handled above is stored as the raw string.
            return sValue;
        }

        /// <summary>
        /// Maps the codes P, V and X to public, view and private; any other code gives null, so
        /// AddRow sets nothing.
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
            }
            return null;
        }
    }
}
