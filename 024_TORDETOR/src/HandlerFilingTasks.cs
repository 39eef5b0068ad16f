/*
 * Runs filing-task queries and updates for IFilingTasksQueryHandler, each between the
 * ConnectionHandler's open and release calls, with failures logged as critical. Most calls go
 * through Table.FilingTasks, while Delete and the list overload of IncrementRetryCount call
 * WFilingTasks. The select methods never return null: a failed or null result becomes an empty
 * FilingTasks or dictionary, so an error and an empty result look the same to callers. Counts
 * return -1 on failure, and the retry increments compare the updated count with what was
 * requested.
 */
using daldaTia.iwObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using dalveMexObjects;

namespace TORDETOR
{
	public class HandlerFilingTasks : IFilingTasksQueryHandler
	{
		readonly ConnectionHandler m_oConnectionHandler;

		private HandlerFilingTasks(ConnectionHandler connectionHandler)
		{
			m_oConnectionHandler = connectionHandler;
		}

		public static IFilingTasksQueryHandler GetInstance(ConnectionHandler connectionHandler)
		{
			return new HandlerFilingTasks(connectionHandler);
		}

		/// <summary>
		/// nDaysInAge is passed straight to WFilingTasks.Delete, and the return value is its count,
		/// or -1 when it throws.
		/// </summary>
		public int Delete(int nDaysInAge)
		{
			int nDeleted = -1;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				nDeleted = WFilingTasks.Delete(m_oConnectionHandler.Connection, nDaysInAge);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return nDeleted;
		}

		public IFilingTasks SelectByEntryIdOrSearchKey(string sEntryId, string sSearchKey, int nMaxRows)
		{
			FilingTasks filingTasks = null;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				filingTasks = Table.FilingTasks.SelectByEntryIdOrSearchKey(m_oConnectionHandler.Connection, sEntryId,
										sSearchKey, nMaxRows);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			// The null-coalescing replacement means callers receive an empty FilingTasks rather
			// than null after a logged failure.
			return filingTasks ?? new FilingTasks();
		}

		public FilingTasks SelectAll(List<int> listRequestIds, int nRetryCount,int nMaxRows)
		{
			FilingTasks filingTasks = null;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				filingTasks = Table.FilingTasks.Select(m_oConnectionHandler.Connection, listRequestIds, nRetryCount, nMaxRows);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			return filingTasks ?? new FilingTasks();
		}

		/// <summary>
		/// Returns a dictionary keyed by int with a Hashtable per entry. The overload below adds a
		/// dtNotOlderThan argument and otherwise behaves the same.
		/// </summary>
		public Dictionary<int, Hashtable> Select(int nLastRequestID, int nRetryCount, int nMaxRows)
		{
			Dictionary<int, Hashtable> htFilingTasks = null;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				htFilingTasks = Table.FilingTasks.Select(m_oConnectionHandler.Connection, nLastRequestID, nRetryCount, nMaxRows);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}

			return htFilingTasks ?? new Dictionary<int, Hashtable>();
		}

		public Dictionary<int, Hashtable> Select(int nLastRequestID, int nRetryCount, int nMaxRows, DateTime dtNotOlderThan)
		{
			Dictionary<int, Hashtable> htFilingTasks = null;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				htFilingTasks = Table.FilingTasks.Select(m_oConnectionHandler.Connection, nLastRequestID, nRetryCount, nMaxRows, dtNotOlderThan);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}

			return htFilingTasks ?? new Dictionary<int, Hashtable>();
		}

		public bool IncrementRetryCount(int nFilingRequestID)
		{
			int nUpdated = -1;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				nUpdated = Table.FilingTasks.IncrementRetryCount(m_oConnectionHandler.Connection, nFilingRequestID);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			// Returns true only when exactly one row changed, so zero rows or a failure (-1) gives
			// false.
			return (nUpdated == 1);
		}

		public bool IncrementRetryCount(List<int> listFilingRequestIds)
		{
			int nUpdated = -1;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				nUpdated = WFilingTasks.IncrementRetryCount(m_oConnectionHandler.Connection, listFilingRequestIds);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			// Returns true only when the updated count equals the number of IDs, so 3 IDs with 2
			// rows updated gives false. A null list makes the comparison int against null, which
			// is false, and an empty list gives true only if the call returned 0.
			return (nUpdated == listFilingRequestIds?.Count);
		}

		public int UpdateStatus(IFilingTask filingTask, int taskStatus)
		{
			int nUpdated = -1;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				nUpdated = Table.FilingTasks.UpdateStatus(m_oConnectionHandler.Connection, filingTask, taskStatus);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.Message);
			}
			finally
			{
				m_oConnectionHandler.ReleaseMutexAndCloseConnection();
			}
			// The raw count is passed through, and it is -1 on failure.
			return nUpdated;
		}
	}
}
