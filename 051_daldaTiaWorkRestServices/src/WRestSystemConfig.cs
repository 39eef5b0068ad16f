/*
 * Reads the system configuration from system/config as a flat set of string keys and values. It
 * uses the same timing and debug logging as the other GET wrappers and returns null when the
 * request or mapping fails.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using daldaTia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /system/config</summary>
    [ExcludeFromCodeCoverage]
    public class WRestSystemConfig : WRestApiBase 
    {
        private const string OPERATION = "system/config";
		
		public WRestSystemConfig (): 
            base()
        {
            Operation = OPERATION;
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
            /// <summary>
            /// data is read as a JSON object whose values are strings. The simple dictionary format
            /// set in WRestJsonConvert lets it map straight onto the dictionary below.
            /// </summary>
            [DataMember(Name = "data")]
			public Configurations Items { get; protected set; }
        }

        [CollectionDataContract]
        public class Configurations : Dictionary<string, string> {}
    }
}
