/*
 * Lists libraries with a timed GET on the fixed path libraries, logging the operation, query and
 * elapsed time. Each entry keeps only the id and type fields of the reply.
 */
using System.Runtime.Serialization;
using System.Diagnostics;
using daldaTia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /libraries</summary>
    [ExcludeFromCodeCoverage]
    public class WRestDatabases : WRestApiBase 
    {
        private const string OPERATION = "libraries";
		
		public WRestDatabases (): 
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
            // Null when the request or JSON mapping fails, so callers must check it before reading
            // Items.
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
			public DatabaseInfo[] Items { get; protected set; }
        }

        [DataContract]
        public class DatabaseInfo
        {
            [DataMember(Name = "id")]
			public string Id { get; protected set; }
            [DataMember(Name = "type")]
			public string Type { get; protected set; }
        }
    }
}
