using System;
using System.Collections;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Collection of WObject
    /// </summary>
    [ClassInterface ( ClassInterfaceType.None ), ProgId ( "daldaTia.iwObjects.WObjects" ), ComVisible ( true ), Guid ( "510EB3FF-7C05-471F-9F98-22F309A24D56" )]
    public class WObjects : IWObjects, IEnumerable
    {
        const string TYPE_DOCUMENT = "document";
        const string TYPE_DOCUMENT_SHORTCUT = "document_shortcut";
        const string TYPE_DOCUMENT_SEARCH_FOLDER = "documentSearchFolder";
        const string TYPE_EMAIL = "email";
        const string TYPE_FOLDER = "folder";
        const string TYPE_FOLDER_SHORTCUT = "folder_shortcut";
        const string TYPE_TAB = "tab";
        const string TYPE_WORKSPACE = "workspace";
        const string TYPE_WORKSPACE_SHORTCUT = "workspace_shortcut";

        /// <summary>
        /// This list is used to store the collection of IWObject
        /// </summary>
        private ArrayList m_list = new ArrayList ();
        /// <summary>
        /// The server name is not null just for local application
        /// The WObjects was created to be delivered to the app by its server
        /// </summary>
        private readonly string _strServerName;

        /// <summary>
        /// Constructor
        /// </summary>
        public WObjects ()
        {
        }

        /// <summary>
        /// Build the WObjects from a json string to create a collection
        /// </summary>
        /// <param name="json">The json file as collection of WorkObject included</param>
        /// <exception cref="JsonSerializationException"></exception>
        public WObjects ( string json, string serverName )
        {
            this._strServerName = serverName;
            Initialize ( json );
        }

        private void Initialize ( string json )
        {
            // Empty, whitespace-only or "{}" input leaves the collection empty.
            if ( string.IsNullOrWhiteSpace ( json ) || json == "{}" )
                return;

            Log.Debug ( "WObject:Initialize: " + json );

            JToken jObj = null;
            try
            {
                jObj = JToken.Parse ( json );
            }
            catch
            {
                Log.Warn ( string.Format ( "Not valid json file: {0}", json ) );
            }
            try
            {
                // Text that is not JSON, or non-array JSON with no values, is treated as a
                // comma-separated list of ids.
                if ( jObj == null || ( !jObj.HasValues && !( jObj is JArray ) ) )
                {
                    BuildCollectionFromIDs ( json );
                    return;
                }

                if ( jObj is JArray )
                {
                    // array response as list
                    foreach ( var docToken in jObj.Children () )
                    {
                        ProcessJtoken ( docToken );
                    }
                }
                else
                {
                    // single object respose
                    var profileToken = jObj.SelectToken ( "data" )
                                       ?? jObj.SelectToken ( "profile" )
                                       ?? jObj.SelectToken ( "doc_profile" )
                                       ?? jObj;

                    ProcessJtoken ( profileToken );
                }
            }
            catch ( Exception e )
            {
                Log.Error ( "Initialize WObjects", e );
            }
        }

        private void BuildCollectionFromIDs ( string json )
        {
            if ( string.IsNullOrEmpty ( json ) )
                return;

            string[] array = json.Split ( ',' );
            var iUtil = new InternalUtil ();
            foreach ( string item in array )
            {
                // The list stops at the first empty entry, so ids after ",," are ignored.
                if ( string.IsNullOrEmpty ( item ) )
                    break;
                var doc = iUtil.GetPartialObjectInfoFromID ( item );
                if ( doc != null )
                    doc.ServerName = this._strServerName;
                // Ids that cannot be resolved still get a plain WObject built from the raw id.
                AddItem ( doc ?? new WObject ( null, item, _strServerName ) );
            }
        }

        #region implement iWObjects interface

        /// <summary>
        /// Returns the matching document with the given id.  
        /// </summary>
        /// <param name="id">Document-id to be matched.</param>  
        public IWObject ItemByID(string id)
        {
            foreach (IWObject wObj in m_list)
            {
                // Comparison is ordinal and case-sensitive, unlike HasSameID, which ignores case.
                if ((string.CompareOrdinal ( wObj.ID,id)) == 0)
                {
                    return wObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the item at the specified zero-based index
        /// </summary>
        /// <param name="index">Zero based index, must be between 0 and Count-1</param>
        public IWObject Item(int index)
        {
            IWObject wObj = null;
            // An index out of range returns null instead of throwing.
            if ((index >= 0 && index < m_list.Count))
            {
                wObj = (IWObject)m_list[index];
            }
            return wObj;
        }

        /// <summary>
        /// Returns the number of objects in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return m_list.Count;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        #endregion

        #region public method

        /// <summary>
        /// Return the internal list of the object.
        /// </summary>
        public ArrayList InternalList
        {
            // This exposes the live list, so changes made through it affect the collection
            // directly.
            get { return m_list; }
        }

        /// <summary>
        /// Add an item to the collection
        /// </summary>
        /// <param name="doc"><see cref="IWObject"/></param>
        public void AddItem ( IWObject doc )
        {
            if ( doc != null )
                m_list.Add ( doc );
        }

        /// <summary>
        /// Combines two collections
        /// </summary>
        /// <param name="colObjects"></param>
        public void AppendWObjects ( IWObjects colObjects )
        {
            if ( colObjects != null && colObjects.Count > 0 )
            {
                foreach ( IWObject ol in ( IEnumerable ) colObjects )
                {
                    // Items are added without a null check or duplicate check, unlike AddItem.
                    this.m_list.Add ( ol );
                }
            }
        }

        /// <summary>
        /// Filter the collection of object by the type
        /// <see cref="WSTypes"/>
        /// </summary>
        /// <param name="type">the daldaTia type</param>
        /// <returns> a collection of specified object type</returns>
        public IWObjects Filter ( WSTypes type )
        {
            // Any type other than document, folder or workspace gives an empty collection.
            var colObjects = new WObjects ();
            if ( type == WSTypes.WT_Document )
            {
                foreach ( var item in m_list )
                {
                    var doc = item as IWDocument;
                    if ( doc != null )
                        colObjects.AddItem ( doc );
                }
            }
            else if ( type == WSTypes.WT_Folder )
            {
                foreach ( var item in m_list )
                {
                    var folder = item as IWFolder;
                    if ( folder != null )
                        colObjects.AddItem ( folder );
                }
            }
            else if ( type == WSTypes.WT_Workspace )
            {
                foreach ( var item in m_list )
                {
                    var ws = item as IWWorkspace;
                    if ( ws != null )
                        colObjects.AddItem ( ws );
                }
            }

            return colObjects;
        }

        /// <summary>
        /// Sort the list of objects descending by date
        /// </summary>
        public void DescendingSort ()
        {
            bool sortable = true;
            if ( m_list != null && m_list.Count > 0 )
            {
                var work = m_list [ 0 ] as IWObject;

                // Only the first item is checked; when it is checked out with no real checkout
                // date, the whole list is left unsorted.
                if ( ( work is IWDocument ) && ( work as IWDocument ).IsCheckedOut )
                {
                    if ( ( work as IWDocument ).checkout_date == DateTime.MinValue ||
                        ( work as IWDocument ).checkout_date == DateTime.MaxValue )
                    {
                        sortable = false;
                    }
                }

                if ( sortable )
                {
                    m_list.Sort ( new WTypenDatetimeComparer () );
                }
            }
        }

        public void GetSubList ( int index = 0, int nCount = 0 )
        {
            // A count of 0 leaves the list unchanged rather than emptying it.
            if ( nCount == 0 )// if nCount is 0 there will be a null collection
                return;

            // The list is trimmed when it is longer than nCount or an index is given. The count is
            // capped at the items left after index.
            if ( m_list != null && ( index > 0 || m_list.Count > nCount ) )
            {
                m_list = m_list.GetRange ( index, Math.Min ( nCount, m_list.Count - index ) );
            }
        }

        /// <summary>
        /// Clear the list.
        /// </summary>
        public void Clear ()
        {
            m_list.Clear ();
        }
        #endregion

        #region private method
        private void ProcessJtoken(JToken docToken)
        {
            if ( docToken == null )
                return;

            // A token without "wstype" raises NullReferenceException; Initialize catches it and
            // stops there. Unknown types are skipped.
            var type = docToken [ "wstype" ].ToString();

            // "document_shortcut" is compared case-sensitively, unlike the other type names.
            if ( string.Compare ( type, TYPE_DOCUMENT, StringComparison.OrdinalIgnoreCase ) == 0 || string.Compare ( type, TYPE_DOCUMENT_SHORTCUT ) == 0 )
            {
                AddItem ( new WDocument ( docToken.ToString (), _strServerName ) );
            }
            else if ( string.Compare ( type, TYPE_FOLDER, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                AddItem ( new WFolder ( docToken.ToString (), _strServerName ) );
            }
            else if ( string.Compare ( type, TYPE_FOLDER_SHORTCUT, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                // Shortcuts are built without the server name, unlike documents, folders and
                // workspaces.
                AddItem ( new WFolderShortcut ( docToken.ToString () ) );
            }
            else if ( string.Compare ( type, TYPE_WORKSPACE, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                AddItem ( new WWorkspace ( docToken.ToString (), _strServerName ) );
            }
            else if ( string.Compare ( type, TYPE_WORKSPACE_SHORTCUT, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                AddItem ( new WWorkspaceShortcut ( docToken.ToString () ) );
            }
            else if ( string.Compare ( type, TYPE_EMAIL, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                var email = new WEmail ( docToken.ToString () ) { ServerName = _strServerName };
                AddItem ( email );
            }
        }

        /// <summary>
        /// Returns true if any wobj in the collection has the same base number and database but a different version than the document passed in
        /// </summary>
        /// <param name="wObj">Object to be searched against</param>  
        public bool DocumentExists ( IWObject wObj )
        {
            var sourceDoc = wObj as IWObjectBase;
            // A source without a positive version never matches.
            if ( sourceDoc == null || sourceDoc.BaseVersion <= 0 )
                return false;

            foreach ( var item in this.m_list )
            {
                var doc = item as IWObjectBase;
                // Finds another version of the same document: same number and database, different
                // version. The same version does not count.
                if ( doc != null && doc.BaseVersion > 0 && doc.BaseNumber > 0 && sourceDoc.BaseNumber == doc.BaseNumber && sourceDoc.BaseVersion != doc.BaseVersion
                        && string.Compare ( sourceDoc.Database, doc.Database, StringComparison.OrdinalIgnoreCase ) == 0 )
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sorts objects in the order defined by the comparer
        /// </summary>
        /// <param name="comparer">The comparer used to order the objects</param>  
        public void Sort ( IComparer comparer )
        {
            if ( m_list != null && m_list.Count > 0 )
            {
                m_list.Sort ( comparer );
            }
        }
        #endregion
    }
}
