/*
 * Exposes folder-info table operations through a shared ConnectionHandler. Each public method
 * calls SetMutexAndOpenConnection, runs its table calls and then calls
 * ReleaseMutexAndCloseConnection in a finally block, so the release happens on every path.
 * Exceptions are logged as critical and turned into a default result: null, -1 or false.
 * Parameters arrive in a Hashtable and are read by key, with absent keys left at their defaults.
 */
using daldaTia.iwObjects;
using System;
using System.Collections;
using System.Collections.Generic;
namespace TORDETOR
{
	public class HandleFolderInfo:IFolderInfo
	{
		readonly ConnectionHandler m_oConnectionHandler;
		private HandleFolderInfo(ConnectionHandler connectionHandler)
		{
			m_oConnectionHandler = connectionHandler;
		}
		/// <summary>
		/// Each call builds a new wrapper, and only the ConnectionHandler passed in is shared
		/// between instances.
		/// </summary>
		public static IFolderInfo GetInstance(ConnectionHandler connectionHandler)
		{
			return new HandleFolderInfo(connectionHandler);
		}
		public List<CFolderInfo> GetFoldersRequests(Hashtable htParams)
		{
			List<CFolderInfo> requests = null;
			try
			{
				int nTaskStatus = 0;
				int nRetryCount = 0;
				// A null table leaves both filters at 0.
				if (htParams != null)
				{
					if (htParams["TaskStatus"] != null)
					{
						// The direct casts need boxed int values, so a long or a string under
						// these keys throws, is logged, and leaves the result null.
						nTaskStatus = (int)htParams["TaskStatus"];
					}
					if (htParams["RetryCount"] != null)
					{
						nRetryCount = (int)htParams["RetryCount"];
					}
				}
				m_oConnectionHandler.SetMutexAndOpenConnection();
				requests = Table.FolderInfo.GetFoldersRequests(m_oConnectionHandler.Connection, nTaskStatus, nRetryCount);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return requests;
		}
		public int InsertFolderInfo(CFolderInfo oFolderInfo)
		{
			int insertResult = -1;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				insertResult = Table.FolderInfo.InsertFolderInfo(m_oConnectionHandler.Connection, oFolderInfo);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return insertResult;
		}
		public bool UpdateFolderInfo(Hashtable htParams)
		{
			bool bUpdated = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				int nTaskStatus = 0;
				int nRetryCount = 0;
				// An absent FolderInfo_SID key leaves this default of 1, which passes the > 0
				// check below.
				Int64 nFolderInfoSID = 1;
				if (htParams["TaskStatus"] != null)
				{
					nTaskStatus = (int)htParams["TaskStatus"];
				}	
				// A status of -1 selects the parameterless update, which ignores the SID and the
				// retry count.
				if (nTaskStatus == -1)
				{
					Table.FolderInfo.UpdateTaskStatus(m_oConnectionHandler.Connection);
					bUpdated = true;
				}
				else
				{
					if (htParams["FolderInfo_SID"] != null)
					{
						// Convert.ToInt64 accepts any convertible number or numeric string, unlike
						// the direct int casts.
						nFolderInfoSID = Convert.ToInt64(htParams["FolderInfo_SID"]);
					}
					if (htParams["RetryCount"] != null)
					{
						nRetryCount = (int)htParams["RetryCount"];
					}
					if (nFolderInfoSID > 0)
					{
						// Status takes priority over retry count: TaskStatus 3 with RetryCount 2
						// updates only the status, and both at 0 updates nothing and returns
						// false.
						if (nTaskStatus > 0)
						{
							Table.FolderInfo.UpdateTaskStatus(m_oConnectionHandler.Connection,
											 nFolderInfoSID, nTaskStatus);
							bUpdated = true;
						}
						else if (nRetryCount > 0)
						{
							Table.FolderInfo.UpdateRetryCount(m_oConnectionHandler.Connection,
											 nFolderInfoSID, nRetryCount);
							bUpdated = true;
						}
					}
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
			return bUpdated;
		}
	}
}
