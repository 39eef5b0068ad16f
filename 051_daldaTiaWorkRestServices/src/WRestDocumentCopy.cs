/*
 * Sends one copy request for a single document. The constructor fixes the library and document in
 * the relative path. Post sends the target folder id as the body and returns the typed reply.
 * Timing and trace logging surround the request call inherited from WRestApiBase.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Copy a document
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentCopy : WRestApiBase
    {
        private const string OPERATION = "libraries/{0}/documents/{1}/copy";

        public WRestDocumentCopy(string library, string docId)
        {
            // The values are inserted as given, with no escaping; library "lib" and id "42" give
            // "libraries/lib/documents/42/copy".
            Operation = string.Format(OPERATION, library, docId);
        }

        private string Operation { get; set; }

        public Response Post(string folderId)
        {
            Log.TraceEnter();
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var postData = new PostData
            {
                FolderId = folderId
            };

            // The reply is deserialized as a whole, so callers read Data for the copy result and
            // Warnings when that member is present.
            var response = Post<PostData, Response>(Operation, postData);

            stopwatch.Stop();
            Log.Debug(string.Format("performance: {0} ms", stopwatch.ElapsedMilliseconds));
            Log.TraceExit();
            return response;
        }

        [DataContract]
        public class PostData
        {
            /// <summary>
            /// Serialized as folder_id; it carries the folderId passed to Post, the folder the
            /// document is copied into.
            /// </summary>
            [DataMember(Name = "folder_id", IsRequired = true)]
            public string FolderId { get; set; }
        }

        [DataContract]
        public class Response
        {
            [DataMember(Name = "data")]
            public ResponseData Data { get; protected set; }

            /// <summary>
            /// only exists if while copying there is an exception
            /// </summary>
            [DataMember(Name = "warnings")]
            public WRestResponseContracts.Warning[] Warnings { get; protected set; }
        }

        [DataContract]
        public class ResponseData
        {
            [DataMember(Name = "status")]
            public StatusData[] Status { get; protected set; }

            [DataMember(Name = "doc_profile")]
            public WRestResponseContracts.DocProfile DocProfile { get; protected set; }
        }

        [DataContract]
        public class StatusData
        {
            /// <summary>
            /// Both sizes are held as int, so each value in the reply must fit in 32 bits to
            /// deserialize.
            /// </summary>
            [DataMember(Name = "bytes_copied")]
            public int BytesCopied { get; protected set; }

            [DataMember(Name = "file_size")]
            public int FileSize { get; protected set; }
        }
    }
}
