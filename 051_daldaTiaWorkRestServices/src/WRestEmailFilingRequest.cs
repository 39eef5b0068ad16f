/*
 * Submits email filing requests for a library. Post wraps the caller's FilingRequest array in a
 * PostData body and sends it to the library's email/filing-request path, returning the integer
 * result of the inherited Post. The nested data contracts describe each request: a document
 * profile, filter ids, an email profile and free-form string properties. Almost every member sets
 * EmitDefaultValue = false, so null strings and zero numbers are left out of the body.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestEmailFilingRequest : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/email/filing-request";

		public WRestEmailFilingRequest(string library)
		{
			Operation = string.Format(OPERATION, library);
		}

		private string Operation { get; set; }

		[DataContract]
		public class PostData
		{
			/// <summary>
			/// No Name is given, so this member is serialized under the name "Requests". A null
			/// array is omitted.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public FilingRequest[] Requests { get; set; }
		}

		[DataContract]
		public class FilingRequest
		{
			[DataMember(Name = "doc_profile", EmitDefaultValue = false)]
			public DocProfile DocProfile { get; set; }
			/// <summary>
			/// Integer filter ids, passed to the server as given.
			/// </summary>
			[DataMember(Name = "filters", EmitDefaultValue = false)]
			public int[] Filters { get;  set; }
			[DataMember(Name = "email_profile", EmitDefaultValue = false)]
			public EmailProfile EmailProfile { get; set; }
			[DataMember(Name = "properties", EmitDefaultValue = false)]
			public FilingProperties Properties { get; set; }
		}

		[DataContract]
		public class DocProfile
		{
			[DataMember(Name = "database", EmitDefaultValue = false)]
			public string Database { get; set; }
			[DataMember(Name = "name", EmitDefaultValue = false)]
			public string Name { get; set; }
			[DataMember(Name = "author", EmitDefaultValue = false)]
			public string Author { get; set; }
			[DataMember(Name = "operator", EmitDefaultValue = false)]
			public string Operator { get; set; }
			[DataMember(Name = "type", EmitDefaultValue = false)]
			public string Type { get; set; }
			[DataMember(Name = "class", EmitDefaultValue = false)]
			public string Class { get; set; }
			[DataMember(Name = "default_security", EmitDefaultValue = false)]
			public string DefaultSecurity { get; set; }
			[DataMember(Name = "extension", EmitDefaultValue = false)]
			public string Extension { get; set; }
		}

		[DataContract]
		public class EmailProfile
		{
			/// <summary>
			/// Because EmitDefaultValue is false, every int or long member with value 0 is dropped
			/// just like an unset one. For example, Status = 0 never appears in the body.
			/// </summary>
			[DataMember(Name = "client_type", EmitDefaultValue = false)]
			public int ClientType { get; set; }
			[DataMember(Name = "document_number", EmitDefaultValue = false)]
			public long DocumentNumber { get; set; }
			[DataMember(Name = "email_guid", EmitDefaultValue = false)]
			public string EmailGuid { get; set; }
			[DataMember(Name = "folder_id", EmitDefaultValue = false)]
			public string FolderId { get; set; }
			[DataMember(Name = "folder_path", EmitDefaultValue = false)]
			public string FolderPath { get; set; }
			[DataMember(Name = "locale", EmitDefaultValue = false)]
			public string Locale { get; set; }
			[DataMember(Name = "mailbox_id", EmitDefaultValue = false)]
			public string MailboxId { get; set; }
			[DataMember(Name = "msg_id", EmitDefaultValue = false)]
			public string MsgId { get; set; }
			[DataMember(Name = "operator", EmitDefaultValue = false)]
			public string Operator { get; set; }
			[DataMember(Name = "options", EmitDefaultValue = false)]
			public int Options { get; set; }
			[DataMember(Name = "project_id", EmitDefaultValue = false)]
			public long ProjectId { get; set; }
			[DataMember(Name = "retry_count", EmitDefaultValue = false)]
			public int RetryCount { get; set; }
			[DataMember(Name = "shared_access", EmitDefaultValue = false)]
			public int SharedAccess { get; set; }
			[DataMember(Name = "status", EmitDefaultValue = false)]
			public int Status { get; set; }
			[DataMember(Name = "status_description", EmitDefaultValue = false)]
			public string StatusDescription { get; set; }
			/// <summary>
			/// Only this string is serialized, since SubmitDate is ignored. Nothing in this class
			/// copies SubmitDate into submit_date, so a caller must set the string for a submit
			/// date to be sent.
			/// </summary>
			[DataMember(Name = "submit_date", EmitDefaultValue = false)]
			public string submit_date { get; set; }
			[IgnoreDataMember]
			public DateTime? SubmitDate { get; set; }
			[DataMember(Name = "type", EmitDefaultValue = false)]
			public int Type { get; set; }
			[DataMember(Name = "user", EmitDefaultValue = false)]
			public string User { get; set; }
			[DataMember(Name = "version", EmitDefaultValue = false)]
			public long Version { get; set; }
		}

		/// <summary>
		/// Arbitrary string key/value pairs sent under "properties". An empty or null dictionary is
		/// handled by the serializer, not checked here.
		/// </summary>
		[CollectionDataContract]
		public class FilingProperties : Dictionary<string, string>
		{
		}

				/// <summary>
		/// Post email filing requests
		/// </summary>
		/// <param name="requests"></param>
		/// <returns></returns>
		public int Post(FilingRequest[] requests)
		{
			Log.TraceEnter();
			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			var retValue = Post(Operation, new PostData { Requests = requests });
			sw.Stop();
			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check
			Log.TraceExit();
			return retValue;
		}
	}
}
