using System.Collections;
using System.Collections.Generic;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Reads the selected document ("daldaTia.SelectedWObject") again from its server and puts the
    /// fresh profile back under the same name.
    /// </summary>
    public class WGetDocInfoCmd : WBaseCommand
    {
        public WGetDocInfoCmd()
        {
            Name = "daldaTia.iwCommands.WGetDocInfoCmd";
        }

        public override long Execute()
        {
            base.Execute();
            var selected = ContextItems?.ObjectByName("daldaTia.SelectedWObject") as IWObject;
            IWDocument doc = selected?.Server?.RestAgency.DocumentAgent.GetDocument(selected, true, true);
            if (doc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
            ContextItems.RemoveByName("daldaTia.SelectedWObject");
            ContextItems.Add("daldaTia.SelectedWObject", doc);
            CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
            return 0;
        }
    }

    /// <summary>
    /// Asks the server for the current online form of an object: for a document, its latest version
    /// (the document itself when it is the latest). Without a SelectedDoc it browses instead: the
    /// recent documents, recent workspaces, my favorites or my workspaces (BrowseObjectType) of
    /// daldaTiaServer. The answer is in ReturnedObjects.
    /// </summary>
    public class WRequestOnlineObjectsCmd : WBaseCommand, IWRequestObjects
    {
        public WRequestOnlineObjectsCmd()
        {
            Name = "daldaTia.iwCommands.WRequestOnlineObjectsCmd";
        }

        public IWEnumBrowseObjectType BrowseObjectType { get; set; }

        public IWObject SelectedDoc { get; set; }

        public IWObjects ReturnedObjects { get; private set; }

        public ArrayList BrowseFilterTypes { get; set; }

        public WSRecentDocumentTypes DocumentFileterTypes { get; set; }

        public int NumberOfItems { get; set; }

        public int NumberOfDays { get; set; }

        public int Offset { get; set; }

        public IWDaldaTiaServer daldaTiaServer { get; set; }

        public override long Execute()
        {
            base.Execute();
            ReturnedObjects = null;
            if (SelectedDoc == null)
            {
                ReturnedObjects = FetchList(daldaTiaServer ?? WServerMgr.Instance.PreferredServer, BrowseObjectType, BrowseFilterTypes?.Cast<object>().Select(f => f?.ToString()),
                    NumberOfDays, NumberOfItems, Offset, DocumentFileterTypes);
                CommandExecuteStatus = ReturnedObjects == null ? IWCommandExecuteStatus.iwFailed : IWCommandExecuteStatus.iwSucceeded;
                return ReturnedObjects == null ? -1 : 0;
            }
            IWRestDocumentAgent agent = SelectedDoc?.Server?.RestAgency.DocumentAgent;
            if (agent == null)
                return -1;
            IWObject target = SelectedDoc;
            string latestId = agent.GetLatestVersionId(SelectedDoc);
            if (!string.IsNullOrEmpty(latestId) && latestId != SelectedDoc.ID)
                target = new WDocument { ID = latestId, ServerName = SelectedDoc.ServerName, Database = SelectedDoc.Database };
            IWDocument doc = target == null ? null : agent.GetDocument(target);
            if (doc == null)
            {
                Log.Warn("no online object for " + SelectedDoc.ID);
                return -1;
            }
            var list = new WObjects();
            list.AddItem(doc);
            ReturnedObjects = list;
            return 0;
        }

        /// <summary>
        /// The browse lists of a server: recent documents (kept when their extension is one the
        /// host's open filters name, "Word@0|*.docx;*.doc"; an entry without patterns keeps all),
        /// and, from each of its databases, recent workspaces, my favorites or my workspaces. Null
        /// when the server has no REST service or the type is no online list.
        /// </summary>
        internal static IWObjects FetchList(IWDaldaTiaServer server, IWEnumBrowseObjectType type, IEnumerable<string> filters,
            int days, int max, int offset, WSRecentDocumentTypes docTypes = WSRecentDocumentTypes.all)
        {
            IiClientV2 rest = server?.RestService;
            if (rest == null)
                return null;
            var objects = new WObjects();
            int total;
            string json = string.Empty;
            IWObjects found;
            if (type == IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC)
            {
                rest.GetRecentDocuments(docTypes, days, max, offset, false, null, out found, out total, ref json);
                HashSet<string> extensions = Extensions(filters);
                if (found != null)
                {
                    foreach (object item in found)
                    {
                        var doc = item as IWDocument;
                        if (doc != null && (extensions == null || extensions.Contains((doc.DocExtension ?? "").ToLowerInvariant())))
                            objects.AddItem(doc);
                    }
                }
                return objects;
            }
            foreach (string database in server.Databases ?? new string[0])
            {
                found = null;
                switch (type)
                {
                    case IWEnumBrowseObjectType.BROWSE_OBJ_WSPFAVORITES:
                        rest.GetRecentWorkspaces(days, max, offset, false, database, out found, out total, ref json);
                        break;
                    case IWEnumBrowseObjectType.BROWSE_OBJ_MYFAVORITES:
                        rest.GetMyFavorites(max, offset, false, null, database, out found, out total, ref json);
                        break;
                    case IWEnumBrowseObjectType.BROWSE_OBJ_MYWORKSPACE:
                        rest.GetMyMatters(max, offset, false, database, out found, out total, ref json);
                        break;
                    default:
                        // Offline lists live on this machine (WPortableBrowseCmd).
                        return null;
                }
                if (found != null)
                    objects.AppendWObjects(found);
            }
            return objects;
        }

        /// <summary>
        /// The extensions named by the filter entries, or null when one entry stands for all types.
        /// </summary>
        private static HashSet<string> Extensions(IEnumerable<string> filters)
        {
            if (filters == null || !filters.Any())
                return null;
            var extensions = new HashSet<string>();
            foreach (string filter in filters)
            {
                int bar = filter.IndexOf('|');
                string patterns = bar < 0 ? "" : filter.Substring(bar + 1);
                if (string.IsNullOrWhiteSpace(patterns) || patterns.Contains("*.*"))
                    return null;
                foreach (string pattern in patterns.Split(';'))
                    extensions.Add(pattern.Trim().TrimStart('*', '.').ToLowerInvariant());
            }
            return extensions;
        }
    }
}
