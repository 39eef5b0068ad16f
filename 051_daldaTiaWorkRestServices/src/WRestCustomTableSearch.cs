using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// listing custom values from a library
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestCustomTableSearch : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestCustomTableSearch
        /// </summary>
        /// <param name="library"></param>
        /// <param name="customType"></param>
        public WRestCustomTableSearch(string library, WCustomAttributType customType)
        {
            // Any custom type is accepted. Its integer enum value becomes the custom number in the
            // path, fixed for the life of the instance.
            Operation = string.Format(OperationString, library, (int)customType);
        }
        #endregion

        #region private properties
        private string Operation { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// loads data from daldatia work retrieved with get request
        /// </summary>
        /// <returns></returns>
        public GetData Get()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // Query is read at call time, so parameters set after construction still apply.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"operation: {Operation}, query: {Query}, performance: {request.ElapsedMilliseconds} ms");
            // data is null when the request fails.
            Log.TraceExit($"total count: {data?.TotalCount}");
            return data;
        }
        #endregion

        #region response contracts

        /// <summary>
        /// "searchCustomTable" get response
        /// </summary>
        [DataContract]
        public class GetData
        {
            /// <summary>
            /// "data"
            /// </summary>
            [DataMember(Name = "data")]
            public WRestResponseContracts.CustomAttribute[] Items { get; protected set; }

            /// <summary>
            /// "total_count"
            /// </summary>
            [DataMember(Name = "total_count")]
            public int TotalCount { get; protected set; }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Same path as the unfiltered form built by WRestChildCustomTableSearch.
        /// </summary>
        private const string OperationString = "libraries/{0}/customs/custom{1}/search";
        #endregion
    }
}
