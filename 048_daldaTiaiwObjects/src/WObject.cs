/*
 * Represents a document by its object id and builds one from a plain "database!number.version" id
 * or from a moniker string. Construction stores the server and database and clears the number and
 * version. It then hands the id to the base class's ID parsing, which fills those parts.
 * IsWellFormedIdString checks the shape of an id without building anything. Server resolves the
 * owning server through the server manager on every read.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using daldaTia.IWInterfaces;
using System.Runtime.InteropServices;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Base class for all daldaTia Work object classes in the native API.
    /// </summary>
    [ClassInterface ( ClassInterfaceType.None ), ProgId ( "daldaTia.iwObjects.WObject" ), ComVisible ( true ), Guid ( "868CB454-13D5-4054-872B-C072353CA117" )]
    public class WObject : WObjectBase, IWObject
    {
        /// <summary>
        /// Create a WObject 
        /// </summary>
        /// <param name="db">The database of the document</param>
        /// <param name="id">The number:version of the document</param>
        public WObject ( string db, string id )
        {
            Initialize ( db, id );
        }

        public WObject ( string db, string id, string serverName )
        {
            Initialize ( db, id, serverName );
        }

        private void Initialize ( string db, string id, string serverName = null )
        {
            ServerName = serverName;
            Database = db;
            BaseNumber = 0;
            BaseVersion = 0;
            // Clearing BaseNumber and BaseVersion first lets ParsingObjectID fill them. Its result
            // then passes through the ID setter, which returns the text as is once the number and
            // database are known. For example, ("db", "db!89.1") gives number 89, version 1 and ID
            // "db!89.1"; ("db", "srv:db!89.1", "srv") drops the prefix and stores "db!89.1".
            ID = ParsingObjectID ( id );
        }

        /// <summary>
        /// A bare object id names a document ("db!89.1").
        /// </summary>
        public WSTypes ObjectType => WSTypes.Document;

        public WSAccessRights EffectiveRights { get; set; }

        public IWDaldaTiaServer Server => WServerMgr.Instance.GetServer ( this );

        #region static methods 

        /// <summary>
        /// Builds a WObject from its id
        /// </summary>
        /// <param name="sID"></param>
        /// <returns>The built object</returns>
        /// <exception cref="ArgumentException">The input string is not in the expected format</exception>
        public static IWObject FromID ( string sID )
        {
            // An empty server name is passed, which InternalID treats the same as none.
            return FromID ( sID, string.Empty );
        }

        public static IWObject FromID ( string sID, string serverName )
        {
            if ( !string.IsNullOrEmpty ( sID ) )
            {
                // Exactly one '!' is required. "db!89.1" builds a document in database "db" with
                // the full string as its id, while "a!b!c", null or "" throw ArgumentException.
                var sTokens = sID.Split ( '!' );
                if ( sTokens.Length == 2 )
                {
                    return new WObject ( sTokens [ 0 ], sID, serverName );
                }
            }
            throw new ArgumentException ( "Expected ID is in format libraryName!objectSid" );
        }

        public static bool TryFromMoniker ( string moniker, out IWObject wobj )
        {
            wobj = null;
            string id = String.Empty, session = String.Empty, database = String.Empty, number = String.Empty;

            #region Check for proper moniker
            if ( String.IsNullOrEmpty ( moniker ) )
            {
                Log.Warn ( "missing moniker" );
                return false;
            }
            if ( !moniker.StartsWith ( "!nrtdms:", StringComparison.InvariantCultureIgnoreCase ) )
            {
                Log.Warn ( "invalid moniker" );
                return false;
            }
            // Splitting on '!' leaves an empty first segment and then one segment per part. For
            // example, segments "session:S:", "database:DB:" and "document:89,1:" give session
            // "S", database "DB", number 89 and version 1.
            string[] allParams = moniker.Split ( '!' );
            #endregion

            #region Parse moniker and retrieve session, database and document
            foreach ( string param in allParams )
            {
                if ( !String.IsNullOrEmpty ( param ) )
                {
                    string lparam = param.ToLowerInvariant ();
                    if ( lparam.StartsWith ( "session:" ) )
                    {
                        string[] signed = param.Split ( ':' );
                        // Each recognized segment must split into exactly three parts on ':', and
                        // the document value into two on ','. A bad shape throws
                        // ArgumentOutOfRangeException out of this Try method instead of returning
                        // false. A later segment of the same kind overwrites an earlier one.
                        if ( signed.Length != 3 )
                            throw new ArgumentOutOfRangeException ( String.Format ( "invalid session entry in moniker {0}", moniker ) );
                        session = signed [ 1 ];
                    }
                    else if ( lparam.StartsWith ( "database:" ) )
                    {
                        string[] database_split = param.Split ( ':' );
                        if ( database_split.Length != 3 )
                            throw new ArgumentOutOfRangeException ( String.Format ( "invalid database entry in moniker {0}", moniker ) );
                        database = database_split [ 1 ];
                    }
                    else if ( lparam.StartsWith ( "document:" ) )
                    {
                        string[] nv_split = param.Split ( ':' );

                        if ( nv_split.Length != 3 )
                            throw new ArgumentOutOfRangeException ( String.Format ( "invalid document entry in moniker {0}", moniker ) );
                        string[] signed = nv_split [ 1 ].Split ( ',' );
                        if ( signed.Length != 2 )
                            throw new ArgumentOutOfRangeException ( String.Format ( "invalid document entry in moniker {0}", moniker ) );
                        number = signed [ 0 ];
                        id = signed [ 1 ];
                    }
                }
            }
            #endregion

            #region Check session, database and document are retrieved or not
            // The session is only checked for presence; it is not passed to the built object.
            if ( String.IsNullOrEmpty ( session ) )
            {
                Log.Warn ( String.Format ( "session missing in moniker {0}", moniker ) );
                return false;
            }

            if ( String.IsNullOrEmpty ( database ) )
            {
                Log.Warn ( String.Format ( "database missing in moniker {0}", moniker ) );
                return false;
            }

            if ( String.IsNullOrEmpty ( number ) )
            {
                Log.Warn ( String.Format ( "document number missing in moniker {0}", moniker ) );
                return false;
            }

            if ( String.IsNullOrEmpty ( id ) )
            {
                Log.Warn ( String.Format ( "document version missing in moniker {0}", moniker ) );
                return false;
            }
            #endregion

            // The example above builds id "DB!89.1" with no server name.
            wobj = new WObject ( database, String.Format ( "{0}!{1}.{2}", database, number, id ) );
            return true;
        }

        public enum WObjectIdKind
        {
            OnlineOrOffline,
            Online,
            Offline
        }

        /// <summary>
        /// Regex match for onlineOroffline WObject ID
        /// </summary>
        /// <param name="id">The string to be tested.</param>
        /// <param name="kind">The kind of id in string.</param>
        /// <returns>true if the string is with given kind of WObject ID, otherwise false</returns>
        public static bool IsWellFormedIdString ( string id, WObjectIdKind kind )
        {
            if ( string.IsNullOrEmpty ( id ) )
                return false;

            // The database part is anything without '!', including ':', so "srv:db!12" matches
            // with database "srv:db". The number must be digits with an optional ".digits"
            // version, so "db!12.x" fails.
            var matches = Regex.Match ( id, @"^(?<database>[^!]+)!\d+(\.\d+)?$" );
            if ( !matches.Success )
                return false;

            bool isMatch = true;

            // Offline requires the database part to be "offline" in any case, Online rejects it,
            // and OnlineOrOffline accepts either: "offline!12.3" passes Offline but not Online.
            switch ( kind )
            {
                case WObjectIdKind.Online:
                    isMatch = !matches.Groups [ "database" ].Value.Equals ( "offline", System.StringComparison.OrdinalIgnoreCase );
                    break;
                case WObjectIdKind.Offline:
                    isMatch = matches.Groups [ "database" ].Value.Equals ( "offline", System.StringComparison.OrdinalIgnoreCase );
                    break;
                default:
                    break;
            }

            return isMatch;
        }

        #endregion
    }
}
