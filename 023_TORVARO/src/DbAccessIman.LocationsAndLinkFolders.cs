/*
 * Stores and reads the local SQL Server Compact data behind filing: sent-item records, location
 * suggestions ranked by frequency or found by email metadata, removal of suggestions, link-folder
 * rows, and the multi-table write that turns one filing request into request, email, location,
 * task and tracker rows. The public methods take the shared m_oMutex (RemoveSuggestion does so
 * through RemoveSuggestionNew). They initialise the database through InitializeDb when
 * _DatabaseInitialized is false, and they open the shared _sqlceConnectionObject when it is
 * closed. Most of them close that connection again in finally, while InsertIntoFilingRequest
 * closes it only if it opened it itself. Errors are logged through DbAccessLog and reported as
 * empty, null, false or error-code results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using daldaTia.IWInterfaces;

namespace TORVARO
{
  public partial class DbAccessIman : IDisposable
  {
    #region SENT AND FILING SUGGESTIONS UTILS
    /// <summary>
    /// Inserts one SENT_ITEMS row for the request and location, then reads back its SID by
    /// RequestID and returns it as a string. It returns "" when the database is not initialised or
    /// when anything throws, because every failure ends in the outer catch.
    /// </summary>
    private string AddTo_SentItems(string strRequestId, string strLocationId, ref Hashtable htInputParams, ref int errorcode)
    {
      string strSentItemsId = "";
      string strTaskStatus = "0";
      string strSent_Subject = "";
      string strSent_FromAddress = "";
      // Placeholder only; it is used just when htInputParams carries a CreateTime, since the
      // insert below needs that value to be present.
      DateTime strSent_CreateTime = DateTime.Now;
      int retryCount = 0;

      try
      {
        if (_DatabaseInitialized)
        {
          using (SqlCeCommand _sqlceCmdObject = _sqlceConnectionObject.CreateCommand())
          {
            using (SqlCeTransaction _sqlceTransactionObject = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
            {
              _sqlceCmdObject.Connection = _sqlceConnectionObject;
              _sqlceCmdObject.Transaction = _sqlceTransactionObject;

              strSent_Subject = InputParser.GetValueByName(htInputParams, "Subject");
              strSent_FromAddress = InputParser.GetValueByName(htInputParams, "FromAddress");
              // A CreateTime entry that is not a DateTime throws InvalidCastException here, which
              // the outer catch logs before the method returns "".
              DateTime? tempTime = (DateTime?)htInputParams["CreateTime"];
              if(tempTime != null)
              {
                strSent_CreateTime = tempTime.Value;
              }

              // The insert runs only if CreateTime, FromAddress and Subject are all present.
              // Otherwise the transaction is never committed, but the SID lookup below still runs.
              if (tempTime != null && !string.IsNullOrEmpty(strSent_FromAddress) && !string.IsNullOrEmpty(strSent_Subject))
              {
                // Builds the literal as a four-digit year, then two-digit month, day, hour, minute
                // and second, then three-digit milliseconds, for example 0005-03-09 07:04:02.008
                // for single-digit parts. The literal is spliced into the SQL text below rather
                // than bound as a parameter.
                string createTimeString = string.Format(
                  "{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
                  strSent_CreateTime.Year,
                  strSent_CreateTime.Month,
                  strSent_CreateTime.Day,
                  strSent_CreateTime.Hour,
                  strSent_CreateTime.Minute,
                  strSent_CreateTime.Second,
                  strSent_CreateTime.Millisecond
                );

                // RetryCount (0) and TaskStatus ("0") are written as literals, so every new sent
                // item starts with no retries and status 0.
                _sqlceCmdObject.CommandText = "INSERT INTO SENT_ITEMS(RequestID, LocationID, Subject, CreateTime, FromAddress, RetryCount, TaskStatus) VALUES (@RequestID, @LocationID, @Subject,'" + createTimeString + "', @FromAddress, " + retryCount + "," + strTaskStatus + ")";
                _sqlceCmdObject.Parameters.AddWithValue("@RequestID", strRequestId ?? string.Empty);
                _sqlceCmdObject.Parameters.AddWithValue("@LocationID", strLocationId ?? string.Empty);
                _sqlceCmdObject.Parameters.AddWithValue("@Subject", strSent_Subject);
                _sqlceCmdObject.Parameters.AddWithValue("@FromAddress", strSent_FromAddress);

                try
                {
                  DbAccessLog.Write(LOG_LEVEL.INFO, _sqlceCmdObject.CommandText);
                  // errorcode receives the affected-row count, which is 1 for a successful single
                  // insert.
                  errorcode = _sqlceCmdObject.ExecuteNonQuery();
                }
                catch (System.Data.SqlServerCe.SqlCeException SQLEx)
                {
                  DbAccessLog.Write(LOG_LEVEL.ERROR, SQLEx.Message + " " + _sqlceCmdObject.CommandText + " occured on Insert into SENT_ITEMS.");
                  // An error with native code 25016 is logged and then tolerated, and the
                  // transaction is still committed. Any other SQL CE error rolls back and rethrows
                  // to the outer catch, so the method returns "".
                  if (SQLEx.NativeError != 25016)
                  {
                    if (_sqlceTransactionObject != null)
                    {
                      _sqlceTransactionObject.Rollback();
                    }
                    throw;
                  }
                }
                _sqlceTransactionObject.Commit();
              }
            }
          }
          // The SID is looked up in a separate command outside the transaction. It runs even when
          // no insert happened, so an existing row with the same RequestID can still yield an id.
          using (SqlCeCommand _sqlceCmdObject = _sqlceConnectionObject.CreateCommand())
          {
            _sqlceCmdObject.Connection = _sqlceConnectionObject;
            _sqlceCmdObject.CommandText = "SELECT SID FROM SENT_ITEMS with (nolock) WHERE RequestID = @RequestID ";
            _sqlceCmdObject.Parameters.AddWithValue("@RequestID", strRequestId ?? string.Empty);
            using (SqlCeDataReader _iReader = _sqlceCmdObject.ExecuteReader())
            {
              // With several matching rows, each Read overwrites strSentItemsId, so the SID of the
              // last row read is the one returned.
              while (_iReader.Read())
                strSentItemsId = _iReader["SID"].ToString();
              _iReader.Close();
            }
          }
        }
      }
      catch (Exception ex)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " occured on Insert into SENT_ITEMS.");
      }
      return strSentItemsId;
    }
#endregion


    /// <summary>
    /// Runs RECENT_LOCATIONS_QUERY capped at iMaxRows and maps the rows through LocationResultSet,
    /// adding a Frequency field. It returns an empty array if initialisation fails, and null when
    /// no rows come back or an exception is logged.
    /// </summary>
    public Hashtable[] ReadLocFrequencyTable(ref int errorCode, int iMaxRows)
    {
      // Held until the finally block, so the early return after a failed InitializeDb still
      // releases it.
      m_oMutex.WaitOne();
      string strTraceMsg = "************** GetLastFrequentLocations Start **************";
      DbAccessLog.Write(LOG_LEVEL.VERBOSE, strTraceMsg);
      Hashtable[] locationHash = null;
      try
      {
        if (!_DatabaseInitialized)
          if (!InitializeDb()) return new Hashtable[0];

        if (_sqlceConnectionObject.State == ConnectionState.Closed)
        {
          _sqlceConnectionObject.Open();
        }
        using (SqlCeCommand localCmd = _sqlceConnectionObject.CreateCommand())
        {
          // iMaxRows replaces placeholder {0} of the query text. For example, 10 formats the query
          // for ten rows.
          localCmd.CommandText = String.Format(RECENT_LOCATIONS_QUERY, iMaxRows);
          using (SqlCeDataAdapter da = new SqlCeDataAdapter(localCmd))
          {
            using (DataSet ds = new DataSet())
            {
              da.Fill(ds);
              if (ds.Tables[0].Rows.Count > 0)
              {
                LocationResultSet locSet =
                  new LocationResultSet(ds.Tables[0].Rows);

                // Adds Frequency to the fields LocationResultSet copies into each hashtable, next
                // to the fields it maps by default.
                locSet.FieldList.Add("Frequency", "Frequency");

                locationHash = locSet.ToHashTableArray();
              }
              else
              {
                DbAccessLog.Write(LOG_LEVEL.WARN, "GetLastFrequentLocations - No records found...");
              }
            }
          }
        }
      }
      catch (System.Data.SqlServerCe.SqlCeException sqlExc)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, sqlExc.Message + " was encountered on ReadLocFrequencyTable.");
      }
      catch (Exception exc)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, exc.Message + " was encountered on ReadLocFrequencyTable.");
      }
      finally
      {
        m_oMutex.ReleaseMutex();
      }
      strTraceMsg = "************** GetLastFrequentLocations End **************";
      DbAccessLog.Write(LOG_LEVEL.VERBOSE, strTraceMsg);
      return locationHash;
    }

    public Hashtable[] ReadLocationsTable(ref int errorCode)
    {
      string strTraceMsg = "************** GetLocations Start **************";
      DbAccessLog.Write(LOG_LEVEL.VERBOSE, strTraceMsg);
      strTraceMsg = "************** GetLocations End **************";
      DbAccessLog.Write(LOG_LEVEL.VERBOSE, strTraceMsg);
      return null;
    }

    /// <summary>
    /// Tries the suggestion queries in _QueryOrder order and returns the hashtables of the first
    /// query that yields rows. It returns null when none does or on error, and an empty array for
    /// null input or failed initialisation.
    /// </summary>
    public Hashtable[] GetLocationsBasedonEmailMetaDataSearch(Hashtable htInputParams)
    {
      m_oMutex.WaitOne();
      Hashtable[] locationHash = null;
      // listMonikers is shared state and is emptied on every search before the null-input check,
      // so even a rejected call clears it.
      listMonikers.Clear();
      string strTraceMsg = "************** GetLocations Based on MetaData Start **************";
      DbAccessLog.Write(LOG_LEVEL.INFO, strTraceMsg);
      try
      {
        // This return sits inside the try, so the finally block still releases the mutex.
        if (htInputParams == null)
        {
          return new Hashtable[0];
        }
        if (!_DatabaseInitialized)
        {
          if (!InitializeDb()) return new Hashtable[0];
        }
        if (_sqlceConnectionObject.State == ConnectionState.Closed)
        {
          _sqlceConnectionObject.Open();
        }

        InputParser inputParser = new InputParser(htInputParams);
        SuggestionQueryBuilder queryBuilder = new SuggestionQueryBuilder(inputParser);
        // Order matters: a later context is queried only when every earlier one returned no rows.
        for (int i = 0; i < _QueryOrder.Count; i++)
        {
          // The Subject context is never queried here, whatever its place in _QueryOrder.
          if (QueryContext.Subject == (QueryContext)_QueryOrder[i])
            continue;

          string sQueryString = queryBuilder.GetQuery((QueryContext)_QueryOrder[i]);
          // The builder returns an empty query for a context it cannot build from the input, and
          // that context is skipped.
          if (string.IsNullOrEmpty(sQueryString))
            continue;

          DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Query Item = " + ((QueryContext)_QueryOrder[i]).ToString());
          DbAccessLog.Write(LOG_LEVEL.VERBOSE, "sQueryString = " + sQueryString);

          using (SqlCeCommand localCmd = _sqlceConnectionObject.CreateCommand())
          {
            using (SqlCeDataAdapter da = new SqlCeDataAdapter(localCmd))
            {
              using(DataSet ds = new DataSet())
              {
                localCmd.CommandText = sQueryString;
                da.Fill(ds);
                if (ds.Tables[0].Rows.Count != 0)
                {
                  LocationResultSet locSet =
                    new LocationResultSet(ds.Tables[0].Rows);

                  locSet.FieldList.Add("FiledTime", "FiledTime");
                  locSet.FieldList.Add("LocationId", "LocationId");

                  // For sender matches the Actor column is exported as Address, and the rows are
                  // ordered by the actors from the input.
                  if ((QueryContext)_QueryOrder[i] == QueryContext.Sender)
                  {
                    locSet.FieldList.Add("Actor", "Address");
                    locSet.RecipientSortOrder = inputParser.Actors;
                  }

                  locationHash = locSet.ToHashTableArray();

                  // Leaves the loop on the first non-empty result, so at most one query
                  // contributes to the returned array.
                  break;
                }
                else
                {
                  DbAccessLog.Write(LOG_LEVEL.INFO, "No records found");
                }
              } // using(DataSet)
            } // using(SqlCeDataAdapter)
          } // using(SqlCeCommand)
        } // for
      }
      catch (Exception exc)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, exc.Message + " was encountered on GetLocationsBasedonEmailMetaDataSearch.");
      }
      finally
      {
        m_oMutex.ReleaseMutex();
      }
      strTraceMsg = "************** GetLocations Based on MetaData End **************";
      DbAccessLog.Write(LOG_LEVEL.INFO, strTraceMsg);
      return locationHash;
    }
        
    /// <summary>
    /// Wrapper around RemoveSuggestionNew that returns its result. It maps any exception that still
    /// escapes to the SQL CE native error code or -1, and closes the shared connection afterwards.
    /// </summary>
    public int RemoveSuggestion(ref Hashtable htParams)
    {
      int iRet = -1;

      try
      {
        iRet = RemoveSuggestionNew(ref htParams);
      }
      catch (SqlCeException SqlEx)
      {
        iRet = SqlEx.NativeError;
        DbAccessLog.Write(LOG_LEVEL.ERROR, "SQLCeException at RemoveSuggestion: " + SqlEx.Message + SqlEx.StackTrace);
      }
      catch (Exception ex)
      {
        iRet = -1;
        DbAccessLog.Write(LOG_LEVEL.ERROR, "Exception at RemoveSuggestion: " + ex.Message + ex.StackTrace);
      }
      finally
      {
        if (_sqlceConnectionObject != null)
          _sqlceConnectionObject.Close();
      }

      return iRet;
    }

    /// <summary>
    /// Deletes every LOCATIONS row with the given Moniker, then deletes the conversations no longer
    /// linked to any location, all in one serialisable transaction. It returns the row count of the
    /// second delete, -1 on bad input or setup failure, or the native error code of a
    /// SqlCeException.
    /// </summary>
    public int RemoveSuggestionNew(ref Hashtable htParams)
    {
      int iRet = -1;

      try
      {
        m_oMutex.WaitOne();

        string sMoniker = InputParser.GetValueByName(htParams, "Moniker");
        // A missing or empty Moniker returns -1 without touching the database. The finally block
        // still closes the connection and releases the mutex.
        if (string.IsNullOrEmpty(sMoniker))
        {
          DbAccessLog.Write(LOG_LEVEL.ERROR, "dbAccessIman.RemoveSuggestionNew: Invalid param - Moniker");
          return iRet;
        }

        if (!_DatabaseInitialized)
        {
          if (!InitializeDb())
          {
            DbAccessLog.Write(LOG_LEVEL.ERROR, "RemoveSuggestionNew: Failed to initialize db");
            return iRet;
          }
        }

        if (_sqlceConnectionObject.State == ConnectionState.Closed)
        {
          _sqlceConnectionObject.Open();
          // Checked again after Open so that a connection that still reports Closed is reported as
          // a failure instead of being used.
          if (_sqlceConnectionObject.State == ConnectionState.Closed)
          {
            DbAccessLog.Write(LOG_LEVEL.ERROR, "RemoveSuggestionNew: Failed to open SQL connection");
            return iRet;
          }
        }

        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "RemoveSuggestionNew: Moniker: " + sMoniker);

        using (SqlCeCommand localCmd = _sqlceConnectionObject.CreateCommand())
        {
          // Both deletes share this transaction, so a failure in either one rolls back the
          // location removal as well.
          using (SqlCeTransaction _sqlceTransactionObject = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
          {
            try
            {
              localCmd.Connection = _sqlceConnectionObject;
              localCmd.Transaction = _sqlceTransactionObject;
                          
              localCmd.CommandText = "DELETE FROM LOCATIONS WHERE SID IN (SELECT SID FROM LOCATIONS WHERE Moniker = @Moniker)";
              localCmd.Parameters.AddWithValue("@Moniker", sMoniker);

              DbAccessLog.Write(LOG_LEVEL.VERBOSE, "RemoveSuggestionNew: DELETE from Locations: " + localCmd.CommandText);

              iRet = localCmd.ExecuteNonQuery();

              DbAccessLog.Write(LOG_LEVEL.VERBOSE, "RemoveSuggestionNew: " + iRet + " rows affected");

              // Clears the Moniker parameter, so the second statement runs without a leftover
              // parameter.
              localCmd.Parameters.Clear();
              // Removes orphaned conversations, meaning those whose SID no longer appears as a
              // ConversationId in CONVERSATIONS_LOCATIONS. Rows left without links by the first
              // delete are cleaned up here.
              localCmd.CommandText = "DELETE FROM CONVERSATIONS WHERE SID NOT IN (SELECT ConversationId FROM CONVERSATIONS_LOCATIONS)";

              DbAccessLog.Write(LOG_LEVEL.VERBOSE, "RemoveSuggestionNew: DELETE from CONVERSATIONS: " + localCmd.CommandText);

              // Overwrites the LOCATIONS count, so the caller only sees how many CONVERSATIONS
              // rows were removed.
              iRet = localCmd.ExecuteNonQuery();

            }
            catch 
            {
              if (_sqlceTransactionObject != null)
              {
                _sqlceTransactionObject.Rollback();
              }
              throw;
            }
            _sqlceTransactionObject.Commit();

            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "RemoveSuggestionNew: " + iRet + " rows affected");
          }
        }
      }
      catch (SqlCeException SqlEx)
      {
        // NativeError becomes the return value, so callers get a SQL CE error code instead of -1.
        iRet = SqlEx.NativeError;
        DbAccessLog.Write(LOG_LEVEL.ERROR, "SQLCeException at RemoveSuggestionNew: " + SqlEx.Message + SqlEx.StackTrace);
      }
      catch (Exception ex)
      {
        iRet = -1;
        DbAccessLog.Write(LOG_LEVEL.ERROR, "Exception at RemoveSuggestionNew: " + ex.Message + ex.StackTrace);
      }
      finally
      {
        if (_sqlceConnectionObject != null)
          _sqlceConnectionObject.Close();
        m_oMutex.ReleaseMutex();
      }

      return iRet;
    }

    /// <summary>
    /// Adds a LINK_FOLDERS row unless one already exists with the same FolderEntryID, DatabaseName
    /// and FolderID. Null strings are stored as empty strings, so inserting the same folder twice
    /// is a no-op.
    /// </summary>
    public bool InsertLinkFolder(string folder_entryid, string store_entryid, string folder_name, string folder_id, string databaseName, long dbsid)
    {
      bool bRet = false;
      try
      {
        m_oMutex.WaitOne();

        if (_DatabaseInitialized || InitializeDb())
        {
          if (_sqlceConnectionObject.State == ConnectionState.Closed)
          {
            _sqlceConnectionObject.Open();
          }
          DbAccessLog.Write(LOG_LEVEL.VERBOSE, "LINK_FOLDERS: INSERT with FolderEntryID = " + folder_entryid + ", StoreEntryID = " + store_entryid +
              ", databaseName = " + databaseName + ", folder_id = " + folder_id);
          using (SqlCeCommand localCmd = _sqlceConnectionObject.CreateCommand())
          {
            try
            {
              localCmd.CommandText = "SELECT * FROM LINK_FOLDERS WHERE (FolderEntryID = @FolderEntryID AND DatabaseName= @DatabaseName AND FolderID=@FolderID)";
              localCmd.Parameters.AddWithValue("@FolderEntryID", folder_entryid ?? string.Empty);
              localCmd.Parameters.AddWithValue("@DatabaseName", databaseName ?? string.Empty);
              localCmd.Parameters.AddWithValue("@FolderID", folder_id ?? string.Empty);
              // ExecuteScalar returns null only when the SELECT finds no row, and that is the only
              // case in which the insert runs.
              if (localCmd.ExecuteScalar() == null)
              {
                localCmd.Parameters.Clear();
                localCmd.CommandText = "INSERT INTO LINK_FOLDERS(FolderEntryID, StoreEntryID, FolderName, DatabaseName, FolderID, ServerSid) " +
                    "VALUES (@FolderEntryID, @StoreEntryID, @FolderName, @DatabaseName, @FolderID, @ServerSid)";
                localCmd.Parameters.AddWithValue("@FolderEntryID", folder_entryid ?? string.Empty);
                localCmd.Parameters.AddWithValue("@StoreEntryID", store_entryid ?? string.Empty);
                localCmd.Parameters.AddWithValue("@FolderName", folder_name ?? string.Empty);
                localCmd.Parameters.AddWithValue("@DatabaseName", databaseName ?? string.Empty);
                localCmd.Parameters.AddWithValue("@FolderID", folder_id ?? string.Empty);
                localCmd.Parameters.AddWithValue("@ServerSid", dbsid);
                localCmd.ExecuteNonQuery();
              }
            }
            catch (Exception exec)
            {
              // Query and insert errors are logged here and not passed on, so they do not change
              // the return value.
              DbAccessLog.Write(LOG_LEVEL.ERROR, "InsertLinkFolder: " + exec.Message + " " + localCmd.CommandText);
            }
          }
          // True means the database was initialised and the command ran through this block. It
          // does not mean that a row was inserted.
          bRet = true;
        }
      }
      catch (Exception e)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, "InsertLinkFolder: " + e.Message);
      }
      finally
      {
        if (_sqlceConnectionObject != null)
          _sqlceConnectionObject.Close();
        m_oMutex.ReleaseMutex();
      }
      return bRet;
    }

    /// <summary>
    /// Rewrites every LINK_FOLDERS row matching folder_entryid with the other values. It returns
    /// true only if at least one row was updated, and a folder that has no row is not inserted.
    /// </summary>
    public bool UpdateLinkFolder(string folder_entryid, string store_entryid, string folder_name, string folder_id, string databaseName, long dbsid)
    {
      bool bRet = false;
      // Declared outside the using block so that the catch can log the command text of the
      // statement that failed.
      SqlCeCommand localCmd = null;
      try
      {
        m_oMutex.WaitOne();

        if (_DatabaseInitialized || InitializeDb())
        {
          if (_sqlceConnectionObject.State == ConnectionState.Closed)
          {
            _sqlceConnectionObject.Open();
          }
          DbAccessLog.Write(LOG_LEVEL.VERBOSE, "LINK_FOLDERS: UPDATE with FolderEntryID = " + folder_entryid + ", StoreEntryID = " + store_entryid +
            ", databaseName = " + databaseName + ", folder_id = " + folder_id);
          using (localCmd = _sqlceConnectionObject.CreateCommand())
          {
            // The lookup keys on FolderEntryID alone, unlike InsertLinkFolder, which also matches
            // DatabaseName and FolderID.
            localCmd.CommandText = "SELECT * FROM LINK_FOLDERS WHERE (FolderEntryID = @FolderEntryID)";
            localCmd.Parameters.AddWithValue("@FolderEntryID", folder_entryid ?? string.Empty);
            if (localCmd.ExecuteScalar() != null)
            {
              localCmd.Parameters.Clear();
              localCmd.CommandText = "UPDATE LINK_FOLDERS SET StoreEntryID=@StoreEntryID, FolderName=@FolderName , FolderID=@FolderID,  ServerSid=@ServerSid, DatabaseName = @DatabaseName WHERE FolderEntryID = @FolderEntryID";
              localCmd.Parameters.AddWithValue("@StoreEntryID", store_entryid ?? string.Empty);
              localCmd.Parameters.AddWithValue("@FolderName", folder_name ?? string.Empty);
              localCmd.Parameters.AddWithValue("@FolderID", folder_id ?? string.Empty);
              localCmd.Parameters.AddWithValue("@ServerSid", dbsid);
              localCmd.Parameters.AddWithValue("@DatabaseName", databaseName ?? string.Empty);
              localCmd.Parameters.AddWithValue("@FolderEntryID", folder_entryid ?? string.Empty);
              DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UPDATE_LINK_FOLDERS: " + localCmd.CommandText);
              // A row deleted between the SELECT and the UPDATE yields 0 affected rows and
              // therefore false.
              bRet = (localCmd.ExecuteNonQuery() > 0);
            }
          }
        }
      }
      catch (Exception e)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, "UpdateLinkFolder: " + e.Message + " " + ((localCmd != null ? localCmd.CommandText : null) ?? "Null command object"));
      }
      finally
      {
        if (_sqlceConnectionObject != null)
          _sqlceConnectionObject.Close();
        m_oMutex.ReleaseMutex();
      }
      return bRet;
    }

    /// <summary>
    /// Loads LINK_FOLDERS rows into CLinkFolder objects, either for one database or for all of
    /// them. It returns an empty list, never null, when nothing is found or initialisation fails.
    /// </summary>
    public List<CLinkFolder> GetLinkFolders(string strDatabase)
    {
      List<CLinkFolder> retVal = new List<CLinkFolder>();
      try
      {
        m_oMutex.WaitOne();

        if (_DatabaseInitialized || InitializeDb())
        {
          if (_sqlceConnectionObject.State == ConnectionState.Closed)
          {
            _sqlceConnectionObject.Open();
          }
          using (SqlCeCommand localCmd = _sqlceConnectionObject.CreateCommand())
          {
            try
            {
              DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Get Link Folders: databaseName = " + strDatabase);
              // "" and "*" both select all rows. A null database name falls to the else branch and
              // is bound as "", so it matches only rows whose DatabaseName is empty.
              if (strDatabase == string.Empty || strDatabase == "*")
              {
                localCmd.CommandText = "SELECT * FROM LINK_FOLDERS";
              }
              else
              {
                localCmd.CommandText = "SELECT * FROM LINK_FOLDERS WHERE (DatabaseName= @DatabaseName)";
                localCmd.Parameters.AddWithValue("@DatabaseName", strDatabase ?? string.Empty);
              }
              using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(localCmd))
              {
                using (DataSet folderDataSet = new DataSet())
                {
                  adapter.Fill(folderDataSet);
                  int cnt = folderDataSet.Tables[0].Rows.Count;
                  if (cnt > 0)
                  {
                    for (int i = 0; i < cnt; i++)
                    {
                      CLinkFolder cLinkFolder = new CLinkFolder();
                      cLinkFolder.m_strDatabase = folderDataSet.Tables[0].Rows[i]["DatabaseName"].ToString();
                      cLinkFolder.m_strFolderEntryID = folderDataSet.Tables[0].Rows[i]["FolderEntryID"].ToString();
                      cLinkFolder.m_strStoreEntryID = folderDataSet.Tables[0].Rows[i]["StoreEntryID"].ToString();
                      cLinkFolder.m_strFolderName = folderDataSet.Tables[0].Rows[i]["FolderName"].ToString();
                      cLinkFolder.m_strFolderID = folderDataSet.Tables[0].Rows[i]["FolderID"].ToString();
                      // A ServerSid that cannot be converted, such as DBNull, throws here. The
                      // inner catch logs it, and the folders read before that row are still
                      // returned.
                      cLinkFolder.m_iServerSid = Convert.ToInt64(folderDataSet.Tables[0].Rows[i]["ServerSid"]);
                      retVal.Add(cLinkFolder);
                    }
                  }
                }
              }
            }
            catch (Exception localException)
            {
              DbAccessLog.Write(LOG_LEVEL.ERROR, "GetLinkFolders: " + localException.Message + " " + localCmd.CommandText);
            }
          }
        }
      }
      catch (Exception e)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, "GetLinkFolders: " + e.Message);
      }
      finally
      {
        if (_sqlceConnectionObject != null)
          _sqlceConnectionObject.Close();
        m_oMutex.ReleaseMutex();
      }
      return retVal;
    }

    /// <summary>
    /// Deletes LINK_FOLDERS rows at one of three scopes: all rows when strDatabase is "" or "*",
    /// all rows of one database when strFolderID is empty, or one database and folder pair.
    /// </summary>
    public bool DeleteLinkFolders(string strDatabase, string strFolderID)
    {
      bool retVal = false;
      try
      {
        m_oMutex.WaitOne();

        if (_DatabaseInitialized || InitializeDb())
        {
          if (_sqlceConnectionObject.State == ConnectionState.Closed)
          {
            _sqlceConnectionObject.Open();
          }
          using (SqlCeCommand localCmd = _sqlceConnectionObject.CreateCommand())
          {
            try
            {
              DbAccessLog.Write(LOG_LEVEL.VERBOSE, "DELETE Link Folders: databaseName = " + strDatabase);
              // With "" or "*", strFolderID is ignored and the whole table is emptied.
              if (strDatabase == string.Empty || strDatabase == "*")
              {
                localCmd.CommandText = "DELETE FROM LINK_FOLDERS";
              }
              else if (String.IsNullOrEmpty(strFolderID))
              {
                // A null strDatabase reaches this branch or the next and is bound as "", so only
                // rows with an empty DatabaseName are affected.
                localCmd.CommandText = "DELETE FROM LINK_FOLDERS WHERE (DatabaseName= @DatabaseName)";
                localCmd.Parameters.AddWithValue("@DatabaseName", strDatabase ?? string.Empty);
              }
              else
              {
                localCmd.CommandText = "DELETE FROM LINK_FOLDERS WHERE (DatabaseName= @DatabaseName AND FolderID=@FolderID)";
                localCmd.Parameters.AddWithValue("@DatabaseName", strDatabase ?? string.Empty);
                localCmd.Parameters.AddWithValue("@FolderID", strFolderID);
              }

              localCmd.ExecuteNonQuery();
              // Set even when no row matched; true means the statement ran without error, not that
              // anything was deleted.
              retVal = true;
            }
            catch (Exception localException)
            {
              DbAccessLog.Write(LOG_LEVEL.ERROR, "DeleteLinkFolders: " + localException.Message + " " + localCmd.CommandText);
            }
          }
        }
      }
      catch (Exception e)
      {
        DbAccessLog.Write(LOG_LEVEL.ERROR, "DeleteLinkFolders: " + e.Message);
      }
      finally
      {
        if (_sqlceConnectionObject !=  null)
          _sqlceConnectionObject.Close();
        m_oMutex.ReleaseMutex();
      }
      return retVal;
    }

    /// <summary>
    /// Opens the shared connection only when it is Closed and reports through bConnectionOpened
    /// whether this call opened it. It returns true only when the connection ends in the Open
    /// state.
    /// </summary>
    protected bool TryOpenConnection(out bool bConnectionOpened)
    {
      bConnectionOpened = false;
      if (_sqlceConnectionObject.State == ConnectionState.Closed)
      {
        _sqlceConnectionObject.Open();
        bConnectionOpened = true;
      }
      return (ConnectionState.Open == _sqlceConnectionObject.State);
    }

    protected bool CheckInitialConditions(out bool bConnectionOpened)
    {
      bConnectionOpened = false;
      // The && short-circuits: if initialisation fails, TryOpenConnection is not called and
      // bConnectionOpened stays false, so the caller will not close a connection it never opened.
      return (_DatabaseInitialized || InitializeDb()) && TryOpenConnection(out bConnectionOpened);
    }

    /// <summary>
    /// Public entry for creating a filing request, with an optional profile. It serialises on
    /// m_oMutex, makes sure the database is ready and open, and returns the request or sent-item id
    /// as a string, or "" on failure.
    /// </summary>
    public string InsertIntoFilingRequest(
        ref Hashtable htInputParams,
        ref Hashtable[] htEMails,
        ref int errorcode,
        IWEnumerableProfile profile)
    {
        string strRequestId = string.Empty;
        bool bConnectionOpened = false;

        // Be sure that access to the table filing_request is single even if 
        // the iFS is multi thread (several outlook client interacting likely)
        m_oMutex.WaitOne();
        try
        {
            if (CheckInitialConditions(out bConnectionOpened))
            {
                strRequestId = InsertIntoFilingRequestWithProfile(htInputParams, htEMails, ref errorcode, profile);
            }
        }
        catch (Exception exc)
        {
            DbAccessLog.Write(LOG_LEVEL.ERROR, "InsertIntoFilingRequest: " + exc.Message);
        }
        finally
        {
            // Closes the connection only if this call opened it, leaving a connection opened by an
            // outer caller untouched.
            if (bConnectionOpened)
            {
                _sqlceConnectionObject?.Close();
            }
            m_oMutex.ReleaseMutex();
        }

        return strRequestId;
    }

    /// <summary>
    /// Creates the request rows, then stores profile rows for it. The profile is written only when
    /// one is given and the returned id parses as an int, so a sent-item or failed request ("")
    /// gets no profile.
    /// </summary>
    protected string InsertIntoFilingRequestWithProfile(
        Hashtable htInputParams,
        Hashtable[] htEMails,
        ref int errorcode,
        IWEnumerableProfile profile)
    {
        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "TraceEnter: InsertIntoFilingRequestWithProfile");

        string strRequestId = InsertIntoFilingRequest(ref htInputParams, ref htEMails, ref errorcode);
        int daldatiaRequestId;
        if (profile != null && int.TryParse(strRequestId, out daldatiaRequestId))
        {
            TORVARO.Table.FilingProfile.InsertProfile(_sqlceConnectionObject, daldatiaRequestId, profile);
        }

        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "TraceExit: InsertIntoFilingRequestWithProfile");

        return strRequestId;
    }

    /// <summary>
    /// Creates the filing rows for one request: a request row, then for each email with an address
    /// an email row, and for each valid destination a location row, optional tracker rows and a
    /// filing task. It returns the request id, or "" if the input is invalid, the request could not
    /// be created or an exception was thrown.
    /// </summary>
    private string InsertIntoFilingRequest(ref Hashtable htInputParams, ref Hashtable[] htEMails, ref int errorcode)
    {
      DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:InsertIntoFilingRequest");

      string strRetVal = string.Empty;
      string strSentItemsId = string.Empty;
      int trackerContextSID = -1;
      int trackerCustomerSID = -1;
 
      try
      {
        // Null input, a null email array or an empty email array returns "" before anything is
        // written.
        if ((htInputParams == null) || (htEMails == null) || htEMails.Length == 0)
        {
          DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Invalid parameter");
          return strSentItemsId;
        }

        List<Hashtable> inputDestinations = InputParser.GetDestinations(htInputParams);
        if (inputDestinations == null) 
        {
          DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Invalid parameter: inputDestinations");
          return strSentItemsId;
        }
        // Sent Items
        int sentItem = 0;
        // SentItem is parsed as a 16-bit integer from its string form, so "1" selects the
        // sent-items path, while a non-numeric value throws and is logged by the catch.
        if (htInputParams["SentItem"] != null)
          sentItem = Convert.ToInt16(htInputParams["SentItem"].ToString());

        // Sent items take a separate path, and no filing request, email, location or task rows are
        // created for them.
        if (sentItem == 1)
        {
          strSentItemsId = InsertInto_SentItemsTable(ref htInputParams, ref errorcode);
          return strSentItemsId;
        }

        int repeatExecutionCount = 0;

        // repeatExecutionCount is shared by reference by every insert helper in this call.
        strRetVal = AddTo_Filing_Request(ref htInputParams, ref repeatExecutionCount);

        if (string.IsNullOrEmpty(strRetVal))
        {
          DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Could not create strRequestId");
          return strSentItemsId;
        }

        int emailIter = 0;
        while (emailIter < htEMails.Length)
        {
          string strSearchKey = InputParser.GetValueByName(htEMails[emailIter], "SearchKey");
          // Both reads use the same element. The post-increment here advances the loop before any
          // continue, so the continue after a failed email insert cannot repeat the same email.
          string strEMailAddress = InputParser.GetValueByName(htEMails[emailIter++], "EMail");
          if (!string.IsNullOrEmpty(strEMailAddress))
          {
            string strEMailId = CreateFilingEmail(strRetVal, strEMailAddress, strSearchKey, ref repeatExecutionCount);
            // A failed email insert skips only that email, and the other emails are still
            // processed.
            if (string.IsNullOrEmpty(strEMailId))
            {
              DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Could not create strEMailID");
              continue;
            }
            for (int i = 0; i < inputDestinations.Count; i++)
            {
              string strLocationId = "";
              string inputDBName = "";
              Hashtable destinationInfo = inputDestinations[i];

              if (destinationInfo == null)
              {
                DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: destinationInfo is null");
                continue;
              }
              string inputMoniker = InputParser.GetValueByName(destinationInfo, "LocationId");
              if (string.IsNullOrEmpty(inputMoniker))
              {
                DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: inputMoniker is empty");
                continue;
              }

              // The database name is the text before the first '!' of the moniker. For example,
              // "ABC!42" gives "ABC", while a moniker with no '!' or starting with '!' gives an
              // empty name and the destination is skipped.
              int mNameIndex = inputMoniker.IndexOf('!');
              if (mNameIndex > 0)
                inputDBName = inputMoniker.Substring(0, mNameIndex);

              if (string.IsNullOrEmpty(inputDBName))
              {
                DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: inputDBName is empty");
                continue;
              }
              strLocationId = AddTo_Filing_Location(inputDBName, inputMoniker , ref repeatExecutionCount);
              if (string.IsNullOrEmpty(strLocationId))
              {
                DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Could not add strLocationId");
                continue;
              }
              Hashtable trackerContext = InputParser.GetTrackerContext(destinationInfo);
              if (trackerContext != null)
              {
                // The customer SID is resolved once per call, from ServerName and the CustomerId
                // of the first destination with a tracker context. Every later destination and
                // email reuses it.
                if (0 >= trackerCustomerSID)
                {
                  string eventManagerName = InputParser.GetValueByName(htInputParams, "ServerName");
                  string trackerCustomerId = InputParser.GetValueByName(trackerContext, "CustomerId");
                  trackerCustomerSID =
                    Table.TrackerCustomerIdsTable.FindOrStoreCustomerId(_sqlceConnectionObject, eventManagerName, trackerCustomerId);
                }
                // A SID of zero or less means the lookup failed. This destination is skipped, and
                // the next one with a tracker context retries the lookup.
                if (0 >= trackerCustomerSID)
                {
                  DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Could not create trackerCustomerSID");
                  continue;
                }
                // Assumes the request and location ids are numeric; a non-numeric id throws here
                // and ends the whole call in the catch.
                int requestId = Convert.ToInt32(strRetVal);
                int locationId = Convert.ToInt32(strLocationId);
                trackerContextSID = Table.TrackerContextsTable.FindOrCreateTrackerContext(_sqlceConnectionObject, requestId, locationId, trackerCustomerSID, trackerContext);
                if (0 >= trackerContextSID )
                {
                  DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Could not create trackerContextSID");
                  continue;
                }
              }
              // The task is created whether or not the destination has a tracker context. A
              // tracker job is added afterwards only when a context exists.
              CreateFilingTask(strRetVal, strEMailId, strLocationId, ref repeatExecutionCount);
              if (trackerContext != null)
              {
                // The task's SID is looked up by request, email and location, because the task
                // creation call does not return it.
                int filingTaskSID = GetFilingTaskId(strRetVal, strEMailId, strLocationId);
                if (0 >= filingTaskSID)
                {
                  DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.InsertIntoFilingRequest: Could not find filingTaskSID");
                  continue;
                }
                Table.TrackerJobsTable.CreateTrackerJob(_sqlceConnectionObject, filingTaskSID, trackerContextSID);
              }
            } // for
          } // if !string.IsNullOrEmpty(strEMailAddress)
        } // while
        // Set only after every email and destination has been processed. An exception earlier
        // leaves "" as the return value, even if some rows were already written.
        strSentItemsId = strRetVal;
      }
      catch (Exception exc)
      {
        // Every exception is logged with its full ToString() and swallowed. No transaction spans
        // these inserts, so rows written before the failure remain.
        DbAccessLog.Write(LOG_LEVEL.ERROR, "InsertIntoFilingRequest Error: " + exc.ToString());
      }
      finally
      {
        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:InsertIntoFilingRequest");
      }
      return strSentItemsId;
    }
  } // class
}
