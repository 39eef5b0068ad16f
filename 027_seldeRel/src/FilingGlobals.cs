/*
 * Process-wide holders for the server manager and the current document server, plus helpers that
 * resolve a server from an object ID of the form ServerID!ObjectNum and make sure it is connected.
 * SnapConnect overwrites the shared m_oServer on every call, so later readers see the server from
 * the most recent call, or null.
 */
using System;

using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;

namespace seldeRel
{
  public class FilingGlobals
  {
    public static WServerMgr g_serverMgr = WServerMgr.Instance;
    public static IWDaldaTiaServer m_oServer = null;

    public static bool SnapConnect(string objectID = null, bool bSilentLogin = false)
    {
      Log.TraceEnter();
      try
      {
        // An empty objectID clears m_oServer, so the method then returns false without trying to
        // log in.
        m_oServer = string.IsNullOrEmpty(objectID) ? null : GetDaldaTiarServerObjectID(objectID);

        //if found, check if we have a server and it is not connected and reachable
        if ((m_oServer != null) && (IWEnumConnectionMode.IWEnumConnectionMode_CONNECTED != m_oServer.IsConnected) && m_oServer.IsReachable)
        {
          int nError;
          string sErrorMessage;
          m_oServer.AutoLogin(out nError, out sErrorMessage, bSilentLogin);
        }
      }
      catch (Exception e)
      {
        WProdCloudLog.PublishException(ExceptionType.ERR_CATCH, e, "SnapConnect - 3");
      }
      Log.TraceExit();
      // The result reflects the state after any AutoLogin attempt. A skipped or failed login
      // leaves the server unconnected and gives false.
      return (m_oServer != null) && (IWEnumConnectionMode.IWEnumConnectionMode_CONNECTED == m_oServer.IsConnected);
    }

    public static IWDaldaTiaServer GetDaldaTiarServerObjectID(string objID)
    {
      IWDaldaTiaServer iMServer = null;
      var mgr = g_serverMgr;

      if (string.IsNullOrEmpty(objID)) { return null; }

      // check for the '!' since an ObjectID consists of the ServerID!ObjectNum
      var serverId = "";

      // find the server from the object ID
      int serverIndex = objID.IndexOf('!');
      // Needs a non-empty server part. For "S1!42", serverIndex is 2, which gives server "S1" and
      // object number "42". An ID with no '!' or starting with '!' returns null.
      if (serverIndex > 0)
      {
        serverId = objID.Substring(0, serverIndex);
        var objNum = objID.Substring(serverIndex + 1);
        var iwObject = new WObject(serverId, objNum);
        iMServer = mgr.GetServer(iwObject);
      }
      return iMServer;
    }

    public static IiClientV2 GetRestClientFromObjectID(string objID)
    {
      //connect to the server if necessary
      IiClientV2 restClient = null;
      if (string.IsNullOrEmpty(objID) || g_serverMgr == null) { return null; }

      var daldaTiarServer = GetDaldaTiarServerObjectID(objID);

      if (daldaTiarServer != null)
      {
        if (daldaTiarServer.IsConnected != IWEnumConnectionMode.IWEnumConnectionMode_CONNECTED)
        {
          // Connection is attempted by object ID and IsConnected is then read again, so a REST
          // client is returned only if that attempt worked.
          g_serverMgr.Connect2DocServerByID(objID, null);
        }

        if (daldaTiarServer.IsConnected == IWEnumConnectionMode.IWEnumConnectionMode_CONNECTED)
        {
          restClient = daldaTiarServer.RestService;
        }
      }

      return restClient;
    }
  }

}
