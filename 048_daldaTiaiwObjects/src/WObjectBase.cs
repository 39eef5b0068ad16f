/*
 * Parses object ids in several text forms into a server name, database, document number and
 * version, and keeps a normalized ID. Setting ID runs ParsingObjectID, which first tries the IWL
 * form through ParsingIWL. That path reads the server from "iwl:dms=" and then either a "docid="
 * value, which is parsed again through ParsingObjectID, or the legacy "lib=", "num=" and "ver="
 * values. Number and version are filled only while they are still zero, so values assigned before
 * parsing are kept. InternalID puts the server name in front of ID.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Base defination of daldaTia Object, including: Workspace, Folder, Document, EMail.
    /// </summary>
    [ClassInterface ( ClassInterfaceType.None ), ProgId ( "daldaTia.iwObjects.WObjectBase" ), ComVisible ( true ), Guid ( "5222D05B-2A60-4CF9-B932-7C4315A51088" )]
    public abstract class WObjectBase : IWObjectBase
    {
        /// <summary>
        /// MatchDocId and ParsingLegacyID write this field directly, skipping the setter's parsing.
        /// </summary>
        private string _id;
        /// <summary>
        /// The server name for internal app if it's set
        /// </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// The libraray name for legacy database
        /// </summary>
        public String Database { get; set; }

        /// <summary>
        /// The document number <see cref="ID"/>
        /// </summary>
        public long BaseNumber { get; set; }

        /// <summary>
        /// The document version <see cref="ID"/>
        /// </summary>
        public long BaseVersion { get; set; }

        /// <summary>
        /// /// <para>The document number:version paired for daldaTia Work 8.x and above</para>
        /// <para>eg. our!89.1</para>
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = ParsingObjectID ( value );
            }
        }

        /// <summary>
        /// The document ID including server name if it's set.
        /// </summary>
        public string InternalID
        {
            get
            {
                // An explicitly set value wins. Otherwise ServerName "srv" and ID "db!89.1" give
                // "srv:db!89.1", and an empty server name gives ID alone.
                string sInternalID = _sInternalID;
                if ( sInternalID == null )
                {
                    if ( String.IsNullOrEmpty ( ServerName ) )
                        return ID;
                    sInternalID = ( ServerName + ":" ) + ID;
                }
                return sInternalID;
            }
            set
            {
                this._sInternalID = value;
                if ( !string.IsNullOrEmpty ( _sInternalID ) )
                {
                    // Only non-empty text before the first ':' is taken, so ":x" or a value with
                    // no colon leaves ServerName as it was. ID is not changed here.
                    int index = _sInternalID.IndexOf ( ":", 0, StringComparison.Ordinal );
                    if ( index > 0 )
                    {
                        ServerName = _sInternalID.Substring ( 0, index );
                    }
                }
            }
        }

        private string _sInternalID;

        /// <summary>
        /// /// <p>Parsing the ID by the args <c>strID</c>. This ID may in these formats:</p>
        /// <c>DatabaseName!DocmentNumber.Version</c>, for example:<see cref="ID"/>
        /// <code>database!123</code>|<code>database!123.3</code>
        /// <p>Or ID with servername prefix. for example:</p>
        /// <code>servername:database!123</code>|<code>servername:database!123.3</code>
        /// </summary>
        /// <param name="strID">The string to be parsed.</param>
        /// <returns>Returns the ID in the format</returns>
        public string ParsingObjectID ( string strID )
        {
            if ( String.IsNullOrEmpty ( strID ) )
            {
                return string.Empty;
            }

            // Once a number and database are known, the input is returned untouched, which is why
            // the ID setter keeps an already parsed id as given.
            if ( BaseNumber > 0 && !String.IsNullOrEmpty ( Database ) )
            {
                return strID;
            }

            Log.TraceEnter ();

            // For an IWL string the result is the ID that ParsingIWL's helpers stored, not the
            // input.
            if ( ParsingIWL ( strID ) )
            {
                Log.TraceExit ();
                return ID;
            }

            string sTempID = strID;

            //<ServerName>:<TenantID>:<WorspaceID>!<DocNum>.<DocVersion>
            bool hasServername = false;
            // The lazy pattern takes the text up to the first ':' as a server candidate, which
            // counts only if a ':' is later followed by '!'. With "srv:tenant:ws!12.1" the server
            // is "srv", and the second match, from the first ':' to the first '!', makes the
            // database "tenant:ws".
            Match regMatch = Regex.Match ( strID, @"(.+?)\:" );
            if ( regMatch.Success )
            {
                string severname = regMatch.Groups [ regMatch.Groups.Count - 1 ].Value;
                regMatch = Regex.Match ( strID, @":(.+?)\!" );
                if ( regMatch.Success )
                {
                    ServerName = severname;
                    hasServername = true;
                }
            }
            else if ( string.IsNullOrEmpty ( Database ) )  //Only update database when database is null, because office direct copy will call with document MOM:223!1.2
            {
                regMatch = Regex.Match ( strID, @"(.+?)\!" );
            }

            //Database name!identity
            if ( !strID.StartsWith ( "offline!" ) && regMatch.Success )
            {
                // Ids starting with "offline!" (case-sensitive) never set Database from their
                // prefix.
                Database = regMatch.Groups [ regMatch.Groups.Count - 1 ].Value;
            }

            //document ID
            if ( BaseNumber == 0 )
            {
                // The number is the first run of digits after a '!'. Without one, digits after a
                // '(' are used, so "(123" gives 123; if neither is present the number stays 0.
                Match idMatch = Regex.Match ( strID, @"!([0-9]+)" );
                if ( idMatch.Success )
                {
                    BaseNumber = Convert2Long ( idMatch );
                }
                else
                {
                    idMatch = Regex.Match ( strID, @"(\()([0-9]+)" );
                    if ( idMatch.Success )
                    {
                        BaseNumber = Convert2Long ( idMatch );
                    }
                }
            }

            //Version
            if ( BaseVersion == 0 )
            {
                // The first '.' followed by digits after any server prefix is taken as the version.
                string sVersionPart = hasServername ? strID.Substring ( ServerName.Length + 1 ) : strID;
                // "db!89.1" gives version 1; no match gives 0.
                BaseVersion = Convert2Long ( Regex.Match ( sVersionPart, @"\.([0-9]+)" ) );
            }

            // Only a recognized server prefix makes the returned id get rebuilt without it, e.g.
            // "srv:db!89.1" returns "db!89.1". Other input is returned unchanged, and a prefixed
            // id with no number also stays whole.
            if ( hasServername )
            {
                if ( BaseVersion == 0 && BaseNumber > 0 )
                {
                    sTempID = string.Format ( "{0}!{1}", Database, BaseNumber );
                }
                else if ( BaseVersion > 0 && BaseNumber > 0 )
                {
                    sTempID = string.Format ( "{0}!{1}.{2}", Database, BaseNumber, BaseVersion );
                }
            }

            Log.TraceExit ();

            return sTempID;
        }

        /// <summary>
        /// Parsing the IWL ID
        /// </summary>
        /// <param name="iwlID"></param>
        public bool ParsingIWL ( string iwlID )
        {
            bool findMatch = false;

            if ( string.IsNullOrEmpty ( iwlID ) )
                return findMatch;

            // A fully known object answers true for any input, so later parses do not replace its
            // server.
            if ( !string.IsNullOrEmpty ( ID ) && !string.IsNullOrEmpty ( ServerName ) && !string.IsNullOrEmpty ( Database ) && BaseNumber > 0 )
                return true;

            // The server runs from "iwl:dms=" to the next '&'. For example,
            // "iwl:dms=srv&lib=DB&num=89&ver=1" gives server "srv", and the legacy path then gives
            // database "DB", number 89, version 1 and id "DB!89.1".
            Match regMatch = Regex.Match ( iwlID, "iwl:dms=(.+?)\\&" );
            if ( regMatch.Success )
            {
                findMatch = true;
                ServerName = regMatch.Groups [ regMatch.Groups.Count - 1 ].Value;

                if ( !string.IsNullOrEmpty ( ID ) && !string.IsNullOrEmpty ( Database ) && BaseNumber > 0 )
                    return findMatch;

                if ( !MatchDocId ( iwlID ) )
                    ParsingLegacyID ( iwlID );
            }

            return findMatch;
        }

        public bool HasSameID ( IWObject wObject )
        {
            // Ids are compared ordinally, ignoring case; a null argument gives true only when this
            // ID is also null.
            return string.Compare ( ID, wObject?.ID, StringComparison.OrdinalIgnoreCase ) == 0;
        }

        private long Convert2Long ( Match m )
        {
            if ( !m.Success )
                return 0;

            try
            {
                // The last group is converted; text beyond the range of long, or any other
                // failure, is logged and gives 0.
                return ( long ) Convert.ChangeType ( m.Groups [ m.Groups.Count - 1 ].Value, typeof ( long ) );
            }
            catch ( Exception e )
            {
                Log.Error ( "Conver2Int", e );
            }

            return 0;
        }

        private bool MatchDocId ( string iwlID )
        {
            bool findMatch = false;

            if ( string.IsNullOrEmpty ( iwlID ) )
                return findMatch;

            // The value runs to the next '&', or to the end when none follows.
            // "iwl:dms=srv&docid=DB!89.1" stores "DB!89.1" as the id and parses it for database
            // "DB", number 89 and version 1. Only the fields set by the inner parse matter,
            // because its return value is not used.
            var regMatch = Regex.Match ( iwlID, "docid=(.+?)\\&" );
            findMatch = regMatch.Success;

            if ( !findMatch )
            {
                regMatch = Regex.Match ( iwlID, @"docid=(.+)" );
                findMatch = regMatch.Success;
            }

            if ( findMatch )
            {
                _id = regMatch.Groups [ regMatch.Groups.Count - 1 ].Value;
                if ( BaseNumber == 0 || BaseVersion == 0 || string.IsNullOrEmpty ( Database ) )
                    ParsingObjectID ( _id );
            }

            return findMatch;
        }

        private void ParsingLegacyID ( string iwlID )
        {
            if ( string.IsNullOrEmpty ( iwlID ) )
                return;

            // The lib value must be followed by '&'. A missing num or ver leaves 0 in the built
            // id, e.g. "DB!0.0", and an id that is already present is kept.
            Match regMatch = Regex.Match ( iwlID, "lib=(.+?)\\&" );
            if ( regMatch.Success )
            {
                Database = regMatch.Groups [ regMatch.Groups.Count - 1 ].Value;

                if ( BaseNumber == 0 )
                {
                    BaseNumber = Convert2Long ( Regex.Match ( iwlID, "num=([0-9]+)" ) );
                }
                if ( BaseVersion == 0 )
                {
                    BaseVersion = Convert2Long ( Regex.Match ( iwlID, "ver=([0-9]+)" ) );
                }
                if ( string.IsNullOrEmpty ( ID ) )
                    _id = String.Format ( "{0}!{1}.{2}", Database, BaseNumber, BaseVersion );
            }
        }
    }
}
