// The server tree of the save and open forms: the user's workspaces (my workspaces and recent
// workspaces of each library), their folders and, for the open form, the documents in them,
// fetched through the server's REST service as the browse commands fetch their lists.
using System.Collections.Generic;
using System.Windows.Forms;
using daldaTia.IWInterfaces;

namespace iwForms
{
    public class iwWorkTree : TreeView
    {
        private readonly IWDaldaTiaServer _server;
        private readonly bool _withDocuments;

        public iwWorkTree(IWDaldaTiaServer server, bool withDocuments)
        {
            _server = server;
            _withDocuments = withDocuments;
            Dock = DockStyle.Fill;
            HideSelection = false;
        }

        /// <summary>Lists the workspaces (the tree's roots), each once.</summary>
        public void Fill()
        {
            Nodes.Clear();
            IiClientV2 rest = _server?.RestService;
            if (rest == null)
                return;
            var seen = new HashSet<string>();
            foreach (string database in _server.Databases ?? new string[0])
            {
                string json = string.Empty;
                rest.GetMyMatters(0, 0, false, database, out IWObjects mine, out _, ref json);
                json = string.Empty;
                rest.GetRecentWorkspaces(0, 0, 0, false, database, out IWObjects recent, out _, ref json);
                foreach (IWObjects list in new[] { mine, recent })
                    foreach (object item in Items(list))
                        if (item is IWFolder ws && seen.Add(ws.Database + "!" + ws.ID))
                            Nodes.Add(NewNode(ws));
            }
        }

        private static IEnumerable<object> Items(IWObjects list)
        {
            for (int i = 0; list != null && i < list.Count; i++)
                yield return list.Item(i);
        }

        private TreeNode NewNode(IWObject item)
        {
            var node = new TreeNode(item is IWFolder f ? (f.Name ?? f.ID) : ((item as IWDocument)?.Description ?? item.ID)) { Tag = item };
            if (item is IWFolder)
                node.Nodes.Add(new TreeNode()); // expandable: the children are fetched when it opens
            return node;
        }

        /// <summary>Fetches a workspace's or folder's children the first time it opens.</summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
                return;
            e.Node.Nodes.Clear();
            IiClientV2 rest = _server?.RestService;
            string json = string.Empty;
            IWObjects children = null;
            if (e.Node.Tag is IWWorkspace ws)
                rest?.GetWorkspaceChildren(ws, 0, out children, ref json);
            else
                rest?.GetFolderChildren((IWObject)e.Node.Tag, 0, out children, ref json, !_withDocuments);
            foreach (object item in Items(children))
                if (item is IWFolder || (_withDocuments && item is IWDocument))
                    e.Node.Nodes.Add(NewNode((IWObject)item));
        }
    }
}
