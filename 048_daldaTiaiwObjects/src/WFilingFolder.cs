using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// returns the dafult implementation of the iWObjects.FilingFolder's method and properties
    /// </summary>
    [ComVisible(true)]
    [Guid("3521DFD0-5A9B-43E8-8C24-0F9DE53CAFA1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WFilingFolder")]
    public class WFilingFolder : WObjectBase, IWFilingFolder, IWObject
    {
        /// <summary>
        /// These defaults are what a folder reports until a caller sets them: client type 3, filing
        /// option 1, request type 2, enabled.
        /// </summary>
        private int m_iClientType = 3;
        private bool m_bEnable = true;
        private int m_iFilingOption = 1;
        private int m_iRequestType = 2;
        private long m_sid;
        /// <summary>
        /// Starts empty rather than null, so folder_id is never null unless a caller assigns null.
        /// </summary>
        private string m_strFolderId = string.Empty;
        private string m_strStoreEntryid;
        private string m_strMailboxOwner;
        /// <summary>
        /// Always created, so other_properties never returns null even though it is described as
        /// unused.
        /// </summary>
        private IWStrings m_strs = new WStrings();
        private IWDaldaTiaServer _server = null;
        private string _serverName;
        /// <summary>
        /// constructs a new WFilingFolder instance
        /// </summary>
        public WFilingFolder()
        {
            // New folders start with normal access rights.
            EffectiveRights = WSAccessRights.WSACCESS_NORMAL;
            _server = null;
            _serverName = null;
        }

        #region IWFilingFolder Members

        /// <summary>
        /// Holds the information on tht eclient slected/availble type
        /// </summary>
        public int client_type
        {
            get { return (m_iClientType); }
            set { m_iClientType = value; }
        }

        /// <summary>
        /// identifies if the property is enabled or not
        /// </summary>
        public bool enabled
        {
            get { return (m_bEnable); }
            set { m_bEnable = value; }
        }

        /// <summary>
        /// identifies the filing option being used
        /// </summary>
        public int filing_option
        {
            get { return (m_iFilingOption); }
            set { m_iFilingOption = value; }
        }

        /// <summary>
        /// identifies the parent folder entry id
        /// </summary>
        public string folder_entryid
        { get; set; }

        /// <summary>
        /// identifies the parent folder is
        /// </summary>
        public string folder_id
        {
            get { return m_strFolderId; }
            set { m_strFolderId = value; }
        }

        /// <summary>
        /// identifies the folder name
        /// </summary>
        public string folder_name
        { get; set; }

        /// <summary>
        /// identifies the request type
        /// </summary>
        public int request_type
        {
            get { return (m_iRequestType); }
            set { m_iRequestType = value; }
        }


        /// <summary>
        /// unique security filter ID
        /// </summary>
        public long sid
        {
            get { return (m_sid); }
            set { m_sid = value; }
        }

        /// <summary>
        /// returns the store entry id of the filing folder
        /// </summary>
        public string store_entryid
        {
            get { return (m_strStoreEntryid); }
            set { m_strStoreEntryid = value; }
        }

        /// <summary>
        /// returns the mailbox owner name who has created this filing folder
        /// </summary>
        public string mailbox_owner
        {
            get { return (m_strMailboxOwner); }
            set { m_strMailboxOwner = value; }
        }

        #endregion

        #region IWObject Members

        /// <summary>
        /// not used in V2
        /// </summary>
        public string ID
        {
            // Always null and ignores writes, so this object cannot be found by ID.
            get { return (null); }
            set { }
        }

        /// <summary>
        /// identifies the object type
        /// </summary>
        public WSTypes ObjectType
        {
            get { return (WSTypes.WS_FILINGFOLDER); }
        }

        /// <summary>
        /// returns the access rights a WFilingFolder instance will have
        /// </summary>
        public WSAccessRights EffectiveRights { get; set; }

        #endregion

        #region DaldaTiaable Members

        /// <summary>
        /// not used in V2
        /// </summary>
        public IWStrings other_properties
        {
            get { return (m_strs); }
        }

        /// <summary>
        /// returns the server of which this folder belobgs to
        /// </summary>
        public IWDaldaTiaServer Server
        {
            get
            {
                // Resolved on first access only and cached; if the lookup returns null it is
                // retried on the next access.
                if (_server== null)
                {
                    // fetch the server
                    _server = WServerMgr.Instance.GetServerByKnownObjects(this);
                }
                return _server;
            }
        }

        public string ServerName
        {
            // A resolved server's display name takes precedence over the name set here; the stored
            // name is only used while Server has not been resolved.
            get { if (_server != null) return _server.Display_name; else return _serverName; }
            set { _serverName = value; }
        }

        #endregion
    }
}
