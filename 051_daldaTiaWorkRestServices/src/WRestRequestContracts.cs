using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// Container for request-body contracts only. Every member name is given explicitly in lower
	/// case, so renaming a C# property never changes the JSON key the service receives.
	/// </summary>
	public static class WRestRequestContracts
	{
		//
		// All RequestContracts must specify Name = parameters as all-lower-cased
		//

		//
		// Contracts for the document CREATE/UPLOAD/CHECKIN request body
		//

		[DataContract]
		public class CompactDocProfile
		{
			#region The WRest RequestProperty of the WRest CompactDocProfileInput class
			/// <summary>
			/// EmitDefaultValue = false drops the key when it is null, so the service sees the
			/// field as absent rather than as null.
			/// </summary>
			[DataMember(Name = "extension", EmitDefaultValue = false)]
			public string Extension { get; set; }
			/// <summary>
			/// This string is what goes on the wire. It is overwritten from FileEditDate in
			/// OnSerializing, so a value assigned here directly is lost.
			/// </summary>
			[DataMember(Name = "file_edit_date", EmitDefaultValue = false)]
			public string file_edit_date { get; set; }
			/// <summary>
			/// Typed source for file_edit_date. It is not serialized itself.
			/// </summary>
			[IgnoreDataMember]
			public DateTime? FileEditDate { get; set; }
			/// <summary>
			/// IsRequired makes deserialization fail when the key is missing. Serialization still
			/// writes it even when it is null.
			/// </summary>
			[DataMember(Name = "name", IsRequired = true)]
			public string Name { get; set; }
			/// <summary>
			/// IsRequired with the default EmitDefaultValue, so a size of 0 is still written.
			/// </summary>
			[DataMember(Name = "size", IsRequired = true)]
			public long Size { get; set; }
			[DataMember(Name = "type")]
			public string Type { get; set; }
			[DataMember(Name = "comment", EmitDefaultValue = false)]
			public string Comment { get; set; }
			[DataMember(Name = "content_type", EmitDefaultValue = false)]
			public string Content_Type { get; set; }
			#endregion

			// From WRestJsonConvert
			//     Needed to convert tricky types of any individual profile attributes to expected types of WRest - but the string type internally assigned properties found in this class have not any type issues
			//     DateTime/Nullable<DateTime> => string
			//
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Runs just before the members are written, so the wire string always reflects
				// FileEditDate at that moment. A null date yields whatever SerializeDateTime
				// returns for null, and a null result omits the key.
				file_edit_date = WRestJsonConvert.SerializeDateTime(FileEditDate);
			}
		}

		//
		// [2020-08-05] WRestDocProfileInput introduced as the base profile class for all kinds of profile input class
		//
		[DataContract]
		public class DocProfileBase
		{
			#region The WRest RequestProperty of the WRest DocProfileInput class
			/// <summary>
			/// EmitDefaultValue = true is explicit here, so a size of 0 is sent rather than
			/// omitted, unlike most members below.
			/// </summary>
			[DataMember(Name = "size", EmitDefaultValue = true)]
			public long Size { get; set; }

			[DataMember(Name = "author", EmitDefaultValue = false)]
			public string Author { get; set; }
			[DataMember(Name = "class", EmitDefaultValue = false)]
			public string Class { get; set; }
			[DataMember(Name = "comment", EmitDefaultValue = false)]
			public string Comment { get; set; }
			[DataMember(Name = "create_date", EmitDefaultValue = false)]
			public string create_date { get; set; }
			[IgnoreDataMember]
			public DateTime? CreateDate { get; set; }
			[DataMember(Name = "custom1", EmitDefaultValue = false)]
			public string Custom1 { get; set; }
			[DataMember(Name = "custom2", EmitDefaultValue = false)]
			public string Custom2 { get; set; }
			[DataMember(Name = "custom3", EmitDefaultValue = false)]
			public string Custom3 { get; set; }
			[DataMember(Name = "custom4", EmitDefaultValue = false)]
			public string Custom4 { get; set; }
			[DataMember(Name = "custom5", EmitDefaultValue = false)]
			public string Custom5 { get; set; }
			[DataMember(Name = "custom6", EmitDefaultValue = false)]
			public string Custom6 { get; set; }
			[DataMember(Name = "custom7", EmitDefaultValue = false)]
			public string Custom7 { get; set; }
			[DataMember(Name = "custom8", EmitDefaultValue = false)]
			public string Custom8 { get; set; }
			[DataMember(Name = "custom9", EmitDefaultValue = false)]
			public string Custom9 { get; set; }
			[DataMember(Name = "custom10", EmitDefaultValue = false)]
			public string Custom10 { get; set; }
			[DataMember(Name = "custom11", EmitDefaultValue = false)]
			public string Custom11 { get; set; }
			[DataMember(Name = "custom12", EmitDefaultValue = false)]
			public string Custom12 { get; set; }
			[DataMember(Name = "custom13", EmitDefaultValue = false)]
			public string Custom13 { get; set; }
			[DataMember(Name = "custom14", EmitDefaultValue = false)]
			public string Custom14 { get; set; }
			[DataMember(Name = "custom15", EmitDefaultValue = false)]
			public string Custom15 { get; set; }
			[DataMember(Name = "custom16", EmitDefaultValue = false)]
			public string Custom16 { get; set; }
			/// <summary>
			/// Custom17 to Custom20 follow a pair pattern: the nullable double is what is written,
			/// and the object property beside it is the caller's input, converted in OnSerializing.
			/// </summary>
			[DataMember(Name = "custom17", EmitDefaultValue = false)]
			public double? custom_17 { get; set; }
			/// <summary>
			/// Typed as object so callers can pass any value. SerializeAsDouble decides how it
			/// becomes a number.
			/// </summary>
			[IgnoreDataMember]
			public object Custom17 { get; set; }
			[DataMember(Name = "custom18", EmitDefaultValue = false)]
			public double? custom_18 { get; set; }
			[IgnoreDataMember]
			public object Custom18 { get; set; }
			[DataMember(Name = "custom19", EmitDefaultValue = false)]
			public double? custom_19 { get; set; }
			[IgnoreDataMember]
			public object Custom19 { get; set; }
			[DataMember(Name = "custom20", EmitDefaultValue = false)]
			public double? custom_20 { get; set; }
			[IgnoreDataMember]
			public object Custom20 { get; set; }
			/// <summary>
			/// Custom21 to Custom24 pair a wire string with a DateTime? input that is converted in
			/// OnSerializing.
			/// </summary>
			[DataMember(Name = "custom21", EmitDefaultValue = false)]
			public string custom_21 { get; set; }
			[IgnoreDataMember]
			public DateTime? Custom21 { get; set; }
			[DataMember(Name = "custom22", EmitDefaultValue = false)]
			public string custom_22 { get; set; }
			[IgnoreDataMember]
			public DateTime? Custom22 { get; set; }
			[DataMember(Name = "custom23", EmitDefaultValue = false)]
			public string custom_23 { get; set; }
			[IgnoreDataMember]
			public DateTime? Custom23 { get; set; }
			[DataMember(Name = "custom24", EmitDefaultValue = false)]
			public string custom_24 { get; set; }
			/// <summary>
			/// Only members marked DataMember are written in a DataContract type, so this property
			/// never reaches the body under its own name either way.
			/// </summary>
			public DateTime? Custom24 { get; set; }
			/// <summary>
			/// Custom25 to Custom28 pair a nullable bool on the wire with an object input that is
			/// converted by SerializeAsBool.
			/// </summary>
			[DataMember(Name = "custom25", EmitDefaultValue = false)]
			public bool? custom_25 { get; set; }
			[IgnoreDataMember]
			public object Custom25 { get; set; }
			[DataMember(Name = "custom26", EmitDefaultValue = false)]
			public bool? custom_26 { get; set; }
			[IgnoreDataMember]
			public object Custom26 { get; set; }
			[DataMember(Name = "custom27", EmitDefaultValue = false)]
			public bool? custom_27 { get; set; }
			[IgnoreDataMember]
			public object Custom27 { get; set; }
			[DataMember(Name = "custom28", EmitDefaultValue = false)]
			public bool? custom_28 { get; set; }
			[IgnoreDataMember]
			public object Custom28 { get; set; }
			[DataMember(Name = "custom29", EmitDefaultValue = false)]
			public string Custom29 { get; set; }
			[DataMember(Name = "custom30", EmitDefaultValue = false)]
			public string Custom30 { get; set; }
			[DataMember(Name = "database", EmitDefaultValue = false)]
			public string Database { get; set; }
			[DataMember(Name = "default_security", EmitDefaultValue = false)]
			public string DefaultSecurity { get; set; }
			[DataMember(Name = "name", EmitDefaultValue = false)]
			public string Name { get; set; }
			[DataMember(Name = "extension", EmitDefaultValue = false)]
			public string Extension { get; set; }
			[DataMember(Name = "file_create_date", EmitDefaultValue = false)]
			public string file_create_date { get; set; }
			[IgnoreDataMember]
			public DateTime? FileCreateDate { get; set; }
			[DataMember(Name = "file_edit_date", EmitDefaultValue = false)]
			public string file_edit_date { get; set; }
			[IgnoreDataMember]
			public DateTime? FileEditDate { get; set; }
			[DataMember(Name = "content_type", EmitDefaultValue = false)]
			public string ContentType { get; set; }
			[DataMember(Name = "operator", EmitDefaultValue = false)]
			public string Operator { get; set; }
			[DataMember(Name = "subclass", EmitDefaultValue = false)]
			public string Subclass { get; set; }
			[DataMember(Name = "type", EmitDefaultValue = false)]
			public string Type { get; set; }
			#endregion

			// From WRestJsonConvert
			//     Needed to convert tricky types of any individual profile attributes to expected types of WRest
			//     DateTime/Nullable<DateTime> => string
			//     object - as number => double
			//     object - as bool => boolean
			//
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Every wire field below is assigned unconditionally. Any value set directly on
				// the lower-case members is replaced, and a null input clears the key from the
				// output.
				create_date = WRestJsonConvert.SerializeDateTime(CreateDate);
				file_create_date = WRestJsonConvert.SerializeDateTime(FileCreateDate);
				file_edit_date = WRestJsonConvert.SerializeDateTime(FileEditDate);
				custom_17 = WRestJsonConvert.SerializeAsDouble(Custom17);
				custom_18 = WRestJsonConvert.SerializeAsDouble(Custom18);
				custom_19 = WRestJsonConvert.SerializeAsDouble(Custom19);
				custom_20 = WRestJsonConvert.SerializeAsDouble(Custom20);
				custom_21 = WRestJsonConvert.SerializeDateTime(Custom21);
				custom_22 = WRestJsonConvert.SerializeDateTime(Custom22);
				custom_23 = WRestJsonConvert.SerializeDateTime(Custom23);
				custom_24 = WRestJsonConvert.SerializeDateTime(Custom24);
				custom_25 = WRestJsonConvert.SerializeAsBool(Custom25);
				custom_26 = WRestJsonConvert.SerializeAsBool(Custom26);
				custom_27 = WRestJsonConvert.SerializeAsBool(Custom27);
				custom_28 = WRestJsonConvert.SerializeAsBool(Custom28);
			}
		}

		// From DocProfileReadOnlyPropertySelector
		//     As of WR3
		//     The attributes in this class are derived from WRest (for other doctypes that are related with mail) 
		//

		/// <summary>For replace-originals</summary>
		[DataContract]
		public class DocProfileAsReplaceOriginal : DocProfileBase
		{
			#region The WRest RequestProperty of the WRest ReplaceOriginalDocProfileInput object
			/// <summary>Custom profile attribute #31</summary>
			[DataMember(Name = "custom31", EmitDefaultValue = false)]
			public string Custom31 { get; set; }
			/// <summary>
			/// Required so the service can identify the document being replaced. A missing key
			/// fails deserialization.
			/// </summary>
			[DataMember(Name = "document_number", IsRequired = true)]
			public long DocumentNumber { get; set; }
			[DataMember(Name = "edit_date", EmitDefaultValue = false)]
			public string edit_date { get; set; }
			/// <summary>
			/// Non-nullable, so an unset EditDate is DateTime.MinValue rather than null when it is
			/// handed to SerializeDateTime.
			/// </summary>
			[IgnoreDataMember]
			public DateTime EditDate { get; set; }
			[DataMember(Name = "edit_profile_date", EmitDefaultValue = false)]
			public string edit_profile_date { get; set; }
			[IgnoreDataMember]
			public DateTime? EditProfileDate { get; set; }
			[DataMember(Name = "id", IsRequired = true)]
			public string Id { get; set; }
			/// <summary>
			/// The wire member has its own name, so it does not collide with the object-typed
			/// Indexable input.
			/// </summary>
			[DataMember(Name = "indexable", EmitDefaultValue = false)]
			public bool? indexable_field { get; set; }
			[IgnoreDataMember]
			public object Indexable { get; set; }
			/// [2018-11-09] is refreshed by type=UPDATE_PROFILE (only during the profile update time)
			[DataMember(Name = "iwl", EmitDefaultValue = false)]
			public string Iwl { get; set; }
			/// <summary>
			/// Required together with document_number and id.
			/// </summary>
			[DataMember(Name = "version", IsRequired = true)]
			public long Version { get; set; }
			#endregion

			// From WRestJsonConvert
			//     Needed to convert tricky types of any individual profile attributes to expected types of WRest
			//     DateTime/Nullable<DateTime> => string
			//     object - as bool => boolean
			//
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Same conversion order as the base class. The base OnSerializing handles the
				// inherited fields, and this one handles only the members declared here.
				edit_date = WRestJsonConvert.SerializeDateTime(EditDate);
				edit_profile_date = WRestJsonConvert.SerializeDateTime(EditProfileDate);
				indexable_field = WRestJsonConvert.SerializeAsBool(Indexable);
			}
		}

		/// <summary>For new-documents</summary>
		[DataContract]
		public class DocProfileAsNewDocument : DocProfileBase // implicitly UpdateProfile
		{
			#region The WRest RequestProperty of the WRest NewDocumentDocProfileInput object
			/// <summary>Custom profile attribute #31</summary>
			[DataMember(Name = "custom31", EmitDefaultValue = false)]
			public string Custom31 { get; set; }
			#endregion
		}

		/// <summary>For email</summary>
		[DataContract]
		public class DocProfileAsEmail : DocProfileBase
		{
			#region The WRest RequestProperty of the WRest EmailDocProfileInput object
			/// <summary>Custom profile attribute #31</summary>
			[DataMember(Name = "custom31", EmitDefaultValue = false)]
			public string Custom31 { get; set; }
			[DataMember(Name = "has_attachment", EmitDefaultValue = false)]
			public bool? has_attachment { get; set; }
			[IgnoreDataMember]
			public object HasAttachment { get; set; }
			[DataMember(Name = "msg_id", EmitDefaultValue = false)]
			public string MsgId { get; set; }
			[DataMember(Name = "sent_date", EmitDefaultValue = false)]
			public string sent_date { get; set; }
			/// <summary>
			/// Non-nullable like EditDate, so an unset SentDate reaches SerializeDateTime as
			/// DateTime.MinValue.
			/// </summary>
			[IgnoreDataMember]
			public DateTime SentDate { get; set; }

			#endregion

			// From WRestJsonConvert
			//     Needed to convert tricky types of any individual profile attributes to expected types of WRest
			//     DateTime/Nullable<DateTime> => string
			//     object - as bool => boolean
			//
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Converts only the e-mail specific members. The inherited profile fields are
				// converted by DocProfileBase.OnSerializing.
				has_attachment = WRestJsonConvert.SerializeAsBool(HasAttachment);
				sent_date = WRestJsonConvert.SerializeDateTime(SentDate);
			}
		}

		/// <summary>For new-versions</summary>
		[DataContract]
		public class DocProfileAsNewVersion : DocProfileBase // implicitly UpdateProfile
		{
			#region The WRest RequestProperty of the WRest NewVersionDocProfileInput object
			/// <summary>Custom profile attribute #31</summary>
			[DataMember(Name = "custom31", EmitDefaultValue = false)]
			public string Custom31 { get; set; }
			#endregion
		}

		/// <summary>
		/// Entry in the user_trustees and group_trustees arrays. Both keys are always written, even
		/// when they are null.
		/// </summary>
		[DataContract]
		public class DocSecurity
		{
			/// <summary>
			/// No EmitDefaultValue setting, so a null id is sent as null.
			/// </summary>
			[DataMember(Name = "id")]
			public string Id { get; set; }
			[DataMember(Name = "access_level")]
			public string AccessLevel { get; set; }
		}

		/// <summary>
		/// Audit block sent with check-ins. activity_code is an int that is always written, so 0
		/// goes out when it is not set.
		/// </summary>
		[DataContract]
		public class DocAudit
		{
			[DataMember(Name = "activity_code")]
			public int ActivityCode { get; set; }
			[DataMember(Name = "application")]
			public string Application { get; set; }
			[DataMember(Name = "location")]
			public string Location { get; set; }
			/// <summary>
			/// Only comments is omitted when it is null. application and location are sent even
			/// when they are null.
			/// </summary>
			[DataMember(Name = "comments", EmitDefaultValue = false)]
			public string Comments { get; set; }
		}

		// [20200706] UploadProfileBase, CompactXxxUploadProfile and XxxUploadProfile have separated since 10.3, in order to distinguish the different nature of attributes between compact doctype and non-compact docype for a checkin web request
		//	- CompactUploadProfile.DocProfile : CompactDocProfile - Case mandatory
		//  - XxxUploadProfile.DocProfile : DocProfileAsXxx - Case mandatory
		/// <summary>Request mapping base class for different kind of upload</summary>
		[DataContract]
		public class UploadProfileBase
		{
			#region The WRest RequestProperty of the UploadProfileBase object
			/// <summary>Temporary Workaround @ WR3</summary>
			[DataMember(Name = "user_trustees", EmitDefaultValue = false)]
			public DocSecurity[] UserTrustees { get; set; }

			/// <summary>Temporary Workaround @ WR3</summary>
			[DataMember(Name = "group_trustees", EmitDefaultValue = false)]
			public DocSecurity[] GroupTrustees { get; set; }

			/// <summary>[2015-01-11] To use this checkin api, this warning_for_required_and_disabled_fields = true must be defined at least.</summary>
			[DataMember(Name = "warnings_for_required_and_disabled_fields")]
			public bool WarningsFlag { get; set; }

			/// <summary>n/a</summary>
			[DataMember(Name = "keep_locked", EmitDefaultValue = false)]
			public bool? KeepLocked { get; set; }
			/// <summary>Checkout path attribute from CheckOutDocInput</summary>
			[DataMember(Name = "path", EmitDefaultValue = false)]
			public string CheckoutPath { get; set; }
			/// <summary>Checkout location attribute from CheckOutDocInput</summary>
			[DataMember(Name = "location", EmitDefaultValue = false)]
			public string CheckoutLocation { get; set; }
			/// <summary>Checkout checkout_date attribute as string from CheckOutDocInput</summary>
			[DataMember(Name = "checkout_date", EmitDefaultValue = false)]
			public string checkout_date { get; set; }
			/// <summary>Checkout checkout_date attribute from CheckOutDocInput</summary>
			[IgnoreDataMember]
			public DateTime? CheckoutDate { get; set; }
			/// <summary>Checkout checkout_due_date attribute as string from CheckOutDocInput</summary>
			[DataMember(Name = "checkout_due_date", EmitDefaultValue = false)]
			public string checkout_due_date { get; set; }
			/// <summary>Checkout checkout_due_date attribute from CheckOutDocInput</summary>
			[IgnoreDataMember]
			public DateTime? CheckoutDueDate { get; set; }
			/// <summary>Checkout comments attribute from CheckOutDocInput</summary>
			[DataMember(Name = "comments", EmitDefaultValue = false)]
			public string CheckoutComments { get; set; }
			#endregion

			// From WRestJsonConvert
			//     Needed to convert tricky types of any individual profile attributes to expected types of WRest
			//     DateTime/Nullable<DateTime> => string
			//
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Both dates are assigned unconditionally, so null inputs clear the wire strings
				// and the keys are omitted.
				checkout_date = WRestJsonConvert.SerializeDateTime(CheckoutDate);
				checkout_due_date = WRestJsonConvert.SerializeDateTime(CheckoutDueDate);
			}
		}

		/// <summary>Request mapping for file upload becomes a "replace-original"</summary>
		[DataContract]
		public class CompactReplaceOriginalUploadProfile : UploadProfileBase
		{
			#region The WRest RequestProperty of the WRest CompactReplaceOriginalUploadProfile object
			/// <summary>
			/// doc_profile has no EmitDefaultValue setting, so a missing profile is sent as null
			/// instead of being left out.
			/// </summary>
			[DataMember(Name = "doc_profile")]
			public CompactDocProfile DocProfile { get; set; }
			#endregion
		}

		//Wrest CheckIn doc to edit or compound doc fails with Access denied - PATCH
		/// <summary>Request mapping for file upload becomes a "new-version"</summary>
		[DataContract]
		public class CompactNewVersionUploadProfile : UploadProfileBase
		{
			#region The WRest RequestProperty of the WRest CompactNewVersionUploadProfile object
			/// <summary>
			/// Compact profile shape. It must not be swapped for a DocProfileAsXxx type, because
			/// the field sets differ.
			/// </summary>
			[DataMember(Name = "doc_profile")]
			public CompactDocProfile DocProfile { get; set; }

			//Wrest CheckIn doc to edit or compound doc fails with Access denied - PATCH
			[DataMember(Name = "audit", EmitDefaultValue = false)]
			public DocAudit Audit { get; set; }

			#endregion
		}

		/// <summary>Request mapping for file upload becomes a "replace-original"</summary>
		[DataContract]
		public class ReplaceOriginalUploadProfile : UploadProfileBase
		{
			#region The WRest RequestProperty of the WRest ReplaceOriginalUploadProfile object
			/// <summary>
			/// Replace-original needs the full profile, including the required document_number, id
			/// and version.
			/// </summary>
			[DataMember(Name = "doc_profile")]
			public DocProfileAsReplaceOriginal DocProfile { get; set; }
			#endregion
		}

		/// <summary>Request mapping for file upload becomes a "new-document"</summary>
		[DataContract]
		public class NewDocumentUploadProfile : UploadProfileBase
		{
			#region The WRest RequestProperty of the WRest NewDocumentUploadProfile object
			/// <summary>
			/// Like every doc_profile member here, this is written as null when it is unset.
			/// </summary>
			[DataMember(Name = "doc_profile")]
			public DocProfileAsNewDocument DocProfile { get; set; }
			/// <summary>reserved-doc's doc_num attribute from ReserveDocInput (Only for reserved-doc)</summary>
			[DataMember(Name = "reserved_doc_num", EmitDefaultValue = false)]
			public long? ReservedDocNumber { get; set; }

			//Wrest CheckIn doc to edit or compound doc fails with Access denied - PATCH
			[DataMember(Name = "audit", EmitDefaultValue = false)]
			public DocAudit Audit { get; set; }

			#endregion
		}

		/// <summary>[2020-07-06] Introduced for 10.3; request mapping for file upload becomes a "new-version"</summary>
		[DataContract]
		public class NewVersionUploadProfile : UploadProfileBase
		{
			#region The WRest RequestProperty of the WRest NewVersionUploadProfile object
			/// <summary>
			/// Same new-version meaning as CompactNewVersionUploadProfile, but with the full
			/// profile type.
			/// </summary>
			[DataMember(Name = "doc_profile")]
			public DocProfileAsNewVersion DocProfile { get; set; }

			//Wrest CheckIn doc to edit or compound doc fails with Access denied - PATCH
			[DataMember(Name = "audit", EmitDefaultValue = false)]
			public DocAudit Audit { get; set; }
			#endregion
		}


		/// <summary>Request mapping for file upload becomes a "email"</summary>
		[DataContract]
		public class EmailUploadProfile : UploadProfileBase
		{
			#region The WRest RequestProperty of the WRest EmailUploadProfile object
			/// <summary>
			/// E-mail upload carries no audit block, unlike the new-document and new-version
			/// profiles.
			/// </summary>
			[DataMember(Name = "doc_profile")]
			public DocProfileAsEmail DocProfile { get; set; }
			#endregion
		}

		/// <summary>2019-07-29; Reserved for email filing</summary>
		[DataContract]
		public class MailboxSyncCandidateRequest
		{
			/// <summary>
			/// Always written, so an unset limit is sent as 0.
			/// </summary>
			[DataMember(Name = "limit")]
			public int Limit { get; set; }
			[DataMember(Name = "filters", EmitDefaultValue = false)]
			public MailboxSyncCandidateFilter Filter { get; set; }
			[DataMember(Name = "profile_fields", EmitDefaultValue = false)]
			public ProfileFields Fields { get; set; }
		}

		/// <summary>
		/// Filter for mailbox sync candidates. Its dates go out as strings produced by
		/// SerializeDateTime.
		/// </summary>
		[DataContract]
		public class MailboxSyncCandidateFilter
		{
			// [2019-11-28] Prevnet YYYY-MM-DD form
			// - From the WRest 10.2 Swagger example, the value here should be YYYY-MM-DDTHH:MM:SSZ form 
			//
			[DataMember(Name = "create_date_from", EmitDefaultValue = false)]
			public string create_date_from { get; set; }
			/// <summary>
			/// Typed source for create_date_from.
			/// </summary>
			[IgnoreDataMember]
			public DateTime? CreateDateFrom { get; set; }
			/// <summary>
			/// The same rules apply as for create_date_from.
			/// </summary>
			[DataMember(Name = "create_date_to", EmitDefaultValue = false)]
			public string create_date_to { get; set; }
			[IgnoreDataMember]
			public DateTime? CreateDateTo { get; set; }
			/// <summary>
			/// Omitted when it is null. An empty array is still written.
			/// </summary>
			[DataMember(Name = "email_addresses", EmitDefaultValue = false)]
			public string[] EmailAddresses { get; set; }
			// From WRestJsonConvert
			//     Needed to convert tricky types of any individual profile attributes to expected types of WRest
			//     DateTime/Nullable<DateTime> => string
			//
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Unlike the other contracts, this only overwrites when a date is present. A
				// string set directly on create_date_from survives when CreateDateFrom is null.
				if(CreateDateFrom.HasValue)
				{
					create_date_from = WRestJsonConvert.SerializeDateTime(CreateDateFrom);
				}
				// The same guard applies independently, so either bound may be given without the
				// other.
				if (CreateDateTo.HasValue)
				{
					create_date_to = WRestJsonConvert.SerializeDateTime(CreateDateTo);
				}
			}
		}

		/// <summary>
		/// Requested profile fields, keyed under "email" in the body.
		/// </summary>
		[DataContract]
		public class ProfileFields
		{
			// From swagger
			//  "profile_fields":{
			//    "email":["client_matter",
			//             "docname_document_description",
			//             "work_author",
			//             "work_cm_client_number",
			//             "work_content_type.76",
			//             "work_cm_client_status",
			//             "work_cm_matter_creation_date",
			//             "work_cm_matter_status"]
			//    },
			//
			[DataMember(Name = "email")]
			public string[] Fields { get; set; }
		}


		/// <summary>
		/// Mail-filing folder settings. Every member omits its default value, so 0, false or null
		/// values are not sent.
		/// </summary>
		[DataContract]
		public class FilingFolder
		{
			[DataMember(Name = "client_type", EmitDefaultValue = false)]
			public string ClientType { get; set; }
			[DataMember(Name = "database", EmitDefaultValue = false)]
			public string Database { get; set; }
			/// <summary>
			/// Carried as a string, not a bool, so the caller supplies the exact text the service
			/// expects.
			/// </summary>
			[DataMember(Name = "enabled", EmitDefaultValue = false)]
			public string Enabled { get; set; }
			/// <summary>
			/// EmitDefaultValue = false on an int means a filing_option of 0 is never sent. A real
			/// value of 0 cannot be expressed here.
			/// </summary>
			[DataMember(Name = "filing_option", EmitDefaultValue = false)]
			public int FilingOption { get; set; }
			/// <summary>
			/// An unset folder id of 0 is left out of the body.
			/// </summary>
			[DataMember(Name = "folder_id", EmitDefaultValue = false)]
			public long FolderId { get; set; }
			[DataMember(Name = "folder_name", EmitDefaultValue = false)]
			public string FolderName { get; set; }
			[DataMember(Name = "mailbox_folder_id", EmitDefaultValue = false)]
			public string MailboxFolderId { get; set; }
			[DataMember(Name = "mailbox_id", EmitDefaultValue = false)]
			public string MailboxId { get; set; }
			/// <summary>
			/// As with filing_option, a request_type of 0 is omitted.
			/// </summary>
			[DataMember(Name = "request_type", EmitDefaultValue = false)]
			public int RequestType { get; set; }
			[DataMember(Name = "properties", EmitDefaultValue = false)]
			public FilingFolderProperty Properties { get; set; }
			/// <summary>
			/// An unset sid of 0 is left out of the body.
			/// </summary>
			[DataMember(Name = "sid", EmitDefaultValue = false)]
			public int Sid { get; set; }
			[DataMember(Name = "mailbox_owner", EmitDefaultValue = false)]
			public string MailboxOwner { get; set; }
			/// <summary>
			/// Omitted when it is null. An empty array is still sent.
			/// </summary>
			[DataMember(Name = "filters", EmitDefaultValue = false)]
			public int[] Filters { get; set; }
		}

		/// <summary>
		/// Free-form key/value properties. Deriving from Dictionary lets callers add any keys
		/// without a change to the contract.
		/// </summary>
		[CollectionDataContract]
		public class FilingFolderProperty : Dictionary<string, string>
		{
		}
	}
}
