using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// add/set related object to document
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentRelated : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentRelated
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentRelated(string library, string docId)
        {
            // docId in the path names the document that receives the relation. The id passed to
            // Post names the related object.
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region public methods

        /// <summary>
        /// loads data added to the daldatia work with post request
        /// </summary>
        /// <param name="id"></param>
        /// <param name="comments"></param>
        /// <returns></returns>
        public int Post(string id, string comments)
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // id is marked required and is always sent. Null comments are left out of the body
            // because of EmitDefaultValue = false.
            int returnCode = Post<PostData>(Operation, new PostData { Id = id, Comments = comments });

            request.Stop();
            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit();
            return returnCode;
        }
        #endregion

        #region request contracts

        /// <summary>
        /// post request
        /// </summary>
        [DataContract]
        public class PostData
        {
            /// <summary>
            /// "id"
            /// </summary>
            [DataMember(Name = "id", IsRequired = true)]
            public String Id { get; set; }

            /// <summary>
            /// "comments"
            /// </summary>
            [DataMember(Name = "comments", EmitDefaultValue = false)]
            public String Comments { get; set; }
        }
        #endregion

        #region private fields
        // post related documents v1
        private const string OperationString = "libraries/{0}/documents/{1}/related-documents";
        #endregion

        #region private properties
        /// <summary>
        /// Fixed at construction, so each instance posts to one document only.
        /// </summary>
        private string Operation { get; set; }
        #endregion
    }
}
