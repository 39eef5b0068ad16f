/*
 * Brings an existing suggestion database up to schema 2.9 by reading the stored version and
 * running ALTER and UPDATE steps in order. GetDBSchemaVersion parses the first DATABASE_VERSION
 * row with '.' as decimal separator. It yields 0 when the table is empty or missing, or when the
 * row holds a non-number. Each method catches exceptions, logs them through WProdCloudLog and
 * returns its default, so failures surface as false or 0 rather than as exceptions.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Data.SQLite;
using System.Globalization;
using TORVARO.Common;

namespace TORDETOR
{
    public static class SchemaUpdateManager
    {
        /// <summary>
        /// Checks Upgrades of schema for SuggestionDB.Data
        /// </summary>
        /// <param name="conn">SQLiteConnection to DB.Data</param>
        public static bool UpgradeSchemaSuggestionDb(SQLiteConnection conn)
        {
            bool result = false;

            try
            {
                double schemaVersion = GetDBSchemaVersion(conn);

                Log.Debug(string.Format(CultureInfo.InvariantCulture,
                                        "SuggestionDB Schema Version = {0}",
                                        schemaVersion.ToString(CultureInfo.InvariantCulture)), 0);

                // A version of 0 means none could be read, so no step runs.
                if (schemaVersion <= 0)
                    return false;

                // Steps are cumulative and run oldest first: 2.7 runs both steps (the 2.9 step only
                // if the 2.8 step succeeded), while 2.8 runs only the 2.9 step. The result reflects
                // only the last step that ran. A database already at 2.9 returns false even though
                // nothing needed doing.
                if (schemaVersion <= 2.7)
                {
                    result = UpdateDBSchemaVer2Dot8(conn);
                    if (!result)
                        return false;
                }

                if (schemaVersion <= 2.8)
                    result = UpdateDBSchemaVer2Dot9(conn);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Checks Upgrades of schema for WCS.configure
        /// </summary>
        /// <param name="conn">SQLiteConnection to WCS.configure</param>
        public static bool UpgradeSchemaWCSDB(SQLiteConnection conn)
        {
            // Returns true without reading the connection.
            return true;
        }

        public static double GetDBSchemaVersion(SQLiteConnection oConn)
        {
            double retVal = 0;

            try
            {
                NumberFormatInfo oFormatInfo = null;

                oFormatInfo = new NumberFormatInfo();
                // A fixed '.' separator makes "2.8" parse as 2.8 even under cultures that use a
                // comma, matching the invariant-culture text SchemaManager writes.
                oFormatInfo.NumberDecimalSeparator = ".";

                string sVersion = "";
                string sQuery = "SELECT Version FROM DATABASE_VERSION";

                using (SQLiteCommand oCmd = oConn.CreateCommand())
                {
                    oCmd.CommandText = sQuery;

                    using (SQLiteDataReader oReader = oCmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Only the first row read is used, and Trim drops surrounding spaces
                            // before parsing.
                            sVersion = oReader["Version"].ToString().Trim();
                            break;
                        }

                        oReader.Close();
                    }
                }

                // An empty value leaves 0. "2.8" parses to the same double as the literal 2.8, so
                // the caller's <= comparisons match exactly.
                if (!string.IsNullOrEmpty(sVersion))
                    retVal = Convert.ToDouble(sVersion, oFormatInfo);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
            }

            return retVal;
        }

        public static bool UpdateDBSchemaVer2Dot8(SQLiteConnection oConn)
        {
            bool bRetVal = false;

            try
            {
                // Adds Description to FILING_EMAILS, then rewrites the version on every
                // DATABASE_VERSION row, since the UPDATE has no WHERE clause.
                string[] queries = new string[] {
                    "ALTER TABLE FILING_EMAILS ADD Description nvarchar(256) NULL DEFAULT ('');",
                    "UPDATE DATABASE_VERSION SET Version = '2.8', ChangePackage = 'Schema Updated 2.8'"
                    };

                bRetVal = oConn.ExecuteNonQueryMultiple(queries);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
            }

            return bRetVal;
        }

        public static bool UpdateDBSchemaVer2Dot9(SQLiteConnection oConn)
        {
            bool bRetVal = false;

            try
            {
                // The GUID is generated once when the string is built, so every DATABASE_VERSION
                // row receives the same value along with version 2.9.
                string[] queries = new string[] {
                    "ALTER TABLE DATABASE_VERSION ADD GUID NVARCHAR(256); ",
                    $"UPDATE DATABASE_VERSION SET GUID = '{Guid.NewGuid()}', Version = '2.9', ChangePackage = 'Schema Updated 2.9';"
                    };

                bRetVal = oConn.ExecuteNonQueryMultiple(queries);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
            }

            return bRetVal;
        }
    }
}
