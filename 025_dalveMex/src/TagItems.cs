/*
 * Represents a location entry built either from a live folder or workspace object or from parsed
 * hashtable values, and serves ILocation from those stored fields. GetTagData creates a TagData on
 * demand and keeps it in TagDataObj. It uses the held object, or for a parsed entry fetches the
 * folder by moniker through a REST client when online. Client and matter reads prefer the profile
 * attribute and fall back to the stored strings.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Log = daldaTia.Utilities.Log;

namespace dalveMex
{
    public class TagItems : ILocation
    {
        public object ObjData {
            get;
            private set;
        }
        
        public virtual string ObjID {
            get;
            private set;
        }
        
        public string Database {
            get;
            private set;
        }
        
        public string WorkspaceName {
            get;
            private set;
        }
        
        public string FolderName {
            get;
            private set;
        }
        
        public virtual IWProfile Profile { 
            get;
            private set;
        }
        
        public string Client {
            get;
            private set;
        }
        
        public string Matter {
            get;
            private set;
        }
        
        public object NodeToHighlightOnExpand {
            get;
            set;
        }

        public TagData TagDataObj {
            get;
            set;
        }

        
        public string FullFolderPath {
            get;
            set;
        }
        
        public LocationsSelectedFrom SELECTED_FROM {
            get;
            set;
        }
        
        public TagItems()
        {}

        public TagItems(IWObject wObject)
        {
            ObjData = wObject;
            // Only the ID and profile are taken from the object; Database, WorkspaceName,
            // FolderName, Client and Matter stay null with this constructor.
            ObjID = wObject?.ID;

            if (wObject is IWFolder wFolder)
            {
                Profile = wFolder.GetProfile();
            }
        }

        public TagItems(HashTableParser hp)
        {
            // A parsed entry holds no live object, so GetTagData has to fetch the folder by its
            // moniker.
            ObjData = null;
            ObjID = hp.Moniker;
            Database = hp.Database;
            WorkspaceName = hp.WorkspaceName;
            FolderName = hp.FolderName;
            Profile = hp.Profile;
            Client = hp.Client;
            Matter = hp.Matter;
            FullFolderPath = hp.FolderPath;
        }
        
        public TagData GetTagData(bool IsOffSite, RESTObjectCache cache)
        {
            Log.TraceEnter(0);

            RESTObjectCache c = cache;

            IWFolder folder = null;
            IWWorkspace ws = null;

            try
            {
                // When TagDataObj is already set, folder and ws stay null and the existing value
                // is returned unchanged.
                if (TagDataObj == null)
                {
                    if (ObjData != null)
                    {
                        // Only concrete WFolder or WWorkspace objects are used; any other IWObject
                        // yields no TagData.
                        folder = ObjData as WFolder;
                        if (folder == null)
                        {
                            ws = ObjData as WWorkspace;
                        }
                    }
                    else
                    {
                        string mon = ObjID;
                        // Offline mode skips the fetch, so a parsed entry without an existing
                        // TagData returns null.
                        if (!IsOffSite)
                        {
                            IiClientV2 client = null;
                            try
                            {
                                client = ConnectionMgr.GetRestClientByObjectID(mon);
                                // The fetch needs both a client resolved for this moniker and a
                                // cache.
                                if (client != null && c != null)
                                {
                                    c.GetFolder(client, mon, out folder);
                                }
                            }
                            catch
                            {
                                // A failed fetch is only logged, and the method carries on with
                                // folder still null.
                                Log.Debug("OnlineDms.Folder failed");
                            }
                        }
                    }
                }

                IWObject obj = null;
                if (folder != null)
                {
                    obj = folder;
                }
                else if (ws != null)
                {
                    obj = ws;
                }

                if (obj != null)
                {
                    Log.Debug("Valid folder object");
                    // The same cache is passed on for the workspace and ancestor lookups done by
                    // TagData.
                    TagDataObj = new TagData(obj, c);
                }
            }
            catch (Exception exp)
            {
                // Errors are logged and swallowed; TagDataObj keeps whatever value it already had.
                WProdCloudLog.PublishException(ExceptionType.Exception, exp, "FilingLocationsDialog.getTagData");
            }

            Log.TraceExit(0);
            return TagDataObj;
        }

        public virtual string GetClientValue()
        {
            // The profile value wins unless it is null or empty. Client is null for object-built
            // entries, so the result can be null.
            string client = Profile?.GetAttributeValueByID(ConfigFileReader.Custom1)?.ToString();
            if (string.IsNullOrEmpty(client))
            {
                client = Client;
            }
            return client;
        }

        public virtual string GetMatterValue()
        {
            string matter = Profile?.GetAttributeValueByID(ConfigFileReader.Custom2)?.ToString();
            // Same fallback as GetClientValue, using the Custom2 attribute and the stored Matter.
            if (string.IsNullOrEmpty(matter))
                matter = Matter;

            return matter;
        }

        /// <summary>
        /// ClientDescription, MatterDescription and FolderPath always return null here, whatever
        /// the entry was built from.
        /// </summary>
        public string ClientDescription => null;

        public string MatterDescription => null;

        public string FolderPath => null;

        public string Moniker => ObjID;

        /// <summary>
        /// Null for parsed entries, since their ObjData is null.
        /// </summary>
        public IWFolder Folder => ObjData as IWFolder;
    }
}
