/*
 * Helpers for filing email into server folders: they match folder names against a configured
 * default filing folder, split "database!id" monikers, build and parse folder email addresses, and
 * fetch folders, workspaces, siblings and children through a REST client chosen per object ID.
 * They also build tagged subjects and supply captions, DPI-sized tree images and image indexes.
 * Most members are settable static delegate properties whose default lambdas call one another
 * through those properties, so replacing one, such as ObjectIDFromMoniker or GetChildren, changes
 * every caller that goes through it. Most members catch and log their own exceptions and return an
 * empty or null result.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Win32;
using System.Diagnostics;
using daldaTia.Common.Properties;

namespace dalveMex
{
    /// <summary>
    /// Holds no instance state; the only shared state is the static delegate properties, which any
    /// caller can reassign at run time for the whole process.
    /// </summary>
    public class EMMUtilities
    {
        /// <summary>
        /// This would be used to determine if the folder is the designated email-filing folder
        /// </summary>
        public static Func<string, string, bool> IsDefaultEmailFolder { get; set; } = (sFolderName, sDBOrMoniker) =>
        {
            // The result stays false unless a pattern below matches. Any exception is logged and
            // false is returned, for example from the server lookup, or from calling ToUpper on a
            // null folder name in a wildcard branch.
            bool bResult = false;
            try
            {
                bool isV2;
                // The setting is looked up by the database part of the moniker, so both "DB1" and
                // "DB1!123" query the same database. A null setting becomes an empty string so the
                // Contains and StartsWith calls below cannot throw.
                string sDefaultFolder = ServerSettings.GetDefaultEmailFolderFromDatabase(GetDatabaseFromMoniker(sDBOrMoniker), out isV2) ?? String.Empty;
                // Only a leading star, a trailing star or both are interpreted. A pattern with
                // stars only in the middle, such as "Ma*il", reaches neither inner branch and
                // matches no folder.
                if (sDefaultFolder.Contains('*'))
                {
                    // With stars at both ends the match is a substring test after upper-casing
                    // both sides: "*mail*" matches "Filed Mail Items". TrimStart and TrimEnd
                    // remove every leading and trailing star, not just one.
                    if (sDefaultFolder.StartsWith("*") && sDefaultFolder.EndsWith("*"))
                    {
                        if (sFolderName.ToUpper().Contains(sDefaultFolder.TrimStart('*').TrimEnd('*').ToUpper()))
                        {
                            bResult = true;
                        }
                    }
                    else
                    {
                        // With only a leading star the match is a suffix test: "*Mail" matches
                        // "Client mail" but not "Mail Archive".
                        if (sDefaultFolder.StartsWith("*"))
                        {
                            if (sFolderName.ToUpper().EndsWith(sDefaultFolder.TrimStart('*').ToUpper()))
                            {
                                bResult = true;
                            }
                        }
                        else if (sDefaultFolder.EndsWith("*"))
                        {
                            // With only a trailing star the match is a prefix test: "Mail*"
                            // matches "Mailbox". This branch upper-cases with the invariant
                            // culture, while the other two wildcard branches use the current
                            // culture.
                            if (sFolderName.ToUpperInvariant().StartsWith(sDefaultFolder.TrimEnd('*').ToUpperInvariant()))
                            {
                                bResult = true;
                            }
                        }
                    }
                }
                else
                {
                    // Without a star the whole folder name must equal the setting, compared
                    // ordinally and ignoring case.
                    if (string.Compare(sFolderName, sDefaultFolder, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ERROR, ex, "Utilities.IsDefaultEmailFolder");
            }
            return bResult;
        };

        /// <summary>
        /// Returns database from moniker
        /// </summary>
        public static Func<string, string> GetDatabaseFromMoniker { get; set; } = (sDBOrMoniker) =>
        {
            // Splits at the last '!': "DB1!123" gives "DB1". A string with no '!', or one whose
            // only '!' is at index 0, comes back unchanged, so a plain database name passes
            // through. A null argument throws here because there is no catch.
            string sDatabase = sDBOrMoniker;
            int nIndex = sDBOrMoniker.LastIndexOf('!');
            if (0 < nIndex)
            {
                sDatabase = sDBOrMoniker.Substring(0, nIndex);
            }
            return sDatabase;
        };

        /// <summary>
        /// Return numeric ID from Moniker
        /// </summary>
        public static Func<string, string> ObjectIDFromMoniker { get; set; } = (sMoniker) =>
        {
            // Splits at the first '!', unlike GetDatabaseFromMoniker, which splits at the last.
            // "A!B!C" therefore yields "B!C" here but "A!B" there. No '!' or a leading '!' gives
            // an empty string, and a null moniker throws inside the try and also gives an empty
            // string.
            string sObjectID = string.Empty;
            try
            {
                int nIndex = sMoniker.IndexOf('!');
                if (0 < nIndex)
                {
                    sObjectID = sMoniker.Substring(nIndex + 1);
                }
            }
            catch
            { }
            return sObjectID;
        };

        /// <summary>
        /// Returns folder email address
        /// </summary>
        public static Func<IWFolder, bool, bool, string> GetFolderEmailAddress { get; set; } = (folder, fileAsPrivate, bHideDisplayName) =>
        {
            // Stays empty when no server is found for the folder or when any step throws. The cast
            // to WFolder below throws for other IWFolder implementations, which also leaves the
            // address empty.
            string sFolderEmailAddress = string.Empty;
            try
            {
                string sFileName = folder.Name;
                string sWspName = string.Empty;
                var oFolder = (WFolder)folder;
                // The workspace comes from GetWorkspace, which may call the server. When there is
                // no workspace or it has no name, the folder's database name is used as the first
                // word of the display name.
                var oWorkspace = GetWorkspace(oFolder);
                if (null != oWorkspace)
                {
                    sWspName = oWorkspace.Name;
                }
                if (string.IsNullOrEmpty(sWspName))
                {
                    sWspName = folder.Database;
                }
                // Every listed character is replaced by an underscore in both the folder name and
                // the workspace name, so none of them reach the display-name part of the address.
                // For example, "Smith & Co." becomes "Smith _ Co_". Spaces are kept.
                char[] charactersToRemove = { '~', '`', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '-', '+', '=', '{', '}', '|', '\\', ']', '[', ':', ';', '<', '>', '?', '/', '.', ',', '\"' };
                if (!string.IsNullOrEmpty(sFileName))
                {
                    for (int i = 0; i < charactersToRemove.Length; i++)
                    {
                        sFileName = sFileName.Replace(charactersToRemove[i].ToString(), "_");

                    }
                }
                if (!string.IsNullOrEmpty(sWspName))
                {
                    for (int i = 0; i < charactersToRemove.Length; i++)
                    {
                        sWspName = sWspName.Replace(charactersToRemove[i].ToString(), "_");

                    }
                }

                // "F" marks normal filing and "FX" marks private filing. GetFolderFromEmailAddress
                // and GetFolderIdFromEmailAddress strip these letters again when parsing.
                string sAccessType = "F";
                if (fileAsPrivate)
                {
                    sAccessType = "FX";
                }

                // The server is found by the folder's moniker. A null server skips formatting, so
                // the empty address is returned without an error being logged.
                var server = ConnectionMgr.GetServerByID(folder.ID);
                if (null != server)
                {
                    var o2Server = server.SysConfigurations;
                    // The domain is read from "im.email.domain" first and then from "Email
                    // Domain". If both are missing, the domain formats as empty and the address
                    // ends in '@'.
                    string sEmailDomain = o2Server?.ValueByName("im.email.domain")?.ToString();
                    if (string.IsNullOrEmpty(sEmailDomain))
                    {
                        sEmailDomain = o2Server?.ValueByName("Email Domain")?.ToString();
                    }

                    // The doubled braces in the format string produce literal braces. With ID
                    // "DB1!123", access "F" and domain D, the result is "{F123}.DB1@D". The
                    // display name is left out when the configured HideDisplayName is positive or
                    // when the caller asks for it.
                    if (ConfigFileReader.HideDisplayName > 0 | bHideDisplayName)
                    {
                        sFolderEmailAddress = String.Format("{{{0}{1}}}.{2}@{3}", sAccessType, ObjectIDFromMoniker(folder.ID),
                            folder.Database, sEmailDomain);
                    }
                    else
                    {
                        // With the display name, workspace "Ws", folder "Inbox" and private
                        // filing, the result is "Ws Inbox <{FX123}.DB1@D>".
                        sFolderEmailAddress = String.Format("{0} {1} <{{{2}{3}}}.{4}@{5}>", sWspName, sFileName, sAccessType,
                            ObjectIDFromMoniker(folder.ID), folder.Database, sEmailDomain);
                    }
                }
            }
            catch (Exception ex)
            {
                sFolderEmailAddress = string.Empty;
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "Utils.GetFolderEmailAddress");
            }
            // The result is logged even when it is empty after a failure.
            Log.Debug("FolderEmailAddress: " + sFolderEmailAddress);
            return sFolderEmailAddress;
        };

        /// <summary>
        /// Returns folder email address
        /// </summary>
        public static Func<Hashtable, bool, bool, string> GetFolderEmailAddressFromHash { get; set; } = (filingLocation, fileAsPrivate, bHideDisplayName) =>
        {
            // Produces the same two layouts as GetFolderEmailAddress, but takes the moniker, names
            // and database from the hashtable. Unlike that method, it does not fall back to the
            // database name for a missing workspace name, and it reads the domain through
            // ServerSettings by database rather than from the server's configuration.
            string sFolderEmailAddress = string.Empty;
            try
            {
                // A missing key or a null value in the hashtable becomes an empty string. With an
                // empty moniker, ObjectIDFromMoniker returns empty and the address carries only
                // the access letters, as in "{F}.DB1@D".
                string moniker = filingLocation[CONSTANTS.Moniker] != null ? filingLocation[CONSTANTS.Moniker].ToString() : "";
                string wspname = filingLocation[CONSTANTS.WorkspaceName] != null ? filingLocation[CONSTANTS.WorkspaceName].ToString() : "";
                string filename = filingLocation[CONSTANTS.FolderName] != null ? filingLocation[CONSTANTS.FolderName].ToString() : "";
                string db = filingLocation[CONSTANTS.Database] != null ? filingLocation[CONSTANTS.Database].ToString() : "";
                char[] charactersToRemove = { '~', '`', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '-', '+', '=', '{', '}', '|', '\\', ']', '[', ':', ';', '<', '>', '?', '/', '.', ',', '\"' };
                if (!string.IsNullOrEmpty(filename))
                {
                    for (int i = 0; i < charactersToRemove.Length; i++)
                    {
                        filename = filename.Replace(charactersToRemove[i].ToString(), "_");

                    }
                }
                if (!string.IsNullOrEmpty(wspname))
                {
                    for (int i = 0; i < charactersToRemove.Length; i++)
                    {
                        wspname = wspname.Replace(charactersToRemove[i].ToString(), "_");

                    }
                }

                string sAccessType = "F";
                if (fileAsPrivate)
                {
                    sAccessType = "FX";
                }
                bool isAttributeV2;
                // The domain is looked up by the database taken from the hashtable. If that
                // database name is empty, the lookup still runs with it.
                var sEmailDomain = ServerSettings.GetEmailDomainFromDatabase(db, out isAttributeV2);
                if (ConfigFileReader.HideDisplayName > 0 | bHideDisplayName)
                {
                    sFolderEmailAddress = String.Format("{{{0}{1}}}.{2}@{3}", sAccessType, ObjectIDFromMoniker(moniker),
                        db, sEmailDomain);
                }
                else
                {
                    sFolderEmailAddress = String.Format("{0} {1} <{{{2}{3}}}.{4}@{5}>", wspname, filename, sAccessType,
                        ObjectIDFromMoniker(moniker), db, sEmailDomain);
                }
            }
            catch (Exception ex)
            {
                sFolderEmailAddress = string.Empty;
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "Utils.GetFolderEmailAddress");
            }
            Log.Debug("FolderEmailAddress: " + sFolderEmailAddress);
            return sFolderEmailAddress;
        };

        /// <summary>
        /// Returns folder email address
        /// </summary>
        public static Func<TagItems, bool, bool, string> GetFolderEmailAddressFromTag { get; set; } = (oTagItems, fileAsPrivate, bHideDisplayName) =>
        {
            // Works like GetFolderEmailAddressFromHash but reads its four values from the TagItems
            // properties. A null oTagItems throws on the first read, is logged, and yields an
            // empty string.
            string sFolderEmailAddress = string.Empty;
            try
            {
                string moniker = oTagItems.ObjID;
                string wspname = oTagItems.WorkspaceName;
                string filename = oTagItems.FolderName;
                string db = oTagItems.Database;
                char[] charactersToRemove = { '~', '`', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '-', '+', '=', '{', '}', '|', '\\', ']', '[', ':', ';', '<', '>', '?', '/', '.', ',', '\"' };
                if (!string.IsNullOrEmpty(filename))
                {
                    for (int i = 0; i < charactersToRemove.Length; i++)
                    {
                        filename = filename.Replace(charactersToRemove[i].ToString(), "_");

                    }
                }
                if (!string.IsNullOrEmpty(wspname))
                {
                    for (int i = 0; i < charactersToRemove.Length; i++)
                    {
                        wspname = wspname.Replace(charactersToRemove[i].ToString(), "_");

                    }
                }

                string sAccessType = "F";
                if (fileAsPrivate)
                {
                    sAccessType = "FX";
                }
                bool isAttributeV2;
                // The domain comes from ServerSettings for the tag's database, as in the hashtable
                // variant.
                var sEmailDomain = ServerSettings.GetEmailDomainFromDatabase(db, out isAttributeV2);
                if (ConfigFileReader.HideDisplayName > 0 | bHideDisplayName)
                {
                    sFolderEmailAddress = String.Format("{{{0}{1}}}.{2}@{3}", sAccessType, ObjectIDFromMoniker(moniker),
                        db, sEmailDomain);
                }
                else
                {
                    sFolderEmailAddress = String.Format("{0} {1} <{{{2}{3}}}.{4}@{5}>", wspname, filename, sAccessType,
                        ObjectIDFromMoniker(moniker), db, sEmailDomain);
                }
            }
            catch (Exception ex)
            {
                sFolderEmailAddress = string.Empty;
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "Utils.GetFolderEmailAddress");
            }
            Log.Debug("FolderEmailAddress: " + sFolderEmailAddress);
            return sFolderEmailAddress;
        };

        /// <summary>
        /// Returns folder from email address
        /// </summary>
        public static Func<string, IWFolder> GetFolderFromEmailAddress { get; set; } = (sFolderEmailAddress) =>

        {
            // Parses only the bare form "{F123}.DB1@D". Nothing here strips a display name or
            // angle brackets, which GetFolderIdFromEmailAddress does. Returns null when parsing
            // fails, when no REST client is found, or when the server returns no folder.
            Log.TraceEnter();
            IWFolder folder = null;
            // This becomes true once a database and an ID have been parsed, even if the later
            // server call finds nothing. Only parse failures are logged as an invalid address.
            bool result = false;

            try
            {
                // An '@' at index 0 or a missing '@' fails the parse immediately.
                int nIndex = sFolderEmailAddress.IndexOf('@');
                if (0 < nIndex)
                {
                    string user = sFolderEmailAddress.Substring(0, nIndex);
                    if (!string.IsNullOrEmpty(user))
                    {
                        // The first '.' separates the ID part from the database, so "{F1}.a.b@D"
                        // gives the database "a.b". GetFolderIdFromEmailAddress splits at the last
                        // '.' instead.
                        nIndex = user.IndexOf('.');
                        if (0 < nIndex)
                        {
                            string sDB = user.Substring(nIndex + 1);
                            sDB = sDB.Trim();
                            if (!string.IsNullOrEmpty(sDB))
                            {
                                user = user.Substring(0, nIndex);
                                if (!string.IsNullOrEmpty(user))
                                {
                                    // TrimStart takes a set of characters, so it removes any
                                    // leading run of '{', 'F' and 'X' in any order. Both "{F123"
                                    // and "{FX123" become "123".
                                    user = user.TrimStart(@"{FX".ToCharArray());
                                    if (!string.IsNullOrEmpty(user))
                                    {
                                        string sFolderID = user.TrimEnd("}".ToCharArray());
                                        if (!string.IsNullOrEmpty(sFolderID))
                                        {
                                            result = true;
                                            // This rebuilds the moniker, so "{F123}.DB1" becomes
                                            // "DB1!123". The moniker selects the REST client and
                                            // names the folder to fetch.
                                            string folderID = string.Format("{0}!{1}", sDB, sFolderID);
                                            string sClientAppType = String.Empty;
                                            IiClientV2 restService = null;
                                            restService = ConnectionMgr.GetRestClientByObjectID(folderID);

                                            if (null != restService)
                                            {
                                                restService.GetFolder(new WObject(null, folderID), out folder, ref sClientAppType);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (!result)
                {
                    Log.Error($@"Invalid folder email address: {sFolderEmailAddress}");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "EMMUtilities.GetFolderFromEmailAddress");
            }

            Log.TraceExit();
            return folder;
        };

        /// <summary>
        /// Gets folder by ID
        /// </summary>
        public static Func<string, IWFolder> GetFolderFromMoniker { get; set; } = (strFolderID) =>
        {
            // A null or empty ID returns null without contacting any server. Failures are logged
            // with the exception text as their context and also return null.
            IWFolder folder = null;
            string sClientAppType = "";
            try
            {
                if (!string.IsNullOrEmpty(strFolderID))
                {
                    IiClientV2 restService = null;
                    restService = ConnectionMgr.GetRestClientByObjectID(strFolderID);
                    if (null != restService)
                    {
                        Log.Debug($"GetFolderFromMoniker::GetFolder for {strFolderID}");
                        restService.GetFolder(new WObject(null, strFolderID), out folder, ref sClientAppType);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, ex.ToString());
            }

            return folder;
        };

        /// <summary>
        ///  Finds client and matter information
        /// </summary>
        public delegate void GetClientMatterActionAction(IWObject oWobject, ref string sClient, ref string sMatter);
        /// <summary>
        /// The caller's sClient and sMatter values are kept whenever the object is null, is not a
        /// workspace or folder, or lacks the attribute, so initial values act as defaults. The
        /// attribute IDs come from the configured Custom1 and Custom2 settings.
        /// </summary>
        public static GetClientMatterActionAction GetClientMatter { get; set; } = (IWObject oWObject, ref string sClient, ref string sMatter) =>
        {
            try
            {
                if (null != oWObject)
                {
                    object client = null, matter = null;
                    // The type code is checked before the 'as' cast. If an object reports a type
                    // but is not the matching concrete class, both values stay null and nothing is
                    // written.
                    if (oWObject.ObjectType == WSTypes.WSWORKSPACE)
                    {
                        var wspace = oWObject as WWorkspace;
                        if (null != wspace)
                        {
                            client = wspace.GetAttributeValueByID(ConfigFileReader.Custom1);
                            matter = wspace.GetAttributeValueByID(ConfigFileReader.Custom2);
                        }
                    }
                    else if (oWObject.ObjectType == WSTypes.WSFOLDER)
                    {
                        var folder = oWObject as WFolder;
                        if (null != folder)
                        {
                            client = folder.GetAttributeValueByID(ConfigFileReader.Custom1);
                            matter = folder.GetAttributeValueByID(ConfigFileReader.Custom2);
                        }
                    }

                    if (null != client)
                    {
                        sClient = client.ToString();
                    }
                    if (null != matter)
                    {
                        sMatter = matter.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "EMMUtilities.GetClientMatter");
            }

        };

        /// <summary>
        /// Finds the Siblings
        /// </summary>
        public static Func<IWObject, WObjects> GetSiblings { get; set; } = (wObject) =>
        {
            // Finds the parent through its Parent_ID, fetches it as a folder in the object's
            // database, and then lists the parent's children through the GetChildren property. The
            // result includes the object itself if the server returns it. Objects that are neither
            // workspaces nor folders, and objects with an empty parent ID, give null.
            WObjects oWObjects = null;
            try
            {
                if (null != wObject)
                {
                    string parentID = string.Empty;
                    string sClientAppType = string.Empty;
                    if (WSTypes.WSWORKSPACE == wObject.ObjectType)
                    {
                        // If the type code says workspace or folder but the object is not that
                        // concrete class, this dereference throws. The exception is logged and
                        // null is returned.
                        parentID = (wObject as WWorkspace).Parent_ID;
                    }
                    else if (WSTypes.WSFOLDER == wObject.ObjectType)
                    {
                        parentID = (wObject as WFolder).Parent_ID;
                    }

                    IWFolder parent = null;
                    if (!string.IsNullOrEmpty(parentID))
                    {
                        // The REST client is chosen by the child's own ID, not the parent's ID, on
                        // the assumption that both live on the same server.
                        IiClientV2 restService = ConnectionMgr.GetRestClientByObjectID(wObject.ID);
                        if (null != restService)
                        {
                            restService.GetFolder(new WObject(wObject?.Database, parentID), out parent, ref sClientAppType);
                        }
                    }

                    if (null != parent)
                    {
                        oWObjects = GetChildren(parent);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "EMMUtilities.GetSiblings");
            }
            return oWObjects;
        };

        /// <summary>
        /// Finds the CHILREN
        /// </summary>
        public static Func<IWObject, WObjects> GetChildren { get; set; } = (wObject) =>
        {
            // The type is taken from the concrete WWorkspace or WFolder class. Any other object
            // stays WSNEVER and returns null. Each branch fills oWObjects only if a REST client or
            // shortcut target is available.
            IWObjects oWObjects = null;
            try
            {
                if (null != wObject)
                {
                    var objType = WSTypes.WSNEVER;
                    var workspace = wObject as WWorkspace;
                    if (null != workspace)
                    {
                        objType = workspace.WSType;
                    }
                    else
                    {
                        var folder = wObject as WFolder;
                        if (null != folder)
                        {
                            objType = folder.WSType;
                        }
                    }

                    string sClientAppType = string.Empty;
                    IiClientV2 restService = null;
                    if (WSTypes.WSWORKSPACE == objType)
                    {
                        restService = ConnectionMgr.GetRestClientByObjectID(wObject.ID);
                        if (null != restService)
                        {
                            // Workspaces and folders use different REST calls; both are passed
                            // 1000 as their numeric argument. The folder call also receives an
                            // extra true flag.
                            restService.GetWorkspaceChildren(wObject, 1000, out oWObjects, ref sClientAppType);
                        }
                    }
                    else if (WSTypes.WSFOLDER == objType)
                    {
                        restService = ConnectionMgr.GetRestClientByObjectID(wObject.ID);
                        if (null != restService)
                        {
                            restService.GetFolderChildren(wObject, 1000, out oWObjects, ref sClientAppType, true);
                        }
                    }
                    else if(WSTypes.WSSHORTCUT == objType)
                    {
                        // The shortcut branch runs only for WFolder objects whose WSType reports a
                        // shortcut. It lists the target folder's children, but only when a target
                        // ID is set.
                        WFolderShortcut shortcut = wObject as WFolderShortcut;
                        if(null != shortcut)
                        {
                            if(!string.IsNullOrEmpty(shortcut.TargetID))
                            {
                                oWObjects = shortcut.GetTargetFolderChildren();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "EMMUtilities.GetChildren");
            }
            // The REST calls output IWObjects. The 'as' conversion returns null if the concrete
            // collection is not a WObjects.
            return oWObjects as WObjects;
        };

        /// <summary>
        /// Returns the workspace for the folder
        /// </summary>
        public static Func<WFolder, WWorkspace> GetWorkspace { get; set; } = (oFolder) =>
        {
            // First uses the folder's own Workspace property. If that is null, it asks the server
            // for the folder path, which also outputs the workspace, and the path string is
            // discarded. A null folder, a failure, or a result that is not a WWorkspace all give
            // null.
            IWWorkspace oWorkspace = null;
            try
            {
                if (null != oFolder)
                {
                    oWorkspace = oFolder.Workspace as WWorkspace;
                }

                if(null == oWorkspace && null != oFolder)
                {
                    string sClientAppType = string.Empty;
                    IiClientV2 restService = ConnectionMgr.GetRestClientByObjectID(oFolder);
                    if (null != restService)
                    {
                        restService.GetFolderPath(oFolder, out string sWspPath, out oWorkspace, ref sClientAppType);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, "EMMUtilities.GetFolderWorkspace");
            }
            return oWorkspace as WWorkspace;
        };

        public static Func<string, string, string, string> GetUniqueFilePath { get; set; } =
            (folderPath, fileName, extension) =>
            {
                // Returns the first path that does not exist yet: "Report.msg", then "Report
                // (1).msg", "Report (2).msg" and so on. The file is not created here. An invalid
                // folder or file name throws inside Path.Combine and gives an empty string.
                string uniqueFilePath = string.Empty;
                try
                {
                    int nCopy = 1;
                    string filePath = Path.Combine(folderPath, String.Format("{0}.{1}", fileName, extension));

                    //if there is file that already exists with the same name then add a sequence number as suffix
                    while (File.Exists(filePath))
                    {
                        string tempFileName = string.Format("{0} ({1})", fileName, nCopy++);
                        filePath = Path.Combine(folderPath,
                            String.Format("{0}.{1}", tempFileName, extension));
                    }
                    uniqueFilePath = filePath;
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.WARNING, ex, ex.ToString());
                }
                return uniqueFilePath;
            };

        /// <summary>
        /// Releases the icon handle that SHGetFileInfo returns. GetIconFromFileExtension calls it
        /// in a finally block once the bitmap has been built from the handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// returns the icon of the file
        /// </summary>
        public static Func<string, Bitmap> GetIconFromFileExtension { get; set; } = (sExtension) =>
        {
            // Gets the shell's small icon for an extension by creating an empty temporary file
            // with that extension and asking the shell about it. Returns null when the shell call
            // fails or on any exception. A null extension throws at IndexOfAny and returns null.
            Bitmap icon = null;
            try
            {
                char[] InvalidChars = new char[] { '[', ']', ' ' };
                // An empty extension, or one containing a bracket or a space, is replaced by
                // ".msg". An extension without a leading dot gets one, so "pdf" becomes ".pdf".
                if ((string.Empty == sExtension) || (-1 != sExtension.IndexOfAny(InvalidChars)))
                {
                    sExtension = ".msg";
                }

                if (sExtension[0] != '.')
                {
                    sExtension = "." + sExtension;
                }

                string tempFolder = System.IO.Path.GetTempPath();
                // The fixed base name means every call for the same extension reuses one temporary
                // file. It is created once and left in place, so later calls skip the creation.
                string filename = "B5D1879E7EC6493b9CAB92B90099DFB6" + sExtension;
                filename = Path.Combine(tempFolder, filename);

                if (!File.Exists(filename))
                {
                    System.IO.File.Create(filename).Dispose();
                }

                IntPtr mably;
                SHFILEINFO shellInfo = new SHFILEINFO();
                // The flags ask for the small icon. A nonzero return means success and leaves the
                // icon handle in shellInfo.hIcon.
                mably = Win32.SHGetFileInfo(filename, 0, ref shellInfo, (uint)Marshal.SizeOf(shellInfo), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
                if (IntPtr.Zero != mably)
                {
                    try
                    {
                        icon = System.Drawing.Bitmap.FromHicon(shellInfo.hIcon);
                    }
                    finally
                    {
                        DestroyIcon(shellInfo.hIcon);
                    }
                    // Transparency is applied to the bitmap after the handle has been destroyed.
                    // It uses the bitmap's own colour at its lower-left pixel.
                    icon.MakeTransparent();
                }
            }
            catch (Exception ex)
            {
                icon = null;
                WProdCloudLog.PublishException(ExceptionType.ERROR, ex, ex.ToString());
            }
            return icon;
        };

        public static Func<string, LuggageTag, bool, string> GetSubjectMaxLength { get; set; } = (sOriginalSubject, luggageTag, IsPrivate) =>
        {
            // Builds "tag subject" or "subject tag" and keeps the combined length within
            // CONSTANTS.MAX_SUBJECT_LENGTH by cutting the subject and adding "...". A null
            // luggageTag throws, is logged, and yields an empty string. The IsPrivate argument is
            // not read.
            string sSubject = string.Empty;
            try
            {
                int subLength = 0;
                if (!string.IsNullOrEmpty(sOriginalSubject))
                {
                    subLength = sOriginalSubject.Length;
                }
                // The tag length includes one separating space. The subject length is measured
                // before trimming, so surrounding spaces count toward the limit check.
                int nTagNameLength = luggageTag.ToString().Length + 1;

                sOriginalSubject = sOriginalSubject?.Trim();
                // With an illustrative limit of 100, a 9-character tag (10 with the space) and a
                // 120-character subject, 130 exceeds 100. The subject is cut to 100 - 10 - 3 = 87
                // characters plus "...", giving 90 characters, and the full result is exactly 100.
                if ((subLength + nTagNameLength) > CONSTANTS.MAX_SUBJECT_LENGTH)
                {
                    sOriginalSubject = sOriginalSubject?.Substring(0, (CONSTANTS.MAX_SUBJECT_LENGTH -
                            nTagNameLength) - 3) + "...";
                }

                sOriginalSubject = sOriginalSubject?.TrimEnd();
                // Only the value 1 puts the tag after the subject; any other configured value puts
                // it first. A null subject formats as empty, leaving just the tag and a space.
                if (ConfigFileReader.SubjectTagRightAlign == 1)
                {
                    sSubject = $"{sOriginalSubject} {luggageTag}";
                }
                else
                {
                    sSubject = $"{luggageTag} {sOriginalSubject}";
                }
            }
            catch (Exception ex)
            {
                sSubject = string.Empty;
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, ex.ToString());
            }

            return sSubject;
        };

        /// <summary>
        /// Gets the tagged subject in a format as required in the settings
        /// </summary>
        public static Func<string, LocationInfo, bool, string> GetTaggedSubject { get; set; } =
            (sOriginalSubject, filingLocation, IsPrivate) =>
            {
                // The order matters: reply and forward prefixes are removed first, a subject that
                // already carries tags is replaced by the text ExtractDuplicateLuggageTags
                // returns, a tag is built for the filing location, and only then is the length
                // fitted. Any failure gives an empty subject.
                string sSubject = string.Empty;
                try
                {
                    RemoveEmailPrefixes(ref sOriginalSubject);

                    //If the message being filed already contained tag, update it first
                    string sTemp = LuggageTag.ExtractDuplicateLuggageTags(sOriginalSubject);
                    if (!string.IsNullOrEmpty(sTemp))
                    {
                        sOriginalSubject = sTemp.Trim();
                    }

                    LuggageTag luggageTag = null;
                    luggageTag = LuggageTag.Get(filingLocation, IsPrivate);
                    sSubject = GetSubjectMaxLength(sOriginalSubject, luggageTag, IsPrivate);
                }
                catch (Exception ex)
                {
                    sSubject = string.Empty;
                    WProdCloudLog.PublishException(ExceptionType.WARNING, ex, ex.ToString());
                }
                return sSubject;
            };

        /// <summary>
        /// Gets the tagged subject in a format as required in the settings
        /// </summary>
        public static Func<string, TagItems, bool, string> GetTaggedSubjectFromMoniker { get; set; } =
            (sOriginalSubject, oTagItems, IsPrivate) =>
            {
                // Follows the same steps as GetTaggedSubject, but builds the tag from TagItems
                // instead of a LocationInfo.
                string sSubject = string.Empty;
                try
                {
                    RemoveEmailPrefixes(ref sOriginalSubject);

                    //If the message being filed already contained tag, update it first
                    string sTemp = LuggageTag.ExtractDuplicateLuggageTags(sOriginalSubject);
                    if (!string.IsNullOrEmpty(sTemp))
                    {
                        // Unlike GetTaggedSubject, the extracted text is not trimmed here.
                        // GetSubjectMaxLength trims it later, but measures its length before
                        // trimming.
                        sOriginalSubject = sTemp;
                    }

                    LuggageTag luggageTag = null;
                    luggageTag = LuggageTag.Get(oTagItems, IsPrivate);
                    sSubject = GetSubjectMaxLength(sOriginalSubject, luggageTag, IsPrivate);
                }
                catch (Exception ex)
                {
                    sSubject = string.Empty;
                    WProdCloudLog.PublishException(ExceptionType.WARNING, ex, ex.ToString());
                }
                return sSubject;
            };

        #region Localized String Section
        /// <summary>
        /// Attributes whose enum name ends in "Description" wrap their caption in the localized
        /// description format; all others use "{0}". Four attributes have fixed resource captions.
        /// The rest map to a caption ID whose label comes from the current server, and with no
        /// server or label the caption formats as empty.
        /// </summary>
        public static string GetCaption(WSProfileAttributeID attributeID)
        {
            string captionFormat = attributeID.ToString().EndsWith("Description") ?
                LocalizableResources.CaptionFormatForCustomDescriptionFields : "{0}";

            switch (attributeID)
            {
                case WSProfileAttributeID.WS_DOC_VIEW:
                    return LocalizableResources.DefaultSecurity;
                case WSProfileAttributeID.WS_PARENT_NAME:
                    return LocalizableResources.Owner;
                case WSProfileAttributeID.WS_PARENT_NAME_DESCRIPTION:
                    return string.Format(captionFormat, LocalizableResources.Owner);
                case WSProfileAttributeID.WS_DOC_DATABASE:
                    return LocalizableResources.DATABASE;
            }
            var captionID = GetCaptionIDFromAttributeID(attributeID);
            // For example, WS_CUSTOM1_DESCRIPTION maps to the Custom1 caption ID, and the server's
            // label for it is placed into the description format.
            return string.Format(captionFormat, ConnectionMgr.CurrentServer?.Captions?.GetLabelByID(captionID) ?? "");
        }

        /// <summary>
        /// Customs 1 to 12, 29 and 30 map both their plain and description IDs. Customs 13 to 28
        /// map only their plain IDs. Any unlisted ID, including a description ID for 13 to 28,
        /// falls through to the generic custom caption.
        /// </summary>
        private static IWEnumCaptionID GetCaptionIDFromAttributeID(WSProfileAttributeID field)
        {
            switch (field)
            {
                case WSProfileAttributeID.WS_CUSTOM1:
                case WSProfileAttributeID.WS_CUSTOM1_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM1;
                case WSProfileAttributeID.WS_CUSTOM2:
                case WSProfileAttributeID.WS_CUSTOM2_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM2;
                case WSProfileAttributeID.WS_CUSTOM3:
                case WSProfileAttributeID.WS_CUSTOM3_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM3;
                case WSProfileAttributeID.WS_CUSTOM4:
                case WSProfileAttributeID.WS_CUSTOM4_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM4;
                case WSProfileAttributeID.WS_CUSTOM5:
                case WSProfileAttributeID.WS_CUSTOM5_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM5;
                case WSProfileAttributeID.WS_CUSTOM6:
                case WSProfileAttributeID.WS_CUSTOM6_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM6;
                case WSProfileAttributeID.WS_CUSTOM7:
                case WSProfileAttributeID.WS_CUSTOM7_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM7;
                case WSProfileAttributeID.WS_CUSTOM8:
                case WSProfileAttributeID.WS_CUSTOM8_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM8;
                case WSProfileAttributeID.WS_CUSTOM9:
                case WSProfileAttributeID.WS_CUSTOM9_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM9;
                case WSProfileAttributeID.WS_CUSTOM10:
                case WSProfileAttributeID.WS_CUSTOM10_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM10;
                case WSProfileAttributeID.WS_CUSTOM11:
                case WSProfileAttributeID.WS_CUSTOM11_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM11;
                case WSProfileAttributeID.WS_CUSTOM12:
                case WSProfileAttributeID.WS_CUSTOM12_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM12;
                case WSProfileAttributeID.WS_CUSTOM13:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM13;
                case WSProfileAttributeID.WS_CUSTOM14:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM14;
                case WSProfileAttributeID.WS_CUSTOM15:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM15;
                case WSProfileAttributeID.WS_CUSTOM16:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM16;
                case WSProfileAttributeID.WS_CUSTOM17:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM17;
                case WSProfileAttributeID.WS_CUSTOM18:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM18;
                case WSProfileAttributeID.WS_CUSTOM19:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM19;
                case WSProfileAttributeID.WS_CUSTOM20:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM20;
                case WSProfileAttributeID.WS_CUSTOM21:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM21;
                case WSProfileAttributeID.WS_CUSTOM22:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM22;
                case WSProfileAttributeID.WS_CUSTOM23:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM23;
                case WSProfileAttributeID.WS_CUSTOM24:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM24;
                case WSProfileAttributeID.WS_CUSTOM25:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM25;
                case WSProfileAttributeID.WS_CUSTOM26:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM26;
                case WSProfileAttributeID.WS_CUSTOM27:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM27;
                case WSProfileAttributeID.WS_CUSTOM28:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM28;
                case WSProfileAttributeID.WS_CUSTOM29:
                case WSProfileAttributeID.WS_CUSTOM29_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM29;
                case WSProfileAttributeID.WS_CUSTOM30:
                case WSProfileAttributeID.WS_CUSTOM30_DESCRIPTION:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM30;
                case WSProfileAttributeID.WS_DOC_VIEW:
                    return IWEnumCaptionID.WSH_CAPTION_DEFAULT_SECURITY;
                case WSProfileAttributeID.WS_DOC_DEPRECATED:
                case WSProfileAttributeID.WS_DOC_IS_STUB:
                    return IWEnumCaptionID.WSH_CAPTION_STD_LOCKED;
                case WSProfileAttributeID.WS_DOC_DATABASE:
                    return IWEnumCaptionID.WSH_CAPTION_DATABASE;
                default:
                    return IWEnumCaptionID.WSH_CAPTION_CUSTOM;
            }
        }

        /// <summary>
        /// Returns default security
        /// </summary>
        public static string GetLocalizedDefaultSecurityString(string sDefaultSecurityValue)
        {
            // Matching is exact and case-sensitive, so "Public" or " view" return an empty string.
            // A null value also reaches the default case and returns an empty string.
            switch (sDefaultSecurityValue)
            {
                case "public":
                    return LocalizableResources.DefaultSecurityPublic;
                case "view":
                    return LocalizableResources.DefaultSecurityView;
                case "private":
                    return LocalizableResources.DefaultSecurityPrivate;
                case "inherit":
                    return LocalizableResources.DefaultSecurityInherit;
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region Images

        /// <summary>
        /// Loads treelist images
        /// </summary>
        public static void LoadTreeListImages(ref ImageList imageList)
        {
            // A null list is left untouched. Otherwise the image size is chosen from the display
            // scale before any image is added.
            if (imageList == null)
            {
                return;
            }
            Size dimensions = new Size()
            {
                Width = 16,
                Height = 16
            };
            // The scale is GetScaleFactor divided by 96. A result of 144 gives 1.5 and 24-pixel
            // images. The size is 16 times the highest step reached (1.25, 1.5, 1.75, 2, 2.5, 3,
            // 3.5 or 4), and anything below 1.25 keeps 16 pixels.
            double dpiScaleFactor = iwForms.Utils.GetScaleFactor() / (double)96;
            if (dpiScaleFactor >= 4.0)
            {
                dimensions.Width = 64;
                dimensions.Height = 64;
            }
            else if (dpiScaleFactor >= (double)3.5)
            {
                dimensions.Width = 56;
                dimensions.Height = 56;
            }
            else if (dpiScaleFactor >= (double)3.0)
            {
                dimensions.Width = 48;
                dimensions.Height = 48;
            }
            else if (dpiScaleFactor >= (double)2.5)
            {
                dimensions.Width = 40;
                dimensions.Height = 40;
            }
            else if (dpiScaleFactor >= (double)2.0)
            {
                dimensions.Width = 32;
                dimensions.Height = 32;
            }
            else if (dpiScaleFactor >= (double)1.75)
            {
                dimensions.Width = 28;
                dimensions.Height = 28;
            }
            else if (dpiScaleFactor >= (double)1.5)
            {
                dimensions.Width = 24;
                dimensions.Height = 24;
            }
            else if (dpiScaleFactor >= (double)1.25)
            {
                dimensions.Width = 20;
                dimensions.Height = 20;
            }
            imageList.ImageSize = dimensions;
            // The order of these Add calls fixes the indexes that GetImageIndexFromFolder returns.
            // Gear is 0, Workspace 5, Folder 6, Folder_Key 7, Folder_Link 8, Search_Folder 9,
            // Search_Folder_Key 10, Folder_Search_Link 11, Linksite_Folder_Link 12, Tab_Folder 13
            // and Tab_NI 14. Inserting or reordering an image shifts every later index.
            imageList.Images.Add(Properties.Resources.Gear);
            imageList.Images.Add(Properties.Resources.Sorting_down);
            imageList.Images.Add(Properties.Resources.Sorting_up);
            imageList.Images.Add(Properties.Resources.Suggestion);
            imageList.Images.Add(Properties.Resources.Workspace_Recent);
            imageList.Images.Add(Properties.Resources.Workspace);
            imageList.Images.Add(Properties.Resources.Folder);
            imageList.Images.Add(Properties.Resources.Folder_Key);
            imageList.Images.Add(Properties.Resources.Folder_Link);
            imageList.Images.Add(Properties.Resources.Search_Folder);
            imageList.Images.Add(Properties.Resources.Search_Folder_Key);
            imageList.Images.Add(Properties.Resources.Folder_Search_Link);
            imageList.Images.Add(Properties.Resources.Linksite_Folder_Link);
            imageList.Images.Add(Properties.Resources.Tab_Folder);
            imageList.Images.Add(Properties.Resources.Tab_NI);
            imageList.Images.Add(Properties.Resources.Add_suggested_location);
            imageList.Images.Add(Properties.Resources.Primary);
            imageList.Images.Add(Properties.Resources.blue_x);
            imageList.Images.Add(Properties.Resources.Trash);
            imageList.Images.Add(Properties.Resources.Go_to_daldaTia_Folder);
            imageList.Images.Add(Properties.Resources.BrowsedLocation);
        }

        /// <summary>
        /// returns the correct image index
        /// </summary>
        public static Func<IWObject, int> GetImageIndexFromFolder { get; set; } = (item) =>
        {
            // Maps a workspace or folder to an index in the list built by LoadTreeListImages.
            // Unknown objects, and any failure, give 0, which is the Gear image.
            int nRetVal = 0;
            try
            {
                // The type is read from IWFolder first and then from IWWorkspace. An object that
                // implements neither keeps WSNEVER and returns 0 immediately.
                WSTypes type = WSTypes.WSNEVER;
                var oFolder = item as IWFolder;
                if (null != oFolder)
                {
                    type = oFolder.WSType;
                }
                else
                {
                    var oWorkspace = item as IWWorkspace;
                    if (null != oWorkspace)
                    {
                        type = oWorkspace.WSType;
                    }
                }

                if (type == WSTypes.WSNEVER)
                {
                    return 0;
                }
                else if (type == WSTypes.WSWORKSPACE)
                {
                    nRetVal = 5;
                    return nRetVal;
                }

                var folder = item as IWFolder;
                if (null != folder)
                {
                    // Folder types are compared case-insensitively. DefaultSecurity is compared
                    // exactly against "inherit", and a null value counts as inherit.
                    if (string.Compare(folder.Folder_Type, "tab", true, CultureInfo.InvariantCulture) == 0)
                    {
                        // A tab folder with inherited security gets the plain tab image (13). Any
                        // explicit security gets 14.
                        if (null == folder.DefaultSecurity || "inherit" == folder.DefaultSecurity)
                        {
                            nRetVal = 13;
                        }
                        else
                        {
                            nRetVal = 14;
                        }
                    }
                    else if (string.Compare(folder.Folder_Type, "search", true, CultureInfo.InvariantCulture) == 0)
                    {
                        // A search folder with inherited security gets 11 if it is a shortcut and
                        // 9 otherwise. Explicit security gives 10 whether or not it is a shortcut.
                        if (null == folder.DefaultSecurity || "inherit" == folder.DefaultSecurity)
                        {
                            if (folder is IWFolderShortcut)
                            {
                                nRetVal = 11;
                            }
                            else
                            {
                                nRetVal = 9;
                            }
                        }
                        else
                        {
                            nRetVal = 10;
                        }
                    }
                    else if (type == WSTypes.WSSHORTCUT)
                    {
                        // Shortcuts whose view type is "daldatia_share" get the link-site image
                        // (12). Other shortcuts get the plain link image (8).
                        if (string.Compare(folder.View_Type, "daldatia_share", true, CultureInfo.InvariantCulture) == 0)
                        {
                            nRetVal = 12;
                        }
                        else
                        {
                            nRetVal = 8;
                        }
                    }
                    else if (null == folder.DefaultSecurity || "inherit" == folder.DefaultSecurity)
                    {
                        nRetVal = 6;
                    }
                    else
                    {
                        nRetVal = 7;
                    }
                }
                else
                {
                    nRetVal = 0;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ERROR, ex, "FilingLocationsDialog.GetImageIndexFromFolder");
            }
            return nRetVal;
        };
        #endregion


        /// <summary>
        /// Returns VirtualKeyCodes from Character for example A - KeyA
        /// </summary>
        public static Func<char, Keys> GetKeyCodeFromCharacter { get; set; } = (c) =>
        {
            // Only letters map to keys. ToUpper uses the current culture, so 'a' and 'A' both give
            // Keys.A. Digits, punctuation and letters outside A to Z return Keys.None.
            Keys eKey = Keys.None;
            c = Char.ToUpper(c);
            switch (c)
            {
                case 'A': eKey = Keys.A; break;
                case 'B': eKey = Keys.B; break;
                case 'C': eKey = Keys.C; break;
                case 'D': eKey = Keys.D; break;
                case 'E': eKey = Keys.E; break;
                case 'F': eKey = Keys.F; break;
                case 'G': eKey = Keys.G; break;
                case 'H': eKey = Keys.H; break;
                case 'I': eKey = Keys.I; break;
                case 'J': eKey = Keys.J; break;
                case 'K': eKey = Keys.K; break;
                case 'L': eKey = Keys.L; break;
                case 'M': eKey = Keys.M; break;
                case 'N': eKey = Keys.N; break;
                case 'O': eKey = Keys.O; break;
                case 'P': eKey = Keys.P; break;
                case 'Q': eKey = Keys.Q; break;
                case 'R': eKey = Keys.R; break;
                case 'S': eKey = Keys.S; break;
                case 'T': eKey = Keys.T; break;
                case 'U': eKey = Keys.U; break;
                case 'V': eKey = Keys.V; break;
                case 'W': eKey = Keys.W; break;
                case 'X': eKey = Keys.X; break;
                case 'Y': eKey = Keys.Y; break;
                case 'Z': eKey = Keys.Z; break;
                default: break;
            }
            return eKey;
        };

        /// <summary>
        /// Convert value to a properly formated string.
        /// </summary>
        /// <param name="value">Value object to convert into string.</param>
        /// <param name="format">zoptional format to use, currently support DateTime and numbers:
        /// http://msdn.microsoft.com/en-us/library/0c899ak8.aspx
        /// http://msdn.microsoft.com/en-us/library/dwhawy9k.aspx</param>
        /// <returns>Converted avlue as a string.</returns>
        public static string FormatValue(object value, string format = null)
        {
            // A null value becomes an empty string. Any type not handled below, such as int, keeps
            // its plain ToString result, so the int 5 gives "5" rather than a grouped number.
            string val = value != null ? value.ToString() : null;
            if (val == null) val = string.Empty;
            try
            {
                if (value is string)
                    val = (string)value;
                else if (value is DateTime)
                {
                    var dt = (DateTime)value;
                    // Allow us to set a shortcut for the clients short date format plus time.
                    val = dt.ToString(string.IsNullOrEmpty(format) ? "g" : format,
                        CultureInfo.CurrentUICulture.DateTimeFormat);
                }
                else if (value is long)
                {
                    var d = (long)value;
                    // With no format, a long gets "N0", so 1234567 becomes "1,234,567" in an en-US
                    // UI culture. A double gets "N", so 1234.567 becomes "1,234.57" there.
                    val = d.ToString(string.IsNullOrEmpty(format) ? "N0" : format, CultureInfo.CurrentUICulture.NumberFormat);
                }
                else if (value is double)
                {
                    var d = (double)value;
                    val = d.ToString(string.IsNullOrEmpty(format) ? "N" : format, CultureInfo.CurrentUICulture.NumberFormat);
                }
                else if (value is bool)
                {
                    // Booleans become "Y" or "N" and ignore the format argument.
                    val = (bool)value == true ? "Y" : "N";
                }
            }
            catch (FormatException ex)
            {
                // Only a FormatException, caused by a bad format string, is caught. The value then
                // keeps its plain ToString text.
                WProdCloudLog.PublishException(ExceptionType.ERROR, ex, string.Empty);
            }

            return val;
        }

        public static bool GetFolderIdFromEmailAddress(string sFolderEmailAddress, ref string sDatabaseName, ref int nFolderEmailAddress)
        {
            // Returns true only when a positive folder ID is found. Both ref outputs are reset
            // first, so on failure they hold an empty database name and 0, or whatever was
            // assigned before the exception.
            bool result = false;
            bool resForTrackFiles2 = false;
            try
            {
                sDatabaseName = string.Empty;
                nFolderEmailAddress = 0;

                //Get the part of the email address inside < >.
                if (sFolderEmailAddress.Contains('<'))
                {
                    // Accepts the display-name form. "Ws Inbox <{F123}.DB1@D>" is cut to the text
                    // after '<' with the trailing '>' removed, giving "{F123}.DB1@D".
                    sFolderEmailAddress = sFolderEmailAddress.Substring(sFolderEmailAddress.IndexOf('<') + 1);
                    sFolderEmailAddress = sFolderEmailAddress.TrimEnd('>');
                }

                sFolderEmailAddress = sFolderEmailAddress.Trim();
                // A missing '@' or '.' makes Substring throw. The exception is logged and false is
                // returned.
                sFolderEmailAddress = sFolderEmailAddress.Substring(0, sFolderEmailAddress.IndexOf('@'));
                // The last '.' separates folder from database, so "{F123}.DB1" gives the folder
                // "{F123}" and the database "DB1".
                string folder = sFolderEmailAddress.Substring(0, sFolderEmailAddress.LastIndexOf('.'));
                sDatabaseName = sFolderEmailAddress.Substring(sFolderEmailAddress.LastIndexOf('.') + 1);

                // An address without braces is never parsed as a numeric ID; its prefix is always
                // searched on the server instead.
                if (!folder.Contains('{') && !folder.Contains('}'))
                {
                    resForTrackFiles2 = true;
                }

                folder = folder.TrimStart('{');
                folder = folder.TrimEnd('}');
                folder = folder.Trim();

                string size = folder;
                // "FX" is tested before "F" so that the private marker is removed whole. "FX123"
                // and "F123" both leave "123", and the test ignores case.
                if (folder.ToUpper().StartsWith("FX"))
                {
                    size = folder.Substring(2);
                }
                else if (folder.ToUpper().StartsWith("F"))
                {
                    size = folder.Substring(1);
                }

                // A numeric ID from a braced address is used directly. Otherwise the remaining
                // text is searched as an email prefix, and -1 from that search makes the result
                // false.
                if (int.TryParse(size, out int nFolderID) && !resForTrackFiles2)
                {
                    nFolderEmailAddress = nFolderID;
                }
                else
                {
                    nFolderEmailAddress = GetFolderIDFromServerByEmailAddressPrefix(size, sDatabaseName);
                }
                result = 0 < nFolderEmailAddress;
            }
            catch (Exception ex)
            {
                Log.Fatal("Error: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Searches the database's folders by email prefix and returns the numeric ID of the first
        /// hit. It returns -1 when no server or REST client is found, when the search returns -1,
        /// when nothing is found, or when anything throws. An ID that does not parse becomes 0,
        /// because TryParse sets its output to 0.
        /// </summary>
        private static int GetFolderIDFromServerByEmailAddressPrefix(string sPrefix, string sDatabaseName)
        {
            int nFolderID = -1;
            try
            {
                var server = ConnectionMgr.GetServerByDatabase(sDatabaseName, out _);
                var restClient = server?.RestService;
                if (null != restClient)
                {
                    WFolderSearchParameters searchAttributes = new WFolderSearchParameters();
                    searchAttributes.Add(WFolderSearchAttributeID.SEARCHFOLDERS_PREFIX, sPrefix);

                    string sClientAppType = string.Empty;
                    if (-1 != restClient.FolderSearch(searchAttributes, sDatabaseName,
                        out IWObjects oObjects, out int nCount, ref sClientAppType)) //Folder found
                    {
                        if (0 < oObjects.Count)
                        {
                            var folder = oObjects.Item(0) as IWFolder;
                            if (null != folder)
                            {
                                int.TryParse(folder.GetNumericID(), out nFolderID);
                            }
                        }
                    }
                }
            }
            catch
            { }
            return nFolderID;
        }

        /// <summary>
        /// Removes every occurrence of the localized reply prefix, anywhere in the subject, and
        /// then every occurrence of the forward prefix. Subjects shorter than the longer prefix are
        /// left unchanged. Because Subject is passed by ref, removals made before an exception are
        /// kept.
        /// </summary>
        public static void RemoveEmailPrefixes(ref string Subject)
        {
            try
            {
                string replyPrefix = LocalizableResources.Reply;
                string fwdPrefix = LocalizableResources.Forward;
                int maxPrefixLength = replyPrefix.Length;
                if (maxPrefixLength < fwdPrefix.Length)
                {
                    maxPrefixLength = fwdPrefix.Length;
                }
                if (!string.IsNullOrEmpty(Subject) && (Subject.Length >= maxPrefixLength))
                {
                    int nIndex = 0;
                    // Each pass removes one occurrence and searches again, so repeated prefixes
                    // such as a reply prefix appearing twice are all removed.
                    while (-1 != nIndex)
                    {
                        nIndex = Subject.IndexOf(replyPrefix);
                        if (-1 != nIndex)
                        {
                            //Include the space
                            int nLength = replyPrefix.Length;
                            if (" " == Subject.Substring(nIndex + replyPrefix.Length + 1, 1))
                            {
                                nLength++;
                            }
                            Subject = Subject.Remove(nIndex, nLength);
                        }
                    }

                    nIndex = 0;
                    while (-1 != nIndex)
                    {
                        nIndex = Subject.IndexOf(fwdPrefix);
                        if (-1 != nIndex)
                        {
                            //Include the space
                            int nLength = fwdPrefix.Length;
                            if (" " == Subject.Substring(nIndex + fwdPrefix.Length + 1, 1))
                            {
                                nLength++;
                            }
                            Subject = Subject.Remove(nIndex, nLength);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARNING, ex, ex.ToString());
            }
        }
        /// <summary>
        /// Accepts "IPM.Note" ignoring case, classes starting with either of the two fixed prefixes
        /// (compared ordinally and case-sensitively), and any class listed in the configured
        /// supported set. A null class throws at StartsWith, is logged, and gives false.
        /// </summary>
        public static bool IsMessageClassSupported(string sMsgClass)
        {
            bool bResult = false;

            try
            {
                if ((string.Compare(sMsgClass, "IPM.Note", StringComparison.OrdinalIgnoreCase) == 0)
                    || (sMsgClass.StartsWith("IPM.Note.WorkSite.Ems", StringComparison.Ordinal))
                    || (sMsgClass.StartsWith("REPORT.IPM.Note.NDR", StringComparison.Ordinal))
                    || ((ConfigFileReader.SupportedMessageClassesForFiling.Contains(sMsgClass)) && (!string.IsNullOrEmpty(sMsgClass))))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ERROR, ex, "IsMessageClassSupported");
            }

            return bResult;
        }

    }
}
