/*
 * Loads and saves a per-user XML file that lists servers the user has logged in to. Load turns
 * each child element of the configuration root into a server object. It picks the preferred server
 * from a recent node, or from an older credential node, and skips names kept in an unused list.
 * Save writes one server's element back, keeping a backup copy that it restores if the write
 * fails. Both methods use the same path and the migration info captured at construction, which can
 * rename a server's element and replace its URL.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// The constructor is protected, so instances come from the replaceable CreateInstance
    /// delegate. Each instance is bound to one file path.
    /// </summary>
    public class WUserConfigureFile : IWUserConfigureFile
    {
        //- == Properties == -----------------------------------
        #region Properties

        /// <summary>
        /// delegate function to create a WUserConfigureFile object instance.
        /// The default function creates a new WUserConfigureFile instance if the path is not empty.
        /// </summary>
        public static Func<string, IWUserConfigureFile> 
            CreateInstance { get; set; } = (fullPath) =>
                {
                    // The default factory returns null for a null or empty path instead of
                    // throwing, so callers must check the result. The constructor itself throws
                    // for the same input. Replacing this static delegate changes creation for
                    // every caller.
                    if (string.IsNullOrEmpty(fullPath) == false)
                    {
                        return new WUserConfigureFile(fullPath);
                    }
                    return null;
                };

        /// <summary>
        /// Set once in the constructor and never changed. Every read, write, backup and restore
        /// targets this path.
        /// </summary>
        private string FullPath { get; set; }

        /// <summary>
        /// Fetched once at construction and kept for the instance's life. All uses go through ?. or
        /// are guarded, so a null value means no element is renamed and no URL is replaced.
        /// </summary>
        private IWMigratedServerInfo MigratedServer { get; set; }

        #endregion

        //- == IWUserConfigureFile Interface Methods == ------------

        /// <summary>
        /// Constructor of WUserConfigurefile object
        /// </summary>
        /// <param name="fullPath">
        /// the user configure file path
        /// </param>
        protected WUserConfigureFile(string fullPath)
        {
            // Guards direct construction by subclasses. The default CreateInstance delegate
            // filters empty paths before reaching this point.
            if (string.IsNullOrEmpty(fullPath))
            {
                throw new ArgumentNullException("fullPath");
            }

            FullPath = fullPath;
            // Load and Save consult only this stored reference, not the migration service
            // directly.
            MigratedServer = WServerMigration.Instance.GetMigratedServer();
        }

        /// <summary>
        /// Event for refreshing the server instance
        /// </summary>
        public event EventHandler<RefreshServerInstanceEventArgs> 
            RefreshServerInstance;

        /// <summary>
        /// Loads certain details of the user from user configure file, where he has logged-in before
        /// </summary>
        /// <param name="preferredServer">
        /// returns the daldaTia server
        /// </param>
        /// <returns>the list of daldaTia servers</returns>
        public IWDaldaTiaServers
            Load(ref IWDaldaTiaServer preferredServer)
        {
            Log.Debug("load user configuration from '" + FullPath + "'");
            // A missing file gives null. A file with no usable root or no children gives an empty
            // collection, so callers can tell these two cases apart.
            if (FileUtil.FileExists(FullPath) != FileUtil.FileExistResult.fileExisted)
            {
                Log.Debug(
                    "abort loading user configure file, " +
                    "reason: configure file does not exist, path: " + FullPath);
                return null;
            }

            try
            {
                IWDaldaTiaServers daldaTiaServers = new WDaldaTiaServers();
                
                // The relative URL of the caller's preferred server, compared later with each
                // entry's Display_name so the caller's own object can replace the parsed one. It
                // is empty when preferredServer is null.
                var iManUrl = UrlUtil.GetRelativeUrl(preferredServer?.Url, false);

                var xmlDoc = LoadXmlDoc();
                if (xmlDoc == null)
                {
                    Log.Warn(
                        "abort loading user configure file, " +
                        "reason: cannot read xml file, file path: " + FullPath);
                    return daldaTiaServers;
                }

                // Every element directly under this root is treated as a server entry, except the
                // recent, daldaTiaCredential and unused bookkeeping nodes.
                var root = (XmlElement)xmlDoc.SelectSingleNode("configuration");
                // Returns the empty collection, and preferredServer is left unchanged.
                if (root == null)
                {
                    Log.Warn(
                        "abort loading user configure file, " +
                        "reason: missing configuration node");
                    return daldaTiaServers;
                }

                var serversNodes = root.ChildNodes;
                if (serversNodes == null || serversNodes.Count == 0)
                {
                    Log.Warn(
                        "abort loading user configure file, reason: missing server nodes");
                    return daldaTiaServers;
                }

                // An empty key means no stored entry is marked as preferred. preferredServer then
                // keeps the value the caller passed in.
                var preferredServerXmlKey = string.Empty;
                var recentPath = "configuration/recent";
                // The recent node takes precedence. The older credential node is read only when no
                // recent node exists, even if the recent node has no server child.
                var recentNode = (XmlElement)xmlDoc.SelectSingleNode(recentPath);
                if (recentNode != null)
                {
                    var serverNode = recentNode.SelectSingleNode("server");
                    if (serverNode != null)
                    {
                        preferredServerXmlKey = serverNode.InnerText;
                        if (true == MigratedServer?.IsMigratedXmlKey(preferredServerXmlKey))
                        {
                            Log.Debug(
                                $"migrate preferred server name, from: {preferredServerXmlKey}, " +
                                $"to: {MigratedServer.ToServerXmlKey}");
                            preferredServerXmlKey = MigratedServer.ToServerXmlKey;
                        }
                    }
                }
                else
                {
                    // For backwards compatibility
                    recentPath = "configuration/daldaTiaCredential";
                    recentNode = (XmlElement)xmlDoc.SelectSingleNode(recentPath);
                    if (recentNode != null)
                    {
                        var serverNode = recentNode.SelectSingleNode("server");
                        if (serverNode != null)
                        {
                            preferredServerXmlKey = serverNode.InnerText;
                            if (true == MigratedServer?.IsMigratedXmlKey(preferredServerXmlKey))
                            {
                                Log.Debug(
                                    $"migrate preferred server name, from: {preferredServerXmlKey}, " +
                                    $"to: {MigratedServer.ToServerXmlKey}");
                                preferredServerXmlKey = MigratedServer.ToServerXmlKey;
                            }
                        }
                    }
                }

                var unusedServers = new List<string>();
                var unusedPath = "configuration/unused";
                var unusedNode = (XmlElement)xmlDoc.SelectSingleNode(unusedPath);
                if (unusedNode != null)
                {
                    var serverNodes = unusedNode.SelectNodes("server");
                    if (serverNodes != null && serverNodes.Count > 0)
                    {
                        foreach (var node in serverNodes)
                        {
                            var text = ((XmlNode)node).InnerText;
                            // Entries that are empty, equal the preferred key (ignoring case), or
                            // are migrated keys are never added. So a preferred or migrated server
                            // still loads even when it is listed as unused. For example, unused
                            // "SrvA" with preferred "srva" is not skipped.
                            if (string.IsNullOrEmpty(text) == false &&
                                text.Equals(
                                    preferredServerXmlKey,
                                    StringComparison.OrdinalIgnoreCase) == false &&
                                true != MigratedServer?.IsMigratedXmlKey(text))
                            {
                                unusedServers.Add(text.ToLowerInvariant());
                            }
                        }
                    }
                }

                // for each server node
                for (int i = 0; i < serversNodes.Count; i++)
                {
                    // The cast filters out comments and text nodes. Every remaining element except
                    // the three bookkeeping names is treated as a server entry.
                    var serverNode = serversNodes.Item(i) as XmlElement;
                    if (serverNode != null
                        && serverNode.Name.Equals("recent", StringComparison.OrdinalIgnoreCase) == false)
                    {
                        // skip the backwards compatible credential node and the unused list node
                        if (serverNode.Name.Equals("daldaTiaCredential", StringComparison.OrdinalIgnoreCase) == false
                            && serverNode.Name.Equals("unused", StringComparison.OrdinalIgnoreCase) == false)
                        {
                            // skip unused server nodes
                            if (unusedServers.Contains(serverNode.Name.ToLowerInvariant()) == false)
                            {
                                var credentialNodes = serverNode.ChildNodes;
                                // A server element with no child nodes produces no entry at all.
                                if (credentialNodes != null && credentialNodes.Count > 0)
                                {
                                    var server = WDaldaTiaServer.Create(null);
                                    var loginUser = new WUser();
                                    // For a migrated element, only the URL (replaced with the new
                                    // one) and the user fields are used. Its stored
                                    // authentication, database, REST and ping values are ignored.
                                    var isMigratedServer = MigratedServer?.IsMigratedXmlKey(serverNode.Name) == true;

                                    // This first pass finds the first url child, so the URL is set
                                    // before the refresh event fires. If no url child exists, the
                                    // index ends at Count, the event never fires, and the second
                                    // pass skips nothing.
                                    int urlXmlIndex = 0;
                                    for (; urlXmlIndex < credentialNodes.Count; urlXmlIndex++)
                                    {
                                        var n = credentialNodes.Item(urlXmlIndex);
                                        if (n.Name == "url")
                                        {
                                            if (isMigratedServer)
                                            {
                                                server.Url = MigratedServer.ToServerUrl;
                                                Log.Debug(
                                                    $"migrate server url, from: {n.InnerText}, to: {server.Url}");
                                            }
                                            else
                                            {
                                                server.Url = n.InnerText;                                                
                                            }
                                            var args = new RefreshServerInstanceEventArgs() { In = server, Out = server };
                                            // Handlers may swap the server instance through
                                            // args.Out. All later fields are written to whatever
                                            // object comes back.
                                            RefreshServerInstance?.Invoke(this, args);
                                            server = args.Out;
                                            break;
                                        }
                                    }

                                    // The second pass applies every other child in document order
                                    // and skips only the url child found earlier. Unknown element
                                    // names are ignored.
                                    for (int j = 0; j < credentialNodes.Count; j++)
                                    {
                                        if (j == urlXmlIndex)
                                            continue;

                                        // foreach credential child node
                                        var child = credentialNodes.Item(j);
                                        if (child.Name == "authentication")
                                        {
                                            if (!isMigratedServer && !string.IsNullOrEmpty(child.InnerText))
                                            {
                                                // The text is split on commas and each part goes
                                                // through StringToLoginType. For example, "a,b"
                                                // gives a two-element array. Empty text leaves
                                                // Authentication as it is.
                                                var logintypes = new List<string>(child.InnerText.Split(','));
                                                server.Authentication = logintypes.ConvertAll(StringToLoginType).ToArray();
                                            }
                                        }
                                        else if (child.Name == "databases")
                                        {
                                            if (!isMigratedServer)
                                            {
                                                // No empty check is made here. Empty text splits
                                                // into an array holding one empty string.
                                                server.Databases = child.InnerText.Split(',');
                                            }
                                        }
                                        else if (child.Name == "far_databases")
                                        {
                                            if (!isMigratedServer)
                                            {
                                                server.FarDatabases = child.InnerText.Split(',');
                                            }
                                        }
                                        else if (child.Name == "restUrl")
                                        {
                                            if (!isMigratedServer)
                                            {
                                                server.RestUrl = child.InnerText;
                                            }
                                        }
                                        else if (child.Name == "pingUrl")
                                        {
                                            if (!isMigratedServer)
                                            {
                                                server.PingUrl = child.InnerText;
                                            }
                                        }
                                        else if (child.Name == "user_id")
                                            loginUser.user_id = loginUser.id = child.InnerText;
                                        else if (child.Name == "user_email")
                                            loginUser.email = child.InnerText;
                                    }

                                    // move preferred server login authentication to top
                                    if (string.IsNullOrEmpty(iManUrl) == false
                                       && string.Compare(iManUrl, server.Display_name,
                                       StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        preferredServer.Authentication = server.Authentication;
                                        server = preferredServer as WDaldaTiaServer;
                                    }

                                    if (server.LoginUser == null)
                                    {
                                        if (!string.IsNullOrEmpty(loginUser.user_id) || !string.IsNullOrEmpty(loginUser.email))
                                            server.LoginUser = loginUser;
                                    }
                                    daldaTiaServers.Add(server);

                                    // if server is the preferred server, store it as prefered server.
                                    if (string.IsNullOrEmpty(preferredServerXmlKey) == false)
                                    {
                                        if (string.Compare(
                                            preferredServerXmlKey,
                                            isMigratedServer ? MigratedServer?.ToServerXmlKey : serverNode.Name,
                                            StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            preferredServer = server;
                                            iManUrl = UrlUtil.GetRelativeUrl(preferredServer.Url, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
 
                Log.Debug($"return server count: {daldaTiaServers.Count}, preferred server: {preferredServer?.Display_name}");
                return daldaTiaServers;
            }
            catch (FileNotFoundException ex)
            {
                // A file that vanishes after the existence check is logged and rethrown. Every
                // other exception is logged and swallowed, and the method falls through to return
                // null.
                Log.PublishException(ExceptionType.Error, ex, "file not found");
                throw;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, "");
            }

            return null;
        }

        /// <summary>
        /// Saves the user details to configure file. 
        /// This function will be called when user successfully logs in the daldaTia server
        /// </summary>
        /// <param name="server">
        /// daldaTia server to save
        /// </param>
        public void 
            Save(IWDaldaTiaServer server)
        {
            // A null server is a no-op. Nothing is written, and no backup is made.
            if (server == null)
            {
                Log.Debug("abort, reason: null server object");
                return;
            }

            // Stays empty unless this call copied an existing file. The catch block uses it to
            // decide whether a restore is possible.
            string backupConfigFileFullPath = string.Empty;
            try
            {
                Log.Debug(
                    "save server '" + server.Display_name +
                    "' to configure file '" + FullPath + "'");
                // backup copy if the file already existed
                if (FileUtil.FileExists(FullPath) == FileUtil.FileExistResult.fileExisted)
                {
                    Log.Debug("'" + FullPath + "' already existed");
                    // The backup uses a fixed name in the same directory, so each save replaces
                    // the backup left by the previous save.
                    backupConfigFileFullPath = Path.Combine(
                        Path.GetDirectoryName(FullPath), "telleZaBK.config");
                    if (FileUtil.FileExists(backupConfigFileFullPath) == FileUtil.FileExistResult.fileExisted)
                    {
                        Log.Debug(
                            "backup config '" + backupConfigFileFullPath +
                            "' already existed, delete");
                        FileUtil.DeleteFile(backupConfigFileFullPath);
                    }
                    FileUtil.FileCopy(FullPath, backupConfigFileFullPath, true);
                    Log.Debug(
                        "copy the current file '" + FullPath +
                        "' to backup config '" + backupConfigFileFullPath + "'");
                }

                XmlDocument xmlDoc = null;
                if (FileUtil.FileExists(FullPath) == FileUtil.FileExistResult.fileExisted)
                {
                    try
                    {
                        xmlDoc = LoadXmlDoc();
                    }
                    catch(Exception error)
                    {
                        // An unreadable file is deleted and the save continues with an empty
                        // document. Only the current server is then written, and the backup made
                        // above still holds the old content.
                        Log.Error("Error when trying to load user config file.", error);

                        // Take this as a cue to delete the user config file.
                        FileUtil.DeleteFile(FullPath);
                    }
                }
                xmlDoc = xmlDoc ?? new XmlDocument();

                var root = (XmlElement)xmlDoc.SelectSingleNode("configuration");
                // A document without a configuration root has all its content removed and gets a
                // new root, so foreign content is dropped.
                if (root == null)
                {
                    // remove invalid xml document content
                    if (xmlDoc.FirstChild != null)
                    {
                        xmlDoc.RemoveAll();
                    }
                    root = xmlDoc.CreateElement("configuration");
                    xmlDoc.AppendChild(root);
                }

                // The element name comes from the server URL. CreateElement throws if the key is
                // not a valid XML name, and the catch block then restores from the backup.
                string serverXml = WServerUrlManager.GetServerXmlKey(server.Url);
                var isExists = true;
                XmlElement serverNode = (XmlElement)root.SelectSingleNode(serverXml);
                if (serverNode == null)
                {
                    // add 'server' node
                    serverNode = xmlDoc.CreateElement(serverXml);
                    isExists = false;
                }

                var urlNode = serverNode.SelectSingleNode("url");
                if (urlNode == null)
                {
                    urlNode = xmlDoc.CreateElement("url");
                    // A new url element gets the URL with trailing slashes trimmed. An existing
                    // one is overwritten with the URL unchanged.
                    urlNode.InnerText = server.Url.TrimEnd('/');
                    serverNode.AppendChild(urlNode);
                }
                else
                {
                    urlNode.InnerText = server.Url;
                }

                if (server.Authentication?.Any() == true)
                {
                    var loginTypeNode = serverNode.SelectSingleNode("authentication");
                    if (loginTypeNode == null)
                    {
                        loginTypeNode = xmlDoc.CreateElement("authentication");
                        loginTypeNode.InnerText = string.Join(",", server.Authentication);
                        serverNode.AppendChild(loginTypeNode);
                    }
                    else
                    {
                        loginTypeNode.InnerText = string.Join(",", server.Authentication);
                    }
                }

                // The REST and ping URLs are written on every save, unlike authentication and
                // databases, which are written only when non-empty.
                var restNode = serverNode.SelectSingleNode("restUrl");
                if (restNode == null)
                {
                    restNode = xmlDoc.CreateElement("restUrl");
                    restNode.InnerText = server.RestUrl;
                    serverNode.AppendChild(restNode);
                }
                else
                {
                    restNode.InnerText = server.RestUrl;
                }

                var pingNode = serverNode.SelectSingleNode("pingUrl");
                if (pingNode == null)
                {
                    pingNode = xmlDoc.CreateElement("pingUrl");
                    pingNode.InnerText = server.PingUrl;
                    serverNode.AppendChild(pingNode);
                }
                else
                {
                    pingNode.InnerText = server.PingUrl;
                }

                if (server.Databases?.Any() == true)
                {
                    var databaseNode = serverNode.SelectSingleNode("databases");
                    if (databaseNode == null)
                    {
                        databaseNode = xmlDoc.CreateElement("databases");
                        databaseNode.InnerText = string.Join(",", server.Databases);
                        serverNode.AppendChild(databaseNode);
                    }
                    else
                    {
                        databaseNode.InnerText = string.Join(",", server.Databases);
                    }
                }

                if (server.FarDatabases?.Any() == true)
                {
                    var farDatabaseNode = serverNode.SelectSingleNode("far_databases");
                    if (farDatabaseNode == null)
                    {
                        farDatabaseNode = xmlDoc.CreateElement("far_databases");
                        farDatabaseNode.InnerText = string.Join(",", server.FarDatabases);
                        serverNode.AppendChild(farDatabaseNode);
                    }
                    else
                    {
                        farDatabaseNode.InnerText = string.Join(",", server.FarDatabases);
                    }
                }

                // User fields are written only when a login user is set, and the email only when
                // it is non-empty. A null user leaves any earlier user_id and user_email in place.
                if (server.LoginUser != null)
                {
                    var userNode = serverNode.SelectSingleNode("user_id");
                    if (userNode == null)
                    {
                        userNode = xmlDoc.CreateElement("user_id");
                        userNode.InnerText = string.Join(",", server.LoginUserID);
                        serverNode.AppendChild(userNode);
                    }
                    else
                    {
                        userNode.InnerText = string.Join(",", server.LoginUserID);
                    }

                    if (!string.IsNullOrEmpty(server.LoginUser.email))
                    {
                        var emailNode = serverNode.SelectSingleNode("user_email");
                        if (emailNode == null)
                        {
                            emailNode = xmlDoc.CreateElement("user_email");
                            emailNode.InnerText = string.Join(",", server.LoginUser.email);
                            serverNode.AppendChild(emailNode);
                        }
                        else
                        {
                            emailNode.InnerText = string.Join(",", server.LoginUser.email);
                        }
                    }
                }

                if (isExists == false)
                {
                    // The element is treated as migrated only when its new name equals the
                    // migration target key. Equals with a null argument gives false when no
                    // migration info exists.
                    var isMigrated = 
                        serverNode.Name.Equals(
                            MigratedServer?.ToServerXmlKey,
                            StringComparison.OrdinalIgnoreCase);
                    if (isMigrated)
                    {
                        // replace the old server node with the new one
                        var oldServerNode = (XmlElement)root.SelectSingleNode(MigratedServer.FromServerXmlKey);
                        if (oldServerNode != null)
                        {
                            Log.Debug(
                                $"migrate server node, from: {oldServerNode.Name}, to: {serverNode.Name}");
                            // Inserting before removing keeps the new element at the old element's
                            // position in the file.
                            root.InsertAfter(serverNode, oldServerNode);
                            root.RemoveChild(oldServerNode);
                        }
                        else
                        {
                            Log.Debug(
                                $"cannot find migrated server node {MigratedServer.FromServerXmlKey}, append instead.");
                            // The target key is set, but the old element is missing. The new
                            // element is appended like any other.
                            isMigrated = false;
                        }
                    }

                    if (isMigrated == false)
                    {
                        Log.Debug("append server node '" + serverNode.Name + "'");
                        root.AppendChild(serverNode);
                    }
                }

                // The recent pointer moves to this server only when its URL equals the global
                // preferred server's URL, ignoring case. Save writes only the recent node, which
                // Load prefers over the older credential node.
                if (string.Compare(
                    WGlobals.ServerManager.PreferredServer?.Url,
                    server.Url, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Log.Debug("set recent server node value to '" + serverXml + "'");
                    isExists = true;
                    var recentNode = (XmlElement)root.SelectSingleNode("recent");
                    if (recentNode == null)
                    {
                        recentNode = xmlDoc.CreateElement("recent");
                        isExists = false;
                    }

                    var iManNode = recentNode.SelectSingleNode("server");
                    if (iManNode == null)
                    {
                        iManNode = xmlDoc.CreateElement("server");
                        iManNode.InnerText = serverXml;
                        recentNode.AppendChild(iManNode);
                    }
                    else
                    {
                        iManNode.InnerText = serverXml;
                    }

                    if (isExists == false)
                    {
                        Log.Debug("append recent server node");
                        root.AppendChild(recentNode);
                    }
                }

                // Overwrites the file in place. The backup made earlier in this call stays on
                // disk.
                SaveXmlDoc(xmlDoc);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller cannot tell the save
                // failed. An IOException during restore is logged. Any other restore error
                // propagates out of Save.
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "");
                if (FileUtil.FileExists(backupConfigFileFullPath) == FileUtil.FileExistResult.fileExisted)
                {
                    // restore the config file to previous
                    try
                    {
                        Log.Debug(
                            "restoring the config file '" + FullPath + "' from backup copy '" +
                            backupConfigFileFullPath + "'");
                        FileUtil.FileCopy(backupConfigFileFullPath, FullPath, true);
                    }
                    catch (IOException ex2)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex2, "");
                        Log.Error(
                            "config file '" + FullPath + "' couldn't be restored " +
                            "from backup copy '" + backupConfigFileFullPath + "'");
                    }
                }
            }
        }

        #region private functons

        /// <summary>
        /// Loads configure xml file
        /// </summary>
        /// <returns>XmlDocument of configure xml file</returns>
        private XmlDocument 
            LoadXmlDoc()
        {
            // Parsing errors and a missing file surface as exceptions rather than as a partial
            // document. Load and Save each catch them in their own way.
            var doc = new XmlDocument();
            using (var reader = new StreamReader(FullPath))
            {
                doc.Load(reader);
            }
            return doc;
        }

        /// <summary>
        /// Save to configure xml file
        /// </summary>
        /// <param name="xmlDoc">
        /// XmlDocument of configuration xml file
        /// </param>
        private void
            SaveXmlDoc(XmlDocument xmlDoc)
        {
            // Writes the whole document to the same path, replacing the file's previous content.
            xmlDoc.Save(FullPath);
        }

        private IWEnumLoginType
            StringToLoginType(string x)
        {
            return InternalUtil.GetLoginTypeByName(x);
        }
        #endregion
    }
}
