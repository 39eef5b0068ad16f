/*
 * Fetches a UserMeDetails record for one library from its users/me route. The constructor fills
 * the library into the template. Get returns the wrapper whose Item holds the details.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestUserMe : WRestApiBase
	{
		// Operation / libraries/<library id>/users/me
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/users/me";

        public WRestUserMe(string library)
		{
			Operation = string.Format(OPERATION, library);
		}

		#region Methods

		public GetData Get()
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			// Uses the inherited Query unchanged; only the elapsed time is logged.
			GetData retdata = Get<GetData>(Operation, Query);

			swatch.Stop();

			Log.Debug($"performance: {swatch.ElapsedMilliseconds} ms");
			Log.TraceExit();

			return retdata;
		}
        #endregion Methods

        [DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.UserMeDetails Item
			{ get; protected set; }
		}
	}
}
