/*
 * Replaces the stored file of one document. Put sends the file at uploadFilePath, together with
 * the profile, through the base Upload as an HTTP PUT to
 * "libraries/{library}/documents/{docId}/file", then logs how many milliseconds the call took.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WRestDocumentFile : WRestApiBase
    {
        private const string OPERATION = "libraries/{0}/documents/{1}/file";

        public WRestDocumentFile(string library, string docId)
        {
            this.Operation = string.Format(OPERATION, library, docId);
        }

        private string Operation { get; set; }

        public RetData Put(WRestRequestContracts.CompactReplaceOriginalUploadProfile profile, string uploadFilePath)
        {
            Log.TraceEnter();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var results = Upload<WHttpPutRequest, WRestRequestContracts.CompactReplaceOriginalUploadProfile, RetData>(Operation, uploadFilePath, profile);
            sw.Stop();
            Log.Debug(String.Format("performance: {0} ms", sw.ElapsedMilliseconds));
            Log.TraceExit();
            return results;
        }

        [DataContract]
        public class RetData
        {
            /// <summary>
            /// The reply's "data" object becomes the document profile and its "warnings" array
            /// becomes the warnings. Both setters are protected, so callers read these values but
            /// do not set them.
            /// </summary>
            [DataMember(Name = "data")]
            public WRestResponseContracts.DocProfile Profile { get; protected set; }

            [DataMember(Name = "warnings")]
            public WRestResponseContracts.Warning[] Warnings { get; protected set; }

        }
    }
}
