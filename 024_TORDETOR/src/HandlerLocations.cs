/*
 * Stores and queries filing locations through one shared ConnectionHandler. Every method that
 * touches the database takes the mutex and opens the connection, makes one WLocations or
 * Table.Locations call, reports any exception, and releases in finally. The MetaDataEncoded flag
 * decides whether input values are HTML-decoded before use. Both Add(Hashtable[]) and
 * GetSuggestions reset the flag to false, so it must be set again before each such call. Failures
 * return a fallback: an empty string, -1, 0, false, null or an empty array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace TORDETOR
{
    //----------------------------------------------------------------------------------------------
    //
    //----------------------------------------------------------------------------------------------
    public class HandlerLocations : ILocationsQueryHandler
    {
        /// <summary>
        /// This handler is used by every method on this instance. Its mutex serializes the database
        /// work.
        /// </summary>
        private readonly ConnectionHandler m_oConnectionHandler;

        //------------------------------------------------------------------------------------------
        public bool MetaDataEncoded { get; set; }

        //------------------------------------------------------------------------------------------
        private HandlerLocations(ConnectionHandler connectionHandler)
        {
            // The constructor is private, so instances come only from GetInstance.
            m_oConnectionHandler = connectionHandler;
        }

        //------------------------------------------------------------------------------------------
        public static HandlerLocations GetInstance(ConnectionHandler connectionHandler)
        {
            return new HandlerLocations(connectionHandler);
        }

        //------------------------------------------------------------------------------------------
        public string Add(Hashtable htInputParams)
        {
            // An empty string is returned if decoding or the add throws.
            string sRetCode = string.Empty;

            try
            {
                // When the flag is true, every value is HTML-decoded into a new table and the
                // caller's Hashtable is not modified. Values become strings, e.g. "&amp;" becomes
                // "&", and a null value throws a NullReferenceException that leads to an empty
                // result.
                if (MetaDataEncoded)
                {
                    Hashtable htDecoded = new Hashtable();
                    IDictionaryEnumerator enumerator = htInputParams.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        htDecoded[enumerator.Key] = WebUtility.HtmlDecode(enumerator.Value.ToString());
                    }
                    htInputParams = htDecoded;
                }
                // Decoding happens before the mutex is taken, so a decoding failure never holds
                // the lock.
                m_oConnectionHandler.SetMutexAndOpenConnection();
                sRetCode = WLocations.Add(m_oConnectionHandler.Connection, htInputParams);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return sRetCode;
        }

        //------------------------------------------------------------------------------------------
        public string[] Add(Hashtable[] htParams)
        {
            List<string> locationList = new List<string>();
            // Every item is added with the same MetaDataEncoded value, because the flag is only
            // reset after the loop. Results keep the input order, and a failed item contributes an
            // empty string.
            foreach (Hashtable item in htParams)
                locationList.Add(Add(item));
            // The flag is reset even for an empty array.
            MetaDataEncoded = false;

            return locationList.ToArray();
        }

        //------------------------------------------------------------------------------------------
        public Hashtable[] GetSuggestions(Hashtable htInputParams)
        {
            Hashtable[] htRetCode = null;

            try
            {
                // This is the opposite condition to Add: values are decoded when the flag is false
                // and passed unchanged when it is true.
                if (!MetaDataEncoded)
                {
                    Hashtable htDecoded = new Hashtable();
                    IDictionaryEnumerator enumerator = htInputParams.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        htDecoded[enumerator.Key] = WebUtility.HtmlDecode(enumerator.Value.ToString());
                    }
                    htInputParams = htDecoded;
                }
                // The flag is reset before the query runs. If decoding throws, this line is
                // skipped and the flag keeps its value.
                MetaDataEncoded = false;
                m_oConnectionHandler.SetMutexAndOpenConnection();
                htRetCode = WLocations.GetFilingSuggestions(m_oConnectionHandler.Connection, htInputParams);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            // Callers get an empty array instead of null when the query fails or finds nothing.
            return htRetCode ?? new Hashtable[0];
        }

        //------------------------------------------------------------------------------------------
        public Hashtable[] GetRecentLocations(int iMaxRows)
        {
            Hashtable[] htRetCode = null;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                htRetCode = Table.Locations.SelectRecent(m_oConnectionHandler.Connection, iMaxRows);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            // Same rule as GetSuggestions: a failure or a null result becomes an empty array.
            return htRetCode ?? new Hashtable[0];
        }

        //------------------------------------------------------------------------------------------
        public int Delete(string sFolderMoniker)
        {
            // -1 is returned when the delete throws.
            int nRetCode = -1;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                nRetCode = WLocations.Delete(m_oConnectionHandler.Connection, sFolderMoniker);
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
        public int DeleteAll()
        {
            // 0 is returned when the delete throws.
            int nRetCode = 0;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                nRetCode = WLocations.DeleteAllHistory(m_oConnectionHandler.Connection);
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
        public Hashtable GetLocationByMoniker(string sMoniker)
        {
            // Stays null when the read throws.
            Hashtable htRetCode = null;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                htRetCode = Table.Locations.GetLocationByMoniker(m_oConnectionHandler.Connection, sMoniker);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return htRetCode;
        }

        //------------------------------------------------------------------------------------------
        public void GetClientMatter(string sMoniker, string sFolderPath, ref string sClient, ref string sMatter)
        {
            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                Tuple<string, string> oClientMatter = Table.Locations.GetClientMatter(
                    m_oConnectionHandler.Connection, sMoniker, sFolderPath);

                // The ref arguments are only overwritten after a successful read. If the read
                // throws or returns null, the caller's values are left as they were.
                sClient = oClientMatter.Item1;
                sMatter = oClientMatter.Item2;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }
        }

        //------------------------------------------------------------------------------------------
        public bool IsLocationExist(string sMoniker)
        {
            // false means either that the location was not found or that the check threw.
            bool bRetCode = false;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                bRetCode = Table.Locations.IsLocationExist(m_oConnectionHandler.Connection, sMoniker);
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
        public string GetFolderPath(string sMoniker)
        {
            // Stays null when the read throws.
            string sRetCode = null;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                sRetCode = Table.Locations.GetFolderPath(m_oConnectionHandler.Connection, sMoniker);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return sRetCode;
        }

        //------------------------------------------------------------------------------------------
        public Hashtable[] GetFolderPathsByMoniker(string[] sMonikers)
        {
            // Unlike GetSuggestions, this returns null on failure rather than an empty array.
            Hashtable[] hoRetCode = null;

            try
            {
                m_oConnectionHandler.SetMutexAndOpenConnection();
                hoRetCode = Table.Locations.GetFolderPathsByMoniker(m_oConnectionHandler.Connection, sMonikers);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }
            finally
            {
                m_oConnectionHandler.ReleaseMutexAndCloseConnection();
            }

            return hoRetCode;
        }
    }
}
