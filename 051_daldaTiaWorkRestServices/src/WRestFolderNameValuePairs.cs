using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestFolderNameValuePairs : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/folders/{1}/name-value-pairs";

		public WRestFolderNameValuePairs(string library, string folderId)
		{
			Operation = string.Format(OPERATION, library, folderId);
		}

		private string Operation { get; set; }

		/// <summary>
		/// get: libraries/{library}/folders/{folderId}/name-value-pairs
		/// </summary>
		/// <returns></returns>
		public GetData Get()
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			GetData retValue = Get<GetData>(Operation, Query);
			sw.Stop();

			Log.Debug($@"operation: {Operation}, query: {Query}, performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit();

			return retValue;
		}

		/// <summary>
		/// returning items
		/// </summary>
		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public FolderItems Items { get; protected set; }
		}

		/// <summary>
		/// Values are strings only, keyed by name.
		/// </summary>
		[CollectionDataContract]
		public class FolderItems : Dictionary<string, string>
		{
		}
	}
}
