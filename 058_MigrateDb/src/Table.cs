/*
 * Holds the plain types that describe a schema: a Table is a name, a column list and a key column
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace MigrateDb
{
    public class Table
    {
        public string Name { get; private set; }
        public List<ColumnDefinition> Columns { get; private set; }
        /// <summary>
        /// Defaults to SID. A table keyed by another column overrides it with an object
        /// initializer.
        /// </summary>
        public string SIDColumnName { get; set; } = "SID";

        public Table(string sTableName, List<ColumnDefinition> listColumns)
        {
            this.Name = sTableName;
            // Stores the list reference as given, so tables built from one list share it.
            this.Columns = listColumns;
        }
    }

    public class ColumnDefinition
    {
        public string Name { get; private set; }
        public System.Data.DbType DataType { get; private set; }
        public Type Type { get; private set; }

        public ColumnDefinition(string sName, System.Data.DbType dbType, Type type)
        {
            this.Name = sName;
            this.DataType = dbType;
            this.Type = type;
        }
    }
}
