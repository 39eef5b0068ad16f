using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestAppFeature : WRestApiBase
	{
		#region Operation

		private const string OPERATION = "features";

        #region GET
        /// <summary>
        /// Get features
        /// </summary>
        /// <returns></returns>
		public GetData Get()
		{
			// No query is passed; this endpoint path has no library part.
			return Get<GetData>(OPERATION, null);
		}

		[DataContract] // common response data
		public class GetData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.AppFeature Feature { get; protected set; }
		}
        #endregion
        #endregion
    }
}
