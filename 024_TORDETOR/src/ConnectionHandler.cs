/*
 * Serializes use of one SQLite connection: a caller takes the handler's mutex and opens the
 * connection if it is closed, works through the Connection wrapper, then closes the connection and
 * releases the mutex. The two calls must be paired on the same thread, because a Mutex is owned by
 * the thread that acquired it and only that thread may release it.
 */
using System;
using System.Data.SQLite;
using System.Threading;

namespace TORDETOR
{
    public class ConnectionHandler : IDisposable
    {
        private readonly SQLiteConnection m_oConnection = null;
        /// <summary>
        /// Unnamed and initially unowned, so it only orders callers inside this process.
        /// </summary>
        private readonly Mutex m_oMutex = new Mutex(false);
        private bool bDisposed = false;
        public IConnection Connection { get; private set; }

        /// <summary>
        /// Private; instances are created through GetInstance.
        /// </summary>
        ConnectionHandler(SQLiteConnection connection)
        {
            m_oConnection = connection;
            Connection = ConnectionWrapper.GetInstance(m_oConnection);
        }

        public static ConnectionHandler GetInstance(SQLiteConnection connection)
        {
            return new ConnectionHandler(connection);
        }

        public void SetMutexAndOpenConnection()
        {
            m_oMutex.WaitOne();
            if (m_oConnection.State == System.Data.ConnectionState.Closed)
            {
                m_oConnection.Open();
            }
        }

        public void ReleaseMutexAndCloseConnection()
        {
            m_oConnection.Close();
            m_oMutex.ReleaseMutex();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDispose)
        {
            if (bDispose && !bDisposed)
            {
                try
                {
                    m_oMutex?.Dispose();
                }
                catch { }

                Connection.Dispose();
            }
            bDisposed = true;
        }
    }
}
