/*
 * Declares the schema selector enum and a single-method repair job interface.
 */
using System.Data;
using System.Data.SqlServerCe;
using System.Data.SQLite;
using daldaTia.Utilities;

namespace MigrateDb
{
    /// <summary>
    /// Inside namespace MigrateDb this enum hides System.Data.DbType, so code in this namespace
    /// must write System.Data.DbType in full to reach the ADO.NET type.
    /// </summary>
    public enum DbType { SuggestionDb, WCSDb };

    public interface IRepairJob
    {
        void Run();
    }
}
