/*
 * Wraps a folder as a filing location and exposes its identity, workspace, client and matter
 * attributes, and display paths. Attribute reads try the folder first and fall back to the
 * folder's workspace. Workspace and FolderPath are resolved together by one lazy path lookup,
 * which can use an optional REST cache, and that lookup is attempted at most once per instance.
 * Equality compares monikers case-insensitively. ToHashTable packs the values, together with the
 * tracker context, into string-keyed entries.
 */
using System.Collections;
using System;

using daldaTia.IWInterfaces;
using dalveMexObjects;

using wFolder = daldaTia.iwObjects.WFolder;

namespace dalveMex
{
    public class LocationInfo : IEquatable<LocationInfo>, ILocation
    {
        private IWWorkspace _Workspace;
        /// <summary>
        /// Set after the first Initialize even when the lookup returned no path, so a failed lookup
        /// is not retried.
        /// </summary>
        private bool _initialized;
        private string _FolderPath;
        private readonly RESTObjectCache _RESTObjectCache;
        private string _ShortFolderPath;
        
        public bool m_bNewLocation;
        
        public bool FileAsPrivate { get; set; }

        public LocationsSelectedFrom m_eLocationsSelectedFrom { get; set; } = LocationsSelectedFrom.emailFilingSuggestionMatch;

        public virtual IWFolder Folder { get; private set; }

        private ITrackerContext TrackerContext { get; set; }

        public LocationInfo(IWFolder _Folder)
        {
            Folder = _Folder;
            // Without a cache, the lazy path lookup passes null as the cache to the folder-path
            // utility.
            _RESTObjectCache = null;
            TrackerContext = null;
        }

        public LocationInfo(IWFolder _Folder, RESTObjectCache RESTCache)
        {
            Folder = _Folder;
            _RESTObjectCache = RESTCache;
            TrackerContext = null;
        }

        public LocationInfo(IWFolder _Folder, RESTObjectCache RESTCache, ITrackerContext trackerContext)
        {
            Folder = _Folder;
            _RESTObjectCache = RESTCache;
            TrackerContext = trackerContext;
        }

        public virtual string Moniker => Folder?.ID;

        public string FolderName => Folder?.Name;

        public string Database => Folder?.Database;

        public virtual string Client => GetAttributeValueByID(ConfigFileReader.Custom1);

        public virtual string Matter => GetAttributeValueByID(ConfigFileReader.Custom2);

        /// <summary>
        /// Reads the attribute whose enum name is the Custom1 name with "Description" appended; see
        /// GetCustomDescription.
        /// </summary>
        public virtual string ClientDescription => GetAttributeValueByID(GetCustomDescription(ConfigFileReader.Custom1));

        public virtual string MatterDescription => GetAttributeValueByID(GetCustomDescription(ConfigFileReader.Custom2));

        public string WorkspaceID => GetWorkSpaceID();

        public string WorkspaceName => GetWorkspaceName();

        private string GetWorkspaceName()
        {
            // A concrete wFolder carries the workspace name itself, which avoids the lazy path
            // lookup that reading Workspace triggers.
            if ((Folder is wFolder _Folder))
                return _Folder.Workspace_Name;

            return Workspace?.Name;
        }

        private string GetWorkSpaceID()
        {
            if ((Folder is wFolder _Folder))
                return _Folder.Workspace_ID;

            return Workspace?.ID;
        }

        private WSProfileAttributeID GetCustomDescription(WSProfileAttributeID field)
        {
            // Builds the companion enum name by appending "Description" and parses it back, so a
            // member named X maps to XDescription.
            Enum.TryParse(field.ToString() + "Description", out field);
            return field;
        }

        public string GetAttributeValueByID(WSProfileAttributeID attributeID)
        {
            // An empty folder value counts as missing. Reading Workspace for the fallback may run
            // Initialize.
            string attributeValue = Folder?.GetAttributeValueByID(attributeID)?.ToString();
            if (string.IsNullOrEmpty(attributeValue))
            {
                attributeValue = Workspace?.GetAttributeValueByID(attributeID)?.ToString();
            }
            return attributeValue;
        }

        public IWWorkspace Workspace
        {
            get
            {
                if (!_initialized)
                {
                    Initialize();
                }
                return _Workspace;
            }
        }

        public virtual string FolderPath
        {
            get
            {
                if (!_initialized)
                {
                    Initialize();
                }
                return _FolderPath;
            }
            // The setter does not mark the instance initialized, so a later get still runs
            // Initialize, and a non-empty lookup result then replaces the assigned value.
            set => _FolderPath = value;
        }

        public string ShortFolderPath
        {
            get
            {
                // The value is cached after the first successful computation, but a null result
                // for a non-wFolder is recomputed on every read.
                if (_ShortFolderPath == null)
                {
                    _ShortFolderPath = GetShortFolderPath(Folder);
                }
                return _ShortFolderPath;
            }
        }

        private string GetShortFolderPath(IWFolder obj)
        {
            if ((obj is wFolder _Folder))
            {
                // Parent IDs are compared case-insensitively. For example, folder F directly under
                // workspace W gives "W\F", and a deeper F gives "W\...\F".
                if (string.Compare(_Folder.Parent_ID, _Folder.Workspace_ID, true) == 0)
                {
                    return _Folder.Workspace_Name + "\\" + _Folder.Name;
                }
                return _Folder.Workspace_Name + "\\...\\" + _Folder.Name;
            }
            return null;
        }

        public IWProfile Profile => Folder?.GetProfile();

        private void Initialize()
        {
            if (!_initialized)
            {
                GetFolderPath(_RESTObjectCache);
            }
            _initialized = true;
        }

        private void GetFolderPath(RESTObjectCache RESTCache = null)
        {
            string path = WObjectUtils.Folders.GetFolderPath(Folder, out IWWorkspace wp, RESTCache);

            // The workspace and path are stored only when the lookup returns a non-empty path;
            // otherwise both keep their previous values.
            if (!string.IsNullOrEmpty(path))
            {
                _Workspace = wp;
                // All leading backslashes are removed, so "\W\F" becomes "W\F".
                _FolderPath = path?.TrimStart("\\".ToCharArray());
            }
        }

        public bool Equals(LocationInfo other)
        {
            if (other == null) return false;
            // The comparison ignores case, and two null monikers compare as equal because
            // string.Compare treats nulls as equal.
            return (string.Compare(Moniker, other.Moniker, true) == 0);
        }

        public Hashtable ToHashTable()
        {
            // Returns null when there is no folder. Reading FolderPath, Client and the other
            // values below can trigger the lazy workspace and path lookup.
            Hashtable ht = null;
            if (Folder != null)
            {
                ht = new Hashtable
                         {
                             { "Moniker", Folder.ID ?? "" },
                             { "FolderName", FolderName },
                             { "FolderPath", FolderPath },
                             { "WorkspaceName", GetWorkspaceName() },
                             { "Client", Client },
                             { "Matter", Matter },
                             { "Database", Database },
                             { "FolderID", Folder.GetNumericID() },
                             { "LuggageTag", LuggageTag.Get(this, FileAsPrivate).NormalizedTag },
                             { "WorkspaceID", Folder.GetWorkspaceID() ?? "" },
                             { "ClientDescription", ClientDescription },
                             { "MatterDescription", MatterDescription },
                             { "Profile", Folder.GetProfile() },
                             { "Tracker", TrackerContext }
                         };
            }

            return ht;
        }

        public ICompactLocation ToCompactLocation()
        {
            // Reads Folder.ID directly, so unlike the null-conditional properties this method
            // needs a non-null Folder.
            return new CompactLocation(Folder.ID, TrackerContext);
        }
    }
}
