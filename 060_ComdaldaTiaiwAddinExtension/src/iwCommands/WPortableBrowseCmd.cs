using System;
using System.Collections;
using System.IO;
using System.Linq;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Lists the documents kept offline: the files with a document profile in the local document
    /// folder (SysWorkFolder.DocumentRoot and one level below it), newest first, changed in the last
    /// "daldaTia.Browse.NumberofDays" days, at most "daldaTia.Browse.NumberofItems", with an extension
    /// in "daldaTia.Browse.FilterTypes" (when given; plain extensions or "Name|*.ext;*.ext" entries).
    /// The same inputs may be set through IWRequestObjects; for a workspace BrowseObjectType it lists
    /// the offline workspace folders there instead. Out: "daldaTia.SelectedWObjects" and ReturnedObjects.
    /// </summary>
    public class WPortableBrowseCmd : WBaseCommand, IWRequestObjects
    {
        public WPortableBrowseCmd()
        {
            Name = "daldaTia.iwCommands.WPortableBrowseCmd";
        }

        public IWEnumBrowseObjectType BrowseObjectType { get; set; }

        public ArrayList BrowseFilterTypes { get; set; }

        public WSRecentDocumentTypes DocumentFileterTypes { get; set; }

        public int NumberOfItems { get; set; }

        public int NumberOfDays { get; set; }

        public int Offset { get; set; }

        public IWObject SelectedDoc { get; set; }

        public IWObjects ReturnedObjects { get; private set; }

        public IWDaldaTiaServer daldaTiaServer { get; set; }

        public override long Execute()
        {
            base.Execute();
            try
            {
                ReturnedObjects = null;
                int days = Convert.ToInt32(ContextItems.ObjectByName("daldaTia.Browse.NumberofDays") ?? NumberOfDays);
                int max = Convert.ToInt32(ContextItems.ObjectByName("daldaTia.Browse.NumberofItems") ?? NumberOfItems);
                var filters = (ContextItems.ObjectByName("daldaTia.Browse.FilterTypes") as IEnumerable ?? BrowseFilterTypes)?.Cast<object>()
                    .SelectMany(f => Patterns(f?.ToString() ?? ""))
                    .Select(f => f.Trim().TrimStart('*').TrimStart('.').ToLowerInvariant()).Where(f => !string.IsNullOrEmpty(f)).ToList();
                var result = new WObjects();
                string root = SysWorkFolder.DocumentRoot;
                if (BrowseObjectType == IWEnumBrowseObjectType.BROWSE_OBJ_WSPFAVORITES || BrowseObjectType == IWEnumBrowseObjectType.BROWSE_OBJ_OFFLINEWORKSPACE)
                {
                    var folders = Directory.Exists(root) ? Directory.GetDirectories(root).Select(d => new DirectoryInfo(d)).OrderByDescending(d => d.LastWriteTime) : Enumerable.Empty<DirectoryInfo>();
                    foreach (var folder in folders)
                    {
                        IWWorkspace workspace = WWorkspaceProfileManager.GetWWorkspaceFromPath(folder.FullName);
                        if (workspace == null)
                            continue;
                        result.AddItem(workspace);
                        if (max > 0 && result.Count >= max)
                            break;
                    }
                }
                else if (Directory.Exists(root))
                {
                    var files = Directory.GetFiles(root).Concat(Directory.GetDirectories(root).SelectMany(Directory.GetFiles))
                        .Select(f => new FileInfo(f))
                        .Where(f => days <= 0 || f.LastWriteTime >= DateTime.Now.AddDays(-days))
                        .Where(f => filters == null || filters.Count == 0 || filters.Contains(f.Extension.TrimStart('.').ToLowerInvariant()) || filters.Contains("*"))
                        .OrderByDescending(f => f.LastWriteTime);
                    foreach (var file in files)
                    {
                        IWDocument doc = WDocProfileManager.GetWDocumentFromPath(file.FullName);
                        if (doc == null)
                            continue;
                        result.AddItem(doc);
                        if (max > 0 && result.Count >= max)
                            break;
                    }
                }
                ContextItems.RemoveByName("daldaTia.SelectedWObjects");
                ContextItems.Add("daldaTia.SelectedWObjects", result);
                ReturnedObjects = result;
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                return 0;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
        }

        /// <summary>
        /// The patterns of an open-filter entry ("Word@0|*.docx;*.doc"; all, "*.*", when it names none), or
        /// the entry itself when it is a plain extension.
        /// </summary>
        private static string[] Patterns(string filter)
        {
            int bar = filter.IndexOf('|');
            if (bar < 0)
                return new[] { filter };
            string patterns = filter.Substring(bar + 1);
            return string.IsNullOrWhiteSpace(patterns) ? new[] { "*.*" } : patterns.Split(';');
        }
    }
}
