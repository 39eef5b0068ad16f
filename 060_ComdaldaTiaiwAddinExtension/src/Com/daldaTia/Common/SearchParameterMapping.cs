/*
 * Lists the parameter names used in search requests, from field filters to the paging keys limit,
 * offset and total. The names are lowercase with underscores and, being const, are copied into the
 * calling code when it is compiled.
 */
namespace Com.daldaTia.Common
{
	/// <summary>
	/// Defines the constants for the search parameters.
	/// </summary>
	internal class SearchParameterMapping
	{
		public const string ADDITIONAL_FILEDS = "additional_fields";
		public const string ANYWHERE = "anywhere";
		public const string AUTHOR = "author";
		public const string CHECKED_OUT = "checked_out";
		public const string COMMENTS = "comments";
		/// <summary>
		/// Only custom1 to custom16, custom29 and custom30 have constants here; any other custom
		/// field number has none in this class, whereas ProfileMapping.CUSTOM formats such a key
		/// from a number.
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
		public const string DOCUMENT_VERSION = "document_version";
		public const string EDIT_DATE = "edit_date";
		/// <summary>
		/// EMAIL_ONLY and EXCLUDE_EMAILS are separate keys, email_only and exclude_emails, and
		/// EMAIL, which is email, is a third.
		/// </summary>
		public const string EMAIL_ONLY = "email_only";
		public const string EXCLUDE_EMAILS = "exclude_emails";
		public const string FILE_TARGET = "file_target";
		public const string HAS_ATTACHMENT = "has_attachment";
		public const string IN_USE = "in_use";
		public const string IN_USE_BY = "in_use_by";
		public const string LAST_USER = "last_user";
		/// <summary>
		/// limit and offset are the keys for paging through a result set.
		/// </summary>
		public const string LIMIT = "limit";
		public const string NAME = "name";
		public const string OFFSET = "offset";
		public const string OPERATOR = "operator";

		/// <summary>
		/// OWNER, SUBJECT and the date keys have the same values as the matching ProfileMapping
		/// constants, so either class yields the same string.
		/// </summary>
		public const string OWNER = "owner";
		public const string RECEIVED_DATE = "received_date";
		public const string RECIPIENT = "recipient";
		public const string SENDER = "sender";
		public const string SENT_DATE = "sent_date";
		public const string SUBJECT = "subject";
		public const string TOTAL = "total";
		public const string TYPE = "type";
		public const string EMAIL = "email";
		public const string SUBTYPE = "subtype";
		public const string LANGUAGE = "language";

	}// End of class
}// End of Namespace
