using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// object for providing allowed operations in document user session
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentOperations : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentOperations
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentOperations(string library, string docId)
        {
            // The path is fixed per instance, so one instance serves exactly one document.
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region private properties
        private string Operation { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// gest information about available operations
        /// </summary>
        /// <returns></returns>
        public GetData Get()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // Items holds the key/value pairs found under "data". data is null when the request
            // fails.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            // No ToString override exists on GetData, so only the type name is traced.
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
            public Operations Items { get; protected set; }
        }

        /// <summary>
        /// available operations dictionary
        /// </summary>
        [CollectionDataContract]
        public class Operations : Dictionary<string, string>
        {
            // implementing parameterless constructor required for DataContractJsonSerializer

            #region constructors

            /// <summary>
            /// initializes a new instance of Operations
            /// </summary>
            public Operations()
            {
            }
            #endregion
        }
        #endregion

        #region private fields
        /// <summary>
        /// library and docId are inserted unescaped.
        /// </summary>
        private const string OperationString = "libraries/{0}/documents/{1}/operations";
        #endregion
    }
}
