/*
 * Describes a local directory as a folder record. The constructor takes only the directory's last
 * write time, its name and an id built from its full path, and every other field keeps its fixed
 * default.
 */
using System;
using System.IO;
using System.Net;

namespace iwPortable
{
    public class iwPortableWorkspaceFolder
    {
        public string database = "offline";
        public string default_security = "view";
        public long document_number;
        public DateTime edit_date = DateTime.Now;
        public string id = string.Empty;
        public bool has_subfolders;
        public bool is_container_saved_search;
        public bool is_content_saved_search;
        public bool is_external;
        public bool is_external_as_normal;
        public bool is_hidden;
        public string name = string.Empty;
        public string owner = "OWNER";
        public string owner_fullname = string.Empty;
        public string subtype = "work";
        public long version;
        public string view_type = "document";
        public string wstype = "workspace";

        public iwPortableWorkspaceFolder(DirectoryInfo di)
        {
            edit_date = di.LastWriteTime;
            name = di.Name;
            // For example, C:\Docs\My Files becomes offline!C%3A%5CDocs%5CMy+Files, because
            // UrlEncode escapes the colon and the backslashes and turns spaces into plus signs.
            id = "offline!" + WebUtility.UrlEncode(di.FullName);
        }
    }
}
