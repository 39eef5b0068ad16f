using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// starts generating document rendition pdf document
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentRendition : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentRendition
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentRendition(string library, string docId)
        {
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region private properties
        private string Operation { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// gets document rendition info
        /// </summary>
        /// <returns></returns>
        public GetData Get()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            GetData data = Get<GetResponse>(Operation, Query)?.Data;
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit($"{data}");
            return data;
        }

        /// <summary>
        /// gets document rendition
        /// </summary>
        /// <param name="localFilePath"></param>
        /// <returns></returns>
        public int Get(string localFilePath)
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            int data = GetDownload(Operation, localFilePath, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit($"{data}");
            return data;
        }
        #endregion

        #region response contracts

        /// <summary>
        /// get response
        /// </summary>
        [DataContract]
        public class GetResponse
        {
            /// <summary>
            /// "data"
            /// </summary>
            [DataMember(Name = "data")]
            public GetData Data { get; protected set; }
        }

        /// <summary>
        /// "data" get response
        /// </summary>
        [DataContract]
        public class GetData
        {
            /// <summary>
            /// "data.identifier" 
            /// </summary>
            [DataMember(Name = "identifier")]
            public string Identifier { get; protected set; }

            /// <summary>
            /// "data.estimatedPages"
            /// </summary>
            [DataMember(Name = "estimatedPages")]
            public int EstimatedPages { get; protected set; }

            /// <summary>
            /// "data.readyPages"
            /// numbers of pages already converted for download
            /// </summary>
            [DataMember(Name = "readyPages")]
            public List<int> ReadyPages { get; protected set; }

            /// <summary>
            /// "data.status" statuses: "generating", "ready"
            /// </summary>
            [DataMember(Name = "status")]
            public string Status { get; protected set; }

            /// <summary>
            /// "data.totalPages"
            /// </summary>
            [DataMember(Name = "totalPages")]
            public int TotalPages { get; protected set; }
        }
        #endregion

        #region private fields
        private const string OperationString = "libraries/{0}/documents/{1}/rendition";
        #endregion
    }
}
