using daldaTia.iwObjects;

namespace dalveMex
{
  /// <summary>
  /// Reads filing settings from the server objects held by ConnectionMgr. When no server applies,
  /// flag methods return false and string properties return null.
  /// </summary>
  public static class ServerSettings
  {
    /// <summary>
    /// The server side filing flag of the current server
    /// </summary>
    /// <returns>Returns the value of the server side filing flag. It returns false if the current server is null</returns>
    public static bool IsServerSideFilingEnabled()
    {
      // The cast to WDaldaTiaServer also yields null when the current server is some other
      // IWDaldaTiaServer implementation, so that case reads as "disabled" too.
      WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
      return (null == iwServer) ? false : iwServer.IsServerSideFilingEnabled();
    }

    /// <summary>
    /// Same rule as IsServerSideFilingEnabled: false when there is no current WDaldaTiaServer.
    /// </summary>
    public static bool IsServerSideFilingArchiveSupportEnabled()
    {
      WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
      return (null == iwServer) ? false : iwServer.IsServerSideFilingArchiveSupportEnabled();
    }

    /// <summary>
    /// Returns false when there is no current WDaldaTiaServer.
    /// </summary>
    public static bool IsFlexibleFoldersEnabled()
    {
      WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
      return (null == iwServer) ? false : iwServer.IsFlexibleFoldersEnabled();
    }

    /// <summary>
    /// Gets EmailDomain value for the current server
    /// </summary>
    public static string EmailDomain
    {
      get
      {
        WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
        // Null here is different from an empty domain; the database-based lookups below turn null
        // into an empty string.
        return (null == iwServer) ? null : iwServer.EmailDomain();
      }
    }

    /// <summary>
    /// Returns false when there is no current WDaldaTiaServer.
    /// </summary>
    public static bool IsLinkSiteEnabled()
    {
      WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
      return (null == iwServer) ? false : iwServer.IsLinkSiteEnabled();
    }


    /// <summary>
    /// Gets DefaultEmailFolder value for the current server
    /// </summary>
    public static string DefaultEmailFolder
    {
      get
      {
        WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
        return (null == iwServer) ? null : iwServer.DefaultEmailFolder();
      }
    }

    /// <summary>
    /// Gets ShareUrl Property for the current server
    /// </summary>
    public static string ShareBaseUrl
    {
      get
      {
        WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
        return (null == iwServer) ? null : iwServer.ShareBaseUrl();
      }
    }

    /// <summary>
    /// Gets all the different EmailDomains of the known servers
    /// </summary>
    public static System.Collections.Generic.List<string> AllEmailDomains
    {
      get
      {
        // Collects each distinct non-empty domain once, in server enumeration order. An empty list
        // means no server gave a domain or the enumeration failed.
        System.Collections.Generic.List<string> allEmailDomains = new System.Collections.Generic.List<string>();

        // Any exception while walking the servers is swallowed, so callers get whatever was
        // gathered before the failure.
        try
        {
          if (null != ConnectionMgr.ServerMgr)
          {
            daldaTia.IWInterfaces.IWDaldaTiaServers Servers = ConnectionMgr.ServerMgr?.AllServers;

            if (null != Servers)
            {
              foreach (daldaTia.IWInterfaces.IWDaldaTiaServer oIWDaldaTiaServer in Servers)
              {
                WDaldaTiaServer oServer = oIWDaldaTiaServer as WDaldaTiaServer;

                if (null != oServer)
                {
                  string emailDomain = oServer.EmailDomain();

                  // Contains is case-sensitive, so domains differing only in case are both kept.
                  if (!string.IsNullOrEmpty(emailDomain) && !allEmailDomains.Contains(emailDomain))
                    allEmailDomains.Add(emailDomain);
                }
              }
            }
          }
        }
        catch
        {
        }

        return allEmailDomains;
      }
    }

    /// <summary>
    /// Gets ShareSession Property for the current server
    /// </summary>
    public static string ShareSession
    {
      get
      {
        WDaldaTiaServer iwServer = ConnectionMgr.CurrentServer as WDaldaTiaServer;
        return (null == iwServer) ? null : iwServer.ShareSession();
      }
    }

    /// <summary>
    /// Server side filing flag of the server that holds the given object
    /// </summary>
    /// <param name="objID"> daldaTia object (folder or document) for which we are trying to find if it supports server side filing or not</param>
    /// <returns>True if server side filing is supported else false</returns>
    public static bool GetServerSideFilingFlagFromObjectID(string objID)
    {
      // Looks up the server by object ID instead of using the current one, so an object on another
      // server reports that server's flag.
      WDaldaTiaServer iwServer = ConnectionMgr.GetServerByID(objID) as WDaldaTiaServer;
      return (null == iwServer) ? false : iwServer.IsServerSideFilingEnabled();
    }

    /// <summary>
    /// Never returns null: an unknown server or a missing setting gives "". ambiguousMatch is
    /// passed through from ConnectionMgr.GetServerByDatabase.
    /// </summary>
    public static string GetDefaultEmailFolderFromDatabase(string sDatabase, out bool ambiguousMatch)
    {
      WDaldaTiaServer iwServer = ConnectionMgr.GetServerByDatabase(sDatabase, out ambiguousMatch) as WDaldaTiaServer;
      string sDefaultEmailFolder = null == iwServer ? null : iwServer.DefaultEmailFolder();

      if (null == sDefaultEmailFolder)
        sDefaultEmailFolder = "";

      return sDefaultEmailFolder;
    }

    /// <summary>
    /// Never returns null: an unknown server or a missing domain gives "".
    /// </summary>
    public static string GetEmailDomainFromDatabase(string sDatabase, out bool ambiguousMatch)
    {
      WDaldaTiaServer iwServer = ConnectionMgr.GetServerByDatabase(sDatabase, out ambiguousMatch) as WDaldaTiaServer;
      string sEmailDomain = null == iwServer ? null : iwServer.EmailDomain();

      if (null == sEmailDomain)
        sEmailDomain = "";

      return sEmailDomain;
    }
  }
}
