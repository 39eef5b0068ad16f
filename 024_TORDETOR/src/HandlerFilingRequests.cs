/*
 * Exposes filing-request storage through IFilingRequests. Every method follows the same pattern:
 * take the mutex and open the shared connection, call one table or W* routine, report any
 * exception, and release in finally. Failures never reach the caller. Each method instead returns
 * its own fallback: -1, 0, false or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace TORDETOR
{
    //----------------------------------------------------------------------------------------------
    //
    //----------------------------------------------------------------------------------------------
    public class HandlerFilingRequests : IFilingRequests
    {
        /// <summary>
        /// This handler is shared by every call on the instance. Its mutex makes each method's work
        /// exclusive for as long as the connection is open.
        /// </summary>
        private readonly ConnectionHandler m_oConnectionHandler;

        //------------------------------------------------------------------------------------------
        private HandlerFilingRequests(ConnectionHandler connectionHandler)
        {
            m_oConnectionHandler = connectionHandler;
        }

        //------------------------------------------------------------------------------------------
        public static IFilingRequests GetInstance(ConnectionHandler connectionHandler)
        {
            // The constructor is private, so callers go through this method and receive the
            // instance typed as the interface.
            return new HandlerFilingRequests(connectionHandler);
        }

        //------------------------------------------------------------------------------------------
        public int Add(Hashtable htInputParams, Hashtable[] htEMails, IWEnumerableProfile profile)
        {
            // -1 is returned when the insert throws or its result cannot be converted to an int.
            int headerID = -1;

            try
            {
                // This must come before any use of Connection. The matching release in finally
                // runs whether or not the work succeeded.
                m_oConnectionHandler.SetMutexAndOpenConnection();
                headerID =
                    Convert.ToInt32(WFilingRequests.Insert(m_oConnectionHandler.Connection, htInputParams, htEMails, profile));
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return headerID;
        }

        //------------------------------------------------------------------------------------------
        public bool Delete(List<int> listRequestIds)
        {
            bool bRetCode = false;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                // Profile rows for the ids are removed before the request rows. If this call
                // throws, the request delete is skipped and false is returned.
                Table.FilingProfile.Delete(m_oConnectionHandler.Connection, listRequestIds);
                // Only the request-table delete decides the returned value.
                bRetCode = Table.FilingRequest.Delete(m_oConnectionHandler.Connection, listRequestIds);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return bRetCode;
        }

        //------------------------------------------------------------------------------------------
        public int DeleteOldFilingRequests(int nNoOfDaysBeforeDelete)
        {
            int nRetCode = 0;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                // Returns what the table routine reports, or 0 if it throws.
                nRetCode = Table.FilingRequest.DeleteOldFilingRequests(m_oConnectionHandler.Connection, nNoOfDaysBeforeDelete);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return nRetCode;
        }

        //------------------------------------------------------------------------------------------
        public int GetLastRequestID()
        {
            int nRequestID = -1;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                string sRequestID = Table.FilingRequest.GetLastRequestID(m_oConnectionHandler.Connection);

                // A null or empty id gives -1. A non-numeric string throws from Convert.ToInt32,
                // is reported, and also gives -1.
                if (!string.IsNullOrEmpty(sRequestID))
                {
                    nRequestID = Convert.ToInt32(sRequestID);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return nRequestID;
        }

        //------------------------------------------------------------------------------------------
        public int GetRequestID(string sEmailEntryID, string sFolderID)
        {
            int nRetCode = 0;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                // 0 is returned when the lookup throws.
                nRetCode = WFilingRequests.GetRequestID(m_oConnectionHandler.Connection, sEmailEntryID, sFolderID);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return nRetCode;
        }

        //------------------------------------------------------------------------------------------
        public int UpdateFilingStatuses(Hashtable htParams)
        {
            int nRetCode = 0;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                // 0 is returned when the update throws, so 0 cannot tell a failure from an update
                // that changed nothing.
                nRetCode = WFilingStatuses.Update(m_oConnectionHandler.Connection, htParams);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return nRetCode;
        }

        //------------------------------------------------------------------------------------------
        public IWEnumerableProfile GetProfileForRequest(int nRequestId)
        {
            // Stays null if the read throws.
            IWEnumerableProfile oProfile = null;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                oProfile = Table.FilingProfile.GetProfile(m_oConnectionHandler.Connection, nRequestId);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return oProfile;
        }
    }
}
