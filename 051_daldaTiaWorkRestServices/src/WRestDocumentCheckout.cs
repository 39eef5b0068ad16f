/*
 * Wraps the checkout endpoint of one document, whose path is fixed once from the library and
 * document id in the constructor. Get reads the checkout info found under "data", and Patch sends
 * only a new path. Every Post overload builds a PostData and goes through the private Post, which
 * times the base call and logs the elapsed milliseconds. PostData keeps DueDate outside the
 * contract and copies it into the serialized due_date field just before serialization.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WRestDocumentCheckout : WRestApiBase
    {
        /// <summary>
        /// Filled with the library and then the document id, so library "L" and id "7" give
        /// "libraries/L/documents/7/checkout".
        /// </summary>
        private const string OPERATION = "libraries/{0}/documents/{1}/checkout";

        public WRestDocumentCheckout(string library, string docId)
        {
            this.Operation = string.Format(OPERATION, library, docId);
        }

        private string Operation { get; set; }

        public GetData Get()
        {
            Log.TraceEnter();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var results = Get<GetData>(Operation, Query);
            sw.Stop();
            Log.Debug(String.Format("performance: {0} ms", sw.ElapsedMilliseconds));
            Log.TraceExit();
            return results;
        }

        public int Patch(string checkoutPath)
        {
            Log.TraceEnter();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The body holds only "path". The int returned by the base Patch is logged on exit and
            // passed back unchanged.
            var results =  Patch<PatchData>(Operation, new PatchData() { CheckoutPath = checkoutPath });
            sw.Stop();
            Log.Debug(String.Format("performance: {0} ms", sw.ElapsedMilliseconds));
            Log.TraceExit(string.Format("{0}", results));
            return results;
        }

        public int Post(string jsonPost)
        {
            // The JSON is read into PostData first, so its keys must match the contract names such
            // as "appname" and "path". The object then goes through the same timed Post as the
            // other overloads.
            var postOut = WRestJsonConvert.FromJsonString<PostData>(jsonPost);
            return Post(postOut);
        }

        public int Post(string appName, string location, string checkoutPath)
        {
            // DueDate is left null so that no due_date is produced by OnSerializing;
            // only DueDate null is guaranteed to reach the serializer as null.
            return Post(new PostData { AppName = appName, DueDate = null, Location = location, CheckoutPath = checkoutPath, CheckoutComment = null });
        }

        public int Post(string appName, string location, string checkoutPath, DateTime dueDate, string checkoutComment)
        {
            // DueDate is a non-null DateTime here, and OnSerializing turns it into the due_date
            // text.
            return Post(new PostData { AppName = appName, DueDate = dueDate, Location = location, CheckoutPath = checkoutPath, CheckoutComment = checkoutComment });
        }

        private int Post(PostData data)
        {
            Log.TraceEnter();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var results = Post(Operation, data, data.CheckoutPath);
            sw.Stop();
            Log.Debug(String.Format("performance: {0} ms", sw.ElapsedMilliseconds));
            Log.TraceExit(string.Format("{0}", results));
            return results;
        }

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "data")]
            public WRestResponseContracts.CheckoutInfo Item { get; protected set; }
        }

        [DataContract]
        public class PatchData
        {
            [DataMember(Name = "path", IsRequired = true)]
            public string CheckoutPath { get; set; }
        }

        [DataContract]
        public class PostData
        {
            [DataMember(Name = "appname", IsRequired = true)]
            public string AppName { get; set; }

            /// <summary>
            /// This is private so that callers set DueDate instead. EmitDefaultValue false leaves
            /// the key out while it is null.
            /// </summary>
            [DataMember(Name = "due_date", EmitDefaultValue = false)]
            private string due_date { get; set; }  // will hold the formatted DueDate

            /// <summary>
            /// This is left out of the contract and reaches the JSON only through due_date.
            /// </summary>
            [IgnoreDataMember]
            public DateTime? DueDate { get; set; }

            [DataMember(Name = "location", IsRequired = true)]
            public string Location { get; set; }

            [DataMember(Name = "path", IsRequired = true)]
            public string CheckoutPath { get; set; }

            [DataMember(Name = "comments", EmitDefaultValue = false)]
            public string CheckoutComment { get; set; }

            /// <summary>
            /// Runs before the object is written. It fills due_date only while that field is empty,
            /// so a value already present is kept and not replaced from DueDate.
            /// </summary>
            [OnSerializing]
            void OnSerializing(StreamingContext ctx)
            {
                if (string.IsNullOrEmpty(due_date))
                {
                    due_date = WRestJsonConvert.SerializeDateTime(DueDate);
                }
            }
        }
    }
}
