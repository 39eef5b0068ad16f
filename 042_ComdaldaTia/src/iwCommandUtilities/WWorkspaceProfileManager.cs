/*
 * Keeps a workspace's profile on its local working folder and maps workspaces and documents to
 * that folder. WriteWorkspaceProfile picks the folder through FormWorkspacePath, creates it,
 * serializes the profile to compact JSON under a workspace_profile key and stores the text in the
 * alternate stream named by ADS_NAME; GetWWorkspaceFromPath reads that stream back and rebuilds a
 * WWorkspace. FormWorkspacePath itself reads a candidate folder's stored profile to decide whether
 * it already belongs to the same workspace or whether a name shared across databases needs a
 * (database) suffix. Writer and reader must agree on every key text and on the custom-field
 * numbering.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Com.daldaTia.Common;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// The fixed Guid and ProgId are the class's COM registration identity, so changing either
    /// breaks clients built against the old values; ClassInterfaceType.None means no class
    /// interface is generated.
    /// </summary>
    [Guid("ADC38053-C0BA-42EF-8D9A-9BB3328F8B62")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwCommandUtilities.WWorkspaceProfileManager")]
    [ComVisible(true)]
    public class WWorkspaceProfileManager
    {
        /// <summary>
        /// FormWorkspacePath subtracts the document root's length from this to get the room left
        /// for the workspace folder name.
        /// </summary>
        protected const Int32 MAX_WORK_PATH = 190; // maximum path length outside DMS
        /// <summary>
        /// Name of the alternate stream on the workspace folder that holds the profile JSON;
        /// WriteWorkspaceProfile and GetWWorkspaceFromPath must use the same name.
        /// </summary>
        protected const String ADS_NAME = "daldatia.prf";

        /// <summary>
        /// This method will write the profile of the given workspace in a file in the file system
        /// </summary>
        public static void WriteWorkspaceProfile(IWWorkspace ws)
        {
            // The folder is resolved first, since FormWorkspacePath may choose a database-suffixed
            // name; it is then created, because the stream is attached to the folder and needs it
            // to exist, and only then is the JSON written to it.
            Log.TraceEnter();

            String folderPath = FormWorkspacePath(ws);

            FileUtil.EnsureDirectoryExists(folderPath, false);

            String wsProfile = GetSerializedWorkspaceProfile(ws);
            WDesktopIndaldaTiar.WriteAlternateStream(folderPath, WWorkspaceProfileManager.ADS_NAME, wsProfile);

            Log.TraceExit();
        }

        /// <summary>
        /// Builds one line of JSON shaped as {"workspace_profile":{...}} with a Json.NET writer
        /// over a StringWriter. Attribute values are skipped when null or empty, while any value
        /// routed to the Boolean overload is always written. A null workspace yields an empty
        /// string, and GetWWorkspaceFromPath skips any zero-length profile it reads.
        /// </summary>
        protected static String GetSerializedWorkspaceProfile(IWWorkspace profile)
        {
            Log.TraceEnter();

            if (profile == null) return "";

            StringWriter t = new StringWriter(new StringBuilder());
            JsonWriter writer = new JsonTextWriter(t);
            writer.Formatting = Newtonsoft.Json.Formatting.None;
            writer.WriteStartObject();
            writer.WritePropertyName("workspace_profile");
            writer.WriteStartObject();
            SetStringProp(writer, WSProfileAttributeID.wsActivityDateAttribute, "activity_date", profile);
            SetStringProp(writer, WSProfileAttributeID.wsAuthorAttribute, "author", profile);
            SetStringProp(writer, WSProfileAttributeID.wsAuthorDescriptionAttribute, "author_description", profile);
            SetStringProp(writer, WSProfileAttributeID.wsClassAttribute, "class", profile);
            SetDateTimeProp(writer, WSProfileAttributeID.wsCreateDateAttribute, "create_date", profile);

            // The counter i runs on across the three custom loops: when the enum IDs in each range
            // are consecutive, the first loop writes custom1 to custom20 as text, the second
            // custom21 to custom24 as dates and the third custom25 to custom30 as text, so each
            // key number follows its field number.
            Int32 i = 1;
            for (WSProfileAttributeID id = WSProfileAttributeID.wsCustom1Attribute; id <= WSProfileAttributeID.wsCustom20Attribute; id++)
            {
                SetStringProp(writer, id, String.Format("custom{0}", i++), profile);
            }

            for (WSProfileAttributeID id = WSProfileAttributeID.wsCustom21Attribute; id <= WSProfileAttributeID.wsCustom24Attribute; id++)
            {
                SetDateTimeProp(writer, id, String.Format("custom{0}", i++), profile);
            }

            for (WSProfileAttributeID id = WSProfileAttributeID.wsCustom25Attribute; id <= WSProfileAttributeID.wsCustom30Attribute; id++)
            {
                SetStringProp(writer, id, String.Format("custom{0}", i++), profile);
            }

            // Descriptions are numbered apart from the values: i restarts at 1 and, once
            // custom12_description has been written and i becomes 13, jumps to 29, so the next IDs
            // in the range are written as custom29_description and custom30_description.
            // CreateWorkspaceObjectFromJToken repeats the same jump so names pair with the same
            // IDs.
            i = 1;
            for (WSProfileAttributeID id = WSProfileAttributeID.wsCustom1DescriptionAttribute; id <= WSProfileAttributeID.wsCustom30DescriptionAttribute; id++)
            {
                SetStringProp(writer, id, String.Format("custom{0}_description", i++), profile);
                if (i == 13) i = 29;
            }

            SetStringProp(writer, WSProfileAttributeID.wsDatabaseAttribute, "database", profile);
            SetStringProp(writer, WSProfileAttributeID.wsDefaultSecurityAttribute, "default_security", profile);
            SetStringProp(writer, WSProfileAttributeID.wsDocNumAttribute, "document_number", profile);
            SetDateTimeProp(writer, WSProfileAttributeID.wsEditDateAttribute, "edit_date", profile);
            SetDateTimeProp(writer, WSProfileAttributeID.wsEditProfileDateAttribute, "edit_profile_date", profile);

            // Which SetStringProp overload runs depends on each property's type: string values are
            // skipped when empty, Boolean values are always written.
            SetStringProp(writer, profile.HasAttachment, "has_attachment", profile);
            SetStringProp(writer, profile.Is_External_as_normal, "is_external_as_normal", profile);

            SetDateTimeProp(writer, WSProfileAttributeID.wsFileCreationDateAttribute, "file_create_date", profile);
            SetDateTimeProp(writer, WSProfileAttributeID.wsFileEditDateAttribute, "file_edit_date", profile);
            SetStringProp(writer, profile.Has_SubFolders, "has_subfolders", profile);
            SetStringProp(writer, profile.ID, "id", profile);
            SetStringProp(writer, profile.InUse, "is_in_use", profile);
            SetStringProp(writer, WSProfileAttributeID.wsInUseByAttribute, "in_use_by", profile);
            SetStringProp(writer, WSProfileAttributeID.wsIndexableAttribute, "indexable", profile);
            SetStringProp(writer, profile.IsCheckedOut, "is_checked_out", profile);
            SetStringProp(writer, profile.Is_Container_Saved_Search, "is_container_saved_search", profile);
            SetStringProp(writer, profile.Is_Content_Saved_Search, "is_content_saved_search", profile);
            SetStringProp(writer, profile.IsExternal, "is_external", profile);
            SetStringProp(writer, profile.Is_Hidden, "is_hidden", profile);
            SetStringProp(writer, profile.IsHiPaa, "is_hipaa", profile);
            SetStringProp(writer, profile.IWL, "iwl", profile);

            SetStringProp(writer, WSProfileAttributeID.wsLastUserAttribute, "last_user", profile);
            SetStringProp(writer, WSProfileAttributeID.wsLocationAttribute, "location", profile);
            SetStringProp(writer, WSProfileAttributeID.wsNameAttribute, "name", profile);
            SetStringProp(writer, WSProfileAttributeID.wsDescriptionAttribute, "description", profile);
            SetStringProp(writer, WSProfileAttributeID.wsOperatorAttribute, "operator", profile);
            SetStringProp(writer, WSProfileAttributeID.wsOperatorDescriptionAttribute, "operator_description", profile);
            SetStringProp(writer, WSProfileAttributeID.wsRetainDaysAttribute, "retain_days", profile);
            SetStringProp(writer, profile.Owner, "owner", profile);
            SetStringProp(writer, profile.Owner_Description, "owner_description", profile);
            SetStringProp(writer, WSProfileAttributeID.wsSizeAttribute, "size", profile);
            SetStringProp(writer, WSProfileAttributeID.wsSubTypeAttribute, "subtype", profile);
            SetStringProp(writer, WSProfileAttributeID.wsTypeAttribute, "type", profile);
            SetStringProp(writer, WSProfileAttributeID.wsVersionAttribute, "version", profile);

            // The reader restores just the NRT conversation type and leaves every other type at the
            // object default; the type name is written as a constant, the enum's names have aliases.
            SetStringProp(writer, profile.WSType == WSTypes.wsNRTConversation ? nameof(WSTypes.wsNRTConversation) : WObjectTypes.TYPE_WORKSPACE, "wstype", profile);

            writer.WriteEndObject();
            writer.WriteEndObject();

            var profile_string = t.ToString();
            writer.Close();

            Log.Debug(profile_string);
            Log.TraceExit();
            return profile_string;
        }

        /// <summary>
        /// Returns the workspace stored in the folder's profile stream, or null when the folder is
        /// missing, the stream is empty, the JSON lacks a workspace_profile key, or reading or
        /// parsing throws. FormWorkspacePath calls it on folders that may not exist yet, in which
        /// case the error below is logged.
        /// </summary>
        public static IWWorkspace GetWWorkspaceFromPath(String folderPath)
        {
            Log.TraceEnter();

            if (!Directory.Exists(folderPath))
            {
                Log.Error(String.Format("operation aborted, path not exist ({0})", folderPath));
                Log.TraceExit();
                return null;
            }

            IWWorkspace w = null;

            try
            {
                StringBuilder profile = WDesktopIndaldaTiar.ReadAlternateStream(folderPath, ADS_NAME);

                if (profile != null && profile.Length > 0)
                {
                    // JObject.Parse throws on malformed text, which lands in the catch below; a
                    // missing workspace_profile key yields a null token and so a null result.
                    JObject obj = JObject.Parse(profile.ToString());
                    if (obj != null)
                        w = CreateWorkspaceObjectFromJToken(obj["workspace_profile"]);
                }
            }
            catch (Exception e)
            {
                // Every exception, from the stream read, the parse or the Boolean conversions in
                // CreateWorkspaceObjectFromJToken, is published and swallowed here, so callers
                // only see a null workspace.
                WProdCloudLog.PublishException(ExceptionType.csExceptionTypePackageCaught, e, String.Format("GetWWorkspaceFromPath: {0}", folderPath));
            }

            Log.TraceExit();
            return w;
        }

        /// <summary>
        /// Rebuilds a WWorkspace from the inner profile object, mostly by passing each key's token,
        /// null when the key is absent, to SetAttributeByID; a few properties are set directly and
        /// only when their key exists, keeping the object default otherwise. Keys the writer
        /// skipped for being empty therefore arrive as null.
        /// </summary>
        protected static IWWorkspace CreateWorkspaceObjectFromJToken(JToken obj)
        {
            if (obj == null)
                return null;

            WWorkspace o = new WWorkspace();

            o.SetAttributeByID(WSProfileAttributeID.wsActivityDateAttribute, obj["activity_date"]);
            o.SetAttributeByID(WSProfileAttributeID.wsAuthorAttribute, obj["author"]);
            o.SetAttributeByID(WSProfileAttributeID.wsClassAttribute, obj["class"]);
            o.SetAttributeByID(WSProfileAttributeID.wsCreateDateAttribute, obj["create_date"]);

            Int32 i = 1;
            // Unlike the writer, one loop covers custom1 to custom30; each token goes to
            // SetAttributeByID whether the field was written as text or as a date.
            for (WSProfileAttributeID id = WSProfileAttributeID.wsCustom1Attribute; id <= WSProfileAttributeID.wsCustom30Attribute; id++)
            {
                String customProp = String.Format("custom{0}", i++);
                o.SetAttributeByID(id, obj[customProp]);
            }

            i = 1;
            for (WSProfileAttributeID id = WSProfileAttributeID.wsCustom1DescriptionAttribute; id <= WSProfileAttributeID.wsCustom30DescriptionAttribute; id++)
            {
                String customProp = String.Format("custom{0}_description", i++);
                o.SetAttributeByID(id, obj[customProp]);
                if (i == 13) i = 29;
            }

            o.SetAttributeByID(WSProfileAttributeID.wsDatabaseAttribute, obj["database"]);
            o.SetAttributeByID(WSProfileAttributeID.wsDefaultSecurityAttribute, obj["default_security"]);
            o.SetAttributeByID(WSProfileAttributeID.wsDocNumAttribute, obj["document_number"]);
            o.SetAttributeByID(WSProfileAttributeID.wsEditDateAttribute, obj["edit_date"]);
            o.SetAttributeByID(WSProfileAttributeID.wsEditProfileDateAttribute, obj["edit_profile_date"]);

            o.SetAttributeByID(WSProfileAttributeID.wsHasAttachmentAttribute, obj["has_attachment"]);

            o.SetAttributeByID(WSProfileAttributeID.wsIsExternalAsNormalAttribute, obj["is_external_as_normal"]);

            o.SetAttributeByID(WSProfileAttributeID.wsFileCreationDateAttribute, obj["file_create_date"]);
            o.SetAttributeByID(WSProfileAttributeID.wsFileEditDateAttribute, obj["file_edit_date"]);
            // Convert.ToBoolean parses the token text case-insensitively, so a JSON true, whose
            // text is True, works; any other text throws a FormatException that
            // GetWWorkspaceFromPath catches, discarding the whole profile.
            if (obj["has_subfolders"] != null)
                o.Has_SubFolders = Convert.ToBoolean(obj["has_subfolders"].ToString());
            if (obj["id"] != null)
                o.ID = obj["id"].ToString();

            o.SetAttributeByID(WSProfileAttributeID.wsInUseAttribute, obj["is_in_use"]);
            o.SetAttributeByID(WSProfileAttributeID.wsInUseByAttribute, obj["in_use_by"]);
            o.SetAttributeByID(WSProfileAttributeID.wsIndexableAttribute, obj["indexable"]);
            o.SetAttributeByID(WSProfileAttributeID.wsCheckedOutAttribute, obj["is_checked_out"]);
            if (obj["is_container_saved_search"] != null)
                o.Is_Container_Saved_Search = Convert.ToBoolean(obj["is_container_saved_search"].ToString());
            if (obj["is_content_saved_search"] != null)
                o.Is_Content_Saved_Search = Convert.ToBoolean(obj["is_content_saved_search"].ToString()); 

            o.SetAttributeByID(WSProfileAttributeID.wsExternalAttribute, obj["is_external"]);

            if (obj["is_hidden"] != null)
                o.Is_Hidden = Convert.ToBoolean(obj["is_hidden"].ToString());

            o.SetAttributeByID(WSProfileAttributeID.wsIsHiPaaAttribute, obj["is_hipaa"]);
            if (obj["iwl"] != null)
                o.IWL = obj["iwl"].ToString();

            o.SetAttributeByID(WSProfileAttributeID.wsLastUserAttribute, obj["last_user"]);
            o.SetAttributeByID(WSProfileAttributeID.wsLocationAttribute, obj["location"]);
            o.SetAttributeByID(WSProfileAttributeID.wsNameAttribute, obj["name"]);
            o.SetAttributeByID(WSProfileAttributeID.wsDescriptionAttribute, obj["description"]);
            o.SetAttributeByID(WSProfileAttributeID.wsOperatorAttribute, obj["operator"]);
            o.SetAttributeByID(WSProfileAttributeID.wsRetainDaysAttribute, obj["retain_days"]);

            // SelectToken with a plain name finds the same child as the indexer; the
            // null-conditional leaves Owner null when the key is absent instead of throwing.
            o.Owner = obj.SelectToken("owner")?.ToString();
            o.Owner_Description = obj.SelectToken("owner_description")?.ToString();

            o.SetAttributeByID(WSProfileAttributeID.wsSizeAttribute, obj["size"]);
            o.SetAttributeByID(WSProfileAttributeID.wsSubTypeAttribute, obj["subtype"]);
            o.SetAttributeByID(WSProfileAttributeID.wsTypeAttribute, obj["type"]);
            o.SetAttributeByID(WSProfileAttributeID.wsVersionAttribute, obj["version"]);

            if (obj["wstype"] != null)
            {
                // Matched case-insensitively against the enum's ToString text; any other stored
                // type text leaves WSType at its default.
                if (String.Compare(obj["wstype"].ToString(), WSTypes.wsNRTConversation.ToString(), true) == 0)
                    o.WSType = WSTypes.wsNRTConversation;
            }

            return o;
        }

        /// <summary>
        /// Writes an attribute as text only when its value is non-null and its ToString is
        /// non-empty, so absent and empty attributes leave no key at all.
        /// </summary>
        protected static void SetStringProp(JsonWriter writer, WSProfileAttributeID profid, String propname, IWWorkspace ws)
        {
            if (ws != null && ws.GetAttributeValueByID(profid) != null)
            {
                String prop = ws.GetAttributeValueByID(profid).ToString();
                if (prop.Length > 0)
                {
                    writer.WritePropertyName(propname);
                    writer.WriteValue(prop);
                }
            }
        }

        protected static void SetStringProp(JsonWriter writer, String properties, String propname, IWWorkspace ws)
        {
            if (!String.IsNullOrEmpty(properties))
            {
                writer.WritePropertyName(propname);
                writer.WriteValue(properties);
            }
        }

        /// <summary>
        /// Writes the Boolean unconditionally, so a false value is stored explicitly as false.
        /// </summary>
        protected static void SetStringProp(JsonWriter writer, Boolean properties, String propname, IWWorkspace ws)
        {
            writer.WritePropertyName(propname);
            writer.WriteValue(properties);
        }

        /// <summary>
        /// Writes a date attribute whenever it is non-null; the value is cast to DateTime, so an
        /// attribute holding another type throws InvalidCastException.
        /// </summary>
        protected static void SetDateTimeProp(JsonWriter writer, WSProfileAttributeID profid, String propname, IWWorkspace ws)
        {
            if (ws != null && ws.GetAttributeValueByID(profid) != null)
            {
                writer.WritePropertyName(propname);
                DateTime prop = (DateTime)ws.GetAttributeValueByID(profid);
                // Each part is padded to at least two digits and milliseconds to three, giving
                // text shaped like yyyy-MM-ddTHH:mm:ss.fffZ; the Z is literal text and no
                // time-zone conversion is applied.
                writer.WriteValue(String.Format("{0:00}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z", prop.Year, prop.Month, prop.Day, prop.Hour, prop.Minute, prop.Second, prop.Millisecond));
            }
        }

        /// <summary>
        /// Derives the folder from the workspace's ID, name and database; a portable workspace
        /// contributes no database, so its folder is never given a database suffix.
        /// </summary>
        public static String FormWorkspacePath(IWWorkspace workspace)
        {
            var wsid       = workspace?.ID;
            var wsname     = workspace?.Name;
            var wsdatabase = WPortableManager.IsPortableWorkspace(workspace) ? null : workspace?.Database;
            return FormWorkspacePath(wsid, wsname, wsdatabase);
        }

        /// <summary>
        /// Applies the same path rule to a document using the workspace ID and name stored on it,
        /// so a document and its workspace resolve to the same folder when those values agree.
        /// </summary>
        public static String FormWorkspacePath(IWDocument doc)
        {
            var wsid       = doc?.workspace_id;
            var wsname     = doc?.workspace_name;
            var wsdatabase = WPortableManager.IsPortableDocument(doc) ? null : doc?.Database;
            return FormWorkspacePath(wsid, wsname, wsdatabase);
        }

        /// <summary>
        /// Resolves the folder under the document root in this order: the length-limited name when
        /// that folder's profile has the same ID, or when no database is given; then an existing
        /// name(database) folder; then the plain name, unless a profile already there names another
        /// database, which sends the result to name(database).
        /// </summary>
        private static String FormWorkspacePath(String workspaceID, String _workspaceName, String workspaceDatabase)
        {
            String rootFolder = SysWorkFolder.DocumentRoot;
            String workspaceFoldername = FileUtil.WorkspaceReservedPrefixes(_workspaceName);

            // An empty name after prefix handling returns the root itself.
            if (String.IsNullOrEmpty(workspaceFoldername))
                return rootFolder;

            // For example, a root of 40 characters leaves 150 for the folder name; a root of 200
            // gives -10, which the next step replaces with 10.
            Int32 pathRemxexLenth = MAX_WORK_PATH - rootFolder.Length;

            if (pathRemxexLenth < 0)
                pathRemxexLenth = 10;

            String validFolderName = FileUtil.GetValidDirectoryName(workspaceFoldername, pathRemxexLenth);
            String validFoldernamePath = Path.Combine(rootFolder, validFolderName);
            // IDs are compared case-insensitively; a match means this folder already belongs to
            // the same workspace and is reused as is.
            IWWorkspace w = WWorkspaceProfileManager.GetWWorkspaceFromPath(validFoldernamePath);
            if (w != null && String.Compare(w.ID, workspaceID, true) == 0)
                return validFoldernamePath;

            // Without a database, as for portable items, the plain name is used even if another
            // workspace's folder already sits there.
            if (String.IsNullOrEmpty(workspaceDatabase))
            {
                return validFoldernamePath;
            }

            // User has a workspace with same name in another database. File system will not allow a folder with same name
            String replacedFolderpath = FileUtil.GetReplacedString(String.Format("{0}({1})", workspaceFoldername, workspaceDatabase));

            String validDBFolderNamePath = Path.Combine(rootFolder, replacedFolderpath);

            if (IWorkDirectory.Exists(validDBFolderNamePath))
            {
                // this driectory already exists, use it
                return validDBFolderNamePath;
            }

            // directory not exits with validFoldernamePath + (database)
            String alreadyExists = Path.Combine(rootFolder, validFolderName);
            // alreadyExists is the same path as validFoldernamePath; it is checked again because
            // the ID test above found a different profile or none.
            if (IWorkDirectory.Exists(alreadyExists))
            {
                // found folder without Database suffix
                // Get database value from workspace profile
                w = WWorkspaceProfileManager.GetWWorkspaceFromPath(alreadyExists);
                // The thrown Exception is not caught in this class, so it reaches the caller of
                // FormWorkspacePath or WriteWorkspaceProfile.
                if (w != null && String.IsNullOrEmpty(w.Database))
                {
                    // invalid state
                    throw new Exception(String.Format("corrupted workspace profile found ({0})", alreadyExists));
                }
                else if (w != null && String.Compare(w.Database, workspaceDatabase, true) != 0)
                {
                    // other database
                    alreadyExists = validDBFolderNamePath;
                }
            }

            // Example: workspace Budget in database B, where root\Budget holds another workspace's
            // profile from database A and root\Budget(B) does not exist yet, gets root\Budget(B);
            // if root\Budget does not exist, or its profile cannot be read, root\Budget is
            // returned.
            return alreadyExists;
        }
    }
}
