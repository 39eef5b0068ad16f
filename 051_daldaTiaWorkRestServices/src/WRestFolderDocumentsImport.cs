/*
 * Imports a local file as a new document into a library folder. The two public Post overloads
 * serialize either a new-document profile or an email profile to JSON and pass it to the private
 * Post. The private Post calls the inherited Upload with the folder's documents/import path, the
 * file path and that JSON, and returns the created profile with any warnings.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestFolderDocumentsImport : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/folders/{1}/documents/import";

		public WRestFolderDocumentsImport(string library, string folderId)
        {
			Operation = string.Format(OPERATION, library, folderId);
		}

		private string Operation { get; set; }

		/// <summary>
		/// Check In operation returns
		/// </summary>
		[DataContract]
		public class RetData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.DocProfile Profile { get; protected set; }
			[DataMember(Name="warnings")]
			public WRestResponseContracts.Warning[ ] Warnings { get; protected set; }
		}

		/// <summary>
		/// post library/folders/{id}/documents/import
		/// </summary>
		/// <param name="uploadFilePath"></param>
		/// <param name="profile"></param>
		/// <returns></returns>
		public RetData Post(string uploadFilePath, WRestRequestContracts.NewDocumentUploadProfile profile)
		{
			// Serializing here means the private Post only handles a JSON string, whichever
			// profile type the caller used.
			return Post(uploadFilePath, WRestJsonConvert.ToJsonString(profile));
		}
		public RetData Post(string uploadFilePath, WRestRequestContracts.EmailUploadProfile profile)
		{
			return Post(uploadFilePath, WRestJsonConvert.ToJsonString(profile));
		}
		private RetData Post(string uploadFilePath, string jsonProfile)
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			var retValue = Upload<WHttpPostRequest, RetData>(Operation, uploadFilePath, jsonProfile);
			sw.Stop();

			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit();

			return retValue;
		}
	}
}
