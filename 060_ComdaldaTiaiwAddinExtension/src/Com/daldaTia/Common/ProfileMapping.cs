/*
 * Collects the string keys for document and workspace profile attributes, check-out details, audit
 * entries and the JSON envelope of server responses. Because they are const, each value is copied
 * into the calling code when it is compiled. Several names share one value, such as LOCATION and
 * AUDIT_LOCATION, so a lookup by either hits the same key. Others look alike but differ, such as
 * SUB_CLASS and SUBCLASS, or COMMENT and COMMENTS.
 */
using System;
namespace Com.daldaTia.Common
{
	/// <summary>
	/// Defines the constants for the profile attributes.
	/// </summary>
	internal class ProfileMapping
	{
		// Constant for profile.
		public const String PROFILE = "profile";
		/// <summary>
		/// Keys for the two profile kinds, separate from the generic PROFILE key above.
		/// </summary>
		public const String DOC_PROFILE = "doc_profile";
		public const String WS_PROFILE = "workspace_profile";
		public const string ACCESS = "access";
		public const string ACTIVETY_DATE = "activity_date";
		public const string AUTHOR = "author";
		public const string AUTHOR_DESCRIPTION = "author_description";
		public const string CLASS = "class";
		public const string CLASS_DESCRIPTION = "class_description";
		public const string COMMENT = "comment";
		public const string CONVERSATION_COUNT = "conversation_count";
		public const string CONVERSATION_ID = "conversation_id";
		public const string CONVERSATION_NAME = "conversation_name";
		public const string CREATE_DATE = "create_date";
		/// <summary>
		/// A composite format string, not a key by itself: String.Format(CUSTOM, 3) gives custom3,
		/// and the same call with CUSTOM_DESCRIPTION gives custom3_description.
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
		/// The e-mail address keys are short bare words (cc, from, to), unlike the underscored
		/// profile keys, so they must be matched exactly as written.
		/// </summary>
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
		public const string LASTUSER = "last_user";
		public const string LASTUSER_DESCRIPTION = "last_user_description";
		public const string LATEST = "latest";
		public const string LINKSITE_URL = "linksite_url";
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
		/// SUB_CLASS and SUBCLASS carry different keys, sub_class and subclass, and are not
		/// interchangeable; the same holds for their description keys.
		/// </summary>
		public const string SUB_CLASS = "sub_class";
		public const string SUB_CLASS_DESCRIPTION = "sub_class_description";
		public const string SUBCLASS = "subclass";
		public const string SUBCLASS_DESCRIPTION = "subclass_description";
		public const string SUBJECT = "subject";
		public const string SUBTYPE = "subtype";
		public const string TARGET = "target";
		/// <summary>
		/// TYPE, SUBTYPE and DOC_TYPE are three separate keys: type, subtype and doc_type.
		/// </summary>
		public const string TYPE = "type";
		public const string TYPE_DESCRIPTION = "type_description";
		public const string USER_TRUSTEES = "user_trustees";
		public const string GROUP_TRUSTEES = "group_trustees";
		public const string VERSION = "version";
		public const string VIEW_TYPE = "view_type";
		public const string WORKSPACE_ID = "workspace_id";
		public const string WORKSPACE_NAME = "workspace_name";

		//SNC Specific
		public const string OWNER = "owner";
		public const string OWNER_DESCRIPTION = "owner_description";
		/// <summary>
		/// RECEIVED_DATE and SENT_DATE have the same values as the like-named search parameter
		/// keys, so either class yields the same string.
		/// </summary>
		public const string RECEIVED_DATE = "received_date";
		public const string SENT_DATE = "sent_date";
		public const string DOC_TYPE = "doc_type";

		//Check out description
		public const string CHECKOUT_PATH = "checkout_path";
		/// <summary>
		/// These check-out keys include COMMENTS, whose value is comments, distinct from the
		/// COMMENT key above.
		/// </summary>
		public const string CHECKOUT_LOCATION = "checkout_location";
		public const string CHECKOUT_COMMENTS = "checkout_comments";
		public const string CHECKOUT_DUE_DATE = "checkout_due_date";
		public const string CHECKOUT_DATE = "checkout_date";
		public const string RESERVED_DOC_NUM = "reserved_doc_num";
		public const string KEEP_LOCKED = "keep_locked";
		public const string COMMENTS = "comments";
		//New tags for New file
		public const string INHERIT_FOLDER_PROFILE = "inherit_profile_from_folder";

		//For Audit event log
		public const string AUDIT = "audit";
		/// <summary>
		/// Only the constant names carry the audit prefix: AUDIT_LOCATION has the same value as
		/// LOCATION, which is location.
		/// </summary>
		public const string AUDIT_ACTIVITY_CODE = "activity_code";
		public const string AUDIT_APPLICATION = "application";
		public const string AUDIT_PAGES_PRINTED = "pages_printed";
		public const string AUDIT_LOCATION = "location";
		public const string AUDIT_DURATION = "duration";

		public const String FILE_PATH = "file_path";

		/// <summary>
		/// These two keys use mixed case, IsVirtual and VirtualID, unlike the lowercase keys
		/// elsewhere, so a case-sensitive lookup must use them exactly as written.
		/// </summary>
		public const string IS_VIRTUAL = "IsVirtual";
		public const string VIRTUAL_ID = "VirtualID";

		//For WSI type
		public const string WSTYPE = "wstype";

		/// <summary>
		/// JSON keywords describing the format of a response message.
		/// 
		/// {"data": 
		///	    {
		///	        "results": [], 
		///	        "warnings": [{"field": "username / password / nethost", "message": "Username & password is required"}] 
		///	    }
		/// }
		/// 
		/// {"data": 
		///	    {
		///	        "results": [], 
		///	        "error": [{"field": "username / password / nethost", "message": "Username & password is required"}] 
		///	    }
		/// }
		/// </summary>
		public const String JSON_DATA = "data";
		/// <summary>
		/// Keys nested inside the data object of a response: results holds the payload, while
		/// warnings or error hold entries whose field key names the input concerned.
		/// </summary>
		public const String JSON_RESULTS = "results";
		public const String JSON_WARNINGS = "warnings";
		public const String JSON_ERROR = "error";
		public const String JSON_FIELD = "field";

		/// <summary>
		/// "required_fields": [
		///{
		///"additionalProperties": [
		///{
		///	"name": "client_id",
		///	"required": true,
		///	"type": "string"
		///},
		///{
		///	"name": "lcid",
		///	"required": false,
		///	"type": "number"
		///}
		///],
		///"label": "..."
		///}
		///]
		/// </summary>
		public const String ADDITIONAL_PROPERTIES = "additionalProperties";
		/// <summary>
		/// Both REQUIRED_FIELDS and ADDITIONAL_PROPERTIES use camelCase values, requiredFields and
		/// additionalProperties, unlike the lowercase underscored keys in the rest of the class.
		/// </summary>
		public const String REQUIRED_FIELDS = "requiredFields";
		public const String LABEL = "label";

		//Below parameter is sent by usrdb with Number field in doc and show location dialog response.
		public const String OUTPUT_DATA = "output_data";

		/// <summary>
		/// INTERNAL_ID and ID are separate keys, internal_id and id.
		/// </summary>
		public const String INTERNAL_ID = "internal_id";

		public const String CONTENT_TYPE = "content_type";

	}// End of class
}// End of Namespace
