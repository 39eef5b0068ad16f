/*
 * Fetches the settings of one application from settings/{appID} and returns them as AppSetting
 * records. The call is timed, and the operation, query and elapsed milliseconds are logged. The
 * path is fixed in the constructor, so an instance serves one application. The base GET helper
 * supplies the URI, the token retry and the JSON mapping.
 */
using System.Runtime.Serialization;
using System.Diagnostics;
using daldaTia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /settings/{app_id}</summary>
    [ExcludeFromCodeCoverage]
    public class WRestAppSettings : WRestApiBase 
    {
        private const string OPERATION = "settings/{0}";
		
		public WRestAppSettings (string appID): 
            base()
        {
            // appID is inserted as given, without escaping; a null appID gives "settings/".
            Operation = string.Format(OPERATION, appID);
        }
		
		/// <summary>
        /// operatino URI
        /// </summary>
        private string Operation { get; set; }

        public GetData Get() 
        {
            Log.TraceEnter();

            Stopwatch perf = new Stopwatch();
            perf.Start();
            // Null when the request or parsing fails; the null-conditional in the exit trace keeps
            // that case from throwing.
            GetData getData = base.Get<GetData>(Operation, Query);
            perf.Stop();


            Log.Debug($"operation: {Operation}, query: {Query}, performance: {perf.ElapsedMilliseconds} ms");
            Log.TraceExit($"total count: {getData?.TotalCount}");

            return getData;
        }

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "data")]
			public AppSetting[] Items { get; protected set; }

			[DataMember(Name = "total_count")]
			public int TotalCount { get; protected set; }
        }

        [DataContract]
        public class AppSetting
        {
            [DataMember(Name = "id")]
			public string Id { get; protected set; }

			[DataMember(Name = "edit_date")]
			public string EditDate { get; protected set; }

			[DataMember(Name = "type")]
			public string Type { get; protected set; }

			[DataMember(Name = "value")]
			public string Value { get; protected set; }

            /// <summary>
            /// The nested _links object is read through AppLinks and AppFile, which expose only
            /// file.href.
            /// </summary>
            [DataMember(Name = "_links")]
			public AppLinks Links { get; protected set; }
            
            [DataMember(Name = "filename")]
            public string FileName { get; protected set; }
        }

        [DataContract]
        public class AppLinks
        {
			[DataMember(Name = "file")]
			public AppFile File { get; protected set; }
        }
        
        [DataContract]
        public class AppFile
        {
			[DataMember(Name = "href")]
			public string Href { get; protected set; }
        }

    }
}
