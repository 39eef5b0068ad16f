// Stands for SQL Server Compact's ADO.NET provider (System.Data.SqlServerCe), which is not served.
// Only the members the project calls, handing on to SQLite: an .sdf file made here is a SQLite
// file (password applied by the SQLite3MC library). SQL CE's dialect is turned into SQLite's
// (IDENTITY, @@IDENTITY, WITH (NOLOCK), TOP, INFORMATION_SCHEMA) and SQL CE's result types are kept
// (int identity columns and counts read as Int32; a unique-key clash is native error 25016).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    public enum CommitMode { Deferred = 0, Immediate = 1 }

    public enum ResultSetOptions { None = 0, Updatable = 1, Scrollable = 2, Sensitive = 4, Insensitive = 8 }

    public class SqlCeException : DbException
    {
        public SqlCeException(string message, int nativeError, Exception inner = null) : base(message, inner)
        {
            NativeError = nativeError;
        }

        public int NativeError { get; }

        internal static SqlCeException From(SQLiteException e)
        {
            // SQL CE reports a unique/primary key clash as 25016 and a wrong password as 25028.
            int native = e.ResultCode == SQLiteErrorCode.Constraint ? 25016
                : e.ResultCode == SQLiteErrorCode.NotADb ? 25028 : (int)e.ResultCode;
            return new SqlCeException(e.Message, native, e);
        }
    }

    internal static class SqlCeDialect
    {
        static readonly RegexOptions I = RegexOptions.IgnoreCase;

        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            sql = Regex.Replace(sql, @"\bwith\s*\(\s*nolock\s*\)", "", I);
            sql = Regex.Replace(sql, @"@@IDENTITY\b", "last_insert_rowid()", I);
            sql = Regex.Replace(sql, @"\b(?:big)?int(\s+constraint\s+\w+)?\s+primary\s+key\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER$1 PRIMARY KEY AUTOINCREMENT", I);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.TABLES\b", "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')", I);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.COLUMNS\b", "(SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.type AS DATA_TYPE FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table')", I);
            // SQL CE sorts by a select-list column named like the ORDER BY term ("ft.RequestID"
            // for "ORDER BY RequestID"); SQLite would find the name ambiguous among the tables.
            var order = Regex.Match(sql, @"\border\s+by\s+(\w+)(?:\s+(?:asc|desc))?\s*;?\s*$", I);
            var select = Regex.Match(sql, @"^\s*select\s+(?:distinct\s+)?(.*?)\bfrom\b", I | RegexOptions.Singleline);
            if (order.Success && select.Success)
            {
                var column = Regex.Match(select.Groups[1].Value, @"(?:^|,)\s*(\w+)\." + order.Groups[1].Value + @"\s*(?:,|$)", I);
                if (column.Success)
                    sql = sql.Substring(0, order.Groups[1].Index) + column.Groups[1].Value + "." + sql.Substring(order.Groups[1].Index);
            }
            var top = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?TOP\s*(?:\(\s*(@?\w+)\s*\)|(\d+))", I);
            if (top.Success)
            {
                string count = top.Groups[2].Success ? top.Groups[2].Value : top.Groups[3].Value;
                sql = "SELECT " + top.Groups[1].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + count;
            }
            return sql;
        }

        public static bool IsDml(string sql)
        {
            string verb = (sql ?? "").TrimStart().Split(' ', '\t', '\r', '\n', '(')[0].ToUpperInvariant();
            return verb == "INSERT" || verb == "UPDATE" || verb == "DELETE";
        }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine() { }
        public SqlCeEngine(string connectionString) { LocalConnectionString = connectionString; }
        public string LocalConnectionString { get; set; }

        /// <summary>Makes a new, empty database file; an existing file is an error, as in SQL CE.</summary>
        public void CreateDatabase()
        {
            var settings = SqlCeConnection.Parse(LocalConnectionString);
            if (File.Exists(settings.Item1))
                throw new SqlCeException("The database file already exists. [ " + settings.Item1 + " ]", 25114);
            using (var conn = new SQLiteConnection(SqlCeConnection.ToSqlite(settings, false)))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE __sqlce(x int); DROP TABLE __sqlce;";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void Dispose() { }
    }

    public sealed class SqlCeConnection : DbConnection
    {
        private string connectionString = "";
        internal SQLiteConnection Inner;

        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { this.connectionString = connectionString ?? ""; }

        internal static Tuple<string, string> Parse(string connectionString)
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
            string Get(params string[] keys) => keys.Where(b.ContainsKey).Select(k => Convert.ToString(b[k])).FirstOrDefault();
            return Tuple.Create(Get("data source", "datasource"), Get("password", "pwd", "database password", "ssce:database password"));
        }

        internal static string ToSqlite(Tuple<string, string> settings, bool failIfMissing)
        {
            var b = new SQLiteConnectionStringBuilder { DataSource = settings.Item1, FailIfMissing = failIfMissing, ForeignKeys = true };
            if (!string.IsNullOrEmpty(settings.Item2)) b.Password = settings.Item2;
            return b.ConnectionString;
        }

        public override string ConnectionString
        {
            get => connectionString;
            set { connectionString = value ?? ""; Inner?.Dispose(); Inner = null; }
        }

        public override string Database => "";
        public override string DataSource => Parse(connectionString).Item1;
        public override string ServerVersion => "4.0 (SQLite " + SQLiteConnection.SQLiteVersion + ")";
        public override ConnectionState State => Inner?.State ?? ConnectionState.Closed;

        public override void Open()
        {
            var settings = Parse(connectionString);
            if (string.IsNullOrEmpty(settings.Item1) || !File.Exists(settings.Item1))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + settings.Item1 + " ]", 25046);
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");
            if (Inner == null) Inner = new SQLiteConnection(ToSqlite(settings, true));
            try
            {
                Inner.Open();
                // SQLite reads the key lazily: a wrong password shows on the first read.
                using (var check = Inner.CreateCommand())
                {
                    check.CommandText = "SELECT count(*) FROM sqlite_master";
                    check.ExecuteScalar();
                }
            }
            catch (SQLiteException e)
            {
                Inner.Close();
                throw e.ResultCode == SQLiteErrorCode.NotADb
                    ? new SqlCeException("The specified password does not match the database password. [ Data Source = " + settings.Item1 + " ]", 25028, e)
                    : SqlCeException.From(e);
            }
        }

        public override void Close() => Inner?.Close();
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => BeginTransaction(isolationLevel);
        public new SqlCeTransaction BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);
        public new SqlCeTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            if (State != ConnectionState.Open) throw new InvalidOperationException("The connection is not open.");
            return new SqlCeTransaction(this, Inner.BeginTransaction(), isolationLevel);
        }

        public new SqlCeCommand CreateCommand() => new SqlCeCommand { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Inner?.Dispose(); Inner = null; }
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection connection;
        private readonly IsolationLevel level;
        internal SQLiteTransaction Inner;

        internal SqlCeTransaction(SqlCeConnection connection, SQLiteTransaction inner, IsolationLevel level)
        {
            this.connection = connection; Inner = inner; this.level = level;
        }

        protected override DbConnection DbConnection => connection;
        public new SqlCeConnection Connection => connection;
        public override IsolationLevel IsolationLevel => level;
        public override void Commit() => Inner.Commit();
        public void Commit(CommitMode mode) => Inner.Commit();
        public override void Rollback() => Inner.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner?.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeParameter : DbParameter
    {
        private SqlDbType sqlDbType = SqlDbType.NVarChar;
        private bool typeSet;

        public SqlCeParameter() { }
        public SqlCeParameter(string name, object value) { ParameterName = name; Value = value; }
        public SqlCeParameter(string name, SqlDbType type) { ParameterName = name; SqlDbType = type; }
        public SqlCeParameter(string name, SqlDbType type, int size) : this(name, type) { Size = size; }

        public SqlDbType SqlDbType { get => sqlDbType; set { sqlDbType = value; typeSet = true; } }

        public override DbType DbType
        {
            get
            {
                if (!typeSet) return Value == null || Value is DBNull ? DbType.String : SQLiteConvertType(Value.GetType());
                switch (sqlDbType)
                {
                    case SqlDbType.Int: return DbType.Int32;
                    case SqlDbType.BigInt: return DbType.Int64;
                    case SqlDbType.SmallInt: return DbType.Int16;
                    case SqlDbType.TinyInt: return DbType.Byte;
                    case SqlDbType.Bit: return DbType.Boolean;
                    case SqlDbType.DateTime: return DbType.DateTime;
                    case SqlDbType.Float: return DbType.Double;
                    case SqlDbType.Real: return DbType.Single;
                    case SqlDbType.Decimal: case SqlDbType.Money: return DbType.Decimal;
                    case SqlDbType.UniqueIdentifier: return DbType.Guid;
                    case SqlDbType.Image: case SqlDbType.VarBinary: case SqlDbType.Binary: return DbType.Binary;
                    default: return DbType.String;
                }
            }
            set { }
        }

        private static DbType SQLiteConvertType(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.DateTime: return DbType.DateTime;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.Single: return DbType.Single;
                case TypeCode.Decimal: return DbType.Decimal;
                default: return t == typeof(byte[]) ? DbType.Binary : t == typeof(Guid) ? DbType.Guid : DbType.String;
            }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; } = true;
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { typeSet = false; }

        internal SQLiteParameter ToSqlite()
        {
            string name = ParameterName ?? "";
            if (name.Length > 0 && "@:$".IndexOf(name[0]) < 0) name = "@" + name;
            return new SQLiteParameter(name, DbType) { Value = Value ?? DBNull.Value };
        }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

        private static string Bare(string name) => (name ?? "").TrimStart('@', ':', '$');

        public SqlCeParameter Add(SqlCeParameter parameter) { items.Add(parameter); return parameter; }
        public SqlCeParameter Add(string name, SqlDbType type) => Add(new SqlCeParameter(name, type));
        public SqlCeParameter Add(string name, SqlDbType type, int size) => Add(new SqlCeParameter(name, type, size));
        public SqlCeParameter AddWithValue(string name, object value) => Add(new SqlCeParameter(name, value));
        public new SqlCeParameter this[string name] { get => (SqlCeParameter)GetParameter(name); set => SetParameter(name, value); }
        public new SqlCeParameter this[int index] { get => items[index]; set => items[index] = value; }
        internal IEnumerable<SqlCeParameter> All => items;

        public override int Add(object value) { items.Add((SqlCeParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains(value as SqlCeParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override int Count => items.Count;
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException(parameterName);
            return items[i];
        }
        public override int IndexOf(object value) => items.IndexOf(value as SqlCeParameter);
        public override int IndexOf(string parameterName) => items.FindIndex(p => string.Equals(Bare(p.ParameterName), Bare(parameterName), StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => items.Insert(index, (SqlCeParameter)value);
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;
        public override void Remove(object value) => items.Remove(value as SqlCeParameter);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
        protected override void SetParameter(int index, DbParameter value) => items[index] = (SqlCeParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = (SqlCeParameter)value;
        public override object SyncRoot => items;
    }

    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand() { }
        public SqlCeCommand(string commandText) { CommandText = commandText; }
        public SqlCeCommand(string commandText, SqlCeConnection connection) : this(commandText) { Connection = connection; }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlCeConnection Connection { get; set; }
        public new SqlCeTransaction Transaction { get; set; }
        public new SqlCeParameterCollection Parameters => parameters;

        protected override DbConnection DbConnection { get => Connection; set => Connection = (SqlCeConnection)value; }
        protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (SqlCeTransaction)value; }
        protected override DbParameterCollection DbParameterCollection => parameters;
        protected override DbParameter CreateDbParameter() => new SqlCeParameter();
        public new SqlCeParameter CreateParameter() => new SqlCeParameter();
        public override void Cancel() { }
        public override void Prepare() { }

        private SQLiteCommand Build()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");
            // A committed or rolled back transaction no longer binds the command, as in SQL CE.
            var transaction = Transaction?.Inner?.Connection != null ? Transaction.Inner : null;
            var cmd = new SQLiteCommand(SqlCeDialect.Translate(CommandText), Connection.Inner, transaction);
            foreach (var p in parameters.All) cmd.Parameters.Add(p.ToSqlite());
            return cmd;
        }

        public override int ExecuteNonQuery()
        {
            using (var cmd = Build())
            {
                try
                {
                    int n = cmd.ExecuteNonQuery();
                    // SQL CE reports -1 for statements other than INSERT, UPDATE and DELETE.
                    return SqlCeDialect.IsDml(CommandText) ? n : -1;
                }
                catch (SQLiteException e) { throw SqlCeException.From(e); }
            }
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);
        public new SqlCeDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);
        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            var cmd = Build();
            try { return new SqlCeDataReader(cmd, cmd.ExecuteReader(behavior)); }
            catch (SQLiteException e) { cmd.Dispose(); throw SqlCeException.From(e); }
        }

        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            var cmd = Build();
            try { return new SqlCeResultSet(cmd, cmd.ExecuteReader()); }
            catch (SQLiteException e) { cmd.Dispose(); throw SqlCeException.From(e); }
        }
    }

    public class SqlCeDataReader : DbDataReader
    {
        private readonly SQLiteCommand command;
        private readonly SQLiteDataReader inner;

        internal SqlCeDataReader(SQLiteCommand command, SQLiteDataReader inner)
        {
            this.command = command; this.inner = inner;
        }

        // SQL CE's int identity columns (INTEGER here) and counts/aggregates read as Int32.
        private bool AsInt32(int i, object value) =>
            value is long l && l >= int.MinValue && l <= int.MaxValue &&
            (string.Equals(inner.GetDataTypeName(i), "INTEGER", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(inner.GetDataTypeName(i)));

        public override object GetValue(int ordinal)
        {
            object v = inner.GetValue(ordinal);
            return AsInt32(ordinal, v) ? (int)(long)v : v;
        }

        public override Type GetFieldType(int ordinal) =>
            string.Equals(inner.GetDataTypeName(ordinal), "INTEGER", StringComparison.OrdinalIgnoreCase) ? typeof(int) : inner.GetFieldType(ordinal);

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int Depth => 0;
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => inner.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetString(int ordinal) => inner.GetString(ordinal);
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override bool NextResult() => inner.NextResult();
        public override bool Read()
        {
            try { return inner.Read(); }
            catch (SQLiteException e) { throw SqlCeException.From(e); }
        }
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override DataTable GetSchemaTable() => inner.GetSchemaTable();

        public override void Close()
        {
            inner.Close();
            command.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeResultSet : SqlCeDataReader
    {
        internal SqlCeResultSet(SQLiteCommand command, SQLiteDataReader inner) : base(command, inner) { }
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter() { }
        public SqlCeDataAdapter(SqlCeCommand selectCommand) { SelectCommand = selectCommand; }
        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection) : this(new SqlCeCommand(selectCommandText, connection)) { }

        public new SqlCeCommand SelectCommand { get => (SqlCeCommand)base.SelectCommand; set => base.SelectCommand = value; }
    }
}
