/*
 * Records one audit entry in a document's history. Post wraps the activity and its details in an
 * "audit" object, posts it to "libraries/{library}/documents/{docId}/history", and logs how many
 * milliseconds the call took.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WRestDocumentHistory : WRestApiBase
    {
        private const string OPERATION = "libraries/{0}/documents/{1}/history";

        public WRestDocumentHistory(string library, string docId)
        {
            this.Operation = string.Format(OPERATION, library, docId);
        }

        private string Operation { get; set; }

        public int Post(IWInterfaces.IWDocumentHistoryType activity, string comments, string application, int pagesPrinted = -1, long duration = -1L)
        {
            Log.TraceEnter();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Negative page counts and durations become 0, including the -1 defaults. Those
            // members have EmitDefaultValue false, so a 0 is left out of the JSON, and both -1 and
            // 0 send no "pages_printed" or "duration". The activity enum goes out as its integer
            // value.
            var results = Post(Operation, new PostData { Item = new PostDataItem { ActivityCode = (int)activity, Comments = comments, Application = application, PagesPrinted = pagesPrinted < 0 ? 0 : pagesPrinted, Duration = duration < 0 ? 0 : duration } });
            sw.Stop();
            Log.Debug(String.Format("performance: {0} ms", sw.ElapsedMilliseconds));
            Log.TraceExit();
            return results;
        }

        [DataContract]
        public class PostData
        {
            [DataMember(Name = "audit")]
            public PostDataItem Item { get; set; }
        }

        [DataContract]
        public class PostDataItem
        {
            [DataMember(Name = "activity_code")]
            public int ActivityCode { get; set; }

            [DataMember(Name = "application")]
            public string Application { get; set; }

            /// <summary>
            /// Null comments are left out, but application has no such flag, so it is written even
            /// when null.
            /// </summary>
            [DataMember(Name = "comments", EmitDefaultValue = false)]
            public string Comments { get; set; }

            [DataMember(Name = "pages_printed", EmitDefaultValue = false)]
            public int PagesPrinted { get; set; }

            [DataMember(Name = "duration", EmitDefaultValue = false)]
            public long Duration { get; set; }
        }
    }
}
