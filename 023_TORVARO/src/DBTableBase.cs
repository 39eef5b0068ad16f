/*
 * Serves as the base for table wrappers over a SQL Server Compact connection. It checks and holds
 * the connection, and keeps one cached command per operation, which the subclass's Create method
 * builds on first use. The Count property shows the pattern that subclass methods repeat: open the
 * connection if it is closed, run a cached command, log any failure, and close the connection
 * before returning.
 */
using System;
using System.Data.SqlServerCe;

namespace TORVARO
{
    public abstract class DBTableBase
    {
        /// <summary>
        /// Each cached command stays null until its property is first read. After that the same
        /// instance, bound to Connection, is reused for every later call.
        /// </summary>
        private SqlCeCommand _InsertCmd;
        private SqlCeCommand _DeleteCmd;
        private SqlCeCommand _SelectCmd;
        private SqlCeCommand _UpdateCmd;
        private SqlCeCommand _CountCmd;

        protected SqlCeConnection Connection { get; set; }

        public int Count
        {
            get
            {
                int count = 0;

                try
                {
                    // The connection is opened only from the Closed state, so one that is already
                    // open is reused. The Close call below runs whether or not the query
                    // succeeded.
                    if (Connection.State == System.Data.ConnectionState.Closed)
                    {
                        Connection.Open();
                    }

                    using (SqlCeDataReader reader = CountCmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // The count is read from column 0 of the first row. With no row or a
                            // failure, count stays 0, so a result of 0 can also mean an error that
                            // was only logged.
                            count = reader.GetInt32(0);
                        }
                    }
                }
                catch (Exception e)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to get count: " + e.Message);
                }

                // close database connection
                Connection.Close();
                return count;
            }
        }

        protected DBTableBase(object connection)
        {
            // The connection arrives as object. Anything that is not a SqlCeConnection, including
            // null, fails the cast and throws ArgumentException.
            SqlCeConnection _connection = connection as SqlCeConnection;
            if (_connection == null)
            {
                throw new ArgumentException("connection");
            }
            Connection = _connection;
        }

        protected SqlCeCommand InsertCmd
        {
            get
            {
                // Built once and then reused. Every command property below follows this same lazy
                // pattern.
                if (_InsertCmd == null)
                {
                    _InsertCmd = CreateInsertCmd();
                }
                return _InsertCmd;
            }
        }

        protected SqlCeCommand DeleteCmd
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

        protected SqlCeCommand SelectCmd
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

        protected SqlCeCommand UpdateCmd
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

        protected SqlCeCommand CountCmd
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

        /// <summary>
        /// Each factory returns a command for the subclass's table. The matching property above
        /// calls it once and caches the result.
        /// </summary>
        protected abstract SqlCeCommand CreateInsertCmd();

        protected abstract SqlCeCommand CreateSelectCmd();

        protected abstract SqlCeCommand CreateDeleteCmd();

        protected abstract SqlCeCommand CreateUpdateCmd();

        protected abstract SqlCeCommand CreateCountCmd();
    }
}
