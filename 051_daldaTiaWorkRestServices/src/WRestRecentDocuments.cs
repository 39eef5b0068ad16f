/*
 * Fetches document profiles from the fixed "recent-documents" route with the inherited Query and
 * logs the timing and result count. The array sits one level deeper than in the checked-out call,
 * under data.results, with total_count beside data.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestRecentDocuments : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "recent-documents";

		public WRestRecentDocuments() : base()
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
			// The count follows Recent.Results, so a missing data or results member logs an empty
			// count rather than throwing.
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
			[DataMember(Name = "results")]
			public WRestResponseContracts.DocProfile[] Results
			{ get; protected set; }
		}
	}
}
