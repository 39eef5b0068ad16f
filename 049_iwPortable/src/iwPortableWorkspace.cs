using System;

namespace iwPortable
{
    /// <summary>
    /// Workspace record serialised to JSON. Field names are the JSON keys, so renaming one changes
    /// the output.
    /// </summary>
    public class iwPortableWorkspace
    {
        /// <summary>
        /// DateTime.Now defaults are fixed when the object is created, not when it is serialised.
        /// </summary>
        public DateTime activity_date = DateTime.Now;
        public string author = string.Empty;
        public string @class = string.Empty;
        /// <summary>
        /// No initializer, so this stays DateTime.MinValue unless set.
        /// </summary>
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
        public bool has_subfolders = true;
        public bool in_use;
        public bool indexable;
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
        public long retain_days = 365;
        public long size = 1;
        public string subtype = "work";
        public string type = "XML";
        public long version = 1;
        public string wstype = "workspace";
    }
}
