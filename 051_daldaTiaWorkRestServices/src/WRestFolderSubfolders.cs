/*
 * Creates a subfolder under a library folder. Post sends PostData to the folder's subfolders path
 * and returns the folder node from the response's data member, or null. PostData keeps the edit
 * date as a DateTime? outside the contract. Its OnSerializing hook converts that date into the
 * private edit_date string just before serialization, so only the string form is sent.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestFolderSubfolders : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/folders/{1}/subfolders";

		public WRestFolderSubfolders(string library, string folderId)
		{
			Operation = string.Format(OPERATION, library, folderId);
		}

		private string Operation { get; set; }

		/// <summary>
		/// post data
		/// </summary>
		[DataContract]
		public class PostData
		{
			[DataMember(Name = "name", EmitDefaultValue = false)]
			public string Name { get; set; }
			[DataMember(Name = "description", EmitDefaultValue = false)]
			public string Description { get; set; }
            [DataMember(Name = "owner", EmitDefaultValue = false)]
            public string Owner { get; set; }
            [DataMember(Name = "default_security", EmitDefaultValue = false)]
			public string DefaultSecurity { get; set; }
			/// <summary>
			/// Private, but still serialized because of DataMember. It is filled only by
			/// OnSerializing, and a null result is omitted because EmitDefaultValue is false.
			/// </summary>
			[DataMember(Name = "edit_date", EmitDefaultValue = false)]
			private string edit_date { get; set; }
			[IgnoreDataMember]
			public DateTime? EditDate { get; set; }

			/// <summary>
			/// for serilializing
			/// </summary>
			/// <param name="ctx"></param>
			[OnSerializing]
			private void OnSerializing(StreamingContext ctx)
			{
				// Runs on every serialization, so the string always reflects the current EditDate.
				edit_date = WRestJsonConvert.SerializeDateTime(EditDate);
			}
		}

		/// <summary>
		/// post response data
		/// </summary>
		[DataContract]
		public class PostResponseData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.FolderNode Folder { get; protected set; }
		}

		/// <summary>
		/// post library/folders/{id}/subfolders
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public WRestResponseContracts.FolderNode Post(PostData data)
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			var retValue = Post<PostData, PostResponseData>(Operation, data);
			sw.Stop();

			Log.Debug($@"operation: {Operation}, query: {Query}, performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			// Logs the new folder id, or an empty string when the response has none.
			Log.TraceExit($@"{retValue?.Folder?.Id ?? ""}");

			// Returns null when the call returned nothing or the response had no data member.
			return retValue?.Folder;
		}
	}
}
