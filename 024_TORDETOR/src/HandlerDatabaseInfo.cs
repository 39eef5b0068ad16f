/*
 * Reads the database GUID through the shared ConnectionHandler and keeps it in the instance after
 * the first non-empty read.
 */
using daldaTia.iwObjects;
using System;

namespace TORDETOR
{
	public class HandlerDatabaseInfo : IDatabaseInfo
	{
		readonly ConnectionHandler m_oConnectionHandler;
		string m_sDatabaseGUID = null;

		private HandlerDatabaseInfo(ConnectionHandler connectionHandler)
		{
			m_oConnectionHandler = connectionHandler;
		}
		public static HandlerDatabaseInfo GetInstance(ConnectionHandler connectionHandler)
		{
			return new HandlerDatabaseInfo(connectionHandler);
		}

		public string GUID
		{
			get
			{
				try
				{
					m_oConnectionHandler.SetMutexAndOpenConnection();
					// The mutex is still taken on every get, even once the value is cached. A null
					// or empty result is queried again next time, and on failure the getter
					// returns whatever is cached, possibly null.
					if (string.IsNullOrEmpty(m_sDatabaseGUID))
					{
						m_sDatabaseGUID = Table.DatabaseInfo.GetDatabaseGUID(m_oConnectionHandler.Connection);
					}
				}
				catch (Exception ex)
				{
					WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
				}
				finally
				{
					m_oConnectionHandler.ReleaseMutexAndCloseConnection();
				}
				return m_sDatabaseGUID;
			}
		}
	}
}
