/*
 * Wraps each marking-request database operation in the same guarded sequence: take the connection
 * handler's mutex and open its connection, run one static table call on that connection, log any
 * exception as a warning, then release the mutex and close the connection in a finally block.
 * Instances come only from GetInstance and hold nothing but the given ConnectionHandler, so the
 * connection and mutex belong to that handler, not to this class. Exceptions never reach callers;
 * each method reports failure through a return value instead: -1 rows for Add, false for the
 * boolean methods, and an empty list for Select.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TORVARO.Common;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using static TORDETOR.Table;

namespace TORDETOR
{
    public class HandlerMarkingRequests : IMarkingRequestsQueryHandler
    {
        /// <summary>
        /// Source of both the mutex and the open connection; every public method brackets its table
        /// call with SetMutexAndOpenConnection and ReleaseMutexAndCloseConnection on it.
        /// </summary>
        private readonly ConnectionHandler    m_oConnectionHandler;

        // Private constructor to prevent external instantiation
        private HandlerMarkingRequests
        (
            ConnectionHandler connectionHandler
        )
        {
            m_oConnectionHandler = connectionHandler;
        }

        /// <summary>
        /// Each call builds a new wrapper, so wrappers made from the same ConnectionHandler share
        /// its connection and mutex.
        /// </summary>
        public static IMarkingRequestsQueryHandler GetInstance
        (
            ConnectionHandler connectionHandler
        )
        {
            return new HandlerMarkingRequests(connectionHandler);
        }

        public    int    Add
        (
            System.Collections.Hashtable MarkingRequest
        )
        {
            // Stays -1 when the open or the insert throws, because the catch leaves it unchanged.
            int      nRowsAffected    = -1;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                nRowsAffected = WMarkingRequests.Add(m_oConnectionHandler.Connection, MarkingRequest );
            }
            catch ( Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING_1, exc, exc.Message);
            }
            finally
            {
                // Runs on success and failure alike, including when the open itself threw, so
                // every path reaches the release.
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();   
            }
            return nRowsAffected;
        }

        /// <summary>
        /// Sends the whole list in one table call on one connection; the result is the row count
        /// that call reports, or -1 after an exception.
        /// </summary>
        public int Add(List<System.Collections.Hashtable> listMarkingRequests)
        {
            int nRowsAffected = -1;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                nRowsAffected = WMarkingRequests.Add
                (
                    m_oConnectionHandler.Connection,
                    listMarkingRequests
                );
            }
            catch ( Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING_1, exc, exc.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();   
            }
            return nRowsAffected;
        }

        public bool Delete(List<long> listRequestIds)
        {
            // Starts at -1 so an exception always yields false, since -1 can never equal a list's
            // Count.
            int count = -1;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                count = MarkingRequests.Delete(m_oConnectionHandler.Connection, listRequestIds);
            }
            catch ( Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING_1, exc, exc.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();   
            }
            // Success means every id was deleted: for 3 ids and 2 reported deletions this returns
            // false.
            return (count == listRequestIds.Count);
        }

        public List<Hashtable> Select
        (
            System.Collections.Hashtable htSearchParams
        )
        {
            List<Hashtable> listMarkingRequests = null;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                listMarkingRequests = WMarkingRequests.Select
                (
                    m_oConnectionHandler.Connection,
                    htSearchParams
                );
            }
            catch ( Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING_1, exc, exc.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();   
            }
            // A null result, whether from an exception or from the table call, becomes an empty
            // list, so callers can iterate without a null check.
            return listMarkingRequests ?? new List<Hashtable>();
        }

        public bool    UpdateRetryCount
        (
            List<long> RequestIds
        )
        {
            bool bSucceed = false;
            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                // Compares rows incremented with the number of ids: 5 ids and 4 updated rows gives
                // false.
                bSucceed = (WMarkingRequests.IncrementRetryCount(m_oConnectionHandler.Connection, RequestIds ) == RequestIds.Count);
            }
            catch ( Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING_1, exc, exc.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();   
            }
            return bSucceed;
        }

        public bool    MarkForDeletion
        (
            List<long> RequestIds
        )
        {
            bool bSucceed = false;
            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                // Unlike Delete and UpdateRetryCount, the table call's own boolean is returned as
                // is, with no count comparison.
                bSucceed = WMarkingRequests.MarkItemsToDelete(m_oConnectionHandler.Connection, RequestIds );
            }
            catch ( Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING_1, exc, exc.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();   
            }
            return bSucceed;
        }
    }
}
