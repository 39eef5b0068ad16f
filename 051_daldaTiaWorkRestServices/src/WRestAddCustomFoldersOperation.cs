/*
 * Asks the server which operations are allowed on one library folder, here whether custom folders
 * may be added under it. The constructor fills the library and folder id into the path template
 * and puts a check_flexible_folders flag into the inherited Query. Get sends both through the
 * inherited Get and returns the deserialized wrapper.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestAddCustomFoldersOperation : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/folders/{1}/operations";

		public WRestAddCustomFoldersOperation(string library, string folderId, bool checkFlexibleFolders)
		{
			// For example, library "WORK" and folderId "F1" give
			// "libraries/WORK/folders/F1/operations".
			Operation = string.Format(OPERATION, library, folderId);
            Query.Add("check_flexible_folders", checkFlexibleFolders);
        }

        private string Operation { get; set; }

		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public Operations Items { get; protected set; }
		}

		[DataContract]
		public class Operations
		{
			[DataMember(Name = "add_custom_folders")]
			public bool? AddCustomFolders { get; protected set; } = null;
		}

		/// <summary>
		/// get: libraries/{library}/folders/{folderId}/operations
		/// </summary>
		/// <returns></returns>
		public GetData Get()
		{
			Log.TraceEnter();

			// The timing covers only the REST call, not the logging around it.
			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			GetData retValue = Get<GetData>(Operation, Query);
			sw.Stop();

			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit($@"{retValue}");

			return retValue;
		}
	}
}
