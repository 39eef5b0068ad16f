using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestEmailFilingFolders : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/filing-folders";
		/// <summary>
		/// The legacy path differs only by the singular "filing-folder"; the legacy flag picks it
		/// once, in the constructor.
		/// </summary>
		private const string OPERATION_LEGACY = "libraries/{0}/filing-folder";

        public WRestEmailFilingFolders(string library, bool legacy=false)
		{
			Operation = string.Format(legacy ? OPERATION_LEGACY : OPERATION, library);
		}

		private string Operation { get; set; }

		/// <summary>
		/// get library/filing-folders
		/// </summary>
		/// <returns></returns>
		public WRestResponseContracts.FilingFolder[] Get()
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			GetData retData = Get<GetData>(Operation, Query);
			sw.Stop();

			Log.Debug($@"operation: {Operation}, query: {Query}, performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			// Logs an empty length when either the response or its folder array is null.
			Log.TraceExit($@"{retData?.Folders?.Length}");

			// May return null rather than an empty array, so callers must check.
			return retData?.Folders;
		}

		/// <summary>
		/// post library/filing-folders
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public WRestResponseContracts.FilingFolder Post(WRestRequestContracts.FilingFolder folder)
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			var retValue = Post<WRestRequestContracts.FilingFolder, WRestResponseContracts.FilingFolder>(Operation, folder);
			sw.Stop();

			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit();

			return retValue;
		}

		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.FilingFolder[] Folders { get; protected set; }
		}
	}
}
