/*
 * Gathers filing data for a folder or workspace object: its root workspace, workspace name, folder
 * ID, profile-based client and matter values, and its chain of ancestors. The constructor resolves
 * the workspace immediately, using the REST cache when the object is not itself a workspace. The
 * ancestor list is built lazily on the first FolderPath read by FillFilingPath, which walks parent
 * IDs through the same cache and sets RootFolder to the first entry. Clear drops the object,
 * profile, filing path and ancestor entries.
 */
using System.Collections.Generic;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using Log = daldaTia.Utilities.Log;

namespace dalveMex
{
    public class TagData
    {
        private List<IWObject> _folderPath;
        /// <summary>
        /// When null, this disables both the workspace lookup in the constructor and the parent
        /// walk in FillFilingPath.
        /// </summary>
        private readonly RESTObjectCache mRESTObjectCache = null;
        private IWProfile profile;
        private IWObject workObject;
        public IWFolder RootFolder { get; private set; } = null;
        public IWWorkspace RootWorkspace { get; private set; } = null;

        public object WorkObject
        {
            get { return workObject; }
        }

        public string Moniker
        {
            get
            {
                return workObject?.ID ?? string.Empty;
            }
        }

        public string FilingPath { get; private set; } = string.Empty;

        public string Database
        {
            get
            {
                if (workObject.Database != null)
                    return workObject.Database;

                return string.Empty;
            }
        }

        public string FolderID { get; private set; } = string.Empty;
        public string WorkspaceName { get; private set; } = string.Empty;

        public TagData(IWObject wObject, RESTObjectCache cache)
        {
            workObject = wObject;
            mRESTObjectCache = cache;
            // A workspace is its own root. Any other object needs the cache to find its workspace,
            // and FilingPath is set only on that branch.
            if (wObject is WWorkspace)
            {
                RootWorkspace = wObject as IWWorkspace;
            }
            else
            {
                if (mRESTObjectCache != null)
                {
                    // No REST client is passed, so the cache is called with a null client.
                    RootWorkspace = GetWorkspaceFromFolder(cache, null, wObject, out string filingPath);
                    FilingPath = filingPath;
                }
            }

            if (RootWorkspace != null)
            {
                WorkspaceName = RootWorkspace.Name;
            }
            FolderID = EMMUtilities.ObjectIDFromMoniker(wObject.ID);
            // A profile is read only for IWFolder objects; for anything else it stays null and the
            // client and matter values come back empty.
            profile = ((wObject as IWFolder)?.GetProfile());
            // RootFolder starts as the workspace, and FillFilingPath later replaces it with the
            // topmost entry it finds for a folder.
            RootFolder = RootWorkspace;
        }

        private string GetProfileAttributeValue(WSProfileAttributeID id)
        {
            // A missing profile, a missing attribute or a null value all give an empty string.
            return profile?.GetAttributeValueByID(id)?.ToString() ?? string.Empty;
        }

        public string Client => GetProfileAttributeValue(ConfigFileReader.Custom1);

        public string Matter => GetProfileAttributeValue(ConfigFileReader.Custom2);

        public string ClientDescription => GetProfileAttributeValue(ConfigFileReader.Custom1.GetCustomDescription());

        public string MatterDescription => GetProfileAttributeValue(ConfigFileReader.Custom2.GetCustomDescription());

        public List<IWObject> FolderPath
        {
            get
            {
                if (_folderPath == null)
                {
                    // The path is filled once. If FillFilingPath leaves the list null, as for an
                    // object that is neither a folder nor a project area, each read tries again
                    // and returns null.
                    _folderPath = GetFolderPath();
                }
                return _folderPath;
            }
            private set { _folderPath = value; }
        }

        private List<IWObject> GetFolderPath()
        {
            if (_folderPath == null)
            {
                FillFilingPath();
            }
            return _folderPath;
        }

        private IWWorkspace GetWorkspaceFromFolder(RESTObjectCache cache, IiClientV2 client, IWObject folder, out string filingPath)
        {
            filingPath = string.Empty;
            IWWorkspace ws = null;
            // A WFolder that knows its workspace ID gets a direct workspace fetch, and filingPath
            // stays empty. Otherwise the cache computes both the path and the workspace.
            if (folder is WFolder wfolder && !string.IsNullOrEmpty(wfolder.Workspace_ID))
            {
                cache.GetWorkspace(client, wfolder.Workspace_ID, out IWFolder workspace);
                ws = workspace as IWWorkspace;
            }
            else
            {
                cache.GetFolderPath(client, folder, out filingPath, out ws);
            }
            return ws;
        }

        public void Clear()
        {
            workObject = null;

            profile = null;

            FilingPath = string.Empty;

            // The list is emptied rather than set to null, so FolderPath returns the empty list
            // after Clear instead of rebuilding it.
            _folderPath?.Clear();
        }

        private bool IsParentWorkspace(IWFolder folder)
        {
            // IDs are compared as strings. A folder with no loaded Workspace is treated as not
            // sitting directly under a workspace.
            return (folder.Workspace != null) && (folder.Parent_ID.ToString() == folder.Workspace.ID.ToString());
        }

        public void FillFilingPath()
        {
            try
            {
                IWObject obj = workObject;
                if (obj != null)
                {
                    // Only folder and project-area objects get a path; any other type leaves
                    // _folderPath untouched.
                    if (obj.ObjectType == WSTypes.wstFolder || obj.ObjectType == WSTypes.wstProjectArea)
                    {
                        WFolder folder = obj as WFolder;
                        WWorkspace workspace = obj as WWorkspace;

                        _folderPath = new List<IWObject>();
                        if (folder != null)
                        {
                            // The list is kept root first: the object itself goes in first, and
                            // each ancestor is then inserted at index 0.
                            _folderPath.Insert(0, folder);
                        }
                        else if (workspace != null)
                        {
                            _folderPath.Insert(0, workspace);
                        }

                        if (folder != null)
                        {
                            IWFolder parent = folder;
                            // The walk stops once the fetched object is null or has no parent ID;
                            // without a cache, only the starting folder is listed. For example, F2
                            // under F1 under workspace W gives [W, F1, F2].
                            while (parent != null && parent.Parent_ID != null)
                            {
                                if (mRESTObjectCache != null)
                                {
                                    if (IsParentWorkspace(parent))
                                    {
                                        // A parent that is the workspace must be fetched as a
                                        // workspace rather than as a folder.
                                        mRESTObjectCache.GetWorkspace(null, parent.Parent_ID, out parent);
                                    }
                                    else
                                    {
                                        mRESTObjectCache.GetFolder(null, parent.Parent_ID, out parent);
                                    }
                                }
                                else
                                {
                                    break;
                                }

                                _folderPath?.Insert(0, parent);
                            }
                            if (_folderPath != null && 1 <= _folderPath.Count)
                            {
                                // RootFolder is reset only for folder objects; for a workspace
                                // object it keeps the value set by the constructor.
                                RootFolder = _folderPath[0] as IWFolder;
                            }
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                // Errors are logged and swallowed, so the list can be left partly filled.
                WProdCloudLog.PublishException(ExceptionType.Error, exp, "FilingLocationsDialog.FillFilingPath");
            }
        }
    }
}
