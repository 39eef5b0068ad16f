using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// request object structure with application email url
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestEmail : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestEmail
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestEmail(string library, string docId)
        {
            // docId fills the segment after "email/" unchanged and is fixed per instance.
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region private properties
        private string Operation { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// loads data structureretrieved with get request
        /// </summary>
        /// <returns></returns>
        public GetData Get()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // Returns null when the request fails, so callers check it before reading Profile.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit();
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
            public WRestResponseContracts.EmailProfile Profile { get; protected set; }
        }
        #endregion

        #region private fields
        /// <summary>
        /// The verbatim string holds no escape sequences, so the @ changes nothing.
        /// </summary>
        private const string OperationString = @"libraries/{0}/email/{1}";
        #endregion
    }
}
