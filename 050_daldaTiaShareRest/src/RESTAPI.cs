/*
 * Holds the relative REST endpoint path templates, request header names and a settings key as
 * string constants for the share client.
 */
namespace daldaTia.Share.Rest
{
	public class RESTAPI
	{
		/// <summary>
		/// The {0} and {1} placeholders are composite format items, filled in with identifiers
		/// before a path is used.
		/// </summary>
		public const string API_DOWNLOAD_DOCUMENT = "documents/{0}/content/latest";
		public const string API_DOWNLOAD_ATTACHMENT = "email-attachments/{0}/{1}/content";
		public const string API_UPLOAD_DOCUMENT = "documents/{0}?collision=rename&fileSize={1}";
		public const string API_DOCUMENT_OPERATION = "documents/{0}";
		public const string API_UPLOAD_ATTACHMENT = "emails/{0}/attachment?fileSize={1}";
		public const string API_CREATE_EMAIL = "emails/{0}/content";
		public const string API_EMAIL_ATTACHMENT = "email-attachments/{0}/{1}";
		public const string API_WATERMARK_ALLOWED = "session/manageWatermarkAllowed";
		public const string X_CLIENT_ID_NAME = "X-Client-Id";
		public const string X_SSO_TOKEN_NAME = "X-SSO-Token";
		public const string X_AUTH_TOKEN_NAME = "X-Auth-Token";
        public const string KEY_MAX_SHARE_EXPIRY_TIME = "maxSharingExpiryTime";

		/// <summary>
		/// Being protected, this constructor blocks direct instantiation outside the class and its
		/// subclasses.
		/// </summary>
		protected RESTAPI()
		{
		}
    }
}
