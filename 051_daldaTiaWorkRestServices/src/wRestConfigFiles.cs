/*
 * Lists the configuration files stored for one application in one library with a timed GET on
 * libraries/{library}/config/{appName}/files. Each entry's extension, file name, update time, type
 * and URI are mapped. Library and application are fixed at construction, so an instance always
 * queries the same path.
 */
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /libraries/{library}/config/{app_id}/files</summary>
    [ExcludeFromCodeCoverage]
    public class WRestConfigFiles : WRestApiBase 
    {
        private const string OPERATION = "libraries/{0}/config/{1}/files";
		
		public WRestConfigFiles (string library, string appName): 
            base()
        {
            // For example, library "L" and app "App" give "libraries/L/config/App/files"; both
            // values are inserted as given.
            Operation = string.Format(OPERATION, library, appName);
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
            GetData getData = base.Get<GetData>(Operation, Query);
            perf.Stop();


            Log.Debug($"operation: {Operation}, query: {Query}, performance: {perf.ElapsedMilliseconds} ms");

            Log.TraceExit();

            return getData;
        }

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "data")]
			public ConfigFile[] Items { get; protected set; }
        }

        [DataContract]
        public class ConfigFile
        {
            [DataMember(Name = "extension")]
			public string Extension { get; protected set; }
            [DataMember(Name = "filename")]
			public string FileName { get; protected set; }
            /// <summary>
            /// lastupdated stays raw text; WRestJsonConvert.DeserializeDateTime can parse it when a
            /// DateTime is needed.
            /// </summary>
            [DataMember(Name = "lastupdated")]
			public string LastUpdated { get; protected set; }
            [DataMember(Name = "type")]
			public string Type { get; protected set; }
            [DataMember(Name = "uri")]
			public string Uri { get; protected set; }
        }
    }
}
