using System;
using System.Collections.Generic;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    /// <summary>
    /// Link parser for the "iwl:" scheme. A successful Parse sets Server, LinkTarget,
    /// LinkTargetObjects and ManagedCommand; a failed one returns false and may leave some of them
    /// partly set.
    /// </summary>
    public class LinkIwl : LinkBase
    {
        protected const string WCOMMAND_TYPE_PREFIX = "daldaTia.iwCommands.";

        // file open commands
        protected const string FILE_OPEN_COMMAND = "daldaTia.iwCommands.WShellFileOpenCmd";
        protected const string FILE_OPEN_PROTECTED_COMMAND = "daldaTia.iwCommands.WProtectedFileOpenCmd";
        protected const string FILE_OPEN_READONLY_COMMAND = "daldaTia.iwCommands.WFileOpenReadonlyCmd";

        // folder open commands
        protected const string FOLDER_OPEN_COMMAND = "daldaTia.iwCommands.WFolderOpenCmd";

        // co-author commands
        protected const string COAUTHOR_SHARE_COMMAND = "daldaTia.iwCommands.WCoAuthorShareCmd";
        protected const string COAUTHOR_UNLOCK_COMMAND = "daldaTia.iwCommands.WCoAuthorUnlockCmd";
        protected const string COAUTHOR_SYNC_COMMAND = "daldaTia.iwCommands.WCoAuthorSyncCmd";
        protected const string COAUTHOR_HISTORY_COMMAND = "daldaTia.iwCommands.WCoAuthorHistoryCmd";
        protected const string COAUTHOR_REQUEST_ACCESS_COMMAND = "daldaTia.iwCommands.WCoAuthorRequestAccessCmd";
        protected const string COAUTHOR_CHECKIN_COMMAND = "daldaTia.iwCommands.WCoAuthorCheckinCmd";
        protected const string COAUTHOR_WORKLIST_COMMAND = "daldaTia.iwCommands.WCoAuthorWorklistCmd";
        protected const string COAUTHOR_INVITE_PEOPLE_COMMAND = "daldaTia.iwCommands.WCoAuthorInvitePeopleCmd";
        protected const string COAUTHOR_GRANT_VIEW_ACCESS_COMMAND = "daldaTia.iwCommands.WCoAuthorGrantViewAccessCmd";
        protected const string COAUTHOR_GRANT_EDIT_ACCESS_COMMAND = "daldaTia.iwCommands.WCoAuthorGrantEditAccessCmd";

        /// <summary>
        /// A document link that names no command opens protected when ProtectedByDefault is true,
        /// which the constructor sets; CreateInstance can choose otherwise.
        /// </summary>
        protected const string DEFAULT_FILE_COMMAND = FILE_OPEN_PROTECTED_COMMAND;
        protected const string DEFAULT_FOLDER_COMMAND = FOLDER_OPEN_COMMAND;

        /// <summary>
        /// default constructor
        /// </summary>
        public LinkIwl()
        {
            // initializes the legacy command map
            InitLegacyCommandMap();

            // the LINK is considered "protected" by default
            ProtectedByDefault = true;
        }

        protected bool ProtectedByDefault
        {
            get; set;
        }

        //
        // Initializes the legacy command map.
        //
        // The key is the lower-case legacy command name, composed as
        // IMANEXT + SUFFIX + "." + COMMAND. The value is the native
        // command name it maps to, e.g.
        //      imanext.opencmd
        //      imanext3.protectedopencmd
        //      imanextcoauthor.coauthorcheckincmd
        //
        protected void InitLegacyCommandMap()
        {
            // Keys must stay lower case, because Parse lower-cases the composed name before it
            // looks it up here.
            LegacyCommandMap = new Dictionary<string, string>
            {
                // document viewer
                { "imanext.opencmd", FILE_OPEN_COMMAND },
                { "imanext3.protectedopencmd", FILE_OPEN_PROTECTED_COMMAND },

                // coauthor commands
                { "imanextcoauthor.coauthorsharecmd", COAUTHOR_SHARE_COMMAND},
                { "imanextcoauthor.coauthorunlockcmd", COAUTHOR_UNLOCK_COMMAND},
                { "imanextcoauthor.coauthorsynccmd", COAUTHOR_SYNC_COMMAND},
                { "imanextcoauthor.coauthorhistorycmd", COAUTHOR_HISTORY_COMMAND},
                { "imanextcoauthor.coauthorrequestaccesscmd", COAUTHOR_REQUEST_ACCESS_COMMAND},
                { "imanextcoauthor.coauthorcheckincmd", COAUTHOR_CHECKIN_COMMAND},
                { "imanextcoauthor.coauthorworklistcmd", COAUTHOR_WORKLIST_COMMAND},
                { "imanextcoauthor.invitepeoplecmd", COAUTHOR_INVITE_PEOPLE_COMMAND },
                { "imanextcoauthor.grantviewaccesscmd", COAUTHOR_GRANT_VIEW_ACCESS_COMMAND},
                { "imanextcoauthor.granteditaccesscmd", COAUTHOR_GRANT_EDIT_ACCESS_COMMAND},

                { "imanext.openrocmd", FILE_OPEN_READONLY_COMMAND}

            };
        }

        /// <summary>
        /// pointed command name
        /// </summary>
        public string Command { get; protected set; }

        /// <summary>
        /// command suffix
        /// </summary>
        public string Suffix { get; protected set; }

        //
        // Gets the command map. The key is the legacy command name,
        // value is the mapped command name
        //
        protected Dictionary<string, string> LegacyCommandMap { get; set; }

        /// <summary>
        /// A verb holding no "." gets WCOMMAND_TYPE_PREFIX in front, so "WFolderOpenCmd" becomes
        /// "daldaTia.iwCommands.WFolderOpenCmd". A verb is used only when no command is given.
        /// </summary>
        public string Verb { get; protected set; }

        /// <summary>
        /// iwl:dms=server&amp;lib=database&amp;num=docnum&amp;ver=version
        /// 
        /// docid/doc=document id OR folderid/folder=folder id
        /// 
        /// latest=[0,1]
        /// 
        /// command=command, suffix=suffix, verb=verb, app=extension id
        /// 
        /// any other entry is kept as a custom property
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override bool Parse(string input)
        {
            var docList = new List<string>();
            var folderList = new List<string>();
            var targetObjects = new WObjects();
            var folderTargetObjects = new WObjects();

            // common properties of a document object
            var targetDatabase = string.Empty;
            var targetDocNum = string.Empty;
            var targetDocVersion = string.Empty;

            // a folder id given without database
            var limitFolder = false;

            // convenient decoded string to parse it manually
            var decodedString = input.Trim();

            // make sure the scheme of the given URI must be "iwl"
            if (!decodedString.StartsWith("iwl:", StringComparison.OrdinalIgnoreCase))
            {
                // Input that is not an iwl link throws, while a malformed iwl link only returns
                // false.
                throw new MissingFieldException("not an IWL uri");
            }

            // let's remove the "iwl:" schema from the beginning of the uri
            decodedString = System.Net.WebUtility.UrlDecode(input.Substring(4).Trim(new[] { '/' }));

            // The whole string is URL-decoded once before it is split, so an encoded "&" or "="
            // already acts as a separator.
            Log.Debug(string.Format("iwl: <{0}>", decodedString));

            // iterate the request string by using "&" as segment separator
            foreach (var eachToken in decodedString.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries))
            {
                Log.Debug(string.Format("token: <{0}>", eachToken));

                // parse the token
                var position = eachToken.IndexOf('=');
                // invalid token
                if (position <= 0)
                {
                    Log.Debug(string.Format("ignore invalid entry in IWL uri: {0}", eachToken));
                    continue;
                }
                // Only the first "=" splits, so a value may itself hold "=" characters.
                var indexes = new[] { eachToken.Substring(0, position), eachToken.Substring(position + 1) };
                var key = indexes[0].Trim().ToLowerInvariant();
                // empty key (name)
                if (string.IsNullOrEmpty(key))
                {
                    Log.Debug(string.Format("ignore entry with emptye name in IWL uri: {0}", eachToken));
                    continue;
                }
                var value = indexes[1].Trim();
                // empty value
                if (string.IsNullOrEmpty(value))
                {
                    Log.Debug(string.Format("ignore entry with emptye value in IWL uri: {0}", eachToken));
                    continue;
                }
                // A second decode runs here, so a value encoded twice in the link comes out fully
                // decoded.
                value = System.Net.WebUtility.UrlDecode(value);

                // do we have a document reference here?
                // the pre-requisites are SERVER/DMS, DATABASE/LIB, DOCNUM/NUM, VERSION/VER
                // we can either leverage DOCID or combine "DATABASE/LIB", "DOCNUM/NUM", "VERSION/VER" together
                // to comose the document refernece        
                if (key == "dms")
                {
                    Server = value;
                }
                else if (key == "lib")
                {
                    targetDatabase = value;
                }
                else if (key == "num")
                {
                    targetDocNum = value;
                }
                else if (key == "ver")
                {
                    targetDocVersion = value;
                }
                else if (key == "docid" || key == "doc")
                {
                    docList.Add(value);
                    // Order matters: the database and server are taken from the keys seen so far,
                    // so "lib" and "dms" must come before "doc" to be set on this object.
                    targetObjects.AddItem(new WObject(targetDatabase, value, Server));
                    continue;
                }
                else if (key == "folderid" || key == "folder")
                {
                    folderList.Add(value);
                    // A folder id without "!" lacks its database; it is completed after the loop,
                    // when "lib" is known wherever it appears.
                    if (!value.Contains("!"))
                    {
                        limitFolder = true;
                    }
                    else
                    {
                        folderTargetObjects.AddItem(new WObject(targetDatabase, value, Server));
                    }
                    continue;
                }
                else if (key == "latest")
                {
                    bool convertOk;
                    int resInt;
                    convertOk = int.TryParse(value, out resInt);
                    // in case the value contains something like "1;", we will convert it again
                    if (!convertOk && value.Length > 1)
                    {
                        // For example "1;" fails the whole parse, but its first character "1"
                        // parses; "12" also gives 1.
                        convertOk = int.TryParse(value.Substring(0, 1), out resInt);
                    }
                    if (!convertOk || resInt < 0 || resInt > 1)
                    {
                        Log.Debug(string.Format("ignore invalid IWL entry {0}={1}", key, indexes[1]));
                        // Unlike other bad entries, an out-of-range "latest" fails the whole link.
                        return false;
                    }

                    AlwaysLatestVersion = resInt;
                    continue;
                }
                else if (key == "command")
                {
                    Command = value;
                }
                    // command suffix
                else if (key == "suffix")
                {
                    Suffix = value;
                }
                else if (key == "verb")
                {
                    if (value.Contains("."))
                        Verb = value;
                    else
                        Verb = WCOMMAND_TYPE_PREFIX + value;
                }
                else if (key == "app")
                {
                    ExtensionId = value.Decompress();
                }
                else
                {
                    // A repeated custom key throws if CustomProperties is a dictionary, because
                    // Add rejects duplicates.
                    CustomProperties.Add(key, value);
                }
            }

            // compose the doc ref if possible
            if (!string.IsNullOrEmpty(targetDatabase) && !string.IsNullOrEmpty(targetDocNum) && !string.IsNullOrEmpty(targetDocVersion))
            {
                // For example lib=DB, num=123, ver=2 gives "DB!123.2". This object is added after
                // any "doc" entries, so it comes last.
                docList.Add(string.Format("{0}!{1}.{2}", targetDatabase, targetDocNum, targetDocVersion));
                targetObjects.AddItem(new WObject(targetDatabase,
                    string.Format("{0}!{1}.{2}", targetDatabase, targetDocNum, targetDocVersion), Server));
            }

            // do we have all required parameter in the uri?
            // SERVER is always needed
            if (string.IsNullOrEmpty(Server))
            {
                Log.Error(string.Format("server name is missing in iwl {0}", input));
                return false;
            }

            // folder or doc ref should be available
            if (!docList.Any() && !folderList.Any())
            {
                Log.Error(string.Format("link target is missing in iwl {0}", input));
                return false;
            }

            // can't have them both
            if (docList.Any() && folderList.Any())
            {
                // A link must point at documents or at folders, not at both.
                Log.Error(string.Format("the link target is ambiguous in iwl {0}", input));
                return false;
            }

            // folder id limitation is made
            // the parent search proc is needed
            if (limitFolder)
            {
                // multiple folder ID is not allowed
                if (folderList.Count != 1)
                {
                    // A short folder id needs one database to be completed, so only one folder is
                    // allowed; a second short id or any full id together with it fails here.
                    Log.Error(string.Format("only single folder ID is allowed in iwl {0}", input));
                    return false;
                }
                // missing DBID
                if (string.IsNullOrEmpty(targetDatabase))
                {
                    Log.Error(string.Format("missing database field in iwl {0}", input));
                    return false;
                }
                // convert to full format
                folderList[0] = string.Format("{0}!{1}", targetDatabase, folderList[0]);
                folderTargetObjects.AddItem(new WObject(targetDatabase, folderList[0], Server));
                // Passes the server as "session:server" to whatever handles the folder command.
                CustomProperties.Add("param", string.Format("{0}:{1}",
                    "session", Server));
            }

            // compose command name if necessary
            if (!string.IsNullOrEmpty(Command))
            {
                // For example suffix "3" and command "ProtectedOpenCmd" give
                // "imanext3.protectedopencmd". An empty suffix gives "imanext.".
                var finalCommandName = string.Format("iManExt{0}.{1}", Suffix, Command).ToLowerInvariant();
                // compute native command name
                if (!LegacyCommandMap.ContainsKey(finalCommandName))
                {
                    // An unknown command fails the link rather than falling back to the default
                    // command.
                    Log.Error(string.Format("un-supported legacy command {0} in iwl", finalCommandName));
                    return false;
                }

                // the original command is replaced by native command
                ManagedCommand = LegacyCommandMap[finalCommandName];
            }
            else if (!string.IsNullOrEmpty(Verb))
            {
                ManagedCommand = Verb;
            }

            // construct the target object
            if (docList.Any())
            {
                LinkTarget = ELinkTargetType.Document;
                LinkTargetObjects.AppendWObjects(targetObjects);

                // we will have to keep a default command for document if legacy command was not available
                if (string.IsNullOrEmpty(ManagedCommand))
                {
                    ManagedCommand = ProtectedByDefault ? FILE_OPEN_PROTECTED_COMMAND : FILE_OPEN_COMMAND;
                }
            }
            else
            {
                LinkTarget = ELinkTargetType.Folder;
                LinkTargetObjects.AppendWObjects(folderTargetObjects);
                // Unless it it a file open command, the folder open command should be used
                // for others.
                if (string.IsNullOrEmpty(ManagedCommand) || ManagedCommand == FILE_OPEN_COMMAND)
                {
                    ManagedCommand = FOLDER_OPEN_COMMAND;
                }
            }

            return true;
        }
        /// <summary>
        /// Swappable factory, so tests or hosts can supply another LinkBase; the default builds
        /// LinkIwl with the given protection flag.
        /// </summary>
        public static Func<bool, LinkBase> CreateInstance
        {
            get;
            set;
        } = protectedByDefault => new LinkIwl { ProtectedByDefault = protectedByDefault };
    }
}
