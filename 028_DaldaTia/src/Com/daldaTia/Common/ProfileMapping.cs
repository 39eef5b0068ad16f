/*
 * Defines the string keys for work profile fields, audit entries and the parts of a JSON message
 * as compile-time constants, so callers can use them instead of literals. Most values are
 * lower-case snake_case, but a few are PascalCase or camelCase, and two are format templates that
 * need a number filled in. Values must be copied exactly, because whether case matters depends on
 * the comparison used wherever a key is looked up. Some constants share a value, so within any one
 * object they address the same key.
 */
using System.Linq;

namespace Com.daldaTia.Common
{
    /// <summary>
    /// Mapping of class to Work Profile field names
    /// </summary>
    class ProfileMapping
    {
        public const string PROFILE = "profile";
        public const string DOC_PROFILE = "doc_profile";
        public const string WS_PROFILE = "workspace_profile";
        public const string ACCESS = "access";
        /// <summary>
        /// ACTIVETY_DATE holds "activity_date"; the constant's name is spelled differently from its
        /// value, so search by the value when tracing where this key is used.
        /// </summary>
        public const string ACTIVETY_DATE = "activity_date";
        public const string AUTHOR = "author";
        public const string AUTHOR_DESCRIPTION = "author_description";
        public const string CLASS = "class";
        public const string CLASS_DESCRIPTION = "class_description";
        /// <summary>
        /// COMMENT ("comment") and COMMENTS ("comments") further down are two distinct keys, so
        /// pick the one the target object actually carries.
        /// </summary>
        public const string COMMENT = "comment";
        public const string CONVERSATION_COUNT = "conversation_count";
        public const string CONVERSATION_ID = "conversation_id";
        public const string CONVERSATION_NAME = "conversation_name";
        public const string CREATE_DATE = "create_date";
        /// <summary>
        /// A composite format template: string.Format(CUSTOM, 3) yields "custom3", while using the
        /// constant unformatted leaves the literal "{0}" in the key.
        /// </summary>
        public const string CUSTOM = "custom{0}";
        /// <summary>
        /// Same scheme as CUSTOM: string.Format(CUSTOM_DESCRIPTION, 12) yields
        /// "custom12_description".
        /// </summary>
        public const string CUSTOM_DESCRIPTION = "custom{0}_description";
        /// <summary>
        /// Same value as FilingProfileMapping.DATABASE, so one key name serves both filing settings
        /// and profiles.
        /// </summary>
        public const string DATABASE = "database";
        public const string DECLARED_DATE = "declared_date";
        public const string DEFAULT_SECURITY = "default_security";
        public const string DESCRIPTION = "description";
        public const string DOCUMENT_NUMBER = "document_number";
        public const string DUE_DATE = "due_date";
        public const string EDIT_DATE = "edit_date";
        public const string EDIT_PROFILE_DATE = "edit_profile_date";
        public const string EDIT_TIME = "edit_time";
        public const string EFFECTIVE_SECURITY = "effective_security";
        public const string EMAIL_CC = "cc";
        public const string EMAIL_FROM = "from";
        public const string EMAIL_TO = "to";
        public const string EMAIL_ATTACHMENTS = "attachments";
        public const string ENABLED = "enabled";
        public const string EXTENSION = "extension";
        public const string FILE_CREATE_DATE = "file_create_date";
        public const string FILE_EDIT_DATE = "file_edit_date";
        public const string FOLDER_ID = "folder_id";
        public const string FOLDER_TYPE = "folder_type";
        public const string HAS_ATTACHMENT = "has_attachment";
        public const string HAS_SUBFOLDERS = "has_subfolders";
        public const string HAS_DOCUMENTS = "has_documents";
        public const string ID = "id";
        public const string IS_IN_USE = "is_in_use";
        public const string IN_USE_BY = "in_use_by";
        public const string IN_USE_BY_DESCRIPTION = "in_use_by_description";
        public const string INDEXABLE = "indexable";
        public const string IWL = "iwl";
        public const string IS_ARCHIVED = "is_archived";
        public const string IS_CHECKED_OUT = "is_checked_out";
        public const string IS_CONTAINER_SAVED_SEARCH = "is_container_saved_search";
        public const string IS_CONTENT_SAVED_SEARCH = "is_content_saved_search";
        public const string IS_DECLARED = "is_declared";
        public const string IS_ENABLED = "is_enabled";
        public const string IS_EXTERNAL = "is_external";
        public const string IS_EXTERNAL_AS_NORMAL = "is_external_as_normal";
        public const string IS_HIDDEN = "is_hidden";
        public const string IS_HIPAA = "is_hipaa";
        public const string IS_LATEST = "is_latest";
        public const string IS_MOST_RECENT_ACTIVITY = "is_most_recent_activity";
        public const string IS_RELATED = "is_related";
        public const string IS_RESTORABLE = "is_restorable";
        /// <summary>
        /// Its value "last_user" equals SearchParameterMapping.LAST_USER, although the two constant
        /// names are spelled differently.
        /// </summary>
        public const string LASTUSER = "last_user";
        public const string LASTUSER_DESCRIPTION = "last_user_description";
        public const string LATEST = "latest";
        public const string LINKSITE_URL = "linksite_url";
        /// <summary>
        /// AUDIT_LOCATION further down has the same value "location", so in one object both
        /// constants refer to a single key.
        /// </summary>
        public const string LOCATION = "location";
        public const string MSG_ID = "msg_id";
        public const string NAME = "name";
        public const string OPERATOR = "operator";
        public const string OPERATOR_DESCRIPTION = "operator_description";
        public const string PARENT_ID = "parent_id";
        public const string PATH = "path";
        public const string RETAIN_DAYS = "retain_days";
        public const string SIZE = "size";
        /// <summary>
        /// SUB_CLASS ("sub_class") and SUBCLASS ("subclass") are different keys, and each has its
        /// own description key.
        /// </summary>
        public const string SUB_CLASS = "sub_class";
        public const string SUB_CLASS_DESCRIPTION = "sub_class_description";
        public const string SUBCLASS = "subclass";
        public const string SUBCLASS_DESCRIPTION = "subclass_description";
        public const string SUBJECT = "subject";
        public const string SUBTYPE = "subtype";
        public const string TARGET = "target";
        public const string TYPE = "type";
        public const string TYPE_DESCRIPTION = "type_description";
        public const string USER_TRUSTEES = "user_trustees";
        public const string GROUP_TRUSTEES = "group_trustees";
        public const string VERSION = "version";
        public const string VIEW_TYPE = "view_type";
        public const string WORKSPACE_ID = "workspace_id";
        public const string WORKSPACE_NAME = "workspace_name";
        public const string OWNER = "owner";
        public const string OWNER_DESCRIPTION = "owner_description";

        public const string RECEIVED_DATE = "received_date";
        public const string SENT_DATE = "sent_date";

        public const string DOC_TYPE = "doc_type";
        public const string CHECKOUT_PATH = "checkout_path";
        public const string CHECKOUT_LOCATION = "checkout_location";
        public const string CHECKOUT_COMMENTS = "checkout_comments";
        public const string CHECKOUT_DUE_DATE = "checkout_due_date";
        public const string CHECKOUT_DATE = "checkout_date";
        public const string RESERVED_DOC_NUM = "reserved_doc_num";
        public const string KEEP_LOCKED = "keep_locked";

        public const string COMMENTS = "comments";
        /// <summary>
        /// The constant name reads differently from its value "inherit_profile_from_folder", so
        /// search by value rather than by name.
        /// </summary>
        public const string INHERIT_FOLDER_PROFILE = "inherit_profile_from_folder";

        /// <summary>
        /// Key names for audit entries; AUDIT_LOCATION reuses the value of LOCATION, and the rest
        /// are unique within this class.
        /// </summary>
        public const string AUDIT = "audit";
        public const string AUDIT_ACTIVITY_CODE = "activity_code";
        public const string AUDIT_APPLICATION = "application";
        public const string AUDIT_PAGES_PRINTED = "pages_printed";
        public const string AUDIT_LOCATION = "location";
        public const string AUDIT_DURATION = "duration";

        public const string FILE_PATH = "file_path";

        /// <summary>
        /// IS_VIRTUAL and VIRTUAL_ID are PascalCase, unlike the snake_case keys around them, so a
        /// case-sensitive lookup with "isvirtual" or "is_virtual" will not match.
        /// </summary>
        public const string IS_VIRTUAL = "IsVirtual";
        public const string VIRTUAL_ID = "VirtualID";

        public const string WSTYPE = "wstype";

        /// <summary>
        /// These name parts of a JSON message rather than profile fields; ADDITIONAL_PROPERTIES and
        /// REQUIRED_FIELDS use camelCase, while the rest stay lower-case.
        /// </summary>
        public const string JSON_DATA = "data";
        public const string JSON_RESULTS = "results";
        public const string JSON_WARNINGS = "warnings";
        public const string JSON_ERROR = "error";
        public const string JSON_FIELD = "field";
        public const string ADDITIONAL_PROPERTIES = "additionalProperties";
        public const string REQUIRED_FIELDS = "requiredFields";
        public const string LABEL = "label";
        public const string OUTPUT_DATA = "output_data";
        public const string INTERNAL_ID = "internal_id";
        public const string CONTENT_TYPE = "content_type";
    }
}
