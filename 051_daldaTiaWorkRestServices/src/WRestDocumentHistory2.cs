/*
 * Posts a batch of history entries for one document to the same history path, as a "data" array.
 * Load appends one entry to a list kept on the instance, PostLoaded sends everything in that list,
 * and Post does both in one call. The list is never emptied, so each later PostLoaded or Post on
 * the same object sends the earlier entries again.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [System.Obsolete("replaced by WRestDocumentHistoryMulti")]
    public class WRestDocumentHistory2 : WRestApiBase
    {
        private const string OPERATION = "libraries/{0}/documents/{1}/history";

        public WRestDocumentHistory2(string library, string docId)
        {
            this.Operation = string.Format(OPERATION, library, docId);
        }

        private string Operation { get; set; }

        /// <summary>
        /// This is null until the first Load and after that it only grows.
        /// </summary>
        private List<PostDataItem> LoadedItems { get; set; }

        public int Post(IWInterfaces.IWDocumentHistoryType activity, string comments, string application, string location = null, string user = null, int pagesPrinted = -1, long duration = -1L)
        {
            Log.TraceEnter();

            Load(activity, comments, application, location, user, pagesPrinted, duration);
            var results = PostLoaded();

            Log.TraceExit();
            return results;
        }

        public void Load(IWInterfaces.IWDocumentHistoryType activity, string comments, string application, string location = null, string user = null, int pagesPrinted = -1, long duration = -1L)
        {
            if (LoadedItems == null)
                LoadedItems = new List<PostDataItem>();
            // Empty location or user become null, and with EmitDefaultValue false they are left
            // out. Negative page counts and durations become 0 and are left out the same way, so
            // the default -1 sends no "duration".
            LoadedItems.Add(new PostDataItem { ActivityCode = (int)activity, Comments = comments, ApplicationName = application, Location = string.IsNullOrEmpty(location) ? null : location, User = string.IsNullOrEmpty(user) ? null : user, PagesPrinted = pagesPrinted < 0 ? 0 : pagesPrinted, Duration = duration < 0 ? 0 : duration });
        }

        public int PostLoaded()
        {
            Log.TraceEnter();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // If Load was never called, or nothing was loaded, nothing is posted and
            // InvalidOperationException is thrown. The stopwatch has already started by then, but
            // nothing is logged.
            if (LoadedItems == null || !LoadedItems.Any())
                throw new System.InvalidOperationException("loaded items object is not set");

            var results = Post(Operation, new PostData { Items = LoadedItems.ToArray() });

            sw.Stop();
            Log.Debug(String.Format("performance: {0} ms", sw.ElapsedMilliseconds));
            Log.TraceExit();
            return results;
        }

        [DataContract]
        public class PostData
        {
            [DataMember(Name = "data")]
            public PostDataItem[] Items { get; set; }
        }

        [DataContract]
        public class PostDataItem
        {
            [DataMember(Name = "activity_code")]
            public int ActivityCode { get; set; }

            [DataMember(Name = "application_name")]
            public string ApplicationName { get; set; }

            /// <summary>
            /// Unlike user and location, comments has no EmitDefaultValue flag, so a null comment
            /// is still written.
            /// </summary>
            [DataMember(Name = "comments")]
            public string Comments { get; set; }

            [DataMember(Name = "duration", EmitDefaultValue = false)]
            public long Duration { get; set; }

            [DataMember(Name = "pages_printed", EmitDefaultValue = false)]
            public int PagesPrinted { get; set; }

            [DataMember(Name = "user", EmitDefaultValue = false)]
            public string User { get; set; }

            [DataMember(Name = "location", EmitDefaultValue = false)]
            public string Location { get; set; }
        }
    }
}
