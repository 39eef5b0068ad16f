/*
 * Base for SQLite table wrappers. Subclasses supply the SQL for insert, select, delete, update and
 * count. This class builds each of those commands lazily on first use and keeps it for reuse. All
 * commands come from the one IConnection passed to the constructor. Count shows the access pattern
 * the subclass operations follow: open the command's connection if it is closed, run the command,
 * log any failure, then close.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace TORDETOR
{
    public abstract class DBTableBase
    {
        /// <summary>
        /// Shared by every command a subclass creates. It is set once in the constructor and is not
        /// null afterwards.
        /// </summary>
        protected IConnection Connection { get; set; }
        private SQLiteCommand _InsertCmd = null;
        private SQLiteCommand _DeleteCmd = null;
        private SQLiteCommand _SelectCmd = null;
        private SQLiteCommand _UpdateCmd = null;
        private SQLiteCommand _CountCmd = null;

        /// <summary>
        /// Runs the count query and returns its first column. It yields 0 when the query returns no
        /// row or throws, because the exception is logged and swallowed. The connection is closed
        /// afterwards whether or not the query succeeded.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                try
                {
                    if (CountCmd.Connection.State == ConnectionState.Closed)
                    {
                        CountCmd.Connection.Open();
                    }

                    using (SQLiteDataReader dataReader = CountCmd.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            count = dataReader.GetInt32(0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to get count: " + ex.Message);
                }
                CountCmd.Connection.Close();
                return count;
            }
        }
        protected abstract SQLiteCommand CreateInsertCmd();
        protected abstract SQLiteCommand CreateSelectCmd();
        protected abstract SQLiteCommand CreateDeleteCmd();
        protected abstract SQLiteCommand CreateUpdateCmd();
        protected abstract SQLiteCommand CreateCountCmd();

        /// <summary>
        /// Accepts object, so anything that is not an IConnection, including null, fails the
        /// as-cast and raises ArgumentException.
        /// </summary>
        protected DBTableBase(object connection)
        {
            IConnection sqliteConnection = connection as IConnection;
            if (sqliteConnection == null)
            {
                throw (new ArgumentException("connection"));
            }
            Connection = sqliteConnection;
        }

        /// <summary>
        /// Each of these properties calls its factory only while the cached field is null. The
        /// command is therefore built once per instance and then reused with new parameter values
        /// on every call.
        /// </summary>
        protected SQLiteCommand InsertCmd
        {
            get
            {
                if (_InsertCmd == null)
                {
                    _InsertCmd = CreateInsertCmd();
                }
                return _InsertCmd;
            }
        }
        protected SQLiteCommand DeleteCmd
        {
            get
            {
                if (_DeleteCmd == null)
                {
                    _DeleteCmd = CreateDeleteCmd();
                }
                return _DeleteCmd;
            }
        }
        protected SQLiteCommand SelectCmd
        {
            get
            {
                if (_SelectCmd == null)
                {
                    _SelectCmd = CreateSelectCmd();
                }
                return _SelectCmd;
            }
        }
        protected SQLiteCommand UpdateCmd
        {
            get
            {
                if (_UpdateCmd == null)
                {
                    _UpdateCmd = CreateUpdateCmd();
                }
                return _UpdateCmd;
            }
        }
        protected SQLiteCommand CountCmd
        {
            get
            {
                if (_CountCmd == null)
                {
                    _CountCmd = CreateCountCmd();
                }
                return _CountCmd;
            }
        }
    }
}
