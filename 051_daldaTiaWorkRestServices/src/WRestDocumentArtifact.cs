using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// document artifact info request
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentArtifact : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentArtifact
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentArtifact(string library, string docId)
        {
            // library and docId go into the path unchanged and are fixed per instance.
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

            // Passes no query, so parameters set on Query are ignored here, unlike the other
            // requests, which pass Query.
            GetData data = Get<GetData>(Operation, null);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit();
            // Null when the request fails, so callers check it before reading Data.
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
            public DocumentArtifact Data { get; protected set; }
        }

        /// <summary>
        /// document artifact
        /// </summary>
        [DataContract]
        public class DocumentArtifact
        {
            /// <summary>
            /// "data.database"
            /// </summary>
            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            /// <summary>
            /// "data.id"
            /// </summary>
            [DataMember(Name = "id")]
            public string Id { get; protected set; }
        }
        #endregion

        #region private fields
        /// <summary>
        /// The verbatim string holds no escape sequences, so the @ changes nothing.
        /// </summary>
        private const string OperationString = @"libraries/{0}/document-artifacts/{1}";
        #endregion
    }
}
