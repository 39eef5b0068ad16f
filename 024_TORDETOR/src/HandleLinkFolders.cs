/*
 * Wraps link-folder table operations behind ILinkFolders. Each method calls
 * SetMutexAndOpenConnection, runs the table call, and then calls ReleaseMutexAndCloseConnection in
 * finally. Failures are logged and reported as false or a null list. A database name that is null,
 * empty or "*" widens reads and deletes to every database. Inserts are skipped when a matching
 * link already exists.
 */
using daldaTia.iwObjects;
using System;
using System.Collections.Generic;
namespace TORDETOR
{
	public class HandleLinkFolders : ILinkFolders
	{
		readonly ConnectionHandler m_oConnectionHandler;

		private HandleLinkFolders(ConnectionHandler connectionHandler)
		{
			m_oConnectionHandler = connectionHandler;
		}

		public static ILinkFolders GetInstance(ConnectionHandler connectionHandler)
		{
			return new HandleLinkFolders(connectionHandler);
		}

		/// <summary>
		/// Database name and folder ID come in the opposite order from UpdateLinkFolder, so check
		/// the argument order when calling either method.
		/// </summary>
		public bool InsertLinkFolder(string sFolderEntryID, string sStoreEntryID,
				string sFolderName, string sDatabaseName, string sFolderID, long serverSID)
		{
			bool bInserted = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				// The existence check and the add both run within the same mutex hold, and the
				// method returns false when the link already exists.
				if (!Table.LinkFolders.Exists(m_oConnectionHandler.Connection, sFolderEntryID, sDatabaseName, sFolderID))
				{
					bInserted = Table.LinkFolders.Add(m_oConnectionHandler.Connection, sFolderEntryID, sStoreEntryID,
										sFolderName, sDatabaseName, sFolderID, serverSID);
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
			return bInserted;
		}

		public bool UpdateLinkFolder(string sFolderEntryID, string sStoreEntryID, string sFolderName,
				string sFolderID, string sDatabaseName, long serverSID)
		{
			bool bUpdated = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				Table.LinkFolders.Update(m_oConnectionHandler.Connection, sFolderEntryID, sStoreEntryID, sFolderName,
											sFolderID, sDatabaseName, serverSID);
				// Reports success whenever Update does not throw, whatever number of rows it
				// changed.
				bUpdated = true;
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return bUpdated;
		}

		public List<CLinkFolder> GetLinkFolders(string sDatabaseName)
		{
			List<CLinkFolder> linkFolders = null;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				// Returns null when an exception is caught, and an empty or "*" name reads all
				// rows.
				if (string.IsNullOrEmpty(sDatabaseName) || sDatabaseName == "*")
				{
					linkFolders = Table.LinkFolders.GetAllLinkFolders(m_oConnectionHandler.Connection);
				}
				else
				{
					linkFolders = Table.LinkFolders.GetLinkFolders(m_oConnectionHandler.Connection, sDatabaseName);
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
			return linkFolders;
		}

		public List<CLinkFolder> GetLinkFolder(string sFolderID)
		{
			List<CLinkFolder> linkFolders = null;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				// Returns a list even though it looks up a single folder ID, and returns null on
				// failure.
				linkFolders = Table.LinkFolders.GetLinkFolder(m_oConnectionHandler.Connection, sFolderID);

			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return linkFolders;
		}

		public bool DeleteLinkFolders(string sDatabaseName, string sFolderID, string strOutlookFolderID)
		{
			bool bDeleted = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				// There are three delete scopes: "*" or an empty name deletes all links; a name
				// with no folder ID deletes that database's links; otherwise links are removed by
				// database, folder ID and Outlook folder ID. strOutlookFolderID is used only in
				// the last case.
				if (string.IsNullOrEmpty(sDatabaseName) || sDatabaseName == "*")
				{
					Table.LinkFolders.DeleteAll(m_oConnectionHandler.Connection);
				}
				else
				{
					if (string.IsNullOrEmpty(sFolderID))
					{
						Table.LinkFolders.Delete(m_oConnectionHandler.Connection, sDatabaseName);
					}
					else
					{
						Table.LinkFolders.Delete(m_oConnectionHandler.Connection, sDatabaseName, sFolderID, strOutlookFolderID);
					}
				}
				// Returns true whenever no exception occurred, even if nothing matched.
				bDeleted = true;
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return bDeleted;
		}
	}
}
