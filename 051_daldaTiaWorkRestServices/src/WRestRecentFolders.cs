/*
 * Fetches folder nodes from the fixed "recent-folders" route with the inherited Query. Get returns
 * the full wrapper, so callers reach the nodes through Recent.Results and the server's count
 * through TotalCount.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestRecentFolders : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "recent-folders";

        public WRestRecentFolders()
		{
			Operation = OPERATION;
		}

        #region Methods

        public GetData Get()
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			GetData retdata = Get<GetData>(Operation, Query);

			swatch.Stop();

			Log.Debug($"performance: {swatch.ElapsedMilliseconds} ms");
			// Logs the length of Recent.Results; a null at any step logs an empty count rather
			// than throwing.
			Log.TraceExit($"count: {retdata?.Recent?.Results?.Length}");

			return retdata;
		}
        #endregion Methods

        [DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public RecentData Recent
			{ get; protected set; }

			[DataMember(Name = "total_count")]
			public int TotalCount
			{ get; protected set; }
		}

        [DataContract]
		public class RecentData
		{
			/// <summary>
			/// Same FolderNode element type as the workspace lists.
			/// </summary>
			[DataMember(Name = "results")]
			public WRestResponseContracts.FolderNode[] Results
			{ get; protected set; }
		}
	}
}
