using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// next version request
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentNextVersion : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentNextVersion
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentNextVersion(string library, string docId)
        {
            // The path is fixed per instance. The id of the next version comes back in Data.Id.
            Operation = string.Format(OperationString, library, docId);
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

            // Returns null when the request fails.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            // GetData does not override ToString, so the trace shows its type name, or nothing
            // when data is null.
            Log.TraceExit($"{data}");
            return data;
        }
        #endregion

        #region response contracts

        /// <summary>
        /// "data" get response
        /// </summary>
        [DataContract]
        public class GetData
        {
            /// <summary>
            /// "data"
            /// </summary>
            [DataMember(Name = "data")]
            public Result Data { get; protected set; }
        }

        /// <summary>
        /// object with next version id
        /// </summary>
        [DataContract]
        public class Result
        {
            /// <summary>
            /// gets next version id
            /// </summary>
            [DataMember(Name = "id")]
            public string Id { get; protected set; }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Relative path, with library and docId inserted unescaped.
        /// </summary>
        private const string OperationString = "libraries/{0}/documents/{1}/versions/next";
        #endregion
    }
}
