using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Exposed to COM; keep the GUID fixed so existing COM clients can still bind.
    /// </summary>
    [ComVisible(true)]
    [Guid("019FD03B-6C99-4D66-9881-B20303886E7A")]
    public interface IWServerMgr
    {
        #region Properties
        IWDaldaTiaServers AllServers { get; }
        string UserConfigureFile { get; set; }
        string ServerConfigureFile { get; set; }
        string LocalOptionConfigFile { get; set; }
        string RoamingOptionConfigFile { get; set; }
        /// <summary>
        /// Setting this raises PreferredServerChanged.
        /// </summary>
        IWDaldaTiaServer PreferredServer { get; set; }

        // Local options are applied to all servers browsed that does not have their own configuration.
        // As a rule, local options should not be modified programmatically; it is initialized from a file.
        IWOptions LocalOptions { get; set; }

        // SysOptions are options that are applied from Configuration Server. 
        IWOptions SysOptions { get; set; }

        // Read-only proeprty that combines local options with (override by) options defined locally on the server.
        IWOptions Options { get; }

        IWProductInfo ProductInfo { get; }
        #endregion Properties

        void Clear();
        /// <summary>
        /// Only finds a server already in AllServers; it does not connect.
        /// </summary>
        IWDaldaTiaServer GetServer(IWDocument wDoc);
        IWDaldaTiaServer GetServer(IWObject wObj);

        // If they're from the same database with the same session then return null no matter inputs are objects or databases. 
        IWDaldaTiaServers GetServerByDatabase(string dbName, out Boolean ambiguousMatch, IWDaldaTiaServers matchedServers = null);

        IWDaldaTiaServer GetServerByID(string id);
        IWDaldaTiaServer GetServerByKnownObjects(Object docObjects);
        IWDaldaTiaServer GetServerByServerName(string name);
        IWDaldaTiaServer GetServerByToken(Object token);
        IWDaldaTiaServer GetServerByUrl(string url);

        // Adds new IWDaldaTiaServer object if doesn't exist. Replaces in case IWDaldaTiaServer.ServerName matched,
        void AddUpdateServer(IWDaldaTiaServer newServer);

        // Add iWServers to existing tree and return added list. 
        IWDaldaTiaServers AppendServers(IWDaldaTiaServers newServers);
        /// <summary>
        /// The Connect2DocServer methods find the owning server and make sure it is connected,
        /// logging in if needed.
        /// </summary>
        IWDaldaTiaServer Connect2DocServer(IWDocument wDoc, IWContextItems contextItems = null);
        IWDaldaTiaServer Connect2DocServerByID(string sID, IWContextItems contextItems = null);
        IWDaldaTiaServer Connect2DocServerBySelectedObjects(Object wObjects, IWContextItems contextItems = null);
        IWDaldaTiaServer Connect2DocServerByIDs(ArrayList awSelectedIDs, IWContextItems contextItems = null);
        IWDaldaTiaServer Connect2DocServerByWObjects(IWObjects wObjects, IWContextItems contextItems = null);
        IWDaldaTiaServer Connect2DocServerByWObject(IWObject wObject, IWContextItems contextItems = null);
        /// <summary>
        /// Returns a status code; server is passed by ref so a given server can be reused or a new
        /// one returned.
        /// </summary>
        long SnapConnect(string serverName, ref IWDaldaTiaServer server, IWContextItems contextItems = null);
        /// <summary>
        /// Use ambiguousMatch to decide whether to ask the user which server to use.
        /// </summary>
        IWDaldaTiaServer GetBestMatchedServer(string dbName, string serverName, out Boolean ambiguousMatch);
        IWRestDriveAgent daldaTiaDrive { get; }
        /// <summary>
        /// Raised when PreferredServer changes.
        /// </summary>
        event PreferredServerChangedHandler PreferredServerChanged;
    }
}
