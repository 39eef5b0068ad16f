/*
 * Fetches document profiles from a fixed, library-free route. Get sends the route with the
 * inherited Query through the base generic Get and logs the timing and the returned item count.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestMyCheckedout : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "documents/my-checked-out";

		public WRestMyCheckedout() : base()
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
			Log.TraceExit($"count: {retdata?.Items?.Length}");

			return retdata;
		}
		#endregion Methods

		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.DocProfile[] Items
			{ get; protected set; }

			/// <summary>
			/// The logged count is Items.Length, not TotalCount; the two are read from separate
			/// JSON members.
			/// </summary>
			[DataMember(Name = "total_count")]
			public int TotalCount
			{ get; protected set; }
		}
	}
}
