using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// post log to document history request
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentHistoryMulti : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentHistoryMulti
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentHistoryMulti(string library, string docId)
        {
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region public methods

        /// <summary>
        /// loads data added to the daldatia work with post request
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="comments"></param>
        /// <param name="application"></param>
        /// <param name="location"></param>
        /// <param name="user"></param>
        /// <param name="pagesPrinted"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        public void Load(IWDocumentHistoryType activity, string comments, string application, string location = null, string user = null, int pagesPrinted = -1, long duration = -1)
        {
            // Created on first use so Load can be called repeatedly to collect several history
            // entries for one post.
            if (LoadedItems == null)
            {
                LoadedItems = new List<PostDataItem>();
            }

            // Empty location or user become null, and values below zero become 0. Members marked
            // EmitDefaultValue = false are then left out of the JSON, so the defaults -1 and 0
            // both mean "not sent". comments and application_name are always written, as null when
            // null. Example: Load(activity, "c", "app") produces only activity_code,
            // application_name and comments.
            LoadedItems.Add(new PostDataItem()
            {
                ActivityCode = (int)activity,
                Comments = comments,
                ApplicationName = application,
                Location = String.IsNullOrEmpty(location) ? null : location,
                User = String.IsNullOrEmpty(user) ? null : user,
                PagesPrinted = pagesPrinted < 0 ? 0 : pagesPrinted,
                Duration = duration < 0 ? 0 : duration
            });
        }

        /// <summary>
        /// posts loaded data
        /// </summary>
        public int PostLoaded()
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // An empty batch is refused rather than posted as an empty array.
            if (LoadedItems == null || !LoadedItems.Any())
            {
                throw new InvalidOperationException("loaded items object is not set");
            }

            // PostData is a list, so the body is a bare JSON array of items. The items are copied
            // and LoadedItems is never cleared, so a second PostLoaded sends all earlier entries
            // again.
            int returnCode = Post<PostData>(Operation, new PostData(LoadedItems));

            request.Stop();
            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit();
            return returnCode;
        }

        #endregion

        #region request contracts

        /// <summary>
        /// "" post request
        /// </summary>
        [CollectionDataContract]
        public class PostData : List<PostDataItem>
        {
            // implementing parameterless constructor required for DataContractJsonSerializer

            #region constructors

            /// <summary>
            /// initializes a new instance of PostData
            /// </summary>
            public PostData()
            {
            }

            /// <summary>
            /// initializes a new instance of PostData
            /// </summary>
            /// <param name="collection"></param>
            public PostData(IEnumerable<PostDataItem> collection) : base(collection)
            {
            }
            #endregion
        }

        /// <summary>
        /// post request item
        /// </summary>
        [DataContract]
        public class PostDataItem
        {
            /// <summary>
            /// "data[].activity_code"
            /// </summary>
            [DataMember(Name = "activity_code")]
            public int ActivityCode { get; set; }

            /// <summary>
            /// "data[].application_name"
            /// </summary>
            [DataMember(Name = "application_name")]
            public string ApplicationName { get; set; }

            /// <summary>
            /// "data[].comments"
            /// </summary>
            [DataMember(Name = "comments")]
            public string Comments { get; set; }

            /// <summary>
            /// "data[].duration"
            /// </summary>
            [DataMember(Name = "duration", EmitDefaultValue = false)]
            public long Duration { get; set; }

            /// <summary>
            /// "data[].pages_printed"
            /// </summary>
            [DataMember(Name = "pages_printed", EmitDefaultValue = false)]
            public int PagesPrinted { get; set; }

            /// <summary>
            /// "data[].user"
            /// </summary>
            [DataMember(Name = "user", EmitDefaultValue = false)]
            public string User { get; set; }

            /// <summary>
            /// "data[].location"
            /// </summary>
            [DataMember(Name = "location", EmitDefaultValue = false)]
            public string Location { get; set; }
        }
        #endregion

        #region private fields
        // v1
        private const string OperationString = "libraries/{0}/documents/{1}/history/import-multiple";
        #endregion

        #region private properties
        private string Operation { get; set; }
        /// <summary>
        /// Null until the first Load.
        /// </summary>
        private List<PostDataItem> LoadedItems { get; set; }
        #endregion
    }
}
