/*
 * Reads and updates tracker jobs for ITrackerJobs between the ConnectionHandler's open and release
 * calls, logging failures as critical. GetAllTrackerJobs queries each request ID in turn and
 * merges the jobs. GetPendingTrackerRequestIds fetches all pending jobs in one call and groups
 * them by request ID. Result collections are created before the try, so a failure partway returns
 * whatever was gathered so far, and the update methods return false on failure.
 */
using daldaTia.iwObjects;
using System;
using System.Collections.Generic;
using dalveMexObjects;

namespace TORDETOR
{
	public class HandlerTrackJobs : ITrackerJobs
	{
		readonly ConnectionHandler m_oConnectionHandler;

		private HandlerTrackJobs(ConnectionHandler connectionHandler)
		{
			m_oConnectionHandler = connectionHandler;
		}

		public static ITrackerJobs GetInstance(ConnectionHandler connectionHandler)
		{
			return new HandlerTrackJobs(connectionHandler);
		}

		public TrackerJobs GetAllTrackerJobs(List<int> requestIds, int nMaxRetryCount)
		{
			TrackerJobs allJobs = new TrackerJobs();
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();

				// All IDs are queried under one mutex hold, and a null list throws here and yields
				// an empty TrackerJobs.
				foreach (int nRequestId in requestIds)
				{
					allJobs.AddRange(Table.TrackerJobs.GetTrackerJobs(
														m_oConnectionHandler.Connection,
														nRequestId, nMaxRetryCount));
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

			return allJobs;
		}

		public Dictionary<int, TrackerJobs> GetPendingTrackerRequestIds(int nMaxRetryCount)
		{
			Dictionary<int, TrackerJobs> htPendingJobs = new Dictionary<int, TrackerJobs>();
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();

				TrackerJobs allPendingTrackerJobs = Table.TrackerJobs.GetPendingTrackerRequestIds(
															m_oConnectionHandler.Connection,
																		nMaxRetryCount);

				// Groups jobs in the order they are returned: jobs with RequestId 7, 9, 7 give {7:
				// two jobs, 9: one job}, keeping each group's order.
				foreach (ITrackerJob job in allPendingTrackerJobs.GetJobs())
				{
					if (!htPendingJobs.ContainsKey(job.RequestId))
					{
						htPendingJobs[job.RequestId] = new TrackerJobs();
					}
					htPendingJobs[job.RequestId].Add(job);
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

			return htPendingJobs;
		}

		public bool IncrementTrackerJobRetryCount(int nJobID)
		{
			bool bUpdated = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				// Passes through the table call's bool, with false also covering an exception.
				bUpdated = Table.TrackerJobs.IncrementRetryCount(
								  m_oConnectionHandler.Connection, nJobID);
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

		public bool SetDocumentIdOnTrackerJob(int nFilingTaskSID, string sDocumentID)
		{
			bool bUpdated = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				bUpdated = Table.TrackerJobs.SetDocumentId(m_oConnectionHandler.Connection,
															nFilingTaskSID, sDocumentID);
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

		public bool UpdateTrackerJobStatus(int nJobID, int nStatus)
		{
			bool bUpdated = false;
			try
			{
				m_oConnectionHandler.SetMutexAndOpenConnection();
				// The status value is passed through unchecked, and the result is false if the
				// call throws.
				bUpdated = Table.TrackerJobs.UpdateStatus(m_oConnectionHandler.Connection, nJobID, nStatus);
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
