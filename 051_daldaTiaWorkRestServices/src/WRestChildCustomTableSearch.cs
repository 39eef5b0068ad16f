/*
 * Searches the values of a child custom table in one library and returns them with their total
 * count. The constructor fixes the request path once and accepts only iwCustom2 or iwCustom30 as
 * the child type. Get sends that path with the inherited Query and logs the operation, the query
 * and the timing.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    ///listing custom values from a library
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestChildCustomTableSearch : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestChildCustomTableSearch
        /// </summary>
        /// <param name="library"></param>
        /// <param name="childCustomType"></param>
        /// <param name="parentAlias"></param>
        public WRestChildCustomTableSearch(string library, WCustomAttributType childCustomType, string parentAlias)
        {
            // Any other type throws, so no instance can exist without a valid Operation.
            if (childCustomType == WCustomAttributType.iwCustom2 || childCustomType == WCustomAttributType.iwCustom30)
            {
                // A null or an empty parent alias gives the same result: the unfiltered search on
                // the child table itself.
                if (string.IsNullOrEmpty(parentAlias))
                {
                    Operation = string.Format(OperationString, library, (int)childCustomType);
                }
                else
                {
                    // With a parent alias, the path nests under the parent table: iwCustom1 for
                    // iwCustom2 and iwCustom29 for iwCustom30. For library LIB, child iwCustom30
                    // and alias X, the segments are custom{value of iwCustom29}/X/custom{value of
                    // iwCustom30}/search.
                    Operation = string.Format(OperationChildString, library, childCustomType == WCustomAttributType.iwCustom2 ? (int)WCustomAttributType.iwCustom1 : (int)WCustomAttributType.iwCustom29, parentAlias, (int)childCustomType);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException($"expect WCustomAttributType.iwCustom2 or WCustomAttributType.iwCustom30, actual: {childCustomType}");
            }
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

            // The path was fixed in the constructor; only Query can vary between calls.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"operation: {Operation}, query: {Query}, performance: {request.ElapsedMilliseconds} ms");
            // The null-conditional keeps a null result from throwing here, so null is logged as an
            // empty count and returned unchanged.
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
        private const string OperationString = "libraries/{0}/customs/custom{1}/search";
        private const string OperationChildString = "libraries/{0}/customs/custom{1}/{2}/custom{3}/search";
        #endregion
    }
}
