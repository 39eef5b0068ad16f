/*
 * Wraps a single document's REST resource, whose path is built once from the library and the
 * document id. Three calls share that path: a GET that returns the profile with any warnings, a
 * DELETE, and a PUT that replaces the profile of the existing version. Each call times only the
 * base-class request and returns what that request returns.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// document request
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocument : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocument
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocument(string library, string docId)
        {
            // Both values are inserted as given; for example, library ACTIVE and id 42 give
            // libraries/ACTIVE/documents/42.
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region private properties
        /// <summary>
        /// Set only in the constructor, so an instance stays bound to one document; use a new
        /// instance for another document.
        /// </summary>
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

            // Only Get passes the inherited Query; Delete and Put call with the path alone.
            GetData data = Get<GetData>(Operation, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit();
            return data;
        }

        /// <summary>
        /// delete document request
        /// </summary>
        /// <returns></returns>
        public int Delete()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            int returnCode = Delete(Operation);
            request.Stop();

            // Unlike Put, this method does not write the return code to the trace exit.
            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit();
            return returnCode;
        }

        /// <summary>
        /// sets profile for an existing document version
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public int Put(WRestRequestContracts.ReplaceOriginalUploadProfile profile)
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // The profile is handed to the inherited Put together with the same document path.
            // Only an int code comes back, so no updated profile is read here.
            int returnCode = Put<WRestRequestContracts.ReplaceOriginalUploadProfile>(Operation, profile);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit($"{returnCode}");
            return returnCode;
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
            public WRestResponseContracts.DocProfile Profile { get; protected set; }

            /// <summary>
            /// extracted warnings
            /// </summary>
            [DataMember(Name = "warnings")]
            public WRestResponseContracts.Warning[] Warnings { get; protected set; }
        }
        #endregion

        #region private fields
        private const string OperationString = "libraries/{0}/documents/{1}";
        #endregion
    }
}
