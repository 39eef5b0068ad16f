/*
 * Reads feature switches and settings from a server's system configuration, fetches folder
 * children and workspaces over a REST client, copies a fixed set of profile attributes onto
 * folders, reads MAPI message properties, and maps custom attribute types to caption and
 * workspace-search identifiers. Most server settings go through the private GetOptionValue, which
 * returns the config entry as a string or null. Callers then either test that string against
 * accepted "on" spellings or fall back to a default. Folder methods find their REST client with
 * ConnectionMgr using the folder's own ID, and do nothing when that lookup fails. Every metadata
 * copy ends in CopyMetaDataFrom, which writes each entry of FieldsToCopy in array order.
 */
using System;
using Interop.MIVONOR;
using daldaTia;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;


namespace dalveMex
{
    /// <summary>
    /// Static holder so that every method can be called as an extension on server, folder,
    /// shortcut, message, enum or session objects.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns true only when the server is not null and its connection mode equals the login
        /// mode; any other mode counts as not connected. Because it checks for null itself,
        /// ShareSession can call it as a plain guard.
        /// </summary>
        public static bool Connected(this WDaldaTiaServer server)
        {
            return server != null
                && IWEnumConnectionMode.IW_CONNMOD_LOGIN == server.IsConnected;
        }

        /// <summary>
        /// The switch is on only for "Y", "y" or "1". Any other text, and the null returned for a
        /// missing option, means off.
        /// </summary>
        public static bool IsServerSideFilingEnabled(this WDaldaTiaServer server)
        {
            var value = GetOptionValue(server, "im.feature.serverSideFiling");
            return value == "Y" || value == "y" || value == "1";
        }

        /// <summary>
        /// Reads its own option key and does not look at the base server-side filing switch, so
        /// callers must check that one separately if both matter.
        /// </summary>
        public static bool IsServerSideFilingArchiveSupportEnabled(this WDaldaTiaServer server)
        {
            var value = GetOptionValue(server, "im.feature.serverSideFiling.archiveFolders");
            return value == "Y" || value == "y" || value == "1";
        }

        public static bool IsFlexibleFoldersEnabled(this WDaldaTiaServer server)
        {
            var value = GetOptionValue(server, "im.feature.flexibleFolders");
            return value == "Y" || value == "y" || value == "1";
        }

        /// <summary>
        /// Tries the dotted key first and uses the key with a space only when the first is null or
        /// empty. The result can still be null or empty when neither key is set.
        /// </summary>
        public static string EmailDomain(this WDaldaTiaServer server)
        {
            var value = GetOptionValue(server, "im.email.domain");
            if (string.IsNullOrEmpty(value))
            {
                value = GetOptionValue(server, "Email Domain");
            }
            return value;
        }

        /// <summary>
        /// The ?? operator replaces only null. An option that is present but empty returns ""
        /// rather than the built-in address.
        /// </summary>
        public static string ShareBaseUrl(this WDaldaTiaServer server)
        {
            return GetOptionValue(server, "im.share.baseUrl") ??  "https://share.example/api/v2/";
        }

        /// <summary>
        /// Unlike the other switches, "1" does not count as on here; only "Y" or "y" does. The
        /// server must also expose a non-null share_jwt through RestService.LoginUser, and every
        /// step of that chain is null-guarded.
        /// </summary>
        public static bool IsLinkSiteEnabled(this WDaldaTiaServer server)
        {
            var value = GetOptionValue(server, "im.feature.share")?.ToString();
            return ("Y" == value || "y" == value)
                && server?.RestService?.LoginUser?.share_jwt != null;
        }

        /// <summary>
        /// Returns null when the system configuration or the named entry is missing. Otherwise it
        /// returns the entry's ToString(), so non-string values arrive in their string form.
        /// </summary>
        private static string GetOptionValue(WDaldaTiaServer server, string name)
        {
            var options = server.GetSysConfig();
            if (options == null)
            {
                return null;
            }
            var value = options.ValueByName(name);
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Falls back to "E-Mails" when the option is missing or empty, so callers always get a
        /// non-empty folder name.
        /// </summary>
        public static string DefaultEmailFolder(this WDaldaTiaServer server)
        {
            var folder = GetOptionValue(server, "im.email.filingFolder.defaultName")?.ToString();
            if (string.IsNullOrEmpty(folder))
            {
                return "E-Mails";
            }
            return folder;
        }

        /// <summary>
        /// Returns the share token from server.LoginUser only when the server exists, has a
        /// non-empty Url and is logged in; otherwise it returns null. This reads LoginUser directly
        /// on the server, while IsLinkSiteEnabled reads it through RestService.
        /// </summary>
        public static string ShareSession(this WDaldaTiaServer server)
        {
            string jwt = null;
            if (server != null && !string.IsNullOrEmpty(server.Url) && server.Connected())
            {
                jwt = server.LoginUser?.share_jwt;
            }
            return jwt;
        }

        /// <summary>
        /// Builds a new WObject from the target database and ID, which must both be non-empty;
        /// otherwise it returns null.
        /// </summary>
        public static IWObject GetTargetWObjectStub(this WFolderShortcut shortcut)
        {
            if (!string.IsNullOrEmpty(shortcut.TargetDatabase) && !string.IsNullOrEmpty(shortcut.TargetID))
            {
                return new WObject(shortcut.TargetDatabase, shortcut.TargetID);
            }

            return null;
        }

        /// <summary>
        /// The REST client is looked up by the shortcut's own ID, not by its target's. Only one
        /// request is made: the page token starts as null and the token written back is not used.
        /// The result is null when the shortcut, its target ID or the client is missing.
        /// </summary>
        public static IWObjects GetTargetFolderChildren(this WFolderShortcut folder_shortcut)
        {
            IWObjects result = null;
            if (folder_shortcut != null && !string.IsNullOrEmpty(folder_shortcut.TargetID))
            {
                var target_stub = GetTargetWObjectStub(folder_shortcut);
                if (target_stub != null)
                {
                    var rest_client = ConnectionMgr.GetRestClientByObjectID(folder_shortcut.ID);
                    if (rest_client != null)
                    {
                        string pageToken = null;
                        rest_client.GetFolderChildren(target_stub, 1000, out result, ref pageToken, true);
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Returns the text after the first '!' in the folder ID, for example "DB!123" gives "123"
        /// and "A!B!C" gives "B!C". An ID with no '!', or one starting with '!', gives an empty
        /// string, as does a null folder or empty ID.
        /// </summary>
        public static string GetNumericID(this IWFolder Folder)
        {
            if(Folder == null || string.IsNullOrEmpty(Folder.ID))
            {
                return string.Empty;
            }

            var numericId = string.Empty;

            string id = Folder?.ID.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                try
                {
                    int index = id.IndexOf('!');
                    // Requiring an index above zero means at least one character must come before
                    // the separator. A trailing '!' as in "DB!" yields "" without throwing.
                    if(0 < index)
                    {
                        numericId = id.Substring(index + 1);
                    }
                }
                catch { }
            }

            return numericId;
        }

        /// <summary>
        /// Prefers the Workspace_ID stored on a concrete WFolder and falls back to the ID of the
        /// folder's Workspace object. Returns null when neither is available.
        /// </summary>
        public static string GetWorkspaceID(this IWFolder Folder)
        {
            var workspace = Folder as WFolder;
            if (workspace != null && !string.IsNullOrEmpty(workspace.Workspace_ID))
            {
                return workspace.Workspace_ID;
            }
            return Folder?.Workspace?.ID;
        }

        /// <summary>
        /// Appends "Description" to the enum member's name and parses it back, so WSATTRID_CUSTOM1
        /// looks for a member named WSATTRID_CUSTOM1Description. If no such member exists, the
        /// input value is returned unchanged.
        /// </summary>
        public static WSProfileAttributeID GetCustomDescription(this WSProfileAttributeID field)
        {
            WSProfileAttributeID description;
            if (Enum.TryParse(field + "Description", out description))
            {
                return description;
            }
            return field;
        }

        /// <summary>
        /// Attributes copied by CopyMetaDataFrom, in this order. Captions are included only for
        /// custom 1–12, 29 and 30, the same set ToEnumCaptionID accepts. Custom 13–28 are copied as
        /// values only, and the internal flag and application name close the list.
        /// </summary>
        public static readonly WSProfileAttributeID[] FieldsToCopy = new[] {
               WSProfileAttributeID.WSATTRID_CUSTOM1, 
               WSProfileAttributeID.WSATTRID_CUSTOM1_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM2, 
               WSProfileAttributeID.WSATTRID_CUSTOM2_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM3, 
               WSProfileAttributeID.WSATTRID_CUSTOM3_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM4, 
               WSProfileAttributeID.WSATTRID_CUSTOM4_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM5, 
               WSProfileAttributeID.WSATTRID_CUSTOM5_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM6, 
               WSProfileAttributeID.WSATTRID_CUSTOM6_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM7, 
               WSProfileAttributeID.WSATTRID_CUSTOM7_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM8, 
               WSProfileAttributeID.WSATTRID_CUSTOM8_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM9, 
               WSProfileAttributeID.WSATTRID_CUSTOM9_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM10, 
               WSProfileAttributeID.WSATTRID_CUSTOM10_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM11,
               WSProfileAttributeID.WSATTRID_CUSTOM11_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM12,
               WSProfileAttributeID.WSATTRID_CUSTOM12_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM13, 
               WSProfileAttributeID.WSATTRID_CUSTOM14,
               WSProfileAttributeID.WSATTRID_CUSTOM15, 
               WSProfileAttributeID.WSATTRID_CUSTOM16,
               WSProfileAttributeID.WSATTRID_CUSTOM17, 
               WSProfileAttributeID.WSATTRID_CUSTOM18,
               WSProfileAttributeID.WSATTRID_CUSTOM19, 
               WSProfileAttributeID.WSATTRID_CUSTOM20,
               WSProfileAttributeID.WSATTRID_CUSTOM21, 
               WSProfileAttributeID.WSATTRID_CUSTOM22,
               WSProfileAttributeID.WSATTRID_CUSTOM23, 
               WSProfileAttributeID.WSATTRID_CUSTOM24,
               WSProfileAttributeID.WSATTRID_CUSTOM25, 
               WSProfileAttributeID.WSATTRID_CUSTOM26, 
               WSProfileAttributeID.WSATTRID_CUSTOM27,
               WSProfileAttributeID.WSATTRID_CUSTOM28,
               WSProfileAttributeID.WSATTRID_CUSTOM29,
               WSProfileAttributeID.WSATTRID_CUSTOM29_CAPTION,
               WSProfileAttributeID.WSATTRID_CUSTOM30,
               WSProfileAttributeID.WSATTRID_CUSTOM30_CAPTION,
               WSProfileAttributeID.WSATTRID_ISINTERNAL,
               WSProfileAttributeID.WSATTRID_APPNAME
        };

        /// <summary>
        /// Uses the cached workspace when a cache is given and its GetWorkspace returns 0. In every
        /// other case, including a null cache, it uses folder.Workspace. Nothing is copied when the
        /// chosen parent is null.
        /// </summary>
        public static void CopyMetaDataFromParent(this WFolder folder, RESTObjectCache cache)
        {
            if (folder != null)
            {
                // Any non-zero return from GetWorkspace discards ws, even if it was assigned, and
                // falls back to the folder's own Workspace property.
                var parent = (cache != null && cache.GetWorkspace(null, folder.Workspace_ID, out var ws) == 0)
                     ? ws
                     : folder.Workspace;
                
                if (parent != null)
                {
                    folder.CopyMetaDataFrom(parent);
                }
            }
        }

        /// <summary>
        /// Same as the cached overload with no cache, so the parent always comes from
        /// folder.Workspace.
        /// </summary>
        public static void CopyMetaDataFromParent(this WFolder folder)
        {
            CopyMetaDataFromParent(folder, null);
        }

        /// <summary>
        /// The as cast turns any folder that is not a WFolder into null, so such folders are
        /// silently left unchanged.
        /// </summary>
        public static void CopyMetaDataFromParent(this IWFolder folder)
        {
            CopyMetaDataFromParent(folder as WFolder);
        }

        /// <summary>
        /// Writes whatever the source returns for each listed attribute without checking it, so
        /// empty source values are written as well. A null folder or source makes the call do
        /// nothing.
        /// </summary>
        public static void CopyMetaDataFrom(this IWFolder folder, IWFolder source)
        {
            if (folder != null && source != null)
            {
                foreach (var attr in FieldsToCopy)
                {
                    folder.SetAttributeByID(attr, source.GetAttributeValueByID(attr));
                }
            }
        }

        /// <summary>
        /// Fetches the workspace through the REST client found by the folder's ID, using the
        /// folder's database and GetWorkspaceID. The return code of GetWorkspace is ignored; if
        /// workspace stays null, CopyMetaDataFrom does nothing.
        /// </summary>
        public static void CopyWorkspaceMetaData(this IWFolder folder)
        {
            if (folder != null)
            {
                IWWorkspace workspace = null;

                var client = ConnectionMgr.GetRestClientByObjectID(folder.ID);
                if (client == null)
                    return;

                string pageToken = null;
                client.GetWorkspace(new WObject(folder.Database, GetWorkspaceID(folder)), out workspace, ref pageToken);

                folder.CopyMetaDataFrom(workspace);
            }
        }

        /// <summary>
        /// Compared with ==, an ordinal exact match, so a header that differs in case, spacing or
        /// parameter order does not count as signed.
        /// </summary>
        private static readonly string CONTENT_TYPE_SMIME_SIGNED = "application/pkcs7-mime;smime-type=signed-data;name=smime.p7m";

        /// <summary>
        /// Unlike GetContentType, this lets exceptions from GetCustomProp reach the caller. A null
        /// property value is compared as "".
        /// </summary>
        public static bool IsSigned(this MAPIExMessage oMessage)
        {
            object contentType = "";
            oMessage.GetCustomProp("content-type", PropertySetId.MISC_PROPSET_ID, MAPIExDataType.SZ_OBJECT_TYPE, ref contentType);
            return (contentType != null ? contentType.ToString() : "") == CONTENT_TYPE_SMIME_SIGNED;
        }

        private static readonly string CONTENT_TYPE_SMIME = "application/pkcs7-mime;smime-type=enveloped-data;name=smime.p7m";

        /// <summary>
        /// True for both the enveloped and the signed S/MIME content types. Because it goes through
        /// GetContentType, a failed property read returns false instead of throwing.
        /// </summary>
        public static bool IsContentTypeSMIME(this IMAPIExMessage oMessage)
        {
            var contentType = GetContentType(oMessage);
            return contentType == CONTENT_TYPE_SMIME || contentType == CONTENT_TYPE_SMIME_SIGNED;
        }

        /// <summary>
        /// The value starts as "" and any exception from the read is swallowed, so callers get ""
        /// on failure and never receive null.
        /// </summary>
        public static string GetContentType(this IMAPIExMessage oMessage)
        {
            object contentType = "";
            try { oMessage.GetCustomProp("content-type", PropertySetId.MISC_PROPSET_ID, MAPIExDataType.SZ_OBJECT_TYPE, ref contentType); }
            catch { }
            return contentType != null ? contentType.ToString() : "";
        }

        /// <summary>
        /// Reads a fixed long property tag and returns 0 when the read throws, so callers cannot
        /// tell a missing property from a stored zero.
        /// </summary>
        public static int GetVerb(this MAPIExMessage oMessage)
        {
            int verb = 0;
            try { verb = oMessage.GetLongProp(0x10810003u); }
            catch { }
            return verb;
        }

        /// <summary>
        /// Maps custom types 1–12, 29 and 30 to their caption IDs. Any other type, such as custom
        /// 13, throws ArgumentOutOfRangeException.
        /// </summary>
        public static IWEnumCaptionID ToEnumCaptionID(this WCustomAttributType type)
        {
            switch (type)
            {
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM1_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM1_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM2_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM2_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM3_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM3_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM4_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM4_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM5_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM5_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM6_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM6_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM7_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM7_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM8_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM8_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM9_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM9_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM10_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM10_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM11_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM11_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM12_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM12_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM29_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM29_CN_ID;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM30_TYPE:
                    return IWEnumCaptionID.IW_CUSTOM30_CN_ID;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// True only for custom 2 and custom 30; every other type returns false.
        /// </summary>
        public static bool IsChildSearchField(this WCustomAttributType field)
        {
            return field == WCustomAttributType.IW_ATTRIBUTE_CUSTOM2_TYPE
                || field == WCustomAttributType.IW_ATTRIBUTE_CUSTOM30_TYPE;
        }

        /// <summary>
        /// Accepts the same set of types as ToEnumCaptionID and throws the same exception for the
        /// rest, so the two switches should be kept in step when a type is added.
        /// </summary>
        public static WWorkspaceSearchAttributeID ToWWorkspaceSearchAttributeID(this WCustomAttributType type)
        {
            switch (type)
            {
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM1_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM1;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM2_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM2;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM3_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM3;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM4_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM4;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM5_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM5;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM6_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM6;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM7_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM7;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM8_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM8;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM9_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM9;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM10_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM10;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM11_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM11;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM12_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM12;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM29_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM29;
                case WCustomAttributType.IW_ATTRIBUTE_CUSTOM30_TYPE:
                    return WWorkspaceSearchAttributeID.IWWORKSPACE_SEARCH_ATTRID_CUSTOM30;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A null session or address book gives null without throwing. An exception from
        /// ResolveName is logged as a UI exception and also gives null, so callers cannot tell a
        /// failed lookup from a name that did not resolve.
        /// </summary>
        public static IMAPIExAddressEntry SafeAddressBookResolveName (this IMAPIExSession oMXSession, string sKey)
        {
            IMAPIExAddressEntry result = null;
            try
            {
                result = oMXSession?.AddressBook?.ResolveName(sKey);
            }
            catch(Exception ex)
            {
                Log.PublishException(ExceptionType.UI, ex, ex.Message);
            }
            return result;
        }
    }
}
