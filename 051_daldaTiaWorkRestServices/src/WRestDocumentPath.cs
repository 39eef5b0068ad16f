using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// request object structure that contains document parent folders
    /// corresponds to IWDocument->getDocPath function
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentPath : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentPath
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentPath(string library, string docId)
        {
            // The path is fixed per instance and names one document.
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region private properties
        private string Operation { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// get request
        /// returns list of paths
        /// </summary>
        /// <returns></returns>
        public GetData Get()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // Paths holds one entry per parent the document is filed under, each entry a list of
            // folder nodes. data is null when the request fails.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            // GetData does not override ToString, so the trace shows the type name only.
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
            public DocumentPath[] Paths { get; protected set; }
        }

        /// <summary>
        /// path corresponds to one of the supported parents
        /// </summary>
        [CollectionDataContract]
        public class DocumentPath : List<WRestResponseContracts.FolderNode>
        {
        }
        #endregion

        #region private fields
        private const string OperationString = "libraries/{0}/documents/{1}/path";
        #endregion
    }
}
