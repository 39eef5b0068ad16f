/*
 * Represents a document by its identity alone (database, number, version, ID or IWL string, and
 * server name) and loads the full IWDocument only on demand. The DocNum and VersionNumber setters
 * rebuild ID. DocumentType becomes a known document type once the database is set and both number
 * and version are positive. GetActualWDocument relies on that type, the ID and the resolved Server
 * to connect and fetch the document through the server's REST document agent, and it caches the
 * result.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;

using daldaTia.Work.RestServices;
using static daldaTia.Work.RestServices.WRestResponseContracts;

namespace daldaTia.iwObjects
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("64EED33E-3676-46CB-AB93-9B1035D6AA47"), ProgId("daldaTia.iwObjects.WPartialDocument")]
    public class WPartialDocument : WObjectBase, IWPartialDocument
    {
        /// <summary>
        /// Holds the full document once a fetch succeeds; it stays null after failed attempts, so
        /// later reads try again.
        /// </summary>
        private IWDocument _actualWDoc;
        private WSAccessRights _accessRights;
        
        private WSTypes _wsTypes;
       
        private string _iwl;
        private IWDaldaTiaServer _server;
        private IWEnumDocumentType _docType;
        
        public WPartialDocument()
        {
            InitializeMembers();
        }

        public WPartialDocument(string id, string db = null, string strServerName = null)
        {
            InitializeMembers();
            Initialize(id, db, strServerName);
        }

        /// <summary>
        /// Defaults shared by both constructors: cannot-delete rights, the document object type,
        /// and an unknown document type that CheckDocumentType can later replace.
        /// </summary>
        private void InitializeMembers()
        {
            _accessRights = WSAccessRights.WSAccessCantDelete;
            _wsTypes = WSTypes.WSTypeDocument;

            _actualWDoc = null;
            _iwl = string.Empty;
            _server = null;
            _docType = IWEnumDocumentType.eUnknown;
        }

        public string IWL
        {
            get
            {
                return _iwl;
            }
            // Stores the raw string before parsing it. ParsingIWL's result is ignored here, so an
            // unparsable value still becomes IWL.
            set
            {
                _iwl = value;
                ParsingIWL(value);
            }
        }

        public virtual IWDocument GetWDocument
        {
            get
            {
                return GetActualWDocument();
            }
        }

        public WSTypes ObjectType
        {
            get
            {
                return _wsTypes;
            }
        }

        public WSAccessRights EffectiveRights
        {
            get
            {
                return _accessRights;
            }
            set
            {
                _accessRights = value;
            }
        }

        public bool AlwaysLatest { get; set; }

        /// <summary>
        /// Resolved once and cached: by name when ServerName is set, otherwise by asking the server
        /// manager for this object's server.
        /// </summary>
        public virtual IWDaldaTiaServer Server
        {
            get
            {
                if (_server == null)
                {
                    if (!string.IsNullOrEmpty(ServerName))
                    {
                        _server = WServerMgr.Instance.GetServerByServerName(ServerName);
                    }
                    else
                    {
                        _server = WServerMgr.Instance.GetServer(this);
                    }
                }

                return _server;
            }
        }

        public string ServerName
        {
            get
            {
                // Once a server is resolved, its display name takes precedence over the stored
                // base name.
                return _server?.Display_name ?? base.ServerName;
            }
            set
            {
                base.ServerName = value;
            }
        }

        public virtual IWEnumDocumentType DocumentType
        {
            get
            {
                return CheckDocumentType();
            }
            set
            {
                _docType = value;
            }
        }

        public IWObject ParentObject { get; set; }

        public string Parent_ID { get; set; }

        public long VersionNumber
        {
            get
            {
                return BaseVersion;
            }
            // Rebuilds ID as database!number.version from the current fields; for example,
            // database DB, number 42 and version 3 give "DB!42.3". Setting DocNum and
            // VersionNumber in either order ends with the same ID.
            set
            {
                BaseVersion = value;
                ID = string.Format("{0}!{1}.{2}", Database, BaseNumber, BaseVersion);
            }
        }

        public long DocNum
        {
            get
            {
                return BaseNumber;
            }
            set
            {
                BaseNumber = value;
                ID = string.Format("{0}!{1}.{2}", Database, BaseNumber, BaseVersion);
            }
        }

        /// <summary>
        /// An explicitly set type takes precedence. Otherwise the type stays unknown until Database
        /// is set and both number and version are positive. After that, eIManDocument is cached and
        /// returned even if those fields later change.
        /// </summary>
        private IWEnumDocumentType CheckDocumentType()
        {
            if (_docType != IWEnumDocumentType.eUnknown)
            {
                return _docType;
            }
            else if (string.IsNullOrEmpty(Database) || DocNum <= 0 || VersionNumber <= 0)
            {
                return IWEnumDocumentType.eUnknown;
            }
            else
            {
                _docType = IWEnumDocumentType.eIManDocument;
            }

            return _docType;
        }

        /// <summary>
        /// Each guard returns null without caching, so a later call tries again. The guards are an
        /// unknown type, an empty ID, an ID starting with "offline!", no server, a server marked
        /// unreachable or with a cancelled login, and a failed connect.
        /// </summary>
        protected IWDocument GetActualWDocument()
        {
            if (_actualWDoc != null)
            {
                return _actualWDoc;
            }
            else if (DocumentType == IWEnumDocumentType.eUnknown)
            {
                return null;
            }

            if (string.IsNullOrEmpty(ID))
            {
                return null;
            }

            Log.TraceEnter((int)TraceLevel.Off);
            if (ID.StartsWith("offline!"))
            {
                Log.TraceExit((int)TraceLevel.Off);
                return null;
            }

            if (Server != null)
            {
                // Connects unless the server is known to be unreachable or the user has
                // cancelled login, so a cancelled login is not prompted again.
                if (_server.LastReachableStatus != IWServerReachableStatus.NotReachable
                    && !_server.LoginCanceled)
                {
                    // SnapConnect receives _server by reference and may replace it, which is why
                    // the connection checks and the fetch read _server after this call.
                    long retVal = WServerMgr.Instance.SnapConnect(_server.Display_name, ref _server, null);
                    if (retVal != IManErrors.IMAN_ERROR_OK
                        || !_server.Connected)
                    {
                        Log.TraceExit("return : null, reason : no connection.", (int)TraceLevel.Off);
                        return null;
                    }

                    _actualWDoc = _server.RestAgency.DocumentAgent.GetDocument(this);
                }
            }

            Log.TraceExit((int)TraceLevel.Off);

            return _actualWDoc;
        }

        /// <summary>
        /// ServerName and Database are assigned before parsing, so they remain set even when
        /// parsing fails. An id that ParsingIWL rejects is stored as the raw ID.
        /// </summary>
        private void Initialize(string id, string db = null, string strServerName = null)
        {
            ServerName = strServerName;
            Database = db;

            if (!ParsingIWL(id))
            {
                ID = id;
            }
        }
    }
}
