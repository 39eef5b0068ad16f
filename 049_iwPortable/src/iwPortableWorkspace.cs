/*
 * Holds a workspace record as public fields with fixed defaults. The constructor fills it from a
 * local directory and, when one is given, from a workspace profile. Fields the constructor never
 * sets, such as retention, size, type and the flags, keep their initial values for every instance.
 */
using System;
using System.IO;
using System.Net;
using daldaTia.IWInterfaces;

namespace iwPortable
{
    public class iwPortableWorkspace
    {
        /// <summary>
        /// Never assigned by the constructor, so it holds the time the object was created.
        /// </summary>
        public DateTime activity_date = DateTime.Now;
        public string author = string.Empty;
        public string @class = string.Empty;
        public DateTime create_date;
        public string custom1 = string.Empty;
        public string custom2 = string.Empty;
        public string database = string.Empty;
        public string default_security = string.Empty;
        public string description = string.Empty;
        public DateTime edit_date = DateTime.Now;
        public DateTime edit_profile_date = DateTime.Now;
        public DateTime file_create_date = DateTime.Now;
        public DateTime file_edit_date = DateTime.Now;
        public bool has_attachment;
        /// <summary>
        /// Starts true and is not checked against the directory's actual contents.
        /// </summary>
        public bool has_subfolders = true;
        public bool in_use;
        public bool indexable;
        /// <summary>
        /// Always replaced by the constructor, which runs after these initializers.
        /// </summary>
        public string id = "unknown";
        public string iwl = string.Empty;
        public bool is_checked_out;
        public bool is_contained_saved_search;
        public bool is_content_saved_search;
        public bool is_external;
        public bool is_external_as_normal;
        public bool is_hidden;
        public bool is_hipaa;
        public string last_user = string.Empty;
        public string location = string.Empty;
        public string name = string.Empty;
        public string @operator = string.Empty;
        public string owner = string.Empty;
        public long document_number;
        /// <summary>
        /// The constructor never changes these defaults.
        /// </summary>
        public long retain_days = 365;
        public long size = 1;
        public string subtype = "work";
        public string type = "XML";
        public long version = 1;
        public string wstype = "workspace";

        /// <summary>
        /// A workspace record for a local folder, identified like the folder record ("offline!" and
        /// the URL-encoded full path). When a workspace profile is given, its values fill the
        /// profile fields; the id and the file dates stay the folder's.
        /// </summary>
        public iwPortableWorkspace(DirectoryInfo di, IWWorkspace ws)
        {
            id = "offline!" + WebUtility.UrlEncode(di.FullName);
            name = di.Name;
            // Both creation dates take the directory's creation time and all three edit dates take
            // its last write time. The profile below changes none of them.
            create_date = file_create_date = di.CreationTime;
            edit_date = edit_profile_date = file_edit_date = di.LastWriteTime;
            // Without a profile the record stays folder-only, with the name from the directory and
            // the other profile fields empty or at their defaults.
            if (ws == null)
                return;

            // The profile name overrides the directory name set above.
            name = ws.Name;
            description = ws.Description;
            author = ws.Author;
            @class = ws.Class;
            custom1 = ws.Custom1;
            custom2 = ws.Custom2;
            database = ws.Database;
            default_security = ws.DefaultSecurity;
            document_number = ws.DocNum;
            iwl = ws.IWL;
            last_user = ws.LastUser;
            @operator = ws.Operator;
            owner = ws.Owner;
            version = ws.VersionNumber;
        }
    }
}
