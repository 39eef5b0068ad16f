/*
 * Holds the string keys shared across the REST services as const fields, grouped into four
 * internal classes: document and workspace profile fields, user fields, filing fields and search
 * parameters. Nothing here runs. Callers read the constants instead of repeating literals, and
 * because they are const the C# compiler copies each value into every place it is used. The same
 * string can appear under several constant names and in several classes, so two different names do
 * not mean two different values.
 */
namespace Com.daldaTia.Common
{
  /// <summary>
  /// Maps format properties to constant properties that are used throughout RestServices.
  /// </summary>
  internal class ProfileMapping
  {
    // Profile Properties
    public const string PROFILE = "profile";
    public const string DOC_PROFILE = "doc_profile";
    /// <summary>
    /// WS_PROFILE's value spells out workspace_profile, so search the code by value as well as by
    /// constant name.
    /// </summary>
    public const string WS_PROFILE = "workspace_profile";

    // Profile Values
    public const string ACCESS = "access";
    /// <summary>
    /// The value is activity_date; refer to the constant by its name exactly as spelled here.
    /// </summary>
    public const string ACTIVETY_DATE = "activity_date";
    public const string AUTHOR = "author";
    public const string AUTHOR_DESCRIPTION = "author_description";
    public const string CLASS = "class";
    public const string CLASS_DESCRIPTION = "class_description";
    /// <summary>
    /// COMMENT (comment) and COMMENTS further down (comments) are separate keys, so picking the
    /// wrong one yields a different string.
    /// </summary>
    public const string COMMENT = "comment";
    public const string CONVERSATION_COUNT = "conversation_count";
    public const string CONVERSATION_ID = "conversation_id";
    public const string CONVERSATION_NAME = "conversation_name";
    public const string CREATE_DATE = "create_date";
    /// <summary>
    /// This is a composite format string, not a finished key: pass it to string.Format with a
    /// number. For example, string.Format(CUSTOM, 3) yields custom3, and the same call on
    /// CUSTOM_DESCRIPTION yields custom3_description.
    /// </summary>
    public const string CUSTOM = "custom{0}";
    public const string CUSTOM_DESCRIPTION = "custom{0}_description";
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
    /// <summary>
    /// The email keys are bare words (cc, from, to, attachments) with no email prefix in their
    /// values.
    /// </summary>
    public const string EMAIL_CC = "cc";
    public const string EMAIL_FROM = "from";
    public const string EMAIL_TO = "to";
    public const string EMAIL_ATTACHMENTS = "attachments";
    /// <summary>
    /// ENABLED (enabled) and IS_ENABLED (is_enabled) are distinct keys and are not interchangeable.
    /// </summary>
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
    /// LASTUSER maps to last_user with an underscore, although the constant name has none.
    /// </summary>
    public const string LASTUSER = "last_user";
    public const string LASTUSER_DESCRIPTION = "last_user_description";
    public const string LATEST = "latest";
    public const string LINKSITE_URL = "linksite_url";
    /// <summary>
    /// LOCATION shares the value location with AUDIT_LOCATION below and with
    /// UserProfileMapping.LOCATION, so any dictionary or lookup keyed by these strings treats all
    /// three as one key.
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
    /// SUB_CLASS (sub_class) and SUBCLASS (subclass) differ only by the underscore and are not
    /// interchangeable; the same holds for their _DESCRIPTION pairs.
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
    /// The value inherit_profile_from_folder is longer than the constant name suggests, so match on
    /// the value when reading payloads.
    /// </summary>
    public const string INHERIT_FOLDER_PROFILE = "inherit_profile_from_folder";
    /// <summary>
    /// AUDIT and the AUDIT_ constants that follow have values without an audit prefix; for example,
    /// AUDIT_ACTIVITY_CODE is activity_code.
    /// </summary>
    public const string AUDIT = "audit";
    public const string AUDIT_ACTIVITY_CODE = "activity_code";
    public const string AUDIT_APPLICATION = "application";
    public const string AUDIT_PAGES_PRINTED = "pages_printed";
    public const string AUDIT_LOCATION = "location";
    public const string AUDIT_DURATION = "duration";
    public const string FILE_PATH = "file_path";
    /// <summary>
    /// IS_VIRTUAL and VIRTUAL_ID are the only values here that start with a capital letter, so
    /// case-sensitive comparisons must match IsVirtual and VirtualID exactly.
    /// </summary>
    public const string IS_VIRTUAL = "IsVirtual";
    public const string VIRTUAL_ID = "VirtualID";
    public const string WSTYPE = "wstype";

    // JSON Properties
    public const string JSON_DATA = "data";
    /// <summary>
    /// JSON_DATA and JSON_RESULTS match the data and results member names read by WRestDocuments,
    /// and JSON_WARNINGS matches the warnings member of WRestDocumentVersions.RetData.
    /// </summary>
    public const string JSON_RESULTS = "results";
    public const string JSON_WARNINGS = "warnings";
    public const string JSON_ERROR = "error";
    public const string JSON_FIELD = "field";
    /// <summary>
    /// ADDITIONAL_PROPERTIES and REQUIRED_FIELDS have camelCase values, unlike the snake_case keys
    /// around them.
    /// </summary>
    public const string ADDITIONAL_PROPERTIES = "additionalProperties";
    public const string REQUIRED_FIELDS = "requiredFields";
    public const string LABEL = "label";
    public const string OUTPUT_DATA = "output_data";
    public const string INTERNAL_ID = "internal_id";

    // HTTP Properties
    public const string CONTENT_TYPE = "content_type";
  } // ProfileMapping

  /// <summary>
  /// Maps rest properties to constant properties that are used throughout RestServices.
  /// </summary>
  internal class UserProfileMapping
  {
    /// <summary>
    /// Used to hold profile properties to avoid string literals scattered throughout the code base.
    /// </summary>
    public const string DISTINGUISHED_NAME = "distinguished_name";
    /// <summary>
    /// ID, IS_EXTERNAL and LOCATION below repeat values that already exist in ProfileMapping.
    /// </summary>
    public const string FULL_NAME = "full_name";
    public const string EMAIL = "email";
    public const string ID = "id";
    public const string IS_EXTERNAL = "is_external";
    public const string LOCATION = "location";
    public const string PHONE = "phone";
    public const string PREFERRED_DB = "preferred_database";
    public const string SYNC_ID = "sync_id";
    public const string USER_DOMAIN = "user_domain";
    /// <summary>
    /// USER_ID (user_id) and USERID (userid) are both kept because WUser reads user_id first and
    /// falls back to userid when that is null or empty.
    /// </summary>
    public const string USER_ID = "user_id";
    public const string USER_NOS = "user_nos";
    public const string USERID = "userid";
    public const string SSID = "ssid";
  } // UserProfileMapping

  /// <summary>
  /// Maps filing properties to constant properties that are used throughout RestServices.
  /// </summary>
  internal class FilingProfileMapping
  {
    // Constants
    public const string ENABLED = "enabled";
    /// <summary>
    /// FOLDER_ID and DATABASE have the same values as the ProfileMapping constants of those names.
    /// </summary>
    public const string REQUEST_TYPE = "request_type";
    public const string CLIENT_TYPE = "client_type";
    public const string FILING_OPTION = "filing_option";
    public const string FOLDER_ID = "folder_id";
    /// <summary>
    /// FOLDER_ENTRYID maps to mailbox_folder_id, not to a value matching its name, so look it up by
    /// value when reading payloads.
    /// </summary>
    public const string FOLDER_ENTRYID = "mailbox_folder_id";
    public const string MAILBOX_ID = "mailbox_id";
    public const string MAILBOX_OWNER = "mailbox_owner";
    public const string SID = "sid";
    public const string FOLDER_NAME = "folder_name";
    public const string DATABASE = "database";
    public const string PROPERTIES = "properties";
  } // FilingProfileMapping

  /// <summary>
  /// Keys for search parameters; several of them repeat ProfileMapping values such as author, name
  /// and edit_date.
  /// </summary>
  internal class SearchParameterMapping
  {
    // Constants
    public const string ADDITIONAL_FILEDS = "additional_fields";
    public const string ANYWHERE = "anywhere";
    public const string AUTHOR = "author";
    /// <summary>
    /// CHECKED_OUT (checked_out) differs from ProfileMapping.IS_CHECKED_OUT (is_checked_out), and
    /// IN_USE (in_use) differs from IS_IN_USE, so search keys and profile keys cannot be swapped.
    /// </summary>
    public const string CHECKED_OUT = "checked_out";
    public const string COMMENTS = "comments";
    /// <summary>
    /// Unlike ProfileMapping.CUSTOM, these are fixed literals, and only custom1 to custom16,
    /// custom29 and custom30 have constants here. Any other number needs string.Format on
    /// ProfileMapping.CUSTOM.
    /// </summary>
    public const string CUSTOM1 = "custom1";
    public const string CUSTOM2 = "custom2";
    public const string CUSTOM3 = "custom3";
    public const string CUSTOM4 = "custom4";
    public const string CUSTOM5 = "custom5";
    public const string CUSTOM6 = "custom6";
    public const string CUSTOM7 = "custom7";
    public const string CUSTOM8 = "custom8";
    public const string CUSTOM9 = "custom9";
    public const string CUSTOM10 = "custom10";
    public const string CUSTOM11 = "custom11";
    public const string CUSTOM12 = "custom12";
    public const string CUSTOM13 = "custom13";
    public const string CUSTOM14 = "custom14";
    public const string CUSTOM15 = "custom15";
    public const string CUSTOM16 = "custom16";
    public const string CUSTOM29 = "custom29";
    public const string CUSTOM30 = "custom30";
    public const string DOCUMENT_NUMBER = "document_number";
    /// <summary>
    /// DOCUMENT_VERSION is document_version, whereas ProfileMapping.VERSION is plain version.
    /// </summary>
    public const string DOCUMENT_VERSION = "document_version";
    public const string EDIT_DATE = "edit_date";
    public const string EMAIL_ONLY = "email_only";
    public const string EXCLUDE_EMAILS = "exclude_emails";
    public const string FILE_TARGET = "file_target";
    public const string HAS_ATTACHMENT = "has_attachment";
    public const string IN_USE = "in_use";
    public const string IN_USE_BY = "in_use_by";
    /// <summary>
    /// LAST_USER has the same value, last_user, as ProfileMapping.LASTUSER despite the different
    /// constant name.
    /// </summary>
    public const string LAST_USER = "last_user";
    public const string LIMIT = "limit";
    public const string NAME = "name";
    public const string OFFSET = "offset";
    public const string OPERATOR = "operator";
    public const string OWNER = "owner";
    public const string RECEIVED_DATE = "received_date";
    public const string RECIPIENT = "recipient";
    public const string SENDER = "sender";
    public const string SENT_DATE = "sent_date";
    public const string SUBJECT = "subject";
    public const string TOTAL = "total";
    public const string TYPE = "type";
    /// <summary>
    /// EMAIL (email) is a separate key from EMAIL_ONLY (email_only) and EXCLUDE_EMAILS
    /// (exclude_emails).
    /// </summary>
    public const string EMAIL = "email";
    public const string SUBTYPE = "subtype";
    public const string LANGUAGE = "language";
  } // SearchParameterMapping
}
