/*
 * Holds a parsed link: its server, target objects, command, requesting user, extension id and
 * custom properties. Subclasses fill these in Parse. LinkHandler.Execute then calls
 * RepairServerName, RepairServerExtensionId and VerifyServerOrDatabaseIsKnown in that order,
 * before it builds a command. The repair methods may overwrite Server and the ServerName of every
 * target object, so later steps see the corrected name. The name "dummy" is treated as a
 * placeholder that skips both repair and validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    /// <summary>
    /// The setters are protected except AlwaysLatestVersion, so only parsers change a link, apart
    /// from that one value.
    /// </summary>
    public abstract class LinkBase
    {
        /// <summary>
        /// LinkHandler sends a post-execution client notification only for Document targets.
        /// </summary>
        public enum ELinkTargetType
        {
            Unknown,
            Document,
            Folder
        }

        /// <summary>
        /// Implementations fill the protected-set properties from the raw input string.
        /// </summary>
        public abstract bool Parse(string input);

        protected LinkBase()
        {
            // -1 means no version preference. Handlers act on 0 (not latest, no prompts) and 1
            // (always latest, no prompts).
            AlwaysLatestVersion = -1;
            CustomProperties = new Dictionary<string, string>();
            LinkTarget = ELinkTargetType.Unknown;
            // The collections start empty, so the loops over them never meet null straight after
            // construction.
            LinkTargetObjects = new WObjects();
        }

        public virtual string Server { get; protected set; }

        public virtual Dictionary<string, string> CustomProperties { get; protected set; }

        public virtual int AlwaysLatestVersion { get; set; }

        public virtual ELinkTargetType LinkTarget { get; protected set; }

        public virtual IWObjects LinkTargetObjects { get; protected set; }

        /// <summary>
        /// IwlHandler lowercases this and compares it by suffix against its managed and prohibited
        /// command names.
        /// </summary>
        public virtual string ManagedCommand { get; protected set; }

        /// <summary>
        /// current login user needs to checker against this user id
        /// </summary>
        public virtual string RequestUserId { get; protected set; }

        /// <summary>
        /// When set, it is copied onto every registered server's REST service by
        /// RepairServerExtensionId.
        /// </summary>
        public virtual string ExtensionId { get; protected set; }

        /// <summary>
        /// Returns true if at least one server received the id. An empty id changes nothing and
        /// returns false.
        /// </summary>
        public bool RepairServerExtensionId()
        {
            if (string.IsNullOrEmpty(ExtensionId))
            {
                return false;
            }

            bool replaced = false;
            foreach (IWDaldaTiaServer srv in WServerMgr.InstanceEx.AllServers)
            {
                srv.RestService.ExtensionID = ExtensionId;
                Log.Debug("replaced extension ID on server " + srv.Display_name);
                replaced = true;
            }

            return replaced;
        }

        /// <summary>
        /// try to find the best matched server name
        /// </summary>
        public bool RepairServerName()
        {
            // The placeholder name "dummy" is compared case-insensitively.
            if (string.Compare(Server, "dummy", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // placeholder server name, no need to validate it
                return false;
            }

            // The registry lookup is tried first. The best-match lookup runs only when it finds
            // nothing, and both rename the server in place.
            if (ReplaceServerNameViaClassicClientRegKey())
            {
                Log.Debug("replaced server name via classic client reg key");
                return true;
            }

            if (ReplaceServerNameViaBestMatch())
            {
                Log.Debug("replaced server name via best match");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Log in server list, iw client always uses the correct server name, so don't need to replace
        /// However, we also make use of cloud vault ID to intelligently pick up the server
        /// </summary>
        private bool ReplaceServerNameViaBestMatch()
        {
            // use first vault
            try
            {
                // Without target objects there is no database to match against.
                if (LinkTargetObjects == null || LinkTargetObjects.Count == 0)
                {
                    return false;
                }

                string vaultId = string.Empty;
                bool isMultiVaults = false;
                // Takes the first non-empty database as the vault id. Any later object whose
                // database differs case-insensitively marks the link as multi-vault.
                foreach (IWObject obj in LinkTargetObjects)
                {
                    if (string.IsNullOrEmpty(vaultId))
                    {
                        vaultId = obj.Database;
                    }
                    else if (string.Compare(vaultId, obj.Database, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        isMultiVaults = true;
                        break;
                    }
                }

                if (isMultiVaults)
                {
                    Log.Debug("abort server name repair process, reason: the link objects come from multiple databases");
                    return false;
                }

                bool isCloudVaultConnection;
                IWDaldaTiaServer srv = WServerMgr.InstanceEx.GetBestMatchedServer(vaultId, Server, out isCloudVaultConnection);
                // No match, or a match already carrying the current name, counts as no
                // replacement.
                if (srv == null || string.Compare(srv.Display_name, Server, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return false;
                }

                Log.Debug("replace server name '" + Server + "' with '" + srv.Display_name + "'");
                // Keeps the link and each target object on the same name so later lookups agree.
                Server = srv.Display_name;
                if (LinkTargetObjects != null)
                {
                    foreach (IWObject obj in LinkTargetObjects)
                    {
                        obj.ServerName = srv.Display_name;
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                // Failures are published to the cloud log and reported as no replacement, never
                // rethrown.
                WProdCloudLog.PublishException(ExceptionType.Compliance, exp, nameof(ReplaceServerNameViaBestMatch));
            }

            return false;
        }

        private bool ReplaceServerNameViaClassicClientRegKey()
        {
            try
            {
                string restUrl = string.Empty;

                // The key is opened read-only. A missing key yields null, which the
                // null-conditional turns into a false result.
                using (IfIWorkRegistryKey key = IWorkRegistry.LocalMachine.Invoke().OpenSubKey(@"Software\jaldenex\worksite\8.0\Common\Options\Servers\", false))
                {
                    string[] subKeys = key?.GetSubKeyNames();
                    if (subKeys == null || !subKeys.Any())
                    {
                        return false;
                    }

                    foreach (var subKey in subKeys)
                    {
                        // The subkey named like Server, compared case-insensitively, supplies the
                        // RestUrl value. The first match ends the search.
                        if (string.Compare(subKey, Server, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            using (IfIWorkRegistryKey svrKey = key.OpenSubKey(subKey, false))
                            {
                                restUrl = svrKey?.GetValue("RestUrl") as string;
                                break;
                            }
                        }
                    }
                }

                // Only an absolute, well-formed URL is used; otherwise the name is left untouched.
                if (string.IsNullOrEmpty(restUrl) || !Uri.IsWellFormedUriString(restUrl, UriKind.Absolute))
                {
                    return false;
                }

                // https always uses 443 by default, we shall normalize the `Default` port
                var redUri = new Uri(restUrl);
                // An https URL on port 443 gives just the host, while port 8443 gives "host:8443".
                // Default ports are dropped so equivalent URLs produce one name.
                string altServer = new Uri(restUrl).Host;
                if (!redUri.IsDefaultPort)
                {
                    altServer += string.Format(":{0}", redUri.Port);
                }

                Log.Debug("replace server name '" + Server + "' with '" + altServer + "'");
                Server = altServer;
                if (LinkTargetObjects != null)
                {
                    foreach (IWObject obj in LinkTargetObjects)
                    {
                        obj.ServerName = altServer;
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.Compliance, exp, nameof(ReplaceServerNameViaClassicClientRegKey));
            }

            return false;
        }

        /// <summary>
        /// check if the server is known
        /// it is known if the server name or the vault ID is registered
        /// </summary>
        public virtual bool VerifyServerOrDatabaseIsKnown()
        {
            // A placeholder server always passes, so links using it are never rejected here.
            if (string.Compare(Server, "dummy", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // placeholder server name, no need to validate it
                return true;
            }

            // server name might be IPv6 or IPv6 address, or 
            // be the domain name registered in SDWC, or, locally registered server name
            // for cloud vault, the first part in the full domain name might be the cloud vault ID
            return WServerMgr.InstanceEx.GetServerByServerName(Server) != null || AreDatabasesKnown();
        }

        /// <summary>
        /// True only when there is at least one database and every database maps to one or more
        /// servers. One unknown database makes the whole link unknown.
        /// </summary>
        private bool AreDatabasesKnown()
        {
            List<string> databases = GetDatabases(LinkTargetObjects);
            if (databases.Count == 0)
            {
                return false;
            }

            foreach (string db in databases)
            {
                bool isCloudDatabase;
                // The cloud-database flag is read out but plays no part in the result.
                IWDaldaTiaServers srvs = WServerMgr.InstanceEx.GetServerByDatabase(db, out isCloudDatabase);
                if (srvs == null || srvs.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects distinct non-empty database names. List.Contains compares ordinally, so "DB1"
        /// and "db1" are both kept.
        /// </summary>
        private List<string> GetDatabases(IWObjects objs)
        {
            List<string> dbs = new List<string>();
            if (objs != null)
            {
                foreach (IWObject obj in objs)
                {
                    string db = obj.Database;
                    if (!string.IsNullOrEmpty(db) && !dbs.Contains(db))
                    {
                        dbs.Add(db);
                    }
                }
            }

            return dbs;
        }
    }
}
