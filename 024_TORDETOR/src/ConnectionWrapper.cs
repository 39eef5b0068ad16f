using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace TORDETOR
{
    /// <summary>
    /// IConnection over one SQLite connection: runs the handlers' parameterised queries. Failures
    /// are published and reported through the return value (-1, null or false), never thrown.
    /// </summary>
    public class ConnectionWrapper : IConnection
    {
        private readonly SQLiteConnection m_oConnection;
        private bool bDisposed = false;

        private ConnectionWrapper(SQLiteConnection connection)
        {
            m_oConnection = connection;
        }

        public static IConnection GetInstance(SQLiteConnection connection)
        {
            return new ConnectionWrapper(connection);
        }

        private SQLiteCommand NewCommand(string sCommandText, ParametersBuilder oParams)
        {
            var command = m_oConnection.CreateCommand();
            command.CommandText = sCommandText;
            if (oParams != null)
            {
                foreach (SQLiteParameter p in oParams)
                {
                    command.Parameters.Add(p);
                }
            }
            Log.Debug(sCommandText);
            return command;
        }

        public int ExecuteNonQuery(string sCommandText)
        {
            return m_oConnection.ExecuteNonQuery(sCommandText);
        }

        public int ExecuteNonQuery(string sCommandText, ParametersBuilder parameters)
        {
            return m_oConnection.ExecuteNonQuery(sCommandText, parameters);
        }

        public bool AnyRowsReturned(string sCommandText, ParametersBuilder oParams)
        {
            try
            {
                using (var command = NewCommand(sCommandText, oParams))
                using (var reader = command.ExecuteReader())
                {
                    return reader.Read();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                return false;
            }
        }

        public DataSet GetDataSet(string sCommandText, ParametersBuilder oParams)
        {
            try
            {
                using (var command = NewCommand(sCommandText, oParams))
                using (var adapter = new SQLiteDataAdapter(command))
                {
                    var dataSet = new DataSet();
                    adapter.Fill(dataSet);
                    return dataSet;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                return null;
            }
        }

        /// <summary>The properties of the first row returned; false when there is none.</summary>
        public bool RunSelectCommand(string command, ParametersBuilder oParams, string[] propertiesToReturn, out Hashtable outProperties)
        {
            outProperties = null;
            try
            {
                using (var sqlCommand = NewCommand(command, oParams))
                using (var reader = sqlCommand.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        var properties = new Hashtable();
                        foreach (string property in propertiesToReturn)
                        {
                            properties[property] = reader[property].ToString();
                        }
                        outProperties = properties;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
            }
            return outProperties != null;
        }

        /// <summary>The named column of the first row as an integer; -1 when none or not a number.</summary>
        public int GetValueAsInt(string sCommandText, ParametersBuilder oParams, string sSIDPropertyName)
        {
            return int.TryParse(GetValue(sCommandText, oParams, sSIDPropertyName), out int value) ? value : -1;
        }

        public string GetValue(string sCommandText, string sSIDPropertyName)
        {
            return GetValue(sCommandText, null, sSIDPropertyName);
        }

        /// <summary>The named column of the first row as text; null when no row comes back.</summary>
        public string GetValue(string sCommandText, ParametersBuilder oParams, string sSIDPropertyName)
        {
            return RunSelectCommand(sCommandText, oParams, new[] { sSIDPropertyName }, out Hashtable properties)
                ? (string)properties[sSIDPropertyName] : null;
        }

        public string GetValue2(string sCommandText, ParametersBuilder oParams, string sPropertyName)
        {
            return GetValue(sCommandText, oParams, sPropertyName);
        }

        /// <summary>
        /// A command on the connection, opened first if closed: the table classes prepare their
        /// commands when they build them, and open and close the connection around each use.
        /// </summary>
        public object CreateCommand()
        {
            if (m_oConnection.State == ConnectionState.Closed)
            {
                m_oConnection.Open();
            }
            return m_oConnection.CreateCommand();
        }

        public ITransaction StartTransaction()
        {
            return new TransactionWrapper(m_oConnection.BeginTransaction());
        }

        public void Dispose()
        {
            if (!bDisposed)
            {
                // The connection belongs to the database object, which disposes of it.
                bDisposed = true;
            }
        }
    }
}
