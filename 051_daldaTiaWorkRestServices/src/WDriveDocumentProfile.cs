/*
 * Wraps the document profile endpoint of the drive API. A constructor fixes the relative operation
 * path, either the collection path or one containing a document id. Get, Post and Patch send that
 * path through the inherited Get, Post and Patch helpers, using DataContract request and response
 * types. Each call times itself and logs the elapsed milliseconds at debug level. Get and Post
 * unwrap the "data" member of the reply and return null when the helper returns null, while Patch
 * returns the helper's integer result unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WDriveDocumentProfile class
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class WDriveDocumentProfile : WDriveExternalApiBase
	{
		private const string OPERATION = "drive/api/documents/profile";
		private const string OPERATION_BY_ID = "drive/api/documents/profile/{0}";

		/// <summary>
		/// WDriveDocumentProfile Constructor
		/// </summary>
		public WDriveDocumentProfile() => Operation = OPERATION;

		/// <summary>
		/// Inserts the id into the path without encoding it; for docId "42" the operation becomes
		/// drive/api/documents/profile/42.
		/// </summary>
		public WDriveDocumentProfile(string docId) => Operation = string.Format(OPERATION_BY_ID, docId);


		/// <summary>
		/// Operation, REST API URL, will be updated by different constructor.
		/// </summary>
		private string Operation { get; set; }

		/// <summary>
		/// The HTTP GET method
		/// </summary>
		/// <returns>DriveDocProfile[].</returns>
		public DriveDocProfile[] Get()
		{
			Log.TraceEnter();

			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			timer.Start();

			// For GET the two include options travel as query parameters, while Post sends the
			// same options in its JSON body instead.
			var queries = Query.Add("include_server_url", true).Add("include_paths", true);
			GetData responseData = Get<GetData>(Operation, queries);

			timer.Stop();

			Log.Debug($"performance: {timer.ElapsedMilliseconds} ms");
			Log.TraceExit();

			if (responseData == null)
			{
				return null;
			}

			return responseData.Data;
		}

		/// <summary>
		/// The HTTP POST method
		/// </summary>
		/// <returns>DriveDocProfile.</returns>
		public DriveDocProfile Post(string path)
		{
			Log.TraceEnter();

			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			timer.Start();

			PostRequestData data = new PostRequestData()
			{
				Path = path,
				IncludePaths = true,
				IncludeServerUrl = true
			};
			PostResponseData responseData = Post<PostRequestData, PostResponseData>(Operation, data);

			timer.Stop();

			Log.Debug($"performance: {timer.ElapsedMilliseconds} ms");
			Log.TraceExit();

			if (responseData == null)
			{
				return null;
			}

			return responseData.Data;
		}

		/// <summary>
		/// Patches only the content type; the path is passed on as an empty string rather than left
		/// out.
		/// </summary>
		public int Patch(string contentType)
		{
			return Patch(string.Empty, contentType);
		}

		/// <summary>
		/// The HTTP PATCH method
		/// </summary>
		/// <returns>int.</returns>
		public int Patch(string path, string contentType)
		{
			Log.TraceEnter();

			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			timer.Start();

			PatchRequestData data = new PatchRequestData()
			{
				Path = path,
				ContentType = contentType
			};

			int ret = Patch<PatchRequestData>(Operation, data);

			timer.Stop();

			Log.Debug($"performance: {timer.ElapsedMilliseconds} ms");
			Log.TraceExit();

			return ret;
		}

		/// <summary>
		/// The DataMember names map the properties to the snake_case keys of the JSON body, for
		/// example IncludeServerUrl to include_server_url.
		/// </summary>
		[DataContract]
		public class PostRequestData
		{
			[DataMember(Name = "path")]
			public string Path { get; set; }

			[DataMember(Name = "include_paths")]
			public bool IncludePaths { get; set; }

			[DataMember(Name = "include_server_url")]
			public bool IncludeServerUrl { get; set; }
		}

		/// <summary>
		/// Post expects a single profile under the "data" key, whereas GetData expects an array
		/// under that same key.
		/// </summary>
		[DataContract]
		public class PostResponseData
		{
			[DataMember(Name = "data")]
			public DriveDocProfile Data { get; set; }
		}

		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public DriveDocProfile[] Data { get; set; }
		}

		[DataContract]
		public class PatchRequestData
		{
			[DataMember(Name = "path")]
			public string Path { get; set; }

			[DataMember(Name = "content_type")]
			public string ContentType { get; set; }
		}
	}
}
